namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    
    
    /// <summary>
    /// Uses the same contract namespace as the other use-case view datas even though it sits in a
    /// different folder.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class ViewGroupItemReferencedUseCaseDiagramViewData : ViewData {
        
        /// <summary>
        /// The type comes from the core component's view datas, so that contract must stay
        /// serializable here; null when absent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CurrentElementStateViewData CurrentElementStateView {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeHierarchy {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public EntityId StereoTypeId {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeName {
            get;
            set;
        }
    }
}
