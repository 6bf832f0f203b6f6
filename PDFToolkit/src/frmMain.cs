/*
 * Runs the main window of a tool that gathers PDF files and a bookmark outline pointing at their
 * pages, saves and reopens that project as XML, and packages it for upload. A project is a
 * documentset root holding filerefs, read from treeFiles, and contents, read from treeBookmarks.
 * Bookmark nodes carry a LogicalBookmark naming a file and start page; file nodes carry the full
 * path as a string. Viewing happens in PDFTab tabs, whose page-change events keep _currentPage,
 * which Assign Here stores in the selected bookmark. Packaging runs in a fixed order:
 * AddAllFilesToFile merges every referenced file once into one document, recording page offsets
 * and manual split points, and SplitFile cuts that document into parts under the size limit. The
 * outline is then remapped to part files for Contents.pdf, an XML index, text files and a JSON
 * tree, and ZippedPackage writes the package. These steps share the form's fields instead of
 * passing results, so their order matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using pdftron;
using pdftron.PDF;
using pdftron.SDF;
using System.Xml;
using System.Diagnostics;
using Cydaria.Packaging;
using Cydaria.Packaging.Viewer;
using System.Security.Cryptography;
using System.Threading;

namespace PDF_Toolkit
{
    public partial class frmMain : Form
    {
        const double SINGLE_PAGE_FILE_LIMIT = 5 * 1024 * 1024;
        const double FILE_LIMIT_MB = 5;
        /// <summary>
        /// Size limit for one part file in bytes, 5 × 1024 × 1024 = 5,242,880. SplitFile compares
        /// the size of a trial save of the pending pages against it, while FILE_LIMIT_MB only
        /// supplies the number shown in the error message.
        /// </summary>
        const double FILE_LIMIT = 5 * 1024 * 1024;
        /// <summary>
        /// Bookmark caption that marks a node as a manual split point rather than a section.
        /// Loading, label editing, packaging and contents building all recognise split markers by
        /// this exact text.
        /// </summary>
        private const string MANUAL_SPLIT_MARKER_CAPTION = "-";
        /// <summary>
        /// When a project is loaded or a folder is scanned, only the first 10 files get a viewer
        /// tab; the rest are checked for text without opening a tab.
        /// </summary>
        private const int MAX_FILES_OPEN = 10;

        /// <summary>
        /// Full path of the project XML. It is empty until a name is chosen, and while it is empty
        /// save writes nothing. Relative file names in the project are resolved against its folder.
        /// </summary>
        string projectFileName = string.Empty;
        /// <summary>
        /// Title, system, type and id written on the project's root element; the Id also names the
        /// temp folder, the part files and the package.
        /// </summary>
        ProjectInfo _haProjectInfo = new ProjectInfo();
        /// <summary>
        /// Set by treeView_MouseDown when two presses come within the system double-click time. The
        /// next BeforeExpand or BeforeCollapse is then cancelled and the flag cleared, so
        /// double-clicking a node to open it does not also toggle it.
        /// </summary>
        bool _afterDoubleClick;
        bool _needsSave;
        /// <summary>
        /// Page last reported by the active tab, 1-based as shown in the status bar; Assign Here
        /// stores it as the bookmark's start page.
        /// </summary>
        int _currentPage = 1;
        bool _toolkitFileLoaded;
        /// <summary>
        /// Height in pixels the log panel gets when shown: the splitter of splitContainer1 is
        /// placed at its height minus 100.
        /// </summary>
        const int LOG_HEIGHT = 100;
        /// <summary>
        /// Node from treeFiles being dragged, stored by treeFiles_ItemDrag; treeBookmarks_DragDrop
        /// copies from this field rather than from the drag data.
        /// </summary>
        TreeNode sourceNode = null;
        /// <summary>
        /// Outline built by AddAllFilesToFile during packaging, with start pages as 1-based pages
        /// of the merged document. Its first child stands for the Bookmarks root node.
        /// </summary>
        LogicalBookmark _root = null;
        /// <summary>
        /// Copy of _root made after splitting, with part file names and pages within each part.
        /// Contents building adds continuation entries to it, and its JSON becomes
        /// bookmarktree.json.
        /// </summary>
        LogicalBookmark _postSplitBookmarks = null;
        /// <summary>
        /// 1-based merged-document pages that begin each part after the first, in ascending order.
        /// SplitFile fills the list and WhichPart reads it; n entries mean n + 1 parts.
        /// </summary>
        List<int> _partStartPages = null;
        /// <summary>
        /// Working folder for one packaging run, under the options temp folder, then PDF_Toolkit,
        /// then the project Id. It is deleted after the package is written or when splitting fails.
        /// </summary>
        DirectoryInfo _tempDir = null;
        /// <summary>
        /// Index XML for the package, built alongside Contents.pdf. _postSplitFileRefs and
        /// _postSplitContents are its two child elements, in that order, and
        /// ConvertBookmarksIntoContents adds its sections under the second.
        /// </summary>
        XmlDocument _postSplitXml = null;
        XmlElement _postSplitFileRefs = null;
        XmlElement _postSplitContents = null;
        /// <summary>
        /// Folder the Open dialog starts in: the folder holding the running executable.
        /// </summary>
        string OPEN_FOLDER = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
        /// <summary>
        /// Set when packaging visits a split-marker node. The next node that names a file clears it
        /// and records a split before that bookmark's merged page.
        /// </summary>
        bool _previousWasSplit = false;
        /// <summary>
        /// Time of the previous mouse press in either tree, compared with the next press to detect
        /// a double-click.
        /// </summary>
        DateTime _lastMouseDown = DateTime.Now;
        /// <summary>
        /// Set by AddFileToTree when a file has no text. Callers show one warning after a batch of
        /// files and then clear it, so a load with several such files warns once.
        /// </summary>
        bool _nonOCRedFile = false;
        /// <summary>
        /// Working value shared by SetEndBookmarks and FindEndBookmark: the end page found so far
        /// for the bookmark being processed.
        /// </summary>
        int _endOfBookmark = 0;

        /// <summary>
        /// PDFDoc per resolved file path opened during packaging. AddAllFilesToFile treats a
        /// present key as an already merged file, so the dictionary must be emptied before each
        /// run.
        /// </summary>
        Dictionary<string, PDFDoc> docs = new Dictionary<string, PDFDoc>();
        /// <summary>
        /// Number of merged pages that came before each file's pages, so page p of the file is
        /// merged page start + p. A first file of 10 pages gets 0 and a second file gets 10, which
        /// makes the second file's page 3 merged page 13.
        /// </summary>
        Dictionary<string, int> startPageRef = new Dictionary<string, int>();
        /// <summary>
        /// Last merged page of each file, its start plus its page count: 10 and 15 for a 10-page
        /// file followed by a 5-page one. SetEndBookmarks uses it as the default end of a bookmark.
        /// </summary>
        Dictionary<string, int> endPageRef = new Dictionary<string, int>();
        string _lastFileName = "";
        int _lastPage = -1;

        /// <summary>
        /// Merged-document pages, 1-based, at which SplitFile must begin a new part regardless of
        /// size.
        /// </summary>
        List<int> _manualSplit = new List<int>();

        /// <summary>
        /// Positions in the ilIcons image list. The icon doubles as a node kind: MoveFile and the
        /// bookmark drag-drop treat PDFFile and PDFFileWithText nodes as files, so the values must
        /// match the image list order.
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

        /// <summary>
        /// Up and Down swap a node with a neighbouring sibling. In makes it the last child of its
        /// previous sibling, and Out moves it to just after its parent in the grandparent's list.
        /// </summary>
        enum Direction
        {
            Up,
            Down,
            In,
            Out
        }

        public frmMain()
        {
            InitializeComponent();
            // Mono first lays out the status strip before its spring label has a width, which
            // leaves the strip taller than its panel and the status out of sight; setting the
            // width again lays it out anew.
            lblStatus.Width = lblStatus.Width;
            // Applies the saved layout and log visibility before the form is first shown.
            this.ApplyOptions();
            this.NeedsSave = false;
            // Disables saving, closing, packaging, both trees and the PDF Files and Bookmarks
            // menus until a project is opened or created.
            this.ToolkitFileLoaded = false;
        }

        /// <summary>
        /// Handles both BeforeCollapse and BeforeExpand for both trees, cancelling only the one
        /// that follows a double-click detected in treeView_MouseDown.
        /// </summary>
        private void treeView_BeforeCollapse(object sender, TreeViewCancelEventArgs ea)
        {
            if (_afterDoubleClick)
            {
                ea.Cancel = true;
                _afterDoubleClick = false;
            }
        }

        /// <summary>
        /// Formats elapsed time with the coarsest fitting unit: 75 seconds gives "75.00 seconds",
        /// 200 seconds gives "3 minutes 20.00 seconds", and 2 hours 5 minutes 7 seconds gives "2
        /// hours 5 minutes 7.0 seconds". At 25 hours or more it falls back to TimeSpan.ToString.
        /// </summary>
        public static string FormatTimeSpan(TimeSpan span)
        {
            if (span.TotalSeconds < 90)
            {
                return string.Format("{0:0.00} seconds", span.TotalSeconds);
            }
            else if (span.TotalMinutes < 90)
            {
                return string.Format("{0:0} minutes {1:0.00} seconds",
                                     (int)span.TotalMinutes, span.Seconds);
            }
            else if (span.TotalHours < 25)
            {
                return string.Format("{0:0} hours {1:0} minutes {2:0.0} seconds",
                                     (int)span.TotalHours, span.Minutes, span.Seconds);
            }
            else
            {
                return span.ToString();
            }
        }

        /// <summary>
        /// Creates a folder and any missing ancestors, parents first. For a\b\c where only a
        /// exists, the recursion reaches a, then creates b, then c. An existing folder is left
        /// alone.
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
        /// Rebuilds the title as the tab name plus the project file name when the selected tab
        /// changes, carrying over the trailing " *" that NeedsSave keeps, then shows the page
        /// position.
        /// </summary>
        private void docChanged(string Name, int currentPage, int totalPages)
        {
            bool needsSaving = false;
            if (this.Text.EndsWith(" *"))
            {
                needsSaving = true;
            }
            this.Text = string.Format("PDF Toolkit [{0}] - {1} {2}", Name, Path.GetFileName(projectFileName), needsSaving ? "*" : "");
            pageLocation(currentPage, totalPages);
            _currentPage = currentPage;
        }

        /// <summary>
        /// Also handles each tab's PageChanged event, keeping _currentPage in step with the viewer
        /// and showing "Page n of m".
        /// </summary>
        private void pageLocation(int current, int total)
        {
            _currentPage = current;
            this.lblPage.Text = string.Format("Page {0} of {1}", current, total);
        }

        /// <summary>
        /// Keeps the flag and the title in step: true appends " *" once and false removes it, so
        /// repeated sets never add or strip more than one marker.
        /// </summary>
        bool NeedsSave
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
        /// Enabling follows the flag for every command tied to an open project, including both
        /// trees.
        /// </summary>
        bool ToolkitFileLoaded
        {
            get
            {
                return _toolkitFileLoaded;
            }
            set
            {
                _toolkitFileLoaded = value;
                saveXMLFileToolStripMenuItem.Enabled = _toolkitFileLoaded;
                closeToolkitFileToolStripMenuItem.Enabled = _toolkitFileLoaded;
                packageForWELLATORToolStripMenuItem.Enabled = _toolkitFileLoaded;
                treeBookmarks.Enabled = _toolkitFileLoaded;
                treeFiles.Enabled = _toolkitFileLoaded;
                pDFFilesToolStripMenuItem.Enabled = _toolkitFileLoaded;
                bookmarksToolStripMenuItem.Enabled = _toolkitFileLoaded;
            }
        }

        /// <summary>
        /// Saves after asking for a file name.
        /// </summary>
        private void save()
        {
            save(true);
        }

        /// <summary>
        /// A cancelled dialog keeps the current name and saves there. Only when there is no name at
        /// all is nothing written, which leaves NeedsSave as it was, and saveIfRequired reads that
        /// as a failed save. Any error while building or writing the XML is shown and logged, also
        /// leaving NeedsSave set.
        /// </summary>
        private void save(bool showDialog)
        {
            if (showDialog)
            {
                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.FileName = Path.GetFileName(projectFileName);
                if (projectFileName != string.Empty)
                {
                    saveFileDialog1.InitialDirectory = Path.GetDirectoryName(projectFileName);
                }
                saveFileDialog1.Filter = "XML files (*.XML)|*.xml";
                saveFileDialog1.FilterIndex = 1;
                saveFileDialog1.RestoreDirectory = true;

                if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
                {
                    if (saveFileDialog1.FileName != string.Empty)
                    {
                        this.projectFileName = saveFileDialog1.FileName;
                    }
                }
            }

            try
            {
                if (this.projectFileName != string.Empty)
                {

                    XmlDocument doc = new XmlDocument();
                    XmlElement xroot = doc.CreateElement("documentset");
                    xroot.SetAttribute("title", _haProjectInfo.Title);
                    // An empty System or Type falls back to WELLATOR or REPORT, the same defaults
                    // as ProjectInfo.
                    xroot.SetAttribute("system", string.IsNullOrEmpty(_haProjectInfo.System) ? "WELLATOR" : _haProjectInfo.System);
                    xroot.SetAttribute("type", string.IsNullOrEmpty(_haProjectInfo.Type) ? "REPORT" : _haProjectInfo.Type);
                    xroot.SetAttribute("id", _haProjectInfo.Id);
                    doc.AppendChild(xroot);

                    // Filerefs must be appended before contents: opening takes the root's first
                    // child as the file list and its second as the outline, by position.
                    SerializeFileRefNode(null, xroot);
                    SerializeBookmarkNode(null, xroot);

                    doc.Save(this.projectFileName);
                    this.NeedsSave = false;
                    this.ToolkitFileLoaded = true;
                    // Resets the title to the project name, dropping any tab name that docChanged
                    // had put there.
                    this.Text = string.Format("PDF Toolkit - {0}", Path.GetFileName(this.projectFileName));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Exception saving project file!", "PDF Toolkit", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.log(ex.ToString());
            }
        }

        /// <summary>
        /// Builds one fileref element, with size in bytes and date as yyyy-MM-dd; the project save
        /// and the package index both use it.
        /// </summary>
        XmlElement CreateFile(XmlDocument doc, string Name, string Type, string Size, string Date)
        {
            XmlElement fileNode = doc.CreateElement("fileref");
            fileNode.SetAttribute("name", Name);
            fileNode.SetAttribute("type", Type);
            fileNode.SetAttribute("size", Size);
            fileNode.SetAttribute("date", Date);

            return fileNode;
        }

        /// <summary>
        /// Builds one section element, leaving out each attribute whose value is null.
        /// </summary>
        XmlElement CreateSection(XmlDocument doc, string Title, string Level, string File, string StartPage, string EndPage)
        {
            XmlElement bm = doc.CreateElement("section");
            if (Title != null) bm.SetAttribute("title", Title);
            if (Level != null) bm.SetAttribute("level", Level);
            if (File != null) bm.SetAttribute("file", File);
            if (StartPage != null) bm.SetAttribute("startpage", StartPage);
            if (EndPage != null) bm.SetAttribute("endpage", EndPage);

            return bm;
        }

        /// <summary>
        /// Rebuilds the bookmark tree from nested section elements, depth first: each node's
        /// children are built before the node is added under n. A non-numeric startpage or endpage
        /// makes Int32.Parse throw, which the open handler catches and reports.
        /// </summary>
        private void DeserializeBookmarkNode(XmlElement parent, TreeNode n)
        {
            if (parent != null)
            {
                XmlElement el = null;
                foreach (var node in parent.ChildNodes)
                {
                    el = node as XmlElement;
                    if (el != null && el.Name == "section")
                    {
                        TreeNode tn = new TreeNode();
                        tn.Text = el.GetAttribute("title");
                        LogicalBookmark lb = new LogicalBookmark();
                        lb.Caption = tn.Text;
                        if (el.HasAttribute("file"))
                        {
                            lb.FileName = el.GetAttribute("file");
                        }
                        if (el.HasAttribute("startpage"))
                        {
                            lb.PageStart = Int32.Parse(el.GetAttribute("startpage"));
                        }
                        if (el.HasAttribute("endpage"))
                        {
                            lb.PageEnd = Int32.Parse(el.GetAttribute("endpage"));
                        }
                        tn.Tag = lb;
                        // Icon rules: a file plus a start page means assigned. The caption "-"
                        // (MANUAL_SPLIT_MARKER_CAPTION) marks a split. A caption starting with the
                        // Id, as the package title entry does, also counts as assigned.
                        if (!String.IsNullOrEmpty(lb.FileName) && lb.PageStart > 0)
                        {
                            tn.ImageIndex = (int)ImageIndex.BookmarkAssigned;
                            tn.SelectedImageIndex = (int)ImageIndex.BookmarkAssigned;
                        }
                        else if (tn.Text == MANUAL_SPLIT_MARKER_CAPTION)
                        {
                            tn.ImageIndex = (int)ImageIndex.Split;
                            tn.SelectedImageIndex = (int)ImageIndex.Split;
                        }
                        else if (!string.IsNullOrEmpty(_haProjectInfo.Id) && lb.Caption.StartsWith(_haProjectInfo.Id))
                        {
                            tn.ImageIndex = (int)ImageIndex.BookmarkAssigned;
                            tn.SelectedImageIndex = (int)ImageIndex.BookmarkAssigned;
                        }
                        else
                        {
                            tn.ImageIndex = (int)ImageIndex.BookmarkUnassigned;
                            tn.SelectedImageIndex = (int)ImageIndex.BookmarkUnassigned;
                        }

                        // Lists the file this bookmark names even when filerefs lacked it, and
                        // opens a tab for it. A file already listed is only selected, and a
                        // bookmark without a file returns at once.
                        AddFileToTree(lb.FileName);
                        if (_nonOCRedFile)
                        {
                            MessageBox.Show("PDF file with no text found, all documents should undergo OCR to comply with HA requirements", "Warning", MessageBoxButtons.OK);
                            _nonOCRedFile = false;
                        }
                        // now iterate the children
                        DeserializeBookmarkNode(el, tn);

                        n.Nodes.Add(tn);
                        n.Expand();
                    }
                }
            }
        }


        /// <summary>
        /// Writes the bookmark tree below parent: the root node becomes the contents element and
        /// every other node a section. Each element is filled with its children before it is
        /// attached, so the XML order follows the tree order.
        /// </summary>
        private void SerializeBookmarkNode(TreeNode n, XmlElement parent)
        {
            XmlElement el = null;
            // get a reference to the root node
            if (n == null)
            {
                // Root
                n = this.treeBookmarks.Nodes[0];
                el = parent.OwnerDocument.CreateElement("contents");
            }
            else
            {
                LogicalBookmark lb = n.Tag as LogicalBookmark;

                // Bookmarks
                el = parent.OwnerDocument.CreateElement("section");
                // A node without a LogicalBookmark, such as a split marker or an unassigned one, is
                // written with its text as the title and no file or pages.
                if (lb != null)
                {
                    if (!string.IsNullOrEmpty(lb.Caption))
                    {
                        el.SetAttribute("title", lb.Caption);
                    }
                    else
                    {
                        el.SetAttribute("title", n.Text);
                    }
                    // Level is the TreeNode depth, so direct children of the Bookmarks root are
                    // written as level 1.
                    el.SetAttribute("level", n.Level.ToString());
                    if (!string.IsNullOrEmpty(lb.FileName))
                    {
                        // File paths inside the project folder are stored relative to it. With the
                        // project in C:\p, C:\p\sub\a.pdf becomes sub\a.pdf, while a file
                        // elsewhere keeps its absolute path.
                        el.SetAttribute("file", lb.FileName.Replace(Path.GetDirectoryName(projectFileName) + Path.DirectorySeparatorChar, ""));
                    }
                    el.SetAttribute("startpage", lb.PageStart.ToString());
                    el.SetAttribute("endpage", lb.PageEnd.ToString());
                }
                else
                {
                    el.SetAttribute("title", n.Text);
                    el.SetAttribute("level", n.Level.ToString());
                }
            }

            // iterate through all of the nodes
            foreach (TreeNode tn in n.Nodes)
            {
                SerializeBookmarkNode(tn, el);
            }

            parent.AppendChild(el);
        }


        /// <summary>
        /// Adds each fileref name to treeFiles in document order. The first MAX_FILES_OPEN files
        /// get a tab and the rest are only checked for text. The warning about files without text
        /// is shown once, after all of them.
        /// </summary>
        private void DeserializeFileRefNode(XmlElement parent, TreeNode n)
        {
            if (parent != null)
            {
                XmlElement el = null;
                int position = 0;
                // iterate through all of the "fileref" nodes
                foreach (var node in parent.ChildNodes)
                {
                    el = node as XmlElement;
                    if (el != null && el.Name == "fileref")
                    {
                        string fileName = el.GetAttribute("name");
                        AddFileToTree(fileName, position < MAX_FILES_OPEN);
                        ++position;
                    }
                }
                if (_nonOCRedFile)
                {
                    MessageBox.Show("PDF file with no text found, all documents should undergo OCR to comply with HA requirements", "Warning", MessageBoxButtons.OK);
                    _nonOCRedFile = false;
                }
            }
        }

        /// <summary>
        /// With n null, writes a filerefs element holding one fileref per file node; otherwise
        /// writes that node's file. Files no longer on disk are left out, and paths under the
        /// project folder are made relative as in SerializeBookmarkNode.
        /// </summary>
        private void SerializeFileRefNode(TreeNode n, XmlElement parent)
        {
            XmlElement el = null;
            // get a reference to the root node
            if (n == null)
            {
                // Root
                n = this.treeFiles.Nodes[0];
                el = parent.OwnerDocument.CreateElement("filerefs");
                parent.AppendChild(el);

                // iterate through all of the file nodes
                foreach (TreeNode tn in n.Nodes)
                {
                    SerializeFileRefNode(tn, el);
                }
            }
            else
            {
                FileInfo fi = new FileInfo(n.Tag.ToString());
                if (fi.Exists)
                {
                    parent.AppendChild(this.CreateFile(parent.OwnerDocument, n.Tag.ToString().Replace(Path.GetDirectoryName(projectFileName) + Path.DirectorySeparatorChar, ""), "application/pdf", fi.Length.ToString(), fi.LastWriteTime.ToString("yyyy-MM-dd")));
                }
            }
        }

        /// <summary>
        /// Returns Abort when nothing needs saving, otherwise the user's answer. An empty prompt
        /// saves without asking. Callers stop only on Cancel, so No discards the changes and Yes
        /// saves first; a save that wrote nothing gives Cancel, so the changes are kept.
        /// </summary>
        private DialogResult saveIfRequired(string prompt)
        {
            DialogResult response = DialogResult.Abort;
            if (this.NeedsSave)
            {
                // The answer is stored inside the condition. With an empty prompt the
                // short-circuit skips the message box, so response stays Abort unless the save
                // fails.
                if (string.IsNullOrEmpty(prompt) || (response = MessageBox.Show(this, prompt, "PDF Toolkit", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) == DialogResult.Yes)
                {
                    this.save();
                    if (this.NeedsSave)
                    {
                        response = DialogResult.Cancel;
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Appends to the log box, turning each \n into the platform newline and ending every entry
        /// on a new line.
        /// </summary>
        public void log(string message)
        {
            this.txtLog.Text += message.Replace("\n", Environment.NewLine);
            if (!message.EndsWith(Environment.NewLine))
            {
                this.txtLog.Text += Environment.NewLine;
            }
        }

        /// <summary>
        /// Setting the status also logs it with an "S: " prefix, repaints and processes pending
        /// window messages. This lets the text appear while a long loop such as SplitFile runs on
        /// the UI thread.
        /// </summary>
        public string Status
        {
            get
            {
                return this.lblStatus.Text;
            }
            set
            {
                this.lblStatus.Text = value;
                log("S: " + value);
                this.Refresh();

                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// splitContainer2 takes its orientation from Options, and splitContainer3, which holds the
        /// two trees, takes the other one. Its splitter is re-centred only when the orientation
        /// actually changes. The log is shown by moving splitContainer1's splitter up to leave at
        /// least LOG_HEIGHT, and hidden by moving it to the full height.
        /// </summary>
        private void ApplyOptions()
        {
            if ((int)this.splitContainer2.Orientation != (int)Options.SelectedOrientation)
            {
                this.splitContainer2.Orientation = (Orientation)Options.SelectedOrientation;
                this.splitContainer3.Orientation = Options.SelectedOrientation == Options.Orientation.Vertical ? Orientation.Horizontal : Orientation.Vertical;
                if ((int)Options.SelectedOrientation == (int)Orientation.Horizontal)
                {
                    this.splitContainer3.SplitterDistance = this.splitContainer3.Width / 2;
                }
                else
                {
                    this.splitContainer3.SplitterDistance = this.splitContainer3.Height / 2;
                }
            }


            if (Options.ShowLog)
            {
                // Moves the splitter only when less than LOG_HEIGHT of log is visible. With a
                // height of 549, a splitter at 500 moves to 449, while one at 300 stays.
                if (this.splitContainer1.SplitterDistance > this.splitContainer1.Height - LOG_HEIGHT)
                {
                    this.splitContainer1.SplitterDistance = this.splitContainer1.Height - LOG_HEIGHT;
                    lblLogStatus.BorderStyle = Border3DStyle.Sunken;
                }
            }
            else
            {
                this.splitContainer1.SplitterDistance = this.splitContainer1.Height;
                lblLogStatus.BorderStyle = Border3DStyle.Raised;
            }
        }

        /// <summary>
        /// Copies a node and its whole subtree. Text and icons are copied, but the Tag object
        /// itself is shared, so a LogicalBookmark dragged into the bookmark tree is the same object
        /// as the one under the file node.
        /// </summary>
        private TreeNode CopyNode(TreeNode Source)
        {
            TreeNode DestinationNode = new TreeNode();

            DestinationNode.Text = Source.Text;
            DestinationNode.ImageIndex = Source.ImageIndex;
            DestinationNode.SelectedImageIndex = Source.SelectedImageIndex;
            DestinationNode.Tag = Source.Tag;
            if (Source.Nodes.Count > 0)
            {
                foreach (TreeNode tn in Source.Nodes)
                {
                    DestinationNode.Nodes.Add(this.CopyNode(tn));
                }
            }
            return DestinationNode;
        }

        /// <summary>
        /// Depth-first search below treeNode, or below the PDF Files root when it is null. Returns
        /// the first node whose tag is the same object, an equal LogicalBookmark or an equal
        /// string. This covers file nodes and the bookmark nodes OpenTab adds under them.
        /// </summary>
        private TreeNode FindFileRecursive(TreeNode treeNode, Object tag)
        {
            if (null == treeNode)
            {
                treeNode = this.treeFiles.Nodes[0];
            }

            foreach (TreeNode tn in treeNode.Nodes)
            {
                if (tn.Tag == tag)
                {
                    return tn;
                }
                else if (tn.Tag is LogicalBookmark && tag is LogicalBookmark)
                {
                    if (((LogicalBookmark)tn.Tag).Equals(tag))
                    {
                        return tn;
                    }
                }
                else if (tn.Tag is string && tag is string)
                {
                    if (tn.Tag.ToString() == tag.ToString())
                    {
                        return tn;
                    }
                }
                TreeNode foundNode = this.FindFileRecursive(tn, tag);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }

            return null;
        }

        private void AddFileToTree(string fileName)
        {
            AddFileToTree(fileName, true);
        }

        /// <summary>
        /// Adds a file to treeFiles with its full path as the tag and picks its icon by whether it
        /// contains text. With openTab it opens a viewer tab and takes HasText from it; without, it
        /// scans the pages itself.
        /// </summary>
        private void AddFileToTree(string fileName, bool openTab)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            // A name without a drive colon is taken as relative to the project folder, the form in
            // which saved project files store names.
            if (!fileName.Contains(":"))
            {
                fileName = Path.Combine(Path.GetDirectoryName(this.projectFileName), fileName);
            }
            FileInfo fi = new FileInfo(fileName);
            if (!fi.Exists)
            {
                this.log("Tried to add " + fi.FullName + " but it didn't exist.");
                return;
            }
            // A file already listed is not added twice: its node and, if open, its tab are
            // selected instead.
            TreeNode existingNode = FindFileRecursive(null, fi.FullName);
            if (existingNode != null)
            {
                this.treeFiles.SelectedNode = existingNode;
                this.SelectTab(fi.FullName);
                return;
            }
            TreeNode tn = this.treeFiles.Nodes[0].Nodes.Add(fi.Name);
            tn.Tag = fi.FullName;
            this.treeFiles.Nodes[0].Expand();

            if (openTab)
            {
                try
                {
                    this.OpenTab(fi.FullName);

                    // OpenTab makes the new tab the selected one, so this is the tab for the file
                    // just added.
                    PDFTab ptab = this.tabs.SelectedTab as PDFTab;

                    if (ptab != null)
                    {
                        if (ptab.HasText)
                        {
                            tn.SelectedImageIndex = (int)ImageIndex.PDFFileWithText;
                            tn.ImageIndex = (int)ImageIndex.PDFFileWithText;
                        }
                        else
                        {
                            this.log(fi.FullName + " has no text in it, all documents should undergo OCR to comply with HA requirements.");
                            this._nonOCRedFile = true;
                            tn.SelectedImageIndex = (int)ImageIndex.PDFFile;
                            tn.ImageIndex = (int)ImageIndex.PDFFile;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A file that fails to open keeps its node, shown with the tree's default
                    // icon; the error only goes to the log.
                    this.log("Exception loading " + fi.FullName + ". Ignoring.");
                    this.log(e.ToString());
                }
            }
            else
            {
                // This branch has no try, so an error opening the PDF reaches the caller.
                PDFDoc doc = new PDFDoc(fi.FullName);
                doc.InitSecurityHandler();
                TextExtractor txt = new TextExtractor();
                int count = doc.GetPageCount();
                TextExtractor.Line line1 = new TextExtractor.Line();
                bool non_empty_line = false;
                // Stops at the first page whose first text line is non-empty, so a file with text
                // on page 1 costs one page, while a file with no text is read to the end.
                for (int pageNum = 1; pageNum <= count && !non_empty_line; pageNum++)
                {
                    Page page1 = doc.GetPage(pageNum);
                    txt.Begin(page1);
                    line1 = txt.GetFirstLine();
                    if (line1.IsValid() && line1.ToString() != String.Empty)
                    {
                        non_empty_line = true;
                    }
                }
                if (non_empty_line)
                {
                    tn.SelectedImageIndex = (int)ImageIndex.PDFFileWithText;
                    tn.ImageIndex = (int)ImageIndex.PDFFileWithText;
                }
                else
                {
                    this.log(fi.FullName + " has no text in it, all documents should undergo OCR to comply with HA requirements.");
                    this._nonOCRedFile = true;
                    tn.SelectedImageIndex = (int)ImageIndex.PDFFile;
                    tn.ImageIndex = (int)ImageIndex.PDFFile;
                }
                txt.Dispose();
                doc.Close();
                doc.Dispose();
            }
        }

        /// <summary>
        /// Empties both trees below their root nodes and closes every tab, leaving the PDF Files
        /// and Bookmarks roots in place. Each loop runs backwards so RemoveAt does not shift the
        /// items still to be visited.
        /// </summary>
        private void CloseAndRemoveAll()
        {
            for (int i = this.treeFiles.Nodes[0].Nodes.Count - 1; i >= 0; --i)
            {
                this.CloseTab(this.treeFiles.Nodes[0].Nodes[i].Tag.ToString());
                this.treeFiles.Nodes[0].Nodes.RemoveAt(i);
            }
            for (int i = this.treeBookmarks.Nodes[0].Nodes.Count - 1; i >= 0; --i)
            {
                this.treeBookmarks.Nodes[0].Nodes.RemoveAt(i);
            }
            for (int i = this.tabs.TabPages.Count - 1; i >= 0; --i)
            {
                TabPage page = this.tabs.TabPages[i];
                this.tabs.TabPages.RemoveAt(i);
                page.Dispose();
            }
            this.lblPage.Text = string.Empty;
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the window closing only when the user cancels or a requested save did not
            // happen.
            if (this.saveIfRequired("If you close now, changes to your current project will be lost, do you want to save your changes?") == DialogResult.Cancel)
            {
                e.Cancel = true;
            }
        }

        private void frmMain_Shown(object sender, EventArgs e)
        {
            this.Status = "PDF Toolkit Ready";
            // The designer starts the bar at 50; it is reset once the window appears.
            this.prgProgress.Value = this.prgProgress.Minimum;
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // Hides the log at load when the option is off, by moving the splitter to the full
            // height.
            if (!Options.ShowLog)
            {
                this.splitContainer1.SplitterDistance = this.splitContainer1.Height;
            }
        }

        /// <summary>
        /// Toggles the log. If less than LOG_HEIGHT is showing, it opens to that height with a
        /// sunken border; otherwise it collapses fully and the border is raised.
        /// </summary>
        private void lblLogStatus_Click(object sender, EventArgs e)
        {
            if (this.splitContainer1.SplitterDistance > this.splitContainer1.Height - LOG_HEIGHT)
            {
                this.splitContainer1.SplitterDistance = this.splitContainer1.Height - LOG_HEIGHT;
                lblLogStatus.BorderStyle = Border3DStyle.Sunken;
            }
            else
            {
                this.splitContainer1.SplitterDistance = this.splitContainer1.Height;
                lblLogStatus.BorderStyle = Border3DStyle.Raised;
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("File -> Exit");
            this.Close();
        }

        private void openXMLFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Stops on Cancel only; after No, unsaved changes are dropped once another project
            // loads.
            if (this.saveIfRequired("If you open a project now changes to your current project will be lost, do you want to save your changes now?") == DialogResult.Cancel)
            {
                return;
            }

            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.InitialDirectory = OPEN_FOLDER;
            openFileDialog1.Filter = "XML files (*.XML)|*.xml";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    // load the xml file into our XML Document
                    XmlDocument doc = new XmlDocument();
                    FileInfo fi = new FileInfo(openFileDialog1.FileName);
                    var sr = fi.OpenText();

                    var sxml = sr.ReadToEnd();
                    sr.Close();
                    sr.Dispose();
                    // Rewrites the "<?xml:stylesheet" processing instruction to the
                    // "<?xml-stylesheet" form before parsing.
                    sxml = sxml.Replace("<?xml:stylesheet", "<?xml-stylesheet");
                    doc.LoadXml(sxml);

                    if ((doc != null) && (doc.DocumentElement != null))
                    {
                        // The open project keeps its info unless the new one is taken.
                        ProjectInfo openProjectInfo = _haProjectInfo;
                        _haProjectInfo = new ProjectInfo();
                        _haProjectInfo.Title = doc.DocumentElement.GetAttribute("title");
                        // Each field prefers the hasystem, hatype or haid attribute and falls back
                        // to system, type or id, which is the form save writes.
                        _haProjectInfo.System = doc.DocumentElement.GetAttribute("hasystem");
                        if (_haProjectInfo.System == String.Empty)
                        {
                            _haProjectInfo.System = doc.DocumentElement.GetAttribute("system");
                        }
                        _haProjectInfo.Type = doc.DocumentElement.GetAttribute("hatype");
                        if (_haProjectInfo.Type == String.Empty)
                        {
                            _haProjectInfo.Type = doc.DocumentElement.GetAttribute("type");
                        }
                        _haProjectInfo.Id = doc.DocumentElement.GetAttribute("haid");
                        if (_haProjectInfo.Id == String.Empty)
                        {
                            _haProjectInfo.Id = doc.DocumentElement.GetAttribute("id");
                        }

                        // All three of system, type and id must be present; otherwise the earlier
                        // project info is restored and nothing else changes.
                        if (_haProjectInfo.System != String.Empty && _haProjectInfo.Type != String.Empty && _haProjectInfo.Id != String.Empty)
                        {
                            // The user confirms or edits title and id. Cancelling here also
                            // restores the earlier info and leaves the open project untouched.
                            frmHAPMetadata frmHp = new frmHAPMetadata(_haProjectInfo.Title, _haProjectInfo.Id);
                            if (frmHp.ShowDialog(this) == DialogResult.OK)
                            {
                                this._haProjectInfo.Title = frmHp.Label;
                                this._haProjectInfo.Id = frmHp.Identifier;
                                this.projectFileName = openFileDialog1.FileName;

                                this.CloseAndRemoveAll();

                                // XmlNodeList returns null past its end and the as-casts give null
                                // for non-elements, and both deserializers return at once on null,
                                // so a file missing either section loads without it.
                                DeserializeFileRefNode(doc.DocumentElement.ChildNodes[0] as XmlElement, this.treeFiles.Nodes[0]);
                                DeserializeBookmarkNode(doc.DocumentElement.ChildNodes[1] as XmlElement, this.treeBookmarks.Nodes[0]);

                                // A project with no bookmarks is filled from every PDF under the
                                // project file's folder and its subfolders, with tabs opened for
                                // the first MAX_FILES_OPEN.
                                if (this.treeBookmarks.Nodes[0].Nodes.Count == 0)
                                {
                                    var fis = fi.Directory.GetFiles("*.pdf", SearchOption.AllDirectories);
                                    this.prgProgress.Minimum = 0;
                                    this.prgProgress.Maximum = fis.Length;
                                    this.prgProgress.Value = 0;
                                    var cursor = Cursor.Current;
                                    Cursor.Current = Cursors.WaitCursor;
                                    for (int i = 0; i < fis.Length; ++i)
                                    {
                                        this.prgProgress.Value++;
                                        this.AddFileToTree(fis[i].FullName, i < MAX_FILES_OPEN);
                                    }
                                    this.prgProgress.Value = 0;
                                    Cursor.Current = cursor;
                                }

                                if (this._nonOCRedFile)
                                {
                                    MessageBox.Show("PDF file with no text found, all documents should undergo OCR to comply with HA requirements", "Warning", MessageBoxButtons.OK);
                                    this._nonOCRedFile = false;
                                }

                                // Writes the project back at once, so values read from hasystem,
                                // hatype or haid are stored as system, type and id, and files
                                // found by the folder scan are recorded.
                                save(false);
                                this.NeedsSave = false;
                                this.ToolkitFileLoaded = true;
                                this.Text = string.Format("PDF Toolkit - {0}", Path.GetFileName(this.projectFileName));
                            }
                            else
                            {
                                _haProjectInfo = openProjectInfo;
                            }
                        }
                        else
                        {
                            _haProjectInfo = openProjectInfo;
                            MessageBox.Show(this, "Error loading XML file, not all attributes are present", "PDF Toolkit", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, "Couldn't load project file!", "PDF Toolkit", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    doc = null;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Exception loading project file!", "PDF Toolkit", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.log(ex.ToString());
                }
            }
        }

        private void newXMLFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // After No the changes are discarded; after Cancel or a failed save nothing happens.
            if (this.saveIfRequired("If you start a new project now changes to your current project will be lost, do you want to save your changes now?") == DialogResult.Cancel)
            {
                return;
            }
            else if (MessageBox.Show(this, "Before creating a new toolkit file, please search WELLATOR to ensure that"
                + " there is no existing XML file that can be used.  This should prevent (or help prevent) duplication"
                + " on WELLATOR. Is there a file available? ", "PDF Toolkit", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Yes hands over to Open, which asks again about unsaved changes if NeedsSave is
                // still set.
                openXMLFileToolStripMenuItem_Click(sender, e);
                return;
            }

            frmHAPMetadata frmHp = new frmHAPMetadata();
            if (frmHp.ShowDialog(this) == DialogResult.OK)
            {
                // Only title and id are replaced, so system and type carry over from the previous
                // project or keep the ProjectInfo defaults.
                this._haProjectInfo.Title = frmHp.Label;
                this._haProjectInfo.Id = frmHp.Identifier;

                this.CloseAndRemoveAll();
                // The new project has no file yet, so save() asks for a name. Cancelling it writes
                // no project file and leaves no project open, as Close Toolkit File does.
                this.projectFileName = string.Empty;
                this.Text = "PDF Toolkit";
                this.ToolkitFileLoaded = false;
                this.save();
                this.NeedsSave = false;
            }
        }

        /// <summary>
        /// Adds one chosen PDF with a tab and warns if it has no text. The project is marked
        /// changed even when the file was already listed.
        /// </summary>
        private void importPDFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.InitialDirectory = Path.GetDirectoryName(projectFileName);
            openFileDialog1.Filter = "PDF files (*.PDF)|*.pdf";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                AddFileToTree(openFileDialog1.FileName);
                if (this._nonOCRedFile)
                {
                    MessageBox.Show("PDF file with no text found, all documents should undergo OCR to comply with HA requirements", "Warning", MessageBoxButtons.OK);
                    this._nonOCRedFile = false;
                }

                this.NeedsSave = true;
            }
        }

        private void saveXMLFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.save();
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("Tools -> Options");
            frmOptions frm = new frmOptions();
            // Layout changes only on OK.
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                this.ApplyOptions();
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("Help -> About");
            AboutBox frm = new AboutBox();
            frm.ShowDialog();
        }

        private void contactSupportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("Help -> Contact Support");
            // When the system cannot start the mail link, the Win32Exception is caught and the
            // address is shown in a message box instead.
            try
            {
                log("Email Support");
                System.Diagnostics.Process.Start("mailto:support@docportal.example?Subject=PDF Toolkit Support Request");
            }
            catch (System.ComponentModel.Win32Exception)
            {
                log("Email Failed, show message");
                MessageBox.Show(this, "Please send a support email to support@docportal.example", "PDF Toolkit", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void wellaTorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("Help -> WELLATOR");
            System.Diagnostics.Process.Start("http://www.docportal.example");
        }

        private void userGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("Help -> Help");

            MessageBox.Show("Please download the latest version of the user manual and tutorials from WELLATOR.");
        }

        private void addFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The context menu and the PDF Files menu both route here, into the import dialog.
            this.importPDFToolStripMenuItem_Click(sender, e);
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The PDF Files root cannot be removed. If any bookmark refers to the file, the user
            // must confirm. Those bookmarks are then deleted with their subtrees before the file's
            // tab closes and its node goes.
            if (this.treeFiles.SelectedNode != this.treeFiles.Nodes[0])
            {
                if (this.checkBookmarksForFile(this.treeBookmarks.Nodes[0], this.treeFiles.SelectedNode.Tag.ToString()))
                {
                    if (MessageBox.Show("There are currently bookmarks associated with this file, removing it will delete these bookmarks. Do you want to remove the file?", "PDF Toolkit", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        // Deletion matches bookmarks by file name alone, without folder, while the
                        // check above matches a bookmark's stored name as a substring of the full
                        // path.
                        this.deleteBookmarksForFile(this.treeBookmarks.Nodes[0], Path.GetFileName(this.treeFiles.SelectedNode.Tag.ToString()));
                        this.CloseTab(this.treeFiles.SelectedNode.Tag.ToString());
                        this.treeFiles.SelectedNode.Remove();
                        this.NeedsSave = true;
                    }
                }
                else
                {
                    this.CloseTab(this.treeFiles.SelectedNode.Tag.ToString());
                    this.treeFiles.SelectedNode.Remove();
                    this.NeedsSave = true;
                }
            }
        }

        /// <summary>
        /// True when this node or any node below names a file whose stored name is a substring of
        /// fileName, so a relative sub\a.pdf matches C:\p\sub\a.pdf. The children of a matching
        /// node are not searched.
        /// </summary>
        private bool checkBookmarksForFile(TreeNode root, string fileName)
        {
            if (root.Tag != null && ((LogicalBookmark)root.Tag).FileName != null && fileName.Contains(((LogicalBookmark)root.Tag).FileName))
            {
                return true;
            }
            else
            {
                bool isPresent = false;
                foreach (TreeNode tn in root.Nodes)
                {
                    isPresent |= this.checkBookmarksForFile(tn, fileName);
                }

                return isPresent;
            }
        }

        /// <summary>
        /// Removes every bookmark below root whose file name matches, taking its children with it;
        /// non-matching nodes, including untagged ones, are searched in turn. Walking backwards
        /// keeps removals from shifting indexes not yet visited.
        /// </summary>
        private void deleteBookmarksForFile(TreeNode root, string fileName)
        {
            for (int i = root.Nodes.Count - 1; i >= 0; --i)
            {
                if (root.Nodes[i].Tag != null && Path.GetFileName(((LogicalBookmark)root.Nodes[i].Tag).FileName) == fileName)
                {
                    root.Nodes.Remove(root.Nodes[i]);
                }
                else
                {
                    this.deleteBookmarksForFile(root.Nodes[i], fileName);
                }
            }
        }

        private void showToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the selected file's tab, or selects it if already open.
            this.OpenNode(this.treeFiles.SelectedNode);
        }

        private void moveUpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.MoveFile(Direction.Up);
        }

        private void moveDownToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.MoveFile(Direction.Down);
        }

        /// <summary>
        /// Moves a node among its siblings only when its icon marks it as a PDF file, with or
        /// without text.
        /// </summary>
        private void MoveFile(Direction dir)
        {
            if (this.treeFiles.SelectedNode.ImageIndex == (int)ImageIndex.PDFFile || this.treeFiles.SelectedNode.ImageIndex == (int)ImageIndex.PDFFileWithText)
            {

                TreeNode tn = this.treeFiles.SelectedNode;

                if (tn == null)
                {
                    return;
                }

                TreeNode parent = tn.Parent;

                if (parent != null)
                {

                    int index = parent.Nodes.IndexOf(tn);

                    switch (dir)
                    {
                        case Direction.Up:
                            if (index > 0)
                            {
                                // Removing the selected node changes the selection, so the node is
                                // selected again and repeated presses keep moving the same file.
                                parent.Nodes.Remove(tn);
                                parent.Nodes.Insert(index - 1, tn);
                                this.treeFiles.SelectedNode = tn;
                            }
                            break;

                        case Direction.Down:
                            if (index < parent.Nodes.Count - 1)
                            {
                                parent.Nodes.Remove(tn);
                                parent.Nodes.Insert(index + 1, tn);
                                this.treeFiles.SelectedNode = tn;
                            }
                            break;
                        case Direction.Out:
                            if (parent.Parent != null)
                            {
                                parent.Nodes.Remove(tn);
                                parent.Parent.Nodes.Insert(parent.Parent.Nodes.IndexOf(parent) + 1, tn);
                                this.treeFiles.SelectedNode = tn;
                            }
                            break;
                        case Direction.In:
                            if (index > 0)
                            {
                                parent.Nodes.Remove(tn);
                                parent.Nodes[index - 1].Nodes.Add(tn);
                                this.treeFiles.SelectedNode = tn;
                            }
                            break;
                    }

                    // The file order is saved, so a move marks the project changed.
                    this.NeedsSave = true;
                }
            }
        }

        /// <summary>
        /// Points the selected bookmark at the page shown in the current tab: caption from the node
        /// text, file as the tab's full path, start page from _currentPage. Viewing page 12 of a
        /// file makes the bookmark start there. Any earlier LogicalBookmark on the node is
        /// replaced, not updated. With no PDF tab selected nothing happens.
        /// </summary>
        private void assignHereToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.treeBookmarks.SelectedNode != null)
            {
                PDFTab ptab = this.tabs.SelectedTab as PDFTab;
                if (ptab == null)
                {
                    return;
                }
                LogicalBookmark lb = new LogicalBookmark();
                lb.Caption = this.treeBookmarks.SelectedNode.Text;
                lb.FileName = ptab.FileName;
                lb.PageStart = this._currentPage;

                this.treeBookmarks.SelectedNode.Tag = lb;
                this.treeBookmarks.SelectedNode.ImageIndex = (int)ImageIndex.BookmarkAssigned;
                this.treeBookmarks.SelectedNode.SelectedImageIndex = (int)ImageIndex.BookmarkAssigned;
                this.NeedsSave = true;
            }
        }

        /// <summary>
        /// Drops the node's LogicalBookmark, so it is saved with its title and level only and
        /// opening it does nothing.
        /// </summary>
        private void unAssignToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.treeBookmarks.SelectedNode != null)
            {
                this.treeBookmarks.SelectedNode.Tag = null;
                this.treeBookmarks.SelectedNode.ImageIndex = (int)ImageIndex.BookmarkUnassigned;
                this.treeBookmarks.SelectedNode.SelectedImageIndex = (int)ImageIndex.BookmarkUnassigned;
                this.NeedsSave = true;
            }
        }

        /// <summary>
        /// Adds a placeholder node and starts label editing; treeBookmarks_AfterLabelEdit then
        /// gives it a LogicalBookmark. It becomes the last child of the selected node when that
        /// node is expanded or is the root, and otherwise the next sibling. With nothing selected
        /// it goes under the root.
        /// </summary>
        private void insertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode tn = new TreeNode();
            tn.Text = "Please enter Bookmark title";
            tn.ImageIndex = (int)ImageIndex.BookmarkUnassigned;
            tn.SelectedImageIndex = (int)ImageIndex.BookmarkUnassigned;
            if (this.treeBookmarks.SelectedNode != null)
            {
                if (this.treeBookmarks.SelectedNode.IsExpanded || this.treeBookmarks.SelectedNode.Parent == null)
                {
                    this.treeBookmarks.SelectedNode.Nodes.Add(tn);
                    this.treeBookmarks.SelectedNode.Expand();
                }
                else
                {
                    this.treeBookmarks.SelectedNode.Parent.Nodes.Insert(this.treeBookmarks.SelectedNode.Index + 1, tn);
                }
            }
            else
            {
                this.treeBookmarks.Nodes[0].Nodes.Add(tn);
                this.treeBookmarks.Nodes[0].Expand();
            }
            tn.BeginEdit();
            this.NeedsSave = true;
        }

        /// <summary>
        /// Adds a split marker placed the way Insert places nodes. The exception is when the
        /// selected bookmark and its next sibling start on the same page of the same file, since a
        /// split there would fall inside a page.
        /// </summary>
        private void insertSplitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode tn = new TreeNode();
            tn.Text = MANUAL_SPLIT_MARKER_CAPTION;
            tn.ImageIndex = (int)ImageIndex.Split;
            tn.SelectedImageIndex = (int)ImageIndex.Split;
            if (this.treeBookmarks.SelectedNode != null)
            {
                if (this.treeBookmarks.SelectedNode.IsExpanded || this.treeBookmarks.SelectedNode.Parent == null)//if last node, or if on top
                {
                    this.treeBookmarks.SelectedNode.Nodes.Add(tn);
                    this.treeBookmarks.SelectedNode.Expand();
                }
                else if (this.treeBookmarks.SelectedNode.Parent.Nodes.Count != this.treeBookmarks.SelectedNode.Index + 1 &&
                    this.treeBookmarks.SelectedNode.Tag != null && this.treeBookmarks.SelectedNode.Parent.Nodes[this.treeBookmarks.SelectedNode.Index + 1].Tag != null &&
                    ((LogicalBookmark)this.treeBookmarks.SelectedNode.Tag).FileName ==
                    ((LogicalBookmark)this.treeBookmarks.SelectedNode.Parent.Nodes[this.treeBookmarks.SelectedNode.Index + 1].Tag).FileName &&
                    ((LogicalBookmark)this.treeBookmarks.SelectedNode.Tag).PageStart ==
                    ((LogicalBookmark)this.treeBookmarks.SelectedNode.Parent.Nodes[this.treeBookmarks.SelectedNode.Index + 1].Tag).PageStart)
                {
                    if (MessageBox.Show("This split is between two bookmarks that point to the same page.  Manual splits can only be added between pages. Do you want to create a split at the next available place? (Otherwise, the split will not be created)", "Warning", MessageBoxButtons.YesNo)
                        == DialogResult.Yes)
                    {
                        // On Yes the marker goes before the first later sibling that starts on
                        // another page or file, or at the end if none does. For siblings A and B
                        // on page 5 and C on page 9, with A selected, it lands between B and C. On
                        // No the marker is dropped.
                        int startPage = ((LogicalBookmark)this.treeBookmarks.SelectedNode.Tag).PageStart;
                        string file = ((LogicalBookmark)this.treeBookmarks.SelectedNode.Tag).FileName;
                        bool added = false;
                        for (int i = this.treeBookmarks.SelectedNode.Index; i < this.treeBookmarks.SelectedNode.Parent.Nodes.Count; i++)
                        {
                            if (!added && this.treeBookmarks.SelectedNode.Parent.Nodes[i].Tag != null && (((LogicalBookmark)this.treeBookmarks.SelectedNode.Parent.Nodes[i].Tag).PageStart != startPage
                                || ((LogicalBookmark)this.treeBookmarks.SelectedNode.Parent.Nodes[i].Tag).FileName != file))
                            {
                                this.treeBookmarks.SelectedNode.Parent.Nodes.Insert(i, tn);
                                added = true;
                            }
                        }
                        if (!added)
                        {
                            this.treeBookmarks.SelectedNode.Parent.Nodes.Insert(this.treeBookmarks.SelectedNode.Parent.Nodes.Count, tn);
                        }
                    }
                }
                else
                {
                    this.treeBookmarks.SelectedNode.Parent.Nodes.Insert(this.treeBookmarks.SelectedNode.Index + 1, tn);
                }
            }
            else
            {
                this.treeBookmarks.Nodes[0].Nodes.Add(tn);
                this.treeBookmarks.Nodes[0].Expand();
            }
            this.NeedsSave = true;
        }

        private void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.MoveBookmark(Direction.Up);
        }

        private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.MoveBookmark(Direction.Down);
        }

        private void indentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.MoveBookmark(Direction.In);
        }

        private void outdentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.MoveBookmark(Direction.Out);
        }

        /// <summary>
        /// Same moves as MoveFile, for any bookmark. Nodes directly under the Bookmarks root cannot
        /// be outdented, since the root has no parent, and the root itself never moves. Example of
        /// Out: with Root holding A (children A1, A2) and B, outdenting A1 gives Root holding A
        /// (A2), A1, B.
        /// </summary>
        private void MoveBookmark(Direction dir)
        {
            TreeNode tn = this.treeBookmarks.SelectedNode;

            if (tn == null)
            {
                return;
            }

            TreeNode parent = tn.Parent;

            if (parent != null)
            {
                int index = parent.Nodes.IndexOf(tn);
                switch (dir)
                {
                    case Direction.Up:
                        if (index > 0)
                        {
                            parent.Nodes.Remove(tn);
                            parent.Nodes.Insert(index - 1, tn);
                            this.treeBookmarks.SelectedNode = tn;
                        }
                        break;

                    case Direction.Down:
                        if (index < parent.Nodes.Count - 1)
                        {
                            parent.Nodes.Remove(tn);
                            parent.Nodes.Insert(index + 1, tn);
                            this.treeBookmarks.SelectedNode = tn;
                        }
                        break;
                    case Direction.Out:
                        if (parent.Parent != null)
                        {
                            parent.Nodes.Remove(tn);
                            parent.Parent.Nodes.Insert(parent.Parent.Nodes.IndexOf(parent) + 1, tn);
                            this.treeBookmarks.SelectedNode = tn;
                        }
                        break;
                    case Direction.In:
                        if (index > 0)
                        {
                            parent.Nodes.Remove(tn);
                            parent.Nodes[index - 1].Nodes.Add(tn);
                            this.treeBookmarks.SelectedNode = tn;
                        }
                        break;
                }

                this.NeedsSave = true;
            }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The Bookmarks root stays; any other node is removed with its subtree.
            if (this.treeBookmarks.SelectedNode != null && this.treeBookmarks.SelectedNode != this.treeBookmarks.Nodes[0])
            {
                this.treeBookmarks.SelectedNode.Remove();
                this.NeedsSave = true;
            }
        }

        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // F2 or the menu starts editing, and treeBookmarks_AfterLabelEdit then stores the new
            // caption.
            if (this.treeBookmarks.SelectedNode != null && this.treeBookmarks.SelectedNode != this.treeBookmarks.Nodes[0])
            {
                this.treeBookmarks.SelectedNode.BeginEdit();
            }
        }

        private void showToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // On the Bookmarks root this shows the project metadata dialog for viewing only, since
            // its result is not read. Other nodes open their file at their page.
            if (this.treeBookmarks.SelectedNode != null)
            {
                if (this.treeBookmarks.SelectedNode.Parent == null && this.treeBookmarks.SelectedNode.Index == 0)
                {
                    frmHAPMetadata frmHp = new frmHAPMetadata(_haProjectInfo.Title, _haProjectInfo.Id);
                    frmHp.ShowDialog(this);
                    return;
                }
                this.OpenNode(this.treeBookmarks.SelectedNode);
            }
        }

        /// <summary>
        /// Reuses an open tab for the file, otherwise opens a new one.
        /// </summary>
        private void SelectOrOpenTab(string fileName)
        {
            if (!this.SelectTab(fileName))
            {
                this.OpenTab(fileName);
            }
        }

        /// <summary>
        /// Matches tabs by the text of their Tag, so callers must pass the file name in the same
        /// full-path form. Returns null if the match is not a PDFTab.
        /// </summary>
        private PDFTab FindTab(string fileName)
        {
            foreach (TabPage oTabPage in this.tabs.TabPages)
            {
                if (oTabPage.Tag.ToString() == fileName)
                {
                    return oTabPage as PDFTab;
                }
            }

            return null;
        }

        private bool SelectTab(string fileName)
        {
            PDFTab ptab = this.FindTab(fileName);
            if (ptab != null)
            {
                this.tabs.SelectedTab = ptab;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always opens a new tab; SelectOrOpenTab checks for an open one first. The tab is added
        /// and selected even if the PDF did not load, and the method returns false only for an
        /// empty name.
        /// </summary>
        private bool OpenTab(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            Cursor cursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            FileInfo fi = new FileInfo(fileName);

            PDFTab pdfTab = new PDFTab();
            pdfTab.Log += delegate (object sender, StringEventArgs e) { this.log(e.StringValue); };
            pdfTab.PageChanged += delegate (object sender, PageChangedEventArgs e) { this.pageLocation(e.SelectedPage, e.TotalPages); };
            pdfTab.Init(fi);
            if (pdfTab.Loaded)
            {
                // Bookmarks stored in the PDF are added under the file's node once. If the first
                // is already there, as on reopening the tab, none are added again, but relative
                // names are still resolved.
                if (pdfTab.Bookmarks != null && pdfTab.Bookmarks.Count > 0)
                {
                    TreeNode foundNode = this.FindFileRecursive(null, fi.FullName);
                    if (foundNode != null)
                    {
                        if (this.FindFileRecursive(foundNode, pdfTab.Bookmarks[0]) == null)
                        {
                            foreach (LogicalBookmark lb in pdfTab.Bookmarks)
                            {
                                this.AddBookmarkChildren(lb, foundNode);
                            }
                        }
                        this.RelinkBookmarks(foundNode);
                    }
                }
            }
            this.tabs.TabPages.Add(pdfTab);
            this.tabs.SelectedTab = pdfTab;

            this.Cursor = cursor;

            return true;

        }

        /// <summary>
        /// Recursively turns relative bookmark file names into full paths, resolving each against
        /// the folder of the nearest ancestor file node. A name is replaced only when the resulting
        /// file exists; names with a drive colon are kept.
        /// </summary>
        private void RelinkBookmarks(TreeNode n)
        {
            // only work if the tree node is a bookmark
            if (n.Tag is LogicalBookmark)
            {
                TreeNode tn = null;
                LogicalBookmark lb = n.Tag as LogicalBookmark;
                string fileName = lb.FileName;
                if (lb.FileName == null)
                {
                    return;
                }
                if (!fileName.Contains(":"))
                {
                    tn = n;
                    while (tn != null && !(tn.Tag is string))
                    {
                        tn = tn.Parent;
                    }

                    if (tn != null)
                    {
                        FileInfo fi = new FileInfo(Path.GetDirectoryName(tn.Tag.ToString()) + Path.DirectorySeparatorChar + fileName);
                        if (fi.Exists)
                        {
                            fileName = fi.FullName;
                        }
                    }
                }
                else
                {
                    fileName = lb.FileName;
                }
                if (!string.IsNullOrEmpty(fileName))
                {
                    lb.FileName = fileName;
                    n.Tag = lb;
                }
            }

            foreach (TreeNode tn in n.Nodes)
            {
                this.RelinkBookmarks(tn);
            }
        }

        /// <summary>
        /// Builds a node for a PDF bookmark and its children, marked assigned when it has a
        /// positive start page. Children are attached before the node itself is added under parent.
        /// </summary>
        private void AddBookmarkChildren(LogicalBookmark bm, TreeNode parent)
        {
            TreeNode tn = new TreeNode();
            tn.Text = bm.Caption;
            tn.Tag = bm;
            if (bm.PageStart > 0)
            {
                tn.ImageIndex = (int)ImageIndex.BookmarkAssigned;
                tn.SelectedImageIndex = (int)ImageIndex.BookmarkAssigned;
            }
            else
            {
                tn.ImageIndex = (int)ImageIndex.BookmarkUnassigned;
                tn.SelectedImageIndex = (int)ImageIndex.BookmarkUnassigned;
            }

            foreach (var child in bm.Children)
            {
                this.AddBookmarkChildren(child, tn);
            }

            parent.Nodes.Add(tn);

        }

        /// <summary>
        /// Closes and disposes the first tab for the file, returning straight after the removal
        /// because changing TabPages during the foreach would break the enumeration. Returns false
        /// when no tab matched.
        /// </summary>
        private bool CloseTab(string fileName)
        {
            foreach (TabPage tabPage in this.tabs.TabPages)
            {
                if (tabPage.Tag.ToString() == fileName)
                {
                    this.tabs.TabPages.Remove(tabPage);
                    tabPage.Dispose();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens what a node points at. File nodes open their tab. Bookmarks have a relative name
        /// resolved against the enclosing file node's folder, or the project folder when there is
        /// none; the resolved name is stored back in the tag and the tab moves to PageStart. Nodes
        /// with no tag, such as split markers and the roots, do nothing.
        /// </summary>
        private void OpenNode(TreeNode theNode)
        {
            if (theNode.Tag != null)
            {
                TreeNode tn = null;
                if (theNode.Tag is string)
                {
                    this.SelectOrOpenTab(theNode.Tag.ToString());
                }
                else if (theNode.Tag is LogicalBookmark)
                {
                    LogicalBookmark lb = theNode.Tag as LogicalBookmark;
                    string fileName = lb.FileName;
                    if (lb.FileName == null)
                    {
                        return;
                    }
                    // With the project at C:\p\x.xml and no file node above, sub\a.pdf becomes
                    // C:\p\sub\a.pdf if that file exists; otherwise the relative name is used as
                    // is.
                    if (!fileName.Contains(":"))
                    {
                        tn = theNode;
                        while (tn != null && !(tn.Tag is string))
                        {
                            tn = tn.Parent;
                        }

                        FileInfo fi = null;
                        if (tn != null)
                        {
                            fi = new FileInfo(Path.Combine(Path.GetDirectoryName(tn.Tag.ToString()), fileName));
                            if (fi.Exists)
                            {
                                fileName = fi.FullName;
                            }
                        }
                        else
                        {
                            fi = new FileInfo(Path.Combine(Path.GetDirectoryName(projectFileName), fileName));
                            if (fi.Exists)
                            {
                                fileName = fi.FullName;
                            }
                        }
                    }
                    else
                    {
                        fileName = lb.FileName;
                    }
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        lb.FileName = fileName;
                        theNode.Tag = lb;
                        this.SelectOrOpenTab(fileName);
                        PDFTab ptab = this.FindTab(fileName);
                        if (ptab != null)
                        {
                            ptab.SelectPage(lb.PageStart);
                        }
                    }
                }
            }
        }

        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see Ctrl+Tab before the focused control; the key moves to
            // the next tab.
            if (e.KeyCode == Keys.Tab && e.Modifiers == Keys.Control)
            {
                this.tabs.SelectedIndex++;
            }
        }

        private void tabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A tab that is not a PDFTab shows page 0 of 0.
            if (tabs.SelectedTab != null)
            {
                int currentPage = 0;
                int totalPage = 0;
                PDFTab ptab = this.tabs.SelectedTab as PDFTab;
                if (ptab != null)
                {
                    currentPage = ptab.PageSelected;
                    totalPage = ptab.PageCount;
                }
                docChanged(tabs.SelectedTab.Text, currentPage, totalPage);
            }
        }

        private void closeSelectedTabToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Ctrl+W or the tab menu closes and disposes the selected tab.
            TabPage tabToClose = this.tabs.SelectedTab;
            this.tabs.TabPages.Remove(tabToClose);
            tabToClose.Dispose();
        }

        private void closeAllTabsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Runs backwards so RemoveAt does not shift the tabs still to be closed.
            for (int i = this.tabs.TabPages.Count - 1; i >= 0; --i)
            {
                TabPage tabToClose = this.tabs.TabPages[i];
                this.tabs.TabPages.RemoveAt(i);
                tabToClose.Dispose();
            }
        }

        private void treeBookmarks_DragDrop(object sender, DragEventArgs e)
        {
            // DragEventArgs gives screen coordinates, and GetNodeAt needs client ones.
            System.Drawing.Point dropPoint = treeBookmarks.PointToClient(new System.Drawing.Point(e.X, e.Y));

            TreeNode DestinationNode = treeBookmarks.GetNodeAt(dropPoint);

            // Drops a copy of the dragged file-tree node under the node at the drop point, or
            // under the root when dropped on empty space. A node with a file icon brings only its
            // PDF bookmarks, without itself; any other node brings itself with its subtree. The
            // copies share their LogicalBookmark objects with the file tree.
            TreeNode NewNode = this.CopyNode(this.sourceNode);

            if (DestinationNode != null)
            {
                if (this.sourceNode.ImageIndex == (int)ImageIndex.PDFFileWithText || this.sourceNode.ImageIndex == (int)ImageIndex.PDFFile)
                {
                    // Adding a node moves it out of NewNode.Nodes, so the loop walks a copy.
                    foreach (TreeNode tn in new ArrayList(NewNode.Nodes))
                    {
                        DestinationNode.Nodes.Add(tn);
                    }
                }
                else
                {

                    DestinationNode.Nodes.Add(NewNode);
                }

                DestinationNode.Expand();
                treeBookmarks.Invalidate();
            }
            else
            {
                if (this.sourceNode.ImageIndex == (int)ImageIndex.PDFFileWithText || this.sourceNode.ImageIndex == (int)ImageIndex.PDFFile)
                {
                    foreach (TreeNode tn in new ArrayList(NewNode.Nodes))
                    {
                        treeBookmarks.Nodes[0].Nodes.Add(tn);
                    }
                }
                else
                {
                    treeBookmarks.Nodes[0].Nodes.Add(NewNode);
                }

                treeBookmarks.Nodes[0].Expand();
                treeBookmarks.Invalidate();
            }

            this.NeedsSave = true;
        }

        private void treeBookmarks_DragOver(object sender, DragEventArgs e)
        {
            // Copy is always allowed, so a drop is accepted anywhere in the bookmark tree.
            e.Effect = DragDropEffects.Copy;
        }

        private void treeFiles_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The PDF Files root cannot be dragged.
            if (e.Item != this.treeFiles.Nodes[0])
            {
                sourceNode = e.Item as TreeNode;
                DoDragDrop(e.Item, DragDropEffects.Copy);
            }
        }

        private void treeBookmarks_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void tabs_MouseClick(object sender, MouseEventArgs e)
        {
            // Middle-click closes the tab whose header is under the pointer.
            if (e.Button == MouseButtons.Middle)
            {
                for (int i = 0; i < tabs.TabCount; i++)
                {
                    if (tabs.GetTabRect(i).Contains(new System.Drawing.Point(e.X, e.Y)))
                    {
                        TabPage tabToClose = this.tabs.TabPages[i];
                        this.tabs.TabPages.RemoveAt(i);
                        tabToClose.Dispose();
                    }
                }
            }
        }

        private void treeFiles_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            this.OpenNode(e.Node);
        }

        private void treeBookmarks_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F12)
            {
                Console.WriteLine("Debug");
            }

            // Enter opens the selected bookmark, as a double-click does.
            if (e.KeyCode == Keys.Return)
            {
                this.OpenNode(this.treeBookmarks.SelectedNode);
            }
        }

        private void treeBookmarks_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Works on the selected node, which the first click of the double-click selected. The
            // Bookmarks root shows the metadata dialog; other nodes open as in OpenNode.
            if (this.treeBookmarks.SelectedNode.Parent == null && this.treeBookmarks.SelectedNode.Index == 0)
            {
                frmHAPMetadata frmHp = new frmHAPMetadata(_haProjectInfo.Title, _haProjectInfo.Id);
                frmHp.ShowDialog(this);
                return;
            }
            this.OpenNode(this.treeBookmarks.SelectedNode);
        }

        /// <summary>
        /// Typing the split caption turns the node into a split marker and drops its assignment.
        /// Any other label becomes the caption of its LogicalBookmark, which is created if missing.
        /// e.Label holds the new text because Node.Text is updated only after this handler; it is
        /// null when the edit is cancelled or leaves the text unchanged, and the node's text stays.
        /// </summary>
        private void treeBookmarks_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            this.NeedsSave = true;

            if (e.Label == MANUAL_SPLIT_MARKER_CAPTION)
            {
                e.Node.ImageIndex = (int)ImageIndex.Split;
                e.Node.SelectedImageIndex = (int)ImageIndex.Split;
                e.Node.Tag = null;
                return;
            }

            LogicalBookmark lb = e.Node.Tag as LogicalBookmark;
            if (lb != null)
            {
                lb.Caption = e.Label ?? e.Node.Text;
                e.Node.Tag = lb;
            }
            else
            {
                lb = new LogicalBookmark();
                lb.Caption = e.Label ?? e.Node.Text;
                e.Node.Tag = lb;

                e.Node.ImageIndex = (int)ImageIndex.BookmarkUnassigned;
                e.Node.SelectedImageIndex = (int)ImageIndex.BookmarkUnassigned;
            }
        }

        private void treeBookmarks_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A right-click does not move the TreeView selection, so selecting here makes the
            // context menu act on the clicked node.
            if (e.Button == MouseButtons.Right)
            {
                treeBookmarks.SelectedNode = e.Node;
            }
        }

        private void treeFiles_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                treeFiles.SelectedNode = e.Node;
            }
        }

        private void treeView_MouseDown(object sender, MouseEventArgs e)
        {
            // Two presses closer than the system double-click time, say 300 ms apart with a 500 ms
            // setting, set _afterDoubleClick so the expand or collapse that follows is cancelled.
            int milis = (int)DateTime.Now.Subtract(this._lastMouseDown).TotalMilliseconds;
            this._afterDoubleClick = milis < SystemInformation.DoubleClickTime;
            this._lastMouseDown = DateTime.Now;
        }

        private void AddNodeToFile(ref PDFDoc destDoc, TreeNode n, ref LogicalBookmark root)
        {
            LogicalBookmark lb = null;
            LogicalBookmark newB = null;

            // get a reference to the root node
            if (n == null)
            {
                // Root
                n = this.treeBookmarks.Nodes[0];
                root = new LogicalBookmark();
            }

            // Bookmarks
            lb = n.Tag as LogicalBookmark;

            newB = new LogicalBookmark(lb);
            newB.Children = new List<LogicalBookmark>();

            newB.PageEnd = -1;
            newB.PageStart = 0;

            if (lb != null)
            {
                ArrayList importerArray = new ArrayList();
                if (!string.IsNullOrEmpty(lb.FileName))
                {
                    string fileName = lb.FileName;
                    if (!fileName.Contains(":"))
                    {
                        fileName = Path.Combine(Path.GetDirectoryName(this.projectFileName), fileName);
                    }

                    if (_previousWasSplit)
                    {
                        _previousWasSplit = false;
                        this._manualSplit.Add(lb.PageStart);
                    }

                    if (!docs.ContainsKey(fileName))
                    {
                        this.docs[fileName] = new PDFDoc(fileName);
                    }

                    PDFDoc sourceDoc = this.docs[fileName];

                    // If the end page is in fact 0
                    if (lb.PageEnd == 0)
                    {
                        // assume this is the same size as the source document
                        lb.PageEnd = sourceDoc.GetPageCount();
                    }

                    if (newB.PageStart == 0)
                    {
                        // If the destination page is 0
                        // Assume that this page is appended to the end of the merged document
                        newB.PageStart = destDoc.GetPageCount();
                    }

                    // Calculate the capacity, start page of the destination plus the length of the source
                    if (newB.PageEnd == 0)
                    {
                        newB.PageEnd = newB.PageStart + (lb.PageEnd - lb.PageStart);
                    }

                    for (int i = lb.PageStart; i <= lb.PageEnd; i++)
                    {
                        if (lb.FileName == _lastFileName && i == _lastPage)
                        {
                            newB.PageStart--;
                        }
                        else
                        {
                            importerArray.Add(sourceDoc.GetPage(i));
                        }
                        _lastPage = i;
                    }

                    destDoc.ImportPages(importerArray);
                    int count = importerArray.Count;
                    for (int i = 0; i != count; ++i)
                    {
                        destDoc.PagePushBack(importerArray[i] as Page);
                    }

                    _lastFileName = lb.FileName;
                }
            }

            if (n.Text == MANUAL_SPLIT_MARKER_CAPTION)
            {
                this._previousWasSplit = true;
            }

            root.Children.Add(newB);

            // iterate through all of the nodes
            foreach (TreeNode tn in n.Nodes)
            {
                if (tn != null)
                {
                    this.AddNodeToFile(ref destDoc, tn, ref newB);
                }
            }
        }

        /// <summary>
        /// Merges every file the bookmark tree refers to into destDoc and copies the tree into
        /// root, with start pages as 1-based merged pages. Nodes are walked depth first in tree
        /// order, so files enter destDoc in the order of their first bookmark, each only once as
        /// tracked by docs. Each copy starts with PageStart 0 and PageEnd -1, and SetEndBookmarks
        /// later fills in the end.
        /// </summary>
        private void AddAllFilesToFile(ref PDFDoc destDoc, TreeNode n, ref LogicalBookmark root)
        {
            LogicalBookmark lb = null;
            LogicalBookmark newB = null;

            // get a reference to the root node
            if (n == null)
            {
                // Root
                n = this.treeBookmarks.Nodes[0];
                root = new LogicalBookmark();
            }

            // Bookmarks
            lb = n.Tag as LogicalBookmark;

            newB = new LogicalBookmark(lb);
            newB.Children = new List<LogicalBookmark>();

            newB.PageEnd = -1;
            newB.PageStart = 0;

            if (lb != null)
            {
                if (!string.IsNullOrEmpty(lb.FileName))
                {
                    string fileName = lb.FileName;
                    // Relative names are resolved against the project folder; the resolved path is
                    // the key for docs, startPageRef and endPageRef.
                    if (!fileName.Contains(":"))
                    {
                        fileName = Path.Combine(Path.GetDirectoryName(this.projectFileName), fileName);
                    }
                    if (_previousWasSplit)
                    {
                        _previousWasSplit = false;
                        // The split goes before the bookmark's page in the merged document. A file
                        // merged already begins after its startPageRef; any other file begins after
                        // everything merged so far.
                        this._manualSplit.Add((docs.ContainsKey(fileName) ? this.startPageRef[fileName] : destDoc.GetPageCount()) + lb.PageStart);
                    }

                    // First time this file is met: its pages are appended once and its offsets
                    // recorded.
                    if (!docs.ContainsKey(fileName))
                    {
                        this.Status = string.Format("Adding File '{0}' to Package", Path.GetFileName(fileName));
                        this.docs[fileName] = new PDFDoc(fileName);
                        this.startPageRef[fileName] = destDoc.GetPageCount();
                        using (PDFDoc sourceDoc = this.docs[fileName])
                        {
                            sourceDoc.InitSecurityHandler();
                            this.endPageRef[fileName] = destDoc.GetPageCount() + sourceDoc.GetPageCount();
                            // InsertPages puts pages before the given page number, so a blank page
                            // is appended as the insertion point. The file's pages go in front of
                            // it, and the loop below finds that blank, now the last page, and
                            // removes it. With 10 pages merged and a 5-page file, the file fills
                            // pages 11 to 15 and the blank at 16 goes.
                            destDoc.PagePushBack(destDoc.PageCreate());
                            destDoc.InsertPages(destDoc.GetPageCount(), sourceDoc, 1, sourceDoc.GetPageCount(), PDFDoc.InsertFlag.e_none);
                            PageIterator iter = destDoc.GetPageIterator();
                            while (iter.HasNext())
                            {
                                if (iter.GetPageNumber() == destDoc.GetPageCount())
                                {
                                    break;
                                }
                                iter.Next();
                            }
                            destDoc.PageRemove(iter);
                        }
                    }

                    // A bookmark on page 3 of a file whose startPageRef is 10 gets merged page 13.
                    newB.PageStart = this.startPageRef[fileName] + lb.PageStart;
                    newB.PageEnd = -1;
                }
            }

            if (n.Text == MANUAL_SPLIT_MARKER_CAPTION)
            {
                // The marker stays in the copied tree under its caption so later steps can skip
                // it, and the flag makes the next bookmark with a file record the split.
                this._previousWasSplit = true;
                newB.Caption = MANUAL_SPLIT_MARKER_CAPTION;
            }

            root.Children.Add(newB);

            // iterate through all of the nodes
            foreach (TreeNode tn in n.Nodes)
            {
                if (tn != null)
                {
                    this.AddAllFilesToFile(ref destDoc, tn, ref newB);
                }
            }
        }

        /// <summary>
        /// Copies the merged tree into root with each bookmark's FileName switched to its part file
        /// and PageStart made a 0-based page within that part. Split markers are left out. This
        /// needs _partStartPages from SplitFile.
        /// </summary>
        private void UpdateFileRefsAfterSplit(ref LogicalBookmark root, LogicalBookmark tree)
        {
            LogicalBookmark newB = new LogicalBookmark(tree);
            newB.Children = new List<LogicalBookmark>();
            newB.PageEnd = tree.PageEnd;
            newB.PageStart = tree.PageStart;

            if (tree.Caption != MANUAL_SPLIT_MARKER_CAPTION)
            {

                // With _partStartPages {41, 90}, merged page 50 becomes 0-based page 49, which
                // WhichPart maps to index 1 and page 9. Adding 1 gives Id_2.pdf at page 9.
                int page = tree.PageStart - 1;
                int partNumber = 0;
                WhichPart(ref page, ref partNumber);
                partNumber++;

                newB.FileName = FileNameFromPartNumber(partNumber);
                newB.PageStart = page;

                root.Children.Add(newB);
            }


            // iterate through all of the nodes
            foreach (LogicalBookmark tn in tree.Children)
            {
                if (tn != null)
                {
                    this.UpdateFileRefsAfterSplit(ref newB, tn);
                }
            }
        }

        /// <summary>
        /// Fills in PageEnd, as a merged page, for every bookmark with a file whose end is still
        /// below its start; after AddAllFilesToFile sets -1, that is all of them. The end starts as
        /// the last merged page of its file, and FindEndBookmark pulls it back to just before the
        /// next later bookmark in the same file.
        /// </summary>
        private void SetEndBookmarks(LogicalBookmark root)
        {
            this._endOfBookmark = 0;

            if (root.FileName != null && root.PageStart != -1 && root.PageEnd < root.PageStart)
            {
                // The copied tree may keep relative names while endPageRef is keyed by full path,
                // so a key containing the name is also accepted; if several match, the last one
                // found wins.
                if (this.endPageRef.ContainsKey(root.FileName))
                {
                    this._endOfBookmark = this.endPageRef[root.FileName];
                }
                else
                {
                    foreach (var pair in endPageRef)
                    {
                        if (pair.Key.Contains(root.FileName))
                        {
                            this._endOfBookmark = pair.Value;
                        }
                    }

                }
                // Searches the whole outline, not just this subtree, starting from the top node
                // under _root.
                FindEndBookmark(root.FileName, root.PageStart, this._root.Children[0]);

                root.PageEnd = this._endOfBookmark;
            }

            foreach (LogicalBookmark bm in root.Children)
            {
                SetEndBookmarks(bm);
            }
        }

        /// <summary>
        /// Lowers _endOfBookmark to one before the start of another bookmark in the same file, when
        /// that page is at or after startPage and below the current end. A bookmark at merged page
        /// 13 in a file ending at 15, with another at 14, ends at 13; bookmarks at 13 or 11 leave
        /// it alone, since 12 and 10 come before 13. Bookmarks sharing a start page therefore do
        /// not cut each other short.
        /// </summary>
        private void FindEndBookmark(string fileName, int startPage, LogicalBookmark root)
        {
            if (root != null && root.Caption != MANUAL_SPLIT_MARKER_CAPTION && root.FileName == fileName)
            {
                if (this._endOfBookmark == 0 || (this._endOfBookmark > root.PageStart - 1 && root.PageStart - 1 >= startPage))
                {
                    this._endOfBookmark = root.PageStart - 1;
                }
            }

            foreach (LogicalBookmark child in root.Children)
            {
                FindEndBookmark(fileName, startPage, child);
            }
        }

        /// <summary>
        /// Cuts the merged document into parts no larger than FILE_LIMIT, and also at every page
        /// listed in _manualSplit. Each part is saved as Id_N.pdf in _tempDir. _partStartPages
        /// receives the 1-based merged page that starts each part after the first, and WhichPart
        /// later uses it to map pages to parts. Returns false when a single page on its own exceeds
        /// the limit.
        /// </summary>
        private bool SplitFile(ref PDFDoc destDoc, ref PDFDoc contentsDoc)
        {
            _partStartPages = new List<int>();

            int fileNum = 1;
            PDFDoc currDoc = null;
            PDFDoc singlePageDoc = null;
            FileInfo fileInfo = null;
            prgProgress.Value = 0;
            prgProgress.Maximum = destDoc.GetPageCount();
            ArrayList pdfPageList = new ArrayList();
            long totalSize = 0;
            bool wasManualSplit = false;
            bool reprocessFile = false;

            bool success = true;

            int startPage = 0;

            for (int pageNum = 1; pageNum <= prgProgress.Maximum && success; pageNum++)
            {
                // Opens a new part. Each part begins with a "Back to Contents" bookmark that opens
                // page 0 of Contents.pdf, and startPage remembers the first merged page the part
                // will hold.
                if (currDoc == null)
                {
                    currDoc = new PDFDoc();
                    singlePageDoc = new PDFDoc();
                    Bookmark bm = NewBookmark(currDoc, "Back to Contents", "Contents.pdf", 0);
                    currDoc.AddRootBookmark(bm);

                    startPage = pageNum;
                }


                // A manual split closes the part before this page. reprocessFile is true only
                // while the loop revisits the page that just closed a part. Skipping the split
                // check then keeps a split page from closing an empty part on every visit and
                // stalling the loop.
                wasManualSplit = _manualSplit.Contains(pageNum) && !reprocessFile;
                reprocessFile = false;
                if (!wasManualSplit)
                {
                    singlePageDoc.Close();
                    singlePageDoc = new PDFDoc();
                    // The page joins the pending list. Pages startPage to pageNum are then written
                    // to a scratch file only to measure how large the part would be with this
                    // page, and the file is deleted at once.
                    pdfPageList.Add(destDoc.GetPage(pageNum));

                    // check to see if the current file is too big
                    singlePageDoc.InsertPages(singlePageDoc.GetPageCount(), destDoc, startPage, pageNum, PDFDoc.InsertFlag.e_none);
                    singlePageDoc.Save(Path.Combine(_tempDir.FullName, "tmp_" + FileNameFromPartNumber(fileNum)), SDFDoc.SaveOptions.e_remove_unused);
                    singlePageDoc.GetDocInfo();
                    fileInfo = new FileInfo(Path.Combine(_tempDir.FullName, "tmp_" + FileNameFromPartNumber(fileNum)));
                    totalSize = fileInfo.Length;
                    singlePageDoc.Close();
                    fileInfo.Delete();
                }

                // Within the limit the page just stays pending; at the document's last page the
                // pending pages are written as the final part.
                if (!wasManualSplit && totalSize < FILE_LIMIT)
                {
                    if (pageNum == prgProgress.Maximum)
                    {
                        ArrayList outvec = currDoc.ImportPages(pdfPageList);
                        pdfPageList.Clear();
                        for (int index = 0; index != outvec.Count; ++index)
                        {
                            currDoc.PagePushBack((Page)outvec[index]);
                        }
                        currDoc.Save(Path.Combine(_tempDir.FullName, FileNameFromPartNumber(fileNum)), SDFDoc.SaveOptions.e_remove_unused);
                    }
                }
                else
                {
                    if ((pdfPageList.Count == 1) && (totalSize > FILE_LIMIT))
                    {
                        // A single page that is over the limit on its own stops the whole run with
                        // a message.
                        if (fileInfo.Length > FILE_LIMIT)
                        {
                            MessageBox.Show(("There is a file in the package with a single page greater than " + FILE_LIMIT_MB.ToString() + "MB, please refer to the help" + " file for ways to reduce the file size."));
                            success = false;
                        }
                        else
                        {
                            pdfPageList.Clear();
                            currDoc.PagePushBack(destDoc.GetPage(pageNum));
                            currDoc.Save(Path.Combine(_tempDir.FullName, FileNameFromPartNumber(fileNum)), SDFDoc.SaveOptions.e_remove_unused);
                            _partStartPages.Add(pageNum + 1);
                        }
                    }
                    else
                    {
                        // Close the part before this page. The page that broke the limit is taken
                        // back off the list, the part is written, and pageNum is stepped back so
                        // the loop visits the same page again as the first page of the next part.
                        // Example: if pages 1–40 fit and page 41 does not, part 1 holds pages
                        // 1–40, 41 is added to _partStartPages, and part 2 starts at page 41.
                        _partStartPages.Add(pageNum);
                        // A manual split page was never added to the list, so nothing is taken
                        // back.
                        if (!wasManualSplit)
                        {
                            pdfPageList.RemoveAt(pdfPageList.Count - 1);
                        }
                        ArrayList outvec = currDoc.ImportPages(pdfPageList);
                        pdfPageList.Clear();
                        for (int index = 0; index != outvec.Count; ++index)
                        {
                            currDoc.PagePushBack((Page)outvec[index]);
                        }
                        currDoc.Save(Path.Combine(_tempDir.FullName, FileNameFromPartNumber(fileNum)), SDFDoc.SaveOptions.e_remove_unused);
                        pageNum--;
                    }
                    currDoc.Close();
                    currDoc = null;
                    // However the part closed, the next pass opens a new one, and reprocessFile
                    // stops the same page from being treated as a split again.
                    reprocessFile = true;
                    ++fileNum;
                }
                this.prgProgress.Value = pageNum;
                this.Status = string.Format("Processing Page {0} of {1}", pageNum, prgProgress.Maximum);
                this.Refresh();
            }

            if (currDoc != null)
            {
                currDoc.Close();
            }

            return success;
        }

        /// <summary>
        /// Creates an outline item that opens another file by name, relative to the file holding
        /// the outline, at destPage. PDF remote go-to destinations number pages from 0, which is
        /// why callers pass 0-based pages.
        /// </summary>
        private Bookmark NewBookmark(PDFDoc doc, string title, string destDoc, int destPage)
        {
            Bookmark bm = Bookmark.Create(doc, title);
            Obj fileSpec = doc.CreateIndirectDict();
            fileSpec.PutName("Type", "Filespec");
            fileSpec.PutString("F", destDoc);
            pdftron.PDF.Action a = pdftron.PDF.Action.CreateGotoRemote(new FileSpec(fileSpec), destPage, true);
            bm.SetAction(a);
            return bm;
        }

        /// <summary>
        /// Maps a 0-based page of the merged document to a 0-based part index and a 0-based page
        /// within that part, changing both in place. _partStartPages holds 1-based start pages,
        /// which is why 1 is subtracted. Example with _partStartPages {41, 90}: page 10 stays page
        /// 10 of part 0, page 50 becomes page 10 of part 1, and page 95 is past the last split so
        /// it becomes page 6 of part 2. Callers add 1 to the part before calling
        /// FileNameFromPartNumber.
        /// </summary>
        private void WhichPart(ref int page, ref int part)
        {
            if (_partStartPages == null || _partStartPages.Count == 0 || _partStartPages[0] - 1 > page)
            {
                part = 0;
                return;
            }
            else if (page > _partStartPages[_partStartPages.Count - 1] - 1)
            {
                part = _partStartPages.Count;
                page = page - (_partStartPages[_partStartPages.Count - 1] - 1);
                return;
            }

            // After the loop, part is the count of part starts at or before page. That count is
            // also the 0-based index of the part holding the page, so part - 1 picks that part's
            // start.
            for (part = 0; (part < _partStartPages.Count) && (_partStartPages[part] - 1 <= page); ++part) { ; }
            page = page - (_partStartPages[part - 1] - 1);
        }

        private string FileNameFromPartNumber(int part)
        {
            // Parts are numbered from 1, so Id R7 and part 2 give R7_2.pdf.
            return string.Format("{0}_{1}.pdf", _haProjectInfo.Id, part);
        }

        /// <summary>
        /// Adds one Contents.pdf outline item and one section under xmlParent for each bookmark
        /// other than a split marker, then recurses so children nest under both; children of a
        /// split marker go to the marker's parent. Start and end are 0-based merged pages mapped
        /// through WhichPart to a part file and page. The item is attached to parent after its
        /// children, and continuation items after that.
        /// </summary>
        private void ConvertBookmarksIntoContents(ref PDFDoc contentsDoc, LogicalBookmark root, Bookmark parent, XmlElement xmlParent)
        {
            if (xmlParent == null)
            {
                xmlParent = _postSplitContents;
            }
            int level = 1;
            int pageStart = root.PageStart - 1;
            int partStart = 0;
            int pageEnd = root.PageEnd - 1;
            int partEnd = 0;
            Bookmark childParent = parent;// pass this on to the children
            List<Bookmark> extraBookmarks = new List<Bookmark>();
            XmlElement sect = null;

            if (root.Caption != null && root.Caption != MANUAL_SPLIT_MARKER_CAPTION)
            {
                WhichPart(ref pageStart, ref partStart);
                partStart++;
                WhichPart(ref pageEnd, ref partEnd);
                partEnd++;

                childParent = NewBookmark(contentsDoc, root.Caption, FileNameFromPartNumber(partStart), pageStart);

                // Level counts the section elements between here and contents: 1 directly under
                // contents, 2 under a top-level section, and so on.
                for (XmlNode parentNode = xmlParent; parentNode != null && parentNode.ParentNode != null && parentNode.Name != "contents"; parentNode = parentNode.ParentNode) ++level;

                //split containing more than one physical file, create a bookmark for each
                if (partStart != partEnd)
                {
                    for (int i = (partStart + 1); i <= partEnd; i++)
                    {
                        Bookmark extra = NewBookmark(contentsDoc, root.Caption + " (" + (i - partStart + 1).ToString() + ")", FileNameFromPartNumber(i), 0);
                        extraBookmarks.Add(extra);
                    }
                    if (pageEnd == 0)
                    {
                        //fix page end value because we changed page start and page end has already been calculated
                        pageEnd = root.PageEnd - 1;
                        partEnd = 0;
                        WhichPart(ref pageEnd, ref partEnd);
                    }
                }

                // Pages in the section are 1-based within the part file.
                sect = CreateSection(_postSplitXml, root.Caption, level.ToString(), FileNameFromPartNumber(partStart), (pageStart+1).ToString(), (pageEnd+1).ToString());
                xmlParent.AppendChild(sect);
            }

            if (root.Children != null && root.Children.Count > 0)
            {
                foreach (var child in root.Children)
                {
                    ConvertBookmarksIntoContents(ref contentsDoc, child, childParent, sect != null ? sect : xmlParent);
                }
            }

            // childParent differs from parent only when this bookmark made an item, so split
            // markers add nothing here.
            if (childParent != parent)
            {
                if (parent != null)
                {
                    parent.AddChild(childParent);
                }
                else
                {
                    contentsDoc.AddRootBookmark(childParent);
                }
            }

            //for multi-physical file bookmarks, add bookmarks to bookmark xml
            if (extraBookmarks.Count > 0)
            {
                int i = 0;
                foreach (var b in extraBookmarks)
                {
                    if (parent != null)
                    {
                        parent.AddChild(b);
                    }
                    else
                    {
                        contentsDoc.AddRootBookmark(b);
                    }
                    LogicalBookmark newBook = new LogicalBookmark(b);
                    newBook.PageStart = 0;
                    sect = CreateSection(_postSplitXml, newBook.Caption, level.ToString(), newBook.FileName, (newBook.PageStart+1).ToString(), (pageEnd+1).ToString()/*finishing page*/);
                    xmlParent.AppendChild(sect);

                    AddSplitBookmark(_postSplitBookmarks, newBook, i);
                    i++;
                }
            }
        }

        /// <summary>
        /// Finds the first node, depth first, whose caption plus " (" begins toAdd's caption, and
        /// inserts toAdd offset + 1 places after it among the same siblings. With children A and B,
        /// "A (2)" at offset 0 gives A, A (2), B, and then "A (3)" at offset 1 gives A, A (2), A
        /// (3), B.
        /// </summary>
        private void AddSplitBookmark(LogicalBookmark logicalBookmark, LogicalBookmark toAdd, int offset)
        {
            bool added = false;
            int i = 0;
            for (; !added && i < logicalBookmark.Children.Count; i++)
            {
                if (toAdd.Caption.StartsWith(logicalBookmark.Children[i].Caption + " ("))
                {
                    logicalBookmark.Children.Insert((i + offset + 1), toAdd);
                    added = true;
                }
                else
                {
                    this.AddSplitBookmark(logicalBookmark.Children[i], toAdd, offset);
                }
            }
        }

        /// <summary>
        /// Gives Contents.pdf its one blank page, the page that each part's "Back to Contents"
        /// bookmark opens.
        /// </summary>
        private void InsertMarkerPage(PDFDoc doc)
        {
            doc.PagePushBack(doc.PageCreate());
        }

        /// <summary>
        /// Runs the packaging steps in their required order and returns the folder holding the
        /// results. When a page is too large it deletes the folder and returns null instead. The
        /// folder receives the parts, Contents.pdf, a text file per part, the System-Type-Id XML
        /// index and bookmarktree.json.
        /// </summary>
        private DirectoryInfo SplitAndMerge()
        {
            prgProgress.Minimum = 0;

            statusStrip1.Text = "Splitting and Merging Files";

            // The folder is per project Id, so packaging again writes into the same place;
            // CreateDirectory makes any missing parents.
            _tempDir = new DirectoryInfo(Path.Combine(Path.Combine(Options.TempFolder, "PDF_Toolkit"), _haProjectInfo.Id));
            frmMain.CreateDirectory(_tempDir);
            _postSplitXml = new XmlDocument();
            XmlElement xroot = _postSplitXml.CreateElement("documentset");
            xroot.SetAttribute("title", _haProjectInfo.Title);
            xroot.SetAttribute("system", string.IsNullOrEmpty(_haProjectInfo.System) ? "WELLATOR" : _haProjectInfo.System);
            xroot.SetAttribute("type", string.IsNullOrEmpty(_haProjectInfo.Type) ? "REPORT" : _haProjectInfo.Type);
            xroot.SetAttribute("id", _haProjectInfo.Id);
            _postSplitXml.AppendChild(xroot);

            // filerefs is appended before contents, matching the layout of project files.
            _postSplitFileRefs = _postSplitXml.CreateElement("filerefs");
            xroot.AppendChild(_postSplitFileRefs);
            _postSplitContents = _postSplitXml.CreateElement("contents");
            xroot.AppendChild(_postSplitContents);

            // destDoc receives the whole merged document, and Contents.pdf starts with its single
            // blank page.
            PDFDoc destDoc = new PDFDoc();
            PDFDoc newContentsDoc = new PDFDoc();
            this.InsertMarkerPage(newContentsDoc);

            // PDFDocs from an earlier run are closed, docs and _manualSplit start empty and
            // _previousWasSplit is cleared, because AddAllFilesToFile uses docs to tell which
            // files are already merged, and a split marker that ends the tree leaves the flag set.
            if (docs != null)
            {
                foreach (var pair in this.docs)
                {
                    pair.Value.Close();
                    pair.Value.Dispose();
                }
                this.docs = null;
            }
            this.docs = new Dictionary<string, PDFDoc>();
            this._manualSplit = new List<int>();
            this._previousWasSplit = false;

            // Must run first: it fills docs, startPageRef, endPageRef, _manualSplit and _root,
            // which SplitFile and the later steps read.
            this.AddAllFilesToFile(ref destDoc, null, ref this._root);

            if (SplitFile(ref destDoc, ref newContentsDoc))
            {
                if (_partStartPages.Count > 0)
                {
                    // n entries in _partStartPages mean n + 1 parts.
                    log("Project " + _haProjectInfo.Id + " split into " + (_partStartPages.Count + 1) + " segments");
                }

                // The top node, copied from the Bookmarks root, becomes the title entry "Id :
                // Title" starting at page 0, so it points into part 1.
                this._root.Children[0].Caption = _haProjectInfo.Id + " : " + _haProjectInfo.Title;
                this._root.Children[0].PageStart = 0;

                _postSplitBookmarks = new LogicalBookmark();

                // Order matters: the remap needs _partStartPages from SplitFile, and contents
                // building needs the end pages that SetEndBookmarks fills.
                this.UpdateFileRefsAfterSplit(ref _postSplitBookmarks, _root.Children[0]);

                this.SetEndBookmarks(this._root.Children[0]);

                this.ConvertBookmarksIntoContents(ref newContentsDoc, this._root.Children[0], null, null);

                newContentsDoc.Save(Path.Combine(_tempDir.FullName, "Contents.pdf"), SDFDoc.SaveOptions.e_linearized | SDFDoc.SaveOptions.e_remove_unused);
                newContentsDoc.Close();
                destDoc.Close();

                PDFDoc doc1 = null;
                TextExtractor txt = new TextExtractor();
                // Only the parts and Contents.pdf are left as PDFs here, since the tmp_ measuring
                // files were deleted as they were made.
                FileInfo[] fis = _tempDir.GetFiles("*.pdf", SearchOption.AllDirectories);
                bool allFilesBlank = true;

                // Parts are ordered by the number after the first underscore, so Id_10.pdf follows
                // Id_9.pdf rather than Id_1.pdf.
                Array.Sort(fis, delegate(FileInfo f1, FileInfo f2)
                {
                    const string contentsFileName = "Contents.pdf";
                    if (f1.Name != contentsFileName && f2.Name != contentsFileName)
                    {
                        int pg1 = Convert.ToInt32(f1.Name.Split('_')[1].Replace(".pdf", ""));
                        int pg2 = Convert.ToInt32(f2.Name.Split('_')[1].Replace(".pdf", ""));
                        return pg1 - pg2;
                    }
                    else
                    {
                        // Contents.pdf goes after the parts.
                        return (f1.Name == f2.Name) ? 0 : ((f1.Name == contentsFileName) ? 1 : -1);
                    }
                });

                foreach (FileInfo fi in fis)
                {
                    this._postSplitFileRefs.AppendChild(this.CreateFile(this._postSplitXml, fi.Name, "application/pdf", fi.Length.ToString(), fi.LastWriteTime.ToString("yyyy-MM-dd")));
                    // Each part gets a UTF-8 text file of the same name ending in .txt, holding
                    // the text of every non-empty page; a part with no text at all counts as
                    // blank.
                    if (fi.Name != "Contents.pdf")
                    {
                        bool isBlank = true;
                        doc1 = new PDFDoc(fi.FullName);
                        FileInfo txtFileInfo = new FileInfo(fi.FullName.Replace(".pdf", ".txt"));
                        FileStream ws = txtFileInfo.OpenWrite();
                        int numPages = doc1.GetPageCount();
                        for (int pageNum = 1; pageNum <= numPages; pageNum++)
                        {
                            Page page1 = doc1.GetPage(pageNum);
                            txt.Begin(page1);
                            string str = txt.GetAsText();
                            str = str.Replace("\n", Environment.NewLine);
                            if (str != String.Empty)
                            {
                                isBlank = false;
                                str += Environment.NewLine;
                                ws.Write(Encoding.UTF8.GetBytes(str), 0, Encoding.UTF8.GetByteCount(str));
                            }
                        }
                        allFilesBlank &= isBlank;
                        ws.Close();
                        doc1.Close();
                        doc1.Dispose();
                        doc1 = null;
                    }
                }

                if (allFilesBlank)
                {
                    MessageBox.Show("None of the PDF files in this package contain OCR'ed text."+Environment.NewLine+"You should OCR your documents as required before trying to import them via the PDF Toolkit.");
                    log("None of the PDF files in this package contain OCR'ed text."+Environment.NewLine+"You should OCR your documents as required before trying to import them via the PDF Toolkit.");
                }

                // For example, System WELLATOR, Type REPORT and Id R7 give WELLATOR-REPORT-R7.xml.
                this._postSplitXml.Save(Path.Combine(_tempDir.FullName, string.Format("{0}-{1}-{2}.xml", _haProjectInfo.System, _haProjectInfo.Type, _haProjectInfo.Id)));

                // The JSON is wrapped as a JavaScript assignment, var treeData = {"data" : [ ...
                // ]}, holding the post-split outline from its top node.
                string jsonString = _postSplitBookmarks.Children[0].JSON;

                StringBuilder json = new StringBuilder("var treeData = {");
                json.Append("\"data\" : [");
                json.Append(jsonString);
                json.Append("]}");

                FileInfo treeInfo = new FileInfo(Path.Combine(_tempDir.FullName, "bookmarktree.json"));
                FileStream ws2 = treeInfo.OpenWrite();
                ws2.Write(Encoding.UTF8.GetBytes(json.ToString()), 0, Encoding.UTF8.GetByteCount(json.ToString()));
                ws2.Close();

                return _tempDir;
            }
            else
            {
                this.Status = "Error producing package, page too large.";
                log("Error producing package, page too large.");
                newContentsDoc.Close();
                destDoc.Close();
                // On failure the partly written folder is removed, and the packaging handler then
                // skips Package.
                _tempDir.Delete(true);
                return null;
            }
        }

        private void packageForWELLATORToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Packaging reads the trees in memory, so after No to the save prompt it still
            // packages the unsaved state.
            if (this.saveIfRequired("If you package this project now, unsaved changes to your current project will be lost, do you want to save your changes?") == DialogResult.Cancel)
            {
                return;
            }

            var cursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            DateTime start = DateTime.Now;

            if (treeBookmarks.Nodes[0].Nodes.Count == 0)
            {
                // Only a warning: packaging goes ahead without bookmarks.
                MessageBox.Show("There are no bookmarks present in this package, the PDF files will not be accessible on the website.", "Warning");
            }

            DirectoryInfo destDir = this.SplitAndMerge();

            if (destDir != null)
            {
                this.Package(destDir);
                try
                {
                    // The temp folder is only a staging area and is removed once the package is
                    // written.
                    destDir.Delete(true);
                }
                catch (IOException)
                {
                    Thread.Sleep(10000);//wait to let zip writing thread finish
                    destDir.Delete(true);//try again
                }
                this.Status = string.Format("Packaging completed in {0}", FormatTimeSpan(DateTime.Now - start));
            }

            prgProgress.Value = 0;
            this.Cursor = cursor;
        }

        /// <summary>
        /// Writes the folder's files into System-Type-Id.pkg in the output folder, which is made
        /// if missing.
        /// </summary>
        private void Package(DirectoryInfo packageDir)
        {
            DirectoryInfo outputDir = new DirectoryInfo(Options.OutputFolder);
            frmMain.CreateDirectory(outputDir);
            string packageFileName = Path.Combine(outputDir.FullName, string.Format("{0}-{1}-{2}.pkg", _haProjectInfo.System, _haProjectInfo.Type, _haProjectInfo.Id));

            // Progress and operation events from the packager update the bar and status text while
            // Create runs.
            ZippedPackage sp = new ZippedPackage();
            sp.ProgressChanged += sp_ProgressChanged;
            sp.OperationChanged += sp_OperationChanged;
            sp.Create(packageDir, packageFileName);
            log("Package written to " + packageFileName);
        }

        private void sp_ProgressChanged(object sender, ZippedPackage.TypedEventArgs<double> args)
        {
            try
            {
                // Integer division keeps the bar's hundreds and replaces the rest with the
                // reported value: at 250 with 37.8 reported, the bar shows 237. A value outside
                // the bar's range throws, and any exception here is swallowed.
                prgProgress.Value = ((prgProgress.Value / 100) * 100) + ((int)args.Value);
                prgProgress.Invalidate();
            }
            catch
            {
            }
        }

        private void sp_OperationChanged(object sender, ZippedPackage.TypedEventArgs<string> args)
        {
            // Status logs and repaints each operation name the packager reports.
            this.Status = args.Value;
        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closes the tabs, then the PDFDocs kept from the last packaging; PDFNet.Terminate
            // comes last, after every document is closed.
            this.CloseAndRemoveAll();
            if (this.docs != null)
            {
                foreach (var pair in this.docs)
                {
                    pair.Value.Close();
                    pair.Value.Dispose();
                }
                this.docs = null;
            }
            PDFNet.Terminate();
        }

        private void closeToolkitFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closes the project unless the user cancels or a requested save fails, then resets
            // the title and disables the project commands.
            if (this.saveIfRequired("If you close now, changes to your current project will be lost, do you want to save your changes?") != DialogResult.Cancel)
            {
                this.CloseAndRemoveAll();
                this.Text = "PDF Toolkit";
                this.NeedsSave = false;
                this.ToolkitFileLoaded = false;
            }
        }
    }
}
