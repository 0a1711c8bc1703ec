namespace evneMex
{
	using evneMex;
	using pelsaVel;
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Collections;
	using callaRelCalc;

	/// <summary>
	/// Holds the place-editing controls and two 32-byte unmanaged buffers for the current country
	/// and state ids. Dispose must be called to free the buffers.
	/// </summary>
	public class PlaceDB : IDisposable
	{
		public unsafe PlaceDB()
		{
			// AllocHGlobal memory is not zeroed and the garbage collector does not track it. The
			// contents are undefined until written.
			m_curCountryId = (sbyte*)Marshal.AllocHGlobal(32).ToPointer();
			m_curStateId = (sbyte*)Marshal.AllocHGlobal(32).ToPointer();
		}

		protected virtual unsafe void Dispose (bool disposing)
		{
			if (disposing)
			{
				Marshal.FreeHGlobal(new IntPtr(m_curCountryId));
				// Nulling the pointer makes a second Dispose pass IntPtr.Zero, which FreeHGlobal
				// ignores.
				m_curCountryId = null;
				Marshal.FreeHGlobal(new IntPtr(m_curStateId));
				m_curStateId = null;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Stores the references only. No control is read or filled here.
		/// </summary>
		public void SetFormControl(ComboBox cCountry
								   , ComboBox cState
								   , TextBox cPlace
								   , ComboBox cPlaceList
								   , TextBox cPlaceEdit
								   , MaskedTextBox cLatitude
								   , ComboBox cLatitudeDir
								   , MaskedTextBox cLongitude
								   , ComboBox cLongitudeDir
								   , NumericUpDown cElevation
								   , ComboBox cTimeZoneList
								   , Label cTimeZoneTime
								   , Label cInfo)
		{
			this.m_cCountry = cCountry;
			this.m_cState = cState;
			this.m_cPlace = cPlace;
			this.m_cPlaceList = cPlaceList;
			this.m_cPlaceEdit = cPlaceEdit;
			this.m_cLatitude = cLatitude;
			this.m_cLatitudeDir = cLatitudeDir;
			this.m_cLongitude = cLongitude;
			this.m_cLongitudeDir = cLongitudeDir;
			this.m_cElevation = cElevation;
			this.m_cTimeZoneList = cTimeZoneList;
			this.m_cTimeZoneTime = cTimeZoneTime;
			this.m_cInfo = cInfo;
		}

		private unsafe sbyte* dbFile;
		private ArrayList placeIdList;
		private ComboBox m_cCountry;
		private ComboBox m_cState;
		private TextBox m_cPlace;
		private ComboBox m_cPlaceList;
		private TextBox m_cPlaceEdit;
		private MaskedTextBox m_cLatitude;
		private ComboBox m_cLatitudeDir;
		private MaskedTextBox m_cLongitude;
		private ComboBox m_cLongitudeDir;
		private NumericUpDown m_cElevation;
		private ComboBox m_cTimeZoneList;
		private Label m_cTimeZoneTime;
		private Label m_cInfo;
		private unsafe sbyte* m_curCountryId;
		private unsafe sbyte* m_curStateId;
	}
}
