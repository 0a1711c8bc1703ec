/*
 * Finds when a chart object reaches the next boundary in a sub lord table. The constructor loads a
 * boundary table from callaRelCalcPlanet, chosen by nMax. GetNextSubIndex finds the boundary ahead
 * of a longitude. FindTimeFromPosition repeatedly calls FindTimeInterval, which hands the search
 * to the chart's FindCrossing with IsInside as the range test, until the flag reports a crossing
 * or the end of the period.
 */
using System;
using callaRelCalc;
using pelsaVel;

namespace callaRelCuspTransit
{
    public partial class callaRelCuspTransitData
    {
        public double[] m_dblSubLord;
        public int m_nMax;

        public callaRelCuspTransitData(int nMax)
        {
            m_nMax = nMax;
            // Only exactly 2193 selects the table factory named for 2193; any other value uses the
            // other one. m_nMax keeps the given value either way, and GetNextSubIndex uses it as
            // its scan length.
            if (m_nMax == 2193)
                m_dblSubLord = callaRelCalcPlanet.CreateSubLord2193Table();
            else
                m_dblSubLord = callaRelCalcPlanet.CreateSubLord249Table();
        }
        private bool IsInside(double dblCurPos, double dblPrevPos, double dblNextPos)
        {
            bool blnInside;

            // The range is inclusive at both ends: with prev 10 and next 12, 12 is inside and 12.1
            // is not.
            if (dblCurPos > dblNextPos)
            {
                blnInside = false;
            }
            else if (dblCurPos < dblPrevPos)
            {
                blnInside = false;
            }
            else
            {
                blnInside = true;
            }
            return (blnInside);
        }


        unsafe private ValueType FindTimeFromPosition(callaRelCalcPlanet pChart, eObjectType objType, byte v_bytObjId,ValueType v_dmtStartDate, ValueType v_dmtEndDate,
                        double v_dblNextPos, ValueType r_dmtDate, bool* r_blnRetro, byte* bytFlag)
        {
            bool flag;
            ValueType dmtEnd;
            ValueType dmtStart;

            dmtStart = null;
            dmtEnd = null;
            dmtStart = v_dmtStartDate;
            dmtEnd = v_dmtEndDate;

            flag = false;
            // Each pass feeds the last date back as r_dmtDate, so the next call resumes from
            // there. Flags 2 and 0 end the loop; any other value repeats it.
            while (flag == false)
            {
                r_dmtDate = FindTimeInterval(pChart,objType,v_bytObjId, dmtStart, dmtEnd, bytFlag, v_dblNextPos, r_dmtDate, r_blnRetro);
                if (*bytFlag == 2)
                {
                    flag = true;
                }
                if (*bytFlag == 0)
                {
                    flag = true;
                }
            }
            return (r_dmtDate);
        }
        /// <summary>
        /// Continues from the time reached so far (the start on the first call) towards the end:
        /// flag 2 with the crossing time of v_dblNextPos, 0 past the end, else 1 and the time reached.
        /// </summary>
        unsafe private ValueType FindTimeInterval(callaRelCalcPlanet pChart, eObjectType objType, byte v_bytObjId, ValueType v_dmtStartDate, ValueType v_dmtEndDate,
                        byte* bytFlag, double v_dblNextPos, ValueType r_dmtDate, bool* r_blnRetro)
        {
            DateTime dmtFrom = (DateTime)v_dmtStartDate;
            // Only a later date moves the start, so a null or earlier r_dmtDate restarts the
            // search from v_dmtStartDate.
            if (r_dmtDate != null && (DateTime)r_dmtDate > dmtFrom)
            {
                dmtFrom = (DateTime)r_dmtDate;
            }
            // The values go through locals for FindCrossing's ref arguments, and are written back
            // so its changes reach the caller's pointers.
            bool blnRetro = *r_blnRetro;
            byte flag = *bytFlag;
            DateTime dmtDate = pChart.FindCrossing(objType, v_bytObjId, dmtFrom, (DateTime)v_dmtEndDate, v_dblNextPos, IsInside, ref blnRetro, ref flag);
            *r_blnRetro = blnRetro;
            *bytFlag = flag;
            return dmtDate;
        }
        unsafe private int GetNextSubIndex(double[] dblSubLord, double v_dblPos, double* r_dblNextPos)
        {
            int i;

            // Only one turn is removed: 370 becomes 10.
            if (v_dblPos >= 360.0)
            {
                v_dblPos = v_dblPos - 360.0;
            }
            // The scan reads m_nMax entries. For example, if table[4] ≤ pos < table[5], it writes
            // table[5] and returns 5.
            for (i = 0; i < (m_nMax - 1); i++)
            {
                if (v_dblPos >= dblSubLord[i] && v_dblPos < dblSubLord[i + 1])
                {
                    *r_dblNextPos = dblSubLord[i + 1];
                    return (i + 1);
                }
            }
            *r_dblNextPos = dblSubLord[0];
            return (0);
        }
    }



}
