/*
 * Represents an actor as a node on a diagram: its position, stacking order and size, plus the
 * ActorDialogModel that holds the actor's own data as SemanticElement. Values come from an
 * ActorNodeDialogData through CopyFromViewData and go back through CopyToViewData, and each setter
 * re-validates before it raises PropertyChanged. Read-only state and the custom width and height
 * come from the semantic element. LastOpenedDiagram is stored here, and that element reads and
 * writes it when this node is its parent.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Tied to ActorNodeDialogData, the type that both copy methods cast to.
    /// </summary>
    [ViewModel(typeof(ActorNodeDialogData))]
    public class ActorNodeDialogModel : ValidatingViewModel, IResizableDialogModel, INodeDialogViewModel
    {
        public ActorNodeDialogModel()
        {

        }

        private long _zIndex;
        public long ZIndex
        {
            get { return _zIndex; }
            set
            {
                // Assigning the same value returns early, before Validate and before the change
                // notification.
                if (_zIndex == value)
                    return;

                _zIndex = value;

                Validate();
                FirePropertyChanged(nameof(ZIndex));
            }
        }

        private double _x;
        public double X
        {
            get { return _x; }
            set
            {
                // Doubles are compared exactly, so any change, even 10.0 to 10.000001,
                // re-validates and notifies; NaN never equals itself, so assigning NaN notifies
                // every time.
                if (_x == value)
                    return;

                _x = value;

                Validate();
                FirePropertyChanged(nameof(X));
            }
        }

        private double _y;
        public double Y
        {
            get { return _y; }
            set
            {
                if (_y == value)
                    return;

                _y = value;

                Validate();
                FirePropertyChanged(nameof(Y));
            }
        }

        private ActorDialogModel _semanticElement;
        public ActorDialogModel SemanticElement
        {
            get { return _semanticElement; }
            set
            {
                if (_semanticElement == value)
                    return;

                _semanticElement = value;

                // Attaching makes this node the element's parent, which lets
                // ActorDialogModel.LastOpenedDiagram route to this node.
                if (_semanticElement != null)
                {
                    _semanticElement.SetParentViewModel(this);
                }

                Validate();
                FirePropertyChanged(nameof(SemanticElement));
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // A node without a semantic element reports that it is not read-only.
                return SemanticElement != null ? SemanticElement.IsReadOnly : false;
            }
        }

        /// <summary>
        /// Each check sets a null error, so this model never reports a validation error of its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateX();
            ValidateY();
            ValidateSemanticElement();
            ValidateWidth();
            ValidateHeight();
            ValidateLastOpenedDiagram();
            ValidateStereoTypeCustomColor();
        }

        private void ValidateZIndex()
        {
            string validationError = null;
            SetValidationError(nameof(ZIndex), validationError);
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

        private void ValidateSemanticElement()
        {
            string validationError = null;
            SetValidationError(nameof(SemanticElement), validationError);
        }

        #region Infrastructure

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_semanticElement);
            return children;
        }

        /// <summary>
        /// Only SemanticElement is handled here. Its field is set directly, without Validate or
        /// PropertyChanged, and the child is parented to this node in either branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(SemanticElement))
            {
                _semanticElement = (ActorDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Width and Height are copied along with the position. The semantic element is looked up
        /// or created with this node as its parent, and a null element in the source clears it.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var source = (ActorNodeDialogData)viewData;

            this.ZIndex = source.ZIndex;
            this.X = source.X;
            this.Y = source.Y;
            this.Width = source.Width;
            this.Height = source.Height;
            SemanticElement = source.SemanticElement != null
                        ? ViewModelFactory.GetOrCreate<ActorDialogModel>(this, source.SemanticElement)
                        : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var target = (ActorNodeDialogData)viewData;

            target.ZIndex = this.ZIndex;
            target.X = this.X;
            target.Y = this.Y;
            target.Width = this.Width;
            target.Height = this.Height;
            target.SemanticElement = this.SemanticElement != null
                ? this.SemanticElement.GetViewData<ActorDialogData>()
                : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion Infrastructure

        #region IDialogModel Members

        private double _width;
        public double Width
        {
            get { return _width; }
            set
            {
                if (_width == value)
                    return;

                _width = value;

                Validate();
                FirePropertyChanged(nameof(Width));
            }
        }

        private double _height;
        public double Height
        {
            get { return _height; }
            set
            {
                if (_height == value)
                    return;

                _height = value;

                Validate();
                FirePropertyChanged(nameof(Height));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; ActorDialogModel reads and writes it
        /// through its own LastOpenedDiagram when this node is its parent.
        /// </summary>
        public ViewModel LastOpenedDiagram { get; set; }


        private void ValidateWidth()
        {
            string validationError = null;
            SetValidationError(nameof(Width), validationError);
        }

        private void ValidateHeight()
        {
            string validationError = null;
            SetValidationError(nameof(Height), validationError);
        }

        private void ValidateLastOpenedDiagram()
        {
            string validationError = null;
            SetValidationError(nameof(LastOpenedDiagram), validationError);
        }

        /// <summary>
        /// Delegates to the semantic element, which in turn reads its dialog settings; if either
        /// link is null, the result is 0.
        /// </summary>
        public long GetCustomWidth()
        {
            return _semanticElement?.GetCustomWidth() ?? 0;
        }

        public long GetCustomHeight()
        {
            return _semanticElement?.GetCustomHeight() ?? 0;
        }
        #endregion

        /// <summary>
        /// Raises no PropertyChanged, and neither copy method reads or writes it.
        /// </summary>
        public long? StereoTypeCustomColor { get; set; }
        private void ValidateStereoTypeCustomColor()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeCustomColor), validationError);
        }
    }
}
