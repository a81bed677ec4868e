/*
 * Carries the name, stereotype name and stereotype id that
 * RequirementInternalBlockDiagramNodeViewData exposes through its InternalBlockDiagram child.
 */
using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public partial class RequirementInternalBlockDiagramNodeInternalBlockDiagramViewData : ViewData
    {
        #region Managed

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }
        #endregion
    }
}
