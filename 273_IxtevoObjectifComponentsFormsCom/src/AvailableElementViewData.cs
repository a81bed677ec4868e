/*
 * Data contract describing one context element: its ids, names, stereotype and tag as plain
 * values, plus a child collection of AvailableFormViewData entries, all sent together as one
 * object.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class AvailableElementViewData : ViewData {
        [DataMember()]
        public EntityId ContextElementId { get; set; }
        /// <summary>
        /// Carries the framework's child-collection attribute and has no initializer, so it stays
        /// null until assigned or deserialized; iterating it without a null check throws.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<AvailableFormViewData> AvailableForms { get; set; }
        [DataMember()]
        public string ContextElementName { get; set; }
        [DataMember()]
        public EntityId ContextFormId { get; set; }
        [DataMember()]
        public EntityId ContextElementStereoTypeId { get; set; }
        [DataMember()]
        public string ContextElementStereoTypeName { get; set; }
        [DataMember()]
        public string ContextTag { get; set; }
        [DataMember()]
        public EntityId ContextDiagramId { get; set; }
    }
}
