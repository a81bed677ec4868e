/*
 * Collection part of the history dialog view model: a private collection of history entries behind
 * a read-only wrapper, plus creation, removal and the framework hooks that attach and list
 * children. Entries reach the collection either through CreateItemInHistoryEntries or through
 * AddChild when the framework supplies a child for "HistoryEntries". Both paths leave the entry
 * parented to this model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* ReadWrite2 part for class ElementGroupHistoryDialogModel */

	partial class ElementGroupHistoryDialogModel
	{
		private readonly ViewModelCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupHistoryEntryViewModel> _historyEntries = new ViewModelCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupHistoryEntryViewModel>(); 

		/// <summary>
		/// Only builds the wrapper over _historyEntries, so HistoryEntries reflects every later
		/// change to that field.
		/// </summary>
		public ElementGroupHistoryDialogModel()
		{
			HistoryEntries = new ReadOnlyObservableCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupHistoryEntryViewModel>(_historyEntries);
		}

		public ReadOnlyObservableCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupHistoryEntryViewModel> HistoryEntries { get; private set; }

		public Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
		{
			Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupHistoryEntryViewModel newItem;
			// When true, the entry is constructed here and initialised with this model's EntityId
			// and this model. When false, ViewModelService creates it for this model.
			if (localInitialization)
			{
				newItem = new Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupHistoryEntryViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<ElementGroupHistoryEntryViewModel>(this);
			}

			_historyEntries.Add(this, newItem);
			return newItem;
		}
	protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
	{
		System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> result = base.GetChildren();
		// The children are whatever the base class reports plus every history entry.
		result.AddRange(_historyEntries.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
		return result;
	}
	protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
	{
		switch (propertyName)
		{
		case "HistoryEntries":
			// A child of any other type makes this cast throw.
			_historyEntries.Add((Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupHistoryEntryViewModel) childViewModel);
			break;

		default:
			base.AddChild(childViewModel, propertyName);
			break;
		}
		// Placed after the switch so that both known children and those routed to the base class
		// are parented to this model.
		childViewModel.SetParentViewModel(this);
	}

		public void RemoveItemFromHistoryEntries(Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupHistoryEntryViewModel item)
		{
			_historyEntries.Remove(item);
		}	}
}
