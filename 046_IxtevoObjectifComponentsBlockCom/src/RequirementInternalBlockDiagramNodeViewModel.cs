/*
 * Backs a diagram node that shows a requirement's internal block diagram. It holds the node's
 * position, size, z order, expansion and compartment layout, along with stereotype details and two
 * child view models for the diagram. CopyFromViewData assigns each property through its setter,
 * attaches the child view models from ViewModelFactory, and fills in default sizes last;
 * CopyToViewData writes the layout and ids back. SemanticElementId is not stored but read from the
 * InternalBlockDiagram child, which InitTempSemanticElement can also create locally. Every setter
 * except StereoTypeName's reruns Validate over all fourteen checks before raising its event.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(RequirementInternalBlockDiagramNodeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementInternalBlockDiagramNodeViewModel : GraphNodeViewModel
    {
        /// <summary>
        /// Defaults are applied at construction, so a fresh node starts at 200 by 200 with a
        /// collapsed height of 58 before any view data is loaded.
        /// </summary>
        public RequirementInternalBlockDiagramNodeViewModel()
        {
            SetDefaultSize();
            InitializeNodeElements();
        }

        /// <summary>
        /// The two flags are combined with a bitwise OR, so both move-down and move-up command
        /// extensions are valid for this node.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get
            {
                return CommandExtensionKind.MoveDown |
                       CommandExtensionKind.MoveUp;
            }
        }

        /// <summary>
        /// The Z index.
        /// </summary>
        private long _zIndex;
        public override long ZIndex
        {
            get { return _zIndex; }

            set
            {
                // Only a different value is stored. Validate then runs before the event, so
                // handlers see the updated validation state.
                if (_zIndex != value)
                {
                    long oldValue = _zIndex;
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged("ZIndex");
                }
            }
         }

        /// <summary>
        /// The expanded state of node's compartments
        /// </summary>
        private bool _isExpanded;
        public override bool IsExpanded
        {
            get { return _isExpanded; }

            set
            {
                if (_isExpanded != value)
                {
                    bool oldValue = _isExpanded;
                    _isExpanded = value;
                    Validate();
                    FirePropertyChanged("IsExpanded");
                }
            }
         }

        /// <summary>
        /// The string containing heights of node's compartment divided by comma. Proportional to node's height. If null, heights are distributed evenly.
        /// </summary>
        private string _relativeCompartmentHeightsAsString;
        public override string RelativeCompartmentHeightsAsString
        {
            get { return _relativeCompartmentHeightsAsString; }

            set
            {
                // String != compares contents, so reassigning an equal layout string raises
                // nothing. A change from null to a string, or back, counts as a change.
                if (_relativeCompartmentHeightsAsString != value)
                {
                    string oldValue = _relativeCompartmentHeightsAsString;
                    _relativeCompartmentHeightsAsString = value;
                    Validate();
                    FirePropertyChanged("RelativeCompartmentHeightsAsString");
                }
            }
         }

        /// <summary>
        /// The width of the node's body.
        /// </summary>
        private double _width;
        public override double Width
        {
            get { return _width; }

            set
            {
                // Doubles compare exactly here, so 200.0 over 200.0 does nothing. NaN is never
                // equal to itself, so assigning NaN fires every time.
                if (_width != value)
                {
                    double oldValue = _width;
                    _width = value;
                    Validate();
                    FirePropertyChanged("Width");
                }
            }
         }

        /// <summary>
        /// The x position of the node's body top left corner.
        /// </summary>
        private double _x;
        public override double X
        {
            get { return _x; }

            set
            {
                if (_x != value)
                {
                    double oldValue = _x;
                    _x = value;
                    Validate();
                    FirePropertyChanged("X");
                }
            }
         }

        /// <summary>
        /// The y position of the node's body top left corner.
        /// </summary>
        private double _y;
        public override double Y
        {
            get { return _y; }

            set
            {
                if (_y != value)
                {
                    double oldValue = _y;
                    _y = value;
                    Validate();
                    FirePropertyChanged("Y");
                }
            }
         }

        /// <summary>
        /// The height of the node's body.
        /// </summary>
        private double _height;
        public override double Height
        {
            get { return _height; }

            set
            {
                if (_height != value)
                {
                    double oldValue = _height;
                    _height = value;
                    Validate();
                    FirePropertyChanged("Height");
                }
            }
         }

        /// <summary>
        /// The name of the stereo type of semantic element represented by this node.
        /// </summary>
        private string _stereoTypeName;
        public override string StereoTypeName
        {
            get { return _stereoTypeName; }

            // Protected, and within this class only CopyFromViewData sets it. Unlike the other
            // setters, it skips Validate and only raises the event on a change.
            protected set
            {
               if (_stereoTypeName != value)
               {
                   _stereoTypeName = value;
                   FirePropertyChanged("StereoTypeName");
               }
            }
        }

        /// <summary>
        /// The stereo type of semantic element represented by this node.
        /// </summary>
        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }

            set
            {
                // Stored and validated every time; the event fires only when the stereotype goes
                // from null to set or changes ignoring version.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
         }

        /// <summary>
        /// Id of node that can be used for data transfer.
        /// </summary>
        private string _intermediaryId;
        public override string IntermediaryId
        {
            get { return _intermediaryId; }

            set
            {
                // Compared by string contents, so an equal id skips both validation and
                // notification.
                if (_intermediaryId != value)
                {
                    string oldValue = _intermediaryId;
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged("IntermediaryId");
                }
            }
         }

        /// <summary>
        /// View model for InternalBlockDiagram child view data.
        /// </summary>
        private RequirementInternalBlockDiagramNodeInternalBlockDiagramViewModel _internalBlockDiagram;
        public RequirementInternalBlockDiagramNodeInternalBlockDiagramViewModel InternalBlockDiagram
        {
            get { return _internalBlockDiagram; }
            private set
            {
                // Reference equality decides what counts as a change, so assigning the same
                // instance again neither revalidates nor notifies. A new non-null child gets this
                // node as its parent before Validate and the event run. Assigning null only clears
                // the field.
                if (!ReferenceEquals(_internalBlockDiagram, value))
                {
                    _internalBlockDiagram = value;
                    if (_internalBlockDiagram != null)
                    {
                        _internalBlockDiagram.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("InternalBlockDiagram");
                }
            }
        }

        /// <summary>
        /// Will temporarily create an InternalBlockDiagram on the view model side
        /// It will not be saved in the database unless there is a modification on the node
        /// </summary>
        /// <param name="semanticElementId">The block for is the InternalBlockDiagram it will be associated to</param>
        public void InitTempSemanticElement(EntityId semanticElementId)
        {
            // The child is assigned first, which sets its parent to this node, and only then
            // initialized with the block id, so Init runs on an already attached child. Afterwards
            // SemanticElementId returns this new child's EntityId.
            InternalBlockDiagram =
                new RequirementInternalBlockDiagramNodeInternalBlockDiagramViewModel();
            InternalBlockDiagram.Init(semanticElementId);
        }


        /// <summary>
        /// Id of semantic element represented by this node.
        /// </summary>
        public override EntityId SemanticElementId
        {
            // The null-conditional access gives null while there is no diagram child; otherwise
            // the node's semantic element is the diagram child's own entity.
            get { return _internalBlockDiagram?.EntityId; }
        }

        /// <summary>
        /// Validates data that is not validated by property setters.
        /// </summary>
        protected override void Validate()
        {
            // Each check passes a null error for its property, so together they record every
            // property as valid; they run in property order.
            ValidateZIndex();
            ValidateIsExpanded();
            ValidateRelativeCompartmentHeightsAsString();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIntermediaryId();
            ValidateInternalBlockDiagram();
            ValidateInternalBlockDiagramSimpleView();
            ValidateCreationSemanticElementId();
            ValidateStereoTypeCustomColor();
        }

        /// <summary>
        /// Validates ZIndex.
        /// </summary>
        private void ValidateZIndex()
        {
            string error = null;
            SetValidationError("ZIndex", error);
        }

        /// <summary>
        /// Validates IsExpanded.
        /// </summary>
        private void ValidateIsExpanded()
        {
            string error = null;
            SetValidationError("IsExpanded", error);
        }

        /// <summary>
        /// Validates RelativeCompartmentHeightsAsString.
        /// </summary>
        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string error = null;
            SetValidationError("RelativeCompartmentHeightsAsString", error);
        }

        /// <summary>
        /// Validates Width.
        /// </summary>
        private void ValidateWidth()
        {
            string error = null;
            SetValidationError("Width", error);
        }

        /// <summary>
        /// Validates X.
        /// </summary>
        private void ValidateX()
        {
            string error = null;
            SetValidationError("X", error);
        }

        /// <summary>
        /// Validates Y.
        /// </summary>
        private void ValidateY()
        {
            string error = null;
            SetValidationError("Y", error);
        }

        /// <summary>
        /// Validates Height.
        /// </summary>
        private void ValidateHeight()
        {
            string error = null;
            SetValidationError("Height", error);
        }

        /// <summary>
        /// Validates StereoTypeName.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        /// <summary>
        /// Validates StereoTypeId.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        /// <summary>
        /// Validates IntermediaryId.
        /// </summary>
        private void ValidateIntermediaryId()
        {
            string error = null;
            SetValidationError("IntermediaryId", error);
        }

        /// <summary>
        /// Validates InternalBlockDiagram.
        /// </summary>
        private void ValidateInternalBlockDiagram()
        {
            string error = null;
            SetValidationError("InternalBlockDiagram", error);
        }

        /// <summary>
        /// Children of RequirementInternalBlockDiagramNodeViewModel.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // Both fields are added as they are, so a node without a diagram or simple view adds a
            // null entry for it after the base children.
            List<ViewModel> children = base.GetChildren();
            children.Add(_internalBlockDiagram);
            children.Add(_internalBlockDiagramSimpleView);
            return children;
        }

        /// <summary>
        /// Add child view model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // These branches write the fields directly rather than through the private setters, so
            // no Validate or change event runs here. The parent link is set once below for all
            // three branches.
            if (propertyName == "InternalBlockDiagram")
            {
                _internalBlockDiagram = (RequirementInternalBlockDiagramNodeInternalBlockDiagramViewModel) childViewModel;
            }
            else if (propertyName == "InternalBlockDiagramSimpleView")
            {
                _internalBlockDiagramSimpleView = (InternalBlockDiagramSimpleViewModel) childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies data from RequirementInternalBlockDiagramNodeViewData object.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RequirementInternalBlockDiagramNodeViewData tmpViewData = (RequirementInternalBlockDiagramNodeViewData)viewData;
            ZIndex = tmpViewData.ZIndex;
            IsExpanded = tmpViewData.IsExpanded;
            RelativeCompartmentHeightsAsString = tmpViewData.RelativeCompartmentHeightsAsString;
            Width = tmpViewData.Width;
            X = tmpViewData.X;
            Y = tmpViewData.Y;
            Height = tmpViewData.Height;
            StereoTypeName = tmpViewData.StereoTypeName;
            StereoTypeId = tmpViewData.StereoTypeId;
            IntermediaryId = tmpViewData.IntermediaryId;
            CreationSemanticElementId = tmpViewData.CreationSemanticElementId;
            StereoTypeCustomColor = tmpViewData.StereoTypeCustomColor;
            // ViewModelFactory fetches or creates a child only when the view data carries one. A
            // missing child sets the property to null, clearing the previous one.
            InternalBlockDiagram = tmpViewData.InternalBlockDiagram != null ? ViewModelFactory.GetOrCreate<RequirementInternalBlockDiagramNodeInternalBlockDiagramViewModel>(this, tmpViewData.InternalBlockDiagram) : null;
            InternalBlockDiagramSimpleView = tmpViewData.InternalBlockDiagramSimpleView != null ? ViewModelFactory.GetOrCreate<InternalBlockDiagramSimpleViewModel>(this, tmpViewData.InternalBlockDiagramSimpleView) : null;
            // Runs last, so sizes of zero or less that come from view data are replaced. For
            // example, Width 0 and Height 150 load as Width 200 and Height 150.
            SetDefaultSize();
        }

        void SetDefaultSize()
        {
            // Each dimension is checked on its own and only values of zero or less are replaced,
            // so a negative width also becomes 200. Width and Height go through their setters, so
            // a replacement validates and fires.
            if (CollapsedHeight <= 0)
            {
                CollapsedHeight = 58;
            }

            if (Width <= 0)
            {
                Width = 200;
            }

            if (Height <= 0)
            {
                Height = 200;
            }
        }

        /// <summary>
        /// Copies data to RequirementInternalBlockDiagramNodeViewData object.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            RequirementInternalBlockDiagramNodeViewData tmpViewData = (RequirementInternalBlockDiagramNodeViewData)viewData;
            tmpViewData.ZIndex = ZIndex;
            tmpViewData.IsExpanded = IsExpanded;
            tmpViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            tmpViewData.Width = Width;
            tmpViewData.X = X;
            tmpViewData.Y = Y;
            tmpViewData.Height = Height;
            tmpViewData.StereoTypeId = StereoTypeId;
            tmpViewData.IntermediaryId = IntermediaryId;
            tmpViewData.CreationSemanticElementId = CreationSemanticElementId;
        }

        /// <summary>
        /// Returns EntityIds initializing Observers required by this ViewModel
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            // Observes the node itself, its stereotype and its creation element, each only when
            // set; the diagram children's ids are not listed here.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (CreationSemanticElementId != null)
            {
                yield return CreationSemanticElementId;
            }
        }

        void InitializeNodeElements()
        {
            
        }

        /// <summary>
        /// View model for InternalBlockDiagramSimpleView child view data.
        /// </summary>
        private InternalBlockDiagramSimpleViewModel _internalBlockDiagramSimpleView;
        public InternalBlockDiagramSimpleViewModel InternalBlockDiagramSimpleView
        {
            get { return _internalBlockDiagramSimpleView; }
            private set
            {
                // Same rule as InternalBlockDiagram: only a new reference counts, a non-null view
                // gets this node as its parent, and then Validate and the event run.
                if (!ReferenceEquals(_internalBlockDiagramSimpleView, value))
                {
                    _internalBlockDiagramSimpleView = value;
                    if (_internalBlockDiagramSimpleView != null)
                    {
                        _internalBlockDiagramSimpleView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("InternalBlockDiagramSimpleView");
                }
            }
        }

        /// <summary>
        /// Validates InternalBlockDiagramSimpleView.
        /// </summary>
        private void ValidateInternalBlockDiagramSimpleView()
        {
            string error = null;
            SetValidationError("InternalBlockDiagramSimpleView", error);
        }

        /// <summary>
        /// Yields the same id that SemanticElementId returns, so deviance commands work on the
        /// diagram child's entity.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields nothing when the diagram child does not exist.
            if (InternalBlockDiagram != null)
                yield return InternalBlockDiagram.EntityId;
        }

        private EntityId _creationSemanticElementId;
        public EntityId CreationSemanticElementId
        {
            get { return _creationSemanticElementId; }

            set
            {
                // Same pattern as StereoTypeId: stored and validated every time, notified only on
                // a null-to-set or version-insensitive change.
                EntityId oldValue = _creationSemanticElementId;
                _creationSemanticElementId = value;
                Validate();
                if ((oldValue == null && _creationSemanticElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_creationSemanticElementId)))
                {
                    FirePropertyChanged("CreationSemanticElementId");
                }
            }
         }

        private void ValidateCreationSemanticElementId()
        {
            string error = null;
            SetValidationError("CreationSemanticElementId", error);
        }

        private long? _stereoTypeCustomColor;
        public long? StereoTypeCustomColor
        {
            get
            {
                return _stereoTypeCustomColor;
            }
            set
            {
                // The lifted != on long? treats null and a value as different and null and null as
                // equal. So 5 then null fires, but null then null does nothing.
                if (_stereoTypeCustomColor != value)
                {
                    long? oldValue = _stereoTypeCustomColor;
                    _stereoTypeCustomColor = value;
                    Validate();
                    FirePropertyChanged("StereoTypeCustomColor");
                }
            }
        }

        private void ValidateStereoTypeCustomColor()
        {
            string error = null;
            SetValidationError("StereoTypeCustomColor", error);
        }

    }
}
