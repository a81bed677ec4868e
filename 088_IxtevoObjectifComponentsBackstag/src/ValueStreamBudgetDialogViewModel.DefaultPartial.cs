/*
 * Keeps two lists of budgets in step for a dialog: the value-stream budgets in Budgets and the
 * budgets of the assigned ValueStreamProject. Each item carries an amount, a date range, a
 * selection flag and a numeric BudgetStatus. CopyFromViewData loads the name, project and budgets,
 * then PaintValueStreamBudgets marks items whose amount and dates match across the two lists.
 * Selection changes go through ExecuteUpdateProjectBudgets and ExecuteUpdateValueStreamBudgets,
 * which reselect, restatus, add or remove project budgets by date overlap. The two total
 * checkboxes pass their state to the items through the PropertyChanged handler. All of these share
 * _canExecuteBudgetSelectionAction, which stays off until the first load completes and is switched
 * off while the two Execute methods run, so the changes they make do not set the handlers off
 * again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using log4net;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;


using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    public partial class ValueStreamBudgetDialogViewModel
    {
        private bool _isInitializing;
        /// <summary>
        /// Within this class the collection is changed only by CreateItemInBudgets,
        /// RemoveItemFromBudgets, AddChild and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ValueStreamBudgetDialogProjectBudgetViewModel> _budgets = new ViewModelCollection<ValueStreamBudgetDialogProjectBudgetViewModel>();

        public ValueStreamBudgetDialogViewModel()
        {
            // Budgets wraps this same collection, so items added to _budgets appear in it at once,
            // while callers cannot modify it through Budgets.
            Budgets = new ReadOnlyObservableCollection<ValueStreamBudgetDialogProjectBudgetViewModel>( _budgets );
            // Routes changes of the two total checkboxes to the methods that pass the new state on
            // to the individual items. Both methods return at once while
            // _canExecuteBudgetSelectionAction is false, which lets the other methods set these
            // totals without a cascade.
            this.PropertyChanged += (sender, e) => 
            {
                if (e.PropertyName == "IsTotalBudgetSelected")
                {
                    this.UpdateTotalBudgetSelection();
                }
                if (e.PropertyName == "IsTotalProjectBudgetSelected")
                {
                    this.UpdateTotalProjectBudgetSelection();
                }
            };
            ObserveChildren(_budgets);
        }

        public ReadOnlyObservableCollection<ValueStreamBudgetDialogProjectBudgetViewModel> Budgets { get; private set; }

        /// <summary>
        /// Adds a value-stream budget item and returns it. With localInitialization the item is
        /// built here and initialised with this view model's EntityId; otherwise ViewModelService
        /// creates it.
        /// </summary>
        public ValueStreamBudgetDialogProjectBudgetViewModel CreateItemInBudgets(bool localInitialization)
        {
            ValueStreamBudgetDialogProjectBudgetViewModel result;
            if (localInitialization)
            {
                result = new ValueStreamBudgetDialogProjectBudgetViewModel();
                result.InitNew(base.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ValueStreamBudgetDialogProjectBudgetViewModel>(this);
            }

            _budgets.Add(this, result);
            return result;
        }

        public void RemoveItemFromBudgets(ValueStreamBudgetDialogProjectBudgetViewModel item)
        {
            _budgets.Remove(item);
        }

        /// <summary>
        /// Runs every property validator. The setters of Name, ValueStreamProject and the two total
        /// flags call this on each change, and each validator here passes a null error for its
        /// property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateValueStreamProject();
            ValidateBudgets();
            ValidateIsReadOnly();
            ValidateIsTotalBudgetSelected();
            ValidateIsTotalProjectBudgetSelected();
            ValidateHasValueStreamAssignedBudgets();
        }

        private void ValidateName()
        {
            string validationError = null;
            

            SetValidationError("Name", validationError );
        }
        private void ValidateValueStreamProject()
        {
            string validationError = null;
            

            SetValidationError("ValueStreamProject", validationError );
        }
        private void ValidateBudgets()
        {
            string validationError = null;
            

            SetValidationError("Budgets", validationError );
        }
        /// <summary>
        /// The children are the base list plus the project view model and every value-stream
        /// budget.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add( _valueStreamProject );
            children.AddRange(_budgets.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Places a child by its property name: ValueStreamProject is assigned to the field
        /// directly, which bypasses the property setter with its validation and notification.
        /// Budgets appends to the collection, and any other name goes to the base class. The parent
        /// link is set for every child, whichever branch ran.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if(propertyName == "ValueStreamProject")
            {
                _valueStreamProject = (ValueStreamBudgetDialogProjectViewModel) childViewModel;
            }
            else if(propertyName == "Budgets")
            {
                _budgets.Add((ValueStreamBudgetDialogProjectBudgetViewModel) childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            
	           childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedViewData = (ValueStreamBudgetDialogViewData)viewData;
            // The guard stays off while data is copied, so the selection handlers ignore the flag
            // changes that PaintValueStreamBudgets makes. This is the first place in the class
            // that turns it on, and it does so only after painting.
            _canExecuteBudgetSelectionAction = false;
            
            Name = castedViewData.Name;
					// GetOrCreate is given the project's view data; a null project in the data
					// clears the property.
					ValueStreamProject = (castedViewData.ValueStreamProject != null)
						? ViewModelFactory.GetOrCreate<ValueStreamBudgetDialogProjectViewModel>(this, castedViewData.ValueStreamProject)
						: null;
					
					
            _budgets.CopyFromViewDataCollection(this, castedViewData.Budgets);
            // Painting must follow the budget copy, because it compares the freshly loaded
            // value-stream budgets with the project's budgets.
            PaintValueStreamBudgets();
            _canExecuteBudgetSelectionAction = true;
            // True only when the loaded data held at least one value-stream budget; nothing else
            // in this class sets it.
            HasValueStreamAssignedBudgets = Budgets.Count > 0;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var castedViewData = (ValueStreamBudgetDialogViewData)viewData;
            
            castedViewData.Name = this.Name;
					castedViewData.ValueStreamProject = (this.ValueStreamProject != null) 
						? this.ValueStreamProject.GetViewData<ValueStreamBudgetDialogProjectViewData>()
						: null;
    castedViewData.Budgets = _budgets.GetViewDataCollection<ValueStreamBudgetDialogProjectBudgetViewData>();
        }

        /// <summary>
        /// Yields this view model's EntityId when it has one, otherwise nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        /// <summary>
        /// Marks matches between value-stream and project budgets, where a match means equal
        /// Budget, ValidFrom and ValidTo. A value-stream budget that matches any project budget
        /// ends with status 4 and selected, and the matched project budget with status 5 and
        /// selected. A value-stream budget that matches none ends with status 6 and unselected.
        /// Example: a value-stream budget of 1000 for January–June, against project budgets of 1000
        /// for January–June and 500 for July–December, gives 4 and 5 for the pair, and the 500 item
        /// gets status 0. With no project nothing changes.
        /// </summary>
        public void PaintValueStreamBudgets()
        {
			// Turns false once the current value-stream budget has matched, so later non-matching
			// project budgets no longer set status 6 on it; it is reset for each value-stream
			// budget.
			bool checkProjectBudget = true;
			// Starts as every project budget. Matched ones are removed, and whatever remains is
			// reset to status 0 and unselected.
			var listing = new List<ValueStreamBudgetDialogProjectBudgetViewModel>();

			if (this.ValueStreamProject != null)
			{
			
				foreach (ValueStreamBudgetDialogProjectBudgetViewModel b in ValueStreamProject.Budgets)
				{
					listing.Add(b);
				}

				foreach (ValueStreamBudgetDialogProjectBudgetViewModel budget in Budgets)
				{
					// When the project has no budgets this loop never runs, so the value-stream
					// budget keeps its earlier status and selection.
					foreach (ValueStreamBudgetDialogProjectBudgetViewModel projectBudget in ValueStreamProject.Budgets)
					{
						if (projectBudget.Budget == budget.Budget &&
							projectBudget.ValidFrom == budget.ValidFrom &&
							projectBudget.ValidTo == budget.ValidTo)
						{
							budget.BudgetStatus = 4;
							budget.IsBudgetSelected = true;

							projectBudget.BudgetStatus = 5;
							projectBudget.IsBudgetSelected = true;

							checkProjectBudget = false;
							listing.Remove(projectBudget);
						}

						if (checkProjectBudget)
						{

							budget.BudgetStatus = 6;
							budget.IsBudgetSelected = false;

							checkProjectBudget = true;
						}
					}


					// listing is filled once, before the outer loop, and cleared below, so only
					// the first value-stream budget's pass resets anything here.
					foreach (ValueStreamBudgetDialogProjectBudgetViewModel nonMatch in listing)
					{
						nonMatch.BudgetStatus = 0;
						nonMatch.IsBudgetSelected = false;
					}

					checkProjectBudget = true;
					listing.Clear();
				}

				// The project total is recomputed from the items before the value-stream total is
				// derived.
				UpdateTotalBudgetCheckBoxes();

				// Ends true only if every value-stream budget is selected, and also for an empty
				// list; during CopyFromViewData the guard keeps its handler from changing the
				// items.
				IsTotalBudgetSelected = true;

				foreach (ValueStreamBudgetDialogProjectBudgetViewModel vs in Budgets)
				{
					if (!vs.IsBudgetSelected) IsTotalBudgetSelected = false;
				}
			}
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            set
            {
                if(_isReadOnly == value) return;

                _isReadOnly = value;
                FirePropertyChanged(nameof(IsReadOnly));
            }
        }

		/// <summary>
		/// Shared guard. It is false before the first load and while an Execute method runs, so the
		/// property changes those methods cause do not call them or the total handlers again.
		/// </summary>
		private bool _canExecuteBudgetSelectionAction = false;
		private bool _isReadOnly;
		/// <summary>
		/// Scratch flag whose meaning differs between the two Execute methods; whenever a method
		/// sets it, that method resets it to false before returning.
		/// </summary>
		private bool doesIdenticalProjectBudgetExist = false;
		/// <summary>
		/// The project budget picked for removal. It is not cleared after a removal, so it keeps
		/// its last value between calls.
		/// </summary>
		private ValueStreamBudgetDialogProjectBudgetViewModel ProjectBudgetSavedToDelete = null;
		/// <summary>
		/// ExecuteUpdateValueStreamBudgets removes the recorded item only when this is set, while
		/// the deselect path of ExecuteUpdateProjectBudgets removes it whether or not the flag is
		/// set.
		/// </summary>
		private bool isNewSavedBudget = false;

		/// <summary>
		/// Brings the project budgets in line after a value-stream budget's IsBudgetSelected
		/// changed. When it is selected, every project budget whose date range overlaps it is
		/// selected, and a project budget copying its dates and amount is added unless one with
		/// equal dates and amount exists. When it is deselected, overlapping project budgets are
		/// unselected and then reselected with status 3 if a value-stream budget that is still
		/// selected overlaps them. A status 1 project budget that no selected value-stream budget
		/// overlaps is then removed.
		/// </summary>
		internal void ExecuteUpdateProjectBudgets(ValueStreamBudgetDialogProjectBudgetViewModel valueStreamBudget)
		{
			if (!_canExecuteBudgetSelectionAction) return;

			// The guard is dropped for the whole update, so the item and total changes below do
			// not call back into the selection methods; it is restored at the end.
			_canExecuteBudgetSelectionAction = false;

			if (valueStreamBudget.IsBudgetSelected)
			{

				// Without a project the selection cannot be mirrored, so it is undone and the view
				// model is marked clean.
				if (this.ValueStreamProject == null || this.ValueStreamProject.Budgets == null)
				{
					valueStreamBudget.IsBudgetSelected = false;
					IsDirty = false;
				}
				else
				{
					foreach (ValueStreamBudgetDialogProjectBudgetViewModel projectBudget in this.ValueStreamProject.Budgets)
					{

						// Overlap test between the two date ranges. The first four clauses catch
						// an end of one range lying inside the other. A relational comparison with
						// a null date is false for nullable values, so the later clauses let a
						// null ValidFrom or ValidTo act as an open end. Example: a value-stream
						// budget for March–May against a project budget for January–April passes
						// the first clause.
						if ((projectBudget.ValidFrom <= valueStreamBudget.ValidFrom &&
							valueStreamBudget.ValidFrom <= projectBudget.ValidTo
							)
							||
							(projectBudget.ValidFrom <= valueStreamBudget.ValidTo &&
							valueStreamBudget.ValidTo <= projectBudget.ValidTo
							)
							||
							(valueStreamBudget.ValidFrom <= projectBudget.ValidFrom &&
							projectBudget.ValidFrom <= valueStreamBudget.ValidTo
							)
							||
							(valueStreamBudget.ValidFrom <= projectBudget.ValidTo &&
							projectBudget.ValidTo <= valueStreamBudget.ValidTo)
							|| projectBudget.ValidFrom == null && valueStreamBudget.ValidFrom == null
							|| projectBudget.ValidTo == null && valueStreamBudget.ValidTo == null
							|| (valueStreamBudget.ValidFrom == null || projectBudget.ValidTo == null) && projectBudget.ValidFrom <= valueStreamBudget.ValidTo
							|| valueStreamBudget.ValidTo == null && valueStreamBudget.ValidFrom <= projectBudget.ValidFrom
							|| projectBudget.ValidFrom == null && valueStreamBudget.ValidFrom <= projectBudget.ValidTo
							|| valueStreamBudget.ValidFrom == null && valueStreamBudget.ValidTo == null)
						{

							// Equal dates and equal amount give status 5, equal dates with another
							// amount give 2, and any other overlap gives 3; all three leave the
							// project budget selected. Example: 800 for January–March against 1000
							// for January–March gives 2.
							if ((projectBudget.ValidFrom == valueStreamBudget.ValidFrom || projectBudget.ValidFrom == null && valueStreamBudget.ValidFrom == null)
								&& (projectBudget.ValidTo == valueStreamBudget.ValidTo || projectBudget.ValidTo == null && valueStreamBudget.ValidTo == null)
								&& projectBudget.Budget == valueStreamBudget.Budget)
							{
								projectBudget.BudgetStatus = 5;
								projectBudget.IsBudgetSelected = true;
							}
							else
							{

								if (Equals(projectBudget.ValidFrom, valueStreamBudget.ValidFrom) && Equals(valueStreamBudget.ValidTo, projectBudget.ValidTo) && projectBudget.Budget != valueStreamBudget.Budget)
								{
									projectBudget.BudgetStatus = 2;
								}
								else
								{
									projectBudget.BudgetStatus = 3;
								}
								projectBudget.IsBudgetSelected = true;

							}

						}

						// Recomputed for every project budget; because the guard is off, the total
						// handler does not react, so only the flag changes.
						IsTotalBudgetSelected = true;
						foreach (ValueStreamBudgetDialogProjectBudgetViewModel check in Budgets)
						{
							if (!check.IsBudgetSelected) IsTotalBudgetSelected = false;
						}

						UpdateTotalBudgetCheckBoxes();

						// Records whether some project budget already equals the value-stream
						// budget in dates and amount; if none does, a copy is added after the
						// loop.
						if (projectBudget.ValidFrom == valueStreamBudget.ValidFrom
							&& projectBudget.ValidTo == valueStreamBudget.ValidTo
							&& projectBudget.Budget == valueStreamBudget.Budget
						)
						{
							doesIdenticalProjectBudgetExist = true;
						}
					}
					if (!doesIdenticalProjectBudgetExist)
					{
						// The copy is created selected with status 1, and the deselect paths of
						// both Execute methods treat status 1 items as candidates for removal.
						var oSaveItemToAdd = this.ValueStreamProject.CreateItemInBudgets(true);

						oSaveItemToAdd.ValidFrom = valueStreamBudget.ValidFrom;
						oSaveItemToAdd.ValidTo = valueStreamBudget.ValidTo;
						oSaveItemToAdd.Budget = valueStreamBudget.Budget;

						oSaveItemToAdd.IsBudgetSelected = true;
						oSaveItemToAdd.BudgetStatus = 1;
					}
					doesIdenticalProjectBudgetExist = false;
				}
			}
			else if (this.ValueStreamProject == null || this.ValueStreamProject.Budgets == null)
			{
				IsTotalBudgetSelected = false;
			}
			else
			{
				// Deselect path. Unlike the selected path, the first two overlap clauses here also
				// require the project budget to be selected.
				IsTotalBudgetSelected = false;

				// ValueStreamProject is not null here; the branch above handles a missing
				// project.
				foreach (ValueStreamBudgetDialogProjectBudgetViewModel projectBudget in this.ValueStreamProject.Budgets)
				{
					if (((projectBudget.ValidFrom <= valueStreamBudget.ValidFrom || projectBudget.ValidFrom == null) &&
						(valueStreamBudget.ValidFrom <= projectBudget.ValidTo || projectBudget.ValidTo == null) &&
						projectBudget.IsBudgetSelected)
						||
						((projectBudget.ValidFrom <= valueStreamBudget.ValidTo || projectBudget.ValidFrom == null) &&
						(valueStreamBudget.ValidTo <= projectBudget.ValidTo || projectBudget.ValidTo == null) &&
						projectBudget.IsBudgetSelected)
						|| valueStreamBudget.ValidFrom == null &&
						valueStreamBudget.ValidTo >= projectBudget.ValidFrom
						|| valueStreamBudget.ValidTo == null &&
						valueStreamBudget.ValidFrom <= projectBudget.ValidFrom
						|| valueStreamBudget.ValidFrom <= projectBudget.ValidFrom &&
						projectBudget.ValidFrom <= valueStreamBudget.ValidTo
						|| valueStreamBudget.ValidFrom <= projectBudget.ValidTo &&
						projectBudget.ValidTo <= valueStreamBudget.ValidTo
						|| projectBudget.ValidFrom == null &&
						valueStreamBudget.ValidFrom <= projectBudget.ValidTo
						|| projectBudget.ValidFrom == null && valueStreamBudget.ValidFrom == null
						|| projectBudget.ValidTo == null &&
						projectBudget.ValidFrom <= valueStreamBudget.ValidTo
						|| projectBudget.ValidTo == null && valueStreamBudget.ValidTo == null
						|| valueStreamBudget.ValidFrom == null && valueStreamBudget.ValidTo == null)
					{

						// Each overlapping project budget is unselected, and its status is reset
						// to 0 unless it is 1 or 5, which the checks below still need. The inner
						// loop then reselects it with status 3 if a value-stream budget that is
						// still selected overlaps it.
						projectBudget.IsBudgetSelected = false;

						if (projectBudget.BudgetStatus != 1 && projectBudget.BudgetStatus != 5)
						{
							projectBudget.BudgetStatus = 0;
						}

						foreach (ValueStreamBudgetDialogProjectBudgetViewModel budget in this.Budgets)
						{
							if (projectBudget.ValidFrom <= budget.ValidFrom && budget.ValidFrom <= projectBudget.ValidTo && budget.IsBudgetSelected
								|| projectBudget.ValidFrom <= budget.ValidTo && budget.ValidTo <= projectBudget.ValidTo && budget.IsBudgetSelected
								|| budget.ValidFrom <= projectBudget.ValidFrom && projectBudget.ValidFrom <= budget.ValidTo && budget.IsBudgetSelected
								|| budget.ValidFrom <= projectBudget.ValidTo && projectBudget.ValidTo <= budget.ValidTo && budget.IsBudgetSelected
								|| projectBudget.ValidFrom == null && budget.ValidFrom <= projectBudget.ValidTo && budget.IsBudgetSelected
								|| projectBudget.ValidTo == null && projectBudget.ValidFrom <= budget.ValidTo && budget.IsBudgetSelected
								)
							{
								projectBudget.IsBudgetSelected = true;
								projectBudget.BudgetStatus = 3;
							}
						}
						// An item still at status 5 after the inner loop becomes a selected status
						// 3 item.
						if (projectBudget.BudgetStatus == 5)
						{
							projectBudget.BudgetStatus = 3;
							projectBudget.IsBudgetSelected = true;
						}
						// A status 1 item that no selected value-stream budget overlapped is
						// recorded for removal.
						if (projectBudget.BudgetStatus == 1)
						{
							ProjectBudgetSavedToDelete = projectBudget;
							isNewSavedBudget = true;
						}



					}
				}
				// This value is replaced when UpdateTotalBudgetCheckBoxes runs after the branch.
				IsTotalProjectBudgetSelected = true;
				// The removal happens after the loop over ValueStreamProject.Budgets, not inside
				// it.
				ValueStreamProject.RemoveItemFromBudgets(ProjectBudgetSavedToDelete);
				isNewSavedBudget = false;
			}
			// Every path recomputes the project total from the items and then re-enables the
			// guard.
			UpdateTotalBudgetCheckBoxes();
			_canExecuteBudgetSelectionAction = true;
		}
        /// <summary>
        /// Brings the value-stream budgets in line after a project budget's IsBudgetSelected
        /// changed. Selecting it sets status 3, ticks the project total when every project budget
        /// is selected, and marks the view model dirty. Deselecting it restores a status 3 item
        /// that has an exact twin among the value-stream budgets. Otherwise it unselects each
        /// value-stream budget that overlaps the item, re-evaluates the project budgets around each
        /// of them, and removes status 1 project budgets.
        /// </summary>
        internal void ExecuteUpdateValueStreamBudgets(ValueStreamBudgetDialogProjectBudgetViewModel projectBudget)
        {
            if (!_canExecuteBudgetSelectionAction) return;

            _canExecuteBudgetSelectionAction = false;

            if (projectBudget.IsBudgetSelected)
            {
                projectBudget.BudgetStatus = 3;

				// Here the flag means that every project budget is selected.
				doesIdenticalProjectBudgetExist = true;

				foreach (ValueStreamBudgetDialogProjectBudgetViewModel ValStreamBud in ValueStreamProject.Budgets)
				{
					if (!ValStreamBud.IsBudgetSelected)
					{
						doesIdenticalProjectBudgetExist = false;
					}
				}

				if (doesIdenticalProjectBudgetExist)
				{
					IsTotalProjectBudgetSelected = true;
				}
				doesIdenticalProjectBudgetExist = false;

                IsDirty = true;
            }
            else
            {
                // Status 1 items skip the status reset, so they can still be recognised for
                // removal below.
                if (projectBudget.BudgetStatus != 1)
                {
                    if (projectBudget.BudgetStatus == 3)
                    {
                        // When a value-stream budget has the same dates and amount, the item goes
                        // back to status 5 and both stay selected. The guard is restored before
                        // the early return; without that step every later selection change would
                        // be ignored.
                        foreach (ValueStreamBudgetDialogProjectBudgetViewModel check in Budgets)
                        {
                            if (Equals(check.ValidFrom, projectBudget.ValidFrom) &&
                                Equals(check.ValidTo, projectBudget.ValidTo))
                            {
                                if (check.Budget == projectBudget.Budget)
                                {
                                    projectBudget.BudgetStatus = 5;
                                    projectBudget.IsBudgetSelected = true;

                                    check.IsBudgetSelected = true;

                                    UpdateTotalBudgetCheckBoxes();
                                    _canExecuteBudgetSelectionAction = true;

                                    return;
                                }

                            }
                            // Runs for each value-stream budget that does not return early, so
                            // with no match the status ends at 0.
                            projectBudget.BudgetStatus = 0;
                        }
                    }

                    if (projectBudget.BudgetStatus == 2)
                    {
                        projectBudget.BudgetStatus = 0;
                    }
                }

                IsTotalProjectBudgetSelected = false;

                foreach (ValueStreamBudgetDialogProjectBudgetViewModel check in Budgets)
                {
                    // A status 1 item is removed after the loop, and the project total here is
                    // taken from the IsSelected flags of the project budgets.
                    if (projectBudget.BudgetStatus == 1)
                    {
                        doesIdenticalProjectBudgetExist = true;

						IsTotalProjectBudgetSelected = true;


						foreach (ValueStreamBudgetDialogProjectBudgetViewModel EvalProjBudget in ValueStreamProject.Budgets)
						{
							if (!EvalProjBudget.IsSelected)
							{
								IsTotalProjectBudgetSelected = false;
							}
						}

					}

					// Overlap test between check and the deselected project budget; only the first
					// two clauses also require check to be selected.
					if (((check.ValidFrom <= projectBudget.ValidFrom || check.ValidFrom == null) &&
						(projectBudget.ValidFrom <= check.ValidTo || check.ValidTo == null) &&
						check.IsBudgetSelected)
						||
						((check.ValidFrom <= projectBudget.ValidTo || check.ValidFrom == null) &&
						(projectBudget.ValidTo <= check.ValidTo || check.ValidTo == null) &&
						check.IsBudgetSelected)
						||
						projectBudget.ValidFrom <= check.ValidFrom && check.ValidFrom <= projectBudget.ValidTo
						||
						projectBudget.ValidFrom <= check.ValidTo && check.ValidTo <= projectBudget.ValidTo
						|| projectBudget.ValidFrom == null && check.ValidFrom <= projectBudget.ValidTo
						|| projectBudget.ValidTo == null && projectBudget.ValidFrom <= check.ValidTo
						)
					{
						IsTotalBudgetSelected = false;

						// Unselecting check affects every project budget it overlaps: each is
						// reset, then reselected with status 2 or 3 if another selected
						// value-stream budget still overlaps it, as in
						// ExecuteUpdateProjectBudgets.
						check.IsBudgetSelected = false;

						foreach (ValueStreamBudgetDialogProjectBudgetViewModel projectItem in ValueStreamProject.Budgets)
						{
							if (projectItem.ValidFrom <= check.ValidFrom && check.ValidFrom <= projectItem.ValidTo
								|| projectItem.ValidFrom <= check.ValidTo && check.ValidTo <= projectItem.ValidTo
								|| projectItem.ValidFrom == null && check.ValidFrom == null
								|| projectItem.ValidTo == null && check.ValidTo == null
								|| check.ValidFrom == null && check.ValidTo >= projectItem.ValidFrom
								|| check.ValidTo == null && check.ValidFrom <= projectItem.ValidFrom
								|| check.ValidFrom <= projectItem.ValidFrom && projectItem.ValidFrom <= check.ValidTo
								|| check.ValidFrom <= projectItem.ValidTo && projectItem.ValidTo <= check.ValidTo
								|| projectItem.ValidFrom == null && check.ValidFrom <= projectItem.ValidTo
								|| projectItem.ValidTo == null && projectItem.ValidFrom <= check.ValidTo)
							{
								projectItem.IsBudgetSelected = false;

								if (projectItem.BudgetStatus != 1 && projectItem.BudgetStatus != 5)
								{
									projectItem.BudgetStatus = 0;
								}

								foreach (ValueStreamBudgetDialogProjectBudgetViewModel budget in Budgets)
								{
									if (projectItem.ValidFrom <= budget.ValidFrom && budget.ValidFrom <= projectItem.ValidTo && budget.IsBudgetSelected
										|| projectItem.ValidFrom <= budget.ValidTo && budget.ValidTo <= projectItem.ValidTo && budget.IsBudgetSelected
										|| budget.ValidFrom <= projectItem.ValidFrom && projectItem.ValidFrom <= budget.ValidTo && budget.IsBudgetSelected
										|| budget.ValidFrom <= projectItem.ValidTo && projectItem.ValidTo <= budget.ValidTo && budget.IsBudgetSelected
										|| projectItem.ValidFrom == null && budget.ValidFrom <= projectItem.ValidTo && budget.IsBudgetSelected
										|| projectItem.ValidTo == null && projectItem.ValidFrom <= budget.ValidTo && budget.IsBudgetSelected)
									{
										projectItem.IsBudgetSelected = true;

										if (Equals(projectItem.ValidFrom, budget.ValidFrom) && Equals(budget.ValidTo, projectItem.ValidTo) && projectItem.Budget != budget.Budget)
										{
											projectItem.BudgetStatus = 2;
											IsTotalProjectBudgetSelected = true;
										}
										else
										{
											projectItem.BudgetStatus = 3;
										}
									}
								}

								if (projectItem.BudgetStatus == 5)
								{
									projectItem.BudgetStatus = 3;
									projectItem.IsBudgetSelected = true;
								}
							}

							// check.IsBudgetSelected was set false above, so this reduces to a
							// status 1 item with the same dates as check.
							if (Equals(projectItem.ValidFrom, check.ValidFrom) && Equals(projectItem.ValidTo, check.ValidTo)
								&& (projectItem.BudgetStatus == 1 || check.IsBudgetSelected))
							{
								check.IsSelected = false;
								ProjectBudgetSavedToDelete = projectItem;
								isNewSavedBudget = true;
							}
						}

						// The removal happens after the loop over the project budgets, not inside
						// it.
						if (isNewSavedBudget)
						{
							ValueStreamProject.RemoveItemFromBudgets(ProjectBudgetSavedToDelete);
							isNewSavedBudget = false;
						}
					}
                }

				// The deselected status 1 item itself is removed last.
				if (doesIdenticalProjectBudgetExist)
				{
					ValueStreamProject.RemoveItemFromBudgets(projectBudget);
				}
				doesIdenticalProjectBudgetExist = false;
			}
				

            UpdateTotalBudgetCheckBoxes();


            _canExecuteBudgetSelectionAction = true;
        }

        /// <summary>
        /// The project total becomes true only when the project has at least one budget, all of
        /// them are selected and none has status 5. Example: two selected items with statuses 3 and
        /// 5 give false.
        /// </summary>
        private void UpdateTotalBudgetCheckBoxes()
        {
            if (ValueStreamProject == null || ValueStreamProject.Budgets == null)
            {
                IsTotalProjectBudgetSelected = false;
                return;
            }

            IsTotalProjectBudgetSelected = true;

            foreach (ValueStreamBudgetDialogProjectBudgetViewModel checkAll in ValueStreamProject.Budgets)
            {
                if (!checkAll.IsBudgetSelected || checkAll.BudgetStatus == 5)
                {
                    IsTotalProjectBudgetSelected = false;
                }


            }

            if (ValueStreamProject.Budgets.Count == 0) IsTotalProjectBudgetSelected = false;
        }

        /// <summary>
        /// Passes the value-stream total on to every value-stream budget. Without a project the
        /// total is forced off and the view model marked clean; the nested handler call this causes
        /// finds the value already false and changes nothing.
        /// </summary>
        private void UpdateTotalBudgetSelection()
        {
			if (!_canExecuteBudgetSelectionAction) return;

			if (ValueStreamProject != null)
			{
				if (IsTotalBudgetSelected)
                {
                    foreach (ValueStreamBudgetDialogProjectBudgetViewModel budget in Budgets)
                    {
                        budget.IsBudgetSelected = true;
                    }
                }
                else
                {
                    foreach (ValueStreamBudgetDialogProjectBudgetViewModel budget in Budgets)
                    {
                        budget.IsBudgetSelected = false;
                    }
                }
			}
			else
			{
				IsTotalBudgetSelected = false;
				IsDirty = false;
				return;
			}
		}

        /// <summary>
        /// With no project the box is forced off.
        /// </summary>
        private void UpdateTotalProjectBudgetSelection()
        {
            if (!_canExecuteBudgetSelectionAction) return;

            if (ValueStreamProject == null || ValueStreamProject.Budgets == null)
            {
                IsTotalProjectBudgetSelected = false;
                return;
            }



			// Ticking the total selects every unselected project budget with status 3, and
			// unselects those at status 5, which UpdateTotalBudgetCheckBoxes does not count as
			// selected.
			if (IsTotalProjectBudgetSelected)
            {
                foreach (ValueStreamBudgetDialogProjectBudgetViewModel projectBudget in ValueStreamProject.Budgets)
                {
					if (!projectBudget.IsBudgetSelected)
					{
						projectBudget.BudgetStatus = 3;
						projectBudget.IsBudgetSelected = true;
					}
					else if (projectBudget.BudgetStatus == 5)
					{
						projectBudget.IsBudgetSelected = false;
					}
				}
            }
            else
            {


				// Unticking the total clears the selection of every value-stream and project
				// budget.
				foreach (ValueStreamBudgetDialogProjectBudgetViewModel budget in Budgets)
				{
					if (budget.IsBudgetSelected)
                    {
                        budget.IsBudgetSelected = false;
                    }
				}

				foreach (ValueStreamBudgetDialogProjectBudgetViewModel Projbudget in ValueStreamProject.Budgets)
				{
					if (Projbudget.IsBudgetSelected)
					{
						Projbudget.IsBudgetSelected = false;
					}
				}





				// The guard is dropped while the value-stream total is recomputed, so its handler
				// does not pass the new value back to the items. After the clearing above, the
				// total is true only when Budgets is empty.
				_canExecuteBudgetSelectionAction = false;

				IsTotalBudgetSelected = true;

				foreach (ValueStreamBudgetDialogProjectBudgetViewModel check in Budgets)
				{
					if (!check.IsBudgetSelected) IsTotalBudgetSelected = false;
				}

				_canExecuteBudgetSelectionAction = true;





			}
		}


        /// <summary>
        /// The setter validates and then raises PropertyChanged, which the constructor's handler
        /// routes to UpdateTotalBudgetSelection.
        /// </summary>
        public bool IsTotalBudgetSelected
        {
            get
            {
                return _isTotalBudgetSelected;
            }

            set
            {
                if(_isTotalBudgetSelected != value)
                {
                    var oldValue = _isTotalBudgetSelected;
                    _isTotalBudgetSelected = value;
                    Validate();
                    FirePropertyChanged( "IsTotalBudgetSelected" );
                }
            }
        }

        /// <summary>
        /// The setter validates and then raises PropertyChanged, which the constructor's handler
        /// routes to UpdateTotalProjectBudgetSelection.
        /// </summary>
        public bool IsTotalProjectBudgetSelected
        {
            get
            {
                return _isTotalProjectBudgetSelected;
            }

            set
            {
                if (_isTotalProjectBudgetSelected != value)
                {
                    var oldValue = _isTotalProjectBudgetSelected;
                    _isTotalProjectBudgetSelected = value;
                    Validate();
                    FirePropertyChanged("IsTotalProjectBudgetSelected");
                }
            }
        }

        private bool _isTotalBudgetSelected;
        private bool _isTotalProjectBudgetSelected;

        private void ValidateIsReadOnly()
        {
            string validationError = null;


            SetValidationError(nameof(IsReadOnly), validationError);
        }

        private void ValidateIsTotalBudgetSelected()
        {
            string validationError = null;


            SetValidationError(nameof(IsTotalBudgetSelected), validationError);
        }

        private void ValidateIsTotalProjectBudgetSelected()
        {
            string validationError = null;


            SetValidationError(nameof(IsTotalProjectBudgetSelected), validationError);
        }

        /// <summary>
        /// Raises PropertyChanged only on a real change, and unlike the total flags it runs no
        /// validation.
        /// </summary>
        public bool HasValueStreamAssignedBudgets
        {
            get
            {
                return _hasValueStreamAssignedBudgets;
            }

            set
            {
                if (_hasValueStreamAssignedBudgets == value) return;

                _hasValueStreamAssignedBudgets = value;
                FirePropertyChanged(nameof(HasValueStreamAssignedBudgets));
            }
        }
		public bool _hasValueStreamAssignedBudgets = false;

		private void ValidateHasValueStreamAssignedBudgets()
		{
			string validationError = null;


			SetValidationError(nameof(HasValueStreamAssignedBudgets), validationError);
		}
	}
}
