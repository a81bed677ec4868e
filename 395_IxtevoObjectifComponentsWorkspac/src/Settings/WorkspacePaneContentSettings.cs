namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Settings
{
    /// <summary>
    /// One saved content view. When written by WorkspaceLayoutSettings, ContentViewSerializationId
    /// is the string from SerializationId and is never null or empty.
    /// </summary>
    public class WorkspacePaneContentSettings
    {
        /// <summary>
        ///  The id to recognize the content.
        /// </summary>
        public long PaneContentInstanceId { get; set; }

        /// <summary>
        ///  The name of the pane content.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///  The stereotype hierarchy of the pane content.
        /// </summary>
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        ///  The serialization id of the content view.
        /// </summary>
        public string ContentViewSerializationId { get; set; }
    }
}
