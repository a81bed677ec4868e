/*
 * Describes how a bitmap export should be produced and is serialized as ViewData. The export
 * result type reports back the same encoder kind, width and height.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class BitmapExportSettingsViewData : ViewData
    {
        [DataMember]
        public BitmapEncoderKind BitmapEncoderKind { get; set; }

        [DataMember]
        public long BitmapWidth { get; set; }

        [DataMember]
        public long BitmapHeight { get; set; }

        [DataMember]
        public string IetfLanguageTag { get; set; }

        [DataMember]
        public bool TryKeepHeight { get; set; }

        /// <summary>
        /// When left unset it is 0.0, the default for double.
        /// </summary>
        [DataMember]
        public double ResolutionScaleFactor { get; set; }
    }
}
