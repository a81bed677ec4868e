/*
 * Represents the diagram node for an any-state in a process state machine: its position, size,
 * z-order and intermediary id, plus one semantic child view model that carries its meaning. Each
 * layout setter follows the same pattern: it stores a value only when it changed, revalidates,
 * then raises PropertyChanged. CopyFromViewData and CopyToViewData move all these values between
 * the node and its view data in both directions. On the way in, the nested semantic view data
 * becomes a child view model; on the way out, it becomes view data again. The semantic child is
 * linked to this node through SetParentViewModel, both when assigned and when added by the
 * framework.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    [ViewModel(typeof(ProcessStateMachineAnyStateNodeViewData))]
    public class ProcessStateMachineAnyStateNodeViewModel : GraphNodeViewModel
    {
        #region Private Fields

        private long _zIndex;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private string _intermediaryId;

        /// <summary>
        /// Single semantic child, set either through SemanticElement or directly by AddChild.
        /// </summary>
        private ProcessStateMachineAnyStateNodeSemanticViewModel _semanticElement;

        #endregion

        #region Properties

        /// <summary>
        /// Width, X, Y, Height and IntermediaryId below use the same guard, validate and notify
        /// pattern. Doubles are compared with !=, so any difference, however small, counts as a
        /// change.
        /// </summary>
        public override long ZIndex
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
                    FirePropertyChanged("ZIndex");
                }
            }
        }
        public override double Width
        {
            get
            {
                return _width;
            }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    Validate();
                    FirePropertyChanged("Width");
                }
            }
        }
        public override double X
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
                    FirePropertyChanged("X");
                }
            }
        }
        public override double Y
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
                    FirePropertyChanged("Y");
                }
            }
        }
        public override double Height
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
                    FirePropertyChanged("Height");
                }
            }
        }
        public override string IntermediaryId
        {
            get
            {
                return _intermediaryId;
            }
            set
            {
                if (_intermediaryId != value)
                {
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged("IntermediaryId");
                }
            }
        }

        /// <summary>
        /// Change is decided by reference, so an equal but separate instance still replaces the
        /// child and reparents it. Setting null clears the child without touching the old element's
        /// parent link.
        /// </summary>
        public ProcessStateMachineAnyStateNodeSemanticViewModel SemanticElement
        {
            get
            {
                return _semanticElement;
            }
            set
            {
                if (!ReferenceEquals(_semanticElement, value))
                {
                    _semanticElement = value;

                    if (_semanticElement != null)
                        _semanticElement.SetParentViewModel(this);

                    Validate();
                    FirePropertyChanged("SemanticElement");
                }
            }
        }

        #endregion

        #region Constructors

        public ProcessStateMachineAnyStateNodeViewModel()
        {
            InitializeNodeElements();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs every per-property check in turn. Each one records a null error, which clears
        /// earlier errors and rejects nothing.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateIntermediaryId();
            ValidateSemanticElement();
        }

        private void ValidateZIndex()
        {
            string error = null;
            SetValidationError("ZIndex", error);
        }
        private void ValidateWidth()
        {
            string error = null;
            SetValidationError("Width", error);
        }
        private void ValidateX()
        {
            string error = null;
            SetValidationError("X", error);
        }
        private void ValidateY()
        {
            string error = null;
            SetValidationError("Y", error);
        }
        private void ValidateHeight()
        {
            string error = null;
            SetValidationError("Height", error);
        }
        private void ValidateIntermediaryId()
        {
            string error = null;
            SetValidationError("IntermediaryId", error);
        }

        private void ValidateSemanticElement()
        {
            string error = null;
            SetValidationError("SemanticElement", error);
        }

        /// <summary>
        /// Appends the semantic child to the children list built by the base class.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_semanticElement);

            return children;
        }

        /// <summary>
        /// The semantic child goes straight into the field and bypasses the property setter, so
        /// neither validation nor PropertyChanged runs here. Every child, semantic or handed to the
        /// base, then gets this node as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SemanticElement")
            {
                _semanticElement = (ProcessStateMachineAnyStateNodeSemanticViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each assignment goes through its setter, so every changed value triggers Validate and
        /// its own PropertyChanged, in this order. GetOrCreate, with this node as owner, supplies
        /// the child view model for the nested view data. Null nested data clears the child.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProcessStateMachineAnyStateNodeViewData)viewData;
            ZIndex = data.ZIndex;
            Width = data.Width;
            X = data.X;
            Y = data.Y;
            Height = data.Height;
            IntermediaryId = data.IntermediaryId;
            SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<ProcessStateMachineAnyStateNodeSemanticViewModel>(this, data.SemanticElement) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // IntermediaryId is read from view data and written back here.
            var data = (ProcessStateMachineAnyStateNodeViewData)viewData;
            data.ZIndex = ZIndex;
            data.Width = Width;
            data.X = X;
            data.Y = Y;
            data.Height = Height;
            data.IntermediaryId = IntermediaryId;
            // The semantic child produces its own view data. With no child, the nested field
            // becomes null.
            data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<ProcessStateMachineAnyStateNodeSemanticViewData>() : null;
        }

        /// <summary>
        /// Only the node's own id is observed. The semantic child's ids are not listed here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// Initialize the elements.
        /// </summary>
        private void InitializeNodeElements()
        {
        }

        /// <summary>
        /// Takes the semantic child's EntityId, and is null when no child is set.
        /// </summary>
        public override EntityId SemanticElementId => _semanticElement?.EntityId;
        #endregion
    }
}
