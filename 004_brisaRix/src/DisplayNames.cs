/*
 * Turns numeric ids and flag arrays from astrology calculations into display text: planet, sign,
 * cusp, star, tithi, month, weekday and state names. Each lookup builds its name array on every
 * call and indexes it directly, so an id past the end of the array throws
 * IndexOutOfRangeException. The planet-list helpers join the short planet names of flagged
 * indexes. The RP methods unbox a pelsaVel.sRPInfo and return value arrays that line up slot for
 * slot with the label arrays, and GetRPShortInfo turns the main values into two summary lines.
 */
using System;
using System.Collections;

namespace brisaRix
{
    public partial class DisplayNames
    {
        public DisplayNames()
        {
        }

        /// <summary>
        /// Maps a three-state flag: 1 gives "Y", -1 gives "N" and 0 gives "U". Any other value,
        /// such as 2, gives a single space.
        /// </summary>
        public static string GetYNUString(int flag)
        {
            if (flag == 1)
                return "Y";
            else if (flag == -1)
                return "N";
            else if (flag == 0)
                return "U";
            else
                return " ";
        }

        public static string GetPlanetShortName(int planetId)
        {
            string[] planetNames = { "Su", "Mo", "Ma", "Me", "Ju", "Ve", "Sa", "Ra", "Ke", "Ur", "Ne", "Pl" };
            // A negative id returns four spaces, the same width as the cusp labels, so columns
            // stay aligned. Ids 0 to 11 index the array; 12 or more throws.
            if (planetId < 0)
                return "    ";
            else
                return planetNames[planetId];
        }

        public static string GetPlanetName(int planetId)
        {
            string[] planetNames = { "Sun", "Moon", "Mars", "Mercury", "Jupiter", "Venus", "Saturn", "Rahu", "Ketu", "Uranus", "Neptune", "Pluto" };
            if (planetId < 0)
                return "    ";
            else
                return planetNames[planetId];
        }

        public static string GetRasiShortName(int rasiId)
        {
            string[] rasiNames = { "Ar", "Ta", "Ge", "Ca", "Le", "Vi", "Li", "Sc", "Sg", "Cp", "Aq", "Pi" };
            if (rasiId < 0)
                return "    ";
            else
                return rasiNames[rasiId];
        }

        public static string GetCuspShortName(int cuspId)
        {
            // Roman numerals are right-aligned to four characters, and index 0 is house I.
            string[] rasiNames = { "   I", "  II", " III", "  IV", "   V", "  VI", " VII", "VIII", "  IX", "   X", "  XI", " XII" };
            if (cuspId < 0)
                return "    ";
            else
                return rasiNames[cuspId];
        }
        public static string GetCuspName(int cuspId)
        {
            // This differs from GetCuspShortName only at index 0, which shows "Lagna" instead of "
            // I".
            string[] rasiNames = { "Lagna", "  II", " III", "  IV", "   V", "  VI", " VII", "VIII", "  IX", "   X", "  XI", " XII" };
            if (cuspId < 0)
                return "    ";
            else
                return rasiNames[cuspId];
        }

        public static string GetStarName(int nakshtraId)
        {
            string[] starNames = { "Aswini", "Bharani", "Kritrika","Rohini", "Mrigasira", "Arudra", "Punarvasu", "Pusya"
            , "Aslesha", "Magha", "Pubba", "Uttara", "Hasta", "Chitra", "Swati", "Vaisakha", "Anuradha", "Jyesta"
            , "Moola", "P.Ashda", "U.Ashada", "Sravana", "Dhanista", "Satabhisha", "P.Bhadra", "U.Bhadra", "Revati" };
            // There is no negative guard here, so the id must be 0 to 26.
            return starNames[nakshtraId];
        }

        public static string GetStarLordShortName(int nakshtraId)
        {
            // The nine-lord sequence repeats three times, so star n has the same lord as star n
            // mod 9. For example, id 10 gives "Ve", the same as id 1.
            string[] lordNames = { "Ke", "Ve", "Su", "Mo", "Ma", "Ra", "Ju", "Sa", "Me", "Ke", "Ve", "Su", "Mo", "Ma", "Ra", "Ju", "Sa",
            	"Me", "Ke", "Ve", "Su", "Mo", "Ma", "Ra", "Ju", "Sa", "Me" };
            return lordNames[nakshtraId];
        }

