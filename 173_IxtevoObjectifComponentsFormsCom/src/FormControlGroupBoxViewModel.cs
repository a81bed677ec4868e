using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// <c>ViewModel</c> class for a <c>FormControl</c> of kind <c>GroupBox</c>.
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(FormControlGroupBoxViewData))]
	[FormControl(UsabilityKind.Enabled, long.MaxValue, null, ToolboxGroupKind.Arrangement, null, FormControlContextAvailabilityKind.All, FormControlSupportedUsageKind.EditElementProperties | FormControlSupportedUsageKind.EditQueryFilter)]
	public class FormControlGroupBoxViewModel : FormControlPanelViewModel
	{
		/// <summary>
		/// Backing fields are written only through the property setters, except the constructor
		/// default for the caption, so every change runs validation and raises change notification.
		/// </summary>
		private string _header;
		private bool _isHeaderVisible;
		private bool _transparentBackground;
		private FormControlGroupBoxStyleKind _style;

		/// <summary>
		/// Caption of the <c>GroupBox</c>.
		/// </summary>
		[DefaultCustomizableProperty(PropertyGroupKind.Common, null, ValueSourceKind.Manual | ValueSourceKind.Localization, null, null, RelationshipPropertyKind.None, RelationshipPropertyDirectionKind.None, PreferedControlKind.None)]
		public string Header { get { return _header; } set { if (_header != value) { _header = value; Validate(); FirePropertyChanged("Header"); } } }

		public FormControlGroupBoxViewModel()
		{
			// Set on the field, not the property, so construction raises no change notification
			// and runs no validation; a record copied in later replaces it through the setter.
			_header = "GroupBox";
		}

		protected override void Validate()
		{
			// Base rules run first, then one entry per property here, so each property name always
			// has a validation entry, even when it carries no error.
			base.Validate();
			ValidateHeader();
			ValidateIsHeaderVisible();
			ValidateTransparentBackground();
			ValidateStyle();
		}

		private void ValidateHeader()
		{
			string error = null;
			// The error is always null, so this clears any earlier error for the caption; a check
			// added here would report through the same call.
			SetValidationError("Header", error);
		}		/// <summary>
		/// Copy all properties from a <c>ViewData</c> object to the <c>ViewModel</c>.
		/// </summary>
		/// <param name="viewData">The <c>ViewData</c> object from which to copy the props.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			base.CopyFromViewData(viewData);
			// The cast throws if a record of another type is passed, before any property of this
			// type has been changed.
			FormControlGroupBoxViewData formControlGroupBoxViewData = (FormControlGroupBoxViewData) viewData;
			// Each assignment goes through the setter, so a changed value runs the full validation
			// and raises a change event; values equal to the current ones raise nothing.
			Header = formControlGroupBoxViewData.Header;
			IsHeaderVisible = formControlGroupBoxViewData.IsHeaderVisible;
			TransparentBackground = formControlGroupBoxViewData.TransparentBackground;
			Style = formControlGroupBoxViewData.Style;
		}

		/// <summary>
		/// Copy all properties from the <c>ViewModel</c> to a <c>ViewData</c> object.
		/// </summary>
		/// <param name="viewData">The <c>ViewData</c> object to which to copy the props.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			base.CopyToViewData(viewData);
			FormControlGroupBoxViewData formControlGroupBoxViewData = (FormControlGroupBoxViewData) viewData;
			formControlGroupBoxViewData.Header = Header;
			formControlGroupBoxViewData.IsHeaderVisible = IsHeaderVisible;
			formControlGroupBoxViewData.TransparentBackground = TransparentBackground;
			formControlGroupBoxViewData.Style = Style;
		}


		/// <summary>
		/// Collect the Ids of all entities that are relevant for this ViewModel
		/// (i.e. all ids that must be traversed when collecting changes to
		/// be saved at server).
		/// </summary>
		/// <returns>List of relevant ids.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// A model not yet tied to a stored entity has no id, and only non-null ids are
			// yielded, ahead of those from the base.
			if (!(this.EntityId == null))
				yield return this.EntityId;
			foreach (EntityId entityId in base.GetObservedEntityIds())
				yield return entityId;
		}

		/// <summary>
		/// Set to true if header should be visible, otherwise false.
		/// </summary>
		public bool IsHeaderVisible { get { return _isHeaderVisible; } set { if (_isHeaderVisible != value) { _isHeaderVisible = value; Validate(); FirePropertyChanged("IsHeaderVisible"); } } }
		/// <summary>
		/// True if background of group box is transparent.
		/// </summary>
		public bool TransparentBackground { get { return _transparentBackground; } set { if (_transparentBackground != value) { _transparentBackground = value; Validate(); FirePropertyChanged("TransparentBackground"); } } }

		private void ValidateIsHeaderVisible()
		{
			string error = null;
			SetValidationError("IsHeaderVisible", error);
		}

		private void ValidateTransparentBackground()
		{
			string error = null;
			SetValidationError("TransparentBackground", error);
		}
		// override to use Preferred Stretching
		public override StretchingKind PreferedStretching
		{
			get
			{
				// Always stretches in both directions, whatever the caption or style.
				return StretchingKind.Both;
			}
		}
		/// <summary>
		/// Style of GroupBox
		/// </summary>
		public FormControlGroupBoxStyleKind Style { get { return _style; } set { if (_style != value) { _style = value; Validate(); FirePropertyChanged("Style"); } } }
		private void ValidateStyle()
		{
			string error = null;
			SetValidationError("Style", error);
		}
	}
}
