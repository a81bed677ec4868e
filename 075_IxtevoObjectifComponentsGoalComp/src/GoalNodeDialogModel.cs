/*
 * Holds the diagram-node side of a goal: z-order, expansion, position, size, a stereotype colour,
 * and one child GoalDialogModel exposed as SemanticElement. The setters store, rerun Validate over
 * every property, and notify on change, while every validator clears its error. The resize hooks
 * GetCustomWidth and GetCustomHeight delegate to the semantic element and return 0 without one.
 * StereoTypeCustomColor is loaded but not written back. LastOpenedDiagram and
 * LastCreatedSemanticElement are plain auto-properties, outside both copies and change
 * notification.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	/// <summary>
	/// Both copy methods cast to GoalNodeDialogData, so other ViewData types throw
	/// InvalidCastException.
	/// </summary>
	[ViewModel(typeof(GoalNodeDialogData))]
	public class GoalNodeDialogModel : ValidatingViewModel, IResizableDialogModel, INodeDialogViewModel
	{
        private long _zIndex;
        private bool _isExpanded;
        private double _x;
        private double _y;
        private double _height;
        /// <summary>
        /// The only child field. It is set by the SemanticElement setter, AddChild or
        /// CopyFromViewData, and returned by GetChildren.
        /// </summary>
        private GoalDialogModel _semanticElement;
        private double _width;
        /// <summary>
        /// Nullable, so null stands for no colour value and is distinct from 0.
        /// </summary>
        private long? _stereoTypeCustomColor;

        public GoalNodeDialogModel()
        {
        }

        /// <summary>
        /// This and the other layout setters share one pattern: skip equal values, otherwise store,
        /// revalidate and notify.
        /// </summary>
        public long ZIndex
        {
            get { return _zIndex; }
            set
            {
                if (_zIndex != value)
                {
                    var oldValue = _zIndex;
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged(nameof(ZIndex));
                }
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    var oldValue = _isExpanded;
                    _isExpanded = value;
                    Validate();
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        /// <summary>
        /// Double != is true for NaN against NaN, so assigning NaN repeatedly notifies every time.
        /// X, Y, Height and Width all behave this way.
        /// </summary>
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

        /// <summary>
        /// A new non-null element is parented to this node before revalidation, so its parent is
        /// already set when listeners run.
        /// </summary>
        public GoalDialogModel SemanticElement
        {
            get { return _semanticElement; }
            set
            {
                if (_semanticElement != value)
                {
                    _semanticElement = value;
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
        /// All ten checks clear their property's error, so a pass removes any error previously set
        /// under those names.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateIsExpanded();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateSemanticElement();
            ValidateWidth();
            ValidateLastOpenedDiagram();
            ValidateLastCreatedSemanticElement();
            ValidateStereoTypeCustomColor();
            
        }

        private void ValidateZIndex()
        {
            string error = null;
            SetValidationError(nameof(ZIndex), error);

        }

        private void ValidateIsExpanded()
        {
            string error = null;
            SetValidationError(nameof(IsExpanded), error);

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
        /// Reports only the semantic element, which may be null. LastCreatedSemanticElement is not
        /// returned here.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            list.Add(_semanticElement);
            return list;
        }

        /// <summary>
        /// Stores SemanticElement straight into the field, bypassing Validate and notification, but
        /// always sets the parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(SemanticElement):
                    _semanticElement = (GoalDialogModel) childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalar values go through their setters one by one, each revalidating and notifying on
        /// change. The semantic element is resolved last through ViewModelFactory.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (GoalNodeDialogData)viewData;

            ZIndex = data.ZIndex;

            IsExpanded = data.IsExpanded;

            X = data.X;

            Y = data.Y;

            Height = data.Height;

            Width = data.Width;

            StereoTypeCustomColor = data.StereoTypeCustomColor;

            SemanticElement = data.SemanticElement != null
                ? ViewModelFactory.GetOrCreate<GoalDialogModel>(this, data.SemanticElement)
                : null;

        }

        /// <summary>
        /// StereoTypeCustomColor and the two auto-properties are not written back, so changes to
        /// them stay only in this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (GoalNodeDialogData) viewData;
            data.ZIndex = ZIndex;
                data.IsExpanded = IsExpanded;
                data.X = X;
                data.Y = Y;
                data.Height = Height;
                data.Width = Width;
                data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<GoalDialogData>() : null;
        }

        /// <summary>
        /// Observes only this node's own id. The semantic element's ids are not included here.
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
        /// An auto-property: assignment neither validates nor notifies.
        /// </summary>
        public ViewModel LastOpenedDiagram
        {
            get; 
            set; 
        }

        private void ValidateLastOpenedDiagram()
        {
            string error = null;
            // A literal rather than nameof, yet it yields the same key, "LastOpenedDiagram".
            SetValidationError("LastOpenedDiagram", error);

        }

        
        public GoalDialogModel LastCreatedSemanticElement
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
        /// Without a semantic element this returns 0. With one, it returns whatever that element's
        /// GetCustomWidth returns. GetCustomHeight follows the same rule.
        /// </summary>
        public long GetCustomWidth()
        {
            return _semanticElement?.GetCustomWidth() ?? 0;
        }

        public long GetCustomHeight()
        {
            return _semanticElement?.GetCustomHeight() ?? 0;
        }

        /// <summary>
        /// Lifted != on long? means null against 5 counts as a change, while null against null does
        /// not.
        /// </summary>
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

    }
}
