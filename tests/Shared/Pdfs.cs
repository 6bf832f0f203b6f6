using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Outline;
using UglyToad.PdfPig.Outline.Destinations;
using UglyToad.PdfPig.Writer;

namespace Cydaria.Tests
{
    /// <summary>
    /// An outline entry of a test PDF: a title, its page and its children.
    /// </summary>
    internal class Mark
    {
        public Mark(string title, int page, params Mark[] children)
        {
            Title = title;
            Page = page;
            Children = children;
        }

        public string Title { get; private set; }
        public int Page { get; private set; }
        public Mark[] Children { get; private set; }
    }

    /// <summary>
    /// Makes the PDFs and folders that the tests work on.
    /// </summary>
    internal static class Pdfs
    {
        /// <summary>
        /// Every folder that a test makes lies here, and goes when the test ends.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "cydaria-tests");

        public static string NewFolder()
        {
            string folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Writes a PDF whose page n reads "{label} page {n}", or has no text at all, with an
        /// optional outline.
        /// </summary>
        public static string Make(string path, string label, int pages, bool text = true, params Mark[] outline)
        {
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            for (int n = 1; n <= pages; n++)
            {
                PdfPageBuilder page = builder.AddPage(PageSize.A4);
                if (text)
                {
                    page.AddText(label + " page " + n, 12, new PdfPoint(50, 780), font);
                }
                else
                {
                    page.DrawRectangle(new PdfPoint(50, 50), 100, 100);
                }
            }

            builder.Bookmarks = new Bookmarks(outline.Select(m => Node(m, 0)).ToArray());
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        /// <summary>
        /// Writes a PDF whose pages each hold an image of random pixels, which no compression
        /// shrinks, of about the given size.
        /// </summary>
        public static string MakeLarge(string path, int pages, int bytesPerPage)
        {
            int side = (int)Math.Sqrt(bytesPerPage / 3);
            Random random = new Random(1);
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            for (int n = 1; n <= pages; n++)
            {
                using (Bitmap bitmap = new Bitmap(side, side, PixelFormat.Format24bppRgb))
                using (MemoryStream png = new MemoryStream())
                {
                    BitmapData data = bitmap.LockBits(new Rectangle(0, 0, side, side), ImageLockMode.WriteOnly, bitmap.PixelFormat);
                    byte[] pixels = new byte[data.Stride * side];
                    random.NextBytes(pixels);
                    Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
                    bitmap.UnlockBits(data);
                    bitmap.Save(png, ImageFormat.Png);
                    builder.AddPage(PageSize.A4).AddPng(png.ToArray(), new PdfRectangle(0, 0, 500, 500));
                }
            }

            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        private static BookmarkNode Node(Mark mark, int level)
        {
            ExplicitDestination destination = new ExplicitDestination(mark.Page, ExplicitDestinationType.FitPage, ExplicitDestinationCoordinates.Empty);
            return new DocumentBookmarkNode(mark.Title, level, destination, mark.Children.Select(c => Node(c, level + 1)).ToArray());
        }
    }
}
