/*
 * Manages the list of conflict messages shown in an extension import conflict dialog. Items join
 * the list in one of three ways: local creation, the view model service, or AddChild when the
 * framework supplies children by property name. The list is exposed only through a read-only
 * observable wrapper. GetChildren reports the items after the base children, and the copy methods
 * move the whole list to and from the dialog's view data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof (ExtensionImportConflictDialogData))]
	public class ExtensionImportConflictDialogModel : ValidatingViewModel
	{
		private readonly ViewModelCollection<ExtensionImportConflictViewModel> _conflictMessages = new ViewModelCollection<ExtensionImportConflictViewModel>();

		public ReadOnlyObservableCollection<ExtensionImportConflictViewModel> ConflictMessages { get; private set; }

		/// <summary>
		/// When localInitialization is true, the child is built here and started with this model's
		/// EntityId and parent. Otherwise ViewModelService creates it. Either way it is added to
		/// the list with this model as owner and returned for the caller to fill.
		/// </summary>
		public ExtensionImportConflictViewModel CreateItemInConflictMessages(bool localInitialization)
		{
			ExtensionImportConflictViewModel childViewModel;
			if (localInitialization)
			{
				childViewModel = new ExtensionImportConflictViewModel();
				childViewModel.InitNew(EntityId, this);
			}
			else
				childViewModel = ViewModelService.InitViewModel<ExtensionImportConflictViewModel>(this, 0);
			_conflictMessages.Add(this, childViewModel);
			return childViewModel;
		}

		public void RemoveItemFromConflictMessages(ExtensionImportConflictViewModel item)
		{
			_conflictMessages.Remove(item);
		}

		/// <summary>
		/// The wrapper tracks the private collection, so later adds and removes show up in
		/// ConflictMessages without reassigning it.
		/// </summary>
		public ExtensionImportConflictDialogModel()
		{
			ConflictMessages = new ReadOnlyObservableCollection<ExtensionImportConflictViewModel>(_conflictMessages);
		}

		protected override void Validate()
		{
			ValidateConflictMessages();
		}

		private void ValidateConflictMessages()
		{
			string message = null;
			SetValidationError("ConflictMessages", message);
		}

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_conflictMessages.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Only the ConflictMessages name routes to the list. Every child, in either branch, gets
		/// this model set as its parent afterwards.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ConflictMessages")
				_conflictMessages.Add((ExtensionImportConflictViewModel)childViewModel);
			else
				base.AddChild(childViewModel, propertyName);
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ExtensionImportConflictDialogData) viewData;
			_conflictMessages.CopyFromViewDataCollection(this, data.ConflictMessages);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (ExtensionImportConflictDialogData) viewData;
			data.ConflictMessages = _conflictMessages.GetViewDataCollection<ExtensionImportConflictViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}
	}
}
