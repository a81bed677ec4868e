/*
 * Represents one project in the value stream budget dialog: a Name and a list of
 * ValueStreamBudgetDialogProjectBudgetViewModel entries. CopyFromViewData and CopyToViewData load
 * and save it against a ValueStreamBudgetDialogProjectViewData, copying the budget list as a
 * collection. Budget entries attached through AddChild get this project as their parent. That
 * parent link is what lets an entry's UpdateBudgetSelection find the dialog one level further up.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ValueStreamBudgetDialogProjectViewData))]
    public partial class ValueStreamBudgetDialogProjectViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
        private string _name;
        public string Name
        {
            get 
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    // A change of Name revalidates both Name and Budgets before PropertyChanged is
                    // raised; an unchanged value does nothing.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private readonly ViewModelCollection<ValueStreamBudgetDialogProjectBudgetViewModel> _budgets = new ViewModelCollection<ValueStreamBudgetDialogProjectBudgetViewModel>();

        public ValueStreamBudgetDialogProjectViewModel()
        {
            Budgets =
                new ReadOnlyObservableCollection<ValueStreamBudgetDialogProjectBudgetViewModel>(_budgets);
            // The budget collection is handed to the base class's ObserveChildren right after the
            // read-only wrapper is built, before any items exist.
            ObserveChildren(_budgets);
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateBudgets();
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        private void ValidateBudgets()
        {
            string error = null;
            SetValidationError("Budgets", error);
        }

        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            ValueStreamBudgetDialogProjectViewData viewDataObject = (ValueStreamBudgetDialogProjectViewData)viewData;
            this.Name = viewDataObject.Name;
            // Name is set first through its setter. The collection then loads the budget list,
            // with this project passed in alongside it.
            _budgets.CopyFromViewDataCollection<ValueStreamBudgetDialogProjectBudgetViewData>(this, viewDataObject.Budgets);
        }

        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            ValueStreamBudgetDialogProjectViewData viewDataObject = (ValueStreamBudgetDialogProjectViewData)viewData;
            viewDataObject.Name = this.Name;
            // The view data's Budgets list is replaced by one generated from the current items.
            viewDataObject.Budgets = _budgets.GetViewDataCollection<ValueStreamBudgetDialogProjectBudgetViewData>();
        }

        public ReadOnlyObservableCollection<ValueStreamBudgetDialogProjectBudgetViewModel> Budgets
        {
            get;
            private set;
        }

        public ValueStreamBudgetDialogProjectBudgetViewModel CreateItemInBudgets(bool localInitialization)
        {
            ValueStreamBudgetDialogProjectBudgetViewModel model;

            // True creates the entry here and calls InitNew with this project's EntityId and the
            // project itself. False has ViewModelService create it. In both cases the entry is
            // added to _budgets before it is returned.
            if (localInitialization)
            {
                model = new ValueStreamBudgetDialogProjectBudgetViewModel();
                model.InitNew(EntityId, this);
            }
            else
            {
                model = ViewModelService.InitViewModel<ValueStreamBudgetDialogProjectBudgetViewModel>(this, 0, null);
            }
            _budgets.Add(this, model);
            return model;
        }

        public void RemoveItemFromBudgets(ValueStreamBudgetDialogProjectBudgetViewModel item)
        {
            _budgets.Remove(item);
        }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            // The budget entries are appended after whatever the base class already reports, so a
            // walk over the children includes them.
            result.AddRange(_budgets.Cast<ViewModel>());
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // Children arriving under "Budgets" join the list, and other names go to the base
                // class. Either way, SetParentViewModel then makes this project the parent, which
                // is the shape UpdateBudgetSelection in a budget entry looks for.
                case "Budgets":
                        _budgets.Add((ValueStreamBudgetDialogProjectBudgetViewModel)childViewModel);
                        break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields EntityId only when it is not null, otherwise nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    
    }
}
