/*
 * Provides two view models for a dialog that lists element states.
 * ElementStateFromProjectViewModel carries one state's name, and
 * SelectElementStatesFromProjectDialogModel holds a collection of them, exposed read-only as
 * States. The dialog model fills that collection from its view data, writes it back, and creates
 * or removes single items on request. Each of the two observes only its own entity id when that id
 * is set.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateFromProjectViewData))]
    public class ElementStateFromProjectViewModel : ValidatingViewModel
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
                // Equal text is a no-op; a real change reruns Validate before notifying.
                if (_name != value) 
                {
                    var oldElement__ = _name;
                    _name = value;

                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        protected override void Validate()
        {
            ValidateName();
        }

        ///<summary>Validates the Name property.</summary>
        private void ValidateName()
		{
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
		}

        /// <summary>
        /// The cast throws for any other view data type, and the assignment goes through the Name
        /// setter.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedViewData = (CoreViewDatas.ElementStateFromProjectViewData) viewData;
            Name = castedViewData.Name;
        }

        /// <summary>
        /// Writes only Name back into the state's view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((CoreViewDatas.ElementStateFromProjectViewData) viewData).Name = Name;
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }

    [ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementStatesFromProjectDialogData))]
    public class SelectElementStatesFromProjectDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing collection that owns the state children; States wraps it read-only in the
        /// constructor.
        /// </summary>
        private readonly ViewModelCollection<ElementStateFromProjectViewModel> _states = new ViewModelCollection<ElementStateFromProjectViewModel>();
        public ReadOnlyObservableCollection<ElementStateFromProjectViewModel> States { get; private set; }
        /// <summary>
        /// With localInitialization the child is built here with this dialog's EntityId as its id
        /// and this dialog as parent. Otherwise ViewModelService creates it. The new child is then
        /// appended.
        /// </summary>
        public ElementStateFromProjectViewModel CreateItemInStates(bool localInitialization)
        {
            ElementStateFromProjectViewModel createdViewModel;
            if (localInitialization)
            {
                createdViewModel = new ElementStateFromProjectViewModel();
                createdViewModel.InitNew(EntityId, this);
            }
            else
            {
                createdViewModel = ViewModelService.InitViewModel<ElementStateFromProjectViewModel>(this);
            }
            _states.Add(this, createdViewModel);
            return createdViewModel;
        }

        public SelectElementStatesFromProjectDialogModel()
        {
            States = new ReadOnlyObservableCollection<ElementStateFromProjectViewModel>(_states);
        }

        protected override void Validate()
        {
            ValidateStates();
        }

        ///<summary>Validates the States property.</summary>
        private void ValidateStates()
		{
            string errorMessage = null;
            SetValidationError("States", errorMessage);
		}

        /// <summary>
        /// Adds the state view models to the children returned by the base class.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            System.Collections.Generic.List<ViewModel> children = base.GetChildren();
            children.AddRange(_states);
            return children;
        }

        /// <summary>
        /// Only the name "States" is routed to _states, and the cast throws for other child types.
        /// Every child, routed or not, gets this dialog as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "States")
            {
                _states.Add((ElementStateFromProjectViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Rebuilds the states from the view data's collection, passing this dialog as their owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedViewData = (CoreViewDatas.SelectElementStatesFromProjectDialogData) viewData;
            _states.CopyFromViewDataCollection<CoreViewDatas.ElementStateFromProjectViewData>(this, castedViewData.States);
        }

        /// <summary>
        /// Replaces the view data's States with a collection built from the current children.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((CoreViewDatas.SelectElementStatesFromProjectDialogData) viewData).States = _states.GetViewDataCollection<CoreViewDatas.ElementStateFromProjectViewData>();
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Removes the item from the backing collection, and States reflects the removal.
        /// </summary>
        public void RemoveItemFromStates(ElementStateFromProjectViewModel item)
        {
           _states.Remove(item);
        }
    }
}
