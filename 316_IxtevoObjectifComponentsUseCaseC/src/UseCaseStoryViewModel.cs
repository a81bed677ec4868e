/*
 * Represents one use case story: a name that must not be empty, a note, a UI selection flag, and a
 * list of relation models that assign use case flows to the story. The flow relations live in a
 * private collection that is exposed read-only and registered with the base class through
 * ObserveChildren. Relations are added through CreateItemInAssignedUseCaseFlows or AddChild and
 * synced from view data in CopyFromViewData. The name, note and relations round-trip through
 * UseCaseStoryViewData, while UiIsSelected stays in the model.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels

{
    [ViewModel(typeof(UseCaseStoryViewData))]
    public class UseCaseStoryViewModel : ValidatingViewModel
    {
        #region isSelected

        bool _UiIsSelected;
        public bool UiIsSelected
        {
            get { return _UiIsSelected; }
            // There is no equality check, so every assignment raises the change event, even for
            // the same value; the flag is not copied to or from view data.
            set
            {
                _UiIsSelected = value;
                FirePropertyChanged("UiIsSelected",false);
            }
        }
        #endregion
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


		private void ValidateName(){
			string validationError = null;
			// Null and empty names fail, but a name made only of spaces passes. For example,
			// setting Name to an empty string stores it, and then this method sets the localized
			// empty-name message for Name.
			if (string.IsNullOrEmpty(_name))
			{
				validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			SetValidationError("Name", validationError);
		}
		#endregion
        #region AssignedUseCaseFlows
        private readonly ViewModelCollection<UseCaseFlowRshpViewModel> _assignedUseCaseFlows = new ViewModelCollection<UseCaseFlowRshpViewModel>();
        public ReadOnlyObservableCollection<UseCaseFlowRshpViewModel> AssignedUseCaseFlows { get; private set; }

        public UseCaseFlowRshpViewModel CreateItemInAssignedUseCaseFlows(bool localInitialization)
        {
            UseCaseFlowRshpViewModel item;
            // When true, the relation is built here and initialised with this story's EntityId and
            // with this story as its parent; when false, ViewModelService builds and initialises
            // it.
            if (localInitialization)
            {
                item = new UseCaseFlowRshpViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<UseCaseFlowRshpViewModel>(this);
            }

            // Both paths end here, so the new relation is already in AssignedUseCaseFlows when it
            // is returned.
            _assignedUseCaseFlows.Add(this, item);
            return item;
        }

		public void RemoveItemFromAssignedUseCaseFlows(UseCaseFlowRshpViewModel item)
		{
            _assignedUseCaseFlows.Remove(item);
        }
        #endregion
        #endregion

        #region Constructor
        public UseCaseStoryViewModel()
        {
            // The read-only wrapper is built over the backing collection, so it reflects later
            // changes; ObserveChildren registers the same collection with the base class.
            AssignedUseCaseFlows = new ReadOnlyObservableCollection<UseCaseFlowRshpViewModel>(_assignedUseCaseFlows);
            ObserveChildren(_assignedUseCaseFlows);
        }
        #endregion

        #region Methods
        #region Validation
        protected override void Validate()
        {
            // Only ValidateName can produce an error; the other validators pass null.
            ValidateName();
            ValidateAssignedUseCaseFlows();
			ValidateNote();
			ValidateUiIsSelected();
        }


        private void ValidateAssignedUseCaseFlows()
        {
			string validationError = null;
            SetValidationError("AssignedUseCaseFlows", validationError);
        }
        #endregion
                
        #region ModelHandling
        #region Children
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.AddRange(_assignedUseCaseFlows);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "AssignedUseCaseFlows":
                    // Unlike CreateItemInAssignedUseCaseFlows, this uses the single-argument Add;
                    // the parent link is set after the switch.
                    _assignedUseCaseFlows.Add((UseCaseFlowRshpViewModel)childViewModel);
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
            var useCaseStoryViewData = (UseCaseStoryViewData)viewData;
			// Name and Note go through their setters, so a changed value revalidates and raises
			// its event before the relations are synced.
			Name = useCaseStoryViewData.Name;
			Note = useCaseStoryViewData.Note;
			_assignedUseCaseFlows.CopyFromViewDataCollection(this, useCaseStoryViewData.AssignedUseCaseFlows);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var useCaseStoryViewData = (UseCaseStoryViewData)viewData;
			useCaseStoryViewData.Name = Name;
			useCaseStoryViewData.Note = Note;
			// Relations are converted to UseCaseFlowRshpViewData; UiIsSelected has no counterpart
			// in the view data.
			useCaseStoryViewData.AssignedUseCaseFlows = _assignedUseCaseFlows.GetViewDataCollection<UseCaseFlowRshpViewData>();
        }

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
        #region isSelected
        private void ValidateUiIsSelected()
        {
			string validationError = null;
			SetValidationError("UiIsSelected", validationError);
        }
        #endregion

        /// <summary>
        /// Empties the whole AssignedUseCaseFlows collection, whatever flow each relation points
        /// to.
        /// </summary>
        internal void ClearAssignedAlternateFlows()
        {
            _assignedUseCaseFlows.Clear();
        }
    }
}
