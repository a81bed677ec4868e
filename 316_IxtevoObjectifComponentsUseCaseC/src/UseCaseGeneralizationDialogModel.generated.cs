/*
 * Keeps the editable state of a use case generalization dialog: an element view model, note, name,
 * tab position settings and a read-only flag. CopyFromViewData fills these from
 * UseCaseGeneralizationDialogData through the setters, and CopyToViewData copies them back out.
 * Each setter that changes a value runs Validate before raising PropertyChanged. The element is
 * connected to the view model tree through the Element setter, AddChild and GetChildren, with this
 * dialog as its parent.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;
    
    /// <summary>
    /// Names UseCaseGeneralizationDialogData, the type both copy methods cast to; passing any other
    /// ViewData makes the cast throw InvalidCastException.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseGeneralizationDialogData))]
    public class UseCaseGeneralizationDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
        /// <summary>
        /// AddChild sets this field without passing through the setter, so in that path no
        /// validation or notification happens.
        /// </summary>
        private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel _element;

        private string _note;

        private string _name;

        private string _tabPositionSettings;

        private bool _isReadOnly;

        public UseCaseGeneralizationDialogModel()
        {
        }

        public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel Element
        {
            get
            {
                return this._element;
            }

            set
            {
                // Assigning the same instance again is ignored, so no event is raised.
                if (_element != value)
                {
                    this._element = value;

                    // A null element is kept; only a non-null element is attached to this dialog
                    // as parent.
                    if (this._element != null)
                    {
                        _element.SetParentViewModel(this);
                    }

                    // Errors are refreshed before "Element" is announced, so handlers see the
                    // current validation state.
                    this.Validate();
                    this.FirePropertyChanged("Element");
                }
            }
        }

        /// <summary>
        /// Calls each property validator in turn, and every one passes a null message for its
        /// property name.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateElement();
            this.ValidateNote();
            this.ValidateName();
            this.ValidateTabPositionSettings();
            this.ValidateIsReadOnly();
        }

        private void ValidateElement()
        {
            string errorMessage = null;
            this.SetValidationError("Element", errorMessage);
        }

        /// <summary>
        /// Adds the element to the end of the base class's child list.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();

            list.Add(this._element);

            return list;
        }

        /// <summary>
        /// The "Element" name replaces the field directly; other names go to the base class. Either
        /// way, the child gets this dialog as parent afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                this._element = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Values go through the setters, so only changed values cause Validate and
        /// PropertyChanged. IsReadOnly is left untouched by loading.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            UseCaseGeneralizationDialogData typedViewData = (UseCaseGeneralizationDialogData)viewData;

            this.Note = typedViewData.Note;
            this.Name = typedViewData.Name;
            this.TabPositionSettings = typedViewData.TabPositionSettings;

            // A null element in the data clears Element; otherwise ViewModelFactory.GetOrCreate
            // supplies the view model for that element data.
            this.Element = typedViewData.Element != null ? ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel>(this, typedViewData.Element) : null;
        }

        /// <summary>
        /// Copies the same four values back; the element is stored as its ElementViewData, or null
        /// when Element is null.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            UseCaseGeneralizationDialogData typedViewData = (UseCaseGeneralizationDialogData)viewData;

            typedViewData.Note = this.Note;
            typedViewData.Name = this.Name;
            typedViewData.Element = this.Element != null ? this.Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>() : null;
            typedViewData.TabPositionSettings = this.TabPositionSettings;
        }

        /// <summary>
        /// Yields the dialog's own EntityId when it is set; otherwise the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        /// <summary>
        /// Note, Name and TabPositionSettings follow one pattern. Equal strings, compared by value,
        /// are ignored; a change is stored, revalidated and then announced under the property name.
        /// </summary>
        public string Note
        {
            get
            {
                return this._note;
            }

            set
            {
                if (this._note != value)
                {
                    var oldValue = this._note;
                    this._note = value;
                    this.Validate();
                    this.FirePropertyChanged("Note");
                }
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                if (this._name != value)
                {
                    var oldValue = this._name;
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }

        private void ValidateNote()
        {
            string errorMessage = null;
            this.SetValidationError("Note", errorMessage);
        }

        private void ValidateName()
        {
            string errorMessage = null;
            this.SetValidationError("Name", errorMessage);
        }

        public string TabPositionSettings
        {
            get
            {
                return this._tabPositionSettings;
            }

            set
            {
                if (this._tabPositionSettings != value)
                {
                    var oldValue = this._tabPositionSettings;
                    this._tabPositionSettings = value;
                    this.Validate();
                    this.FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string errorMessage = null;
            this.SetValidationError("TabPositionSettings", errorMessage);
        }

        /// <summary>
        /// This setter announces a change but does not call Validate.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }

            set
            {
                if (this._isReadOnly != value)
                {
                    this._isReadOnly = value;
                    this.FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string errorMessage = null;
            this.SetValidationError("IsReadOnly", errorMessage);
        }


    }
}
