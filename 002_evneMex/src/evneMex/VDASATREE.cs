/*
 * Holds no state or behaviour beyond the IDisposable pattern, and its Dispose releases nothing.
 */
namespace evneMex
{
	using System;
	using System.Windows.Forms;
	using callaRelCalc;
	using pelsaVel;
	using brisaRix;

	public class VDasaTree : IDisposable
	{
		public VDasaTree()
		{
		}

		protected virtual void Dispose (bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
