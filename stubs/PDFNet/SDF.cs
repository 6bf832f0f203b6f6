// Stand-in for the PDFNet SDK: pdftron.SDF (SDFDoc.SaveOptions, Obj, DictIterator).
// An Obj wraps a PDFsharp object; references are followed, so a caller sees the object itself.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;

namespace pdftron.SDF
{
    public class SDFDoc
    {
        /// <summary>
        /// Accepted by PDFDoc.Save. PDFsharp writes only the objects that the pages and the
        /// outline reach, and does not linearize, so the flags change nothing in the file.
        /// </summary>
        [System.Flags]
        public enum SaveOptions
        {
            e_remove_unused = 1,
            e_linearized = 2
        }
    }

    public class Obj
    {
        internal Obj(PdfItem item)
        {
            PdfReference reference = item as PdfReference;
            Item = (reference != null) ? reference.Value : item;
        }

        internal PdfItem Item { get; private set; }

        internal PdfDictionary Dict
        {
            get { return (PdfDictionary)Item; }
        }

        /// <summary>
        /// An iterator standing at the key, which walks on through the entries after it. It has
        /// no next entry when the key is absent.
        /// </summary>
        public DictIterator Get(string key)
        {
            DictIterator it = GetDictIterator();
            while (it.HasNext() && it.Key().GetName() != key)
            {
                it.Next();
            }

            return it;
        }

        public DictIterator GetDictIterator()
        {
            return new DictIterator(Dict);
        }

        public bool IsNumber()
        {
            return Item is PdfNumber;
        }

        public double GetNumber()
        {
            if (Item is PdfInteger)
            {
                return ((PdfInteger)Item).Value;
            }

            if (Item is PdfLongInteger)
            {
                return ((PdfLongInteger)Item).Value;
            }

            return ((PdfReal)Item).Value;
        }

        public bool IsArray()
        {
            return Item is PdfArray;
        }

        public Obj GetAt(int index)
        {
            return new Obj(((PdfArray)Item).Elements[index]);
        }

        public bool IsString()
        {
            return Item is PdfString;
        }

        public byte[] GetBuffer()
        {
            return Encoding.UTF8.GetBytes(((PdfString)Item).Value);
        }

        /// <summary>
        /// The name without its leading '/'.
        /// </summary>
        public string GetName()
        {
            return ((PdfName)Item).Value.Substring(1);
        }

        public void PutName(string key, string name)
        {
            Dict.Elements["/" + key] = new PdfName("/" + name);
        }

        public void PutString(string key, string value)
        {
            Dict.Elements["/" + key] = new PdfString(value);
        }
    }

    /// <summary>
    /// Walks a dictionary's entries in their stored order. HasNext tells whether it stands on an
    /// entry.
    /// </summary>
    public class DictIterator
    {
        private readonly PdfDictionary _dict;
        private readonly List<string> _keys;
        private int _index;

        internal DictIterator(PdfDictionary dict)
        {
            _dict = dict;
            _keys = dict.Elements.Keys.ToList();
        }

        public bool HasNext()
        {
            return _index < _keys.Count;
        }

        public Obj Key()
        {
            return new Obj(new PdfName(_keys[_index]));
        }

        public Obj Value()
        {
            return new Obj(_dict.Elements[_keys[_index]]);
        }

        public void Next()
        {
            _index++;
        }
    }
}
