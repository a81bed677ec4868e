/*
 * Holds the layout of a process state node in a dialog (position, size, z-order, expanded flag)
 * together with a nested ProcessStateDialogModel that carries the node's semantic content. Each
 * layout setter skips equal values, otherwise stores the value, revalidates everything and
 * notifies. The semantic element is treated as a child: it is parented to this node, listed by
 * GetChildren, created or reused through the factory when loading, and converted back into view
 * data when saving. Read-only state and custom size come from the semantic element, with false and
 * 0 when there is none.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    [ViewModel(typeof(ProcessStateNodeDialogData))]
    public class ProcessStateNodeDialogModel : ValidatingViewModel, IResizableDialogModel
    {
        private long _zIndex;
        private bool _isExpanded;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        /// <summary>
        /// The single child model; null when the view data had no semantic element.
        /// </summary>
        private ProcessStateDialogModel _semanticElement;

        public long ZIndex
        {
            get
            {
                return this._zIndex;
            }

            set
            {
                if (this._zIndex != value)
                {
                    var oldValue = this._zIndex;
                    this._zIndex = value;
                    this.Validate();
                    this.FirePropertyChanged("ZIndex");
                }
            }
        }

        public bool IsExpanded
        {
            get
            {
                return this._isExpanded;
            }

            set
            {
                if (this._isExpanded != value)
                {
                    var oldValue = this._isExpanded;
                    this._isExpanded = value;
                    this.Validate();
                    this.FirePropertyChanged("IsExpanded");
                }
            }
        }

        public double Width
        {
            get
            {
                return this._width;
            }

            set
            {
                // Doubles are compared exactly, so a NaN value always counts as changed, because
                // NaN != NaN, and setting NaN twice notifies twice.
                if (this._width != value)
                {
                    var oldValue = this._width;
                    this._width = value;
                    this.Validate();
                    this.FirePropertyChanged("Width");
                }
            }
        }

        public double X
        {
            get
            {
                return this._x;
            }

            set
            {
                if (this._x != value)
                {
                    var oldValue = this._x;
                    this._x = value;
                    this.Validate();
                    this.FirePropertyChanged("X");
                }
            }
        }

        public double Y
        {
            get
            {
                return this._y;
            }

            set
            {
                if (this._y != value)
                {
                    var oldValue = this._y;
                    this._y = value;
                    this.Validate();
                    this.FirePropertyChanged("Y");
                }
            }
        }

        public double Height
        {
            get
            {
                return this._height;
            }

            set
            {
                if (this._height != value)
                {
                    var oldValue = this._height;
                    this._height = value;
                    this.Validate();
                    this.FirePropertyChanged("Height");
                }
            }
        }

        public ProcessStateDialogModel SemanticElement
        {
            get
            {
                return this._semanticElement;
            }

            // When the value changes, the new element is re-parented to this node before
            // validation and notification, and a null value is allowed. The previous element's
            // parent is left as it was.
            set
            {
                if (this._semanticElement != value)
                {
                    this._semanticElement = value;
                    if (this._semanticElement != null)
                    {
                        this._semanticElement.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("SemanticElement");
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // Returns false when no semantic element is attached; otherwise it passes through
                // the element's own flag.
                return this.SemanticElement != null && this.SemanticElement.IsReadOnly;
            }
        }

        protected override void Validate()
        {
            this.ValidateZIndex();
            this.ValidateIsExpanded();
            this.ValidateWidth();
            this.ValidateX();
            this.ValidateY();
            this.ValidateHeight();
            this.ValidateSemanticElement();
        }

        private void ValidateZIndex()
        {
            string error = null;            
            this.SetValidationError("ZIndex", error);
        }

        private void ValidateIsExpanded()
        {
            string error = null;            
            this.SetValidationError("IsExpanded", error);
        }

        private void ValidateWidth()
        {
            string error = null;            
            this.SetValidationError("Width", error);
        }

        private void ValidateX()
        {
            string error = null;            
            this.SetValidationError("X", error);
        }

        private void ValidateY()
        {
            string error = null;            
            this.SetValidationError("Y", error);
        }

        private void ValidateHeight()
        {
            string error = null;            
            this.SetValidationError("Height", error);
        }

        private void ValidateSemanticElement()
        {
            string error = null;            
            this.SetValidationError("SemanticElement", error);
        }

        /// <summary>
        /// Adds the semantic element field after the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.Add(this._semanticElement);
            return result;
        }

        /// <summary>
        /// For "SemanticElement" the field is assigned directly, bypassing the setter, so no
        /// validation or notification happens here. The parent is still set afterwards for every
        /// child.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SemanticElement")
            {
                this._semanticElement = (ProcessStateDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProcessStateNodeDialogData)viewData;
            this.ZIndex = data.ZIndex;
            this.IsExpanded = data.IsExpanded;
            this.Width = data.Width;
            this.X = data.X;
            this.Y = data.Y;
            this.Height = data.Height;
            // A null semantic element in the data clears the property. Otherwise the factory
            // returns an existing or new ProcessStateDialogModel for this parent, and it goes
            // through the setter, which parents it.
            this.SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<ProcessStateDialogModel>(this, data.SemanticElement) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProcessStateNodeDialogData)viewData;
            data.ZIndex = this.ZIndex;
            data.IsExpanded = this.IsExpanded;
            data.Width = this.Width;
            data.X = this.X;
            data.Y = this.Y;
            data.Height = this.Height;
            // Produces the semantic element's own view data, or null when none is attached, so the
            // nested element round-trips with the layout.
            data.SemanticElement = this.SemanticElement != null ? this.SemanticElement.GetViewData<ProcessStateDialogData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        /// <summary>
        /// Passes the call through to the semantic element. With none attached, the
        /// null-conditional yields null and ?? turns it into 0.
        /// </summary>
        public long GetCustomWidth()
        {
            return _semanticElement?.GetCustomWidth() ?? 0;
        }

        public long GetCustomHeight()
        {
            return _semanticElement?.GetCustomHeight() ?? 0;
        }
    }
}
