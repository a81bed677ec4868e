/*
 * Data for the dialog that edits one value stream: identifier, description, name and stereotype,
 * plus child views for the linked project, the element state and the create-project dialog, and a
 * collection of budgets. The container's id and currency unit are sent with it as plain fields.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamDialogData: ViewData
    {
        [DataMember]
        public string Identifier { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        [ViewDataChildView]
        public ValueStreamDialogProjectViewData ValueStreamProject { get; set; }
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }
        [DataMember]
        [ViewDataChildView]
        public ValueStreamDialogCreateProjectDialogData CreateProjectDialog { get; set; }
        /// <summary>
        /// Budget amounts are doubles; the currency unit below is a separate string and is not
        /// stored on each budget entry.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ValueStreamBudgetViewData> Budgets { get; set; }
        [DataMember]
        public string ContainerCurrencyUnit { get; set; }
        [DataMember]
        public EntityId ContainerId { get; set; }
    }
}
