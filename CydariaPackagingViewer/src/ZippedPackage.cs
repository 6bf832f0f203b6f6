using System;
using System.IO;
using System.IO.Compression;

namespace Cydaria.Packaging
{
    /// <summary>
    /// A submission package: a zip file that holds the files of one folder. Both directions
    /// report the file being worked on and the progress from 0 to 100.
    /// </summary>
    public class ZippedPackage
    {
        public class TypedEventArgs<T> : EventArgs
        {
            public TypedEventArgs(T value)
            {
                Value = value;
            }

            public T Value { get; private set; }
        }

        public event EventHandler<TypedEventArgs<double>> ProgressChanged;
        public event EventHandler<TypedEventArgs<string>> OperationChanged;

        /// <summary>
        /// Writes every file of the folder into a new package, replacing any file of that name.
        /// </summary>
        public void Create(DirectoryInfo folder, string packageFileName)
        {
            FileInfo[] files = folder.GetFiles();
            using (ZipArchive zip = new ZipArchive(File.Create(packageFileName), ZipArchiveMode.Create))
            {
                for (int i = 0; i < files.Length; i++)
                {
                    OnOperationChanged("Packaging " + files[i].Name);
                    zip.CreateEntryFromFile(files[i].FullName, files[i].Name);
                    OnProgressChanged(100.0 * (i + 1) / files.Length);
                }
            }
        }

        /// <summary>
        /// Writes every file of the package into the folder.
        /// </summary>
        public void Extract(string packageFileName, DirectoryInfo folder)
        {
            using (ZipArchive zip = ZipFile.OpenRead(packageFileName))
            {
                for (int i = 0; i < zip.Entries.Count; i++)
                {
                    OnOperationChanged("Extracting " + zip.Entries[i].FullName);
                    zip.Entries[i].ExtractToFile(Path.Combine(folder.FullName, zip.Entries[i].FullName), true);
                    OnProgressChanged(100.0 * (i + 1) / zip.Entries.Count);
                }
            }
        }

        private void OnProgressChanged(double percent)
        {
            if (ProgressChanged != null) ProgressChanged(this, new TypedEventArgs<double>(percent));
        }

        private void OnOperationChanged(string operation)
        {
            if (OperationChanged != null) OperationChanged(this, new TypedEventArgs<string>(operation));
        }
    }
}
