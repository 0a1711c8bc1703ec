/*
 * Holds the objects chosen for one event analysis and turns them into a table for a cast chart.
 * The objects are boxed sKphAnalysisObj values kept in a fixed set and a selected set, alongside
 * the event's name, remarks and positive and negative cusp lists. The fixed and selected sets feed
 * the cusp masks and the id count. GetEventAnalysis walks only the fixed cusp objects and finds
 * each cusp's sub lord and that planet's star lord. It gathers the houses each one signifies
 * through GetPlanetHouses and scores the row from the object's own lists. PlanetSgnfString,
 * GetBmmString and GetSubLordBMM then add text and may force that score to -1 through a shared
 * pointer.
 */
using System;
using System.Linq;
using System.Collections;
using pelsaVel;
using callaRelCalc;

using brisaRix;

namespace bpKphAnalysis
{
    public class CBpKphAnalysis
    {
        /// <summary>
        /// AddFixed keeps this equal to the number of items it has added; Clear resets it.
        /// </summary>
        public int nObjFixed;

        /// <summary>
        /// DeleteSelected decrements this whenever it removes an item; Clear resets it.
        /// </summary>
        public int nObjSelect;

        public ArrayList objFixedList;

        public ArrayList objSelectList;

        public string sEventName;

        public string sEventRemarks;

        /// <summary>
        /// AddEventInfo stores these by reference; Clear replaces them with new lists.
        /// </summary>
        public ArrayList evntPosCuspList;

        public ArrayList evntNegCuspList;

        public static bool nodeRuleFilterFlag = true;

        public CBpKphAnalysis()
        {
            objFixedList = new ArrayList();
            objSelectList = new ArrayList();
            // The lists must exist before Clear, because Clear empties them rather than creating
            // them.
            Clear();
        }

        public void Clear()
        {
            objFixedList.Clear();
            objSelectList.Clear();

            nObjFixed = 0;
            nObjSelect = 0;
            sEventName = "";
            sEventRemarks = "";

            // These are new instances rather than cleared ones, so lists handed over through
            // AddEventInfo are left as the caller has them.
            evntPosCuspList = new ArrayList();
            evntNegCuspList = new ArrayList();
        }


        public void AddEventInfo(String pEventName, String pRemarks, ArrayList posList, ArrayList negList)
        {
            sEventName = pEventName;
            sEventRemarks = pRemarks;

            // The caller's lists are kept, not copied, so later changes the caller makes to them
            // show up here.
            evntPosCuspList = posList;
            evntNegCuspList = negList;
        }

        /// <summary>
        /// Always returns 0.
        /// </summary>
        public int AddFixed(ValueType pObj)
        {
            objFixedList.Add(pObj);
            nObjFixed++;
            int fret = 0;
            return fret;
        }

        public int DeleteSelected(ValueType pObj)
        {
            int fIndex;

            // A star object is removed by type alone: the first star in the selected list goes,
            // whatever its ids. Any other type needs an exact match from FindIndex. Returns 0 when
            // an item was removed and -1 when nothing matched.
            if (((sKphAnalysisObj)pObj).type == eObjectType.OBJECT_TYPE_STAR)
            {
                fIndex = FindDBASIndex(objSelectList);
            }
            else
            {
                fIndex = FindIndex(objSelectList, pObj);
            }

            int fRet;
            if (fIndex >= 0)
            {
                objSelectList.RemoveAt(fIndex);
                nObjSelect--;
                fRet = 0;
            }
            else
            {
                fRet = -1;
            }
            return (fRet);
        }

