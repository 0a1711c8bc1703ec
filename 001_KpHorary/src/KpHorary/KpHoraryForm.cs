/*
 * Casts a horary chart from the Data tab's date, time, place, KP number and ayanamsa, draws it in
 * South or North style, and fills the significator, ruling-planet and event-analysis grids from
 * it; a second, transit chart is cast for the Results tab's date and time at the same place. The
 * constructor loads the settings and the place database, sets the controls, casts both charts and
 * only then attaches one handler that recasts the horary chart on later input changes. Choosing an
 * event first loads its rules into the analysis object and then recasts, so the grids follow that
 * event. The chart objects and chartStyle are shared by the casting methods, the paint handlers
 * and the print and snapshot code. Other handlers run the place pickers, a notes pane that takes
 * chart and grid snapshots through the clipboard, saving a customer file as XML with its notes,
 * and an editor for user event rules.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Resources;

using brisaRix;
using pelsaVel;
using evneMex;
using zalbeTix;
using callaRelCalc;

using KpHoraryAnalysis;
using bpKphAnalysis;

namespace KpHorary
{
	public partial class KpHoraryForm : Form
	{
		#region Start
		private VedicBaseSettings	pBaseSettings;
		private CKpHoraryAnalysis	pKpHoraryAnalysis;
		private CBpKphAnalysis		pKphAnalysis;
		/// <summary>
		/// Horary chart, recast by UpdateHoraryChart; the grids, the print path and the paint
		/// handlers all read from it.
		/// </summary>
		private callaRelCalcPlanet	pChart;
		/// <summary>
		/// Transit chart, recast only by UpdateTransitChart, which runs when the Results tab's
		/// event date or time changes.
		/// </summary>
		private callaRelCalcPlanet	pChartTr;
		/// <summary>
		/// Each chart has a South and a North renderer; both are handed every new chart so that a
		/// change of chartStyle needs only a repaint.
		/// </summary>
		private AstroChartSouth		pChartSI;
		private AstroChartNorth		pChartNI;
		private AstroChartSouth		pChartSITr;
		private AstroChartNorth		pChartNITr;
		private CuspSgnf			pCuspSgnf;
		private VDasaTree			pVDasaTree;
		private GetPlace			pGetPlace;
		private PlaceDB				pPlaceDB;
		/// <summary>
		/// Read by both paint handlers: the value eObject.CHART_STYLE_SOUTH draws the South
		/// renderer and any other value draws the North one.
		/// </summary>
		private int					chartStyle;
		/// <summary>
		/// Index of the chosen event in bpEventName; reset to 0 when the event list is rebuilt.
		/// </summary>
		private int					eventId;

		public KpHoraryForm()
		{
			InitializeComponent();

			pBaseSettings = new VedicBaseSettings();
			pBaseSettings.LoadSettings(@"Settings/Settings.xml");
			// Copied from the settings so the paint handlers need not reach into pBaseSettings;
			// the options handler keeps the two in step.
			chartStyle = pBaseSettings.chartStyle;
			pKpHoraryAnalysis = new CKpHoraryAnalysis("Settings");
			pKphAnalysis = new CBpKphAnalysis();
			pChart = new callaRelCalcPlanet();
			pChartTr = new callaRelCalcPlanet();
			pChartSI = new AstroChartSouth();
			pChartNI = new AstroChartNorth();
			pChartSITr = new AstroChartSouth();
			pChartNITr = new AstroChartNorth();
			pCuspSgnf = new CuspSgnf();
			pVDasaTree = new VDasaTree();

			// Both place helpers open the same database file: GetPlace fills the Data tab's
			// picker, PlaceDB drives the controls that edit places.
			pGetPlace = new GetPlace();
			pGetPlace.SetFormControl(cCountry, cState, cPlace, cDataView, cInfo);
			pGetPlace.SetDBFile(@"Data/Places.db");
			pPlaceDB = new PlaceDB();
			pPlaceDB.SetFormControl(cCountryDB, cStateDB, cPlaceDB, cPlaceListDB, cPlaceEditDB, cLatitudeDB, cLatitudeDirDB,
				cLongitudeDB, cLongitudeDirDB, cElevationDB, cTimeZoneList, cTimeZoneTime, cInfoDB);
			pPlaceDB.SetDBFile(@"Data/Places.db");

			// One entry per relation in the settings, in settings order, so bpRotate's index also
			// indexes that list when the customer file is saved.
			foreach (sRelationRotate rel in pBaseSettings.pRelationList)
			{
				bpRotate.Items.Add(rel.sRelation);
			}
			if (bpRotate.Items.Count > 0)
			{
				bpRotate.SelectedIndex = 0;
			}
			// Indexes from the settings must lie within each combo's items, or setting
			// SelectedIndex throws.
			bpOptionsChartStyle.SelectedIndex = chartStyle;
			bpAyanamsaList.SelectedIndex = pBaseSettings.ayanType;
			bpKphMax.SelectedIndex = 0;

			// All these values are set before the recast handler is attached below, so none of
			// them starts a cast of its own.
			SetDataPlace(pGetPlace.GetDefaultPlace());

			DateTime now = DateTime.Now;
			bpDate.Value = now;
			bpTime.Value = now;
			bpEventDate.Value = now;
			bpEventTime.Value = now;
			// Casts the transit chart once; the horary chart is left to the event list and to
			// later input changes.
			UpdateEventList();
			UpdateTransitChart();

			// From here on, every change of the Data tab's date, time, place, KP number or the
			// ayanamsa casts the horary chart again, once both coordinates are whole.
			EventHandler recast = delegate { if (bpLatitude.MaskCompleted && bpLongitude.MaskCompleted) UpdateHoraryChart(); };
			bpDate.ValueChanged += recast;
			bpTime.ValueChanged += recast;
			bpTimeZone.ValueChanged += recast;
			bpKphNumber.ValueChanged += recast;
			bpPlaceName.TextChanged += recast;
			bpLatitude.TextChanged += recast;
			bpLongitude.TextChanged += recast;
			foreach (ComboBox c in new ComboBox[] { bpLatDir, bpLongDir, bpTzUT, bpKphMax, bpAyanamsaList })
			{
				c.SelectedIndexChanged += recast;
			}
		}

		/// <summary>
		/// Called from Dispose(true) inside a try, so the base disposal and the dasa tree are still
		/// released if any of these calls throws.
		/// </summary>
		private void DisposeComponents()
		{
			if (components != null)
			{
				components.Dispose();
			}
			pGetPlace.Dispose();
			pPlaceDB.Dispose();
			pCuspSgnf.Dispose();
			pChartSI.Dispose();
			pChartNI.Dispose();
			pChartSITr.Dispose();
			pChartNITr.Dispose();
			pBaseSettings.Dispose();
		}

		private void SetDataPlace(sPlaceDesc place)
		{
			bpPlaceName.Text = place.sName;
			bpLatitude.Text = place.sLat;
			// Only "S" and "W" pick index 1; any other text, an empty one included, gives north or
			// east.
			bpLatDir.SelectedIndex = (place.latDir == "S") ? 1 : 0;
			bpLongitude.Text = place.sLong;
			bpLongDir.SelectedIndex = (place.longDir == "W") ? 1 : 0;
			// The time zone is kept as the time of day of an arbitrary date; only its hour and
			// minute are read back, and an hour outside 0 to 23 makes DateTime throw.
			bpTimeZone.Value = new DateTime(2000, 1, 1, place.tzHour, place.tzMnt, 0);
			bpTzUT.SelectedIndex = (place.tzDir == 0) ? 0 : 1;
		}

		// The Data tab's place; bpTzUT index 0 is west of Greenwich.
		private sPlaceDesc GetDataPlace()
		{
			return new sPlaceDesc(bpPlaceName.Text, bpLatitude.Text, bpLatDir.Text, bpLongitude.Text, bpLongDir.Text,
				bpTimeZone.Value.Hour, bpTimeZone.Value.Minute, bpTzUT.SelectedIndex);
		}

		/// <summary>
		/// Takes the calendar date from one picker and the clock time from the other, since the
		/// form keeps them in separate controls.
		/// </summary>
		private static sDateTime GetDateTime(DateTime date, DateTime time)
		{
			sDateTime dt = new sDateTime();
			dt.year = date.Year; dt.month = date.Month; dt.day = date.Day;
			dt.hour = time.Hour; dt.mnt = time.Minute; dt.sec = time.Second;
			return dt;
		}

		/// <summary>
		/// Casts the horary chart for the Data tab and shows it with its grids for the event.
		/// </summary>
		private void UpdateHoraryChart()
		{
			int i, number = (int)bpKphNumber.Value;
			// KP number N >= 1 puts the lagna on entry N-1 of the chosen table; 0 is the time chart.
			double[] table = (bpKphMax.SelectedIndex == 1) ? callaRelCalcPlanet.CreateSubLord2193Table() : callaRelCalcPlanet.CreateSubLord249Table();
			pChart.CalcChart(GetDateTime(bpDate.Value, bpTime.Value), GetDataPlace(), pBaseSettings.ayanType, (number > 0) ? table[number - 1] : -1);
			pChartSI.SetChart(pChart);
			pChartNI.SetChart(pChart);
			bpResultsChart.Refresh();

			// One bool per cusp, set by the event's rules through SetEventAnalysis; the loop below
			// casts entries up to NB_CUSPS, so the list must be at least that long.
			ArrayList cuspList = pKphAnalysis.GetCuspsList();
			pCuspSgnf.SetSgnfList(bpResultsSgnfView, pChart);
			pCuspSgnf.SetCuspList(bpResultsSgnfView, cuspList);
			sRPInfo rp = pChart.rpInfo;
			// The order is fixed: lagna star, sub and sub-sub lords, then the Moon's, then the day
			// lord.
			pCuspSgnf.SetRPList(bpResultsSgnfView, new ArrayList(new byte[] { rp.lagnaStLord, rp.lagnaSnLord, rp.lagnaSbLord,
				rp.moonStLord, rp.moonSnLord, rp.moonSbLord, rp.dayLord }));
			// The Moon's star, sub and sub-sub lords are the dasa, bhukti and antara lords of the moment.
			sPlanetInfo moon = pChart.pPlanetInfo[eObject.P_MO];
			pCuspSgnf.SetDBASList(bpResultsSgnfView, new ArrayList(new byte[] { moon.starLordId, moon.subLordId, moon.subSubLordId }));
			ArrayList sgnfList = new ArrayList();
			// Builds the planets that signify any cusp the event uses, each listed once in
			// first-seen order; a cusp flagged false skips its inner loop entirely.
			for (i = 0; i < eObject.NB_CUSPS; i++)
			{
				sCuspInfo c = pChart.pCuspInfo[i];
				for (byte p = 0; p < eObject.NB_PLANETS_BASE && (bool)cuspList[i]; p++)
				{
					// A planet qualifies if any of its five significance flags for this cusp is
					// set; Contains keeps a planet found on a second cusp from being added again.
					if ((c.sgnfPCO[p] | c.sgnfOCC[p] | c.sgnfPCBL[p] | c.sgnfBL[p] | c.sgnfAsp[p]) == 1 && !sgnfList.Contains(p))
					{
						sgnfList.Add(p);
					}
				}
			}
			pCuspSgnf.SetSGNFList(bpResultsSgnfView, sgnfList);

			string[] mainLabels = DisplayNames.GetRPMainLabelStr(), mainValues = DisplayNames.GetRPMainValueStr(rp);
			string[] miscLabels = DisplayNames.GetRPMiscLabelStr(), miscValues = DisplayNames.GetRPMiscValueStr(rp, eObject.NB_PLANETS);
			bpResultsRPView.Rows.Clear();
			// Rows follow the main label array; the three other arrays are read at the same index
			// and must be at least as long.
			for (i = 0; i < mainLabels.Length; i++)
			{
				bpResultsRPView.Rows.Add(mainLabels[i], mainValues[i], miscLabels[i], miscValues[i]);
			}

			string[] pTabStr = pKphAnalysis.GetEventAnalysis(pChart);
			bpResultsTabAnalysisAnalysis.Rows.Clear();
			// Element 0 is skipped and rows of six start at index 1 while a full row fits before
			// the last element, which is kept for the remark. With 14 elements the rows are 1 to 6
			// and 7 to 12, and element 13 is the remark.
			for (i = 1; i + 6 < pTabStr.Length; i += 6)
			{
				bpResultsTabAnalysisAnalysis.Rows.Add(pTabStr[i], pTabStr[i + 1], pTabStr[i + 2], pTabStr[i + 3], pTabStr[i + 4], pTabStr[i + 5]);
			}
			// The array needs at least one element, since its last one is always shown as the
			// remark.
			bpResultsTabAnalysisAnalysis.Rows.Add("Rem", "", "", "", "", pTabStr[pTabStr.Length - 1]);
		}

		/// <summary>
		/// Casts the transit chart for the Results tab's date and time at the Data tab's place.
		/// </summary>
		private void UpdateTransitChart()
		{
			// Unlike the horary cast no KP number is passed, so the lagna comes from the time
			// alone.
			pChartTr.CalcChart(GetDateTime(bpEventDate.Value, bpEventTime.Value), GetDataPlace(), pBaseSettings.ayanType);
			pChartSITr.SetChart(pChartTr);
			pChartNITr.SetChart(pChartTr);
			bpTransitChart.Refresh();
		}

		private void NotesMenuPasteDTPE_Click(object sender, EventArgs e)
		{
			// Replaces the current selection, or inserts at the caret, with one line of the chart
			// data and the chosen event.
			bpRtfNotes.SelectedText = "Date: " + bpDate.Value.ToString("dd-MM-yyyy") + "  Time: " + bpTime.Value.ToString("HH:mm:ss") +
				"  Place: " + bpPlaceName.Text + " (" + bpLatitude.Text + " " + bpLatDir.Text + ", " + bpLongitude.Text + " " +
				bpLongDir.Text + ")  Event: " + bpEventName.Text + "\n";
		}
		#endregion

		#region Main Methods 
		// Main Methods ------------------

		private void	UpdateEventList()
		{
			ArrayList		list = null;
			IEnumerator		myEnum;
			string			eName;

			eName = null;
			myEnum = null;
			// A null list falls back to a single default entry so the combo never stays empty.
			list = pKpHoraryAnalysis.GetEventNamesList();
			bpEventName.Items.Clear();
			if (list != null)
			{
				for (myEnum = list.GetEnumerator(); myEnum.MoveNext(); )
				{
					eName = (string)myEnum.Current;
					bpEventName.Items.Add(eName);
				}
			}
			else
			{
				bpEventName.Items.Add("00. Default");
			}

			if (bpEventName.Items.Count > 0)
			{
				// Setting the index here can run the event selection handler, which loads the
				// rules and recasts the chart.
				bpEventName.SelectedIndex = 0;
			}
			eventId = 0;

			// The user events fill the editor's list; when the analysis returns null that list is
			// left empty.
			list = pKpHoraryAnalysis.GetUserEventNamesList();
			bpEditEventList.Items.Clear();
			if (list != null)
			{
				for (myEnum = list.GetEnumerator(); myEnum.MoveNext(); )
				{
					eName = (string)myEnum.Current;
					bpEditEventList.Items.Add(eName);
				}

				if (bpEditEventList.Items.Count > 0)
				{
					bpEditEventList.SelectedIndex = 0;
				}
			}
		}

		#endregion

		private void bpDataPlaceList_SelectedIndexChanged(object sender,
			EventArgs e)
		{
			// Ignores changes that leave no row selected; setting the place updates several
			// watched fields, and each one can recast the chart.
			if (cDataView.SelectedRows.Count > 0)
			{
				SetDataPlace(pGetPlace.GetSelectedPlace());
			}
		}

		private void kpOptionsChartStyle_SelectedIndexChanged(
			object sender,
			EventArgs e)
		{
			chartStyle = bpOptionsChartStyle.SelectedIndex;
			bpResultsChart.Refresh();
			bpTransitChart.Refresh();
			// Kept in the settings object only; it reaches the file when Save Settings is clicked.
			pBaseSettings.chartStyle = chartStyle;
			return;
		}

		private void bpResultsChart_Paint(object sender, PaintEventArgs e)
		{
			Graphics	g = null;
			Rectangle	r;

			g = e.Graphics;
			r = bpResultsChart.ClientRectangle;

			if (chartStyle == eObject.CHART_STYLE_SOUTH)
			{
				pChartSI.Draw(g, r);
			} else {
				pChartNI.Draw(g, r);
			}
		}

		private void bpResultsPrint_Click(object sender, EventArgs e)
		{
			PrintHoraryMain	pHoraryMain;

			pHoraryMain = new PrintHoraryMain();
			// Refreshed from the combo in case no selection change has updated it yet.
			eventId = bpEventName.SelectedIndex;
			// This local shadows the field, so the printout follows the combo even if the field
			// lags.
			int	chartStyle;
			chartStyle = bpOptionsChartStyle.SelectedIndex;
			pHoraryMain.PrintChart(pChart, eventId, pKphAnalysis, chartStyle);
			// Each snapshot is written into Reports with the customer name as prefix, replacing
			// any earlier file of the same name.
			SaveChartViewAsBitmap(bpResultsChart, "KPH", 
				"HoraryChart_si");
			SaveChartViewAsBitmap(bpTransitChart, "Transit", 
				"TransitChart_si");
			SaveGridViewAsBitmap(bpResultsTabAnalysisAnalysis, "KPH",
				"ResultsAnalysis");
			SaveGridViewAsBitmap(bpResultsSgnfView, "KPH",
				"ResultsSgnf");
		}

		private void bpNotesPopupMenu_Opening(object sender, CancelEventArgs e)
		{
			IDataObject data;

			// Assesses the state of the clipboard and the RichTextBox
			// to determine which menu items should be enabled.
			data = Clipboard.GetDataObject();
			// Paste is enabled only for text on the clipboard, so a bitmap alone leaves it
			// disabled. Mono gives no data object for an empty clipboard.
			NotesMenuPaste.Enabled = data != null && data.GetDataPresent(DataFormats.Text);

			// Cut and Copy need selected text; pasting the chart data line is always allowed.
			if (bpRtfNotes.SelectionLength == 0)
			{
				NotesMenuCut.Enabled = false;
				NotesMenuCopy.Enabled = false;
			}
			else
			{
				NotesMenuCut.Enabled = true;
				NotesMenuCopy.Enabled = true;
			}
			NotesMenuPasteDTPE.Enabled = true;
		}

		private void NotesMenuCopy_Click(object sender, EventArgs e)
		{
			bpRtfNotes.Copy();
		}

		private void NotesMenuCut_Click(object sender, EventArgs e)
		{
			bpRtfNotes.Cut();
		}

		private void NotesMenuPaste_Click(object sender, EventArgs e)
		{
			bpRtfNotes.Paste();
		}

		private void PasteChartViewAsBitmap(Label ctrl, string typeName)
		{

			// Create a bitmap the size of the Label View.
			Graphics					grfx;
			Bitmap						bmp;
			DataFormats.Format			fmt;
			Rectangle	rect1, rect2;

			grfx	= null;
			bmp		= null;
			fmt		= null;

			// The status label becomes a caption with customer, chart type and question, drawn
			// above the snapshot.
			bpDefStatus.Text = bpCustName.Text + "    " + typeName +
				"      Question:" + bpKphQuestion.Text;

			Size sz1 = bpDefStatus.Size;
			grfx = ctrl.CreateGraphics();

			// Create bitmap
			bmp = new Bitmap(ctrl.ClientSize.Width,
				ctrl.ClientSize.Height + sz1.Height, grfx);

			rect1 = new Rectangle(0, 0, Math.Min(ctrl.ClientSize.Width, sz1.Width), 
				sz1.Height);
			bpDefStatus.DrawToBitmap(bmp, rect1);

			rect2 = new Rectangle(0, sz1.Height, ctrl.ClientSize.Width,
				ctrl.ClientSize.Height);

			ctrl.DrawToBitmap(bmp, rect2);
			grfx.Dispose();
			// The snapshot replaces whatever the clipboard held, then is pasted at the notes caret
			// if the notes box accepts bitmaps.
			Clipboard.Clear();
			Clipboard.SetDataObject(bmp);

			fmt = DataFormats.GetFormat(DataFormats.Bitmap);
			if (bpRtfNotes.CanPaste(fmt))
			{
				bpRtfNotes.Paste(fmt);
			}
		}

		private void PasteGridViewAsBitmap(DataGridView ctrl, string typeName )
		{

			// Create a bitmap the size of the Grid View.
			Graphics					grfx;
			Bitmap						bmp;
			DataFormats.Format			fmt;
			Rectangle	rect1, rect2;
			Size sizeOrg, sizeNew;

			grfx	= null;
			bmp		= null;
			fmt		= null;

			bpDefStatus.Text = bpCustName.Text + "    " + typeName +
				"      Question:" + bpKphQuestion.Text;

			Size sz1 = bpDefStatus.Size;
			// The grid is grown to its preferred size so all rows show in the snapshot, keeping
			// the wider of the two widths; the height becomes the preferred height even when that
			// is smaller.
			sizeOrg = ctrl.Size;
			sizeNew = ctrl.PreferredSize;
			if ( ctrl.Size.Width > sizeNew.Width)
			{
				sizeNew.Width = ctrl.Size.Width;
			}
			ctrl.Size = sizeNew;
			grfx = ctrl.CreateGraphics();

			// Create bitmap
			bmp = new Bitmap(ctrl.ClientSize.Width,
				ctrl.ClientSize.Height + sz1.Height, grfx);

			rect1 = new Rectangle(0, 0, Math.Min(ctrl.ClientSize.Width, sz1.Width), 
				sz1.Height);
			bpDefStatus.DrawToBitmap(bmp, rect1);

			rect2 = new Rectangle(0, sz1.Height, ctrl.ClientSize.Width,
				ctrl.ClientSize.Height);

			ctrl.DrawToBitmap(bmp, rect2);
			// Restores the grid's size once it has been drawn into the bitmap.
			ctrl.Size = sizeOrg;
			grfx.Dispose();

			Clipboard.Clear();
			Clipboard.SetDataObject(bmp);

			fmt = DataFormats.GetFormat(DataFormats.Bitmap);
			if (bpRtfNotes.CanPaste(fmt))
			{
				bpRtfNotes.Paste(fmt);
			}
		}

		private void NotesMenukphChart_Click(object sender, EventArgs e)
		{
			PasteChartViewAsBitmap(bpResultsChart, "KPH");
		}

		private void NotesMenuTrChart_Click(object sender, EventArgs e)
		{
			PasteChartViewAsBitmap(bpTransitChart, "Transit");
		}

		private void NotesMenuAnalysis_Click(object sender, EventArgs e)
		{
			PasteGridViewAsBitmap(bpResultsTabAnalysisAnalysis, "KPH");
		}

		private void NotesMenuSgnf_Click(object sender, EventArgs e)
		{
			PasteGridViewAsBitmap(bpResultsSgnfView, "KPH");
		}

		private void NotesMenuKphRP_Click(object sender, EventArgs e)
		{
			PasteGridViewAsBitmap(bpResultsRPView, "KPH");
		}

		private void bpSaveCustData_Click(object sender, EventArgs e)
		{
			XmlTextWriter	writer;
			string			fName;
			string			str;
			string			rotateStr;

			writer = null;
			fName = null;
			str = null;
			rotateStr = null;


			// The customer name supplies the default file name and "Data" under the program folder
			// the start folder.
			bpSaveFileDlg.FileName = bpCustName.Text + ".kph";
			bpSaveFileDlg.InitialDirectory = Application.StartupPath +
				"\\Data";
			if (bpSaveFileDlg.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			fName = bpSaveFileDlg.FileName;

			writer = new XmlTextWriter(fName, null);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			writer.WriteStartElement("KPHoraryData");
			writer.WriteAttributeString("Name", bpCustName.Text);
			// Numbers are padded with a literal colon after the first two parts: month 3 and day 9
			// give "03:09" at the end of the date.
			str = bpDate.Value.Year.ToString("0000:") +
				bpDate.Value.Month.ToString("00:") +
				bpDate.Value.Day.ToString("00");
			writer.WriteAttributeString("Date", str);
			// Time is padded as hours, minutes and seconds: 7, 5 and 0 give "07:05:00".
			str = bpTime.Value.Hour.ToString("00:") +
				bpTime.Value.Minute.ToString("00:") +
				bpTime.Value.Second.ToString("00");
			writer.WriteAttributeString("Time", str);
			writer.WriteAttributeString("PlaceName", bpPlaceName.Text);
			writer.WriteAttributeString("Latitude", bpLatitude.Text);
			int ii = bpLatDir.SelectedIndex;
			// Direction combos are saved as two-digit indexes, "00" or "01", matching how
			// SetDataPlace and GetDataPlace use the indexes.
			writer.WriteAttributeString("LatitudeDir", ii.ToString("00"));
			writer.WriteAttributeString("Longitude", bpLongitude.Text);
			int longDir = bpLongDir.SelectedIndex;
			writer.WriteAttributeString("LongitudeDir",
				longDir.ToString("00"));
			str = bpTimeZone.Value.Hour.ToString("00:") +
				bpTimeZone.Value.Minute.ToString("00:") +
				bpTimeZone.Value.Second.ToString("00");
			writer.WriteAttributeString("TimeZone", str);
			int tzUT = bpTzUT.SelectedIndex;
			writer.WriteAttributeString("TimeZoneDir", tzUT.ToString("00"));
			// SelectedItem must not be null, so an event has to be selected before saving.
			writer.WriteAttributeString("EventName", 
				bpEventName.SelectedItem.ToString());
			writer.WriteAttributeString("Question", bpKphQuestion.Text);
			decimal kphNumber = bpKphNumber.Value;
			writer.WriteAttributeString("kphNumber", kphNumber.ToString());
			int kphMax = bpKphMax.SelectedIndex;
			writer.WriteAttributeString("kphMax", kphMax.ToString());
			writer.WriteAttributeString("Relation", bpRelation.Text);
			int i = bpRotate.SelectedIndex;
			// The relation list's entry is looked up by the same index that bpRotate was filled
			// from.
			rotateStr = pBaseSettings.GetRelationRotateString(i);
			writer.WriteAttributeString("Rotate", rotateStr);
			writer.WriteEndElement();

			writer.Flush();
			writer.Close();

			// Replaces a three-letter extension with "rtf", so "Name.kph" saves its notes as
			// "Name.rtf" beside it.
			str = fName.Substring(0, fName.Length - 3) + "rtf";
			bpRtfNotes.SaveFile(str);
		}

		private void cCountry_SelectedIndexChanged(object sender, EventArgs e)
		{
			pGetPlace.CountryChanged();
		}

		private void cState_SelectedIndexChanged(object sender, EventArgs e)
		{
			pGetPlace.StateChanged();
		}

		private void cPlace_TextChanged(object sender, EventArgs e)
		{
			pGetPlace.PlaceTextChanged();
		}

		private void cCountryDB_SelectedIndexChanged(object sender,
			EventArgs e)
		{
			pPlaceDB.CountryChanged();
		}

		private void cAddPlace_Click(object sender, EventArgs e)
		{
			pPlaceDB.AddPlace();
		}

		private void cModifyPlace_Click(object sender, EventArgs e)
		{
			pPlaceDB.ModifyPlace();
		}

		private void cStateDB_SelectedIndexChanged(
			object sender,
			EventArgs e)
		{
			pPlaceDB.StateChanged();
		}

		private void cPlaceDB_TextChanged(object sender, EventArgs e)
		{
			pPlaceDB.PlaceTextChanged();
		}

		private void cPlaceListDB_SelectedIndexChanged(
			object sender,
			EventArgs e)
		{
			pPlaceDB.PlaceListItemChanged();
		}

		private void cTimeZoneList_SelectedIndexChanged(
			object sender,
			EventArgs e)
		{
			pPlaceDB.TimeZoneListChanged();
		}

		private void cSetDefaultPlaceDB_Click(object sender, EventArgs e)
		{
			pPlaceDB.UpdateDefaultPlace();
		}

		private void cDeletePlaceDB_Click(object sender, EventArgs e)
		{
			pPlaceDB.DeletePlace();
		}

		private void cCurDateTime_Click(object sender, EventArgs e)
		{
			DateTime curDT = DateTime.Now;
			bpDate.Value = curDT;
			bpTime.Value = curDT;
		}

		private void bpKphMax_SelectedIndexChanged(object sender, EventArgs e)
		{
			int	MIN_RANGE_DAY = 0;
			int	MIN_RANGE_HOUR = 1;
			int	MAX_RANGE_60 = 249;
			int	MAX_RANGE_249 = 2193;

			// A minimum of 0 allows the time chart, where UpdateHoraryChart passes -1 instead of a
			// table entry.
			if (pBaseSettings.bTimeChart )
			{
				decimal dd;
				dd = (decimal)MIN_RANGE_DAY;
				bpKphNumber.Minimum = dd;
			}
			else
			{
				decimal aa;
				aa = (decimal)MIN_RANGE_HOUR;
				bpKphNumber.Minimum = aa;
			}

			// The maximum matches the length of the table that UpdateHoraryChart picks for the
			// same index; NumericUpDown pulls its current value into the new range. Any index
			// other than 0 or 1 leaves the maximum as it was.
			if ( bpKphMax.SelectedIndex == 0)
			{
				decimal	d;
				d = (decimal)MAX_RANGE_60;
				bpKphNumber.Maximum = d;
			}
			if ( bpKphMax.SelectedIndex == 1)
			{
				decimal	d;
				d = (decimal)MAX_RANGE_249;
				bpKphNumber.Maximum = d;
			}
		}

		private string GetPlanetSgnfListString(ArrayList pList)
		{
			string			listStr;
			byte			prevCh;
			int				i;

			// Turns a list of planet ids into text: each id prints 1-based, and ODD_ONE is a
			// separator "; ". A separator right after another, or at the start since prevCh begins
			// as ODD_ONE, gets "--" first. The list 0, 3, ODD_ONE, ODD_ONE, 5 gives "1 4 ; --; 6
			// ".
			listStr = "";
			// Flag for ODD_ONE double in a row
			byte		ch2;

			prevCh = eObject.ODD_ONE;
			for ( i = 0; i < pList.Count; i++)
			{
				ch2 = (byte)(pList[i]);
				if ( ch2 == eObject.ODD_ONE)
				{
					if ( prevCh == eObject.ODD_ONE)
					{
						listStr += "--";
					}
					listStr += "; ";
				}
				else
				{
					int j = ch2 + 1;
					listStr += j.ToString() + " ";
				}
				prevCh = ch2;
			}
			return( listStr);
		}

		private void bpTransitChart_Paint(object sender, PaintEventArgs e)
		{
			Graphics	g = null;
			Rectangle	r;

			g = e.Graphics;
			r = bpTransitChart.ClientRectangle;

			if (chartStyle == eObject.CHART_STYLE_SOUTH)
			{
				pChartSITr.Draw(g, r);
			} else {
				pChartNITr.Draw(g, r);
			}
		}

		private void UpdateTransit()
		{;
		}

		private void bpEventDate_ValueChanged(
			object sender,
			EventArgs e)
		{
			// Date and time changes recast only the transit chart; the horary chart is unaffected.
			UpdateTransitChart();
		}

		private void bpEventTime_ValueChanged(
			object sender,
			EventArgs e)
		{
			UpdateTransitChart();
		}

		private void bpResultsSgnfView_CellPainting(
			object sender, 
			DataGridViewCellPaintingEventArgs e)
		{
			// Each cell of the significator grid is painted by the CuspSgnf helper, which holds
			// the lists and highlight states set earlier.
			pCuspSgnf.UpdateCuspSgnf(bpResultsSgnfView, e);
		}

		private void	SetHighLight(int hl, bool bFlag)
		{
			pCuspSgnf.SetHighLight(bpResultsSgnfView, hl, bFlag);
		}

		private void bpSgnfRP_CheckedChanged(object sender, EventArgs e)
		{
			SetHighLight(1, bpSgnfRP.Checked);
		}

		private void bpSgnfDBAS_CheckedChanged(object sender, EventArgs e)
		{
			SetHighLight(2, bpSgnfDBAS.Checked);
		}

		private void bpSgnfSGNF_CheckedChanged(object sender, EventArgs e)
		{
			SetHighLight(4, bpSgnfSGNF.Checked);
		}

		private void SaveChartViewAsBitmap(Label ctrl, string typeName, 
			string viewName)
		{

			// Create a bitmap the size of the Label View.
			Graphics					grfx;
			Bitmap						bmp;
			string						imageName;
			Rectangle	rect1, rect2;

			grfx	= null;
			bmp		= null;
			imageName = null;

			bpDefStatus.Text = bpCustName.Text + "    " + typeName +
				"      Question:" + bpKphQuestion.Text;

			Size sz1 = bpDefStatus.Size;
			grfx = ctrl.CreateGraphics();

			// Create bitmap
			bmp = new Bitmap(ctrl.ClientSize.Width,
				ctrl.ClientSize.Height + sz1.Height, grfx);

			rect1 = new Rectangle(0, 0, Math.Min(ctrl.ClientSize.Width, sz1.Width), 
				sz1.Height);
			bpDefStatus.DrawToBitmap(bmp, rect1);

			rect2 = new Rectangle(0, sz1.Height, ctrl.ClientSize.Width,
				ctrl.ClientSize.Height);

			ctrl.DrawToBitmap(bmp, rect2);

			imageName = "Reports/" + bpCustName.Text + viewName + ".bmp";
			bmp.Save(imageName, System.Drawing.Imaging.ImageFormat.Bmp);
			bmp.Dispose();
			grfx.Dispose();
		}

		private void SaveGridViewAsBitmap(DataGridView ctrl, string typeName,
			string viewName)
		{

			// Create a bitmap the size of the Grid View.
			Graphics					grfx;
			Bitmap						bmp;
			string						imageName;
			Rectangle	rect1, rect2;
			Size sizeOrg, sizeNew;

			grfx	= null;
			bmp		= null;
			imageName = null;

			bpDefStatus.Text = bpCustName.Text + "    " + typeName +
				"      Question:" + bpKphQuestion.Text;

			Size sz1 = bpDefStatus.Size;
			sizeOrg = ctrl.Size;
			sizeNew = ctrl.PreferredSize;
			if ( ctrl.Size.Width > sizeNew.Width)
			{
				sizeNew.Width = ctrl.Size.Width;
			}
			if ( ctrl.Size.Height > sizeNew.Height)
			{
				sizeNew.Height = ctrl.Size.Height;
			}
			ctrl.Size = sizeNew;
			grfx = ctrl.CreateGraphics();

			// Create bitmap
			bmp = new Bitmap(ctrl.ClientSize.Width,
				ctrl.ClientSize.Height + sz1.Height, grfx);

			rect1 = new Rectangle(0, 0, Math.Min(ctrl.ClientSize.Width, sz1.Width), 
				sz1.Height);
			bpDefStatus.DrawToBitmap(bmp, rect1);

			rect2 = new Rectangle(0, sz1.Height, ctrl.ClientSize.Width,
				ctrl.ClientSize.Height);

			ctrl.DrawToBitmap(bmp, rect2);
			ctrl.Size = sizeOrg;

			imageName = "Reports/" + bpCustName.Text + viewName + ".bmp";
			bmp.Save(imageName, System.Drawing.Imaging.ImageFormat.Bmp);
			bmp.Dispose();
			grfx.Dispose();
		}

		private void bpEventName_SelectedIndexChanged(
			object sender,
			EventArgs e)
		{
			string		fName;
			ArrayList	helpList;
			IEnumerator	myEnum;
			int			i;
			string		eHelp;

			helpList = null;
			myEnum = null;
			fName = null;
			eHelp = null;
			// The index chosen here is used for the help file, the short help and the rules loaded
			// into the analysis.
			eventId = bpEventName.SelectedIndex;
			fName = pKpHoraryAnalysis.GetEventHelpFileName(eventId);
			bpHelpView.LoadFile(fName);
			helpList = pKpHoraryAnalysis.GetEventHelp(eventId);
			bpShortHelp.Clear();
			i = 0;
			// The help list must not be null. Right after the first entry is appended, the whole
			// text is selected and colored red.
			for (myEnum = helpList.GetEnumerator(); myEnum.MoveNext(); )
			{
				eHelp = (string)myEnum.Current;
				bpShortHelp.AppendText(eHelp);
				if (i == 0)
				{
					bpShortHelp.SelectAll();
					Color	c1 = Color.Red;
					bpShortHelp.SelectionColor = c1;
				}
				i++;
			}
			// Loads the event's rules into the analysis object before recasting, so the cusp list
			// and analysis table match the new event.
			pKpHoraryAnalysis.SetEventAnalysis(eventId, pKphAnalysis);
			UpdateHoraryChart();
		}

		private void bpTransitJu_CheckedChanged(object sender, EventArgs e)
		{
			// The boxes form a chain Ju, Sun, Moon, Lagna: checking one checks all after it, and
			// unchecking one clears those before it.
			if ( bpTransitJu.Checked )
			{
				bpTransitSun.Checked = true;
				bpTransitMoon.Checked = true;
				bpTransitLagna.Checked = true;
			}
		}

		private void bpTransitSun_CheckedChanged(object sender, EventArgs e)
		{
			if ( bpTransitSun.Checked )
			{
				bpTransitMoon.Checked = true;
				bpTransitLagna.Checked = true;
			}
			else
			{
				bpTransitJu.Checked = false;
			}
		}

		private void bpTransitMoon_CheckedChanged(object sender, EventArgs e)
		{
			if ( bpTransitMoon.Checked )
			{
				bpTransitLagna.Checked = true;
			}
			else
			{
				bpTransitJu.Checked = false;
				bpTransitSun.Checked = false;
			}
		}

		private void bpResultsTabAnalysisAnalysis_CellPainting(object sender, 
			DataGridViewCellPaintingEventArgs e)
		{

		}

		private void bpAyanamsaList_SelectedIndexChanged(object sender,
			EventArgs e)
		{
			int i = bpAyanamsaList.SelectedIndex;
			// Indexes 0, 2 and 4 all store AYAN_KRISHNAMURTI; any other index is stored as it is.
			// The value reaches the file only through Save Settings.
			switch (i)
			{
				case 0:
				case 2:
				case 4:
					i = eObject.AYAN_KRISHNAMURTI;
					break;
			}
			pBaseSettings.ayanType = (byte)(i);
		}

		private void bpSaveSettings_Click(object sender, EventArgs e)
		{
			pBaseSettings.SaveSettings(@"Settings/Settings.xml");
		}

		private void bpEditAddRule_Click(object sender, EventArgs e)
		{
			string		ruleStr;
			string		kpList;
			string		nkpList;
			string		kpStr;
			string		nkpStr;
			int			nKpList;
			int			nNkpList;
			ArrayList	list;
			int			i;

			kpList = null;
			nkpList = null;
			ruleStr = null;
			// A cusp combo with no selection gives cusp 0.
			int	cusp = bpEditCusp.SelectedIndex + 1;
			// A trailing colon is dropped before counting, so the count and the list text describe
			// the same entries.
			kpList = bpEditPosCusp.Text;
			i = kpList.Length;
			if (i > 0)
			{
				if (kpList[i - 1] == ':')
				{
					kpList = kpList.Substring(0, i - 1);
				}
			}
			list = pKpHoraryAnalysis.GetStringToList(kpList);
			nKpList = list.Count;
			kpStr = nKpList.ToString();
			if (list.Count > 0 )
			{
				kpStr += ":" + kpList;
			}

			nkpList = bpEditNegCusp.Text;
			i = nkpList.Length;
			if (i > 0)
			{
				if (nkpList[i - 1] == ':')
				{
					nkpList = nkpList.Substring(0, i - 1);
				}
			}
			list = pKpHoraryAnalysis.GetStringToList(nkpList);
			nNkpList = list.Count;
			nkpStr = nNkpList.ToString();
			if (list.Count > 0 )
			{
				nkpStr += ":" + nkpList;
			}
			// A rule reads cusp, positive count with its list, negative count with its list, and a
			// closing colon. Cusp 1, positive "2:6:11" counted as three entries and an empty
			// negative list give "1:3:2:6:11:0:".
			ruleStr = cusp.ToString() + ":" + kpStr + ":" + nkpStr + ":";
			bpEditRulesList.Items.Add(ruleStr);
			bpEditRulesList.SelectedIndex = bpEditRulesList.Items.Count - 1;
		}

		private void bpEditDltRule_Click(object sender, EventArgs e)
		{
			int			i;

			i = bpEditRulesList.SelectedIndex;
			if (i < 0)
			{
				return;
			}
			// After a removal the first rule is selected rather than a neighbour.
			bpEditRulesList.Items.RemoveAt(i);
			if (bpEditRulesList.Items.Count > 0)
			{
				bpEditRulesList.SelectedIndex = 0;
			}
		}

		private void bpEditHelpFileBrowse_Click(object sender, EventArgs e)
		{
			string	str;

			str = null;
			bpOpenFileDlg.FileName = "*.rtf";
			bpOpenFileDlg.InitialDirectory = Application.StartupPath +
				"\\Settings\\rtf";
			if (bpOpenFileDlg.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			// Only the file name, not its folder, goes into the field.
			str = bpOpenFileDlg.SafeFileName;
			if (str.Length > 0 )
			{
				bpEditHelpFile.Text = str;
			}
		}

		private void bpEditEditEvent_Click(object sender, EventArgs e)
		{
			sEventInfo	evt;
			int			i;
			int			nRules;
			string		ruleStr;
			ValueType	thisRule;

			thisRule = null;
			ruleStr = null;
			i = bpEditEventList.SelectedIndex;
			if (i < 0)
			{
				return;
			}
			// Loads the chosen user event into the editor; the cusp and both cusp fields are
			// cleared so a new rule starts empty.
			evt = (sEventInfo)pKpHoraryAnalysis.GetUserEvent(i);
			bpEditEventName.Text = evt.eventName;
			bpEditCusp.SelectedIndex = -1;
			bpEditPosCusp.Text = "";
			bpEditNegCusp.Text = "";
			nRules = evt.nRules;
			bpEditRulesList.Items.Clear();
			for (i = 0; i < nRules; i++)
			{
				thisRule = evt.ruleList[i];
				ruleStr = pKpHoraryAnalysis.GetRuleToString(thisRule);
				bpEditRulesList.Items.Add(ruleStr);
			}
			bpEditRemarks.Text = evt.Remarks;
			bpEditKeyWords.Text = evt.keyWords;
			bpEditHelpFile.Text = evt.helpFileName;
		}

		private void bpEditDeleteEvent_Click(object sender, EventArgs e)
		{
			int	i;

			i = bpEditEventList.SelectedIndex;
			if (i < 0)
			{
				return;
			}
			// The event is removed from the store and the list, then both event lists are rebuilt,
			// which also resets the chosen event to the first.
			pKpHoraryAnalysis.DeleteUserEvent(i);
			bpEditEventList.Items.RemoveAt(i);
			UpdateEventList();
		}

		private void bpEditSave_Click(object sender, EventArgs e)
		{
			// The rules are passed as a copy of the list's strings, then all user events are saved
			// and both event lists rebuilt.
			pKpHoraryAnalysis.SetUserEvent(bpEditEventName.Text, new ArrayList(bpEditRulesList.Items), bpEditRemarks.Text,
				bpEditKeyWords.Text, bpEditHelpFile.Text);
			pKpHoraryAnalysis.SaveUserEvents();
			UpdateEventList();
		}

		private void bpEditRuleUp_Click(object sender, EventArgs e)
		{
			int		i;
			string	str;

			str = null;
			if (bpEditRulesList.Items.Count < 2)
			{
				return;
			}
			i = bpEditRulesList.SelectedIndex;
			// The top rule cannot move up, nor can a rule when none is selected; the guard above
			// skips lists with fewer than two rules.
			if (i <= 0)
			{
				return;
			}
			// Rules are held as strings, so moving one is a remove and insert of its text,
			// followed by reselecting it at its new place.
			str = bpEditRulesList.Items[i].ToString();
			bpEditRulesList.Items.RemoveAt(i);
			bpEditRulesList.Items.Insert(i - 1, str);
			bpEditRulesList.SelectedIndex = i - 1;
		}

		private void bpEditRuleDown_Click(object sender, EventArgs e)
		{
			int		i;
			string	str;

			str = null;
			if (bpEditRulesList.Items.Count < 2)
			{
				return;
			}
			i = bpEditRulesList.SelectedIndex;
			// The last rule cannot move down, nor can a rule when none is selected.
			if (i < 0 || i == (bpEditRulesList.Items.Count - 1))
			{
				return;
			}
			str = bpEditRulesList.Items[i].ToString();
			bpEditRulesList.Items.RemoveAt(i);
			bpEditRulesList.Items.Insert(i + 1, str);
			bpEditRulesList.SelectedIndex = i + 1;
		}

		/// <summary>
		/// Clean up any resources being used. 
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The nested try blocks make the base disposal and then the dasa tree's disposal
				// run even when an earlier step throws.
				try
				{
					DisposeComponents();
				}
				finally
				{
					try
					{
						base.Dispose(true);
					}
					finally
					{
						((VDasaTree)(this.pVDasaTree)).Dispose();
					}
				}
			}
			else
			{
				// On the finalizer path only the base class is told; the helper objects are not
				// touched.
				base.Dispose(false);
			}
		}
	}
}
