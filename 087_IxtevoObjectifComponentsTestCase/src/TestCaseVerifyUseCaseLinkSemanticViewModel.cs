/*
 * Presents one TestCaseVerifyUseCaseLinkSemanticViewData record as bindable properties with change
 * notification and per-property validation. CopyFromViewData sends every view-data value through
 * the property setters, so loading triggers the same Validate and FirePropertyChanged calls as an
 * ordinary assignment. CopyToViewData writes back only the four publicly settable values; the
 * stereotype name and id are read in but never written out. GetObservedEntityIds hands the base
 * class the non-null entity ids held here.
 */
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    /// <summary>
    /// CopyFromViewData and CopyToViewData cast to exactly this view data type.
    /// </summary>
    [ViewModel(typeof(TestCaseVerifyUseCaseLinkSemanticViewData))]
    public class TestCaseVerifyUseCaseLinkSemanticViewModel : ValidatingViewModel
    {
    #region fields
        /// <summary>
        /// Only the property setters raise notifications, so writing a backing field directly skips
        /// both validation and FirePropertyChanged.
        /// </summary>
        private string _name;
        private string _stereoTypeName;
        private EntityId _sourceTestCaseId;
        private EntityId _serverElementId;
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;
    #endregion

    #region properties
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // String != compares by value, so assigning an equal string does nothing; on a
                // real change Validate runs before the event, so listeners see refreshed errors.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // This internal setter does not call Validate, and CopyToViewData never writes this
            // value back.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        public EntityId SourceTestCaseId
        {
            get
            {
                return _sourceTestCaseId;
            }
            set
            {
                // The new id is stored and validated even when it names the same entity, so a
                // newer version replaces the field without an event. Example: the old id is entity
                // A at version 3 and the new one is A at version 4; the field now holds version 4,
                // but EqualsIgnoreVersion is true, so nothing fires. Null to null also fires
                // nothing.
                EntityId oldValue = _sourceTestCaseId;
                _sourceTestCaseId = value;
                Validate();

                if (((oldValue == null) && (_sourceTestCaseId != null))
                    || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_sourceTestCaseId))))
                {
                    FirePropertyChanged(nameof(SourceTestCaseId));
                }
            }
        }

        public EntityId ServerElementId
        {
            get
            {
                return _serverElementId;
            }
            set
            {
                // Same store-validate-then-compare rule as SourceTestCaseId.
                EntityId oldValue = _serverElementId;
                _serverElementId = value;
                Validate();

                if (((oldValue == null) && (_serverElementId != null))
                    || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_serverElementId))))
                {
                    FirePropertyChanged(nameof(ServerElementId));
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // Uses the same version-insensitive notification rule as the public id setters,
                // but skips Validate.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

                if (((oldValue == null) && (_stereoTypeId != null))
                    || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_stereoTypeId))))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public bool IsQueryOnly
        {
            get
            {
                return _isQueryOnly;
            }
            set
            {
                // A change from the default false only happens when true is assigned, so loading
                // false raises neither validation nor an event.
                if (_isQueryOnly != value)
                {
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }
    #endregion

    #region constructors
        public TestCaseVerifyUseCaseLinkSemanticViewModel()
        {
        }
    #endregion

    #region validate
        /// <summary>
        /// Every validating setter runs all six checks, so one edit refreshes the error state of
        /// every property at once.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateSourceTestCaseId();
            ValidateServerElementId();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
        }
        
        private void ValidateName()
        {
            // The error stays null in each of these validators, so SetValidationError receives
            // null for all six properties.
            string error = null;
            SetValidationError(nameof(Name), error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeName), error);
        }

        private void ValidateSourceTestCaseId()
        {
            string error = null;
            SetValidationError(nameof(SourceTestCaseId), error);
        }

        private void ValidateServerElementId()
        {
            string error = null;
            SetValidationError(nameof(ServerElementId), error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeId), error);
        }

        private void ValidateIsQueryOnly()
        {
            string error = null;
            SetValidationError(nameof(IsQueryOnly), error);
        }
    #endregion

    #region view data
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A direct cast, so passing any other ViewData subtype throws InvalidCastException.
            TestCaseVerifyUseCaseLinkSemanticViewData concreteViewData = (TestCaseVerifyUseCaseLinkSemanticViewData)viewData;

            // Each assignment goes through its setter, so every changed value triggers a full
            // Validate pass plus one notification.
            Name = concreteViewData.Name;
            StereoTypeName = concreteViewData.StereoTypeName;
            SourceTestCaseId = concreteViewData.SourceTestCaseId;
            ServerElementId = concreteViewData.ServerElementId;
            StereoTypeId = concreteViewData.StereoTypeId;
            IsQueryOnly = concreteViewData.IsQueryOnly;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            TestCaseVerifyUseCaseLinkSemanticViewData concreteViewData = (TestCaseVerifyUseCaseLinkSemanticViewData)viewData;

            // Only values with public setters are copied out; StereoTypeName and StereoTypeId are
            // not written, so the view data keeps whatever it already holds for them.
            concreteViewData.Name = Name;

            concreteViewData.SourceTestCaseId = SourceTestCaseId;

            concreteViewData.ServerElementId = ServerElementId;

            concreteViewData.IsQueryOnly = IsQueryOnly;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This is a lazy iterator, so the ids are read when the caller enumerates, not when
            // the method is called. EntityId comes from the base class. Null ids are skipped, and
            // duplicate ids are not removed.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SourceTestCaseId != null)
            {
                yield return SourceTestCaseId;
            }

            if (ServerElementId != null)
            {
                yield return ServerElementId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    #endregion
    }
}
