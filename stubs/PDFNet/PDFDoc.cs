// Stand-in for the PDFNet SDK: pdftron.PDF.PDFDoc, Page and PageIterator.
// A document is a list of pages, each a page of a file that was opened (or a blank page), and an
// outline. PDFsharp reads the files and writes the saved document; PdfPig reads the pages' text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using pdftron.Common;
using pdftron.SDF;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;

namespace pdftron.PDF
{
    public class PDFDoc : IDisposable
    {
        public enum InsertFlag
        {
            e_none
        }

        private readonly List<PageSource> _pages = new List<PageSource>();
        private readonly PdfDictionary _outlines;
        private readonly PdfDictionary _info;

        public PDFDoc()
        {
            _outlines = new PdfDictionary();
            _info = new PdfDictionary();
        }

        public PDFDoc(string path)
        {
            SourceFile file;
            try
            {
                file = new SourceFile(File.ReadAllBytes(path));
            }
            catch (Exception ex)
            {
                throw new PDFNetException("Cannot open " + path + ": " + ex.Message, ex);
            }

            for (int i = 0; i < file.Import.PageCount; i++)
            {
                _pages.Add(new PageSource(file, i));
            }

            _outlines = file.Import.Internals.Catalog.Elements.GetDictionary("/Outlines") ?? new PdfDictionary();
            _info = file.Import.Info;
        }

        /// <summary>
        /// Encrypted documents are not supported, so there is no security handler to set up.
        /// </summary>
        public void InitSecurityHandler()
        {
        }

        /// <summary>
        /// The stand-in is used from one thread only and needs no lock.
        /// </summary>
        public void Lock()
        {
        }

        public void Unlock()
        {
        }

        public int GetPageCount()
        {
            return _pages.Count;
        }

        /// <summary>
        /// Pages are numbered from 1; any other number gives a page that is not valid.
        /// </summary>
        public Page GetPage(int pageNumber)
        {
            return new Page(this, (pageNumber >= 1 && pageNumber <= _pages.Count) ? _pages[pageNumber - 1] : null);
        }

        public PageIterator GetPageIterator()
        {
            return new PageIterator(this);
        }

        /// <summary>
        /// A blank page that belongs to no document until it is pushed back.
        /// </summary>
        public Page PageCreate()
        {
            return new Page(this, new PageSource(null, 0));
        }

        public void PagePushBack(Page page)
        {
            _pages.Add(page.Source.Copy());
        }

        public void PageRemove(PageIterator iterator)
        {
            _pages.RemoveAt(iterator.GetPageNumber() - 1);
        }

        /// <summary>
        /// Inserts the pages start to end of source before page insertBefore; a number that names
        /// no page, such as the page count of an empty document, appends them.
        /// </summary>
        public void InsertPages(int insertBefore, PDFDoc source, int start, int end, InsertFlag flag)
        {
            List<PageSource> copies = source._pages.GetRange(start - 1, end - start + 1).Select(p => p.Copy()).ToList();
            _pages.InsertRange((insertBefore >= 1 && insertBefore <= _pages.Count) ? insertBefore - 1 : _pages.Count, copies);
        }

        /// <summary>
        /// Copies the pages into this document; they take their place once pushed back.
        /// </summary>
        public ArrayList ImportPages(ArrayList pages)
        {
            ArrayList imported = new ArrayList();
            foreach (Page page in pages)
            {
                imported.Add(new Page(this, page.Source.Copy()));
            }

            return imported;
        }

        public Bookmark GetFirstBookmark()
        {
            return new Bookmark(this, Bookmark.Link(_outlines, "/First"));
        }

        public void AddRootBookmark(Bookmark bookmark)
        {
            Bookmark.Append(_outlines, bookmark.Dict);
        }

        public Obj CreateIndirectDict()
        {
            return new Obj(new PdfDictionary());
        }

        public Obj GetDocInfo()
        {
            return new Obj(_info);
        }

        /// <summary>
        /// Writes the pages in order, with their content, and the outline.
        /// </summary>
        public void Save(string path, SDFDoc.SaveOptions options)
        {
            PdfDocument output = new PdfDocument();
            foreach (PageSource page in _pages)
            {
                if (page.File == null)
                {
                    output.AddPage();
                }
                else
                {
                    output.AddPage(page.File.Import.Pages[page.Index]);
                }
            }

            PdfDictionary root = new PdfDictionary(output);
            output.Internals.AddObject(root);
            if (CopyOutline(_outlines, root, output) > 0)
            {
                output.Internals.Catalog.Elements["/Outlines"] = root.Reference;
            }

            output.Save(path);
        }

