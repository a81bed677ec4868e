/*
 * Describes one directory in a product query as a tree. Its files and subdirectories are child
 * view collections, and QueryDirectoryProducts refers back to this same type, so directories can
 * nest to any depth.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class QueryDirectoryProductViewData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<QueryFileProductViewData> QueryFileProducts { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<QueryDirectoryProductViewData> QueryDirectoryProducts { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string NewName { get; set; }

        [DataMember]
        public string RootPath { get; set; }

        [DataMember]
        public string WorkingFolderPath { get; set; }

        /// <summary>
        /// A double, like QueryFileProductViewData.FileSize. No unit is stated in this type.
        /// </summary>
        [DataMember]
        public double MaxFileSize { get; set; }
    }
}
