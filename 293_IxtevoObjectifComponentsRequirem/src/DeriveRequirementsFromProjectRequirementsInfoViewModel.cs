/*
 * Holds the options for deriving requirements from another project: three flags, a source project,
 * a source query, a list of source requirement ids and a target package. Values arrive from the
 * matching view data through CopyFromViewData and go back through CopyToViewData, and both
 * directions go through the public properties. A setter that accepts a value re-runs the whole
 * Validate pass before it raises its change notification, so listeners see validation state that
 * already reflects the new value. GetObservedEntityIds hands the base class the ids this model
 * refers to.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Coherent view values and operations for entity type DeriveRequirementsFromProjectRequirementsInfoViewData. 
    /// </summary>
    [ViewModel(typeof(DeriveRequirementsFromProjectRequirementsInfoViewData))]
    public class DeriveRequirementsFromProjectRequirementsInfoViewModel : ValidatingViewModel 
    {
        /// <summary>
        /// Backing fields for the properties below. Writing a field directly skips both the
        /// Validate pass and the change notification that the property setters perform.
        /// </summary>
        private bool _createAttachments;
        private bool _createRequirementsHierarchically;
        private bool _createTestCases;
        private EntityId _sourceProjectId;
        private EntityId _sourceQueryId;
        private List<EntityId> _sourceRequirementIds;
        private EntityId _targetPackageId;

        /// <summary>
        /// See <see cref="DeriveRequirementsFromProjectRequirementsInfoViewData.CreateAttachments"/>
        /// </summary>
        public bool CreateAttachments
        {
            get { return _createAttachments; }
            set
            {
                // Flags are compared by value, so assigning the value already held does nothing:
                // no validation and no event.
                if (_createAttachments != value)
                {
                    var oldCreateAttachments = _createAttachments;
                    _createAttachments = value;
                    // Validate rechecks all seven properties, not only this one, every time any
                    // one of them changes.
                    Validate();
                    FirePropertyChanged("CreateAttachments");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="DeriveRequirementsFromProjectRequirementsInfoViewData.CreateRequirementsHierarchically"/>
        /// </summary>
        public bool CreateRequirementsHierarchically
        {
            get { return _createRequirementsHierarchically; }
            set
            {
                if (_createRequirementsHierarchically != value)
                {
                    var oldCreateRequirementsHierarchically = _createRequirementsHierarchically;
                    _createRequirementsHierarchically = value;
                    Validate();
                    FirePropertyChanged("CreateRequirementsHierarchically");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="DeriveRequirementsFromProjectRequirementsInfoViewData.CreateTestCases"/>
        /// </summary>
        public bool CreateTestCases
        {
            get { return _createTestCases; }
            set
            {
                if (_createTestCases != value)
                {
                    var oldCreateTestCases = _createTestCases;
                    _createTestCases = value;
                    Validate();
                    FirePropertyChanged("CreateTestCases");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="DeriveRequirementsFromProjectRequirementsInfoViewData.SourceProjectId"/>
        /// </summary>
        public EntityId SourceProjectId
        {
            get { return _sourceProjectId; }
            set
            {
                // The EntityId setters work differently from the flag and list setters. The value
                // is always stored and Validate always runs, even when the same reference is
                // assigned again. Only the notification depends on a change.
                var oldSourceProjectId = _sourceProjectId;
                _sourceProjectId = value;
                Validate();
                // The notification fires when the id goes from null to non-null, or when a
                // non-null old id is not matched by EqualsIgnoreVersion against the new one.
                // Traced: null to null raises nothing, and null to an id raises the event. An id
                // replaced by one that EqualsIgnoreVersion accepts is stored and validated
                // silently, so code that needs the exact new instance must read the property and
                // not wait for an event.
                if (oldSourceProjectId == null && _sourceProjectId != null || oldSourceProjectId != null && !oldSourceProjectId.EqualsIgnoreVersion(_sourceProjectId))
                {
                    FirePropertyChanged("SourceProjectId");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="DeriveRequirementsFromProjectRequirementsInfoViewData.SourceQueryId"/>
        /// </summary>
        public EntityId SourceQueryId
        {
            get { return _sourceQueryId; }
            set
            {
                var oldSourceQueryId = _sourceQueryId;
                _sourceQueryId = value;
                Validate();
                if (oldSourceQueryId == null && _sourceQueryId != null || oldSourceQueryId != null && !oldSourceQueryId.EqualsIgnoreVersion(_sourceQueryId))
                {
                    FirePropertyChanged("SourceQueryId");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="DeriveRequirementsFromProjectRequirementsInfoViewData.SourceRequirementIds"/>
        /// </summary>
        public List<EntityId> SourceRequirementIds
        {
            get { return _sourceRequirementIds; }
            set
            {
                // Lists are compared by reference. Adding to or removing from the current list and
                // then assigning the same instance back counts as no change, so neither Validate
                // nor the notification runs. Assign a new list instance when the change must be
                // seen.
                if (_sourceRequirementIds != value)
                {
                    var oldSourceRequirementIds = _sourceRequirementIds;
                    _sourceRequirementIds = value;
                    Validate();
                    FirePropertyChanged("SourceRequirementIds");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="DeriveRequirementsFromProjectRequirementsInfoViewData.TargetPackageId"/>
        /// </summary>
        public EntityId TargetPackageId
        {
            get { return _targetPackageId; }
            set
            {
                var oldTargetPackageId = _targetPackageId;
                _targetPackageId = value;
                Validate();
                // This follows the same rule as SourceProjectId. TargetPackageId is also one of
                // the ids that GetObservedEntityIds yields, so changing it changes that sequence.
                if (oldTargetPackageId == null && _targetPackageId != null || oldTargetPackageId != null && !oldTargetPackageId.EqualsIgnoreVersion(_targetPackageId))
                {
                    FirePropertyChanged("TargetPackageId");
                }
            }
        }
        

        /// Constructor for the <see cref="DeriveRequirementsFromProjectRequirementsInfoViewData"/> entity type.
        public DeriveRequirementsFromProjectRequirementsInfoViewModel() 
        {
        }

        /// <summary>
        /// Copies the properties of the specified view data to this ViewModel.
        /// </summary>
        /// <param name="viewData"></param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if another ViewData type is passed, and a null
            // viewData fails at the first property read. Example: copying into a fresh model from
            // data whose flags are all false and whose list and ids are all null leaves the flags
            // and the list unchanged. It still runs Validate three times, once for each id setter,
            // and raises no events.
            var castViewData = (DeriveRequirementsFromProjectRequirementsInfoViewData)viewData;
            CreateRequirementsHierarchically = castViewData.CreateRequirementsHierarchically;
            CreateAttachments = castViewData.CreateAttachments;
            CreateTestCases = castViewData.CreateTestCases;
            SourceProjectId = castViewData.SourceProjectId;
            SourceRequirementIds = castViewData.SourceRequirementIds;
            TargetPackageId = castViewData.TargetPackageId;
            SourceQueryId = castViewData.SourceQueryId;

        }

        /// <summary>
        /// Copies the properties of this ViewModel to the specified view data.
        /// </summary>
        /// <param name="viewData"></param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes all seven values back to the view data. The list instance held here is what
            // gets passed to the view data's setter.
            var castViewData = (DeriveRequirementsFromProjectRequirementsInfoViewData)viewData;
            castViewData.CreateRequirementsHierarchically = CreateRequirementsHierarchically;
            castViewData.CreateAttachments = CreateAttachments;
            castViewData.CreateTestCases = CreateTestCases;
            castViewData.SourceProjectId = SourceProjectId;
            castViewData.SourceRequirementIds = SourceRequirementIds;
            castViewData.SourceQueryId = SourceQueryId;
            castViewData.TargetPackageId = TargetPackageId;
        }

        /// <summary>
        /// Returns the EntityIds of all entities that are observed by this ViewModel.
        /// </summary>
        /// <returns>The EntityIds of all entities that are observed by this ViewModel.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields in a fixed order: the model's own EntityId, then the source project, target
            // package and source query, skipping any that are null. Example: with only EntityId
            // and TargetPackageId set, it yields two ids. Entries of SourceRequirementIds never
            // appear in this sequence.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (SourceProjectId != null)
            {
                yield return SourceProjectId;
            }
            if (TargetPackageId != null)
            {
                yield return TargetPackageId;
            }
            if (SourceQueryId != null)
            {
                yield return SourceQueryId;
            }
        }
        
        /// <summary>
        /// Check validation of values of this ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // Runs every per-property check in this order on each call, whichever property
            // triggered it. The order differs from the order the fields are declared in.
            ValidateCreateRequirementsHierarchically();
            ValidateCreateAttachments();
            ValidateCreateTestCases();
            ValidateSourceProjectId();
            ValidateSourceRequirementIds();
            ValidateTargetPackageId();
            ValidateSourceQueryId();

        }

        /// <summary>
        /// Each check starts with a null message and passes the message it ends with to
        /// SetValidationError under the property's own name.
        /// </summary>
        private void ValidateCreateAttachments()
        {
            string errorMessage = null;

            SetValidationError("CreateAttachments", errorMessage);
        }
        private void ValidateCreateRequirementsHierarchically()
        {
            string errorMessage = null;

            SetValidationError("CreateRequirementsHierarchically", errorMessage);
        }
        private void ValidateCreateTestCases()
        {
            string errorMessage = null;

            SetValidationError("CreateTestCases", errorMessage);
        }
        private void ValidateSourceProjectId()
        {
            string errorMessage = null;

            SetValidationError("SourceProjectId", errorMessage);
        }
        private void ValidateSourceQueryId()
        {
            string errorMessage = null;

            SetValidationError("SourceQueryId", errorMessage);
        }
        private void ValidateSourceRequirementIds()
        {
            string errorMessage = null;

            SetValidationError("SourceRequirementIds", errorMessage);
        }
        private void ValidateTargetPackageId()
        {
            string errorMessage = null;

            SetValidationError("TargetPackageId", errorMessage);
        }
    }
}
