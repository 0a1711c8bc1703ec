/*
 * Lays out and paints a square chart. The twelve rasis sit in fixed boxes around the edge of a 4x4
 * grid, and the middle 2x2 box holds the info and ruling-planet lines. SetChart turns a cast chart
 * into one coloured text line per object, cusps included, under each rasi. Draw recomputes every
 * box from rect on each call, so pRasiRect and pObjRect follow the latest paint. showFlags picks
 * which parts of each object line and which centre lines appear.
 */
namespace evneMex
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;
	using pelsaVel;
	using callaRelCalc;
	using brisaRix;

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
			
			// The default flags show the position, all three lords and the info lines, but not the
			// RP lines.
			showFlags = (uint) eChartFlags.SHOW_RASI
				   | (uint) eChartFlags.SHOW_STAR
				   | (uint) eChartFlags.SHOW_SUB
				   | (uint) eChartFlags.SHOW_POSITION;
			showFlags |= (uint) eChartFlags.SHOW_INFO;
			
			bChartSet = false;
		}
		
		/// <summary>
		/// Object texts are built in SetChart, so new position and lord flags show only after the
		/// next SetChart; the info and RP flags are read in Draw.
		/// </summary>
		public void SetFlags(uint flags)
		{
			showFlags = flags;
		}

		// Column and row of each rasi's box in the 4x4 square: Pi top left, then clockwise.
		static readonly int[] RASI_COL = { 1, 2, 3, 3, 3, 3, 2, 1, 0, 0, 0, 0 };
		/// <summary>
		/// For example, index 3 is column 3, row 1, which is the second box of the right column.
		/// </summary>
		static readonly int[] RASI_ROW = { 0, 0, 0, 1, 2, 3, 3, 3, 3, 2, 1, 0 };

		/// <summary>
		/// Takes a cast chart: its objects by rasi with their texts and colours, the lagna rasi, the
		/// info lines and the RP lines.
		/// </summary>
		public void SetChart(callaRelCalcPlanet pChart)
		{
			int iRasi, k;
			for (iRasi = 0; iRasi < nRasis; iRasi++)
			{
				pNbObj[iRasi] = 0;
			}
			foreach (sObjInfo obj in pChart.pObjInfo)
			{
				iRasi = obj.rasiId;
				k = pNbObj[iRasi]++;
				pRasiObjInfo[iRasi, k] = obj;
				pObjStr[iRasi, k] = GetObjString(obj);
				// Cusps are dark red, retrograde planets dark orange, and all other objects blue.
				pObjColor[iRasi, k] = (obj.type == eObjectType.OBJECT_TYPE_CUSP) ? Color.DarkRed
					: ((obj.state & eObject.P_RETRO) != 0 ? Color.DarkOrange : Color.Blue);
			}
			lagnaRasiId = pChart.pCuspInfo[eObject.CUSP1].rasiId;

			sDateTime dt = pChart.chartDateTime;
			pMiscStr.Clear();
			pMiscStr.Add(string.Format("{0:00}-{1:00}-{2:0000} {3:00}:{4:00}:{5:00}", dt.day, dt.month, dt.year, dt.hour, dt.mnt, dt.sec));
			pMiscStr.Add(pChart.chartPlace.sName);
			pMiscStr.Add(pChart.chartPlace.sLat + " " + pChart.chartPlace.latDir + "  " + pChart.chartPlace.sLong + " " + pChart.chartPlace.longDir);
			pMiscStr.Add("Ayanamsa: " + DisplayNames.GetAyanTypeName(pChart.ayanType));
			// The RP lines come as a ready list from DisplayNames and are shown only when SHOW_RP
			// is set at draw time.
			pRPStr = DisplayNames.GetRPShortInfo(pChart.rpInfo, pChart.chartDateTime, pChart.chartPlace, "KPH");
			bChartSet = true;
		}

		// The object's name and, by showFlags, its position in the rasi and its rasi, star and sub lords.
		string GetObjString(sObjInfo obj)
		{
			string str = (obj.type == eObjectType.OBJECT_TYPE_CUSP) ? DisplayNames.GetCuspShortName(obj.id).Trim()
				: DisplayNames.GetPlanetShortName(obj.id);
			if ((showFlags & eChartFlags.SHOW_POSITION) != 0)
			{
				double inRasi = obj.pos % 30.0;
				// These are degrees and minutes within the rasi: pos 75.5 gives 15.5, written as
				// 15:30.
				str += string.Format(" {0:00}:{1:00}", (int)inRasi, (int)((inRasi - (int)inRasi) * 60));
			}
			string lords = "";
			if ((showFlags & eChartFlags.SHOW_RASI) != 0) lords += DisplayNames.GetPlanetShortName(obj.rasiLordId);
			if ((showFlags & eChartFlags.SHOW_STAR) != 0) lords += (lords.Length > 0 ? "-" : "") + DisplayNames.GetPlanetShortName(obj.starLordId);
			if ((showFlags & eChartFlags.SHOW_SUB) != 0) lords += (lords.Length > 0 ? "-" : "") + DisplayNames.GetPlanetShortName(obj.subLordId);
			// The lords that are present are joined by hyphens, as A-B-C with all three; with
			// none, the name and position stand alone.
			return (lords.Length > 0) ? str + " " + lords : str;
		}

		/// <summary>
		/// Draws the square chart into rect; before a chart is set, the frame alone.
		/// </summary>
		public void Draw(Graphics g, Rectangle rect)
		{
			// These are integer quarters of rect: a width of 403 gives boxes 100 wide.
			int iRasi, k, w = rect.Width / 4, h = rect.Height / 4;
			g.FillRectangle(Brushes.White, rect);
			for (iRasi = 0; iRasi < nRasis; iRasi++)
			{
				pRasiRect[iRasi] = new Rectangle(rect.X + RASI_COL[iRasi] * w, rect.Y + RASI_ROW[iRasi] * h, w, h);
			}
			// The extra slot is the centre box, two columns and two rows wide.
			pRasiRect[nRasis] = new Rectangle(rect.X + w, rect.Y + h, 2 * w, 2 * h);
			using (Pen pen = new Pen(Color.Black))
			{
				for (iRasi = 0; iRasi < nRasis; iRasi++)
				{
					g.DrawRectangle(pen, pRasiRect[iRasi]);
				}
				g.DrawRectangle(pen, pRasiRect[nRasis]);
			}
			if (!bChartSet)
			{
				return;
			}
			// Font size is h/9, held between 5 and 8 points, where h is a quarter of rect's
			// height.
			float size = Math.Max(5f, Math.Min(8f, h / 9f));
			using (Font font = new Font(FontFamily.GenericSansSerif, size))
			using (Font bold = new Font(FontFamily.GenericSansSerif, size, FontStyle.Bold))
			{
				int lineH = (int)font.GetHeight(g);
				for (iRasi = 0; iRasi < nRasis; iRasi++)
				{
					Rectangle r = pRasiRect[iRasi];
					// The rasi name sits near the bottom-right corner of its box and is bold for
					// the lagna rasi.
					g.DrawString(DisplayNames.GetRasiShortName(iRasi), (iRasi == lagnaRasiId) ? bold : font, Brushes.Gray, r.Right - 2 * lineH, r.Bottom - lineH - 1);
					for (k = 0; k < pNbObj[iRasi]; k++)
					{
						// Objects are stacked one text line each from the top of the box, in the
						// order SetChart met them.
						pObjRect[iRasi, k] = new Rectangle(r.X + 2, r.Y + 1 + k * lineH, r.Width - 4, lineH);
						using (Brush brush = new SolidBrush(pObjColor[iRasi, k]))
						{
							g.DrawString(pObjStr[iRasi, k], font, brush, pObjRect[iRasi, k]);
						}
					}
				}
				ArrayList lines = new ArrayList();
				if ((showFlags & eChartFlags.SHOW_INFO) != 0) lines.AddRange(pMiscStr);
				if ((showFlags & eChartFlags.SHOW_RP) != 0) lines.AddRange(pRPStr);
				Rectangle c = pRasiRect[nRasis];
				for (k = 0; k < lines.Count; k++)
				{
					// Each centre line is clipped to one line height inside a 4-pixel margin, and
					// info lines come before RP lines.
					g.DrawString((string)lines[k], font, Brushes.Black, new RectangleF(c.X + 4, c.Y + 4 + k * lineH, c.Width - 8, lineH));
				}
			}
		}

		/// <summary>
		/// There is nothing to release, because pens, fonts and brushes are disposed inside Draw.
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
