/*
 * Backs a user board tile that shows organization resource planning as a list of data point view
 * models, filled from a UserBoardTileOrganizationResourcePlanningViewData. Points arrive through
 * AddChild, through CreateItemInOrganizationResourcePlanningDataPoints or through the collection
 * copy in CopyFromViewData. They are exposed through a read-only wrapper over the private
 * collection. MinValue and MaxValue are computed on each read from the points' free capacity, and
 * CopyFromViewData announces them after the copy because they have no setters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(UserBoardTileOrganizationResourcePlanningViewData))]
    public class UserBoardTileOrganizationResourcePlanningViewModel : ViewModel
    {
        public UserBoardTileOrganizationResourcePlanningViewModel()
        {
            // The private collection already exists because field initializers run before this
            // body; the wrapper shows each change to it.
            OrganizationResourcePlanningDataPoints = new ReadOnlyObservableCollection<OrganizationResourcePlanningDataPointViewModel>(_organizationResourcePlanningDataPoints);
        }

        public ReadOnlyObservableCollection<OrganizationResourcePlanningDataPointViewModel> OrganizationResourcePlanningDataPoints { get; private set; }

        /// <summary>
        /// With localInitialization true, the item is built here and bound to this tile's EntityId
        /// with this tile as parent; with false, ViewModelService.InitViewModel creates it. Either
        /// way it is added and returned.
        /// </summary>
        public OrganizationResourcePlanningDataPointViewModel CreateItemInOrganizationResourcePlanningDataPoints(bool localInitialization)
        {
            var item = localInitialization ? new OrganizationResourcePlanningDataPointViewModel() : ViewModelService.InitViewModel<OrganizationResourcePlanningDataPointViewModel>(this);
            if (localInitialization)
                item.InitNew(EntityId, this);
            _organizationResourcePlanningDataPoints.Add(this, item);
            return item;
        }

        public void RemoveItemFromOrganizationResourcePlanningDataPoints(OrganizationResourcePlanningDataPointViewModel item)
        {
            _organizationResourcePlanningDataPoints.Remove(item);
        }

        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            list.AddRange(_organizationResourcePlanningDataPoints.Cast<ViewModel>());
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // A child for the data point property must be a data point view model, or the cast
                // throws InvalidCastException.
                case nameof(OrganizationResourcePlanningDataPoints):
                    _organizationResourcePlanningDataPoints.Add((OrganizationResourcePlanningDataPointViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Runs after both branches, so every routed child gets this tile as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (UserBoardTileOrganizationResourcePlanningViewData)viewData;
            _organizationResourcePlanningDataPoints.CopyFromViewDataCollection(this, viewDataTyped.OrganizationResourcePlanningDataPoints);
            // Raised after the copy so readers get bounds computed from the new points.
            FirePropertyChanged(nameof(MinValue));
            FirePropertyChanged(nameof(MaxValue));
        }

        /// <summary>
        /// Yields EntityId only when it is set; otherwise the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        private readonly ViewModelCollection<OrganizationResourcePlanningDataPointViewModel> _organizationResourcePlanningDataPoints = new ViewModelCollection<OrganizationResourcePlanningDataPointViewModel>();

        public double MinValue
        {
            get
            {
                // Handles an empty list up front, because Enumerable.Min throws on an empty
                // sequence.
                if (OrganizationResourcePlanningDataPoints.Count == 0)
                    return 0;
                // Clamped to at most 0, so the range always includes zero; free capacities 5, -3
                // and 12 give -3, while 5 and 12 give 0.
                return Math.Min(OrganizationResourcePlanningDataPoints.Min(dp => dp.FreeCapacityWorkingTime), 0);
            }
        }

        public double MaxValue
        {
            get
            {
                if (OrganizationResourcePlanningDataPoints.Count == 0)
                    return 0;
                // Clamped to at least 0; free capacities 5, -3 and 12 give 12, and a list of only
                // negative values gives 0.
                return Math.Max(OrganizationResourcePlanningDataPoints.Max(dp => dp.FreeCapacityWorkingTime), 0);
            }
        }
    }
}
