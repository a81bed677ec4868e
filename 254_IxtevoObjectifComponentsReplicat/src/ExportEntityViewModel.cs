/*
 * Holds one selectable entry in a tree of entities offered for export: an entity id, a checked
 * flag and a nested list of child entries of the same type. Values arrive from an
 * ExportEntityViewData through CopyFromViewData, which goes through the property setters so
 * validation and change events run. They leave again through CopyToViewData, which also rebuilds
 * the nested view data list. Children are added either by CreateItemInSubEntitiesToExport or by
 * the framework through AddChild, and GetChildren reports them back so the tree can be walked.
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
	[ViewModel(typeof(ExportEntityViewData))]
	public class ExportEntityViewModel : ValidatingViewModel
	{
		private EntityId _id;
		private Boolean _isChecked;
		/// <summary>
		/// Backing list for SubEntitiesToExport. The public view is a read-only wrapper created in
		/// the constructor, so additions and removals go through the Create and Remove methods
		/// below.
		/// </summary>
		private readonly ViewModelCollection<ExportEntityViewModel> _subEntitiesToExport = new ViewModelCollection<ExportEntityViewModel>();

		public ExportEntityViewModel()
		{
			SubEntitiesToExport = new ReadOnlyObservableCollection<ExportEntityViewModel>(_subEntitiesToExport);
		}

		public EntityId Id
		{
			get
			{
				return _id;
			}
			set
			{
				EntityId oldValue = _id;
				_id = value;
				// Validate runs before the change check, so it runs on every assignment, even one
				// that raises no event.
				Validate();
				// An event fires when the id goes from null to a value, or when the old id differs
				// from the new one ignoring version. Replacing an id with the same entity at
				// another version stores the new value but raises no event.
				if (oldValue == null && _id != null
					|| oldValue != null && !oldValue.EqualsIgnoreVersion(_id))
				{
					FirePropertyChanged("Id");
				}
			}
		}

		public Boolean IsChecked
		{
			get
			{
				return _isChecked;
			}
			set
			{
				// The flag is validated and announced only when it actually flips; assigning the
				// current value does nothing.
				if (_isChecked != value)
				{
					bool oldValue = _isChecked;
					_isChecked = value;
					Validate();
					FirePropertyChanged("IsChecked");
				}
			}
		}

		public ReadOnlyObservableCollection<ExportEntityViewModel> SubEntitiesToExport { get; private set; }

		public ExportEntityViewModel CreateItemInSubEntitiesToExport(Boolean localInitialization)
		{
			ExportEntityViewModel item;
			// With local initialization the child is built here and given this view model's
			// EntityId and this as parent; otherwise the view model service creates it.
			if (localInitialization)
			{
				item = new ExportEntityViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ExportEntityViewModel>(this, 0, null);
			}
			_subEntitiesToExport.Add(this, item);
			return item;
		}

		public void RemoveItemFromSubEntitiesToExport(ExportEntityViewModel item)
		{
			_subEntitiesToExport.Remove(item);
		}

		protected override void Validate()
		{
			ValidateId();
			ValidateIsChecked();
			ValidateSubEntitiesToExport();
		}

		private void ValidateId()
		{
			string errorMessage = null;
			SetValidationError("Id", errorMessage);
		}

		private void ValidateIsChecked()
		{
			string errorMessage = null;
			SetValidationError("IsChecked", errorMessage);
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_subEntitiesToExport.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Only the SubEntitiesToExport name lands in the local list; any other name goes to
			// the base class. Either way the child gets this as parent afterwards.
			switch (propertyName)
			{
				case "SubEntitiesToExport":
					_subEntitiesToExport.Add((ExportEntityViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ExportEntityViewData ed = (ExportEntityViewData)viewData;
			// Assigning through the setters rather than the fields means each copied value is
			// validated and may raise its change event.
			Id = ed.Id;
			IsChecked = ed.IsChecked;
			// The nested list is rebuilt from the view data collection, passing this as owner of
			// the items.
			_subEntitiesToExport.CopyFromViewDataCollection(this, ed.SubEntitiesToExport);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ExportEntityViewData sd = (ExportEntityViewData)viewData;
			sd.Id = Id;
			sd.IsChecked = IsChecked;
			sd.SubEntitiesToExport = _subEntitiesToExport.GetViewDataCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ExportEntityViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields this view model's own EntityId and then the exported entity's Id, skipping
			// whichever is null.
			if (EntityId != null) yield return EntityId;
			if (Id != null) yield return Id;

		}

		private void ValidateSubEntitiesToExport()
		{
			string errorMessage = null;
			SetValidationError("SubEntitiesToExport", errorMessage);
		}
	}
}
