// Stand-in for the PDFNet SDK: pdftron.PDF.TextExtractor. PdfPig reads the text drawn on a page,
// in reading order, one line at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace pdftron.PDF
{
    public class TextExtractor : IDisposable
    {
        private List<string> _lines = new List<string>();

        /// <summary>
        /// Reads the page's lines; a blank page has none.
        /// </summary>
        public void Begin(Page page)
        {
            _lines = new List<string>();
            if (page.Source.File != null)
            {
                string text = ContentOrderTextExtractor.GetText(page.Source.File.Text.GetPage(page.Source.Index + 1));
                _lines = text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Trim().Length > 0).ToList();
            }
        }

        /// <summary>
        /// Not valid when the page has no text.
        /// </summary>
        public Line GetFirstLine()
        {
            return new Line(_lines.FirstOrDefault());
        }

        public string GetAsText()
        {
            return string.Join("\n", _lines);
        }

        public void Dispose()
        {
            _lines.Clear();
        }

        public class Line
        {
            private readonly string _text;

            public Line()
            {
            }

            internal Line(string text)
            {
                _text = text;
            }

            public bool IsValid()
            {
                return _text != null;
            }

            public override string ToString()
            {
                return _text ?? string.Empty;
            }
        }
    }
}
