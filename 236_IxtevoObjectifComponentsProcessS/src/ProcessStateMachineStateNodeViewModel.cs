/*
 * Holds the diagram state for one state node: its position, size, stacking order, intermediary id
 * and one semantic child view model. Each property setter stores a new value, runs the full
 * Validate pass and raises a change notification. CopyFromViewData loads every property through
 * those setters, so only values that differ raise notifications. It then applies default sizes,
 * and CopyToViewData writes the same values back. The constructor applies default sizes before any
 * view data is copied in, so a fresh node starts at 180 by 60.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    /// <summary>
    /// The attribute pairs this view model with ProcessStateMachineStateNodeViewData, the type that
    /// CopyFromViewData and CopyToViewData cast to.
    /// </summary>
    [ViewModelAttribute(typeof(ProcessStateMachineStateNodeViewData))]
    public class ProcessStateMachineStateNodeViewModel : GraphNodeViewModel
    {
        /// <summary>
        /// These backing fields serve the overridden framework properties; each is changed only
        /// through its setter, except _semanticElement, which AddChild also assigns directly.
        /// </summary>
        private long _zIndex;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private string _intermediaryId;
        ProcessStateMachineStateNodeSemanticViewModel _semanticElement;
    
        public override long ZIndex
        {
            get { return _zIndex; }
            set {
                // The comparison is exact, so assigning the current value skips validation and
                // notification. Any different double, however close, counts as a change.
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
            get { return _width; }
            set {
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
            get { return _x; }
            set {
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
            get { return _y; }
            set {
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
            get { return _height; }
            set {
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
            get { return _intermediaryId; }
            set {
                if (_intermediaryId != value)
                {
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged("IntermediaryId");				
                }
            }
        }
        public ProcessStateMachineStateNodeSemanticViewModel SemanticElement
        {
            get { return _semanticElement; }
            set {
                // Comparison is by reference, so an equal but distinct instance still counts as a
                // change. A non-null value gets this node as its parent, while null is simply
                // stored.
                if (!Object.ReferenceEquals(_semanticElement, value))
                {
                    _semanticElement = value;
                    if(_semanticElement != null)
                    {
                        _semanticElement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("SemanticElement");				
                }
            }
        }

        /// <summary>
        /// Every property check runs on any change, not just the changed one's. Each check passes a
        /// null error, so none records an error for its property.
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
        /// The semantic child is appended after the base children. If none is set, the list gets a
        /// null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            list.Add(this._semanticElement);
            return list;
        }

        /// <summary>
        /// Assigning the field directly bypasses the SemanticElement setter, so no validation or
        /// change notification happens here. Both branches still make this node the child's parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if (propertyName == "SemanticElement")
            {
                _semanticElement = (ProcessStateMachineStateNodeSemanticViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The view data is cast directly, so another ViewData type throws InvalidCastException.
        /// The semantic child comes from ViewModelFactory with this node as owner. SetDefaultSize
        /// then repairs stored sizes: with Width 0 in the view data, Width changes 180 to 0 and
        /// then back to 180, notifying twice.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProcessStateMachineStateNodeViewData processStateMachineStateNodeViewData = (ProcessStateMachineStateNodeViewData)viewData;
			this.ZIndex = processStateMachineStateNodeViewData.ZIndex;
			this.Width = processStateMachineStateNodeViewData.Width;
			this.X = processStateMachineStateNodeViewData.X;
			this.Y = processStateMachineStateNodeViewData.Y;
			this.Height = processStateMachineStateNodeViewData.Height;
			this.IntermediaryId = processStateMachineStateNodeViewData.IntermediaryId;
			this.SemanticElement = processStateMachineStateNodeViewData.SemanticElement != null ? ViewModelFactory.GetOrCreate<ProcessStateMachineStateNodeSemanticViewModel>(this, viewData: processStateMachineStateNodeViewData.SemanticElement) : null;
            SetDefaultSize();
        }

        /// <summary>
        /// The semantic child is stored as its own view data, and an absent child becomes null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ProcessStateMachineStateNodeViewData processStateMachineStateNodeViewData = (ProcessStateMachineStateNodeViewData)viewData;
			processStateMachineStateNodeViewData.ZIndex = this.ZIndex;
			processStateMachineStateNodeViewData.Width = this.Width;
			processStateMachineStateNodeViewData.X = this.X;
			processStateMachineStateNodeViewData.Y = this.Y;
			processStateMachineStateNodeViewData.Height = this.Height;
			processStateMachineStateNodeViewData.IntermediaryId = this.IntermediaryId;
			processStateMachineStateNodeViewData.SemanticElement = this.SemanticElement != null ? this.SemanticElement.GetViewData<ProcessStateMachineStateNodeSemanticViewData>() : null;
        }


      	/// <summary>
      	/// Only this node's own id is observed; a node without an EntityId yields nothing.
      	/// </summary>
      	protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
			{
				yield return EntityId;
			}
		}

		/// <summary>
		/// Returns the semantic child's EntityId, or null when no child is attached.
		/// </summary>
		public override EntityId SemanticElementId
		{
			get
			{
				if(_semanticElement == null)
				{
					return null;
				}
				return _semanticElement.EntityId;
			}
		}

        private void InitializeNodeElements()
        {
        }

        /// <summary>
        /// Default sizes are set first, so a node that never receives view data still measures 180
        /// by 60.
        /// </summary>
        public ProcessStateMachineStateNodeViewModel() : base()
        {
            SetDefaultSize();
            InitializeNodeElements();
        }

        /// <summary>
        /// Only non-positive sizes are replaced: Width -5 becomes 180, while Width 120 stays. Both
        /// go through the setters, so a replacement validates and notifies.
        /// </summary>
        private void SetDefaultSize()
        {
            if(Width <= 0)
            {
			    Width = 180;
            }
            if(Height <= 0)
            {
			    Height = 60;
            }
        }
    }
}
