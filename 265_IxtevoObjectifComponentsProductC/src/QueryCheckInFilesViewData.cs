/*
 * Request for checking in files below a root directory product. It carries the uploaded file's
 * path, the root's EntityId and an IncludeNewFiles flag.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class QueryCheckInFilesViewData : ViewData
    {
        [DataMember]
        public string UploadFilePath { get; set; }

        [DataMember]
        public EntityId RootDirectoryProductEntityId { get; set; }

        [DataMember]
        public bool IncludeNewFiles { get; set; }
    }
}
