/*
 * A lightweight stereotype description that forms a tree. It holds a name, hierarchy string, super
 * stereotype id, kind and abstract flag, plus organization and project parent ids.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SystemStereoTypeSimpleViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Refers to its own type, so stereotypes nest to any depth; the collection is lazily
        /// marked rather than a plain child collection.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<SystemStereoTypeSimpleViewData> SubStereoTypes { get; set; }

        [DataMember]
        public string HierarchicalSuperStereotypeId { get; set; }

        [DataMember]
        public string ObjectifType { get; set; }

        [DataMember]
        public Boolean Abstract { get; set; }

		[DataMember]
		public EntityId ParentAsOrganizationId { get; set; }

		[DataMember]
		public EntityId ParentAsProjectId { get; set; }
    }
}
