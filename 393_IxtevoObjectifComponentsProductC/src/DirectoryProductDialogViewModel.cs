using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// Directory-Dialog
    /// </summary>
	[ViewModel(typeof(DirectoryProductDialogViewData))]
	public class DirectoryProductDialogViewModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
	{
		public Action<ViewModel> ProcessResultAction { get; set; }

		private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

        public DirectoryProductDialogViewModel()
		{
			AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
			ObserveChildren(_additionalChildren);
		}

		public string DefaultWorkingFolderPath
		{
			get { return _defaultWorkingFolderPath; }
			set
			{
				if (_defaultWorkingFolderPath == value) return;
				// The previous value is passed to DeepDebugNotifyPropertyChanging before the field changes; other setters
				// follow the same order.
				DeepDebugNotifyPropertyChanging(this.DefaultWorkingFolderPath);
				_defaultWorkingFolderPath = value;
				// The calculated path depends on both the name and the default path, so it is
				// recomputed here and in the Name setter; reading the backing fields avoids
				// running the getters during the update.
				CalculatedDefaultWorkingFolderPath = GetDefaultWorkingFolderPath(_name, _defaultWorkingFolderPath);
				Validate();
				FirePropertyChanged("DefaultWorkingFolderPath");
			}
		}
		private string _defaultWorkingFolderPath;

		public string CalculatedDefaultWorkingFolderPath
		{
			get { return _calculatedDefaultWorkingFolderPath; }
			set
			{
				if (_calculatedDefaultWorkingFolderPath == value) return;
				DeepDebugNotifyPropertyChanging(this.CalculatedDefaultWorkingFolderPath);
				_calculatedDefaultWorkingFolderPath = value;
				Validate();
				FirePropertyChanged("CalculatedDefaultWorkingFolderPath");
			}
		}
		private string _calculatedDefaultWorkingFolderPath;

		private string GetDefaultWorkingFolderPath(string name, string defaultWorkingFolderPath)
		{
			try
			{
				// With no EntityId the name is appended to the default folder, adding a backslash
				// only if missing: "M:\test" + "Dir" gives "M:\test\Dir", and "M:\test\" gives the
				// same. With an EntityId the last path segment is replaced by the name:
				// "M:\test\Old" with name "New" gives "M:\test\New".
				return EntityId == null
					? $"{defaultWorkingFolderPath}{(defaultWorkingFolderPath.EndsWith(@"\") ? string.Empty : @"\")}{name}"
					: $"{defaultWorkingFolderPath.Substring(0, defaultWorkingFolderPath.LastIndexOf('\\') + 1)}{name}";
			}
			catch (Exception)
			{
				// Any exception, such as a null default path in either branch, falls back to the
				// unchanged default path so the setters of Name and DefaultWorkingFolderPath never
				// throw from here.
				return defaultWorkingFolderPath;
			}
		}

		public string CurrentUserWorkingFolderPath
		{
			get { return _currentUserWorkingFolderPath; }
			set
			{
				if (_currentUserWorkingFolderPath == value) return;
				DeepDebugNotifyPropertyChanging(CurrentUserWorkingFolderPath);
				_currentUserWorkingFolderPath = value;
				Validate();
				FirePropertyChanged("CurrentUserWorkingFolderPath");
			}
		}
		private string _currentUserWorkingFolderPath;

		public bool IsRelativeWorkingFolderPath
		{
			get { return _isRelativeWorkingFolderPath; }
			set
			{
				if (_isRelativeWorkingFolderPath == value) return;
				DeepDebugNotifyPropertyChanging(IsRelativeWorkingFolderPath);
				_isRelativeWorkingFolderPath = value;
				Validate();
				FirePropertyChanged("IsRelativeWorkingFolderPath");
			}
		}
		private bool _isRelativeWorkingFolderPath;

		public ElementStateViewModel Element
		{
			get { return _element; }
			set
			{
				if (_element == value) return;
				// The child is only assigned here and not passed to DeepDebugNotifyPropertyChanging, so replacing it does
				// not mark the dialog dirty.
				_element = value;
				if (_element != null)
				{
					_element.SetParentViewModel(this);
				}
				Validate();
				FirePropertyChanged("Element");
			}
		}
		private ElementStateViewModel _element;


		/// <summary>
		/// Every setter that calls Validate reruns all checks, so a change to one property can
		/// update errors on others, such as the path check depending on
		/// IsRelativeWorkingFolderPath.
		/// </summary>
		protected override void Validate()
		{
			ValidateDefaultWorkingFolderPath();
			ValidateCurrentUserWorkingFolderPath();
			ValidateIsRelativeWorkingFolderPath();
			ValidateElement();
			ValidateIsReadOnly();
			ValidateAdditionalChildren();
			ValidateDirectoryDescription();
			ValidateCalculatedDefaultWorkingFolderPath();
			ValidateName();
			ValidateInitialIsRelativeWorkingFolderPath();
			ValidateInitialCurrentUserWorkingFolderPath();
			ValidateTabPositionSettings();
			ValidateElementVariation();
			ValidateIsContextOrganization();
			ValidateProcessResultAction();
			ValidateDialogSettings();
			ValidateIsContextProject();
			ValidateElementDialogHistoryView();
		}

		private void ValidateDefaultWorkingFolderPath()
		{
			string msg = null;
			SetValidationError("DefaultWorkingFolderPath", msg);
		}

		private void ValidateCurrentUserWorkingFolderPath()
		{
			string msg = null;
			// Path syntax is only checked for absolute paths on an existing entity whose id is of
			// kind Main; new entities and other id kinds skip this check.
			if(!IsRelativeWorkingFolderPath && !(EntityId == null || EntityId.EntityIdKind != EntityIdKind.Entity)) // shortcut evaluation
			{
				// Path.GetFullPath throws an exception if it is invalid
				try
				{
					// The result is discarded; the call only serves to raise an exception for a
					// malformed path, whose message becomes the validation error.
					Path.GetFullPath(_currentUserWorkingFolderPath);
				}
				catch (Exception ex)
				{
					msg = ex.Message;
				}
			}

			// For revision RiaViewModel its common to be default values (if WorkingFolderPath has not been updated since the last save of an entity)
			// In that case we do not do Validation, because _currentUserWorkingFolderPath can be "" while DefaultWorkingFlderPath is still set to something
			// such as M:\test
			if(!IsRevisionViewModel)
			{
				// These checks run after the path check and overwrite its message, so an empty or
				// padded path reports the whitespace error rather than the path exception.
				if (string.IsNullOrWhiteSpace(_currentUserWorkingFolderPath))
				{
					msg = LocalizationService.Localize("DirectoryProductValidationExtension_NameIsNullOrEmpty");
				}
				else if (_currentUserWorkingFolderPath != _currentUserWorkingFolderPath.Trim())
				{
					msg = LocalizationService.Localize("DirectoryProductValidationExtension_NameHasLeadingOrTrailingWhitespace");
				}
			}

			SetValidationError("CurrentUserWorkingFolderPath", msg);
		}

		private void ValidateIsRelativeWorkingFolderPath()
		{
			string msg = null;
			SetValidationError("IsRelativeWorkingFolderPath", msg);
		}

		private void ValidateElement()
		{
			string msg = null;
			SetValidationError("Element", msg);
		}

		#region ViewModel implementation

		#region GetChildren, AddChildOverride

		protected override List<ViewModel> GetChildren()
		{
			var listOfChildren = base.GetChildren();
			// The single child fields may be null and are added as they are; additional children
			// follow the fixed children.
			listOfChildren.Add(_element);
			listOfChildren.Add(_elementVariation);
			listOfChildren.Add(_dialogSettings);
			listOfChildren.Add(_elementDialogHistoryView);
			listOfChildren.AddRange(_additionalChildren.Cast<ViewModel>());
			return listOfChildren;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Element":
					_element = (ElementStateViewModel)childViewModel;
					break;
				case "ElementVariation":
					_elementVariation = (ElementVariationViewModel)childViewModel;
					break;
				case "DialogSettings":
					_dialogSettings = (DialogSettingsViewModel)childViewModel;
					break;
				case "ElementDialogHistoryView":
					_elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
					break;
				case "AdditionalChildren":
					_additionalChildren.Add(childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Every child added through this method gets this model as parent, including children
			// passed on to the base class.
			childViewModel.SetParentViewModel(this);
		}

		#endregion

		#region CopyFromViewData, CopyToViewData

		protected override void CopyFromViewData(ViewData viewData)
		{
			var directoryProductDialogViewData = (DirectoryProductDialogViewData)viewData;

			// DefaultWorkingFolderPath is copied before Name, so the calculated path is first
			// built with a null name and recomputed when Name is set.
			DefaultWorkingFolderPath      = directoryProductDialogViewData.DefaultWorkingFolderPath;
			CurrentUserWorkingFolderPath  = directoryProductDialogViewData.CurrentUserWorkingFolderPath;
			IsRelativeWorkingFolderPath   = directoryProductDialogViewData.IsRelativeWorkingFolderPath;
			DirectoryDescription          = directoryProductDialogViewData.DirectoryDescription;
			Name                          = directoryProductDialogViewData.Name;
			TabPositionSettings           = directoryProductDialogViewData.TabPositionSettings;
			Element                       = directoryProductDialogViewData.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, directoryProductDialogViewData.Element)                             : null;
			ElementVariation              = directoryProductDialogViewData.ElementVariation != null ? ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, directoryProductDialogViewData.ElementVariation)     : null;
			DialogSettings                = directoryProductDialogViewData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, directoryProductDialogViewData.DialogSettings)       : null;
			ElementDialogHistoryView      = directoryProductDialogViewData.ElementDialogHistoryView != null ? ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, directoryProductDialogViewData.ElementDialogHistoryView) : null;
			_additionalChildren.CopyFromViewDataCollection(this, directoryProductDialogViewData.AdditionalChildren);

			// The initial values are taken after the current values are copied, so they record the
			// state as loaded and later edits can be compared against them.
			InitialIsRelativeWorkingFolderPath = IsRelativeWorkingFolderPath;
			InitialCurrentUserWorkingFolderPath = CurrentUserWorkingFolderPath;
			// The ignore list is built here rather than at construction because it combines fixed
			// names with the base class list.
			_additionalIgnoredProperties = InitAdditionalIgnoredProperties();
			
			// IsContextOrganization and IsContextProject are calculated depending on the EntityId information, which must be copied by base first.
			SetDirectoryContextInfo();
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var directoryProductDialogViewData = (DirectoryProductDialogViewData)viewData;

			directoryProductDialogViewData.DirectoryDescription     = DirectoryDescription;
			directoryProductDialogViewData.Name                     = Name;
			directoryProductDialogViewData.Element                  = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
			directoryProductDialogViewData.ElementVariation         = ElementVariation != null ? ElementVariation.GetViewData<ElementVariationViewData>() : null;
			directoryProductDialogViewData.DialogSettings           = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
			directoryProductDialogViewData.TabPositionSettings      = TabPositionSettings;
			// The path is trimmed on the way out, so a value that failed the leading or trailing
			// whitespace rule is still stored trimmed; null and blank values pass through
			// unchanged because Trim would change or fail on them.
			directoryProductDialogViewData.CurrentUserWorkingFolderPath = string.IsNullOrWhiteSpace(CurrentUserWorkingFolderPath) ? CurrentUserWorkingFolderPath : CurrentUserWorkingFolderPath.Trim() ;
			directoryProductDialogViewData.IsRelativeWorkingFolderPath = IsRelativeWorkingFolderPath;
		}

        #endregion

        #endregion

        protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields nothing for a new directory that has no id yet.
			if (EntityId != null) yield return EntityId;
		}


		public bool IsReadOnly 
		{ 
			get{ return _isReadOnly; } 
			set
			{
				if(_isReadOnly != value)
				{
					// Unlike the other editable properties, this setter neither marks the dialog
					// dirty nor revalidates.
					_isReadOnly = value;				
					FirePropertyChanged("IsReadOnly");
				}
			}
		}
		private bool _isReadOnly;

		public ElementVariationViewModel ElementVariation
		{
			get { return _elementVariation; }
			set
			{
				if (_elementVariation == value) return;
				_elementVariation = value;
				if (_elementVariation != null)
				{
					_elementVariation.SetParentViewModel(this);
				}
				Validate();
				FirePropertyChanged("ElementVariation");
			}
		}
		private ElementVariationViewModel _elementVariation;

		public bool InitialIsRelativeWorkingFolderPath
		{
			get { return _initialIsRelativeWorkingFolderPath; }
			private set
			{
				if (_initialIsRelativeWorkingFolderPath == value) return;
				_initialIsRelativeWorkingFolderPath = value;
				FirePropertyChanged("InitialIsRelativeWorkingFolderPath");
			}
		}
		private bool _initialIsRelativeWorkingFolderPath;

		public string InitialCurrentUserWorkingFolderPath
		{
			get { return _initialCurrentUserWorkingFolderPath; }
			private set
			{
				if (_initialCurrentUserWorkingFolderPath == value) return;
				_initialCurrentUserWorkingFolderPath = value;
				FirePropertyChanged("InitialCurrentUserWorkingFolderPath");
			}
		}
		private string _initialCurrentUserWorkingFolderPath;

		private void ValidateIsReadOnly()
		{
			string msg = null;
			SetValidationError("IsReadOnly", msg);
		}


		private void ValidateDirectoryDescription()
		{
			string msg = null;
			SetValidationError("DirectoryDescription", msg);
		}

		public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

		public string DirectoryDescription
		{
			get { return _directoryDescription; }
			set
			{
				if (_directoryDescription == value) return;
				DeepDebugNotifyPropertyChanging(this.DirectoryDescription);
				_directoryDescription = value;
				Validate();
				FirePropertyChanged("DirectoryDescription");
			}
		}
		private string _directoryDescription;

		private void ValidateName()
		{
			string msg = null;
			// Only null and empty are rejected here; a name of spaces passes this check.
			if (string.IsNullOrEmpty(_name))
			{
				msg = LocalizationService.Localize("DirectoryProductValidationExtension_NameIsNullOrEmpty");
			}
			else if (_name.IndexOfAny(Path.GetInvalidPathChars()) != -1 || _name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
			{
				msg = String.Format(LocalizationService.Localize("CoreComponent_Validation_NameContainsInvalidCharacters"), _name);
			}

			SetValidationError("Name", msg);
		}

		private void ValidateCalculatedDefaultWorkingFolderPath()
		{
			string msg = null;
			SetValidationError("CalculatedDefaultWorkingFolderPath", msg);
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name == value) return;
				DeepDebugNotifyPropertyChanging(this.Name);
				_name = value;
				// Uses the new name together with the current default path; if the default path is
				// still null the fallback returns null.
				CalculatedDefaultWorkingFolderPath = GetDefaultWorkingFolderPath(_name, _defaultWorkingFolderPath);
				Validate();
				FirePropertyChanged("Name");
			}
		}
		private string _name;

		private void ValidateInitialIsRelativeWorkingFolderPath()
		{
			string msg = null;
			SetValidationError("InitialIsRelativeWorkingFolderPath", msg);
		}

		private void ValidateInitialCurrentUserWorkingFolderPath()
		{
			string msg = null;
			SetValidationError("InitialCurrentUserWorkingFolderPath", msg);
		}

		public string TabPositionSettings
		{
			get { return _tabPositionSettings; }
			set
			{
				if (_tabPositionSettings == value) return;
				DeepDebugNotifyPropertyChanging(this.TabPositionSettings);
				_tabPositionSettings = value;
				Validate();
				FirePropertyChanged("TabPositionSettings");
			}
		}
		private string _tabPositionSettings;


		private void ValidateTabPositionSettings()
		{
			string msg = null;
			SetValidationError("TabPositionSettings", msg);
		}

		private void ValidateAdditionalChildren()
		{
			string msg = null;
			SetValidationError("AdditionalChildren", msg);
		}
		
		private void ValidateElementVariation()
		{
			string msg = null;
			SetValidationError("ElementVariation", msg);
		}

		#region AdditionalIgnoredPropertiesForSettingDirtyFlag
		
		// In Constructor new string[] {"IsContextOrganization", "IsContextProject"} is forbidden
		// Additional does given content in InitAdditionalIgnoredProperties()
		private string[] _additionalIgnoredProperties;

		/// <summary>
		/// Used to additionally override values to a string[] used by the RiaFramework to set dirty flag.
		/// Values in this array are ignored, when user modifies the element of this class type.
		/// The string[] is used as a parameter on the setter of each property to call Dirty(PropertyName, AdditionalIgnoredPropertiesForSettingDirtyFlag.
		/// Firstly because, some properties must not set dirty flag such as PackageType
		/// Secondly because, some properties are derived from other.
		/// For example OpenOrClosed is derived (on server side in cs datafiles) from PackageType and IsProductDependent.
		/// Therefore this.OpenOrClosed = value; if dirty flag should not be set to true. This can be achieved
		/// with values in AdditionalIgnoredPropertiesForSettingDirtyFlag.
		/// Therefore overriding AdditionalIgnoredPropertiesForDirtyFlag is necessary.
		/// </summary>
		protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
		{
			get { return _additionalIgnoredProperties; }
		}

		private string[] InitAdditionalIgnoredProperties()
		{
			// Property names listed here do not mark the dialog dirty when they change; the base
			// list is kept and extended.
			return
				new string[]{"IsContextOrganization", "IsContextProject"}.
				Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag).ToArray();
		}
		#endregion AdditionalIgnoredPropertiesForSettingDirtyFlag

		#region IsContextOrganization

		/// <summary>
		/// Boolean which tells if the EntityId-Owner is an organization. This property must not EntityId-independant, therefore it
		/// is not handled through xml. Dependent on the value of the EntityId-Owner, which is set with the attribute OwnerEntityId on
		/// class-object-level member. Therefore SetDirectoryContextInfo is called in CopyFromViewData.
		/// If the EntityId-Owner is a organization, then diffrent behavior occurs. For example the possibility to mark a directory
		/// as current or importable through the ribbon-button.
		/// </summary>
		public bool IsContextOrganization
		{
			get { return _isContextOrganization;}
			set
			{
				if(_isContextOrganization == value) return;
				// Not passed to DeepDebugNotifyPropertyChanging; changes here do not count as user edits.
				_isContextOrganization = value;
				FirePropertyChanged("IsContextOrganization");
			}
		}
		private bool _isContextOrganization;

		private void ValidateIsContextOrganization()
		{
			string message = null;
			SetValidationError("IsContextOrganization", message);
		}
		#endregion IsContextOrganization

		private void ValidateProcessResultAction()
		{
			string message = null;
			SetValidationError("ProcessResultAction", message);
		}

		public DialogSettingsViewModel DialogSettings
		{
			get { return _dialogSettings; }
			set
			{
				if (_dialogSettings == value) return;
				_dialogSettings = value;
				if (_dialogSettings != null)
				{
					_dialogSettings.SetParentViewModel(this);
				}
				Validate();
				FirePropertyChanged("DialogSettings");
			}
		}
		private DialogSettingsViewModel _dialogSettings;

		private void ValidateDialogSettings()
		{
			string msg = null;
			SetValidationError("DialogSettings", msg);
		}

		#region IResizableDialogModel Members

		/// <summary>
		/// Falls back to 0 when no dialog settings are loaded or no width is stored; the same
		/// applies to the height below.
		/// </summary>
		public long GetCustomWidth() => _dialogSettings?.Width ?? 0;

		public long GetCustomHeight() => _dialogSettings?.Height ?? 0;
        #endregion

        #region IsContextProject
        /// <summary>
        /// Boolean which tells if the EntityId-Owner is a project. This property must not EntityId-independant, therefore it
        /// is not handled through xml. Dependent on the value of the EntityId-Owner, which is set with the attribute OwnerEntityId on
        /// class-object-level member. Therefore SetDirectoryContextInfo is called in CopyFromViewData.
        /// If the EntityId-Owner is a project, then diffrent behavior occurs. For example the possibility to mark a directory
        /// as current or importable through the ribbon-button.
        /// </summary>
        public bool IsContextProject
        {
            get { return _isContextProject; }
            set
            {

                if (_isContextProject == value) return;
                _isContextProject = value;
                FirePropertyChanged("IsContextProject");
            }
        }
        private bool _isContextProject;

        /// <summary>
        /// Gets organization or project information depending on content on EntityId and sets it properly.
        /// </summary>
        private void SetDirectoryContextInfo()
        {
            // EntityId takes precedence; OwnerEntityId is used when the directory has no id of its
            // own, as for a new directory.
            EntityId effectiveEntityId = this.EntityId ?? this.OwnerEntityId;

            // No id, or a context kind other than Project or Organization, leaves both flags
            // false; at most one flag is ever true.
            if (effectiveEntityId == null)
            {
                IsContextOrganization = false;
                IsContextProject = false;
            }
            else
            {
                switch (effectiveEntityId.ContextKind)
                {
                    case ContextKind.Project:
                        IsContextOrganization = false;
                        IsContextProject = true;
                        break;
                    case ContextKind.Organization:
                        IsContextOrganization = true;
                        IsContextProject = false;
                        break;
                    default:
                        IsContextOrganization = false;
                        IsContextProject = false;
                        break;
                }
            }
        }

        private void ValidateIsContextProject()
        {
            string message = null;
            SetValidationError("IsContextProject", message);
        }
        #endregion IsContextProject

        public ElementDialogHistoryViewModel ElementDialogHistoryView
		{
			get { return _elementDialogHistoryView; }
			private set
			{
				if (_elementDialogHistoryView == value) return;
				_elementDialogHistoryView = value;
				if (_elementDialogHistoryView != null)
				{
					_elementDialogHistoryView.SetParentViewModel(this);
				}
				Validate();
				FirePropertyChanged("ElementDialogHistoryView");
			}
		}
		private ElementDialogHistoryViewModel _elementDialogHistoryView;

		private void ValidateElementDialogHistoryView()
		{
			string msg = null;
			SetValidationError("ElementDialogHistoryView", msg);
		}
	}
}
