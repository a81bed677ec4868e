/*
 * Request to download an element by EntityId, with options for recursion, empty directories and
 * zip format. The IsCheckOut flag travels together with the check-out machine, path and
 * working-folder members.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class QueryDownloadDirectoryAndFilesViewData : ViewData
    {
        [DataMember]
        public bool Recursive { get; set; }

        [DataMember]
        public EntityId EntityIdOfElementToDownload { get; set; }

        [DataMember]
        public bool EmptyDirectories { get; set; }

        /// <summary>
        /// False by default, so callers that want this format set it explicitly.
        /// </summary>
        [DataMember]
        public bool UseClassicZip { get; set; }

        [DataMember]
        public bool IsCheckOut { get; set; }

        [DataMember]
        public bool UseWorkingFoldersForCheckout { get; set; }

        [DataMember]
        public string CheckOutMachine { get; set; }

        [DataMember]
        public string CheckOutPath { get; set; }
    }
}
