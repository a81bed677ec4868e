/*
 * Models one Block Interface node on a block diagram: its stacking order, size and position, plus
 * the BlockInterfaceDialogModel it shows as SemanticElement. CopyFromViewData reads
 * BlockInterfaceNodeDialogData through the setters, so each changed value runs Validate and
 * notifies, and it obtains the semantic element from ViewModelFactory with this node passed in.
 * CopyToViewData writes the same six values back. IsReadOnly, ContainerDiagramLane and
 * StereoTypeCustomColor are neither read from nor written to the view data. Every validator here
 * passes a null error, so Validate only clears errors for these properties.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Class BlockInterfaceNodeDialogModel
    /// </summary>
    /// <seealso cref="ValidatingViewModel" />
    /// <seealso cref="INodeDialogViewModel" />

    [ViewModel(typeof(BlockInterfaceNodeDialogData))]
    public class BlockInterfaceNodeDialogModel : ValidatingViewModel, INodeDialogViewModel
    {
        #region Member variables

        private long _zIndex;
        /// <summary>
        /// Width, X, Y and Height are doubles compared with exact != in their setters, so even a
        /// tiny rounding difference counts as a change and triggers revalidation.
        /// </summary>
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        /// <summary>
        /// Child view model for the Block Interface this node shows; it is set through
        /// SemanticElement or AddChild.
        /// </summary>
        private BlockInterfaceDialogModel _semanticElement;

        /// <summary>
        /// Flag indication whether the node is in read-only state.
        /// </summary>
        private bool _isReadOnly;

        #endregion

        #region Constructors

        public BlockInterfaceNodeDialogModel()
        {
            
        }

        #endregion

        #region Properties

        /// <summary>
        /// Position of the dialog along Z axis, the topmost dialog has the highest value.
        /// </summary>
        public long ZIndex
        {
            get => _zIndex;
            set
            {
                if (_zIndex != value)
                {
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged(nameof(ZIndex));
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the node.
        /// </summary>
        public double Width
        {
            get => _width;
            set
            {
                if (_width != value)
                {
                    _width = value;
                    Validate();
                    FirePropertyChanged(nameof(Width));
                }
            }
        }

        /// <summary>
        /// Gets or sets the position of the node along X axis. This is relative coordinate which is a bit clumsy.
        /// </summary>
        public double X
        {
            get => _x;
            set
            {
                if (_x != value)
                {
                    _x = value;
                    Validate();
                    FirePropertyChanged(nameof(X));
                }
            }
        }

        /// <summary>
        /// Gets or sets the position of the node along Y axis. This is relative coordinate which is a bit clumsy.
        /// </summary>
        public double Y
        {
            get => _y;
            set
            {
                if (_y != value)
                {
                    _y = value;
                    Validate();
                    FirePropertyChanged(nameof(Y));
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the node.
        /// </summary>
        public double Height
        {
            get => _height;
            set
            {
                if (_height != value)
                {
                    _height = value;
                    Validate();
                    FirePropertyChanged(nameof(Height));
                }
            }
        }

        /// <summary>
        /// Represents a node for a semantic object displayed on this diagram.
        /// </summary>
        public BlockInterfaceDialogModel SemanticElement
        {
            get => _semanticElement;
            set
            {
                // Reference comparison: another instance with identical content still counts as a
                // change, so it is re-parented to this node, revalidated and announced.
                if (!ReferenceEquals(_semanticElement, value))
                {
                    _semanticElement = value;
                    _semanticElement?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(SemanticElement));
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs all nine validators even for a pure geometry change; ContainerDiagramLane and
        /// StereoTypeCustomColor are included although their setters never call Validate.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateSemanticElement();
            ValidateIsReadOnly();
            ValidateContainerDiagramLane();         
            ValidateStereoTypeCustomColor();                 
        }

        private void ValidateZIndex()
        {
            string error = null;
            SetValidationError(nameof(ZIndex), error);
        }

        private void ValidateWidth()
        {
            string error = null;
            SetValidationError(nameof(Width), error);
        }

        private void ValidateX()
        {
            string error = null;
            SetValidationError(nameof(X), error);
        }

        private void ValidateY()
        {
            string error = null;
            SetValidationError(nameof(Y), error);
        }

        private void ValidateHeight()
        {
            string error = null;
            SetValidationError(nameof(Height), error);
        }

        private void ValidateSemanticElement()
        {
            string error = null;
            SetValidationError(nameof(SemanticElement), error);
        }

        /// <summary>
        /// Adds the semantic element field, as it stands, after the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.Add(_semanticElement);
            return result;
        }

        /// <summary>
        /// Stores a SemanticElement child directly in the field, bypassing the setter, so no
        /// validation or notification happens. SetParentViewModel runs for every child, including
        /// those passed to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(SemanticElement))
            {
                _semanticElement = (BlockInterfaceDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Direct cast: any other view data type throws InvalidCastException.
            var typedMyViewData = (BlockInterfaceNodeDialogData)viewData;

            ZIndex = typedMyViewData.ZIndex;
            Width = typedMyViewData.Width;
            X = typedMyViewData.X;
            Y = typedMyViewData.Y;
            Height = typedMyViewData.Height;
            // A null SemanticElement in the data clears the property; otherwise GetOrCreate
            // supplies the dialog model, and the setter then re-parents it to this node.
            SemanticElement = typedMyViewData.SemanticElement == null
                ? null
                : ViewModelFactory.GetOrCreate<BlockInterfaceDialogModel>(this, typedMyViewData.SemanticElement);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedMyViewData = (BlockInterfaceNodeDialogData)viewData;
            typedMyViewData.ZIndex = ZIndex;
            typedMyViewData.Width = Width;
            typedMyViewData.X = X;
            typedMyViewData.Y = Y;
            typedMyViewData.Height = Height;
            // A null semantic element writes null; otherwise the child's own
            // BlockInterfaceDialogData is embedded.
            typedMyViewData.SemanticElement = SemanticElement?.GetViewData<BlockInterfaceDialogData>();
        }

        /// <summary>
        /// Yields this node's own id when it is set and nothing otherwise; ids held by the semantic
        /// element are not added here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion

        #region IsReadOnly

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                // Nothing to validate, only visual control
                if (_isReadOnly != value)
                {
                    // The setter skips Validate, so a toggle only raises a notification.
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError(nameof(IsReadOnly), error);
        }

        #endregion

        #region ContainerDiagramLane

        /// <summary>
        /// Internal setter with no change check and no notification; the value takes no part in
        /// either view data copy.
        /// </summary>
        public BlockDiagramLaneViewModel ContainerDiagramLane { get; internal set; }

        private void ValidateContainerDiagramLane()
        {
            string error = null;
            SetValidationError(nameof(ContainerDiagramLane), error);
        }

        #endregion

        #region StereoTypeCustomColor

        /// <summary>
        /// Gets or sets the stereotype custom color.
        /// </summary>
        public long? StereoTypeCustomColor { get; set; }

        /// <summary>
        /// StereoTypeCustomColor above is a plain auto property: setting it raises neither
        /// PropertyChanged nor validation, unlike the same-named property on the Block Interface
        /// diagram view model.
        /// </summary>
        private void ValidateStereoTypeCustomColor()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeCustomColor), error);
        }

        #endregion
    }
}
