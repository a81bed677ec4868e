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

        /// <summary>
        /// At a baseline, whether all revisions are read, a deleted element's revision stub too.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool QueryAllRevisions {
            get;
            set;
        }

        /// <summary>
        /// Whether the diagram is shown at a baseline: as it stood at the revision point
        /// RevisionIdentifier.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsBaseLine {
            get;
            set;
        }

        /// <summary>
        /// The filters (as XML) the revisions read at a baseline pass; null: the view data's own.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> RevisionFilter {
            get;
            set;
        }

        /// <summary>
        /// The revision point of the baseline.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long RevisionIdentifier {
            get;
            set;
        }

        /// <summary>
        /// The id of the diagram's element, read when no element is handed in.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EntityId Identifier {
            get;
            set;
        }
    }
}