        /// <summary>
        /// Returns the index of the first star-type object, or -1 for an empty list or when there
        /// is none.
        /// </summary>
        public int FindDBASIndex(ArrayList objList)
        {
            int i;
            ValueType obj = null;

            if (objList.Count <= 0)
            {
                return (-1);
            }

            for (i = 0; i < objList.Count; i++)
            {
                obj = (ValueType)objList[i];
                if (((sKphAnalysisObj)obj).type == eObjectType.OBJECT_TYPE_STAR)
                {
                    return (i);
                }
            }

            return (-1);
        }
        /// <summary>
        /// Returns the index of the first object with the same type and the same ids in the same
        /// order, or -1. For example, {3,7} matches {3,7} but not {7,3} or {3,7,9}.
        /// </summary>
        public int FindIndex(ArrayList objList, ValueType pObj)
        {
            int i, j;
            ValueType obj = null;

            int fRet = -1;

            byte b1, b2;

            if (objList.Count <= 0)
            {
                return (-1);
            }

            for (i = 0; i < objList.Count; i++)
            {
                obj = (ValueType)objList[i];
                if (((sKphAnalysisObj)obj).type != ((sKphAnalysisObj)pObj).type)
                    continue;

                if (((sKphAnalysisObj)obj).idList.Count != ((sKphAnalysisObj)pObj).idList.Count)
                    continue;

                for (j = 0; j < ((sKphAnalysisObj)pObj).idList.Count; j++)
                {
                    // The (byte) unboxing needs the ids to be stored as boxed bytes.
                    b1 = (byte)((sKphAnalysisObj)obj).idList[j];
                    b2 = (byte)((sKphAnalysisObj)pObj).idList[j];
                    if (b1 != b2)
                        break;
                }
                // j reaches Count only when no id differed. With two empty id lists this holds at
                // once, so the first object of the same type with no ids matches.
                if (j == ((sKphAnalysisObj)pObj).idList.Count)
                {
                    fRet = i;
                    return fRet;
                }
            }
           
            return (-1);
        }


        /// <summary>
        /// Builds an NB_CUSPS-long list of false and sets true at each zero-based id of every fixed
        /// cusp object. For example, fixed cusp objects with ids {0,6} and {6} give true at 0 and 6
        /// only. An id of NB_CUSPS or more makes the indexer throw.
        /// </summary>
        public ArrayList GetFixedCuspsList( )
        {
            int i, j;

            ValueType fObj;
            fObj = null;

            ArrayList cuspsL = null;

            cuspsL = new ArrayList();
            for (i = 0; i < eObject.NB_CUSPS; i++)
                cuspsL.Add(false);

            for (i = 0; i < objFixedList.Count; i++)
            {
                fObj = (ValueType)objFixedList[i];
                if (((sKphAnalysisObj)(object)fObj).type != eObjectType.OBJECT_TYPE_CUSP)
                    continue;
                for (j = 0; j < ((sKphAnalysisObj)fObj).idList.Count; j++)
                {
                    byte idVal =((byte)((sKphAnalysisObj)fObj).idList[j]);
                    cuspsL[idVal] = true;
                }
            }

            return (cuspsL);
        }
        /// <summary>
        /// Builds the same mask as GetFixedCuspsList, but also includes the cusp objects from the
        /// selected list.
        /// </summary>
        public ArrayList GetCuspsList()
        {
            ArrayList cuspsL = null;

          
            cuspsL = new ArrayList();
            for (int i = 0; i < eObject.NB_CUSPS; i++)
                cuspsL.Add(false);

            ValueType fObj = null;

            for (int i = 0; i < objFixedList.Count; i++)
            {
                fObj = (ValueType)objFixedList[i];
                if (((sKphAnalysisObj)(object)fObj).type != eObjectType.OBJECT_TYPE_CUSP)
                    continue;
                for (int j = 0; j < ((sKphAnalysisObj)fObj).idList.Count; j++)
                {
                    byte idVal = ((byte)((sKphAnalysisObj)fObj).idList[j]);
                    cuspsL[idVal] = true;
                }
            }

            for (int i = 0; i < objSelectList.Count; i++)
            {
                fObj = (ValueType)objSelectList[i];
                if (((sKphAnalysisObj)(object)fObj).type != eObjectType.OBJECT_TYPE_CUSP)
                    continue;
                for (int j = 0; j < ((sKphAnalysisObj)fObj).idList.Count; j++)
                {
                    byte idVal = ((byte)((sKphAnalysisObj)fObj).idList[j]);
                    cuspsL[idVal] = true;
                }
            }
            return (cuspsL);
        }
        /// <summary>
        /// Counts ids, not objects: a fixed object with three ids and a selected object with one
        /// give 4.
        /// </summary>
        public int GetNbObjects()
        {
            int i;

            ValueType fObj;
            ValueType fObj1;
            fObj = null;
            fObj1 = null;

            int fNb = 0;

            for (i = 0; i < objFixedList.Count; i++)
            {
                fObj1 = (ValueType)objFixedList[i];

                fNb = fNb + ((sKphAnalysisObj)fObj1).idList.Count;
            }
            for (i = 0; i < objSelectList.Count; i++)
            {
                fObj = (ValueType)objSelectList[i];

                fNb = fNb + ((sKphAnalysisObj)fObj).idList.Count;
            }
            
            return (fNb);
        }

