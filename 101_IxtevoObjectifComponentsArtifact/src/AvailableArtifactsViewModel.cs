using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels
{
    /// <summary>
    /// Top-level list of the artifacts that are available, each carrying its own forms. The list is
    /// its only own state.
    /// </summary>
    [ViewModel(typeof(AvailableArtifactsViewData))]
    public class AvailableArtifactsViewModel : ValidatingViewModel
    {
        public ReadOnlyObservableCollection<AvailableArtifactViewModel> AvailableArtifacts { get; private set; }

        /// <summary>
        /// With localInitialization the item is built here and given this list's EntityId.
        /// Otherwise ViewModelService creates it. Either way it is added with this list as owner.
        /// </summary>
        public AvailableArtifactViewModel CreateItemInAvailableArtifacts(bool localInitialization)
        {
            AvailableArtifactViewModel newItem;

            if (localInitialization)
            {
                newItem = new AvailableArtifactViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<AvailableArtifactViewModel>(this);
            }

            _availableArtifacts.Add(this, newItem);

            return newItem;
        }

        public void RemoveItemFromAvailableArtifacts(AvailableArtifactViewModel item)
        {
            // Only removes the item from the list. Its parent link is left as it was.
            _availableArtifacts.Remove(item);
        }
        
        /// <summary>
        /// This field initializer runs before the constructor body, so the collection exists when
        /// the constructor wraps it.
        /// </summary>
        private readonly ViewModelCollection<AvailableArtifactViewModel> _availableArtifacts =
            new ViewModelCollection<AvailableArtifactViewModel>();

        /// <summary>
        /// This constructor is used for the creation of the ViewModel from the
        /// ViewData.
        /// </summary>
        public AvailableArtifactsViewModel()
        {
            AvailableArtifacts = new ReadOnlyObservableCollection<AvailableArtifactViewModel>(_availableArtifacts);
        }

        /// <summary>
        /// Triggers the execution of the validation, can be used to
        /// generate validationErrors before Client and Server are communicating each other.
        /// It can be completed or replaced by overriding this method.
        /// </summary>
        protected override void Validate()
        {
            ValidateAvailableArtifacts();
        }
    
        private void ValidateAvailableArtifacts()
        {
            string result = null;
            SetValidationError("AvailableArtifacts", result);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            
            children.AddRange(_availableArtifacts.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Only the property name AvailableArtifacts is stored here. Other names go to the base
        /// class, and the parent is set in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "AvailableArtifacts")
                _availableArtifacts.Add((AvailableArtifactViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
        
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the properties of the corresponding ViewData to the ViewModel.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (AvailableArtifactsViewData)viewData;
            
            // Rebuilds the list from the server data, and each item copies its own forms.
            _availableArtifacts.CopyFromViewDataCollection(this, data.AvailableArtifacts);
        }

        /// <summary>
        /// Copies the properties of the ViewModel to the corresponding ViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (AvailableArtifactsViewData)viewData;
            
            // Sends the whole list back, with each item turned into its own ViewData.
            data.AvailableArtifacts = _availableArtifacts.GetViewDataCollection<AvailableArtifactViewData>();
        }

        /// <summary>
        /// Override this method to return the <see cref="EntityId"/> instances for entities that should be observed. 
        /// By default the <see cref="EntityId"/> of this instance is observed and you can continue returning them. 
        /// If this ViewModel contains collection of instances please make sure that the instances in the collection are observed also.
        /// </summary>
        /// <returns>The <see cref="EntityId"/> instances that should be observed.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this list's own id is observed. Each item reports its own ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }

        }
    }
}
