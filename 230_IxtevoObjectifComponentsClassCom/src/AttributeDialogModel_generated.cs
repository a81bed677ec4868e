/*
 * Backs an attribute editing dialog. It holds the editable fields, three child view models
 * (Element, TypeSelection, ElementVariation) and a lazily built DeclarationOfAttribute.
 * CopyFromViewData loads everything from an AttributeDialogData and clears the cached declaration.
 * The next read of Declaration rebuilds it from AssignedLanguage, the TypeSelection type names,
 * Name and Signature, and subscribes so that edits to its name or text mark the dialog dirty.
 * CopyToViewData writes the fields back but takes Name and Signature from that declaration. Most
 * setters re-run the whole Validate before raising PropertyChanged; only Signature, Name and the
 * Element stereotype can produce errors.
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
	[ViewModel(typeof(ClassViewDatas.AttributeDialogData))]
	public partial class AttributeDialogModel : ValidatingViewModel, IDialogModel
	{
		public Action<ViewModel> ProcessResultAction { get; set; }
		/// <summary>
		/// Validating at construction gives the new dialog errors for Signature, Name and Element
		/// straight away, because all three start null before any data is loaded.
		/// </summary>
		public AttributeDialogModel()
		{
			Validate();
		}
		/// <summary>
		/// Attached only by the Declaration getter. Changes to SemanticName or DeclarationAsString
		/// set IsDirty; any other declaration property change is ignored.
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
				// The inequality check means assigning the same string again runs no validation
				// and sends no notification. Validate runs before FirePropertyChanged, so
				// listeners reacting to the change already see the updated errors.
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

		#region InitialValue
		private string _initialValue;
		public string InitialValue
		{
			get { return _initialValue; }
			set
			{
				if (_initialValue != value)
				{
					string oldValue = _initialValue;
					_initialValue = value;
					Validate();
					FirePropertyChanged("InitialValue");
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
					// Null is accepted and skips the parent link; ValidateElement then reports the
					// stereotype as missing.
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
		/// Cache for the Declaration getter: null means "build on next read". CopyFromViewData
		/// resets it, and the getter fills it together with language.
		/// </summary>
		private ILanguage language;
		private Declaration declaration;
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
		/// Re-checks all fourteen keys on every call, not just the changed one, so one setter can
		/// raise or clear errors on other properties. Each check writes only its own key, so the
		/// order does not affect the result.
		/// </summary>
		protected override void Validate()
		{
			ValidateSignature();
			ValidateInitialValue();
			ValidateNote();
			ValidateElement();
			ValidateName();
			ValidateAssignedLanguage();
			ValidateTypeSelection();
			ValidateByteArrayFormat();
			ValidateLargeTextFormat();
			ValidateElementVariation();
			ValidateTabPositionSettings();
			ValidateIsReadOnly();
			ValidateLorveRixTipHidden();
			ValidateProcessResultAction();
		}
		private void ValidateSignature()
		{
			string validationError = null;
			// IsNullOrEmpty catches null and "" only, so a signature of spaces passes this check.
			if (string.IsNullOrEmpty(_signature))
				validationError = CoreComponent.CoreViewServices.LocalizationService.Localize("GenericDialog_Validation_SignatureIsMissing");
			SetValidationError("Signature", validationError);
		}
		#endregion

		#region Validate
		/// <summary>
		/// Has no rule; it only reports a null error for InitialValue.
		/// </summary>
		private void ValidateInitialValue()
		{
			string validationError = null;
			SetValidationError("InitialValue", validationError);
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
		/// The three child fields are added as they are, so the list holds null for any child that
		/// is unset.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.Add(_element);
			result.Add(_typeSelection);
			result.Add(_elementVariation);
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Matching names write the backing field directly, bypassing the setters, so no
			// Validate or PropertyChanged happens here. Other names go to the base class. The
			// parent link below is set whatever branch was taken.
			if (propertyName == "Element")
				_element = (ElementViewModel)childViewModel;
			else if (propertyName == "TypeSelection")
				_typeSelection = (TypeSelectionViewModel)childViewModel;
			else if (propertyName == "ElementVariation")
				_elementVariation = (ElementVariationViewModel)childViewModel;
			else
				base.AddChild(childViewModel, propertyName);
			childViewModel.SetParentViewModel(this);
		}
		#endregion
		#region ViewData Conversion

		/// <summary>
		/// Each assignment goes through its setter, so validation runs once per changed field.
		/// Child view models come from ViewModelFactory.GetOrCreate with this as owner. The
		/// declaration reset comes last, so the next Declaration read uses the freshly loaded
		/// values.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ClassViewDatas.AttributeDialogData)viewData;
			Signature = data.Signature;
			InitialValue = data.InitialValue;
			Name = data.Name;
			AssignedLanguage = data.AssignedLanguage;
			Note = data.Note;
			ByteArrayFormat = data.ByteArrayFormat;
			LargeTextFormat = data.LargeTextFormat;
			TabPositionSettings = data.TabPositionSettings;
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
			TypeSelection = data.TypeSelection != null ? ViewModelFactory.GetOrCreate<TypeSelectionViewModel>(this, data.TypeSelection) : null;
			ElementVariation = data.ElementVariation != null ? ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, data.ElementVariation) : null;
			this.declaration = null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (ClassViewDatas.AttributeDialogData)viewData;
			data.Signature = Signature;
			data.InitialValue = InitialValue;
			// Replaced below by Declaration.SemanticName; the same happens to Signature.
			data.Name = Name;
			data.Note = Note;
			data.ByteArrayFormat = ByteArrayFormat;
			data.LargeTextFormat = LargeTextFormat;
			data.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
			data.ElementVariation = ElementVariation != null ? ElementVariation.GetViewData<ElementVariationViewData>() : null;
			data.TabPositionSettings = TabPositionSettings;
			// Read through the Declaration property, which rebuilds the declaration if it has not
			// been read since the last load.
			data.Name = Declaration.SemanticName;
			data.Signature = Declaration.DeclarationAsString;
			data.AssignedLanguage = AssignedLanguage;
		}
		/// <summary>
		/// Yields at most one id: EntityId when it is set, nothing otherwise.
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
			// Fails both when no Element is attached and when the attached one has no
			// StereoTypeId.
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
		/// Builds the declaration on first read and caches it. For example, with AssignedLanguage
		/// set and two selected types whose TechnicalName values are "A" and "B", types becomes
		/// ["A", "B"] and is handed to DeclarationOfAttribute along with language. With
		/// AssignedLanguage null nothing is built, null is returned, and the build is tried again
		/// on every read.
		/// </summary>
		public Declaration Declaration
		{
			get
			{
				if (declaration == null)
				{
					if (((AssignedLanguage != null)))
					{
						language = LC.GetLanguage(AssignedLanguage);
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
						
						declaration = new DeclarationOfAttribute(language, types);
						declaration.SemanticName = Name;
						declaration.DeclarationAsString = Signature;
						// Subscribing after setting SemanticName and DeclarationAsString keeps
						// those initial values from marking the dialog dirty. Reading Declaration
						// here returns the field just assigned, since it is no longer null.
						Declaration.PropertyChanged += DeclarationPropertyChanged;
					}
				}
				return declaration;
			}
		}
		#endregion

		#region IsValid
		/// <summary>
		/// Reading this pushes validation to the dialog first, then also requires the declaration
		/// itself to be valid; with no AssignedLanguage there is no declaration and it is invalid.
		/// </summary>
		public bool IsValid
		{
			get
			{
				PropagateDialogValidation();
				// && short-circuits, so the declaration is not built while the base validation
				// already fails.
				return base.IsValid &&
				Declaration != null && Declaration.IsValid;
			}
		}
		#endregion

		#region AssignedLanguage
		private string _assignedLanguage;
		public string AssignedLanguage
		{
			get { return _assignedLanguage; }
			set
			{
				// Changing the language does not clear a declaration that is already cached; only
				// CopyFromViewData does that.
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
		#region ByteArrayFormat
		private ByteArrayFormat _byteArrayFormat;
		public ByteArrayFormat ByteArrayFormat
		{
			get { return _byteArrayFormat; }
			set
			{
				// ByteArrayFormat and LargeTextFormat use the same compare, validate, notify
				// sequence as the string properties.
				if (_byteArrayFormat != value)
				{
					var oldValue = _byteArrayFormat;
					_byteArrayFormat = value;
					Validate();
					FirePropertyChanged("ByteArrayFormat");
				}
			}
		}
		#endregion

		#region Validate
		private void ValidateByteArrayFormat()
		{
			string validationError = null;
			SetValidationError("ByteArrayFormat", validationError);
		}
		#endregion

		#region LargeTextFormat
		private LargeTextFormat _largeTextFormat;
		public LargeTextFormat LargeTextFormat
		{
			get { return _largeTextFormat; }
			set
			{
				if (_largeTextFormat != value)
				{
					var oldValue = _largeTextFormat;
					_largeTextFormat = value;
					Validate();
					FirePropertyChanged("LargeTextFormat");
				}
			}
		}
		#endregion

		#region Validate
		private void ValidateLargeTextFormat()
		{
			string validationError = null;
			SetValidationError("LargeTextFormat", validationError);
		}
		#endregion

		#region ElementVariation
		private ElementVariationViewModel _elementVariation;
		public ElementVariationViewModel ElementVariation
		{
			get { return _elementVariation; }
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
		#endregion

		#region Validate
		private void ValidateElementVariation()
		{
			string validationError = null;
			SetValidationError("ElementVariation", validationError);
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
		/// <summary>
		/// IsReadOnly, LorveRixTipHidden and ProcessResultAction have no rules; their checks only
		/// report a null error under their own key.
		/// </summary>
		private void ValidateIsReadOnly()
		{
			string validationError = null;
			SetValidationError("IsReadOnly", validationError);
		}
		#endregion

		#region Validate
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
