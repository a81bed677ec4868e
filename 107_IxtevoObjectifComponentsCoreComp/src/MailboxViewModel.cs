using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>Viewmodel for <see cref="Mailbox"/></summary>
	[ViewModel(typeof(MailboxViewData))]
	public class MailboxViewModel : ValidatingViewModel
	{
		/// <summary>Gets the collection of all (activated) <see cref="MailViewModel"/>.</summary>
		public ReadOnlyObservableCollection<MailViewModel> Mails { get; private set; }

		/// <summary>Create a new item in Mails.</summary>
		/// <param name="localInitialization">if set to <c>true</c> [local initialization].</param>
		/// <returns>The new item viewmodel.</returns>
		public MailViewModel CreateItemInMails(bool localInitialization)
		{
			// Local initialization creates the mail against this mailbox's EntityId; otherwise
			// ViewModelService creates and initializes it with this as parent.
			MailViewModel mailViewModel;
			if (localInitialization)
			{
				mailViewModel = new MailViewModel();
				mailViewModel.InitNew(base.EntityId, this);
			}
			else
			{
				mailViewModel = ViewModelService.InitViewModel<MailViewModel>(this);
			}
			// Added with this instance as owner, so the mail shows in Mails and in GetChildren.
			_mails.Add(this, mailViewModel);
			return mailViewModel;
		}

		/// <summary>Removes the specified item from Mails.</summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromMails(MailViewModel item)
		{
			_mails.Remove(item);
		}
		
		/// <summary>
		/// Field initializers run before the constructor body, so this list exists when the
		/// constructor wraps and observes it.
		/// </summary>
		private readonly ViewModelCollection<MailViewModel> _mails = new ViewModelCollection<MailViewModel>();

		/// <summary>Initializes a new instance of the <see cref="MailboxViewModel"/> class.</summary>
		public MailboxViewModel()
		{
			// The cast requires ViewModelCollection to derive from ObservableCollection; Mails
			// reflects later changes to this list.
			Mails = new ReadOnlyObservableCollection<MailViewModel>(_mails);
			ObserveChildren(_mails);
		}
		
		/// <summary>Validates this instance.</summary>
		protected override void Validate()
		{
			ValidateMails();
		}
		
		/// <summary>Validates the mails.</summary>
		private void ValidateMails()
		{
			string result = null;
			SetValidationError("Mails", result);
		}
		
		/// <summary>Gets all (direct) child viewmodels.</summary>
		/// <returns>A list of child viewmodels.</returns>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> list = base.GetChildren();
			list.AddRange(_mails.Cast<ViewModel>());
			return list;
		}
		
		/// <summary>Adds the supplied <paramref name="childViewModel" />.</summary>
		/// <param name="childViewModel">The child viewmodel.</param>
		/// <param name="propertyName">Name of the property that holds the child.</param>
		/// <exception cref="InvalidOperationException">If the <paramref name="childViewModel" /> does not belong to a child slot.</exception>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Mails")
			{
				// Mails is the only named slot; other names go to the base class.
				_mails.Add((MailViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Parent is set after storing the child, on either branch.
			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>Copies the view data to this instance.</summary>
		/// <param name="viewData">The view data to copy from.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			MailboxViewData mailboxViewData = (MailboxViewData)viewData;
			// The mail list is rebuilt from the view data with this mailbox as owner.
			_mails.CopyFromViewDataCollection(this, mailboxViewData.Mails);
		}
		
		/// <summary>Copies data from this instance to a view data object.</summary>
		/// <param name="viewData">The view data to copy to.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			MailboxViewData mailboxViewData = (MailboxViewData)viewData;
			// The whole mail list is written back as view data.
			mailboxViewData.Mails = _mails.GetViewDataCollection<MailViewData>();
		}
		
		/// <summary>Gets the entity ids this viewmodel observes.</summary>
		/// <returns>
		///   An enumerable of entity ids.
		/// </returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// ReSharper disable ExpressionIsAlwaysNull
			if (EntityId != null)
			{
				yield return EntityId;
			}
			// ReSharper restore ExpressionIsAlwaysNull
		}
	}
}
