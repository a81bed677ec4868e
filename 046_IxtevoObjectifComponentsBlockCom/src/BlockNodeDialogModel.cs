/*
 * Holds the editable state of a block node in a diagram dialog: its position, size, stacking order
 * and one nested BlockDialogModel child, kept in step with BlockNodeDialogData. CopyFromViewData
 * loads the data through the property setters, so each changed value reruns Validate and raises
 * PropertyChanged, and CopyToViewData writes the same values back. The nested element is made a
 * child of this node when it is set through its property or through AddChild, and GetChildren
 * reports it to the base class. Validation runs over every property on each change, but no
 * property is ever given an error.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(BlockNodeDialogData))]
    public class BlockNodeDialogModel : ValidatingViewModel, INodeDialogViewModel
    {      
        /// <summary>
        /// Backing fields for the node's geometry and stacking order. They change through the
        /// property setters, and _semanticElement can also be set through AddChild.
        /// </summary>
        private long _zIndex;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private BlockDialogModel _semanticElement;

        public BlockNodeDialogModel ()
        {
        }

        /// <summary>
        /// The geometry setters all follow one pattern. An equal value is ignored; otherwise the
        /// field is stored, the whole Validate pass is rerun, and then PropertyChanged is raised,
        /// so listeners see both the new value and its validation state.
        /// </summary>
        public long ZIndex {
            get
            {
                return _zIndex;
            }
            set
            {
                if(_zIndex != value)
                {
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged(nameof(ZIndex));
                }
            }
        }

        public double Width {
            get
            {
                return _width;
            }
            set
            {
                if(_width != value)
                {
                    _width = value;
                    Validate();
                    FirePropertyChanged(nameof(Width));
                }
            }
        }

        public double X {
            get
            {
                return _x;
            }
            set
            {
                if(_x != value)
                {
                    _x = value;
                    Validate();
                    FirePropertyChanged(nameof(X));
                }
            }
        }

        public double Y {
            get
            {
                return _y;
            }
            set
            {
                if(_y != value)
                {
                    _y = value;
                    Validate();
                    FirePropertyChanged(nameof(Y));
                }
            }
        }

        public double Height {
            get
            {
                return _height;
            }
            set
            {
                if(_height != value)
                {
                    _height = value;
                    Validate();
                    FirePropertyChanged(nameof(Height));
                }
            }
        }

        public BlockDialogModel SemanticElement {
            get
            {
                return _semanticElement;
            }
            set
            {
                if(_semanticElement != value)
                {
                    _semanticElement = value;
                    if(_semanticElement != null)
                    {
                        // The new element gets this node as its parent. The previous element's
                        // parent link is not touched here.
                        _semanticElement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(SemanticElement));
                }
            }
        }

        /// <summary>
        /// Has no backing field and raises no change notification, so assigning it runs no
        /// Validate. Neither CopyFromViewData nor CopyToViewData reads or writes it.
        /// </summary>
        public BlockDiagramLaneViewModel ContainerDiagramLane { get; internal set; }

        /// <summary>
        /// Checks every property, not just the one that changed. Each check passes null to
        /// SetValidationError, so no rule is applied and every property is recorded with a null
        /// error.
        /// </summary>
        protected override void Validate ()
        {
            ValidateZIndex();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateSemanticElement();
            ValidateContainerDiagramLane();
            ValidateStereoTypeCustomColor();
        }

        private void ValidateZIndex ()
        {
            string validationError = null;
            SetValidationError(nameof(ZIndex), validationError);
        }

        private void ValidateWidth ()
        {
            string validationError = null;
            SetValidationError(nameof(Width), validationError);
        }

        private void ValidateX ()
        {
            string validationError = null;
            SetValidationError(nameof(X), validationError);
        }

        private void ValidateY ()
        {
            string validationError = null;
            SetValidationError(nameof(Y), validationError);
        }

        private void ValidateHeight ()
        {
            string validationError = null;
            SetValidationError(nameof(Height), validationError);
        }

        private void ValidateSemanticElement ()
        {
            string validationError = null;
            SetValidationError(nameof(SemanticElement), validationError);
        }

        /// <summary>
        /// Appends the single semantic element after the children the base class reports.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren ()
        {
            var children = base.GetChildren();
            children.Add(_semanticElement);
            
            return children;
        }

        /// <summary>
        /// The field is set directly, so unlike the SemanticElement setter this path raises no
        /// PropertyChanged and skips Validate. After the switch, the parent link is set for every
        /// child, including one handed to the base class.
        /// </summary>
        protected override void AddChild (ViewModel childViewModel, string propertyName)
        {
            switch(propertyName){
                case nameof(SemanticElement):
                _semanticElement = (BlockDialogModel)childViewModel;
                break;
                default:
                base.AddChild(childViewModel, propertyName);
                break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Values are assigned through the setters, so only values that differ from the current
        /// ones revalidate and notify; for example, a data Width equal to the current Width causes
        /// nothing. The semantic element comes from ViewModelFactory.GetOrCreate with this node as
        /// parent, and a null in the data clears it.
        /// </summary>
        protected override void CopyFromViewData (ViewData viewData)
        {
            var data = (BlockNodeDialogData)viewData;
            ZIndex = data.ZIndex;
            Width = data.Width;
            X = data.X;
            Y = data.Y;
            Height = data.Height;
            SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<BlockDialogModel>(this, data.SemanticElement) : null;
        }

        protected override void CopyToViewData (ViewData viewData)
        {
            var data = (BlockNodeDialogData)viewData;
            data.ZIndex = ZIndex;
            data.Width = Width;
            data.X = X;
            data.Y = Y;
            data.Height = Height;
            // The child is turned back into its own view data through GetViewData rather than
            // being copied field by field here.
            data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<BlockDialogData>() : null;
        }

        /// <summary>
        /// Yields this node's own id when it is set, and nothing otherwise.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds ()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateContainerDiagramLane ()
        {
            string validationError = null;
            SetValidationError(nameof(ContainerDiagramLane), validationError);
        }

        /// <summary>
        /// Raises no change notification and is copied by neither CopyFromViewData nor
        /// CopyToViewData.
        /// </summary>
        public long? StereoTypeCustomColor { get; set; }

        private void ValidateStereoTypeCustomColor ()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeCustomColor), validationError);
        }
    }
}
