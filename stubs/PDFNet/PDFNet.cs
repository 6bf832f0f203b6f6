// Stand-in for the PDFNet SDK: pdftron.PDFNet and pdftron.Common.PDFNetException.
// The stand-in checks no licence key and unlocks nothing.
using System;

namespace pdftron
{
    public static class PDFNet
    {
        /// <summary>
        /// Receives the key that the program reads from its Options. The stand-in has no
        /// licensed features, so the key is neither checked nor stored.
        /// </summary>
        public static void Initialize(string licenseKey)
        {
        }

        /// <summary>
        /// The stand-in holds no native resources, so there is nothing to release.
        /// </summary>
        public static void Terminate()
        {
        }
    }
}

namespace pdftron.Common
{
    /// <summary>
    /// Thrown when a PDF cannot be opened or read.
    /// </summary>
    public class PDFNetException : Exception
    {
        public PDFNetException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