        public static string GetTithiName(int tithiId)
        {
            // There are 30 entries in two halves of 15. Id 14 gives "Poornima" and id 29 gives
            // "Amavasya", and the first 14 names of each half are the same.
            string[] tithiNames = {  "Paadyami", "Vidiya", "Tadiya", "Chaviti", "Panchami", "Shasthi",  "Saptami", "Ashtami",
			 "Navami", "Dashami", "Ekadashi", "Dwadashi", "Trayodashi", "Chaturdashi", "Poornima", 
			 "Paadyami", "Vidiya", "Tadiya", "Chaviti", "Panchami", "Shasthi", "Saptami", "Ashtami",
			 "Navami", "Dashami", "Ekadashi", "Dwadashi", "Trayodashi", "Chaturdashi", "Amavasya" };
            return tithiNames[tithiId];
        }

        public static string GetLunarMonthName(byte monthId)
        {
            // Index 12 gives a single space, so only 0 to 11 name a month.
            string[] monthNames = {"Chaitra", "Vaisakha", "Jyesta", "Aashada", "Sravana", "BhadraPada"
		    ,"Aswayuja",	"Kaartika", "Maargasira", "Pushya", "Maagha", "Phalguna" , " "};

            return monthNames[monthId];
        }

        public static string GetLunarMonthType(byte type)
        {
            // Index 0 gives an empty string, and 1 or 2 give a bracketed suffix that is appended
            // after a month name.
            string[] monthType = { "", "(Adhika)", "(Kshaya)" };
            return monthType[type];
        }

        public static string GetDayShortName(int day)
        {
            // Index 0 is "Sun" and index 6 is "Sat".
            string[] dayNames = {"Sun", "Mon", "Tue", "Wed", "Thu", "Fri",  "Sat"};
            return dayNames[day];
        }

        public static string GetPlanetStateName(int stateId)
        {
            // Here stateId is a plain index from 0 to 11. The three-argument GetPlanetList treats
            // its stateId as a bit mask instead.
            string[] stateName = {"Retro", "Exalted", "Debiltated", "Moola Trikona", "Own House", "Baadhaka", "Maaraka",
                        "Yoga Kaaraka", "in its Own Star", "No Planets in its star", "Cusp Sandhi", "Rasi Sandhi" };
            return stateName[stateId];
        }
        public static string GetAyanTypeName(int ayanType)
        {
            string[] AyanTypeName = { "FAGAN_BRADLEY", "LAHIRI", "DELUCE", "RAMAN", "USHASHASHI", "KRISHNAMURTI" };
            return AyanTypeName[ayanType];
        }
        public static string GetPlanetList(int nPlanets, int[] pList, int stateId)
        {
            int i;
            String buff = null;
            buff = "";
            for (i = 0; i < nPlanets; i++)
            {
                // This is a bitwise test, so a planet counts if its entry shares any bit with
                // stateId. For example, pList[2] = 5 and stateId = 4 appends "Ma". Names are
                // joined with no separator, such as "SuMaJu", and nPlanets must not exceed
                // pList.Length or 12.
                if (((pList[i] & stateId) != 0))
                {
                    buff = buff + GetPlanetShortName(i);
                }
            }
            return buff;
        }

        public static string GetPlanetList(byte[] pList, int nPlanets) 
        {
            int i;
            String buff = null;
            buff = "";
            for (i = 0; i < nPlanets; i++)
            {
                // Only the exact value 1 counts, so any other value such as 2 leaves the planet
                // out.
                if (pList[i] == 1)
                {
                    buff = buff + GetPlanetShortName(i);
                }
            }
            return buff;
        }

        public static string GetSgnfString(int nPlanetsBase, byte[] sgnf)
        {
            int i;
            String buff = null;
            buff = "";
            for (i = 0; i < nPlanetsBase; i++)
            {
                // This is the same test as GetPlanetList(byte[], int), with the parameter order
                // swapped.
                if (sgnf[i] == 1)
                {
                    buff = buff + GetPlanetShortName(i);
                }
            }
            return buff;
        }

        public static String[] GetRPMainLabelStr()
        {
            // There are ten slots, and the " " entries at positions 3, 7 and 9 are spacers.
            // GetRPMainValueStr fills the same positions, so the two arrays must be kept in step.
            String[] mainLables = { "Lagna Star Lord", "Lagna Rasi Lord", "Lagna Sub  Lord", " ",
						   "Moon Star Lord",  "Moon Rasi Lord", "Moon Sub Lord", " ",   
						   "Day Lord", " " };

            return mainLables;
        }

