/*
 * Holds the outcome for one requirement after a word import: its identifier and final name, the
 * chosen stereo type, whether it was updated or newly created, and whether the import failed and
 * why. CopyFromViewData fills all of these from an ImportRequirementsFromWordResultViewData. Each
 * setter raises a change event only when its value changes. Two computed properties turn the flags
 * and the failure reason into localized text for display. GetObservedEntityIds reports the model's
 * own id and the stereo type's id when one is set.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Binds this model to its view data type and sets which extended command kinds it supports.
    /// </summary>
    [ViewModel(typeof(ImportRequirementsFromWordResultViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class ImportRequirementsFromWordResultViewModel : ViewModel
    {

        private string _identifier;

        public string Identifier
        {
            get
            {
                return _identifier;
            }
            internal set
            {
                if (_identifier != value)
                {
                    _identifier = value;
                    FirePropertyChanged("Identifier");
                }
            }
        }

        private string _name;

        /// <summary>
        /// Final requirement name after import
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        private string _stereoTypeName;

        /// <summary>
        /// Selected stereo type name, can be null
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private RiaViewData.EntityId _stereoTypeId;

        /// <summary>
        /// Selected stereo type object's id, can be null
        /// </summary>
        public RiaViewData.EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            // Compares the old and new id without their version, so replacing an id with one that
            // differs only in version raises no event. Going from null to an id always raises one.
            internal set
            {
                RiaViewData.EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private bool _isUpdatedRequirement;

        /// <summary>
        /// Flag indicating whether the requirement was updated or created during import process.
        /// atrue /true value indicates the update
        /// </summary>
        public bool IsUpdatedRequirement
        {
            get
            {
                return _isUpdatedRequirement;
            }
            internal set
            {
                if (_isUpdatedRequirement != value)
                {
                    _isUpdatedRequirement = value;
                    FirePropertyChanged("IsUpdatedRequirement");
                }
            }
        }

        private bool _isImportFailed;

        /// <summary>
        /// Flag indicating whether the import of the requirement failed.
        /// </summary>
        public bool IsImportFailed
        {
            get
            {
                return _isImportFailed;
            }
            internal set
            {
                if (_isImportFailed != value)
                {
                    _isImportFailed = value;
                    FirePropertyChanged("IsImportFailed");
                }
            }
        }

        private string _importFailureReason;

        /// <summary>
        /// reason of why requirement import failed
        /// </summary>
        public string ImportFailureReason
        {
            get
            {
                return _importFailureReason;
            }
            internal set
            {
                if (_importFailureReason != value)
                {
                    _importFailureReason = value;
                    FirePropertyChanged("ImportFailureReason");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for view data of another type. The fields are
            // copied one by one through their setters, so only the values that differ raise change
            // events.
            ImportRequirementsFromWordResultViewData myViewData = (ImportRequirementsFromWordResultViewData)viewData;
            Identifier = myViewData.Identifier;
            Name = myViewData.Name;
            StereoTypeName = myViewData.StereoTypeName;
            StereoTypeId = myViewData.StereoTypeId;
            IsUpdatedRequirement = myViewData.IsUpdatedRequirement;
            IsImportFailed = myViewData.IsImportFailed;
            ImportFailureReason = myViewData.ImportFailureReason;
        }

        /// <summary>
        /// Yields EntityId, then StereoTypeId, skipping whichever is null; a result without a
        /// stereo type yields at most one id.
        /// </summary>
        protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Picks one of three localized labels. Failure takes precedence over the update flag: with
        /// IsImportFailed true and IsUpdatedRequirement true, the text comes from the
        /// "RequirementFailed" key.
        /// </summary>
        public string LocalizedResult
        {
            get
            {
                if (IsImportFailed)
                {
                    return CoreComponent.CoreViewServices.LocalizationService.Localize("ImportRequirementsFromWord_Results_RequirementFailed");
                }
                // When the import did not fail, the update flag chooses the label: true gives the
                // "RequirementUpdated" text and false gives "RequirementCreated".
                return IsUpdatedRequirement ? CoreComponent.CoreViewServices.LocalizationService.Localize("ImportRequirementsFromWord_Results_RequirementUpdated") : CoreComponent.CoreViewServices.LocalizationService.Localize("ImportRequirementsFromWord_Results_RequirementCreated");
            }
        }

        /// <summary>
        /// Treats ImportFailureReason as a localization key rather than finished text. It returns
        /// null when no reason is set, so an empty reason never reaches the localizer.
        /// </summary>
        public string LocalizedImportFailureReason
        {
            get
            {
                return !string.IsNullOrEmpty(ImportFailureReason) ? CoreComponent.CoreViewServices.LocalizationService.Localize(ImportFailureReason) : null;
            }
        }
    }
}
