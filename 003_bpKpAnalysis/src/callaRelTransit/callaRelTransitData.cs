/*
 * Finds when a moving object reaches the next sub-lord boundary. The constructor builds the
 * boundary table once, and GetNextSubIndex finds the boundary that follows a position.
 * FindTimeFromPosition then calls FindTimeInterval repeatedly until the flag is 2 (the crossing
 * was found) or 0 (the end time was passed). Each call hands the time reached so far back in, so
 * the search resumes rather than restarting, and pChart.FindCrossing uses IsInside as its position
 * test.
 */
using System;
using callaRelCalc;
using pelsaVel;

namespace callaRelTransit
{
    public partial class callaRelTransitData
    {

        public double[] m_dblSubLord249;

        public callaRelTransitData()
        {
            m_dblSubLord249 = callaRelCalcPlanet.CreateSubLord249Table();
        }
        /********************************
         */
        bool IsInside(double dblCurPos, double dblPrevPos, double dblNextPos)
        {
            // Both bounds are inclusive: with prev 10 and next 13.5, a current position of 12 or
            // 13.5 is inside, and 14 is not.
            bool rv;
            if (dblCurPos > dblNextPos)
            {
                rv = false;
            }
            else if (dblCurPos < dblPrevPos)
            {
                rv = false;
            }
            else
            {
                rv = true;
            }
            return rv;
        }
        DateTime FindTimeFromPosition(callaRelCalcPlanet pChart, eObjectType objType, byte v_bytObjId, DateTime v_dmtStartDate, DateTime v_dmtEndDate, double v_dblNextPos, DateTime r_dmtDate, ref bool r_blnRetro, ref byte bytFlag)
        {
            bool blnfound;
            DateTime rv;
            DateTime dmtStart = new DateTime();
            DateTime dmtEnd = new DateTime();

            dmtStart = v_dmtStartDate;
            dmtEnd = v_dmtEndDate;
            blnfound = false;
            // Flag 1 means the search is not finished, so the loop calls again; r_dmtDate carries
            // the time reached into the next call.
            while (!blnfound)
            {
                r_dmtDate = FindTimeInterval(pChart, objType, v_bytObjId, dmtStart, dmtEnd, ref bytFlag, v_dblNextPos, r_dmtDate, ref r_blnRetro);
                if (bytFlag == 2)
                {
                    blnfound = true;
                }
                if (bytFlag == 0)
                {
                    blnfound = true;
                }
            }            

            rv = r_dmtDate;
            return rv;
        }
        /// <summary>
        /// Continues from the time reached so far (the start on the first call) towards the end:
        /// flag 2 with the crossing time of v_dblNextPos, 0 past the end, else 1 and the time reached.
        /// </summary>
        DateTime FindTimeInterval(callaRelCalcPlanet pChart, eObjectType objType, byte v_bytObjId, DateTime v_dmtStartDate, DateTime v_dmtEndDate, ref byte bytFlag, double v_dblNextPos, DateTime r_dmtDate, ref bool r_blnRetro)
        {
            // The later of the time reached and the start is used, so on the first call, when
            // r_dmtDate is still the earlier start, the search begins at the start.
            DateTime dmtFrom = (r_dmtDate > v_dmtStartDate) ? r_dmtDate : v_dmtStartDate;
            return pChart.FindCrossing(objType, v_bytObjId, dmtFrom, v_dmtEndDate, v_dblNextPos, IsInside, ref r_blnRetro, ref bytFlag);
        }

        /// <summary>
        /// Only one 360 is subtracted, so 365 becomes 5. If the position lies in [table[k],
        /// table[k+1]) for some k, the method returns k+1 and sets the next boundary to table[k+1];
        /// when no such range matches, it wraps round to index 0 and table[0]. It reads entries 0
        /// through 248.
        /// </summary>
        int GetNextSubIndex(double[] dblSubLord249, double v_dblPos, ref double r_dblNextPos)
        {
            int k;
            int rv;
            if (v_dblPos >= 360)
            {
                v_dblPos = v_dblPos - 360;
            }
            for (k = 0; k < 248; k++)
            {
                if ((v_dblPos >= dblSubLord249[k]) && (v_dblPos < dblSubLord249[k + 1]))
                {
                    r_dblNextPos = dblSubLord249[k + 1];
                    rv = k + 1;
                    return rv;
                }
            }
            r_dblNextPos = dblSubLord249[0];
            rv = 0;
            return rv;
        }
    }
}
