/*
 * Builds the text showing which houses a planet signifies. PlanetSgnfString writes the planet's
 * short name and the house it occupies, then the houses it owns in brackets. GetBmmString renders
 * each of those houses. GetBmmString and GetSubLordBMM share a caller-owned score through the
 * mBala pointer, and each sets it to -1 when it hits one of the first three bmmList entries.
 * GetBmmString also marks every house it prints in cuspList.
 */
using System;
using pelsaVel;
using callaRelCalc;
using brisaRix;

namespace bpKpAnalysis
{
    public class CBpKpAnalysis
    {
        public CBpKpAnalysis()
        { }

        #region private


        /// <summary>
        /// A negative house id prints nothing, so empty owner slots can be passed as -1.
        /// </summary>
        private unsafe String PlanetSgnfString(String pPreStr, int pId, int cIdIn, int cIdLord1, int cIdLord2, int cIdLord3, int cIdLord4, int* bmmList, int* mBala, bool[] cuspList)
        {
            String str = null;

            str = pPreStr + DisplayNames.GetPlanetShortName(pId);

            str += GetBmmString(cIdIn, bmmList, " : ", mBala, cuspList);

            str += "[";
            str += GetBmmString(cIdLord1, bmmList, "", mBala, cuspList);
            str += GetBmmString(cIdLord2, bmmList, ",", mBala, cuspList);
            str += GetBmmString(cIdLord3, bmmList, ",", mBala, cuspList);
            str += GetBmmString(cIdLord4, bmmList, ",", mBala, cuspList);

            str += "]";
            return (str);
        }

        private unsafe String GetBmmString(int cId, int* bmmList, String preStr, int* mBala, bool[] cuspList)
        {
            String sBmm = "";

            int i;

            String sSubStr = null;

            String str = null;

            str = "";
            sSubStr = null;

            String[] bmmNames = new String[4];
            bmmNames[0] = "B";
            bmmNames[1] = "M";
            bmmNames[2] = "M";
            bmmNames[3] = "Moksha";

            bool nonMmFlag = false;
            bool bmmFlag = false;
            sBmm = "";
            if (cId >= 0)
            {
                // cId is a zero-based cusp index: it indexes cuspList directly and is printed
                // one-based.
                cuspList[cId] = true;

                str += preStr + (cId + 1);

                sSubStr = "(";
                for (i = 0; i < 4; i++)
                {
                    // All four entries are checked, so a house equal to both M entries gets the
                    // label '(MM)'.
                    if (cId == bmmList[i])
                    {
                        sSubStr += bmmNames[i];
                        nonMmFlag = true;

                        // Only the first three entries force *mBala to -1; a match on the fourth
                        // adds '(Moksha)' and leaves the score alone.
                        if (i < 3)
                        {
                            bmmFlag = true;
                        }
                    }
                }

                if (nonMmFlag)
                {
                    str += (sSubStr + ")");
                }
                if (bmmFlag)
                {
                    *mBala = -1;
                }
            }
            return (str);
        }

        private unsafe String GetSubLordBMM(byte slId, byte bmmSLId, byte bmmId, String sBmm, int* mBala, bool* bmmFlag)
        {
            String str = null;

            str = "";

            if (slId == bmmSLId)
            {
                // bmmFlag persists across calls, so only the first match names the sub lord; later
                // matches add just '; ' and the house.
                if (*bmmFlag == false)
                    str += ("; " + DisplayNames.GetPlanetShortName((int)slId) + " is sub lord of ");
                else
                    str += ("; ");
                str += ((bmmId + 1) + "(" + sBmm + ")");
                *bmmFlag = true;

                *mBala = -1;
            }

            return (str);
        }

        public static bool nodeRuleFilterFlag = true;

        #endregion
    }
}
