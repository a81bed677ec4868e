// Stand-in for Microsoft.Office.Tools.ActionsPane (VSTO, Microsoft.Office.Tools.Common): the document's task pane,
// which only the VSTO runtime inside Office creates (through a Factory). Plain: the interface with the members
// the project calls; nothing here implements it.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Microsoft.Office.Tools
{
    public interface ActionsPane : ISupportInitialize, IDisposable
    {
        Control.ControlCollection Controls { get; }
        Orientation Orientation { get; }
        event EventHandler OrientationChanged;
        void Show();
        void Clear();
    }
}
