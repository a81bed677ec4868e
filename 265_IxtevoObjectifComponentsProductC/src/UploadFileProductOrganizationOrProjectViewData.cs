/*
 * Describes an organization or project offered as an upload target by name, path and Guid. Its
 * directories form a child view collection of UploadFileProductDirectoryData, which has no
 * children of its own, so the tree is one level deep.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class UploadFileProductOrganizationOrProjectViewData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<UploadFileProductDirectoryData> Directories { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid Uuid { get; set; }

        [DataMember]
        public string Path { get; set; }
    }
}
