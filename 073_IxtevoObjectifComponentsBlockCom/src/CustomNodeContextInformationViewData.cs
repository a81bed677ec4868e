/*
 * Bundles three entity ids into one serialized view data object with no other state: one for a
 * semantic element, one for an internal block diagram context block, and one for an internal block
 * diagram.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public partial class CustomNodeContextInformationViewData : ViewData
    {
        #region Managed

        [DataMember]
        public EntityId SemanticElementId { get; set; }

        [DataMember]
        public EntityId InternalBlockDiagramContextBlockId { get; set; }

        [DataMember]
        public EntityId InternalBlockDiagramId { get; set; }
        #endregion
    }
}
