/*
 * Represents one diagram edge between two nodes. It holds the route as a waypoint string, the
 * position, anchor and visibility of its edge, source and target labels, its join kind, name and
 * stereotype, and two nested view models: the relationship it draws and a label view.
 * CopyFromViewData brings data in through the property setters, and CopyToViewData sends it back
 * out. Most setters return early on an unchanged value; otherwise they rerun the whole Validate
 * pass and raise PropertyChanged under the property's name. The three EntityId setters always
 * store and validate, but raise the event only when EqualsIgnoreVersion reports a change.
 * GetObservedEntityIds reports the stereotype and both node ids along with the edge's own id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
// USING_DIRECTIVES_SECTION_BEGIN

// USING_DIRECTIVES_SECTION_END
// NAMESPACE_SECTION_BEGIN
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Link Vertex description.
    /// </summary>
    [ViewModel(typeof(ContextActorLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic |
        SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class ContextActorLinkViewModel : GraphEdgeViewModel
    {
		/// <summary>
		/// Backing fields for the overridden layout properties. Each is written only through its
		/// setter or by CopyFromViewData going through that setter.
		/// </summary>
		private bool _isTargetLabelVisible;
		private string _waypointsAsString;
		private double _edgeLabelX;
		private double _edgeLabelY;
		private double _sourceLabelX;
		private double _sourceLabelY;
		private double _targetLabelX;
		private double _targetLabelY;
		private LabelAnchorKind _sourceLabelAnchor;
		private LabelAnchorKind _targetLabelAnchor;
		private LabelAnchorKind _edgeLabelAnchor;
		private EdgeJoinKind _currentEdgeJoinKind;
		private string _name;
		private string _stereoTypeName;
		/// <summary>
		/// Id fields are compared with EqualsIgnoreVersion in their setters, unlike the string,
		/// number and enum fields, which use ==.
		/// </summary>
		private EntityId _stereoTypeId;
		private EntityId _sourceNodeId;
		private EntityId _targetNodeId;
		/// <summary>
		/// Plain string node references kept beside the EntityId node ids. Both pairs are copied in
		/// both directions with the view data.
		/// </summary>
		private string _sourceNodeIntermediaryId;
		private string _targetNodeIntermediaryId;

		private bool _isEdgeLabelVisible;
		private bool _isSourceLabelVisible;
        /// <summary>
        /// The two child view models. Each gets this edge as parent when assigned through its
        /// property, and GetChildren returns both.
        /// </summary>
        private ContextActorRelationshipViewModel _contextActorRelationship;
        private LinkEdgeLabelViewModel _linkEdgeLabelView;

        /// <summary>
        /// Each visibility flag follows the same pattern: assigning the current value returns
        /// first, so it neither validates nor notifies.
        /// </summary>
        public override bool IsEdgeLabelVisible
        {
            get { return _isEdgeLabelVisible; }
            set
            {
                if (_isEdgeLabelVisible == value) return;
                _isEdgeLabelVisible = value;
                Validate();
                FirePropertyChanged("IsEdgeLabelVisible");
            } // Set
        }

        public override bool IsSourceLabelVisible
        {
            get { return _isSourceLabelVisible; }
            set
            {
                if (_isSourceLabelVisible == value) return;
                _isSourceLabelVisible = value;
                Validate();
                FirePropertyChanged("IsSourceLabelVisible");
            } // Set
        }

        public override bool IsTargetLabelVisible
        {
            get { return _isTargetLabelVisible; }
            set
            {
                if (_isTargetLabelVisible == value) return;
                _isTargetLabelVisible = value;
                Validate();
                FirePropertyChanged("IsTargetLabelVisible");
            } // Set
        }

        /// <summary>
        /// Der beim Autolayout berechnete Linienzug in Form von Plotpunkten.
        /// </summary>
        /// <remarks>Ein Plotpunkt in einem String ist in der Reihenfolge X, Y kommasepariert. Die einzelnen Plotpunkte sind nicht gesondert separiert. Entweder sind sie mit Leerzeichen getrennt und bestehen aus zwei double-Zahlen oder sind mit in "&quot;" eingefasst und bestehen aus vier double-Zahlen.
        /// z.B. <code>"0.0, 0.0 100.0, 50.0"</code> oder <code>"&quot;0.0, 0.0, 0.0, 0.0&quot; &quot;100.0, 50.0, 50.0, 50&quot;"</code></remarks>
        public override string WaypointsAsString
        {
            get { return _waypointsAsString; }
            set
            {
                // == on strings compares contents, so an equal string held in a different instance
                // is ignored.
                if (_waypointsAsString == value) return;
                _waypointsAsString = value;
                Validate();
                FirePropertyChanged("WaypointsAsString");
            } // Set
        }

        /// <summary>
        /// X-Position of the edge label (Quell-Bezeichnung an der Quelle)
        /// </summary>
        public override double EdgeLabelX
        {
            get { return _edgeLabelX; }
            set
            {
                // Doubles use ==, so 1.0 replaced by 1.0 is ignored. double.NaN never equals
                // itself, so each NaN assignment passes this guard, reruns Validate and raises the
                // event again.
                if (_edgeLabelX == value) return;
                _edgeLabelX = value;
                Validate();
                FirePropertyChanged("EdgeLabelX");
            } // Set
        }

        /// <summary>
        /// Y-Position of the edge label (Quell-Bezeichnung an der Quelle)
        /// </summary>
        public override double EdgeLabelY
        {
            get { return _edgeLabelY; }
            set
            {
                if (_edgeLabelY == value) return;
                _edgeLabelY = value;
                Validate();
                FirePropertyChanged("EdgeLabelY");
            } // Set
        }

        /// <summary>
        /// X-Position of the source label (Quell-Adjazenz an der Quelle)
        /// </summary>
        public override double SourceLabelX
        {
            get { return _sourceLabelX; }
            set
            {
                if (_sourceLabelX == value) return;
                _sourceLabelX = value;
                Validate();
                FirePropertyChanged("SourceLabelX");
            } // Set
        }

        /// <summary>
        /// Y-Position of the source label (Quell-Adjazenz an der Quelle)
        /// </summary>
        public override double SourceLabelY
        {
            get { return _sourceLabelY; }
            set
            {
                if (_sourceLabelY == value) return;
                _sourceLabelY = value;
                Validate();
                FirePropertyChanged("SourceLabelY");
            } // Set
        }

        /// <summary>
        /// X-Position of the target label (Ziel-Bezeichnung am Ziel)
        /// </summary>
        public override double TargetLabelX
        {
            get { return _targetLabelX; }
            set
            {
                if (_targetLabelX == value) return;
                _targetLabelX = value;
                Validate();
                FirePropertyChanged("TargetLabelX");
            } // Set
        }

        /// <summary>
        /// Y-Position of the target label (Ziel-Bezeichnung am Ziel)
        /// </summary>
        public override double TargetLabelY
        {
            get { return _targetLabelY; }
            set
            {
                if (_targetLabelY == value) return;
                _targetLabelY = value;
                Validate();
                FirePropertyChanged("TargetLabelY");
            } // Set
        }

        /// <summary>
        /// Specifies of which form a source label is.
        /// </summary>
        public override LabelAnchorKind SourceLabelAnchor
        {
            get { return _sourceLabelAnchor; }
            set
            {
                // An enum is compared by its underlying value; only a different LabelAnchorKind
                // member gets past this check.
                if (_sourceLabelAnchor == value) return;
                _sourceLabelAnchor = value;
                Validate();
                FirePropertyChanged("SourceLabelAnchor");
            } // Set
        }

        /// <summary>
        /// Specifies of which form a target label is.
        /// </summary>
        public override LabelAnchorKind TargetLabelAnchor
        {
            get { return _targetLabelAnchor; }
            set
            {
                if (_targetLabelAnchor == value) return;
                _targetLabelAnchor = value;
                Validate();
                FirePropertyChanged("TargetLabelAnchor");
            } // Set
        }

        /// <summary>
        /// Specifies of which form a edge label is.
        /// </summary>
        public override LabelAnchorKind EdgeLabelAnchor
        {
            get { return _edgeLabelAnchor; }
            set
            {
                if (_edgeLabelAnchor == value) return;
                _edgeLabelAnchor = value;
                Validate();
                FirePropertyChanged("EdgeLabelAnchor");
            } // Set
        }

        /// <summary>
        /// Current new join point of diagram element.
        /// </summary>
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            set
            {
                // Same guard as the anchors: an unchanged EdgeJoinKind skips both validation and
                // notification.
                if (_currentEdgeJoinKind == value) return;
                _currentEdgeJoinKind = value;
                Validate();
                FirePropertyChanged("CurrentEdgeJoinKind");
            } // Set
        }

        /// <summary>
        /// Name is the edge's own text; a new value runs all 24 checks in Validate before
        /// PropertyChanged fires.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value) return;
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            } // Set
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // The setter is internal and, unlike its neighbours, does not call Validate.
            // CopyFromViewData is the only place in this class that assigns it, and CopyToViewData
            // does not write it back.
            internal set
            {
                if (_stereoTypeName == value) return;
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // The field is overwritten and Validate runs on every assignment, even an
                // identical one; only the event is conditional.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // The event fires when the old id is null and the new one is not, or when an old
                // id exists and EqualsIgnoreVersion with the new one is false. If null is assigned
                // over null, the field and validation still run but no event fires.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            } // Set
        }

        /// <summary>
        /// Unchanged strings return early here, as with the other string properties; these ids are
        /// not among the observed entity ids.
        /// </summary>
        public override string SourceNodeIntermediaryId
        {
            get { return _sourceNodeIntermediaryId; }
            set
            {
                if (_sourceNodeIntermediaryId == value) return;
                _sourceNodeIntermediaryId = value;
                Validate();
                FirePropertyChanged("SourceNodeIntermediaryId");
            } // Set
        }

        public override string TargetNodeIntermediaryId
        {
            get { return _targetNodeIntermediaryId; }
            set
            {
                if (_targetNodeIntermediaryId == value) return;
                _targetNodeIntermediaryId = value;
                Validate();
                FirePropertyChanged("TargetNodeIntermediaryId");
            } // Set
        }

		/// <summary>
		/// Runs 24 per-property checks in a fixed order. Each passes a null error text under its
		/// property name, so any setter that calls Validate calls SetValidationError for all 24
		/// names.
		/// </summary>
		protected override void Validate()
		{
			ValidateIsEdgeLabelVisible();
			ValidateIsSourceLabelVisible();
			ValidateIsTargetLabelVisible();
			ValidateWaypointsAsString();
			ValidateEdgeLabelX();
			ValidateEdgeLabelY();
			ValidateSourceLabelX();
			ValidateSourceLabelY();
			ValidateTargetLabelX();
			ValidateTargetLabelY();
			ValidateSourceLabelAnchor();
			ValidateTargetLabelAnchor();
			ValidateEdgeLabelAnchor();
			ValidateCurrentEdgeJoinKind();
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateSourceNodeIntermediaryId();
			ValidateTargetNodeIntermediaryId();
			// This check and ValidateContextActorRelationship both cover the relationship child:
			// once under the base-class name SemanticElement and once under the concrete property
			// name.
			ValidateSemanticElement();
            ValidateSourceNodeId();
            ValidateTargetNodeId();
            ValidateContextActorRelationship();
            ValidateLinkEdgeLabelView();
		}

		private void ValidateSemanticElement()
		{
			const string errorText = default (string);
			SetValidationError("SemanticElement", errorText);
		}

		private void ValidateIsEdgeLabelVisible()
		{
			const string errorText = default (string);
			SetValidationError("IsEdgeLabelVisible", errorText);
		}

		private void ValidateIsSourceLabelVisible()
		{
			const string errorText = default (string);
			SetValidationError("IsSourceLabelVisible", errorText);
		}

		private void ValidateIsTargetLabelVisible()
		{
			const string errorText = default (string);
			SetValidationError("IsTargetLabelVisible", errorText);
		}

		private void ValidateWaypointsAsString()
		{
			const string errorText = default (string);
			SetValidationError("WaypointsAsString", errorText);
		}

		private void ValidateEdgeLabelX()
		{
			const string errorText = default (string);
			SetValidationError("EdgeLabelX", errorText);
		}

		private void ValidateEdgeLabelY()
		{
			const string errorText = default (string);
			SetValidationError("EdgeLabelY", errorText);
		}

		private void ValidateSourceLabelX()
		{
			const string errorText = default (string);
			SetValidationError("SourceLabelX", errorText);
		}

		private void ValidateSourceLabelY()
		{
			const string errorText = default (string);
			SetValidationError("SourceLabelY", errorText);
		}

		private void ValidateTargetLabelX()
		{
			const string errorText = default (string);
			SetValidationError("TargetLabelX", errorText);
		}

		private void ValidateTargetLabelY()
		{
			const string errorText = default (string);
			SetValidationError("TargetLabelY", errorText);
		}

		private void ValidateSourceLabelAnchor()
		{
			const string errorText = default (string);
			SetValidationError("SourceLabelAnchor", errorText);
		}

		private void ValidateTargetLabelAnchor()
		{
			const string errorText = default (string);
			SetValidationError("TargetLabelAnchor", errorText);
		}

		private void ValidateEdgeLabelAnchor()
		{
			const string errorText = default (string);
			SetValidationError("EdgeLabelAnchor", errorText);
		}

		private void ValidateCurrentEdgeJoinKind()
		{
			const string errorText = default (string);
			SetValidationError("CurrentEdgeJoinKind", errorText);
		}

        /// <summary>
        /// Holds a ContextActorRelationshipViewModel.
        /// <para/>Description is unknown.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get
            {
                return ContextActorRelationship;
            }
            set
            {
                ContextActorRelationship = (ContextActorRelationshipViewModel)value;
            }
        }

		private void ValidateName()
		{
			const string errorText = default (string);
			SetValidationError("Name", errorText);
		}

		private void ValidateStereoTypeName()
		{
			const string errorText = default (string);
			SetValidationError("StereoTypeName", errorText);
		}

		private void ValidateStereoTypeId()
		{
			const string errorText = default (string);
			SetValidationError("StereoTypeId", errorText);
		}

		private void ValidateSourceNodeId()
		{
			const string errorText = default (string);
			SetValidationError("SourceNodeId", errorText);
		}

		public ContextActorLinkViewModel()
		{
        }

        public override EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            set
            {
                // Same rule as StereoTypeId: always store and validate, and raise the event only
                // when the old id was null and the new one is not, or when EqualsIgnoreVersion
                // returns false.
                var oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                if ((oldValue == null && _sourceNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            } // Set
        }

        private void ValidateTargetNodeId()
        {
            const string errorText = default(string);
            SetValidationError("TargetNodeId", errorText);
        }

        public override EntityId TargetNodeId
        {
            get { return _targetNodeId; }
            set
            {
                // Mirrors SourceNodeId. A node id changing here also changes what
                // GetObservedEntityIds yields the next time it is enumerated.
                var oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if ((oldValue == null && _targetNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
                {
                    FirePropertyChanged("TargetNodeId");
                }
            } // Set
        }

        private void ValidateSourceNodeIntermediaryId()
		{
			const string errorText = default (string);
			SetValidationError("SourceNodeIntermediaryId", errorText);
		}

		private void ValidateTargetNodeIntermediaryId()
		{
			const string errorText = default (string);
			SetValidationError("TargetNodeIntermediaryId", errorText);
		}

        /// <summary>
        /// A association between actor and use case.
        /// </summary>
        public ContextActorRelationshipViewModel ContextActorRelationship
        {
            get
            {
                return _contextActorRelationship;
            }
            set
            {
                // Identity comparison: the same instance is ignored, while a different instance is
                // stored, gets this edge as parent, triggers Validate and is announced.
                if (ReferenceEquals(_contextActorRelationship, value))
                {
                    return;
                }
                _contextActorRelationship = value;
                if (_contextActorRelationship != null)
                {
                    _contextActorRelationship.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged("ContextActorRelationship");
            }
        }

        private void ValidateContextActorRelationship()
        {
            const string errorText = default(string);
            SetValidationError("ContextActorRelationship", errorText);
        }

        /// <summary>
        /// Appends the relationship and then the label view to the base list. The fields are added
        /// as they stand, whether or not they are set.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.Add(_contextActorRelationship);
            result.Add(_linkEdgeLabelView);
            return result;
        }

        /// <summary>
        /// Writes the backing field directly, bypassing the property, so no Validate pass and no
        /// PropertyChanged happen. Names other than the two handled ones go to the base class, and
        /// every child from any branch gets this edge as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ContextActorRelationship":
                    _contextActorRelationship = (ContextActorRelationshipViewModel)childViewModel;
                    break;
                case "LinkEdgeLabelView":
                    _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other ViewData type. Values go through the
        /// public setters, so each one that differs from the current value triggers Validate and
        /// its own PropertyChanged. The two children come last, fetched or created by
        /// ViewModelFactory with this as owner; a null in the data gives a null child.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedData = (ContextActorLinkViewData)viewData;
            IsEdgeLabelVisible = typedData.IsEdgeLabelVisible;
            IsSourceLabelVisible = typedData.IsSourceLabelVisible;
            IsTargetLabelVisible = typedData.IsTargetLabelVisible;
            WaypointsAsString = typedData.WaypointsAsString;
            EdgeLabelX = typedData.EdgeLabelX;
            EdgeLabelY = typedData.EdgeLabelY;
            SourceLabelX = typedData.SourceLabelX;
            SourceLabelY = typedData.SourceLabelY;
            TargetLabelX = typedData.TargetLabelX;
            TargetLabelY = typedData.TargetLabelY;
            SourceLabelAnchor = typedData.SourceLabelAnchor;
            TargetLabelAnchor = typedData.TargetLabelAnchor;
            EdgeLabelAnchor = typedData.EdgeLabelAnchor;
            CurrentEdgeJoinKind = typedData.CurrentEdgeJoinKind;
            Name = typedData.Name;
            StereoTypeName = typedData.StereoTypeName;
            StereoTypeId = typedData.StereoTypeId;
            SourceNodeIntermediaryId = typedData.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = typedData.TargetNodeIntermediaryId;
            SourceNodeId = typedData.SourceNodeId;
            TargetNodeId = typedData.TargetNodeId;
            ContextActorRelationship = typedData.ContextActorRelationship != null ? ViewModelFactory.GetOrCreate<ContextActorRelationshipViewModel>(this, typedData.ContextActorRelationship) : null;
            LinkEdgeLabelView = typedData.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, typedData.LinkEdgeLabelView) : null;
        }

        /// <summary>
        /// Copies the scalar and id properties straight across. The relationship data is replaced
        /// by what the child's GetViewData returns, or by null when no child is set.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedData = (ContextActorLinkViewData)viewData;
            typedData.IsEdgeLabelVisible = IsEdgeLabelVisible;
            typedData.IsSourceLabelVisible = IsSourceLabelVisible;
            typedData.IsTargetLabelVisible = IsTargetLabelVisible;
            typedData.WaypointsAsString = WaypointsAsString;
            typedData.EdgeLabelX = EdgeLabelX;
            typedData.EdgeLabelY = EdgeLabelY;
            typedData.SourceLabelX = SourceLabelX;
            typedData.SourceLabelY = SourceLabelY;
            typedData.TargetLabelX = TargetLabelX;
            typedData.TargetLabelY = TargetLabelY;
            typedData.SourceLabelAnchor = SourceLabelAnchor;
            typedData.TargetLabelAnchor = TargetLabelAnchor;
            typedData.EdgeLabelAnchor = EdgeLabelAnchor;
            typedData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            typedData.Name = Name;
            typedData.StereoTypeId = StereoTypeId;
            typedData.SourceNodeId = SourceNodeId;
            typedData.TargetNodeId = TargetNodeId;
            typedData.ContextActorRelationship = ContextActorRelationship != null ? ContextActorRelationship.GetViewData<ContextActorRelationshipViewData>() : null;
            typedData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            typedData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }

        /// <summary>
        /// Yields each non-null id in the order edge, stereotype, source node, target node; with
        /// only EntityId and TargetNodeId set, the sequence holds two items. As an iterator, it
        /// reads the properties when enumerated, not when called, and equal ids are not merged.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (SourceNodeId != null)
            {
                yield return SourceNodeId;
            }
            if (TargetNodeId != null)
            {
                yield return TargetNodeId;
            }
        }

        /// <summary>
        /// The setter is private, so this child is filled only by CopyFromViewData or by AddChild
        /// under the name "LinkEdgeLabelView".
        /// </summary>
        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get
            {
                return _linkEdgeLabelView;
            }
            private set
            {
                if (ReferenceEquals(_linkEdgeLabelView, value))
                {
                    return;
                }
                _linkEdgeLabelView = value;
                if (_linkEdgeLabelView != null)
                {
                    _linkEdgeLabelView.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged("LinkEdgeLabelView");
            }
        }

        private void ValidateLinkEdgeLabelView()
        {
            const string errorText = default(string);
            SetValidationError("LinkEdgeLabelView", errorText);
        }
    }
}
// NAMESPACE_SECTION_END
