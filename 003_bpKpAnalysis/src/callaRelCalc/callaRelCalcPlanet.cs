using System;
using pelsaVel;

namespace callaRelCalc
{
    /// <summary>
    /// A KP chart cast for a local date-time and place: sidereal planets, Placidus cusps, their
    /// rasi / star / sub / sub-sub lords, the significators of each cusp and the ruling planets.
    /// </summary>
    public class callaRelCalcPlanet
    {
        public sPlanetInfo[] pPlanetInfo;
        public sCuspInfo[] pCuspInfo;
        public sObjInfo[] pObjInfo;
        public sRPInfo rpInfo;
        public sDateTime chartDateTime;
        public sPlaceDesc chartPlace;
        public int ayanType;
        public double julDayUT;

        // Vimshottari order from Ketu, and the years of each planet by planet id (of 120).
        static readonly byte[] DASA_LORDS = { 8, 5, 0, 1, 2, 7, 4, 6, 3 };
        static readonly int[] DASA_YEARS = { 6, 10, 7, 17, 16, 20, 19, 18, 7 };
        static readonly byte[] RASI_LORDS = { 2, 5, 3, 1, 0, 3, 5, 2, 4, 6, 6, 4 };
        // Swiss Ephemeris body of each planet id; Ketu (-1) is Rahu + 180.
        static readonly int[] SWE_BODY = { 0, 1, 4, 2, 5, 3, 6, 10, -1, 7, 8, 9 };
        // A star is 13 deg 20 min = 120 * 120 units, so every sub-sub starts on a whole unit.
        const int STAR_UNITS = 14400;
        const double DEG_PER_UNIT = (40.0 / 3.0) / STAR_UNITS;

        public callaRelCalcPlanet()
        {
        }

        public static double[] CreateSubLord249Table()
        {
            return CreateSubLordTable(false);
        }

        public static double[] CreateSubLord2193Table()
        {
            return CreateSubLordTable(true);
        }

        // Start longitudes of every sub (or sub-sub) of the zodiac, split where a sign begins.
        static double[] CreateSubLordTable(bool subSub)
        {
            System.Collections.Generic.List<double> table = new System.Collections.Generic.List<double>();
            int signUnits = STAR_UNITS * 9 / 4;
            int start = 0;
            for (int star = 0; star < eObject.NB_STARS; star++)
            {
                int first = star % 9;
                for (int s = 0; s < 9; s++)
                {
                    byte sub = DASA_LORDS[(first + s) % 9];
                    int nParts = subSub ? 9 : 1;
                    for (int ss = 0; ss < nParts; ss++)
                    {
                        int len = subSub ? DASA_YEARS[sub] * DASA_YEARS[DASA_LORDS[(Array.IndexOf(DASA_LORDS, sub) + ss) % 9]] : DASA_YEARS[sub] * 120;
                        table.Add(start * DEG_PER_UNIT);
                        int nextSign = (start / signUnits + 1) * signUnits;
                        if (start < nextSign && nextSign < start + len)
                        {
                            table.Add(nextSign * DEG_PER_UNIT);
                        }
                        start += len;
                    }
                }
            }
            return table.ToArray();
        }

        /// <summary>
        /// Star, sub and sub-sub of a sidereal longitude: starId, its lord, the sub's index in its
        /// star, the sub lord and the sub-sub lord.
        /// </summary>
        public static void GetLords(double pos, out byte starId, out byte starLord, out byte subId, out byte subLord, out byte subSubLord)
        {
            int units = (int)Math.Floor(pos / DEG_PER_UNIT + 1e-6) % (STAR_UNITS * eObject.NB_STARS);
            starId = (byte)(units / STAR_UNITS);
            int first = starId % 9;
            starLord = DASA_LORDS[first];
            int rest = units % STAR_UNITS;
            subId = 0;
            while (rest >= DASA_YEARS[DASA_LORDS[(first + subId) % 9]] * 120)
            {
                rest -= DASA_YEARS[DASA_LORDS[(first + subId) % 9]] * 120;
                subId++;
            }
            int subIdx = (first + subId) % 9;
            subLord = DASA_LORDS[subIdx];
            int ss = 0;
            while (rest >= DASA_YEARS[subLord] * DASA_YEARS[DASA_LORDS[(subIdx + ss) % 9]])
            {
                rest -= DASA_YEARS[subLord] * DASA_YEARS[DASA_LORDS[(subIdx + ss) % 9]];
                ss++;
            }
            subSubLord = DASA_LORDS[(subIdx + ss) % 9];
        }

