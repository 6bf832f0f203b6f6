/*
 * Carries the current page number and total page count that the viewer reports, and is delivered
 * to PageChanged subscribers through the delegate declared alongside it.
 */
using System;

namespace Cydaria.Packaging.Viewer
{
    internal delegate void PageChangedEventHandler(object sender, PageChangedEventArgs e);

    internal class PageChangedEventArgs : EventArgs 
    {
        public PageChangedEventArgs(int SelectedPage, int TotalPages)
        {
            this.SelectedPage = SelectedPage;
            this.TotalPages = TotalPages;
        }

        public int SelectedPage { get; private set; }
        public int TotalPages { get; private set; }
    }
}
