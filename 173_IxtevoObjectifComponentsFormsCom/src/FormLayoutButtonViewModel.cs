using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// The ButtonViewModel is of type FormControlViewModel
	/// </summary>
	[CustomizableCollectionItem]
	[ViewModel(typeof(FormLayoutButtonViewData))]
	public class FormLayoutButtonViewModel : FormControlViewModel
	{
		#region Fields

		private bool _isDefault;
		private string _caption;
		private FormLayoutButtonType _type;

		/// <summary>
		/// This flag is static, so it is shared by every button in the process. While one button is
		/// clearing its siblings, no button propagates its own IsDefault change.
		/// </summary>
		static bool _isUpdatingIsDefault;

		#endregion Fields

		#region Customizable Properties


		/// <summary>
		/// Gets and sets the IsDefault property
		/// </summary>
		[DisabledCustomizableProperty]
		public bool IsDefault
		{
			get
			{
				return this._isDefault;
			}
			set
			{
				// The sibling update below only runs when the value really changes, so setting the
				// value it already has does nothing to the other buttons.
				if (this._isDefault != value)
				{
					bool oldValue = this._isDefault;
					this._isDefault = value;
					// This guard stops the change from bouncing back: a sibling that is switched
					// off here does not in turn reset the other buttons.
					if (value && !_isUpdatingIsDefault)
					{
						// Siblings are cleared only when this button is being set to true, and
						// the clearing depends only on this button's Type.
						this.UpdateIsDefaultOnSiblings();
					}
					Validate();
					FirePropertyChanged("IsDefault");
				}
			}
		}

		/// <summary>
		/// Gets or sets the caption of the control.
		/// </summary>
		[DefaultCustomizableProperty(PropertyGroupKind.Dialog)]
		public string Caption
		{
			get
			{
				return this._caption;
			}
			set
			{
				if (this._caption != value)
				{
					string oldValue = this._caption;
					this._caption = value;
					Validate();
					FirePropertyChanged("Caption");
				}
			}
		}

		/// <summary>
		/// Gets and sets of the type of the button.
		/// </summary>
		public FormLayoutButtonType Type
		{
			get
			{
				return this._type;
			}
			set
			{
				if (this._type != value)
				{
					FormLayoutButtonType oldValue = this._type;
					this._type = value;
					Validate();
					FirePropertyChanged("Type");
				}
			}
		}

		#endregion Customizable Properties

		#region Construction

		/// <summary>
		/// Constructor
		/// </summary>
		public FormLayoutButtonViewModel()
		{
			// Both assignments match the field defaults, so they do not go through the change path
			// and do not touch the sibling buttons.
			this.Caption = null;
			IsDefault = false;
		}

		#endregion Construction

		#region Validation

		/// <summary>
		/// Validates the entire ViewModel.
		/// </summary>
		protected override void Validate()
		{
			base.Validate();
			this.ValidateIsDefault();
			this.ValidateCaption();
			this.ValidateType();
		}

		/// <summary>
		/// Validates IsDefault property
		/// </summary>
		private void ValidateIsDefault()
		{
			string validationError = null;
			this.SetValidationError("IsDefault", validationError);
		}

		/// <summary>
		/// Validates Caption property
		/// </summary>
		private void ValidateCaption()
		{
			string validationError = null;
			this.SetValidationError("Caption", validationError);
		}

		/// <summary>
		/// Validates Type property
		/// </summary>
		private void ValidateType()
		{
			string validationError = null;
			this.SetValidationError("Type", validationError);
		}

		#endregion Validation

		#region Conversion

		/// <summary>
		/// Copies all stored ViewData items from viewData to the ViewModel.
		/// </summary>
		/// <param name="viewData">Source ViewData containing the item values.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			base.CopyFromViewData(viewData);
			FormLayoutButtonViewData typedViewData = (FormLayoutButtonViewData)viewData;
			// Loading a stored IsDefault of true also goes through the setter, so it can clear the
			// default on sibling buttons that were already loaded.
			this.IsDefault = typedViewData.IsDefault;
			this.Caption = typedViewData.Caption;
			this.Type = typedViewData.Type;
		}

		/// <summary>
		/// Copies all stored ViewModel items to the given ViewData instance.
		/// </summary>
		/// <param name="viewData">ViewData to be updated.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			base.CopyToViewData(viewData);
			FormLayoutButtonViewData typedViewData = (FormLayoutButtonViewData)viewData;
			typedViewData.IsDefault = this.IsDefault;
			typedViewData.Caption = this.Caption;
			typedViewData.Type = this.Type;
		}

		/// <summary>
		/// Gets all EntityIds observed by the ViewModel and all core ViewModels.
		/// </summary>
		/// <returns>All observed EntityIds.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			foreach (EntityId entityId in base.GetObservedEntityIds())
			{
				yield return entityId;
			}
		}

		/// <summary>
		/// Gets the list of properties to hide in the form designer.
		/// </summary>
		internal override List<string> HiddenProperties
		{
			get
			{
				return new List<string> { "Width", "Height", "ToolTip", "IsEnabled", "IsVisible",
					"HorizontalSizing", "VerticalSizing", "HorizontalAlignment",
					"VerticalAlignment"};
			}
		}

		#endregion Conversion

		/// <summary>
		/// The rule is one default per group of buttons. An OK-like button clears the default on
		/// every other button. An Apply-like button clears it only on other Apply-like buttons. A
		/// Cancel or Close button clears it only on other Cancel or Close buttons.
		/// </summary>
		protected void UpdateIsDefaultOnSiblings()
		{
			_isUpdatingIsDefault = true;
			// A button without a FormLayoutViewModel parent has no siblings, so nothing is changed
			// beyond resetting the flag.
			if (ParentViewModel is FormLayoutViewModel parent)
			{
				foreach (var otherButtonViewModel in parent.Buttons)
				{
					if (otherButtonViewModel != this)
					{
						// The switch is on this button's Type, not on the sibling's, so the rule
						// is chosen by the button that changed.
						switch (Type)
						{
							case FormLayoutButtonType.OK:
							case FormLayoutButtonType.TaskPaneOk:
							case FormLayoutButtonType.ApplyAndClose:
								otherButtonViewModel.IsDefault = false;
								break;
							case FormLayoutButtonType.Apply:
							case FormLayoutButtonType.TaskPaneApply:
							case FormLayoutButtonType.TaskPaneApplyAndClose:
								if (otherButtonViewModel.Type == FormLayoutButtonType.Apply
									|| otherButtonViewModel.Type == FormLayoutButtonType.TaskPaneApply
									|| otherButtonViewModel.Type == FormLayoutButtonType.TaskPaneApplyAndClose)
								{
									otherButtonViewModel.IsDefault = false;
								}
								break;
							case FormLayoutButtonType.Cancel:
							case FormLayoutButtonType.TaskPaneCancel:
							case FormLayoutButtonType.Close:
							case FormLayoutButtonType.TaskPaneClose:
								if (otherButtonViewModel.Type == FormLayoutButtonType.Cancel || otherButtonViewModel.Type == FormLayoutButtonType.TaskPaneCancel || otherButtonViewModel.Type == FormLayoutButtonType.Close || otherButtonViewModel.Type == FormLayoutButtonType.TaskPaneClose)
								{
									otherButtonViewModel.IsDefault = false;
								}
								break;
							default:
								break;
						}
					}
				}
			}
			// The flag is not reset inside a finally block, so if a sibling setter throws, it
			// stays true and later IsDefault changes no longer reach sibling buttons.
			_isUpdatingIsDefault = false;
		}
	}
}
