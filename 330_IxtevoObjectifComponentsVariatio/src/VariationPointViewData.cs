/*
 * Holds a variation point's name and stereotype members together with its child variations as
 * VariationViewData nodes, so one serialized object carries the point and all its variations.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas {
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/VariationComponent/VariationViewDatas")]
    public class VariationPointViewData : ViewData {
        [DataMember]
        public ViewDataCollection<VariationViewData> Variations {
            get;
            set;
        }

        [DataMember]
        public string Name {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeHierarchy {
            get;
            set;
        }
    }
}
