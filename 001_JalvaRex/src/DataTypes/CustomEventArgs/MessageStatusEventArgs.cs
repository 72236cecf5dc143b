using System;
using System.Collections.Generic;

namespace JalvaRex.DataTypes.CustomEventArgs
{
    /// <summary>
    /// Collects the open message (dialog) for the remote: handlers fill the lists, which start
    /// empty.
    /// </summary>
    public class MessageStatusEventArgs : EventArgs
    {
        public string Title { get; set; }

        public List<string> TextSections { get; } = new List<string>();

        public List<string> Buttons { get; } = new List<string>();
    }
}
