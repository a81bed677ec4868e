/*
 * Result of a product query: top-level directories and files, a temporary file as
 * FileInfoViewData, and a list of files that are not checked out.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class QueryProductsViewData : ViewData
    {
        /// <summary>
        /// Each directory entry can hold nested directories and files of its own, so the complete
        /// set of files is these plus everything below them.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<QueryDirectoryProductViewData> QueryDirectoryProducts { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<QueryFileProductViewData> QueryFileProducts { get; set; }

        [DataMember, ViewDataChildView]
        public FileInfoViewData TempFile { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<CheckOutFileInfoViewData> NotCheckedOutFiles { get; set; }
    }
}
