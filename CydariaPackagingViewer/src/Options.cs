/*
 * Holds the viewer's settings as static properties backed by one per-user registry key.
 * LoadOptions reads each value and falls back to a default when it is absent, and SaveOptions
 * writes most of them back. The two folder settings keep placeholder tokens in their backing
 * fields and expand them only when read, so the tokens, not the expanded paths, are what get
 * saved.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace Cydaria.Packaging.Viewer
{
    class Options
    {
        static string _tempFolder;
        static string _outputFolder;
        public static bool LoadOptions()
        {
            object o;
            // Registry.GetValue returns null when the key itself is missing, but the supplied
            // default when only the value is missing. So an existing key without the value gives
            // Vertical, while no key at all gives Horizontal.
            o = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Cydaria\PDF Toolkit\Options", "Orientation", Orientation.Vertical);
            if (o == null)
            {
                SelectedOrientation = Orientation.Horizontal;
            }
            else
            {
                SelectedOrientation = (o.ToString() == "Horizontal" ? Orientation.Horizontal : Orientation.Vertical);
            }

            o = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Cydaria\PDF Toolkit\Options", "ShowLog", false);
            if (o == null)
            {
                ShowLog = false;
            }
            else
            {
                // SaveOptions stores the bool in text form, so a saved true reads back as "True".
                ShowLog = (o.ToString()=="True");
            }

            o = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Cydaria\PDF Toolkit\Options", "TempFolder", null);
            if (o == null)
            {
                TempFolder = "{TempFolder}";
            }
            else
            {
                TempFolder = o.ToString();
            }

            o = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Cydaria\PDF Toolkit\Options", "OutputFolder", null);
            if (o == null)
            {
                OutputFolder = "{MyDocs_PDF_Toolkit}";
            }
            else
            {
                OutputFolder = o.ToString();
            }
            // The license key is only read here; SaveOptions does not write it back.
            o = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Cydaria\PDF Toolkit\Options", "PDFTronLicenseKey", null);
            if (o == null)
            {
                PDFTronLicense = @"YOUR_PDFTRON_LICENSE_KEY";
            }
            else
            {
                PDFTronLicense = o.ToString();
            }

            return true;
        }
        public static bool SaveOptions()
        {
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Cydaria\PDF Toolkit\Options", "Orientation", SelectedOrientation);
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Cydaria\PDF Toolkit\Options", "ShowLog", ShowLog);
            // The raw fields are written so the tokens survive a round trip. They are null until
            // LoadOptions runs, and Registry.SetValue rejects a null value, so LoadOptions must
            // come first.
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Cydaria\PDF Toolkit\Options", "TempFolder", _tempFolder);
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Cydaria\PDF Toolkit\Options", "OutputFolder", _outputFolder);
            return true;
        }

        public static String TempFolder
        {
            get
            {
                // For example, a stored "{TempFolder}" reads as the user's temp path, while any
                // other text is returned unchanged.
                if (_tempFolder == @"{TempFolder}")
                    return Path.GetTempPath();
                else
                    return _tempFolder;
            }

            set 
            {
                _tempFolder = value;
            }
           
        }

        public static String OutputFolder
        {
            get
            {
                if (_outputFolder == @"{MyDocs_PDF_Toolkit}")
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal ), "PDF Toolkit");
                else
                    return _outputFolder;
            }

            set 
            {
                _outputFolder = value;
            }
        }

        internal enum Orientation
        {
            Horizontal,
            Vertical
        }


        public static Orientation SelectedOrientation { get; set;}
        public static bool ShowLog { get; set; }
        public static string PDFTronLicense { get; set; }
    }
}
