using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>Viewmodel for the overall functionality for the mailbox tab</summary>
	[ViewModel(typeof(ProjectMailboxViewData))]
	public class ProjectMailboxViewModel : ValidatingViewModel
	{
		private MailboxViewModel _mailbox;
		private string _name;
		private bool _hasMailboxConfiguration;
		private MailViewModel _selectedMail;
		private MailDescriptionViewModel _selectedMailDescription;
		private bool _isLoadingDescription;
		
		/// <summary>Gets or sets Mailbox.</summary>
		/// <value>
		/// Mailbox.
		/// </value>
		public MailboxViewModel Mailbox
		{
			get
			{
				return _mailbox;
			}
			set
			{
				if (_mailbox != value)
				{
					// The new mailbox is parented to this instance; a replaced mailbox keeps its
					// old parent link.
					_mailbox = value;
					if (_mailbox != null)
					{
						_mailbox.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Mailbox");
				}
			}
		}

		/// <summary>Initializes a new instance of the <see cref="ProjectMailboxViewModel"/> class.</summary>
		public ProjectMailboxViewModel()
		{
		}
		
		/// <summary>Validates this instance.</summary>
		protected override void Validate()
		{
			ValidateMailbox();
			ValidateName();
			ValidateHasMailboxConfiguration();
			ValidateSelectedMail();
			ValidateSelectedMailDescription();
			ValidateIsLoadingDescription();
		}
		
		/// <summary>Validates Mailbox.</summary>
		private void ValidateMailbox()
		{
			string result = null;
			SetValidationError("Mailbox", result);
		}
		
		/// <summary>Gets all (direct) child viewmodels.</summary>
		/// <returns>A list of child viewmodels.</returns>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> list = base.GetChildren();
			// A null mailbox is added as a null entry, so callers of GetChildren meet null when
			// there is no mailbox.
			list.Add(_mailbox);
			return list;
		}
		
		/// <summary>Adds the supplied <paramref name="childViewModel" />.</summary>
		/// <param name="childViewModel">The child viewmodel.</param>
		/// <param name="propertyName">Name of the property that holds the child.</param>
		/// <exception cref="InvalidOperationException">If the <paramref name="childViewModel" /> does not belong to a child slot.</exception>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Mailbox")
			{
				// Stores the child directly, without the Mailbox setter, so no validation or
				// change notification runs here.
				_mailbox = (MailboxViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>Copies the view data to this instance.</summary>
		/// <param name="viewData">The view data to copy from.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ProjectMailboxViewData projectMailboxViewData = (ProjectMailboxViewData)viewData;
			// This Name is replaced by the localized header a few lines below.
			Name = projectMailboxViewData.Name;
			HasMailboxConfiguration = projectMailboxViewData.HasMailboxConfiguration;
			// A missing mailbox in the view data clears Mailbox; otherwise the factory returns an
			// existing or new view model for that data.
			Mailbox = ((projectMailboxViewData.Mailbox != null) ? ViewModelFactory.GetOrCreate<MailboxViewModel>(this, projectMailboxViewData.Mailbox) : null);
            // Name is always set from the localized header, falling back to "Mailbox" when the
            // lookup does not return a string.
            this.Name = string.Format(LocalizationService.Localize("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProjectMailboxViewModelHeaderStringFormat") ?? "Mailbox", projectMailboxViewData.Name);
        }
		
		/// <summary>Copies data from this instance to a view data object.</summary>
		/// <param name="viewData">The view data to copy to.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			ProjectMailboxViewData projectMailboxViewData = (ProjectMailboxViewData)viewData;
			// Only the mailbox is written back; Name, HasMailboxConfiguration and the selection
			// are not stored in view data.
			projectMailboxViewData.Mailbox = ((Mailbox != null) ? Mailbox.GetViewData<MailboxViewData>() : null);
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

		/// <summary>Gets or sets Name.</summary>
		/// <value>
		/// Name.
		/// </value>
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_ = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		
		/// <summary>Gets or sets HasMailboxConfiguration.</summary>
		/// <value>
		/// HasMailboxConfiguration.
		/// </value>
		public bool HasMailboxConfiguration
		{
			get { return _hasMailboxConfiguration; }
			set
			{
				if (_hasMailboxConfiguration != value)
				{
					_ = _hasMailboxConfiguration;
					_hasMailboxConfiguration = value;
					Validate();
					FirePropertyChanged("HasMailboxConfiguration");
				}
			}
		}
		
		/// <summary>Validates Name.</summary>
		private void ValidateName()
		{
			string result = null;
			SetValidationError("Name", result);
		}
		
		/// <summary>Validates HasMailboxConfiguration.</summary>
		private void ValidateHasMailboxConfiguration()
		{
			string result = null;
			SetValidationError("HasMailboxConfiguration", result);
		}
		
		/// <summary>Gets or sets SelectedMail.</summary>
		/// <value>
		/// SelectedMail.
		/// </value>
		public MailViewModel SelectedMail
		{
			get
			{
				return _selectedMail;
			}
			set
			{
				if (_selectedMail != value)
				{
					// Selection setters skip validation and only raise the change notification.
					_selectedMail = value;
					FirePropertyChanged("SelectedMail");
				}
			}
		}
		
		/// <summary>Gets or sets SelectedMailDescription.</summary>
		/// <value>
		/// SelectedMailDescription.
		/// </value>
		public MailDescriptionViewModel SelectedMailDescription
		{
			get
			{
				return _selectedMailDescription;
			}
			set
			{
				if (_selectedMailDescription != value)
				{
					_selectedMailDescription = value;
					FirePropertyChanged("SelectedMailDescription");
				}
			}
		}
		
		/// <summary>Validates SelectedMail.</summary>
		private void ValidateSelectedMail()
		{
			string result = null;
			SetValidationError("SelectedMail", result);
		}
		
		/// <summary>Validates SelectedMailDescription.</summary>
		private void ValidateSelectedMailDescription()
		{
			string result = null;
			SetValidationError("SelectedMailDescription", result);
		}
		
		/// <summary>Gets or sets a value indicating whether this instance is loading the mail description.</summary>
		/// <value>
		///   <c>true</c> if this instance is loading mail description; otherwise, <c>false</c>.
		/// </value>
		public bool IsLoadingDescription
		{
			get
			{
				return _isLoadingDescription;
			}
			set
			{
				if (_isLoadingDescription != value)
				{
					// Loading state raises only a notification; it is not copied to or from view
					// data.
					_isLoadingDescription = value;
					FirePropertyChanged("IsLoadingDescription");
				}
			}
		}
		
		/// <summary>Validates is loading description.</summary>
		private void ValidateIsLoadingDescription()
		{
			string result = null;
			SetValidationError("IsLoadingDescription", result);
		}
	}
}
