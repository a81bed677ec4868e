#region [Using directives]

using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// Viewdata for a single entity within a package. 
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ExportEntityViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the child entities.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ExportEntityViewData> SubEntitiesToExport { get; set; }

        /// <summary>
        /// Gets or sets the identifer of the entity.
        /// </summary>
        [DataMember]
        public EntityId Id { get; set; }

        /// <summary>
        /// Gets or sets the checkstate of the entity
        /// </summary>
        [DataMember]
        public bool IsChecked { get; set; }
        #endregion
    }
}
