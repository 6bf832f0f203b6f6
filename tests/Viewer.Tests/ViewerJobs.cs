/*
 * Drives the Package Viewer through its menu, tree, tab and key handlers as a user would. Each
 * test starts a fresh main window through the splash screen and, where it needs a package, opens
 * one built by MakePackage. Dialogs raised along the way are answered in order by the handlers
 * given to Ui.Answering, and the dialog texts it returns are checked against what the user should
 * have seen. Handlers are reached by their names as strings through Ui.Click and Ui.Call, so
 * renaming one in frmMain breaks these tests without a build error.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cydaria.Packaging.Viewer;
using Xunit;

namespace Cydaria.Tests
{
    /// <summary>
    /// The Package Viewer's jobs, from its start.
    /// </summary>
    public class ViewerJobs : ViewerFixture
    {
        [Fact]
        public void StartShowsTheReadyWindow()
        {
            // Start shows the splash screen and returns the single frmMain it opened, so the
            // splash is still among the open forms.
            frmMain main = Start();
            SplashScreen splash = Application.OpenForms.OfType<SplashScreen>().Single();

            Assert.Equal("Package Viewer", main.Text);
            Assert.Equal("Package Viewer Ready", main.Status);
            // By the time the main window is ready, the splash is hidden but not yet disposed;
            // only closing the main window disposes it.
            Assert.False(splash.Visible);

            main.Close();
            Assert.True(splash.IsDisposed);
        }

        [Fact]
        public void OpenPackageShowsItsFilesAndBookmarks()
        {
            string package = MakePackage();
            frmMain main = Start();
            frmHAPMetadata metadata = null;

            // The first answer picks the package in the Open dialog; the second keeps the metadata
            // dialog so its fields can be read after it closes.
            var dialogs = Ui.Answering(() => Ui.Click(main, "openXMLFileToolStripMenuItem_Click"),
                Ui.ChooseFile(package), d => { metadata = (frmHAPMetadata)d; Ui.Ok(d); });

            Assert.Equal(new[] { "Open", "Project Metadata" }, dialogs);
            // Label and Identifier come from the title and id attributes of the package's index.
            Assert.Equal("Test Report", metadata.Label);
            Assert.Equal("R7", metadata.Identifier);
            TreeNode files = Ui.Node(main, "treeFiles");
            Assert.Equal(new[] { "A.pdf", "B.pdf" }, files.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // A.pdf has text and gets image 1; B.pdf was made without text, so it gets image 0 and
            // a log line.
            Assert.Equal(new[] { 1, 0 }, files.Nodes.Cast<TreeNode>().Select(n => n.ImageIndex));
            Assert.Contains("B.pdf has no text in it", Ui.Get<TextBox>(main, "txtLog").Text);
            Assert.Equal(2, Ui.Get<TabControl>(main, "tabs").TabCount);
            // The bookmark tree copies the nesting of the index's sections: "A page 3" sits under
            // "Chapter A".
            Assert.Equal("Chapter A", Ui.Node(main, "treeBookmarks", 0).Text);
            Assert.Equal("A page 3", Ui.Node(main, "treeBookmarks", 0, 0).Text);
            Assert.Equal("Chapter B", Ui.Node(main, "treeBookmarks", 1).Text);
        }

        [Fact]
        public void BookmarkOpensItsPage()
        {
            frmMain main = Open(MakePackage());
            ToolStripStatusLabel page = Ui.Get<ToolStripStatusLabel>(main, "lblPage");
            TabControl tabs = Ui.Get<TabControl>(main, "tabs");

            // "A page 3" has startpage 3 in A.pdf, which has 4 pages.
            DoubleClick(main, "treeBookmarks", Ui.Node(main, "treeBookmarks", 0, 0));
            Assert.Equal("Page 3 of 4", page.Text);
            Assert.Equal("Package Viewer [A.pdf] ", main.Text);

            Ui.Get<TreeView>(main, "treeBookmarks").SelectedNode = Ui.Node(main, "treeBookmarks", 1);
            // Return on a selected bookmark opens it like a double-click, switching to B.pdf's tab
            // and its page 2.
            Ui.Call(main, "treeBookmarks_KeyDown", main, new KeyEventArgs(Keys.Return));
            Assert.Equal("B.pdf", tabs.SelectedTab.Text);
            Assert.Equal("Page 2 of 2", page.Text);

            Ui.Click(main, "closeAllTabsToolStripMenuItem_Click");
            // After all tabs are closed, double-clicking a file reopens it in a new tab.
            DoubleClick(main, "treeFiles", Ui.Node(main, "treeFiles", 0));
            Assert.Equal("A.pdf", tabs.SelectedTab.Text);

            // Ui.Node with no path gives the root of the bookmark tree; opening it shows the
            // metadata dialog rather than a page.
            var dialogs = Ui.Answering(() => DoubleClick(main, "treeBookmarks", Ui.Node(main, "treeBookmarks")));
            Assert.Equal(new[] { "Project Metadata" }, dialogs);
        }

        [Fact]
        public void TabsCloseAndCycle()
        {
            frmMain main = Open(MakePackage());
            TabControl tabs = Ui.Get<TabControl>(main, "tabs");
            tabs.SelectedIndex = 0;

            // KeyPreview lets frmMain_KeyDown see Ctrl+Tab before the focused control does.
            Assert.True(main.KeyPreview);
            Ui.Call(main, "frmMain_KeyDown", main, new KeyEventArgs(Keys.Control | Keys.Tab));
            Assert.Equal(1, tabs.SelectedIndex);

            // Ctrl+Tab moved to B.pdf, so closing the selected tab leaves only A.pdf.
            Ui.Click(main, "closeSelectedTabToolStripMenuItem_Click");
            Assert.Equal(new[] { "A.pdf" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));

            System.Drawing.Rectangle header = tabs.GetTabRect(0);
            // The click point sits two pixels inside the header of the only tab, so the middle
            // click closes that tab.
            Ui.Call(main, "tabs_MouseClick", main, new MouseEventArgs(MouseButtons.Middle, 1, header.X + 2, header.Y + 2, 0));
            Assert.Equal(0, tabs.TabCount);

            DoubleClick(main, "treeFiles", Ui.Node(main, "treeFiles", 0));
            DoubleClick(main, "treeFiles", Ui.Node(main, "treeFiles", 1));
            Ui.Click(main, "closeAllTabsToolStripMenuItem_Click");
            Assert.Equal(0, tabs.TabCount);
        }

        [Fact]
        public void OptionsAreStoredAndApplied()
        {
            frmMain main = Start();
            Ui.Answering(() => Ui.Click(main, "optionsToolStripMenuItem_Click"), d =>
            {
                // Each field is set on the dialog handed to the answer before OK is pressed, so
                // the options are applied and saved.
                Ui.Get<RadioButton>(d, "rdoHorizontal").Checked = true;
                Ui.Get<CheckBox>(d, "chkShowLog").Checked = true;
                Ui.Get<TextBox>(d, "txtOutputFolder").Text = "/tmp/packages";
                Ui.Get<Button>(d, "btnOK").PerformClick();
            });

            SplitContainer log = Ui.Get<SplitContainer>(main, "splitContainer1");
            Assert.Equal(Orientation.Horizontal, Ui.Get<SplitContainer>(main, "splitContainer2").Orientation);
            // Turning on the log moves the splitter to 100 pixels above the bottom of
            // splitContainer1.
            Assert.Equal(log.Height - 100, log.SplitterDistance);
            main.Close();

            // A second start reads the stored options again, so the horizontal layout and the log
            // setting outlive the first window.
            main = Start();
            Assert.Equal("/tmp/packages", Options.OutputFolder);
            Assert.Equal(Orientation.Horizontal, Ui.Get<SplitContainer>(main, "splitContainer2").Orientation);
            Assert.True(Options.ShowLog);
        }

        [Fact]
        public void LogLabelShowsAndHidesTheStatusLog()
        {
            frmMain main = Start();
            SplitContainer log = Ui.Get<SplitContainer>(main, "splitContainer1");
            int hidden = log.SplitterDistance;

            // The first click shows the log; the second puts the splitter back to where it stood
            // at start.
            Ui.Click(main, "lblLogStatus_Click");
            Assert.Equal(log.Height - 100, log.SplitterDistance);
            // The ready status is also written to the log, with an "S: " prefix.
            Assert.Contains("S: Package Viewer Ready", Ui.Get<TextBox>(main, "txtLog").Text);

            Ui.Click(main, "lblLogStatus_Click");
            Assert.Equal(hidden, log.SplitterDistance);
        }

        [Fact]
        public void HelpShowsTheGuideMessageAndTheAboutBox()
        {
            frmMain main = Start();
            AboutBox about = null;

            // The user guide command shows just one message, whose text is returned for the check
            // below.
            var guide = Ui.Answering(() => Ui.Click(main, "userGuideToolStripMenuItem_Click"));
            Ui.Answering(() => Ui.Click(main, "aboutToolStripMenuItem_Click"), d => { about = (AboutBox)d; Ui.Ok(d); });

            Assert.Equal(new[] { "Please download the latest version of the user manual and tutorials from WELLATOR." }, guide);
            Assert.Equal("About Package Viewer", about.Text);
            Assert.StartsWith("Version ", Ui.Get<Label>(about, "lblVersion").Text);
        }

        [Fact]
        public void ExitDeletesTheExtractedFolderAndEndsTheProgram()
        {
            frmMain main = Open(MakePackage());
            // _tempDirInfo is the folder the package was extracted into, under the TempFolder the
            // fixture set.
            DirectoryInfo extracted = Ui.Get<DirectoryInfo>(main, "_tempDirInfo");
            Assert.True(File.Exists(Path.Combine(extracted.FullName, "A.pdf")));

            Ui.Click(main, "exitToolStripMenuItem_Click");

            Assert.False(Directory.Exists(extracted.FullName));
            // Exit closes every form, the splash included.
            Assert.Empty(Application.OpenForms.OfType<Form>());
        }
    }
}
