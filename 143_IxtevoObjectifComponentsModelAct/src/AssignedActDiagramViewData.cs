/*
 * Pairs an activity diagram's full view data with separate id, name and stereotype fields, all in
 * one serializable ViewData contract.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class AssignedActDiagramViewData : ViewData
    {
        /// <summary>
        /// The nested diagram and the separate id and name fields are set independently; nothing
        /// here checks that they describe the same diagram. The nested diagram stays null unless it
        /// is assigned.
        /// </summary>
        [DataMember]
        public ActivityDiagramViewData SourceActivityDiagram
        {
            get;
            set;
        }
    

        /// <summary>
        /// The stereotype hierarchy is one string whose format this class neither defines nor
        /// checks.
        /// </summary>
        [DataMember]
        public string DiagramStereoTypeHierarchy
        {
            get;
            set;
        }

        [DataMember]
        public EntityId SourceActivityDiagramId
        {
            get;
            set;
        }

        [DataMember]
        public string SourceActivityDiagramName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId DiagramStereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string DiagramStereoTypeName
        {
            get;
            set;
        }
    }
}
