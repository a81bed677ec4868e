/*
 * Image control data on the labeled base: the raw image bytes plus three independent display
 * flags.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormControlImageViewData : FormControlLabeledViewData {
        /// <summary>
        /// Sent as one byte array, written as base64 text in XML form; a null array stays null
        /// after a round trip.
        /// </summary>
        [DataMember()]
        public byte[] Data { get; set; }
        [DataMember()]
        public bool ShowInForeground { get; set; }
        [DataMember()]
        public bool ScaleImage { get; set; }
        [DataMember()]
        public bool ShowBorder { get; set; }
    }
}
