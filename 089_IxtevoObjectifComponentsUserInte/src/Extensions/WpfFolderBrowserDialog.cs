using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    /// <summary>
    /// Lets the user pick a folder from a WPF window (the Windows Forms folder browser, owned by
    /// the given window).
    /// </summary>
    public class WpfFolderBrowserDialog
    {
        /// <summary>
        /// The folder chosen; read after ShowDialog returned true.
        /// </summary>
        public string SelectedPath { get; set; }

        /// <summary>
        /// The folder the browser starts in; without it the browser starts at SelectedPath.
        /// </summary>
        public string InitialDirectory { get; set; }

        public bool ShowDialog()
        {
            return ShowDialog(null);
        }

        /// <summary>
        /// True when the user confirmed a folder; SelectedPath then holds it. Cancelling leaves
        /// SelectedPath unchanged.
        /// </summary>
        public bool ShowDialog(Window owner)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = InitialDirectory ?? SelectedPath ?? string.Empty })
            {
                var ownerWindow = new NativeWindow();
                if (owner != null)
                {
                    ownerWindow.AssignHandle(new WindowInteropHelper(owner).Handle);
                }

                try
                {
                    if (dialog.ShowDialog(ownerWindow) != DialogResult.OK)
                    {
                        return false;
                    }
                }
                finally
                {
                    ownerWindow.ReleaseHandle();
                }

                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
