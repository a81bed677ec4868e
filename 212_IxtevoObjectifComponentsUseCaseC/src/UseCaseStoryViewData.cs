/*
 * Carries one use case story, holding its name, a note and the collection of flow relationship
 * data assigned to it, as a serializable data contract.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas {
    using System.Runtime.Serialization;
    
    using Ixtevo.RiaFramework.RiaViewData;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseStoryViewData : ViewData {
        
        /// <summary>
        /// The collection is null until assigned, and the serializer writes it as it stands,
        /// including every nested flow entry.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ViewDataCollection<UseCaseFlowRshpViewData> AssignedUseCaseFlows {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Note {
            get;
            set;
        }
    }
}
