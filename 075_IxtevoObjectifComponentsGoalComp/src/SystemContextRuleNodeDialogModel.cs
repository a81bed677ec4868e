/*
 * Holds the layout of a rule node that is edited in a dialog, together with the rule's dialog
 * model as its semantic element. Notifying setters store a changed value, rerun Validate over
 * every listed property and raise a change event. The copy methods move the same fields to and
 * from SystemContextRuleNodeDialogData. Custom width and height come from the semantic element
 * when one is present.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
	[ViewModel(typeof(SystemContextRuleNodeDialogData))]
	public class SystemContextRuleNodeDialogModel : ValidatingViewModel, IResizableDialogModel, INodeDialogViewModel {
		private long _zIndex;
		private string _relativeCompartmentHeightsAsString;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private SystemContextRuleDialogModel _semanticElement;

		public SystemContextRuleNodeDialogModel() {
		}

		public long ZIndex {
			get { return this._zIndex; }
			set {
				if (this._zIndex != value) {
					long oldValue = this._zIndex;
					this._zIndex = value;
					this.Validate();
					this.FirePropertyChanged("ZIndex");
				}
			}
		}

		public string RelativeCompartmentHeightsAsString {
			get { return this._relativeCompartmentHeightsAsString; }
			set {
				if (this._relativeCompartmentHeightsAsString != value) {
					string oldValue = this._relativeCompartmentHeightsAsString;
					this._relativeCompartmentHeightsAsString = value;
					this.Validate();
					this.FirePropertyChanged("RelativeCompartmentHeightsAsString");
				}
			}
		}

		public double Width {
			get { return this._width; }
			set {
				if (this._width != value) {
					double oldValue = this._width;
					this._width = value;
					this.Validate();
					this.FirePropertyChanged("Width");
				}
			}
		}

		public double X {
			get { return this._x; }
			set {
				if (this._x != value) {
					double oldValue = this._x;
					this._x = value;
					this.Validate();
					this.FirePropertyChanged("X");
				}
			}
		}

		public double Y {
			get { return this._y; }
			set {
				if (this._y != value) {
					double oldValue = this._y;
					this._y = value;
					this.Validate();
					this.FirePropertyChanged("Y");
				}
			}
		}

		public double Height {
			get { return this._height; }
			set {
				if (this._height != value) {
					double oldValue = this._height;
					this._height = value;
					this.Validate();
					this.FirePropertyChanged("Height");
				}
			}
		}

		public SystemContextRuleDialogModel SemanticElement {
			get { return this._semanticElement; }
			set {
				// Compared by reference. A non-null element gets this dialog model as parent;
				// assigning null only clears the field.
				if (!ReferenceEquals(this._semanticElement, value)) {
					this._semanticElement = value;
					if (this._semanticElement != null) {
						this._semanticElement.SetParentViewModel(this);
					}

					this.Validate();
					this.FirePropertyChanged("SemanticElement");
				}
			}
		}

		/// <summary>
		/// Also checks LastCreatedSemanticElement and StereoTypeCustomColor. Those auto-properties
		/// never call Validate themselves, so their entries are refreshed only when a notifying
		/// setter runs.
		/// </summary>
		protected override void Validate() {
			this.ValidateZIndex();
			this.ValidateRelativeCompartmentHeightsAsString();
			this.ValidateWidth();
			this.ValidateX();
			this.ValidateY();
			this.ValidateHeight();
			this.ValidateSemanticElement();
			this.ValidateLastCreatedSemanticElement();
			this.ValidateStereoTypeCustomColor();
		}

		private void ValidateZIndex() {
			String message = null;
			this.SetValidationError("ZIndex", message);
		}

		private void ValidateRelativeCompartmentHeightsAsString() {
			String message = null;
			this.SetValidationError("RelativeCompartmentHeightsAsString", message);
		}

		private void ValidateWidth() {
			String message = null;
			this.SetValidationError("Width", message);
		}

		private void ValidateX() {
			String message = null;
			this.SetValidationError("X", message);
		}

		private void ValidateY() {
			String message = null;
			this.SetValidationError("Y", message);
		}

		private void ValidateHeight() {
			String message = null;
			this.SetValidationError("Height", message);
		}

		private void ValidateSemanticElement() {
			String message = null;
			this.SetValidationError("SemanticElement", message);
		}

		/// <summary>
		/// Appends the semantic element to the base list as the field stands, null included.
		/// </summary>
		protected override List<ViewModel> GetChildren() {
			List<ViewModel> children = base.GetChildren();
			children.Add(this._semanticElement);
			return children;
		}

		/// <summary>
		/// The semantic element is stored directly, without the setter's validation or
		/// notification. Other names go to the base class, and the child is given this model as
		/// parent in both cases.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			switch (propertyName) {
				case "SemanticElement":
					this._semanticElement = (SystemContextRuleDialogModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// No default sizes are applied here, so zero values from the data stay as they are. The
		/// semantic element is resolved through ViewModelFactory.GetOrCreate, or cleared when the
		/// data has none.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData) {
			SystemContextRuleNodeDialogData viewModelData = (SystemContextRuleNodeDialogData)viewData;
			this.ZIndex = viewModelData.ZIndex;
			this.RelativeCompartmentHeightsAsString = viewModelData.RelativeCompartmentHeightsAsString;
			this.Width = viewModelData.Width;
			this.X = viewModelData.X;
			this.Y = viewModelData.Y;
			this.Height = viewModelData.Height;
			this.SemanticElement = viewModelData.SemanticElement == null ? null : ViewModelFactory.GetOrCreate<SystemContextRuleDialogModel>(this, viewModelData.SemanticElement);
		}

		/// <summary>
		/// The semantic element is written back as its own view data, or null when it is unset.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData) {
			SystemContextRuleNodeDialogData viewModelData = (SystemContextRuleNodeDialogData)viewData;
			viewModelData.ZIndex = this.ZIndex;
			viewModelData.RelativeCompartmentHeightsAsString = this.RelativeCompartmentHeightsAsString;
			viewModelData.Width = this.Width;
			viewModelData.X = this.X;
			viewModelData.Y = this.Y;
			viewModelData.Height = this.Height;
			viewModelData.SemanticElement = this.SemanticElement == null
				? null
				: this.SemanticElement.GetViewData<SystemContextRuleDialogData>();
		}

		/// <summary>
		/// Yields only this model's own id, and nothing while it has none.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (this.EntityId != null) yield return this.EntityId;
		}

		/// <summary>
		/// Plain auto-property: setting it neither validates nor raises a change event.
		/// </summary>
		public SystemContextRuleDialogModel LastCreatedSemanticElement { get; set; }

		private void ValidateLastCreatedSemanticElement() {
			String message = null;
			this.SetValidationError("LastCreatedSemanticElement", message);
		}

		/// <summary>
		/// Delegates to the semantic element and returns 0 when none is set; GetCustomHeight below
		/// works the same way.
		/// </summary>
		public long GetCustomWidth()
		{
			return this._semanticElement==null?0:this._semanticElement.GetCustomWidth();
		}

		public long GetCustomHeight()
		{
			return this._semanticElement==null?0:this._semanticElement.GetCustomHeight();
		}

		/// <summary>
		/// Also a plain auto-property, with no notification or validation.
		/// </summary>
		public long? StereoTypeCustomColor { get; set; }

		private void ValidateStereoTypeCustomColor() {
			String message = null;
			this.SetValidationError("StereoTypeCustomColor", message);
		}
	}
}
