using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

// This file can not be customized manually since it will be generated from semantic model.
// If you want to change it please run CreateViewdata.cmd after the customization of the semantic model.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
	/// <summary>
	/// ContextElementRuleApplicationRelationshipViewData
	/// </summary>
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas" )]
    public class ContextElementRuleApplicationRelationshipViewData : ViewData
    {
        /// <summary>
        /// Name of the relationship. May be a constant string in case of component relationships.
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
        /// The <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData.Id">Id</see> of the applying context element
        /// </summary>
        [DataMember]
        public EntityId ApplyingContextElementId { get; set; }

        /// <summary>
        /// Id of corresponding <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.StereotypeViewData">Stereotype</see>.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData.Id">Id</see> of the applied system context rule
        /// </summary>
        [DataMember]
        public EntityId AppliedSystemContextRuleId { get; set; }

        /// <summary>
        /// Intended for <see cref="Ixtevo.Merge.MergeToolFramework.MergeModelDataBase">MergeModelDataBase</see> internal use only
        /// </summary>
        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
}
