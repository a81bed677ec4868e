/*
 * Keeps the diagram layout and display state of one system context element node, plus a semantic
 * child view model that carries the element itself. Each notifying setter stores a changed value,
 * reruns Validate, which passes a null message for every listed property, and then raises a change
 * notification. CopyFromViewData and CopyToViewData move state between this model and its
 * SystemContextElementNodeViewData. CopyFromViewData ends by filling in default sizes. When a node
 * is created from a dialog, InitSemanticElementAndAttachTmpNodeToPropertyChanged builds the
 * semantic child and then forwards name and stereotype changes from the dialog into it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
	[ViewModel(typeof(SystemContextElementNodeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic |
		SupportedExtendedViewModelCommandKind.Generic)]
	public class SystemContextElementNodeViewModel : GraphNodeViewModel {
		/// <summary>
		/// Sizes are defaulted here because the backing fields start at zero. The Width and Height
		/// setters therefore run during construction, so validation and change notifications
		/// already fire here.
		/// </summary>
		public SystemContextElementNodeViewModel() {
			this.SetDefaultSize();
			this.InitializeNodeElements();
		}

		public override long ZIndex {
			get { return this._zIndex; }
			set {
				// Assigning the value already stored does nothing; validation and notification run
				// only on a real change.
				if (this._zIndex != value) {
					long oldValue = this._zIndex;
					this._zIndex = value;
					this.Validate();
					this.FirePropertyChanged("ZIndex");
				}
			}
		}

		public override string RelativeCompartmentHeightsAsString {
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

		public override double Width {
			get { return this._width; }
			set {
				// Doubles are compared with !=, so a NaN never matches the stored value and every
				// NaN assignment validates and notifies again.
				if (this._width != value) {
					double oldValue = this._width;
					this._width = value;
					this.Validate();
					this.FirePropertyChanged("Width");
				}
			}
		}

		public override double X {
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

		public override double Y {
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

		public override double Height {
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

		public override string StereoTypeName {
			get { return this._stereoTypeName; }
			// Only this class and subclasses can set it, and unlike the other setters it does not
			// rerun Validate.
			protected set {
				if (this._stereoTypeName != value) {
					this._stereoTypeName = value;
					this.FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId {
			get { return this._stereoTypeId; }
			// Unlike the other setters, every assignment is stored and validated, and only the
			// notification depends on identity ignoring version. For example, null to an id
			// notifies, the same entity with another version is stored without an event, and null
			// to null stays silent.
			set {
				EntityId oldValue = this._stereoTypeId;
				this._stereoTypeId = value;
				this.Validate();
				if (oldValue == null && this._stereoTypeId != null ||
					oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)) {
					this.FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public override string IntermediaryId {
			get { return this._intermediaryId; }
			set {
				if (this._intermediaryId != value) {
					string oldValue = this._intermediaryId;
					this._intermediaryId = value;
					this.Validate();
					this.FirePropertyChanged("IntermediaryId");
				}
			}
		}

		public SystemContextElementNodeSemanticViewModel SystemContextElement {
			get { return this._systemContextElement; }
			// Compared by reference, so an equal but distinct instance still counts as a change. A
			// non-null child is given this node as parent; assigning null only clears the field.
			set {
				if (!ReferenceEquals(this._systemContextElement, value)) {
					this._systemContextElement = value;
					if (this._systemContextElement != null) {
						this._systemContextElement.SetParentViewModel(this);
					}

					this.Validate();
					this.FirePropertyChanged("SystemContextElement");
				}
			}
		}

		/// <summary>
		/// Derived from the semantic child, so it is null until SystemContextElement is set and
		/// follows any later replacement of that child.
		/// </summary>
		public override EntityId SemanticElementId {
			get { return this._systemContextElement == null ? null : this._systemContextElement.EntityId; }
		}

		/// <summary>
		/// Called by each notifying setter, so one change rechecks all twelve properties.
		/// </summary>
		protected override void Validate() {
			this.ValidateZIndex();
			this.ValidateRelativeCompartmentHeightsAsString();
			this.ValidateWidth();
			this.ValidateX();
			this.ValidateY();
			this.ValidateHeight();

			this.ValidateStereoTypeName();
			this.ValidateStereoTypeId();
			this.ValidateIntermediaryId();
			this.ValidateSystemContextElement();
			this.ValidateIsExpanded();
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

		private void ValidateStereoTypeName() {
			String message = null;
			this.SetValidationError("StereoTypeName", message);
		}

		private void ValidateStereoTypeId() {
			String message = null;
			this.SetValidationError("StereoTypeId", message);
		}

		private void ValidateIntermediaryId() {
			String message = null;
			this.SetValidationError("IntermediaryId", message);
		}

		private void ValidateSystemContextElement() {
			String message = null;
			this.SetValidationError("SystemContextElement", message);
		}

		/// <summary>
		/// Adds the semantic child to the base list as the field stands, so the entry is null while
		/// no child is set.
		/// </summary>
		protected override List<ViewModel> GetChildren() {
			List<ViewModel> children = base.GetChildren();
			children.Add(this._systemContextElement);
			return children;
		}

		/// <summary>
		/// The semantic child is stored straight into the field, bypassing the setter's Validate
		/// and notification, while any other name goes to the base class. In both cases the child
		/// gets this node as parent, so childViewModel cannot be null.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			switch (propertyName) {
				case "SystemContextElement":
					this._systemContextElement = (SystemContextElementNodeSemanticViewModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// The cast throws for view data of another type. Values go through the setters, so each
		/// changed property validates and notifies. The semantic child is resolved through
		/// ViewModelFactory.GetOrCreate with this node as owner, or cleared when the data holds
		/// none.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData) {
			SystemContextElementNodeViewData viewModelData = (SystemContextElementNodeViewData)viewData;
			this.ZIndex = viewModelData.ZIndex;
			this.RelativeCompartmentHeightsAsString = viewModelData.RelativeCompartmentHeightsAsString;
			this.Width = viewModelData.Width;
			this.X = viewModelData.X;
			this.Y = viewModelData.Y;
			this.Height = viewModelData.Height;
			this.StereoTypeName = viewModelData.StereoTypeName;
			this.StereoTypeId = viewModelData.StereoTypeId;
			this.IntermediaryId = viewModelData.IntermediaryId;
			this.IsExpanded = viewModelData.IsExpanded;
			this.StereoTypeCustomColor = viewModelData.StereoTypeCustomColor;
			this.SystemContextElement = viewModelData.SystemContextElement == null ? null : ViewModelFactory.GetOrCreate<SystemContextElementNodeSemanticViewModel>(this, viewModelData.SystemContextElement);
			// Runs after the copy so that stored zero or negative sizes are replaced. For example,
			// view data with Width 0 and Height 150 ends with Width 200 and Height 150.
			this.SetDefaultSize();
		}

		/// <summary>
		/// Only fills in values that are zero or negative, so positive sizes are kept: collapsed
		/// height 45, width 200, height 200.
		/// </summary>
		private void SetDefaultSize() {
			if (this.CollapsedHeight <= 0)
				this.CollapsedHeight = 45;
			if (this.Width <= 0)
				this.Width = 200;
			if (this.Height <= 0)
				this.Height = 200;
		}

		/// <summary>
		/// The semantic child is written as its own view data, or null when none is set.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData) {
			SystemContextElementNodeViewData viewModelData = (SystemContextElementNodeViewData)viewData;
			viewModelData.ZIndex = this.ZIndex;
			viewModelData.RelativeCompartmentHeightsAsString = this.RelativeCompartmentHeightsAsString;
			viewModelData.Width = this.Width;
			viewModelData.X = this.X;
			viewModelData.Y = this.Y;
			viewModelData.Height = this.Height;
			viewModelData.StereoTypeId = this.StereoTypeId;
			viewModelData.IsExpanded = this.IsExpanded;
			viewModelData.SystemContextElement = this.SystemContextElement == null
				? null
				: this.SystemContextElement.GetViewData<SystemContextElementNodeSemanticViewData>();
			viewModelData.IntermediaryId = this.IntermediaryId;
		}

		/// <summary>
		/// Yields zero, one or two ids: the node's own id and its stereotype id, each only when
		/// set.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (this.EntityId != null) yield return this.EntityId;
			if (this.StereoTypeId != null) yield return this.StereoTypeId;
		}

		private void InitializeNodeElements() {
		}

		/// <summary>
		/// Returns true for any diagram model and entity type id.
		/// </summary>
		public static bool CanBeAddedToDiagram(SystemContextDiagramWindowModel diagramModel, string entityTypeId) {
			return true;
		}

		public override bool IsExpanded {
			get { return this._isExpanded; }
			set {
				if (this._isExpanded != value) {
					bool oldValue = this._isExpanded;
					this._isExpanded = value;
					this.Validate();
					this.FirePropertyChanged("IsExpanded");
				}
			}
		}

		private void ValidateIsExpanded() {
			String message = null;
			this.SetValidationError("IsExpanded", message);
		}

		/// <summary>
		/// Yields nothing when the semantic child SystemContextElement is not set.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds() {
			if (this.SystemContextElement != null)
				yield return this.SystemContextElement.EntityId;
		}

		public long? StereoTypeCustomColor {
			get { return this._stereoTypeCustomColor; }
			set {
				// Lifted nullable comparison: null to a value, or a value to null, counts as a
				// change, while null to null does not.
				if (this._stereoTypeCustomColor != value) {
					long? oldValue = this._stereoTypeCustomColor;
					this._stereoTypeCustomColor = value;
					this.Validate();
					this.FirePropertyChanged("StereoTypeCustomColor");
				}
			}
		}

		private void ValidateStereoTypeCustomColor() {
			String message = null;
			this.SetValidationError("StereoTypeCustomColor", message);
		}

		public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, SystemContextElementNodeDialogModel dialogModel) {
			// The child must exist and be initialised with the owner id before the handlers are
			// attached, because they write into SystemContextElement as soon as the dialog raises
			// a change.
			this.SystemContextElement = new SystemContextElementNodeSemanticViewModel();
			this.SystemContextElement.InitNew(semanticElementOwnerId, this);
			this.AttachTmpNodeToPropertyChanged(dialogModel);
		}

		public void AttachTmpNodeToPropertyChanged(SystemContextElementNodeDialogModel dialogModel) {
			// Each call adds another pair of handlers, and they are not removed in this class.
			// Through the captured this, the dialog's semantic element and its Element keep a
			// reference to this node.
			dialogModel.SemanticElement.PropertyChanged += (sender, e) => {
				if (e.PropertyName == "Name") {
					// SystemContextElement is read when the event arrives, so the name goes to
					// whichever child is current at that moment.
					this.SystemContextElement.Name = dialogModel.SemanticElement.Name;
				}
			};

			dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) => {
				if (e.PropertyName == "StereoTypeId") {
					this.SystemContextElement.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
				}
			};
		}

		private long _zIndex;
		private string _relativeCompartmentHeightsAsString;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private String _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _intermediaryId;
		private SystemContextElementNodeSemanticViewModel _systemContextElement;
		private bool _isExpanded;
		private long? _stereoTypeCustomColor;
	}
}
