/*
 * Drives a place editor over an SQLite place database. A country and state choice narrows a list
 * of places by name prefix, and choosing a place loads its fields into the edit controls. Those
 * fields can then be added as a new place, saved over the chosen one, deleted or made the default
 * place. The current country and state ids live in two 32-byte unmanaged buffers and are read back
 * as strings for every query. Query and Change open the database for each call and close it in a
 * finally block. SetFormControl and then SetDBFile must run before the change handlers, which read
 * the controls, the buffers and the id lists.
 */
namespace evneMex
{
	using evneMex;
	using pelsaVel;
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Collections;
	using callaRelCalc;

	public class PlaceDB : IDisposable
	{
		public unsafe PlaceDB()
		{
			// Both id buffers start with a zero first byte, so they read back as empty strings
			// until CountryChanged sets them.
			m_curCountryId = (sbyte*)Marshal.AllocHGlobal(32).ToPointer();
			m_curStateId = (sbyte*)Marshal.AllocHGlobal(32).ToPointer();
			m_curCountryId[0] = 0;
			m_curStateId[0] = 0;
			placeIdList = new ArrayList();
		}

		protected virtual unsafe void Dispose (bool disposing)
		{
			if (disposing)
			{
				Marshal.FreeHGlobal(new IntPtr(m_curCountryId));
				m_curCountryId = null;
				Marshal.FreeHGlobal(new IntPtr(m_curStateId));
				m_curStateId = null;
				Marshal.FreeHGlobal(new IntPtr(dbFile));
				dbFile = null;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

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

		/// <summary>
		/// Takes the place database: fills the countries and the time zones.
		/// </summary>
		public unsafe void SetDBFile(string fileName)
		{
			Marshal.FreeHGlobal(new IntPtr(dbFile));
			dbFile = (sbyte*)Marshal.StringToHGlobalAnsi(fileName).ToPointer();
			countryIdList = new ArrayList();
			zoneIdList = new ArrayList();
			zoneTimeList = new ArrayList();
			m_cCountry.Items.Clear();
			m_cTimeZoneList.Items.Clear();
			foreach (string[] row in Query("SELECT CountryId, Name FROM Country ORDER BY Name"))
			{
				countryIdList.Add(row[0]);
				m_cCountry.Items.Add(row[1]);
			}
			foreach (string[] row in Query("SELECT ZoneId, Name, Hours, Minutes, East FROM TimeZone ORDER BY ZoneId"))
			{
				// zoneIdList and zoneTimeList parallel the time zone combo items by index.
				zoneIdList.Add(Convert.ToInt32(row[0]));
				// The offset text comes from Hours, Minutes and East: 5, 30 and East 1 give
				// "+05:30", and any other East value gives a minus sign.
				zoneTimeList.Add((row[4] == "1" ? "+" : "-") + Convert.ToInt32(row[2]).ToString("00") + ":" + Convert.ToInt32(row[3]).ToString("00"));
				m_cTimeZoneList.Items.Add(row[1]);
			}
			if (m_cCountry.Items.Count > 0)
			{
				m_cCountry.SelectedIndex = 0;
			}
		}

		unsafe ArrayList Query(string sql, params object[] args)
		{
			sqlite3* db = Module1.OpenDB(dbFile);
			try
			{
				return Module1.Select(db, sql, args);
			}
			finally
			{
				// The database is closed even when the query throws; on success the returned list
				// is already built by then.
				Module1.sqlite3_close(db);
			}
		}

		unsafe int Change(string sql, params object[] args)
		{
			sqlite3* db = Module1.OpenDB(dbFile);
			try
			{
				return Module1.Execute(db, sql, args);
			}
			finally
			{
				Module1.sqlite3_close(db);
			}
		}

		/// <summary>
		/// Copies at most 32 UTF-8 bytes and always zeroes byte 31, so an id of 31 bytes or more is
		/// cut to its first 31.
		/// </summary>
		static unsafe void SetId(sbyte* buffer, string id)
		{
			byte[] bytes = Module1.Utf8(id);
			int n = Math.Min(bytes.Length, 32);
			for (int i = 0; i < n; i++)
			{
				buffer[i] = (sbyte)bytes[i];
			}
			buffer[31] = 0;
		}

		public unsafe void CountryChanged()
		{
			m_cState.Items.Clear();
			stateIdList = new ArrayList();
			// The state id is cleared together with the country so that no place query mixes the
			// new country with the old state.
			SetId(m_curCountryId, m_cCountry.SelectedIndex < 0 ? "" : (string)countryIdList[m_cCountry.SelectedIndex]);
			SetId(m_curStateId, "");
			foreach (string[] row in Query("SELECT StateId, Name FROM State WHERE CountryId = ? ORDER BY Name", new string(m_curCountryId)))
			{
				stateIdList.Add(row[0]);
				m_cState.Items.Add(row[1]);
			}
			if (m_cState.Items.Count > 0)
			{
				m_cState.SelectedIndex = 0;
			}
			else
			{
				// With no state to select, the place list is rebuilt at once against the cleared
				// state id.
				PlaceTextChanged();
			}
		}

		public unsafe void StateChanged()
		{
			SetId(m_curStateId, m_cState.SelectedIndex < 0 ? "" : (string)stateIdList[m_cState.SelectedIndex]);
			PlaceTextChanged();
		}

		/// <summary>
		/// Lists the current state's places whose name starts with the typed text.
		/// </summary>
		public unsafe void PlaceTextChanged()
		{
			m_cPlaceList.Items.Clear();
			placeIdList.Clear();
			// placeIdList parallels the place combo items, so the selected index finds the PlaceId
			// used by the edit methods.
			foreach (string[] row in Query("SELECT PlaceId, Name FROM Place WHERE CountryId = ? AND StateId = ? AND Name LIKE ? || '%' ORDER BY Name",
				new string(m_curCountryId), new string(m_curStateId), m_cPlace.Text))
			{
				placeIdList.Add(Convert.ToInt32(row[0]));
				m_cPlaceList.Items.Add(row[1]);
			}
			if (m_cPlaceList.Items.Count > 0)
			{
				m_cPlaceList.SelectedIndex = 0;
			}
		}

		public void PlaceListItemChanged()
		{
			if (m_cPlaceList.SelectedIndex < 0)
			{
				return;
			}
			ArrayList rows = Query("SELECT Name, Latitude, LatDir, Longitude, LongDir, Elevation, ZoneId FROM Place WHERE PlaceId = ?",
				placeIdList[m_cPlaceList.SelectedIndex]);
			string[] row = (string[])rows[0];
			m_cPlaceEdit.Text = row[0];
			m_cLatitude.Text = row[1];
			// Index 1 of each direction combo is S or W, and index 0 is N or E; EditValues maps
			// them back the same way.
			m_cLatitudeDir.SelectedIndex = (row[2] == "S") ? 1 : 0;
			m_cLongitude.Text = row[3];
			m_cLongitudeDir.SelectedIndex = (row[4] == "W") ? 1 : 0;
			m_cElevation.Value = Convert.ToDecimal(row[5]);
			// An unknown ZoneId gives IndexOf -1, which leaves no time zone selected.
			m_cTimeZoneList.SelectedIndex = zoneIdList.IndexOf(Convert.ToInt32(row[6]));
		}

		public void TimeZoneListChanged()
		{
			int i = m_cTimeZoneList.SelectedIndex;
			m_cTimeZoneTime.Text = (i < 0) ? "" : (string)zoneTimeList[i];
		}

		// The edit fields in the order of the Place columns Name .. ZoneId.
		object[] EditValues()
		{
			// Elevation is cut to a whole number, and a missing time zone becomes ZoneId 0.
			return new object[] { m_cPlaceEdit.Text, m_cLatitude.Text, (m_cLatitudeDir.SelectedIndex == 1) ? "S" : "N",
				m_cLongitude.Text, (m_cLongitudeDir.SelectedIndex == 1) ? "W" : "E", (int)m_cElevation.Value,
				(m_cTimeZoneList.SelectedIndex < 0) ? 0 : (int)zoneIdList[m_cTimeZoneList.SelectedIndex] };
		}

		public unsafe void AddPlace()
		{
			object[] values = EditValues();
			// There are nine values: the country id, the state id, then the seven edit values in
			// column order.
			object[] args = new object[values.Length + 2];
			args[0] = new string(m_curCountryId);
			args[1] = new string(m_curStateId);
			values.CopyTo(args, 2);
			Change("INSERT INTO Place (CountryId, StateId, Name, Latitude, LatDir, Longitude, LongDir, Elevation, ZoneId) " +
				"VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)", args);
			PlaceTextChanged();
			m_cInfo.Text = "Added " + values[0];
		}

		public void ModifyPlace()
		{
			if (m_cPlaceList.SelectedIndex < 0)
			{
				return;
			}
			object[] values = EditValues();
			object[] args = new object[values.Length + 1];
			values.CopyTo(args, 0);
			// PlaceId goes last to fill the WHERE placeholder.
			args[values.Length] = placeIdList[m_cPlaceList.SelectedIndex];
			Change("UPDATE Place SET Name = ?, Latitude = ?, LatDir = ?, Longitude = ?, LongDir = ?, Elevation = ?, ZoneId = ? WHERE PlaceId = ?", args);
			string name = m_cPlaceEdit.Text;
			PlaceTextChanged();
			m_cInfo.Text = "Modified " + name;
		}

		public void DeletePlace()
		{
			if (m_cPlaceList.SelectedIndex < 0)
			{
				return;
			}
			// The name is read before the list is rebuilt, since rebuilding clears the combo.
			string name = m_cPlaceList.Text;
			Change("DELETE FROM Place WHERE PlaceId = ?", placeIdList[m_cPlaceList.SelectedIndex]);
			PlaceTextChanged();
			m_cInfo.Text = "Deleted " + name;
		}

		public void UpdateDefaultPlace()
		{
			if (m_cPlaceList.SelectedIndex < 0)
			{
				return;
			}
			// The comparison is 1 on the chosen row and 0 on every other row, so one statement
			// moves the default; GetPlace reads it with ORDER BY IsDefault DESC.
			Change("UPDATE Place SET IsDefault = (PlaceId = ?)", placeIdList[m_cPlaceList.SelectedIndex]);
			m_cInfo.Text = m_cPlaceList.Text + " is the default place";
		}

		private ArrayList countryIdList;
		private ArrayList stateIdList;
		private ArrayList zoneIdList;
		private ArrayList zoneTimeList;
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
