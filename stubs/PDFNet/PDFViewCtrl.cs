// Stand-in for the PDFNet SDK: pdftron.PDF.PDFViewCtrl, the viewer control. It renders nothing:
// it keeps the document, the current page, the zoom and the scroll position, and reports page
// changes to the current-page handler. Display settings are accepted and have no effect.
using System.Windows.Forms;

namespace pdftron.PDF
{
    public delegate void PDFViewCurrentPageDelegate(int current_page, int num_pages, object data);

    public class PDFViewCtrl : Control
    {
        private PDFDoc _doc;
        private int _currentPage;
        private double _zoom = 1.0;
        private double _vScrollPos;
        private PDFViewCurrentPageDelegate _currentPageHandler;
        private object _currentPageData;

        public enum ToolMode
        {
            ZoomRect
        }

        public void SetDoc(PDFDoc doc)
        {
            _doc = doc;
            _currentPage = (GetPageCount() > 0) ? 1 : 0;
        }

        public PDFDoc GetDoc()
        {
            return _doc;
        }

        public void CloseDoc()
        {
            _doc = null;
            _currentPage = 0;
        }

        public int GetPageCount()
        {
            return (_doc != null) ? _doc.GetPageCount() : 0;
        }

        /// <summary>
        /// Moves to a page from 1 to the page count and tells the current-page handler.
        /// </summary>
        public void SetCurrentPage(int pageNumber)
        {
            if (pageNumber >= 1 && pageNumber <= GetPageCount())
            {
                _currentPage = pageNumber;
                if (_currentPageHandler != null)
                {
                    _currentPageHandler(_currentPage, GetPageCount(), _currentPageData);
                }
            }
        }

        public void SetCurrentPageHandler(PDFViewCurrentPageDelegate handler, object data)
        {
            _currentPageHandler = handler;
            _currentPageData = data;
        }

        public void SetZoom(double zoom)
        {
            _zoom = zoom;
        }

        public double GetZoom()
        {
            return _zoom;
        }

        public void SetVScrollPos(double pos)
        {
            _vScrollPos = pos;
        }

        public double GetVScrollPos()
        {
            return _vScrollPos;
        }

        public void SetToolMode(ToolMode mode)
        {
        }

        public void SetPageBorderVisibility(bool visible)
        {
        }

        public void ShowNavToolbar(bool show)
        {
        }

        public void ShowNavPanel(bool show)
        {
        }

        public void SetDrawAnnotations(bool draw)
        {
        }

        public void UpdatePageLayout()
        {
        }
    }
}
