/*
 * Shows each cusp's significators in a DataGridView: column 0 holds the cusp name, and columns 1
 * to 5 hold five significator levels, each a run of planet short names. SetSgnfList fills the text
 * and the planet lists. UpdateCuspSgnf, called from the grid's cell painting, paints cells itself
 * so that single planets can be bold and coloured. SetRPList, SetDBASList and SetSGNFList set
 * three highlight lists. SetHighLight merges them into hlCurList according to the iHighlight mask
 * and then refreshes the grid.
 */
namespace evneMex
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using System.Drawing;
	using callaRelCalc;
	using pelsaVel;
	using brisaRix;

	public class CuspSgnf : System.IDisposable
	{
		public CuspSgnf()
		{
			int i;

			m_nCusp = (int)eObject.NB_CUSPS;
			// The six columns are the name column plus five significator levels.
			m_nCol = 6;
			pSgnfList = new ArrayList[m_nCusp, m_nCol];

			// Each highlight array is indexed by planet number and holds either its own HL flag or
			// 0.
			hlRPList = new byte[ (int)eObject.NB_PLANETS_BASE ];
			for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++) { hlRPList[i] = 0; }

			hlDBASList = new byte[ (int)eObject.NB_PLANETS_BASE ];
			for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++) { hlDBASList[i] = 0; }

			hlSGNFList = new byte[ (int)eObject.NB_PLANETS_BASE ];
			for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++) { hlSGNFList[i] = 0; }

			hlCurList = new byte[ (int)eObject.NB_PLANETS_BASE ];
			for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++) { hlCurList[i] = 0; }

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
		/// Concatenates, in planet order and with no separator, the short names of planets whose
		/// byte is 1; other non-zero values are skipped.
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
		/// Lists the planet numbers whose byte is 1 as boxed bytes. UpdateCuspSgnf casts each one
		/// back to byte, so the element type must stay byte.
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
			
			// Clears hl's bits from the mask, then sets them again when bFlag is true: mask 5 with
			// hl 4 gives 1 for false and 5 for true. Calling with hl 0 and false keeps the mask
			// and only rebuilds hlCurList.
			hlNew = iHighlight - (iHighlight & hl);
			hlNew = (bFlag) ? hlNew | hl : hlNew;

			iHighlight = hlNew;

			for (i = 0; i < (int)eObject.NB_PLANETS_BASE; i++)
			{
				hlCurList[i] = 0;
			}

			// Each list stores its own flag, so ORing keeps every source's bit for a planet that
			// several lists name.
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

			// Refreshing repaints the cells so that UpdateCuspSgnf reads the new hlCurList.
			ctrGrid.Refresh();
		}

		/// <summary>
		/// pCuspList must hold at least NB_CUSPS boxed bools. Rows marked true turn red, and
		/// UpdateCuspSgnf reads that colour back for the name column.
		/// </summary>
		public void SetCuspList(DataGridView ctrGrid, ArrayList pCuspList)
		{
			int  i, nBase;

			nBase = (int)eObject.NB_CUSPS;

			ctrGrid.RowCount = nBase;

			Color fColor = Color.Black;
			ctrGrid.ForeColor = fColor;
			
			for (i = 0; i < nBase; i++)
			{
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
				byte plnt = (byte)pList[i];
				hlDBASList[plnt] = (byte)eObject.HL_DBAS;
			}

			// The merged list is rebuilt only when DBAS highlighting is on; otherwise the new list
			// waits for the next SetHighLight.
			if ((iHighlight & (int)eObject.HL_DBAS) != 0)
			{
				SetHighLight(ctrGrid, 0, false);
			}
		}

		/// <summary>
		/// Fills pSgnfList and the cusp names from a cast chart, and the grid's rows with their text.
		/// </summary>
		public void SetSgnfList(DataGridView ctrGrid, callaRelCalcPlanet pChart)
		{
			int i, nBase = (int)eObject.NB_PLANETS_BASE;
			cuspNames = new string[m_nCusp];
			ctrGrid.RowCount = m_nCusp;
			for (i = 0; i < m_nCusp; i++)
			{
				sCuspInfo c = pChart.pCuspInfo[i];
				// Column col shows levels[col - 1], so the array order fixes the column order;
				// pSgnfList[i, 0] stays null.
				byte[][] levels = { c.sgnfPCO, c.sgnfOCC, c.sgnfPCBL, c.sgnfBL, c.sgnfAsp };
				cuspNames[i] = DisplayNames.GetCuspShortName(i);
				ctrGrid.Rows[i].Cells[0].Value = cuspNames[i];
				for (int col = 1; col < m_nCol; col++)
				{
					pSgnfList[i, col] = GetSgnfList(nBase, levels[col - 1]);
					ctrGrid.Rows[i].Cells[col].Value = GetSgnfString(nBase, levels[col - 1]);
				}
			}
			ctrGrid.Refresh();
		}

		/// <summary>
		/// Paints one cell: the cusp name, or the short names of its significators with those in
		/// hlCurList highlighted.
		/// </summary>
		public void UpdateCuspSgnf(DataGridView ctrGrid, DataGridViewCellPaintingEventArgs e)
		{
			// Header cells have an index of -1, and nothing is painted by hand before SetSgnfList
			// has set cuspNames.
			if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= m_nCusp || cuspNames == null)
			{
				return;
			}
			e.PaintBackground(e.ClipBounds, false);
			Color fore = ctrGrid.Rows[e.RowIndex].DefaultCellStyle.ForeColor;
			float x = e.CellBounds.X + 2;
			float y = e.CellBounds.Y + 2;
			using (Font bold = new Font(e.CellStyle.Font, FontStyle.Bold))
			{
				if (e.ColumnIndex == 0)
				{
					using (Brush brush = new SolidBrush(fore.IsEmpty ? Color.Black : fore))
					{
						e.Graphics.DrawString(cuspNames[e.RowIndex], e.CellStyle.Font, brush, x, y);
					}
				}
				else if (pSgnfList[e.RowIndex, e.ColumnIndex] != null)
				{
					foreach (byte planet in pSgnfList[e.RowIndex, e.ColumnIndex])
					{
						string name = DisplayNames.GetPlanetShortName(planet);
						int hl = hlCurList[planet];
						Font font = (hl != 0) ? bold : e.CellStyle.Font;
						// A planet in several lists takes one colour, with significator green over
						// DBAS magenta over RP blue; any highlight makes it bold.
						Brush brush = ((hl & eObject.HL_SGNF) != 0) ? Brushes.Green : ((hl & eObject.HL_DBAS) != 0) ? Brushes.Magenta
							: ((hl & eObject.HL_RP) != 0) ? Brushes.Blue : Brushes.Black;
						e.Graphics.DrawString(name, font, brush, x, y);
						// Names run side by side, each starting where the measured width of the
						// previous one ends.
						x += e.Graphics.MeasureString(name, font).Width;
					}
				}
			}
			// Marks the cell as painted so that the grid does not draw its own text over it.
			e.Handled = true;
		}

		/// <summary>
		/// The ruling planets, as boxed bytes; refreshes as SetDBASList does.
		/// </summary>
		public void SetRPList(DataGridView ctrGrid, ArrayList pList)
		{
			SetList(hlRPList, eObject.HL_RP, pList);
			if ((iHighlight & (int)eObject.HL_RP) != 0)
			{
				SetHighLight(ctrGrid, 0, false);
			}
		}

		/// <summary>
		/// The significators of the event's cusps, as boxed bytes; refreshes as SetDBASList does.
		/// </summary>
		public void SetSGNFList(DataGridView ctrGrid, ArrayList pList)
		{
			SetList(hlSGNFList, eObject.HL_SGNF, pList);
			if ((iHighlight & (int)eObject.HL_SGNF) != 0)
			{
				SetHighLight(ctrGrid, 0, false);
			}
		}

		void SetList(byte[] hlList, byte hl, ArrayList pList)
		{
			for (int i = 0; i < (int)eObject.NB_PLANETS_BASE; i++)
			{
				hlList[i] = 0;
			}
			// A duplicate planet just sets the same entry again.
			foreach (byte plnt in pList)
			{
				hlList[plnt] = hl;
			}
		}

		string[] cuspNames;
		byte  [ ] hlSGNFList;
		byte  [ ] hlDBASList;
		byte  [ ] hlRPList;
		byte  [ ] hlCurList;
		int    iHighlight;
		int    m_nCusp, m_nCol;
		ArrayList[ , ]  pSgnfList;
	}
}
