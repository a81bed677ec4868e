/*
 * Carries one property of a block value type node between server and client as a flat data
 * contract. It holds the property's name, the name and id of its value type, and its stereotype
 * name, id and hierarchy text. BlockValueTypeNodeBlockValueTypeViewData holds a collection of
 * these in ChildBlockValueTypeProperties.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// BlockValueTypeProperty view details of a BlockValueTypeNode.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockValueTypeNodeBlockValueTypePropertyViewData : ViewData
    {
        [DataMember]
        // valueType.Name
        public string BlockValueTypeName { get; set; }

        /// <summary>
        /// Sent together with BlockValueTypeName, so the same value type is both named for display
        /// and identified.
        /// </summary>
        [DataMember]
        // valueType.Id
        public EntityId BlockValueTypeId { get; set; }


        //BlockValueTypeProperty.Type.$hierarchy$.Name
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Identifies the stereotype that StereoTypeName names; the two travel as a pair.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        // BlockValueTypeProperty.Name
        public string Name { get; set; }

        //BlockValueTypeProperty.Type.Name + " - " + BlockValueTypeProperty.Type.$hierarchy$.Name
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
