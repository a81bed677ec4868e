/*
 * Data for a control on the labeled base that carries two object-typed payloads, a list of column
 * descriptions and a sorting kind.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormControlReferringElementsViewData : FormControlLabeledViewData {
        [DataMember()]
        public object Property { get; set; }
        [DataMember()]
        public object QueryInstance { get; set; }
        /// <summary>
        /// Columns use the same QueryInstanceQueryPropertyViewData type as
        /// FormReferenceViewData.QueryProperties; null until assigned.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<QueryInstanceQueryPropertyViewData> QueryColumns { get; set; }
        [DataMember()]
        public RelationshipSortingKind Sorting { get; set; }
    }
}
