/*
 * Keeps the editable state of a generalisation link drawn between two diagram nodes and moves it
 * to and from a GeneralisationRelationshipLinkViewData. CopyFromViewData fills the properties
 * through their setters, and CopyToViewData writes them back. Each setter that stores a value runs
 * Validate and then raises a change notification. The nested semantic view model is attached as a
 * child with this link as its parent, either through the GeneralisationRelationship setter or
 * through AddChild. GetObservedEntityIds reports the link, its two end nodes and its stereotype,
 * and GetAllNodes gathers the nodes it can connect to.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(GeneralisationRelationshipLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class GeneralisationRelationshipLinkViewModel : GraphEdgeViewModel
    {
        private string _waypointsAsString;
        private EdgeJoinKind _currentEdgeJoinKind;
        private string _stereoTypeName;
        private EntityId _sourceNodeId;
        private EntityId _targetNodeId;
        private EntityId _stereoTypeId;
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        private GeneralisationRelationshipLinkSemanticViewModel _generalisationRelationship;
        
        /// <summary>
        /// The base-typed semantic element is an alias for GeneralisationRelationship. Assigning a
        /// ViewModel of any other type throws InvalidCastException from the cast, while null passes
        /// through.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get => GeneralisationRelationship;
            set => GeneralisationRelationship = (GeneralisationRelationshipLinkSemanticViewModel)value;
        }

        public GeneralisationRelationshipLinkViewModel() { }
        
        public override string WaypointsAsString
        {
            get => _waypointsAsString;
            set
            {
                // Ordinal string comparison, so an identical waypoint string causes no validation
                // and no notification.
                if (_waypointsAsString != value)
                {
                    var oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged(nameof(WaypointsAsString));
                }
            }
        }
        
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get => _currentEdgeJoinKind;
            set
            {
                if (_currentEdgeJoinKind != value)
                {
                    var oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged(nameof(CurrentEdgeJoinKind));
                }
            }
        }
        
        public string StereoTypeName
        {
            get => _stereoTypeName;
            // The setter is internal, so code outside the assembly can only read the name.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        
        public override EntityId SourceNodeId
        {
            get => _sourceNodeId;
            // Unlike the string setters, this one always stores the new id and always validates.
            // It only notifies when the id really differs, and EqualsIgnoreVersion means an id
            // that changes only in its version raises nothing.
            set
            {
                var oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                // Going from null to an id notifies. Going from null to null does not, and neither
                // does replacing an id with one equal to it apart from its version.
                if (oldValue == null && _sourceNodeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId))
                {
                    FirePropertyChanged(nameof(SourceNodeId));
                }
            }
        }
        
        public override EntityId TargetNodeId
        {
            get => _targetNodeId;
            // Same store, validate and version-insensitive notify rule as SourceNodeId.
            set
            {
                var oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if (oldValue == null && _targetNodeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId))
                {
                    FirePropertyChanged(nameof(TargetNodeId));
                }
            }
        }
        
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            // Same rule as SourceNodeId. The stored id is always replaced, so the newest version
            // is kept even when nothing is announced.
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public override string SourceNodeIntermediaryId
        {
            get => _sourceNodeIntermediaryId;
            set
            {
                if (_sourceNodeIntermediaryId != value)
                {
                    var oldValue = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceNodeIntermediaryId));
                }
            }
        }
        
		public override string TargetNodeIntermediaryId
        {
            get => _targetNodeIntermediaryId;
            set
            {
                if (_targetNodeIntermediaryId != value)
                {
                    var oldValue = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetNodeIntermediaryId));
                }
            }
        }

        public GeneralisationRelationshipLinkSemanticViewModel GeneralisationRelationship
        {
            get => _generalisationRelationship;
            set
            {
                // Reference inequality. Reassigning the same instance does nothing, so
                // SetParentViewModel is not called again.
                if (_generalisationRelationship != value)
                {
                    _generalisationRelationship = value;
                    if (_generalisationRelationship != null)
                    {
                        // Parents the new child before validation and notification, so listeners
                        // already see it attached. The previous child is not detached here.
                        _generalisationRelationship.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(GeneralisationRelationship));
                }
            }
        }
       
        /// <summary>
        /// Runs every property check in a fixed order. Each check records a null error for its
        /// property, so a call leaves all listed properties free of errors.
        /// </summary>
        protected override void Validate()
        {
            ValidateSemanticElement();
            ValidateWaypointsAsString();
            ValidateCurrentEdgeJoinKind();
            ValidateStereoTypeName();
            ValidateSourceNodeId();
            ValidateTargetNodeId();
            ValidateStereoTypeId();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidateGeneralisationRelationship();
        }

        private void ValidateSemanticElement()
        {
            // The constant null makes SetValidationError record no error under this key. The
            // string literal is used because SemanticElement is an alias for
            // GeneralisationRelationship.
            const string validationError = null;
            SetValidationError("SemanticElement", validationError);
        }

        private void ValidateWaypointsAsString()
        {
            const string validationError = null;
            SetValidationError(nameof(WaypointsAsString), validationError);
        }
        
        private void ValidateCurrentEdgeJoinKind()
        {
            const string validationError = null;
            SetValidationError(nameof(CurrentEdgeJoinKind), validationError);
        }
        
        private void ValidateStereoTypeName()
        {
            const string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }
        
        private void ValidateSourceNodeId()
        {
            const string validationError = null;
            SetValidationError(nameof(SourceNodeId), validationError);
        }
        
        private void ValidateTargetNodeId()
        {
            const string validationError = null;
            SetValidationError(nameof(TargetNodeId), validationError);
        }
        
        private void ValidateStereoTypeId()
        {
            const string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

        private void ValidateSourceNodeIntermediaryId()
        {
            const string validationError = null;
            SetValidationError(nameof(SourceNodeIntermediaryId), validationError);
        }
        
        private void ValidateTargetNodeIntermediaryId()
        {
            const string validationError = null;
            SetValidationError(nameof(TargetNodeIntermediaryId), validationError);
        }

        private void ValidateGeneralisationRelationship()
        {
            const string validationError = null;
            SetValidationError(nameof(GeneralisationRelationship), validationError);
        }

        /// <summary>
        /// Adds the semantic child to whatever children the base class reports, so framework walks
        /// over children also reach it.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_generalisationRelationship);
            return children;
        }

        /// <summary>
        /// Returns the diagram's top-level nodes plus the GraphNodeViewModel elements one level
        /// inside them. For example, with top nodes A and B, where A holds C and C holds D, the
        /// result is A, B, C, and D is left out.
        /// </summary>
        protected override List<GraphNodeViewModel> GetAllNodes()
        {
            var result = ParentDiagram.Nodes.ToList();
            // Iterates a snapshot copy, because AddRange grows result during the loop and
            // enumerating the list itself would throw.
            foreach (var node in result.ToList())
            {
                result.AddRange(node.Elements.OfType<GraphNodeViewModel>().ToList());
            }

            return result;
        }

        /// <summary>
        /// For the relationship key, the field is assigned directly, bypassing the setter, so no
        /// Validate and no change notification happen. Every other key goes to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(GeneralisationRelationship))
            {
                _generalisationRelationship = (GeneralisationRelationshipLinkSemanticViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for both branches, so every added child ends up parented to this link.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (GeneralisationRelationshipLinkViewData)viewData;
            WaypointsAsString = viewDataTyped.WaypointsAsString;
            CurrentEdgeJoinKind = viewDataTyped.CurrentEdgeJoinKind;
            StereoTypeName = viewDataTyped.StereoTypeName;
            // Goes through the setters, so each id is validated and notified using the
            // version-insensitive rule.
            SourceNodeId = viewDataTyped.SourceNodeId;
            TargetNodeId = viewDataTyped.TargetNodeId;
            StereoTypeId = viewDataTyped.StereoTypeId;
            SourceNodeIntermediaryId = viewDataTyped.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = viewDataTyped.TargetNodeIntermediaryId;
            
            // Reuses or creates the semantic view model for the nested view data, with this link
            // as owner, and sets it through the property so it gets parented.
            GeneralisationRelationship = viewDataTyped.GeneralisationRelationship != null
                ? ViewModelFactory.GetOrCreate<GeneralisationRelationshipLinkSemanticViewModel>(this, viewDataTyped.GeneralisationRelationship)
                : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (GeneralisationRelationshipLinkViewData)viewData;
            viewDataTyped.WaypointsAsString = WaypointsAsString;
            viewDataTyped.CurrentEdgeJoinKind = CurrentEdgeJoinKind;

            viewDataTyped.SourceNodeId = SourceNodeId;
            viewDataTyped.TargetNodeId = TargetNodeId;
            viewDataTyped.StereoTypeId = StereoTypeId;
            // Serialises the nested child into its own view data, or writes null when no
            // relationship is set.
            viewDataTyped.GeneralisationRelationship = GeneralisationRelationship?.GetViewData<GeneralisationRelationshipLinkSemanticViewData>();
            viewDataTyped.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            viewDataTyped.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }
        
        /// <summary>
        /// A lazy iterator that yields only the non-null ids, in the order: link, source, target,
        /// stereotype.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SourceNodeId != null)
            {
                yield return SourceNodeId;
            }

            if (TargetNodeId != null)
            {
                yield return TargetNodeId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
