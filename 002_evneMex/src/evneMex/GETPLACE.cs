namespace evneMex
{
	using evneMex;
	using pelsaVel;
	using callaRelCalc;
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Holds the place-lookup controls. SetFormControl must run before StateChanged, or m_cPlace is
	/// null.
	/// </summary>
	public class GetPlace : IDisposable
	{
		public GetPlace()
		{
		}

		protected virtual void Dispose (bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		public void SetFormControl(ComboBox cCountry
								   , ComboBox cState
								   , TextBox cPlace
								   , DataGridView cDataView
								   , Label cInfo)
		{
			this.m_cCountry = cCountry;
			this.m_cState = cState;
			this.m_cPlace = cPlace;
			this.m_cDataView = cDataView;
			this.m_cInfo = cInfo;
		}

		public int StateChanged()
		{
			// A new state makes the typed place stale, so it is cleared. Always returns 0.
			this.m_cPlace.Text = "";
			return 0;
		}

		public sDate GetDefaultPlace()
		{
			sDate place;

			place = pDefaultPlace;

			return place;
		}

		unsafe sbyte* dbFile;
		ComboBox m_cCountry;
		ComboBox m_cState;
		TextBox m_cPlace;
		DataGridView m_cDataView;
		Label m_cInfo;
		sDate pDefaultPlace;
	}
}
