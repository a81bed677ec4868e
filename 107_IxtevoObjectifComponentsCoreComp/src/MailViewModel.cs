using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>Viewmodel for <see cref="Mail"/></summary>
	[ViewModel(typeof(MailViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class MailViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Setters skip equal values, then validate before raising PropertyChanged, so listeners
		/// see current validation state.
		/// </summary>
		private string _subject;
		private string _from;
		private DateTime? _receiveDateTime;

		/// <summary>Gets or sets the subject.</summary>
		public string Subject
		{
			get { return _subject; }
			set
			{
				if (_subject != value)
				{
					_ = _subject;
					_subject = value;
					Validate();
					FirePropertyChanged("Subject");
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
		
		/// <summary>Initializes a new instance of the <see cref="MailViewModel"/> class.</summary>
		public MailViewModel()
		{
		}
		
		/// <summary>Validates this instance.</summary>
		protected override void Validate()
		{
			// Each rule sets a null error, so a validation pass always clears the errors for these
			// four properties.
			ValidateSubject();
			ValidateFrom();
			ValidateReceiveDateTime();
			ValidateSeen();
		}
		
		/// <summary>Validates the subject.</summary>
		private void ValidateSubject()
		{
			string result = null;
			SetValidationError("Subject", result);
		}

		/// <summary>Validates from.</summary>
		private void ValidateFrom()
		{
			string result = null;
			SetValidationError("From", result);
		}

		/// <summary>Validates the receive date time.</summary>
		private void ValidateReceiveDateTime()
		{
			string result = null;
			SetValidationError("ReceiveDateTime", result);
		}

		/// <summary>Copies the view data to this instance.</summary>
		/// <param name="viewData">The view data to copy from.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			MailViewData mailViewData = (MailViewData)viewData;
			// Copying goes through the setters, so each differing field raises validation and a
			// change notification.
			Subject = mailViewData.Subject;
			From = mailViewData.From;
			ReceiveDateTime = mailViewData.ReceiveDateTime;
			Seen = mailViewData.Seen;
		}
		
		/// <summary>Copies data from this instance to a view data object.</summary>
		/// <param name="viewData">The view data to copy to.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			// Writes back exactly the four fields read in CopyFromViewData; there are no child
			// collections to copy.
			MailViewData mailViewData = (MailViewData)viewData;
			mailViewData.Subject = Subject;
			mailViewData.From = From;
			mailViewData.ReceiveDateTime = ReceiveDateTime;
			mailViewData.Seen = Seen;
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
				// Nothing is observed until the instance has an EntityId.
				yield return EntityId;
			}
			// ReSharper restore ExpressionIsAlwaysNull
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
					// The Seen flag is part of both copy directions, so a change here reaches the
					// view data on the next copy.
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
	}
}