        /// <summary>
        /// True when a planet in rasi fromRasi aspects rasi toRasi: all aspect the 7th, Ma also the
        /// 4th and 8th, Ju the 5th and 9th, Sa the 3rd and 10th.
        /// </summary>
        public static bool Aspects(int planetId, int fromRasi, int toRasi)
        {
            int nth = (toRasi - fromRasi + 24) % 12 + 1;
            if (nth == 7) return true;
            if (planetId == eObject.P_MA) return nth == 4 || nth == 8;
            if (planetId == eObject.P_JU) return nth == 5 || nth == 9;
            if (planetId == eObject.P_SA) return nth == 3 || nth == 10;
            return false;
        }

        double LocalJulDay(DateTime dt)
        {
            double hour = dt.Hour + dt.Minute / 60.0 + dt.Second / 3600.0 - chartPlace.dTz;
            return VedicUtil.VedicJulDay(dt.Year, dt.Month, dt.Day, hour, eObject.GREG_FLAG_GREG_CAL);
        }

        unsafe void CalcCusps(double julDay, double* cusps)
        {
            double* ascmc = stackalloc double[10];
            VedicUtil.VedicCalcHouse(julDay, eObject.IFLAG_SIDEREAL, chartPlace.dLat, chartPlace.dLong, 'P', cusps, ascmc);
        }

        unsafe double CalcPlanet(double julDay, int planetId, out bool retro)
        {
            double* xx = stackalloc double[6];
            int body = SWE_BODY[planetId] < 0 ? SWE_BODY[eObject.P_RA] : SWE_BODY[planetId];
            VedicUtil.VedicCalcPlanet(julDay, body, eObject.IFLAG_SIDEREAL | eObject.IFLAG_SPEED, xx);
            retro = xx[3] < 0;
            return SWE_BODY[planetId] < 0 ? (xx[0] + 180.0) % 360.0 : xx[0];
        }

        /// <summary>
        /// The sidereal longitude of a planet or cusp at a local time at the chart's place.
        /// </summary>
        public unsafe double GetObjPosition(eObjectType type, byte id, DateTime dt, out bool retro)
        {
            double julDay = LocalJulDay(dt);
            // The sidereal mode is process-wide: another chart may have set another ayanamsa.
            VedicUtil.VedicSetSidMode(ayanType, 0, 0);
            if (type == eObjectType.OBJECT_TYPE_CUSP)
            {
                double* cusps = stackalloc double[13];
                CalcCusps(julDay, cusps);
                retro = false;
                return cusps[id + 1];
            }
            return CalcPlanet(julDay, id, out retro);
        }

        /// <summary>
        /// Steps from 'from' towards 'end' for at most 100 steps, and sees with isInside whether
        /// nextPos lies between the positions of two steps (backwards when retrograde). On a
        /// crossing it narrows to the minute and sets flag 2; past the end flag 0; else flag 1.
        /// </summary>
        public DateTime FindCrossing(eObjectType type, byte id, DateTime from, DateTime end, double nextPos,
            Func<double, double, double, bool> isInside, ref bool retro, ref byte flag)
        {
            TimeSpan step = TimeSpan.FromMinutes(type == eObjectType.OBJECT_TYPE_CUSP ? 1 : (id == eObject.P_MO ? 10 : 120));
            DateTime t0 = from;
            double p0 = GetObjPosition(type, id, t0, out retro);
            for (int n = 0; n < 100; n++)
            {
                if (t0 >= end)
                {
                    flag = 0;
                    return t0;
                }
                DateTime t1 = t0 + step;
                double p1 = GetObjPosition(type, id, t1, out retro);
                if (Crossed(p0, p1, nextPos, isInside))
                {
                    // Halves in whole minutes, so t1 ends on the first minute step past the crossing.
                    while ((t1 - t0).TotalMinutes > 1)
                    {
                        DateTime tm = t0.AddMinutes(Math.Floor((t1 - t0).TotalMinutes / 2));
                        double pm = GetObjPosition(type, id, tm, out retro);
                        if (Crossed(p0, pm, nextPos, isInside)) { t1 = tm; } else { t0 = tm; p0 = pm; }
                    }
                    flag = 2;
                    return t1;
                }
                t0 = t1;
                p0 = p1;
            }
            flag = 1;
            return t0;
        }

        static bool Crossed(double p0, double p1, double nextPos, Func<double, double, double, bool> isInside)
        {
            double d = ((p1 - p0) % 360.0 + 540.0) % 360.0 - 180.0;
            double n = ((nextPos - p0) % 360.0 + 540.0) % 360.0 - 180.0;
            return d >= 0 ? isInside(n, 0.0, d) : isInside(n, d, 0.0);
        }

