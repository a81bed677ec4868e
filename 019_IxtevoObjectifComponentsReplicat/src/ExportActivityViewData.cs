#region [Using directives]

using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// Viewdata for a single activity within a package.
    /// Activities are normally children within other activities. So this is a hierarchy of activities including some structure entities for organisation.
    /// Only the ActivityPane is also used in Transactions and Filters. The others (Organisationunit, PatternGroup etc.) are just used to present a hierarchical structure to the user. 
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ExportActivityViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the name of the entity.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the stereotype name of the entity.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the entityid of the stereotype.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the child activities of this activity.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ExportActivityViewData> ChildActivities { get; set; }

        /// <summary>
        /// Gets or sets the Hierarchy of stereotypes.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the position in the activity hierarchy
        /// </summary>
        [DataMember]
        public long Position { get; set; }
        #endregion
    }
}
