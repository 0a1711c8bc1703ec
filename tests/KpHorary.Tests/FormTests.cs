/*
 * Drives the main horary window through its controls and checks what it shows and what it writes.
 * Each test gets a fresh copy of the working folder and a newly shown KpHoraryForm. It reaches
 * private controls and objects by field name through C, and acts as a user would: it sets values,
 * selects tabs and clicks buttons. Results are read back from the grids, from the chart objects
 * pChart and pChartTr, from the settings object, and from the files the form leaves in Settings
 * and Reports. EventStoreTests reads the same event store directly, without a window.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using KpHoraryAnalysis;
using pelsaVel;
using zalbeTix;
using Xunit;

namespace KpHorary.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so every test starts
    /// from its own folder and its own window.
    /// </summary>
    public class FormTests : IDisposable
    {
        /// <summary>
        /// Tests that change the form's files rebuild the window and replace this field, so Dispose
        /// acts on the current window.
        /// </summary>
        KpHoraryForm form;

        public FormTests()
        {
            // The folder is copied before the form is built, because the form reads its settings
            // and place data from the current folder when it is constructed.
            TestApp.Folder();
            form = new KpHoraryForm();
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// Reads a private instance field of the form by name, for example
        /// C&lt;ComboBox&gt;("bpEventName") gives the event list.
        /// </summary>
        T C<T>(string name) { return TestApp.Get<T>(form, name); }

        // A click on the button, its tab shown.
        void Click(string name)
        {
            Button button = C<Button>(name);
            ((TabControl)button.Parent.Parent).SelectedTab = (TabPage)button.Parent;
            // Button.PerformClick raises Click only when the button can be selected, and that
            // needs it visible, so its tab page is selected first.
            button.PerformClick();
        }

        // A click on the button, the file dialog that it opens answered with its accept button or closed.
        void ClickThroughDialog(string name, bool accept)
        {
            // A Windows Forms timer ticks on this thread's message loop. The dialog's own loop
            // runs while PerformClick waits, so the tick reaches the open dialog after about half
            // a second.
            Timer answer = new Timer { Interval = 500 };
            // Any open form other than the main window is taken as the dialog. On accept its
            // AcceptButton is pressed; otherwise it is closed.
            answer.Tick += (o, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) if (f != form) { if (accept) ((Button)f.AcceptButton).PerformClick(); else f.Close(); } };
            answer.Start();
            Click(name);
            // The timer is stopped once the click returns, so no later tick answers another form.
            answer.Stop();
        }

        /// <summary>
        /// Casts a second chart from the same date, place and ayanamsa, with nothing else carried
        /// over. Tests compare it with the form's chart to see what a KP number changed.
        /// </summary>
        callaRelCalc.callaRelCalcPlanet TimeChart(callaRelCalc.callaRelCalcPlanet chart)
        {
            callaRelCalc.callaRelCalcPlanet time = new callaRelCalc.callaRelCalcPlanet();
            time.CalcChart(chart.chartDateTime, chart.chartPlace, chart.ayanType);
            return time;
        }

        [Fact]
        public void StartsWithListsAndResults()
        {
            // Defaults at start: the first event, the default place Chennai in the East time zone,
            // today's date, and help and results already filled for that event.
            Assert.Equal("01. Marriage", C<ComboBox>("bpEventName").Text);
            Assert.Equal(5, C<ComboBox>("bpEventName").Items.Count);
            Assert.Equal(2, C<ComboBox>("bpEditEventList").Items.Count);
            Assert.Equal("Chennai", C<TextBox>("bpPlaceName").Text);
            Assert.Equal("East", C<ComboBox>("bpTzUT").Text);
            Assert.Equal(7, C<ComboBox>("bpRotate").Items.Count);
            Assert.Equal(DateTime.Today, C<DateTimePicker>("bpDate").Value.Date);
            Assert.Contains("Cusp 7: +H 2 7 11", C<RichTextBox>("bpShortHelp").Text);
            Assert.Contains("sub lord of the 7th cusp", C<RichTextBox>("bpHelpView").Text);
            Assert.Equal(12, C<DataGridView>("bpResultsSgnfView").RowCount);
            Assert.Equal(10, C<DataGridView>("bpResultsRPView").RowCount);
            Assert.Equal(2, C<DataGridView>("bpResultsTabAnalysisAnalysis").RowCount);

            // Another time, then another event: the results follow.
            C<DateTimePicker>("bpDate").Value = new DateTime(2019, 4, 2);
            // Setting the picker recasts pChart at once, so its year can be read straight after.
            Assert.Equal(2019, C<callaRelCalc.callaRelCalcPlanet>("pChart").chartDateTime.year);
            C<ComboBox>("bpEventName").SelectedIndex = 1;
            DataGridView analysis = C<DataGridView>("bpResultsTabAnalysisAnalysis");
            Assert.Equal(3, analysis.RowCount);
            // Index 1 is the Job event, whose help names cusp 10 and then cusp 6 (see
            // EventStoreTests). The analysis shows those cusps as right-aligned Roman numerals
            // four characters wide.
            Assert.Equal("   X", analysis.Rows[0].Cells[0].Value);
            Assert.Equal("  VI", analysis.Rows[1].Cells[0].Value);
            // Row 9, the tenth of the twelve rows, is drawn in red once Job is chosen.
            Assert.Equal(Color.Red, C<DataGridView>("bpResultsSgnfView").Rows[9].DefaultCellStyle.ForeColor);
        }

        [Fact]
        public void PlaceLookupAndCurrentTime()
        {
            // State 3 is Tamil Nadu in the copied place data. Typing a prefix fills cDataView at
            // once.
            C<ComboBox>("cState").SelectedIndex = 3;
            C<TextBox>("cPlace").Text = "Ma";
            Assert.Equal("Madurai", C<DataGridView>("cDataView").Rows[0].Cells[0].Value);
            C<DateTimePicker>("bpDate").Value = new DateTime(2001, 1, 1);
            // The date is moved away from today first, so the button's reset shows in both the
            // picker and the chart.
            Click("cCurDateTime");
            Assert.Equal(DateTime.Today, C<DateTimePicker>("bpDate").Value.Date);
            Assert.Equal(DateTime.Today.Year, C<callaRelCalc.callaRelCalcPlanet>("pChart").chartDateTime.year);
        }

        [Fact]
        public void FoundPlaceBecomesTheQuestionsPlace()
        {
            DataGridView found = C<DataGridView>("cDataView");
            // State 2 is Maharashtra, so the prefix Pu leaves Pune as row 0.
            C<ComboBox>("cState").SelectedIndex = 2;
            C<TextBox>("cPlace").Text = "Pu";
            found.ClearSelection();
            // Selecting the row copies its name, coordinates and zone into the question's place
            // fields.
            found.Rows[0].Selected = true;
            // With no row left to choose, the place stays.
            C<TextBox>("cPlace").Text = "";
            Assert.Equal(new[] { "Pune", "018:31:00", "N", "073:51:00", "E", "05:30", "East" }, new[] { "bpPlaceName", "bpLatitude", "bpLatDir",
                "bpLongitude", "bpLongDir", "bpTimeZone", "bpTzUT" }.Select(n => C<Control>(n).Text).ToArray());
            // Latitude 018:31:00 becomes 18 + 31/60 ≈ 18.516667 degrees in the chart, compared to
            // nine decimals.
            Assert.Equal(18 + 31 / 60.0, C<callaRelCalc.callaRelCalcPlanet>("pChart").chartPlace.dLat, 9);
        }

        [Fact]
        public void WithNoDefaultPlaceStartsWithTheFirst()
        {
            // Chennai is Tamil Nadu's first place and the default place. Deleting it from the
            // database leaves no default place.
            C<ComboBox>("cStateDB").SelectedIndex = 3;
            C<ComboBox>("cPlaceListDB").SelectedIndex = 0;
            Click("cDeletePlaceDB");
            Assert.Equal("Deleted Chennai", C<Label>("cInfoDB").Text);
            form.Dispose();
            // The new window is not shown. It falls back to the first place left in the list,
            // Coimbatore.
            form = new KpHoraryForm();
            Assert.Equal("Coimbatore", C<TextBox>("bpPlaceName").Text);
            Assert.Equal("011:01:00", C<MaskedTextBox>("bpLatitude").Text);
        }

        [Fact]
        public void KpNumberPutsTheLagnaOnItsSub()
        {
            callaRelCalc.callaRelCalcPlanet chart = C<callaRelCalc.callaRelCalcPlanet>("pChart");
            NumericUpDown number = C<NumericUpDown>("bpKphNumber");
            // KP numbers are one-based, so number 125 takes entry 124 of the 249-sub table as the
            // ascendant. Cusp 7 is set opposite it: a lagna of 350 gives (350 + 180) % 360 = 170.
            number.Value = 125;
            double lagna = callaRelCalc.callaRelCalcPlanet.CreateSubLord249Table()[124];
            Assert.Equal(new[] { lagna, (lagna + 180) % 360 }, new[] { chart.pCuspInfo[0].pos, chart.pCuspInfo[6].pos });
            // Planets and ruling planets of the question's time; the other cusps of the first minute
            // from it when the lagna reaches the sub.
            callaRelCalc.callaRelCalcPlanet time = TimeChart(chart);
            // Planet positions stay those of the actual moment; only the cusps move to the sub.
            Assert.Equal(time.pPlanetInfo.Select(p => p.pos), chart.pPlanetInfo.Select(p => p.pos));
            // The ruling planets' lagna lords come from the real ascendant at the question's time,
            // not from the chosen sub.
            Assert.Equal(new[] { time.pCuspInfo[0].rasiLordId, time.pCuspInfo[0].starLordId, time.pCuspInfo[0].subLordId },
                new[] { chart.rpInfo.lagnaSnLord, chart.rpInfo.lagnaStLord, chart.rpInfo.lagnaSbLord });
            sDateTime q = chart.chartDateTime;
            DateTime t = new DateTime(q.year, q.month, q.day, q.hour, q.mnt, q.sec);
            bool retro;
            // left measures how far the plain chart's ascendant at a moment still lies behind the
            // sub's start, taken in the range 0..360.
            Func<DateTime, double> left = at => (lagna - time.GetObjPosition(eObjectType.OBJECT_TYPE_CUSP, 0, at, out retro) + 360) % 360;
            while (left(t.AddMinutes(1)) < left(t)) t = t.AddMinutes(1);
            // Cusp 10 must equal the plain chart's cusp 10 at that first minute, to nine decimals.
            Assert.Equal(time.GetObjPosition(eObjectType.OBJECT_TYPE_CUSP, 9, t.AddMinutes(1), out retro), chart.pCuspInfo[9].pos, 9);
            // The first analysis row shows the short name of cusp 7's sub lord, the cusp that the
            // default event's help names.
            Assert.Equal(brisaRix.DisplayNames.GetPlanetShortName(chart.pCuspInfo[6].subLordId), C<DataGridView>("bpResultsTabAnalysisAnalysis").Rows[0].Cells[1].Value);

            // Entry 1 of the max list switches to the 2193-sub table, so number 2000 takes that
            // table's entry 1999.
            C<ComboBox>("bpKphMax").SelectedIndex = 1;
            number.Value = 2000;
            Assert.Equal(callaRelCalc.callaRelCalcPlanet.CreateSubLord2193Table()[1999], chart.pCuspInfo[0].pos);
        }

        [Fact]
        public void NumberZeroIsTheTimeChart()
        {
            form.Dispose();
            // The form reads Settings.xml when it is built. So the window is closed, the TimeChart
            // flag is switched, and only then is the next window loaded.
            File.WriteAllText("Settings/Settings.xml", File.ReadAllText("Settings/Settings.xml").Replace("TimeChart=\"False\"", "TimeChart=\"True\""));
            form = new KpHoraryForm();
            NumericUpDown number = C<NumericUpDown>("bpKphNumber");
            // Going through 5 makes 0 a real change, since NumericUpDown raises ValueChanged only
            // when the value differs.
            number.Value = 5;
            number.Value = 0;
            callaRelCalc.callaRelCalcPlanet chart = C<callaRelCalc.callaRelCalcPlanet>("pChart");
            // With the flag on, number 0 leaves every cusp where a plain cast of the same moment
            // puts it.
            Assert.Equal(TimeChart(chart).pCuspInfo.Select(c => c.pos), chart.pCuspInfo.Select(c => c.pos));
        }

        static Bitmap Snap(Control c)
        {
            // DrawToBitmap renders the label as drawn, including the chart painted on it.
            Bitmap bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }

        [Fact]
        public void ChartStyleRepaintsBothCharts()
        {
            Label chart = C<Label>("bpResultsChart"), transit = C<Label>("bpTransitChart");
            Bitmap south = Snap(chart), southTr = Snap(transit);
            C<ComboBox>("bpOptionsChartStyle").SelectedIndex = eObject.CHART_STYLE_NORTH;
            // The combo's index is stored unchanged as the chart style in the base settings.
            Assert.Equal(eObject.CHART_STYLE_NORTH, C<VedicBaseSettings>("pBaseSettings").chartStyle);
            Bitmap north = Snap(chart), northTr = Snap(transit);
            // Each label is compared at one point, half the width across and a quarter of the
            // height down, measured on the results chart.
            Assert.NotEqual(south.GetPixel(chart.Width / 2, chart.Height / 4), north.GetPixel(chart.Width / 2, chart.Height / 4));
            Assert.NotEqual(southTr.GetPixel(chart.Width / 2, chart.Height / 4), northTr.GetPixel(chart.Width / 2, chart.Height / 4));
        }

        [Fact]
        public void TransitChartFollowsItsDate()
        {
            callaRelCalc.callaRelCalcPlanet transit = C<callaRelCalc.callaRelCalcPlanet>("pChartTr");
            // Over ten days the Moon moves far enough that its position must change.
            double moon = transit.pPlanetInfo[eObject.P_MO].pos;
            C<DateTimePicker>("bpEventDate").Value = DateTime.Today.AddDays(10);
            Assert.Equal(DateTime.Today.AddDays(10).Day, transit.chartDateTime.day);
            Assert.NotEqual(moon, transit.pPlanetInfo[eObject.P_MO].pos);
            // transit is the same object read before, so the form recasts it in place; only the
            // hour is checked.
            C<DateTimePicker>("bpEventTime").Value = new DateTime(2000, 1, 1, 3, 4, 0);
            Assert.Equal(3, transit.chartDateTime.hour);
        }

        [Fact]
        public void TransitOptionChain()
        {
            CheckBox ju = C<CheckBox>("bpTransitJu"), sun = C<CheckBox>("bpTransitSun"), moon = C<CheckBox>("bpTransitMoon"), lagna = C<CheckBox>("bpTransitLagna");
            // Checking Jupiter turns on Sun, Moon and Lagna as well.
            ju.Checked = true;
            Assert.True(sun.Checked && moon.Checked && lagna.Checked);
            // Clearing Moon also clears Jupiter and Sun, but Lagna stays on.
            moon.Checked = false;
            Assert.False(ju.Checked || sun.Checked);
            Assert.True(lagna.Checked);
        }

        [Fact]
        public void KpNumberRange()
        {
            NumericUpDown number = C<NumericUpDown>("bpKphNumber");
            // Entry 1 of bpKphMax gives the range 1..2193.
            C<ComboBox>("bpKphMax").SelectedIndex = 1;
            Assert.Equal(2193, number.Maximum);
            Assert.Equal(1, number.Minimum);
            number.Value = 2000;
            // Lowering Maximum back to 249 makes NumericUpDown clamp the value 2000 down to 249.
            C<ComboBox>("bpKphMax").SelectedIndex = 0;
            Assert.Equal(249, number.Maximum);
            Assert.Equal(249, number.Value);
        }

        [Fact]
        public void AyanamsaMappingAndSavedSettings()
        {
            ComboBox ayan = C<ComboBox>("bpAyanamsaList");
            VedicBaseSettings settings = C<VedicBaseSettings>("pBaseSettings");
            // List positions 0..4 map onto ayanamsa types 5, 1, 5, 3, 5. Both the settings and the
            // recast chart take the mapped type.
            int[] expected = { 5, 1, 5, 3, 5 };
            for (int i = 0; i < expected.Length; i++)
            {
                ayan.SelectedIndex = i;
                Assert.Equal(expected[i], settings.ayanType);
                Assert.Equal(expected[i], C<callaRelCalc.callaRelCalcPlanet>("pChart").ayanType);
            }
            ayan.SelectedIndex = 3;
            C<ComboBox>("bpOptionsChartStyle").SelectedIndex = 2;
            // Save writes Settings/Settings.xml in the copied folder, and a separate
            // VedicBaseSettings reads it back.
            Click("bpSaveSettings");
            VedicBaseSettings loaded = new VedicBaseSettings();
            // LoadSettings returns 0 on success and -1 for a missing file, as the last assert
            // checks.
            Assert.Equal(0, loaded.LoadSettings("Settings/Settings.xml"));
            Assert.Equal(new[] { 3, 2 }, new[] { loaded.ayanType, loaded.chartStyle });
            // Relation entry 4 is named Spouse and carries rotateId 6.
            Assert.Equal("Spouse", loaded.GetRelationRotateString(4));
            Assert.Equal(6, ((sRelationRotate)loaded.pRelationList[4]).rotateId);
            Assert.Equal(-1, loaded.LoadSettings("Settings/missing.xml"));
        }

        [Fact]
        public void PrintWritesPdfAndBitmaps()
        {
            C<ComboBox>("bpEventName").SelectedIndex = 1;
            // Printing with the Job event writes one PDF and four bitmaps into Reports.
            Click("bpResultsPrint");
            string pdf = Directory.GetFiles("Reports", "*.pdf").Single();
            // The test searches page 1's raw content stream. PDF text operators hold literal
            // strings in parentheses, hence the brackets around each expected text.
            string content = System.Text.Encoding.ASCII.GetString(new iTextSharp.text.pdf.PdfReader(pdf).GetPageContent(1));
            Assert.Contains("(Analysis: Job)", content);
            Assert.Contains("(   X)", content);
            // These strings come from the Job event: cusp 10's positive houses and its remark.
            Assert.Contains("(2 6 10 11)", content);
            Assert.Contains("(Su is the karaka of profession)", content);
            Assert.Equal(4, Directory.GetFiles("Reports", "*.bmp").Length);
        }

        // The notes' pop-up menu opened over the shown notes, then closed.
        void OpenMenu(RichTextBox notes)
        {
            ((TabControl)notes.Parent.Parent).SelectedTab = (TabPage)notes.Parent;
            // Showing the strip runs its opening handling, which sets each item's Enabled state.
            // The strip is closed at once so the next call opens it afresh.
            notes.ContextMenuStrip.Show(notes, Point.Empty);
            notes.ContextMenuStrip.Close();
        }

        [Fact]
        public void NotesMenuAndPastes()
        {
            RichTextBox notes = C<RichTextBox>("bpRtfNotes");
            notes.Text = "some notes";
            // With an empty clipboard and no selection, Paste is off.
            Clipboard.Clear();
            notes.Select(0, 0);
            OpenMenu(notes);
            Assert.False(C<ToolStripMenuItem>("NotesMenuPaste").Enabled);
            Clipboard.SetText("clip");
            // With text on the clipboard and four characters selected, Cut and Paste are both on.
            notes.Select(0, 4);
            OpenMenu(notes);
            Assert.True(C<ToolStripMenuItem>("NotesMenuCut").Enabled);
            Assert.True(C<ToolStripMenuItem>("NotesMenuPaste").Enabled);
            notes.Select(0, 0);
            OpenMenu(notes);
            // With nothing selected, Copy is off, while the date, place and event paste stays on.
            Assert.False(C<ToolStripMenuItem>("NotesMenuCopy").Enabled);
            Assert.True(C<ToolStripMenuItem>("NotesMenuPasteDTPE").Enabled);
            C<ToolStripMenuItem>("NotesMenuPasteDTPE").PerformClick();
            // The pasted line is built from the default place Chennai, its coordinates and the
            // first event.
            Assert.Contains("Place: Chennai (013:05:00 N, 080:17:00 E)  Event: 01. Marriage", notes.Text);
            // Mono's clipboard and notes box take no bitmap; the view is still captured under its status line.
            C<TextBox>("bpCustName").Text = "Ann";
            C<TextBox>("bpKphQuestion").Text = "When?";
            C<ToolStripMenuItem>("NotesMenuKphRP").PerformClick();
            // The status line joins the customer name, the KPH tag and the question.
            Assert.Equal("Ann    KPH      Question:When?", C<Label>("bpDefStatus").Text);
        }

        [Fact]
        public void SaveCustomerData()
        {
            C<TextBox>("bpCustName").Text = "Ann";
            C<RichTextBox>("bpRtfNotes").Text = "asked about marriage";
            // After an accepted dialog, the chosen name gets an XML file with place and rotation
            // as root attributes, and an RTF of the notes beside it.
            ClickThroughDialog("bpSaveCustData", true);
            string kph = C<SaveFileDialog>("bpSaveFileDlg").FileName;
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(kph);
            Assert.Equal("Chennai", doc.DocumentElement.GetAttribute("PlaceName"));
            Assert.Equal("Self", doc.DocumentElement.GetAttribute("Rotate"));
            Assert.Contains("asked about marriage", File.ReadAllText(Path.ChangeExtension(kph, "rtf")));

            // A cancelled dialog writes nothing.
            C<TextBox>("bpCustName").Text = "Bob";
            ClickThroughDialog("bpSaveCustData", false);
            // Bob's file must not exist at whatever name the dialog now holds.
            Assert.False(File.Exists(C<SaveFileDialog>("bpSaveFileDlg").FileName));
        }

        [Fact]
        public void EventEditor()
        {
            ListBox rules = C<ListBox>("bpEditRulesList");
            // Entry 1 of the editor list is the user event Success in examination.
            C<ComboBox>("bpEditEventList").SelectedIndex = 1;
            Click("bpEditEditEvent");
            Assert.Equal("Success in examination", C<TextBox>("bpEditEventName").Text);
            // Rule strings follow the layout shown in EventStoreTests: cusp, count of positive
            // houses, those houses, count of negative houses, those houses. So
            // 9:3:4:9:11:3:3:8:10: is cusp 9, +H 4 9 11, -H 3 8 10.
            Assert.Equal(new object[] { "9:3:4:9:11:3:3:8:10:", "11:3:4:9:11:3:5:10:12:" }, rules.Items.Cast<object>().ToArray());
            // With no rule selected, Delete rule, Up and Down leave the rules as they are.
            Click("bpEditDltRule");
            Click("bpEditRuleUp");
            Click("bpEditRuleDown");
            Assert.Equal(2, rules.Items.Count);
            // A cancelled browse keeps the help file.
            ClickThroughDialog("bpEditHelpFileBrowse", false);
            Assert.Equal("Examination.rtf", C<TextBox>("bpEditHelpFile").Text);
            // Cusp list index 6 is cusp 7. The added rule reads 7:3:2:7:11:0:, has no negative
            // houses, and becomes the selected rule.
            C<ComboBox>("bpEditCusp").SelectedIndex = 6;
            C<TextBox>("bpEditPosCusp").Text = "2:7:11:";
            Click("bpEditAddRule");
            Assert.Equal("7:3:2:7:11:0:", rules.Text);
            Click("bpEditRuleUp");
            // The new rule was third, at index 2, and Up moves it to index 1; Down then Up brings
            // it back there.
            Assert.Equal(1, rules.SelectedIndex);
            Click("bpEditRuleDown");
            Click("bpEditRuleUp");
            C<TextBox>("bpEditRemarks").Text = "Ju helps";
            Click("bpEditSave");
            CKpHoraryAnalysis store = new CKpHoraryAnalysis("Settings");
            // A fresh store reads the saved file, so the rules, in the editor's order, and the
            // remarks and karaka must survive a save and reload.
            sEventInfo saved = (sEventInfo)store.GetUserEvent(1);
            Assert.Equal(rules.Items.Cast<object>(), saved.ruleList.Select(r => store.GetRuleToString(r)));
            Assert.Equal(new object[] { "Ju helps", (byte)3 }, new object[] { saved.Remarks, saved.eventKarakesh });
            C<ComboBox>("bpEventName").SelectedIndex = 4;
            // Main list entry 4 is the same event. Its short help now shows the cusp 7 rule with
            // an empty -H list.
            Assert.Contains("Cusp 7: +H 2 7 11  -H \n", C<RichTextBox>("bpShortHelp").Text);
            // Deleting the selected rule takes the count from three back to two.
            Click("bpEditDltRule");
            Assert.Equal(2, rules.Items.Count);

            C<ComboBox>("bpEditEventList").SelectedIndex = 0;
            // Deleting user event 0 also drops it from the main event list, which goes from five
            // entries to four.
            Click("bpEditDeleteEvent");
            Assert.Equal(4, C<ComboBox>("bpEventName").Items.Count);
            Click("bpEditSave");
            store = new CKpHoraryAnalysis("Settings");
            Assert.Equal(new object[] { "Success in examination" }, store.GetUserEventNamesList().ToArray());

            // With no user event left, Edit and Delete change nothing.
            Click("bpEditDeleteEvent");
            Click("bpEditDeleteEvent");
            Click("bpEditEditEvent");
            Assert.Empty(C<ComboBox>("bpEditEventList").Items);
        }
    }

    /// <summary>
    /// Reads the event store straight from the copied Settings folder, with no window.
    /// </summary>
    public class EventStoreTests
    {
        [Fact]
        public void StoreListsHelpAndRuleStrings()
        {
            TestApp.Folder();
            CKpHoraryAnalysis store = new CKpHoraryAnalysis("Settings");
            ArrayList names = store.GetEventNamesList();
            Assert.Equal(new object[] { "01. Marriage", "02. Job", "03. Recovery from illness", "04. Purchase of a house", "05. Success in examination" }, names.ToArray());
            // Event 3 (zero-based) is the house purchase. Its help path is relative to the current
            // folder.
            Assert.Equal("Settings/rtf/House.rtf", store.GetEventHelpFileName(3));
            Assert.Equal(new object[] { "Job\n", "Cusp 10: +H 2 6 10 11  -H 1 5 9 12\n", "Cusp 6: +H 2 6 10 11  -H 5 8 12\n",
                "Remarks: Su is the karaka of profession\n", "Key words: job, service, employment\n" }, store.GetEventHelp(1).ToArray());

            // Colon-separated numbers come back as a list of bytes; an empty string gives an empty
            // list.
            Assert.Equal(new object[] { (byte)2, (byte)6, (byte)11 }, store.GetStringToList("2:6:11").ToArray());
            Assert.Empty(store.GetStringToList(""));
            sEventRule rule = new sEventRule { cuspId = 1, posHouseList = store.GetStringToList("2:6:11"), negHouseList = new ArrayList() };
            // cuspId 1 with +H 2 6 11 and no -H gives 1:3:2:6:11:0:, that is, the cusp, count 3,
            // the houses, then count 0.
            Assert.Equal("1:3:2:6:11:0:", store.GetRuleToString(rule));

            bpKphAnalysis.CBpKphAnalysis analysis = new bpKphAnalysis.CBpKphAnalysis();
            store.SetEventAnalysis(1, analysis);
            Assert.Equal("Job", analysis.sEventName);
            Assert.Equal(2, analysis.nObjFixed);
            // Zero-based entries 9 and 5 are cusps 10 and 6, the two cusps that the Job help
            // lists.
            Assert.True((bool)analysis.GetCuspsList()[9] && (bool)analysis.GetCuspsList()[5]);
        }
    }
}
