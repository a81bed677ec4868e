/*
 * Holds the diagram-side state of an extends link drawing: its waypoints as a string, the edge
 * join kind, the stereotype name and id, and the id of the underlying class extends relationship.
 * Data enters through CopyFromViewData, which assigns each property via its setter, and leaves
 * through CopyToViewData, which writes back everything except the stereotype name. String and enum
 * properties notify only on a real change, while the id properties store unconditionally and
 * notify when the id changes ignoring version. GetObservedEntityIds exposes the own, stereotype
 * and relationship ids.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    using Ixtevo.RiaFramework.RiaViewData;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    [ViewModel(typeof(ClassDiagramClassExtendsRelationshipLinkSimpleViewData))]
    public class ClassDiagramClassExtendsRelationshipLinkSimpleViewModel : ValidatingViewModel
    {
        public ClassDiagramClassExtendsRelationshipLinkSimpleViewModel()
        {
        }


        private string _stereoTypeName;
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private string _waypointsAsString;
        /// <summary>
        /// Route of the edge held as a single string; any non-equal string, null included, runs
        /// Validate and raises the change event, and no parsing happens here.
        /// </summary>
        public string WaypointsAsString
        {
            get { return _waypointsAsString; }
            set
            {
                if (_waypointsAsString != value)
                {
                    var oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    this.FirePropertyChanged("WaypointsAsString");
                }
            }
        }

        private EdgeJoinKind _currentEdgeJoinKind;
        /// <summary>
        /// EdgeJoinKind is compared by value, so assigning the same kind twice does nothing.
        /// </summary>
        public EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            set
            {
                if (_currentEdgeJoinKind != value)
                {
                    var oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    this.FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }


        private EntityId _stereoTypeId;
        /// <summary>
        /// Public setter that runs Validate on every assignment and notifies only when the id
        /// changes ignoring version; CopyToViewData also writes it back.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId) == false))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }


        private EntityId _classExtendsRelationshipId;
        /// <summary>
        /// The setter is private, so only CopyFromViewData assigns it, yet CopyToViewData copies it
        /// back, so the value returns to the view data as it was loaded. Assignment skips Validate.
        /// </summary>
        public EntityId ClassExtendsRelationshipId
        {
            get { return _classExtendsRelationshipId; }
            private set
            {
                var oldValue = _classExtendsRelationshipId;
                _classExtendsRelationshipId = value;
                // Null to non-null notifies and two nulls do not; otherwise the old id's
                // EqualsIgnoreVersion result against the new id decides.
                if ((oldValue == null && _classExtendsRelationshipId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_classExtendsRelationshipId) == false))
                {
                    this.FirePropertyChanged("ClassExtendsRelationshipId");
                }
            }
        }

        /// <summary>
        /// Validate both own and children.
        /// </summary>
        protected override void Validate()
        {
            // Each validator sends a null message under its property name, so every property ends
            // up without an error message.
            ValidateStereoTypeName();
            ValidateWaypointsAsString();
            ValidateCurrentEdgeJoinKind();
            ValidateStereoTypeId();
            ValidateClassExtendsRelationshipId();
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateWaypointsAsString()
        {
            string errorMessage = null;
            SetValidationError("WaypointsAsString", errorMessage);
        }

        private void ValidateCurrentEdgeJoinKind()
        {
            string errorMessage = null;
            SetValidationError("CurrentEdgeJoinKind", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }

        private void ValidateClassExtendsRelationshipId()
        {
            string errorMessage = null;
            SetValidationError("ClassExtendsRelationshipId", errorMessage);
        }


        /// <summary>
        /// Assigns through the setters, so change events fire in this order, StereoTypeName first
        /// and ClassExtendsRelationshipId last; the waypoint, join kind and stereotype id setters
        /// run Validate along the way.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassDiagramClassExtendsRelationshipLinkSimpleViewData)viewData;
            StereoTypeName = data.StereoTypeName;
            WaypointsAsString = data.WaypointsAsString;
            CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
            StereoTypeId = data.StereoTypeId;
            ClassExtendsRelationshipId = data.ClassExtendsRelationshipId;
        }

        /// <summary>
        /// ViewData may not be in final editable state - this method should copy from view-model to view-data.
        /// Implement according to changes of ViewData in CopyFromViewData"/>
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back four properties; StereoTypeName is the only one taken from the view data
            // and never returned.
            var data = (ClassDiagramClassExtendsRelationshipLinkSimpleViewData)viewData;
            data.WaypointsAsString = WaypointsAsString;
            data.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            data.StereoTypeId = StereoTypeId;
            data.ClassExtendsRelationshipId = ClassExtendsRelationshipId;
        }

        /// <summary>
        /// Yields the own EntityId, then StereoTypeId, then ClassExtendsRelationshipId, each only
        /// when non-null; the waypoints and join kind are not entity ids and are not yielded.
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
            if (ClassExtendsRelationshipId != null)
            {
                yield return ClassExtendsRelationshipId;
            }
        }

    }
}
