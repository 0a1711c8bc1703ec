using System;
using System.Drawing;
using System.Windows.Forms;

using brisaRix;

namespace KpHorary
{
	public partial class KpHoraryForm
	{
		private System.ComponentModel.IContainer components;

		// Data tab
		private TextBox bpCustName, bpPlaceName, bpKphQuestion, bpRelation, cPlace;
		private DateTimePicker bpDate, bpTime, bpTimeZone;
		private Button cCurDateTime, bpSaveCustData;
		private MaskedTextBox bpLatitude, bpLongitude;
		private ComboBox bpLatDir, bpLongDir, bpTzUT, bpEventName, bpKphMax, bpRotate, cCountry, cState;
		private NumericUpDown bpKphNumber;
		private RichTextBox bpHelpView, bpShortHelp;
		private DataGridView cDataView;
		private Label cInfo;
		// Results tab
		private Label bpResultsChart, bpTransitChart;
		private DateTimePicker bpEventDate, bpEventTime;
		private CheckBox bpTransitJu, bpTransitSun, bpTransitMoon, bpTransitLagna, bpSgnfRP, bpSgnfDBAS, bpSgnfSGNF;
		private DataGridView bpResultsSgnfView, bpResultsRPView, bpResultsTabAnalysisAnalysis;
		private Button bpResultsPrint;
		// Notes tab
		private RichTextBox bpRtfNotes;
		private ContextMenuStrip bpNotesPopupMenu;
		private ToolStripMenuItem NotesMenuCut, NotesMenuCopy, NotesMenuPaste, NotesMenuPasteDTPE, NotesMenukphChart,
			NotesMenuTrChart, NotesMenuAnalysis, NotesMenuSgnf, NotesMenuKphRP;
		// Places tab
		private ComboBox cCountryDB, cStateDB, cPlaceListDB, cLatitudeDirDB, cLongitudeDirDB, cTimeZoneList;
		private TextBox cPlaceDB, cPlaceEditDB;
		private MaskedTextBox cLatitudeDB, cLongitudeDB;
		private NumericUpDown cElevationDB;
		private Label cTimeZoneTime, cInfoDB;
		private Button cAddPlace, cModifyPlace, cDeletePlaceDB, cSetDefaultPlaceDB;
		// Events tab
		private ComboBox bpEditEventList, bpEditCusp;
		private Button bpEditEditEvent, bpEditDeleteEvent, bpEditAddRule, bpEditDltRule, bpEditRuleUp, bpEditRuleDown,
			bpEditHelpFileBrowse, bpEditSave;
		private TextBox bpEditEventName, bpEditPosCusp, bpEditNegCusp, bpEditRemarks, bpEditKeyWords, bpEditHelpFile;
		private ListBox bpEditRulesList;
		// Options tab
		private ComboBox bpOptionsChartStyle, bpAyanamsaList;
		private Button bpSaveSettings;
		// Form
		private Label bpDefStatus;
		private OpenFileDialog bpOpenFileDlg;
		private SaveFileDialog bpSaveFileDlg;

		private static T Put<T>(Control parent, T c, int x, int y, int w, int h) where T : Control
		{
			c.Location = new Point(x, y);
			c.Size = new Size(w, h);
			parent.Controls.Add(c);
			return c;
		}

		private static ComboBox List(Control parent, int x, int y, int w, params string[] items)
		{
			ComboBox c = Put(parent, new ComboBox(), x, y, w, 21);
			c.DropDownStyle = ComboBoxStyle.DropDownList;
			c.Items.AddRange(items);
			return c;
		}

		private static Button Btn(Control parent, string text, int x, int y, int w, EventHandler click)
		{
			Button b = Put(parent, new Button(), x, y, w, 24);
			b.Text = text;
			b.Click += click;
			return b;
		}

		private static DataGridView Grid(Control parent, int x, int y, int w, int h, params string[] columns)
		{
			DataGridView g = Put(parent, new DataGridView(), x, y, w, h);
			g.AllowUserToAddRows = false;
			g.RowHeadersVisible = false;
			g.ReadOnly = true;
			g.ColumnCount = columns.Length;
			for (int i = 0; i < columns.Length; i++)
			{
				g.Columns[i].HeaderText = columns[i];
			}
			return g;
		}

