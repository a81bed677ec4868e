using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    /// <summary>
    /// The dashboard and its items share the same contract namespace, so both must change together
    /// to stay compatible.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DashBoardViewData : ViewData
    {
        /// <summary>
        /// Identifier of this DashBoard
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// Name of the DashBoard
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// List of DashBoardItemViewData
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DashBoardItemViewData> DashBoardItems { get; set; }
    }
}
