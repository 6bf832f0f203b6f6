/*
 * Drives the main form through its menu handlers: startup, new and opened projects, saving, file
 * and bookmark editing, packaging, closing and options, and finally opening a built package in the
 * viewer form. Each test starts the form through the fixture and answers its dialogs in order
 * through Ui.Answering. It then reads the results from the trees, from the index files on disk or
 * from the package's zip entries. Sections, Entry and Xml are also used by the rules tests, which
 * read packages the same way. The extern alias keeps the viewer's frmMain apart from the form of
 * the same name tested here.
 */
extern alias viewer;

using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Cydaria.Packaging.Viewer;
using PDF_Toolkit;
using Xunit;

namespace Cydaria.Tests
{
    /// <summary>
    /// The PDF Toolkit's jobs, from its start.
    /// </summary>
    public class ToolkitJobs : ToolkitFixture
    {
        /// <summary>
        /// Flattens every section in document order, so children follow their parent, into
        /// title|level|file|startpage|endpage strings joined by "; ". Absent attributes are left
        /// out rather than shown empty, so a section with no file reads "Detail|2" and a split
        /// marker "-|1".
        /// </summary>
        internal static string Sections(XmlElement index)
        {
            return string.Join("; ", index.SelectNodes("//section").Cast<XmlElement>().Select(s => string.Join("|",
                new[] { "title", "level", "file", "startpage", "endpage" }.Where(s.HasAttribute).Select(s.GetAttribute))));
        }

