/*
 * Carries the question asked when a file product already exists: the file name and path, whether
 * to stop asking, and the user's choice as a HandleDoubleFileProductKind. It mirrors the directory
 * variant.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class FileProductAskOverwriteDialogData : ViewData
    {
        [DataMember]
        public string FileName { get; set; }
        [DataMember]
        public string FilePath { get; set; }
        [DataMember]
        public bool DontAskAgain { get; set; }
        [DataMember]
        public HandleDoubleFileProductKind UserDecision { get; set; }
    }
}
