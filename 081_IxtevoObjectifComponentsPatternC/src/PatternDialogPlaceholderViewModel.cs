/*
 * Holds one placeholder of a pattern dialog together with its candidate values, each a child
 * PatternDialogPlaceholderValueViewModel kept in a private collection and exposed read-only.
 * Loading from PatternDialogPlaceholderViewData fills the name, the obsolete flag and the values,
 * derives read-only state from the parent view model and selects a default value. It then trims
 * empty values and, when the placeholder is editable, leaves one value available for entry. Saving
 * writes the values back, drops those with empty text and marks exactly one remaining value as
 * default. HasMultipleValues tracks whether more than one value has text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(PatternDialogPlaceholderViewData))]
    public class PatternDialogPlaceholderViewModel : ValidatingViewModel
    {
        private bool _hasMultipleValues;
        private bool _isObsolete;
        private bool _isReadOnly;
        private string _name;
        private PatternDialogPlaceholderValueViewModel _selectedPlaceholderValueViewModel;

        /// <summary>
        /// Backing store for PlaceholderValues; children enter through AddChild,
        /// CreateItemInPlaceholderValues or the view data copy, and leave through
        /// RemoveItemFromPlaceholderValues and the trimming in ExtendPlaceholderValueCollection.
        /// </summary>
        private readonly ViewModelCollection<PatternDialogPlaceholderValueViewModel> _placeholderValues =
            new ViewModelCollection<PatternDialogPlaceholderValueViewModel>();

        public PatternDialogPlaceholderViewModel()
        {
            // The read-only wrapper reflects later changes to _placeholderValues, so bindings see
            // additions and removals without PlaceholderValues being reassigned.
            PlaceholderValues = new ReadOnlyObservableCollection<PatternDialogPlaceholderValueViewModel>(_placeholderValues);
        }

        public bool HasMultipleValues
        {
            get { return _hasMultipleValues; }
            set
            {
                if (_hasMultipleValues != value)
                {
                    _hasMultipleValues = value;
                    FirePropertyChanged("HasMultipleValues");
                }
            }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        public override bool IsValid
        {
            get
            {
                // Each read first calls PropagateDialogValidation and only then reports the base
                // result.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        public bool IsObsolete
        {
            get { return _isObsolete; }
            set
            {
                if (_isObsolete != value)
                {
                    _isObsolete = value;
                    Validate();
                    FirePropertyChanged("IsObsolete");
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public ReadOnlyObservableCollection<PatternDialogPlaceholderValueViewModel> PlaceholderValues { get; private set; }

        public PatternDialogPlaceholderValueViewModel SelectedPlaceholderValueViewModel
        {
            get { return _selectedPlaceholderValueViewModel; }
            set
            {
                if (_selectedPlaceholderValueViewModel != value)
                {
                    _selectedPlaceholderValueViewModel = value;
                    FirePropertyChanged("SelectedPlaceholderValueViewModel");
                }
            }
        }

        /// <summary>
        /// Determines whether the current instance is valid.
        /// The test is executed by recursively calling the IsValid property of the childviewmodels
        /// </summary>
        /// <value><c>true</c> if [self and childviewmodels are valid]; otherwise, <c>false</c>.</value>
        public bool SelfAndChildrenAreValid
        {
            // With no values this equals base.IsValid; otherwise every value must also report
            // SelfAndChildrenAreValid, which carries the check down through its own children.
            get { return base.IsValid && (!PlaceholderValues.Any() || PlaceholderValues.All(pv => pv.SelfAndChildrenAreValid)); }
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Values registered under the PlaceholderValues property go into the private
            // collection instead of the base bookkeeping; in both branches this view model becomes
            // the child's parent.
            if (propertyName == "PlaceholderValues")
            {
                _placeholderValues.Add((PatternDialogPlaceholderValueViewModel) childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var placeholderViewData = (PatternDialogPlaceholderViewData) viewData;
            Name = placeholderViewData.Name;
            IsObsolete = placeholderViewData.IsObsolete;
            _placeholderValues.CopyFromViewDataCollection(this, placeholderViewData.PlaceholderValues);

            // Read-only state is settled before ExtendPlaceholderValueCollection runs, because
            // that method removes every empty value and adds none when IsReadOnly is true.
            PropagateIsReadOnly();
            SetDefaultValueForPlaceholder();

            // Passing true removes all loaded empty values first, so an editable placeholder gets
            // a newly created value appended instead of reusing a loaded empty one.
            ExtendPlaceholderValueCollection(true);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var placeholderViewData = (PatternDialogPlaceholderViewData) viewData;
            placeholderViewData.Name = Name;
            placeholderViewData.IsObsolete = IsObsolete;
            placeholderViewData.PlaceholderValues = _placeholderValues.GetViewDataCollection<PatternDialogPlaceholderValueViewData>();
            // Empty values are removed before the default is chosen, so the default is picked only
            // among values that carry text.
            RemoveEmptyPlaceholderValuesForSave(placeholderViewData);
            UpdateDefaultValueForPlaceholder(placeholderViewData);
        }

        public PatternDialogPlaceholderValueViewModel CreateItemInPlaceholderValues(bool localInitialization)
        {
            PatternDialogPlaceholderValueViewModel viewModel;

            // Local initialization builds the child directly with this view model's EntityId and
            // itself as parent; otherwise the child comes from ViewModelService. Either way it is
            // appended and returned.
            if (localInitialization)
            {
                viewModel = new PatternDialogPlaceholderValueViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<PatternDialogPlaceholderValueViewModel>(this, 0, null);
            }
            _placeholderValues.Add(this, viewModel);
            return viewModel;
        }

        private void ExtendPlaceholderValueCollection(bool removePlaceholderValuesWithEmptyValue)
        {
            // Empty values are copied to a separate list so that removing them does not alter
            // _placeholderValues while the filter is still reading it.
            var emptyPlaceholderValueViewModels = new List<PatternDialogPlaceholderValueViewModel>(
                _placeholderValues.Where(v => string.IsNullOrEmpty(v.Value)));

            // On load, or whenever the placeholder is read-only, every empty value is removed and
            // the list is cleared, so the branch below sees none.
            if (removePlaceholderValuesWithEmptyValue || IsReadOnly)
            {
                emptyPlaceholderValueViewModels.ForEach(v => _placeholderValues.Remove(v));
                emptyPlaceholderValueViewModels.Clear();
            }

            if (!IsReadOnly)
            {
                // Trace for an editable placeholder holding a, empty, empty: with removal
                // requested, both empties go and a new value is created; without it, the first
                // empty is kept and only the second is removed. An editable placeholder thus keeps
                // exactly one of its existing empty values, or gains a new value when it had none.
                if (emptyPlaceholderValueViewModels.Count == 0)
                {
                    CreateItemInPlaceholderValues(true);
                }
                else
                {
                    for (var i = 1; i < emptyPlaceholderValueViewModels.Count; i++)
                    {
                        _placeholderValues.Remove(emptyPlaceholderValueViewModels.ElementAt(i));
                    }
                }
            }

            // Counts only values with text: a plus an empty entry gives false, while a, b plus an
            // empty entry gives true.
            HasMultipleValues = _placeholderValues.Count(i => !string.IsNullOrEmpty(i.Value)) > 1;
        }

        /// <summary>
        /// This variant keeps one existing empty value instead of removing all of them and creating
        /// a new one.
        /// </summary>
        public void ExtendPlaceholderValueCollection()
        {
            ExtendPlaceholderValueCollection(false);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Adding the values here lets traversals over GetChildren reach them alongside the
            // base children.
            children.AddRange(_placeholderValues.Cast<ViewModel>());
            return children;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void PropagateIsReadOnly()
        {
            // Without a parent that has an EntityId, IsReadOnly and the values' flags are left as
            // they are.
            if (ParentViewModel != null && ParentViewModel.EntityId != null)
            {
                // Read-only when the parent shows a revision or lacks write access; the result is
                // then pushed onto every value.
                IsReadOnly = ParentViewModel.IsRevisionViewModel || !ParentViewModel.HasWriteAccessKind;

                foreach (var placeholderValueViewModel in PlaceholderValues)
                {
                    placeholderValueViewModel.IsReadOnly = IsReadOnly;
                }
            }
        }

        private static void RemoveEmptyPlaceholderValuesForSave(PatternDialogPlaceholderViewData placeholderViewData)
        {
            // The empty entries are collected first so that Items is not modified while Where is
            // still enumerating it.
            var placeholderValuesClone = new List<PatternDialogPlaceholderValueViewData>(
                placeholderViewData.PlaceholderValues.Items.Where(p => string.IsNullOrEmpty(p.Value)));

            foreach (var emptyValue in placeholderValuesClone)
            {
                placeholderViewData.PlaceholderValues.Items.Remove(emptyValue);
            }
        }

        public void RemoveItemFromPlaceholderValues(PatternDialogPlaceholderValueViewModel item)
        {
            _placeholderValues.Remove(item);
        }

        private void SetDefaultValueForPlaceholder()
        {
            // Prefers the first value flagged IsDefault, falls back to the first value, and yields
            // null when there are none.
            SelectedPlaceholderValueViewModel = _placeholderValues.FirstOrDefault(i => i.IsDefault) ?? _placeholderValues.FirstOrDefault();
        }

        private void UpdateDefaultValueForPlaceholder(PatternDialogPlaceholderViewData patternDialogPlaceholderViewData)
        {
            var placeholderValues = patternDialogPlaceholderViewData.PlaceholderValues.Items;
            var placeholderValuesCount = placeholderValues.Count;

            // Zero values leave nothing to mark; a single value becomes the default regardless of
            // its earlier flag.
            switch (placeholderValuesCount)
            {
                case 0:
                    break;
                case 1:
                    placeholderValues.First().IsDefault = true;
                    break;
                default:
                    // With several values, all flags are cleared first so that exactly one ends up
                    // true.
                    foreach (var item in placeholderValues)
                    {
                        item.IsDefault = false;
                    }

                    // The match is by Value text, so with duplicate texts the first wins. If the
                    // selected value's text is absent from the saved items, for example because it
                    // was empty and stripped, the first item is used.
                    var defaultPlaceholderValue =
                        SelectedPlaceholderValueViewModel != null
                            ? placeholderValues.FirstOrDefault(i => i.Value == SelectedPlaceholderValueViewModel.Value)
                            : placeholderValues.First();

                    if (defaultPlaceholderValue == null)
                    {
                        defaultPlaceholderValue = placeholderValues.First();
                    }

                    defaultPlaceholderValue.IsDefault = true;
                    break;
            }
        }

        /// <summary>
        /// Every per-property check below passes a null message to SetValidationError.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidatePlaceholderValues();
            ValidateIsObsolete();
            ValidateSelectedPlaceholderValueViewModel();
            ValidateHasMultipleValues();
            ValidateIsReadOnly();
        }

        private void ValidateHasMultipleValues()
        {
            const string hasMultipleValues = null;
            SetValidationError("HasMultipleValues", hasMultipleValues);
        }

        private void ValidateIsObsolete()
        {
            const string isObsolete = null;
            SetValidationError("IsObsolete", isObsolete);
        }

        private void ValidateIsReadOnly()
        {
            const string isReadOnly = null;
            SetValidationError("IsReadOnly", isReadOnly);
        }

        private void ValidateName()
        {
            const string name = null;
            SetValidationError("Name", name);
        }

        private void ValidatePlaceholderValues()
        {
            const string placeholderValues = null;
            SetValidationError("PlaceholderValues", placeholderValues);
        }

        private void ValidateSelectedPlaceholderValueViewModel()
        {
            const string selectedPlaceholderValueViewModel = null;
            SetValidationError("SelectedPlaceholderValueViewModel", selectedPlaceholderValueViewModel);
        }
    }
}
