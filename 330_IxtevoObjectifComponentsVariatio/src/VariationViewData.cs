/*
 * Mirrors the name and stereotype members of VariationPointViewData and serves as the element type
 * of that class's Variations collection.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas
{
    /// <summary>
    /// Tree node data of one variation: its name and stereotype, with no child collection.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/VariationComponent/VariationViewDatas")]
    public class VariationViewData : ViewData
    {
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

        /// <summary>
        /// The stereotype id, name and hierarchy are set independently, and nothing here keeps them
        /// consistent with one another.
        /// </summary>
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
