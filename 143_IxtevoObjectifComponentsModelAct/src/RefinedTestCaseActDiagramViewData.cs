/*
 * Combines an activity diagram's full view data with separate id, name and stereotype fields in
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
    public class RefinedTestCaseActDiagramViewData : ViewData
    {
        /// <summary>
        /// The nested diagram and the separate id and name fields are set independently, so nothing
        /// here ensures they refer to the same diagram. The nested diagram is null unless assigned.
        /// </summary>
        [DataMember]
        public ActivityDiagramViewData SourceActivityDiagram
        {
            get;
            set;
        }
    

        /// <summary>
        /// The stereotype hierarchy is a single string whose format this class neither defines nor
        /// validates.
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