		private static DateTimePicker Picker(Control parent, int x, int y, int w, string format)
		{
			DateTimePicker p = Put(parent, new DateTimePicker(), x, y, w, 21);
			p.Format = DateTimePickerFormat.Custom;
			p.CustomFormat = format;
			p.ShowUpDown = format.StartsWith("HH");
			return p;
		}

		private static MaskedTextBox Dms(Control parent, int x, int y)
		{
			MaskedTextBox m = Put(parent, new MaskedTextBox(), x, y, 80, 21);
			m.Mask = "000:00:00";
			return m;
		}

		private ToolStripMenuItem MenuItem(string text, EventHandler click)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
			bpNotesPopupMenu.Items.Add(item);
			return item;
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			TabControl tabs = Put(this, new TabControl(), 0, 0, 1000, 690);
			string[] pageNames = { "Data", "Results", "Notes", "Places", "Events", "Options" };
			TabPage[] pages = new TabPage[pageNames.Length];
			for (int i = 0; i < pages.Length; i++)
			{
				pages[i] = new TabPage(pageNames[i]);
				tabs.TabPages.Add(pages[i]);
			}
			TabPage data = pages[0], results = pages[1], notes = pages[2], places = pages[3], events = pages[4], options = pages[5];

			// Data: customer, question, date, time, place and event; the place lookup; the event help.
			bpCustName = Put(data, new TextBox(), 10, 10, 200, 21);
			bpKphQuestion = Put(data, new TextBox(), 220, 10, 420, 21);
			bpDate = Picker(data, 10, 40, 100, "dd-MM-yyyy");
			bpTime = Picker(data, 120, 40, 90, "HH:mm:ss");
			cCurDateTime = Btn(data, "Now", 220, 38, 60, cCurDateTime_Click);
			bpPlaceName = Put(data, new TextBox(), 10, 70, 200, 21);
			bpLatitude = Dms(data, 220, 70);
			bpLatDir = List(data, 305, 70, 40, "N", "S");
			bpLongitude = Dms(data, 350, 70);
			bpLongDir = List(data, 435, 70, 40, "E", "W");
			bpTimeZone = Picker(data, 480, 70, 70, "HH:mm");
			bpTzUT = List(data, 555, 70, 85, "West", "East");
			bpEventName = List(data, 10, 100, 300);
			bpEventName.SelectedIndexChanged += bpEventName_SelectedIndexChanged;
			bpKphNumber = Put(data, new NumericUpDown(), 320, 100, 70, 21);
			bpKphMax = List(data, 395, 100, 70, "249", "2193");
			bpKphMax.SelectedIndexChanged += bpKphMax_SelectedIndexChanged;
			bpRelation = Put(data, new TextBox(), 470, 100, 80, 21);
			bpRotate = List(data, 555, 100, 85);
			bpSaveCustData = Btn(data, "Save customer data", 650, 98, 150, bpSaveCustData_Click);
			cCountry = List(data, 10, 135, 150);
			cCountry.SelectedIndexChanged += cCountry_SelectedIndexChanged;
			cState = List(data, 165, 135, 150);
			cState.SelectedIndexChanged += cState_SelectedIndexChanged;
			cPlace = Put(data, new TextBox(), 320, 135, 150, 21);
			cPlace.TextChanged += cPlace_TextChanged;
			cInfo = Put(data, new Label(), 480, 138, 200, 18);
			cDataView = Grid(data, 10, 165, 630, 130);
			cDataView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			cDataView.SelectionChanged += bpDataPlaceList_SelectedIndexChanged;
			bpShortHelp = Put(data, new RichTextBox(), 10, 305, 630, 100);
			bpHelpView = Put(data, new RichTextBox(), 10, 415, 970, 240);

