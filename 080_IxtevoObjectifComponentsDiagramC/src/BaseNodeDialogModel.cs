/*
 * Edits a diagram node's stacking order, position and size for a dialog, bound to
 * BaseNodeDialogData. Each property setter stores a changed value, reruns the whole Validate pass
 * and then raises a change notification for that property. CopyFromViewData loads the five values
 * through these setters, so every field that differs triggers its own validation pass and
 * notification, while CopyToViewData writes the current values back. Reading IsValid calls
 * PropagateDialogValidation before returning the base result; SelfAndChildrenAreValid returns the
 * base result without that call.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    /// <summary>
    /// The attribute pairs this model with BaseNodeDialogData, the type both copy methods cast to.
    /// </summary>
    [ViewModel(typeof(BaseNodeDialogData))]
    public class BaseNodeDialogModel : ValidatingViewModel
    {
        private long _zIndex;                            
        private double _width;                            
        private double _x;                            
        private double _y;                            
        private double _height;

        public long ZIndex
        {
            get { return _zIndex; }
            set
            {
                // Only a differing value gets past this guard, so reassigning the current value
                // neither validates nor notifies.
                if (_zIndex != value)
                {
                    var oldValue = _zIndex;
                    _zIndex = value;
                    // Validation runs before the notification, so the validation entries are
                    // already updated when change handlers run; the name passed is a string
                    // literal and does not follow a rename of the property.
                    Validate();
                    FirePropertyChanged("ZIndex");
                }
            }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                // For doubles NaN is unequal to itself, so assigning NaN passes this guard on
                // every call.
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
            get { return _x; }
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
            get { return _y; }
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
            get { return _height; }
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

        /// <summary>
        /// Recomputes the entries of all five properties whichever property changed; each
        /// per-property check here hands null to SetValidationError.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
        }

        /// <summary>
        /// Reads the base result directly, so unlike IsValid it does not run
        /// PropagateDialogValidation.
        /// </summary>
        public bool SelfAndChildrenAreValid => base.IsValid;

        public override bool IsValid
        {
            get
            {
                // Runs on every read of IsValid, before the base result is taken.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }
        
        private void ValidateZIndex()
        {
            string validationError = null;
            SetValidationError("ZIndex", validationError);
        }

        private void ValidateWidth()
        {
            string validationError = null;
            SetValidationError("Width", validationError);
        }

        private void ValidateX()
        {
            string validationError = null;
            SetValidationError("X", validationError);
        }

        private void ValidateY()
        {
            string validationError = null;
            SetValidationError("Y", validationError);
        }

        private void ValidateHeight()
        {
            string validationError = null;
            SetValidationError("Height", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException if view data of another type is passed in.
            var typedViewData = (BaseNodeDialogData)viewData;
            ZIndex = typedViewData.ZIndex;
            Width = typedViewData.Width;
            X = typedViewData.X;
            Y = typedViewData.Y;
            Height = typedViewData.Height;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (BaseNodeDialogData)viewData;
            typedViewData.ZIndex = ZIndex;
            typedViewData.Width = Width;
            typedViewData.X = X;
            typedViewData.Y = Y;
            typedViewData.Height = Height;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this model's own EntityId when it is set, and an empty sequence when it is
            // null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
