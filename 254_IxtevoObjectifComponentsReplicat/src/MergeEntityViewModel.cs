/*
 * Describes one entity taking part in a merge: its type name, the references it holds and its
 * attribute values, each list made of child view models. CopyFromViewData fills the type and
 * rebuilds both lists from a MergeEntityViewData; there is no write back to view data and no
 * validation. Because a reference can point at another entity of this same type, these objects
 * together can form a nested tree. GetChildren exposes that tree by listing references first and
 * attributes second.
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
	[ViewModel(typeof(MergeEntityViewData))]
	public class MergeEntityViewModel : ViewModel
	{
		private string _entityType;
		private readonly ViewModelCollection<MergeReferenceViewModel> _mergeReferences = new ViewModelCollection<MergeReferenceViewModel>();
		private readonly ViewModelCollection<MergeAttributeViewModel> _mergeAttributes = new ViewModelCollection<MergeAttributeViewModel>();

		public MergeEntityViewModel()
		{
			// Read-only wrappers over the private lists. Changes to the lists show up through
			// them, while adding and removing goes through the methods below.
			MergeReferences = new ReadOnlyObservableCollection<MergeReferenceViewModel>(_mergeReferences);
			MergeAttributes = new ReadOnlyObservableCollection<MergeAttributeViewModel>(_mergeAttributes);
		}

		public string EntityType
		{
			get
			{
				return _entityType;
			}
            internal set
			{
				if ( _entityType != value)
				{
					string oldValue = _entityType;
					_entityType = value;
					FirePropertyChanged("EntityType");
				}
			}
		}

		public ReadOnlyObservableCollection<MergeReferenceViewModel> MergeReferences { get; private set; }

		public MergeReferenceViewModel CreateItemInMergeReferences(Boolean localInitialization)
		{
			MergeReferenceViewModel item;
			// Local initialization builds the child here, passing this view model's EntityId and
			// this as parent; otherwise the view model service supplies it.
			if (localInitialization)
			{
				item = new MergeReferenceViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<MergeReferenceViewModel>(this, 0, null);
			}
			_mergeReferences.Add(this, item);
			return item;
		}

		public void RemoveItemFromMergeReferences(MergeReferenceViewModel item)
		{
			_mergeReferences.Remove(item);
		}

		public ReadOnlyObservableCollection<MergeAttributeViewModel> MergeAttributes { get; private set; }

		public MergeAttributeViewModel CreateItemInMergeAttributes(Boolean localInitialization)
		{
			MergeAttributeViewModel item;
			// Same pattern as CreateItemInMergeReferences, applied to the attribute list.
			if (localInitialization)
			{
				item = new MergeAttributeViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<MergeAttributeViewModel>(this, 0, null);
			}
			_mergeAttributes.Add(this, item);
			return item;
		}

		public void RemoveItemFromMergeAttributes(MergeAttributeViewModel item)
		{
			_mergeAttributes.Remove(item);
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_mergeReferences.Cast<ViewModel>());
			children.AddRange(_mergeAttributes.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name picks the list; unknown names fall through to the base class, and
			// every child gets this as parent after the switch.
			switch (propertyName)
			{
				case "MergeReferences":
					_mergeReferences.Add((MergeReferenceViewModel)childViewModel);
					break;
				case "MergeAttributes":
					_mergeAttributes.Add((MergeAttributeViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			MergeEntityViewData ed = (MergeEntityViewData)viewData;
			EntityType = ed.EntityType;
			// References are rebuilt before attributes, each from its own view data collection
			// with this as owner.
			_mergeReferences.CopyFromViewDataCollection(this, ed.MergeReferences);
			_mergeAttributes.CopyFromViewDataCollection(this, ed.MergeAttributes);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only the view model's own EntityId is observed, and only when it is set.
			if (EntityId != null) yield return EntityId;

		}
	}
}
