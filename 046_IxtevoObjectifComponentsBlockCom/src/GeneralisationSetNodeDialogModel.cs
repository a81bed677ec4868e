/*
 * Holds the position, size, z-order and read-only flag of a generalisation-set node shown in a
 * dialog, along with the nested GeneralisationSetDialogModel that forms its content. It syncs with
 * GeneralisationSetNodeDialogData: CopyFromViewData assigns through the setters, so each change
 * validates and notifies, and CopyToViewData writes the geometry and the serialised child back.
 * The nested model is parented to this node either by the SemanticElement setter or by AddChild,
 * and the partial part reads its custom size.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(GeneralisationSetNodeDialogData))]
    public partial class GeneralisationSetNodeDialogModel : ValidatingViewModel, IResizableDialogModel
    {
        private long _zIndex;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private GeneralisationSetDialogModel _semanticElement;
        private bool _isReadOnly;
        
        public GeneralisationSetNodeDialogModel() { }

        public long ZIndex
        {
            get => _zIndex;
            set
            {
                // Only a real change to the value triggers validation and a PropertyChanged event.
                if (_zIndex != value)
                {
                    var oldValue = _zIndex;
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged(nameof(ZIndex));
                }
            }
        }

        public double Width
        {
            get => _width;
            set
            {
                // For double, != is true for NaN against NaN, so assigning NaN again still
                // validates and notifies every time.
                if (_width != value)
                {
                    var oldValue = _width;
                    _width = value;
                    Validate();
                    FirePropertyChanged(nameof(Width));
                }
            }
        }

        public double X
        {
            get => _x;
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
            get => _y;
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
            get => _height;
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

        public GeneralisationSetDialogModel SemanticElement
        {
            get => _semanticElement;
            set
            {
                // Reference comparison. Assigning the same instance again does nothing, so the
                // child is not re-parented.
                if (_semanticElement != value)
                {
                    _semanticElement = value;
                    if (_semanticElement != null)
                    {
                        // The new content is parented before validation and notification. The
                        // content being replaced is not detached.
                        _semanticElement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(SemanticElement));
                }
            }
        }
       
        /// <summary>
        /// Checks all seven properties. Each helper records a null error, so after a call none of
        /// them carries a validation error.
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
            const string validationError = null;
            SetValidationError(nameof(ZIndex), validationError);
        }
        
        private void ValidateWidth()
        {
            const string validationError = null;
            SetValidationError(nameof(Width), validationError);
        }
        
        private void ValidateX()
        {
            const string validationError = null;
            SetValidationError(nameof(X), validationError);
        }
        
        private void ValidateY()
        {
            const string validationError = null;
            SetValidationError(nameof(Y), validationError);
        }
        
        private void ValidateHeight()
        {
            const string validationError = null;
            SetValidationError(nameof(Height), validationError);
        }

        private void ValidateSemanticElement()
        {
            const string validationError = null;
            SetValidationError(nameof(SemanticElement), validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_semanticElement);
            return children;
        }

        /// <summary>
        /// Writing the field directly skips the setter's Validate and notification. Keys other than
        /// SemanticElement go to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(SemanticElement))
            {
                _semanticElement = (GeneralisationSetDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Parents the child in both branches.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (GeneralisationSetNodeDialogData)viewData;
            ZIndex = viewDataTyped.ZIndex;
            Width = viewDataTyped.Width;
            X = viewDataTyped.X;
            Y = viewDataTyped.Y;
            Height = viewDataTyped.Height;
            // Reuses or creates the content model for the nested dialog data, owned by this node.
            // Null data clears the content.
            SemanticElement = viewDataTyped.SemanticElement != null
                ? ViewModelFactory.GetOrCreate<GeneralisationSetDialogModel>(this, viewDataTyped.SemanticElement)
                : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (GeneralisationSetNodeDialogData)viewData;
            viewDataTyped.ZIndex = ZIndex;
            viewDataTyped.Width = Width;
            viewDataTyped.X = X;
            viewDataTyped.Y = Y;
            viewDataTyped.Height = Height;
            // The nested content is written as its own dialog data, or as null when there is none.
            viewDataTyped.SemanticElement = SemanticElement?.GetViewData<GeneralisationSetDialogData>();
        }
        
        /// <summary>
        /// Yields only this node's own id, and nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        
        public bool IsReadOnly
        {
            get => _isReadOnly;
            // Unlike the geometry setters, this one only notifies and does not call Validate.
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
            const string validationError = null;
            SetValidationError(nameof(IsReadOnly), validationError);
        }
    }
}
