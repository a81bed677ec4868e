/*
 * Holds the editable state of a block diagram dialog: the name, descriptions, a tab-position
 * string, a read-only flag, a context id and name, and two child view-models for dialog settings
 * and element state. CopyFromViewData fills the properties from a BlockDiagramDialogData through
 * their setters. CopyToViewData writes them back, turning each child into its own view data. Most
 * setters store the value, rerun Validate over the whole model and raise a change notification, so
 * one assignment refreshes every validation entry. Only the name and the element's stereotype can
 * produce errors, and the model's own entity id and the context id are reported as observed
 * entities.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// View-model representing the data in the Block Diagram Dialog.
	/// </summary>
	[ViewModel(typeof(BlockDiagramDialogData))]
	public class BlockDiagramDialogModel : ValidatingViewModel, IDialogModel
	{
		private string _name;
		private bool _openDiagram;
		private string _description;
		private string _diagramDescription;
		private string _tabPositionSettings;
		private bool _isReadOnly;
		/// <summary>
		/// Child view-models are set either through their properties or through AddChild. Both
		/// paths make this model their parent.
		/// </summary>
		private DialogSettingsViewModel _dialogSettings;
		private EntityId _diagramContextId;
		private string _diagramContextName;
		private ElementStateViewModel _element;

		/// <summary>
		/// Gets or sets the action for processing dialog result.
		/// </summary>
		public Action<ViewModel> ProcessResultAction { get; set; }

		/// <summary>
		/// Creates a new instance of a <see cref="BlockDiagramDialogModel"/>.
		/// </summary>
		public BlockDiagramDialogModel()
		{
		}

		#region Property: Name

		/// <summary>
		/// Gets or sets the name of the diagram element.
		/// </summary>
		public string Name
		{
			get
			{
				return this._name;
			}

			set
			{
				// An equal value is ignored, with no Validate call and no notification. A null or
				// empty name is still stored, and Validate then records the NameIsEmpty error for
				// it.
				if (this._name != value)
				{
					_ = this._name;
					this._name = value;
					this.Validate();
					this.FirePropertyChanged("Name");
				}
			}
		}
	
		#endregion Name

		#region Property: OpenDiagram

		public bool OpenDiagram
		{
			get
			{
				return this._openDiagram;
			}

			// Unlike most other setters, there is no equality check and no Validate call here, so
			// every assignment raises a notification even when the value is unchanged.
			set
			{
				this._openDiagram = value;
				this.FirePropertyChanged("OpenDiagram");
			}
		}
	
		#endregion OpenDiagram

		#region Property: Element

		/// <summary>
		/// Gets or sets the element.
		/// </summary>
		public ElementStateViewModel Element
		{
			get
			{
				return this._element;
			}

			set
			{
				if (this._element != value)
				{
					this._element = value;

					// A new element is linked back to this model as its parent. A null element
					// skips this step, and Validate then reports the missing stereotype.
					if (this._element != null)
					{
						this._element.SetParentViewModel(this);
					}

					this.Validate();
					this.FirePropertyChanged("Element");
				}
			}
		}

		#endregion Property: Element

		#region Validation

		/// <summary>
		/// Runs every property validator in turn. Each one writes its entry through
		/// SetValidationError, passing null when the property has no error.
		/// </summary>
		protected override void Validate()
		{
			this.ValidateName();
			this.ValidateElement();
			this.ValidateOpenDiagram();
			this.ValidateDescription();
			this.ValidateDiagramDescription();
			this.ValidateTabPositionSettings();
			this.ValidateIsReadOnly();
			this.ValidateProcessResultAction();
			this.ValidateDialogSettings();
			this.ValidateDiagramContextId();
			this.ValidateDiagramContextName();
		}

		private void ValidateName()
		{
			string validationError = null;
			if (string.IsNullOrEmpty(this._name))
			{
				validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}

			this.SetValidationError("Name", validationError);
		}

		private void ValidateElement()
		{
			string validationError = null;
			// Fails both when there is no element and when the element has no stereotype id, and
			// gives the same message in either case.
			if (this._element == null || (this._element.StereoTypeId == null))
			{
				validationError = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
			}

			this.SetValidationError("Element", validationError);
		}

		#endregion Validation

		#region implement ViewModel interface

		/// <summary>
		/// Extends the base list of children with the two child view-models held in fields.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();

			children.Add(this._dialogSettings);
			children.Add(this._element);

			return children;
		}

		/// <summary>
		/// Stores a child directly in its field by property name, bypassing the setter, so no
		/// Validate call or notification runs here. Other property names are passed to the base. In
		/// every branch the child gets this model as its parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(this.DialogSettings))
			{
				this._dialogSettings = (DialogSettingsViewModel)childViewModel;
			}
			else if (propertyName == nameof(this.Element))
			{
				this._element = (ElementStateViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Assigns through the properties, so each changed value triggers Validate and a
		/// notification. Child view data are mapped to view-models with GetOrCreate, and a null
		/// child entry sets the property to null.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (BlockDiagramDialogData)viewData;

			this.Name = data.Name;
			this.Description = data.Description;
			this.DiagramDescription = data.DiagramDescription;
			this.TabPositionSettings = data.TabPositionSettings;
			this.DiagramContextName = data.DiagramContextName;
			this.DiagramContextId = data.DiagramContextId;

			this.DialogSettings = data.DialogSettings != null ? this.GetOrCreate<DialogSettingsViewModel>(data.DialogSettings) : null;
			this.Element = data.Element != null ? this.GetOrCreate<ElementStateViewModel>(data.Element) : null;

			// When Version is 0, OpenDiagram is set to true. Otherwise OpenDiagram keeps whatever
			// value it already had.
			if (this.Version == 0)
			{
				this.OpenDiagram = true;
			}
		}

		/// <summary>
		/// Writes the text fields and the context id and name back to the view data. Each non-null
		/// child is converted with GetViewData, and a null child is written as null.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (BlockDiagramDialogData)viewData;
            data.Name = this.Name;
			data.Description = this.Description;
			data.DiagramDescription = this.DiagramDescription;
			data.DiagramContextName = this.DiagramContextName;
			data.DiagramContextId = this.DiagramContextId;

			data.DialogSettings = this.DialogSettings != null ? this.DialogSettings.GetViewData<DialogSettingsViewData>() : null;
			data.Element = this.Element != null ? this.Element.GetViewData<ElementStateViewData>() : null;
			data.TabPositionSettings = this.TabPositionSettings;
		}

		/// <summary>
		/// Yields zero, one or two ids: first the model's own EntityId, then DiagramContextId, each
		/// only when it is not null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}

			if (this.DiagramContextId != null)
			{
				yield return this.DiagramContextId;
			}
		}

		#endregion implement ViewModel interface

		/// <summary>
		/// OpenDiagram has no validation rule, so its entry is always set to null.
		/// </summary>
		private void ValidateOpenDiagram()
		{
			string validationError = null;

			this.SetValidationError("OpenDiagram", validationError);
		}

		#region Property: Description

		public string Description
		{
			get
			{
				return this._description;
			}

			set
			{
				if (this._description != value)
				{
					_ = this._description;
					this._description = value;
					this.Validate();
					this.FirePropertyChanged("Description");
				}
			}
		}

		private void ValidateDescription()
		{
			string validationError = null;

			this.SetValidationError("Description", validationError);
		}

		#endregion Property: Description

		#region Property: DiagramDescription

		public string DiagramDescription
		{
			get
			{
				return this._diagramDescription;
			}

			set
			{
				if (this._diagramDescription != value)
				{
					_ = this._diagramDescription;
					this._diagramDescription = value;
					this.Validate();
					this.FirePropertyChanged("DiagramDescription");
				}
			}
		}

		private void ValidateDiagramDescription()
		{
			string validationError = null;

			this.SetValidationError("DiagramDescription", validationError);
		}

		#endregion Property: DiagramDescription

		#region Property: TabPositionSettings

		public string TabPositionSettings
		{
			get
			{
				return this._tabPositionSettings;
			}

			set
			{
				if (this._tabPositionSettings != value)
				{
					_ = this._tabPositionSettings;
					this._tabPositionSettings = value;
					this.Validate();
					this.FirePropertyChanged("TabPositionSettings");
				}
			}
		}

		private void ValidateTabPositionSettings()
		{
			string validationError = null;

			this.SetValidationError("TabPositionSettings", validationError);
		}

		#endregion Property: TabPositionSettings

		#region Property: IsReadOnly

		/// <summary>
		/// Gets or sets if diagram is readonly.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return this._isReadOnly;
			}

			set
			{
				// Raises a notification only when the value changes, and does not rerun Validate.
				if (this._isReadOnly != value)
				{
					this._isReadOnly = value;
					this.FirePropertyChanged("IsReadOnly");
				}
			}
		}

		/// <summary>
		/// The read-only flag has no validation rule, so its entry is always null.
		/// </summary>
		private void ValidateIsReadOnly()
		{
			string validationError = null;

			this.SetValidationError("IsReadOnly", validationError);
		}

		#endregion Property: IsReadOnly

		private void ValidateProcessResultAction()
		{
			string validationError = null;

			this.SetValidationError(nameof(this.ProcessResultAction), validationError);
		}

		#region Property: DialogSettings

		/// <summary>
		/// Gets or sets the dialog settings.
		/// </summary>
		public DialogSettingsViewModel DialogSettings
		{
			get
			{
				return this._dialogSettings;
			}

			set
			{
				if (this._dialogSettings != value)
				{
					// Follows the same pattern as Element: the new settings are parented to this
					// model, then the whole model is revalidated and a notification is raised.
					this._dialogSettings = value;

					if (this._dialogSettings != null)
					{
						this._dialogSettings.SetParentViewModel(this);
					}

					this.Validate();
					this.FirePropertyChanged("DialogSettings");
				}
			}
		}

		private void ValidateDialogSettings()
		{
			string validationError = null;

			this.SetValidationError("DialogSettings", validationError);
		}

		#endregion Property: DialogSettings

		#region Property: DiagramContextId

		/// <summary>
		/// Gets or sets the DiagramContextId property.
		/// </summary>
		public EntityId DiagramContextId
		{
			get
			{
				return this._diagramContextId;
			}

			set
			{
				// The old id is kept only to decide on the notification. The new id is always
				// stored and Validate always runs, even when the id is unchanged.
				var oldValue = this._diagramContextId;

				this._diagramContextId = value;
				this.Validate();

				// The notification fires when an id replaces null, or when EqualsIgnoreVersion
				// reports the old and new ids as different. Going from null to null raises
				// nothing. An id that EqualsIgnoreVersion counts as equal is stored without any
				// notification.
				if ((oldValue == null && this._diagramContextId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(this._diagramContextId)))
				{
					this.FirePropertyChanged("DiagramContextId");
				}
			}
		}

		#endregion Property: DiagramContextId

		#region Property: DiagramContextName

		public string DiagramContextName
		{
			get
			{
				return this._diagramContextName;
			}

			set
			{
				// Same pattern as Name, except that the context name has no validation rule.
				if (this._diagramContextName != value)
				{
					_ = this._diagramContextName;
					this._diagramContextName = value;
					this.Validate();
					this.FirePropertyChanged("DiagramContextName");
				}
			}
		}
	
		#endregion DiagramContextName

		/// <summary>
		/// DiagramContextId and DiagramContextName have no validation rules, so both entries are
		/// always cleared to null.
		/// </summary>
		private void ValidateDiagramContextId()
		{
			string validationError = null;

			this.SetValidationError("DiagramContextId", validationError);
		}

		private void ValidateDiagramContextName()
		{
			string validationError = null;

			this.SetValidationError("DiagramContextName", validationError);
		}
	}
}
