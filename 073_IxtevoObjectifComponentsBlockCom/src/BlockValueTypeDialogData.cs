using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// Contains the data required to render a BlockValueType dialog.
    /// </summary>
    /// <isNotCopied>true</isNotCopied>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockValueTypeDialogData : ViewData
    {
        // Used for RiaSingleLineTextBox
        [DataMember]
        public string Name { get; set; }

        // Corresponding semantic view for this node view. It is also a <see cref="ViewData"/> object that
        // contains the necessary information about properties of the semantic Element.
        [DataMember]
        [ViewDataChildView]
        public BlockValueTypeNodeQuantityKindPropertyViewData QuantityKindPropertyView { get; set; }

        // Corresponding semantic view for this node view. It is also a <see cref="ViewData"/> object that
        // contains the necessary information about properties of the semantic Element.
        [DataMember]
        [ViewDataChildView]
        public BlockValueTypeNodeUnitPropertyViewData UnitPropertyView { get; set; }

        // information: RiaRichTextBox
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Tab layout of the dialog, carried as one string that the client interprets.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Element state shown in the dialog, carried as a child view.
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
