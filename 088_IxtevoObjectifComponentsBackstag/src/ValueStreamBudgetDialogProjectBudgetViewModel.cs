/*
 * Represents one budget entry in the value stream budget dialog: an amount, an optional validity
 * range, a selection flag, and a status held as a long with an enum view over it. Values are
 * loaded from a ValueStreamBudgetDialogProjectBudgetViewData by CopyFromViewData and written back
 * to one by CopyToViewData. The constructor subscribes the model to its own PropertyChanged event,
 * so a change of IsBudgetSelected is reported upward through UpdateBudgetSelection. Depending on
 * where the entry sits, the dialog is reached either through a parent project view model or
 * directly as the parent, and it receives the changed entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ValueStreamBudgetDialogProjectBudgetViewData))]
    public partial class ValueStreamBudgetDialogProjectBudgetViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
        private double _budget;
        private DateTime? _validFrom;
        private DateTime? _validTo;
        private bool _isBudgetSelected;
        public double Budget
        {
            get 
            {
                return _budget;
            }
            set
            {
                // NaN never equals itself, so assigning double.NaN counts as a change every time
                // and always revalidates and notifies.
                if (_budget != value)
                {
                    _budget = value;
                    Validate();
                    FirePropertyChanged("Budget");
                }
            }
        }

        public DateTime? ValidFrom
        {
            get 
            {
                return _validFrom;
            }
            set
            {
                // The nullable comparison treats null to null as no change, while null to any
                // date, or any date to null, is a change.
                if (_validFrom != value)
                {
                    _validFrom = value;
                    Validate();
                    FirePropertyChanged("ValidFrom");
                }
            }
        }

        public DateTime? ValidTo
        {
            get 
            {
                return _validTo;
            }
            set
            {
                if (_validTo != value)
                {
                    _validTo = value;
                    Validate();
                    FirePropertyChanged("ValidTo");
                }
            }
        }

        public bool IsBudgetSelected
        {
            get 
            {
                return _isBudgetSelected;
            }
            set
            {
                if (_isBudgetSelected != value)
                {
                    _isBudgetSelected = value;
                    Validate();
                    // This fires after Validate, so the handler registered in the constructor sees
                    // the new value with validation already refreshed.
                    FirePropertyChanged("IsBudgetSelected");
                }
            }
        }

        public ValueStreamBudgetDialogProjectBudgetViewModel()
        {
            // The subscription reacts only to the IsBudgetSelected name. CopyFromViewData assigns
            // IsBudgetSelected through its setter, so loading a value that differs also reaches
            // UpdateBudgetSelection.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "IsBudgetSelected")
                {
                    UpdateBudgetSelection();
                }
            };
        }

        protected override void Validate()
        {
            ValidateBudget();
            ValidateValidFrom();
            ValidateValidTo();
            ValidateIsBudgetSelected();
            // The checks cover all seven property names, so any single change refreshes the errors
            // for all of them.
            ValidateState();
            ValidateBudgetStatus();
            ValidateBudgetStatusAsEnum();
        }

        private void ValidateBudget()
        {
            string error = null;
            SetValidationError("Budget", error);
        }

        private void ValidateValidFrom()
        {
            string error = null;
            SetValidationError("ValidFrom", error);
        }

        private void ValidateValidTo()
        {
            string error = null;
            SetValidationError("ValidTo", error);
        }

        private void ValidateIsBudgetSelected()
        {
            string error = null;
            SetValidationError("IsBudgetSelected", error);
        }

        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            ValueStreamBudgetDialogProjectBudgetViewData viewDataObject = (ValueStreamBudgetDialogProjectBudgetViewData)viewData;
            this.Budget = viewDataObject.Budget;
            this.ValidFrom = viewDataObject.ValidFrom;
            this.ValidTo = viewDataObject.ValidTo;
            this.IsBudgetSelected = viewDataObject.IsBudgetSelected;
            // BudgetStatus is loaded last and goes through its setter, which also announces
            // BudgetStatusAsEnum. State is not part of this exchange.
            this.BudgetStatus = viewDataObject.BudgetStatus;
        }

        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            ValueStreamBudgetDialogProjectBudgetViewData viewDataObject = (ValueStreamBudgetDialogProjectBudgetViewData)viewData;
            viewDataObject.Budget = this.Budget;
            viewDataObject.ValidFrom = this.ValidFrom;
            viewDataObject.ValidTo = this.ValidTo;
            viewDataObject.IsBudgetSelected = this.IsBudgetSelected;
            viewDataObject.BudgetStatus = this.BudgetStatus;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Will run when the IsBudgetSelected property changes
        /// </summary>
        private void UpdateBudgetSelection()
        {
            // First case: this entry belongs to a project view model whose own parent is the
            // dialog, and the dialog then updates its value stream budgets.
            ValueStreamBudgetDialogProjectViewModel svm = ParentViewModel as ValueStreamBudgetDialogProjectViewModel;

            if (svm != null)
            {
                ValueStreamBudgetDialogViewModel dialogModel = svm.ParentViewModel as ValueStreamBudgetDialogViewModel;

                if (dialogModel != null)
                {
                    dialogModel.ExecuteUpdateValueStreamBudgets(this);
                }
            }

            // Second case, checked independently of the first: the entry's parent is the dialog
            // itself, which then updates its project budgets. Each call passes this entry, so the
            // dialog knows which one changed.
            ValueStreamBudgetDialogViewModel model = ParentViewModel as ValueStreamBudgetDialogViewModel;
            if (model != null)
            {
                model.ExecuteUpdateProjectBudgets(this);
            }
        }

        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.ValueStreamProjectBudgetStatus _state;
        public ValueStreamProjectBudgetStatus State
        {
            get { return _state; }
            set
            {
                // Unlike the other setters, this one does not call Validate; it only stores the
                // value and notifies.
                if (value != _state)
                {
                    _state = value;
                    FirePropertyChanged("State");
                }
            }
        }
        private void ValidateState()
        {
            string error = null;
            SetValidationError("State", error);
        }

        private long _budgetStatus;
        public long BudgetStatus
        {
            get
            {
                return _budgetStatus;
            }
            set
            {
                if (_budgetStatus != value)
                {
                    _budgetStatus = value;
                    // The enum view is announced before Validate and before BudgetStatus itself,
                    // so listeners to BudgetStatusAsEnum hear of the change even though only the
                    // long field changed.
                    FirePropertyChanged("BudgetStatusAsEnum");
                    Validate();
                    FirePropertyChanged("BudgetStatus");
                }
            }
        }

        private void ValidateBudgetStatus()
        {
            string error = null;
            SetValidationError("BudgetStatus", error);
        }

        public ValueStreamProjectBudgetStatus BudgetStatusAsEnum
        {
            get
            {
                // This is a plain cast of the stored long. For example, a BudgetStatus of 2 reads
                // as the enum member whose underlying value is 2, or as an unnamed enum value if
                // no member has it.
                return
                    (ValueStreamProjectBudgetStatus)this.BudgetStatus;
            }
            set
            {
                // Enum writes are routed through BudgetStatus, so the equality check, validation
                // and both notifications apply to them too.
                this.BudgetStatus = (long)value;
            }
        }

        private void ValidateBudgetStatusAsEnum()
        {
            string error = null;
            SetValidationError("BudgetStatusAsEnum", error);
        }

    
    }
}
