using System;

namespace pelsaVel
{
    // Custom structure to hold Rasi-time information.
    public struct sRasiDateTime
    {
        public byte rasiId;
        public int year;
        public int month;
        public int day;
        public int hour;
        public int mnt;
        public int sec;

        public sRasiDateTime(byte id, int y, int m, int d, int h, int mn, int s)
        {
            this.rasiId = id;
            this.year = y;
            this.month = m;
            this.day = d;
            this.hour = h;
            this.mnt = mn;
            this.sec = s;
        }
    }
    
    // Base class for Jyotisha objects such as Planets, Dasas, Houses...
    public class eObject
    {
        // Constants corresponding to Hindu planets and house cusps
        public static byte LAGNA = 0;
        /// <summary>
        /// The cusp ids 0-11 share their values with the planet ids, so eObjectType has to tell
        /// them apart. LAGNA and CUSP1 are both 0.
        /// </summary>
        public static byte CUSP1 = 0, CUSP2 = 1, CUSP3 = 2, CUSP4 = 3, CUSP5 = 4, CUSP6 = 5, CUSP7 = 6, CUSP8 = 7, CUSP9 = 8, CUSP10 = 9, CUSP11 = 10, CUSP12 = 11, NB_CUSPS = 12;
        
        public static byte ODD_ONE = 99;

        public static byte MONTH_TYPE_NORMAL = 0, MONTH_TYPE_ADHIKA = 1, MONTH_TYPE_KSHAYA = 2;
        public static byte P_SU = 0, P_MO = 1, P_MA = 2, P_ME = 3, P_JU = 4, P_VE = 5, P_SA = 6, P_RA = 7, P_KE = 8, P_UR = 9, P_NE = 10, P_PL = 11, NB_PLANETS = 12, NB_PLANETS_BASE = 9, NB_RASIS = 12, NB_STARS = 27;
        
        // More planet related constants
        public static int SGNF_TYPE_PCO = 0, SGNF_TYPE_OCC = 1, SGNF_TYPE_PCBL = 2, SGNF_TYPE_BL = 3, SGNF_TYPE_CONJ_ASP = 4, NB_SGNF_TYPES = 5;
        /// <summary>
        /// These are bit flags for the state field and can be combined with OR. P_NB_STATES counts
        /// the flags and is not a flag itself.
        /// </summary>
        public static int P_RETRO = 1, P_EXALT = 2, P_DEBILT = 4, P_MOOL_TRIKONA = 8, P_OWN_HOUSE = 16, P_BAADHAKA = 32, P_MAARAKA = 64,
                    P_YOGA_KAARAKA = 128, P_OWN_STAR = 256, P_NO_PLANETS_IN_STAR = 512, P_CUSP_SANDHI = 1024, P_RASI_SANDHI = 2048, P_NB_STATES = 12;

        // Another bunch of constants for relations between pairs of objects     
        public static int REL_OCC = 1, REL_NEAR = 2;
        /// <summary>
        /// These are bit flags, each a power of two from 1 up to 65536, and REL_NB_RELATIONS (17)
        /// is how many there are.
        /// </summary>
        public static int REL_K_RASI_LORD = 4, REL_K_STAR_LORD = 8, REL_K_SUB_LORD = 16, REL_RASI_RASI_LORD = 32, REL_RASI_STAR_LORD = 64, REL_RASI_SUB_LORD = 128, REL_STAR_RASI_LORD = 256, REL_STAR_STAR_LORD = 512, REL_STAR_SUB_LORD = 1024, REL_SUB_RASI_LORD = 2048, REL_SUB_STAR_LORD = 4096, REL_SUB_SUB_LORD = 8192, REL_RASI_LORD_IN = 16384, REL_STAR_LORD_IN=32768, REL_SUB_LORD_IN = 65536, REL_NB_RELATIONS = 17;
        
        // Dasa related constants
        public static byte DASA_NB_PLANETS = 9;
        public static byte NB_DASA = 18, NB_BHUKTI = 9, NB_ANTARA = 9, NB_SOOKSHMA = 9;
        
        // Charts related constants
        public static byte CHART_TYPE_NATAL = 0, CHART_TYPE_HORARY = 1, CHART_TYPE_KP_HORARY = 2;
        public static byte CHART_STYLE_WESTERN = 0, CHART_STYLE_SOUTH = 1, CHART_STYLE_NORTH = 2;
        

