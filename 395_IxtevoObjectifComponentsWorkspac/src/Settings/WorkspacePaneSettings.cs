using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Constants = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Settings
{
    /// <summary>
    /// One node of the saved pane tree. When built by WorkspaceLayoutSettings, the child pane and
    /// content lists are never null, though they may be empty. Position, orientation and kind come
    /// from the pane view model, and the remaining values come from the matching layout entry.
    /// </summary>
    public class WorkspacePaneSettings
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
        ///  The position of the pane. 
        /// </summary>
        public long Position { get; set; }

        /// <summary>
        ///  The splitterOrientation of the pane.
        /// </summary>
        public Constants.WorkspacePaneSplitterOrientation SplitterOrientation { get; set; }

        /// <summary>
        ///  The pane kind of the pane.
        /// </summary>
        public Constants.WorkspacePaneKind PaneKind { get; set; }

        /// <summary>
        ///  Determines whether the pane is collapsed.
        /// </summary>
        public bool IsCollapsed { get; set; }

        /// <summary>
        ///  The instance Id of the active content of the pane.
        /// </summary>
        public long? ActiveContentInstanceId { get; set; }

        /// <summary>
        ///  The list of contained panes.
        /// </summary>
        public List<WorkspacePaneSettings> WorkspacePanes { get; set; }

        /// <summary>
        ///  The list of contained panesContents.
        /// </summary>
        public List<WorkspacePaneContentSettings> WorkspacePaneContents { get; set; }

        /// <summary>
        ///  Determines whether navigation pane is pinned.
        /// </summary>
        public bool IsNavigationPinned { get; set; }
    }
}
