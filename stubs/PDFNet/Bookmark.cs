// Stand-in for the PDFNet SDK: pdftron.PDF.Bookmark, Action, Destination and FileSpec.
// Each wraps the PDF dictionary that it stands for: an outline item, an action, a file
// specification. Walks end on an object whose IsValid() is false.
using pdftron.SDF;
using PdfSharp.Pdf;

namespace pdftron.PDF
{
    public class Bookmark
    {
        internal Bookmark(PDFDoc doc, PdfDictionary dict)
        {
            Doc = doc;
            Dict = dict;
        }

        internal PDFDoc Doc { get; private set; }

        internal PdfDictionary Dict { get; private set; }

        public static Bookmark Create(PDFDoc doc, string title)
        {
            // In this stub the dictionary is not added to doc and stays unlinked until AddChild,
            // whereas the SDK creates the item as an object of the document.
            PdfDictionary dict = new PdfDictionary();
            dict.Elements["/Title"] = new PdfString(title);
            return new Bookmark(doc, dict);
        }

        public bool IsValid()
        {
            return Dict != null;
        }

        public string GetTitle()
        {
            return Dict.Elements.GetString("/Title");
        }

        /// <summary>
        /// The item's action; an item with only a destination reads as a GoTo action to it.
        /// </summary>
        public Action GetAction()
        {
            PdfDictionary action = Dict.Elements.GetDictionary("/A");
            if (action == null && Dict.Elements.ContainsKey("/Dest"))
            {
                action = new PdfDictionary();
                action.Elements["/S"] = new PdfName("/GoTo");
                action.Elements["/D"] = Dict.Elements["/Dest"];
            }

            return new Action(Doc, action);
        }

        public void SetAction(Action action)
        {
            Dict.Elements["/A"] = action.Dict;
        }

        public Bookmark GetFirstChild()
        {
            return new Bookmark(Doc, Link(Dict, "/First"));
        }

        public Bookmark GetNext()
        {
            return new Bookmark(Doc, Link(Dict, "/Next"));
        }

        /// <summary>
        /// Only /First, /Next and /Last are set in this stub, unlike the SDK, which also links the
        /// child's /Parent and /Prev entries.
        /// </summary>
        public void AddChild(Bookmark child)
        {
            Append(Dict, child.Dict);
        }

        internal static PdfDictionary Link(PdfDictionary dict, string key)
        {
            return dict.Elements.GetDictionary(key);
        }

        /// <summary>
        /// Makes item the last child of parent.
        /// </summary>
        internal static void Append(PdfDictionary parent, PdfDictionary item)
        {
            PdfDictionary last = Link(parent, "/Last");
            if (last == null)
            {
                parent.Elements["/First"] = item;
            }
            else
            {
                last.Elements["/Next"] = item;
            }

            parent.Elements["/Last"] = item;
        }
    }

    public class Action
    {
        public enum Type
        {
            e_GoTo,
            e_GoToR,
            e_Launch,
            e_Unknown
        }

        internal Action(PDFDoc doc, PdfDictionary dict)
        {
            Doc = doc;
            Dict = dict;
        }

        internal PDFDoc Doc { get; private set; }

        internal PdfDictionary Dict { get; private set; }

        /// <summary>
        /// A jump to page (from 0) of another file.
        /// </summary>
        public static Action CreateGotoRemote(FileSpec file, int page, bool newWindow)
        {
            PdfDictionary dict = new PdfDictionary();
            dict.Elements["/S"] = new PdfName("/GoToR");
            dict.Elements["/F"] = file.Dict;
            PdfArray dest = new PdfArray();
            dest.Elements.Add(new PdfInteger(page));
            dest.Elements.Add(new PdfName("/Fit"));
            dict.Elements["/D"] = dest;
            dict.Elements["/NewWindow"] = new PdfBoolean(newWindow);
            return new Action(null, dict);
        }

        public bool IsValid()
        {
            return Dict != null;
        }

        public new Type GetType()
        {
            switch (Dict.Elements.GetName("/S"))
            {
                case "/GoTo":
                    return Type.e_GoTo;
                case "/GoToR":
                    return Type.e_GoToR;
                case "/Launch":
                    return Type.e_Launch;
                // Every other action kind, such as URI, named or JavaScript, ends here in this
                // stub, while the SDK's Type has its own value for each.
                default:
                    return Type.e_Unknown;
            }
        }

        public Obj GetSDFObj()
        {
            return new Obj(Dict);
        }

        public Destination GetDest()
        {
            return new Destination(Doc, Dict.Elements.GetArray("/D"));
        }
    }

    /// <summary>
    /// An explicit destination: an array whose first entry is the page.
    /// </summary>
    public class Destination
    {
        private readonly PDFDoc _doc;
        private readonly PdfArray _array;

        internal Destination(PDFDoc doc, PdfArray array)
        {
            _doc = doc;
            _array = array;
        }

        public bool IsValid()
        {
            return _array != null && _array.Elements.Count > 0;
        }

        public Page GetPage()
        {
            return new Page(_doc, _doc.PageAt(_doc.IndexOfPage(_array.Elements[0])));
        }
    }

    public class FileSpec
    {
        public FileSpec(Obj dict)
        {
            Dict = dict.Dict;
        }

        internal PdfDictionary Dict { get; private set; }
    }
}
