namespace evneMex
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using evneMex;
	using pelsaVel;
	using callaRelCalc;
	using brisaRix;

	/// <summary>
	/// Drawing state for a northern-style chart: per-rasi object info, text lines and rectangles.
	/// bChartSet starts false.
	/// </summary>
	public class AstroChartNorth : IDisposable
	{
		public AstroChartNorth ()
		{
			int k, iRasi, nObjects;
			Rectangle rect = new Rectangle(0, 0, 0, 0);
			
			smallRect = rect;
			
			nRasis = VedicUtil.NbRasis();
			nObjects = VedicUtil.NbObjects();
			// Each rasi keeps at most three text lines, so pObjStr is sized by nLines and not by
			// the object count.
			nLines = 3;
			
			pRasiObjInfo = new sObjInfo [ nRasis, nObjects ];
			
			sObjInfo emptyObjInfo = new sObjInfo();
			for (iRasi = 0; iRasi < nRasis; iRasi++)
			{
				for (k = 0; k < nObjects; k++)
				{
					pRasiObjInfo [iRasi, k] = emptyObjInfo;
				}
			}
			
			pObjStr = new string [ nRasis, nLines ];
			
			pNbObj = new int [ nRasis ];
			pObjRect = new Rectangle [ nRasis, nObjects ];
			// Sized one larger than the number of rasis.
			pRasiRect = new Rectangle [ nRasis + 1 ];
			
			pMiscStr = null;
			
			lagnaRasi = 0;
			
			bChartSet = false;
		}
		
		protected virtual void Dispose (bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		Rectangle smallRect;
		sObjInfo[ , ] pRasiObjInfo;
		string[ , ] pObjStr;
		int[ ] pNbObj;
		int nRasis;
		string[] pMiscStr;
		Rectangle[ , ] pObjRect;
		Rectangle[ ] pRasiRect;
		bool bChartSet;
		byte lagnaRasi;
		int nLines;
	}
}
