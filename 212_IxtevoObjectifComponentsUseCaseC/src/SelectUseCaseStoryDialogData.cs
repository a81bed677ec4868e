/*
 * Carries a name and a collection of use case story data, each holding its own assigned flows, so
 * the whole nested graph is serialized as one data contract.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas {
    using System.Runtime.Serialization;
    
    using Ixtevo.RiaFramework.RiaViewData;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class SelectUseCaseStoryDialogData : ViewData {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ViewDataCollection<UseCaseStoryViewData> UseCaseStories {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get;
            set;
        }
    }
}