        /// <summary>
        /// The analysis table of the event for a cast chart: the title, six cells for each fixed
        /// cusp object (cusp, sub lord, +H, -H, Y/N, analysis) and the remark last.
        /// </summary>
        unsafe public String[] GetEventAnalysis(callaRelCalcPlanet pChart)
        {
            ArrayList tab = new ArrayList();
            // bmmList lives on this method's stack and is handed down only by pointer, to calls
            // made inside this method.
            int* bmmList = stackalloc int[4];
            String[] bmmNames = { "B", "M", "M" };
            int[] baadhaka = { 10, 8, 6 };

            // The first entry depends on the rasi of cusp 1 taken modulo 3. For example, rasiId 4
            // gives 4 % 3 = 1 and picks 8, a zero-based cusp id that prints as 9. The other three
            // entries are fixed cusp constants, and the first three line up with the labels in
            // bmmNames.
            bmmList[0] = baadhaka[pChart.pCuspInfo[eObject.CUSP1].rasiId % 3];
            bmmList[1] = eObject.CUSP2;
            bmmList[2] = eObject.CUSP7;
            bmmList[3] = eObject.CUSP12;
            tab.Add(sEventName);
            foreach (sKphAnalysisObj obj in objFixedList)
            {
                if (obj.type != eObjectType.OBJECT_TYPE_CUSP)
                    continue;
                // Only the first id of a cusp object is analysed.
                byte cusp = (byte)obj.idList[0];
                byte subLord = pChart.pCuspInfo[cusp].subLordId;
                byte starLord = pChart.pPlanetInfo[subLord].starLordId;
                int[] slHouses = GetPlanetHouses(pChart, subLord);
                int[] stHouses = GetPlanetHouses(pChart, starLord);

                bool bPos = false, bNeg = false;
                // Houses are zero-based while the object's lists are compared one-based, hence h +
                // 1; the -1 slots are skipped. Contains uses boxed equality, so the lists must
                // hold byte values: a boxed int 5 does not equal a boxed byte 5.
                foreach (int h in slHouses.Concat(stHouses))
                {
                    bPos |= h >= 0 && obj.posCuspList.Contains((byte)(h + 1));
                    bNeg |= h >= 0 && obj.negCuspList.Contains((byte)(h + 1));
                }
                // Positive wins over negative, so a house in both lists still scores 1. For
                // example, a sub lord in house index 4 with posCuspList holding 5 scores 1.
                int mBala = bPos ? 1 : (bNeg ? -1 : 0);

                // A fresh mask is made for each row and collects every house printed in that row.
                bool[] cuspList = new bool[eObject.NB_CUSPS];
                // These calls must run after the initial score is set, because any B or M house
                // they meet overwrites it with -1. Each planet's retro flag is passed as
                // bMainPlanet and adds '(R)'.
                String sAnalysis = PlanetSgnfString("SL ", subLord, slHouses[0], slHouses[1], slHouses[2], slHouses[3], slHouses[4],
                    bmmList, &mBala, cuspList, pChart.pPlanetInfo[subLord].retro);
                sAnalysis += PlanetSgnfString("; StL ", starLord, stHouses[0], stHouses[1], stHouses[2], stHouses[3], stHouses[4],
                    bmmList, &mBala, cuspList, pChart.pPlanetInfo[starLord].retro);
                bool bmmFlag = false;
                // Only the B and M entries are checked, skipping the cusp under analysis. A cusp
                // whose sub lord is also sub lord of another B or M cusp therefore scores -1.
                for (int i = 0; i < 3; i++)
                {
                    if (bmmList[i] != cusp)
                        sAnalysis += GetSubLordBMM(subLord, pChart.pCuspInfo[bmmList[i]].subLordId, (byte)bmmList[i], bmmNames[i], &mBala, &bmmFlag);
                }

                // Six cells per row, in the order given in the summary; the cusp lists are joined
                // with spaces.
                tab.Add(DisplayNames.GetCuspName(cusp));
                tab.Add(DisplayNames.GetPlanetShortName(subLord));
                tab.Add(String.Join(" ", obj.posCuspList.ToArray()));
                tab.Add(String.Join(" ", obj.negCuspList.ToArray()));
                tab.Add(DisplayNames.GetYNUString(mBala));
                tab.Add(sAnalysis);
            }
            tab.Add(sEventRemarks);
            return (String[])tab.ToArray(typeof(String));
        }

