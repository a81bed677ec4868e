/*
 * Groups two mapping views of the same type, Master and Detail, and a flag for a CSV source file.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class ArtefactsExcelMappingDialogData : ViewData
    {
        [DataMember, ViewDataChildView]
        public ArtefactsExcelMappingViewData Master { get; set; }

        [DataMember, ViewDataChildView]
        public ArtefactsExcelMappingViewData Detail { get; set; }

        /// <summary>
        /// Both child views share one type, so they differ only in role. IsCsvFile is false unless
        /// it is set.
        /// </summary>
        [DataMember]
        public bool IsCsvFile { get; set; }
    }
}
