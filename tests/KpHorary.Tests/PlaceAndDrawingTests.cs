/*
 * Exercises the place database and chart-drawing classes on bare controls, without the main
 * window. Each place test builds PlaceDB or GetPlace over the fields below, wires their handlers
 * as the main window does, and points them at the copied Data/Places.db; typing or selecting in a
 * control then runs the lookup. The drawing tests render south and north charts into bitmaps and
 * compare pixels, and the highlight test reads CuspSgnf's private merge array.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using evneMex;
using pelsaVel;
using Xunit;

namespace KpHorary.Tests
{
    public class PlaceAndDrawingTests
    {
        /// <summary>
        /// xUnit builds a fresh instance for each test, so every test gets new controls.
        /// </summary>
        ComboBox country = new ComboBox(), state = new ComboBox(), placeList = new ComboBox(), latDir = new ComboBox(),
            longDir = new ComboBox(), zones = new ComboBox();
        TextBox place = new TextBox(), placeEdit = new TextBox();
        /// <summary>
        /// The masks match the stored degree format 000:00:00.
        /// </summary>
        MaskedTextBox lat = new MaskedTextBox("000:00:00"), lng = new MaskedTextBox("000:00:00");
        NumericUpDown elevation = new NumericUpDown { Maximum = 9000 };
        Label zoneTime = new Label(), info = new Label();

        PlaceDB MakePlaceDB()
        {
            // The direction combos get their N/S and E/W entries here; the lists below them are
            // filled from the database.
            latDir.Items.AddRange(new object[] { "N", "S" });
            longDir.Items.AddRange(new object[] { "E", "W" });
            PlaceDB db = new PlaceDB();
            db.SetFormControl(country, state, place, placeList, placeEdit, lat, latDir, lng, longDir, elevation, zones, zoneTime, info);
            // Wired as the main window wires them.
            country.SelectedIndexChanged += (o, e) => db.CountryChanged();
            state.SelectedIndexChanged += (o, e) => db.StateChanged();
            place.TextChanged += (o, e) => db.PlaceTextChanged();
            placeList.SelectedIndexChanged += (o, e) => db.PlaceListItemChanged();
            zones.SelectedIndexChanged += (o, e) => db.TimeZoneListChanged();
            db.SetDBFile("Data/Places.db");
            return db;
        }

        static GetPlace MakeGetPlace(ComboBox c, ComboBox s, TextBox p, DataGridView grid, Label l)
        {
            GetPlace lookup = new GetPlace();
            lookup.SetFormControl(c, s, p, grid, l);
            c.SelectedIndexChanged += (o, e) => lookup.CountryChanged();
            s.SelectedIndexChanged += (o, e) => lookup.StateChanged();
            p.TextChanged += (o, e) => lookup.PlaceTextChanged();
            lookup.SetDBFile("Data/Places.db");
            return lookup;
        }

        [Fact]
        public void LookupByPrefix()
        {
            TestApp.Folder();
            DataGridView grid = new DataGridView { AllowUserToAddRows = false };
            GetPlace lookup = MakeGetPlace(country, state, place, grid, info);
            // Loading fills the country list and shows the first country's states.
            Assert.Equal(new object[] { "India", "United Kingdom", "United States" }, new ArrayList(country.Items).ToArray());
            Assert.Equal(new object[] { "Delhi", "Karnataka", "Maharashtra", "Tamil Nadu" }, new ArrayList(state.Items).ToArray());
            state.SelectedIndex = 3;
            // In Tamil Nadu the prefix C matches Chennai and Coimbatore. The grid's columns hold
            // the name, the latitude with its direction, and at index 3 the zone name.
            place.Text = "C";
            Assert.Equal(2, grid.Rows.Count);
            Assert.Equal("Chennai", grid.Rows[0].Cells[0].Value);
            Assert.Equal("013:05:00 N", grid.Rows[0].Cells[1].Value);
            Assert.Equal("IST", grid.Rows[0].Cells[3].Value);
            Assert.Equal("2 places found", info.Text);
            // A quote in the typed text is a value, not SQL.
            place.Text = "C'";
            Assert.Equal(0, grid.Rows.Count);
            // Choosing United States reloads the states and clears the typed place.
            country.SelectedIndex = 2;
            Assert.Equal(new object[] { "California", "New York" }, new ArrayList(state.Items).ToArray());
            Assert.Equal("", place.Text);
            lookup.Dispose();
        }

        [Fact]
        public void AddModifyDeleteAndTimeZone()
        {
            TestApp.Folder();
            PlaceDB db = MakePlaceDB();
            // The first of Tamil Nadu's places is copied into the edit fields, with its zone IST
            // at +05:30.
            state.SelectedIndex = 3;
            Assert.Equal(new object[] { "Chennai", "Coimbatore", "Madurai" }, new ArrayList(placeList.Items).ToArray());
            Assert.Equal("Chennai", placeEdit.Text);
            Assert.Equal("IST", zones.Text);
            Assert.Equal("+05:30", zoneTime.Text);
            // Zone entry 1 shows -05:00, so the offset label follows the zone list.
            zones.SelectedIndex = 1;
            Assert.Equal("-05:00", zoneTime.Text);

            placeEdit.Text = "Salem";
            lat.Text = "011:39:00";
            lng.Text = "078:09:00";
            elevation.Value = 278;
            zones.SelectedIndex = 0;
            // AddPlace takes the edit fields' values, reports in info, and refreshes the list to
            // four places.
            db.AddPlace();
            Assert.Equal("Added Salem", info.Text);
            Assert.Equal(4, placeList.Items.Count);
            placeList.SelectedIndex = placeList.Items.IndexOf("Salem");
            Assert.Equal("011:39:00", lat.Text);
            Assert.Equal(278, elevation.Value);
            placeEdit.Text = "Salem Town";
            db.ModifyPlace();
            Assert.Contains("Salem Town", new ArrayList(placeList.Items).ToArray());
            Assert.Equal("Modified Salem Town", info.Text);
            // The prefix Sa narrows the list to the renamed place, which DeletePlace then removes,
            // leaving none.
            place.Text = "Sa";
            Assert.Single(placeList.Items);
            db.DeletePlace();
            Assert.Equal("Deleted Salem Town", info.Text);
            Assert.Empty(placeList.Items);
            db.Dispose();
        }

        [Fact]
        public void DefaultPlaceReadBack()
        {
            TestApp.Folder();
            PlaceDB db = MakePlaceDB();
            state.SelectedIndex = 3;
            placeList.SelectedIndex = 2;
            // Madurai becomes the default place. A separate GetPlace over throwaway controls reads
            // it back from the file.
            db.UpdateDefaultPlace();
            sPlaceDesc p = MakeGetPlace(new ComboBox(), new ComboBox(), new TextBox(), new DataGridView(), new Label()).GetDefaultPlace();
            Assert.Equal("Madurai", p.sName);
            Assert.Equal(new[] { 9, 56 }, new[] { p.latDeg, p.latMnt });
            // Latitude 9°56' gives 9 + 56/60 ≈ 9.933 degrees, hence dLat > 9.9, and the +05:30
            // zone becomes 5.5 hours.
            Assert.Equal(5.5, p.dTz, 6);
            Assert.True(p.dLat > 9.9 && p.dLong > 78);
        }

        static Bitmap Render(Action<Graphics, Rectangle> draw)
        {
            // A fixed 240 by 240 canvas, so bitmaps from different draws can be compared pixel by
            // pixel.
            Bitmap bmp = new Bitmap(240, 240);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                draw(g, new Rectangle(0, 0, 240, 240));
            }
            return bmp;
        }

        static bool Differ(Bitmap a, Bitmap b)
        {
            for (int x = 0; x < a.Width; x++)
                for (int y = 0; y < a.Height; y++)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y)) return true;
            return false;
        }

        [Fact]
        public void ChartsDrawACastChart()
        {
            callaRelCalc.callaRelCalcPlanet chart = AnalysisTests.Cast(2024, 2, 29, 10, 15);
            AstroChartSouth south = new AstroChartSouth();
            AstroChartNorth north = new AstroChartNorth();
            // Frames are drawn before any chart is set, so each later draw must add the chart's
            // contents.
            Bitmap southFrame = Render(south.Draw), northFrame = Render(north.Draw);
            south.SetChart(chart);
            north.SetChart(chart);
            Bitmap southChart = Render(south.Draw), northChart = Render(north.Draw);
            Assert.True(Differ(southFrame, southChart));
            Assert.True(Differ(northFrame, northChart));
            Assert.True(Differ(southChart, northChart));
            // Setting the flags to 0 must change what the south chart draws for the same chart.
            south.SetFlags(0);
            Assert.True(Differ(southChart, Render(south.Draw)));
        }

        [Fact]
        public void HighlightMergesListsByBits()
        {
            DataGridView grid = new DataGridView { ColumnCount = 6, AllowUserToAddRows = false };
            CuspSgnf sgnf = new CuspSgnf();
            sgnf.SetSgnfList(grid, AnalysisTests.Cast(2024, 2, 29, 10, 15));
            Assert.Equal(12, grid.RowCount);
            // The lists hold zero-based indices into the nine-entry highlight array.
            sgnf.SetRPList(grid, new ArrayList { (byte)0, (byte)4 });
            sgnf.SetDBASList(grid, new ArrayList { (byte)4, (byte)6 });
            sgnf.SetSGNFList(grid, new ArrayList { (byte)8 });
            // The asserts below read this same array after each call, so later changes show up in
            // cur.
            byte[] cur = TestApp.Get<byte[]>(sgnf, "hlCurList");
            // Only RP is on at the start.
            Assert.Equal(new byte[] { 1, 0, 0, 0, 1, 0, 0, 0, 0 }, cur);
            // Each list owns one bit, going by these values: RP 1, DBAS 2, SGNF 4. Enabling DBAS
            // and SGNF adds 2 at indices 4 and 6 and 4 at index 8, so entry 4 becomes 1 | 2 = 3.
            sgnf.SetHighLight(grid, eObject.HL_DBAS | eObject.HL_SGNF, true);
            Assert.Equal(new byte[] { 1, 0, 0, 0, 3, 0, 2, 0, 4 }, cur);
            // Turning RP off clears only its bit: entry 0 goes from 1 to 0 and entry 4 from 3 to
            // 2.
            sgnf.SetHighLight(grid, eObject.HL_RP, false);
            Assert.Equal(new byte[] { 0, 0, 0, 0, 2, 0, 2, 0, 4 }, cur);
            // An empty DBAS list clears bit 2 everywhere, zeroing entries 4 and 6.
            sgnf.SetDBASList(grid, new ArrayList());
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 4 }, cur);
        }
    }
}
