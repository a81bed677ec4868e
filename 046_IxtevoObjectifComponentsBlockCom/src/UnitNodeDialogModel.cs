/*
 * Holds the diagram node that wraps a unit dialog: its position, size and stacking order, a
 * read-only flag, and the unit dialog model as SemanticElement. Geometry and the semantic element
 * are loaded from and written to node view data, and the nested unit data is built and written by
 * the child model itself. Each geometry setter reruns Validate and raises a change event, but no
 * check here can record an error. ContainerDiagramLane and StereoTypeCustomColor are plain
 * properties that the copy methods never touch.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;
    [ViewModel(typeof(UnitNodeDialogData))]
    public class UnitNodeDialogModel : ValidatingViewModel, INodeDialogViewModel
    {
        #region Backing fields
        private long _zIndex;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        /// <summary>
        /// The nested unit model. Its own rules, such as the empty-name check, record errors on
        /// that model, not on this node.
        /// </summary>
        private UnitDialogModel _semanticElement;
        private bool _isReadOnly;
        #endregion
        public UnitNodeDialogModel()
        {
        }
        #region public long ZIndex { get; set; }
        public long ZIndex
        {
            get
            {
                return _zIndex;
            }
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
        #endregion
        #region public double Width { get; set; }
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                // The equality guard on doubles means assigning an unchanged value does nothing;
                // any other value runs Validate and then raises the event.
                if (_width != value)
                {
                    _width = value;
                    Validate();
                    FirePropertyChanged(nameof(Width));
                }
            }
        }
        #endregion
        #region public double X { get; set; }
        public double X
        {
            get
            {
                return _x;
            }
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
        #endregion
        #region public double Y { get; set; }
        public double Y
        {
            get
            {
                return _y;
            }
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
        #endregion
        #region public double Height { get; set; }
        public double Height
        {
            get
            {
                return _height;
            }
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
        #endregion
        #region public UnitDialogModel SemanticElement { get; set; }
        public UnitDialogModel SemanticElement
        {
            get
            {
                return _semanticElement;
            }
            set
            {
                if (_semanticElement != value)
                {
                    _semanticElement = value;
                    if (_semanticElement != null)
                    {
                        // Setting the node as parent happens only for a non-null value; assigning
                        // null just clears the field.
                        _semanticElement.SetParentViewModel(this);

                    }
                    Validate();
                    FirePropertyChanged(nameof(SemanticElement));
                }
            }
        }
        #endregion
        #region Validation
        /// <summary>
        /// Runs all checks in order. Each one passes null, so a call only clears any errors under
        /// these property names.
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
            string validationError = null;
            SetValidationError(nameof(ZIndex), validationError);
        }
        private void ValidateWidth()
        {
            string validationError = null;
            SetValidationError(nameof(Width), validationError);
        }
        private void ValidateX()
        {
            string validationError = null;
            SetValidationError(nameof(X), validationError);
        }
        private void ValidateY()
        {
            string validationError = null;
            SetValidationError(nameof(Y), validationError);
        }
        private void ValidateHeight()
        {
            string validationError = null;
            SetValidationError(nameof(Height), validationError);
        }
        private void ValidateSemanticElement()
        {
            string validationError = null;
            SetValidationError(nameof(SemanticElement), validationError);
        }
        /// <summary>
        /// Adds the semantic element field to the base list, whether or not it is set.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_semanticElement);
            return children;
        }
        /// <summary>
        /// Stores the child directly, with no validation or event, when the name is
        /// SemanticElement, and hands every other name to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SemanticElement")
            {
                _semanticElement = (UnitDialogModel)childViewModel;

            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, so each added child gets this node as its parent.
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// X, Y, Width and Height each trigger Validate and an event as they arrive. The semantic
        /// element is created through the factory with this node as owner, or cleared when the data
        /// has none.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var model = (UnitNodeDialogData)viewData;
            ZIndex = model.ZIndex;
            Width = model.Width;
            X = model.X;
            Y = model.Y;
            Height = model.Height;
            SemanticElement = model.SemanticElement != null ? ViewModelFactory.GetOrCreate<UnitDialogModel>(this, model.SemanticElement) : null;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            var model = (UnitNodeDialogData)viewData;
            model.ZIndex = ZIndex;
            model.Width = Width;
            model.X = X;
            model.Y = Y;
            model.Height = Height;
            // The unit model writes its own UnitDialogData, so its element and dialog settings
            // come along inside it.
            model.SemanticElement = SemanticElement?.GetViewData<UnitDialogData>();
        }
        /// <summary>
        /// Yields only this node's own id, and nothing while EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
        #region public bool IsReadOnly { get; set; }
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    // No Validate call here, unlike the geometry setters.
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }
        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError(nameof(IsReadOnly), validationError);
        }
        #endregion
        #region public BlockDiagramLaneViewModel ContainerDiagramLane { get; set; }
        /// <summary>
        /// Internal setter only. It is not loaded from or written to view data, and assigning it
        /// raises no event.
        /// </summary>
        public BlockDiagramLaneViewModel ContainerDiagramLane { get; internal set; }
        private void ValidateContainerDiagramLane()
        {
            string validationError = null;
            SetValidationError(nameof(ContainerDiagramLane), validationError);
        }
        #endregion
        #region public long? StereoTypeCustomColor { get; set; }
        /// <summary>
        /// Nullable auto-property with no change event; neither copy method reads or writes it.
        /// </summary>
        public long? StereoTypeCustomColor { get; set; }
        private void ValidateStereoTypeCustomColor()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeCustomColor), validationError);
        }
        #endregion
    }
}
