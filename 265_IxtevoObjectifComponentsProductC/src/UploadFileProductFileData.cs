/*
 * Describes one file chosen for upload by name, extension and size, with the size as a long.
 * UploadFileProductsDialogData lists these in Files.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class UploadFileProductFileData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Extension { get; set; }

        [DataMember]
        public long Filesize { get; set; }
    }
}
