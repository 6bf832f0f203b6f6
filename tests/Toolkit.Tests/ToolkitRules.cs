/*
 * Pins the packaging rules of the main form: how merged pages map to parts, where bookmark end
 * pages stop, how split markers and the size limit start new parts, and how parts are numbered and
 * listed. Some tests set private fields by reflection and call private methods through Ui.Call to
 * check one rule with fixed inputs. The rest package a small project and read the result through
 * Parts and the ToolkitJobs helpers. Further tests cover the messages for missing bookmarks,
 * missing text and missing index attributes, cancelled dialogs, and outline links to other files.
 */
using System.Collections.Generic;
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
    /// The rules that packaging rests on.
    /// </summary>
    public class ToolkitRules : ToolkitFixture
    {
        /// <summary>
        /// Lists the fileref names of the package index in document order, without sorting them, so
        /// order checks see the order the index is written in.
        /// </summary>
        private static string[] Parts(string package)
        {
            XmlDocument index = new XmlDocument();
            index.LoadXml(ToolkitJobs.Entry(package, "WELLATOR-REPORT-R7.xml"));
            return index.SelectNodes("//fileref/@name").Cast<XmlNode>().Select(n => n.Value).ToArray();
        }

        [Fact]
        public void WhichPartMapsMergedPagesToPartsAndPartNames()
        {
            frmMain main = Open("<filerefs /><contents />");
            // Parts after the first are set to start at one-based merged pages 41 and 90. Part 0
            // then covers zero-based pages 0 to 39, part 1 pages 40 to 88, and part 2 the rest.
            typeof(frmMain).GetField("_partStartPages", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(main, new List<int> { 41, 90 });

            var parts = new[] { 0, 10, 40, 50, 89, 95 }.Select(page =>
            {
                // WhichPart is passed the page and a part index by reference. After the call,
                // args[0] holds the page within its part and args[1] the part number.
                object[] args = { page, -1 };
                Ui.Call(main, "WhichPart", args);
                return args[1] + ":" + args[0];
            });

            // Page 50 falls in part 1, which starts at zero-based page 40, so it becomes page 10
            // there. Page 95 becomes 95 - 89 = 6 in part 2. Pages before 40 keep their number in
            // part 0.
            Assert.Equal(new[] { "0:0", "0:10", "1:0", "1:10", "2:0", "2:6" }, parts);
            // Part numbers become names built from the project id, so part 2 of R7 is R7_2.pdf.
            Assert.Equal("R7_2.pdf", Ui.Call(main, "FileNameFromPartNumber", 2));
        }

        [Fact]
        public void PartsAreListedInTheirNumberOrder()
        {
            Pdfs.Make(Path.Combine(Folder, "Alpha.pdf"), "Alpha", 11);
            // Sections P1 to P11 start on pages 1 to 11 of Alpha, with a split marker between each
            // pair, giving eleven one-page parts.
            frmMain main = Open(@"<filerefs /><contents>" + string.Join(@"<section title=""-"" />", Enumerable.Range(1, 11).Select(p => Section("P" + p, "Alpha.pdf", p))) + "</contents>");

            string package = Package(main);

            // Parts must be listed in number order, R7_2 before R7_10, which plain string order
            // would not give, and Contents.pdf comes after them.
            Assert.Equal(Enumerable.Range(1, 11).Select(p => "R7_" + p + ".pdf").Concat(new[] { "Contents.pdf" }), Parts(package));
            // Part 10 holds only Alpha page 10, so each part ends just before the next bookmark
            // after a split.
            Assert.Equal("Alpha page 10\n", ToolkitJobs.Entry(package, "R7_10.txt"));
        }

        [Fact]
        public void EndPagesStopBeforeTheNextBookmarkInTheSameFile()
        {
            frmMain main = Open("<filerefs /><contents />");
            // The bookmarks hang under top, which hangs under a new root placed in the private
            // _root field, so SetEndBookmarks works on this tree without any PDF loaded.
            LogicalBookmark top = new LogicalBookmark();
            foreach (var b in new[] { new { Caption = "a", File = "F.pdf", Start = 11 }, new { Caption = "-", File = "F.pdf", Start = 12 }, new { Caption = "b", File = "F.pdf", Start = 14 },
                new { Caption = "same", File = "F.pdf", Start = 14 }, new { Caption = "g", File = "G.pdf", Start = 3 }, new { Caption = "c", File = "F.pdf", Start = 20 } })
            {
                top.Children.Add(new LogicalBookmark { Caption = b.Caption, FileName = b.File, PageStart = b.Start, PageEnd = -1 });
            }

            LogicalBookmark root = new LogicalBookmark();
            root.Children.Add(top);
            typeof(frmMain).GetField("_root", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(main, root);
            Dictionary<string, int> ends = Ui.Get<Dictionary<string, int>>(main, "endPageRef");
            // The last page of each file is read from endPageRef, set here to 25 for F.pdf and 30
            // for G.pdf.
            ends["/project/F.pdf"] = 25;
            ends["/project/G.pdf"] = 30;

            Ui.Call(main, "SetEndBookmarks", top);

            // Bookmark a passes over the marker at 12 and ends at 13, before b at 14; the marker
            // also gets 13. b and same both start at 14 and end at 19, before c at 20. g has no
            // later bookmark in G.pdf, so it ends at that file's last page, 30. c is last in F.pdf
            // and ends at 25.
            Assert.Equal(new[] { "a:13", "-:13", "b:19", "same:19", "g:30", "c:25" }, top.Children.Select(b => b.Caption + ":" + b.PageEnd));
        }

        [Fact]
        public void SplitMarkerStartsANewPartAtItsBookmark()
        {
            Pdfs.Make(Path.Combine(Folder, "Alpha.pdf"), "Alpha", 4);
            Pdfs.Make(Path.Combine(Folder, "Beta.pdf"), "Beta", 3);
            // A1 covers Alpha and B1 starts Beta. The marker before B3, at Beta page 3, closes the
            // first part.
            frmMain main = Open(@"<filerefs /><contents>" + Section("A1", "Alpha.pdf", 1) + Section("B1", "Beta.pdf", 1) + @"<section title=""-"" />" + Section("B3", "Beta.pdf", 3) + "</contents>");

            string package = Package(main);

            Assert.Equal(new[] { "R7_1.pdf", "R7_2.pdf", "Contents.pdf" }, Parts(package));
            // B1 stops at Beta page 2 because B3 starts at 3. Part 1 therefore ends with Beta
            // pages 1 and 2 after Alpha, and part 2 holds only page 3.
            Assert.EndsWith("Beta page 1\nBeta page 2\n", ToolkitJobs.Entry(package, "R7_1.txt"));
            Assert.Equal("Beta page 3\n", ToolkitJobs.Entry(package, "R7_2.txt"));
        }

        [Fact]
        public void SplitMarkerThatEndsTheTreeLeavesTheNextPackagingWhole()
        {
            Pdfs.Make(Path.Combine(Folder, "Alpha.pdf"), "Alpha", 4);
            Pdfs.Make(Path.Combine(Folder, "Beta.pdf"), "Beta", 3);
            frmMain main = Open(@"<filerefs /><contents>" + Section("Alpha Start", "Alpha.pdf", 1) + Section("Beta Part", "Beta.pdf", 1) + @"<section title=""-"" /></contents>");
            // A first packaging runs before the one checked. The second shows that a marker at the
            // end of the tree leaves no extra part behind for a later run.
            Package(main);

            string package = Package(main);

            // All seven pages land in one part, and no empty part is listed.
            Assert.Equal(new[] { "R7_1.pdf", "Contents.pdf" }, Parts(package));
            Assert.Equal("Alpha page 1\nAlpha page 2\nAlpha page 3\nAlpha page 4\nBeta page 1\nBeta page 2\nBeta page 3\n", ToolkitJobs.Entry(package, "R7_1.txt"));
        }

        [Fact]
        public void CancelledTitleEditKeepsTheCaption()
        {
            Pdfs.Make(Path.Combine(Folder, "Beta.pdf"), "Beta", 2);
            frmMain main = Open(@"<filerefs /><contents>" + Section("Beta Section", "Beta.pdf", 1, Section("Beta Detail", "Beta.pdf", 2)) + "</contents>");
            TreeNode node = Ui.Node(main, "treeBookmarks", 0);
            // Rename starts a label edit. The one-argument NodeLabelEditEventArgs has a null
            // Label, which is how the tree reports a cancelled edit.
            OnNode(main, node, "renameToolStripMenuItem_Click");

            Ui.Call(main, "treeBookmarks_AfterLabelEdit", main, new NodeLabelEditEventArgs(node));
            node.EndEdit(true);
            string package = Package(main);

            // The caption is unchanged. Beta Section ends at 1 because Beta Detail starts at 2,
            // and Beta Detail ends at Beta's last page, 2.
            Assert.Contains("Beta Section|2|R7_1.pdf|1|1; Beta Detail|3|R7_1.pdf|2|2", ToolkitJobs.Sections(ToolkitJobs.Xml(package, "WELLATOR-REPORT-R7.xml")));
        }

        [Fact]
        public void InsertSplitPassesOverBookmarksWithoutAFile()
        {
            Pdfs.Make(Path.Combine(Folder, "Alpha.pdf"), "Alpha", 4);
            Pdfs.Make(Path.Combine(Folder, "Beta.pdf"), "Beta", 2);
            frmMain main = Open(@"<filerefs /><contents>" + Section("One", "Alpha.pdf", 1) + Section("Two", "Alpha.pdf", 1) + Section("Loose", "Alpha.pdf", 2) + Section("Three", "Beta.pdf", 2) + "</contents>");
            TreeNode root = Ui.Node(main, "treeBookmarks");
            // Loose would share Alpha with One and Two, but it is unassigned first, so it has no
            // file when the splits are inserted.
            OnNode(main, root.Nodes[2], "unAssignToolStripMenuItem_Click");

            OnNode(main, root.Nodes[2], "insertSplitToolStripMenuItem_Click");
            // Inserting from One raises the same-page question. The expected order puts both
            // markers after Loose, so the insert passes over the unassigned bookmark instead of
            // stopping before it.
            Ui.Answering(() => OnNode(main, root.Nodes[0], "insertSplitToolStripMenuItem_Click"), Ui.Answer(DialogResult.Yes));

            Assert.Equal(new[] { "One", "Two", "Loose", "-", "-", "Three" }, Ui.Texts(root));
        }

        [Fact]
        public void InsertedSplitMarkerIsLeftOutOfTheTree()
        {
            Pdfs.Make(Path.Combine(Folder, "Alpha.pdf"), "Alpha", 1);
            Pdfs.Make(Path.Combine(Folder, "Beta.pdf"), "Beta", 1);
            frmMain main = Open(@"<filerefs /><contents>" + Section("A1", "Alpha.pdf", 1) + Section("B1", "Beta.pdf", 1) + "</contents>");
            // The split is inserted from A1. It must yield two parts, and no node with empty text
            // may appear in bookmarktree.json.
            OnNode(main, Ui.Node(main, "treeBookmarks", 0), "insertSplitToolStripMenuItem_Click");

            string package = Package(main);

            Assert.Equal(new[] { "R7_1.pdf", "R7_2.pdf", "Contents.pdf" }, Parts(package));
            Assert.DoesNotContain("\"data\" : \"\"", ToolkitJobs.Entry(package, "bookmarktree.json"));
        }

        [Fact]
        public void PartIsClosedBeforeThePageThatPassesFiveMegabytes()
        {
            // Three large pages are made. The expected sizes show that two of them fit in the
            // first part under 5 MiB, and the third, which would pass the limit, opens part 2.
            Pdfs.MakeLarge(Path.Combine(Folder, "Large.pdf"), 3, 2200000);
            frmMain main = Open(@"<filerefs /><contents>" + Section("L1", "Large.pdf", 1) + Section("L3", "Large.pdf", 3) + "</contents>");

            string package = Package(main);

            Assert.Equal(new[] { "R7_1.pdf", "R7_2.pdf", "Contents.pdf" }, Parts(package));
            using (ZipArchive zip = ZipFile.OpenRead(package))
            {
                Assert.InRange(zip.GetEntry("R7_1.pdf").Length, 4000000, 5 * 1024 * 1024);
                Assert.InRange(zip.GetEntry("R7_2.pdf").Length, 2000000, 3000000);
            }

            // L3 then starts at page 1 of R7_2.pdf, and its end page is counted within that part.
            Assert.Contains("L3|2|R7_2.pdf|1|1", ToolkitJobs.Sections(ToolkitJobs.Xml(package, "WELLATOR-REPORT-R7.xml")));
        }

        [Fact]
        public void SinglePageOverFiveMegabytesIsRefused()
        {
            // A single page larger than the limit fits in no part, so packaging stops after one
            // message.
            Pdfs.MakeLarge(Path.Combine(Folder, "Huge.pdf"), 1, 5600000);
            frmMain main = Open(@"<filerefs /><contents>" + Section("H", "Huge.pdf", 1) + "</contents>");

            var message = Ui.Answering(() => Package(main));

            Assert.Equal(new[] { "There is a file in the package with a single page greater than 5MB, please refer to the help file for ways to reduce the file size." }, message);
            Assert.Equal("Error producing package, page too large.", main.Status);
            // Neither an output folder nor the working folder under temp is left behind.
            Assert.False(Directory.Exists(Path.Combine(Folder, "output")));
            Assert.False(Directory.Exists(Path.Combine(Folder, "temp", "PDF_Toolkit", "R7")));
        }

        [Fact]
        public void ProjectWithoutBookmarksIsPackagedAfterAWarning()
        {
            string pdfs = Pdfs.NewFolder();
            frmMain main = Open("<filerefs /><contents />");
            Ui.Answering(() => Ui.Click(main, "addFileToolStripMenuItem_Click"), Ui.ChooseFile(Pdfs.Make(Path.Combine(pdfs, "Alpha.pdf"), "Alpha", 2)));
            // NeedsSave is set false through Ui.Set before packaging. Packaging runs with no
            // answers and must show the missing-bookmarks warning first.
            Ui.Set(main, "NeedsSave", false);

            var messages = Ui.Answering(() => Package(main));

            Assert.Equal("There are no bookmarks present in this package, the PDF files will not be accessible on the website.", messages[0]);
            // The package is still written, and its index lists only Contents.pdf.
            Assert.Equal(new[] { "Contents.pdf" }, Parts(Path.Combine(Folder, "output", "WELLATOR-REPORT-R7.pkg")));
        }

        [Fact]
        public void PartsWithoutTextBringTheOcrMessage()
        {
            // Scan.pdf is made with no text, so the part's text entry must be empty and the OCR
            // notice must be the only dialog.
            Pdfs.Make(Path.Combine(Folder, "Scan.pdf"), "Scan", 2, false);
            frmMain main = Open(@"<filerefs /><contents>" + Section("S", "Scan.pdf", 1) + "</contents>");

            string package = null;
            var messages = Ui.Answering(() => package = Package(main));

            Assert.Equal(new[] { "None of the PDF files in this package contain OCR'ed text." + System.Environment.NewLine + "You should OCR your documents as required before trying to import them via the PDF Toolkit." }, messages);
            Assert.Equal("", ToolkitJobs.Entry(package, "R7_1.txt"));
        }

        [Fact]
        public void IndexWithoutSystemTypeOrIdIsRefused()
        {
            // The id attribute is missing from this index.
            string index = Write("<filerefs /><contents />", @"title=""T"" system=""WELLATOR"" type=""REPORT""");
            frmMain main = Start();

            var messages = Ui.Answering(() => Ui.Click(main, "openXMLFileToolStripMenuItem_Click"), Ui.ChooseFile(index));

            // The chooser is dialog 0 and the error comes second. No project is opened, so the
            // file tree stays disabled.
            Assert.Equal("Error loading XML file, not all attributes are present", messages[1]);
            Assert.False(Ui.Get<System.Windows.Forms.TreeView>(main, "treeFiles").Enabled);
        }

        [Fact]
        public void NewOrOpenCancelledLeavesTheOpenProjectFileAlone()
        {
            frmMain main = OpenAlphaBeta();
            // Other.xml is a second valid index, with id R8, used to cancel an open over the
            // loaded project.
            string index = Path.Combine(Folder, "R7.xml"), other = Path.Combine(Folder, "Other.xml");
            File.WriteAllText(other, @"<documentset title=""Other"" system=""WELLATOR"" type=""REPORT"" id=""R8""><filerefs /><contents /></documentset>");

            // Cancelling the metadata form after choosing Other.xml, and then cancelling the save
            // chooser, must write neither index.
            Ui.Answering(() => Ui.Click(main, "openXMLFileToolStripMenuItem_Click"), Ui.ChooseFile(other), Ui.Cancel);
            Ui.Answering(() => Ui.Click(main, "saveXMLFileToolStripMenuItem_Click"), Ui.Cancel);

            Assert.Equal("R8", Xml(other).GetAttribute("id"));
            Assert.Equal("R7|5", Xml(index).GetAttribute("id") + "|" + Xml(index).SelectNodes("//section").Count);
            string saved = File.ReadAllText(index);
            // New, answered with No, then OK on the metadata form and Cancel on the chooser,
            // leaves R7.xml exactly as it was, though the file tree ends disabled.
            Ui.Answering(() => Ui.Click(main, "newXMLFileToolStripMenuItem_Click"), Ui.Answer(DialogResult.No), Ui.Ok, Ui.Cancel);
            Assert.Equal(saved, File.ReadAllText(index));
            Assert.False(Ui.Get<TreeView>(main, "treeFiles").Enabled);
        }

        [Fact]
        public void OutlineEntriesThatOpenAnotherFileByPlainNameKeepIt()
        {
            string beta = Pdfs.Make(Path.Combine(Folder, "Beta.pdf"), "Beta", 3);
            string links = Pdfs.Make(Path.Combine(Folder, "Links.pdf"), "Links", 1);
            // The outline is written by hand with PdfSharp. It has two items, one /GoToR and one
            // /Launch, each naming Beta.pdf by plain name with destination page index 2.
            PdfSharp.Pdf.PdfDocument doc = PdfSharp.Pdf.IO.PdfReader.Open(links, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Modify);
            PdfSharp.Pdf.PdfDictionary outlines = new PdfSharp.Pdf.PdfDictionary(doc), previous = null;
            doc.Internals.AddObject(outlines);
            foreach (string type in new[] { "/GoToR", "/Launch" })
            {
                PdfSharp.Pdf.PdfDictionary action = new PdfSharp.Pdf.PdfDictionary(doc), item = new PdfSharp.Pdf.PdfDictionary(doc);
                action.Elements["/S"] = new PdfSharp.Pdf.PdfName(type);
                action.Elements["/F"] = new PdfSharp.Pdf.PdfString("Beta.pdf");
                action.Elements["/D"] = new PdfSharp.Pdf.PdfArray(doc, new PdfSharp.Pdf.PdfInteger(2), new PdfSharp.Pdf.PdfName("/Fit"));
                item.Elements["/Title"] = new PdfSharp.Pdf.PdfString(type.Substring(1));
                item.Elements["/A"] = action;
                item.Elements["/Parent"] = outlines;
                doc.Internals.AddObject(item);
                if (previous != null) previous.Elements["/Next"] = item.Reference;
                // The first item becomes /First. The second, linked from the first through /Next,
                // becomes /Last.
                outlines.Elements[previous == null ? "/First" : "/Last"] = item.Reference;
                previous = item;
            }
            // Saving over Links.pdf gives it an outline whose entries point into Beta.pdf in the
            // same folder.
            doc.Internals.Catalog.Elements["/Outlines"] = outlines.Reference;
            doc.Save(links);
            frmMain main = Open("<filerefs /><contents />");

            Ui.Answering(() => Ui.Click(main, "addFileToolStripMenuItem_Click"), Ui.ChooseFile(links));

            TreeNode file = Ui.Node(main, "treeFiles", 0);
            Assert.Equal(new[] { "GoToR", "Launch" }, Ui.Texts(file));
            // Both entries resolve to the full path of Beta.pdf in the folder of Links.pdf. The
            // /GoToR entry starts at page 3, its zero-based index 2 plus one, while the /Launch
            // entry starts at page 1.
            Assert.Equal(new[] { beta + "@3", beta + "@1" }, file.Nodes.Cast<TreeNode>().Select(n => ((LogicalBookmark)n.Tag).FileName + "@" + ((LogicalBookmark)n.Tag).PageStart));
        }
    }
}
