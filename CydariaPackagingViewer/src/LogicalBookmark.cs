using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Cydaria.Packaging.Viewer
{
    /// <summary>
    /// A logical bookmark pointing to a file and page range
    /// </summary>
    class LogicalBookmark
    {
        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="CopyFrom">The bookmark to copy from</param>
        public LogicalBookmark(LogicalBookmark CopyFrom)
        {
            // Children is set only when CopyFrom gets a non-null source; copying from null leaves
            // Children null, and CopyFrom itself then throws on a null Children list in the
            // source.
            this.CopyFrom(CopyFrom);
        }

        /// <summary>
        /// Construct a Logical Bookmark with CommandStart/End set to defaults and an
        /// empty Children list.
        /// </summary>
        public LogicalBookmark()
        {
            Children = new List<LogicalBookmark>();
        }

        /// <summary>
        /// Constructor for construction from a PDFtron bookmark
        /// </summary>
        /// <param name="baseBm">The PDFtron bookmark</param>
        public LogicalBookmark(pdftron.PDF.Bookmark baseBm)
            : this()
        {
            // PageEnd is set to -1 for every bookmark built from a PDF bookmark, and no action
            // type sets it, so the end page is never read from the file.
            PageEnd = -1;
            Caption = baseBm.GetTitle();
            // The bookmark keeps a reference into the PDF document, which must stay open for as
            // long as this object is used.
            PhysicalBookmark = baseBm;
            pdftron.PDF.Destination dest = null;
            pdftron.PDF.Page page = null;

            pdftron.PDF.Action action = baseBm.GetAction();
            // For an invalid action or an unhandled type, FileName stays null and PageStart stays
            // 0.
            if (action.IsValid())
            {
                switch (action.GetType())
                {
                    case pdftron.PDF.Action.Type.e_GoToR:
                        {
                            pdftron.SDF.Obj destObj = null;
                            pdftron.SDF.Obj obj = action.GetSDFObj();
                            try
                            {
                                pdftron.SDF.DictIterator it = obj.Get("D");
                                while (it.HasNext())
                                {
                                    destObj = it.Value();
                                    if (destObj.IsNumber())
                                    {
                                        //seems to be valid in OpenOffice pdf
                                        PageStart = Convert.ToInt32(destObj.GetNumber());
                                    }
                                    else if (destObj.IsArray())
                                    {
                                        //valid for Microsoft create pdf
                                        pdftron.SDF.Obj pageRef = destObj.GetAt(0);
                                        if (pageRef.IsNumber())
                                        {
                                            //our first page is 0, so we should add 1 to index of pages in our package to
                                            //get a 1-based package page.
                                            PageStart = Convert.ToInt32(pageRef.GetNumber()) + 1;
                                            // A numeric first array entry is treated as a 0-based
                                            // page index, so an index of 4 gives PageStart 5. The
                                            // break ends the scan at the first such entry.
                                            break;
                                        }
                                    }
                                    // Entries that set PageStart from a plain number do not stop
                                    // the scan, so a later entry in the same dictionary overwrites
                                    // it.
                                    it.Next();
                                }
                            }
                            catch { }
                            try
                            {
                                // "F" is a plain string or a file specification dictionary. If it
                                // is missing, the call throws into the empty catch below and
                                // FileName stays null.
                                destObj = obj.Get("F").Value();
                                if (destObj.IsString()) FileName = Encoding.UTF8.GetString(destObj.GetBuffer());
                                pdftron.SDF.DictIterator it2 = destObj.IsString() ? null : destObj.GetDictIterator();
                                if (it2 != null)
                                {
                                    while (it2.HasNext())
                                    {
                                        if (it2.Key().GetName() == "F")
                                        {
                                            destObj = it2.Value();
                                            if (destObj.IsString())
                                            {
                                                //seems to be valid in OpenOffice file
                                                FileName = Encoding.UTF8.GetString(destObj.GetBuffer());
                                                // A name containing a colon is still stored in
                                                // FileName; only the local destObj is cleared, which
                                                // nothing reads afterwards.
                                                if (FileName.Contains(":"))
                                                    destObj = null;
                                                break;
                                            }
                                        }
                                        it2.Next();
                                    }
                                }
                            }
                            catch { }

                            break;
                        }
                    case pdftron.PDF.Action.Type.e_GoTo:
                        // "." marks a jump inside the current file, unlike a remote jump, which
                        // names its file.
                        FileName = ".";
                        dest = action.GetDest();
                        if (dest.IsValid())
                        {
                            page = dest.GetPage();
                            if (page.IsValid())
                            {
                                // Unlike the remote-jump case, no 1 is added here; the value is
                                // taken from GetIndex as returned.
                                PageStart = page.GetIndex();
                            }
                        }
                        break;
                    case pdftron.PDF.Action.Type.e_Launch:
                        {
                            // A launch opens a whole file, so the bookmark always starts at page 1
                            // whether or not a file name is found.
                            PageStart = 1;
                            //See is there a "F" in here somewere pointing to us an not anywhere else
                            //TFS50244 this looks for any Open file action and pulls out the F string on it 
                            pdftron.SDF.Obj destObj = null;
                            pdftron.SDF.Obj obj = action.GetSDFObj();
                            try
                            {
                                destObj = obj.Get("F").Value();
                                if (destObj.IsString()) FileName = Encoding.UTF8.GetString(destObj.GetBuffer());
                                pdftron.SDF.DictIterator it2 = destObj.IsString() ? null : destObj.GetDictIterator();
                                if (it2 != null)
                                {
                                    while (it2.HasNext())
                                    {
                                        if (it2.Key().GetName() == "F")
                                        {
                                            destObj = it2.Value();
                                            if (destObj.IsString())
                                            {
                                                //seems to be valid in OpenOffice file
                                                FileName = Encoding.UTF8.GetString(destObj.GetBuffer());
                                                if (FileName.Contains(":"))
                                                    destObj = null;
                                                break;
                                            }
                                        }
                                        it2.Next();
                                    }
                                }
                            }
                            catch { }
                            break;
                        }

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Caption of the bookmark
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// File name - may be blank, meaning this file, or otherwise it's
        /// a package relative path
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// The index of the start physical page that
        /// this bookmark refers to.
        /// -1 implies 0
        /// </summary>
        public int PageStart { get; set; }

        /// <summary>
        /// The index of the end physical page that this
        /// bookmark refers to.  -1 implies PageStart+1.
        /// </summary>
        public int PageEnd { get; set; }

        /// <summary>
        /// The parent logical bookmark.
        /// </summary>
        public LogicalBookmark Parent { get; set; }

        /// <summary>
        /// The child bookmarks.
        /// </summary>
        public List<LogicalBookmark> Children { get; set; }

        /// <summary>
        /// Physical bookmark details.  WARNING.  pdftron
        /// manually allocated this entire document structure
        /// when it created this bookmark.  THIS PDF DOCUMENT
        /// NEEDS TO BE KEPT ALIVE WHILE THIS BOOKMARK EXISTS
        /// OTHERWISE YOU WILL DIE, DIE, DIE.
        /// </summary>
        public pdftron.PDF.Bookmark PhysicalBookmark { get; set; }

        /// <summary>
        /// Gets a string representation of the bookmark
        /// </summary>
        public string TextDefinition
        {
            get
            {
                // For example, a jump inside the current file at page 3 gives ".@3:-1".
                return string.Format("{0}@{1}:{2}", FileName, PageStart, PageEnd);
            }
        }

        /// <summary>
        /// The bookmark and its children as a JSON object: the caption as "data", the file name
        /// and start page under "attr", and the children's objects under "children".
        /// </summary>
        public string JSON
        {
            get
            {
                StringBuilder json = new StringBuilder();
                json.AppendFormat("{{\"data\" : {0}, \"attr\" : {{\"file\" : {1}, \"page\" : {2}}}, \"children\" : [",
                    HttpUtility.JavaScriptStringEncode(Caption, true), HttpUtility.JavaScriptStringEncode(FileName, true), PageStart);
                json.Append(string.Join(", ", Children.ConvertAll(child => child.JSON)));
                json.Append("]}");
                return json.ToString();
            }
        }

        /// <summary>
        /// Prints the caption
        /// </summary>
        /// <returns>The caption</returns>
        public override string ToString()
        {
            // This returns null when no caption is set.
            return Caption;
        }



        /// <summary>
        /// Checks bookmark equivalence, without considering children.
        /// Use this method to test for membership in lists.
        /// </summary>
        /// <param name="obj">The object to compare with</param>
        /// <returns>True if the bookmarks are equivalent</returns>
        public override bool Equals(object obj)
        {
            LogicalBookmark lb = obj as LogicalBookmark;
            if (lb != null)
            {
                // Children, Parent and PhysicalBookmark are left out, so two bookmarks read from
                // different documents can compare equal.
                return Caption == lb.Caption && FileName == lb.FileName && PageEnd == lb.PageEnd && PageStart == lb.PageStart;
            }
            else
                return base.Equals(obj);
        }

        /// <summary>
        /// GetHashCode - computes a hash code from the bookmark.
        /// </summary>
        /// <returns>The hash code</returns>
        public override int GetHashCode()
        {
            // Adding character codes keeps the hash consistent with Equals, but it ignores
            // character order, so swapped letters or a caption and file name traded between
            // bookmarks hash the same. The sum can overflow; under default unchecked arithmetic it
            // wraps rather than throwing.
            int result = 0;
            if (Caption != null)
                foreach (char c in Caption)
                    result += c;
            if (FileName != null)
                foreach (char c in FileName)
                    result += c;
            result += PageStart;
            result += PageEnd;
            return result;
        }

        /// <summary>
        /// Copies details from an input object.  Make sure both
        /// objects are "alive" at the same time.  (I.e. do not use
        /// pdftron physical bookmarks after the document object
        /// has been closed).
        /// </summary>
        /// <param name="other">The bookmark to copy from</param>
        public void CopyFrom(LogicalBookmark other)
        {
            if (other != null)
            {
                Caption = other.Caption;
                FileName = other.FileName;
                PageEnd = other.PageEnd;
                PageStart = other.PageStart;
                Parent = other.Parent;
                PhysicalBookmark = other.PhysicalBookmark;
                // Each child is copied recursively into a fresh list, but Parent is copied as the
                // same reference, so copied children still point at their original parents, not at
                // this copy.
                Children = new List<LogicalBookmark>();
                foreach (LogicalBookmark lb in other.Children)
                    Children.Add(new LogicalBookmark(lb));
            }
        }
    }
}
