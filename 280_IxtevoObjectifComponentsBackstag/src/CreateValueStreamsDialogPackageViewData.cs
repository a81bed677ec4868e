/*
 * Recursive package node: each package has a name, stereotype, hierarchy and owner path, plus
 * nested packages of the same type. Source value streams list these as their project backlogs and
 * packages.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateValueStreamsDialogPackageViewData: ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        /// <summary>
        /// The nested packages use the lazy collection type and attribute, not the plain
        /// collections used elsewhere in these types.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<CreateValueStreamsDialogPackageViewData> Packages { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public string OwnerPath { get; set; }

    }
}