        // constants from Swiss Eph which cannot be imported... ID's for supported Ayanamsa
        public static byte AYAN_FAGAN_BRADLEY = 0, AYAN_LAHIRI = 1, AYAN_RAMAN = 3, AYAN_KRISHNAMURTI = 5;

        // More Swisseph related consts
        public static int IFLAG_SPEED = 256, IFLAG_TOPOCTR = 32768, IFLAG_SIDEREAL = 65536;
        public static int GREG_FLAG_JUL_CAL = 0, GREG_FLAG_GREG_CAL = 1;
        public static int IFLAG_JPLEPH = 1, IFLAG_SWIEPH = 2, IFLAG_MOSEPH = 4;
        public static int RSMI_CALC_RISE = 1, RSMI_CALC_SET = 2, RSMI_CALC_MTRANSIT = 4, RSMI_CALC_ITRANSIT = 8, RSMI_BIT_DISC_CENTER = 256, RSMI_BIT_NO_REFRACTION = 512;

        public static byte HL_NONE = 0, HL_RP = 1, HL_DBAS = 2, HL_SGNF = 4;
    }

    // Chart Flags for customisation
    public class eChartFlags
    {
        public static byte SHOW_SUB = 1;
        public static byte SHOW_STAR = 2;
        public static byte SHOW_RASI = 4;
        public static byte SHOW_POSITION = 8;
        public static byte SHOW_INFO = 16;
        public static byte SHOW_RP = 32;
        /// <summary>
        /// 15 is SHOW_SUB | SHOW_STAR | SHOW_RASI | SHOW_POSITION. It leaves out SHOW_INFO and
        /// SHOW_RP.
        /// </summary>
        public static byte SHOW_ALL_OBJ = 15;
    }


    // Defines a Place on the earth by Name, Latitude & Longitude
    // Supports both Decimal and DMS notations for Latitude & Longitude
    public struct sPlaceDesc
    {
        // Place description give in natural text
        public string sName;

        // Positional coordinates given in DMS
        public string sLat;
        public string sLong;

        public string latDir;
        public string longDir;
        
        // Postional Coordinates given in decimal
        public double dLat;
        public double dLong;
        public double dTz;

        public int latDeg;
        public int latMnt;
        public int latSec;

        public int longDeg;
        public int longMnt;
        public int longSec;


        // Timezone info
        public int tzHour;
        public int tzMnt;
        public int tzDir;

        // Constructor for the MainForm which has inputs in DMS notation but with separate fields
        public sPlaceDesc(string name, string siLat, string ltDir, string siLong, string lnDir, int tHour, int tMnt, int tDir)
        {
            this.sName = name;

            //Set Lattitude
            this.sLat = siLat;
            // flag false keeps the full degree value, because a latitude is not a position inside
            // a sign.
            sDegMntSec pDMS = VedicUtil.StringToDMS(this.sLat, false);
            this.latDeg = pDMS.deg;
            this.latMnt = pDMS.mnt;
            this.latSec = pDMS.sec;
            this.latDir = ltDir;

            this.dLat = VedicUtil.StringToDMSDouble(this.sLat, false);
            // Only the first character of the direction is tested, so an empty latDir throws here.
            // Any value other than one starting with 'S' is taken as north.
            if(this.latDir[0] == 'S') { this.dLat = -this.dLat; }

            //set longitude
            this.sLong = siLong;
            pDMS = VedicUtil.StringToDMS(siLong, false);
            this.longDeg = pDMS.deg;
            this.longMnt = pDMS.mnt;
            this.longSec = pDMS.sec;
            this.longDir = lnDir;
            this.dLong = VedicUtil.StringToDMSDouble(this.sLong, false);
            // West longitudes are stored as negative values. Only a leading 'W' counts, so any
            // other value is taken as east.
            if (this.longDir[0] == 'W') { this.dLong = -this.dLong; }

            //set Timezone
            this.tzHour = tHour;
            this.tzMnt = tMnt;
            this.tzDir = tDir;
            // Example: 5 h 30 min gives 5.5.
            this.dTz = this.tzHour + this.tzMnt / (60.0);
            // tzDir 0 means west of Greenwich, which gives a negative offset. Any other value
            // gives a positive offset.
            if (this.tzDir == 0) { this.dTz = -this.dTz; }
        }

