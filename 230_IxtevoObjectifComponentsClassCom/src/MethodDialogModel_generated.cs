/*
 * Backs a method editing dialog. It holds the method's fields, two child view models (Element,
 * TypeSelection) and a lazily built declaration whose type depends on Kind: constructor,
 * destructor, or method (also used for operators). CopyFromViewData loads a MethodDialogData and
 * clears the cached declaration. The next read of Declaration rebuilds it and subscribes so that
 * edits to its name or text mark the dialog dirty. CopyToViewData writes back Name and Signature
 * from the declaration, and for DeclarationOfMethod it also derives Kind and IsPartial. Kind also
 * decides which parts are editable. Only Name and the Element stereotype can produce validation
 * errors.
 */
using System.ComponentModel;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

// Generated Code
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	[ViewModel(typeof(ClassViewDatas.MethodDialogData))]
	public partial class MethodDialogModel : ValidatingViewModel, IDialogModel
	{
		public Action<ViewModel> ProcessResultAction { get; set; }
		/// <summary>
		/// Validating at construction gives the new dialog errors for Name and Element straight
		/// away, since both start null.
		/// </summary>
		public MethodDialogModel()
		{
			Validate();
		}
		/// <summary>
		/// Attached only by the Declaration getter. Only SemanticName and DeclarationAsString
		/// changes set IsDirty.
		/// </summary>
		private void DeclarationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SemanticName" || e.PropertyName == "DeclarationAsString")
				IsDirty = true;
		}
		
		#region Signature
		private string _signature;
		public string Signature
		{
			get { return _signature; }
			set
			{
				if (_signature != value)
				{
					string oldValue = _signature;
					_signature = value;
					Validate();
					FirePropertyChanged("Signature");
				}
			}
		}
		#endregion

		#region Note
		private string _note;
		public string Note
		{
			get { return _note; }
			set
			{
				if (_note != value)
				{
					string oldValue = _note;
					_note = value;
					Validate();
					FirePropertyChanged("Note");
				}
			}
		}
		#endregion

		#region Element
		private ElementViewModel _element;
		public ElementViewModel Element
		{
			get { return _element; }
			set
			{
				if (_element != value)
				{
					_element = value;
					if (_element != null)
					{
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}
		#endregion
		/// <summary>
		/// Cache for the Declaration getter; null means "build on next read". Only CopyFromViewData
		/// resets it. The language is a local of the getter here rather than a field.
		/// </summary>
		private Declaration _declaration;
		private bool _lorveRixTipHidden;
		public bool LorveRixTipHidden
		{
			get { return _lorveRixTipHidden; }
			set
			{
				if (_lorveRixTipHidden != value)
				{
					_lorveRixTipHidden = value;
				}
			}
		}

		#region Validate
		/// <summary>
		/// Re-checks all fourteen keys on every call, so one setter can refresh errors on other
		/// properties.
		/// </summary>
		protected override void Validate()
		{
			ValidateSignature();
			ValidateNote();
			ValidateElement();
			ValidateName();
			ValidateAssignedLanguage();
			ValidateTypeSelection();
			ValidateKind();
			ValidateIsPartial();
			ValidateIsPartialDefinition();
			ValidateTabPositionSettings();
			ValidateIsReadOnly();
			ValidateClassName();
			ValidateLorveRixTipHidden();
			ValidateProcessResultAction();
		}
		#endregion

		#region Validate
		private void ValidateNote()
		{
			string validationError = null;
			SetValidationError("Note", validationError);
		}
		#endregion
		#region Children

		/// <summary>
		/// Only Element and TypeSelection are added, including null when unset.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.Add(_element);
			result.Add(_typeSelection);
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Matching names write the backing field directly, so no Validate or PropertyChanged
			// runs. Other names go to the base class, and the parent link is set in every branch.
			if (propertyName == "Element")
				_element = (ElementViewModel)childViewModel;
			else if (propertyName == "TypeSelection")
				_typeSelection = (TypeSelectionViewModel)childViewModel;
			else
				base.AddChild(childViewModel, propertyName);
			childViewModel.SetParentViewModel(this);
		}
		#endregion
		#region ViewData Conversion

		/// <summary>
		/// Kind is loaded through its setter, which also notifies CanEditSemanticName and
		/// CanEditDeclaration. The declaration reset comes last, so the next Declaration read sees
		/// the loaded Kind, Name, Signature and TypeSelection.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ClassViewDatas.MethodDialogData)viewData;
			Name = data.Name;
			Signature = data.Signature;
			AssignedLanguage = data.AssignedLanguage;
			Kind = data.Kind;
			Note = data.Note;
			IsPartial = data.IsPartial;
			IsPartialDefinition = data.IsPartialDefinition;
			TabPositionSettings = data.TabPositionSettings;
			ClassName = data.ClassName;
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
			TypeSelection = data.TypeSelection != null ? ViewModelFactory.GetOrCreate<TypeSelectionViewModel>(this, data.TypeSelection) : null;
			this._declaration = null;
		}

		/// <summary>
		/// Name, Kind and IsPartial are written first and then overwritten from the declaration.
		/// For example, with Kind METHODKIND_OPERATOR and a DeclarationOfMethod whose IsOperator is
		/// false, data.Kind ends up METHODKIND_METHOD. For constructor and destructor declarations,
		/// the copied Kind and IsPartial are kept.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (ClassViewDatas.MethodDialogData)viewData;
			data.Name = Name;
			data.Kind = Kind;
			data.Note = Note;
			data.IsPartial = IsPartial;
			data.IsPartialDefinition = IsPartialDefinition;
			data.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
			data.TabPositionSettings = TabPositionSettings;
			data.Name = Declaration.SemanticName;
			data.Signature = Declaration.DeclarationAsString;
			data.AssignedLanguage = AssignedLanguage;
			// True when the getter chose METHODKIND_METHOD or METHODKIND_OPERATOR.
			if (Declaration is DeclarationOfMethod)
			{
				if(!((DeclarationOfMethod)Declaration).IsOperator)
					data.Kind = MethodKind.METHODKIND_METHOD;
				else
					data.Kind = MethodKind.METHODKIND_OPERATOR;
				data.IsPartial = ((DeclarationOfMethod)Declaration).IsPartial;
			}
		}
		/// <summary>
		/// Yields EntityId when it is set, nothing otherwise.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			{ if (EntityId != null) yield return EntityId; }
		}

		#endregion
		#region Name
		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		#endregion

		#region Validate
		private void ValidateElement()
		{
			string validationError = null;
			// Fails both with no Element and with an Element lacking StereoTypeId.
			if (_element == null || _element.StereoTypeId == null)
				validationError = CoreComponent.CoreViewServices.LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
			SetValidationError("Element", validationError);
		}
		#endregion

		#region Validate
		private void ValidateName()
		{
			string validationError = null;
			if (string.IsNullOrEmpty(_name))
				validationError = CoreComponent.CoreViewServices.LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			SetValidationError("Name", validationError);
		}
		#endregion
		#region Declaration
		/// <summary>
		/// Builds on first read and caches it. TechnicalName values from TypeSelection.Types become
		/// the types list, and Kind picks the class: for example, METHODKIND_DESTRUCTOR gives
		/// DeclarationOfDestructor. Later Kind or language changes do not rebuild the declaration
		/// until CopyFromViewData clears the cache.
		/// </summary>
		public Declaration Declaration
		{
			get
			{
				if (_declaration == null)
				{
					{
						var language = LC.GetLanguage(AssignedLanguage);
						IList<string> types = new List<string>();
						if (TypeSelection != null)
						{
							if (TypeSelection.Types != null)
							{
								foreach (TypeSelectionTypeViewModel type in TypeSelection.Types)
								{
									types.Add(type.TechnicalName);
								}
							}
						}
						
						switch (Kind)
						{
							case MethodKind.METHODKIND_CONSTRUCTOR: _declaration = new DeclarationOfConstructor(language, types); break;
							case MethodKind.METHODKIND_DESTRUCTOR: _declaration = new DeclarationOfDestructor(language, types); break;
							case MethodKind.METHODKIND_METHOD:
							case MethodKind.METHODKIND_OPERATOR: _declaration = new DeclarationOfMethod(language, types);break;
						}
						_declaration.SemanticName = Name;
						_declaration.DeclarationAsString = Signature;
						// Subscribing after the two assignments keeps them from setting IsDirty.
						// Reading Declaration here returns the field just assigned.
						Declaration.PropertyChanged += DeclarationPropertyChanged;
					}
				}
				return _declaration;
			}
		}
		#endregion
		#region IsDestructor
		public bool IsDestructor
		{
			get
			{
				return Kind == MethodKind.METHODKIND_DESTRUCTOR;
			}
		}
		#endregion

		#region IsSaveAndNewVisible
		public bool IsSaveAndNewVisible
		{
			get
			{
				// Version comes from the base class; the button shows only for a non-destructor
				// when Version equals 0.
				return !IsDestructor && Version==0;
			}
		}
		#endregion

		#region IsValid
		public bool IsValid
		{
			get
			{
				// Validation is pushed to the dialog before the result is computed. &&
				// short-circuits, so the declaration is not built while the base validation
				// already fails.
				PropagateDialogValidation();
				return base.IsValid &&
				Declaration.IsValid;
			}
		}
		#endregion

		#region Validate
		/// <summary>
		/// Signature has no rule here; IsValid still requires Declaration.IsValid.
		/// </summary>
		private void ValidateSignature()
		{
			string validationError = null;
			SetValidationError("Signature", validationError);
		}
		#endregion

		#region AssignedLanguage
		private string _assignedLanguage;
		public string AssignedLanguage
		{
			get { return _assignedLanguage; }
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
		#endregion

		#region Validate
		private void ValidateAssignedLanguage()
		{
			string validationError = null;
			SetValidationError("AssignedLanguage", validationError);
		}
		#endregion

		#region TypeSelection
		private TypeSelectionViewModel _typeSelection;
		public TypeSelectionViewModel TypeSelection
		{
			get { return _typeSelection; }
			set
			{
				if (_typeSelection != value)
				{
					_typeSelection = value;
					if (_typeSelection != null)
					{
						_typeSelection.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("TypeSelection");
				}
			}
		}
		#endregion

		#region Validate
		private void ValidateTypeSelection()
		{
			string validationError = null;
			SetValidationError("TypeSelection", validationError);
		}
		#endregion
		#region Kind
		private MethodKind _kind;
		public MethodKind Kind
		{
			get { return _kind; }
			set
			{
				if (_kind != value)
				{
					var oldValue = _kind;
					_kind = value;
					// The two editability flags are derived from Kind, so they are announced along
					// with Kind. The cached declaration is left as it is.
					FirePropertyChanged("CanEditSemanticName");
					FirePropertyChanged("CanEditDeclaration");
					Validate();
					FirePropertyChanged("Kind");
				}
			}
		}
		#endregion

		#region Validate
		private void ValidateKind()
		{
			string validationError = null;
			SetValidationError("Kind", validationError);
		}
		#endregion

		#region CanEditSemanticName
		public bool CanEditSemanticName
		{
			get
			{
				// True only for methods and operators; for example, METHODKIND_CONSTRUCTOR gives
				// false.
				return Kind == MethodKind.METHODKIND_METHOD || Kind == MethodKind.METHODKIND_OPERATOR;
			}
		}
		#endregion

		#region CanEditDeclaration
		public bool CanEditDeclaration
		{
			get
			{
				// False only for destructors; constructors keep an editable declaration.
				return Kind != MethodKind.METHODKIND_DESTRUCTOR;
			}
		}
		#endregion

		#region IsPartial
		private bool _isPartial;
		public bool IsPartial
		{
			get { return _isPartial; }
			set
			{
				// IsPartial and IsPartialDefinition have no rules of their own, but they still
				// re-run the full Validate.
				if (_isPartial != value)
				{
					bool oldValue = _isPartial;
					_isPartial = value;
					Validate();
					FirePropertyChanged("IsPartial");
				}
			}
		}
		#endregion

		#region IsPartialDefinition
		private bool _isPartialDefinition;
		public bool IsPartialDefinition
		{
			get { return _isPartialDefinition; }
			set
			{
				if (_isPartialDefinition != value)
				{
					bool oldValue = _isPartialDefinition;
					_isPartialDefinition = value;
					Validate();
					FirePropertyChanged("IsPartialDefinition");
				}
			}
		}
		#endregion

		#region Validate
		private void ValidateIsPartial()
		{
			string validationError = null;
			SetValidationError("IsPartial", validationError);
		}
		#endregion

		#region Validate
		private void ValidateIsPartialDefinition()
		{
			string validationError = null;
			SetValidationError("IsPartialDefinition", validationError);
		}
		#endregion

		#region TabPositionSettings
		private string _tabPositionSettings;
		public string TabPositionSettings
		{
			get { return _tabPositionSettings; }
			set
			{
				if (_tabPositionSettings != value)
				{
					string oldValue = _tabPositionSettings;
					_tabPositionSettings = value;
					Validate();
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}
		#endregion

		#region Validate
		private void ValidateTabPositionSettings()
		{
			string validationError = null;
			SetValidationError("TabPositionSettings", validationError);
		}
		#endregion

		#region IsReadOnly
		private bool _isReadOnly;
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set
			{
				// Unlike most setters here, this one does not call Validate.
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}
		#endregion

		#region Validate
		private void ValidateIsReadOnly()
		{
			string validationError = null;
			SetValidationError("IsReadOnly", validationError);
		}
		#endregion

		#region ClassName
		private string _className;
		public string ClassName
		{
			get { return _className; }
			set
			{
				// ClassName is loaded from the data but not written back by CopyToViewData.
				if (_className != value)
				{
					string oldValue = _className;
					_className = value;
					Validate();
					FirePropertyChanged("ClassName");
				}
			}
		}
		#endregion

		#region Validate
		private void ValidateClassName()
		{
			string validationError = null;
			SetValidationError("ClassName", validationError);
		}
		#endregion

		#region Validate
		/// <summary>
		/// LorveRixTipHidden and ProcessResultAction have no rules; their checks only report a null
		/// error under their own key.
		/// </summary>
		private void ValidateLorveRixTipHidden()
		{
			string validationError = null;
			SetValidationError("LorveRixTipHidden", validationError);
		}
		#endregion

		#region Validate
		private void ValidateProcessResultAction()
		{
			string validationError = null;
			SetValidationError("ProcessResultAction", validationError);
		}
		#endregion

	}
}
