using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using _HOST_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using _BASE_ = Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel;
using _VIEW_MODEL_DATA_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.RevisionOpenedMessageViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	// generated preliminaries
	[ViewModel(typeof(_VIEW_MODEL_DATA_))]
	public class RevisionOpenedMessageViewModel : _BASE_
	{
		#region generated members
  	// [[ mutable members
  	// <-- place your mutable members here

		private string _title;

		private string _message;

  	// mutable members ]]
  	// generated members [.NET] ...
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				// Uses string value equality, so assigning an equal string raises no change and
				// skips validation.
				if(_title != value)
				{
					string previousValue = _title;
					_title = value;
					Validate ();
					FirePropertyChanged("Title");
				}
			}
		}
		public string Message
		{
			get
			{
				return _message;
			}
			set
			{
				if(_message != value)
				{
					string previousValue = _message;
					_message = value;
					Validate ();
					FirePropertyChanged("Message");
				}
			}
		}
		// ... [.NET] generated members
		#endregion

		// <-- place your nonpersistent members here
		#region generated validators
		// [[ mutable methods
		// <-- place your mutable methods here

		/// <summary>
		///	Validates this model.
		/// </summary>
		protected override void Validate ()
		{
			// Both validators always run, so one property's change refreshes the errors of both.
			ValidateTitle ();
			ValidateMessage ();
		}

		/// <summary>
		///	Validates <see cref="Title">Title</see> property.
		/// </summary>
		private void ValidateTitle ()
		{
			// Default-Implementation	
			string error = null;
			// Neither field has a validation rule. A null or empty title or message is accepted.
			SetValidationError ("Title", error);
		}

		/// <summary>
		///	Validates <see cref="Message">Message</see> property.
		/// </summary>
		private void ValidateMessage ()
		{
			// Default-Implementation	
			string error = null;
			SetValidationError ("Message", error);
		}
		// mutable methods ]]
		// generated validators ...
		#endregion

		#region generated copy methods
		/// <summary>
		///	Copies from view data. Automatically called at InitFrom().
		/// </summary>
		/// <param name="viewData">The ViewData to copy from.</param>
		protected override void CopyFromViewData (ViewData viewData)
		{
			// The cast expects the message view data type. Properties are assigned through
			// setters, which may raise change events while loading.
			_VIEW_MODEL_DATA_ sourceViewData = (_VIEW_MODEL_DATA_)viewData;
			// [[ mutable CopyFrom
			// <-- place your copy calls from here

			Title = sourceViewData.Title;

			Message = sourceViewData.Message;

			// mutable CopyFrom ]]
			// [.NET] generated data...
		}

		/// <summary>
		///	Copies to view data. Automatically called at ToViewData().
		/// </summary>
		/// <param name="viewData">The ViewData to copy into.</param>
		protected override void CopyToViewData (ViewData viewData)
		{
			_VIEW_MODEL_DATA_ targetViewData = (_VIEW_MODEL_DATA_)viewData;
			// [[ mutable CopyTo
			// <-- place your copy calls from here

			targetViewData.Title = Title;

			// Copies back only the title and message. Nothing else is persisted.
			targetViewData.Message = Message;

			// mutable CopyTo ]]
			// [.NET] generated data...
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds ()
		{
			// Observes only the model's own id, and nothing when it is null.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		// generated copy methods ...
		#endregion
	}
}
