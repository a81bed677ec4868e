using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>Viewmodel for <see cref="MailDescription"/></summary>
	[ViewModel(typeof(MailDescriptionViewData))]
	public class MailDescriptionViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Each property setter skips equal values, so assigning the same value raises no
		/// PropertyChanged and runs no validation.
		/// </summary>
		private string _subject;
		private string _body;
		private string _to;
		private string _cC;
		private string _bcc;
		private string _from;
		private MailPriority _mailPriority;
		private DateTime? _receiveDateTime;
		private string _threadTopic;
		/// <summary>
		/// Backing list for MailAttachmentRships; the public view is a read-only wrapper, so items
		/// change only through CreateItemInMailAttachmentRships, RemoveItemFromMailAttachmentRships
		/// or AddChild.
		/// </summary>
		private readonly ViewModelCollection<MailDescriptionAttachmentViewModel> _mailAttachmentRships = new ViewModelCollection<MailDescriptionAttachmentViewModel>();

		private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

		/// <summary>Gets or sets the subject.</summary>
		public string Subject
		{
			get { return _subject; }
			set
			{
				if (_subject != value)
				{
					// The discard reads the old value and does nothing with it; the setter keeps
					// the same compare, assign, validate, notify order as the other properties.
					_ = _subject;
					_subject = value;
					// Validate runs before the notification, so bindings that react to the change
					// already see the refreshed validation errors.
					Validate();
					FirePropertyChanged("Subject");
				}
			}
		}

		/// <summary>Gets or sets the body.</summary>
		public string Body
		{
			get { return _body; }
			set
			{
				if (_body != value)
				{
					_ = _body;
					_body = value;
					Validate();
					FirePropertyChanged("Body");
				}
			}
		}

		/// <summary>Gets or sets the recipients.</summary>
		public string To
		{
			get { return _to; }
			set
			{
				if (_to != value)
				{
					_ = _to;
					_to = value;
					Validate();
					FirePropertyChanged("To");
				}
			}
		}

		/// <summary>Gets or sets the carbon copy recipients.</summary>
		public string CC
		{
			get { return _cC; }
			set
			{
				if (_cC != value)
				{
					_ = _cC;
					_cC = value;
					Validate();
					FirePropertyChanged("CC");
				}
			}
		}

		/// <summary>Gets or sets the blind carbon copy recipients.</summary>
		public string Bcc
		{
			get { return _bcc; }
			set
			{
				if (_bcc != value)
				{
					_ = _bcc;
					_bcc = value;
					Validate();
					FirePropertyChanged("Bcc");
				}
			}
		}

		/// <summary>Gets or sets the sender.</summary>
		public string From
		{
			get { return _from; }
			set
			{
				if (_from != value)
				{
					_ = _from;
					_from = value;
					Validate();
					FirePropertyChanged("From");
				}
			}
		}

		/// <summary>Gets or sets the mail priority.</summary>
		public MailPriority MailPriority
		{
			get { return _mailPriority; }
			set
			{
				if (_mailPriority != value)
				{
					_ = _mailPriority;
					_mailPriority = value;
					Validate();
					FirePropertyChanged("MailPriority");
				}
			}
		}

		/// <summary>Gets or sets the receive date time.</summary>
		public DateTime? ReceiveDateTime
		{
			get { return _receiveDateTime; }
			set
			{
				if (_receiveDateTime != value)
				{
					_ = _receiveDateTime;
					_receiveDateTime = value;
					Validate();
					FirePropertyChanged("ReceiveDateTime");
				}
			}
		}

		/// <summary>Gets or sets the thread topic.</summary>
		public string ThreadTopic
		{
			get { return _threadTopic; }
			set
			{
				if (_threadTopic != value)
				{
					_ = _threadTopic;
					_threadTopic = value;
					Validate();
					FirePropertyChanged("ThreadTopic");
				}
			}
		}

		/// <summary>Initializes a new instance of the <see cref="MailDescriptionViewModel"/> class.</summary>
		public MailDescriptionViewModel()
		{
			// The cast to ObservableCollection means ViewModelCollection must derive from it; the
			// read-only wrappers track later changes to the backing lists.
			MailAttachmentRships = new ReadOnlyObservableCollection<MailDescriptionAttachmentViewModel>(_mailAttachmentRships);
			AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
			// Both backing lists are observed from construction, before any view data is copied
			// in.
			ObserveChildren(_mailAttachmentRships);
			ObserveChildren(_additionalChildren);
		}

		/// <summary>Validates this instance.</summary>
		protected override void Validate()
		{
			// Every rule currently sets a null error, so a full validation pass clears all errors;
			// any property change reruns every rule, not only its own.
			ValidateSubject();
			ValidateBody();
			ValidateTo();
			ValidateCC();
			ValidateBcc();
			ValidateFrom();
			ValidateMailPriority();
			ValidateReceiveDateTime();
			ValidateThreadTopic();
			ValidateMailAttachmentRships();
			ValidateSeen();
            ValidateAdditionalChildren();
		}

		/// <summary>Validates the subject.</summary>
		private void ValidateSubject()
		{
			string result = null;
			SetValidationError("Subject", result);
		}

		/// <summary>Validates the body.</summary>
		private void ValidateBody()
		{
			string result = null;
			SetValidationError("Body", result);
		}

		/// <summary>Validates to.</summary>
		private void ValidateTo()
		{
			string result = null;
			SetValidationError("To", result);
		}

		/// <summary>Validates cc.</summary>
		private void ValidateCC()
		{
			string result = null;
			SetValidationError("CC", result);
		}

		/// <summary>Validates BCC.</summary>
		private void ValidateBcc()
		{
			string result = null;
			SetValidationError("Bcc", result);
		}

		/// <summary>Validates from.</summary>
		private void ValidateFrom()
		{
			string result = null;
			SetValidationError("From", result);
		}

		/// <summary>Validates the mail priority.</summary>
		private void ValidateMailPriority()
		{
			string result = null;
			SetValidationError("MailPriority", result);
		}

		/// <summary>Validates the receive date time.</summary>
		private void ValidateReceiveDateTime()
		{
			string result = null;
			SetValidationError("ReceiveDateTime", result);
		}

		/// <summary>Validates the thread topic.</summary>
		private void ValidateThreadTopic()
		{
			string result = null;
			SetValidationError("ThreadTopic", result);
		}

		/// <summary>Copies the view data to this instance.</summary>
		/// <param name="viewData">The view data to copy from.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			MailDescriptionViewData mailDescriptionViewData = (MailDescriptionViewData)viewData;
			Subject = mailDescriptionViewData.Subject;
			Body = mailDescriptionViewData.Body;
			To = mailDescriptionViewData.To;
			CC = mailDescriptionViewData.CC;
			Bcc = mailDescriptionViewData.Bcc;
			From = mailDescriptionViewData.From;
			MailPriority = mailDescriptionViewData.MailPriority;
			ReceiveDateTime = mailDescriptionViewData.ReceiveDateTime;
			ThreadTopic = mailDescriptionViewData.ThreadTopic;
			// Each assignment goes through its setter, so copying view data raises a validation
			// pass and a change notification per field that differs.
			Seen = mailDescriptionViewData.Seen;
			// Attachments and additional children are rebuilt from the view data with this
			// instance as the owner.
			_mailAttachmentRships.CopyFromViewDataCollection(this, mailDescriptionViewData.MailAttachmentRships);
            _additionalChildren.CopyFromViewDataCollection(this, mailDescriptionViewData.AdditionalChildren);
        }

		/// <summary>Copies data from this instance to a view data object.</summary>
		/// <param name="viewData">The view data to copy to.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			MailDescriptionViewData mailDescriptionViewData = (MailDescriptionViewData)viewData;
			mailDescriptionViewData.Subject = Subject;
			mailDescriptionViewData.Body = Body;
			mailDescriptionViewData.To = To;
			mailDescriptionViewData.CC = CC;
			mailDescriptionViewData.Bcc = Bcc;
			mailDescriptionViewData.From = From;
			mailDescriptionViewData.MailPriority = MailPriority;
			mailDescriptionViewData.ReceiveDateTime = ReceiveDateTime;
			mailDescriptionViewData.ThreadTopic = ThreadTopic;
			mailDescriptionViewData.Seen = Seen;
			// Attachments and additional children are both written back to the view data.
			mailDescriptionViewData.MailAttachmentRships = _mailAttachmentRships.GetViewDataCollection<MailDescriptionAttachmentViewData>();
			mailDescriptionViewData.AdditionalChildren = _additionalChildren.GetViewDataCollection<ViewData>();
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

		/// <summary>Gets the collection of all (activated) <see cref="MailDescriptionAttachmentViewModel"/>.</summary>
		public ReadOnlyObservableCollection<MailDescriptionAttachmentViewModel> MailAttachmentRships { get; private set; }

		/// <summary>Create a new item in MailAttachmentRships.</summary>
		/// <param name="localInitialization">if set to <c>true</c> [local initialization].</param>
		/// <returns>The new item viewmodel.</returns>
		public MailDescriptionAttachmentViewModel CreateItemInMailAttachmentRships(bool localInitialization)
		{
			MailDescriptionAttachmentViewModel mailDescriptionAttachmentViewModel;
			// Local initialization builds the item here against this instance's EntityId;
			// otherwise ViewModelService creates and initializes it.
			if (localInitialization)
			{
				mailDescriptionAttachmentViewModel = new MailDescriptionAttachmentViewModel();
				mailDescriptionAttachmentViewModel.InitNew(base.EntityId, this);
			}
			else
			{
				mailDescriptionAttachmentViewModel = ViewModelService.InitViewModel<MailDescriptionAttachmentViewModel>(this);
			}
			// The item is added with this instance as owner, so it lands in MailAttachmentRships
			// and in GetChildren.
			_mailAttachmentRships.Add(this, mailDescriptionAttachmentViewModel);
			return mailDescriptionAttachmentViewModel;
		}

		/// <summary>Removes the specified item from MailAttachmentRships.</summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromMailAttachmentRships(MailDescriptionAttachmentViewModel item)
		{
			_mailAttachmentRships.Remove(item);
		}

		/// <summary>Validates the mail attachment rships.</summary>
		private void ValidateMailAttachmentRships()
		{
			string result = null;
			SetValidationError("MailAttachmentRships", result);
		}

		/// <summary>Gets all (direct) child viewmodels.</summary>
		/// <returns>A list of child viewmodels.</returns>
		protected override List<ViewModel> GetChildren()
		{
			// Children are the base list followed by attachments, then additional children, in
			// collection order.
			List<ViewModel> list = base.GetChildren();
			list.AddRange(_mailAttachmentRships.Cast<ViewModel>());
            list.AddRange(_additionalChildren.Cast<ViewModel>());
			return list;
		}

		/// <summary>Adds the supplied <paramref name="childViewModel" />.</summary>
		/// <param name="childViewModel">The child viewmodel.</param>
		/// <param name="propertyName">Name of the property that holds the child.</param>
		/// <exception cref="InvalidOperationException">If the <paramref name="childViewModel" /> does not belong to a child slot.</exception>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Property names pick the target list; any other name goes to the base class, which
			// documents an InvalidOperationException for unknown slots.
			if (propertyName == "MailAttachmentRships")
			{
				// The cast throws InvalidCastException if a child of another type is routed to
				// this slot.
				_mailAttachmentRships.Add((MailDescriptionAttachmentViewModel)childViewModel);
			}
            else if (propertyName == "AdditionalChildren")
            {
                _additionalChildren.Add(childViewModel);
            }
            else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// The parent is set after the child is stored, on every branch including the base one.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>DO NOT USE. For shadow-backing of <see cref="Seen" /> property.</summary>
		private bool _seen;

		/// <summary>Gets or sets seen.</summary>
		/// <value>
		/// The seen.
		/// </value>
		public bool Seen
		{
			get { return _seen; }
			set
			{
				if (_seen != value)
				{
					_ = _seen;
					// Seen is validated and notified like the other fields and is copied both to
					// and from view data.
					_seen = value;
					Validate();
					FirePropertyChanged("Seen");
				}
			}
		}

		/// <summary>Validates the seen.</summary>
		private void ValidateSeen()
		{
			string result = null;
			SetValidationError("Seen", result);
		}

		/// <summary>Gets or sets AdditionalChildren.</summary>
		/// <value>
		/// AdditionalChildren.
		/// </value>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

		/// <summary>Validates AdditionalChildren.</summary>
        private void ValidateAdditionalChildren()
		{
			string result = null;
			SetValidationError("AdditionalChildren", result);
		}
	}
}
