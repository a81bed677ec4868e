using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{/// <summary>
    /// Defines the UsersWorkloadViewModel class.
    /// The view model defines properties that contain information shown in the view. Some of the properties can be commands 
    /// users can invoke by interacting with the view. Most of these properties correspond 
    /// to properties in the view data returned at construction.
    /// </summary>
    public partial class UsersWorkloadViewModel
    {
        /// <summary>
        /// This is the only child collection. Users is a read-only view over it, and changes go
        /// through CreateItemInUsers or RemoveItemFromUsers.
        /// </summary>
        private readonly ViewModelCollection<UserWorkloadViewModel> _users = new ViewModelCollection<UserWorkloadViewModel>();
        /// <summary>
        /// The constructor here is public so that the framework can construct the view model.
        /// Initialization should occur inside the CopyFromViewData method, NOT in the constructor.
        /// </summary>
        public UsersWorkloadViewModel()
        {
            // The wrapper is created once and tracks _users, so bindings see later changes without
            // the property being reset.
            Users = new ReadOnlyObservableCollection<UserWorkloadViewModel>(_users);
        }

        /// <summary>
        /// A collection property containing view models of type UserWorkloadViewModel.
        /// </summary>
        public ReadOnlyObservableCollection<UserWorkloadViewModel> Users { get; private set; }

        /// <summary>
        /// This method creates an item for the collection.
        /// </summary>
        /// <param name="localInitialization">Flag deciding whether the initialization occurs locally or needs to fetch data from the client.</param>
        /// <returns>The instance of the newly created view model.</returns>
        public UserWorkloadViewModel CreateItemInUsers(bool localInitialization)
        {
            UserWorkloadViewModel newItem;
            // True builds the item here under this entity's id. False has the view model service
            // initialise it with this as parent.
            if (localInitialization)
            {
                newItem = new UserWorkloadViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<UserWorkloadViewModel>(this);
            }

            // Adding with this as owner attaches the new item to this view model.
            _users.Add(this, newItem);


            return newItem;
        }
        /// <summary>
        /// This method removes an item from the collection.
        /// </summary>
        /// <param name="item">Instance of the view model to be removed.</param>
        public void RemoveItemFromUsers(UserWorkloadViewModel item)
        {
            _users.Remove(item);

        }

        /// <summary>
        /// Method returning all child view models.
        /// </summary>
        /// <returns>All child view models. Includes collections and single child view models.</returns>
        protected override List<ViewModel> GetChildren()
        {
            // The base children come first, then the users, so any base-level children are not
            // lost.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_users.Cast<ViewModel>());
            return children;
        }
        
        /// <summary>
        /// Method adds a view model as a child to a collection.
        /// </summary>
        /// <param name="childViewModel">Child view model.</param>
        /// <param name="propertyName">Name of the collection the child belongs to.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only "Users" is handled here. Any other name goes to the base class, and the cast
            // throws if the child is not a UserWorkloadViewModel.
            if (propertyName == "Users")
            {
                _users.Add((UserWorkloadViewModel)childViewModel);
            }

            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent is set whichever branch took the child.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Method copies data from view data.
        /// </summary>
        /// <param name="viewData">View data the view model was created from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            UsersWorkloadViewData typedViewData = (UsersWorkloadViewData)viewData;

            /*
             * This section copies values from the view data to collections.
             */
            _users.CopyFromViewDataCollection(this, typedViewData.Users);

        }
        /// <summary>
        /// Returns the entity ids the view model is interested in
        /// </summary>
        /// <returns>A collection of entity ids the view model is interested in</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // With no entity, nothing is observed and the sequence is empty.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
