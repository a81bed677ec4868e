/*
 * A dialog model for a value type node on a diagram. It holds the node's geometry (ZIndex, Width,
 * X, Y, Height) and one child BlockValueTypeDialogModel as its SemanticElement. CopyFromViewData
 * and CopyToViewData move the geometry and that child between this model and
 * BlockValueTypeNodeDialogData. The child is created through ViewModelFactory on the way in and
 * turned back into ViewData on the way out. Geometry and child setters call Validate before
 * notifying. Validate runs every per-property check, and each check as written clears that
 * property's error. The child is tied to this model through SetParentViewModel, whether it arrives
 * through the setter or through AddChild, and GetChildren exposes it to the framework.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(BlockValueTypeNodeDialogData))]
    public class BlockValueTypeNodeDialogModel : ValidatingViewModel, INodeDialogViewModel
    {
        private long _zIndex;

        public long ZIndex
        {
            get => _zIndex;

            set
            {
                // Validation runs before the change event, so the error state is already refreshed
                // when listeners react to the new value.
                if (_zIndex != value)
                {
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged(nameof(ZIndex));
                }
            }
        }

        private double _width;

        public double Width
        {
            get => _width;

            set
            {
                // Doubles are compared exactly, so 100.0 versus 100.0000001 counts as a change.
                // NaN never equals itself, so assigning NaN re-validates and notifies every time.
                if (_width != value)
                {
                    _width = value;
                    Validate();
                    FirePropertyChanged(nameof(Width));
                }
            }
        }

        private double _x;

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

        private double _y;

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

        private double _height;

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

        private BlockValueTypeDialogModel _semanticElement;

        public BlockValueTypeDialogModel SemanticElement
        {
            get => _semanticElement;

            set
            {
                if (_semanticElement != value)
                {
                    _semanticElement = value;
                    // The new child gets this model as its parent before validation and
                    // notification. A null assignment skips that call and just clears the
                    // reference.
                    _semanticElement?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(SemanticElement));
                }
            }
        }


        #region Validation
        /// <summary>
        /// Perform validation for all relevant properties of this ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // All nine checks run after any single property change, not only the one for the
            // property that changed. Each check clears its own property's error.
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
            // Passing null to SetValidationError marks ZIndex as having no error. The other
            // Validate methods below follow the same pattern for their properties.
            string newValidationError = null;

            SetValidationError(nameof(ZIndex), newValidationError);
        }

        private void ValidateWidth()
        {
            string newValidationError = null;

            SetValidationError(nameof(Width), newValidationError);
        }

        private void ValidateX()
        {
            string newValidationError = null;

            SetValidationError(nameof(X), newValidationError);
        }

        private void ValidateY()
        {
            string newValidationError = null;

            SetValidationError(nameof(Y), newValidationError);
        }

        private void ValidateHeight()
        {
            string newValidationError = null;

            SetValidationError(nameof(Height), newValidationError);
        }

        private void ValidateSemanticElement()
        {
            string newValidationError = null;

            SetValidationError(nameof(SemanticElement), newValidationError);
        }

        #endregion

        #region GetChildren
        /// <summary>
        /// Provide a list of all children managed by instances of this ViewModel type.
        /// </summary>
        /// <returns>List of children ViewModels.</returns>
        protected override List<ViewModel> GetChildren()
        {
            // The semantic child is added to the base list so that framework walks over children
            // also reach it.
            List<ViewModel> children = base.GetChildren();

            children.Add(_semanticElement);

            return children;
        }
        #endregion

        #region AddChild
        /// <summary>
        /// Add a child to this ViewModel instance.
        /// </summary>
        /// <param name="childViewModel">The child ViewModel to add.</param>
        /// <param name="propertyName">The name of the property, which manages a collection of child ViewModels.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(SemanticElement))
            {
                // Writing the field directly bypasses the SemanticElement setter. No validation
                // runs and no PropertyChanged fires for this path.
                _semanticElement = (BlockValueTypeDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent link is set for every child, whichever branch stored it, including
            // children handed to the base class.
            childViewModel.SetParentViewModel(this);
        }
        #endregion
        #region CopyFromViewData
        /// <summary>
        /// Copy the properties of the provided ViewData to this ViewModel.
        /// </summary>
        /// <param name="viewData">The ViewData to copy the data from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var blockValueTypeNodeDialogData = (BlockValueTypeNodeDialogData)viewData;
            ZIndex = blockValueTypeNodeDialogData.ZIndex;
            Width = blockValueTypeNodeDialogData.Width;
            X = blockValueTypeNodeDialogData.X;
            Y = blockValueTypeNodeDialogData.Y;
            Height = blockValueTypeNodeDialogData.Height;
            // GetOrCreate receives this model as owner. A null SemanticElement in the ViewData
            // yields a null child. Because each line above uses a setter, one copy can trigger up
            // to six validations and change events.
            SemanticElement = blockValueTypeNodeDialogData.SemanticElement != null ? ViewModelFactory.GetOrCreate<BlockValueTypeDialogModel>(this, blockValueTypeNodeDialogData.SemanticElement) : null;
        }
        #endregion

        #region CopyToViewData
        /// <summary>
        /// Copy data from this ViewModel to the provided ViewData.
        /// </summary>
        /// <param name="viewData">The ViewData to copy the data to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var blockValueTypeNodeDialogData = (BlockValueTypeNodeDialogData)viewData;
            blockValueTypeNodeDialogData.ZIndex = ZIndex;
            blockValueTypeNodeDialogData.Width = Width;
            blockValueTypeNodeDialogData.X = X;
            blockValueTypeNodeDialogData.Y = Y;
            blockValueTypeNodeDialogData.Height = Height;
            // The child is turned back into its own ViewData type. A null child writes null.
            // IsReadOnly, ContainerDiagramLane and StereoTypeCustomColor are not transferred in
            // either copy method.
            blockValueTypeNodeDialogData.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<BlockValueTypeDialogData>() : null;
        }
        #endregion


        #region GetObservedEntityIds
        /// <summary>
        /// Provide the Ids of all elements observed by this ViewModel instance.
        /// </summary>
        /// <returns>List of Ids of observed elements.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The geometry has no entity ids, so the only id observed is this model's own, and
            // only when it is set.
            if (EntityId != null)
            {
                yield return EntityId;
            }

        }

        #endregion


        public BlockValueTypeNodeDialogModel()
        {
        }

        private bool _isReadOnly;

        public bool IsReadOnly
        {
            get => _isReadOnly;
            // Unlike the geometry setters, this one notifies without calling Validate.
            // ValidateIsReadOnly still runs whenever another property triggers Validate.
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string newValidationError = null;

            SetValidationError(nameof(IsReadOnly), newValidationError);
        }

        /// <summary>
        /// The setter is internal, and the property is not read from the ViewData in
        /// CopyFromViewData.
        /// </summary>
        public BlockDiagramLaneViewModel ContainerDiagramLane { get; internal set; }

        private void ValidateContainerDiagramLane()
        {
            string newValidationError = null;

            SetValidationError(nameof(ContainerDiagramLane), newValidationError);
        }

        /// <summary>
        /// As an auto-property, assigning it raises no PropertyChanged and runs no validation.
        /// </summary>
        public long? StereoTypeCustomColor { get; set; }

            /// <summary>
            /// Clears any error on StereoTypeCustomColor; it runs as part of every Validate pass.
            /// </summary>
            private void ValidateStereoTypeCustomColor()
            {
            string newValidationError = null;

            SetValidationError(nameof(StereoTypeCustomColor), newValidationError);
        }
    }
}
