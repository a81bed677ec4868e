/*
 * Defines the serializable data for a value stream budget dialog. The dialog object has a name, a
 * nested value stream project and its own budget list. The project object has a name and a budget
 * list of the same item type.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamBudgetDialogProjectViewData : ViewData
    {
        #region Properties
        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ValueStreamBudgetDialogProjectBudgetViewData> Budgets { get; set; }

        #endregion Properties
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamBudgetDialogViewData : ViewData
    {
        #region Properties

        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildView]
        public ValueStreamBudgetDialogProjectViewData ValueStreamProject { get; set; }

        /// <summary>
        /// Kept separate from ValueStreamProject.Budgets, although both hold the same budget item
        /// type.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ValueStreamBudgetDialogProjectBudgetViewData> Budgets { get; set; }

        #endregion Properties
    }
}
