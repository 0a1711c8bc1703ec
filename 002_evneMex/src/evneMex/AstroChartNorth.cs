/*
 * Lays out and paints a diamond-style chart. The frame, its two diagonals and an inner diamond
 * form twelve houses, and each house is labelled with its rasi and the planets in it. SetChart
 * turns a cast chart into text lines for each rasi, the lagna rasi and two info lines. Draw then
 * maps rasis onto houses, starting from the lagna. Draw may run before SetChart, and then it
 * paints only the frame.
 */
namespace evneMex
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using evneMex;
	using pelsaVel;
	using callaRelCalc;
	using brisaRix;

	public class AstroChartNorth : IDisposable
	{
		public AstroChartNorth ()
		{
			int k, iRasi, nObjects;
			Rectangle rect = new Rectangle(0, 0, 0, 0);
			
			smallRect = rect;
			
			nRasis = VedicUtil.NbRasis();
			nObjects = VedicUtil.NbObjects();
			// Each house shows at most three planet lines, and both SetChart and Draw loop over
			// nLines.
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
			pRasiRect = new Rectangle [ nRasis + 1 ];
			
			pMiscStr = null;
			
			lagnaRasi = 0;
			
			bChartSet = false;
		}
		
		// Centre of each house in the unit square, house 1 at the top, then anticlockwise.
		static readonly float[] HOUSE_X = { 0.5f, 0.25f, 0.1f, 0.25f, 0.1f, 0.25f, 0.5f, 0.75f, 0.9f, 0.75f, 0.9f, 0.75f };
		static readonly float[] HOUSE_Y = { 0.25f, 0.1f, 0.25f, 0.5f, 0.75f, 0.9f, 0.75f, 0.9f, 0.75f, 0.5f, 0.25f, 0.1f };

		/// <summary>
		/// Takes a cast chart: its planets by rasi, at most nLines text lines a rasi, the lagna rasi
		/// and the info lines.
		/// </summary>
		public void SetChart(callaRelCalcPlanet pChart)
		{
			int iRasi, k;
			for (iRasi = 0; iRasi < nRasis; iRasi++)
			{
				pNbObj[iRasi] = 0;
				for (k = 0; k < nLines; k++)
				{
					pObjStr[iRasi, k] = "";
				}
			}
			foreach (sObjInfo obj in pChart.pObjInfo)
			{
				if (obj.type != eObjectType.OBJECT_TYPE_PLANET)
					continue;
				iRasi = obj.rasiId;
				k = pNbObj[iRasi]++;
				pRasiObjInfo[iRasi, k] = obj;
				// Two planets a line; what does not fit in nLines is joined to the last line.
				int line = Math.Min(k / 2, nLines - 1);
				// The text is the short name plus whole degrees within the rasi: pos 75.8 gives
				// 75.8 % 30 = 15.8, shown as 15.
				pObjStr[iRasi, line] += ((pObjStr[iRasi, line].Length > 0) ? " " : "") + DisplayNames.GetPlanetShortName(obj.id)
					+ ((int)(obj.pos % 30.0)).ToString();
			}
			// The rasi of the first cusp becomes house 1 in Draw.
			lagnaRasi = pChart.pCuspInfo[eObject.CUSP1].rasiId;
			sDateTime dt = pChart.chartDateTime;
			pMiscStr = new string[] { string.Format("{0:00}-{1:00}-{2:0000} {3:00}:{4:00}", dt.day, dt.month, dt.year, dt.hour, dt.mnt),
				pChart.chartPlace.sName };
			bChartSet = true;
		}

		/// <summary>
		/// Draws the diamond chart into rect; before a chart is set, the frame alone.
		/// </summary>
		public void Draw(Graphics g, Rectangle rect)
		{
			int house, k;
			// Width and height are one less so that the frame's right and bottom edges stay inside
			// rect.
			float x = rect.X, y = rect.Y, w = rect.Width - 1, h = rect.Height - 1;
			g.FillRectangle(Brushes.White, rect);
			using (Pen pen = new Pen(Color.Black))
			{
				g.DrawRectangle(pen, x, y, w, h);
				g.DrawLine(pen, x, y, x + w, y + h);
				g.DrawLine(pen, x + w, y, x, y + h);
				g.DrawPolygon(pen, new PointF[] { new PointF(x + w / 2, y), new PointF(x + w, y + h / 2),
					new PointF(x + w / 2, y + h), new PointF(x, y + h / 2) });
			}
			if (!bChartSet)
			{
				return;
			}
			// Font size is h/30, held between 5 and 9 points: h = 300 gives 9, and h = 120 gives
			// 5.
			float size = Math.Max(5f, Math.Min(9f, h / 30f));
			using (Font font = new Font(FontFamily.GenericSansSerif, size))
			{
				float lineH = font.GetHeight(g);
				StringFormat centre = new StringFormat();
				centre.Alignment = StringAlignment.Center;
				for (house = 0; house < nRasis; house++)
				{
					// House 0 holds the lagna rasi and later houses follow in rasi order: with
					// lagnaRasi 10 and 12 rasis, house 3 shows rasi 13 % 12 = 1.
					int iRasi = (lagnaRasi + house) % nRasis;
					float cx = x + HOUSE_X[house] * w, cy = y + HOUSE_Y[house] * h;
					// This is stored per rasi, not per house: a box a quarter of the width wide
					// and four text lines high around the house centre.
					pRasiRect[iRasi] = new Rectangle((int)(cx - w / 8), (int)(cy - lineH * 2), (int)(w / 4), (int)(lineH * 4));
					// The rasi number sits at cy minus two lines, and the planet lines at cy minus
					// one line, at cy and at cy plus one line, which fills the four-line box
					// stored above.
					g.DrawString((iRasi + 1).ToString(), font, Brushes.Gray, cx, cy - lineH * 2, centre);
					for (k = 0; k < nLines; k++)
					{
						g.DrawString(pObjStr[iRasi, k], font, Brushes.Blue, cx, cy - lineH + k * lineH, centre);
					}
				}
				for (k = 0; k < pMiscStr.Length; k++)
				{
					// Info lines stack upward from the bottom-left corner: with two lines, the
					// first is drawn two line heights above the bottom and the second one line
					// height above.
					g.DrawString(pMiscStr[k], font, Brushes.Black, x + 2, y + h - (pMiscStr.Length - k) * lineH);
				}
			}
		}

		/// <summary>
		/// There is nothing to release, because fonts and pens are created and disposed inside
		/// Draw.
		/// </summary>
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
