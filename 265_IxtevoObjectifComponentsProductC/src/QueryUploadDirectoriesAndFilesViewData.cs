/*
 * Request for uploading directories and files under a new owner. It carries the uploaded file
 * path, three lists of file ids to handle after or without the upload, and an import dialog view.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class QueryUploadDirectoriesAndFilesViewData : ViewData
    {
        [DataMember]
        public EntityId NewOwnerEntityId { get; set; }

        [DataMember]
        public string UploadFilePath { get; set; }

        /// <summary>
        /// These plain List members are null until assigned, and unlike
        /// ImportFileProductsDialogView they carry no child view attribute.
        /// </summary>
        [DataMember]
        public List<EntityId> FilesToCheckInWithoutUpdate { get; set; }

        [DataMember]
        public List<EntityId> FilesToCheckInAfterUpload { get; set; }

        [DataMember]
        public List<EntityId> FilesToQueryAfterUpload { get; set; }

        [DataMember]
        public bool QueryFilesAfterUpload { get; set; }

        [DataMember, ViewDataChildView]
        public ImportFileProductsDialogViewData ImportFileProductsDialogView { get; set; }
    }
}
