/*
 * Carries a name and stereotype, the basic use case flow and a collection of slice stories,
 * serialized together as one data contract graph for a slicing pane.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas {
    using System.Runtime.Serialization;
    
    using Ixtevo.RiaFramework.RiaViewData;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseSlicingPaneData : ViewData {
        
        /// <summary>
        /// Both the story collection and the basic flow are nested contracts; they stay null until
        /// set and are serialized along with this object.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ViewDataCollection<UseCaseSliceStoryViewData> UseCaseStories {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public UseCaseFlowViewData BasicUseCaseFlow {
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
