/*
 * Checks the chart caster against hand-worked arithmetic and direct library calls, then exercises
 * the KP event analysis. Every chart is cast through Cast at one fixed place with the Krishnamurti
 * ayanamsa as a time chart, so the expected rasis and lords depend only on the date-time. The
 * cases cover the sub-lord tables and GetLords, positions against the ephemeris, ruling planets,
 * significator levels rebuilt independently, a Moon transit search reached through reflection, and
 * the analysis table and object-list bookkeeping.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using pelsaVel;
using callaRelCalc;
using bpKphAnalysis;
using Xunit;

namespace KpHorary.Tests
{
    public class AnalysisTests
    {
        /// <summary>
        /// Seconds are left at zero, and CalcChart gets no KP number, so cusp 1 is the real lagna
        /// at that minute.
        /// </summary>
        internal static callaRelCalcPlanet Cast(int year, int month, int day, int hour, int mnt)
        {
            sDateTime dt = new sDateTime { year = year, month = month, day = day, hour = hour, mnt = mnt };
            // The 5 and 30 make the zone +5.5 hours, so 12:00 local is 6:30 UT, the hour used in
            // ChartAgreesWithLibswe.
            sPlaceDesc place = new sPlaceDesc("Chennai", "013:05:00", "N", "080:17:00", "E", 5, 30, 1);
            callaRelCalcPlanet chart = new callaRelCalcPlanet();
            chart.CalcChart(dt, place, eObject.AYAN_KRISHNAMURTI);
            return chart;
        }

        [Fact]
        public void SubLordTables()
        {
            double[] t249 = callaRelCalcPlanet.CreateSubLord249Table();
            double[] t2193 = callaRelCalcPlanet.CreateSubLord2193Table();
            // 27 stars of nine subs give 243 starts, and the expected 249 adds six starts where a
            // sign boundary cuts a sub; 2193 is 27 × 81 = 2187 plus the same six.
            Assert.Equal(249, t249.Length);
            Assert.Equal(2193, t2193.Length);
            Assert.Equal(0.0, t249[0]);
            // Ashwini's first sub is Ke with 7 years: 840 units of 13°20'/14400 come to 46'40''.
            Assert.Equal(46 / 60.0 + 40 / 3600.0, t249[1], 9);
            // The next sub is Ve with 20 years, 2°13'20'', so the third start is 46'40'' +
            // 2°13'20'' = 3°.
            Assert.Equal(3.0, t249[2], 9);
            for (int sign = 1; sign < 12; sign++)
            {
                Assert.Contains(t249, v => Math.Abs(v - 30.0 * sign) < 1e-9);
                Assert.Contains(t2193, v => Math.Abs(v - 30.0 * sign) < 1e-9);
            }
            for (int i = 1; i < t2193.Length; i++)
            {
                // Strict growth shows that no sign start duplicates a sub-sub start, since a split
                // is added only strictly inside a part.
                Assert.True(t2193[i] > t2193[i - 1]);
            }
            // Each sub's first sub-sub begins at the sub's own start, so every 249 entry must also
            // appear among the 2193.
            Assert.All(t249, v => Assert.Contains(t2193, w => Math.Abs(v - w) < 1e-9));

            byte star, starLord, subId, subLord, subSub;
            // 30 deg lies in Krittika (Su) in the Ra sub, 3 deg 20 min into the star.
            callaRelCalcPlanet.GetLords(30.0, out star, out starLord, out subId, out subLord, out subSub);
            // Krittika's subs run Su, Mo, Ma, Ra; the first three total 2°33'20'', below 3°20', so
            // Ra is subId 3.
            Assert.Equal(new byte[] { 2, eObject.P_SU, 3, eObject.P_RA }, new[] { star, starLord, subId, subLord });
            // Revati's last sub is Sa, and its last sub-sub is Ju.
            callaRelCalcPlanet.GetLords(359.999, out star, out starLord, out subId, out subLord, out subSub);
            // Star 26 is 26 % 9 = 8, whose lord is Me; its subs start from Me and end with Sa, and
            // Sa's sub-subs start from Sa and end with Ju.
            Assert.Equal(new byte[] { 26, eObject.P_ME, eObject.P_SA, eObject.P_JU }, new[] { star, starLord, subLord, subSub });
        }

        [Fact]
        public unsafe void ChartAgreesWithLibswe()
        {
            callaRelCalcPlanet chart = Cast(2020, 6, 1, 12, 0);
            double jd = VedicUtil.VedicJulDay(2020, 6, 1, 6.5, eObject.GREG_FLAG_GREG_CAL);
            double* xx = stackalloc double[6];
            // Body 1 is the library's Moon, computed in the sidereal mode Cast's CalcChart left
            // set for the whole process.
            VedicUtil.VedicCalcPlanet(jd, 1, eObject.IFLAG_SIDEREAL, xx);
            sPlanetInfo moon = chart.pPlanetInfo[eObject.P_MO];
            Assert.Equal((int)(xx[0] / 30), moon.rasiId);
            // Multiplying by 3/40 divides the longitude by 13°20', which gives the star index.
            Assert.Equal(brisaRix.DisplayNames.GetStarLordShortName((int)(xx[0] * 3 / 40)), brisaRix.DisplayNames.GetPlanetShortName(moon.starLordId));
            double asc;
            VedicUtil.VedicCalcLagna(jd, eObject.IFLAG_SIDEREAL, 13 + 5 / 60.0, 80 + 17 / 60.0, &asc);
            Assert.Equal((int)(asc / 30), chart.pCuspInfo[0].rasiId);
            Assert.Equal((chart.pPlanetInfo[eObject.P_RA].pos + 180) % 360, chart.pPlanetInfo[eObject.P_KE].pos, 9);
            // Twelve planet entries come first and the twelve cusps follow them, so index 12 is
            // cusp 1.
            Assert.Equal(24, chart.pObjInfo.Length);
            Assert.Equal(eObjectType.OBJECT_TYPE_CUSP, chart.pObjInfo[12].type);
            // 1 June 2020 was a Monday.
            Assert.Equal(eObject.P_MO, chart.rpInfo.dayLord);
        }

        [Fact]
        public void RulingPlanetsAspectFromTheirRasi()
        {
            // 11 Jan 2022, 8:00 at Chennai, a Tuesday: the ruling planets are Sa Mo Sa (lagna),
            // Ma Ke Me (Moon) and Ma (day). Ma in Sc aspects Aq, its 4th, where Ju stands; Ju from
            // Aq aspects no rasi of a ruling planet. Nothing aspects Su in Sg.
            callaRelCalcPlanet chart = Cast(2022, 1, 11, 8, 0);
            sRPInfo rp = chart.rpInfo;
            Assert.Equal(new byte[] { 6, 1, 6, 2, 8, 3, 2 }, new[] { rp.lagnaSnLord, rp.lagnaStLord, rp.lagnaSbLord, rp.moonSnLord, rp.moonStLord, rp.moonSbLord, rp.dayLord });
            Assert.Equal(new byte[] { 7, 10, 8 }, new[] { chart.pPlanetInfo[eObject.P_MA].rasiId, chart.pPlanetInfo[eObject.P_JU].rasiId, chart.pPlanetInfo[eObject.P_SU].rasiId });
            // From Sc (7) to Aq (10), nth = (10 - 7 + 24) % 12 + 1 = 4, and Ma aspects its 4th.
            Assert.Equal(1, rp.RpAspects[eObject.P_JU]);
            Assert.Equal(0, rp.RpAspects[eObject.P_SU]);
        }

        [Fact]
        public void SignificatorLevelsByHand()
        {
            // Each level is recomputed here from positions and ids alone, not from CalcChart's own
            // loops.
            callaRelCalcPlanet chart = Cast(2021, 3, 15, 9, 30);
            byte[] rasiLords = { 2, 5, 3, 1, 0, 3, 5, 2, 4, 6, 6, 4 };
            for (int h = 0; h < 12; h++)
            {
                sCuspInfo c = chart.pCuspInfo[h];
                double start = c.pos, span = (chart.pCuspInfo[(h + 1) % 12].pos - start + 360) % 360;
                Assert.Equal(rasiLords[c.rasiId], c.rasiLordId);
                for (int p = 0; p < 9; p++)
                {
                    sPlanetInfo pl = chart.pPlanetInfo[p];
                    // Occupancy is half-open, taking in the cusp and leaving out the next cusp,
                    // with +360 handling the wrap past Pisces.
                    bool occupies = (pl.pos - start + 360) % 360 < span;
                    Assert.Equal(occupies ? 1 : 0, c.sgnfOCC[p]);
                    Assert.Equal(p == c.rasiLordId ? 1 : 0, c.sgnfBL[p]);
                    Assert.Equal(pl.starLordId == c.rasiLordId ? 1 : 0, c.sgnfPCBL[p]);
                    Assert.Equal(chart.pPlanetInfo[pl.starLordId].cuspId == h ? 1 : 0, c.sgnfPCO[p]);
                    int nth = (c.rasiId - pl.rasiId + 12) % 12 + 1;
                    // nth 1 stands for the same rasi; ids 2, 4 and 6 are Ma, Ju and Sa, with the
                    // same special aspects as Aspects.
                    bool asp = nth == 1 || nth == 7 || (p == 2 && (nth == 4 || nth == 8)) || (p == 4 && (nth == 5 || nth == 9)) || (p == 6 && (nth == 3 || nth == 10));
                    Assert.Equal(asp ? 1 : 0, c.sgnfAsp[p]);
                }
            }
        }

        [Fact]
        public void TransitSearchFindsMoonsNextSub()
        {
            callaRelCalcPlanet chart = Cast(2022, 1, 11, 8, 0);
            callaRelTransit.callaRelTransitData transit = new callaRelTransit.callaRelTransitData();
            Type t = transit.GetType();
            DateTime start = new DateTime(2022, 1, 11, 8, 0, 0);
            bool retro;
            double pos = chart.GetObjPosition(eObjectType.OBJECT_TYPE_PLANET, eObject.P_MO, start, out retro);
            object[] args = { transit.m_dblSubLord249, pos, 0.0 };
            // MethodInfo.Invoke copies out and ref results back into the argument array, so
            // args[2] then holds the next sub's start.
            t.GetMethod("GetNextSubIndex", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(transit, args);
            double next = (double)args[2];
            // The last two entries are the ref retro and flag; flag starts at 1, the value that
            // means "keep searching".
            object[] find = { chart, eObjectType.OBJECT_TYPE_PLANET, eObject.P_MO, start, start.AddDays(3), next, start, false, (byte)1 };
            DateTime found = (DateTime)t.GetMethod("FindTimeFromPosition", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(transit, find);
            Assert.Equal((byte)2, find[8]);
            // With minute narrowing, one minute before the result the Moon is still short of the
            // sub start, and at the result it has reached it.
            Assert.True(chart.GetObjPosition(eObjectType.OBJECT_TYPE_PLANET, eObject.P_MO, found.AddMinutes(-1), out retro) < next);
            Assert.True(chart.GetObjPosition(eObjectType.OBJECT_TYPE_PLANET, eObject.P_MO, found, out retro) >= next);

            // An end before the crossing stops the search with flag 0.
            find = new object[] { chart, eObjectType.OBJECT_TYPE_PLANET, eObject.P_MO, start, start.AddMinutes(5), next, start, false, (byte)1 };
            t.GetMethod("FindTimeFromPosition", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(transit, find);
            Assert.Equal((byte)0, find[8]);
        }

        internal static sKphAnalysisObj Obj(eObjectType type, ArrayList pos, ArrayList neg, params byte[] ids)
        {
            // The ids become an ArrayList of bytes; the cusp lists may be null where the test
            // never reads them.
            return new sKphAnalysisObj { type = type, idList = new ArrayList(ids), posCuspList = pos, negCuspList = neg };
        }

        [Fact]
        public void AnalysisTableOfOneRuleEvent()
        {
            callaRelCalcPlanet chart = Cast(2023, 8, 20, 17, 45);
            ArrayList all = new ArrayList(Enumerable.Range(1, 12).Select(h => (byte)h).ToArray());
            // The three runs give a fully positive rule, an empty rule and a fully negative rule
            // for the same chart.
            foreach (ArrayList[] lists in new[] { new[] { all, new ArrayList() }, new[] { new ArrayList(), new ArrayList() }, new[] { new ArrayList(), all } })
            {
                CBpKphAnalysis analysis = new CBpKphAnalysis();
                analysis.AddEventInfo("Test event", "A remark", lists[0], lists[1]);
                analysis.AddFixed(Obj(eObjectType.OBJECT_TYPE_CUSP, lists[0], lists[1], 6));
                string[] tab = analysis.GetEventAnalysis(chart);
                Assert.Equal(8, tab.Length);
                Assert.Equal("Test event", tab[0]);
                // Cusp id 6 counts from zero, so it appears as the seventh house.
                Assert.Equal(" VII", tab[1]);
                string subLord = brisaRix.DisplayNames.GetPlanetShortName(chart.pCuspInfo[6].subLordId);
                Assert.Equal(subLord, tab[2]);
                Assert.StartsWith("SL " + subLord, tab[6]);
                Assert.Equal("A remark", tab[7]);
                bool bmm = tab[6].Contains("(B") || tab[6].Contains("(M)") || tab[6].Contains("is sub lord of");
                // The expected verdict is N whenever the sub lord's line has one of the three
                // markers; otherwise it is Y with positive cusps, N with only negative ones, and U
                // with neither.
                string expected = bmm ? "N" : (lists[0].Count > 0 ? "Y" : (lists[1].Count > 0 ? "N" : "U"));
                Assert.Equal(expected, tab[5]);
            }
        }

        [Fact]
        public void ObjectListsFindDeleteAndCount()
        {
            CBpKphAnalysis analysis = new CBpKphAnalysis();
            analysis.AddFixed(Obj(eObjectType.OBJECT_TYPE_CUSP, null, null, 0, 3));
            analysis.objSelectList.Add(Obj(eObjectType.OBJECT_TYPE_CUSP, null, null, 10));
            analysis.objSelectList.Add(Obj(eObjectType.OBJECT_TYPE_STAR, null, null, 4));
            analysis.nObjSelect = 2;
            // Four matches the fixed object's two ids plus one id in each of the two selected
            // objects.
            Assert.Equal(4, analysis.GetNbObjects());
            ArrayList fixedCusps = analysis.GetFixedCuspsList(), cusps = analysis.GetCuspsList();
            Assert.Equal(new object[] { true, false, false, true, false, false, false, false, false, false, false, false }, fixedCusps.ToArray());
            // GetCuspsList marks cusps from both lists, and the star's id 4 sets no cusp.
            Assert.True((bool)cusps[10] && (bool)cusps[0] && !(bool)cusps[4]);

            // Ids 3, 0 in that order are not in the selected list, while 0, 3 match the fixed
            // object exactly.
            Assert.Equal(-1, analysis.FindIndex(analysis.objSelectList, Obj(eObjectType.OBJECT_TYPE_CUSP, null, null, 3, 0)));
            Assert.Equal(0, analysis.FindIndex(analysis.objFixedList, Obj(eObjectType.OBJECT_TYPE_CUSP, null, null, 0, 3)));
            // A star goes by type alone, whatever its ids.
            Assert.Equal(0, analysis.DeleteSelected(Obj(eObjectType.OBJECT_TYPE_STAR, null, null, 8)));
            Assert.Equal(-1, analysis.FindDBASIndex(analysis.objSelectList));
            Assert.Equal(-1, analysis.DeleteSelected(Obj(eObjectType.OBJECT_TYPE_CUSP, null, null, 9)));
            // A present object gives 0 and an absent one -1, and each deletion lowers nObjSelect,
            // which reaches 0 after the two.
            Assert.Equal(0, analysis.DeleteSelected(Obj(eObjectType.OBJECT_TYPE_CUSP, null, null, 10)));
            Assert.Equal(0, analysis.nObjSelect);
        }
    }
}
