/*
 * Holds one row of a requirement dialog's satisfied-by list: the satisfying element's name,
 * stereotype name, hierarchy text and ids.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDialogSatisfiedByViewData : ViewData
    {
        [DataMember]
        public string ElementName { get; set; }

        [DataMember]
        public string ElementStereoTypeName { get; set; }

        [DataMember]
        public EntityId ElementId { get; set; }

        /// <summary>
        /// ElementStereoTypeId belongs to the satisfying element, while StereoTypeId is a separate
        /// member. Both are EntityId values and are easy to mix up.
        /// </summary>
        [DataMember]
        public EntityId ElementStereoTypeId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// ServerElementId sits beside ElementId as a separate id, and nothing here keeps the two
        /// in step.
        /// </summary>
        [DataMember]
        public EntityId ServerElementId { get; set; }

        [DataMember]
        public string ElementStereotypeHierarchy { get; set; }
    }
}
