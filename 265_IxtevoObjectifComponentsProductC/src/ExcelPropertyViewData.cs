/*
 * Describes one spreadsheet column by header and index, with its values as a child view
 * collection.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class ExcelPropertyViewData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ExcelPropertyValueViewData> ExistingValues { get; set; }

        [DataMember]
        public string HeaderName { get; set; }

        /// <summary>
        /// The index is a long, and nothing here fixes whether counting starts at zero or one.
        /// </summary>
        [DataMember]
        public long ColumnIdx { get; set; }
    }
}
