using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

// This file can not be customized manually since it will be generated from semantic model.
// If you want to change it please run CreateViewdata.cmd after the customization of the semantic model.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
	/// <summary>
	/// SystemContextDiagramReferenceViewData
	/// </summary>
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas" )]
    [ViewDataExtension( "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren" )]
    public class SystemContextDiagramReferenceViewData : ViewData
    {
        /// <summary>
        /// Name of the name of the real SystemContextDiagram.
        /// Can not be <c>null</c>.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// String that identifies corresponding <see cref="StereoTypeViewData">Stereotype</see>.
        ///
        /// Created from the name of the first stereotype element, following the matching rules. 
        /// The name consists of one match list which itself consists of the names of all matching stereotypes.
        /// E.g. RefineExpanded, where Refine is defined on the real CallChainSector and Expanded is defined on the merge representant.
        ///
        /// Can not be <c>null</c>
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.PackageableElementViewData.Id">Id</see> of the target SystemContextDiagram
        /// </summary>
        [DataMember]
        public EntityId SystemContextDiagramId { get; set; }

        /// <summary>
        /// Id of corresponding <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.StereotypeViewData">Stereotype</see>.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        /// <summary>
        /// Stereotype hierarchy of corresponding <see cref="StereotypeClassViewData">stereotype class</see>.
        ///
        /// Must not be <c>null</c> for deserialization.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
