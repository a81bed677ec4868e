/*
 * Full form reference data: control name, query instance name and id, reference kind, a
 * hierarchical query name and id, the context entity type name and stereotype hierarchy as text, a
 * form id and a list of query property descriptions.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormReferenceViewData : ViewData {
        [DataMember()]
        public string ControlName { get; set; }
        [DataMember()]
        public string QueryInstanceName { get; set; }
        [DataMember()]
        public EntityId QueryInstanceId { get; set; }
        [DataMember()]
        public FormReferenceKind ReferenceKind { get; set; }
        /// <summary>
        /// HierarchicalQueryName and HierarchicalQueryId are carried side by side, and nothing here
        /// keeps the name in step with the id.
        /// </summary>
        [DataMember()]
        public string HierarchicalQueryName { get; set; }
        [DataMember()]
        public EntityId HierarchicalQueryId { get; set; }
        [DataMember()]
        public string QueryContextEntityTypeFullName { get; set; }
        /// <summary>
        /// Same element type as FormControlReferringElementsViewData.QueryColumns; null until
        /// assigned.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<QueryInstanceQueryPropertyViewData> QueryProperties { get; set; }
        [DataMember()]
        public string QueryContextEntityStereoTypeHierarchy { get; set; }
        [DataMember()]
        public EntityId FormId { get; set; }
    }
}
