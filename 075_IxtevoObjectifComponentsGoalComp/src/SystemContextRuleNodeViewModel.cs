/*
 * Models a system context rule node on a diagram. It holds position, size, z-order, expansion
 * state and stereotype data, plus a semantic child view model that represents the rule itself. The
 * constructor and CopyFromViewData both end with SetDefaultSize, which replaces a zero or negative
 * width, height or collapsed height with a default. Setters rerun Validate and raise
 * PropertyChanged when the value changes, and StereoTypeId compares ids while ignoring their
 * version. For a node created from a dialog, InitSemanticElementAndAttachTmpNodeToPropertyChanged
 * builds the semantic child and then mirrors name and stereotype edits from the dialog into it.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// ViewModel for system context rule node.
    /// </summary>
    [ViewModel(typeof(SystemContextRuleNodeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class SystemContextRuleNodeViewModel : GraphNodeViewModel 
    {
        private long _zIndex;
        private string _relativeCompartmentHeightsAsString;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _intermediaryId;
        /// <summary>
        /// Semantic child that holds the rule itself; SemanticElementId and the deviance command
        /// context are both derived from its EntityId.
        /// </summary>
        private SystemContextRuleNodeSemanticViewModel _systemContextRule;
        private bool _isExpanded;
        private long? _stereoTypeCustomColor;

        /// <summary>
        /// Defaults are applied immediately, before any view data arrives. Because the fields start
        /// at 0, the Width and Height setters fire here and raise their change events.
        /// </summary>
        public SystemContextRuleNodeViewModel()
        {
            SetDefaultSize();
            InitializeNodeElements();
        }

        public override long ZIndex
        {
            get { return _zIndex; }
            set
            {
                if (_zIndex != value)
                {
                    var oldValue = _zIndex;
                    _zIndex = value;

                    Validate();
                    FirePropertyChanged("ZIndex");
                }
            }
        }

        public override string RelativeCompartmentHeightsAsString
        {
            get { return _relativeCompartmentHeightsAsString; }
            set
            {
                if (_relativeCompartmentHeightsAsString != value)
                {
                    var oldValue = _relativeCompartmentHeightsAsString;
                    _relativeCompartmentHeightsAsString = value;

                    Validate();
                    FirePropertyChanged("RelativeCompartmentHeightsAsString");
                }
            }
        }

        public override double Width
        {
            get { return _width; }
            set
            {
                // Doubles compare exactly, so even a tiny coordinate or size change revalidates
                // and notifies.
                if (_width != value)
                {
                    var oldValue = _width;
                    _width = value;

                    Validate();
                    FirePropertyChanged("Width");
                }
            }
        }

        public override double X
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

        public override double Y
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

        public override double Height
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
        /// Stereotype name Id - that will be read in PIN as Element.StereoType.Name
        /// </summary>
        public override string StereoTypeName
        {
            get { return _stereoTypeName; }
            // The setter is protected, so only this class hierarchy can change the stereotype
            // name; here that happens in CopyFromViewData.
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
        /// Stereotype Id - that will be read in PIN as Element.EntityTypeId
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // Unlike the other setters, this one always stores and validates the value; only
                // the notification depends on a change.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;

                Validate();
                // Notifies when an id appears where there was none, or when the new id differs
                // from the old one ignoring version. For example, replacing an id with the same
                // entity's id at a newer version stores it without raising PropertyChanged.
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public override string IntermediaryId
        {
            get { return _intermediaryId; }
            set
            {
                if (_intermediaryId != value)
                {
                    var oldValue = _intermediaryId;
                    _intermediaryId = value;

                    Validate();
                    FirePropertyChanged("IntermediaryId");
                }
            }
        }

        public SystemContextRuleNodeSemanticViewModel SystemContextRule
        {
            get { return _systemContextRule; }
            set
            {
                if (_systemContextRule != value)
                {
                    var oldValue = _systemContextRule;
                    _systemContextRule = value;

                    if (_systemContextRule != null)
                    {
                        _systemContextRule.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("SystemContextRule");
                }
            }
        }

        /// <summary>
        /// Derived rather than stored: it follows SystemContextRule, so it is null until a semantic
        /// child is set.
        /// </summary>
        public override EntityId SemanticElementId
        {
            get
            {
                if (_systemContextRule != null)
                {
                    return _systemContextRule.EntityId;
                }

                return null;
            }
        }

        /// <summary>
        /// Each validator passes a null error under its own property key; a real rule belongs in
        /// the matching ValidateX method, and every setter that calls Validate will pick it up.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateRelativeCompartmentHeightsAsString();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIntermediaryId();
            ValidateSystemContextRule();
            ValidateIsExpanded();
            ValidateStereoTypeCustomColor();
        }

        private void ValidateZIndex()
        {
            var validationError = (string)null;

            SetValidationError("ZIndex", validationError);
        }

        private void ValidateRelativeCompartmentHeightsAsString()
        {
            var validationError = (string)null;

            SetValidationError("RelativeCompartmentHeightsAsString", validationError);
        }

        private void ValidateWidth()
        {
            var validationError = (string)null;

            SetValidationError("Width", validationError);
        }

        private void ValidateX()
        {
            var validationError = (string)null;

            SetValidationError("X", validationError);
        }

        private void ValidateY()
        {
            var validationError = (string)null;

            SetValidationError("Y", validationError);
        }

        private void ValidateHeight()
        {
            var validationError = (string)null;

            SetValidationError("Height", validationError);
        }

        private void ValidateStereoTypeName()
        {
            var validationError = (string)null;

            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            var validationError = (string)null;

            SetValidationError("StereoTypeId", validationError);
        }

        private void ValidateIntermediaryId()
        {
            var validationError = (string)null;

            SetValidationError("IntermediaryId", validationError);
        }

        private void ValidateSystemContextRule()
        {
            var validationError = (string)null;

            SetValidationError("SystemContextRule", validationError);
        }

        /// <summary>
        /// Appends the semantic child after the base class's children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();

            list.Add(_systemContextRule);

            return list;
        }

        /// <summary>
        /// Puts a SystemContextRule child straight into the field without its setter, so no
        /// validation or change event happens; other names go to the base class. Every child then
        /// gets this node as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SystemContextRule")
            {
                _systemContextRule = (SystemContextRuleNodeSemanticViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Values go through the setters, so each changed value revalidates and notifies.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SystemContextRuleNodeViewData)viewData;

            ZIndex = data.ZIndex;
            RelativeCompartmentHeightsAsString = data.RelativeCompartmentHeightsAsString;
            Width = data.Width;
            X = data.X;
            Y = data.Y;
            Height = data.Height;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            IntermediaryId = data.IntermediaryId;
            IsExpanded = data.IsExpanded;
            StereoTypeCustomColor = data.StereoTypeCustomColor;
            // A null semantic child in the data clears the property; otherwise the setter attaches
            // the factory-provided model to this node.
            SystemContextRule = (data.SystemContextRule == null) ? null : ViewModelFactory.GetOrCreate<SystemContextRuleNodeSemanticViewModel >(this, data.SystemContextRule);

            // Runs last so that a zero or negative size coming from the data is replaced. For
            // example, data.Width of 0 first sets Width to 0, then this call sets it to 180.
            SetDefaultSize();
        }

        /// <summary>
        /// Each dimension is defaulted on its own: collapsed height 66, width 180, height 140. A
        /// width of 200 is kept, while 0 or -5 becomes 180.
        /// </summary>
        private void SetDefaultSize()
        {
            if(CollapsedHeight <= 0)
            {
                CollapsedHeight = 66;
            }

            if(Width <= 0)
            {
                Width = 180;
            }

            if(Height <= 0)
            {
                Height = 140;
            }
        }

        /// <summary>
        /// Writes layout, stereotype id, expansion state, intermediary id and the semantic child's
        /// view data. StereoTypeName and StereoTypeCustomColor flow only from view data into this
        /// model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SystemContextRuleNodeViewData)viewData;
            
            data.ZIndex = ZIndex;
            data.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            data.Width = Width;
            data.X = X;
            data.Y = Y;
            data.Height = Height;
            data.StereoTypeId = StereoTypeId;
            data.IsExpanded = IsExpanded;
            data.SystemContextRule = (SystemContextRule == null) ? null : SystemContextRule.GetViewData<SystemContextRuleNodeSemanticViewData>();
            data.IntermediaryId = IntermediaryId;
        }

        /// <summary>
        /// Yields at most two ids, the node's own entity and its stereotype, and skips any that is
        /// null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // Observe changes in the stereo type that affect this view model
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        private void InitializeNodeElements()
        {
        }

        /// <summary>
        /// Ignores both arguments and always returns true.
        /// </summary>
        public static bool CanBeAddedToDiagram(SystemContextDiagramWindowModel diagramModel, string entityTypeId)
        {
            return true;
        }

        public override bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    var oldValue = _isExpanded;
                    _isExpanded = value;

                    Validate();
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        private void ValidateIsExpanded()
        {
            var validationError = (string)null;

            SetValidationError("IsExpanded", validationError);
        }

        /// <summary>
        /// Yields nothing when SystemContextRule is not set.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields at most one id, taken from the semantic child.
            if (SystemContextRule != null)
                yield return SystemContextRule.EntityId;
        }

        /// <summary>
        /// Nullable comparison treats two nulls as equal and null versus a value as different, so
        /// clearing a color still revalidates and notifies.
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
                    FirePropertyChanged("StereoTypeCustomColor");
                }
            }
        }

        private void ValidateStereoTypeCustomColor()
        {
            var validationError = (string)null;

            SetValidationError("StereoTypeCustomColor", validationError);
        }

        /// <summary>
        /// Order matters: SystemContextRule must be created and initialized before the handlers are
        /// attached, because the handlers write into it. InitNew receives the owner id and this
        /// node.
        /// </summary>
        public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, SystemContextRuleNodeDialogModel dialogModel)
        {
            SystemContextRule = new SystemContextRuleNodeSemanticViewModel();
          
            SystemContextRule.InitNew(semanticElementOwnerId, this);

            AttachTmpNodeToPropertyChanged(dialogModel);
        }

        /// <summary>
        /// Mirrors dialog edits into this node's semantic child: a Name change on the dialog's
        /// semantic element copies the name, and a StereoTypeId change on that element's Element
        /// copies the stereotype id. dialogModel.SemanticElement and its Element must be non-null
        /// when this runs, and SystemContextRule must be set whenever the events fire.
        /// </summary>
        public void AttachTmpNodeToPropertyChanged(SystemContextRuleNodeDialogModel dialogModel)
        {
            // The handlers read the current value from dialogModel on each event instead of taking
            // it from the event arguments.
            dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(dialogModel.SemanticElement.Name))
                {
                    SystemContextRule.Name = dialogModel.SemanticElement.Name;
                }
            };

            dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
            {
                // The copied id goes through the semantic child's StereoTypeId setter.
                if (e.PropertyName == nameof(dialogModel.SemanticElement.Element.StereoTypeId))
                {
                    SystemContextRule.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                }
            };
        }
    }
}
