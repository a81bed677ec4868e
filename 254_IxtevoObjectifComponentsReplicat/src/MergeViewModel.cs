/*
 * Is the top of the merge screen's view model tree: a list of MergeEntitiesViewModel items, each
 * holding one source and target pair. The list is rebuilt from a MergeViewData in CopyFromViewData
 * and turned back into a view data list in CopyToViewData, so items added locally reach the view
 * data only on that call. Validation covers the list as one property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using log4net;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	[ViewModel(typeof(MergeViewData))]
	public class MergeViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Exposed through the read-only MergeEntities wrapper; callers change it only through the
		/// Create and Remove methods.
		/// </summary>
		private readonly ViewModelCollection<MergeEntitiesViewModel> _mergeEntities = new ViewModelCollection<MergeEntitiesViewModel>();

		public MergeViewModel()
		{
			MergeEntities = new ReadOnlyObservableCollection<MergeEntitiesViewModel>(_mergeEntities);
		}

		public ReadOnlyObservableCollection<MergeEntitiesViewModel> MergeEntities { get; private set; }

		public MergeEntitiesViewModel CreateItemInMergeEntities(Boolean localInitialization)
		{
			MergeEntitiesViewModel item;
			// Locally created items get this view model's EntityId and this as parent; otherwise
			// the view model service creates the item.
			if (localInitialization)
			{
				item = new MergeEntitiesViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<MergeEntitiesViewModel>(this, 0, null);
			}
			_mergeEntities.Add(this, item);
			return item;
		}

		public void RemoveItemFromMergeEntities(MergeEntitiesViewModel item)
		{
			_mergeEntities.Remove(item);
		}

		protected override void Validate()
		{
			ValidateMergeEntities();
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			// Every merge pair is reported as a child, after the base class children.
			children.AddRange(_mergeEntities.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Only the MergeEntities name adds to the list; the parent link is set for every
			// child.
			switch (propertyName)
			{
				case "MergeEntities":
					_mergeEntities.Add((MergeEntitiesViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			MergeViewData ed = (MergeViewData)viewData;
			_mergeEntities.CopyFromViewDataCollection(this, ed.MergeEntities);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			MergeViewData sd = (MergeViewData)viewData;
			// Builds a fresh view data list from the current items.
			sd.MergeEntities = _mergeEntities.GetViewDataCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.MergeEntitiesViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;

		}

		private void ValidateMergeEntities()
		{
			string errorMessage = null;
			SetValidationError("MergeEntities", errorMessage);
		}
	}
}
