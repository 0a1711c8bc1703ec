/*
 * Holds one object's transit results between two bounds, as a count plus parallel ArrayLists for
 * index, position, lords, retrograde flag and time. startDT and endDT are typed ValueType, so a
 * DateTime stored there is boxed and must be cast back.
 */
using System;

namespace callaRelCalc
{
    public struct sTransitInfo
    {
        public Byte objId;
        public pelsaVel.eObjectType objType;
        public System.ValueType startDT;
        public System.ValueType endDT;
        public Int32 nTransits;
        public System.Collections.ArrayList pIndex;
        public System.Collections.ArrayList pPos;
        public System.Collections.ArrayList pDayLord;
        public System.Collections.ArrayList pRasiLord;
        public System.Collections.ArrayList pStarLord;
        public System.Collections.ArrayList pSubLord;
        public System.Collections.ArrayList pRetro;
        public System.Collections.ArrayList pDateTime;
    }
}
