using System;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Settings
{
    /// <summary>
    /// Per-pane UI state supplied by the caller when saving. PaneInstanceId is used only for
    /// matching; the other values are copied into WorkspacePaneSettings.
    /// </summary>
    [Serializable]
    public class WorkspacePaneLayoutSettings
    {
        /// <summary>
        ///  The id to recognize the pane.
        /// </summary>
        public long PaneInstanceId { get; set; }

        /// <summary>
        ///  The size ratio of the pane.
        /// </summary>
        public double Size { get; set; }

        /// <summary>
        ///  The size type of the pane.
        /// </summary>
        public string SizeType { get; set; }

        /// <summary>
        ///  Determines whether the pane is collapsed.
        /// </summary>
        public bool IsCollapsed { get; set; }

        /// <summary>
        ///  The instance Id of the active content of the pane.
        /// </summary>
        public long? ActiveContentInstanceId { get; set; }

        /// <summary>
        ///  Determines whether navigation pane is pinned.
        /// </summary>
        public bool IsNavigationPinned { get; set; }
    }
}