        /// <summary>
        /// Casts the chart for a local date-time at a place with the given ayanamsa type. A KP
        /// number's lagna (its sub's start, 0 or more) puts cusp 1 there and cusp 7 opposite, the
        /// other cusps those of the first minute from dt on when the lagna reaches it; a negative
        /// one casts the time chart.
        /// </summary>
        public unsafe void CalcChart(sDateTime dt, sPlaceDesc place, int ayan, double kpLagna = -1)
        {
            int i, h, p;
            byte nPl = eObject.NB_PLANETS, nCusps = eObject.NB_CUSPS, nBase = eObject.NB_PLANETS_BASE;
            chartDateTime = dt;
            chartPlace = place;
            ayanType = ayan;
            VedicUtil.VedicSetSidMode(ayan, 0, 0);
            julDayUT = LocalJulDay(new DateTime(dt.year, dt.month, dt.day, dt.hour, dt.mnt, dt.sec));

            double* cusps = stackalloc double[13];
            CalcCusps(julDayUT, cusps);
            double lagna = cusps[1];
            if (kpLagna >= 0)
            {
                bool retro = false;
                byte flag = 1;
                DateTime t = new DateTime(dt.year, dt.month, dt.day, dt.hour, dt.mnt, dt.sec), end = t.AddDays(1);
                while (flag == 1)
                {
                    t = FindCrossing(eObjectType.OBJECT_TYPE_CUSP, eObject.CUSP1, t, end, kpLagna, (n, lo, hi) => lo <= n && n <= hi, ref retro, ref flag);
                }
                CalcCusps(LocalJulDay(t), cusps);
                cusps[1] = kpLagna;
                cusps[7] = (kpLagna + 180.0) % 360.0;
            }
            pCuspInfo = new sCuspInfo[nCusps];
            for (h = 0; h < nCusps; h++)
            {
                sCuspInfo c = new sCuspInfo();
                c.id = h;
                c.pos = cusps[h + 1];
                c.rasiId = (byte)(c.pos / 30.0);
                c.rasiLordId = RASI_LORDS[c.rasiId];
                GetLords(c.pos, out c.starId, out c.starLordId, out c.subId, out c.subLordId, out c.subSubLordId);
                c.paadaId = (byte)((c.pos % (40.0 / 3.0)) / (10.0 / 3.0));
                c.subExtId = SubIndex(c.pos);
                pCuspInfo[h] = c;
            }

            pPlanetInfo = new sPlanetInfo[nPl];
            for (p = 0; p < nPl; p++)
            {
                sPlanetInfo pl = new sPlanetInfo();
                pl.id = p;
                pl.pos = CalcPlanet(julDayUT, p, out pl.retro);
                pl.state = pl.retro ? eObject.P_RETRO : 0;
                pl.rasiId = (byte)(pl.pos / 30.0);
                pl.rasiLordId = RASI_LORDS[pl.rasiId];
                GetLords(pl.pos, out pl.starId, out pl.starLordId, out pl.subId, out pl.subLordId, out pl.subSubLordId);
                pl.paadaId = (byte)((pl.pos % (40.0 / 3.0)) / (10.0 / 3.0));
                pl.subExtId = SubIndex(pl.pos);
                for (h = 0; h < nCusps; h++)
                {
                    double span = (cusps[(h + 1) % nCusps + 1] - cusps[h + 1] + 360.0) % 360.0;
                    if ((pl.pos - cusps[h + 1] + 360.0) % 360.0 < span)
                    {
                        pl.cuspId = (byte)h;
                    }
                }
                pPlanetInfo[p] = pl;
            }

            // The five significator levels of each cusp, over the base planets.
            for (h = 0; h < nCusps; h++)
            {
                sCuspInfo c = pCuspInfo[h];
                c.sgnfPCO = new byte[nBase];
                c.sgnfOCC = new byte[nBase];
                c.sgnfPCBL = new byte[nBase];
                c.sgnfBL = new byte[nBase];
                c.sgnfAsp = new byte[nBase];
                c.isEmpty = true;
                c.sgnfBL[c.rasiLordId] = 1;
                for (p = 0; p < nBase; p++)
                {
                    sPlanetInfo pl = pPlanetInfo[p];
                    if (pl.cuspId == h) { c.sgnfOCC[p] = 1; c.isEmpty = false; }
                    if (pPlanetInfo[pl.starLordId].cuspId == h) { c.sgnfPCO[p] = 1; }
                    if (pl.starLordId == c.rasiLordId) { c.sgnfPCBL[p] = 1; }
                    if (pl.rasiId == c.rasiId || Aspects(p, pl.rasiId, c.rasiId)) { c.sgnfAsp[p] = 1; }
                }
                pCuspInfo[h] = c;
            }

            pObjInfo = new sObjInfo[nPl + nCusps];
            for (i = 0; i < nPl + nCusps; i++)
            {
                sObjInfo o = new sObjInfo();
                if (i < nPl)
                {
                    sPlanetInfo pl = pPlanetInfo[i];
                    o.type = eObjectType.OBJECT_TYPE_PLANET; o.id = i; o.pos = pl.pos; o.state = pl.state;
                    o.rasiId = pl.rasiId; o.starId = pl.starId; o.rasiLordId = pl.rasiLordId;
                    o.starLordId = pl.starLordId; o.subLordId = pl.subLordId; o.subSubLordId = pl.subSubLordId;
                }
                else
                {
                    sCuspInfo c = pCuspInfo[i - nPl];
                    o.type = eObjectType.OBJECT_TYPE_CUSP; o.id = c.id; o.pos = c.pos;
                    o.rasiId = c.rasiId; o.starId = c.starId; o.rasiLordId = c.rasiLordId;
                    o.starLordId = c.starLordId; o.subLordId = c.subLordId; o.subSubLordId = c.subSubLordId;
                }
                pObjInfo[i] = o;
            }
            CalcRPInfo(dt, lagna);
        }

