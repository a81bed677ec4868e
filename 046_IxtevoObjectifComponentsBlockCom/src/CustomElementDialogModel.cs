/*
 * Backs a dialog for editing a custom element. CopyFromViewData fills the bindable properties from
 * CustomElementDialogData, most setters re-run Validate on change, and CopyToViewData writes the
 * editable fields and child view data back. Assigning SourceCodeId also derives CanOpenSourceCode,
 * so that flag follows the id rather than the view data. As an IDialogModel it exposes
 * ProcessResultAction for the dialog's caller to supply. Element and DialogSettings are child view
 * models created through ViewModelFactory, parented to this model and reported by GetChildren.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	[ViewModel(typeof(CustomElementDialogData))]
	public class CustomElementDialogModel : ValidatingViewModel, Ixtevo.RiaFramework.RiaViewModel.IDialogModel
	{
		/// <summary>
		/// Not set by CopyFromViewData and not read in this class; ValidateProcessResultAction
		/// records a null error for it.
		/// </summary>
		public Action<ViewModel> ProcessResultAction { get; set; }

		private string _description;
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (_description != value)
				{
					var oldValue = _description;
					_description = value;
					Validate();
					FirePropertyChanged("Description");
				}
			}
		}

		private string _name;
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		private string _tagName;
		public string TagName
		{
			get
			{
				return _tagName;
			}
			set
			{
				if (_tagName != value)
				{
					var oldValue = _tagName;
					_tagName = value;
					Validate();
					FirePropertyChanged("TagName");
				}
			}
		}

		private string _sourceCodeName;
		/// <summary>
		/// Display-only: the setter is internal, there is no Validate call, and CopyToViewData does
		/// not write it back.
		/// </summary>
		public string SourceCodeName
		{
			get
			{
				return _sourceCodeName;
			}
			internal set
			{
				if (_sourceCodeName != value)
				{
					_sourceCodeName = value;
					FirePropertyChanged("SourceCodeName");
				}
			}
		}

		private EntityId _sourceCodeId;
		public EntityId SourceCodeId
		{
			get
			{
				return _sourceCodeId;
			}
			// There is no early return, so each assignment recomputes CanOpenSourceCode and runs
			// Validate, even for the same id.
			set
			{
				EntityId oldValue = _sourceCodeId;
				_sourceCodeId = value;
				// True only when the id is non-null, HasListAccessKind() returns true, and it is
				// not a RevisionEntityId with IsDeletedRevisionStub set. For example, a
				// RevisionEntityId with list access but IsDeletedRevisionStub true gives false.
				// Because this goes through the public setter, the CanOpenSourceCode notification
				// fires before the SourceCodeId one.
				CanOpenSourceCode = _sourceCodeId != null && _sourceCodeId.HasListAccessKind() && !(_sourceCodeId is RevisionEntityId entityId && entityId.IsDeletedRevisionStub);
				Validate();

				// Notifies only on null to non-null, or when the old id is not EqualsIgnoreVersion
				// to the new one.
				if (oldValue == null && _sourceCodeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceCodeId))
				{
					FirePropertyChanged("SourceCodeId");
				}
			}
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
				if (_tabPositionSettings != value)
				{
					var oldValue = _tabPositionSettings;
					_tabPositionSettings = value;
					Validate();
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}

		private ElementStateViewModel _element;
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
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}

		public CustomElementDialogModel()
		{
		}

		/// <summary>
		/// Runs the checks in a fixed order each time a validating setter changes a value; among
		/// them only ValidateName can record an error.
		/// </summary>
		protected override void Validate()
		{
			ValidateDescription();
			ValidateName();
			ValidateTagName();
			ValidateSourceCodeName();
			ValidateSourceCodeId();
			ValidateTabPositionSettings();
			ValidateElement();
			ValidateIsReadOnly();
			ValidateCanOpenSourceCode();
			ValidateProcessResultAction();
			ValidateDialogSettings();
		}

		private void ValidateDescription()
		{
			string error = null;





			SetValidationError("Description", error);
		}

		private void ValidateName()
		{
			string error = null;
			// A null or empty name yields the localized NameIsEmpty message; any other value
			// records null.
			if (string.IsNullOrEmpty(_name))
			{
				error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}

			SetValidationError("Name", error);
		}

		private void ValidateTagName()
		{
			string error = null;





			SetValidationError("TagName", error);
		}

		private void ValidateSourceCodeName()
		{
			string error = null;





			SetValidationError("SourceCodeName", error);
		}

		private void ValidateSourceCodeId()
		{
			string error = null;





			SetValidationError("SourceCodeId", error);
		}

		private void ValidateTabPositionSettings()
		{
			string error = null;





			SetValidationError("TabPositionSettings", error);
		}

		private void ValidateElement()
		{
			string error = null;





			SetValidationError("Element", error);
		}

		protected override List<ViewModel> GetChildren()
		{
			var childViewModels = base.GetChildren();
			childViewModels.Add(_element);
			childViewModels.Add(_dialogSettings);

			return childViewModels;
		}

		/// <summary>
		/// Stores the child straight in the backing field, skipping the setter's Validate and
		/// notification, then parents every child, including those the base handles.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Element")
			{
				_element = (ElementStateViewModel)childViewModel;
			}
			else if (propertyName == "DialogSettings")
			{
				_dialogSettings = (DialogSettingsViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Each assignment goes through its setter, so Validate and notifications run once per
		/// changed value; SourceCodeId also refreshes CanOpenSourceCode. IsReadOnly and
		/// CanOpenSourceCode are not read from the data.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (CustomElementDialogData)viewData;
			Description = data.Description;
			Name = data.Name;
			TagName = data.TagName;
			SourceCodeName = data.SourceCodeName;
			SourceCodeId = data.SourceCodeId;
			TabPositionSettings = data.TabPositionSettings;
			// Null child data leaves the child property null instead of creating one.
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;
			DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
		}

		/// <summary>
		/// SourceCodeName, IsReadOnly and CanOpenSourceCode are not copied
		/// back into the view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (CustomElementDialogData)viewData;
			data.Description = Description;
			data.Name = Name;
			data.TagName = TagName;
			data.SourceCodeId = SourceCodeId;
			data.TabPositionSettings = TabPositionSettings;
			data.Element = Element != null ? Element.GetViewData<Components.CoreComponent.CoreViewDatas.ElementStateViewData>() : null;
			data.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<Components.CoreComponent.CoreViewDatas.DialogSettingsViewData>() : null;
		}

		/// <summary>
		/// Yields up to two ids, the model's own EntityId and then SourceCodeId, skipping nulls.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
if (EntityId != null)
{
    yield return EntityId;
}
if (SourceCodeId != null)
{
    yield return SourceCodeId;
}
		}

		private bool _isReadOnly;
		/// <summary>
		/// Changes raise a notification but do not run Validate.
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
			string error = null;





			SetValidationError("IsReadOnly", error);
		}

		private bool _canOpenSourceCode;
		/// <summary>
		/// The setter is public, but the SourceCodeId setter overwrites this value on every
		/// assignment. It notifies only on a real change and never runs Validate.
		/// </summary>
		public bool CanOpenSourceCode
		{
			get { return _canOpenSourceCode; }
			set
			{
				if (_canOpenSourceCode == value)
				{
return;
				}
				_canOpenSourceCode = value;
				FirePropertyChanged("CanOpenSourceCode");
			}
		}

		private void ValidateCanOpenSourceCode()
		{
			string error = null;





			SetValidationError("CanOpenSourceCode", error);
		}

		private void ValidateProcessResultAction()
		{
			string error = null;





			SetValidationError("ProcessResultAction", error);
		}

		private DialogSettingsViewModel _dialogSettings;
		public DialogSettingsViewModel DialogSettings
		{
			get
			{
				return _dialogSettings;
			}
			set
			{
				if (_dialogSettings != value)
				{
_dialogSettings = value;
					if (_dialogSettings != null)
					{
						_dialogSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("DialogSettings");
				}
			}
		}

		private void ValidateDialogSettings()
		{
			string error = null;





			SetValidationError("DialogSettings", error);
		}
	}
}
