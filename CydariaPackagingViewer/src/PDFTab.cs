/*
 * Shows one PDF file in a tab. Init builds a docked viewer control, opens the document, wires
 * Ctrl+wheel zoom and plain wheel scrolling, and precomputes each page's text and a tree of
 * bookmarks with page ranges. Errors while opening the document are reported through Log, and
 * Loaded turns true only when Init gets through every step. AddChildBookmarks builds the bookmark
 * tree and AddEndPages then fills in its end pages. The viewer's current-page callback raises
 * PageChanged and keeps PageCount and PageSelected current, and Dispose closes the view and the
 * document.
 */
using System;
using System.IO;

using System.Windows.Forms;
using pdftron;
using pdftron.SDF;
using pdftron.PDF;
using System.Drawing;
using pdftron.Common;
using System.Collections.Generic;

namespace Cydaria.Packaging.Viewer 
{
    internal class PDFTab : TabPage
    {
        /// <summary>
        /// Set by the control's KeyDown and cleared by KeyUp; the wheel handler reads it to choose
        /// between zooming and scrolling.
        /// </summary>
        private bool ControlPressed = false;

        private PDFViewCtrl _pdfview;
        private PDFDoc _pdfdoc;

        /// <summary>
        /// Raised with a message when Init fails to load the document; with no subscriber the error
        /// is dropped.
        /// </summary>
        public event  LogEventHandler Log;
        public event PageChangedEventHandler PageChanged;

        public PDFTab()
            : base()
        {
            Loaded = false;
        }

        public bool Loaded { get; protected set; }

        public PDFViewCtrl PDFView
        {
            get { return _pdfview; }  
        }

        public PDFDoc PDFDocument
        {
            get { return _pdfdoc; }  
        }

        /// <summary>
        /// Both are refreshed by the current-page callback; PageCount is also set in Init before
        /// the text pass.
        /// </summary>
        public int PageCount { get; protected set; }
        public int PageSelected { get; protected set; }   
        /// <summary>
        /// One entry per page, with index 0 holding page 1; null until Init reaches text
        /// extraction.
        /// </summary>
        public String[] Pages{ get; protected set; }   
        public String TextualRepresentation
        {
            get 
            {
                return (Pages != null ? string.Join(Environment.NewLine, Pages) : string.Empty);
            }
        }   
        public bool HasText { get; protected set; }   
        public string FileName { get; protected set; }
     
        /// <summary>
        /// Top-level bookmarks, each carrying its own children; stays null if Init fails before the
        /// bookmark pass.
        /// </summary>
        public List<LogicalBookmark> Bookmarks { get; protected set; } 
    

        /// <summary>
        /// Errors from closing the view or document are swallowed so base.Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (_pdfview != null)
                    {
                        _pdfview.CloseDoc();
                        _pdfview.Dispose();
                    }
            
