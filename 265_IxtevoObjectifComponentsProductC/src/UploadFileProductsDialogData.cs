/*
 * Holds the upload dialog state: the files to upload, the organizations or projects and their
 * directories to choose from, and the EntityId of the selected directory.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class UploadFileProductsDialogData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<UploadFileProductFileData> Files { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<UploadFileProductOrganizationOrProjectViewData> OrganizationsOrProjects { get; set; }

        [DataMember]
        public EntityId SelectedDirectoryId { get; set; }
    }
}
