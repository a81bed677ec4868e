/*
 * Describes one upload target directory by name, path and Guid.
 * UploadFileProductOrganizationOrProjectViewData lists these in Directories.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class UploadFileProductDirectoryData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid Uuid { get; set; }

        [DataMember]
        public string Path { get; set; }
    }
}
