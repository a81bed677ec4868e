/*
 * Holds the editable state of an association link between two classes and keeps it in step with a
 * ClassAssociationLinkSingleSemanticViewData. CopyFromViewData fills the properties through their
 * setters, and CopyToViewData writes most of them back. Most setters store the value, call
 * Validate, and then raise a property-changed notification, so listeners see the validation state
 * for the new value. The navigability flags are derived: setting a property or attribute id on one
 * end recomputes that end's flag. GetObservedEntityIds reports every id currently set, so the base
 * class can watch those entities.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// ViewModel for ClassAssociationLinkSingleSemanticViewData.
    /// </summary>
    [ViewModel(typeof(ClassAssociationLinkSingleSemanticViewData))]
    public class ClassAssociationLinkSingleSemanticViewModel : ValidatingViewModel
    {
        /// <summary>
        /// True when the first end has a property id or an attribute id. SetFirstIsNavigable keeps
        /// it current, and nothing else in this class writes it. Unlike most setters it does not
        /// call Validate, and it notifies only when the value actually flips.
        /// </summary>
        public bool FirstIsNavigable
        {
            get { return _firstIsNavigable; }
            set
            {
                if (_firstIsNavigable != value)
                {
                    _firstIsNavigable = value;
                    FirePropertyChanged("FirstIsNavigable");
                }
            }
        }

        /// <summary>
        /// Mirror of FirstIsNavigable for the second end, recomputed by SetSecondIsNavigable
        /// whenever SecondPropertyId or SecondAttributeId is assigned.
        /// </summary>
        public bool SecondIsNavigable
        {
            get { return _secondIsNavigable; }
            set
            {
                if (_secondIsNavigable != value)
                {
                    _secondIsNavigable = value;
                    FirePropertyChanged("SecondIsNavigable");
                }
            }
        }


        /// <summary>
        /// Strings are compared by value, so assigning an equal string neither validates nor
        /// notifies. A change runs the full Validate before FirePropertyChanged, so handlers
        /// already see the errors for the new name.
        /// </summary>
        public string AssociationName
        {
            get { return _associationName; }
            set
            {
                if (_associationName != value)
                {
                    // ReSharper disable once UnusedVariable
                    string oldValue = _associationName;
                    _associationName = value;
                    Validate();
                    FirePropertyChanged("AssociationName");
                }
            }
        }


        /// <summary>
        /// get the name of the stereotype
        /// </summary>
        public string StereoTypeName
        {
            // Only this assembly can write it, and it is not copied back in CopyToViewData, so the
            // stereotype name flows in from the view data only. No Validate call is made here.
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        /// <summary>
        /// get or set the id of the package
        /// </summary>
        public EntityId ParentId
        {
            get { return _parentId; }
            set
            {
                // Unlike the string setters, the value is stored and validated on every
                // assignment, even an unchanged one; only the notification is conditional.
                EntityId oldValue = _parentId;
                _parentId = value;
                // The base class's owner id is kept identical to the parent id, so changing the
                // parent also changes what the view model reports as its owner.
                OwnerEntityId = value;
                Validate();
                // Notification happens when the id goes from null to set, or when an existing id
                // differs from the new one ignoring version. Example: replacing an id with the
                // same entity at a newer version stores the new object but raises no ParentId
                // change, and null to null raises nothing.
                if ((oldValue == null && _parentId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_parentId)))
                {
                    FirePropertyChanged("ParentId");
                }
            }
        }
        /// <summary>
        /// get or set the id of the first class 
        /// </summary>
        public EntityId FirstClassId
        {
            get { return _firstClassId; }
            set
            {
                // Same pattern as ParentId: the new id is always stored and validated, while the
                // change event fires only for a different entity, ignoring version.
                EntityId oldValue = _firstClassId;
                _firstClassId = value;
                Validate();
                if ((oldValue == null && _firstClassId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_firstClassId)))
                {
                    FirePropertyChanged("FirstClassId");
                }
            }
        }
        /// <summary>
        /// get or set the id of the second class 
        /// </summary>
        public EntityId SecondClassId
        {
            get { return _secondClassId; }
            set
            {
                EntityId oldValue = _secondClassId;
                _secondClassId = value;
                Validate();
                if ((oldValue == null && _secondClassId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_secondClassId)))
                {
                    FirePropertyChanged("SecondClassId");
                }
            }
        }
        /// <summary>
        /// get the id of the stereotype 
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // Follows the same version-insensitive notification rule as the other ids but
                // skips Validate, and like StereoTypeName it is internal-set and never written
                // back to the view data.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Runs one check per property in a fixed order. Every check passes a null message for its
        /// property name. Almost every setter calls this, so a single assignment re-runs all
        /// checks, not just the one for the changed property.
        /// </summary>
        protected override void Validate()
        {
            ValidateFirstIsNavigable();
            ValidateSecondIsNavigable();
            ValidateAssociationName();
            ValidateStereoTypeName();
            ValidateParentId();
            ValidateFirstClassId();
            ValidateSecondClassId();
            ValidateStereoTypeId();
            ValidateFirstCardinality();
            ValidateSecondCardinality();
            ValidateFirstRoleName();
            ValidateSecondRoleName();
            ValidateFirstPropertyId();
            ValidateSecondPropertyId();
            ValidateFirstAttributeId();
            ValidateSecondAttributeId();
            ValidateIsQueryOnly();
        }

        private void ValidateAssociationName()
        {
            string message = null;
            SetValidationError("AssociationName", message);
        }

        private void ValidateStereoTypeName()
        {
            string message = null;
            SetValidationError("StereoTypeName", message);
        }
        private void ValidateParentId()
        {
            string message = null;
            SetValidationError("ParentId", message);
        }
        private void ValidateFirstClassId()
        {
            string message = null;
            SetValidationError("FirstClassId", message);
        }
        private void ValidateSecondClassId()
        {
            string message = null;
            SetValidationError("SecondClassId", message);
        }
        private void ValidateStereoTypeId()
        {
            string message = null;
            SetValidationError("StereoTypeId", message);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // A direct cast, so passing any other ViewData type throws InvalidCastException before
            // any property is touched.
            ClassAssociationLinkSingleSemanticViewData data = (ClassAssociationLinkSingleSemanticViewData)viewData;
            // Assigning through the setters, not the fields, means each changed value triggers
            // Validate and its change notification. A full copy can therefore run Validate many
            // times.
            AssociationName = data.AssociationName;
            StereoTypeName = data.StereoTypeName;
            ParentId = data.ParentId;
            FirstClassId = data.FirstClassId;
            SecondClassId = data.SecondClassId;
            StereoTypeId = data.StereoTypeId;
            // The navigability flags are not read from the view data; these four id assignments
            // recompute FirstIsNavigable and SecondIsNavigable as a side effect.
            FirstPropertyId = data.FirstPropertyId;
            SecondPropertyId = data.SecondPropertyId;
            FirstAttributeId = data.FirstAttributeId;
            SecondAttributeId = data.SecondAttributeId;
            IsQueryOnly = data.IsQueryOnly;
            FirstCardinality = data.FirstCardinality;
            SecondCardinality = data.SecondCardinality;
            FirstRoleName = data.FirstRoleName;
            SecondRoleName = data.SecondRoleName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back everything except StereoTypeName, StereoTypeId and the two navigability
            // flags. The flags are derived from the ids, and the stereotype values are only ever
            // read in.
            ClassAssociationLinkSingleSemanticViewData data = (ClassAssociationLinkSingleSemanticViewData)viewData;
            data.AssociationName = AssociationName;
            data.ParentId = ParentId;
            data.FirstClassId = FirstClassId;
            data.SecondClassId = SecondClassId;
            data.FirstPropertyId = FirstPropertyId;
            data.SecondPropertyId = SecondPropertyId;
            data.FirstAttributeId = FirstAttributeId;
            data.SecondAttributeId = SecondAttributeId;
            data.FirstCardinality = FirstCardinality;
            data.SecondCardinality = SecondCardinality;
            data.FirstRoleName = FirstRoleName;
            data.SecondRoleName = SecondRoleName;
            data.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// An iterator, so nothing is evaluated until enumerated, and each enumeration reads the
        /// current values. Null ids are skipped. Example: with only EntityId, ParentId and
        /// FirstClassId set, it yields exactly those three ids in that order.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // EntityId is the base class's own id, listed first so the view model also observes
            // the link entity itself.
            if (EntityId != null) yield return EntityId;
            if (ParentId != null) yield return ParentId;
            if (FirstClassId != null) yield return FirstClassId;
            if (SecondClassId != null) yield return SecondClassId;
            if (StereoTypeId != null) yield return StereoTypeId;
            if (FirstPropertyId != null) yield return FirstPropertyId;
            if (SecondPropertyId != null) yield return SecondPropertyId;
            if (FirstAttributeId != null) yield return FirstAttributeId;
            if (SecondAttributeId != null) yield return SecondAttributeId;
        }

        /// <summary>
        /// Cardinality is kept as a free-form string and is not parsed or range-checked here. Like
        /// the other string properties, it validates and notifies only when the text changes.
        /// </summary>
        public string FirstCardinality
        {
            get { return _firstCardinality; }
            set
            {
                if (_firstCardinality != value)
                {
                    // ReSharper disable once UnusedVariable
                    string oldValue = _firstCardinality;
                    _firstCardinality = value;
                    Validate();
                    FirePropertyChanged("FirstCardinality");
                }
            }
        }
        public string SecondCardinality
        {
            get { return _secondCardinality; }
            set
            {
                if (_secondCardinality != value)
                {
                    // ReSharper disable once UnusedVariable
                    string oldValue = _secondCardinality;
                    _secondCardinality = value;
                    Validate();
                    FirePropertyChanged("SecondCardinality");
                }
            }
        }
        public string FirstRoleName
        {
            get { return _firstRoleName; }
            set
            {
                if (_firstRoleName != value)
                {
                    // ReSharper disable once UnusedVariable
                    string oldValue = _firstRoleName;
                    _firstRoleName = value;
                    Validate();
                    FirePropertyChanged("FirstRoleName");
                }
            }
        }
        public string SecondRoleName
        {
            get { return _secondRoleName; }
            set
            {
                if (_secondRoleName != value)
                {
                    // ReSharper disable once UnusedVariable
                    string oldValue = _secondRoleName;
                    _secondRoleName = value;
                    Validate();
                    FirePropertyChanged("SecondRoleName");
                }
            }
        }
        public EntityId FirstPropertyId
        {
            get { return _firstPropertyId; }
            set
            {
                // Recompute the navigability flag before validating and notifying. A
                // FirstIsNavigable change event therefore fires before the FirstPropertyId event,
                // and both run even if the property id's own notification is suppressed.
                EntityId oldValue = _firstPropertyId;
                _firstPropertyId = value;
                SetFirstIsNavigable();
                Validate();
                if ((oldValue == null && _firstPropertyId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_firstPropertyId)))
                {
                    FirePropertyChanged("FirstPropertyId");
                }
            }
        }
        public EntityId SecondPropertyId
        {
            get { return _secondPropertyId; }
            set
            {
                // Second-end counterpart of FirstPropertyId, with the same order: recompute
                // SecondIsNavigable, validate, then notify if the entity changed.
                EntityId oldValue = _secondPropertyId;
                _secondPropertyId = value;
                SetSecondIsNavigable();
                Validate();
                if ((oldValue == null && _secondPropertyId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_secondPropertyId)))
                {
                    FirePropertyChanged("SecondPropertyId");
                }
            }
        }
        public EntityId FirstAttributeId
        {
            get { return _firstAttributeId; }
            set
            {
                // An attribute id makes the first end navigable just as a property id does, so
                // either setter can turn FirstIsNavigable on or off.
                EntityId oldValue = _firstAttributeId;
                _firstAttributeId = value;
                SetFirstIsNavigable();
                Validate();
                if ((oldValue == null && _firstAttributeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_firstAttributeId)))
                {
                    FirePropertyChanged("FirstAttributeId");
                }
            }
        }
        public EntityId SecondAttributeId
        {
            get { return _secondAttributeId; }
            set
            {
                // Second-end counterpart of FirstAttributeId, also feeding SecondIsNavigable.
                EntityId oldValue = _secondAttributeId;
                _secondAttributeId = value;
                SetSecondIsNavigable();
                Validate();
                if ((oldValue == null && _secondAttributeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_secondAttributeId)))
                {
                    FirePropertyChanged("SecondAttributeId");
                }
            }
        }
        /// <summary>
        /// An end is navigable when at least one of its two ids is set. Example: with
        /// FirstAttributeId set and FirstPropertyId then set to null, the flag stays true; it
        /// becomes false only once both ids are null.
        /// </summary>
        private void SetFirstIsNavigable()
        {
            FirstIsNavigable = FirstAttributeId != null || FirstPropertyId != null;
        }
        private void SetSecondIsNavigable()
        {
            SecondIsNavigable = SecondAttributeId != null || SecondPropertyId != null;
        }

        /// <summary>
        /// Each of these per-property checks sends a null message under its own property name,
        /// which is the key SetValidationError receives.
        /// </summary>
        private void ValidateFirstCardinality()
        {
            string message = null;
            SetValidationError("FirstCardinality", message);
        }
        private void ValidateSecondCardinality()
        {
            string message = null;
            SetValidationError("SecondCardinality", message);
        }
        private void ValidateFirstRoleName()
        {
            string message = null;
            SetValidationError("FirstRoleName", message);
        }
        private void ValidateSecondRoleName()
        {
            string message = null;
            SetValidationError("SecondRoleName", message);
        }
        private void ValidateFirstPropertyId()
        {
            string message = null;
            SetValidationError("FirstPropertyId", message);
        }
        private void ValidateSecondPropertyId()
        {
            string message = null;
            SetValidationError("SecondPropertyId", message);
        }
        private void ValidateFirstAttributeId()
        {
            string message = null;
            SetValidationError("FirstAttributeId", message);
        }
        private void ValidateSecondAttributeId()
        {
            string message = null;
            SetValidationError("SecondAttributeId", message);
        }
        private void ValidateFirstIsNavigable()
        {
            string message = null;
            SetValidationError("FirstIsNavigable", message);
        }

        private void ValidateSecondIsNavigable()
        {
            string message = null;
            SetValidationError("SecondIsNavigable", message);
        }


        /// <summary>
        /// Backing fields for the properties above. Every write to them should go through the
        /// setters so that validation, change notifications and the derived navigability flags stay
        /// consistent.
        /// </summary>
        private string _associationName;
        private string _stereoTypeName;
        private EntityId _parentId;
        private EntityId _firstClassId;
        private EntityId _secondClassId;
        private EntityId _stereoTypeId;
        private bool _firstIsNavigable;
        private bool _secondIsNavigable;
        private string _firstCardinality;
        private string _secondCardinality;
        private string _firstRoleName;
        private string _secondRoleName;
        private EntityId _firstPropertyId;
        private EntityId _secondPropertyId;
        private EntityId _firstAttributeId;
        private EntityId _secondAttributeId;
        private bool _isQueryOnly;

        /// <summary>
        /// Fields keep their defaults, so every id and string starts null and both ends start
        /// non-navigable until ids are assigned.
        /// </summary>
        public ClassAssociationLinkSingleSemanticViewModel()
        {
        }

        /// <summary>
        /// Copied both to and from the view data. A change runs Validate before raising its
        /// notification, the same as the string properties.
        /// </summary>
        public bool IsQueryOnly
        {
            get
            {
                return _isQueryOnly;
            }
            set
            {
                if (_isQueryOnly != value)
                {
                    // ReSharper disable once UnusedVariable
                    bool oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        /// <summary>
        /// Last check run by Validate; it passes a null message under the IsQueryOnly name, like
        /// every other per-property check here.
        /// </summary>
        private void ValidateIsQueryOnly()
        {
            string message = null;
            SetValidationError("IsQueryOnly", message);
        }
    }
}
