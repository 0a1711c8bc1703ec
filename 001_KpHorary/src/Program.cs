using System;
using System.Windows.Forms;

namespace KpHorary
{
	static class Program
	{
		/// <summary>
		/// Runs the main window. Settings/, Data/ and Reports/ are read from the working folder.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new KpHoraryForm());
		}
	}
}
