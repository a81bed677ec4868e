/*
 * Holds the note, name and element of a decision-element dialog and moves them between an
 * ActivityDecisionElementDialogData and the view. CopyFromViewData loads the values through the
 * property setters, which rerun Validate and then raise a change notification, and CopyToViewData
 * writes the same three values back. None of the checks in Validate can produce an error, so an
 * empty or null Name is accepted. The element child is attached either through the Element setter
 * or through AddChild, and GetChildren lists it after the base class's children.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    [ViewModel(typeof(ActivityDecisionElementDialogData))]
    public class ActivityDecisionElementDialogModel : ValidatingViewModel
    {
        #region fields
        private string _note;
        private string _name;
        private ElementViewModel _element;
        #endregion fields

        #region constructor
        public ActivityDecisionElementDialogModel()
        {
        }
        #endregion constructor
        #region properties
        public string Note
        {
            get => _note;
            set
            {
                // An unchanged value returns early; otherwise Validate runs before the change is
                // announced.
                if (_note != value)
                {
                    _note = value;
                    Validate();
                    FirePropertyChanged(nameof(Note));
                }
            }
        }
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        public ElementViewModel Element
        {
            get => _element;
            set
            {
                // Reference comparison: assigning the same element instance again neither
                // revalidates nor notifies. A non-null element is made a child of this dialog.
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;
                    _element?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }
        #endregion properties

        #region methods
        protected override void Validate()
        {
            ValidateNote();
            ValidateName();
            ValidateElement();
        }
        private void ValidateNote()
        {
            string errorMessage = null;
            SetValidationError(nameof(Note), errorMessage);
        }
        private void ValidateName()
        {
            string errorMessage = null;
            // Always null, so Name carries no error from this check even when empty.
            SetValidationError(nameof(Name), errorMessage);
        }
        private void ValidateElement()
        {
            string errorMessage = null;
            SetValidationError(nameof(Element), errorMessage);
        }
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Added even when _element is null.
            children.Add(_element);
            return children;
        }
        /// <summary>
        /// The cast throws InvalidCastException if an "Element" child is not an ElementViewModel.
        /// The field is set directly, so no validation or notification happens here, but every
        /// child gets this model as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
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
            var castedData = (ActivityDecisionElementDialogData)viewData;
            Note = castedData.Note;
            Name = castedData.Name;
            // A null element in the data clears Element; otherwise the factory supplies one, with
            // this model passed as owner.
            Element = (castedData.Element != null) ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, castedData.Element) : null;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            var castedData = (ActivityDecisionElementDialogData)viewData;
            castedData.Note = Note;
            castedData.Name = Name;
            castedData.Element = (Element != null) ? Element.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>() : null;
        }
        /// <summary>
        /// Lazy iterator that yields EntityId once, or an empty sequence when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion methods

    }
}
