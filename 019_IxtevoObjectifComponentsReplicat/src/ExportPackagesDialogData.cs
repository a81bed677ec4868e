#region [Using directives]
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;
#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// Viewdata for exporting packages dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ExportPackagesDialogData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets whether this is a replication point export of the complete system (true) or an export of selected packages (false).
        /// </summary>
        [DataMember]
        public bool IsFullSystemExport { get; set; }

        /// <summary>
        /// Gets or sets the entities to export path.
        /// </summary>
        [DataMember]
        public string FilePath { get; set; }

        /// <summary>
        /// Gets or sets the entities to export.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ExportEntityViewData> EntitiesToExport { get; set; }

        /// <summary>
        /// Gets or sets the activities to export.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ExportActivityViewData> RootActivities { get; set; }

        /// <summary>
        /// Gets or sets the packages.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> Packages { get; set; }

        /// <summary>
        /// Gets or sets whether the file should be encrypted.
        /// </summary>
        [DataMember]
        public bool IsEncrypted { get; set; }

        /// <summary>
        /// Gets or sets only one flag for checking sxmi or xmi export.
        /// </summary>
        [DataMember]
        public bool CanExportSxmiOrXmi { get; set; }

        /// <summary>
        /// Gets or sets whether the current user may export as sxmi. This is kept apart from
        /// CanExportSxmiOrXmi, which is one combined flag, so the dialog can tell the two formats
        /// apart. If the member is missing from the serialized data, it stays false, so the sxmi
        /// export counts as not permitted.
        /// </summary>
        [DataMember]
        public bool HasSxmiExportRights { get; set; }

        /// <summary>
        /// Gets or sets whether the current user may export as xmi. This is the xmi counterpart of
        /// HasSxmiExportRights, and the two flags are set independently. Like that flag, a missing
        /// member leaves it false.
        /// </summary>
        [DataMember]
        public bool HasXmiExportRights { get; set; }
        #endregion
    }
}