        // Constructor required by the PlaceSearch module which has input in 6 fields
        public sPlaceDesc(string name, string siLat, int ltDeg, int ltMnt, int ltSec, string ltDir, string siLong, int lnDeg, int lnMnt, int lnSec, string lnDir, int tHour, int tMnt, int tDir)
        {
            this.sName = name;

            //Set Lattitude
            this.sLat = siLat;
            // These separate fields are stored as given and are never checked against siLat. dLat
            // is still parsed from the string, so the two can disagree.
            this.latDeg = ltDeg;
            this.latMnt = ltMnt;
            this.latSec = ltSec;
            this.latDir = ltDir;

            this.dLat = VedicUtil.StringToDMSDouble(this.sLat, false);
            if (this.latDir[0] == 'S') { this.dLat = -this.dLat; }

            //set longitude
            this.sLong = siLong;
            this.longDeg = lnDeg;
            this.longMnt = lnMnt;
            this.longSec = lnSec;
            this.longDir = lnDir;
            
            this.dLong = VedicUtil.StringToDMSDouble(this.sLong, false);
            if (this.longDir[0] == 'W') { this.dLong = -this.dLong; }

            //set Timezone
            this.tzHour = tHour;
            this.tzMnt = tMnt;
            this.tzDir = tDir;
            this.dTz = this.tzHour + this.tzMnt / (60.0);
            if (this.tzDir == 0) { this.dTz = -this.dTz; }
        }
    }

    // Relation between a pair of objects
    public struct sRelationRotate
    {
        public string sRelation;
        public byte rotateId;   // nth rasi after 'rotateId'

        public sRelationRotate(string pRelation, byte id)
        {
            this.sRelation = pRelation;
            this.rotateId = id;
        }
    }

    // Types of chart objects
    public enum eObjectType
    {
        OBJECT_TYPE_GENERAL,
        OBJECT_TYPE_PLANET,
        OBJECT_TYPE_CUSP,
        OBJECT_TYPE_RASI,
        OBJECT_TYPE_STAR,
        OBJECT_TYPE_DBAS
    }

    // Information about house cusps
    public struct sCuspInfo
    {
        public int id;
        public double pos;
        public byte rasiId;
        public byte starId;
        public byte paadaId;
        public byte subId;
        public byte rasiLordId;
        public byte starLordId;
        public byte subLordId;
        public byte subSubLordId;
        public bool isEmpty;

        public int subExtId;

        /// <summary>
        /// These significator arrays are not allocated by this struct. They stay null until they
        /// are assigned.
        /// </summary>
        public byte []sgnfPCO;
        public byte []sgnfOCC;
        public byte []sgnfPCBL;
        public byte[] sgnfBL;
        public byte []sgnfAsp;
    }

    // Date-Time Structure that can be used as Julian DayNum
    public struct sDateTime
    {
        public int year;
        public int month;
        public int day;
        public int hour;
        public int mnt;
        public int sec;
        public int mSec;
    }

    // A Degree Structure. Can be used for a Sign-Degree also since a Sign is just 30 degs
    public struct sDegMntSec
    {
        public int deg;
        public int mnt;
        public int sec;
        public int mSec;
    }

    // Time Structure
    public struct sHourMntSec
    {
        public int hour;
        public int mnt;
        public int sec;
    }

    // Month that is defined by a start and end day in a lunar year
    public struct sLunarMonth
    {
        public sYearMonthDay start;
        public sYearMonthDay end;
        public byte id;  // Tulu solar month id
        public byte type;  // Normal, Adhika or Kshaya
    }

    // Generic Jyotisha structures for Planets, Significators, Houses, Dasas
    // Information about a planetary Object.
    public struct sObjInfo
    {
        public eObjectType type; // CUSP, PLANET
        public int id; // cuspId or planetId
        public double pos;
        public int state;
        public byte rasiId;
        public byte starId;
        public byte rasiLordId;
        public byte starLordId;
        public byte subLordId;
        public byte subSubLordId;
    }

    /// <summary>
    /// A period that holds details of a dasa
    /// eg. start and end times for a dasa lord
    /// </summary>
    public struct sPeriod
    {
        public int nPeriods;
        public double[] startTime;
        public double[] endTime;
    }

    // Information about Planets
    public struct sPlanetInfo
    {
        public int id;
        public double pos;
        public bool retro;
        public int state;        // exalt, debilitated, moolTrikona, own-house etc.
        
        public byte rasiId;
        public byte starId;
        public byte paadaId;
        public byte cuspId;
        public byte subId;
        public byte rasiLordId;
        public byte starLordId;
        public byte subLordId;
        public byte subSubLordId;