			// Results: the horary and transit charts, the significator, RP and analysis grids.
			bpResultsChart = Put(results, new Label(), 10, 10, 320, 320);
			bpResultsChart.Paint += bpResultsChart_Paint;
			bpTransitChart = Put(results, new Label(), 340, 10, 320, 320);
			bpTransitChart.Paint += bpTransitChart_Paint;
			bpEventDate = Picker(results, 670, 10, 100, "dd-MM-yyyy");
			bpEventDate.ValueChanged += bpEventDate_ValueChanged;
			bpEventTime = Picker(results, 780, 10, 90, "HH:mm:ss");
			bpEventTime.ValueChanged += bpEventTime_ValueChanged;
			bpTransitLagna = Put(results, new CheckBox(), 670, 40, 70, 20);
			bpTransitMoon = Put(results, new CheckBox(), 740, 40, 70, 20);
			bpTransitSun = Put(results, new CheckBox(), 810, 40, 70, 20);
			bpTransitJu = Put(results, new CheckBox(), 880, 40, 70, 20);
			bpTransitLagna.Text = "Lagna"; bpTransitMoon.Text = "Moon"; bpTransitSun.Text = "Sun"; bpTransitJu.Text = "Ju";
			bpTransitJu.CheckedChanged += bpTransitJu_CheckedChanged;
			bpTransitSun.CheckedChanged += bpTransitSun_CheckedChanged;
			bpTransitMoon.CheckedChanged += bpTransitMoon_CheckedChanged;
			bpSgnfRP = Put(results, new CheckBox(), 670, 70, 60, 20);
			bpSgnfDBAS = Put(results, new CheckBox(), 735, 70, 70, 20);
			bpSgnfSGNF = Put(results, new CheckBox(), 810, 70, 70, 20);
			bpSgnfRP.Text = "RP"; bpSgnfDBAS.Text = "DBAS"; bpSgnfSGNF.Text = "SGNF";
			bpSgnfRP.Checked = true;
			bpSgnfRP.CheckedChanged += bpSgnfRP_CheckedChanged;
			bpSgnfDBAS.CheckedChanged += bpSgnfDBAS_CheckedChanged;
			bpSgnfSGNF.CheckedChanged += bpSgnfSGNF_CheckedChanged;
			bpResultsPrint = Btn(results, "Print", 890, 68, 80, bpResultsPrint_Click);
			bpResultsSgnfView = Grid(results, 670, 100, 310, 290, "Cusp", "PCO", "OCC", "PCBL", "BL", "Asp");
			bpResultsSgnfView.CellPainting += bpResultsSgnfView_CellPainting;
			bpResultsRPView = Grid(results, 10, 340, 650, 160, "Ruling planets", "", "Misc", "");
			bpResultsTabAnalysisAnalysis = Grid(results, 10, 510, 970, 145, "Object", "SubL", "+H", "-H", "Y/N", "Analysis");
			bpResultsTabAnalysisAnalysis.Columns[5].Width = 600;
			bpResultsTabAnalysisAnalysis.CellPainting += bpResultsTabAnalysisAnalysis_CellPainting;

			// Notes: the notes with their pop-up menu.
			bpNotesPopupMenu = new ContextMenuStrip(components);
			bpNotesPopupMenu.Opening += bpNotesPopupMenu_Opening;
			NotesMenuCut = MenuItem("Cut", NotesMenuCut_Click);
			NotesMenuCopy = MenuItem("Copy", NotesMenuCopy_Click);
			NotesMenuPaste = MenuItem("Paste", NotesMenuPaste_Click);
			NotesMenuPasteDTPE = MenuItem("Paste date, time, place, event", NotesMenuPasteDTPE_Click);
			NotesMenukphChart = MenuItem("Paste horary chart", NotesMenukphChart_Click);
			NotesMenuTrChart = MenuItem("Paste transit chart", NotesMenuTrChart_Click);
			NotesMenuAnalysis = MenuItem("Paste analysis", NotesMenuAnalysis_Click);
			NotesMenuSgnf = MenuItem("Paste significators", NotesMenuSgnf_Click);
			NotesMenuKphRP = MenuItem("Paste ruling planets", NotesMenuKphRP_Click);
			bpRtfNotes = Put(notes, new RichTextBox(), 10, 10, 970, 645);
			bpRtfNotes.ContextMenuStrip = bpNotesPopupMenu;

