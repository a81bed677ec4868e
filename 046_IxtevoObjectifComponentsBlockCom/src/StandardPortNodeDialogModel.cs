/*
 * Holds a port node shown in a dialog: its position, size and stacking order, plus a
 * StandardPortDialogModel as its semantic element. Copying from StandardPortNodeDialogData fills
 * the geometry and builds or reuses the semantic element through the factory. Copying back writes
 * the geometry and the semantic element's view data. Custom sizing is delegated to the semantic
 * element, whose dialog settings hold the values. Every setter except IsReadOnly reruns Validate,
 * whose seven validators here all record null messages.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortNodeDialogData))]
    public class StandardPortNodeDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel, Ixtevo.RiaFramework.RiaViewModel.IResizableDialogModel
    {
        #region Fields

        private long _zIndex;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        /// <summary>
        /// The node's only child model; its dialog settings are the source of GetCustomWidth and
        /// GetCustomHeight.
        /// </summary>
        private StandardPortDialogModel _semanticElement;
        private bool _isReadOnly;

        #endregion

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
                    var oldValue = _zIndex;
                    _zIndex = value;

                    Validate();

                    FirePropertyChanged("ZIndex");
                }
            }
        }

        public double Width
        {
            get
            {
                return _width;
            }

            // Plain double comparison: assigning NaN counts as a change every time because NaN
            // never equals itself, so validation and notification repeat; 0.0 and -0.0 compare
            // equal, so switching between them is ignored. X, Y and Height behave the same way.
            set
            {
                if (_width != value)
                {
                    var oldValue = _width;
                    _width = value;

                    Validate();

                    FirePropertyChanged("Width");
                }
            }
        }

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
                    var oldValue = _x;
                    _x = value;

                    Validate();

                    FirePropertyChanged("X");
                }
            }
        }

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
                    var oldValue = _y;
                    _y = value;

                    Validate();

                    FirePropertyChanged("Y");
                }
            }
        }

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
                    var oldValue = _height;
                    _height = value;

                    Validate();

                    FirePropertyChanged("Height");
                }
            }
        }

        public StandardPortDialogModel SemanticElement
        {
            get
            {
                return _semanticElement;
            }

            // Reference check: reassigning the same dialog model is ignored; each new non-null
            // model gets this node as parent before validation and notification.
            set
            {
                if (!ReferenceEquals(_semanticElement, value))
                {
                    _semanticElement = value;

                    if (_semanticElement != null)
                    {
                        _semanticElement.SetParentViewModel(this);
                    }

                    Validate();

                    FirePropertyChanged("SemanticElement");
                }
            }
        }

        /// <summary>
        /// Calls every validator on each change, so the error entries for all seven properties are
        /// refreshed together; none of them sets a message.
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
        }

        private void ValidateZIndex()
        {
            System.String zIndexValidationError = null;

            SetValidationError("ZIndex", zIndexValidationError);
        }

        private void ValidateWidth()
        {
            System.String widthValidationError = null;

            SetValidationError("Width", widthValidationError);
        }

        private void ValidateX()
        {
            System.String xValidationError = null;

            SetValidationError("X", xValidationError);
        }

        private void ValidateY()
        {
            System.String yValidationError = null;

            SetValidationError("Y", yValidationError);
        }

        private void ValidateHeight()
        {
            System.String heightValidationError = null;

            SetValidationError("Height", heightValidationError);
        }

        private void ValidateSemanticElement()
        {
            System.String semanticElementValidationError = null;

            SetValidationError("SemanticElement", semanticElementValidationError);
        }

        /// <summary>
        /// Reports the semantic element after the base children.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> result = base.GetChildren();

            result.Add(_semanticElement);

            return result;
        }

        /// <summary>
        /// Only SemanticElement is handled here, stored without running its setter; any other
        /// property name is passed to the base, and the child's parent is set either way.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, System.String propertyName)
        {
            if (propertyName == "SemanticElement")
            {
                _semanticElement = (Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.StandardPortDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast rejects other view data types with InvalidCastException. Geometry is
            // assigned first and the semantic element last; IsReadOnly is not taken from the data.
            var standardPortNodeDialogData = (Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortNodeDialogData)viewData;

            ZIndex = standardPortNodeDialogData.ZIndex;
            Width = standardPortNodeDialogData.Width;
            X = standardPortNodeDialogData.X;
            Y = standardPortNodeDialogData.Y;
            Height = standardPortNodeDialogData.Height;
            // Null in the data clears the semantic element; otherwise the factory returns the
            // StandardPortDialogModel for that data, and the setter parents it to this node.
            SemanticElement = standardPortNodeDialogData.SemanticElement != null ? Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.StandardPortDialogModel>(this, standardPortNodeDialogData.SemanticElement) : null;
        }

        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // Mirrors CopyFromViewData: the five geometry values, then the semantic element as its
            // view data, or null when there is none.
            var standardPortNodeDialogData = (Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortNodeDialogData)viewData;

            standardPortNodeDialogData.ZIndex = ZIndex;
            standardPortNodeDialogData.Width = Width;
            standardPortNodeDialogData.X = X;
            standardPortNodeDialogData.Y = Y;
            standardPortNodeDialogData.Height = Height;
            standardPortNodeDialogData.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortDialogData>() : null;
        }

        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        public StandardPortNodeDialogModel()
        {}

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            set
            {
                // Does not call Validate, so changing read-only state leaves the error entries
                // untouched.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;

                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            System.String isReadOnlyValidationError = null;

            SetValidationError("IsReadOnly", isReadOnlyValidationError);
        }

        /// <summary>
        /// Two-step fallback to 0: either no semantic element, or a semantic element without dialog
        /// settings. For example, a node whose dialog settings hold Width 800 returns 800, whatever
        /// the node's own double Width is.
        /// </summary>
        public long GetCustomWidth()
        {
            var semanticElement = this.SemanticElement;

            return semanticElement?.GetCustomWidth() ?? 0;
        }

        /// <summary>
        /// Same chain for the height, independent of the node's own Height property.
        /// </summary>
        public long GetCustomHeight()
        {
            var semanticElement = this.SemanticElement;

            return semanticElement?.GetCustomHeight() ?? 0;
        }

    }
}
