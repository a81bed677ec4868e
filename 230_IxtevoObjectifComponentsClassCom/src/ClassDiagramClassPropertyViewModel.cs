/*
 * Holds the editable state of one class property on a class diagram and moves it to and from a
 * ClassDiagramClassPropertyViewData. CopyFromViewData fills the properties through their own
 * setters, so each assignment reruns Validate and may raise a change notification. CopyToViewData
 * writes the edited values back. String properties notify only when the text differs, and EntityId
 * properties notify only when the id differs ignoring version. GetObservedEntityIds lists the
 * non-null ids to watch, and BuildCopy makes a new instance initialised with the same entity and
 * owner ids.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    [ViewModel(typeof (ClassDiagramClassPropertyViewData))]
	public class ClassDiagramClassPropertyViewModel : ValidatingViewModel
	{
	    #region public properties

        private string _typeName;
	    /// <summary>
	    /// Only code in the same assembly can set this. Unlike the other properties, its setter
	    /// does not call Validate. It raises TypeName only when the new string differs by value.
	    /// </summary>
	    public string TypeName
	    {
	        get { return _typeName; }
	        internal set
	        {
	            if (_typeName != value)
	            {
	                _typeName = value;
	                FirePropertyChanged("TypeName");
	            }
	        }
	    }
        

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // The comparison is by string value, so assigning the same text again triggers
                // neither validation nor a notification. Changing between null and an empty string
                // counts as a change.
                if (_name != value)
                {
                    String previousValue = _name;

                    _name = value;
                    // Validation runs before the notification, so handlers of the Name change see
                    // the errors Validate has just set.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private EntityId _typeId;
        public EntityId TypeId
        {
            get { return _typeId; }
            set
            {
                // Unlike the string setters, this one overwrites the field and runs Validate on
                // every assignment. Only the notification is conditional.
                EntityId previousValue = _typeId;

                _typeId = value;
                Validate();

                // Going from null to an id fires, and null to null does not. An id replaced by one
                // that EqualsIgnoreVersion reports as equal updates the field but raises nothing.
                if ((previousValue == null && _typeId != null) || (previousValue != null && (previousValue.EqualsIgnoreVersion(_typeId) == false)))
                {
                    FirePropertyChanged("TypeId");
                }
            }
        }
        

        #endregion


	    #region protected methods

        /// <summary>
        /// Runs every per-property check in turn. Each setter that validates calls this method, so
        /// changing one property refreshes the error state of all nine properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateTypeName();
            ValidateName();
            ValidateTypeId();
            ValidateTechnicalName();
            ValidateIntermediaryId();
            ValidateImplementedContainerAggregationId();
            ValidateImplementedPartAggregationId();
            ValidateImplementedSecondAssociationId();
            ValidateImplementedFirstAssociationId();
        }

        /// <summary>
        /// Each of these checks passes its local error, which is null on every path here, to
        /// SetValidationError under the property's own name.
        /// </summary>
        private void ValidateTypeName()
        {
            string error = null;
            SetValidationError("TypeName", error);
        }

        private void ValidateName()
        {
            string error = null;

            SetValidationError("Name", error);
        }

        private void ValidateTypeId()
        {
            string error = null;

            SetValidationError("TypeId", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
	    {
	        // The cast throws InvalidCastException for any ViewData of another type. Each
	        // assignment below goes through a setter, so one call can run Validate several times
	        // and fire several notifications.
	        ClassDiagramClassPropertyViewData data = (ClassDiagramClassPropertyViewData) viewData;

	        Name = data.Name;
	        TypeId = data.TypeId;
	        TypeName = data.TypeName;
	        TechnicalName = data.TechnicalName;
	        IntermediaryId = data.IntermediaryId;
	        ImplementedContainerAggregationId = data.ImplementedContainerAggregationId;
	        ImplementedPartAggregationId = data.ImplementedPartAggregationId;
	        ImplementedSecondAssociationId = data.ImplementedSecondAssociationId;
	        ImplementedFirstAssociationId = data.ImplementedFirstAssociationId;
	    }

	    protected override void CopyToViewData(ViewData viewData)
        {
            // Overwrites the fields of the given view data with the current values. It uses the
            // same cast as CopyFromViewData.
            ClassDiagramClassPropertyViewData data = (ClassDiagramClassPropertyViewData)viewData;

            data.Name = Name;
            data.TypeId = TypeId;
            data.TechnicalName = TechnicalName;
            data.ImplementedContainerAggregationId = ImplementedContainerAggregationId;
            data.ImplementedPartAggregationId = ImplementedPartAggregationId;
            data.ImplementedSecondAssociationId = ImplementedSecondAssociationId;
            data.ImplementedFirstAssociationId = ImplementedFirstAssociationId;
            data.IntermediaryId = IntermediaryId;
        }

        /// <summary>
        /// This is a lazy iterator: the properties are read when the caller enumerates, not when
        /// the method is called, and null ids are skipped. For example, with only EntityId and
        /// TypeId set, it yields those two ids in that order. IntermediaryId is a string, so it is
        /// never part of this sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (TypeId != null)
            {
                yield return TypeId;
            }



            if (ImplementedContainerAggregationId != null)
            {
                yield return ImplementedContainerAggregationId;
            }

            if (ImplementedPartAggregationId != null)
            {
                yield return ImplementedPartAggregationId;
            }

            if (ImplementedSecondAssociationId != null)
            {
                yield return ImplementedSecondAssociationId;
            }

            if (ImplementedFirstAssociationId != null)
            {
                yield return ImplementedFirstAssociationId;
            }
        }
	    #endregion 

        private string _technicalName;
        /// <summary>
        /// Follows the Name pattern: it checks for a change, then runs Validate, then raises the
        /// notification.
        /// </summary>
        public string TechnicalName
        {
            get
            {
                return _technicalName;
            }

            set
            {
                if (_technicalName != value)
                {
                    String previousValue = _technicalName;

                    _technicalName = value;
                    Validate();
                    FirePropertyChanged("TechnicalName");
                }
            }
        }

        private void ValidateTechnicalName()
        {
            string error = null;

            SetValidationError("TechnicalName", error);
        }

        private string _intermediaryId;
        /// <summary>
        /// The constructor gives this a fresh GUID string, so each new instance starts with its own
        /// value until BuildCopy or CopyFromViewData overwrites it.
        /// </summary>
        public string IntermediaryId
        {
            get
            {
                return _intermediaryId;
            }

            set
            {
                if (_intermediaryId != value)
                {
                    String previousValue = _intermediaryId;

                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged("IntermediaryId");
                }
            }
        }

        private void ValidateIntermediaryId()
        {
            string error = null;

            SetValidationError("IntermediaryId", error);
        }

        public ClassDiagramClassPropertyViewModel(){
            // Because this goes through the setter, construction already runs Validate and raises
            // IntermediaryId.
            IntermediaryId = Guid.NewGuid().ToString();
        }

        public ClassDiagramClassPropertyViewModel BuildCopy()
        {
            // The clone is initialised with the same EntityId and OwnerEntityId. Only the five
            // properties below are carried over, and the four Implemented...Id properties keep
            // their defaults on the clone.
            var clone = new ClassDiagramClassPropertyViewModel();
            clone.Init(EntityId, OwnerEntityId);

            // Replaces the GUID that the clone's constructor generated, so the copy has the same
            // IntermediaryId as this instance.
            clone.IntermediaryId = IntermediaryId;
            clone.Name = Name;
            clone.TechnicalName = TechnicalName;
            clone.TypeName = TypeName;
            clone.TypeId = TypeId;

            return clone;
        }

        private EntityId _implementedContainerAggregationId;
        /// <summary>
        /// The four Implemented...Id properties follow the TypeId pattern. The field is stored and
        /// Validate runs on every assignment, and a notification fires only when the id changes
        /// ignoring version.
        /// </summary>
        public EntityId ImplementedContainerAggregationId
        {
            get
            {
                return _implementedContainerAggregationId;
            }

            set
            {
                EntityId previousValue = _implementedContainerAggregationId;

                _implementedContainerAggregationId = value;
                Validate();

                if ((previousValue == null && _implementedContainerAggregationId != null) || (previousValue != null && (previousValue.EqualsIgnoreVersion(_implementedContainerAggregationId) == false)))
                {
                    FirePropertyChanged("ImplementedContainerAggregationId");
                }
            }
        }

        private void ValidateImplementedContainerAggregationId()
        {
            string error = null;
            SetValidationError("ImplementedContainerAggregationId", error);
        }

        private void ValidateImplementedPartAggregationId()
        {
            string error = null;
            SetValidationError("ImplementedPartAggregationId", error);
        }

        private EntityId _implementedPartAggregationId;
        public EntityId ImplementedPartAggregationId
        {
            get
            {
                return _implementedPartAggregationId;
            }

            set
            {
                EntityId previousValue = _implementedPartAggregationId;

                _implementedPartAggregationId = value;
                Validate();

                if ((previousValue == null && _implementedPartAggregationId != null) || (previousValue != null && (previousValue.EqualsIgnoreVersion(_implementedPartAggregationId) == false)))
                {
                    FirePropertyChanged("ImplementedPartAggregationId");
                }
            }
        }

        private void ValidateImplementedSecondAssociationId()
        {
            string error = null;
            SetValidationError("ImplementedSecondAssociationId", error);
        }

        private EntityId _implementedSecondAssociationId;
        public EntityId ImplementedSecondAssociationId
        {
            get
            {
                return _implementedSecondAssociationId;
            }

            set
            {
                EntityId previousValue = _implementedSecondAssociationId;

                _implementedSecondAssociationId = value;
                Validate();

                if ((previousValue == null && _implementedSecondAssociationId != null) || (previousValue != null && (previousValue.EqualsIgnoreVersion(_implementedSecondAssociationId) == false)))
                {
                    FirePropertyChanged("ImplementedSecondAssociationId");
                }
            }
        }

        private void ValidateImplementedFirstAssociationId()
        {
            string error = null;
            SetValidationError("ImplementedFirstAssociationId", error);
        }

        private EntityId _implementedFirstAssociationId;
        public EntityId ImplementedFirstAssociationId
        {
            get
            {
                return _implementedFirstAssociationId;
            }

            set
            {
                EntityId previousValue = _implementedFirstAssociationId;

                _implementedFirstAssociationId = value;
                Validate();

                if ((previousValue == null && _implementedFirstAssociationId != null) || (previousValue != null && (previousValue.EqualsIgnoreVersion(_implementedFirstAssociationId) == false)))
                {
                    FirePropertyChanged("ImplementedFirstAssociationId");
                }
            }
        }
    }
}
