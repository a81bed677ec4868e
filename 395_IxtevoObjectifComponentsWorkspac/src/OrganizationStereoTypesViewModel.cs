/*
 * Keeps an organization's list of system stereotype view models behind a read-only observable view
 * and loads it from OrganizationStereoTypesViewData. Items enter through CreateItemInStereoTypes
 * or the framework's AddChild, and GetChildren reports them back. After each load,
 * CopyFromViewData calls SelectDetailViewModel so that the list item whose EntityId matches the
 * detail model becomes the selected one.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    [ViewModel(typeof(OrganizationStereoTypesViewData))]
    public class OrganizationStereoTypesViewModel : ViewModel
    {
        /// <summary>
        /// Detail model whose EntityId SelectDetailViewModel looks for in the list; while it is
        /// null, no item is reselected after a load.
        /// </summary>
        private StereoTypeDetailViewModel _selectedStereoTypeDetails;
        public StereoTypeDetailViewModel SelectedStereoTypeDetails
        {
            get
            {
                return _selectedStereoTypeDetails;
            }
            set
            {
                if (_selectedStereoTypeDetails != value)
                {
                    _selectedStereoTypeDetails = value;
                    FirePropertyChanged("SelectedStereoTypeDetails");
                }
            }
        }
        private readonly ViewModelCollection<SystemStereoTypeViewModel> _stereoTypes = new ViewModelCollection<SystemStereoTypeViewModel>();

        public OrganizationStereoTypesViewModel()
        {
            StereoTypes = new ReadOnlyObservableCollection<SystemStereoTypeViewModel>(_stereoTypes);
        }

        public ReadOnlyObservableCollection<SystemStereoTypeViewModel> StereoTypes { get; private set; }

        /// <summary>
        /// With localInitialization true, the item is built here and initialized with this model's
        /// EntityId and this model as parent; otherwise ViewModelService creates it. Both paths
        /// append it and return it.
        /// </summary>
        public SystemStereoTypeViewModel CreateItemInStereoTypes(bool localInitialization)
        {
            SystemStereoTypeViewModel item;
            if (localInitialization)
            {
                item = new SystemStereoTypeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<SystemStereoTypeViewModel>(this);
            }

            _stereoTypes.Add(this, item);
            return item;
        }
        public void RemoveItemFromStereoTypes(SystemStereoTypeViewModel item)
        {
            _stereoTypes.Remove(item);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_stereoTypes);
            return children;
        }

        /// <summary>
        /// Only "StereoTypes" is handled here and any other name goes to the base class, but the
        /// child gets this model as parent in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "StereoTypes")
            {
                _stereoTypes.Add((SystemStereoTypeViewModel)(childViewModel));
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (OrganizationStereoTypesViewData)viewData;
            // The list is refilled first, so the reselection below searches the refreshed items.
            _stereoTypes.CopyFromViewDataCollection(this, data.StereoTypes);
            SelectDetailViewModel(_stereoTypes);
        }

        /// <summary>
        /// Does nothing when no detail model is set, when no item has an equal non-null EntityId,
        /// or when the match is already selected. Otherwise it clears IsSelected on each child that
        /// GetSelectedChildren(true) returns, casting each one to SystemStereoTypeViewModel, and
        /// then selects the first match.
        /// </summary>
        internal void SelectDetailViewModel(ViewModelCollection<SystemStereoTypeViewModel> stereoTypes)
        {
            if (SelectedStereoTypeDetails != null)
            {
                var selectedStereotype = stereoTypes.FirstOrDefault(s => s.EntityId != null && s.EntityId.Equals(SelectedStereoTypeDetails.EntityId));
                if (selectedStereotype != null && !selectedStereotype.IsSelected)
                {
                    foreach (var child in GetSelectedChildren(true))
                    {
                        ((SystemStereoTypeViewModel)child).IsSelected = false;
                    }
                    selectedStereotype.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Yields this model's own EntityId, or nothing while it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public override bool RefreshViewOnManualChildRefresh
        {
            get
            {
                return true;
            }
        }
    }
}