        public void Close()
        {
            _pages.Clear();
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// The 0-based place of the page that a destination names, or -1.
        /// </summary>
        internal int IndexOfPage(PdfItem pageReference)
        {
            return _pages.FindIndex(p => p.File != null && p.File.Import.Pages[p.Index].Reference == pageReference);
        }

        internal int IndexOfPage(PageSource page)
        {
            return _pages.IndexOf(page);
        }

        internal PageSource PageAt(int index)
        {
            return (index >= 0) ? _pages[index] : null;
        }

        private int CopyOutline(PdfDictionary from, PdfDictionary to, PdfDocument output)
        {
            PdfDictionary previous = null;
            int count = 0;
            for (PdfDictionary item = Bookmark.Link(from, "/First"); item != null; item = Bookmark.Link(item, "/Next"))
            {
                PdfDictionary copy = new PdfDictionary(output);
                output.Internals.AddObject(copy);
                copy.Elements["/Title"] = item.Elements["/Title"];
                foreach (string key in new[] { "/A", "/Dest" })
                {
                    if (item.Elements.ContainsKey(key))
                    {
                        copy.Elements[key] = CopyItem(item.Elements[key], output);
                    }
                }

                copy.Elements["/Parent"] = to.Reference;
                if (previous == null)
                {
                    to.Elements["/First"] = copy.Reference;
                }
                else
                {
                    previous.Elements["/Next"] = copy.Reference;
                    copy.Elements["/Prev"] = previous.Reference;
                }

                to.Elements["/Last"] = copy.Reference;
                CopyOutline(item, copy, output);
                previous = copy;
                count++;
            }

            if (count > 0)
            {
                to.Elements["/Count"] = new PdfInteger(count);
            }

            return count;
        }

        /// <summary>
        /// Copies an action or destination into the saved document; a page of this document
        /// becomes the saved page in the same place.
        /// </summary>
        private PdfItem CopyItem(PdfItem item, PdfDocument output)
        {
            if (item is PdfReference)
            {
                int index = IndexOfPage(item);
                if (index >= 0)
                {
                    return output.Pages[index].Reference;
                }

                item = ((PdfReference)item).Value;
            }

            PdfDictionary dict = item as PdfDictionary;
            if (dict != null)
            {
                PdfDictionary copy = new PdfDictionary(output);
                foreach (string key in dict.Elements.Keys)
                {
                    copy.Elements[key] = CopyItem(dict.Elements[key], output);
                }

                return copy;
            }

            PdfArray array = item as PdfArray;
            if (array != null)
            {
                PdfArray copy = new PdfArray(output);
                foreach (PdfItem element in array.Elements)
                {
                    copy.Elements.Add(CopyItem(element, output));
                }

                return copy;
            }

            return item;
        }
    }

    /// <summary>
    /// A file that was opened: PDFsharp's copy for importing its pages, PdfPig's for its text.
    /// </summary>
    internal class SourceFile
    {
        private readonly byte[] _bytes;
        private UglyToad.PdfPig.PdfDocument _text;

        public SourceFile(byte[] bytes)
        {
            _bytes = bytes;
            Import = PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Import);
        }

        public PdfDocument Import { get; private set; }

        public UglyToad.PdfPig.PdfDocument Text
        {
            get { return _text ?? (_text = UglyToad.PdfPig.PdfDocument.Open(_bytes)); }
        }
    }

    /// <summary>
    /// One page of a document: page Index (from 0) of File, or a blank page when File is null.
    /// </summary>
    internal class PageSource
    {
        public PageSource(SourceFile file, int index)
        {
            File = file;
            Index = index;
        }

        public SourceFile File { get; private set; }

        public int Index { get; private set; }

        public PageSource Copy()
        {
            return new PageSource(File, Index);
        }
    }

    public class Page
    {
        internal Page(PDFDoc doc, PageSource source)
        {
            Doc = doc;
            Source = source;
        }

        internal PDFDoc Doc { get; private set; }

        internal PageSource Source { get; private set; }

        public bool IsValid()
        {
            return Source != null;
        }

        /// <summary>
        /// The page's number in its document, from 1.
        /// </summary>
        public int GetIndex()
        {
            return Doc.IndexOfPage(Source) + 1;
        }
    }

    /// <summary>
    /// Stands on one page at a time; HasNext tells whether it stands on a page.
    /// </summary>
    public class PageIterator
    {
        private readonly PDFDoc _doc;
        private int _pageNumber = 1;

        internal PageIterator(PDFDoc doc)
        {
            _doc = doc;
        }

        public bool HasNext()
        {
            return _pageNumber <= _doc.GetPageCount();
        }

        public void Next()
        {
            _pageNumber++;
        }

        public int GetPageNumber()
        {
            return _pageNumber;
        }
    }
}
