/*
 * Writes an ignition timing to a two-page PDF. The constructor asks for a file name, sets up the
 * fonts and calls Write; when the dialog is cancelled it returns early and the fonts stay null.
 * Write draws the first page from the top down with a running y that each DrawValue call moves one
 * line lower, puts the two curve tables side by side, then draws the charts at page width on the
 * second page and saves. Every image goes through ToXImage, which keeps its PNG stream in
 * mImageStreams, and Write disposes those streams only after Save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using _pelmeRio.Tune;

namespace _galreLin
{
    /// <summary>
    /// Writes an ignition timing to a PDF file that the user chooses: the logo, the description
    /// when there is one, the RPM limit, the MAP start and the points of both curves on the first
    /// page, and the two chart images on the second. The constructor does the whole export.
    /// </summary>
    public class ExportIgnitionTimingPDF
    {
        #region private properties
        /// <summary>
        /// Margin and line height are in PDF points: text starts 50 in from the left and top, and
        /// rows are 16 apart.
        /// </summary>
        private const double mMargin = 50;
        private const double mLineHeight = 16;
        private readonly XFont mTitleFont;
        private readonly XFont mBoldFont;
        private readonly XFont mFont;
        /// <summary>
        /// Holds every image's stream until the document has been saved.
        /// </summary>
        private readonly List<MemoryStream> mImageStreams = new List<MemoryStream>();
        #endregion private properties

        #region constructors
        /// <summary>
        /// Asks where to save; nothing is written when the dialog is cancelled.
        /// </summary>
        public ExportIgnitionTimingPDF(IgnitionTiming pIgnitionTiming, Description pDescription, Image pAdvanceChart, Image pVacuumChart, Image pLogo)
        {
            using (SaveFileDialog lDialog = new SaveFileDialog())
            {
                lDialog.Title = "Export ignition timing to PDF";
                lDialog.Filter = "PDF files (*.pdf)|*.pdf";
                lDialog.DefaultExt = "pdf";
                if (lDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // A resolver that is already installed is kept, and the fonts then come from it
                // instead.
                if (GlobalFontSettings.FontResolver == null)
                {
                    GlobalFontSettings.FontResolver = new FileFontResolver();
                }
                // The family name is passed to the resolver, but FileFontResolver ignores it and
                // picks a face only by bold.
                this.mTitleFont = new XFont(FileFontResolver.FAMILY, 16, XFontStyleEx.Bold);
                this.mBoldFont = new XFont(FileFontResolver.FAMILY, 10, XFontStyleEx.Bold);
                this.mFont = new XFont(FileFontResolver.FAMILY, 10, XFontStyleEx.Regular);
                this.Write(lDialog.FileName, pIgnitionTiming, pDescription, pAdvanceChart, pVacuumChart, pLogo);
            }
        }
        #endregion constructors

        #region private methods
        private void Write(string pFileName, IgnitionTiming pIgnitionTiming, Description pDescription, Image pAdvanceChart, Image pVacuumChart, Image pLogo)
        {
            using (PdfDocument lDocument = new PdfDocument())
            {
                lDocument.Info.Title = "Ignition timing " + pIgnitionTiming.Id;

                PdfPage lPage = lDocument.AddPage();
                using (XGraphics lGraphics = XGraphics.FromPdfPage(lPage))
                {
                    double lY = mMargin;
                    // The logo is drawn 150 wide with its aspect kept; a 400 x 200 logo is 75
                    // high, and y then moves down 75 + 20.
                    lGraphics.DrawImage(this.ToXImage(pLogo), mMargin, lY, 150, 150.0 * pLogo.Height / pLogo.Width);
                    lY += 150.0 * pLogo.Height / pLogo.Width + 20;
                    lGraphics.DrawString("Ignition timing " + pIgnitionTiming.Id, this.mTitleFont, XBrushes.Black, mMargin, lY);
                    // Leaves room for the title and one blank line.
                    lY += 2 * mLineHeight;

                    // A null description skips all six lines and the blank line after them.
                    if (pDescription != null)
                    {
                        lY = this.DrawValue(lGraphics, "Author", pDescription.Author, lY);
                        lY = this.DrawValue(lGraphics, "Brand", pDescription.Brand, lY);
                        lY = this.DrawValue(lGraphics, "Model", pDescription.Model, lY);
                        lY = this.DrawValue(lGraphics, "Engine", pDescription.Engine, lY);
                        lY = this.DrawValue(lGraphics, "Comments", pDescription.Comments, lY);
                        // The date is written as month/day/year.
                        lY = this.DrawValue(lGraphics, "Date modified", pDescription.DateModified.ToString("MM/dd/yyyy"), lY);
                        lY += mLineHeight;
                    }
                    lY = this.DrawValue(lGraphics, "RPM limit", pIgnitionTiming.MaxRPM.ToString(), lY);
                    lY = this.DrawValue(lGraphics, "MAP start", pIgnitionTiming.StartVacuumRPM.ToString(), lY);
                    lY += mLineHeight;

                    // Both tables start at the same y, with the vacuum table 250 to the right, so
                    // they sit side by side.
                    this.DrawPoints(lGraphics, "Centrifugal advance", "RPM", pIgnitionTiming.AdvanceCurve, mMargin, lY);
                    this.DrawPoints(lGraphics, "MAP advance/retard", "Vacuum", pIgnitionTiming.VacuumCurve, mMargin + 250, lY);
                }

                lPage = lDocument.AddPage();
                using (XGraphics lGraphics = XGraphics.FromPdfPage(lPage))
                {
                    // With a page 600 wide, charts are 500 wide; an 800 x 400 chart is drawn 250
                    // high, and the next one starts 280 lower.
                    double lWidth = lPage.Width.Point - 2 * mMargin;
                    double lY = mMargin;
                    foreach (Image lChart in new Image[] { pAdvanceChart, pVacuumChart })
                    {
                        double lHeight = lWidth * lChart.Height / lChart.Width;
                        lGraphics.DrawImage(this.ToXImage(lChart), mMargin, lY, lWidth, lHeight);
                        lY += lHeight + 30;
                    }
                }

                lDocument.Save(pFileName);
            }
            // The streams are disposed only after Save because the images are read from them while
            // the document is written.
            foreach (MemoryStream lStream in this.mImageStreams)
            {
                lStream.Dispose();
            }
        }

        private double DrawValue(XGraphics pGraphics, string pName, string pValue, double pY)
        {
            // The name is in bold at the margin, and the value is 100 to the right; a null value
            // is drawn as empty text.
            pGraphics.DrawString(pName + ":", this.mBoldFont, XBrushes.Black, mMargin, pY);
            pGraphics.DrawString(pValue ?? "", this.mFont, XBrushes.Black, mMargin + 100, pY);
            return pY + mLineHeight;
        }

        /// <summary>
        /// A table of the curve's points under a title: the RPM or vacuum and the degrees.
        /// </summary>
        private void DrawPoints(XGraphics pGraphics, string pTitle, string pXName, Curve pCurve, double pX, double pY)
        {
            // A title row, a header row, then one row per point, each 16 lower, with degrees 80 to
            // the right.
            pGraphics.DrawString(pTitle, this.mBoldFont, XBrushes.Black, pX, pY);
            pY += mLineHeight;
            pGraphics.DrawString(pXName, this.mBoldFont, XBrushes.Black, pX, pY);
            pGraphics.DrawString("Degrees", this.mBoldFont, XBrushes.Black, pX + 80, pY);
            foreach (CurvePoint lPoint in pCurve.Points)
            {
                pY += mLineHeight;
                // IsRPM decides which value fills the first column; it is shown without decimals
                // and degrees with one, so 12.34 becomes "12.3".
                pGraphics.DrawString((lPoint.IsRPM ? lPoint.RPM : lPoint.Vacuum).ToString("0"), this.mFont, XBrushes.Black, pX, pY);
                pGraphics.DrawString(lPoint.Degrees.ToString("0.0"), this.mFont, XBrushes.Black, pX + 80, pY);
            }
        }

        /// <summary>
        /// The image goes in as PNG; its stream must stay open until the document is saved.
        /// </summary>
        private XImage ToXImage(Image pImage)
        {
            MemoryStream lStream = new MemoryStream();
            pImage.Save(lStream, ImageFormat.Png);
            // The position is rewound after Save so that XImage reads the PNG from its start.
            lStream.Position = 0;
            this.mImageStreams.Add(lStream);
            return XImage.FromStream(lStream);
        }
        #endregion private methods

        #region font resolver
        /// <summary>
        /// PDFsharp finds no fonts by itself outside Windows: this hands it DejaVu Sans, or Arial
        /// from the Windows font folder, for every family asked for.
        /// </summary>
        private class FileFontResolver : IFontResolver
        {
            public const string FAMILY = "Sans";
            /// <summary>
            /// Each row pairs a regular file with a bold file, and DejaVu Sans is tried before
            /// Arial.
            /// </summary>
            private static readonly string[][] mFontFiles = {
                new[] { "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", "/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf" },
                new[] { Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "arial.ttf"), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "arialbd.ttf") }
            };

            public FontResolverInfo ResolveTypeface(string pFamilyName, bool pIsBold, bool pIsItalic)
            {
                // Only bold decides the face; italic and the family name are ignored. "0" and "1"
                // are indexes into a row of mFontFiles.
                return new FontResolverInfo(pIsBold ? "1" : "0");
            }

            public byte[] GetFont(string pFaceName)
            {
                // The first row whose two files both exist is used, and the face name parsed as a
                // number picks the regular or the bold file.
                foreach (string[] lFiles in mFontFiles)
                {
                    if (File.Exists(lFiles[0]) && File.Exists(lFiles[1]))
                    {
                        return File.ReadAllBytes(lFiles[int.Parse(pFaceName)]);
                    }
                }
                // Thrown when neither pair of files is present.
                throw new FileNotFoundException("No font for the PDF export found");
            }
        }
        #endregion font resolver
    }
}
