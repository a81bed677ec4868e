/*
 * Builds and holds the designer toolbox as a list of group view models, exposed read-only as
 * Groups and through a composite SubElements list. InitGroups derives the content from the parent
 * FormDesignerWindowModel. A read-only window gets a default group with just the pointer and
 * generation-pointer entries. Otherwise the default group also holds every available control, and
 * one collapsed group per ToolboxGroupKind reuses the same item instances. Groups can instead be
 * restored from view data, and UpdateNamesForCultureChange relabels every group and item for the
 * current culture.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	[ViewModel(typeof(FormDesignerToolboxPaneData))]
	public class FormDesignerToolboxPaneModel : ViewModel
	{
		public FormDesignerToolboxPaneModel()
		{
			Groups = new ReadOnlyObservableCollection<FormDesignerToolboxGroupViewModel>(_groups);

			InitSubElements();
		}

		/// <summary>
		/// Reads ParentViewModel, so the parent must already be set. Creates one expanded default
		/// group and fills it before building the kind groups, because those look their items up in
		/// it.
		/// </summary>
		public void InitGroups()
		{
			var newGroup = CreateItemInGroups(true);

			newGroup.Name = "FormDesignerToolboxGroups_Default";
			newGroup.IsExpanded = true;

			var pointerItem = newGroup.CreateItemInItems(true);

			pointerItem.Name = LocalizationService.Localize("FormDesignerToolboxItems_Pointer");
			// Int64.MinValue for the pointer and Int64.MinValue + 1 for the generation pointer put
			// them ahead of any control weight when sorted by Position.
			pointerItem.Position = Int64.MinValue;
			pointerItem.IsPointer = true;
			pointerItem.IsSelected = true;

			FormDesignerToolboxItemViewModel generationPointerItem = null;
			var windowModel = ParentViewModel as FormDesignerWindowModel;

			generationPointerItem = newGroup.CreateItemInItems(true);

			generationPointerItem.Name = LocalizationService.Localize("FormDesignerToolboxItems_GenerationPointer");
			generationPointerItem.Position = Int64.MinValue + 1;
			generationPointerItem.IsGenerationPointer = true;

			// For a read-only window the toolbox stops here, holding only the default group with
			// its two pointer entries.
			if (windowModel != null && windowModel.IsReadOnly)
			{
				return;
			}

			// The window's own entity id is preferred, falling back to its owner's.
			// ContextKind.None selects Organization availability. Any other kind, or no id at all,
			// selects Project.
			var entityId = windowModel.EntityId ?? windowModel.OwnerEntityId;
			var contextKind = (entityId != null && entityId.ContextKind == RiaViewData.ContextKind.None)
				? FormControlContextAvailabilityKind.Organization
				: FormControlContextAvailabilityKind.Project;
			var availableControlItems = FormControlAttribute.GetAvailableFormControls(true, contextKind, windowModel.FormUsageKind);

			foreach (var controlItem in availableControlItems)
			{
				var controlAttribute = FormControlAttribute.GetAttribute(controlItem);

				// Controls bound to a different objectif type are skipped; a null
				// DependingObjectifType means the control is always offered.
				if (controlAttribute.DependingObjectifType != null
					&& controlAttribute.DependingObjectifType != windowModel.ContextObjectifType)
				{
					continue;
				}

				// Each item takes its label from the localized control name and its Position from
				// the attribute's Weight.
				var newControlItem = newGroup.CreateItemInItems(true);

				newControlItem.ControlTypeFullName = controlItem.FullName;
				newControlItem.Name = FormControlViewModel.GetLocalizedControlName(controlItem.FullName);
				newControlItem.Position = FormControlAttribute.GetAttribute(controlItem).Weight;
			}

			// Every enum value except Undefined is tried, and HasFlag lets a control flagged with
			// two kinds appear in both groups. A kind with no matching control gets no group.
			foreach (var group in Enum.GetValues(typeof(ToolboxGroupKind)).Cast<ToolboxGroupKind>())
			{
				if (group == ToolboxGroupKind.Undefined)
				{
					continue;
				}

				// This deferred query runs again on each Any and foreach below.
				var relatedControls = availableControlItems.Where(control => FormControlAttribute.GetAttribute(control).ToolboxGroup.HasFlag(group));

				if (!relatedControls.Any())
				{
					continue;
				}

				// Type-specific controls are narrowed to the window's context type, and the group
				// is dropped if none remain.
				if (group == ToolboxGroupKind.ObjectifTypeSpecific)
				{
					relatedControls = relatedControls.Where(control => FormControlAttribute.GetAttribute(control).DependingObjectifType == windowModel.ContextObjectifType);

					if (!relatedControls.Any())
					{
						continue;
					}
				}

				var newInnerGroup = CreateItemInGroups(true);

				// The name is the enum's full type name, a dot, and the value name. It is
				// localized through LocalizedName when shown.
				newInnerGroup.Name = String.Format("{0}.{1}", typeof(ToolboxGroupKind).FullName, group);
				newInnerGroup.IsExpanded = false;
				// The same pointer instances are added to each kind group rather than copies, so
				// their state is shared with the default group.
				newInnerGroup.AddItemInItems(pointerItem);

				if (generationPointerItem != null)
				{
					newInnerGroup.AddItemInItems(generationPointerItem);
				}

				foreach (var control in relatedControls)
				{
					// Items are found by full type name in the default group. A control skipped by
					// the first loop has no item there and is left out.
					var controlItem = newGroup.Items.FirstOrDefault(item => item.ControlTypeFullName == control.FullName);

					if (controlItem != null)
					{
						newInnerGroup.AddItemInItems(controlItem);
					}
				}
			}
		}

		/// <summary>
		/// Each group re-raises its localized name. Pointer entries are relabelled from their fixed
		/// keys, and every other item from its control type name.
		/// </summary>
		public void UpdateNamesForCultureChange()
		{
			foreach (var group in Groups)
			{
				group.UpdateNameForCultureChange();

				foreach (var item in group.Items)
				{
					if (item.IsPointer)
					{
						item.Name = LocalizationService.Localize("FormDesignerToolboxItems_Pointer");
					}
					else if (item.IsGenerationPointer)
					{
						item.Name = LocalizationService.Localize("FormDesignerToolboxItems_GenerationPointer");
					}
					else
					{
						item.Name = FormControlViewModel.GetLocalizedControlName(item.ControlTypeFullName);
					}
				}
			}
		}

		private void InitSubElements()
		{
			var subElements = new ObservableCompositeList();
			subElements.AddList(Groups);
			_subElements = subElements;
		}

		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}

			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

		protected override void CopyFromViewData(RiaViewData.ViewData viewData)
		{
			var data = (FormDesignerToolboxPaneData)viewData;

			// Synchronises the group collection with the view data's groups.
			_groups.CopyFromViewDataCollection<FormDesignerToolboxGroupViewData>(this, data.Groups);
		}
		
		protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList _subElements;

		/// <summary>
		/// Unlike a group, whose criteria start at Position, this is left at the enum's default
		/// value.
		/// </summary>
		private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria _subElementsSortCriteria;

		public ReadOnlyObservableCollection<FormDesignerToolboxGroupViewModel> Groups
		{
			get;
			private set;
		}

		/// <summary>
		/// Mirrors the group's CreateItemInItems: it builds the group locally with this pane's
		/// entity id when localInitialization is true, and through ViewModelService otherwise.
		/// </summary>
		public FormDesignerToolboxGroupViewModel CreateItemInGroups(bool localInitialization)
		{
			FormDesignerToolboxGroupViewModel item;

			if (localInitialization)
			{
				item = new FormDesignerToolboxGroupViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<FormDesignerToolboxGroupViewModel>(this);
			}

			_groups.Add(this, item);

			return item;
		}

		public void RemoveItemFromGroups(FormDesignerToolboxGroupViewModel item)
		{
			_groups.Remove(item);
		}

		private readonly ViewModelCollection<FormDesignerToolboxGroupViewModel> _groups = new ViewModelCollection<FormDesignerToolboxGroupViewModel>();

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();

			children.AddRange(_groups.Cast<ViewModel>());

			return children;
		}

		/// <summary>
		/// Children named "Groups" are appended without the owner argument. Any other name goes to
		/// the base class, and every child gets this pane as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Groups")
			{
				_groups.Add((FormDesignerToolboxGroupViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}
	}
}
