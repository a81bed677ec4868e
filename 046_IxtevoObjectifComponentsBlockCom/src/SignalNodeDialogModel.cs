/*
 * Wraps a signal's dialog model as a diagram node and adds position, size and stacking order
 * around it. CopyFromViewData takes the five layout numbers and builds or reuses the
 * SignalDialogModel child as SemanticElement. CopyToViewData writes the same values back and
 * converts the child through its own view data. Each layout setter stores the value, reruns
 * Validate and then notifies. No validation rule here produces a message, because every Validate
 * method passes null. ContainerDiagramLane and StereoTypeCustomColor are plain properties: they
 * are left out of both copy methods and raise no change events.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.RiaFramework.RiaDiagram;
    
    [ViewModelAttribute(typeof(SignalNodeDialogData))]
    public class SignalNodeDialogModel : ValidatingViewModel, INodeDialogViewModel {
        
        private long _zIndex;
        
        private double _width;
        
        private double _x;
        
        private double _y;
        
        private double _height;
        
        private SignalDialogModel _semanticElement;
        
        public SignalNodeDialogModel() {
        }
        
        public long ZIndex {
            get {
                return this._zIndex;
            }
            set {
                if ((this._zIndex != value)) {
                    long oldValue = this._zIndex;
                    this._zIndex = value;
                    this.Validate();
                    this.FirePropertyChanged("ZIndex");
                }
            }
        }
        
        public double Width {
            get {
                return this._width;
            }
            // The comparison uses !=, and NaN is unequal to itself, so assigning NaN always counts
            // as a change: it reruns Validate and fires Width each time. X, Y and Height behave
            // the same way.
            set {
                if ((this._width != value)) {
                    double oldValue = this._width;
                    this._width = value;
                    this.Validate();
                    this.FirePropertyChanged("Width");
                }
            }
        }
        
        public double X {
            get {
                return this._x;
            }
            set {
                if ((this._x != value)) {
                    double oldValue = this._x;
                    this._x = value;
                    this.Validate();
                    this.FirePropertyChanged("X");
                }
            }
        }
        
        public double Y {
            get {
                return this._y;
            }
            set {
                if ((this._y != value)) {
                    double oldValue = this._y;
                    this._y = value;
                    this.Validate();
                    this.FirePropertyChanged("Y");
                }
            }
        }
        
        public double Height {
            get {
                return this._height;
            }
            set {
                if ((this._height != value)) {
                    double oldValue = this._height;
                    this._height = value;
                    this.Validate();
                    this.FirePropertyChanged("Height");
                }
            }
        }
        
        public SignalDialogModel SemanticElement {
            get {
                return this._semanticElement;
            }
            // A non-null child is reparented to this node. This setter does not touch the previous
            // child.
            set {
                if ((this._semanticElement != value)) {
                    this._semanticElement = value;
                    if ((this._semanticElement != null)) {
                        this._semanticElement.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("SemanticElement");
                }
            }
        }
        
        /// <summary>
        /// Calls all eight checks in turn on every change. Since each check passes null, the pass
        /// amounts to eight SetValidationError calls with no message.
        /// </summary>
        protected override void Validate() {
            this.ValidateZIndex();
            this.ValidateWidth();
            this.ValidateX();
            this.ValidateY();
            this.ValidateHeight();
            this.ValidateSemanticElement();
            this.ValidateContainerDiagramLane();
            this.ValidateStereoTypeCustomColor();
        }
        
        private void ValidateZIndex() {
            string validationMessage = null;
            this.SetValidationError("ZIndex", validationMessage);
        }
        
        private void ValidateWidth() {
            string validationMessage = null;
            this.SetValidationError("Width", validationMessage);
        }
        
        private void ValidateX() {
            string validationMessage = null;
            this.SetValidationError("X", validationMessage);
        }
        
        private void ValidateY() {
            string validationMessage = null;
            this.SetValidationError("Y", validationMessage);
        }
        
        private void ValidateHeight() {
            string validationMessage = null;
            this.SetValidationError("Height", validationMessage);
        }
        
        private void ValidateSemanticElement() {
            string validationMessage = null;
            this.SetValidationError("SemanticElement", validationMessage);
        }
        
        /// <summary>
        /// Adds the semantic element even when it is null.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> childViewModels = base.GetChildren();
            childViewModels.Add(this._semanticElement);
            return childViewModels;
        }
        
        /// <summary>
        /// Direct field assignment bypasses the SemanticElement setter, so attaching a child this
        /// way runs no Validate pass and raises no SemanticElement event. The child is reparented
        /// either way.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if ((propertyName == "SemanticElement")) {
                this._semanticElement = ((SignalDialogModel)(childViewModel));
            }
            else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// Each of the five numeric assignments reruns Validate and may fire an event, and
        /// SemanticElement is set last. A null SemanticElement in the data clears the child.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            SignalNodeDialogData data = ((SignalNodeDialogData)(viewData));
            
            // Simple Property or Element Information
            this.ZIndex = data.ZIndex;
            this.Width = data.Width;
            this.X = data.X;
            this.Y = data.Y;
            this.Height = data.Height;
            // Owned Single Elements
            this.SemanticElement = ((data.SemanticElement != null) ? ViewModelFactory.GetOrCreate<SignalDialogModel>(this, data.SemanticElement) : null);
        }
        
        /// <summary>
        /// ContainerDiagramLane and StereoTypeCustomColor are not written, so they do not travel
        /// back in the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            SignalNodeDialogData data = ((SignalNodeDialogData)(viewData));
            data.ZIndex = this.ZIndex;
            data.Width = this.Width;
            data.X = this.X;
            data.Y = this.Y;
            data.Height = this.Height;
            data.SemanticElement = ((this.SemanticElement != null) ? this.SemanticElement.GetViewData<SignalDialogData>() : null);
        }
        
        /// <summary>
        /// Only the node's own id is observed; the semantic element's ids are not listed here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
        
        /// <summary>
        /// Settable only within the assembly and never assigned in this class. Assigning it raises
        /// no notification.
        /// </summary>
        public BlockDiagramLaneViewModel ContainerDiagramLane {
            get;
            internal set;
        }
        
        private void ValidateContainerDiagramLane() {
            string validationMessage = null;
            this.SetValidationError("ContainerDiagramLane", validationMessage);
        }
        
        /// <summary>
        /// An auto-property, so assignments raise no change event and do not rerun Validate, even
        /// though Validate includes a check for it.
        /// </summary>
        public Nullable<long> StereoTypeCustomColor {
            get;
            set;
        }
        
        private void ValidateStereoTypeCustomColor() {
            string validationMessage = null;
            this.SetValidationError("StereoTypeCustomColor", validationMessage);
        }
    }
}
