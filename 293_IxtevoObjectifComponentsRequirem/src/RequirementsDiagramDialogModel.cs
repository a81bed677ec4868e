/*
 * Backs a resizable dialog that names and describes a requirements diagram tied to a stereotyped
 * element and optionally to a diagram context. Values come in through CopyFromViewData and go out
 * through CopyToViewData. The DialogSettings and Element children are obtained from
 * ViewModelFactory and parented to this model, and GetChildren and AddChild work with the same two
 * slots. Validate runs from the constructor and from most setters, and only Name and Element can
 * yield errors: an empty name, or an element that is missing or has no StereoTypeId.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(RequirementsDiagramDialogData))]
	public class RequirementsDiagramDialogModel: ValidatingViewModel , IResizableDialogModel
	{
		public RequirementsDiagramDialogModel()
		{
			// Validating at construction means a new dialog starts with both the empty-name and
			// the missing-stereotype errors set before any data is copied in.
			Validate();
		}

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
					// A non-null element is parented to this model before Validate reads its
					// StereoTypeId; a null one is stored as is and then fails ValidateElement.
					if (_element != null)
					{
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}

		protected override void Validate()
		{
			ValidateName();
			ValidateElement();
			ValidateOpenDiagram();
			ValidateDiagramDescription();
			ValidateTabPositionSettings();
			ValidateIsReadOnly();
			ValidateDialogSettings();
			ValidateDiagramContextId();
			ValidateDiagramContextName();
		}

		private void ValidateName()
		{
			string validationError = null;
			// IsNullOrEmpty rejects both null and "", but a name made only of spaces passes.
			if(string.IsNullOrEmpty(_name))
			{
			    validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			SetValidationError("Name", validationError);
		}

		private void ValidateElement()
		{
			string validationError = null;
			// The null check on _element comes first, so StereoTypeId is never read from a missing
			// element.
			if (_element == null || _element.StereoTypeId == null)
			{
			    validationError = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
			}
			SetValidationError("Element", validationError);
		}

		protected override List<ViewModel> GetChildren()
		{
			// Appends the settings slot and then the element slot to the base list as they stand.
			var children = base.GetChildren();
			children.Add(_dialogSettings);
			children.Add(_element);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Called with the property name of a child being attached. The two known names fill
			// their field directly, bypassing the setters, so neither Validate nor a change event
			// runs. Any other name goes to the base, and every branch ends with the child parented
			// to this model.
			switch (propertyName)
			{
				case "DialogSettings":
					_dialogSettings = (DialogSettingsViewModel)childViewModel;
					break;

				case "Element":
					_element = (ElementStateViewModel)childViewModel;
					break;

				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (RequirementsDiagramDialogData) viewData;

			Name = data.Name;
			DiagramDescription = data.DiagramDescription;
			TabPositionSettings = data.TabPositionSettings;
			DiagramContextName = data.DiagramContextName;
			DiagramContextId = data.DiagramContextId;
			// Each child is looked up or created by ViewModelFactory with this model as parent. A
			// child absent from the data empties the slot through the setter, which revalidates.
			DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;

			if(Version == 0) // new object => open after creation
			{
				OpenDiagram = true;
			}
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (RequirementsDiagramDialogData) viewData;

			// Children are turned back into view data with GetViewData, and a null child stays
			// null. OpenDiagram is not written out, and IsReadOnly is not copied in either
			// direction.
			data.Name = Name;
			data.DiagramDescription = DiagramDescription;
			data.DiagramContextName = DiagramContextName;
			data.DiagramContextId = DiagramContextId;
			data.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
			data.Element = Element?.GetViewData<ElementStateViewData>();
			data.TabPositionSettings = TabPositionSettings;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields the model's own EntityId, then DiagramContextId, each only when set.
			if(EntityId != null)
			{
				yield return EntityId;
			}
			if (DiagramContextId != null)
			{
				yield return DiagramContextId;
			}
		}

		public bool OpenDiagram
		{
			get
			{
				return _openDiagram;
			}
			// Unlike the other setters, this one notifies on every assignment, even of an equal
			// value, and never runs Validate.
			set
			{
				_openDiagram = value;
				FirePropertyChanged("OpenDiagram");
			}
		}

		private void ValidateOpenDiagram()
		{
			string validationError = null;
			SetValidationError("OpenDiagram", validationError);
		}

		public string DiagramDescription
		{
			get
			{
				return _diagramDescription;
			}
			set
			{
				if (_diagramDescription != value)
				{
					var oldValue = _diagramDescription;
					_diagramDescription = value;
					Validate();
					FirePropertyChanged("DiagramDescription");
				}
			}
		}

		private void ValidateDiagramDescription()
		{
			string validationError = null;
			SetValidationError("DiagramDescription", validationError);
		}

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

		private void ValidateTabPositionSettings()
		{
			string validationError = null;
			SetValidationError("TabPositionSettings", validationError);
		}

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
			string validationError = null;
			SetValidationError("IsReadOnly", validationError);
		}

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
			string validationError = null;
			SetValidationError("DialogSettings", validationError);
		}

		public long GetCustomWidth()
		{
			// With no settings both sizes fall back to 0. For example, settings of 800 by 600 give
			// 800 from GetCustomWidth and 600 from GetCustomHeight.
			return _dialogSettings?.Width ?? 0;
		}

		public long GetCustomHeight()
		{
			return _dialogSettings?.Height ?? 0;
		}

		public EntityId DiagramContextId
		{
			get
			{
				return _diagramContextId;
			}
			set
			{
				var oldValue = _diagramContextId;
				_diagramContextId = value;
				Validate();
				// A null-to-null change raises no event, and neither does a change to the same
				// entity at another version, but the field always takes the new value.
				if ((oldValue == null && _diagramContextId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_diagramContextId)))
				{
					FirePropertyChanged("DiagramContextId");
				}
			}
		}

		public string DiagramContextName
		{
			get
			{
				return _diagramContextName;
			}
			set
			{
				if (_diagramContextName != value)
				{
					var oldValue = _diagramContextName;
					_diagramContextName = value;
					Validate();
					FirePropertyChanged("DiagramContextName");
				}
			}
		}

		private void ValidateDiagramContextId()
		{
			string validationError = null;
			SetValidationError("DiagramContextId", validationError);
		}

		private void ValidateDiagramContextName()
		{
			string validationError = null;
			SetValidationError("DiagramContextName", validationError);
		}

		private string _name;

		private bool _openDiagram;

		private string _diagramDescription;

		private string _tabPositionSettings;

		private bool _isReadOnly;

		private DialogSettingsViewModel _dialogSettings;

		private EntityId _diagramContextId = null;

		private string _diagramContextName;

		private ElementStateViewModel _element;

	}
}
