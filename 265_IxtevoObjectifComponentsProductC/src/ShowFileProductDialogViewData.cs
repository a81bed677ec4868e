/*
 * Carries a file product for display: its name, size in bytes, content as text, a position and a
 * count of files in its directory. All numeric members are long.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class ShowFileProductDialogViewData : ViewData
    {
        [DataMember]
        public long FileSizeInBytes { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public long FilePosition { get; set; }

        [DataMember]
        public long FilesInDirectory { get; set; }
    }
}
