/*
 * Checks the finer rules the Viewer's jobs depend on: how file names in an index resolve, which
 * packages are refused, when the metadata dialog's Cancel leaves the window as it was, how
 * bookmark page ranges are derived from a PDF outline, how the zoom reacts to Control and the
 * wheel, and how the unsaved marker affects closing and the title. Some tests load an index
 * straight through LoadXMLFile instead of a package, and two work on a PDFTab without a main
 * window.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cydaria.Packaging.Viewer;
using Xunit;

namespace Cydaria.Tests
{
    /// <summary>
    /// The rules that the Viewer's jobs rest on.
    /// </summary>
    public class ViewerRules : ViewerFixture
    {
        [Fact]
        public void RelativeFilesResolveAgainstTheIndexFolder()
        {
            string folder = Pdfs.NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "docs"));
            string pdf = Pdfs.Make(Path.Combine(folder, "docs", "A.pdf"), "Alpha", 3);
            string index = Path.Combine(folder, "index.xml");
            // The fileref "docs/A.pdf" exists relative to the index's folder, while "gone.pdf"
            // does not, so one file is listed and one is logged.
            File.WriteAllText(index, @"<documentset title=""T"" id=""R1""><filerefs><fileref name=""docs/A.pdf"" /><fileref name=""gone.pdf"" /></filerefs>
<contents><section title=""Two"" file=""docs/A.pdf"" startpage=""2"" /></contents></documentset>");
            frmMain main = Start();

            Ui.Answering(() => Ui.Call(main, "LoadXMLFile", index));

            // A file node's Tag holds the full path, joined from the index folder and the relative
            // name.
            Assert.Equal(pdf, Ui.Node(main, "treeFiles", 0).Tag);
            Assert.Contains("Tried to add " + Path.Combine(folder, "gone.pdf") + " but it didn't exist", Ui.Get<TextBox>(main, "txtLog").Text);
            TreeNode two = Ui.Node(main, "treeBookmarks", 0);
            Ui.Call(main, "OpenNode", two);
            // Opening the bookmark leaves its LogicalBookmark holding the resolved path and shows
            // startpage 2 of the 3 pages.
            Assert.Equal(pdf, ((LogicalBookmark)two.Tag).FileName);
            Assert.Equal("Page 2 of 3", Ui.Get<ToolStripStatusLabel>(main, "lblPage").Text);
        }

        [Fact]
        public void IndexWithoutSectionsListsEveryPdfUnderItsFolder()
        {
            string folder = Pdfs.NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            Pdfs.Make(Path.Combine(folder, "A.pdf"), "Alpha", 1);
            Pdfs.Make(Path.Combine(folder, "sub", "C.pdf"), "Gamma", 1);
            string index = Path.Combine(folder, "index.xml");
            // With no filerefs or sections, the Viewer searches the index folder, subfolders
            // included, and opens each PDF it finds in a tab.
            File.WriteAllText(index, @"<documentset title=""T"" id=""R1""><filerefs /><contents /></documentset>");
            frmMain main = Start();

            Ui.Answering(() => Ui.Call(main, "LoadXMLFile", index));

            // The order of the found files is not fixed, so the names are sorted before they are
            // compared.
            Assert.Equal(new[] { "A.pdf", "C.pdf" }, Ui.Texts(Ui.Node(main, "treeFiles")).OrderBy(t => t));
            Assert.Equal(2, Ui.Get<TabControl>(main, "tabs").TabCount);
        }

        [Fact]
        public void PackageWithoutExactlyOneIndexIsRefused()
        {
            // Two packages are tried: one with a second XML file beside the index, and one holding
            // a single PDF and no XML at all.
            foreach (string package in new[] { MakePackage("second.xml"), Zip(Pdfs.Make(Path.Combine(Pdfs.NewFolder(), "A.pdf"), "Alpha", 1)) })
            {
                frmMain main = Start();

                var dialogs = Ui.Answering(() => Ui.Click(main, "openXMLFileToolStripMenuItem_Click"), Ui.ChooseFile(package), Ui.Ok);

                // Both the extra-index package and the no-index package get the same refusal text,
                // and nothing is loaded.
                Assert.Equal(new[] { "Open", "Multiple XML Files found in package" }, dialogs);
                Assert.Empty(Ui.Node(main, "treeFiles").Nodes);
                Assert.Contains("Multiple XML Files found in package", Ui.Get<TextBox>(main, "txtLog").Text);
                main.Dispose();
            }
        }

        /// <summary>
        /// Zips the whole folder that holds the file; the folder comes from Pdfs.NewFolder, so the
        /// package holds just that file.
        /// </summary>
        private static string Zip(string file)
        {
            string package = Path.Combine(Pdfs.NewFolder(), "one.pkg");
            System.IO.Compression.ZipFile.CreateFromDirectory(Path.GetDirectoryName(file), package);
            return package;
        }

        [Fact]
        public void CancelInTheMetadataDialogKeepsWhatIsShown()
        {
            frmMain main = Open(MakePackage());
            string index = Path.Combine(Pdfs.NewFolder(), "other.xml");
            File.WriteAllText(index, @"<documentset title=""Other"" id=""R2""><filerefs /><contents /></documentset>");

            // Cancelling the metadata dialog for the new index leaves the package's files and
            // bookmarks shown.
            Ui.Answering(() => Ui.Call(main, "LoadXMLFile", index), Ui.Cancel);

            Assert.Equal(new[] { "A.pdf", "B.pdf" }, Ui.Texts(Ui.Node(main, "treeFiles")));
            Assert.Equal(new[] { "Chapter A", "Chapter B" }, Ui.Texts(Ui.Node(main, "treeBookmarks")));
        }

        [Fact]
        public void OutlineBookmarksEndBeforeTheNextStart()
        {
            // An 8-page PDF whose outline has A at page 1 with children A1 at 2 and A2 at 3, then
            // B and C both at 5, and D at 8.
            string pdf = Pdfs.Make(Path.Combine(Pdfs.NewFolder(), "outline.pdf"), "Outline", 8, true,
                new Mark("A", 1, new Mark("A1", 2), new Mark("A2", 3)), new Mark("B", 5), new Mark("C", 5), new Mark("D", 8));
            PDFTab tab = new PDFTab();

            tab.Init(new FileInfo(pdf));

            var a = tab.Bookmarks[0];
            Assert.Equal(new[] { "A", "B", "C", "D" }, tab.Bookmarks.Select(b => b.Caption));
            Assert.Equal(new[] { 1, 5, 5, 8 }, tab.Bookmarks.Select(b => b.PageStart));
            Assert.Equal(pdf, a.FileName);
            // A ends at 2, and each child ends one page before the next start: A1 at 2 as A2
            // starts at 3, A2 at 4 as B starts at 5.
            Assert.Equal(2, a.PageEnd);
            Assert.Equal(new[] { 2, 4 }, a.Children.Select(b => b.PageEnd));
            // B ends at 5 because C starts on that same page, C ends at 7 before D at 8, and D,
            // the last, gets -1.
            Assert.Equal(new[] { 5, 7, -1 }, tab.Bookmarks.Skip(1).Select(b => b.PageEnd));
            Assert.True(tab.HasText);
            // The text taken from the PDF includes its last page.
            Assert.Contains("Outline page 8", tab.TextualRepresentation);
        }

        [Fact]
        public void ControlAndTheWheelScaleTheZoom()
        {
            PDFTab tab = new PDFTab();
            tab.Init(new FileInfo(Pdfs.Make(Path.Combine(Pdfs.NewFolder(), "A.pdf"), "Alpha", 1)));
            double zoom = tab.PDFView.GetZoom();

            // Holding Control makes the next wheel step zoom instead of scroll.
            Ui.Call(tab.PDFView, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.ControlKey));
            // A delta of -120 is one notch down, which is expected to cut the zoom to between 80%
            // and 95% of where it started.
            Ui.Call(tab.PDFView, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));

            Assert.InRange(tab.PDFView.GetZoom(), zoom * 0.8, zoom * 0.95);
        }

        [Fact]
        public void ClosingKeepsUnsavedChangesWhenTheSaveIsCancelled()
        {
            frmMain main = Start();
            Ui.Set(main, "NeedsSave", true);

            // Yes answers the lose-changes prompt and Cancel answers the dialog after it, so the
            // close is abandoned.
            var dialogs = Ui.Answering(() => main.Close(), Ui.Answer(DialogResult.Yes), Ui.Cancel);

            Assert.StartsWith("If you close now, changes to your current project will be lost", dialogs[0]);
            Assert.True(main.Visible);
            // The window stays open and its title still carries the " *" marker.
            Assert.EndsWith(" *", main.Text);
            // NeedsSave is cleared so the window no longer holds unsaved changes after the test.
            Ui.Set(main, "NeedsSave", false);
        }

        [Fact]
        public void TitleKeepsTheUnsavedMarker()
        {
            frmMain main = Open(MakePackage());

            Ui.Set(main, "NeedsSave", true);
            // The last opened tab, B.pdf, is selected, and its title has two spaces before the
            // marker where A.pdf's below has one.
            Assert.Equal("Package Viewer [B.pdf]  *", main.Text);
            Ui.Get<TabControl>(main, "tabs").SelectedIndex = 0;
            Assert.Equal("Package Viewer [A.pdf] *", main.Text);
            Ui.Set(main, "NeedsSave", false);
            // Clearing NeedsSave removes the marker and the space before it.
            Assert.Equal("Package Viewer [A.pdf]", main.Text);
        }
    }
}
