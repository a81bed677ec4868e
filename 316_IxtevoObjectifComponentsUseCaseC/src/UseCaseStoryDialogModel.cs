/*
 * Holds the editable values of a use case story dialog (a name, a note and an element state) and
 * maps them to and from UseCaseStoryDialogData. The element is the only child view model: both its
 * setter and AddChild make this dialog its parent, and GetChildren lists it. Each of the three
 * setters revalidates and raises a change event only when the value actually changes.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof(UseCaseStoryDialogData))]
    public class UseCaseStoryDialogModel : ValidatingViewModel
    {
        #region Properties
        #region Name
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
                    var oldValue = _name;
					_name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
		}
		#endregion

        #region Element
        private ElementStateViewModel _element;
        public ElementStateViewModel Element
        { 
		 get
            {
                return _element;
            }
			set
            {
                // Reference comparison; a new non-null element gets this dialog as its parent
                // before validation and notification.
                if (_element != value)
                {
					_element = value;
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
		}
        #endregion
        #endregion

        #region Methods
        #region Validation
        protected override void Validate()
        {
            ValidateName();
            ValidateElement();
			ValidateNote();
        }

        private void ValidateName()
        {
			string validationError = null;
            SetValidationError("Name", validationError);
        }
        
        private void ValidateElement()
        {
			string validationError = null;
            SetValidationError("Element", validationError);
        }
        #endregion
                
        #region ModelHandling
        #region Children
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.Add(_element);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Element":
                    // Stores the element directly in the field, so no validation or change event
                    // runs; the parent link is set below for every property name.
                    _element = (ElementStateViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            var useCaseStoryDialogData = (UseCaseStoryDialogData)viewData;
			// Name and Note are assigned before Element, each through its setter, so each changed
			// value triggers a full Validate.
			Name = useCaseStoryDialogData.Name;
			Note = useCaseStoryDialogData.Note;
			// A null element in the view data clears the property; otherwise the factory supplies
			// the element model for that data.
			Element = useCaseStoryDialogData.Element == null ? null : ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, useCaseStoryDialogData.Element);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var useCaseStoryDialogData = (UseCaseStoryDialogData)viewData;
			useCaseStoryDialogData.Name = Name;
			useCaseStoryDialogData.Note = Note;
			// The element is converted back to ElementStateViewData, or written as null when no
			// element is set.
			useCaseStoryDialogData.Element = Element == null ? null : Element.GetViewData<ElementStateViewData>();
        }

        /// <summary>
        /// Only the dialog's own id is observed, and only when it is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
        #endregion

        #region Note
        private string _note;
        public string Note
        { 
		 get
            {
                return _note;
            }
			set
            {
                if (_note != value)
                {
                    var oldValue = _note;
					_note = value;
                    Validate();
                    FirePropertyChanged("Note");
                }
            }
		}


		private void ValidateNote(){
			string validationError = null;
			SetValidationError("Note", validationError);
		}
		#endregion
	}
}
