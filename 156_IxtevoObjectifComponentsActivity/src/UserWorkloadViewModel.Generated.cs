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
    /// Defines the UserWorkloadViewModel class.
    /// The view model defines properties that contain information shown in the view. Some of the properties can be commands 
    /// users can invoke by interacting with the view. Most of these properties correspond 
    /// to properties in the view data returned at construction.
    /// </summary>
    public partial class UserWorkloadViewModel
    {
        /// <summary>
        /// ProjectUsers holds the per-project workload and ResourceWorkloadsPerDay the per-day
        /// workload. Both are exposed only through the read-only wrappers below.
        /// </summary>
        private readonly ViewModelCollection<ProjectResourceWorkloadViewModel> _projectUsers = new ViewModelCollection<ProjectResourceWorkloadViewModel>();
        private readonly ViewModelCollection<ResourceWorkloadPerDayViewModel> _resourceWorkloadsPerDay = new ViewModelCollection<ResourceWorkloadPerDayViewModel>();
        /// <summary>
        /// The constructor here is public so that the framework can construct the view model.
        /// Initialization should occur inside the CopyFromViewData method, NOT in the constructor.
        /// </summary>
        public UserWorkloadViewModel()
        {
            // Both wrappers are created once and track the private collections, so neither
            // property is ever reassigned after construction.
            ProjectUsers = new ReadOnlyObservableCollection<ProjectResourceWorkloadViewModel>(_projectUsers);
            ResourceWorkloadsPerDay = new ReadOnlyObservableCollection<ResourceWorkloadPerDayViewModel>(_resourceWorkloadsPerDay);
        }

        #region ProjectUsers Methods

        /// <summary>
        /// A collection property containing view models of type ProjectResourceWorkloadViewModel.
        /// </summary>
        public ReadOnlyObservableCollection<ProjectResourceWorkloadViewModel> ProjectUsers { get; private set; }

        /// <summary>
        /// This method creates an item for the collection.
        /// </summary>
        /// <param name="localInitialization">Flag deciding whether the initialization occurs locally or needs to fetch data from the client.</param>
        /// <returns>The instance of the newly created view model.</returns>
        public ProjectResourceWorkloadViewModel CreateItemInProjectUsers(bool localInitialization)
        {
            ProjectResourceWorkloadViewModel newItem;
            // True builds the item locally under this entity's id. False defers to the view model
            // service with this as parent.
            if (localInitialization)
            {
                newItem = new ProjectResourceWorkloadViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ProjectResourceWorkloadViewModel>(this);
            }

            // Adding with this as owner attaches the new item to this user.
            _projectUsers.Add(this, newItem);


            return newItem;
        }
        /// <summary>
        /// This method removes an item from the collection.
        /// </summary>
        /// <param name="item">Instance of the view model to be removed.</param>
        public void RemoveItemFromProjectUsers(ProjectResourceWorkloadViewModel item)
        {
            _projectUsers.Remove(item);

        }
        #endregion 

        #region ResourceWorkloadsPerDay Methods

        /// <summary>
        /// A collection property containing view models of type ResourceWorkloadPerDayViewModel.
        /// </summary>
        public ReadOnlyObservableCollection<ResourceWorkloadPerDayViewModel> ResourceWorkloadsPerDay { get; private set; }

        /// <summary>
        /// This method creates an item for the collection.
        /// </summary>
        /// <param name="localInitialization">Flag deciding whether the initialization occurs locally or needs to fetch data from the client.</param>
        /// <returns>The instance of the newly created view model.</returns>
        public ResourceWorkloadPerDayViewModel CreateItemInResourceWorkloadsPerDay(bool localInitialization)
        {
            ResourceWorkloadPerDayViewModel newItem;
            // Same creation rule as for project items; either way the item ends up owned by this
            // user.
            if (localInitialization)
            {
                newItem = new ResourceWorkloadPerDayViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ResourceWorkloadPerDayViewModel>(this);
            }

            // Adding with this as owner attaches the new per-day item to this user.
            _resourceWorkloadsPerDay.Add(this, newItem);


            return newItem;
        }
        /// <summary>
        /// This method removes an item from the collection.
        /// </summary>
        /// <param name="item">Instance of the view model to be removed.</param>
        public void RemoveItemFromResourceWorkloadsPerDay(ResourceWorkloadPerDayViewModel item)
        {
            _resourceWorkloadsPerDay.Remove(item);

        }
        #endregion 

        /// <summary>
        /// Method returning all child view models.
        /// </summary>
        /// <returns>All child view models. Includes collections and single child view models.</returns>
        protected override List<ViewModel> GetChildren()
        {
            // Base children first, then project items, then per-day items.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_projectUsers.Cast<ViewModel>());
            children.AddRange(_resourceWorkloadsPerDay.Cast<ViewModel>());
            return children;
        }
        
        /// <summary>
        /// Method adds a view model as a child to a collection.
        /// </summary>
        /// <param name="childViewModel">Child view model.</param>
        /// <param name="propertyName">Name of the collection the child belongs to.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The names must match the collection property names exactly. Unknown names go to the
            // base class, and a child of the wrong type throws on the cast.
            if (propertyName == "ProjectUsers")
            {
                _projectUsers.Add((ProjectResourceWorkloadViewModel)childViewModel);
            }

            else if (propertyName == "ResourceWorkloadsPerDay")
            {
                _resourceWorkloadsPerDay.Add((ResourceWorkloadPerDayViewModel)childViewModel);
            }

            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Applies to every branch, so each child always knows its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Method copies data from view data.
        /// </summary>
        /// <param name="viewData">View data the view model was created from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            UserWorkloadViewData typedViewData = (UserWorkloadViewData)viewData;

            /*
             * This section copies values from the view data to collections.
             */
            _projectUsers.CopyFromViewDataCollection(this, typedViewData.ProjectUsers);
            // Both collections are copied with this as owner. No index by date is built here,
            // unlike the project tree view model.
            _resourceWorkloadsPerDay.CopyFromViewDataCollection(this, typedViewData.ResourceWorkloadsPerDay);

        }
        /// <summary>
        /// Returns the entity ids the view model is interested in
        /// </summary>
        /// <returns>A collection of entity ids the view model is interested in</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A view model with no entity yields no ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
