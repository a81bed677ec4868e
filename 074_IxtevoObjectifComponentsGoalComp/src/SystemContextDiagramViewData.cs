/*
 * Summary view data for a system context diagram: name, stereotype data, an extension collection
 * AdditionalChildren and the current element state as a child view. Like the other summary
 * classes, it names package and pattern view data as extension targets only by string.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    public class SystemContextDiagramViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Items are typed only as ViewData, so entries of any ViewData subclass can sit here; it
        /// is the only lazy collection in these files.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }

        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }
    }
}
