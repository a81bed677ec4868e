/*
 * Returns an exported bitmap as encoded image bytes, along with the encoder kind used and the
 * image's width and height.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class BitmapExportResultViewData : ViewData
    {
        [DataMember]
        public BitmapEncoderKind BitmapEncoderKind { get; set; }

        [DataMember]
        public long BitmapWidth { get; set; }

        [DataMember]
        public long BitmapHeight { get; set; }

        /// <summary>
        /// Holds the raw encoded bytes; it stays null until set, because no default is assigned.
        /// </summary>
        [DataMember]
        public byte[] BitmapImage { get; set; }
    }
}
