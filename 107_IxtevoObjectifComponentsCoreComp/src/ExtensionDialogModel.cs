namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	
using Ixtevo.RiaFramework.RiaAccessScopes;



	//# begin more
	//# end more

	[ViewModel(typeof(ExtensionDialogData))]
	public class ExtensionDialogModel : ValidatingViewModel
	{
		#region Fields
		
		private string _entityOrWrapperType;
		private string _name;
		private ElementStateViewModel _element;
		private string _contextFilter;
		private string _responseSchemaName;
		private string _requestSchemaName;
		private string _mainScriptName;
		private EntityId _responseSchemaId;
		private EntityId _requestSchemaId;
		private EntityId _mainScriptId;
		private ExtensionParameterViewModel _selectedExtensionParameter;
		private bool _isReadOnly;
		private bool _isImportEnabled;
		private bool _hasImportOperationFailed;
		private string _importOperationStatusMessage;

		#endregion

		#region Properties

		public ExtensionParameterViewModel SelectedExtensionParameter
		{
			get { return _selectedExtensionParameter; }
			set
			{
				if (_selectedExtensionParameter != value)
				{
					// The only setter with no Validate call; FirePropertyChanged is passed false
					// here, unlike every other setter.
					var oldSelectedExtensionParameter = _selectedExtensionParameter; // "var" for tracing, scope limitation!
					//# begin SelectedExtensionParameter.PropertyChanged.pre
					//# end SelectedExtensionParameter.PropertyChanged.pre
					_selectedExtensionParameter = value;	//!! Do not insert code: Use pre/post instead!
					//# begin SelectedExtensionParameter.PropertyChanged.post
					//# end SelectedExtensionParameter.PropertyChanged.post
					FirePropertyChanged("SelectedExtensionParameter", false);
				}
			}
		}

		public string EntityOrWrapperType
		{
			get { return _entityOrWrapperType; }
			set
			{
				if (_entityOrWrapperType != value)
				{
					var oldEntityOrWrapperType = _entityOrWrapperType; // "var" for tracing, scope limitation!
					//# begin EntityOrWrapperType.PropertyChanged.pre
					//# end EntityOrWrapperType.PropertyChanged.pre
					_entityOrWrapperType = value;	//!! Do not insert code: Use pre/post instead!
					//# begin EntityOrWrapperType.PropertyChanged.post
					RequestSchemaId = null;
					RequestSchemaName = null;

					ResponseSchemaId = null;
					ResponseSchemaName = null;

					// The schema setters each call Validate; this call covers the new type itself
					// after all four resets.
					Validate();
					//# end EntityOrWrapperType.PropertyChanged.post
					FirePropertyChanged("EntityOrWrapperType");
				}
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					var oldName = _name; // "var" for tracing, scope limitation!
					//# begin Name.PropertyChanged.pre
					//# end Name.PropertyChanged.pre
					_name = value;	//!! Do not insert code: Use pre/post instead!
					//# begin Name.PropertyChanged.post
					Validate();
					//# end Name.PropertyChanged.post
					FirePropertyChanged("Name");
				}
			}
		}

		public string ContextFilter
		{
			get { return _contextFilter; }
			set
			{
				if (_contextFilter != value)
				{
					var oldContextFilter = _contextFilter; // "var" for tracing, scope limitation!
					//# begin ContextFilter.PropertyChanged.pre
					//# end ContextFilter.PropertyChanged.pre
					_contextFilter = value;	//!! Do not insert code: Use pre/post instead!
					//# begin ContextFilter.PropertyChanged.post
					Validate();
					//# end ContextFilter.PropertyChanged.post
					FirePropertyChanged("ContextFilter");
				}
			}
		}

		public string ResponseSchemaName
		{
			get { return _responseSchemaName; }
			set
			{
				if (_responseSchemaName != value)
				{
					var oldResponseSchemaName = _responseSchemaName; // "var" for tracing, scope limitation!
					//# begin ResponseSchemaName.PropertyChanged.pre
					//# end ResponseSchemaName.PropertyChanged.pre
					_responseSchemaName = value;	//!! Do not insert code: Use pre/post instead!
					//# begin ResponseSchemaName.PropertyChanged.post
					Validate();
					//# end ResponseSchemaName.PropertyChanged.post
					FirePropertyChanged("ResponseSchemaName");
				}
			}
		}

		public string RequestSchemaName
		{
			get { return _requestSchemaName; }
			set
			{
				if (_requestSchemaName != value)
				{
					var oldRequestSchemaName = _requestSchemaName; // "var" for tracing, scope limitation!
					//# begin RequestSchemaName.PropertyChanged.pre
					//# end RequestSchemaName.PropertyChanged.pre
					_requestSchemaName = value;	//!! Do not insert code: Use pre/post instead!
					//# begin RequestSchemaName.PropertyChanged.post
					Validate();
					//# end RequestSchemaName.PropertyChanged.post
					FirePropertyChanged("RequestSchemaName");
				}
			}
		}

		public string MainScriptName
		{
			get { return _mainScriptName; }
			set
			{
				if (_mainScriptName != value)
				{
					var oldMainScriptName = _mainScriptName; // "var" for tracing, scope limitation!
					//# begin MainScriptName.PropertyChanged.pre
					//# end MainScriptName.PropertyChanged.pre
					_mainScriptName = value;	//!! Do not insert code: Use pre/post instead!
					//# begin MainScriptName.PropertyChanged.post
					Validate();
					//# end MainScriptName.PropertyChanged.post
					FirePropertyChanged("MainScriptName");
				}
			}
		}

		public EntityId ResponseSchemaId
		{
			get { return _responseSchemaId; }
			set
			{
				// Unlike the string setters there is no early-out: the old value is kept only to
				// decide afterwards whether to notify.
				var oldResponseSchemaId = _responseSchemaId; // "var" for tracing, scope limitation!
				//# begin ResponseSchemaId.PropertyChanged.pre
				//# end ResponseSchemaId.PropertyChanged.pre
				_responseSchemaId = value;	//!! Do not insert code: Use pre/post instead!
				//# begin ResponseSchemaId.PropertyChanged.post
				Validate();
				//# end ResponseSchemaId.PropertyChanged.post
				var wasModified = oldResponseSchemaId == null && _responseSchemaId != null || oldResponseSchemaId != null && !oldResponseSchemaId.EqualsIgnoreVersion(_responseSchemaId);
				if (wasModified)
				{
					FirePropertyChanged("ResponseSchemaId");
				}
			}
		}

		public EntityId RequestSchemaId
		{
			get { return _requestSchemaId; }
			set
			{
				var oldRequestSchemaId = _requestSchemaId; // "var" for tracing, scope limitation!
				//# begin RequestSchemaId.PropertyChanged.pre
				//# end RequestSchemaId.PropertyChanged.pre
				_requestSchemaId = value;	//!! Do not insert code: Use pre/post instead!
				//# begin RequestSchemaId.PropertyChanged.post
				Validate();
				//# end RequestSchemaId.PropertyChanged.post
				var wasModified = oldRequestSchemaId == null && _requestSchemaId != null || oldRequestSchemaId != null && !oldRequestSchemaId.EqualsIgnoreVersion(_requestSchemaId);
				if (wasModified)
				{
					FirePropertyChanged("RequestSchemaId");
				}
			}
		}

		public EntityId MainScriptId
		{
			get { return _mainScriptId; }
			set
			{
				var oldMainScriptId = _mainScriptId; // "var" for tracing, scope limitation!
				//# begin MainScriptId.PropertyChanged.pre
				//# end MainScriptId.PropertyChanged.pre
				_mainScriptId = value;	//!! Do not insert code: Use pre/post instead!
				//# begin MainScriptId.PropertyChanged.post
				Validate();
				//# end MainScriptId.PropertyChanged.post
				var wasModified = oldMainScriptId == null && _mainScriptId != null || oldMainScriptId != null && !oldMainScriptId.EqualsIgnoreVersion(_mainScriptId);
				if (wasModified)
				{
					FirePropertyChanged("MainScriptId");
				}
			}
		}

		public ElementStateViewModel Element
		{
			get { return _element; }
			set
			{
				if (_element != value)
				{
					var oldElement = _element; // "var" for tracing, scope limitation!
					//# begin Element.PropertyChanged.pre
					//# end Element.PropertyChanged.pre
					_element = value;	//!! Do not insert code: Use pre/post instead!
					//# begin Element.PropertyChanged.post
					if( _element != null ) _element.SetParentViewModel( this );
					Validate();
					//# end Element.PropertyChanged.post
					FirePropertyChanged("Element");
				}
			}
		}

		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set
			{
				if (_isReadOnly != value)
				{
					var oldIsReadOnly = _isReadOnly; // "var" for tracing, scope limitation!
					//# begin IsReadOnly.PropertyChanged.pre
					//# end IsReadOnly.PropertyChanged.pre
					_isReadOnly = value;	//!! Do not insert code: Use pre/post instead!
					//# begin IsReadOnly.PropertyChanged.post
					//# end IsReadOnly.PropertyChanged.post
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		public bool IsImportEnabled
		{
			get { return _isImportEnabled; }
			set
			{
				// Flipping import mode changes which fields are required, so everything is
				// revalidated.
				if (_isImportEnabled != value)
				{
					var oldIsImportEnabled = _isImportEnabled; // "var" for tracing, scope limitation!
					//# begin IsImportEnabled.PropertyChanged.pre
					//# end IsImportEnabled.PropertyChanged.pre
					_isImportEnabled = value;	//!! Do not insert code: Use pre/post instead!
					//# begin IsImportEnabled.PropertyChanged.post
					Validate();
					//# end IsImportEnabled.PropertyChanged.post
					FirePropertyChanged("IsImportEnabled");
				}
			}
		}

		public bool HasImportOperationFailed
		{
			get { return _hasImportOperationFailed; }
			set
			{
				if (_hasImportOperationFailed != value)
				{
					var oldHasImportOperationFailed = _hasImportOperationFailed; // "var" for tracing, scope limitation!
					//# begin HasImportOperationFailed.PropertyChanged.pre
					//# end HasImportOperationFailed.PropertyChanged.pre
					_hasImportOperationFailed = value;	//!! Do not insert code: Use pre/post instead!
					//# begin HasImportOperationFailed.PropertyChanged.post
					//# end HasImportOperationFailed.PropertyChanged.post
					FirePropertyChanged("HasImportOperationFailed");
				}
			}
		}

		public string ImportOperationStatusMessage
		{
			get { return _importOperationStatusMessage; }
			set
			{
				if (_importOperationStatusMessage != value)
				{
					var oldImportOperationStatusMessage = _importOperationStatusMessage; // "var" for tracing, scope limitation!
					//# begin ImportOperationStatusMessage.PropertyChanged.pre
					//# end ImportOperationStatusMessage.PropertyChanged.pre
					_importOperationStatusMessage = value;	//!! Do not insert code: Use pre/post instead!
					//# begin ImportOperationStatusMessage.PropertyChanged.post
					//# end ImportOperationStatusMessage.PropertyChanged.post
					FirePropertyChanged("ImportOperationStatusMessage");
				}
			}
		}

		private readonly ViewModelCollection<ExtensionParameterViewModel> _extensionParameters = new ViewModelCollection<ExtensionParameterViewModel>();
		private readonly ViewModelCollection<ExtensionParameterViewModel> _availableBuiltInExtensionParameters = new ViewModelCollection<ExtensionParameterViewModel>();

		public ExtensionDialogModel()
		{
			// The read-only wrappers expose the owned lists, so views see their changes but can
			// only add or remove items through the Create and Remove methods.
			ExtensionParameters = new ReadOnlyObservableCollection<ExtensionParameterViewModel>(_extensionParameters);
			AvailableBuiltInExtensionParameters = new ReadOnlyObservableCollection<ExtensionParameterViewModel>(_availableBuiltInExtensionParameters);
			// Only the user parameters are observed; the built-in list is not.
			ObserveChildren(_extensionParameters);
			//# begin ctor.initialization
			//# end ctor.initialization
		}

		public bool SelfAndChildrenAreValid
		{
			get
			{
				// Base validity and every parameter's own SelfAndChildrenAreValid must hold; an
				// empty parameter list counts as valid. Built-in parameters are not checked.
				return base.IsValid && _extensionParameters.All(m => m.SelfAndChildrenAreValid);
			}
		}

		public override bool IsValid
		{
			get
			{
				//# begin IsValid.pre
				//# end IsValid.pre
				PropagateDialogValidation();
				return base.IsValid;
				//# begin IsValid.post
				//# end IsValid.post
			}
		}


		/// <summary>
		/// Runs in full from most setters; the first block covers the core fields and the second
		/// the remaining fields. The order has no effect on the result, since each step sets only
		/// its own property's error.
		/// </summary>
		protected override void Validate()
		{
			//# begin Validate.pre
			//# end Validate.pre
			ValidateEntityOrWrapperType();
			ValidateContextFilter();
			ValidateResponseSchemaName();
			ValidateRequestSchemaName();
			ValidateMainScriptName();
			ValidateName();
			ValidateResponseSchemaId();
			ValidateRequestSchemaId();
			ValidateMainScriptId();
			ValidateElement();
			//# begin Validate.post
			//# end Validate.post
			//# begin more
			ValidateDescription();
			ValidateExtensionParameters();
			ValidateAvailableBuiltInExtensionParameters();
			ValidateSelectedExtensionParameter();
			ValidateContextStereoTypeName();
			ValidateContextStereoTypeId();
			ValidateIsReadOnly();
			ValidateRequiredAccessRights();
			ValidateExecutionTimeout();
			ValidateFileProductUploadTimeout();
			ValidateFileProductDownloadTimeout();
			ValidateImportFilePath();
			ValidateIsImportEnabled();
			ValidateHasImportOperationFailed();
			ValidateImportOperationStatusMessage();
			ValidateGenerateJavascriptEntryOnSave();
			ValidateGenerateRequestSchemaOnSave();
			ValidateGenerateResponseSchemaOnSave();
			ValidateUseRequestSchemaAsResponseSchema();
			//# end more
		}

		private void ValidateEntityOrWrapperType()
		{
			string errorMessage = null;
			//# begin EntityOrWrapperType.ValidationError

			//# end EntityOrWrapperType.ValidationError
			SetValidationError(nameof(EntityOrWrapperType), errorMessage);
		}

		private void ValidateName()
		{
			string errorMessage = null;
			//# begin Name.ValidationError
			if (string.IsNullOrEmpty(_name) && IsImportEnabled == false)
			{
				errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			//# end Name.ValidationError
			SetValidationError(nameof(Name), errorMessage);
		}



		/// <summary>
		/// The core fields come first, and EntityOrWrapperType before the schema ids: its setter
		/// clears the schema ids and names, so the loaded values must be assigned after it. Each
		/// setter revalidates, so the dialog is validated many times while loading.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var d = (ExtensionDialogData)viewData;

			EntityOrWrapperType = d.EntityOrWrapperType;
			ContextFilter = d.ContextFilter;
			ResponseSchemaName = d.ResponseSchemaName;
			RequestSchemaName = d.RequestSchemaName;
			MainScriptName = d.MainScriptName;
			Name = d.Name;
			ResponseSchemaId = d.ResponseSchemaId;
			RequestSchemaId = d.RequestSchemaId;
			MainScriptId = d.MainScriptId;

			//# begin CopyFromViewData.pre
			//# end CopyFromViewData.pre
			Description = d.Description;
			ContextStereoTypeName = d.ContextStereoTypeName;
			ContextStereoTypeId = d.ContextStereoTypeId;
			RequiredAccessRights = d.RequiredAccessRights;
			ExecutionTimeout = d.ExecutionTimeout;
			FileProductUploadTimeout = d.FileProductUploadTimeout;
			FileProductDownloadTimeout = d.FileProductDownloadTimeout;
			ImportFilePath = d.ImportFilePath;
			// GenerateRequestSchemaOnSave is applied before UseRequestSchemaAsResponseSchema, so
			// the coupling in their setters may change GenerateResponseSchemaOnSave after the
			// stored value is copied in.
			GenerateJavascriptEntryOnSave = d.GenerateJavascriptEntryOnSave;
			GenerateRequestSchemaOnSave = d.GenerateRequestSchemaOnSave;
			GenerateResponseSchemaOnSave = d.GenerateResponseSchemaOnSave;
			UseRequestSchemaAsResponseSchema = d.UseRequestSchemaAsResponseSchema;
			// Reuses or creates the child view model for the loaded element; a null element clears
			// it.
			Element = (d.Element == null ? null : ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, d.Element));
			_extensionParameters.CopyFromViewDataCollection(this, d.ExtensionParameters);
			_availableBuiltInExtensionParameters.CopyFromViewDataCollection(this, d.AvailableBuiltInExtensionParameters);
			//# begin CopyFromViewData.post
			//# end CopyFromViewData.post
		}

		/// <summary>
		/// ContextStereoTypeName and ImportFilePath are not copied back.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var d = (ExtensionDialogData)viewData;

			d.EntityOrWrapperType = EntityOrWrapperType;
			d.ContextFilter = ContextFilter;
			d.ResponseSchemaName = ResponseSchemaName;
			d.RequestSchemaName = RequestSchemaName;
			d.MainScriptName = MainScriptName;
			d.Name = Name;
			d.ResponseSchemaId = ResponseSchemaId;
			d.RequestSchemaId = RequestSchemaId;
			d.MainScriptId = MainScriptId;

			//# begin CopyToViewData.pre
			//# end CopyToViewData.pre
			d.Description = Description;
			d.ContextStereoTypeId = ContextStereoTypeId;
			d.RequiredAccessRights = RequiredAccessRights;
			d.ExecutionTimeout = ExecutionTimeout;
			d.FileProductUploadTimeout = FileProductUploadTimeout;
			d.FileProductDownloadTimeout = FileProductDownloadTimeout;
			d.Element = (Element == null ? null : Element.GetViewData<ElementStateViewData>());
			d.ExtensionParameters = _extensionParameters.GetViewDataCollection<ExtensionParameterViewData>();
			d.AvailableBuiltInExtensionParameters = _availableBuiltInExtensionParameters.GetViewDataCollection<ExtensionParameterViewData>();
			d.GenerateJavascriptEntryOnSave = GenerateJavascriptEntryOnSave;
			d.GenerateRequestSchemaOnSave = GenerateRequestSchemaOnSave;
			d.GenerateResponseSchemaOnSave = GenerateResponseSchemaOnSave;
			d.UseRequestSchemaAsResponseSchema = UseRequestSchemaAsResponseSchema;
			//# begin CopyToViewData.post
			//# end CopyToViewData.post
		}

		/// <summary>
		/// Only non-null ids are yielded, so an empty dialog may observe nothing.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
			if (ResponseSchemaId != null) yield return ResponseSchemaId;
			if (RequestSchemaId != null) yield return RequestSchemaId;
			if (MainScriptId != null) yield return MainScriptId;
			if (ContextStereoTypeId != null) yield return ContextStereoTypeId;
		}




		private void ValidateContextFilter()
		{
			string errorMessage = null;
			//# begin ContextFilter.ValidationError

			//# end ContextFilter.ValidationError
			SetValidationError(nameof(ContextFilter), errorMessage);
		}

		private void ValidateResponseSchemaName()
		{
			string errorMessage = null;
			//# begin ResponseSchemaName.ValidationError

			//# end ResponseSchemaName.ValidationError
			SetValidationError(nameof(ResponseSchemaName), errorMessage);
		}

		private void ValidateRequestSchemaName()
		{
			string errorMessage = null;
			//# begin RequestSchemaName.ValidationError

			//# end RequestSchemaName.ValidationError
			SetValidationError(nameof(RequestSchemaName), errorMessage);
		}

		private void ValidateMainScriptName()
		{
			string errorMessage = null;
			//# begin MainScriptName.ValidationError

			//# end MainScriptName.ValidationError
			SetValidationError(nameof(MainScriptName), errorMessage);
		}



		private void ValidateResponseSchemaId()
		{
			string errorMessage = null;
			//# begin ResponseSchemaId.ValidationError

			//# end ResponseSchemaId.ValidationError
			SetValidationError(nameof(ResponseSchemaId), errorMessage);
		}

		private void ValidateRequestSchemaId()
		{
			string errorMessage = null;
			//# begin RequestSchemaId.ValidationError

			//# end RequestSchemaId.ValidationError
			SetValidationError(nameof(RequestSchemaId), errorMessage);
		}

		private void ValidateMainScriptId()
		{
			string errorMessage = null;
			//# begin MainScriptId.ValidationError

			//# end MainScriptId.ValidationError
			SetValidationError(nameof(MainScriptId), errorMessage);
		}

		private void ValidateElement()
		{
			string errorMessage = null;
			//# begin Element.ValidationError

			//# end Element.ValidationError
			SetValidationError(nameof(Element), errorMessage);
		}



		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// _element is added even when null.
			children.Add(_element);
			children.AddRange(_extensionParameters.Cast<ViewModel>());
			children.AddRange(_availableBuiltInExtensionParameters.Cast<ViewModel>());
			//# begin GetChildren.pre

			//# end GetChildren.pre
			return children;
			//# begin GetChildren.post

			//# end GetChildren.post
		}

		/// <summary>
		/// Children restored by property name go straight into the backing fields, with no Validate
		/// or change notification; unknown names go to the base. Every child is re-parented either
		/// way.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Element" :
					_element = (ElementStateViewModel)childViewModel;
					break;
				case "ExtensionParameters" :
					_extensionParameters.Add((ExtensionParameterViewModel)childViewModel);
					break;
				case "AvailableBuiltInExtensionParameters" :
					_availableBuiltInExtensionParameters.Add((ExtensionParameterViewModel)childViewModel);
					break;
				default: 
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		#endregion
		
		//# begin more
		#region Fields
		
		private string _description;
		private string _contextStereoTypeName;
		private EntityId _contextStereoTypeId;
		private AccessKind _requiredAccessRights;
		private long? _executionTimeout;
		private long? _fileProductUploadTimeout;
		private long? _fileProductDownloadTimeout;
		private string _importFilePath;
		private bool _generateJavascriptEntryOnSave;
		private bool _generateRequestSchemaOnSave;
		private bool _generateResponseSchemaOnSave;
		private bool _useRequestSchemaAsResponseSchema;
		#endregion
		public string Description
		{
			get { return _description; }
			set
			{
				if (_description != value)
				{
					var oldDescription = _description; // "var" for tracing, scope limitation!
					//# begin Description.PropertyChanged.pre
					//# end Description.PropertyChanged.pre
					_description = value;	//!! Do not insert code: Use pre/post instead!
					//# begin Description.PropertyChanged.post
					Validate();
					//# end Description.PropertyChanged.post
					FirePropertyChanged("Description");
				}
			}
		}

		
		#region Commands


		#endregion

		public ReadOnlyObservableCollection<ExtensionParameterViewModel> ExtensionParameters
		{
			get; private set;
		}

		#region Collection Extension


		/// <summary>
		/// With localInitialization the parameter is built and initialised here against this
		/// dialog's EntityId; otherwise the view model service creates it. Either way it joins the
		/// list owned by this dialog.
		/// </summary>
		public ExtensionParameterViewModel CreateItemInExtensionParameters(bool localInitialization)
		{
			var createdViewModel = localInitialization ?
				new ExtensionParameterViewModel()
				: ViewModelService.InitViewModel<ExtensionParameterViewModel>(this);
			if (localInitialization)
				createdViewModel.InitNew(EntityId, this);
			// Adding goes through the owned collection, because the public ExtensionParameters is
			// a read-only wrapper over it.
			_extensionParameters.Add(this, createdViewModel);
			return createdViewModel;
		}

		public void RemoveItemFromExtensionParameters(ExtensionParameterViewModel item)
		{
			_extensionParameters.Remove(item);
		}

		#endregion

		private void ValidateDescription()
		{
			string errorMessage = null;
			//# begin Description.ValidationError
			//# end Description.ValidationError
			SetValidationError(nameof(Description), errorMessage);
		}

		private void ValidateExtensionParameters()
		{
			string errorMessage = null;
			//# begin ExtensionParameters.ValidationError
			if (_extensionParameters != null)
			{
                // Parameter names must be unique, compared case-sensitively with null counting as
                // one name. For example two parameters named "a" fail, "a" and "A" pass. The rule
                // is lifted during import.
                if (_extensionParameters.GroupBy(p => p.Name).Any(g => g.Count() > 1) && IsImportEnabled == false)
				{
					errorMessage = LocalizationService.Localize("ExtensionDialog_Validation_DuplucateParameterNames");
				}
            }
            //# end ExtensionParameters.ValidationError
            SetValidationError(nameof(ExtensionParameters), errorMessage);
		}

		public ReadOnlyObservableCollection<ExtensionParameterViewModel> AvailableBuiltInExtensionParameters
		{
			get; private set;
		}

		#region Collection Extension

		/// <summary>
		/// Same creation rules as CreateItemInExtensionParameters, for the built-in list.
		/// </summary>
		public ExtensionParameterViewModel CreateItemInAvailableBuiltInExtensionParameters(bool localInitialization)
		{
			var createdViewModel = localInitialization ?
				new ExtensionParameterViewModel()
				: ViewModelService.InitViewModel<ExtensionParameterViewModel>(this);
			if (localInitialization)
				createdViewModel.InitNew(EntityId, this);
			_availableBuiltInExtensionParameters.Add(this, createdViewModel);
			return createdViewModel;
		}

		public void RemoveItemFromAvailableBuiltInExtensionParameters(ExtensionParameterViewModel item)
		{
			_availableBuiltInExtensionParameters.Remove(item);
		}

		#endregion

		private void ValidateAvailableBuiltInExtensionParameters()
		{
			string errorMessage = null;
			//# begin AvailableBuiltInExtensionParameters.ValidationError
			//# end AvailableBuiltInExtensionParameters.ValidationError
			SetValidationError(nameof(AvailableBuiltInExtensionParameters), errorMessage);
		}


		/// <summary>
		/// Copies name, type and all three value forms from the built-in parameter with the given
		/// name onto the target. When the target is null or no built-in parameter matches, nothing
		/// changes.
		/// </summary>
		public void SyncParameterToBuiltInParameterByName(ExtensionParameterViewModel targetParameter, string sourceBuiltInParameterName)
		{

			// Equals is case-sensitive and is called on each built-in parameter's Name, so one
			// with a null Name throws.
			var sourceBuiltInParameter = this.AvailableBuiltInExtensionParameters.FirstOrDefault(p => p.Name.Equals(sourceBuiltInParameterName));

			if (targetParameter != null && sourceBuiltInParameter != null)
			{
				targetParameter.Name = sourceBuiltInParameter.Name;
				targetParameter.Type = sourceBuiltInParameter.Type;
				targetParameter.ValueAsString = sourceBuiltInParameter.ValueAsString;
				targetParameter.ValueAsBool = sourceBuiltInParameter.ValueAsBool;
				targetParameter.ValueAsDouble = sourceBuiltInParameter.ValueAsDouble;
			}
		}

		private void ValidateSelectedExtensionParameter()
		{
			string errorMessage = null;
			//# begin SelectedExtensionParameter.ValidationError
			//# end SelectedExtensionParameter.ValidationError
			SetValidationError(nameof(SelectedExtensionParameter), errorMessage);
		}

		private void ValidateContextStereoTypeName()
		{
			string errorMessage = null;
			//# begin ContextStereoTypeName.ValidationError
			if (string.IsNullOrEmpty(_contextStereoTypeName) &&
				IsImportEnabled == false)
			{
				errorMessage = LocalizationService.Localize("ExtensionDialog_Validation_ContextStereoTypeIsNull");
			}
			//# end ContextStereoTypeName.ValidationError
			SetValidationError(nameof(ContextStereoTypeName), errorMessage);
		}

		public string ContextStereoTypeName
		{
			get { return _contextStereoTypeName; }
			// Only settable inside the assembly, and unlike the other setters it does not
			// revalidate; ContextStereoTypeName's error updates on the next Validate.
			internal set
			{
				if (_contextStereoTypeName != value)
				{
					var oldContextStereoTypeName = _contextStereoTypeName; // "var" for tracing, scope limitation!
					//# begin ContextStereoTypeName.PropertyChanged.pre
					//# end ContextStereoTypeName.PropertyChanged.pre
					_contextStereoTypeName = value;	//!! Do not insert code: Use pre/post instead!
					//# begin ContextStereoTypeName.PropertyChanged.post
					//# end ContextStereoTypeName.PropertyChanged.post
					FirePropertyChanged("ContextStereoTypeName");
				}
			}
		}

		private void ValidateContextStereoTypeId()
		{
			string errorMessage = null;
			//# begin ContextStereoTypeId.ValidationError
			//# end ContextStereoTypeId.ValidationError
			SetValidationError(nameof(ContextStereoTypeId), errorMessage);
		}

		public EntityId ContextStereoTypeId
		{
			get { return _contextStereoTypeId; }
			set
			{
				var oldContextStereoTypeId = _contextStereoTypeId; // "var" for tracing, scope limitation!
				//# begin ContextStereoTypeId.PropertyChanged.pre
				//# end ContextStereoTypeId.PropertyChanged.pre
				_contextStereoTypeId = value;	//!! Do not insert code: Use pre/post instead!
				//# begin ContextStereoTypeId.PropertyChanged.post
				Validate();
				//# end ContextStereoTypeId.PropertyChanged.post
				var wasModified = oldContextStereoTypeId == null && _contextStereoTypeId != null || oldContextStereoTypeId != null && !oldContextStereoTypeId.EqualsIgnoreVersion(_contextStereoTypeId);
				if (wasModified)
				{
					FirePropertyChanged("ContextStereoTypeId");
				}
			}
		}

		public AccessKind RequiredAccessRights
		{
			get { return _requiredAccessRights; }
			set
			{
				if (_requiredAccessRights != value)
				{
					var oldRequiredAccessRights = _requiredAccessRights; // "var" for tracing, scope limitation!
					//# begin RequiredAccessRights.PropertyChanged.pre
					//# end RequiredAccessRights.PropertyChanged.pre
					_requiredAccessRights = value;	//!! Do not insert code: Use pre/post instead!
					//# begin RequiredAccessRights.PropertyChanged.post
					Validate();
					//# end RequiredAccessRights.PropertyChanged.post
					FirePropertyChanged("RequiredAccessRights");
				}
			}
		}

		public long? ExecutionTimeout
		{
			get { return _executionTimeout; }
			set
			{
				if (_executionTimeout != value)
				{
					var oldExecutionTimeout = _executionTimeout; // "var" for tracing, scope limitation!
					//# begin ExecutionTimeout.PropertyChanged.pre
					//# end ExecutionTimeout.PropertyChanged.pre
					_executionTimeout = value;	//!! Do not insert code: Use pre/post instead!
					//# begin ExecutionTimeout.PropertyChanged.post
					Validate();
					//# end ExecutionTimeout.PropertyChanged.post
					FirePropertyChanged("ExecutionTimeout");
				}
			}
		}

		public long? FileProductUploadTimeout
		{
			get { return _fileProductUploadTimeout; }
			set
			{
				if (_fileProductUploadTimeout != value)
				{
					var oldFileProductUploadTimeout = _fileProductUploadTimeout; // "var" for tracing, scope limitation!
					//# begin FileProductUploadTimeout.PropertyChanged.pre
					//# end FileProductUploadTimeout.PropertyChanged.pre
					_fileProductUploadTimeout = value;	//!! Do not insert code: Use pre/post instead!
					//# begin FileProductUploadTimeout.PropertyChanged.post
					Validate();
					//# end FileProductUploadTimeout.PropertyChanged.post
					FirePropertyChanged("FileProductUploadTimeout");
				}
			}
		}

		public long? FileProductDownloadTimeout
		{
			get { return _fileProductDownloadTimeout; }
			set
			{
				if (_fileProductDownloadTimeout != value)
				{
					var oldFileProductDownloadTimeout = _fileProductDownloadTimeout; // "var" for tracing, scope limitation!
					//# begin FileProductDownloadTimeout.PropertyChanged.pre
					//# end FileProductDownloadTimeout.PropertyChanged.pre
					_fileProductDownloadTimeout = value;	//!! Do not insert code: Use pre/post instead!
					//# begin FileProductDownloadTimeout.PropertyChanged.post
					Validate();
					//# end FileProductDownloadTimeout.PropertyChanged.post
					FirePropertyChanged("FileProductDownloadTimeout");
				}
			}
		}


		private void ValidateIsReadOnly()
		{
			string errorMessage = null;
			//# begin IsReadOnly.ValidationError
			//# end IsReadOnly.ValidationError
			SetValidationError(nameof(IsReadOnly), errorMessage);
		}
		private void ValidateRequiredAccessRights()
		{
			string errorMessage = null;
			//# begin RequiredAccessRights.ValidationError
			//# end RequiredAccessRights.ValidationError
			SetValidationError(nameof(RequiredAccessRights), errorMessage);
		}
		private void ValidateExecutionTimeout()
		{
			string errorMessage = null;
			//# begin ExecutionTimeout.ValidationError
			//# end ExecutionTimeout.ValidationError
			SetValidationError(nameof(ExecutionTimeout), errorMessage);
		}
		private void ValidateFileProductUploadTimeout()
		{
			string errorMessage = null;
			//# begin FileProductUploadTimeout.ValidationError
			//# end FileProductUploadTimeout.ValidationError
			SetValidationError(nameof(FileProductUploadTimeout), errorMessage);
		}
		private void ValidateFileProductDownloadTimeout()
		{
			string errorMessage = null;
			//# begin FileProductDownloadTimeout.ValidationError
			//# end FileProductDownloadTimeout.ValidationError
			SetValidationError(nameof(FileProductDownloadTimeout), errorMessage);
		}

		public string ImportFilePath
		{
			get { return _importFilePath; }
			set
			{
				if (_importFilePath != value)
				{
					var oldImportFilePath = _importFilePath; // "var" for tracing, scope limitation!
					//# begin ImportFilePath.PropertyChanged.pre
					//# end ImportFilePath.PropertyChanged.pre
					_importFilePath = value;	//!! Do not insert code: Use pre/post instead!
					//# begin ImportFilePath.PropertyChanged.post
					Validate();
					//# end ImportFilePath.PropertyChanged.post
					FirePropertyChanged("ImportFilePath");
				}
			}
		}

		private void ValidateImportFilePath()
		{
			string errorMessage = null;
			//# begin ImportFilePath.ValidationError
			if (string.IsNullOrEmpty(_importFilePath) && this.IsImportEnabled)
			{
				errorMessage = LocalizationService.Localize("ExtensionDialog_Validation_ImportFilePathIsNullOrEmpty");
			}
			//# end ImportFilePath.ValidationError
			SetValidationError(nameof(ImportFilePath), errorMessage);
		}

		public bool GenerateJavascriptEntryOnSave
		{
			get { return _generateJavascriptEntryOnSave; }
			set
			{
				if (_generateJavascriptEntryOnSave != value)
				{
					var oldGenerateJavascriptCode = _generateJavascriptEntryOnSave; // "var" for tracing, scope limitation!
					//# begin GenerateJavascriptEntryOnSave.PropertyChanged.pre
					//# end GenerateJavascriptEntryOnSave.PropertyChanged.pre
					_generateJavascriptEntryOnSave = value;	//!! Do not insert code: Use pre/post instead!
					//# begin GenerateJavascriptEntryOnSave.PropertyChanged.post
					Validate();
					//# end GenerateJavascriptEntryOnSave.PropertyChanged.post
					FirePropertyChanged("GenerateJavascriptEntryOnSave");
				}
			}
		}

		public bool GenerateRequestSchemaOnSave
		{
			get { return _generateRequestSchemaOnSave; }
			set
			{
				if (_generateRequestSchemaOnSave != value)
				{
					var oldGenerateRequestSchemaOnSave = _generateRequestSchemaOnSave; // "var" for tracing, scope limitation!
					//# begin GenerateRequestSchemaOnSave.PropertyChanged.pre
					//# end GenerateRequestSchemaOnSave.PropertyChanged.pre
					_generateRequestSchemaOnSave = value;	//!! Do not insert code: Use pre/post instead!
					//# begin GenerateRequestSchemaOnSave.PropertyChanged.post
					if (_useRequestSchemaAsResponseSchema && value)
					{
						GenerateResponseSchemaOnSave = true;
					}

					// Reuse needs a request schema to come from somewhere. When generation is
					// switched off and no existing request schema is linked, reuse is cleared;
					// with a linked RequestSchemaId it stays on.
					if (!value && this.RequestSchemaId == null)
					{
						UseRequestSchemaAsResponseSchema = false;
					}

					// Validate runs after the dependent flags above are set, so the error state
					// reflects the final combination of all three.
					Validate();
					//# end GenerateRequestSchemaOnSave.PropertyChanged.post
					FirePropertyChanged("GenerateRequestSchemaOnSave");
				}
			}
		}

		public bool GenerateResponseSchemaOnSave
		{
			get { return _generateResponseSchemaOnSave; }
			set
			{
				if (_generateResponseSchemaOnSave != value)
				{
					var oldGenerateResponseSchemaOnSave = _generateResponseSchemaOnSave; // "var" for tracing, scope limitation!
					//# begin GenerateResponseSchemaOnSave.PropertyChanged.pre
					//# end GenerateResponseSchemaOnSave.PropertyChanged.pre
					_generateResponseSchemaOnSave = value;	//!! Do not insert code: Use pre/post instead!
					//# begin GenerateResponseSchemaOnSave.PropertyChanged.post
					Validate();
					//# end GenerateResponseSchemaOnSave.PropertyChanged.post
					FirePropertyChanged("GenerateResponseSchemaOnSave");
				}
			}
		}

		private void ValidateIsImportEnabled()
		{
			string errorMessage = null;
			//# begin IsImportEnabled.ValidationError
			//# end IsImportEnabled.ValidationError
			SetValidationError(nameof(IsImportEnabled), errorMessage);
		}

		private void ValidateHasImportOperationFailed()
		{
			string errorMessage = null;
			//# begin HasImportOperationFailed.ValidationError
			//# end HasImportOperationFailed.ValidationError
			SetValidationError(nameof(HasImportOperationFailed), errorMessage);
		}

		private void ValidateImportOperationStatusMessage()
		{
			string errorMessage = null;
			//# begin ImportOperationStatusMessage.ValidationError
			//# end ImportOperationStatusMessage.ValidationError
			SetValidationError(nameof(ImportOperationStatusMessage), errorMessage);
		}

		private void ValidateGenerateJavascriptEntryOnSave()
		{
			string errorMessage = null;
			//# begin GenerateJavascriptEntryOnSave.ValidationError
			//# end GenerateJavascriptEntryOnSave.ValidationError
			SetValidationError(nameof(GenerateJavascriptEntryOnSave), errorMessage);
		}

		private void ValidateGenerateRequestSchemaOnSave()
		{
			string errorMessage = null;
			//# begin GenerateRequestSchemaOnSave.ValidationError
			//# end GenerateRequestSchemaOnSave.ValidationError
			SetValidationError(nameof(GenerateRequestSchemaOnSave), errorMessage);
		}

		private void ValidateGenerateResponseSchemaOnSave()
		{
			string errorMessage = null;
			//# begin GenerateResponseSchemaOnSave.ValidationError
			//# end GenerateResponseSchemaOnSave.ValidationError
			SetValidationError(nameof(GenerateResponseSchemaOnSave), errorMessage);
		}

		public bool UseRequestSchemaAsResponseSchema
		{
			get { return _useRequestSchemaAsResponseSchema; }
			set
			{
				if (_useRequestSchemaAsResponseSchema != value)
				{
					var oldUseRequestSchemaAsResponseSchema = _useRequestSchemaAsResponseSchema; // "var" for tracing, scope limitation!
					//# begin UseRequestSchemaAsResponseSchema.PropertyChanged.pre
					//# end UseRequestSchemaAsResponseSchema.PropertyChanged.pre
					_useRequestSchemaAsResponseSchema = value;	//!! Do not insert code: Use pre/post instead!
					//# begin UseRequestSchemaAsResponseSchema.PropertyChanged.post
					if (value)
					{
						// Turning reuse on ties the response flag to request generation: if the
						// request schema is generated on save, the response one must be too; if an
						// existing request schema is linked instead, no separate response schema
						// is generated. With neither, GenerateResponseSchemaOnSave is left as it
						// was.
						if (_generateRequestSchemaOnSave)
						{
							GenerateResponseSchemaOnSave = true;
						}
						else if (RequestSchemaId != null)
						{
							GenerateResponseSchemaOnSave = false;
						}
					}

					Validate();
					//# end UseRequestSchemaAsResponseSchema.PropertyChanged.post
					FirePropertyChanged("UseRequestSchemaAsResponseSchema");
				}
			}
		}

		private void ValidateUseRequestSchemaAsResponseSchema()
		{
			string errorMessage = null;
			//# begin UseRequestSchemaAsResponseSchema.ValidationError
			//# end UseRequestSchemaAsResponseSchema.ValidationError
			SetValidationError(nameof(UseRequestSchemaAsResponseSchema), errorMessage);
		}

		//# end more
	}
}
