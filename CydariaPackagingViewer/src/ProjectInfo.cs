namespace Cydaria.Packaging.Viewer
{
    /// <summary>
    /// The project's metadata, which names its index and its package.
    /// </summary>
    internal class ProjectInfo
    {
        public ProjectInfo()
        {
            Title = "";
            this.System = "WELLATOR";
            Type = "REPORT";
            Id = "";
        }

        public string Title { get; set; }

        public string System { get; set; }

        public string Type { get; set; }

        public string Id { get; set; }
    }
}
