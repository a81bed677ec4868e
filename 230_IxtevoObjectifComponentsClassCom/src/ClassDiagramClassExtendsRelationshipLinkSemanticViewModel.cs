/*
 * Holds the editable state of the semantic side of an extends link between two classes in a class
 * diagram: the extending and extended class ids, the class extension point id, the stereotype name
 * and id, and a query-only flag. CopyFromViewData fills every property from
 * ClassDiagramClassExtendsRelationshipLinkSemanticViewData through the setters, so each assignment
 * can run Validate and raise a change notification. CopyToViewData writes back only the three ids
 * with public setters plus the flag. Each id setter stores its value first and notifies only when
 * the id changes ignoring version, and GetObservedEntityIds yields whichever ids are set.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using Ixtevo.RiaFramework.RiaViewData;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    /// <summary>
    /// Binds this view model to its view data type; CopyFromViewData and CopyToViewData cast their
    /// ViewData argument to that same type, so passing any other type throws an
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ClassDiagramClassExtendsRelationshipLinkSemanticViewData))]
    public class ClassDiagramClassExtendsRelationshipLinkSemanticViewModel : ValidatingViewModel
    {
        public ClassDiagramClassExtendsRelationshipLinkSemanticViewModel()
        {
        }


        private string _stereoTypeName;
        /// <summary>
        /// Display value only: the setter is internal, skips Validate, is fed from the view data,
        /// and CopyToViewData never writes it back.
        /// </summary>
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

        private EntityId _extendingClassId;
        /// <summary>
        /// Id of the extending class; every assignment stores the value and runs Validate, even
        /// when the id is unchanged, before deciding whether to notify.
        /// </summary>
        public EntityId ExtendingClassId
        {
            get { return _extendingClassId; }
            set
            {
                var oldValue = _extendingClassId;
                _extendingClassId = value;
                Validate();
                // Notifies when the id goes from null to non-null, or when the old id's
                // EqualsIgnoreVersion test against the new one is false; two nulls raise nothing.
                // If the new id compares equal ignoring version, the field still takes the new
                // object but no event fires.
                if ((oldValue == null && _extendingClassId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_extendingClassId) == false))
                {
                    this.FirePropertyChanged("ExtendingClassId");
                }
            }
        }


        private EntityId _extendedClassId;
        /// <summary>
        /// Same store, validate, then notify pattern as ExtendingClassId, for the class being
        /// extended.
        /// </summary>
        public EntityId ExtendedClassId
        {
            get { return _extendedClassId; }
            set
            {
                var oldValue = _extendedClassId;
                _extendedClassId = value;
                Validate();
                if ((oldValue == null && _extendedClassId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_extendedClassId) == false))
                {
                    this.FirePropertyChanged("ExtendedClassId");
                }
            }
        }


        private EntityId _classExtensionPointId;
        /// <summary>
        /// Id of the class extension point the link refers to; same pattern as the other public
        /// ids, and CopyToViewData writes it back.
        /// </summary>
        public EntityId ClassExtensionPointId
        {
            get { return _classExtensionPointId; }
            set
            {
                var oldValue = _classExtensionPointId;
                _classExtensionPointId = value;
                Validate();
                if ((oldValue == null && _classExtensionPointId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_classExtensionPointId) == false))
                {
                    this.FirePropertyChanged("ClassExtensionPointId");
                }
            }
        }


        private EntityId _stereoTypeId;
        /// <summary>
        /// Unlike the other ids, the setter is internal and does not call Validate; it still
        /// notifies only on a version-insensitive change, and within this class only
        /// CopyFromViewData assigns it.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId) == false))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Validate both own and children.
        /// </summary>
        protected override void Validate()
        {
            // Runs one validator per property; each passes a null message to SetValidationError
            // under its own property name, so no property gets an error message here.
            ValidateStereoTypeName();
            ValidateExtendingClassId();
            ValidateExtendedClassId();
            ValidateClassExtensionPointId();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateExtendedClassId()
        {
            string errorMessage = null;
            SetValidationError("ExtendedClassId", errorMessage);
        }

        private void ValidateExtensionClassId()
        {
            string errorMessage = null;
            SetValidationError("ExtensionClassId", errorMessage);
        }

        private void ValidateClassExtensionPointId()
        {
            string errorMessage = null;
            SetValidationError("ClassExtensionPointId", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }


        /// <summary>
        /// Assigns through the setters rather than the fields, so Validate runs for the ids and the
        /// flag and listeners receive change events in this order.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassDiagramClassExtendsRelationshipLinkSemanticViewData)viewData;
            StereoTypeName = data.StereoTypeName;
            ExtendingClassId = data.ExtendingClassId;
            ExtendedClassId = data.ExtendedClassId;
            ClassExtensionPointId = data.ClassExtensionPointId;
            StereoTypeId = data.StereoTypeId;
            IsQueryOnly = data.IsQueryOnly;
        }

        /// <summary>
        /// ViewData may not be in final editable state - this method should copy from view-model to view-data.
        /// Implement according to changes of ViewData in CopyFromViewData"/>
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back the three public ids and IsQueryOnly; StereoTypeName and StereoTypeId
            // flow only from the view data into this model.
            var data = (ClassDiagramClassExtendsRelationshipLinkSemanticViewData)viewData;
            data.ExtendingClassId = ExtendingClassId;
            data.ExtendedClassId = ExtendedClassId;
            data.ClassExtensionPointId = ClassExtensionPointId;
            data.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Lazily yields the view model's own EntityId, then the extending, extended,
        /// extension-point and stereotype ids, skipping nulls; with nothing set the sequence is
        /// empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ExtendingClassId != null)
            {
                yield return ExtendingClassId;
            }
            if (ExtendedClassId != null)
            {
                yield return ExtendedClassId;
            }
            if (ClassExtensionPointId != null)
            {
                yield return ClassExtensionPointId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }



        private bool _isQueryOnly;
        public bool IsQueryOnly
        {
            get { return _isQueryOnly; }
            set
            {
                // Unlike the id setters, this one returns early when the value is unchanged, so
                // assigning the same flag twice neither validates nor notifies.
                if (_isQueryOnly != value)
                {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    this.FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        private void ValidateIsQueryOnly()
        {
            string errorMessage = null;
            SetValidationError("IsQueryOnly", errorMessage);
        }

        private void ValidateExtendingClassId()
        {
            string errorMessage = null;
            SetValidationError("ExtendingClassId", errorMessage);
        }
    }
}
