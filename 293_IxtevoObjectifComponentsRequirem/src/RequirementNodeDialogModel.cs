/*
 * Holds a requirement node's placement on a diagram (X, Y, Width, Height, ZIndex) together with
 * the RequirementDialogModel it shows, and moves these values to and from
 * RequirementNodeDialogData. Every public setter with a backing field follows one pattern: it
 * returns early when the value is unchanged, otherwise it stores the value, runs the full Validate
 * pass and then raises a change event. CopyFromViewData drives those setters, so loading data
 * raises one event per changed value. AddChild instead writes the child field directly. The
 * semantic element is also the source of the custom size that GetCustomWidth and GetCustomHeight
 * report.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// View model for a requirement node's position, size and stacking order, wrapping a
	/// RequirementDialogModel as its semantic element.
	/// </summary>
	[ViewModel(typeof(RequirementNodeDialogData))]
	public class RequirementNodeDialogModel : ValidatingViewModel, IResizableDialogModel, INodeDialogViewModel
	{
        private long _zIndex;
        private double _x;
        private double _y;
        private double _height;
        /// <summary>
        /// This is the only child view model of this node; both the SemanticElement setter and
        /// AddChild register this node as its parent.
        /// </summary>
        private RequirementDialogModel _semanticElement;
        private double _width;
        /// <summary>
        /// Nullable, so that having no custom colour can be told apart from any stored value;
        /// neither copy method reads or writes it.
        /// </summary>
        private long? _stereoTypeCustomColor;

        public RequirementNodeDialogModel()
        {
        }

        public long ZIndex
        {
            get { return _zIndex; }
            set
            {
                // Equal values return early, so repeated assignments from CopyFromViewData raise
                // no events; X, Y, Height, Width and StereoTypeCustomColor use the same guard.
                if (_zIndex != value)
                {
                    var oldValue = _zIndex;
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged(nameof(ZIndex));
                }
            }
        }

        public double X
        {
            get { return _x; }
            set
            {
                if (_x != value)
                {
                    var oldValue = _x;
                    _x = value;
                    Validate();
                    FirePropertyChanged(nameof(X));
                }
            }
        }

        public double Y
        {
            get { return _y; }
            set
            {
                if (_y != value)
                {
                    var oldValue = _y;
                    _y = value;
                    Validate();
                    FirePropertyChanged(nameof(Y));
                }
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    var oldValue = _height;
                    _height = value;
                    Validate();
                    FirePropertyChanged(nameof(Height));
                }
            }
        }

        public RequirementDialogModel SemanticElement
        {
            get { return _semanticElement; }
            set
            {
                if (_semanticElement != value)
                {
                    _semanticElement = value;
                    // Null is allowed and simply clears the element; only a non-null element gets
                    // this node as its parent, and a previous element is not detached here.
                    if (_semanticElement != null)
                    {
                        _semanticElement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(SemanticElement));
                }
            }
        }

        /// <summary>
        /// Runs every property validator on each change, not just the one for the property that
        /// changed, so the error state of all ten properties is refreshed together.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateSemanticElement();
            ValidateWidth();
            ValidateLastOpenedDiagram();
            ValidateLastCreatedSemanticElement();
            ValidateStereoTypeCustomColor();
            ValidateContainerDiagramLane();
            
        }

        private void ValidateZIndex()
        {
            // Each validator in this class passes a null error, which clears any error stored
            // under that property name.
            string error = null;
            SetValidationError(nameof(ZIndex), error);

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

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            list.Add(_semanticElement);
            return list;
        }

        /// <summary>
        /// Restores a child by property name without going through the setter, so no Validate call
        /// or change event happens. Names other than SemanticElement go to the base class, and
        /// every child gets this node as parent, whichever branch took it.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(SemanticElement):
                    _semanticElement = (RequirementDialogModel) childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Assigns through the public setters in the order written, so Validate and a change event
        /// run for each value that differs; a null SemanticElement in the data clears the element
        /// instead of calling the factory.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (RequirementNodeDialogData)viewData;

            ZIndex = data.ZIndex;

            X = data.X;

            Y = data.Y;

            Height = data.Height;

            Width = data.Width;

            SemanticElement = data.SemanticElement != null
                ? ViewModelFactory.GetOrCreate<RequirementDialogModel>(this, data.SemanticElement)
                : null;

        }

        /// <summary>
        /// Writes the geometry back and asks the semantic element for its own
        /// RequirementDialogData; StereoTypeCustomColor, LastOpenedDiagram and
        /// LastCreatedSemanticElement are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (RequirementNodeDialogData) viewData;
            data.ZIndex = ZIndex;
                data.X = X;
                data.Y = Y;
                data.Height = Height;
                data.Width = Width;
                data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<RequirementDialogData>() : null;
        }

        /// <summary>
        /// Observes only this node's own entity, and yields nothing while EntityId is null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{ 
			if (EntityId != null)
			{
				yield return EntityId; 
			}

		}

        public double Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    var oldValue = _width;
                    _width = value;
                    Validate();
                    FirePropertyChanged(nameof(Width));
                }
            }
        }

        private void ValidateWidth()
        {
            string error = null;
            SetValidationError(nameof(Width), error);

        }

        
        /// <summary>
        /// Auto-property with no change event or validation on set; its validator still runs under
        /// a literal name during every Validate pass.
        /// </summary>
        public ViewModel LastOpenedDiagram
        {
            get; 
            set; 
        }

        private void ValidateLastOpenedDiagram()
        {
            string error = null;
            SetValidationError("LastOpenedDiagram", error);

        }

        
        public RequirementDialogModel LastCreatedSemanticElement
        {
            get; 
            set; 
        }

        private void ValidateLastCreatedSemanticElement()
        {
            string error = null;
            SetValidationError(nameof(LastCreatedSemanticElement), error);

        }

        /// <summary>
        /// Delegates to the semantic element and falls back to 0 when there is none; for example, a
        /// node whose SemanticElement is null reports width 0.
        /// </summary>
        public long GetCustomWidth()
        {
            return _semanticElement?.GetCustomWidth() ?? 0;
        }

        public long GetCustomHeight()
        {
            return _semanticElement?.GetCustomHeight() ?? 0;
        }

        public long? StereoTypeCustomColor
        {
            get { return _stereoTypeCustomColor; }
            set
            {
                if (_stereoTypeCustomColor != value)
                {
                    var oldValue = _stereoTypeCustomColor;
                    _stereoTypeCustomColor = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeCustomColor));
                }
            }
        }

        private void ValidateStereoTypeCustomColor()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeCustomColor), error);

        }

        /// <summary>
        /// Settable only inside the assembly, and raises no change event when set.
        /// </summary>
        public RequirementsDiagramLaneViewModel ContainerDiagramLane
        {
            get;
            internal set;
        }

        private void ValidateContainerDiagramLane()
        {
            string error = null;
            SetValidationError(nameof(ContainerDiagramLane), error);

        }

    }
}