        /// <summary>
        /// Reads one zip entry of the package as text. ZipArchive.GetEntry returns null for a name
        /// that is not there, so a missing entry ends the test with a NullReferenceException rather
        /// than a failed assertion.
        /// </summary>
        internal static string Entry(string package, string name)
        {
            using (ZipArchive zip = ZipFile.OpenRead(package))
            using (StreamReader reader = new StreamReader(zip.GetEntry(name).Open()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Parses a zip entry as XML and returns its root for Sections or attribute checks; it
        /// overloads the fixture's Xml, which loads a file from disk.
        /// </summary>
        internal static XmlElement Xml(string package, string name)
        {
            XmlDocument index = new XmlDocument();
            index.LoadXml(Entry(package, name));
            return index.DocumentElement;
        }

        /// <summary>
        /// Ends a label edit with the text typed, as the tree does.
        /// </summary>
        internal static void Edit(frmMain main, TreeNode node, string label)
        {
            // Calls the tree's AfterLabelEdit handler directly with the typed label. No real edit
            // is under way, so ending the edit and setting Text here give the node the state a
            // committed edit leaves.
            Ui.Call(main, "treeBookmarks_AfterLabelEdit", main, new NodeLabelEditEventArgs(node, label));
            node.EndEdit(true);
            node.Text = label;
        }

        [Fact]
        public void StartShowsTheReadyWindowWithNoProject()
        {
            // With no project loaded, the title carries no file name, and the five menus listed
            // and both trees must be disabled.
            frmMain main = Start();

            Assert.Equal("PDF Toolkit", main.Text);
            Assert.Equal("PDF Toolkit Ready", main.Status);
            foreach (string name in new[] { "saveXMLFileToolStripMenuItem", "closeToolkitFileToolStripMenuItem", "packageForWELLATORToolStripMenuItem", "pDFFilesToolStripMenuItem", "bookmarksToolStripMenuItem" })
            {
                Assert.False(Ui.Get<ToolStripMenuItem>(main, name).Enabled, name);
            }

            Assert.False(Ui.Get<TreeView>(main, "treeFiles").Enabled);
            Assert.False(Ui.Get<TreeView>(main, "treeBookmarks").Enabled);
        }

        [Fact]
        public void NewProjectWritesAnEmptyIndex()
        {
            frmMain main = Start();
            string index = Path.Combine(Folder, "New.xml");

            // The answers follow the order in which the dialogs appear: No to the question asked
            // before a new file, then the metadata form filled with a label and an identifier,
            // then the file chooser naming New.xml.
            var dialogs = Ui.Answering(() => Ui.Click(main, "newXMLFileToolStripMenuItem_Click"), Ui.Answer(DialogResult.No),
                d => { ((frmHAPMetadata)d).Label = "Field Report"; ((frmHAPMetadata)d).Identifier = "R9"; Ui.Ok(d); }, Ui.ChooseFile(index));

            // The returned list holds each dialog's text in order, so index 0 is the question
            // asked first.
            Assert.StartsWith("Before creating a new toolkit file", dialogs[0]);
            XmlElement set = Xml(index);
            // System and type were not filled in above, yet the new index must carry them next to
            // the typed title and id, with empty filerefs and contents.
            Assert.Equal("Field Report|WELLATOR|REPORT|R9", string.Join("|", new[] { "title", "system", "type", "id" }.Select(set.GetAttribute)));
            Assert.Equal("<filerefs /><contents />", set.InnerXml);
            Assert.True(Ui.Get<ToolStripMenuItem>(main, "packageForWELLATORToolStripMenuItem").Enabled);
            Assert.Equal("PDF Toolkit - New.xml", main.Text);

            // Answering Yes instead leads on to a second dialog whose text is "Open", which is
            // cancelled.
            var open = Ui.Answering(() => Ui.Click(main, "newXMLFileToolStripMenuItem_Click"), Ui.Answer(DialogResult.Yes), Ui.Cancel);
            Assert.Equal("Open", open[1]);
        }

        [Fact]
        public void OpenProjectShowsFilesAndBookmarksAndSavesPlainNames()
        {
            Pdfs.Make(Path.Combine(Folder, "Alpha.pdf"), "Alpha", 4);
            Pdfs.Make(Path.Combine(Folder, "Beta.pdf"), "Beta", 2);
            // The index uses the hasystem, hatype and haid attribute names. It lists only
            // Alpha.pdf among its files, though the Beta section refers to Beta.pdf.
            string index = Write(@"<filerefs><fileref name=""Alpha.pdf"" /></filerefs><contents>" + Section("Intro", "Alpha.pdf", 1, Section("Detail", "Alpha.pdf", 2))
                + Section("Beta", "Beta.pdf", 2) + "</contents>", @"title=""Field Report"" hasystem=""WELLATOR"" hatype=""REPORT"" haid=""R7""");

            frmMain main = OpenIndex(index);

            // Beta.pdf still appears in the file tree and gets its own tab, so files named by
            // sections are added next to those in filerefs.
            Assert.Equal(new[] { "Alpha.pdf", "Beta.pdf" }, Ui.Texts(Ui.Node(main, "treeFiles")));
            Assert.Equal(2, Ui.Get<TabControl>(main, "tabs").TabCount);
            Assert.Equal(new[] { "Intro", "Beta" }, Ui.Texts(Ui.Node(main, "treeBookmarks")));
            Assert.Equal(new[] { "Detail" }, Ui.Texts(Ui.Node(main, "treeBookmarks", 0)));
            // Opening rewrites the index on disk without a save being asked for: the plain id and
            // system attributes are present and haid is gone.
            Assert.Equal("R7|WELLATOR|False", Xml(index).GetAttribute("id") + "|" + Xml(index).GetAttribute("system") + "|" + Xml(index).HasAttribute("haid"));
            Assert.Equal("PDF Toolkit - R7.xml", main.Text);
        }

        [Fact]
        public void SaveWritesFilesAndSectionsThatOpenAgain()
        {
            string alpha = Pdfs.Make(Path.Combine(Folder, "Alpha.pdf"), "Alpha", 4);
            string index = Write(@"<filerefs><fileref name=""Alpha.pdf"" /></filerefs><contents>" + Section("Intro", "Alpha.pdf", 1, Section("Detail", "Alpha.pdf", 2)) + "</contents>");
            frmMain main = OpenIndex(index);
            // A split is inserted and Detail is unassigned before saving, so the saved sections
            // show both a marker and a bookmark with no file.
            OnNode(main, Ui.Node(main, "treeBookmarks"), "insertSplitToolStripMenuItem_Click");
            OnNode(main, Ui.Node(main, "treeBookmarks", 0, 0), "unAssignToolStripMenuItem_Click");

            Ui.Answering(() => Ui.Click(main, "saveXMLFileToolStripMenuItem_Click"), Ui.ChooseFile(index));

            XmlElement fileRef = (XmlElement)Xml(index).SelectSingleNode("filerefs/fileref");
            // Each fileref carries the name, the PDF media type, the byte size and the last write
            // date formatted yyyy-MM-dd, all read from the file at test time.
            Assert.Equal("Alpha.pdf|application/pdf|" + new FileInfo(alpha).Length + "|" + File.GetLastWriteTime(alpha).ToString("yyyy-MM-dd"),
                string.Join("|", new[] { "name", "type", "size", "date" }.Select(fileRef.GetAttribute)));
            // Intro is at level 1 with its file, start 1 and end 0. Detail keeps only title and
            // level once unassigned. The split marker is written with title - at level 1.
            Assert.Equal("Intro|1|Alpha.pdf|1|0; Detail|2; -|1", Sections(Xml(index)));
            // The first form is disposed before the saved index is opened in a new one, which
            // shows that the nesting and the marker come back.
            main.Dispose();

            main = OpenIndex(index);
            Assert.Equal(new[] { "Intro", "-" }, Ui.Texts(Ui.Node(main, "treeBookmarks")));
            Assert.Equal(new[] { "Detail" }, Ui.Texts(Ui.Node(main, "treeBookmarks", 0)));
        }

        [Fact]
        public void PdfFilesAreAddedWithTheirOutlineMovedShownAndRemoved()
        {
            string pdfs = Pdfs.NewFolder();
            // Alpha gets an outline of Intro (page 1), with child Detail (page 2), and End (page
            // 4). Scan is made with false as its fourth argument, and adding it must raise the
            // no-text warning.
            string alpha = Pdfs.Make(Path.Combine(pdfs, "Alpha.pdf"), "Alpha", 4, true, new Mark("Intro", 1, new Mark("Detail", 2)), new Mark("End", 4));
            string scan = Pdfs.Make(Path.Combine(pdfs, "Scan.pdf"), "Scan", 1, false);
            frmMain main = Open("<filerefs /><contents />");

            Ui.Answering(() => Ui.Click(main, "addFileToolStripMenuItem_Click"), Ui.ChooseFile(alpha));
            // The chooser is the first dialog and the no-text warning the second, hence
            // warning[1].
            var warning = Ui.Answering(() => Ui.Click(main, "addFileToolStripMenuItem_Click"), Ui.ChooseFile(scan), Ui.Ok);

            Assert.Equal("PDF file with no text found, all documents should undergo OCR to comply with HA requirements", warning[1]);
            TreeNode file = Ui.Node(main, "treeFiles", 0);
            Assert.Equal(new[] { "Intro", "End" }, Ui.Texts(file));
            // The file node's children are built from the PDF outline, keeping its nesting and
            // each entry's start page.
            Assert.Equal(new[] { 1, 4 }, file.Nodes.Cast<TreeNode>().Select(n => ((LogicalBookmark)n.Tag).PageStart));
            Assert.Equal(new[] { "Detail" }, Ui.Texts(file.Nodes[0]));
            Assert.Equal(new[] { "Alpha.pdf", "Scan.pdf" }, Ui.Get<TabControl>(main, "tabs").TabPages.Cast<TabPage>().Select(t => t.Text));

            // Move up and move down on the file tree swap the two files and then put them back;
            // show then selects the file's tab.
            OnNode(main, Ui.Node(main, "treeFiles", 1), "moveUpToolStripMenuItem1_Click");
            Assert.Equal(new[] { "Scan.pdf", "Alpha.pdf" }, Ui.Texts(Ui.Node(main, "treeFiles")));
            OnNode(main, Ui.Node(main, "treeFiles", 0), "moveDownToolStripMenuItem1_Click");
            Assert.Equal(new[] { "Alpha.pdf", "Scan.pdf" }, Ui.Texts(Ui.Node(main, "treeFiles")));
            OnNode(main, Ui.Node(main, "treeFiles", 0), "showToolStripMenuItem_Click");
            Assert.Equal("Alpha.pdf", Ui.Get<TabControl>(main, "tabs").SelectedTab.Text);

            // A bookmark sharing the Tag of Alpha's first outline node is added by hand, so Alpha
            // now has a bookmark tied to it and removing the file must ask first.
            Ui.Node(main, "treeBookmarks").Nodes.Add(new TreeNode("Intro") { Tag = Ui.Node(main, "treeFiles", 0, 0).Tag });
            var confirm = Ui.Answering(() => OnNode(main, Ui.Node(main, "treeFiles", 0), "removeToolStripMenuItem_Click"), Ui.Ok);
            Assert.StartsWith("There are currently bookmarks associated with this file", confirm[0]);
            // After confirming, the file leaves the file tree, and the bookmark tied to it is gone
            // from the bookmark tree.
            Assert.Equal(new[] { "Scan.pdf" }, Ui.Texts(Ui.Node(main, "treeFiles")));
            Assert.Empty(Ui.Node(main, "treeBookmarks").Nodes);
        }

        [Fact]
        public void BookmarksAreEditedAssignedSplitMovedAndDragged()
        {
            string pdfs = Pdfs.NewFolder();
            Pdfs.Make(Path.Combine(Folder, "Alpha.pdf"), "Alpha", 4);
            Pdfs.Make(Path.Combine(Folder, "Beta.pdf"), "Beta", 2);
            string gamma = Pdfs.Make(Path.Combine(pdfs, "Gamma.pdf"), "Gamma", 3, true, new Mark("G1", 1), new Mark("G3", 3));
            // One and Two start on the same page of Alpha, which the split warning below depends
            // on. Gamma sits in its own folder and carries the outline entries G1 and G3.
            frmMain main = Open(@"<filerefs /><contents>" + Section("One", "Alpha.pdf", 1) + Section("Two", "Alpha.pdf", 1) + Section("Three", "Beta.pdf", 2) + "</contents>");
            TreeNode root = Ui.Node(main, "treeBookmarks");

            // Inserting on Three adds a new node after it at index 3, which Edit names Four.
            OnNode(main, root.Nodes[2], "insertToolStripMenuItem_Click");
            Edit(main, root.Nodes[3], "Four");
            // Three points to Beta.pdf page 2. Showing it and then assigning Four here gives Four
            // that file and page, as the next assertion checks.
            OnNode(main, root.Nodes[2], "showToolStripMenuItem1_Click");
            OnNode(main, root.Nodes[3], "assignHereToolStripMenuItem_Click");
            LogicalBookmark four = (LogicalBookmark)root.Nodes[3].Tag;
            Assert.Equal("Four|Beta.pdf|2", four.Caption + "|" + Path.GetFileName(four.FileName) + "|" + four.PageStart);
            OnNode(main, root.Nodes[3], "renameToolStripMenuItem_Click");
            Edit(main, root.Nodes[3], "Fourth");
            Assert.Equal("Fourth", four.Caption);
            // Unassigning clears the node's Tag to null. Four is then deleted, leaving One, Two,
            // Three.
            OnNode(main, root.Nodes[3], "unAssignToolStripMenuItem_Click");
            Assert.Null(root.Nodes[3].Tag);
            OnNode(main, root.Nodes[3], "deleteToolStripMenuItem_Click");

            // One and Two both start at Alpha page 1, so inserting a split from One raises the
            // same-page warning. Once it is answered Yes, the marker lands after Two, not between
            // the two.
            var warning = Ui.Answering(() => OnNode(main, root.Nodes[0], "insertSplitToolStripMenuItem_Click"), Ui.Answer(DialogResult.Yes));
            Assert.StartsWith("This split is between two bookmarks that point to the same page.", warning[0]);
            Assert.Equal(new[] { "One", "Two", "-", "Three" }, Ui.Texts(root));

            // Moving Three up gives One, Two, Three, -. Indenting Three then puts it under Two,
            // which the next assertions check.
            OnNode(main, root.Nodes[3], "moveUpToolStripMenuItem_Click");
            OnNode(main, root.Nodes[2], "indentToolStripMenuItem_Click");
            Assert.Equal(new[] { "One", "Two", "-" }, Ui.Texts(root));
            Assert.Equal(new[] { "Three" }, Ui.Texts(root.Nodes[1]));
            // Outdenting brings Three back after Two, and moving it down puts it after the marker
            // again.
            OnNode(main, root.Nodes[1].Nodes[0], "outdentToolStripMenuItem_Click");
            OnNode(main, root.Nodes[2], "moveDownToolStripMenuItem_Click");
            Assert.Equal(new[] { "One", "Two", "-", "Three" }, Ui.Texts(root));

            Ui.Answering(() => Ui.Click(main, "addFileToolStripMenuItem_Click"), Ui.ChooseFile(gamma));
            TreeView bookmarks = Ui.Get<TreeView>(main, "treeBookmarks");
            // The drop point is 5 pixels above the tree's bottom edge, which the expected result
            // shows is read as below the existing nodes.
            Point below = bookmarks.PointToScreen(new Point(5, bookmarks.Height - 5));
            // The DragEventArgs carry null data, so the node being dropped is put in the private
            // sourceNode field by reflection. Index 2 of treeFiles is Gamma, after Alpha and Beta.
            typeof(frmMain).GetField("sourceNode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(main, Ui.Node(main, "treeFiles", 2));
            Ui.Call(main, "treeBookmarks_DragDrop", main, new DragEventArgs(null, 0, below.X, below.Y, DragDropEffects.Copy, DragDropEffects.Copy));
            // Dropping the file node copies its outline entries G1 and G3 to the end of the top
            // level.
            Assert.Equal(new[] { "One", "Two", "-", "Three", "G1", "G3" }, Ui.Texts(root));
        }

        [Fact]
        public void PackageWritesPartsContentsTextIndexAndTree()
        {
            // OpenAlphaBeta gives two files with Intro (Detail under it), End, a split marker and
            // Beta "B". Packaging below needs no answers.
            frmMain main = OpenAlphaBeta();

            string package = Package(main);

            using (ZipArchive zip = ZipFile.OpenRead(package))
            {
                // Entry names are sorted ordinally, so the check does not depend on the order the
                // zip stores them in.
                Assert.Equal(new[] { "Contents.pdf", "R7_1.pdf", "R7_1.txt", "R7_2.pdf", "R7_2.txt", "WELLATOR-REPORT-R7.xml", "bookmarktree.json" }, zip.Entries.Select(e => e.Name).OrderBy(n => n, System.StringComparer.Ordinal));
            }

            // Each part's text entry holds one line per page. The split after End puts all four
            // Alpha pages in part 1 and Beta in part 2.
            Assert.Equal("Alpha page 1\nAlpha page 2\nAlpha page 3\nAlpha page 4\n", Entry(package, "R7_1.txt"));
            Assert.Equal("Beta page 1\nBeta page 2\n", Entry(package, "R7_2.txt"));
            XmlDocument index = new XmlDocument();
            index.LoadXml(Entry(package, "WELLATOR-REPORT-R7.xml"));
            Assert.Equal(new[] { "Contents.pdf", "R7_1.pdf", "R7_2.pdf" }, index.SelectNodes("//fileref/@name").Cast<XmlNode>().Select(n => n.Value).OrderBy(n => n));
            // A root section "R7 : Field Report" at level 1, with start 0 and end -1, heads the
            // tree and pushes each bookmark one level down. End pages stop before the next
            // bookmark: Intro ends at 1 because Detail starts at 2, and Detail ends at 3 because
            // End starts at 4. The marker is not written.
            Assert.Equal("R7 : Field Report|1|R7_1.pdf|0|-1; Intro|2|R7_1.pdf|1|1; Detail|3|R7_1.pdf|2|3; End|2|R7_1.pdf|4|4; Beta \"B\"|2|R7_2.pdf|1|2", Sections(index.DocumentElement));
            // The tree script gives zero-based pages, one less than startpage, and -1 for the
            // root. The quotes in Beta "B" are escaped with backslashes.
            Assert.Equal("var treeData = {\"data\" : [{\"data\" : \"R7 : Field Report\", \"attr\" : {\"file\" : \"R7_1.pdf\", \"page\" : -1}, \"children\" : ["
                + "{\"data\" : \"Intro\", \"attr\" : {\"file\" : \"R7_1.pdf\", \"page\" : 0}, \"children\" : [{\"data\" : \"Detail\", \"attr\" : {\"file\" : \"R7_1.pdf\", \"page\" : 1}, \"children\" : []}]}, "
                + "{\"data\" : \"End\", \"attr\" : {\"file\" : \"R7_1.pdf\", \"page\" : 3}, \"children\" : []}, "
                + "{\"data\" : \"Beta \\\"B\\\"\", \"attr\" : {\"file\" : \"R7_2.pdf\", \"page\" : 0}, \"children\" : []}]}]}", Entry(package, "bookmarktree.json"));
            Assert.StartsWith("Packaging completed in", main.Status);
            // Packaging must remove its working folder under temp once it is done.
            Assert.False(Directory.Exists(Path.Combine(Folder, "temp", "PDF_Toolkit", "R7")));
        }

        [Fact]
        public void CloseAndExitAskToSaveChanges()
        {
            frmMain main = OpenAlphaBeta();
            // Inserting a split changes the project, so closing and exiting must ask about unsaved
            // changes.
            OnNode(main, Ui.Node(main, "treeBookmarks"), "insertSplitToolStripMenuItem_Click");

            // Cancel keeps the project: there are still five top nodes, the four opened plus the
            // new marker.
            var asked = Ui.Answering(() => Ui.Click(main, "closeToolkitFileToolStripMenuItem_Click"), Ui.Cancel);
            Assert.StartsWith("If you close now, changes to your current project will be lost", asked[0]);
            Assert.Equal(5, Ui.Node(main, "treeBookmarks").Nodes.Count);
            // No closes without saving: the title goes back to its bare form, and the trees empty
            // and are disabled.
            Ui.Answering(() => Ui.Click(main, "closeToolkitFileToolStripMenuItem_Click"), Ui.Answer(DialogResult.No));
            Assert.Equal("PDF Toolkit", main.Text);
            Assert.Empty(Ui.Node(main, "treeFiles").Nodes);
            Assert.False(Ui.Get<TreeView>(main, "treeBookmarks").Enabled);

            main = OpenAlphaBeta();
            OnNode(main, Ui.Node(main, "treeBookmarks"), "insertSplitToolStripMenuItem_Click");
            // On exit, Yes saves through the chooser to R7.xml, and then the form is disposed. The
            // saved index has six sections, the five opened plus the new marker.
            Ui.Answering(() => Ui.Click(main, "exitToolStripMenuItem_Click"), Ui.Answer(DialogResult.Yes), Ui.ChooseFile(Path.Combine(Folder, "R7.xml")));
            Assert.True(main.IsDisposed);
            Assert.Equal(6, Xml(Path.Combine(Folder, "R7.xml")).SelectNodes("//section").Count);
        }

        [Fact]
        public void OptionsTabsLogAndHelp()
        {
            frmMain main = OpenAlphaBeta();

            // The options dialog is answered by picking horizontal and pressing OK, which must set
            // the orientation of splitContainer2.
            Ui.Answering(() => Ui.Click(main, "optionsToolStripMenuItem_Click"), d => { Ui.Get<RadioButton>(d, "rdoHorizontal").Checked = true; Ui.Get<Button>(d, "btnOK").PerformClick(); });
            Assert.Equal(Orientation.Horizontal, Ui.Get<SplitContainer>(main, "splitContainer2").Orientation);
            Assert.True(main.KeyPreview);
            // Ctrl+Tab through the form's key handler moves to the Beta.pdf tab, so closing the
            // selected tab leaves Alpha.pdf.
            Ui.Call(main, "frmMain_KeyDown", main, new KeyEventArgs(Keys.Control | Keys.Tab));
            Ui.Click(main, "closeSelectedTabToolStripMenuItem_Click");
            Assert.Equal(new[] { "Alpha.pdf" }, Ui.Get<TabControl>(main, "tabs").TabPages.Cast<TabPage>().Select(t => t.Text));
            Ui.Click(main, "closeAllTabsToolStripMenuItem_Click");
            Assert.Equal(0, Ui.Get<TabControl>(main, "tabs").TabCount);
            SplitContainer log = Ui.Get<SplitContainer>(main, "splitContainer1");
            // Clicking the log status label sets the splitter to 100 pixels above the container's
            // bottom. The log holds the ready status with an S: prefix.
            Ui.Click(main, "lblLogStatus_Click");
            Assert.Equal(log.Height - 100, log.SplitterDistance);
            Assert.Contains("S: PDF Toolkit Ready", Text(main, "txtLog"));

            // Each help item shows one dialog, and the list returns the texts of the two dialogs
            // in order.
            var help = Ui.Answering(() => { Ui.Click(main, "userGuideToolStripMenuItem_Click"); Ui.Click(main, "aboutToolStripMenuItem_Click"); });
            Assert.Equal(new[] { "Please download the latest version of the user manual and tutorials from WELLATOR.", "About PDF Toolkit" }, help);
        }

        [Fact]
        public void ThePackageOpensInTheViewerAtTheRightPages()
        {
            // The package is built first. The viewer then starts from its splash screen, and
            // exactly one viewer main form must be open afterwards.
            string package = Package(OpenAlphaBeta());

            new viewer::Cydaria.Packaging.Viewer.SplashScreen().Show();
            Ui.Pump();
            var main = Application.OpenForms.OfType<viewer::Cydaria.Packaging.Viewer.frmMain>().Single();
            // The viewer opens the package through its chooser and answers one more dialog with
            // OK.
            Ui.Answering(() => Ui.Click(main, "openXMLFileToolStripMenuItem_Click"), Ui.ChooseFile(package), Ui.Ok);

            TreeView bookmarks = Ui.Get<TreeView>(main, "treeBookmarks");
            // In the viewer the bookmarks sit two levels below the tree's top, with Detail under
            // Intro.
            Assert.Equal(new[] { "Intro", "End", "Beta \"B\"" }, bookmarks.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Each case pairs a bookmark with the tab and page label expected after
            // double-clicking it: Detail at page 2 of the first part, End at page 4, and Beta at
            // page 1 of the second part.
            foreach (var expected in new[] { new { Node = bookmarks.Nodes[0].Nodes[0].Nodes[0].Nodes[0], Page = "R7_1.pdf Page 2 of 4" }, new { Node = bookmarks.Nodes[0].Nodes[0].Nodes[1], Page = "R7_1.pdf Page 4 of 4" }, new { Node = bookmarks.Nodes[0].Nodes[0].Nodes[2], Page = "R7_2.pdf Page 1 of 2" } })
            {
                bookmarks.SelectedNode = expected.Node;
                // The node is selected first and the double-click handler is called directly,
                // since no real mouse event reaches the tree.
                Ui.Call(main, "treeBookmarks_NodeMouseDoubleClick", main, new TreeNodeMouseClickEventArgs(expected.Node, MouseButtons.Left, 2, 0, 0));
                Assert.Equal(expected.Page, Ui.Get<TabControl>(main, "tabs").SelectedTab.Text + " " + Ui.Get<ToolStripStatusLabel>(main, "lblPage").Text);
            }
        }
    }
}
