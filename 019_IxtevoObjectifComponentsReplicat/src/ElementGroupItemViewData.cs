#region [Using directives]

using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The elementgroupItem viewdata.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ElementGroupItemViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the Name of the viewdata.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeName of the viewdata.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the entityid of the target of the elementgroupitem.
        /// </summary>
        [DataMember]
        public EntityId GroupItemTargetId { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId of the viewdata.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeHierarchy of the viewdata.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets whether the target of the elementgroupitem is a Patternactivity.
        /// </summary>
        [DataMember]
        public bool IsGroupTargetItemPatternActivity { get; set; }
        #endregion
    }
}
