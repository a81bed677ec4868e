/*
 * Pairs a content string and its data format with a collection of diagrams in one serializable
 * data contract.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DocumentDiagramsViewData : ViewData
    {
        [DataMember]
        public string DataFormat { get; set; }

        [DataMember]
        public string Content { get; set; }

        /// <summary>
        /// The elements are typed as the base ViewData, so any derived view data type can be placed
        /// here.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ViewData> Diagrams { get; set; }
    }
}
