using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// ClassExtensionPoint Dialog
    /// </summary>
    [ViewModel(typeof(ClassExtensionPointDialogData))]
    public class ClassExtensionPointDialogModel : ValidatingViewModel
    {
        private string _name;
        private ElementViewModel _element;
        private readonly ViewModelCollection<ClassExtensionPointConstraintViewModel> _constraints = new ViewModelCollection<ClassExtensionPointConstraintViewModel>();
        private string _note;
        private string _tabPositionSettings;
        private bool _isReadOnly;

        /// <summary>
        /// Wraps the private list in a read-only view so callers go through CreateItemInConstraints
        /// and RemoveItemFromConstraints; ObserveChildren lets changes in the rows reach this
        /// model.
        /// </summary>
        public ClassExtensionPointDialogModel()
        {
            Constraints = new ReadOnlyObservableCollection<ClassExtensionPointConstraintViewModel>(_constraints);
            ObserveChildren(_constraints);
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // Setting the same value again neither revalidates nor raises a change
                // notification.
                if (_name != value)
                {
                    _name = value;
                    // Validate runs before FirePropertyChanged, so bindings that react to the
                    // change already see the new error state.
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Element
        /// </summary>
        public ElementViewModel Element
        {
            get => _element;
            set
            {
                // The new element is re-parented to this dialog; a null element is stored without
                // any parent call.
                if (_element != value)
                {
                    _element = value;
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Validate
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateElement();
            ValidateConstraints();
            ValidateNote();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// Validate property 'Name'
        /// </summary>
        private void ValidateName()
        {
            string error = null;
            // Both null and "" count as empty and set the localized error; a name of only spaces
            // passes.
            if (string.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_SemanticNameIsEmpty");
            }
            SetValidationError("Name", error);
        }

        /// <summary>
        /// Validate property 'Element'
        /// </summary>
        private void ValidateElement()
        {
            string error = null;
            SetValidationError("Element", error);
        }

        /// <summary>
        /// Get the children.
        /// </summary>
        /// <returns>A List containing the children of this view model.</returns>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            System.Collections.Generic.List<ViewModel> children = base.GetChildren();
            // _element is added even when null, so callers of GetChildren may receive a null
            // entry.
            children.Add(_element);
            children.AddRange(_constraints);
            return children;
        }

        /// <summary>
        /// Add a child view model.
        /// </summary>
        /// <param name="childViewModel">Child view model of type ViewModel.</param>
        /// <param name="propertyName">Name of the property.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name selects the slot; names not handled here go to the base class, and
            // every child is parented to this model.
            if (propertyName == "Element")
            {
                _element = (ElementViewModel)childViewModel;
            }
            else if (propertyName == "Constraints")
            {
                _constraints.Add((ClassExtensionPointConstraintViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var classExtensionPointDialogData = (ClassExtensionPointDialogData)viewData;
            // Each setter runs Validate, so validation runs several times while loading, and the
            // final state reflects all loaded values.
            Name = classExtensionPointDialogData.Name;
            Note = classExtensionPointDialogData.Note;
            TabPositionSettings = classExtensionPointDialogData.TabPositionSettings;
            Element = classExtensionPointDialogData.Element != null
                ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, classExtensionPointDialogData.Element)
                : null;
            // Constraints are loaded before the trim, so the trim sees the stored rows.
            _constraints.CopyFromViewDataCollection(this, classExtensionPointDialogData.Constraints);

            // Passing true drops every stored constraint with an empty Value and then adds exactly
            // one fresh empty row, so a loaded dialog always ends with a single entry row.
            ExtendConstraintsCollection(true);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var classExtensionPointDialogData = (ClassExtensionPointDialogData)viewData;
            classExtensionPointDialogData.Name = Name;
            classExtensionPointDialogData.Note = Note;
            classExtensionPointDialogData.Element = Element != null
                ? Element.GetViewData<CoreComponent.CoreViewDatas.ElementViewData>()
                : null;
            // The view data collection still holds the empty entry row at this point;
            // UpdateConstraintsForSave removes it afterwards.
            classExtensionPointDialogData.Constraints = _constraints.GetViewDataCollection<ClassExtensionPointConstraintViewData>();
            classExtensionPointDialogData.TabPositionSettings = TabPositionSettings;

            // This must run after Constraints is assigned, because it filters the collection that
            // was just written.
            UpdateConstraintsForSave(classExtensionPointDialogData);
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Collection property for 'Constraints'
        /// </summary>
        public ReadOnlyObservableCollection<ClassExtensionPointConstraintViewModel> Constraints { get; private set; }

        /// <summary>
        /// Create a new item to the 'Constraints' collection.
        /// </summary>
        /// <param name="localInitialization">True, if the properties are initialized locally, false if they are initialized on the server, default is false.</param>
        public ClassExtensionPointConstraintViewModel CreateItemInConstraints(bool localInitialization)
        {
            ClassExtensionPointConstraintViewModel classExtensionPointConstraintViewModel;
            // True builds and initializes the row here with this model's EntityId; false asks
            // ViewModelService to initialize it.
            if (localInitialization)
            {
                classExtensionPointConstraintViewModel = new ClassExtensionPointConstraintViewModel();
                classExtensionPointConstraintViewModel.InitNew(EntityId, this);
            }
            else
            {
                classExtensionPointConstraintViewModel = ViewModelService.InitViewModel<ClassExtensionPointConstraintViewModel>(this);
            }
            _constraints.Add(this, classExtensionPointConstraintViewModel);
            return classExtensionPointConstraintViewModel;
        }

        /// <summary>
        /// Removes the specified item from the collection of 'Constraints' in the view model.
        /// </summary>
        /// <param name="item">Item that should be removed from the collection.</param>
        public void RemoveItemFromConstraints(ClassExtensionPointConstraintViewModel item)
        {
            _constraints.Remove(item);
        }

        /// <summary>
        /// Keeps the existing empty rows, then tops up to or trims down to exactly one.
        /// </summary>
        internal void ExtendConstraintsCollection()
        {
            ExtendConstraintsCollection(false);
        }

        /// <summary>
        /// Make sure at least one item exists (add if needed) and trim collection
        /// so there are no more than one element with empty values.
        /// </summary>
        /// <param name="removeConstraintsWithEmptyValue">If this parameter is true
        /// all constraints with empty values will be deleted from the collection.</param>
        private void ExtendConstraintsCollection(bool removeConstraintsWithEmptyValue)
        {
            var constraintsWithEmptyValue = new System.Collections.Generic.List<ClassExtensionPointConstraintViewModel>();
            // The matches are first copied into a list, because removing from _constraints while
            // enumerating the Where query would break the enumeration.
            foreach (var constraintViewModel in _constraints.Where(p => string.IsNullOrEmpty(p.Value)))
            {
                constraintsWithEmptyValue.Add(constraintViewModel);
            }

            if (removeConstraintsWithEmptyValue)
            {
                foreach (var item in constraintsWithEmptyValue)
                {
                    _constraints.Remove(item);
                }

                // After the clear the count is zero, so the next step always adds a new empty row.
                constraintsWithEmptyValue.Clear();
            }

            // If no empty row is left, a Recommended row with Value = "" is added. Example: with
            // three empty rows in non-removing mode, rows at index 1 and 2 are removed and only
            // the first stays.
            if (constraintsWithEmptyValue.Count == 0)
            {
                var newEntry = CreateItemInConstraints(true);
                newEntry.Kind = ClassExtensionPointConstraintKind.Recommended;
                newEntry.Value = string.Empty;
            }
            else
            {
                for (var i = 1; i < constraintsWithEmptyValue.Count; i++)
                {
                    _constraints.Remove(constraintsWithEmptyValue.ElementAt(i));
                }
            }
        }

        /// <summary>
        /// Make sure that there are no items with empty values in the Constraints property
        /// so the dialog does not show constraints that were added while the dialog was used 
        /// and OK was not pressed in the dialog.
        /// </summary>
        /// <param name="classExtensionPointDialogData">ClassExtensionPointDialogData instance that will be used for saving.</param>
        private void UpdateConstraintsForSave(ClassExtensionPointDialogData classExtensionPointDialogData)
        {
            // The matches are copied to a new list first, so removing from Items does not change
            // the sequence being enumerated.
            foreach (var itemData in new System.Collections.Generic.List<ClassExtensionPointConstraintViewData>(classExtensionPointDialogData.Constraints.Items.Where(p => string.IsNullOrEmpty(p.Value))))
            {
                classExtensionPointDialogData.Constraints.Items.Remove(itemData);
            }
        }

        /// <summary>
        /// Note
        /// </summary>
        public string Note
        {
            get => _note;
            set
            {
                if (_note != value)
                {
                    _note = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Validate property 'Note'
        /// </summary>
        private void ValidateNote()
        {
            string error = null;
            SetValidationError("Note", error);
        }

        /// <summary>
        /// TabPositionSettings
        /// </summary>
        public string TabPositionSettings
        {
            get => _tabPositionSettings;
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Validate property 'TabPositionSettings'
        /// </summary>
        private void ValidateTabPositionSettings()
        {
            string error = null;
            SetValidationError("TabPositionSettings", error);
        }

        /// <summary>
        /// Validate property 'Constraints'
        /// </summary>
        private void ValidateConstraints()
        {
            string error = null;
            SetValidationError("Constraints", error);
        }

        /// <summary>
        /// IsReadOnly
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            // IsReadOnly skips Validate, unlike the other setters.
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Validate property 'IsReadOnly'
        /// </summary>
        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError("IsReadOnly", error);
        }
    }
}
