/*
 * A package node in a diagram dialog, holding its stacking order, position, size and a nested
 * package dialog model as its semantic element. Each setter stores a changed value, reruns every
 * validation and raises a change notification, so assigning an equal value does nothing.
 * CopyFromViewData and CopyToViewData map these values to and from PackageNodeDialogData, and
 * ViewModelFactory builds or reuses the child model for the nested data. The semantic element is a
 * child view model: it is listed in GetChildren, set in AddChild, and always gets this node as its
 * parent. Custom size and read-only state are read from the semantic element when one is present.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// The attribute links this view model to PackageNodeDialogData, the type that both copy
    /// methods cast to.
    /// </summary>
    [ViewModel(typeof(PackageNodeDialogData))]
    public class PackageNodeDialogModel : ValidatingViewModel, IResizableDialogModel, INodeDialogViewModel
    {
        private long _zIndex;
        private double _x;
        private double _y;
        private PackageDialogModel _semanticElement;
        
        public PackageNodeDialogModel()
        {
        }

        public long ZIndex
        {
            get => _zIndex;
            set
            {
                // The inequality guard means that assigning the current value neither revalidates
                // nor notifies listeners.
                if (_zIndex != value)
                {
                    long oldZIndex = _zIndex;
                    _zIndex = value;
                    // Validate runs before FirePropertyChanged, so the errors for every property
                    // are already updated when listeners react.
                    Validate();
                    FirePropertyChanged(nameof(ZIndex));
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
                    double oldX = _x;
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
                    double oldY = _y;
                    _y = value;
                    Validate();
                    FirePropertyChanged(nameof(Y));
                }
            }
        }

        public PackageDialogModel SemanticElement
        {
            get => _semanticElement;
            set
            {
                if (_semanticElement != value)
                {
                    _semanticElement = value;
                    // A new element gets this node as its parent, and a null assignment skips the
                    // call. The previous element is not detached here.
                    _semanticElement?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(SemanticElement));
                }
            }
        }
        /// <summary>
        /// This is false when no semantic element is set. Otherwise it returns the element's own
        /// read-only flag.
        /// </summary>
        public bool IsReadOnly => SemanticElement != null && SemanticElement.IsReadOnly;
        /// <summary>
        /// Every property check runs in turn, so a change to any one property refreshes the errors
        /// for all of them.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateX();
            ValidateY();
            ValidateSemanticElement();
            ValidateWidth();
            ValidateHeight();
            ValidateStereoTypeCustomColor();
        }

        private void ValidateZIndex()
        {
            string result = null;
            SetValidationError(nameof(ZIndex), result);
        }

        private void ValidateX()
        {
            string result = null;
            SetValidationError(nameof(X), result);
        }

        private void ValidateY()
        {
            string result = null;
            SetValidationError(nameof(Y), result);
        }

        private void ValidateSemanticElement()
        {
            string result = null;
            SetValidationError(nameof(SemanticElement), result);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The semantic element is added after whatever children the base class reports.
            children.Add(_semanticElement);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // A child attached under the SemanticElement name is written straight to the field,
            // which skips the setter's validation and notification. Children under any other name
            // go to the base class.
            if (propertyName == nameof(SemanticElement))
            {
                _semanticElement = (PackageDialogModel) childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent link is set in both branches.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            PackageNodeDialogData data = (PackageNodeDialogData) viewData;
            // Each assignment goes through its setter, so loading data revalidates and notifies
            // for every property whose value changed.
            ZIndex = data.ZIndex;
            X = data.X;
            Y = data.Y;
            Width = data.Width;
            Height = data.Height;
            // GetOrCreate, with this node as owner, supplies the child model for the nested data.
            // Null nested data clears the element.
            SemanticElement = data.SemanticElement == null ? null : ViewModelFactory.GetOrCreate<PackageDialogModel>(this, data.SemanticElement);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            PackageNodeDialogData data = (PackageNodeDialogData) viewData;
            data.ZIndex = ZIndex;
            data.X = X;
            data.Y = Y;
            data.Width = Width;
            data.Height = Height;
            // The semantic element produces its own nested view data. It stays null when no
            // element is set.
            data.SemanticElement = SemanticElement == null ? null : SemanticElement.GetViewData<PackageDialogData>();
        }

        /// <summary>
        /// This yields the node's EntityId only when it is set. A node without an id observes
        /// nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }


        private double _width;

        public double Width
        {
            get => _width;

            set
            {
                if (_width != value)
                {
                    double oldWidth = _width;
                    _width = value;
                    Validate();
                    FirePropertyChanged(nameof(Width));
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
                    double oldHeight = _height;
                    _height = value;
                    Validate();
                    FirePropertyChanged(nameof(Height));
                }
            }
        }

        private void ValidateWidth()
        {
            string result = null;
            SetValidationError(nameof(Width), result);
        }

        private void ValidateHeight()
        {
            string result = null;
            SetValidationError(nameof(Height), result);
        }

        public long GetCustomWidth()
        {
            // This returns 0 when no semantic element is set and otherwise asks the element.
            // GetCustomHeight follows the same rule.
            return _semanticElement != null ? _semanticElement.GetCustomWidth() : 0;
        }
        public long GetCustomHeight()
        {
            return _semanticElement != null ? _semanticElement.GetCustomHeight() : 0;
        }

        /// <summary>
        /// Unlike the other properties, this auto-property neither calls Validate nor raises
        /// FirePropertyChanged when it is assigned.
        /// </summary>
        public long? StereoTypeCustomColor { get; set; }

        private void ValidateStereoTypeCustomColor()
        {
            string result = null;

            SetValidationError(nameof(StereoTypeCustomColor), result);
        }
    }
}
