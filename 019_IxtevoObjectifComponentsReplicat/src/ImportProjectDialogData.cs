#region [Using directives]

using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The import project dialog viewdata.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ImportProjectDialogData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the filepath that should be imported.
        /// </summary>
        [DataMember]
        public string FilePath { get; set; }

        /// <summary>
        /// Gets or sets the recently imported xmi file settings.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RecentlyImportedXmiFileSettingViewData RecentlyImportedXmiFileSetting { get; set; }
        #endregion
    }
}
