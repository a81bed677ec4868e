using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// The FormControlLabelViewModel is of type FormControlViewModel
	/// and implements the FormControlLabelView.
	/// </summary>
	[CustomizableCollectionItem]
	[ViewModel(typeof(FormControlLabelViewData))]
	public class FormControlLabelViewModel : FormControlViewModel, IFormControlLabelView
	{
		#region Fields

		private string _caption;
		private LabelTextAlignmentKind _textAlignment;
		private VisibilityKind _visibility;
		private LabelLocationKind _location;
		private bool _bold;
		private bool _italic;
		private LabelTextVerticalAlignmentKind _textVerticalAlignment;

		#endregion

		#region Customizable Properties

		/// <summary>
		/// Gets and sets the caption property
		/// </summary>
		[DefaultCustomizableProperty(PropertyGroupKind.Label)]
		public string Caption
		{
			get
			{
				return this._caption;
			}
			set
			{
				// The caption is compared with string value equality, so assigning an equal string
				// does not validate again or raise a change notification.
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
		/// Gets and sets the textAlignment property
		/// </summary>
		public LabelTextAlignmentKind TextAlignment
		{
			get
			{
				return this._textAlignment;
			}
			set
			{
				if (this._textAlignment != value)
				{
					LabelTextAlignmentKind oldValue = this._textAlignment;
					this._textAlignment = value;
					Validate();
					FirePropertyChanged("TextAlignment");
				}
			}
		}

		/// <summary>
		/// Gets and sets the visibility property
		/// </summary>
		public VisibilityKind Visibility
		{
			get
			{
				return this._visibility;
			}
			set
			{
				if (this._visibility != value)
				{
					VisibilityKind oldValue = this._visibility;
					this._visibility = value;
					Validate();
					FirePropertyChanged("Visibility");
				}
			}
		}

		/// <summary>
		/// Gets and sets the location property
		/// </summary>
		public LabelLocationKind Location
		{
			get
			{
				return this._location;
			}
			set
			{
				if (this._location != value)
				{
					LabelLocationKind oldValue = this._location;
					this._location = value;
					Validate();
					FirePropertyChanged("Location");
				}
			}
		}

		/// <summary>
		/// Gets and sets the bold property
		/// </summary>
		public bool Bold
		{
			get
			{
				return this._bold;
			}
			set
			{
				if (this._bold != value)
				{
					bool oldValue = this._bold;
					this._bold = value;
					Validate();
					FirePropertyChanged("Bold");
				}
			}
		}

		/// <summary>
		/// Gets and sets the italic property
		/// </summary>
		public bool Italic
		{
			get
			{
				return this._italic;
			}
			set
			{
				if (this._italic != value)
				{
					bool oldValue = this._italic;
					this._italic = value;
					Validate();
					FirePropertyChanged("Italic");
				}
			}
		}

		#endregion

		#region Lifetime

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public FormControlLabelViewModel()
		{
			// Each assignment below goes through its property setter, so construction already runs
			// Validate and raises a change notification for every value that differs from the
			// field's default.
			Visibility = VisibilityKind.Visible;
			Caption = "Label";
			// The caption and bold settings given here only remain until CopyFromViewData
			// overwrites them with the stored values.
			Bold = true;
			Italic = false;
		}

		#endregion

		#endregion

		#region Validation

		/// <summary>
		/// Validates the entire ViewModel.
		/// </summary>
		protected override void Validate()
		{
			// The base checks run before the label checks, and every property is checked again
			// whenever any single property changes.
			base.Validate();
			this.ValidateCaption();
			this.ValidateTextAlignment();
			this.ValidateVisibility();
			this.ValidateLocation();
			this.ValidateBold();
			this.ValidateItalic();
			this.ValidateTextVerticalAlignment();
		}

		/// <summary>
		/// Validates the Caption property
		/// </summary>
		private void ValidateCaption()
		{
			// No rule is set for the caption yet; passing null clears any error that was stored
			// earlier under this property name.
			string validationError = null;
			this.SetValidationError("Caption", validationError);
		}

		/// <summary>
		/// Validates the TextAlignment property
		/// </summary>
		private void ValidateTextAlignment()
		{
			string validationError = null;
			this.SetValidationError("TextAlignment", validationError);
		}

		/// <summary>
		/// Validates the Visibility property
		/// </summary>
		private void ValidateVisibility()
		{
			string validationError = null;
			this.SetValidationError("Visibility", validationError);
		}

		/// <summary>
		/// Validates the Location property
		/// </summary>
		private void ValidateLocation()
		{
			string validationError = null;
			this.SetValidationError("Location", validationError);
		}

		/// <summary>
		/// Validates the Bold property
		/// </summary>
		private void ValidateBold()
		{
			string validationError = null;
			this.SetValidationError("Bold", validationError);
		}

		/// <summary>
		/// Validates the Italic property
		/// </summary>
		private void ValidateItalic()
		{
			string validationError = null;
			this.SetValidationError("Italic", validationError);
		}

		#endregion

		#region Conversion

		/// <summary>
		/// Copies all stored ViewData items from viewData to the ViewModel.
		/// </summary>
		/// <param name="viewData">ViewData providing the values to initialize the ViewModel</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			base.CopyFromViewData(viewData);
			// The cast throws InvalidCastException if the view data is not a
			// FormControlLabelViewData.
			var typedViewData = (FormControlLabelViewData)viewData;
			// These assignments go through the setters, so each value that changes triggers a full
			// Validate and a change notification.
			this.Caption = typedViewData.Caption;
			this.TextAlignment = typedViewData.TextAlignment;
			this.Visibility = typedViewData.Visibility;
			this.Location = typedViewData.Location;
			this.Bold = typedViewData.Bold;
			this.Italic = typedViewData.Italic;
			// TextVerticalAlignment is copied last, after Location, so the value held by the
			// designer settles on its final placement in the same pass.
			this.TextVerticalAlignment = typedViewData.TextVerticalAlignment;
		}

		/// <summary>
		/// Copies all stored ViewModel items to the given ViewData instance.
		/// </summary>
		/// <param name="viewData">ViewData to be updated.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			base.CopyToViewData(viewData);
			var typedViewData = (FormControlLabelViewData)viewData;
			typedViewData.Caption = this.Caption;
			typedViewData.TextAlignment = this.TextAlignment;
			typedViewData.Visibility = this.Visibility;
			typedViewData.Location = this.Location;
			typedViewData.Bold = this.Bold;
			typedViewData.Italic = this.Italic;
			typedViewData.TextVerticalAlignment = this.TextVerticalAlignment;
		}

		/// <summary>
		/// Gets all observed entity ids.
		/// </summary>
		/// <returns>All observed entity ids.</returns>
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
		/// Gets the list of properties to hide in the form designer
		/// </summary>
		internal override List<string> HiddenProperties
		{
			get
			{
				// The label has no size, tooltip or enabled/visible settings of its own in the
				// designer, so these base properties are hidden. This list is built again on every
				// read, so it always reflects the current Location.
				var hiddenProperties = new List<string> { "Width", "Height", "ToolTip", "IsVisible", "IsEnabled", "HorizontalSizing",
				"VerticalSizing", "HorizontalAlignment", "VerticalAlignment"};
				// When the label sits beside the control, vertical text alignment is not offered.
				// For example, Location Left hides it, while any other location shows it.
				if (Location == LabelLocationKind.Left || Location == LabelLocationKind.Right)
				{
					hiddenProperties.Add("TextVerticalAlignment");
				}

				return hiddenProperties;
			}
		}

		#endregion

		/// <summary>
		/// Gets and sets the textVerticalAlignment property
		/// </summary>
		public LabelTextVerticalAlignmentKind TextVerticalAlignment
		{
			get
			{
				return this._textVerticalAlignment;
			}
			set
			{
				if (this._textVerticalAlignment != value)
				{
					LabelTextVerticalAlignmentKind oldValue = this._textVerticalAlignment;
					this._textVerticalAlignment = value;
					Validate();
					FirePropertyChanged("TextVerticalAlignment");
				}
			}
		}

		/// <summary>
		/// Validates the TextVerticalAlignment property
		/// </summary>
		private void ValidateTextVerticalAlignment()
		{
			string validationError = null;
			this.SetValidationError("TextVerticalAlignment", validationError);
		}
	}
}
