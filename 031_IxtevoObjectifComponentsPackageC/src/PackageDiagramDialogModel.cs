/*
 * Holds the editable state of a dialog for a package diagram and keeps per-property validation
 * errors current. Data arrives through CopyFromViewData, which pushes each field through its
 * property setter, and leaves through CopyToViewData. The child view models for dialog settings
 * and element state are created by ViewModelFactory and attached with this model as parent, either
 * through their setters or through AddChild. Most setters rerun Validate, which refreshes the
 * error of all nine properties at once, so an error on Name or Element can appear or clear after
 * any edit. Only Name and Element can produce a message.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	/// Bound to PackageDiagramDialogData through the ViewModel attribute; the casts in
	/// CopyFromViewData and CopyToViewData assume that data type.
	/// </summary>
	[ViewModel(typeof(PackageDiagramDialogData))]
	public class PackageDiagramDialogModel : ValidatingViewModel
	{
		private string _name;
		private bool _openDiagram;
		private string _diagramDescription;
		private string _tabPositionSettings;
		private bool _isReadOnly;
		private DialogSettingsViewModel _dialogSettings;
		private EntityId _diagramContextId;
		private string _diagramContextName;
		private ElementStateViewModel _element;

		public PackageDiagramDialogModel()
		{
			// Runs validation once at construction, so a new dialog starts with both the
			// empty-name and the missing-stereotype errors set until Name and Element are filled.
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
				// Plain string comparison: assigning the same text does nothing, so no validation
				// or notification happens; null and empty count as different values.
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
				// Compares by reference, so a different instance with equal contents still counts
				// as a change and is re-parented.
				if (!ReferenceEquals(_element, value))
				{
					_element = value;
					if (_element != null)
					{
						// Parents the new element to this dialog; a null element is stored without
						// a parent call and leaves the Element error set.
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}

		/// <summary>
		/// Reruns all nine validators; each call to SetValidationError with a null message clears
		/// that property's error, so calling this after any change keeps every entry current.
		/// </summary>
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
			string message = null;
			// Null and empty strings both fail; a name made only of spaces passes.
			if (string.IsNullOrEmpty(_name))
			{
				message = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			SetValidationError("Name", message);
		}

		private void ValidateElement()
		{
			string message = null;
			// Fails both when there is no element and when the element has no stereotype chosen
			// yet.
			if (_element == null || _element.StereoTypeId == null)
			{
				message = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
			}
			SetValidationError("Element", message);
		}

		/// <summary>
		/// Adds the two single child models to the base list so walks over the children reach them.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_dialogSettings);
			children.Add(_element);
			return children;
		}

		/// <summary>
		/// Routes a child by its property name into the matching field. This path writes the field
		/// directly, skipping the setter's validation and change event. Every child, whichever
		/// branch takes it, ends up parented to this model.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "DialogSettings")
			{
				_dialogSettings = (DialogSettingsViewModel) childViewModel;
			}
			else if (propertyName == "Element")
			{
				_element = (ElementStateViewModel) childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Fields go through their setters, so each assignment validates and may raise a change
		/// event. Children are fetched or created by ViewModelFactory with this model as owner; a
		/// null in the data clears the child.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (PackageDiagramDialogData) viewData;
			Name = data.Name;
			DiagramDescription = data.DiagramDescription;
			TabPositionSettings = data.TabPositionSettings;
			DiagramContextName = data.DiagramContextName;
			DiagramContextId = data.DiagramContextId;
			DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;

			// Backward compatibility: previously stored dialogs open the diagram
			if (Version == 0)
			{
				// OpenDiagram is forced on only for Version 0; for any other version it keeps the
				// value it already had.
				OpenDiagram = true;
			}
		}

		/// <summary>
		/// Writes the fields back and converts each child model to its view data; a missing child
		/// is written as null.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (PackageDiagramDialogData) viewData;
			data.Name = Name;
			data.DiagramDescription = DiagramDescription;
			data.DiagramContextName = DiagramContextName;
			data.DiagramContextId = DiagramContextId;
			data.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
			data.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
			data.TabPositionSettings = TabPositionSettings;
		}

		/// <summary>
		/// Yields the dialog's own EntityId and then the context diagram's id, skipping either when
		/// null; with both null the sequence is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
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
			set
			{
				// No equality check here: every assignment raises the change event, even with the
				// same value, and validation is not rerun.
				_openDiagram = value;
				FirePropertyChanged("OpenDiagram");
			}
		}

		private void ValidateOpenDiagram()
		{
			string message = null;
			SetValidationError("OpenDiagram", message);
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
			string message = null;
			SetValidationError("DiagramDescription", message);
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
			string message = null;
			SetValidationError("TabPositionSettings", message);
		}

		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				// Change-checked, but unlike most setters it does not call Validate.
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		private void ValidateIsReadOnly()
		{
			string message = null;
			SetValidationError("IsReadOnly", message);
		}

		public DialogSettingsViewModel DialogSettings
		{
			get
			{
				return _dialogSettings;
			}
			set
			{
				if (!ReferenceEquals(_dialogSettings, value))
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
			string message = null;
			SetValidationError("DialogSettings", message);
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
				// Raises the change only for a real identity change: null to an id fires, null to
				// null stays silent, and between two ids it fires only when EqualsIgnoreVersion
				// reports them different, so a version-only change is not announced. Validation
				// above runs in every case.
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
			string message = null;
			SetValidationError("DiagramContextId", message);
		}

		private void ValidateDiagramContextName()
		{
			string message = null;
			SetValidationError("DiagramContextName", message);
		}
	}
}
