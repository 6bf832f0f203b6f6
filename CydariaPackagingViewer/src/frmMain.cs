/*
 * Extracts a package archive into a temp folder, reads the one XML manifest found there into two
 * trees (PDF files and a nested bookmark outline), and shows each PDF in its own tab. A bookmark
 * ties a caption to a file and a start page; opening a file or bookmark node selects or opens the
 * matching tab and jumps to that page. Edits set NeedsSave, which also keeps a " *" suffix on the
 * window title, and save writes both trees back as XML with paths made relative to the manifest's
 * folder. projectFileName is shared state: load and save set it, and it is the base for resolving
 * relative paths. Closing the form offers to save, then clears the workspace, deletes the extract
 * folder and shuts down the PDF library.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Cydaria.Packaging.Viewer
{
    public partial class frmMain : Form
    {
        #region Constants
        // 5MB
        private const double SINGLE_PAGE_FILE_LIMIT = 5242880;
        // 5MB
        private const double FILE_LIMIT_MB = 5;
        // 5MB
        private const double FILE_LIMIT = 5242880;
        /// <summary>
        /// A bookmark whose caption is exactly this dash is a split marker. It gets the split icon
        /// on load and when a node is renamed to it, and that rename also drops the node's
        /// bookmark.
        /// </summary>
        private const string MANUAL_SPLIT_MARKER_CAPTION = "-";
        /// <summary>
        /// Pixel height of the log panel when shown.
        /// </summary>
        private const int LOG_HEIGHT = 100;
        /// <summary>
        /// Caps how many files get a tab while a manifest or a folder scan is loading. Later files
        /// go into the tree only and are checked for text without a tab. For example, with 12
        /// files, indices 0 to 9 open tabs and 10 and 11 do not.
        /// </summary>
        private const int MAX_FILES_OPEN = 10; 
        #endregion

        #region Image Indices
        /// <summary>
        /// Each value is a position in the ilIcons image list built by the designer, in the same
        /// order as its keys, so reordering either one breaks the icons. The drag-drop handler also
        /// uses the two file icons to tell file nodes from bookmark nodes.
        /// </summary>
        enum ImageIndex
        {
            PDFFile = 0,
            PDFFileWithText = 1,
            Tag = 2,
            BookmarkAssigned = 3,
            BookmarkUnassigned = 4,
            Split = 5
        } 
        #endregion

        #region Fields
        /// <summary>
        /// Backing field for NeedsSave. Set it only through the property, so the title marker stays
        /// in step with it.
        /// </summary>
        private bool _needsSave = false;
        /// <summary>
        /// Full path of the manifest that was loaded or last saved. Its folder is the base for
        /// turning relative file names into full paths and back again. It is empty until a manifest
        /// is loaded or saved.
        /// </summary>
        private string projectFileName = string.Empty;
        /// <summary>
        /// Holds the title, system, type and Id read from the manifest root. Save writes them back
        /// with defaults for an empty system and type, and the Id also decides bookmark icons
        /// during loading.
        /// </summary>
        private ProjectInfo _haProjectInfo = new ProjectInfo();
        /// <summary>
        /// The page shown in the selected tab. The tabs' PageChanged events and tab switches keep
        /// it current, and Assign Here uses it as the new bookmark's start page.
        /// </summary>
        private int _currentPage = 1;
        /// <summary>
        /// Folder the last package was extracted into. It stays null until a package is opened, and
        /// it is deleted with its contents when another package is opened and when the form closes.
        /// </summary>
        private DirectoryInfo _tempDirInfo; 
        #endregion

        /// <summary>
        /// Folder of the running executable, used as the starting folder for the open and save
        /// dialogs.
        /// </summary>
        private string OPEN_FOLDER = Path.GetDirectoryName(Application.ExecutablePath);

        /// <summary>
        /// The file tree node being dragged. It is set when a drag starts and read by the bookmark
        /// tree's drop handler, which copies it.
        /// </summary>
        private TreeNode sourceNode;
        /// <summary>
        /// Moves for MoveBookmark. Up and Down swap a node with a neighbouring sibling, In makes it
        /// the last child of the sibling above, and Out makes it the next sibling of its parent.
        /// </summary>
        private enum Direction
        {
            Up, Down, In, Out
        };
        /// <summary>
        /// Time of the previous mouse down on either tree. Together with _afterDoubleClick it lets
        /// a double click open a node without also expanding or collapsing it.
        /// </summary>
        private DateTime _lastMouseDown = DateTime.Now;
        /// <summary>
        /// True when the latest mouse down came within the system double-click time of the one
        /// before it. The expand/collapse handler cancels one toggle and then clears it.
        /// </summary>
        private bool _afterDoubleClick;

        #region Construction, Help & Utility Methods
        /// <summary>
        /// Builds the controls, applies the stored options for the pane layout and the log panel,
        /// and clears NeedsSave so the title starts without the marker.
        /// </summary>
        public frmMain()
        {
            InitializeComponent();
            // Mono first lays out the status strip before its spring label has a width, which
            // leaves the strip taller than its panel and the status out of sight; setting the
            // width again lays it out anew.
            lblStatus.Width = lblStatus.Width;

            ApplyOptions();
            NeedsSave = false;
        }

        /// <summary>
        /// Picks a unit by size. Under 90 seconds it gives seconds with two decimals; under 90
        /// minutes, whole minutes plus the seconds part; under 25 hours, hours, minutes and
        /// seconds; anything longer uses TimeSpan's own format. For example, 150 seconds is 2.5
        /// total minutes, so (int) gives 2 and Seconds gives 30, which prints as "2 minutes 30.00
        /// seconds".
        /// </summary>
        public static string FormatTimeSpan(TimeSpan span)
        {
            if (span.TotalSeconds < 90)
            {
                return string.Format("{0:0.00} seconds", span.TotalSeconds);
            }

            if (span.TotalMinutes < 90)
            {
                return string.Format("{0:0} minutes {1:0.00} seconds", (int)span.TotalMinutes, span.Seconds);
            }

            if (span.TotalHours < 25)
            {
                return string.Format("{0:0} hours {1:0} minutes {2:0.0} seconds", (int)span.TotalHours, span.Minutes, span.Seconds);
            }

            return span.ToString();
        }

        /// <summary>
        /// Creates the folder and any missing ancestors by walking up first, so folders are created
        /// from the top down. The walk stops at a root, where Parent is null, or at the first
        /// ancestor that already exists. For example, for a\b\c where only a exists: c recurses to
        /// b, b recurses to a, a exists and stops the walk, then b is created, then c.
        /// </summary>
        public static void CreateDirectory(DirectoryInfo dirInfo)
        {
            if (dirInfo.Parent != null)
            {
                if (!dirInfo.Exists)
                {
                    CreateDirectory(dirInfo.Parent);
                }
            }

            if (!dirInfo.Exists)
            {
                dirInfo.Create();
            }
        }

        /// <summary>
        /// Rebuilds the title from the tab name. It checks whether the old title ended with " *"
        /// before replacing it, so the unsaved marker survives a tab switch. It then updates the
        /// page label and the current page.
        /// </summary>
        private void docChanged(string Name, int currentPage, int totalPages)
        {
            bool needsStar = false;
            if (this.Text.EndsWith(" *")) { needsStar = true; }
            this.Text = string.Format("Package Viewer [{0}] {1}", Name, needsStar ? "*" : "");

            pageLocation(currentPage, totalPages);
            _currentPage = currentPage;
        }

        /// <summary>
        /// Updates the status page label and _currentPage. It is called from every tab's
        /// PageChanged event and from docChanged.
        /// </summary>
        private void pageLocation(int current, int total)
        {
            _currentPage = current;

            lblPage.Text = string.Format("Page {0} of {1}", current, total);
        }

        /// <summary>
        /// Setting true appends " *" to the title once. Setting false strips the last two
        /// characters only when the title ends with that marker, so repeated sets neither stack
        /// markers nor cut other text.
        /// </summary>
        private bool NeedsSave
        {
            get
            {
                return _needsSave;
            }

            set
            {
                _needsSave = value;

                if (_needsSave)
                {
                    if (!this.Text.EndsWith(" *"))
                    {
                        this.Text = this.Text + " *";
                    }
                }
                else
                {
                    if (this.Text.EndsWith(" *"))
                    {
                        this.Text = this.Text.Substring(0, this.Text.Length - 2);
                    }
                }
            }
        }

        /// <summary>
        /// Always asks for a file name, starting from the last one used. It then builds a
        /// documentset root holding the project attributes, a filerefs list and then a contents
        /// outline, in that order, because LoadXMLFile reads the first two children of the root by
        /// position.
        /// </summary>
        private void save()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.FileName = projectFileName;
            sfd.InitialDirectory = OPEN_FOLDER;
            sfd.Filter = "XML files (*.XML)|*.xml|" + "All files (*.*)|*.*";
            sfd.FilterIndex = 1;
            sfd.RestoreDirectory = true;
            if (sfd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // projectFileName is updated before serializing, so relative paths are made
                    // against the new file's folder. It stays changed even if writing the file
                    // then fails.
                    projectFileName = sfd.FileName;
                    XmlDocument doc = new XmlDocument();
                    XmlElement documentSet = doc.CreateElement("documentset");
                    documentSet.SetAttribute("title", _haProjectInfo.Title);
                    // An empty system or type falls back to a fixed default; title and Id are
                    // written as they are.
                    documentSet.SetAttribute("system", (string.IsNullOrEmpty(_haProjectInfo.System))? "WELLATOR" : _haProjectInfo.System);
                    documentSet.SetAttribute("type", (string.IsNullOrEmpty(_haProjectInfo.Type))? "REPORT" : _haProjectInfo.Type);
                    documentSet.SetAttribute("id", _haProjectInfo.Id);
                    doc.AppendChild(documentSet);

                    SerializeFileRefNode(null, documentSet);
                    SerializeBookmarkNode(null, documentSet);

                    doc.Save(sfd.FileName);
                    // The flag is cleared only once the file is written; Cancel and a failed save
                    // keep it.
                    NeedsSave = false;
                }
                catch (Exception er)
                {
                    MessageBox.Show(this, "Exception saving project file!", "PDF Toolkit", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    log(er.ToString());
                }
            }
        }

        /// <summary>
        /// Builds one fileref element. All four attributes are always written, even when a value is
        /// an empty string.
        /// </summary>
        private XmlElement CreateFile(XmlDocument doc, string Name, string Type, string Size, string Date)
        {
            XmlElement retVal = doc.CreateElement("fileref");
            retVal.SetAttribute("name", Name);
            retVal.SetAttribute("type", Type);
            retVal.SetAttribute("size", Size);
            retVal.SetAttribute("date", Date);

            return retVal;
        }

        /// <summary>
        /// Builds a section element with only the attributes whose values are not null. An empty
        /// string still produces an attribute, with an empty value.
        /// </summary>
        private XmlElement CreateSection(XmlDocument doc, string Title, string Level, string File, string StartPage, string EndPage)
        {
            XmlElement retVal = doc.CreateElement("section");
            if (null != Title)
            {
                retVal.SetAttribute("title", Title);
            }

            if (null != Level)
            {
                retVal.SetAttribute("level", Level);
            }

            if (null != File)
            {
                retVal.SetAttribute("file", File);
            }

            if (null != StartPage)
            {
                retVal.SetAttribute("startpage", StartPage);
            }

            if (null != EndPage)
            {
                retVal.SetAttribute("endpage", EndPage);
            }

            return retVal;
        }

        /// <summary>
        /// Walks the child elements of a contents or section element depth-first and turns each
        /// section into a tree node tagged with a new LogicalBookmark. Other element names, along
        /// with everything inside them, plus text and comment nodes, are skipped. A null parent
        /// does nothing, so a manifest with no second root child leaves the bookmark tree empty.
        /// </summary>
        private void DeserializeBookmarkNode(XmlElement parent, TreeNode n)
        {
            if (null != parent)
            {
                XmlElement child = null;
                foreach (object obj in parent.ChildNodes)
                {
                    child = obj as XmlElement;

                    if ((null != child) && (child.Name == "section"))
                    {
                        TreeNode subNode = new TreeNode();
                        // A missing title attribute gives an empty caption, because GetAttribute
                        // returns an empty string for it. The saved level attribute is not read
                        // here; depth comes only from how sections nest.
                        subNode.Text = child.GetAttribute("title");

                        LogicalBookmark bm = new LogicalBookmark();
                        bm.Caption = subNode.Text;
                        if (child.HasAttribute("file"))
                        {
                            bm.FileName = child.GetAttribute("file");
                        }

                        if (child.HasAttribute("startpage"))
                        {
                            // int.Parse throws on a page value that is not a number, and
                            // LoadXMLFile's catch turns that into a load error message.
                            bm.PageStart = int.Parse(child.GetAttribute("startpage"));
                        }

                        if (child.HasAttribute("endpage"))
                        {
                            bm.PageEnd = int.Parse(child.GetAttribute("endpage"));
                        }

                        subNode.Tag = bm;

                        // The icon is chosen in this order: an assigned file with a start page
                        // above zero, then the "-" split marker, then a caption that starts with
                        // the project Id, if any, then unassigned. A caption match counts as
                        // assigned even with no file.
                        if (!string.IsNullOrEmpty(bm.FileName) && (bm.PageStart > 0))
                        {
                            subNode.ImageIndex = (int)ImageIndex.BookmarkAssigned;
                            subNode.SelectedImageIndex = (int)ImageIndex.BookmarkAssigned;
                        }
                        else if (subNode.Text == MANUAL_SPLIT_MARKER_CAPTION)
                        {
                            subNode.ImageIndex = (int)ImageIndex.Split;
                            subNode.SelectedImageIndex = (int)ImageIndex.Split;
                        }
                        else if(!string.IsNullOrEmpty(_haProjectInfo.Id) && bm.Caption.StartsWith(_haProjectInfo.Id))
                        {
                            subNode.ImageIndex = (int)ImageIndex.BookmarkAssigned;
                            subNode.SelectedImageIndex = (int)ImageIndex.BookmarkAssigned;
                        }
                        else
                        {
                            subNode.ImageIndex = (int)ImageIndex.BookmarkUnassigned;
                            subNode.SelectedImageIndex = (int)ImageIndex.BookmarkUnassigned;
                        }

                        // The node's own children are built before it is added to its parent, and
                        // each parent is expanded as it gains children.
                        DeserializeBookmarkNode(child, subNode);
                        n.Nodes.Add(subNode);
                        n.Expand();
                    }
                }
            }
        }

        /// <summary>
        /// Called with null, it starts at the bookmark root, which becomes a contents element; the
        /// root's own text and tag are not written. Every node below becomes a section nested like
        /// the tree. Each element is appended to its parent only after all its children are done,
        /// and siblings are appended in tree order.
        /// </summary>
        private void SerializeBookmarkNode(TreeNode n, XmlElement parent)
        {
            XmlElement subparent = null;
            if (n == null)
            {
                n = treeBookmarks.Nodes[0];
                subparent = parent.OwnerDocument.CreateElement("contents");
            }
            else
            {
                LogicalBookmark bm = n.Tag as LogicalBookmark;

                subparent = parent.OwnerDocument.CreateElement("section");
                if (null != bm)
                {
                    if (!string.IsNullOrEmpty(bm.Caption))
                    {
                        subparent.SetAttribute("title", bm.Caption);
                    }
                    else
                    {
                        subparent.SetAttribute("title", n.Text);
                    }

                    // Level is the TreeView depth, where the root is 0, so top-level sections are
                    // written with level 1.
                    subparent.SetAttribute("level", n.Level.ToString());
                    if (!string.IsNullOrEmpty(bm.FileName))
                    {
                        // Removes the manifest's folder plus a separator from the file name, so
                        // files in or below that folder are stored relative and others keep their
                        // full path. For example, with the manifest in C:\pkg, C:\pkg\docs\a.pdf
                        // is written as docs\a.pdf.
                        subparent.SetAttribute("file", bm.FileName.Replace(Path.GetDirectoryName(projectFileName) + Path.DirectorySeparatorChar, ""));
                    }

                    // Start and end pages are always written with whatever values the bookmark
                    // holds, even when it has no file.
                    subparent.SetAttribute("startpage", bm.PageStart.ToString());
                    subparent.SetAttribute("endpage", bm.PageEnd.ToString());
                }
                else
                {
                    // A node without a bookmark, such as a split marker or an unassigned one, is
                    // written with its text as the title, so its title and children are kept.
                    subparent.SetAttribute("title", n.Text);
                    subparent.SetAttribute("level", n.Level.ToString());
                }
            }

            foreach (TreeNode subNode in n.Nodes)
            {
                SerializeBookmarkNode(subNode, subparent);
            }

            parent.AppendChild(subparent);
        }

        /// <summary>
        /// Reads the fileref elements of the first root child and adds each one through
        /// AddFileToTree. That method resolves relative names against projectFileName, so
        /// projectFileName must be set first.
        /// </summary>
        private void DeserializeFileRefNode(XmlElement parent, TreeNode n)
        {
            if (null != parent)
            {
                XmlElement child = null;
                // Only fileref elements are counted, so other nodes in the list do not use up the
                // tab limit.
                int cnt = 0;
                foreach (object obj in parent.ChildNodes)
                {
                    child = obj as XmlElement;

                    if ((null != child) && (child.Name == "fileref"))
                    {
                        // Only open tabs for the first MAX_FILES_OPEN files
                        string fileRef = child.GetAttribute("name");
                        AddFileToTree(fileRef, cnt < MAX_FILES_OPEN);
                        cnt++;
                    }
                }
            }
        }

        /// <summary>
        /// Called with null, it writes a filerefs element with one entry for each direct child of
        /// the file root. A file node is written only if the full path in its Tag still exists on
        /// disk, with the size in bytes and the last-write date as yyyy-MM-dd. Files that no longer
        /// exist are left out of the saved list without a message.
        /// </summary>
        private void SerializeFileRefNode(TreeNode n, XmlElement parent)
        {
            XmlElement subparent = null;
            if (n == null)
            {
                n = treeFiles.Nodes[0];
                subparent = parent.OwnerDocument.CreateElement("filerefs");
                parent.AppendChild(subparent);

                foreach (TreeNode subNode in n.Nodes)
                {
                    SerializeFileRefNode(subNode, subparent);
                }
            }
            else
            {
                FileInfo fi = new FileInfo(n.Tag.ToString());
                if (fi.Exists)
                {
                    parent.AppendChild(CreateFile(parent.OwnerDocument, n.Tag.ToString().Replace(Path.GetDirectoryName(projectFileName) + Path.DirectorySeparatorChar, ""), "application/pdf", fi.Length.ToString(), fi.LastWriteTime.ToString("yyyy-MM-dd")));
                }
            }
        }

        private DialogResult saveIfRequired(string prompt)
        {
            // Abort is returned when nothing needed saving or no prompt was shown. Callers test
            // only for Cancel, so Abort means carry on. Yes whose save was cancelled or failed
            // gives Cancel, so the changes are not lost.
            DialogResult result = DialogResult.Abort;
            if (NeedsSave)
            {
                if (!string.IsNullOrEmpty(prompt))
                {
                    // No returns No, which callers treat like Abort: they carry on without saving.
                    if ((result = MessageBox.Show(this, prompt, "PDF Toolkit", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) == DialogResult.Yes)
                    {
                        save();
                        if (NeedsSave)
                        {
                            result = DialogResult.Cancel;
                        }
                    }
                }
                else
                {
                    // With an empty prompt it saves straight away and returns Abort, however the
                    // save ends.
                    save();
                }
            }

            return result;
        }
        #endregion

        #region Logging & Status
        /// <summary>
        /// Appends the message to the log box with each "\n" turned into the platform newline. It
        /// adds one newline when the original message does not already end with one.
        /// </summary>
        public void log(string message)
        {
            txtLog.Text += message.Replace("\n", Environment.NewLine);
            if (message.Substring(message.Length - Environment.NewLine.Length) != Environment.NewLine)
            {
                txtLog.Text += Environment.NewLine;
            }
        }

        /// <summary>
        /// Setting it shows the text, logs it with an "S: " prefix, repaints and pumps pending
        /// messages, so the label updates during long work on the UI thread. Because of DoEvents,
        /// other queued UI events can run before the setter returns.
        /// </summary>
        public string Status
        {
            get
            {
                return lblStatus.Text;
            }

            set
            {
                lblStatus.Text = value;
                log("S: " + value);
                Refresh();
                Application.DoEvents();
            }
        }
        #endregion

        /// <summary>
        /// Brings the layout into line with Options. The split between the trees and the tabs
        /// follows the chosen orientation, the two trees split the other way, and the log panel is
        /// shown or hidden. The enum cast converts by underlying number, so Options' orientation
        /// values must line up with the WinForms ones.
        /// </summary>
        private void ApplyOptions()
        {
            if (splitContainer2.Orientation != (System.Windows.Forms.Orientation)Options.SelectedOrientation)
            {
                splitContainer2.Orientation = (System.Windows.Forms.Orientation)Options.SelectedOrientation;
                splitContainer3.Orientation = (Options.SelectedOrientation == Options.Orientation.Vertical) ? System.Windows.Forms.Orientation.Horizontal : System.Windows.Forms.Orientation.Vertical;

                // With the horizontal option the trees sit side by side, so the halfway point is
                // measured across the width; otherwise they are stacked and it is measured on the
                // height.
                if (Options.SelectedOrientation == Options.Orientation.Horizontal)
                {
                    splitContainer3.SplitterDistance = splitContainer3.Width / 2;
                }
                else
                {
                    splitContainer3.SplitterDistance = splitContainer3.Height / 2;
                }
            }

            // Showing the log moves the splitter up only when less than LOG_HEIGHT of log is
            // visible, so a log that is already taller is kept. Hiding moves the splitter to the
            // bottom edge.
            if (Options.ShowLog)
            {
                if (splitContainer1.SplitterDistance > (splitContainer1.Height - LOG_HEIGHT))
                {
                    splitContainer1.SplitterDistance = (splitContainer1.Height - LOG_HEIGHT);
                    lblLogStatus.BorderStyle = Border3DStyle.Sunken;
                }
            }
            else
            {
                splitContainer1.SplitterDistance = splitContainer1.Height;
                lblLogStatus.BorderStyle = Border3DStyle.Raised;
            }
        }

        /// <summary>
        /// Deep-copies text, tag and children. Tags are shared references, not clones, so a copied
        /// bookmark node and its original point at the same LogicalBookmark, and edits through one
        /// show in the other. Image indices are not copied, so copies use the target tree's default
        /// icon.
        /// </summary>
        private TreeNode CopyNode(TreeNode Source)
        {
            TreeNode retVal = new TreeNode();
            retVal.Text = Source.Text;
            retVal.Tag = Source.Tag;

            if (Source.Nodes.Count > 0)
            {
                foreach (TreeNode child in Source.Nodes)
                {
                    retVal.Nodes.Add(CopyNode(child));
                }
            }

            return retVal;
        }

        /// <summary>
        /// Searches depth-first below the given node, or below the file root when it is null. A
        /// node matches when its tag is the same object, an equal LogicalBookmark or a string with
        /// the same text, and the first match in tree order is returned, or null. The start node
        /// itself is never checked, and the string compare is case-sensitive, so the same path in
        /// another case counts as a different file.
        /// </summary>
        private TreeNode FindFileRecursive(TreeNode treeNode, Object tag)
        {
            if (treeNode == null)
            {
                treeNode = treeFiles.Nodes[0];
            }

            foreach (TreeNode node in treeNode.Nodes)
            {
                if (node.Tag == tag)
                {
                    return node;
                }

                if ((node.Tag is LogicalBookmark) && (tag is LogicalBookmark))
                {
                    if ((node.Tag as LogicalBookmark).Equals(tag))
                    {
                        return node;
                    }
                }
                else if ((node.Tag is string) && (tag is string))
                {
                    if (node.Tag.ToString() == tag.ToString())
                    {
                        return node;
                    }
                }

                TreeNode retVal = FindFileRecursive(node, tag);
                if (null != retVal)
                {
                    return retVal;
                }
            }

            return null;
        }

        /// <summary>
        /// Shorthand that also opens a tab for the file.
        /// </summary>
        private void AddFileToTree(string fileName)
        {
            AddFileToTree(fileName, true);
        }

        /// <summary>
        /// Resolves the name, skips files that do not exist, and either reselects an existing entry
        /// or adds a node tagged with the full path. The node's icon records whether the PDF has
        /// text, found either through the opened tab or through a quick scan of the pages.
        /// </summary>
        private void AddFileToTree(string fileName, bool openTab)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            // A name without a colon is combined with the manifest's folder; Path.Combine returns
            // the name unchanged when it is already rooted.
            if (!fileName.Contains(":"))
            {
                fileName = Path.Combine(Path.GetDirectoryName(projectFileName), fileName);
            }

            FileInfo fi = new FileInfo(fileName);
            if (!fi.Exists)
            {
                log("Tried to add " + fi.FullName + " but it didn't exist. Skipping.");
                return;
            }

            // An oversized file is only logged; it is still added.
            if (fi.Length > FILE_LIMIT)
            {
                log("File " + fi.FullName + " is larger than " + FILE_LIMIT_MB + "MB");
            }

            // For a duplicate, the existing node and its tab, if one is open, are selected.
            // Nothing new is added and openTab is ignored.
            TreeNode existingNode = FindFileRecursive(null, fi.FullName);
            if (null != existingNode)
            {
                treeFiles.SelectedNode = existingNode;
                SelectTab(fi.FullName);
                return;
            }

            // The node's Tag holds the full path, and tab lookup, removal and saving all key on
            // this string.
            TreeNode n = treeFiles.Nodes[0].Nodes.Add(fi.Name);
            n.Tag = fi.FullName;
            treeFiles.Nodes[0].Expand();

            if (openTab)
            {
                try
                {
                    OpenTab(fi.FullName);

                    // The text check relies on OpenTab leaving the new tab selected.
                    PDFTab pdft = tabs.SelectedTab as PDFTab;
                    if (null != pdft)
                    {
                        if (pdft.HasText)
                        {
                            n.SelectedImageIndex = (int)ImageIndex.PDFFileWithText;
                            n.ImageIndex = (int)ImageIndex.PDFFileWithText;
                        }
                        else
                        {
                            log(fi.FullName + " has no text in it, all documents should undergo OCR to comply with Contoso requirements.");
                            n.SelectedImageIndex = (int)ImageIndex.PDFFile;
                            n.ImageIndex = (int)ImageIndex.PDFFile;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A file that fails to open keeps its node, with the tree's default icon.
                    log("Exception loading " + fi.FullName + ". Ignoring.");
                    log(e.ToString());
                }
            }
            else
            {
                // Without a tab, the file is opened only to check for text, and closed after. The
                // scan stops at the first page, numbered from 1, whose first line has text.
                pdftron.PDF.PDFDoc doc = new pdftron.PDF.PDFDoc(fi.FullName);
                doc.InitSecurityHandler();
                pdftron.PDF.TextExtractor te = new pdftron.PDF.TextExtractor();
                int totalPages = doc.GetPageCount();
                pdftron.PDF.TextExtractor.Line line = new pdftron.PDF.TextExtractor.Line();
                bool foundText = false;
                // The loop condition stops the scan as soon as one page with text is found.
                for (int i = 1; (i <= totalPages) && !foundText; i++)
                {
                    pdftron.PDF.Page pg = doc.GetPage(i);

                    te.Begin(pg); // Read the page.
                    line = te.GetFirstLine();
                    if (line.IsValid() && (line.ToString() != string.Empty))
                    {
                        foundText = true;
                    }
                }

                if (foundText)
                {
                    n.SelectedImageIndex = (int)ImageIndex.PDFFileWithText;
                    n.ImageIndex = (int)ImageIndex.PDFFileWithText;
                }
                else
                {
                    log(fi.FullName + " has no text in it, all documents should undergo OCR to comply with Contoso requirements.");
                    n.SelectedImageIndex = (int)ImageIndex.PDFFile;
                    n.ImageIndex = (int)ImageIndex.PDFFile;
                }

                // The extractor and the document are released before returning. Nothing here
                // catches errors from the scan, so any error reaches the caller.
                te.Dispose();
                doc.Close();
                doc.Dispose();
            }
        }

        /// <summary>
        /// Empties both trees below their roots and closes every tab. Each loop runs backwards so
        /// that removing an item does not shift the indices still to be visited. File nodes close
        /// their own tabs first, and the last loop disposes any tabs that remain, such as ones
        /// whose file node had already been removed.
        /// </summary>
        private void CloseAndRemoveAll()
        {
            for (int i = (treeFiles.Nodes[0].Nodes.Count - 1); i >= 0; i--)
            {
                CloseTab(treeFiles.Nodes[0].Nodes[i].Tag.ToString());
                treeFiles.Nodes[0].Nodes.RemoveAt(i);
            }

            for (int i = (treeBookmarks.Nodes[0].Nodes.Count - 1); i >= 0; i--)
            {
                treeBookmarks.Nodes[0].Nodes.RemoveAt(i);
            }

            for (int i = (tabs.TabPages.Count - 1); i >= 0; i--)
            {
                TabPage tabToClose = tabs.TabPages[i];
                tabs.TabPages.RemoveAt(i);
                tabToClose.Dispose();
            }
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel at the prompt, or Yes followed by a save that did not finish, keeps the form
            // open.
            if (saveIfRequired("If you close now, changes to your current project will be lost, do you want to save your changes?") == DialogResult.Cancel)
            {
                e.Cancel = true;
            }
        }

        private void frmMain_Shown(object sender, EventArgs e)
        {
            Status = "Package Viewer Ready";
            // The designer starts the bar at 50, so it is reset to empty once the form is first
            // shown.
            prgProgress.Value = prgProgress.Minimum;
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // Moving the splitter to the full height collapses the log panel.
            if (!Options.ShowLog)
            {
                splitContainer1.SplitterDistance = splitContainer1.Height;
            }
        }

        private void lblLogStatus_Click(object sender, EventArgs e)
        {
            // Toggles the log panel. If less than LOG_HEIGHT of it is showing, it opens to exactly
            // LOG_HEIGHT; otherwise it collapses. For example, in a 549-pixel container a splitter
            // at 549 moves to 449, and a second click moves it back to 549. A sunken border on the
            // label means the log is shown.
            if (splitContainer1.SplitterDistance > (splitContainer1.Height - LOG_HEIGHT))
            {
                splitContainer1.SplitterDistance = (splitContainer1.Height - LOG_HEIGHT);
                lblLogStatus.BorderStyle = Border3DStyle.Sunken;
            }
            else
            {
                splitContainer1.SplitterDistance = splitContainer1.Height;
                lblLogStatus.BorderStyle = Border3DStyle.Raised;
            }
        }

        #region Menus
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("File -> Exit");
            // Close goes through FormClosing, so the save prompt still applies.
            Close();
        }

        private void openXMLFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clears the workspace and deletes the previous extract folder before the dialog
            // opens, so cancelling the dialog still leaves an empty workspace. No save prompt is
            // shown first.
            CleanupTempDirectory();

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = OPEN_FOLDER;
            ofd.Filter = "PDF Toolkit Packages (*.pkg)|*.pkg|" + "All files (*.*)|*.*";
            ofd.FilterIndex = 1;
            ofd.RestoreDirectory = true;
            if (ofd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                Cursor c = Cursor;
                Cursor = Cursors.WaitCursor;
                // Each package goes into its own new folder, and that folder must hold exactly one
                // XML file at its top level; any other count stops the load here.
                this._tempDirInfo = new DirectoryInfo(LoadPackageFile(ofd.FileName));
                FileInfo[] xmlFileInfos = this._tempDirInfo.GetFiles("*.xml", SearchOption.TopDirectoryOnly);
                if (1 == xmlFileInfos.Length)
                {
                    LoadXMLFile(xmlFileInfos[0].FullName);
                }
                else
                {
                    MessageBox.Show("Multiple XML Files found in package");
                    log("Multiple XML Files found in package");
                }

                Cursor = c;
            }
        }

        /// <summary>
        /// Extracts the package into a new folder under the temp folder and returns its path.
        /// </summary>
        private string LoadPackageFile(string fileName)
        {
            // A random name under the configured temp folder gives each extraction its own folder.
            // The package's progress and operation events drive the progress bar and the status
            // label while it extracts.
            DirectoryInfo extractDir = new DirectoryInfo(Path.Combine(Options.TempFolder, Path.GetRandomFileName()));
            CreateDirectory(extractDir);

            ZippedPackage sp = new ZippedPackage();
            sp.ProgressChanged += sp_ProgressChanged;
            sp.OperationChanged += sp_OperationChanged;
            sp.Extract(fileName, extractDir);

            return extractDir.FullName;
        }

        /// <summary>
        /// Reads the manifest, fills in the project info and asks the user to confirm the metadata;
        /// only OK replaces the workspace. It returns false on a read or parse failure, or when
        /// there is no root element. Cancel in the metadata dialog returns true but leaves the
        /// trees as they were.
        /// </summary>
        private bool LoadXMLFile(string fileName)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, nothing outside the file, such as an external DTD or entity,
                // is fetched during loading.
                doc.XmlResolver = null;
                // This is set first so the path helpers used below resolve against this manifest.
                // It stays set even if the load later fails.
                projectFileName = fileName;
                FileInfo fi = new FileInfo(projectFileName);
                StreamReader sr = fi.OpenText();
                string fileContents = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                // Rewrites the older "<?xml:stylesheet" form of the stylesheet instruction to
                // "<?xml-stylesheet" in the text before parsing.
                fileContents = fileContents.Replace("<?xml:stylesheet", "<?xml-stylesheet");
                doc.LoadXml(fileContents);

                if ((null != doc) && (null != doc.DocumentElement))
                {
                    // For system, type and Id, the "ha"-prefixed attribute wins; the plain name is
                    // read only when the prefixed one is missing or empty. Title has no prefixed
                    // form.
                    _haProjectInfo.Title = doc.DocumentElement.GetAttribute("title");
                    _haProjectInfo.System = doc.DocumentElement.GetAttribute("hasystem");
                    if (_haProjectInfo.System == string.Empty)
                    {
                        _haProjectInfo.System = doc.DocumentElement.GetAttribute("system");
                    }
                    _haProjectInfo.Type = doc.DocumentElement.GetAttribute("hatype");
                    if (_haProjectInfo.Type == string.Empty)
                    {
                        _haProjectInfo.Type = doc.DocumentElement.GetAttribute("type");
                    }
                    _haProjectInfo.Id = doc.DocumentElement.GetAttribute("haid");
                    if (_haProjectInfo.Id == string.Empty)
                    {
                        _haProjectInfo.Id = doc.DocumentElement.GetAttribute("id");
                    }

                    frmHAPMetadata hapMetadata = new frmHAPMetadata(_haProjectInfo.Title, _haProjectInfo.Id);
                    if (hapMetadata.ShowDialog(this) == DialogResult.OK)
                    {
                        CloseAndRemoveAll();

                        // Both lists are read by position: the first root child must be filerefs
                        // and the second contents, as save writes them. ChildNodes also counts
                        // comments, and an index past the end gives null, which the deserializers
                        // ignore.
                        DeserializeFileRefNode(doc.DocumentElement.ChildNodes[0] as XmlElement, treeFiles.Nodes[0]);
                        DeserializeBookmarkNode(doc.DocumentElement.ChildNodes[1] as XmlElement, treeBookmarks.Nodes[0]);
                        if (treeBookmarks.Nodes[0].Nodes.Count == 0)
                        {
                            // When the manifest has no outline, every PDF under its folder,
                            // subfolders included, is added instead. AddFileToTree reselects files
                            // that are already in the tree rather than adding them again.
                            FileInfo[] pdfs = fi.Directory.GetFiles("*.pdf", SearchOption.AllDirectories);
                            prgProgress.Minimum = 0;
                            prgProgress.Maximum = pdfs.Length;
                            prgProgress.Value = 0;

                            Cursor c = Cursor.Current;
                            Cursor.Current = Cursors.WaitCursor;
                            for (int i = 0; i < pdfs.Length; i++)
                            {
                                // The bar steps before each file, so it reaches Maximum on the
                                // last file, and is then reset to 0.
                                prgProgress.Value++;
                                AddFileToTree(pdfs[i].FullName, i < MAX_FILES_OPEN);
                            }
                            prgProgress.Value = 0;
                            Cursor.Current = c;
                        }

                        // The freshly loaded state counts as saved, including any files added by
                        // the folder scan.
                        NeedsSave = false;
                    }
                }
                else
                {
                    MessageBox.Show(this, "Couldn't load project file!", "Package Viewer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                doc = null;
            }
            catch (Exception xmle)
            {
                MessageBox.Show(this, "Exception loading project file!", "Package Viewer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                log(xmle.ToString());
                return false;
            }

            return true;
        }

        private void newXMLFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Offers to save first; Cancel, or a save that did not finish, stops here.
            if (saveIfRequired("If you start a new project now changes to your current project will be lost, do you want to save your changes now?") == DialogResult.Cancel)
            {
                return;
            }

            // Yes leads into the open flow, which clears the workspace itself. No shows an empty
            // metadata dialog, and only OK clears the workspace.
            if (MessageBox.Show(this, "When toolkit opens, it should ask if you have the XML file from WELLATOR and if not to ask about searching before adding new data to WELLATOR and then downloading the XML. This should prevent (or help prevent) duplication on WELLATOR", "PDF Toolkit", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                openXMLFileToolStripMenuItem_Click(sender, e);
            }
            else
            {
                frmHAPMetadata hapMetadata = new frmHAPMetadata();
                if (hapMetadata.ShowDialog(this) == DialogResult.OK)
                {
                    CloseAndRemoveAll();
                    NeedsSave = false;
                }
            }
        }

        private void importPDFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = OPEN_FOLDER;
            ofd.Filter = "PDF files (*.PDF)|*.pdf|" + "All files (*.*)|*.*";
            ofd.FilterIndex = 1;
            ofd.RestoreDirectory = true;
            if (ofd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // Opens a tab for the chosen file. The project is then marked unsaved even if the
                // file was skipped or was already listed.
                AddFileToTree(ofd.FileName);
                NeedsSave = true;
            }
        }

        private void saveXMLFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Always asks for a file name through the save dialog.
            save();
        }
        
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("Tools -> Options");
            frmOptions options = new frmOptions();
            // New options are applied only when the dialog returns OK.
            if (DialogResult.OK == options.ShowDialog(this))
            {
                ApplyOptions();
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("Help -> About");
            AboutBox ab = new AboutBox();
            ab.ShowDialog();
        }

        private void contactSupportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("Help -> Contact Support");
            try
            {
                log("Email Support");
                // Process.Start with a mailto link hands it to the default mail client. When none
                // is registered, Win32Exception is caught and a message is shown instead.
                System.Diagnostics.Process.Start("mailto:support@helpdesk.example?Subject=PDF Toolkit Support Request"); // user's default mail client
            }
            catch (System.ComponentModel.Win32Exception)
            {
                log("Email Failed, show message");
                MessageBox.Show(this, "Please send a support email to support@helpdesk.example", "PDF Toolkit", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void wellaTorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("Help -> WELLATOR");
            // Opens the help site in the default browser.
            Process.Start("http://www.helpdesk.example");
        }

        private void userGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Please download the latest version of the user manual and tutorials from WELLATOR.");
        } 
        #endregion

        #region Tree & Tab Management
        #region File Tree
        private void addFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The context menu's Add File reuses the import flow, including marking the project
            // unsaved.
            importPDFToolStripMenuItem_Click(sender, e);
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The root can't be removed. Closing the tab by the node's path first keeps tabs
            // matched to nodes. Bookmarks that point at the file keep their file names.
            if (treeFiles.SelectedNode != treeFiles.Nodes[0])
            {
                CloseTab(treeFiles.SelectedNode.Tag.ToString());
                treeFiles.SelectedNode.Remove();
                NeedsSave = true;
            }
        }

        private void showToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens or selects the tab for the selected file node.
            OpenNode(treeFiles.SelectedNode);
        }
        #endregion

        #region Bookmark Tree
        private void assignHereToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing happens when the selected tab is not a PDF tab.
            PDFTab pdft = tabs.SelectedTab as PDFTab;
            if (null == pdft)
            {
                return;
            }

            // The node's Tag is replaced by a new bookmark for the selected tab's file and the
            // current page. No caption is set here; on save, an empty caption falls back to the
            // node text.
            LogicalBookmark lbm = new LogicalBookmark();
            lbm.FileName = pdft.FileName;
            lbm.PageStart = _currentPage;

            treeBookmarks.SelectedNode.Tag = lbm;
            treeBookmarks.SelectedNode.ImageIndex = (int)ImageIndex.BookmarkAssigned;
            treeBookmarks.SelectedNode.SelectedImageIndex = (int)ImageIndex.BookmarkAssigned;
            NeedsSave = true;
        }

        private void unAssignToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With a null Tag the node is saved with its text as the title and no file or pages.
            treeBookmarks.SelectedNode.Tag = null;
            treeBookmarks.SelectedNode.ImageIndex = (int)ImageIndex.BookmarkUnassigned;
            treeBookmarks.SelectedNode.SelectedImageIndex = (int)ImageIndex.BookmarkUnassigned;
            NeedsSave = true;
        }

        private void insertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Until it is renamed, the node has no Tag, so save writes the placeholder text as its
            // title.
            TreeNode newNode = new TreeNode();
            newNode.Text = "Please enter Bookmark title";
            newNode.ImageIndex = (int)ImageIndex.BookmarkUnassigned;
            newNode.SelectedImageIndex = (int)ImageIndex.BookmarkUnassigned;

            if (null != treeBookmarks.SelectedNode)
            {
                // The new node goes inside the selection when the selection is expanded or is the
                // root; otherwise it goes right after it among its siblings. With nothing selected
                // it goes under the root.
                if (treeBookmarks.SelectedNode.IsExpanded || (treeBookmarks.SelectedNode.Parent == null))
                {
                    treeBookmarks.SelectedNode.Nodes.Add(newNode);
                    treeBookmarks.SelectedNode.Expand();
                }
                else
                {
                    treeBookmarks.SelectedNode.Parent.Nodes.Insert(treeBookmarks.SelectedNode.Index + 1, newNode);
                }
            }
            else
            {
                treeBookmarks.Nodes[0].Nodes.Add(newNode);
                treeBookmarks.Nodes[0].Expand();
            }

            newNode.BeginEdit();
            NeedsSave = true;
        }

        private void insertSplitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same placement as Insert, but with the dash caption, the split icon and no
            // Tag. Save writes it as a section titled with the dash, which loading turns back into
            // a split marker.
            TreeNode newNode = new TreeNode();
            newNode.Text = MANUAL_SPLIT_MARKER_CAPTION;
            newNode.ImageIndex = (int)ImageIndex.Split;
            newNode.SelectedImageIndex = (int)ImageIndex.Split;

            if (null != treeBookmarks.SelectedNode)
            {
                if (treeBookmarks.SelectedNode.IsExpanded || (treeBookmarks.SelectedNode.Parent == null))
                {
                    treeBookmarks.SelectedNode.Nodes.Add(newNode);
                    treeBookmarks.SelectedNode.Expand();
                }
                else
                {
                    treeBookmarks.SelectedNode.Parent.Nodes.Insert(treeBookmarks.SelectedNode.Index + 1, newNode);
                }
            }
            else
            {
                treeBookmarks.Nodes[0].Nodes.Add(newNode);
                treeBookmarks.Nodes[0].Expand();
            }

            NeedsSave = true;
        }

        private void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveBookmark(Direction.Up);
        }

        private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveBookmark(Direction.Down);
        }

        private void indentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveBookmark(Direction.In);
        }

        private void outdentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveBookmark(Direction.Out);
        }

        /// <summary>
        /// Moves the node only relative to its parent, so the root, which has no parent, never
        /// moves. Each move removes and reinserts the node, then reselects it so later moves act on
        /// the same node. For example, with A holding B and C, indenting C gives A holding B, and B
        /// holding C. Up on the first child and Down on the last child change nothing.
        /// </summary>
        private void MoveBookmark(Direction dir)
        {
            TreeNode node = this.treeBookmarks.SelectedNode;
            if (null == node)
            {
                return;
            }

            TreeNode parent = node.Parent;
            if (null != parent)
            {
                int index = parent.Nodes.IndexOf(node);

                switch (dir)
                {
                    case Direction.Up:
                        if (index > 0)
                        {
                            parent.Nodes.Remove(node);
                            parent.Nodes.Insert(index - 1, node);
                            this.treeBookmarks.SelectedNode = node;
                        }
                        break;
                    case Direction.Down:
                        if (index < (parent.Nodes.Count - 1))
                        {
                            parent.Nodes.Remove(node);
                            parent.Nodes.Insert(index + 1, node);
                            this.treeBookmarks.SelectedNode = node;
                        }
                        break;
                    case Direction.Out:
                        if (null != parent.Parent)
                        {
                            parent.Nodes.Remove(node);
                            // The parent's index is read from the grandparent's list, which
                            // removing the node from the parent does not change, so the node lands
                            // right after its old parent.
                            parent.Parent.Nodes.Insert(parent.Parent.Nodes.IndexOf(parent) + 1, node);
                            this.treeBookmarks.SelectedNode = node;
                        }
                        break;
                    case Direction.In:
                        if (index > 0)
                        {
                            parent.Nodes.Remove(node);
                            // After the removal, index - 1 still names the sibling that was above
                            // the node, because only later items shift.
                            parent.Nodes[index - 1].Nodes.Add(node);
                            this.treeBookmarks.SelectedNode = node;
                        }
                        break;
                }

                // Any call on a node with a parent marks the project unsaved, even when nothing
                // moved.
                NeedsSave = true;
            }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Removes the node together with all its children; the root is protected.
            if (treeBookmarks.SelectedNode != treeBookmarks.Nodes[0])
            {
                treeBookmarks.SelectedNode.Remove();
                NeedsSave = true;
            }
        }

        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Starts editing the label of any node except the root; AfterLabelEdit then applies
            // the new text.
            if (treeBookmarks.SelectedNode != treeBookmarks.Nodes[0])
            {
                treeBookmarks.SelectedNode.BeginEdit();
            }
        }

        private void showToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // A node with no parent at index 0 is the bookmark root, and it shows the metadata
            // dialog with the current title and Id. The dialog's result is not read here; other
            // nodes open through OpenNode.
            if ((treeBookmarks.SelectedNode.Parent == null) && (treeBookmarks.SelectedNode.Index == 0))
            {
                frmHAPMetadata hapMetadata = new frmHAPMetadata(_haProjectInfo.Title, _haProjectInfo.Id);
                hapMetadata.ShowDialog(this);
            }
            else
            {
                OpenNode(treeBookmarks.SelectedNode);
            }
        }
        #endregion

        #region Tabs
        private void SelectOrOpenTab(string fileName)
        {
            // Reuses an open tab for the file, otherwise opens a new one.
            if (!SelectTab(fileName))
            {
                OpenTab(fileName);
            }
        }

        private PDFTab FindTab(string fileName)
        {
            // Compares each tab's Tag text with the file name exactly, case included. It returns
            // null when the matching page is not a PDFTab.
            foreach (TabPage tabPage in tabs.TabPages)
            {
                if (tabPage.Tag.ToString() == fileName)
                {
                    return (tabPage as PDFTab);
                }
            }

            return null;
        }

        private bool SelectTab(string fileName)
        {
            // Returns whether a tab for the file was found and made current.
            PDFTab pdfTab = FindTab(fileName);
            if (null != pdfTab)
            {
                tabs.SelectedTab = pdfTab;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Always opens a new tab, even if one for the file already exists, so callers check with
        /// SelectTab first. It returns false only for an empty name.
        /// </summary>
        private bool OpenTab(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            Cursor cur = Cursor;
            Cursor = Cursors.WaitCursor;

            FileInfo fi = new FileInfo(fileName);
            PDFTab pdfTab = new PDFTab();

            // The log and page handlers are attached before Init, so anything the tab reports
            // while loading reaches the form.
            pdfTab.Log += new LogEventHandler(delegate(object sender, StringEventArgs e)
            {
                log(e.StringValue);
            });

            pdfTab.PageChanged += new PageChangedEventHandler(delegate(object sender, PageChangedEventArgs e)
            {
                pageLocation(e.SelectedPage, e.TotalPages);
            });

            pdfTab.Init(fi);

            // Adding and then selecting the tab raises SelectedIndexChanged, which updates the
            // title and the page label.
            tabs.TabPages.Add(pdfTab);
            tabs.SelectedTab = pdfTab;

            Cursor = cur;

            return true;
        }
        #endregion

        #region Bookmark Tree Management

        /// <summary>
        /// Walks a subtree and turns relative bookmark file names into full paths, using the folder
        /// of the nearest ancestor whose Tag is a string path. A name is replaced only when the
        /// combined file exists; otherwise it is left as it was.
        /// </summary>
        private void RelinkBookmarks(TreeNode n)
        {
            if (n.Tag is LogicalBookmark)
            {
                TreeNode parent = null;
                LogicalBookmark lbm = n.Tag as LogicalBookmark;

                string newLocation = lbm.FileName;
                // A bookmark with no file name ends the walk at that node, so its children are not
                // visited.
                if (null == lbm.FileName)
                {
                    return;
                }

                if (!newLocation.Contains(":"))
                {
                    parent = n;
                    while ((null != parent) && !(parent.Tag is string))
                    {
                        parent = parent.Parent;
                    }

                    if (null != parent)
                    {
                        string parentDir = Path.GetDirectoryName(parent.Tag.ToString());
                        // Builds the candidate path from the ancestor file's folder, a separator
                        // and the relative name.
                        FileInfo fi = new FileInfo(parentDir + Path.DirectorySeparatorChar + newLocation);
                        if (fi.Exists)
                        {
                            newLocation = fi.FullName;
                        }
                    }
                }
                else
                {
                    newLocation = lbm.FileName;
                }

                if (!string.IsNullOrEmpty(newLocation))
                {
                    lbm.FileName = newLocation;
                    n.Tag = lbm;
                }
            }

            foreach (TreeNode child in n.Nodes)
            {
                RelinkBookmarks(child);
            }
        }

        /// <summary>
        /// Builds a node for the bookmark and, recursively, for all its Children. The node is added
        /// to the parent only after its subtree is complete. The icon shows the bookmark as
        /// assigned when its start page is above zero, whether or not it has a file.
        /// </summary>
        private void AddBookmarkChildren(LogicalBookmark bm, TreeNode parent)
        {
            TreeNode child = new TreeNode();
            child.Text = bm.Caption;

            child.Tag = bm;
            if (bm.PageStart > 0)
            {
                child.ImageIndex = (int)ImageIndex.BookmarkAssigned;
                child.SelectedImageIndex = (int)ImageIndex.BookmarkAssigned;
            }
            else
            {
                child.ImageIndex = (int)ImageIndex.BookmarkUnassigned;
                child.SelectedImageIndex = (int)ImageIndex.BookmarkUnassigned;
            }

            foreach (LogicalBookmark childBM in bm.Children)
            {
                AddBookmarkChildren(childBM, child);
            }

            parent.Nodes.Add(child);
        }
        #endregion

        /// <summary>
        /// Removes and disposes the first tab whose Tag text equals the name, and returns whether
        /// one was found. Returning right after the removal stops the loop from going on over a
        /// collection that has just changed.
        /// </summary>
        private bool CloseTab(string fileName)
        {
            foreach (TabPage tabPage in tabs.TabPages)
            {
                if (tabPage.Tag.ToString() == fileName)
                {
                    tabs.TabPages.Remove(tabPage);
                    tabPage.Dispose();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A file node, whose Tag is a string path, opens its tab. A bookmark node resolves its
        /// file, stores the resolved path back in the bookmark, opens the tab and jumps to the
        /// start page. Nodes with no Tag, such as split markers and the root, do nothing.
        /// </summary>
        private void OpenNode(TreeNode theNode)
        {
            if (null != theNode.Tag)
            {
                TreeNode parent = null;
                if (theNode.Tag is string)
                {
                    SelectOrOpenTab(theNode.Tag.ToString()); // theNode.Tag is the file name
                }
                else if (theNode.Tag is LogicalBookmark)
                {
                    LogicalBookmark lbm = theNode.Tag as LogicalBookmark;
                    string file = lbm.FileName;
                    if (null == lbm.FileName)
                    {
                        return;
                    }

                    // if it is a relative file, build the absolute
                    // file name
                    if (!file.Contains(":"))
                    {
                        // Looks for the nearest ancestor holding a file path; if there is none,
                        // the manifest's folder is used. For example, docs\a.pdf with the manifest
                        // in C:\pkg becomes C:\pkg\docs\a.pdf when that file exists. If it does
                        // not exist, the name stays relative.
                        parent = theNode;
                        while ((null != parent) && !(parent.Tag is string))
                        {
                            parent = parent.Parent;
                        }

                        FileInfo fi = null;
                        if (null != parent)
                        {
                            fi = new FileInfo(Path.Combine(Path.GetDirectoryName(parent.Tag.ToString()), file));
                            if (fi.Exists)
                            {
                                file = fi.FullName;
                            }
                        }
                        else
                        {
                            fi = new FileInfo(Path.Combine(Path.GetDirectoryName(projectFileName), file));
                            if (fi.Exists)
                            {
                                file = fi.FullName;
                            }
                        }
                    }
                    else
                    {
                        file = lbm.FileName;
                    }

                    if (!string.IsNullOrEmpty(file))
                    {
                        // The resolved name is kept, so later opens skip the lookup, and save
                        // strips the manifest folder off again.
                        lbm.FileName = file;
                        theNode.Tag = lbm;
                        SelectOrOpenTab(file);
                        PDFTab pdfTab = FindTab(file);
                        if (null != pdfTab)
                        {
                            // The tab is found again by the resolved name and then jumps to the
                            // bookmark's start page.
                            pdfTab.SelectPage(lbm.PageStart);
                        }
                    }
                }
            }
        }

        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Ctrl+Tab anywhere in the form moves to the next tab.
            if ((e.KeyCode == Keys.Tab) && (e.Modifiers == Keys.Control))
            {
                tabs.SelectedIndex++;
            }
        }

        private void tabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (null != tabs.SelectedTab)
            {
                // A non-PDF tab shows as page 0 of 0. When the last tab closes and no tab is
                // selected, the title and page label keep their old values.
                int pageSelected = 0;
                int pageCount = 0;
                PDFTab pdfTab = tabs.SelectedTab as PDFTab;
                if (null != pdfTab)
                {
                    pageSelected = pdfTab.PageSelected;
                    pageCount = pdfTab.PageCount;
                }
                docChanged(tabs.SelectedTab.Text, pageSelected, pageCount);
            }
        }

        private void closeSelectedTabToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closes the selected tab only. Its file node stays in the tree and can open the file
            // again.
            TabPage tabToClose = tabs.SelectedTab;
            tabs.TabPages.Remove(tabToClose);
            tabToClose.Dispose();
        }

        private void closeAllTabsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Runs backwards so removal does not shift the tabs still to be closed. File nodes are
            // left in place.
            for (int i = (tabs.TabPages.Count - 1); i >= 0; i--)
            {
                TabPage tabToClose = tabs.TabPages[i];
                tabs.TabPages.RemoveAt(i);
                tabToClose.Dispose();
            }
        }

        private void treeBookmarks_DragDrop(object sender, DragEventArgs e)
        {
            // The drop point comes in screen coordinates and is converted to the tree's own
            // coordinates to find the node under it.
            Point p = this.treeBookmarks.PointToClient(new Point(e.X, e.Y));
            TreeNode n = this.treeBookmarks.GetNodeAt(p);

            // Dropping on a node nests the copy inside it; dropping elsewhere puts it under the
            // root. A dragged node with a file icon contributes only its child nodes, not itself.
            TreeNode addNode = CopyNode(sourceNode);

            if (null != n)
            {
                if ((sourceNode.ImageIndex == (int)ImageIndex.PDFFile) || (sourceNode.ImageIndex == (int)ImageIndex.PDFFileWithText)) // FileRef/PDFFile
                {
                    foreach (TreeNode child in addNode.Nodes)
                    {
                        n.Nodes.Add(child);
                    }
                }
                else
                {
                    n.Nodes.Add(addNode);
                }
                n.Expand();

                treeBookmarks.Invalidate();
            }
            else
            {
                if ((sourceNode.ImageIndex == (int)ImageIndex.PDFFile) || (sourceNode.ImageIndex == (int)ImageIndex.PDFFileWithText)) // FileRef/PDFFile
                {
                    foreach (TreeNode child in addNode.Nodes)
                    {
                        treeBookmarks.Nodes[0].Nodes.Add(child);
                    }
                }
                else
                {
                    this.treeBookmarks.Nodes[0].Nodes.Add(addNode);
                }
                treeBookmarks.Nodes[0].Expand();

                treeBookmarks.Invalidate();
            }

            NeedsSave = true;
        }

        private void treeBookmarks_DragOver(object sender, DragEventArgs e)
        {
            // Any drag over the bookmark tree is offered as a copy, whatever data it carries.
            e.Effect = DragDropEffects.Copy;
        }

        private void treeFiles_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The root can't be dragged. The dragged node is kept in sourceNode for the drop
            // handler.
            if (e.Item != this.treeFiles.Nodes[0])
            {
                this.sourceNode = e.Item as TreeNode;
                DoDragDrop(e.Item, DragDropEffects.Copy);
            }
        }

        private void treeBookmarks_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts every drag that enters the tree as a copy.
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Cancels the collapse event if it occurs after a double click.
        /// </summary>
        private void treeView_BeforeCollapse(object sender, TreeViewCancelEventArgs ea)
        {
            // It handles both BeforeExpand and BeforeCollapse on both trees. Only the first toggle
            // after a double click is cancelled, because the flag is cleared here.
            if (_afterDoubleClick)
            {
                ea.Cancel = true;
                _afterDoubleClick = false;
            }
        }

        /// <summary>
        /// Tells the tree view that we are not after a double-click.
        /// </summary>
        private void treeView_MouseDown(object sender, MouseEventArgs e)
        {
            // Measures the gap since the previous mouse down on either tree. For example, with a
            // 500 ms double-click time, two downs 300 ms apart set the flag.
            int duration = (int)(DateTime.Now.Subtract(_lastMouseDown).TotalMilliseconds);
            _afterDoubleClick = duration < SystemInformation.DoubleClickTime;
            _lastMouseDown = DateTime.Now;
        }
        #endregion // Tree & Tabs

        private void tabs_MouseClick(object sender, MouseEventArgs e)
        {
            // A middle click closes the tab whose header contains the pointer.
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                for (int i = 0; i < tabs.TabCount; i++)
                {
                    if (tabs.GetTabRect(i).Contains(new Point(e.X, e.Y)))
                    {
                        TabPage tabToClose = tabs.TabPages[i];
                        tabs.TabPages.RemoveAt(i);
                        tabToClose.Dispose();
                    }
                }
            }
        }

        private void treeFiles_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Opens the node; the double-click handling cancels the expand or collapse that would
            // go with it.
            OpenNode(e.Node);
        }

        private void treeBookmarks_KeyDown(object sender, KeyEventArgs e)
        {
            // F12 only writes a line to the console.
            if (e.KeyCode == Keys.F12)
            {
                Console.WriteLine("Debug");
            }

            // Enter opens the selected bookmark, as a double click does.
            if (e.KeyCode == Keys.Return)
            {
                OpenNode(treeBookmarks.SelectedNode);
            }
        }

        private void treeBookmarks_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Acts on the tree's selected node: the root shows the metadata dialog, and other
            // nodes open through OpenNode.
            if ((treeBookmarks.SelectedNode.Parent == null) && (treeBookmarks.SelectedNode.Index == 0))
            {
                frmHAPMetadata hapMetadata = new frmHAPMetadata(_haProjectInfo.Title, _haProjectInfo.Id);
                hapMetadata.ShowDialog(this);
            }
            else
            {
                OpenNode(treeBookmarks.SelectedNode);
            }
        }

        private void treeBookmarks_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Every finished label edit marks the project unsaved.
            NeedsSave = true;

            // Renaming to the dash turns the node into a split marker and drops its bookmark, so
            // it saves with the dash as its title.
            if (e.Label == MANUAL_SPLIT_MARKER_CAPTION)
            {
                e.Node.ImageIndex = (int)ImageIndex.Split;
                e.Node.SelectedImageIndex = (int)ImageIndex.Split;
                e.Node.Tag = null;
            }
            else
            {
                LogicalBookmark lbm = e.Node.Tag as LogicalBookmark;
                if (null != lbm)
                {
                    // An existing bookmark keeps its file and pages and only takes the new
                    // caption, and its icon is set to assigned even when it has no file.
                    lbm.Caption = e.Label;
                    e.Node.ImageIndex = (int)ImageIndex.BookmarkAssigned;
                    e.Node.SelectedImageIndex = (int)ImageIndex.BookmarkAssigned;

                    return;
                }

                // A node without a Tag gets a new bookmark holding only the caption, with the
                // unassigned icon.
                lbm = new LogicalBookmark();
                lbm.Caption = e.Label;
                e.Node.Tag = lbm;
                e.Node.ImageIndex = (int)ImageIndex.BookmarkUnassigned;
                e.Node.SelectedImageIndex = (int)ImageIndex.BookmarkUnassigned;
            }
        }

        private void packageForWELLATORToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void sp_ProgressChanged(object sender, ZippedPackage.TypedEventArgs<double> args)
        {
            try
            {
                // Integer division keeps only the whole hundreds of the current value and replaces
                // the rest with the reported value. For example, Value 237 and args.Value 40 give
                // 237 / 100 = 2, then 2 * 100 = 200, then 200 + 40 = 240.
                prgProgress.Value = ((prgProgress.Value / 100) * 100) + (int)args.Value;
                prgProgress.Invalidate();
            }
            catch { }// Sometimes this happens if we are on a slightly different thread and the value changed since the last report
        }

        private void sp_OperationChanged(object sender, ZippedPackage.TypedEventArgs<string> args)
        {
            // Each operation name reported by the package goes through the Status setter, so it is
            // both shown and logged.
            Status = args.Value;
        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // This runs only once FormClosing has let the close through. PDFNet is shut down
            // after the tabs' documents are closed and the extract folder is deleted.
            CleanupTempDirectory();
            pdftron.PDFNet.Terminate();
        }

        private void CleanupTempDirectory()
        {
            // Trees and tabs are cleared first, and the tabs are disposed, before the extract
            // folder is deleted with all its contents.
            CloseAndRemoveAll();

            if (this._tempDirInfo != null && this._tempDirInfo.Exists)
            {
                this._tempDirInfo.Delete(true);
            }
        }
    }
}
