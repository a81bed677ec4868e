/*
 * Presents one UseCaseVerifyingTestCaseViewData record, a source test case with its identifier,
 * name, stereotype and hierarchy together with a target use case id, as bindable properties. It
 * derives from ViewModel rather than ValidatingViewModel and has only internal setters, so code
 * outside the assembly can read these values but not change them. Data flows in only:
 * CopyFromViewData fills the properties and no CopyToViewData is defined. Two iterators give the
 * base class the non-null observed ids and the source test case id as the deviance-command
 * context.
 */
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    /// <summary>
    /// The casts in CopyFromViewData depend on this view data type. The command settings attribute
    /// receives None and Dynamic combined with GenericDynamic as flag values.
    /// </summary>
    [ViewModel(typeof(UseCaseVerifyingTestCaseViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class UseCaseVerifyingTestCaseViewModel : ViewModel
    {
    #region fields
        /// <summary>
        /// Backing fields; only the setters raise change events.
        /// </summary>
        private string _sourceTestCaseIdentifier;
        private EntityId _sourceTestCaseId;
        private EntityId _targetUseCaseId;
        private string _sourceTestCaseName;
        private string _sourceTestCaseStereoTypeName;
        private EntityId _sourceTestCaseStereoTypeId;
        private string _testCaseStereoTypeHierarchy;
    #endregion

    #region properties
        public string SourceTestCaseIdentifier
        {
            get
            {
                return _sourceTestCaseIdentifier;
            }
            internal set
            {
                // String != compares by value, so only a different text raises PropertyChanged; no
                // validation runs in this class.
                if (_sourceTestCaseIdentifier != value)
                {
                    _sourceTestCaseIdentifier = value;
                    FirePropertyChanged(nameof(SourceTestCaseIdentifier));
                }
            }
        }

        public EntityId SourceTestCaseId
        {
            get
            {
                return _sourceTestCaseId;
            }
            internal set
            {
                // The field is always overwritten, but the event fires only for null to non-null,
                // or when EqualsIgnoreVersion says the entity differs. Example: the same test case
                // arriving at version 7 instead of version 6 updates the field silently.
                EntityId oldValue = _sourceTestCaseId;
                _sourceTestCaseId = value;

                if (((oldValue == null) && (_sourceTestCaseId != null))
                    || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_sourceTestCaseId))))
                {
                    FirePropertyChanged(nameof(SourceTestCaseId));
                }
            }
        }

        public EntityId TargetUseCaseId
        {
            get
            {
                return _targetUseCaseId;
            }
            internal set
            {
                // Same notification rule as SourceTestCaseId.
                EntityId oldValue = _targetUseCaseId;
                _targetUseCaseId = value;

                if (((oldValue == null) && (_targetUseCaseId != null))
                    || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_targetUseCaseId))))
                {
                    FirePropertyChanged(nameof(TargetUseCaseId));
                }
            }
        }

        public string SourceTestCaseName
        {
            get
            {
                return _sourceTestCaseName;
            }
            internal set
            {
                // Notifies only when the text actually changes.
                if (_sourceTestCaseName != value)
                {
                    _sourceTestCaseName = value;
                    FirePropertyChanged(nameof(SourceTestCaseName));
                }
            }
        }

        public string SourceTestCaseStereoTypeName
        {
            get
            {
                return _sourceTestCaseStereoTypeName;
            }
            internal set
            {
                if (_sourceTestCaseStereoTypeName != value)
                {
                    _sourceTestCaseStereoTypeName = value;
                    FirePropertyChanged(nameof(SourceTestCaseStereoTypeName));
                }
            }
        }

        public EntityId SourceTestCaseStereoTypeId
        {
            get
            {
                return _sourceTestCaseStereoTypeId;
            }
            internal set
            {
                // Follows the same version-insensitive rule; a newer version of the same
                // stereotype is stored without an event.
                EntityId oldValue = _sourceTestCaseStereoTypeId;
                _sourceTestCaseStereoTypeId = value;

                if (((oldValue == null) && (_sourceTestCaseStereoTypeId != null))
                    || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_sourceTestCaseStereoTypeId))))
                {
                    FirePropertyChanged(nameof(SourceTestCaseStereoTypeId));
                }
            }
        }

        public string TestCaseStereoTypeHierarchy
        {
            get
            {
                return _testCaseStereoTypeHierarchy;
            }
            internal set
            {
                // The value is taken from view data as supplied.
                if (_testCaseStereoTypeHierarchy != value)
                {
                    _testCaseStereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(TestCaseStereoTypeHierarchy));
                }
            }
        }
    #endregion

    #region constructors
        public UseCaseVerifyingTestCaseViewModel()
        {
        }
    #endregion

    #region view data
        #region ender-tags: tag-type="generated-code" tag-id="template-code"
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A direct cast: any other ViewData subtype throws InvalidCastException before any
            // property changes.
            UseCaseVerifyingTestCaseViewData concreteViewData = (UseCaseVerifyingTestCaseViewData)viewData;

            // Each value goes through its internal setter, so unchanged values raise no events and
            // changed ones raise exactly one each.
            SourceTestCaseIdentifier = concreteViewData.SourceTestCaseIdentifier;
            SourceTestCaseId = concreteViewData.SourceTestCaseId;
            TargetUseCaseId = concreteViewData.TargetUseCaseId;
            SourceTestCaseName = concreteViewData.SourceTestCaseName;
            SourceTestCaseStereoTypeName = concreteViewData.SourceTestCaseStereoTypeName;
            SourceTestCaseStereoTypeId = concreteViewData.SourceTestCaseStereoTypeId;
            TestCaseStereoTypeHierarchy = concreteViewData.TestCaseStereoTypeHierarchy;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This is a lazy iterator: the ids are read when the caller enumerates. The inherited
            // EntityId comes first, nulls are skipped, and repeated ids are not filtered.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SourceTestCaseId != null)
            {
                yield return SourceTestCaseId;
            }

            if (TargetUseCaseId != null)
            {
                yield return TargetUseCaseId;
            }

            if (SourceTestCaseStereoTypeId != null)
            {
                yield return SourceTestCaseStereoTypeId;
            }
        }

        /// <summary>
        /// There is no null check, so this always yields exactly one element, which is null when
        /// SourceTestCaseId is unset.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return SourceTestCaseId;
        }
        #endregion ender-tags
    #endregion
    }
}