                    if (_pdfdoc != null)
                        _pdfdoc.Dispose();
                }
                catch
                {
                  
                }
            }
        
            base.Dispose(disposing);
        }
        
        public void Init(FileInfo fileInfo) 
        {

            this.Text = fileInfo.Name;
            this.Name = fileInfo.FullName;
            this.Tag = fileInfo.FullName;
            FileName = fileInfo.FullName;

            this.SuspendLayout();
            _pdfview = new PDFViewCtrl();
            _pdfview.Location = new Point(0, 0);
            _pdfview.Size = new Size(1, 1);
            _pdfview.Dock = DockStyle.Fill;
            _pdfview.BackColor = Color.Gray;

            _pdfview.SetPageBorderVisibility(false);

            this.Controls.Add(_pdfview);
            this.ResumeLayout();

            PDFDoc lockedDoc = null;
            try
            {
                // Any document the view already holds is disposed only after the new one is set,
                // so the view never points at a disposed document.
                PDFDoc oldDoc = _pdfview.GetDoc();

                _pdfdoc = new PDFDoc(fileInfo.FullName);
                _pdfdoc.InitSecurityHandler(); // optional step needed for encrypted documents.  
                _pdfview.SetDoc(_pdfdoc);


                if (oldDoc != null)
                {
                    oldDoc.Dispose();
                }

                if (_pdfview.GetDoc() != null)
                {

                    // Held while the event handlers are attached, text is probed and bookmarks are
                    // built; it is released after the refresh, or in finally on an exception.
                    _pdfview.GetDoc().Lock();
                    lockedDoc = _pdfview.GetDoc();

                    _pdfview.SetToolMode(PDFViewCtrl.ToolMode.ZoomRect);

                    _pdfview.KeyDown += new KeyEventHandler((object sender, KeyEventArgs e) =>
                    {
                       if (e.Control) ControlPressed = true;
                    });

                    _pdfview.KeyUp += new KeyEventHandler((object sender, KeyEventArgs e) =>
                    {
                       if (e.Control) ControlPressed = false;
                    });

                    _pdfview.MouseWheel += new MouseEventHandler((object sender, MouseEventArgs e) =>
                    {
                       if(ControlPressed) 
                       {
                           // Each notch of 120 on a standard mouse scales the zoom by a tenth, up
                           // or down, so it never reaches zero.
                           _pdfview.SetZoom(_pdfview.GetZoom() * Math.Pow(1.1, e.Delta / 120.0)); 
                       }
                       else
                       {
                           // Wheel delta is positive when rolling away from the user, so a notch
                           // of 120 lowers the scroll position by 120, toward the top of the
                           // document.
                           _pdfview.SetVScrollPos(_pdfview.GetVScrollPos() + (-1 * e.Delta));   
                       }
                    });


                    // PageChanged is raised before PageCount and PageSelected are updated, so a
                    // handler that reads those properties still sees the previous values.
                    _pdfview.SetCurrentPageHandler(new PDFViewCurrentPageDelegate((int current_page, int num_pages, System.Object data) =>
                    {

                        if (PageChanged != null) PageChanged(this, new PageChangedEventArgs(current_page, num_pages));
                        PageCount = num_pages;
                        PageSelected = current_page;
                    }), null);
                    // Read directly here because the text pass below sizes Pages from it.
                    PageCount = _pdfview.GetPageCount();


                    _pdfview.ShowNavToolbar(false);
                    _pdfview.ShowNavPanel(false);


                    _pdfview.SetDrawAnnotations(false);


                    _pdfview.UpdatePageLayout();
                    _pdfview.SetCurrentPage(1);
                    

                    //textual representation
                    using (TextExtractor te = new TextExtractor())
                    {
                        Pages = new string[PageCount];

                        TextExtractor.Line line = new TextExtractor.Line();
                        HasText = false;
                        // Each page's text goes into Pages. Only the first line of each page is
                        // examined for HasText, so a page with text further down still counts as
                        // empty.
                        for (int ipage = 1; ipage <= PageCount; ipage++)
                        {
                            Page page = _pdfdoc.GetPage(ipage);
                            te.Begin(page);
                            Pages[ipage - 1] = te.GetAsText();
                            line = te.GetFirstLine();
                            if (line.IsValid() && line.ToString() != String.Empty)
                            {
                                HasText = true;
                            }
                        }
                    }


                    // A bare container whose Children become the tab's top-level bookmark list.
                    LogicalBookmark rootBookmark = new LogicalBookmark();
                    AddChildBookmarks(null, rootBookmark);
                    // Runs after the whole tree exists, since each end page comes from the next
                    // sibling's start page.
                    AddEndPages(rootBookmark.Children);
                    Bookmarks = rootBookmark.Children;



                
                    Loaded = true;
                    _pdfview.ResumeLayout();
                   _pdfview.Refresh();
                   _pdfview.GetDoc().Unlock();
                   // Cleared so the finally block does not unlock a second time.
                   lockedDoc = null;

                }
            }
            catch (PDFNetException ex)
            {
                if (Log != null) Log(this, new StringEventArgs("PDFNetException loading PDF" + ex.Message));
              
            }
            catch (Exception ex)
            {
                if (Log != null) Log(this, new StringEventArgs("Exception loading PDF" + ex.Message));
               
            }
            finally
            {
                // Set only while the lock is held, so this releases it when an exception skipped
                // the normal unlock.
                if (lockedDoc != null) lockedDoc.Unlock();
            }
            
        }

        public void SelectPage(int PageNumber)
        {
            _pdfview.SetCurrentPage(PageNumber);
        }

        /// <summary>
        /// Within one sibling list, a bookmark followed by one in the same file ends a page before
        /// that sibling starts, but never before its own start. For example, siblings starting at 3
        /// and 7 give the first an end of 6, and starts of 5 and 5 clamp it to 5. The last entry,
        /// or one followed by a different file, is left as is unless its parent's pass sets it.
        /// </summary>
        private void AddEndPages(List<LogicalBookmark> bms)
        {
            for (int i = 0; i < bms.Count; i++)
            {
                if (bms.Count > i + 1 && bms[i].FileName == bms[i + 1].FileName)
                {
                    bms[i].PageEnd = bms[i + 1].PageStart - 1;
                    if (bms[i].PageEnd < bms[i].PageStart)
                    {
                        bms[i].PageEnd = bms[i].PageStart;
                    }
                }

                if (bms[i].Children != null && bms[i].Children.Count > 0)
                {
                    // For a bookmark with children, this overwrites the end set above with the
                    // first child's start page. The children are then processed, and the last
                    // child ends one page before the parent's next sibling, but not before its
                    // own start.
                    bms[i].PageEnd = bms[i].Children[0].PageStart;
                    AddEndPages(bms[i].Children);

                    if (bms.Count > i+1 && bms[i].Children[bms[i].Children.Count - 1].FileName == bms[i + 1].FileName)
                    {
                        // Example: parents starting at 10 and 20, with children at 11 and 15 in
                        // the same file, give the first parent an end of 11, the first child 14
                        // and the last child 19.
                        bms[i].Children[bms[i].Children.Count - 1].PageEnd = Math.Max(bms[i + 1].PageStart - 1, bms[i].Children[bms[i].Children.Count - 1].PageStart);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the document's bookmark outline into LogicalBookmark nodes. With a null rootBm
        /// it starts at the first outline entry and also walks that entry's siblings, attaching
        /// each to rootNode. Nested calls add only the given bookmark and its descendants, because
        /// the caller's loop visits the siblings.
        /// </summary>
        private void AddChildBookmarks(Bookmark rootBm, LogicalBookmark rootNode)
        {
            
            bool topLevel = false;

            if (rootBm == null)
            {
                if (_pdfdoc == null) return;
                topLevel = true;
                rootBm = _pdfdoc.GetFirstBookmark();

            }

            // An empty outline returns here and leaves rootNode without children.
            if (!rootBm.IsValid()) return;

            LogicalBookmark n = null;

            if (rootNode == null)
            {
                 n = new LogicalBookmark(rootBm);
                 n.Parent = null;
                 if (n.FileName == ".") n.FileName = FileName;

            }
            else
            {
                n = new LogicalBookmark(rootBm);
                n.Parent = rootNode;
                // A file name of "." is replaced with this tab's path, so AddEndPages treats the
                // entry as the same file as other entries carrying that path.
                if (n.FileName == ".") n.FileName = FileName;
                rootNode.Children.Add(n);
            }



            for (Bookmark child = rootBm.GetFirstChild(); child.IsValid(); child = child.GetNext())
            {
               
                AddChildBookmarks(child, n);
            }

            if (topLevel)
            {
                for (Bookmark child = rootBm.GetNext(); child.IsValid(); child = child.GetNext())
                {
                    AddChildBookmarks(child, rootNode);
                }
            }
        }

    }
}
