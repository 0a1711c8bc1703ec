/*
 * Renders a horary chart to a PDF report: PrintChart draws the chart onto a 480-pixel bitmap,
 * embeds it as PNG at the top of an A4 page, then passes the analysis strings to
 * PrepareEventAnalysis, which writes a six-column table at an absolute position under the chart.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using iTextSharp.text;
using iTextSharp.text.pdf;
using KpHoraryAnalysis;
using bpKphAnalysis;
using callaRelCalc;
using evneMex;
using pelsaVel;

class PrintHoraryMain
{
  /// <summary>
  /// Optional; when null, PrintChart skips the status update.
  /// </summary>
  public Label pStatus;
  public Document pDoc;
  public PdfWriter pWriter;

  public PrintHoraryMain()
  {
    pStatus = null;
  }
  public void SetStatusWindow(Label sWin)
  {
    pStatus = sWin;
  }
  /// <summary>
  /// Writes Reports/KPH_&lt;event&gt;_&lt;time&gt;.pdf: the chart in the chosen style, drawn by the chart
  /// classes into an embedded PNG, and below it the event analysis table. Returns the file name.
  /// </summary>
  public string PrintChart(callaRelCalcPlanet pChart, int eventId, CBpKphAnalysis pKphAnalysis, int chartStyle)
  {
    // Two-digit event id plus a timestamp to the second, so event 7 gives KPH_07_…; a second call
    // in the same second overwrites the file through FileMode.Create.
    string fileName = "Reports/KPH_" + eventId.ToString("00") + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".pdf";
    byte[] png;
    using (Bitmap bmp = new Bitmap(480, 480))
    using (Graphics g = Graphics.FromImage(bmp))
    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
    {
      System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, 479, 479);
      // Any style value other than the south constant draws the north chart.
      if (chartStyle == eObject.CHART_STYLE_SOUTH)
      {
        AstroChartSouth chart = new AstroChartSouth();
        chart.SetChart(pChart);
        chart.Draw(g, r);
      }
      else
      {
        AstroChartNorth chart = new AstroChartNorth();
        chart.SetChart(pChart);
        chart.Draw(g, r);
      }
      bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
      png = ms.ToArray();
    }

    pDoc = new Document(PageSize.A4, 36, 36, 36, 36);
    using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
    {
      pWriter = PdfWriter.GetInstance(pDoc, fs);
      pDoc.Open();
      iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(png);
      float side = 300f;
      img.ScaleToFit(side, side);
      img.SetAbsolutePosition(pDoc.Left, pDoc.Top - side);
      pDoc.Add(img);
      string[] pTabStr = pKphAnalysis.GetEventAnalysis(pChart);
      // The table's top lies 12 below hgtChart + yChart: just under the chart.
      float yChart = pDoc.Bottom;
      PrepareEventAnalysis(pWriter.DirectContent, pDoc.Left, yChart, pDoc.Right - pDoc.Left,
        pDoc.Top - side - 8 - yChart, pTabStr, 6, pKphAnalysis.nObjFixed);
      pDoc.Close();
    }
    if (pStatus != null)
    {
      pStatus.Text = fileName;
    }
    return fileName;
  }

  private void PrepareEventAnalysis(PdfContentByte grx, float xChart, float yChart,
  float wdtChart, float hgtChart, string[] pTabStr, int nCols, int nRules)
  {
    PdfPTable pTable = null;
    iTextSharp.text.Font tableFont = null;
    tableFont = FontFactory.GetFont(BaseFont.TIMES_ROMAN, 8);
    pTable = new PdfPTable(nCols);
    float[] widths = new float[nCols];
    // Six widths are assigned, so nCols must be at least 6; these are relative weights favouring
    // the analysis column.
    widths[0] = 5f; widths[1] = 3f; widths[2] = 6f;
    widths[3] = 6f; widths[4] =  3f; widths[5] = 50f;
    pTable.SetWidths(widths);
    pTable.WidthPercentage = 100;
    string[] header = new String[nCols];
    header[0] = "Object"; header[1] = "SubL"; header[2] = "  +H  ";
    header[3] = "  -H  "; header[4] = "Y/N";
    header[5] = "Analysis: "+pTabStr[0];
    for (int c = 0; c < nCols; c++)
    { 
      pTable.AddCell(new Phrase(header[c], tableFont));
    }
    int resCol = pTabStr.Length - 1;

    int hrzCell = 0;
    string theStr = "";
    // Index 0 went into the header and the last index is skipped; the middle strings fill rows of
    // nCols cells, so with 3 rules and 20 strings, indexes 1 to 18 make three rows.
    foreach (string tabstr in pTabStr)
    {
      theStr = tabstr;
      if (hrzCell != 0 && hrzCell != resCol)
      { 
        pTable.AddCell(new Phrase(theStr, tableFont));
      }
      hrzCell++; 
    }
    // Remark row: the label, nCols-2 blanks, then the string at nCols*nRules+1, index 19 in that
    // example.
    theStr = "Rem";
    pTable.AddCell(new Phrase(theStr, tableFont));
    theStr = " ";
    for (int c = 0; c < nCols-2; c++)
    { 
      pTable.AddCell(new Phrase(theStr, tableFont));
    }
    theStr = pTabStr[nCols*nRules + 1];
    pTable.AddCell(new Phrase(theStr, tableFont));

    // WriteSelectedRows lays out by TotalWidth; WidthPercentage does not apply to absolute
    // writing.
    pTable.TotalWidth = wdtChart;
	  // write the table to an absolute position
    pTable.WriteSelectedRows(0, -1, xChart, hgtChart+yChart-12, grx);
    grx.Stroke(); // need this
  }
}
