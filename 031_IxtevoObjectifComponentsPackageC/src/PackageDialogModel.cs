/*
 * Backs the edit dialog for a package. CopyFromViewData loads a PackageDialogData into bindable
 * properties and child view models, the dialog edits them, and CopyToViewData writes the editable
 * values back into the data. Nearly every setter calls Validate, which re-runs all per-property
 * checks, so a change to one property refreshes errors that depend on it. The language choice is
 * held as AssignedLanguage plus the FromEnclosingPackage switch, and SelectedLanguage and
 * CanSelectLanguage are derived from the two. IsSourceCodeDirectoryEnabled is recomputed from the
 * element's stereotype on load and whenever that stereotype changes. On save it decides whether
 * SolutionDirectoryId is kept.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using SystemPath = System.IO.Path;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	/// The casts in CopyFromViewData and CopyToViewData assume the view data is the
	/// PackageDialogData type named here; any other type throws InvalidCastException.
	/// </summary>
	[ViewModel(typeof(PackageDialogData))]
	public class PackageDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
	{
	    /// <summary>
	    /// Stored as given; nothing in this class invokes it, and its validator always records a
	    /// null message.
	    /// </summary>
	    public Action<ViewModel> ProcessResultAction { get; set; }

	    public PackageDialogModel()
	    {
	        // The wrapper is a live read-only view over _additionalChildren, which its field
	        // initializer has already created, so children added later through AddChild or
	        // CopyFromViewData show up here without replacing the wrapper.
	        AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
	        // Runs while every field is still at its default, so TechnicalName, Name and Element
	        // start out with errors until data is loaded or entered.
	        Validate();
	        ObserveChildren(_additionalChildren);
	    }

	    #region TechnicalName
	
		/// <summary>
		/// Besides direct assignment, this is also set by the Name setter while Name and
		/// TechnicalName are equal.
		/// </summary>
		public string TechnicalName
		{
			get
			{
				return _technicalName;
			}

			set
			{
				if (_technicalName != value)
				{
					string oldValue = _technicalName;
					_technicalName = value;

					// Errors are recomputed before the notification is raised, so handlers of
					// "TechnicalName" run after the new validation state is recorded.
					Validate();

					FirePropertyChanged("TechnicalName");
				}
			}
		}
	
		private string _technicalName;
	
		#endregion
		#region Validation

		/// <summary>
		/// Every check runs on each call, whatever property changed, so cross-property rules stay
		/// current. Setting IsPsmPackage or IsRelativePath, for example, immediately re-evaluates
		/// the Path and RelativePath checks that read them. Only TechnicalName, Element, Name, Path
		/// and RelativePath can produce a message; every other check always passes null.
		/// </summary>
		protected override void Validate()
		{
		    ValidateTechnicalName();
            ValidateElement();
			ValidateName();
			ValidateAssignedLanguage();
			ValidateNote();
			ValidateProject();
			ValidateColor();
			ValidateAvailableLanguages();
            ValidatePublic();
            ValidateNameSpace();
            ValidateEnclosingLanguageName();
            ValidateFromEnclosingPackage();
            ValidateSelectedLanguage();
            ValidatePath();
            ValidateIsRelativePath();
            ValidateRelativePath();
            ValidateIsPsmPackage();
		    ValidateIsReadOnly();
            ValidateElementVariation();
            ValidateAdditionalChildren();
		    ValidateIsContextOrganization();
		    ValidateTabPositionSettings();
		    ValidateElementVariationConfigurationView();
		    ValidatePackageSortKind();
            ValidateSolutionDirectoryName();
		    ValidateSolutionDirectoryId();
            ValidateCanOpenSolutionDirectory();
            ValidateIsSourceCodeDirectoryEnabled();
            ValidateProcessResultAction();
		    ValidateDialogSettings();
            ValidateElementDialogHistoryView();
		}

	    private void ValidateTechnicalName()
	    {
	        string errorMessage = null;

	        // Null and "" both count as empty; a whitespace-only value such as " " passes.
	        if (string.IsNullOrEmpty(_technicalName))
	        {
	            errorMessage = LocalizationService.Localize("GenericDialog_Validation_TechnicalNameIsEmpty");
	        }

	        SetValidationError("TechnicalName", errorMessage);
	    }
	    #endregion


		#region CopyFromViewData

		/// <summary>
		/// Assignments go through the property setters, so each changed value re-runs Validate and
		/// raises its own notification.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var packageViewData = (PackageDialogData)viewData;

		    // Name is assigned before TechnicalName. On a new model both are null, so the Name
		    // setter first copies the name into TechnicalName, and the next assignment then
		    // replaces it with the stored technical name.
		    Name = packageViewData.Name;
		    AvailableLanguages = packageViewData.AvailableLanguages;
            EnclosingLanguageName = packageViewData.EnclosingLanguageName;
		    TechnicalName = packageViewData.TechnicalName;
		    AssignedLanguage = packageViewData.AssignedLanguage;
		    Public = packageViewData.Public;
		    Note = packageViewData.Note;
		    NameSpace = packageViewData.NameSpace;
		    Project = packageViewData.Project;
		    Color = packageViewData.Color;
            Path = packageViewData.Path;
            IsRelativePath = packageViewData.IsRelativePath;
            RelativePath = packageViewData.RelativePath;
		    IsPsmPackage = packageViewData.IsPsmPackage;
		    TabPositionSettings = packageViewData.TabPositionSettings;
		    PackageSortKind = packageViewData.PackageSortKind;
		    SolutionDirectoryName = packageViewData.SolutionDirectoryName;
		    SolutionDirectoryId = packageViewData.SolutionDirectoryId;
		    // Each child view model is obtained through ViewModelFactory.GetOrCreate with this
		    // model as owner; a null entry in the data leaves the property null.
		    Element = packageViewData.Element == null ? null : ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, packageViewData.Element);
		    ElementVariation = packageViewData.ElementVariation == null ? null : ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, packageViewData.ElementVariation);
            ElementVariationConfigurationView = packageViewData.ElementVariationConfigurationView == null ? null : ViewModelFactory.GetOrCreate<ElementVariationConfigurationViewModel>(this, packageViewData.ElementVariationConfigurationView);
		    DialogSettings = packageViewData.DialogSettings == null ? null : ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, packageViewData.DialogSettings);
            ElementDialogHistoryView = packageViewData.ElementDialogHistoryView == null ? null : ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, packageViewData.ElementDialogHistoryView);

            // AdditionalChildren has no setter, so its content is filled through the backing
            // collection the wrapper observes.
            _additionalChildren.CopyFromViewDataCollection(this, packageViewData.AdditionalChildren);

		    // Derived from the loaded AssignedLanguage: null or empty means the enclosing
		    // package's language applies. Writing the field directly, not the FromEnclosingPackage
		    // property, keeps that setter from overwriting AssignedLanguage. It also means the
		    // load raises no FromEnclosingPackage, SelectedLanguage or CanSelectLanguage
		    // notification.
		    _fromEnclosingPackage = string.IsNullOrEmpty(AssignedLanguage);

            // AvailableLanguages is read as consecutive pairs, each becoming one key/value entry.
            // Five strings s0..s4 give (s0,s1) and (s2,s3), because the bound Count - 1 stops at i
            // = 2 and drops the unpaired s4. An empty list gives no entries. The list in the data
            // must be non-null, since Count is read directly.
            _availableLanguagesDisplayList = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < (packageViewData.AvailableLanguages.Count - 1); i+=2)
            {
                _availableLanguagesDisplayList.Add(new KeyValuePair<string, string>(packageViewData.AvailableLanguages[i], packageViewData.AvailableLanguages[i + 1]));
            }
            // Needs Element already assigned, because the flag is computed from its stereotype.
            SetSourceCodeDirectoryEnabledFlag();

		    // Attached after the first computation, so later StereoTypeId changes on this loaded
		    // element recompute the flag; an element assigned later through the Element setter
		    // gets no handler.
		    if (Element != null) {
		        _element.PropertyChanged += OnElementStereoTypeIdChanged;
		    }
		}
		#endregion

		#region CopyToViewData

		/// <summary>
		/// AvailableLanguages, EnclosingLanguageName, IsPsmPackage, ElementDialogHistoryView and
		/// AdditionalChildren are read in CopyFromViewData but not written here.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var packageViewData = (PackageDialogData)viewData;
		    packageViewData.Name = Name;
            packageViewData.TechnicalName = TechnicalName;
            packageViewData.AssignedLanguage = AssignedLanguage;
		    packageViewData.Public = Public;
		    packageViewData.Note = Note;
		    packageViewData.NameSpace = NameSpace;
		    packageViewData.Project = Project;
		    packageViewData.Color = Color;
            packageViewData.Path = Path;
            packageViewData.IsRelativePath = IsRelativePath;
            packageViewData.RelativePath = RelativePath;
		    packageViewData.PackageSortKind = PackageSortKind;
            packageViewData.SolutionDirectoryName = SolutionDirectoryName;
		    packageViewData.SolutionDirectoryId = SolutionDirectoryId;
		    // Each child writes its own view data through GetViewData; a null child yields null in
		    // the data.
		    packageViewData.Element = Element == null ? null : Element.GetViewData<ElementStateViewData>();
		    packageViewData.ElementVariation = ElementVariation == null ? null : ElementVariation.GetViewData<ElementVariationViewData>();
		    packageViewData.ElementVariationConfigurationView = ElementVariationConfigurationView == null ? null : ElementVariationConfigurationView.GetViewData<ElementVariationConfigurationViewData>();
		    packageViewData.DialogSettings = DialogSettings == null ? null : DialogSettings.GetViewData<DialogSettingsViewData>();
		    packageViewData.TabPositionSettings = TabPositionSettings;

			// if the path is relative, clear the path
            if (IsRelativePath)
            {
                // Only the outgoing data loses the path; the model keeps its own Path value, so
                // switching back to an absolute path in the open dialog still shows it.
                packageViewData.Path = null;
            }
			
            // If stereotype is not source library stereotype then unset the SolutionDirectoryId.
            ResetPropertiesBasedOnStereotype(packageViewData);
		}

		#endregion

		/// <summary>
		/// Yields zero, one or two ids: the model's EntityId and the solution directory's id, each
		/// only when non-null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

            if (SolutionDirectoryId != null) {
                yield return SolutionDirectoryId;
            }
		}

		#region Children

		/// <summary>
		/// Starts from the base list and appends the five single child view models as currently
		/// held, in the order element, variation, variation configuration, dialog settings and
		/// history view, then all additional children.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();

			children.Add(_element);
			children.Add(_elementVariation);
            children.Add(_elementVariationConfigurationView);
            children.Add(_dialogSettings);
            children.Add(_elementDialogHistoryView);
			children.AddRange(_additionalChildren.Cast<ViewModel>());

			return children;
		}

	    /// <summary>
	    /// Counterpart of GetChildren: routes a child by the property name it belongs to. The
	    /// fields are written directly, bypassing the setters, so no Validate or change
	    /// notification happens. An "AdditionalChildren" child is appended to the others rather
	    /// than replacing them, and unknown names go to the base.
	    /// </summary>
	    protected override void AddChild(ViewModel childViewModel, String propertyName)
		{
		    if (propertyName == "Element")
		    {
		        _element = (ElementStateViewModel)childViewModel;
		    }
		    else if (propertyName == "ElementVariation")
		    {
		        _elementVariation = (ElementVariationViewModel)childViewModel;
		    }
		    else if (propertyName == "ElementVariationConfigurationView")
		    {
		        _elementVariationConfigurationView = (ElementVariationConfigurationViewModel)childViewModel;
		    }
		    else if (propertyName == "DialogSettings")
		    {
		        _dialogSettings = (DialogSettingsViewModel) childViewModel;
		    }
            else if (propertyName == "ElementDialogHistoryView")
            {
                _elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
            }
			else if (propertyName == "AdditionalChildren")
			{
				_additionalChildren.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

		    // Whichever branch took it, every child gets this model as parent.
		    childViewModel.SetParentViewModel(this);
		}
		#endregion


		#region Element

        /// <summary>
        /// The stereotype-change handler is attached only in CopyFromViewData, not by this setter,
        /// and assigning here does not re-run SetSourceCodeDirectoryEnabledFlag.
        /// </summary>
        public ElementStateViewModel Element
        {
            get
            {
                return _element;
            }

            set
            {
                if (_element != value)
                {
                    _element = value;

                    if (_element != null)
                    {
                        // Only the incoming element is re-parented; nothing is done to the element
                        // it replaces.
                        _element.SetParentViewModel(this);
                    }
                    
                    Validate();

                    FirePropertyChanged("Element");
                }
            }
        }

        private ElementStateViewModel _element = null;

	    private void ValidateElement()
	    {
	        string errorMessage = null;

	        // The stereotype counts as missing when there is no element at all, or when the
	        // element's StereoTypeId is null.
	        if (_element == null || _element.StereoTypeId == null)
	        {
	            errorMessage = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
	        }

	        SetValidationError("Element", errorMessage);
	    }
		#endregion


		#region Name

		public String Name
		{
			get
			{
				return _name;
			}

			set
			{
				if (_name != value)
				{
				    var oldName = _name;
                    _name = value;

                    // if name was technical name, update technical name (keep default behaviour)
                    if (oldName == TechnicalName) 
                    {
                        // Example: with Name and TechnicalName both "Orders", setting Name to
                        // "Sales" also sets TechnicalName to "Sales". Once TechnicalName has been
                        // edited to differ, later Name changes leave it alone.
                        TechnicalName = value;
                    }

				    // Runs after the linked TechnicalName update, so this Validate sees both new
				    // values.
				    Validate();

				    FirePropertyChanged("Name");
				}
			}
		}
		
		private String _name;

		private void ValidateName()
		{
			string errorMessage = null;

			if (String.IsNullOrEmpty(_name))
			{
				errorMessage = LocalizationService.Localize("GenericDialog_Validation_SemanticNameIsEmpty");
			}

			SetValidationError("Name", errorMessage);
		}
		#endregion

        #region AssignedLanguage

        /// <summary>
        /// Null or empty means the enclosing package's language applies. FromEnclosingPackage is
        /// derived from this value on load, and switching that flag on clears this value.
        /// </summary>
        public string AssignedLanguage
        {
            get
            {
                return _assignedLanguage;
            }

            set
            {
                if (_assignedLanguage != value)
                {
                    string oldValue = _assignedLanguage;
                    _assignedLanguage = value;

                    Validate();

                    FirePropertyChanged("AssignedLanguage");
                }
            }
        }

        private string _assignedLanguage;
        #endregion

		#region Note

		public String Note
		{
			get
			{
				return _note;
			}

			set
			{
				if (_note != value)
				{
					String oldValue = _note;
					_note = value;

					Validate();

					FirePropertyChanged("Note");
				}
			}
		}

		private String _note;

		#endregion
		#region Project
		
		public Boolean Project
		{
			get
			{
				return _project;
			}

			set
			{
				if (_project != value)
				{
					Boolean oldValue = _project;
					_project = value;

					Validate();

					FirePropertyChanged("Project");
				}
			}
		}

		private Boolean _project;

		#endregion
		#region Color

		public Int64 Color
		{
			get
			{
				return _color;
			}

			set
			{
				if (_color != value)
				{
					Int64 oldValue = _color;
					_color = value;

					Validate();

					FirePropertyChanged("Color");
				}
			}
		}

		private Int64 _color;
		
		#endregion
		#region AvailableLanguages

		/// <summary>
		/// The setter compares references, so assigning an equal but distinct list still validates
		/// and notifies, while changing the same list in place does neither.
		/// AvailableLanguagesDisplayList is built only in CopyFromViewData and is not rebuilt here.
		/// </summary>
		public List<String> AvailableLanguages
		{
			get
			{
				return _availableLanguages;
			}

			set
			{
				if (_availableLanguages != value)
				{
					List<String> oldValue = _availableLanguages;
					_availableLanguages = value;

					Validate();

					FirePropertyChanged("AvailableLanguages");
				}
			}
		}

		private List<String> _availableLanguages;

		#endregion
        #region Validate

        private void ValidateAssignedLanguage()
        {
            String errorMessage = null;

            SetValidationError("AssignedLanguage", errorMessage);
        }

		private void ValidateNote()
		{
			String errorMessage = null;

			SetValidationError("Note", errorMessage);
		}

		private void ValidateProject()
		{
			String errorMessage = null;

			SetValidationError("Project", errorMessage);
		}

		private void ValidateColor()
		{
			String errorMessage = null;

			SetValidationError("Color", errorMessage);
		}

		private void ValidateAvailableLanguages()
		{
			String errorMessage = null;

			SetValidationError("AvailableLanguages", errorMessage);
		}
		#endregion
		#region Public

        public Boolean Public
        {
            get
            {
                return _public;
            }

            set
            {
                if (_public != value)
                {
                    Boolean oldValue = _public;
                    _public = value;

                    Validate();

                    FirePropertyChanged("Public");
                }
            }
        }

        private Boolean _public;

        #endregion
        #region NameSpace

        public Boolean NameSpace
        {
            get
            {
                return _nameSpace;
            }

            set
            {
                if (_nameSpace != value)
                {
                    Boolean oldValue = _nameSpace;
                    _nameSpace = value;

                    Validate();

                    FirePropertyChanged("NameSpace");
                }
            }
        }

        private Boolean _nameSpace;

        #endregion
		#region Validate

        private void ValidatePublic()
        {
            String errorMessage = null;

            SetValidationError("Public", errorMessage);
        }

        private void ValidateNameSpace()
        {
            String errorMessage = null;

            SetValidationError("NameSpace", errorMessage);
        }
        #endregion
		#region EnclosingLanguageName

        /// <summary>
        /// Read by SelectedLanguage while FromEnclosingPackage is on, and copied into
        /// AssignedLanguage as the starting own language when that flag is switched off.
        /// </summary>
        public String EnclosingLanguageName
        {
            get
            {
                return _enclosingLanguageName;
            }

            set
            {
                if (_enclosingLanguageName != value)
                {
                    String oldValue = _enclosingLanguageName;
                    _enclosingLanguageName = value;

                    Validate();

                    FirePropertyChanged("EnclosingLanguageName");
                }
            }
        }

        private String _enclosingLanguageName;

        private void ValidateEnclosingLanguageName()
        {
            String errorMessage = null;

            SetValidationError("EnclosingLanguageName", errorMessage);
        }

        #endregion
		#region FromEnclosingPackage

        /// <summary>
        /// false: own package language, true: enclosing package language
        /// </summary>
        public bool FromEnclosingPackage
        {
            get
            {
                return _fromEnclosingPackage;
            }
            // There is no equality check, so each assignment rewrites AssignedLanguage and raises
            // all three notifications. True clears AssignedLanguage. False seeds it with
            // EnclosingLanguageName, so an enclosing "X" makes AssignedLanguage "X" until another
            // language is chosen through SelectedLanguage.
            set
            {
                _fromEnclosingPackage = value;

                if (value)
                {
                    AssignedLanguage = null;
                }
                else
                {
                    AssignedLanguage = EnclosingLanguageName;
                }

                FirePropertyChanged("FromEnclosingPackage");
                // SelectedLanguage and CanSelectLanguage are computed from this flag, so their
                // changes are announced here.
                FirePropertyChanged("SelectedLanguage");
                FirePropertyChanged("CanSelectLanguage");
            }
        }

        public bool CanSelectLanguage
        {
            get
            {
                return !FromEnclosingPackage;
            }
        }

        /// <summary>
        /// Reads through to EnclosingLanguageName or AssignedLanguage depending on the flag. Writes
        /// are kept only in own-language mode; otherwise AssignedLanguage is set to null.
        /// </summary>
        public string SelectedLanguage
        {
            get
            {
                if (FromEnclosingPackage)
                {
                    return EnclosingLanguageName;
                }
                else
                {
                    return AssignedLanguage;
                }
            }
            set
            {
                AssignedLanguage = FromEnclosingPackage ? null : value;
            }
        }

        private Boolean _fromEnclosingPackage;

        private void ValidateFromEnclosingPackage()
        {
            String errorMessage = null;

            SetValidationError("FromEnclosingPackage", errorMessage);
        }

        private void ValidateSelectedLanguage()
        {
            String errorMessage = null;

            SetValidationError("SelectedLanguage", errorMessage);
        }

        #endregion

		#region Path

        public String Path
        {
            get
            {
                return _path;
            }

            set
            {
                if (_path != value)
                {
                    String oldValue = _path;
                    _path = value;

                    Validate();

                    FirePropertyChanged("Path");
                }
            }
        }

        private String _path;
		#endregion
		#region IsRelativePath

        /// <summary>
        /// Selects which of Path and RelativePath is checked. When true, CopyToViewData sends Path
        /// as null, and PSM packages then need a non-null RelativePath.
        /// </summary>
        public Boolean IsRelativePath
        {
            get
            {
                return _isRelativePath;
            }

            set
            {
                if (_isRelativePath != value)
                {
                    Boolean oldValue = _isRelativePath;
                    _isRelativePath = value;

                    Validate();

                    FirePropertyChanged("IsRelativePath");
                }
            }
        }

        private Boolean _isRelativePath;

        private void ValidatePath()
        {
            String errorMessage = null;

            // the path has to be rooted if it's a PSM package and the path is not relative
            if (IsPsmPackage && !_isRelativePath && !SystemPath.IsPathRooted(_path))
            {
                // With IsPsmPackage true and IsRelativePath false, a rooted path such as
                // "C:\\packages" on Windows passes. A bare "packages\\core" gets the message, and
                // so does a null Path, because IsPathRooted returns false for null. Non-PSM
                // packages and relative mode are never flagged.
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_PathIsNotAbsolute");
            }

            SetValidationError("Path", errorMessage);
        }

        private void ValidateIsRelativePath()
        {
            String errorMessage = null;

            SetValidationError("IsRelativePath", errorMessage);
        }

        #endregion

		#region RelativePath

        public String RelativePath
        {
            get
            {
                return _relativePath;
            }

            set
            {
                if (_relativePath != value)
                {
                    String oldValue = _relativePath;
                    _relativePath = value;

                    Validate();

                    FirePropertyChanged("RelativePath");
                }
            }
        }

        private String _relativePath;

        private void ValidateRelativePath()
        {
            String errorMessage = null;

            if (IsPsmPackage && IsRelativePath && _relativePath == null)
            {
                // Only null fails; an empty string passes this check.
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_RelativePathIsNull");
            }

            SetValidationError("RelativePath", errorMessage);
        }
        #endregion
		#region IsPsmPackage

        /// <summary>
        /// Gates both path checks. It is loaded from the data but not written back by
        /// CopyToViewData.
        /// </summary>
        public Boolean IsPsmPackage
        {
            get
            {
                return _isPsmPackage;
            }

            set
            {
                if (_isPsmPackage != value)
                {
                    Boolean oldValue = _isPsmPackage;
                    _isPsmPackage = value;

                    Validate();

                    FirePropertyChanged("IsPsmPackage");
                }
            }
        }

        private Boolean _isPsmPackage;

        private void ValidateIsPsmPackage()
        {
            String errorMessage = null;

            SetValidationError("IsPsmPackage", errorMessage);
        }
        #endregion

        /// <summary>
        /// Built only in CopyFromViewData from the AvailableLanguages pairs. It is null until then,
        /// and no change notification is raised when it is built.
        /// </summary>
        public List<KeyValuePair<string, string>> AvailableLanguagesDisplayList
        {
            get
            {
                return _availableLanguagesDisplayList;
            }
        }

        private List<KeyValuePair<string, string>> _availableLanguagesDisplayList;

        #region IsReadOnly

        /// <summary>
        /// Unlike most setters here, this one only notifies and does not call Validate; neither
        /// copy method reads or writes it.
        /// </summary>
        public Boolean IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;

                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private Boolean _isReadOnly;

        private void ValidateIsReadOnly()
        {
            String errorMessage = null;

            SetValidationError("IsReadOnly", errorMessage);
        }
        #endregion

		#region ElementVariation

        public ElementVariationViewModel ElementVariation
        {
            get
            {
                return _elementVariation;
            }

            set
            {
                if (_elementVariation != value)
                {
                    _elementVariation = value;

                    if (_elementVariation != null)
                    {
                        _elementVariation.SetParentViewModel(this);
                    }
                    
                    Validate();

                    FirePropertyChanged("ElementVariation");
                }
            }
        }

        private ElementVariationViewModel _elementVariation;

        private void ValidateElementVariation()
        {
            String errorMessage = null;

            SetValidationError("ElementVariation", errorMessage);
        }
        #endregion

        /// <summary>
        /// Assigned once in the constructor; its contents come from AddChild and CopyFromViewData,
        /// both of which write the backing collection.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }
		private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();


	    #region IsContextOrganization
		
		/// <summary>
		/// A plain auto-property: setting it neither validates nor notifies, and neither copy
		/// method touches it.
		/// </summary>
		public Boolean IsContextOrganization
		{
			get;
            set;
		}

	    private void ValidateIsContextOrganization()
	    {
	        String errorMessage = null;

	        SetValidationError("IsContextOrganization", errorMessage);
	    }

		#endregion


        #region TabPositionSettings

		public String TabPositionSettings
		{
			get
			{
				return _tabPositionSettings;
			}

			set
			{
				if (_tabPositionSettings != value)
				{
					String oldValue = _tabPositionSettings;
					_tabPositionSettings = value;

					Validate();

					FirePropertyChanged("TabPositionSettings");
				}
			}
		}

		private String _tabPositionSettings;

	    private void ValidateTabPositionSettings()
	    {
	        String errorMessage = null;

	        SetValidationError("TabPositionSettings", errorMessage);
	    }

		#endregion

        #region ElementVariationConfigurationView

        public ElementVariationConfigurationViewModel ElementVariationConfigurationView
        {
            get
            {
                return _elementVariationConfigurationView;
            }
            set
            {
                if (_elementVariationConfigurationView != value)
                {
                    _elementVariationConfigurationView = value;

                    if (_elementVariationConfigurationView != null)
                    {
                        _elementVariationConfigurationView.SetParentViewModel(this);
                    }

                    Validate();

                    FirePropertyChanged("ElementVariationConfigurationView");
                }
            }
        }

        private ElementVariationConfigurationViewModel _elementVariationConfigurationView;

        private void ValidateElementVariationConfigurationView()
        {
            String errorMessage = null;

            SetValidationError("ElementVariationConfigurationView", errorMessage);
        }

        #endregion
        #region validation method

        private void ValidateAdditionalChildren()
        {
            string errorMessage = null;

            SetValidationError("AdditionalChildren", errorMessage);
        }
        #endregion

        #region Sorting

        public PackageSortKind PackageSortKind
        {
            get
            {
                return _packageSortKind;
            }
            set
            {
                if (_packageSortKind != value)
                {
                    _packageSortKind = value;

                    Validate();

                    FirePropertyChanged("PackageSortKind");
                }
            }
        }

        private PackageSortKind _packageSortKind;

        private void ValidatePackageSortKind()
        {
            string errorMessage = null;

            SetValidationError("PackageSortKind", errorMessage);
        }

        /// <summary>
        /// Builds a new sequence of every PackageSortKind value on each read, in Enum.GetValues
        /// order, which is sorted by underlying value.
        /// </summary>
        public IEnumerable<PackageSortKind> PackageSortKinds {
            get {
                return Enum.GetValues(typeof(PackageSortKind)).Cast<PackageSortKind>();
            }
        }
		#endregion


        #region SourceLibrary
        /// <summary>
        /// Saved as is; unlike SolutionDirectoryId, it is not cleared when the source code
        /// directory is disabled.
        /// </summary>
        public string SolutionDirectoryName {
            get {
                return _solutionDirectoryName;
            }
            set {
                if (_solutionDirectoryName != value) {
                    _solutionDirectoryName = value;
                    Validate();
                    FirePropertyChanged("SolutionDirectoryName");
                }
            }
        }

        private string _solutionDirectoryName;

        public EntityId SolutionDirectoryId {
            get {
                return _solutionDirectoryId;
            }
            // There is no early exit, so every assignment recomputes CanOpenSolutionDirectory and
            // re-runs Validate, even for the same id.
            set {
                var oldValue = _solutionDirectoryId;
                _solutionDirectoryId = value;

                // True only for a non-null id whose HasListAccessKind() returns true; a null id
                // always yields false.
                CanOpenSolutionDirectory = _solutionDirectoryId != null && _solutionDirectoryId.HasListAccessKind();
                Validate();
                // The && operators bind tighter than ||, so an event fires when the id goes from
                // null to a value, or when a previous id is not EqualsIgnoreVersion to the new
                // one. Replacing an id with the same entity at another version updates the field
                // but raises no "SolutionDirectoryId" event, and null to null raises none.
                if (oldValue == null && _solutionDirectoryId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_solutionDirectoryId)) {
                    FirePropertyChanged("SolutionDirectoryId");
                }
            }
        }

        private EntityId _solutionDirectoryId;

        /// <summary>
        /// Set by the SolutionDirectoryId setter; the early return means the notification fires
        /// only when the value actually changes.
        /// </summary>
        public bool CanOpenSolutionDirectory {
            get {
                return _canOpenSolutionDirectory;
            }
            set {
                if (_canOpenSolutionDirectory == value) {
                    return;
                }
                _canOpenSolutionDirectory = value;
                FirePropertyChanged("CanOpenSolutionDirectory");
            }
        }

        private bool _canOpenSolutionDirectory;

        private void ValidateSolutionDirectoryName() {
            string errorMessage = null;

            SetValidationError("SolutionDirectoryName", errorMessage);
        }

        private void ValidateSolutionDirectoryId() {
            string errorMessage = null;

            SetValidationError("SolutionDirectoryId", errorMessage);
        }

        /// <summary>
        /// Computed by SetSourceCodeDirectoryEnabledFlag; on save, false makes CopyToViewData drop
        /// SolutionDirectoryId from the data.
        /// </summary>
        public bool IsSourceCodeDirectoryEnabled {
            get {
                return _isSourceCodeDirectoryEnabled;
            }
            set {
                if (_isSourceCodeDirectoryEnabled != value) {
                    _isSourceCodeDirectoryEnabled = value;
                    Validate();

                    FirePropertyChanged("IsSourceCodeDirectoryEnabled");
                }
            }
        }

        private bool _isSourceCodeDirectoryEnabled;


        private void SetSourceCodeDirectoryEnabledFlag() {
            // Without an element there is no stereotype to test, so the flag is simply off.
            if (Element == null) {
                IsSourceCodeDirectoryEnabled = false;
            }
            else {
                // Looks up the element's current stereotype by id, ignoring version; the result is
                // null when that stereotype is not among AvailableStereoTypes.
                var elementStereoType = Element.AvailableStereoTypes.FirstOrDefault(st => st.EntityId.EqualsIgnoreVersion(Element.StereoTypeId));
                // Both reference stereotypes are found by exact name. If several share a name the
                // first one wins, and a missing one disables its branch of the test below.
                var sourceLibraryStereotype = Element.AvailableStereoTypes.FirstOrDefault(st => st.Name == "Architecture");
                var outbackConfigurationItemsStereotype = Element.AvailableStereoTypes.FirstOrDefault(st => st.Name == "BusinessEntities");
                // This is two independent tests, each a prefix match on
                // HierarchicalSuperStereoTypeId. A reference value "AB" matches an element value
                // "ABC" or "AB" but not "BA", so each reference stereotype itself also qualifies.
                IsSourceCodeDirectoryEnabled = sourceLibraryStereotype != null && elementStereoType != null && elementStereoType.HierarchicalSuperStereoTypeId.StartsWith(sourceLibraryStereotype.HierarchicalSuperStereoTypeId) ||
                                   outbackConfigurationItemsStereotype != null && elementStereoType != null && elementStereoType.HierarchicalSuperStereoTypeId.StartsWith(outbackConfigurationItemsStereotype.HierarchicalSuperStereoTypeId);
            }
        }


        /// <summary>
        /// Runs last in CopyToViewData, after SolutionDirectoryId has been copied. A disabled
        /// source code directory therefore ends up null in the data, while the model keeps its own
        /// id.
        /// </summary>
        private void ResetPropertiesBasedOnStereotype(PackageDialogData packageDialogData) {
            if (!IsSourceCodeDirectoryEnabled) {
                packageDialogData.SolutionDirectoryId = null;
            }
        }


        /// <summary>
        /// Attached to the loaded element in CopyFromViewData. It reacts only to "StereoTypeId", so
        /// choosing another stereotype toggles IsSourceCodeDirectoryEnabled right away.
        /// </summary>
        private void OnElementStereoTypeIdChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "StereoTypeId") {
                SetSourceCodeDirectoryEnabledFlag();
            }
        }


        private void ValidateCanOpenSolutionDirectory() {
            string errorMessage = null;

            SetValidationError("CanOpenSolutionDirectory", errorMessage);
        }

        private void ValidateIsSourceCodeDirectoryEnabled() {
            string errorMessage = null;

            SetValidationError("IsSourceCodeDirectoryEnabled", errorMessage);
        }
        #endregion


        #region DialogSettings
        public DialogSettingsViewModel DialogSettings {
            get {
                return _dialogSettings;
            }
            set {
                if (_dialogSettings != value) {
                    _dialogSettings = value;

                    if (_dialogSettings != null) {
                        _dialogSettings.SetParentViewModel(this);
                    }

                    Validate();

                    FirePropertyChanged("DialogSettings");
                }
            }
        }
        private DialogSettingsViewModel _dialogSettings;
        private void ValidateProcessResultAction() {
            string errorMessage = null;

            SetValidationError("ProcessResultAction", errorMessage);
        }

        private void ValidateDialogSettings() {
            String errorMessage = null;

            SetValidationError("DialogSettings", errorMessage);
        }

        /// <summary>
        /// Both size getters read the DialogSettings child and fall back to 0 when there is none.
        /// </summary>
        public long GetCustomWidth() {
            return _dialogSettings?.Width ?? 0;
        }

        public long GetCustomHeight() {
            return _dialogSettings?.Height ?? 0;
        }

        #endregion

	    #region ElementDialogHistoryView

        public ElementDialogHistoryViewModel ElementDialogHistoryView
        {
            get
            {
                return _elementDialogHistoryView;
            }

            // The setter is private: this setter is used only by CopyFromViewData, AddChild fills
            // the field directly, and CopyToViewData never writes the history view back.
            private set
            {
                if (_elementDialogHistoryView != value)
                {
                    _elementDialogHistoryView = value;

                    if (_elementDialogHistoryView != null)
                    {
                        _elementDialogHistoryView.SetParentViewModel(this);
                    }

                    Validate();

                    FirePropertyChanged("ElementDialogHistoryView");
                }
            }
        }

        private ElementDialogHistoryViewModel _elementDialogHistoryView;

        private void ValidateElementDialogHistoryView()
        {
            String errorMessage = null;

            SetValidationError("ElementDialogHistoryView", errorMessage);
        }
        #endregion

	}
}