        public bool bCuspConj;
        public byte cuspConjId;

        public int subExtId;

        public System.Collections.ArrayList pSgnfList; // List of Planet Significators

   }

    // Information about Retrograde Planets and Planets aspecting them
    public struct sRPInfo
    {
        // Lagna, Moon and day lords
        public byte lagnaSnLord;
        public byte lagnaStLord;
        public byte lagnaSbLord;

        public byte moonSnLord;
        public byte moonStLord;
        public byte moonSbLord;

        public byte vedicDayLord;
        public byte dayLord;

        public byte moonStarId;

        // Planets represented by Rahu and Kethu
        public byte[] RaRep;
        public byte[] KeRep;

        public byte[] RpAspects;

        // Planets in retro, in star of retro and in sub of retro
        public byte[] planetsInRetro;
        public byte[] planetsInStarOfRetro;
        public byte[] planetsInSubOfRetro;

        public byte[] planetsaspectedBySa;
    }

    // A date usually represeting lunar year, month and day in a Panchanga
    public struct sYearMonthDay
    {
        public int year;
        public int month;
        public int day;
    }

    /// <summary>
    /// A Vedic Math Utility Library to encapsulate the lower level functions, logically
    /// By providing higher level static functions in VedicUtil class built on this library
    /// and atop the SwissEph Ephemeris.
    /// </summary>
    public class VedicUtil
    {
        public static double StringToDMSDouble(string pStr, bool flag)
        {
            string sTmp = null;
            // Reads a fixed layout "DDD?MM?SS": degrees from characters 0-2, minutes from 4-5,
            // seconds from 7-8, with the separators at 3 and 6 never read. A shorter string throws
            // ArgumentOutOfRangeException, and a non-digit field throws FormatException.
            sTmp = pStr.Substring(0, 3);
            int dmsDeg = System.Convert.ToInt32(sTmp);

            sTmp = pStr.Substring(4, 2);
            int dmsMnt = System.Convert.ToInt32(sTmp);

            sTmp = pStr.Substring(7, 2);
            int dmsSec = System.Convert.ToInt32(sTmp);

            // With flag set, the degrees are reduced to a position inside one sign, so "045:30:00"
            // gives 15.5 rather than 45.5. Minutes and seconds stay as they are.
            if (flag == true)
            {
                dmsDeg %= 30;
            }
            // Example: "012:30:36" gives 12 + 30/60 + 36/3600 = 12.51. There is no sign here, so
            // callers apply the direction afterwards.
            double dDMS = dmsDeg + dmsMnt / 60.0 + dmsSec / 3600.0;
            return dDMS;
        }

        /// <summary>
        /// Same fixed "DDD?MM?SS" layout and flag as StringToDMSDouble, kept as separate fields.
        /// </summary>
        public static sDegMntSec StringToDMS(string pStr, bool flag)
        {
            sDegMntSec pDMS = new sDegMntSec();
            pDMS.deg = System.Convert.ToInt32(pStr.Substring(0, 3));
            pDMS.mnt = System.Convert.ToInt32(pStr.Substring(4, 2));
            pDMS.sec = System.Convert.ToInt32(pStr.Substring(7, 2));
            if (flag == true)
            {
                pDMS.deg %= 30;
            }
            return pDMS;
        }

        /// <summary>
        /// Turns a comma list of 1-based numbers into a 12-slot array of 0-based ids, so "3,11"
        /// gives {2, 10} and slots that are not filled stay ODD_ONE.
        /// </summary>
        public static byte[] DecodeStrToList(string pStr)
        {
            byte[] listID = null;
            listID = new byte[eObject.NB_RASIS];

            for (int i = 0; i < eObject.NB_RASIS; i++)
            {
                // ODD_ONE (99) marks an empty slot, since 0 is a valid id.
                listID[i] = eObject.ODD_ONE;
            }

            int nValue = 0;
            int strLength = pStr.Length;

            for (int i = 0; i < strLength; i++)
            {
                int j;
                // Scans forward to the next comma. The text between i and the comma becomes one
                // entry.
                for (j = i; j < strLength; j++)
                {
                    if (pStr[j] == ',')
                    {
                        // Subtracting 1 makes the ids 0-based. An entry of "0" wraps to 255
                        // through the byte cast, and more than 12 entries overflow the array.
                        listID[nValue] = (byte)(System.Convert.ToInt32(pStr.Substring(i, j - i)) - 1);
                        nValue++;
                        break;
                    }
                }
                // The last entry has no trailing comma, so it is parsed here once the scan reaches
                // the end of the string. A string ending in a comma reaches this with an empty
                // substring, and ToInt32 throws FormatException.
                if (j == strLength)
                {
                    listID[nValue] = (byte)(System.Convert.ToInt32(pStr.Substring(i, j - i)) - 1);
                }
                // Sets i to the comma, and the loop's i++ then moves past it. An empty pStr
                // returns the array with every slot still ODD_ONE.
                i = j;
            }
            return listID;
        }



