/*
 * Tests the base helpers under the chart code: parsing degree strings and places, decoding id
 * lists, Julian-day conversion and weekday, agreement of houses with the lagna, and the
 * ruling-planet display lines. The ephemeris cases set the sidereal mode themselves, because it is
 * process-wide, and compare against known dates and fixed numbers. The display case fills an
 * sRPInfo by hand, with no chart cast.
 */
using System;
using System.Collections;
using pelsaVel;
using brisaRix;
using Xunit;

namespace KpHorary.Tests
{
    public class BaseTests
    {
        [Fact]
        public void DmsStringsAndPlaceSigns()
        {
            // With the flag set, 45 degrees comes back as 15, that is 45 less one 30-degree sign.
            sDegMntSec dms = VedicUtil.StringToDMS("045:30:15", true);
            Assert.Equal(new[] { 15, 30, 15 }, new[] { dms.deg, dms.mnt, dms.sec });
            Assert.Equal(45, VedicUtil.StringToDMS("045:30:15", false).deg);

            sPlaceDesc south = new sPlaceDesc("Lima", "012:03:00", "S", "077:02:00", "W", 5, 0, 0);
            // S and W make latitude, longitude and zone negative, and 12°03' is 12.05; the
            // separate degree fields stay unsigned.
            Assert.Equal(-12.05, south.dLat, 6);
            Assert.Equal(-(77 + 2 / 60.0), south.dLong, 6);
            Assert.Equal(-5.0, south.dTz, 6);
            Assert.Equal(new[] { 12, 3, 0 }, new[] { south.latDeg, south.latMnt, south.latSec });

            sPlaceDesc north = new sPlaceDesc("Chennai", "013:05:00", "N", "080:16:00", "E", 5, 30, 1);
            Assert.True(north.dLat > 0 && north.dLong > 0);
            Assert.Equal(5.5, north.dTz, 6);
        }

        [Fact]
        public void DecodeStrToListMakesZeroBasedIds()
        {
            // "3,11" becomes the zero-based ids 2 and 10, and the list is closed by the ODD_ONE
            // marker.
            byte[] list = VedicUtil.DecodeStrToList("3,11");
            Assert.Equal(2, list[0]);
            Assert.Equal(10, list[1]);
            Assert.Equal(eObject.ODD_ONE, list[2]);
            Assert.Equal(eObject.ODD_ONE, VedicUtil.DecodeStrToList("")[0]);
        }

        [Fact]
        public unsafe void JulianDayRoundTripAndWeekday()
        {
            double jd = VedicUtil.VedicJulDay(2000, 1, 1, 12.0, eObject.GREG_FLAG_GREG_CAL);
            // 2451545.0 is noon on 1 January 2000, the J2000 epoch.
            Assert.Equal(2451545.0, jd, 6);
            int y, m, d;
            double h;
            // Adding 40.25 days runs 31 days to 1 February and 9 more to the 10th, and the quarter
            // day moves noon to 18:00.
            VedicUtil.VedicJulDayToYMD(jd + 40.25, eObject.GREG_FLAG_GREG_CAL, &y, &m, &d, &h);
            Assert.Equal(new[] { 2000, 2, 10 }, new[] { y, m, d });
            Assert.Equal(18.0, h, 6);
            // 1 January 2000 was a Saturday; the library counts from Monday = 0.
            Assert.Equal(5, VedicUtil.VedicDayOfWeek(jd));
        }

        [Fact]
        public unsafe void HousesAndLagnaAgree()
        {
            // Set here because the mode persists from whatever chart another test cast last.
            VedicUtil.VedicSetSidMode(eObject.AYAN_KRISHNAMURTI, 0, 0);
            double jd = VedicUtil.VedicJulDay(2020, 6, 1, 6.5, eObject.GREG_FLAG_GREG_CAL);
            double* cusps = stackalloc double[13];
            double* ascmc = stackalloc double[10];
            double asc;
            Assert.True(VedicUtil.VedicCalcHouse(jd, eObject.IFLAG_SIDEREAL, 13.08, 80.27, 'P', cusps, ascmc) >= 0);
            Assert.True(VedicUtil.VedicCalcLagna(jd, eObject.IFLAG_SIDEREAL, 13.08, 80.27, &asc) >= 0);
            // Both values come from Placidus house calculations, so the lagna must equal cusp 1.
            Assert.Equal(cusps[1], asc, 6);
            Assert.Equal((cusps[1] + 180) % 360, cusps[7], 6);
            // The sidereal lagna is the tropical one less the ayanamsa (nutation aside).
            double tropical;
            VedicUtil.VedicCalcLagna(jd, 0, 13.08, 80.27, &tropical);
            // The flag 0 call gives the tropical lagna for comparison.
            Assert.InRange((tropical - VedicUtil.VedicGetAyanamsaUT(jd) + 360) % 360 - asc, -0.02, 0.02);
        }

        [Fact]
        public void RPShortInfoLines()
        {
            sRPInfo rp = new sRPInfo();
            rp.lagnaStLord = eObject.P_MO; rp.lagnaSnLord = eObject.P_MA; rp.lagnaSbLord = eObject.P_SA;
            rp.moonStLord = eObject.P_KE; rp.moonSnLord = eObject.P_JU; rp.moonSbLord = eObject.P_VE;
            rp.dayLord = eObject.P_SU; rp.moonStarId = 18;
            // All seven arrays share one zeroed array, which is harmless while nothing is written
            // to it.
            rp.RaRep = rp.KeRep = rp.RpAspects = rp.planetsInRetro = rp.planetsInStarOfRetro = rp.planetsInSubOfRetro = rp.planetsaspectedBySa = new byte[12];
            ArrayList lines = DisplayNames.GetRPShortInfo(rp, null, null, "");
            // The sub lord is printed in parentheses after the star and sign lords.
            Assert.Equal("Asc(StL,SnL,SbL): Mo, Ma, (Sa)", lines[0]);
            Assert.Equal("Mo (StL,SnL,SbL): Ke, Ju, (Ve)        DayL: Su", lines[1]);
            // A fresh array is given first, so that marking Me and Sa leaves the shared array of
            // the other six untouched.
            rp.planetsInRetro = new byte[12];
            rp.planetsInRetro[eObject.P_ME] = 1;
            rp.planetsInRetro[eObject.P_SA] = 1;
            string[] misc = DisplayNames.GetRPMiscValueStr(rp, 12);
            Assert.Equal("Moola", misc[0]);
            // The retrograde planets' short names are joined without separators, in id order.
            Assert.Equal("MeSa", misc[5]);
            Assert.Equal(" ", misc[4]);
        }
    }
}
