/*
 * Nests dasa periods four levels deep. Each level has a lord id, an end date held as a Double, and
 * a count beside an array of the next level down. sSookshmaInfo is the bottom level, and no code
 * here keeps the counts equal to the array lengths.
 */
using System;

namespace callaRelCalc
{
public struct sVimsottariDasaInfo
	{
		public  Double dasaRemain;
        public Int32 nDasa;
		public  sDasaInfo[] pDasaInfo;
	}
	public struct sDasaInfo
	{
		public Int32 lordId;
		public  Double endDate;
        public Int32 nBhukti;
        public sBhuktiInfo[] pBhuktiInfo;
    }
    public struct sBhuktiInfo
    {
        public Int32 lordId;
        public Double endDate;
        public Int32 nAntara;
        public sAntaraInfo[] pAntaraInfo;
    }
	public  struct sAntaraInfo
	{
		public Int32 lordId;
	    public  Double endDate;
        public Int32 nSookshma;
        public sSookshmaInfo[] pSookshmaInfo;
	}
	public struct sSookshmaInfo
	{
		public Int32 lordId;
	    public Double endDate;
	}
}