        static readonly double[] SUB_LORD_249 = CreateSubLord249Table();

        int SubIndex(double pos)
        {
            double[] table = SUB_LORD_249;
            int k = table.Length - 1;
            while (table[k] > pos) k--;
            return k;
        }

        // The ruling planets of the question's moment: the lagna rising then, the Moon, the day lord.
        void CalcRPInfo(sDateTime dt, double lagna)
        {
            int p, q, nPl = eObject.NB_PLANETS;
            byte starId, subId, subSubLord;
            sRPInfo rp = new sRPInfo();
            sPlanetInfo moon = pPlanetInfo[eObject.P_MO];
            rp.lagnaSnLord = RASI_LORDS[(int)(lagna / 30.0)];
            GetLords(lagna, out starId, out rp.lagnaStLord, out subId, out rp.lagnaSbLord, out subSubLord);
            rp.moonSnLord = moon.rasiLordId;
            rp.moonStLord = moon.starLordId;
            rp.moonSbLord = moon.subLordId;
            rp.moonStarId = moon.starId;
            // swe_day_of_week counts from Monday (0); the lords from Monday are Mo Ma Me Ju Ve Sa Su.
            int dow = VedicUtil.VedicDayOfWeek(VedicUtil.VedicJulDay(dt.year, dt.month, dt.day, 12.0, eObject.GREG_FLAG_GREG_CAL));
            rp.dayLord = (byte)((dow + 1) % 7);
            rp.vedicDayLord = rp.dayLord;

            rp.RaRep = new byte[nPl];
            rp.KeRep = new byte[nPl];
            rp.RpAspects = new byte[nPl];
            rp.planetsInRetro = new byte[nPl];
            rp.planetsInStarOfRetro = new byte[nPl];
            rp.planetsInSubOfRetro = new byte[nPl];
            rp.planetsaspectedBySa = new byte[nPl];
            byte[] rpLords = { rp.lagnaSnLord, rp.lagnaStLord, rp.lagnaSbLord, rp.moonSnLord, rp.moonStLord, rp.moonSbLord, rp.dayLord };
            sPlanetInfo ra = pPlanetInfo[eObject.P_RA], ke = pPlanetInfo[eObject.P_KE], sa = pPlanetInfo[eObject.P_SA];
            rp.RaRep[ra.rasiLordId] = 1; rp.RaRep[ra.starLordId] = 1;
            rp.KeRep[ke.rasiLordId] = 1; rp.KeRep[ke.starLordId] = 1;
            for (p = 0; p < nPl; p++)
            {
                sPlanetInfo pl = pPlanetInfo[p];
                if (pl.retro) rp.planetsInRetro[p] = 1;
                if (pPlanetInfo[pl.starLordId].retro) rp.planetsInStarOfRetro[p] = 1;
                if (pPlanetInfo[pl.subLordId].retro) rp.planetsInSubOfRetro[p] = 1;
                if (Aspects(eObject.P_SA, sa.rasiId, pl.rasiId)) rp.planetsaspectedBySa[p] = 1;
                if (p != eObject.P_RA && pl.rasiId == ra.rasiId) rp.RaRep[p] = 1;
                if (p != eObject.P_KE && pl.rasiId == ke.rasiId) rp.KeRep[p] = 1;
                foreach (byte r in rpLords)
                {
                    q = pPlanetInfo[r].rasiId;
                    if (r != p && (pl.rasiId == q || Aspects(r, q, pl.rasiId))) rp.RpAspects[p] = 1;
                }
            }
            rpInfo = rp;
        }
    }
}
