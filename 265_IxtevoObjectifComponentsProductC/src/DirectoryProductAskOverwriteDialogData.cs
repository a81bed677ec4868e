/*
 * Carries the question asked when a directory product already exists: its name and path, the
 * user's choice as a HandleDoubleDirectoryProductKind, and whether to stop asking.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class DirectoryProductAskOverwriteDialogData : ViewData
    {
        [DataMember]
        public string DirectoryName { get; set; }

        [DataMember]
        public string DirectoryPath { get; set; }

        [DataMember]
        public HandleDoubleDirectoryProductKind UserDecision { get; set; }
        [DataMember]
        public bool DontAskAgain { get; set; }
    }
}
