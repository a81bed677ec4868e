/*
 * Label control data derived directly from FormControlViewData rather than the labeled base:
 * caption text plus horizontal and vertical alignment, location, visibility and two font flags.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormControlLabelViewData : FormControlViewData {
        [DataMember()]
        public string Caption { get; set; }
        /// <summary>
        /// Horizontal alignment here and TextVerticalAlignment below are separate enum members,
        /// serialized independently of each other.
        /// </summary>
        [DataMember()]
        public LabelTextAlignmentKind TextAlignment { get; set; }
        [DataMember()]
        public VisibilityKind Visibility { get; set; }
        [DataMember()]
        public LabelLocationKind Location { get; set; }
        /// <summary>
        /// Bold and Italic are independent flags, so both may be true at once.
        /// </summary>
        [DataMember()]
        public bool Bold { get; set; }
        [DataMember()]
        public bool Italic { get; set; }
        [DataMember()]
        public LabelTextVerticalAlignmentKind TextVerticalAlignment { get; set; }
    }
}
