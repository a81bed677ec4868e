using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// View model Quantity kind dialog.
	/// </summary>
	/// <seealso cref="IDialogModel"/>
	/// <seealso cref="IResizableDialogModel"/>
	[ViewModel(typeof(QuantityKindDialogData))]
	public class QuantityKindDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
	{
		#region ---private members---

		/// <summary>
		/// These are the editable fields of the quantity kind dialog. Of them, only Name has a
		/// validation rule of its own.
		/// </summary>
		private string _symbol;
		private string _name;
		private string _description;
		private string _tabPositionSettings;
		private ElementStateViewModel _element;

		#endregion
		#region ---constructors---

		/// <summary>
		/// Initializes a new instance of the <see cref="QuantityKindDialogModel">Quantity kind dialog view model</see> class.
		/// </summary>
		public QuantityKindDialogModel()
		{
		}

		#endregion
		#region ---public properties---

		/// <summary>
		/// Gets or sets the Symbol.
		/// </summary>
		public string Symbol
		{
			get
			{
				return _symbol;
			}
			set
			{
				if (_symbol != value)
				{
					var oldValue = _symbol;
					_symbol = value;

					// Validation runs before the notification, so a bound field sees its error
					// state already updated when it refreshes.
					Validate();
					FirePropertyChanged("Symbol");
				}
			}
		}
		/// <summary>
		/// Gets or sets the Name.
		/// </summary>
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
		/// <summary>
		/// Validates this view model.
		/// </summary>
		protected override void Validate()
		{
			ValidateSymbol();
			ValidateName();
			// The Element step can report a missing stereotype even when the property that changed
			// was something else, such as Symbol.
			ValidateElement();
			ValidateDescription();
			ValidateTabPositionSettings();
			ValidateIsReadOnly();
			ValidateProcessResultAction();
			ValidateDialogSettings();
		}

		/// <summary>
		/// Validates the Symbol.
		/// </summary>
		private void ValidateSymbol()
		{
			string validationError = null;
			SetValidationError(nameof(Symbol), validationError);
		}
		/// <summary>
		/// Validates the Name.
		/// </summary>
		private void ValidateName()
		{
			string validationError = null;
			// IsNullOrEmpty treats null and "" as missing but accepts whitespace-only text, so a
			// name of "  " passes.
			if (string.IsNullOrEmpty(Name))
			{
				// This message is a fixed literal and is not passed through LocalizationService,
				// unlike the stereotype message below.
				validationError = "Der Name ist erforderlich.";
			}
			SetValidationError(nameof(Name), validationError);
		}
		#endregion

		/// <summary>
		/// Copies the values from <paramref name="viewData"/> into this view model instance.
		/// </summary>
		/// <param name="viewData">The view data instance.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (QuantityKindDialogData)viewData;
			Symbol = data.Symbol;
			Name = data.Name;
			Description = data.Description;
			TabPositionSettings = data.TabPositionSettings;
			// A null element in the data leaves Element null, which makes ValidateElement report
			// the stereotype as missing.
			Element = data.Element == null ? null : ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element);
			DialogSettings = data.DialogSettings == null ? null : ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings);
		}

		/// <summary>
		/// Copies the values of this view model instance to <paramref name="viewData"/> to send back to the server.
		/// </summary>
		/// <param name="viewData">The view data instance.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (QuantityKindDialogData)viewData;
			data.Symbol = Symbol;
			data.Name = Name;
			data.Description = Description;
			// Element and DialogSettings are serialized through their own view models. Null
			// children are written back as null.
			data.Element = Element?.GetViewData<ElementStateViewData>();
			data.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
			// TabPositionSettings is copied as an opaque string; it is not parsed here.
			data.TabPositionSettings = TabPositionSettings;
		}

		/// <summary>
		/// Gets the observed entity identifiers for this view model.
		/// </summary>
		/// <returns>Returns the observed entity identifiers.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

		}
		/// <summary>
		/// Gets or sets the Element.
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
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}

		/// <summary>
		/// Validates the Element.
		/// </summary>
		private void ValidateElement()
		{
			string validationError = null;
			// Two cases are reported as a missing stereotype: no element at all, and an element
			// that has no StereoTypeId. The null check on Element must come first, because of the
			// short-circuit evaluation.
			if (Element == null || Element.StereoTypeId == null)
			{
				// The text is looked up by key, so the message follows the UI language.
				validationError = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
			}
			SetValidationError(nameof(Element), validationError);
		}
		/// <summary>
		/// Gets the child view models of this view model.
		/// </summary>
		/// <returns>Returns the list of child view models.</returns>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// Both children are added even when null, matching the pattern used in the node model.
			children.Add(_element);
			children.Add(_dialogSettings);
			return children;
		}

		/// <summary>
		/// Adds a child view model to the internal list of child view models based on the value of
		/// <paramref name="propertyName"/>.
		/// </summary>
		/// <param name="childViewModel">The child view model to be added.</param>
		/// <param name="propertyName">The name of this view model's property that triggered the add operation.</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(Element))
			{
				// These fields are assigned directly, without the setters. No validation or
				// notification happens here.
				_element = (ElementStateViewModel)childViewModel;
			}
			else if (propertyName == nameof(DialogSettings))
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
		/// Gets or sets the Description.
		/// </summary>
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
		/// <summary>
		/// Validates the Description.
		/// </summary>
		private void ValidateDescription()
		{
			string validationError = null;
			SetValidationError(nameof(Description), validationError);
		}
		/// <summary>
		/// Gets or sets the TabPositionSettings.
		/// </summary>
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
		/// <summary>
		/// Validates the TabPositionSettings.
		/// </summary>
		private void ValidateTabPositionSettings()
		{
			string validationError = null;
			SetValidationError(nameof(TabPositionSettings), validationError);
		}
		#region ---IDialogModel---

		private bool _isReadOnly;

		/// <summary>
		/// Gets or sets a custom layouting information indicating whether this <see cref="IDialogModel">dialog ViewModel</see> is readonly.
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
					// Read-only changes do not trigger validation.
					FirePropertyChanged(nameof(IsReadOnly));
				}
			}
		}

		/// <summary>
		/// Validates the IsReadOnly.
		/// </summary>
		private void ValidateIsReadOnly()
		{
			string validationError = null;
			SetValidationError(nameof(IsReadOnly), validationError);
		}
		#region ProcessResultAction

		/// <summary>
		/// Gets or sets an action that is executed when the dialog has been confirmed.
		/// </summary>
		/// <seealso cref="IDialogModel.ProcessResultAction"/>
		public Action<ViewModel> ProcessResultAction { get; set; }

		/// <summary>
		/// Validates the ProcessResultAction.
		/// </summary>
		private void ValidateProcessResultAction()
		{
			string validationError = null;
			SetValidationError(nameof(ProcessResultAction), validationError);
		}

		#endregion
		#endregion
		#region ---IResizableDialogModel---
		private DialogSettingsViewModel _dialogSettings;

		/// <summary>
		/// The custom dialog size settings of the dialog.
		/// </summary>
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
					// The dialog settings get this model as parent before validation. A replaced
					// settings model keeps its old parent link.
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
		/// <summary>
		/// Validates the DialogSettings.
		/// </summary>
		private void ValidateDialogSettings()
		{
			string validationError = null;
			SetValidationError(nameof(DialogSettings), validationError);
		}

		/// <summary>
		/// Get the width that has been set by the user
		/// </summary>
		/// <returns>The defined custom width</returns>
		public long GetCustomWidth()
		{
			// With no settings, or an unset Width, this returns 0. Callers must treat 0 as meaning
			// no custom width.
			return DialogSettings?.Width ?? 0;
		}

		/// <summary>
		/// Get the height that has been set by the user
		/// </summary>
		/// <returns>The defined custom height</returns>
		public long GetCustomHeight()
		{
			// This returns 0 when no custom height is stored, the same as for width.
			return DialogSettings?.Height ?? 0;
		}
		#endregion
	}
}
