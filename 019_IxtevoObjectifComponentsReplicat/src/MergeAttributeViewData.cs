#region [Using directives]

using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// MergeAttributeViewData for the mergeAttributes of a mergeEntityViewData.
    /// </summary>                              
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class MergeAttributeViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the name of the attribute.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of the attribute.
        /// </summary>
        [DataMember]
        public string Value { get; set; }
        #endregion
    }
}
