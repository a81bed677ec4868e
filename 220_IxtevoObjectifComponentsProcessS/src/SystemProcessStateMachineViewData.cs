/*
 * Describes a state machine as a child entry of package, org package and pattern views. It holds
 * the name, stereotype name, id and hierarchy string, its diagrams, a lazily typed collection of
 * further children, and the element's current state.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData",  "AdditionalChildren")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData",     "AdditionalChildren")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData",         "AdditionalChildren")]
    public class SystemProcessStateMachineViewData : ViewData
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SystemProcessStateMachineDiagramViewData> StateMachineDiagrams
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }

        /// <summary>
        /// Uses LazyViewDataCollection with its own attribute, whereas StateMachineDiagrams uses a
        /// ViewDataCollection.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView
        {
            get;
            set;
        }
    }
}
