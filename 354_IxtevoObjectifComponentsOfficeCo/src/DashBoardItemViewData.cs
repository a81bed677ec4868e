using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    /// <summary>
    /// Only members marked DataMember cross the wire; Id, Name and Type are all strings, so any
    /// typing of Type is up to the consumer.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DashBoardItemViewData : ViewData
    {
        /// <summary>
        /// Identifier of this DashBoardItem
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// Name of this DashBoardItem
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Type of this DashBoardItem
        /// </summary>
        [DataMember]
        public string Type { get; set; }
    }
}