        public static byte NbPlanets()
        {
            return eObject.NB_PLANETS;
        }
        public static byte NbPlanetsBase()
        {
            return eObject.NB_PLANETS_BASE;
        }
        public static byte NbCusps()
        {
            return eObject.NB_CUSPS;
        }
        public static byte NbRasis()
        {
            return eObject.NB_RASIS;
        }
        public static byte NbObjects()
        {
            // Planets and cusps share one index space of 24 objects, planets first.
            return (byte)(eObject.NB_PLANETS + eObject.NB_CUSPS);
        }

        public static void VedicSetSidMode(int sid_mode, double t0, double ayan_t0)
        {
            // The mode is process-wide state in the ephemeris library. Sidereal calculations and
            // ayanamsa values made after this call use it, so it must be set before them.
            Module1.swe_set_sid_mode(sid_mode, t0, ayan_t0);
        }
          
        public static double VedicGetAyanamsaUT(double julDay)
        {
            // The argument must be a UT Julian day, not ET.
            double deltaTJulianDay = Module1.swe_get_ayanamsa_ut (julDay);
            return deltaTJulianDay;
        }


        public static double VedicJulDay(int year, int month, int day, double hour, int gregFlag)
        {
            // hour is decimal hours, so 13:30 is 13.5. gregFlag takes GREG_FLAG_GREG_CAL or
            // GREG_FLAG_JUL_CAL.
            double julDay = Module1.swe_julday(year, month, day, hour, gregFlag);
            return julDay;
        }

        /// <summary>
        /// The four pointers must refer to writable storage held by the caller. This reverses
        /// VedicJulDay for the same gregflag.
        /// </summary>
        public unsafe static void VedicJulDayToYMD(double julDay, int gregflag, int* year, int* month, int* day, double* hour)
        {
            /* Transform Julian day given in Jul_day to Year, Month, Day, Hour.
             */
            Module1.swe_revjul(julDay, gregflag, year, month, day, hour);
       }        


        public static int VedicDayOfWeek(double julDay)
        {
            // Wraps swe_day_of_week, which numbers the days with 0 for Monday, and returns its
            // result unchanged.
            int dow = Module1.swe_day_of_week(julDay);
            return dow;
        }

        /// <summary>
        /// pCuspPos and ascMc are caller-owned buffers that the library fills.
        /// </summary>
        public unsafe static int VedicCalcHouse(double julDayUT, int iFlag, double geoLat,
                                           double geoLong, int houseType, double* pCuspPos
                                           , double* ascMc)
        {
            /* Calculate House positions given the flags (iFlag), Location (geoLat, geoLong)
            * and pciture in time (julDayUT)
            * Returns 'Return type less than zero for errors
            *          'Return type greater than zero for success with flag information.
             */
            int retType = Module1.swe_houses_ex(julDayUT, iFlag, geoLat, geoLong, houseType, pCuspPos, ascMc);
            return retType;
        }

        /// <summary>
        /// pPos is a caller-owned buffer of six doubles (longitude, latitude, distance and their
        /// speeds); a negative result is an error.
        /// </summary>
        public unsafe static int VedicCalcPlanet(double julDayUT, int planetId, int iFlag, double* pPos)
        {
            sbyte* serr = stackalloc sbyte[256];
            int result = Module1.swe_calc_ut(julDayUT, planetId, iFlag, pPos, serr);
            return result;
        }

        /// <summary>
        /// Only the ascendant is written to asc, and the library's result code is returned
        /// unchanged.
        /// </summary>
        public unsafe static int VedicCalcLagna(double julDayUT, int iFlag, double geoLat, double geoLong, double* asc)
        {
            int result = Module1.swe_ascendant(julDayUT, iFlag, geoLat, geoLong, asc);
            return result;
            
        }             
    }
}
