/*
 * Holds the root list of the stereotype tree and the detail item that is currently open. After
 * each load it re-marks the tree item matching that detail's EntityId as the single selected
 * child. Child stereotype nodes call SelectDetailViewModel for their own levels during their own
 * loads. GetSelectedStereoTypes walks the whole tree and collects every node whose selection flag
 * is exactly true.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;


namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	[ViewModel(typeof(SystemStereoTypesViewData))]
	public class SystemStereoTypesViewModel : ViewModel
	{
		private readonly ViewModelCollection<SystemStereoTypeViewModel> _stereoTypes = new ViewModelCollection<SystemStereoTypeViewModel>();
		private StereoTypeDetailViewModel _selectedStereoTypeDetails;

		public SystemStereoTypesViewModel()
		{
			StereoTypes = new ReadOnlyObservableCollection<SystemStereoTypeViewModel>(_stereoTypes);
		}


        public StereoTypeDetailViewModel SelectedStereoTypeDetails
        {
            get
            {
                return _selectedStereoTypeDetails;
            }
            set
            {
                // The comparison is by reference, so a different instance with the same content
                // still raises the change event.
                if (!ReferenceEquals(_selectedStereoTypeDetails, value))
                {
                    _selectedStereoTypeDetails = value;
                    FirePropertyChanged("SelectedStereoTypeDetails");
                }
            }
        }


        public ReadOnlyObservableCollection<SystemStereoTypeViewModel> StereoTypes { get; private set; }


		protected override System.Collections.Generic.List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// The top-level stereotypes are added to the base children so that framework walks
			// over children reach them.
			children.AddRange(_stereoTypes);
			return children;
		}


		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Children bound under "StereoTypes" go into the root collection. The cast throws for
			// any other type.
			if (propertyName == "StereoTypes")
			{
				_stereoTypes.Add((SystemStereoTypeViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (SystemStereoTypesViewData)viewData;

			_stereoTypes.CopyFromViewDataCollection(this, data.StereoTypes);
			// The top level is reselected only after syncing, so the search runs over the
			// refreshed items.
			SelectDetailViewModel(_stereoTypes);
		}


		internal void SelectDetailViewModel(ViewModelCollection<SystemStereoTypeViewModel> stereoTypes)
		{
			// Nothing happens when no detail is open.
			if (SelectedStereoTypeDetails != null)
			{
				// Items without an EntityId are skipped. Only the given collection is searched,
				// not its descendants.
				var selectedStereotypeVM = stereoTypes.FirstOrDefault(s => s.EntityId != null && s.EntityId.Equals(SelectedStereoTypeDetails.EntityId));

				// If the matching item is already selected, nothing changes, which avoids clearing
				// and setting the selection again on each load.
				if (selectedStereotypeVM != null && !selectedStereotypeVM.IsSelected)
				{
					// The selected children returned here are cleared first, so the matching item
					// ends up as the only selected one.
					foreach (SystemStereoTypeViewModel selectedChildVM in GetSelectedChildren(true))
					{
						selectedChildVM.IsSelected = false;
					}

					selectedStereotypeVM.IsSelected = true;
				}
			}
		}


		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

        internal System.Collections.Generic.List<SystemStereoTypeViewModel> GetSelectedStereoTypes()
        {
            return GetSelectedStereoTypes(StereoTypes);
        }

		/// <summary>
		/// The walk is depth-first with a parent listed before its descendants. For R=true with
		/// child C=true the result is [R, C].
		/// </summary>
		private static System.Collections.Generic.List<SystemStereoTypeViewModel> GetSelectedStereoTypes(
			System.Collections.Generic.IEnumerable<SystemStereoTypeViewModel> stereoTypes)
		{
			var selectedStereoTypes = new System.Collections.Generic.List<SystemStereoTypeViewModel>();

			foreach (SystemStereoTypeViewModel stereoTypeVM in stereoTypes)
			{
			    // Null, the partial state, is not counted, so a node that only has selected
			    // children is left out.
			    if (stereoTypeVM.StereoTypeIsSelected == true)
			    {
                    selectedStereoTypes.Add(stereoTypeVM);
                }

				// Descendants are searched whatever the node's own flag is, because a false or
				// null parent can still have true children.
				selectedStereoTypes.AddRange(GetSelectedStereoTypes(stereoTypeVM.SubStereoTypes));
			}

			return selectedStereoTypes;
		}


		public SystemStereoTypeViewModel CreateItemInStereoTypes(Boolean localInitialization)
		{
			SystemStereoTypeViewModel newCollectionItem;
			if (localInitialization)
			{
				newCollectionItem = new SystemStereoTypeViewModel();
				newCollectionItem.InitNew(EntityId, this);
			}
			else
			{
				newCollectionItem = ViewModelService.InitViewModel<SystemStereoTypeViewModel>(this);
			}
			_stereoTypes.Add(this, newCollectionItem);
			return newCollectionItem;
		}


		public void RemoveItemFromStereoTypes(SystemStereoTypeViewModel item)
		{
			_stereoTypes.Remove(item);
		}


		/// <summary>
		/// Always returns true.
		/// </summary>
		public override bool RefreshViewOnManualChildRefresh
		{
			get
			{
				return true;
			}
		}
	}
}
