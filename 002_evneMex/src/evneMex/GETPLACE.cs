/*
 * Drives a place search form over an SQLite place database. Picking a country fills its states,
 * and typed text lists the places of that country and state whose names start with it.
 * SetFormControl must run first and SetDBFile next, since every other method reads the controls
 * and the stored file name. Each query opens the database and closes it again in a finally block.
 * The found rows are kept in placeRows in grid order, so a selected grid row maps back to a full
 * place through NewPlace.
 */
namespace evneMex
{
	using evneMex;
	using pelsaVel;
	using callaRelCalc;
	using System;
	using System.Collections;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	public class GetPlace : IDisposable
	{
		public GetPlace()
		{
		}

		protected virtual unsafe void Dispose (bool disposing)
		{
			if (disposing)
			{
				// Frees the ANSI copy of the file name that SetDBFile made.
				Marshal.FreeHGlobal(new IntPtr(dbFile));
				dbFile = null;
			}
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

		/// <summary>
		/// Takes the place database: fills the countries and reads the default place.
		/// </summary>
		public unsafe void SetDBFile(string fileName)
		{
			// Frees any earlier name; on the first call the pointer is null, and freeing it does
			// nothing.
			Marshal.FreeHGlobal(new IntPtr(dbFile));
			dbFile = (sbyte*)Marshal.StringToHGlobalAnsi(fileName).ToPointer();

			sqlite3* db = Module1.OpenDB(dbFile);
			CppSQLite3Table table = new CppSQLite3Table();
			try
			{
				Module1.TableQuery(db, "SELECT CountryId, Name FROM Country ORDER BY Name", &table);
				// countryIdList parallels the combo items, so a selected index finds its country
				// id.
				countryIdList = new ArrayList();
				m_cCountry.Items.Clear();
				for (int row = 0; row < Module1.TableRowCount(&table); row++)
				{
					Module1.TableSetRow(&table, row);
					countryIdList.Add(new string(Module1.TableGetStringField(&table, 0, null)));
					m_cCountry.Items.Add(new string(Module1.TableGetStringField(&table, 1, null)));
				}

				// The default place, or the first place when none is marked default.
				Module1.TableQuery(db, "SELECT Place.Name, Latitude, LatDir, Longitude, LongDir, Hours, Minutes, East " +
					"FROM Place JOIN TimeZone USING (ZoneId) ORDER BY IsDefault DESC, PlaceId LIMIT 1", &table);
				// With no place at all, pDefaultPlace keeps its earlier value.
				if (Module1.TableRowCount(&table) > 0)
				{
					pDefaultPlace = NewPlace(new string(Module1.TableGetStringField(&table, 0, null)),
						new string(Module1.TableGetStringField(&table, 1, null)), new string(Module1.TableGetStringField(&table, 2, null)),
						new string(Module1.TableGetStringField(&table, 3, null)), new string(Module1.TableGetStringField(&table, 4, null)),
						Module1.TableGetIntField(&table, 5, 0), Module1.TableGetIntField(&table, 6, 0), Module1.TableGetIntField(&table, 7, 0));
				}
			}
			finally
			{
				Module1.TableFinalize(&table);
				Module1.sqlite3_close(db);
			}
			// Only a non-empty list can take index 0.
			if (m_cCountry.Items.Count > 0)
			{
				m_cCountry.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Fills the states of the chosen country.
		/// </summary>
		public unsafe int CountryChanged()
		{
			m_cState.Items.Clear();
			stateIdList = new ArrayList();
			// The states are cleared first so that a missing country leaves an empty list; the
			// method returns -1 in that case and 0 on success.
			if (m_cCountry.SelectedIndex < 0)
			{
				return -1;
			}
			sqlite3* db = Module1.OpenDB(dbFile);
			try
			{
				foreach (string[] row in Module1.Select(db, "SELECT StateId, Name FROM State WHERE CountryId = ? ORDER BY Name",
					countryIdList[m_cCountry.SelectedIndex]))
				{
					stateIdList.Add(row[0]);
					m_cState.Items.Add(row[1]);
				}
			}
			finally
			{
				Module1.sqlite3_close(db);
			}
			if (m_cState.Items.Count > 0)
			{
				m_cState.SelectedIndex = 0;
			}
			return 0;
		}

		/// <summary>
		/// Lists the chosen country's and state's places whose name starts with the typed text.
		/// </summary>
		public unsafe int PlaceTextChanged()
		{
			m_cDataView.Rows.Clear();
			if (m_cCountry.SelectedIndex < 0 || m_cState.SelectedIndex < 0 || m_cPlace.Text.Length == 0)
			{
				m_cInfo.Text = "";
				return 0;
			}
			// The four visible columns are created on the first search only.
			if (m_cDataView.ColumnCount == 0)
			{
				m_cDataView.ColumnCount = 4;
				string[] headers = { "Place", "Latitude", "Longitude", "Time Zone" };
				for (int c = 0; c < 4; c++)
				{
					m_cDataView.Columns[c].HeaderText = headers[c];
				}
			}
			sqlite3* db = Module1.OpenDB(dbFile);
			ArrayList rows;
			try
			{
				// Columns 0 to 3 are display text, while columns 4 to 10 are the raw latitude,
				// longitude and time-zone values that GetSelectedPlace passes to NewPlace.
				rows = Module1.Select(db, "SELECT Place.Name, Latitude || ' ' || LatDir, Longitude || ' ' || LongDir, TimeZone.Name, " +
					"Latitude, LatDir, Longitude, LongDir, Hours, Minutes, East FROM Place JOIN TimeZone USING (ZoneId) WHERE CountryId = ? AND StateId = ? AND Place.Name LIKE ? || '%' ORDER BY Place.Name",
					countryIdList[m_cCountry.SelectedIndex], stateIdList[m_cState.SelectedIndex], m_cPlace.Text);
			}
			finally
			{
				Module1.sqlite3_close(db);
			}
			placeRows = rows;
			foreach (string[] row in rows)
			{
				m_cDataView.Rows.Add(row[0], row[1], row[2], row[3]);
			}
			m_cInfo.Text = rows.Count + " places found";
			return rows.Count;
		}

		public int StateChanged()
		{
			// Clears the typed name for the new state and always returns 0.
			this.m_cPlace.Text = "";
			return 0;
		}

		/// <summary>
		/// The place of the found places' chosen row, in the form GetDefaultPlace gives.
		/// </summary>
		public sPlaceDesc GetSelectedPlace()
		{
			// A grid row must be selected. Its index matches placeRows because both come from the
			// same query result in the same order.
			string[] row = (string[])placeRows[m_cDataView.SelectedRows[0].Index];
			return NewPlace(row[0], row[4], row[5], row[6], row[7], Convert.ToInt32(row[8]), Convert.ToInt32(row[9]), Convert.ToInt32(row[10]));
		}

		static sPlaceDesc NewPlace(string name, string sLat, string latDir, string sLong, string longDir, int tzHour, int tzMnt, int east)
		{
			// Latitude and longitude strings are parsed into degrees, minutes and seconds, and
			// sPlaceDesc keeps both the text and the parts.
			sDegMntSec lat = VedicUtil.StringToDMS(sLat, false);
			sDegMntSec lng = VedicUtil.StringToDMS(sLong, false);
			return new sPlaceDesc(name, sLat, lat.deg, lat.mnt, lat.sec, latDir, sLong, lng.deg, lng.mnt, lng.sec, longDir, tzHour, tzMnt, east);
		}

		/// <summary>
		/// Returns the place read by the last SetDBFile.
		/// </summary>
		public sPlaceDesc GetDefaultPlace()
		{
			sPlaceDesc place;

			place = pDefaultPlace;

			return place;
		}

		unsafe sbyte* dbFile;
		ComboBox m_cCountry;
		ComboBox m_cState;
		TextBox m_cPlace;
		DataGridView m_cDataView;
		Label m_cInfo;
		sPlaceDesc pDefaultPlace;
		ArrayList countryIdList;
		ArrayList stateIdList;
		ArrayList placeRows;
	}
}
