/*
 * Describes one usage entry as an element's id, name and stereotype name, next to the same three
 * values for the element's owner, and serializes all six.
 */
using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public partial class ElementUsageContextEntryViewData : ViewData
    {
        #region Managed

        [DataMember]
        public EntityId ElementId { get; set; }

        [DataMember]
        public String ElementName { get; set; }

        [DataMember]
        public String ElementStereoTypeName { get; set; }

        /// <summary>
        /// The owner values are set separately from the element values, and this class does nothing
        /// to keep the two sets consistent.
        /// </summary>
        [DataMember]
        public EntityId ElementOwnerId { get; set; }

        [DataMember]
        public String ElementOwnerName { get; set; }

        [DataMember]
        public String ElementOwnerStereoTypeName { get; set; }
        #endregion
    }
}