        /// <summary>
        /// The house a planet occupies, then the houses whose cusp lies in a rasi it owns (up to
        /// four, -1 in the slots left).
        /// </summary>
        int[] GetPlanetHouses(callaRelCalcPlanet pChart, byte planetId)
        {
            // Slot 0 always holds the occupied house. Cusps are then scanned in order, and the
            // loop stops once the array is full. For example, a planet in house index 3 that lords
            // the rasis on cusps 1 and 8 gives {3, 1, 8, -1, -1}.
            int[] houses = { pChart.pPlanetInfo[planetId].cuspId, -1, -1, -1, -1 };
            int n = 1;
            for (int c = 0; c < eObject.NB_CUSPS && n < houses.Length; c++)
            {
                if (pChart.pCuspInfo[c].rasiLordId == planetId)
                    houses[n++] = c;
            }
            return houses;
        }

        /// <summary>
        /// Appends a clause when the analysed sub lord equals the sub lord of a B or M cusp.
        /// *bmmFlag stays set across the calls for one row, so the first match reads ';
        /// &lt;planet&gt; is sub lord of 3(B)' and a later one just '; 7(M)'. Each match also sets
        /// *mBala to -1.
        /// </summary>
        unsafe public String GetSubLordBMM(byte slId, byte bmmSLId, byte bmmId, String sBmm, int* mBala, bool* bmmFlag)
        {
            String str = null;

            str = "";

            if (slId == bmmSLId)
            {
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
        /// <summary>
        /// Writes the prefix, the planet name, '(R)' when bMainPlanet is true, then ' : ' and the
        /// occupied house. The owned houses follow in brackets, separated by commas.
        /// </summary>
        unsafe public String PlanetSgnfString(String pPreStr, int pId, int cIdIn, int cIdLord1, int cIdLord2, int cIdLord3, int cIdLord4, int* bmmList, int* mBala, bool[] cuspList,bool bMainPlanet)
        {
            String str = null;

            str = pPreStr + DisplayNames.GetPlanetShortName(pId);
            if (bMainPlanet == true)
                str += "(R)";

            str += GetBmmString(cIdIn, bmmList, " : ",mBala,cuspList);

            str += "[";
            str += GetBmmString(cIdLord1, bmmList, "",mBala,cuspList);
            str += GetBmmString(cIdLord2, bmmList, ",",mBala,cuspList);
            str += GetBmmString(cIdLord3, bmmList, ",",mBala,cuspList);
            str += GetBmmString(cIdLord4, bmmList, ",",mBala,cuspList);

            str += "]";
            return (str);
        }
        /// <summary>
        /// Returns an empty string for a negative id. Otherwise it marks cuspList[cId], writes
        /// preStr and the one-based house, and adds a label for each bmmList entry equal to cId.
        /// For example, cId 6 with bmmList[2] = 6 and preStr ' : ' gives ' : 7(M)' and sets *mBala
        /// to -1. A match only on bmmList[3] adds '(Moksha)' and leaves *mBala alone.
        /// </summary>
        unsafe public String GetBmmString(int cId, int* bmmList, String preStr,int* mBala,bool[] cuspList)
        {
            String sBmm = "";

            int i;

            String sSubStr=null;

            String str=null;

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
                cuspList[cId] = true;

                str += preStr + (cId+1);

                sSubStr = "(";
                for (i = 0; i < 4; i++)
                {
                    if (cId == bmmList[i])
                    {
                        sSubStr += bmmNames[i];
                        nonMmFlag = true;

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
    }
}
