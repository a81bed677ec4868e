/*
 * Backs the dialog for editing a class property: it loads ClassPropertyDialogData into validated
 * properties, builds a property declaration for the assigned language, and writes the edited
 * values back. CopyFromViewData must run before CopyToViewData and before Declaration or the
 * visibility lists are used, because it creates the declaration, both modifier lists and their
 * bitmask adapters. Every setter except IsReadOnly re-runs the full Validate pass before raising
 * its change event, so error state is current when bindings refresh. Edits made through the
 * declaration mark the model dirty. On save, the declaration's name and signature take the place
 * of the plain Name and Signature.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	/// <summary>
	/// Each validator reports through SetValidationError, passing the property name and either a
	/// localized message or null.
	/// </summary>
	[ViewModel(typeof(ClassPropertyDialogData))]
	public class ClassPropertyDialogModel : ValidatingViewModel
	{
		private string _signature;
		private string _note;
		private bool _hasGetterCode;
		private bool _hasSetterCode;
		private bool _stdAttribute;
		private AccessRight _getterAccessType;
		private AccessRight _setterAccessType;
		private bool _isAutoImplemented;
		private ElementViewModel _element;
		/// <summary>
		/// The language, the declaration and the visibility fields below are assigned only in
		/// CopyFromViewData and stay null until then.
		/// </summary>
		private ILanguage language;
		private Declaration declaration;
		private ModifierCombination getterVisibilities;
		private ModifierCombination setterVisibilities;
		/// <summary>
		/// Each adapter links a modifier list to one stored AccessRight value held as a long
		/// bitmask. It writes changes back through the matching public setter.
		/// </summary>
		private ModifierToPersistenceAdapterForBitmask getterVisibilitiesAdapter;
		private ModifierToPersistenceAdapterForBitmask setterVisibilitiesAdapter;


		/// <summary>
		/// Validation runs on the empty model, so Signature, Name and Element start with errors
		/// until data is loaded.
		/// </summary>
		public ClassPropertyDialogModel()
		{
			Validate();
		}

		/// <summary>
		/// Only the declaration's name and text mark the model dirty; all other declaration
		/// property changes are ignored. The handler is attached after the declaration has been
		/// seeded, so loading data never sets IsDirty through this path.
		/// </summary>
		private void DeclarationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "SemanticName" || e.PropertyName == "DeclarationAsString")
			{
				this.IsDirty = true;
			}
		}

		public string Signature
		{
			get
			{
				return _signature;
			}
			set
			{
				if (_signature != value)
				{
					string oldValue = _signature;
					_signature = value;
					// Validation runs before the event, so a binding that reacts to Signature
					// already sees the updated error.
					Validate();
					FirePropertyChanged("Signature");
				}
			}
		}

		public string Note
		{
			get
			{
				return _note;
			}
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

		public bool HasGetterCode
		{
			get
			{
				return _hasGetterCode;
			}
			set
			{
				if (_hasGetterCode != value)
				{
					bool oldValue = _hasGetterCode;
					_hasGetterCode = value;
					Validate();
					FirePropertyChanged("HasGetterCode");
				}
			}
		}

		public bool HasSetterCode
		{
			get
			{
				return _hasSetterCode;
			}
			set
			{
				if (_hasSetterCode != value)
				{
					bool oldValue = _hasSetterCode;
					_hasSetterCode = value;
					Validate();
					FirePropertyChanged("HasSetterCode");
				}
			}
		}

		public bool StdAttribute
		{
			get
			{
				return _stdAttribute;
			}
			set
			{
				if (_stdAttribute != value)
				{
					bool oldValue = _stdAttribute;
					_stdAttribute = value;
					Validate();
					FirePropertyChanged("StdAttribute");
				}
			}
		}

		public AccessRight GetterAccessType
		{
			get
			{
				return _getterAccessType;
			}
			set
			{
				if (_getterAccessType != value)
				{
					AccessRight oldValue = _getterAccessType;
					_getterAccessType = value;
					Validate();
					FirePropertyChanged("GetterAccessType");
				}
			}
		}

		public AccessRight SetterAccessType
		{
			get
			{
				return _setterAccessType;
			}
			set
			{
				if (_setterAccessType != value)
				{
					AccessRight oldValue = _setterAccessType;
					_setterAccessType = value;
					Validate();
					FirePropertyChanged("SetterAccessType");
				}
			}
		}

		public bool IsAutoImplemented
		{
			get
			{
				return _isAutoImplemented;
			}
			set
			{
				if (_isAutoImplemented != value)
				{
					bool oldValue = _isAutoImplemented;
					_isAutoImplemented = value;
					// Turning auto-implementation on forces both accessors on, and each raises its
					// own validation and event. Turning it off leaves them unchanged. For example,
					// if the model starts with all three false and the data has HasGetterCode
					// false but IsAutoImplemented true, the copy ends with HasGetterCode true,
					// because IsAutoImplemented is copied after the accessor flags.
					if (_isAutoImplemented)
					{
						HasGetterCode = true;
						HasSetterCode = true;
					}
					Validate();
					FirePropertyChanged("IsAutoImplemented");
				}
			}
		}

		public ElementViewModel Element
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
					// A non-null element is parented to this dialog. A null element is stored
					// without further calls and makes ValidateElement report a missing stereotype.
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
		/// Runs every check on each call. Only the signature, element and name checks can produce a
		/// message; the other checks always pass null.
		/// </summary>
		protected override void Validate()
		{
			ValidateSignature();
			ValidateNote();
			ValidateHasGetterCode();
			ValidateHasSetterCode();
			ValidateStdAttribute();
			ValidateGetterAccessType();
			ValidateSetterAccessType();
			ValidateIsAutoImplemented();
			ValidateElement();
			ValidateName();
			ValidateAssignedLanguage();
			ValidateTypeSelection();
			ValidateTabPositionSettings();
			ValidateIsReadOnly();
		}

		private void ValidateSignature()
		{
			string validationErrorMessage = null;

			// An empty signature fails the same way as a null one.
			if (String.IsNullOrEmpty(_signature))
			{
				validationErrorMessage = LocalizationService.Localize("GenericDialog_Validation_SignatureIsMissing");
			}

			SetValidationError("Signature", validationErrorMessage);
		}

		private void ValidateNote()
		{
			string validationErrorMessage = null;

			SetValidationError("Note", validationErrorMessage);
		}

		private void ValidateHasGetterCode()
		{
			string validationErrorMessage = null;

			SetValidationError("HasGetterCode", validationErrorMessage);
		}

		private void ValidateHasSetterCode()
		{
			string validationErrorMessage = null;

			SetValidationError("HasSetterCode", validationErrorMessage);
		}

		private void ValidateStdAttribute()
		{
			string validationErrorMessage = null;

			SetValidationError("StdAttribute", validationErrorMessage);
		}

		private void ValidateGetterAccessType()
		{
			string validationErrorMessage = null;

			SetValidationError("GetterAccessType", validationErrorMessage);
		}

		private void ValidateSetterAccessType()
		{
			string validationErrorMessage = null;

			SetValidationError("SetterAccessType", validationErrorMessage);
		}

		private void ValidateIsAutoImplemented()
		{
			string validationErrorMessage = null;

			SetValidationError("IsAutoImplemented", validationErrorMessage);
		}


		/// <summary>
		/// Adds the element and then the type selection to the base list, taking the two fields as
		/// they are.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();

			children.Add(_element);
			children.Add(_typeSelection);

			return children;
		}

		/// <summary>
		/// Routes a child by property name straight into its backing field, bypassing the setters,
		/// so no validation or change event runs here. Every child, including those handled by the
		/// base class, is then parented to this model.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Element")
			{
				_element = (ElementViewModel)childViewModel;
			}
			else if (propertyName == "TypeSelection")
			{
				_typeSelection = (TypeSelectionViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var classPropertyDialogData = (ClassPropertyDialogData)viewData;

			// Name, Signature and AssignedLanguage are needed further down. The first two seed the
			// declaration, and the language is fetched from AssignedLanguage.
			Name = classPropertyDialogData.Name;
			Signature = classPropertyDialogData.Signature;
			AssignedLanguage = classPropertyDialogData.AssignedLanguage;
			Note = classPropertyDialogData.Note;
			HasGetterCode = classPropertyDialogData.HasGetterCode;
			HasSetterCode = classPropertyDialogData.HasSetterCode;
			StdAttribute = classPropertyDialogData.StdAttribute;
			GetterAccessType = classPropertyDialogData.GetterAccessType;
			SetterAccessType = classPropertyDialogData.SetterAccessType;
			IsAutoImplemented = classPropertyDialogData.IsAutoImplemented;
			TabPositionSettings = classPropertyDialogData.TabPositionSettings;
			// The factory turns child view data into child models with this dialog as parent.
			// Missing data yields null, and a null element fails element validation.
			Element = classPropertyDialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, classPropertyDialogData.Element) : null;
			TypeSelection = classPropertyDialogData.TypeSelection != null ? ViewModelFactory.GetOrCreate<TypeSelectionViewModel>(this, classPropertyDialogData.TypeSelection) : null;

			// The language object stored here feeds both the declaration and the visibility lists,
			// so AssignedLanguage has to be copied before this line.
			language = LC.GetLanguage(AssignedLanguage);
			// Collects the technical names of the selectable types as a filter for the
			// declaration. With no type selection, or a selection with no types, the filter stays
			// empty.
			var typeFilter = new List<string>();
			if(TypeSelection != null && TypeSelection.Types != null)
			{
				foreach(TypeSelectionTypeViewModel type in TypeSelection.Types)
				{
					typeFilter.Add(type.TechnicalName);
				}
			}
			declaration = new DeclarationOfProperty(language, typeFilter);
			// The declaration is seeded before the handler is attached, so these two assignments
			// do not mark the model dirty.
			declaration.SemanticName = Name;
			declaration.DeclarationAsString = Signature;
			Declaration.PropertyChanged += DeclarationPropertyChanged;

			// The getter and the setter each get their own list and adapter, both requested for
			// the FIELD element type. Each adapter starts from the current access value cast to
			// long. When the modifier choice changes, it casts the bitmask back to AccessRight
			// through the setter, which revalidates and raises the change event.
			getterVisibilities = language.GetVisibilities(LanguageElementType.FIELD);
			getterVisibilitiesAdapter = new ModifierToPersistenceAdapterForBitmask(getterVisibilities, (long)GetterAccessType, (long bitmask) =>
				GetterAccessType = (AccessRight)bitmask);
			setterVisibilities = language.GetVisibilities(LanguageElementType.FIELD);
			setterVisibilitiesAdapter = new ModifierToPersistenceAdapterForBitmask(setterVisibilities, (long)SetterAccessType, (long bitmask) =>
				SetterAccessType = (AccessRight)bitmask);
		}

		/// <summary>
		/// Requires the declaration built by CopyFromViewData.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var classPropertyDialogData = (ClassPropertyDialogData)viewData;

			classPropertyDialogData.Name = Name;
			classPropertyDialogData.Signature = Signature;
			classPropertyDialogData.Note = Note;
			classPropertyDialogData.HasGetterCode = HasGetterCode;
			classPropertyDialogData.HasSetterCode = HasSetterCode;
			classPropertyDialogData.StdAttribute = StdAttribute;
			classPropertyDialogData.GetterAccessType = GetterAccessType;
			classPropertyDialogData.SetterAccessType = SetterAccessType;
			classPropertyDialogData.IsAutoImplemented = IsAutoImplemented;
			// A null element is saved as null; otherwise the element's own view data is taken.
			classPropertyDialogData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
			classPropertyDialogData.TabPositionSettings = TabPositionSettings;
			// These two assignments come after the plain Name and Signature, so the view data ends
			// up holding the declaration's name and text.
			classPropertyDialogData.Name = declaration.SemanticName;
			classPropertyDialogData.Signature = declaration.DeclarationAsString;
			classPropertyDialogData.AssignedLanguage = AssignedLanguage;
		}


		/// <summary>
		/// Only the dialog's own entity is observed. Nothing is yielded when EntityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		
		private string _name;
		private string _assignedLanguage;
		private TypeSelectionViewModel _typeSelection;
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if(_name != value)
				{
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		private void ValidateElement()
		{
		  string validationErrorMessage = null;

		  // A missing element and an element without a stereotype id both produce the same
		  // missing-stereotype message.
		  if(_element == null || _element.StereoTypeId == null)
		  {
			validationErrorMessage = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
		  }

		  SetValidationError("Element", validationErrorMessage);
		}

		private void ValidateName()
		{
		  string validationErrorMessage = null;

		  // An empty name fails the same way as a null one.
		  if(string.IsNullOrEmpty(_name))
		  {
			validationErrorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
		  }

		  SetValidationError("Name", validationErrorMessage);
		}

		public string AssignedLanguage
		{
			get
			{
				return _assignedLanguage;
			}
			set
			{
				if(_assignedLanguage != value)
				{
					string oldValue = _assignedLanguage;
					_assignedLanguage = value;
					Validate();
					FirePropertyChanged("AssignedLanguage");
				}
			}
		}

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
						// The new selection is parented to this dialog. A null selection is stored
						// without further calls.
						_typeSelection.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("TypeSelection");
				}
			}
		}


		private void ValidateAssignedLanguage()
		{
		  string validationErrorMessage = null;

		  SetValidationError("AssignedLanguage", validationErrorMessage);
		}

		private void ValidateTypeSelection()
		{
		  string validationErrorMessage = null;

		  SetValidationError("TypeSelection", validationErrorMessage);
		}

		/// <summary>
		/// Null until CopyFromViewData has run. Changes to its SemanticName or DeclarationAsString
		/// mark the model dirty.
		/// </summary>
		public Declaration Declaration
		{
			get { return declaration; }
		}
		public ModifierCombination GetterVisibilities
		{
			get { return getterVisibilities; }
		}
		public ModifierCombination SetterVisibilities
		{
			get { return setterVisibilities; }
		}

		private string _tabPositionSettings;

		public string TabPositionSettings
		{
			get
			{
				return _tabPositionSettings;
			}
			set
			{
				if(_tabPositionSettings != value)
				{
					string oldValue = _tabPositionSettings;
					_tabPositionSettings = value;
					Validate();
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}


		private void ValidateTabPositionSettings()
		{
		  string validationErrorMessage = null;

		  SetValidationError("TabPositionSettings", validationErrorMessage);
		}
		
		private bool _isReadOnly;
		
		/// <summary>
		/// Unlike the other settable properties, this flag does not re-run validation when it
		/// changes. It is not part of the view-data copy in either direction, and
		/// ValidateIsReadOnly only ever passes null.
		/// </summary>
		public bool IsReadOnly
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
		
		private void ValidateIsReadOnly()
		{    
		  string validationErrorMessage = null;
		
		  SetValidationError("IsReadOnly", validationErrorMessage);
		}
	}
}
