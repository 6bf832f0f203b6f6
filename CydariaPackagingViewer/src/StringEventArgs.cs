using System;

namespace Cydaria.Packaging.Viewer
{
    internal delegate void LogEventHandler(object sender, StringEventArgs e);

    /// <summary>
    /// Carries one message, such as a line for the log.
    /// </summary>
    internal class StringEventArgs : EventArgs
    {
        public StringEventArgs(string StringValue)
        {
            this.StringValue = StringValue;
        }

        public string StringValue { get; private set; }
    }
}
