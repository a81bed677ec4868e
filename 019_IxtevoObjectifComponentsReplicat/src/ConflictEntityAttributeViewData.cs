#region [Using directives]

using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The viewdata for an attribute of a conflict entity.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ConflictEntityAttributeViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the name of the attribute.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the source value (optional).
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ConflictEntityAttributeValueViewData SourceValue { get; set; }

        /// <summary>
        /// Gets or sets the target value (optional).
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ConflictEntityAttributeValueViewData TargetValue { get; set; }

        /// <summary>
        /// The localization key for the name of this entity's attribute.
        /// </summary>
        [DataMember]
        public string LocalizationKey { get; set; }
        #endregion
    }
}
