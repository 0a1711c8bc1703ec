namespace evneMex
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;
	using pelsaVel;
	using callaRelCalc;
	using brisaRix;

	/// <summary>
	/// Drawing state for a southern-style chart. Unlike the northern chart, it keeps one text slot
	/// and one color per object, plus lists for RP and miscellaneous text.
	/// </summary>
	public class AstroChartSouth : IDisposable
	{
		public AstroChartSouth ()
		{
			int k, iRasi, nObjects;
			Rectangle rect = new Rectangle(0, 0, 0, 0);
			
			smallRect = rect;
			
			nRasis = VedicUtil.NbRasis();
			nObjects = VedicUtil.NbObjects();
			
			pRasiObjInfo = new sObjInfo [ nRasis, nObjects ];
			
			sObjInfo emptyObjInfo = new sObjInfo();
			for (iRasi = 0; iRasi < nRasis; iRasi++)
			{
				for (k = 0; k < nObjects; k++)
				{
					pRasiObjInfo [iRasi, k] = emptyObjInfo;
				}
			}
			
			pObjStr = new string [ nRasis, nObjects ];
			
			pNbObj = new int [ nRasis ];
			pObjRect = new Rectangle [ nRasis, nObjects ];
			pRasiRect = new Rectangle [ nRasis + 1];
			pMiscStr = new ArrayList ();
			pRPStr = new ArrayList();
			pObjColor = new Color [ nRasis, nObjects ];
			lagnaRasiId = 0;
			
			// The default view shows rasi, star, sub, position and info together.
			showFlags = (uint) eChartFlags.SHOW_RASI
				   | (uint) eChartFlags.SHOW_STAR
				   | (uint) eChartFlags.SHOW_SUB
				   | (uint) eChartFlags.SHOW_POSITION;
			showFlags |= (uint) eChartFlags.SHOW_INFO;
			
			bChartSet = false;
		}
		
		/// <summary>
		/// Replaces the whole mask, so any flag not passed is cleared, including the defaults.
		/// </summary>
		public void SetFlags(uint flags)
		{
			showFlags = flags;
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
		int lagnaRasiId;
		ArrayList pRPStr;
		ArrayList pMiscStr;
		Rectangle[ , ] pObjRect;
		Rectangle[ ] pRasiRect;
		bool bChartSet;
		uint showFlags;
		Color[ , ] pObjColor;
	}
}
