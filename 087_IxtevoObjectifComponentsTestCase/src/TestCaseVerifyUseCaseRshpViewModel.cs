/*
 * Presents one TestCaseVerifyUseCaseRshpViewData record, a test case id paired with a use case id
 * plus that use case's name and stereotype details, as bindable properties with validation.
 * Loading from view data runs every value through the setters. Saving copies back only
 * UseCaseName, TestCaseId and UseCaseId. Two iterators hand ids to the base class: the full set of
 * non-null observed ids, and the use case id alone as the context for deviance commands.
 */
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    /// <summary>
    /// Fixes the view data type for the casts below. The command settings attribute receives None
    /// and Dynamic combined with GenericDynamic as flag values.
    /// </summary>
    [ViewModel(typeof(TestCaseVerifyUseCaseRshpViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class TestCaseVerifyUseCaseRshpViewModel : ValidatingViewModel
    {
    #region fields
        /// <summary>
        /// Backing fields; writing them directly bypasses both Validate and FirePropertyChanged.
        /// </summary>
        private string _useCaseName;
        private string _useCaseStereoTypeName;
        private EntityId _testCaseId;
        private EntityId _useCaseId;
        private EntityId _useCaseStereoTypeId;
        private string _useCaseStereoTypeHierarchy;
    #endregion

    #region properties
        public string UseCaseName
        {
            get
            {
                return _useCaseName;
            }
            set
            {
                // String != compares by value, so reassigning an equal name does nothing; a real
                // change validates first and then notifies.
                if (_useCaseName != value)
                {
                    _useCaseName = value;
                    Validate();
                    FirePropertyChanged(nameof(UseCaseName));
                }
            }
        }

        public string UseCaseStereoTypeName
        {
            get
            {
                return _useCaseStereoTypeName;
            }
            // This internal setter only notifies; it never runs Validate and is not copied back to
            // the view data.
            internal set
            {
                if (_useCaseStereoTypeName != value)
                {
                    _useCaseStereoTypeName = value;
                    FirePropertyChanged(nameof(UseCaseStereoTypeName));
                }
            }
        }

        public EntityId TestCaseId
        {
            get
            {
                return _testCaseId;
            }
            set
            {
                // The field is replaced and revalidated on every assignment, even when the ids are
                // equal. The event fires only on null to non-null, or when the old id is non-null
                // and EqualsIgnoreVersion reports a different entity. Example: the test case id
                // moves from version 2 to version 5 of the same entity; the field holds version 5
                // and no event fires.
                EntityId oldValue = _testCaseId;
                _testCaseId = value;
                Validate();

                if (((oldValue == null) && (_testCaseId != null))
                    || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_testCaseId))))
                {
                    FirePropertyChanged(nameof(TestCaseId));
                }
            }
        }

        public EntityId UseCaseId
        {
            get
            {
                return _useCaseId;
            }
            set
            {
                // Same rule as TestCaseId: the value is always stored and validated, but only a
                // different entity raises the event.
                EntityId oldValue = _useCaseId;
                _useCaseId = value;
                Validate();

                if (((oldValue == null) && (_useCaseId != null))
                    || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_useCaseId))))
                {
                    FirePropertyChanged(nameof(UseCaseId));
                }
            }
        }

        public EntityId UseCaseStereoTypeId
        {
            get
            {
                return _useCaseStereoTypeId;
            }
            internal set
            {
                // Internal and without Validate, but it notifies under the same
                // version-insensitive rule.
                EntityId oldValue = _useCaseStereoTypeId;
                _useCaseStereoTypeId = value;

                if (((oldValue == null) && (_useCaseStereoTypeId != null))
                    || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_useCaseStereoTypeId))))
                {
                    FirePropertyChanged(nameof(UseCaseStereoTypeId));
                }
            }
        }

        public string UseCaseStereoTypeHierarchy
        {
            get
            {
                return _useCaseStereoTypeHierarchy;
            }
            set
            {
                // This value has a public setter that validates on change, yet CopyToViewData does
                // not write it back, so edits here stay in this view model.
                if (_useCaseStereoTypeHierarchy != value)
                {
                    _useCaseStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(UseCaseStereoTypeHierarchy));
                }
            }
        }
    #endregion

    #region constructors
        public TestCaseVerifyUseCaseRshpViewModel()
        {
        }
    #endregion

    #region validate
        #region ender-tags: tag-type="generated-code" tag-id="template-code"
        /// <summary>
        /// Any validating setter reruns all six checks, so the error state of every property is
        /// recomputed after each change.
        /// </summary>
        protected override void Validate()
        {
            ValidateUseCaseName();
            ValidateUseCaseStereoTypeName();
            ValidateTestCaseId();
            ValidateUseCaseId();
            ValidateUseCaseStereoTypeId();
            ValidateUseCaseStereoTypeHierarchy();
        }
        
        private void ValidateUseCaseName()
        {
            // The error stays null in each validator here, so every property's SetValidationError
            // call receives null.
            string error = null;
            SetValidationError(nameof(UseCaseName), error);
        }

        private void ValidateUseCaseStereoTypeName()
        {
            string error = null;
            SetValidationError(nameof(UseCaseStereoTypeName), error);
        }

        private void ValidateTestCaseId()
        {
            string error = null;
            SetValidationError(nameof(TestCaseId), error);
        }

        private void ValidateUseCaseId()
        {
            string error = null;
            SetValidationError(nameof(UseCaseId), error);
        }

        private void ValidateUseCaseStereoTypeId()
        {
            string error = null;
            SetValidationError(nameof(UseCaseStereoTypeId), error);
        }

        private void ValidateUseCaseStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError(nameof(UseCaseStereoTypeHierarchy), error);
        }
        #endregion ender-tags
    #endregion

    #region view data
        #region ender-tags: tag-type="generated-code" tag-id="template-code"
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A direct cast: any ViewData other than TestCaseVerifyUseCaseRshpViewData throws
            // InvalidCastException before any property changes.
            TestCaseVerifyUseCaseRshpViewData concreteViewData = (TestCaseVerifyUseCaseRshpViewData)viewData;

            // The assignments run in this order through the setters. Each changed validating
            // property reruns Validate while later properties still hold their previous values.
            UseCaseName = concreteViewData.UseCaseName;
            UseCaseStereoTypeName = concreteViewData.UseCaseStereoTypeName;
            TestCaseId = concreteViewData.TestCaseId;
            UseCaseId = concreteViewData.UseCaseId;
            UseCaseStereoTypeId = concreteViewData.UseCaseStereoTypeId;
            UseCaseStereoTypeHierarchy = concreteViewData.UseCaseStereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            TestCaseVerifyUseCaseRshpViewData concreteViewData = (TestCaseVerifyUseCaseRshpViewData)viewData;

            // Only UseCaseName, TestCaseId and UseCaseId are written; the stereotype name, id and
            // hierarchy in the view data are left as they were.
            concreteViewData.UseCaseName = UseCaseName;

            concreteViewData.TestCaseId = TestCaseId;

            concreteViewData.UseCaseId = UseCaseId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This is a lazy iterator, so the current ids are read at enumeration time. The
            // base-class EntityId comes first, null ids are skipped, and duplicates pass through.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (TestCaseId != null)
            {
                yield return TestCaseId;
            }

            if (UseCaseId != null)
            {
                yield return UseCaseId;
            }

            if (UseCaseStereoTypeId != null)
            {
                yield return UseCaseStereoTypeId;
            }
        }

        /// <summary>
        /// Unlike GetObservedEntityIds, this has no null check, so it yields exactly one element,
        /// which is null whenever UseCaseId is unset.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return UseCaseId;
        }
        #endregion ender-tags
    #endregion
    }
}