        public static String[] GetRPMiscLabelStr()
        {
            // This has ten slots with spacers at 4 and 8, and each matches the same position in
            // GetRPMiscValueStr.
            String[] miscLabels = {"Moon Star", "Ra Represents:", "Ke Represents:", "Conj/Aspected by RP:", " ",
			"Planets in Retro:", "Planets in Star of Retro Planet", "Planets in Sub of Retro Planet", " ",
			"Planets aspected by Sa:"};
            return miscLabels;
        }

        /// <summary>
        /// Values in the slot order of GetRPMainLabelStr, with " " in its spacer slots.
        /// </summary>
        public static String[] GetRPMainValueStr(ValueType pRPInfo)
        {
            // The cast throws InvalidCastException if the boxed value is not an sRPInfo. Unboxing
            // works on a copy of the struct.
            pelsaVel.sRPInfo rp = (pelsaVel.sRPInfo)pRPInfo;
            // A negative lord id shows as four spaces because of the GetPlanetShortName guard.
            String[] mainValues = { GetPlanetShortName(rp.lagnaStLord), GetPlanetShortName(rp.lagnaSnLord), GetPlanetShortName(rp.lagnaSbLord), " ",
                           GetPlanetShortName(rp.moonStLord), GetPlanetShortName(rp.moonSnLord), GetPlanetShortName(rp.moonSbLord), " ",
                           GetPlanetShortName(rp.dayLord), " " };
            return mainValues;
        }

        /// <summary>
        /// Values in the slot order of GetRPMiscLabelStr: the Moon's star, then the flag arrays as
        /// planet lists, with " " in its spacer slots.
        /// </summary>
        public static String[] GetRPMiscValueStr(ValueType pRPInfo, int nPlanets)
        {
            pelsaVel.sRPInfo rp = (pelsaVel.sRPInfo)pRPInfo;
            // Slot 0 uses GetStarName, which has no negative guard, so moonStarId must be 0 to 26.
            // The other slots list the planets whose flag byte is 1.
            String[] miscValues = { GetStarName(rp.moonStarId), GetPlanetList(rp.RaRep, nPlanets), GetPlanetList(rp.KeRep, nPlanets),
                           GetPlanetList(rp.RpAspects, nPlanets), " ", GetPlanetList(rp.planetsInRetro, nPlanets),
                           GetPlanetList(rp.planetsInStarOfRetro, nPlanets), GetPlanetList(rp.planetsInSubOfRetro, nPlanets), " ",
                           GetPlanetList(rp.planetsaspectedBySa, nPlanets) };
            return miscValues;
        }

        public static ArrayList GetRPShortInfo(ValueType pRPInfo, ValueType pDateTime, ValueType pPlaceDesc, String strRPType)
        {
            ArrayList rpInfo = null;
            ArrayList displayLabels = null;
            string[] rpMainValues = null, rpMiscValues = null;
            rpInfo = new ArrayList();

            displayLabels = new ArrayList();

            displayLabels.Add("Asc(StL,SnL,SbL): ");
            displayLabels.Add("Mo (StL,SnL,SbL): ");
            displayLabels.Add("DayL: ");

            // The planet count from pelsaVel.eObject bounds every flag-array scan, so the RP flag
            // arrays need at least this many entries.
            int NB_PLANETS = pelsaVel.eObject.NB_PLANETS;

            rpMainValues = GetRPMainValueStr(pRPInfo);

            rpMiscValues = GetRPMiscValueStr(pRPInfo, NB_PLANETS);

            // This uses main slots 0 to 2 and skips spacer 3. For example, star lord Ju, sign lord
            // Ma and sub lord Sa give "Asc(StL,SnL,SbL): Ju, Ma, (Sa)".
            rpInfo.Add(displayLabels[0] + rpMainValues[0] + ", " + rpMainValues[1] + ", (" + rpMainValues[2] + ")");
            // This uses slots 4 to 6 and the day lord in slot 8, skipping spacer 7. Eight spaces
            // keep the day-lord text on the same line as the Moon's lords.
            rpInfo.Add(displayLabels[1] + rpMainValues[4] + ", " + rpMainValues[5] + ", (" + rpMainValues[6] + ")" + 
                        "        " + displayLabels[2] + rpMainValues[8]);

            return rpInfo;
        }
    }
}