			// Places: the place database.
			cCountryDB = List(places, 10, 10, 150);
			cCountryDB.SelectedIndexChanged += cCountryDB_SelectedIndexChanged;
			cStateDB = List(places, 170, 10, 150);
			cStateDB.SelectedIndexChanged += cStateDB_SelectedIndexChanged;
			cPlaceDB = Put(places, new TextBox(), 330, 10, 150, 21);
			cPlaceDB.TextChanged += cPlaceDB_TextChanged;
			cPlaceListDB = List(places, 490, 10, 200);
			cPlaceListDB.SelectedIndexChanged += cPlaceListDB_SelectedIndexChanged;
			cPlaceEditDB = Put(places, new TextBox(), 10, 45, 150, 21);
			cLatitudeDB = Dms(places, 170, 45);
			cLatitudeDirDB = List(places, 255, 45, 40, "N", "S");
			cLongitudeDB = Dms(places, 300, 45);
			cLongitudeDirDB = List(places, 385, 45, 40, "E", "W");
			cElevationDB = Put(places, new NumericUpDown(), 430, 45, 70, 21);
			cElevationDB.Maximum = 9000;
			cTimeZoneList = List(places, 510, 45, 100);
			cTimeZoneList.SelectedIndexChanged += cTimeZoneList_SelectedIndexChanged;
			cTimeZoneTime = Put(places, new Label(), 620, 48, 70, 18);
			cAddPlace = Btn(places, "Add", 10, 80, 80, cAddPlace_Click);
			cModifyPlace = Btn(places, "Modify", 100, 80, 80, cModifyPlace_Click);
			cDeletePlaceDB = Btn(places, "Delete", 190, 80, 80, cDeletePlaceDB_Click);
			cSetDefaultPlaceDB = Btn(places, "Set default", 280, 80, 100, cSetDefaultPlaceDB_Click);
			cInfoDB = Put(places, new Label(), 10, 115, 600, 18);

			// Events: the event editor.
			bpEditEventList = List(events, 10, 10, 250);
			bpEditEditEvent = Btn(events, "Edit", 270, 8, 70, bpEditEditEvent_Click);
			bpEditDeleteEvent = Btn(events, "Delete", 350, 8, 70, bpEditDeleteEvent_Click);
			bpEditSave = Btn(events, "Save", 430, 8, 70, bpEditSave_Click);
			bpEditEventName = Put(events, new TextBox(), 10, 45, 250, 21);
			string[] cusps = new string[12];
			for (int i = 0; i < cusps.Length; i++)
			{
				cusps[i] = DisplayNames.GetCuspName(i).Trim();
			}
			bpEditCusp = List(events, 10, 80, 80, cusps);
			bpEditPosCusp = Put(events, new TextBox(), 100, 80, 100, 21);
			bpEditNegCusp = Put(events, new TextBox(), 210, 80, 100, 21);
			bpEditAddRule = Btn(events, "Add rule", 320, 78, 80, bpEditAddRule_Click);
			bpEditRulesList = Put(events, new ListBox(), 10, 110, 300, 150);
			bpEditDltRule = Btn(events, "Delete rule", 320, 110, 80, bpEditDltRule_Click);
			bpEditRuleUp = Btn(events, "Up", 320, 140, 80, bpEditRuleUp_Click);
			bpEditRuleDown = Btn(events, "Down", 320, 170, 80, bpEditRuleDown_Click);
			bpEditRemarks = Put(events, new TextBox(), 10, 270, 390, 21);
			bpEditKeyWords = Put(events, new TextBox(), 10, 300, 390, 21);
			bpEditHelpFile = Put(events, new TextBox(), 10, 330, 300, 21);
			bpEditHelpFileBrowse = Btn(events, "Browse", 320, 328, 80, bpEditHelpFileBrowse_Click);

			// Options: chart style, ayanamsa, save settings.
			bpOptionsChartStyle = List(options, 10, 10, 150, "Western", "South", "North");
			bpOptionsChartStyle.SelectedIndexChanged += kpOptionsChartStyle_SelectedIndexChanged;
			string[] ayanamsas = new string[6];
			for (int i = 0; i < ayanamsas.Length; i++)
			{
				ayanamsas[i] = DisplayNames.GetAyanTypeName(i);
			}
			bpAyanamsaList = List(options, 10, 40, 150, ayanamsas);
			bpAyanamsaList.SelectedIndexChanged += bpAyanamsaList_SelectedIndexChanged;
			bpSaveSettings = Btn(options, "Save settings", 10, 70, 150, bpSaveSettings_Click);

			bpDefStatus = Put(this, new Label(), 0, 692, 1000, 20);
			bpOpenFileDlg = new OpenFileDialog();
			bpSaveFileDlg = new SaveFileDialog();

			ClientSize = new Size(1000, 714);
			Text = "KpHorary";
		}
	}
}
