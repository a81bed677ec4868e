using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>
	/// View model for a list of output messages; its children are the message view models, copied
	/// to and from OutputMessagesViewData.
	/// </summary>
	[ViewModel(typeof(OutputMessagesViewData))]
	public class OutputMessagesViewModel : ValidatingViewModel
	{
		#region Instance Variables

		/// <summary>
		/// Backing store for Messages; callers see it only through the read-only wrapper, so items
		/// are added and removed through this class.
		/// </summary>
		readonly ViewModelCollection<OutputMessageViewModel> _messages =
			new ViewModelCollection<OutputMessageViewModel>();

		#endregion Instance Variables

		#region Public methods

		/// <summary>
		/// Create a new child <c>Message</c> in this instance.
		/// </summary>
		/// <param name="localInitialization">
		/// <para>Indicates if the empty new child viewModel must be initialized locally,
		/// or if the child initialization must take place on the server-side.</para>
		/// <para>This only impacts the way the child viewModel is initialized; in both cases the
		/// empty new child viewModel is created on the client-side.</para>
		/// </param>
		/// <returns>The new <see cref="OutputMessageViewModel"/> created.</returns>
		public OutputMessageViewModel CreateItemInMessages(bool localInitialization)
		{
			OutputMessageViewModel ret;

			// Create a new child viewModel and initialize it locally
			if (localInitialization)
			{
				ret = new OutputMessageViewModel();
				ret.InitNew(EntityId, this);
			}

			// or create a new child viewModel and initialize it on the server-side
			else
			{
				ret = ViewModelService.InitViewModel<OutputMessageViewModel>(this, 0, null);
			}

			// Added in both branches so the new child is listed and returned whichever way it was
			// initialized.
			_messages.Add(this, ret);
			return ret;
		}

		public void RemoveItemFromMessages(OutputMessageViewModel item)
		{
			_messages.Remove(item);
		}
		#endregion

		#region Public properties

		public ReadOnlyObservableCollection<OutputMessageViewModel> Messages { get; private set; }

		#endregion Public properties

		#region Constructor

		public OutputMessagesViewModel()
		{
			// The wrapper is built once over the same backing collection, so later adds and
			// removes show through it without replacing the property.
			Messages = new ReadOnlyObservableCollection<OutputMessageViewModel>(_messages);


		}

		#endregion Constructor

		#region Validation

		protected override void Validate()
		{
			ValidateMessages();
		}

		void ValidateMessages()
		{
			string message = null;
			// The message is always null, so this only clears any error recorded for Messages.
			SetValidationError(nameof(Messages), message);
		}

		#endregion Validation

		#region Children management

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// Messages are appended after the base children, so any walk over children also
			// reaches every message.
			children.AddRange(_messages);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Only the Messages property is handled here; any other child goes to the base class,
			// and every child gets this instance as parent afterwards.
			if (propertyName == nameof(Messages))
				_messages.Add((OutputMessageViewModel)childViewModel);
			else
				base.AddChild(childViewModel, propertyName);

			childViewModel.SetParentViewModel(this);
		}

		#endregion Children management

		#region ViewData management

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (OutputMessagesViewData)viewData;

			// The message list is rebuilt from the server view data, so local items not present in
			// it do not survive a copy.
			_messages.CopyFromViewDataCollection(this, data.Messages);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (OutputMessagesViewData)viewData;

			data.Messages = _messages.GetViewDataCollection<OutputMessageViewData>();
		}

		#endregion ViewData management

		#region Observed object management

		/// <summary>
		/// Yields nothing while EntityId is null, so an entity that has no id is not observed.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		#endregion Observed object management
	}
}
