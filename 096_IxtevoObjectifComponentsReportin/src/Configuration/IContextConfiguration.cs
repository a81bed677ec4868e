namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration
{
    using Enums;

    /// <summary>
    /// Interface for dashboard configurations
    /// </summary>
    public interface IContextConfiguration
    {
        /// <summary>
        /// The stereotypeId representing the selected context
        /// </summary>
        string ContextStereoTypeId { get; set; }

        /// <summary>
        /// The stereotype hierarchy of the context
        /// </summary>
        string ContextStereoTypeHierarchy { get; set; }

        /// <summary>
        /// Context kind
        /// </summary>
        DashBoardItemContextKind ContextKind { get; set; }

        /// <summary>
        /// If behind context is showing lower levels
        /// if true all the lower levels are included.
        /// </summary>
        bool IncludeElementHierarchy { get; set; }
    }
}
