using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Collections;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	/// <summary>
	/// ViewModel class for the persona modal dialog.
	/// </summary>
	[ViewModel(typeof(PersonaDialogData))]
	public class PersonaDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
	{
		private string _name;
		private string _quote;
		private string _prerequisites;
		private string _businessGoals;
		private string _shortDescription;
		private string _detailedDescription;
		private string _experience;
		private DateTime? _birthday;
		private string _familyStatus;
		private string _children;
		private string _residence;
		private byte[] _photo;
		private string _category;
		private string _occupation;
		private string _education;
		private string _employer;
		private string _careerGoals;
		private string _favoriteKindOfCommunication;
		private string _workingEnvironment;
		private string _professionalInterests;
		private string _teamplayerQualities;
		private string _financialStatus;
		private string _housingSituation;
		private string _hobbies;
		private string _preferences;
		private string _ambition;
		private string _technicalEquipmentPrivate;
		private string _technicalEquipmentWork;
		private bool _isReadOnly;
		private PersonaNeedsRshipViewModel _selectedRequirement;
		private string _tabPositionSettings;
		private string _identifier;
		private OwningPersonaScenarioViewModel _selectedPersonaScenario;
		private ElementStateViewModel _element;
		private DialogSettingsViewModel _dialogSettings;
		private ElementDialogHistoryViewModel _elementDialogHistoryView;

		public Action<ViewModel> ProcessResultAction { get; set; }
		private readonly ViewModelCollection<PersonaNeedsRshipViewModel> _needsRships = new ViewModelCollection<PersonaNeedsRshipViewModel>();
		private readonly ViewModelCollection<OwningPersonaScenarioViewModel> _owningRelationships = new ViewModelCollection<OwningPersonaScenarioViewModel>();
		
		/// <summary>
		/// Initializes the new DialogModel
		/// </summary>
		public PersonaDialogModel()
		{
			// The public lists are read-only wrappers over the private collections. The UI sees
			// every change, but items can only be added or removed through the CreateItemIn... and
			// RemoveItemFrom... methods.
			NeedsRships = new ReadOnlyObservableCollection<PersonaNeedsRshipViewModel>(_needsRships);
			OwningRelationships = new ReadOnlyObservableCollection<OwningPersonaScenarioViewModel>(_owningRelationships);

			// The private collections, not the wrappers, are observed, because changes are made
			// there.
			ObserveChildren(_needsRships);
			ObserveChildren(_owningRelationships);
		}

		/// <summary>
		/// The ViewModel's Name property
		/// </summary>
		public string Name
		{
			get { return _name; }
			
			set
			{
				// Validation runs before the notification, so a view that rereads errors on
				// PropertyChanged sees the updated state. Assigning the current value again does
				// nothing.
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Quote property
		/// </summary>
		public string Quote
		{
			get { return _quote; }
			
			set
			{
				if (_quote != value)
				{
					_quote = value;
					Validate();
					FirePropertyChanged("Quote");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Prerequisites property
		/// </summary>
		public string Prerequisites
		{
			get { return _prerequisites; }
			
			set
			{
				if (_prerequisites != value)
				{
					_prerequisites = value;
					Validate();
					FirePropertyChanged("Prerequisites");
				}
			}
		}

		/// <summary>
		/// The ViewModel's BusinessGoals property
		/// </summary>
		public string BusinessGoals
		{
			get { return _businessGoals; }
			
			set
			{
				if (_businessGoals != value)
				{
					_businessGoals = value;
					Validate();
					FirePropertyChanged("BusinessGoals");
				}
			}
		}

		/// <summary>
		/// The ViewModel's ShortDescription property
		/// </summary>
		public string ShortDescription
		{
			get { return _shortDescription; }
			
			set
			{
				if (_shortDescription != value)
				{
					_shortDescription = value;
					Validate();
					FirePropertyChanged("ShortDescription");
				}
			}
		}

		/// <summary>
		/// The ViewModel's DetailedDescription property
		/// </summary>
		public string DetailedDescription
		{
			get { return _detailedDescription; }
			
			set
			{
				if (_detailedDescription != value)
				{
					_detailedDescription = value;
					Validate();
					FirePropertyChanged("DetailedDescription");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Experience property
		/// </summary>
		public string Experience
		{
			get { return _experience; }
			
			set
			{
				if (_experience != value)
				{
					_experience = value;
					Validate();
					FirePropertyChanged("Experience");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Birthday property
		/// </summary>
		public DateTime? Birthday
		{
			get { return _birthday; }
			
			set
			{
				// With nullable comparison, null against null is equal and null against a date is
				// a change.
				if (_birthday != value)
				{
					_birthday = value;
					Validate();
					FirePropertyChanged("Birthday");
				}
			}
		}

		/// <summary>
		/// The ViewModel's FamilyStatus property
		/// </summary>
		public string FamilyStatus
		{
			get { return _familyStatus; }
			
			set
			{
				if (_familyStatus != value)
				{
					_familyStatus = value;
					Validate();
					FirePropertyChanged("FamilyStatus");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Children property
		/// </summary>
		public string Children
		{
			get { return _children; }
			
			set
			{
				if (_children != value)
				{
					_children = value;
					Validate();
					FirePropertyChanged("Children");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Residence property
		/// </summary>
		public string Residence
		{
			get { return _residence; }
			
			set
			{
				if (_residence != value)
				{
					_residence = value;
					Validate();
					FirePropertyChanged("Residence");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Photo property
		/// </summary>
		public byte[] Photo
		{
			get { return _photo; }
			
			set
			{
				// This compares array references. A different array with the same bytes counts as
				// a change; editing the bytes of the current array in place raises no
				// notification.
				if (_photo != value)
				{
					_photo = value;
					Validate();
					FirePropertyChanged("Photo");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Category property
		/// </summary>
		public string Category
		{
			get { return _category; }
			
			set
			{
				if (_category != value)
				{
					_category = value;
					Validate();
					FirePropertyChanged("Category");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Occupation property
		/// </summary>
		public string Occupation
		{
			get { return _occupation; }
			
			set
			{
				if (_occupation != value)
				{
					_occupation = value;
					Validate();
					FirePropertyChanged("Occupation");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Education property
		/// </summary>
		public string Education
		{
			get { return _education; }
			
			set
			{
				if (_education != value)
				{
					_education = value;
					Validate();
					FirePropertyChanged("Education");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Employer property
		/// </summary>
		public string Employer
		{
			get { return _employer; }
			
			set
			{
				if (_employer != value)
				{
					_employer = value;
					Validate();
					FirePropertyChanged("Employer");
				}
			}
		}

		/// <summary>
		/// The ViewModel's CareerGoals property
		/// </summary>
		public string CareerGoals
		{
			get { return _careerGoals; }
			
			set
			{
				if (_careerGoals != value)
				{
					_careerGoals = value;
					Validate();
					FirePropertyChanged("CareerGoals");
				}
			}
		}

		/// <summary>
		/// The ViewModel's FavoriteKindOfCommunication property
		/// </summary>
		public string FavoriteKindOfCommunication
		{
			get { return _favoriteKindOfCommunication; }
			
			set
			{
				if (_favoriteKindOfCommunication != value)
				{
					_favoriteKindOfCommunication = value;
					Validate();
					FirePropertyChanged("FavoriteKindOfCommunication");
				}
			}
		}

		/// <summary>
		/// The ViewModel's WorkingEnvironment property
		/// </summary>
		public string WorkingEnvironment
		{
			get { return _workingEnvironment; }
			
			set
			{
				if (_workingEnvironment != value)
				{
					_workingEnvironment = value;
					Validate();
					FirePropertyChanged("WorkingEnvironment");
				}
			}
		}

		/// <summary>
		/// The ViewModel's ProfessionalInterests property
		/// </summary>
		public string ProfessionalInterests
		{
			get { return _professionalInterests; }
			
			set
			{
				if (_professionalInterests != value)
				{
					_professionalInterests = value;
					Validate();
					FirePropertyChanged("ProfessionalInterests");
				}
			}
		}

		/// <summary>
		/// The ViewModel's TeamplayerQualities property
		/// </summary>
		public string TeamplayerQualities
		{
			get { return _teamplayerQualities; }
			
			set
			{
				if (_teamplayerQualities != value)
				{
					_teamplayerQualities = value;
					Validate();
					FirePropertyChanged("TeamplayerQualities");
				}
			}
		}

		/// <summary>
		/// The ViewModel's FinancialStatus property
		/// </summary>
		public string FinancialStatus
		{
			get { return _financialStatus; }
			
			set
			{
				if (_financialStatus != value)
				{
					_financialStatus = value;
					Validate();
					FirePropertyChanged("FinancialStatus");
				}
			}
		}

		/// <summary>
		/// The ViewModel's HousingSituation property
		/// </summary>
		public string HousingSituation
		{
			get { return _housingSituation; }
			
			set
			{
				if (_housingSituation != value)
				{
					_housingSituation = value;
					Validate();
					FirePropertyChanged("HousingSituation");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Hobbies property
		/// </summary>
		public string Hobbies
		{
			get { return _hobbies; }
			
			set
			{
				if (_hobbies != value)
				{
					_hobbies = value;
					Validate();
					FirePropertyChanged("Hobbies");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Preferences property
		/// </summary>
		public string Preferences
		{
			get { return _preferences; }
			
			set
			{
				if (_preferences != value)
				{
					_preferences = value;
					Validate();
					FirePropertyChanged("Preferences");
				}
			}
		}

		/// <summary>
		/// The ViewModel's Ambition property
		/// </summary>
		public string Ambition
		{
			get { return _ambition; }
			
			set
			{
				if (_ambition != value)
				{
					_ambition = value;
					Validate();
					FirePropertyChanged("Ambition");
				}
			}
		}

		/// <summary>
		/// Validates all data that the DialogModel holds.
		/// </summary>
		protected override void Validate()
		{
			// Every setter that validates calls this whole method, not just its own check. A
			// change to any field therefore also refreshes the Name error. New properties need
			// their validator listed here to be checked at all.
			ValidateName();
			ValidateQuote();
			ValidatePrerequisites();
			ValidateBusinessGoals();
			ValidateShortDescription();
			ValidateDetailedDescription();
			ValidateExperience();
			ValidateBirthday();
			ValidateFamilyStatus();
			ValidateChildren();
			ValidateResidence();
			ValidatePhoto();
			ValidateCategory();
			ValidateOccupation();
			ValidateEducation();
			ValidateEmployer();
			ValidateCareerGoals();
			ValidateFavoriteKindOfCommunication();
			ValidateWorkingEnvironment();
			ValidateProfessionalInterests();
			ValidateTeamplayerQualities();
			ValidateFinancialStatus();
			ValidateHousingSituation();
			ValidateHobbies();
			ValidatePreferences();
			ValidateAmbition();
			ValidateElement();
			ValidateTechnicalEquipmentPrivate();
			ValidateTechnicalEquipmentWork();
			ValidateIsReadOnly();
			ValidateNeedsRships();
			ValidateSelectedRequirement();
			ValidateTabPositionSettings();
			ValidateIdentifier();
			ValidateOwningRelationships();
			ValidateSelectedPersonaScenario();
			ValidateProcessResultAction();
			ValidateDialogSettings();
			ValidateElementDialogHistoryView();
		}

		/// <summary>
		/// Validates the Name property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateName()
		{
			string errorMessage = null;

			// Both null and "" count as missing. A name made only of spaces passes this check.
			if (String.IsNullOrEmpty(_name))
			{				
				// The message is looked up by localisation key, so its text follows the current UI
				// language.
				errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}

			// A null message clears any error stored earlier for Name, so fixing the name removes
			// the error.
			SetValidationError("Name", errorMessage);
		}

		/// <summary>
		/// Validates the Quote property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateQuote()
		{
			// Nothing sets a message here, so this always clears any Quote error. Most of the
			// validators below follow the same pattern.
			string errorMessage = null;
			SetValidationError("Quote", errorMessage);
		}

		/// <summary>
		/// Validates the Prerequisites property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidatePrerequisites()
		{
			string errorMessage = null;
			SetValidationError("Prerequisites", errorMessage);
		}

		/// <summary>
		/// Validates the BusinessGoals property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateBusinessGoals()
		{
			string errorMessage = null;
			SetValidationError("BusinessGoals", errorMessage);
		}

		/// <summary>
		/// Validates the ShortDescription property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateShortDescription()
		{
			string errorMessage = null;
			SetValidationError("ShortDescription", errorMessage);
		}

		/// <summary>
		/// Validates the DetailedDescription property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateDetailedDescription()
		{
			string errorMessage = null;
			SetValidationError("DetailedDescription", errorMessage);
		}

		/// <summary>
		/// Validates the Experience property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateExperience()
		{
			string errorMessage = null;
			SetValidationError("Experience", errorMessage);
		}

		/// <summary>
		/// Validates the Birthday property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateBirthday()
		{
			string errorMessage = null;
			SetValidationError("Birthday", errorMessage);
		}

		/// <summary>
		/// Validates the FamilyStatus property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateFamilyStatus()
		{
			string errorMessage = null;
			SetValidationError("FamilyStatus", errorMessage);
		}

		/// <summary>
		/// Validates the Children property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateChildren()
		{
			string errorMessage = null;
			SetValidationError("Children", errorMessage);
		}

		/// <summary>
		/// Validates the Residence property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateResidence()
		{
			string errorMessage = null;
			SetValidationError("Residence", errorMessage);
		}

		/// <summary>
		/// Validates the Photo property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidatePhoto()
		{
			string errorMessage = null;
			SetValidationError("Photo", errorMessage);
		}

		/// <summary>
		/// Validates the Category property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateCategory()
		{
			string errorMessage = null;
			SetValidationError("Category", errorMessage);
		}

		/// <summary>
		/// Validates the Occupation property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateOccupation()
		{
			string errorMessage = null;
			SetValidationError("Occupation", errorMessage);
		}

		/// <summary>
		/// Validates the Education property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateEducation()
		{
			string errorMessage = null;
			SetValidationError("Education", errorMessage);
		}

		/// <summary>
		/// Validates the Employer property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateEmployer()
		{
			string errorMessage = null;
			SetValidationError("Employer", errorMessage);
		}

		/// <summary>
		/// Validates the CareerGoals property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateCareerGoals()
		{
			string errorMessage = null;
			SetValidationError("CareerGoals", errorMessage);
		}

		/// <summary>
		/// Validates the FavoriteKindOfCommunication property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateFavoriteKindOfCommunication()
		{
			string errorMessage = null;
			SetValidationError("FavoriteKindOfCommunication", errorMessage);
		}

		/// <summary>
		/// Validates the WorkingEnvironment property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateWorkingEnvironment()
		{
			string errorMessage = null;
			SetValidationError("WorkingEnvironment", errorMessage);
		}

		/// <summary>
		/// Validates the ProfessionalInterests property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateProfessionalInterests()
		{
			string errorMessage = null;
			SetValidationError("ProfessionalInterests", errorMessage);
		}

		/// <summary>
		/// Validates the TeamplayerQualities property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateTeamplayerQualities()
		{
			string errorMessage = null;
			SetValidationError("TeamplayerQualities", errorMessage);
		}

		/// <summary>
		/// Validates the FinancialStatus property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateFinancialStatus()
		{
			string errorMessage = null;
			SetValidationError("FinancialStatus", errorMessage);
		}

		/// <summary>
		/// Validates the HousingSituation property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateHousingSituation()
		{
			string errorMessage = null;
			SetValidationError("HousingSituation", errorMessage);
		}

		/// <summary>
		/// Validates the Hobbies property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateHobbies()
		{
			string errorMessage = null;
			SetValidationError("Hobbies", errorMessage);
		}

		/// <summary>
		/// Validates the Preferences property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidatePreferences()
		{
			string errorMessage = null;
			SetValidationError("Preferences", errorMessage);
		}

		/// <summary>
		/// Validates the Ambition property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateAmbition()
		{
			string errorMessage = null;
			SetValidationError("Ambition", errorMessage);
		}

		/// <summary>
		/// Copies the data from the specified ViewData to the properties of current DialogModel.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if the framework passes any ViewData other than
			// PersonaDialogData, so this model must stay paired with the type named in its
			// ViewModel attribute.
			var personaDialogData = (PersonaDialogData) viewData;							
			// Every value below goes through its public setter rather than its field. Each
			// assignment that changes a value therefore reruns the full Validate and raises a
			// change notification, so loading is not silent.
			Name = personaDialogData.Name;
			Quote = personaDialogData.Quote;
			Prerequisites = personaDialogData.Prerequisites;
			BusinessGoals = personaDialogData.BusinessGoals;
			ShortDescription = personaDialogData.ShortDescription;
			DetailedDescription = personaDialogData.DetailedDescription;
			Experience = personaDialogData.Experience;
			Birthday = personaDialogData.Birthday;
			FamilyStatus = personaDialogData.FamilyStatus;
			Children = personaDialogData.Children;
			Residence = personaDialogData.Residence;
			Photo = personaDialogData.Photo;
			Category = personaDialogData.Category;
			Occupation = personaDialogData.Occupation;
			Education = personaDialogData.Education;
			Employer = personaDialogData.Employer;
			CareerGoals = personaDialogData.CareerGoals;
			FavoriteKindOfCommunication = personaDialogData.FavoriteKindOfCommunication;
			WorkingEnvironment = personaDialogData.WorkingEnvironment;
			ProfessionalInterests = personaDialogData.ProfessionalInterests;
			TeamplayerQualities = personaDialogData.TeamplayerQualities;
			FinancialStatus = personaDialogData.FinancialStatus;
			HousingSituation = personaDialogData.HousingSituation;
			Hobbies = personaDialogData.Hobbies;
			Preferences = personaDialogData.Preferences;
			Ambition = personaDialogData.Ambition;
			TechnicalEquipmentPrivate = personaDialogData.TechnicalEquipmentPrivate;
			TechnicalEquipmentWork = personaDialogData.TechnicalEquipmentWork;
			TabPositionSettings = personaDialogData.TabPositionSettings;
			Identifier = personaDialogData.Identifier;
			// The two lists are filled through the collection helper with this model as owner, not
			// through CreateItemIn..., so no new item is initialised here.
			_needsRships.CopyFromViewDataCollection(this, personaDialogData.NeedsRships);
			_owningRelationships.CopyFromViewDataCollection(this, personaDialogData.OwningRelationships);
			// A null reference in the data gives a null child here; otherwise the factory gets or
			// creates the child model with this model as its context. The setter then makes this
			// model the child's parent.
			Element = personaDialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, personaDialogData.Element) : null;
			DialogSettings = personaDialogData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, personaDialogData.DialogSettings) : null;
			ElementDialogHistoryView = personaDialogData.ElementDialogHistoryView != null ? ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, personaDialogData.ElementDialogHistoryView) : null;
		}


		/// <summary>
		/// Copies the data of the current DialogModel to the specified ViewData.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			// The same cast rule applies as when copying from ViewData. The list and child
			// references are written from the current view models, so list edits made in the
			// dialog reach the data.
			var personaDialogData = (PersonaDialogData) viewData;
			personaDialogData.Name = Name;
			personaDialogData.Quote = Quote;
			personaDialogData.Prerequisites = Prerequisites;
			personaDialogData.BusinessGoals = BusinessGoals;
			personaDialogData.ShortDescription = ShortDescription;
			personaDialogData.DetailedDescription = DetailedDescription;
			personaDialogData.Experience = Experience;
			personaDialogData.Birthday = Birthday;
			personaDialogData.FamilyStatus = FamilyStatus;
			personaDialogData.Children = Children;
			personaDialogData.Residence = Residence;
			personaDialogData.Photo = Photo;
			personaDialogData.Category = Category;
			personaDialogData.Occupation = Occupation;
			personaDialogData.Education = Education;
			personaDialogData.Employer = Employer;
			personaDialogData.CareerGoals = CareerGoals;
			personaDialogData.FavoriteKindOfCommunication = FavoriteKindOfCommunication;
			personaDialogData.WorkingEnvironment = WorkingEnvironment;
			personaDialogData.ProfessionalInterests = ProfessionalInterests;
			personaDialogData.TeamplayerQualities = TeamplayerQualities;
			personaDialogData.FinancialStatus = FinancialStatus;
			personaDialogData.HousingSituation = HousingSituation;
			personaDialogData.Hobbies = Hobbies;
			personaDialogData.Preferences = Preferences;
			personaDialogData.Ambition = Ambition;
			personaDialogData.TechnicalEquipmentPrivate = TechnicalEquipmentPrivate;
			personaDialogData.TechnicalEquipmentWork = TechnicalEquipmentWork;
			// These collections are rebuilt from the current items each time this method runs, so
			// removing an item here removes it from the resulting data.
			personaDialogData.NeedsRships = _needsRships.GetViewDataCollection<PersonaNeedsRshipViewData>();
			personaDialogData.OwningRelationships = _owningRelationships.GetViewDataCollection<OwningPersonaScenarioViewData>();
			// A missing Element or DialogSettings is written as null instead of throwing.
			personaDialogData.Element = Element?.GetViewData<ElementStateViewData>();
			personaDialogData.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
			personaDialogData.TabPositionSettings = TabPositionSettings;
		}

		/// <summary>
		/// Gets all entity ids observed by this ViewModel and its children (recursively)
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only this model's own id is reported, and nothing when the id is null. Ids of child
			// models are not added here.
			if (EntityId != null)
			{
				yield return EntityId;
			}

		}
		
		/// <summary>
		/// The ViewModel's Element property
		/// </summary>
		public ElementStateViewModel Element
		{
			get { return _element; }
			
			set 
			{
				if (_element != value)
				{					
					_element = value;
					// The parent is set before Validate and the notification, so handlers reacting
					// to the change see the child already attached. Passing null detaches nothing
					// from the old child.
					if (_element != null)
					{
						_element.SetParentViewModel(this);
					}

					Validate();					
					FirePropertyChanged("Element");
				}
			}
		}		

		/// <summary>
		/// Validates the ElementView property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateElementView()
		{
			string errorMessage = null;
			SetValidationError("ElementView", errorMessage);
		}

		/// <summary>
		/// Gets all children of the current ViewModel.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			// This builds on the base list, so base-class children stay included in the result.
			var children = base.GetChildren();
			children.AddRange(_needsRships);
			children.AddRange(_owningRelationships);
			// The single children are added as they stand; any of them may be null when no data
			// was loaded for it.
			children.Add(_element);
			children.Add(_dialogSettings);
			children.Add(_elementDialogHistoryView);

			return children;
		}

		/// <summary>
		/// Adds a child ViewModel with the specified PropertyName to the current DialogModel.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name decides where the child goes. The list names append, and the
			// single names replace the field directly without validation or a change notification.
			if (propertyName == "NeedsRships")
			{
				_needsRships.Add(((PersonaNeedsRshipViewModel) (childViewModel)));
			}
			else if (propertyName == "OwningRelationships")
			{
				_owningRelationships.Add(((OwningPersonaScenarioViewModel) (childViewModel)));
			}
			else if (propertyName == "Element")
			{
				_element = ((ElementStateViewModel) (childViewModel));
			}
			else if (propertyName == "DialogSettings")
			{
				_dialogSettings = ((DialogSettingsViewModel) (childViewModel));
			}
			else if (propertyName == "ElementDialogHistoryView")
			{
				_elementDialogHistoryView = ((ElementDialogHistoryViewModel) (childViewModel));
			}
			else
			{
				// Names not handled here go to the base class.
				base.AddChild(childViewModel, propertyName);
			}
			// This runs for every branch, including the base one, so every added child gets this
			// model as its parent.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Validates the Element property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateElement()
		{
			string errorMessage = null;
			SetValidationError("Element", errorMessage);
		}

		/// <summary>
		/// The ViewModel's TechnicalEquipmentPrivate property
		/// </summary>
		public string TechnicalEquipmentPrivate
		{
			get { return _technicalEquipmentPrivate; }
			
			set
			{
				if (_technicalEquipmentPrivate != value)
				{
					_technicalEquipmentPrivate = value;
					Validate();
					FirePropertyChanged("TechnicalEquipmentPrivate");
				}
			}
		}

		/// <summary>
		/// The ViewModel's TechnicalEquipmentWork property
		/// </summary>
		public string TechnicalEquipmentWork
		{
			get { return _technicalEquipmentWork; }
			
			set
			{
				if (_technicalEquipmentWork != value)
				{
					_technicalEquipmentWork = value;
					Validate();
					FirePropertyChanged("TechnicalEquipmentWork");
				}
			}
		}

		/// <summary>
		/// Validates the TechnicalEquipmentPrivate property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateTechnicalEquipmentPrivate()
		{
			string errorMessage = null;
			SetValidationError("TechnicalEquipmentPrivate", errorMessage);
		}

		/// <summary>
		/// Validates the TechnicalEquipmentWork property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateTechnicalEquipmentWork()
		{
			string errorMessage = null;
			SetValidationError("TechnicalEquipmentWork", errorMessage);
		}

		/// <summary>
		/// The ViewModel's IsReadOnly property
		/// </summary>
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			
			set
			{
				// Unlike the text fields, this setter does not call Validate; only the
				// notification fires.
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		/// <summary>
		/// Validates the IsReadOnly property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateIsReadOnly()
		{
			string errorMessage = null;
			SetValidationError("IsReadOnly", errorMessage);
		}

		/// <summary>
		/// Gets the readonly list of NeedsRships ViewModels
		/// </summary>
		public ReadOnlyObservableCollection<PersonaNeedsRshipViewModel> NeedsRships { get; private set; }

		/// <summary>
		/// Creates a new item in the NeedsRships list.
		/// </summary>
		public PersonaNeedsRshipViewModel CreateItemInNeedsRships(bool localInitialization)
		{
			PersonaNeedsRshipViewModel item;
			// When true, the item is built here and initialised with this model's EntityId and
			// this model as owner. Otherwise the view model service creates it with 0 as its
			// second argument.
			if (localInitialization)
			{
				item = new PersonaNeedsRshipViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<PersonaNeedsRshipViewModel>(this, 0);
			}

			// The two-argument Add passes this model as owner, unlike the Add in AddChild.
			_needsRships.Add(this, item);	
			return item;
		}

		/// <summary>
		/// Removes an item from the NeedsRships list.
		/// </summary>
		public void RemoveItemFromNeedsRships(PersonaNeedsRshipViewModel item)
		{
			// Removing an item that is not in the list has no effect on the list contents.
			_needsRships.Remove(item);
		}

		/// <summary>
		/// The ViewModel's SelectedRequirement property
		/// </summary>
		public PersonaNeedsRshipViewModel SelectedRequirement
		{
			get { return _selectedRequirement; }
			
			set
			{
				if (_selectedRequirement != value)
				{					
					_selectedRequirement = value;					
					// The selection does not trigger validation. It passes false to
					// FirePropertyChanged, unlike the field setters.
					FirePropertyChanged("SelectedRequirement", false);
				}
			}
		}		

		/// <summary>
		/// Validates the SelectedRequirement property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateSelectedRequirement()
		{
			string errorMessage = null;
			SetValidationError("SelectedRequirement", errorMessage);
		}

		/// <summary>
		/// The ViewModel's TabPositionSettings property
		/// </summary>
		public string TabPositionSettings
		{
			get { return _tabPositionSettings; }
			
			set
			{
				if (_tabPositionSettings != value)
				{
					_tabPositionSettings = value;
					Validate();
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}

		/// <summary>
		/// Validates the TabPositionSettings property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateTabPositionSettings()
		{
			string errorMessage = null;
			SetValidationError("TabPositionSettings", errorMessage);
		}

		/// <summary>
		/// Validates the NeedsRships property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateNeedsRships()
		{
			string errorMessage = null;
			SetValidationError("NeedsRships", errorMessage);
		}
		/// <summary>
		/// The ViewModel's Identifier property
		/// </summary>
		public string Identifier
		{
			get { return _identifier; }
			// The setter is internal, so code outside this assembly can only read the identifier.
			// It does not validate.
			internal set
			{
				if (_identifier != value)
				{				
					_identifier = value;					
					FirePropertyChanged("Identifier");
				}
			}
		}		

		/// <summary>
		/// Validates the Identifier property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateIdentifier()
		{
			string errorMessage = null;
			SetValidationError("Identifier", errorMessage);
		}

		/// <summary>
		/// Gets the readonly list of OwningRelationships ViewModels
		/// </summary>
		public ReadOnlyObservableCollection<OwningPersonaScenarioViewModel> OwningRelationships { get; private set; }

		/// <summary>
		/// Creates a new item in the OwningRelationships list.
		/// </summary>
		public OwningPersonaScenarioViewModel CreateItemInOwningRelationships(bool localInitialization = true)
		{
			OwningPersonaScenarioViewModel item;
			if (localInitialization)
			{
				item = new OwningPersonaScenarioViewModel();
				// Local initialisation links the new scenario item to this model's EntityId, the
				// same as for the needs list.
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<OwningPersonaScenarioViewModel>(this, 0);
			}

			// As with needs items, the owner is passed on add.
			_owningRelationships.Add(this, item);	
			return item;
		}

		/// <summary>
		/// Removes an item from the OwningRelationships list.
		/// </summary>
		public void RemoveItemFromOwningRelationships(OwningPersonaScenarioViewModel item)
		{
			_owningRelationships.Remove(item);
		}

		/// <summary>
		/// Validates the OwningRelationships property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateOwningRelationships()
		{
			string errorMessage = null;
			SetValidationError("OwningRelationships", errorMessage);
		}

		/// <summary>
		/// The ViewModel's SelectedPersonaScenario property
		/// </summary>
		public OwningPersonaScenarioViewModel SelectedPersonaScenario
		{
			get { return _selectedPersonaScenario; }
			
			set
			{
				if (_selectedPersonaScenario != value)
				{					
					_selectedPersonaScenario = value;					
					// As with SelectedRequirement, the selection is tracked without validation and
					// raises the two-argument notification with false.
					FirePropertyChanged("SelectedPersonaScenario", false);
				}
			}
		}		

		/// <summary>
		/// Validates the SelectedPersonaScenario property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateSelectedPersonaScenario()
		{
			string errorMessage = null;
			SetValidationError("SelectedPersonaScenario", errorMessage);
		}
		/// <summary>
		/// Validates the ProcessResultAction property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateProcessResultAction()
		{
			string errorMessage = null;
			SetValidationError("ProcessResultAction", errorMessage);
		}

		/// <summary>
		/// The ViewModel's DialogSettings property
		/// </summary>
		public DialogSettingsViewModel DialogSettings
		{
			get { return _dialogSettings; }
			
			set 
			{
				if (_dialogSettings != value)
				{					
					_dialogSettings = value;
					// The parent is attached before validation, as in the Element setter.
					if (_dialogSettings != null)
					{
						_dialogSettings.SetParentViewModel(this);
					}

					Validate();					
					FirePropertyChanged("DialogSettings");
				}
			}
		}		

		/// <summary>
		/// Validates the DialogSettings property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateDialogSettings()
		{
			string errorMessage = null;
			SetValidationError("DialogSettings", errorMessage);
		}

		/// <summary>
		/// Gets the custom width.
		/// </summary>
		public long GetCustomWidth()
		{
			// Without DialogSettings, or with a null width, this returns 0; callers must treat 0
			// as "no stored size".
			return DialogSettings?.Width ?? 0;
		}

		/// <summary>
		/// Gets the custom height.
		/// </summary>
		public long GetCustomHeight()
		{
			// The same fallback applies to height: 0 when settings or height are missing.
			return DialogSettings?.Height ?? 0;
		}

		/// <summary>
		/// The ViewModel's ElementDialogHistoryView property
		/// </summary>
		public ElementDialogHistoryViewModel ElementDialogHistoryView
		{
			get { return _elementDialogHistoryView; }
			// The setter is private; outside this class the history view is set only through
			// CopyFromViewData or AddChild.
			private set 
			{
				if (_elementDialogHistoryView != value)
				{					
					_elementDialogHistoryView = value;
					// The parent is attached before validation, as in the Element setter.
					if (_elementDialogHistoryView != null)
					{
						_elementDialogHistoryView.SetParentViewModel(this);
					}

					Validate();					
					FirePropertyChanged("ElementDialogHistoryView");
				}
			}
		}		

		/// <summary>
		/// Validates the ElementDialogHistoryView property of the DialogModel and sets a potential error message.
		/// </summary>
		private void ValidateElementDialogHistoryView()
		{
			string errorMessage = null;
			SetValidationError("ElementDialogHistoryView", errorMessage);
		}
	}
}
