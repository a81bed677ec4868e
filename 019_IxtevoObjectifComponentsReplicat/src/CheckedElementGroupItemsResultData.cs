#region [Using directives]

using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The elementGroup ItemResultData viewdata.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class CheckedElementGroupItemsResultData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the  string representation of the added entity ids to the original ViewData.
        /// </summary>
        [DataMember]
        public string AdditionEntityIds { get; set; }

        /// <summary>
        /// Gets or sets the  string representation of the removed entity ids from the original ViewData.
        /// </summary>
        [DataMember]
        public string RemovalEntityIds { get; set; }
        #endregion
    }
}
