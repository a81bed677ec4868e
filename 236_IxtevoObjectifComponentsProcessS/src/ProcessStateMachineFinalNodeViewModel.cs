// ProcessStateMachineFinalNodeViewModel.cs
// 
// HANDMADE
// This is a handmade file. The generator may overwrite some parts if there are changes in the data model.
// You may only change parts of this file that are wrapped with handmade sections.
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels {
    // HANDCODED
    // This section contains user provided Code.
    // The generator may not change it.
    // BEGIN HANDMADE SECTION

    // <summary>
    // Represent an final node in a state machine diagram
    // </summary>
    //
    // END HANDMADE SECTION
    [ViewModel(typeof(ProcessStateMachineFinalNodeViewData))]
    public class ProcessStateMachineFinalNodeViewModel : GraphNodeViewModel {

        #region Properties

        /// <summary>
        /// Like every property in this region, the setter acts only when the value really changes.
        /// It stores the value, re-runs Validate, then raises PropertyChanged, so listeners already
        /// see the updated validation errors. Assigning the current value again does nothing and
        /// raises no event.
        /// </summary>
        long _zIndex;
        public override long ZIndex {
            get { return _zIndex; }
            set {
                if (_zIndex != value) {
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged(nameof(ZIndex));
                }
            }
        }

        /// <summary>
        /// SetDefaultSize raises Width to 16 when it is zero or negative, both at construction and
        /// after each load from view data. CornerMargin is derived from this value.
        /// </summary>
        double _width;
        public override double Width {
            get { return _width; }
            set {
                // A double compared with != treats NaN as different from itself, so assigning NaN
                // raises the change event on every assignment.
                if (_width != value) {
                    _width = value;
                    Validate();
                    FirePropertyChanged(nameof(Width));
                }
            }
        }

        /// <summary>
        /// X is copied to and from the view data without any clamping or rounding.
        /// </summary>
        double _x;
        public override double X {
            get { return _x; }
            set {
                if (_x != value) {
                    _x = value;
                    Validate();
                    FirePropertyChanged(nameof(X));
                }
            }
        }

        double _y;
        public override double Y {
            get { return _y; }
            set {
                if (_y != value) {
                    _y = value;
                    Validate();
                    FirePropertyChanged(nameof(Y));
                }
            }
        }

        /// <summary>
        /// SetDefaultSize gives Height the same 16 fallback as Width when it is zero or negative.
        /// </summary>
        double _height;
        public override double Height {
            get { return _height; }
            set {
                if (_height != value) {
                    _height = value;
                    Validate();
                    FirePropertyChanged(nameof(Height));
                }
            }
        }

        /// <summary>
        /// The view data supplies this value in CopyFromViewData, and CopyToViewData writes it back
        /// unchanged.
        /// </summary>
        string _intermediaryId;
        public override string IntermediaryId {
            get { return _intermediaryId; }
            set {
                if (_intermediaryId != value) {
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(IntermediaryId));
                }
            }
        }

        /// <summary>
        /// Holds the semantic part of this diagram node. GetChildren reports it as a child, and
        /// SemanticElementId exposes its EntityId.
        /// </summary>
        ProcessStateMachineFinalNodeSemanticViewModel _semanticElement;
        public ProcessStateMachineFinalNodeSemanticViewModel SemanticElement {
            get { return _semanticElement; }
            set {
                if (_semanticElement != value) {
                    _semanticElement = value;
                    // This node becomes the parent only of a non-null new value. No parent call is
                    // made on the element being replaced.
                    if (_semanticElement != null) {
                        _semanticElement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(SemanticElement));
                }
            }
        }

        #endregion Properties


        #region Validation

        /// <summary>
        /// Runs each property validator in turn, and every setter calls it after storing a new
        /// value. Each validator passes a null error, so each call clears any error recorded for
        /// its property.
        /// </summary>
        protected override void Validate() {
            ValidateZIndex();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateIntermediaryId();
            ValidateSemanticElement();
        }

        void ValidateZIndex() {
            string error = null;
            SetValidationError(nameof(ZIndex), error);
        }

        void ValidateWidth() {
            string error = null;
            SetValidationError(nameof(Width), error);
        }

        void ValidateX() {
            string error = null;
            SetValidationError(nameof(X), error);
        }

        void ValidateY() {
            string error = null;
            SetValidationError(nameof(Y), error);
        }

        void ValidateHeight() {
            string error = null;
            SetValidationError(nameof(Height), error);
        }

        void ValidateIntermediaryId() {
            string error = null;
            SetValidationError(nameof(IntermediaryId), error);
        }

        void ValidateSemanticElement() {
            string error = null;
            SetValidationError(nameof(SemanticElement), error);
        }

        #endregion Validation


        #region Children
        /// <summary>
        /// Takes the base class's child list and appends the semantic element after the base
        /// children.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> children = base.GetChildren();
            children.Add(_semanticElement);
            return children;
        }

        /// <summary>
        /// Attaches a child by property name. Only "SemanticElement" is handled here, and it writes
        /// the field directly, so no validation or change event fires. Any other name goes to the
        /// base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == "SemanticElement") {
                _semanticElement = (ProcessStateMachineFinalNodeSemanticViewModel)childViewModel;
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            // The child is parented to this node whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }
        #endregion Children


        #region CopyData

        /// <summary>
        /// The argument must be a ProcessStateMachineFinalNodeViewData, or the cast throws
        /// InvalidCastException. Every field goes through its property setter, so each changed
        /// value validates and raises its own change event.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            ProcessStateMachineFinalNodeViewData data = (ProcessStateMachineFinalNodeViewData)viewData;

            ZIndex = data.ZIndex;
            Width = data.Width;
            X = data.X;
            Y = data.Y;
            Height = data.Height;
            IntermediaryId = data.IntermediaryId;
            // ViewModelFactory returns the semantic view model with this node as its parent. A
            // null semantic element in the data clears the property.
            SemanticElement = (data.SemanticElement != null) ? 
            ViewModelFactory.GetOrCreate<ProcessStateMachineFinalNodeSemanticViewModel>(this, data.SemanticElement) : null;
            // Runs after Width and Height are copied, so a stored size of zero or less is
            // replaced. For example, data with Width 0 and Height 30 ends as Width 16 and Height
            // 30.
            SetDefaultSize();
        }

        /// <summary>
        /// IntermediaryId is read from the server and written back.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {            
            // The target must be the final-node view data type. The semantic element is turned
            // back into view data with GetViewData, and a null element is written as null.
            ProcessStateMachineFinalNodeViewData data = (ProcessStateMachineFinalNodeViewData)viewData;

            data.ZIndex = ZIndex;
            data.Width = Width;
            data.X = X;
            data.Y = Y;
            data.Height = Height;
            data.IntermediaryId = IntermediaryId;
            data.SemanticElement = (SemanticElement != null) ? SemanticElement.GetViewData<ProcessStateMachineFinalNodeSemanticViewData>() : null;
        }
        #endregion CopyData

        #region ValidityCheck

        /// <summary>
        /// A lazy iterator that yields this node's own EntityId, or nothing when that id is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if(EntityId != null) yield return EntityId;
        }
        #endregion ValidityCheck

        #region Misc

        /// <summary>
        /// Null when no semantic element is attached; otherwise that element's EntityId.
        /// </summary>
        public override EntityId SemanticElementId {
            get { return _semanticElement == null ? null : _semanticElement.EntityId; }
        }

        // HANDCODED
        // This section contains user provided Code.
        // The generator may not change it.
        // BEGIN HANDMADE SECTION

        void InitializeNodeElements() {
        }

        /// <summary>
        /// A new instance has Width and Height at zero, so SetDefaultSize sizes it 16 by 16 here.
        /// This also raises change events for both properties.
        /// </summary>
        public ProcessStateMachineFinalNodeViewModel() {
            SetDefaultSize();
            InitializeNodeElements();
        }

        /// <summary>
        /// Each dimension gets the fallback on its own, and positive values are kept. For example,
        /// Width 40 and Height -1 become 40 and 16.
        /// </summary>
        void SetDefaultSize() {
            if(Width <= 0) {
                Width = 16;
            }
            if(Height <= 0) {
                Height = 16;
            }
        }

        /// <summary>
        /// The final node is drawn as an ellipse.
        /// </summary>
        public override ShapeKind Shape => ShapeKind.Ellipse;

        /// <summary>
        /// Half the current width, so the default 16-wide node gives 8.
        /// </summary>
        public override double CornerMargin => Width/2;
        #endregion Misc
    }
}
