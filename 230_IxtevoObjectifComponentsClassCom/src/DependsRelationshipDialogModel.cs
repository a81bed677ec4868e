/*
 * Edits a dependency relationship in a dialog: free-text constraints, a name, a note and tab
 * position settings, plus a child element model. Every setter except IsReadOnly reruns the full
 * validation and raises a change notice. The Element setter also links the child to this parent.
 * CopyFromViewData loads the four strings and the element through those setters, and
 * CopyToViewData writes the same five values back, taking the element's own view data. The element
 * is the only child this model reports or attaches itself.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// DependsRelationship Dialog
    /// </summary>
    [ViewModel(typeof(DependsRelationshipDialogData))]
    public class DependsRelationshipDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// The constraints are held as one string, not as a collection of child models.
        /// </summary>
        private string _constraints;
        private string _name;
        private ElementViewModel _element;
        private string _note;
        private string _tabPositionSettings;
        private bool _isReadOnly;

        /// <summary>
        /// Constraints
        /// </summary>
        public string Constraints
        {
            get => _constraints;
            set
            {
                // String != is an ordinal, case-sensitive comparison, so changing only letter case
                // counts as a change and triggers validation.
                if (_constraints != value)
                {
                    _constraints = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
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
                // This is a reference comparison, so assigning an equal but distinct element
                // instance still relinks, revalidates and notifies.
                if (_element != value)
                {
                    _element = value;
                    // Clearing to null skips the parent link but still revalidates and notifies.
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
            // All six validators report a null error, so nothing here is ever flagged.
            // ValidateIsReadOnly runs as part of this pass even though the IsReadOnly setter never
            // calls Validate.
            ValidateConstraints();
            ValidateName();
            ValidateElement();
            ValidateNote();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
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
        /// Validate property 'Name'
        /// </summary>
        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        /// <summary>
        /// Validate property 'ElementView'
        /// </summary>
        private void ValidateElementView()
        {
            string error = null;
            SetValidationError("ElementView", error);
        }

        /// <summary>
        /// Get the children.
        /// </summary>
        /// <returns>A List containing the children of this view model.</returns>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            System.Collections.Generic.List<ViewModel> children = base.GetChildren();
            // The field is added as it is, so the list holds a null entry when no element is set.
            children.Add(_element);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                // The field is stored directly, bypassing the setter, so there is no validation or
                // notice; the parent link below is applied to every child, including those passed
                // to the base class.
                _element = (ElementViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var dependsRelationshipDialogData = (DependsRelationshipDialogData)viewData;
            // Each assignment goes through its setter, and each one that changes a value runs the
            // full Validate. Example: data differing in all five values causes five validation
            // passes during one load.
            Constraints = dependsRelationshipDialogData.Constraints;
            Name = dependsRelationshipDialogData.Name;
            Note = dependsRelationshipDialogData.Note;
            TabPositionSettings = dependsRelationshipDialogData.TabPositionSettings;
            // A null element in the data clears Element instead of keeping the previous one.
            Element = dependsRelationshipDialogData.Element != null
                ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, dependsRelationshipDialogData.Element)
                : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var dependsRelationshipDialogData = (DependsRelationshipDialogData)viewData;
            dependsRelationshipDialogData.Constraints = Constraints;
            dependsRelationshipDialogData.Name = Name;
            dependsRelationshipDialogData.Note = Note;
            // The element is converted with its own GetViewData; with no element, null is written.
            dependsRelationshipDialogData.Element = Element != null
                ? Element.GetViewData<CoreComponent.CoreViewDatas.ElementViewData>()
                : null;
            dependsRelationshipDialogData.TabPositionSettings = TabPositionSettings;
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this model's id is observed; the element's id is not yielded here.
            if (EntityId != null)
            {
                yield return EntityId;
            }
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
        /// IsReadOnly
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                // A change to this flag notifies without revalidating.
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
