/*
 * Holds what a unit dialog shows: symbol, name, description and the quantity kind the unit refers
 * to, plus tab layout text, element state and dialog settings. UnitNodeDialogData carries it as
 * its SemanticElement together with the node's position and size.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// Contains the data required to render a Unit dialog.
    /// </summary>
    /// <isNotCopied>true</isNotCopied>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class UnitDialogData : ViewData
    {
        [DataMember]
        public string Symbol { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The quantity kind is sent as a display name and an id, in the same way as in
        /// UnitNodeUnitViewData.
        /// </summary>
        [DataMember]
        public string QuantityKindName { get; set; }

        [DataMember]
        public EntityId QuantityKindId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Nested view data for the element state, like DialogSettings below.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        // Used for DialogSettings
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }
    }
}
