namespace evneMex
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using System.Drawing;
	using callaRelCalc;
	using pelsaVel;
	using brisaRix;

	/// <summary>
	/// Tracks which base planets to highlight in a cusp grid. Three source lists are merged into
	/// hlCurList according to the highlight bits in iHighlight.
	/// </summary>
	public class CuspSgnf : System.IDisposable
	{
		public CuspSgnf()
		{
			int i;

			m_nCusp = (int)eObject.NB_CUSPS;
			m_nCol = 6;
			pSgnfList = new ArrayList[m_nCusp, m_nCol];

			hlRPList = new byte[ (int)eObject.NB_PLANETS_BASE ];
			for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++) { hlRPList[i] = 0; }

			hlDBASList = new byte[ (int)eObject.NB_PLANETS_BASE ];
			for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++) { hlDBASList[i] = 0; }

			hlSGNFList = new byte[ (int)eObject.NB_PLANETS_BASE ];
			for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++) { hlSGNFList[i] = 0; }

			hlCurList = new byte[ (int)eObject.NB_PLANETS_BASE ];
			for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++) { hlCurList[i] = 0; }

			// Starts with only the bit of value 1 set.
			iHighlight = 1;
		}

		protected virtual void Dispose (bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		/// <summary>
		/// Only flags equal to exactly 1 count; other nonzero values are skipped. Returns an empty
		/// string when none match.
		/// </summary>
		private string GetSgnfString(int nPlanetsBase, byte[] sgnf)
		{
			int iPlanet;
			string  sgnfStr = null;

			sgnfStr = "";
			for (iPlanet = 0; iPlanet < nPlanetsBase; iPlanet++)
			{
				if (sgnf[iPlanet] == 1)
				{
					sgnfStr = sgnfStr + DisplayNames.GetPlanetShortName(iPlanet);
				}
			}
			return  sgnfStr;
		}

		/// <summary>
		/// Adds boxed byte indices, the type SetDBASList unboxes. The byte counter means
		/// nPlanetsBase must stay below 256.
		/// </summary>
		private ArrayList GetSgnfList(int nPlanetsBase, byte[] sgnf)
		{
			byte iPlanet;
			ArrayList pList = null;

			pList = new ArrayList();
			for (iPlanet = 0; iPlanet < nPlanetsBase; iPlanet++)
			{
				if (sgnf[iPlanet] == 1)
				{
					pList.Add(iPlanet);
				}
			}
			return pList;
		}

		public void SetHighLight(DataGridView ctrGrid, int  hl, bool  bFlag)
		{
			int  hlNew, i;
			
			// Clears the hl bits, then sets them again only when bFlag is true. Example:
			// iHighlight 5, hl 4 gives 1 when false and 5 when true.
			hlNew = iHighlight - (iHighlight & hl);
			hlNew = (bFlag) ? hlNew | hl : hlNew;

			iHighlight = hlNew;

			// The merge is rebuilt from zero, so a category switched off leaves no flags behind.
			for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++)
			{
				hlCurList[i] = 0;
			}

			if ((iHighlight & (int)eObject.HL_RP) != 0)
			{
				for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++)
				{
					hlCurList[i] |= hlRPList[i];
				}
			}

			if ((iHighlight & (int)eObject.HL_DBAS) != 0)
			{
				for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++)
				{
					hlCurList[i] |= hlDBASList[i];
				}
			}

			if ((iHighlight & (int)eObject.HL_SGNF) != 0)
			{
				for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++)
				{
					hlCurList[i] |= hlSGNFList[i];
				}
			}

			ctrGrid.Refresh();
		}

		public void SetCuspList(DataGridView ctrGrid, ArrayList pCuspList)
		{
			int  i, nBase;

			nBase = (int)eObject.NB_CUSPS;

			ctrGrid.RowCount = nBase;

			Color fColor = Color.Black;
			ctrGrid.ForeColor = fColor;
			
			for (i = 0; i < nBase; i++)
			{
				// pCuspList needs at least NB_CUSPS boxed bool entries, or the cast or index
				// throws.
				bool bCur = (bool)pCuspList[i];
				if (bCur)
				{
					Color color = Color.Red;
					ctrGrid.Rows[i].DefaultCellStyle.ForeColor = color;
				}
				else
				{
					Color color = Color.Black;
					ctrGrid.Rows[i].DefaultCellStyle.ForeColor = color;
				}
			}
		}

		public void SetDBASList(DataGridView ctrGrid, ArrayList pList)
		{
			int    i, nItems;

			for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++)
			{
				hlDBASList[i] = 0;
			}

			nItems = pList.Count;

			for (i = 0; i < nItems; i++)
			{
				// Entries must be boxed bytes below NB_PLANETS_BASE. Unboxing any other type
				// throws.
				byte plnt = (byte)pList[i];
				hlDBASList[plnt] = (byte)eObject.HL_DBAS;
			}

			if ((iHighlight & (int)eObject.HL_DBAS) != 0)
			{
				// Passing hl 0 leaves iHighlight unchanged and only rebuilds hlCurList and
				// repaints.
				SetHighLight(ctrGrid, 0, false);
			}
		}

		byte  [ ] hlSGNFList;
		byte  [ ] hlDBASList;
		byte  [ ] hlRPList;
		byte  [ ] hlCurList;
		int    iHighlight;
		int    m_nCusp, m_nCol;
		ArrayList[ , ]  pSgnfList;
	}
}
