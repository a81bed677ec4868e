/*
 * A view model for one use-case diagram node: it holds the node's z-order, position, size,
 * expanded and extension-point flags, and the use-case element it shows. CopyFromViewData loads a
 * UseCaseNodeDialogData by assigning each value through its property setter, and CopyToViewData
 * writes the values back. Each tracked setter stores a changed value, reruns the whole Validate
 * pass, then raises a change notification. The semantic element is the one child model kept in its
 * own field; it is parented to this node, listed by GetChildren, and supplies IsReadOnly and the
 * custom width and height.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels {
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

    /// <summary>
    /// The attribute pairs this model with UseCaseNodeDialogData, the type that both copy methods
    /// cast their view data to.
    /// </summary>
    [ViewModelAttribute(typeof(UseCaseNodeDialogData))]
    public class UseCaseNodeDialogModel : ValidatingViewModel, IResizableDialogModel, INodeDialogViewModel {
        
        private long _zIndex;
        
        private double _x;
        
        private double _y;
        
        /// <summary>
        /// Set either through SemanticElement or directly by AddChild; the direct path raises no
        /// validation and no change notification.
        /// </summary>
        private UseCaseDialogModel _semanticElement;
        
        private double _width;
        
        private double _height;
        
        private bool _extensionPointsVisible;
        
        private bool _isExpanded;
        
        public UseCaseNodeDialogModel() {
        }
        
        public long ZIndex {
            get {
                return _zIndex;
            }
            set {
                // Assigning the value the property already holds does nothing, so no validation
                // runs and no event fires; the other tracked setters follow the same pattern.
                if ((_zIndex != value)) {
                    long oldValue = _zIndex;
                    _zIndex = value;
                    Validate();
                    this.FirePropertyChanged("ZIndex");
                }
            }
        }
        
        public double X {
            get {
                return _x;
            }
            set {
                if ((_x != value)) {
                    double oldValue = _x;
                    _x = value;
                    Validate();
                    this.FirePropertyChanged("X");
                }
            }
        }
        
        public double Y {
            get {
                return _y;
            }
            set {
                if ((_y != value)) {
                    double oldValue = _y;
                    _y = value;
                    Validate();
                    this.FirePropertyChanged("Y");
                }
            }
        }
        
        public UseCaseDialogModel SemanticElement {
            get {
                return _semanticElement;
            }
            set {
                // This is a reference comparison, so assigning the same instance again skips
                // re-parenting. Assigning null clears the element without any parent call.
                if ((_semanticElement != value)) {
                    _semanticElement = value;
                    if ((_semanticElement != null)) {
                        _semanticElement.SetParentViewModel(this);
                    }
                    Validate();
                    this.FirePropertyChanged("SemanticElement");
                }
            }
        }
        
        /// <summary>
        /// Returns false when no element is set. It has no field or setter of its own, so no change
        /// event is raised for it here.
        /// </summary>
        public bool IsReadOnly {
            get {
                return ((this.SemanticElement != null) 
                            && this.SemanticElement.IsReadOnly);
            }
        }
        
        /// <summary>
        /// Any single property change runs all ten validators in this fixed order. Each validator
        /// records a null error for its own property name.
        /// </summary>
        protected override void Validate() {
            this.ValidateZIndex();
            this.ValidateX();
            this.ValidateY();
            this.ValidateSemanticElement();
            this.ValidateWidth();
            this.ValidateHeight();
            this.ValidateExtensionPointsVisible();
            this.ValidateLastOpenedDiagram();
            this.ValidateIsExpanded();
            this.ValidateStereoTypeCustomColor();
        }
        
        private void ValidateZIndex() {
            string error = null;
            this.SetValidationError("ZIndex", error);
        }
        
        private void ValidateX() {
            string error = null;
            this.SetValidationError("X", error);
        }
        
        private void ValidateY() {
            string error = null;
            this.SetValidationError("Y", error);
        }
        
        private void ValidateSemanticElement() {
            string error = null;
            this.SetValidationError("SemanticElement", error);
        }
        
        /// <summary>
        /// The element is appended after the base children even when it is null.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren() {
            System.Collections.Generic.List<ViewModel> list = base.GetChildren();
            list.Add(_semanticElement);
            return list;
        }
        
        /// <summary>
        /// For "SemanticElement" the child is stored straight into the field, bypassing the setter.
        /// The cast throws if the child is not a UseCaseDialogModel. Every other name goes to the
        /// base class. Both branches then make this node the child's parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if ((propertyName == "SemanticElement")) {
                _semanticElement = ((UseCaseDialogModel)(childViewModel));
            }
            else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// Scalar values are copied first and the element last, each through its setter. For
        /// example, if data.X equals the current X, that step raises no event while the other
        /// changed values still do. The element comes from the factory with this node as owner. A
        /// null element in the data clears the current one.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            UseCaseNodeDialogData data = ((UseCaseNodeDialogData)(viewData));
            this.ZIndex = data.ZIndex;
            this.X = data.X;
            this.Y = data.Y;
            this.Width = data.Width;
            this.Height = data.Height;
            this.ExtensionPointsVisible = data.ExtensionPointsVisible;
            this.IsExpanded = data.IsExpanded;
            this.SemanticElement = ((data.SemanticElement != null) ? ViewModelFactory.GetOrCreate<UseCaseDialogModel>(this, data.SemanticElement) : null);
        }
        
        /// <summary>
        /// Values are written in the same order as they are read. The element is converted back
        /// with GetViewData, and null stays null. LastOpenedDiagram and StereoTypeCustomColor are
        /// not copied in either direction.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            UseCaseNodeDialogData data = ((UseCaseNodeDialogData)(viewData));
            data.ZIndex = this.ZIndex;
            data.X = this.X;
            data.Y = this.Y;
            data.Width = this.Width;
            data.Height = this.Height;
            data.ExtensionPointsVisible = this.ExtensionPointsVisible;
            data.IsExpanded = this.IsExpanded;
            data.SemanticElement = ((this.SemanticElement != null) ? this.SemanticElement.GetViewData<UseCaseDialogData>() : null);
        }
        
        /// <summary>
        /// Yields only this node's own EntityId, or an empty sequence when it is null. The semantic
        /// element's id is not included.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
        
        public double Width {
            get {
                return _width;
            }
            set {
                if ((_width != value)) {
                    double oldValue = _width;
                    _width = value;
                    Validate();
                    this.FirePropertyChanged("Width");
                }
            }
        }
        
        public double Height {
            get {
                return _height;
            }
            set {
                if ((_height != value)) {
                    double oldValue = _height;
                    _height = value;
                    Validate();
                    this.FirePropertyChanged("Height");
                }
            }
        }
        
        private void ValidateWidth() {
            string error = null;
            this.SetValidationError("Width", error);
        }
        
        private void ValidateHeight() {
            string error = null;
            this.SetValidationError("Height", error);
        }
        
        public bool ExtensionPointsVisible {
            get {
                return _extensionPointsVisible;
            }
            set {
                if ((_extensionPointsVisible != value)) {
                    bool oldValue = _extensionPointsVisible;
                    _extensionPointsVisible = value;
                    Validate();
                    this.FirePropertyChanged("ExtensionPointsVisible");
                }
            }
        }
        
        private void ValidateExtensionPointsVisible() {
            string error = null;
            this.SetValidationError("ExtensionPointsVisible", error);
        }
        
        /// <summary>
        /// Plain auto-property: assigning it raises no validation and no change event, though
        /// Validate still runs a validator for this name.
        /// </summary>
        public Ixtevo.RiaFramework.RiaViewModel.ViewModel LastOpenedDiagram { get; set; }
        
        private void ValidateLastOpenedDiagram() {
            string error = null;
            this.SetValidationError("LastOpenedDiagram", error);
        }
        
        public bool IsExpanded {
            get {
                return _isExpanded;
            }
            set {
                if ((_isExpanded != value)) {
                    bool oldValue = _isExpanded;
                    _isExpanded = value;
                    Validate();
                    this.FirePropertyChanged("IsExpanded");
                }
            }
        }
        
        private void ValidateIsExpanded() {
            string error = null;
            this.SetValidationError("IsExpanded", error);
        }
        
        /// <summary>
        /// Delegates to the semantic element and falls back to 0 when none is set; GetCustomHeight
        /// works the same way.
        /// </summary>
        public long GetCustomWidth() {
            return _semanticElement?.GetCustomWidth() ?? 0;
        }
        
        public long GetCustomHeight() {
            return _semanticElement?.GetCustomHeight() ?? 0;
        }
        
        /// <summary>
        /// Nullable, so null is a distinct "no value" state. Like LastOpenedDiagram, it is set
        /// without validation or notification.
        /// </summary>
        public System.Nullable<long> StereoTypeCustomColor { get; set; }
        
        private void ValidateStereoTypeCustomColor() {
            string error = null;
            this.SetValidationError("StereoTypeCustomColor", error);
        }
    }
}
