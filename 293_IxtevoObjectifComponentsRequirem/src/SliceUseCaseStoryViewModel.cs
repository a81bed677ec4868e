/*
 * Editable view model for one use case story linked to a requirement slice, holding the story's
 * name, id and stereotype hierarchy. Instances sit in RequirementSliceViewModel's
 * UseCaseSliceStoryRshps collection, where they are created either locally or through
 * ViewModelService. Setters re-run the full validation pass before notifying. CopyFromViewData and
 * CopyToViewData move values to and from SliceUseCaseStoryViewData, and GetObservedEntityIds
 * reports the ids to observe.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(SliceUseCaseStoryViewData))]
    public class SliceUseCaseStoryViewModel : ValidatingViewModel
    {
        #region Fields
        private string _useCaseStoryName;
        private EntityId _useCaseStoryId;
        private string _stereoTypeHierarchy;
        #endregion

        #region Properties
        public string UseCaseStoryName
        {
            get { return _useCaseStoryName; }
            set
            {
                // Plain string comparison decides whether to validate and notify; setting the same
                // name again does nothing.
                if (_useCaseStoryName != value)
                {
                    _useCaseStoryName = value;
                    Validate();
                    FirePropertyChanged(nameof(UseCaseStoryName));
                }
            }
        }

        public EntityId UseCaseStoryId
        {
            get
            {
                return _useCaseStoryId;
            }

            set
            {
                // Validate runs on every assignment. The notification fires only when the id goes
                // from null to set or names a different entity, so a version-only change is stored
                // without one.
                EntityId useCaseStoryIdOld = _useCaseStoryId;

                _useCaseStoryId = value;

                Validate();

                if (useCaseStoryIdOld == null && _useCaseStoryId != null ||
                    useCaseStoryIdOld != null && !useCaseStoryIdOld.EqualsIgnoreVersion(_useCaseStoryId))
                {
                    FirePropertyChanged(nameof(UseCaseStoryId));
                }
            }
        }
        #endregion

        #region Constructors & Initialization
        public SliceUseCaseStoryViewModel()
        {
        }
        #endregion

        #region Validation

        /// <summary>
        /// Re-runs all three checks whenever a validating setter changes a value; each check passes
        /// a null message for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateUseCaseStoryName();
            ValidateUseCaseStoryId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateUseCaseStoryName()
        {
            string messageText = null;

            SetValidationError(nameof(UseCaseStoryName), messageText);
        }

        private void ValidateUseCaseStoryId()
        {
            string messageText = null;

            SetValidationError(nameof(UseCaseStoryId), messageText);
        }
        #endregion
        /// <summary>
        /// The cast throws InvalidCastException for other view data types; each assignment goes
        /// through its setter and so may validate and notify.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            SliceUseCaseStoryViewData ownViewData = (SliceUseCaseStoryViewData)viewData;
            UseCaseStoryName = ownViewData.UseCaseStoryName;
            UseCaseStoryId = ownViewData.UseCaseStoryId;
            StereoTypeHierarchy = ownViewData.StereoTypeHierarchy;
        }

        /// <summary>
        /// Writes back the name and id only.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            SliceUseCaseStoryViewData ownViewData = (SliceUseCaseStoryViewData)viewData;
            ownViewData.UseCaseStoryName = UseCaseStoryName;
            ownViewData.UseCaseStoryId = UseCaseStoryId;
        }

        /// <summary>
        /// Yields at most two ids, skipping nulls: this item's own id and the linked use case story
        /// id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (UseCaseStoryId != null)
            {
                yield return UseCaseStoryId;
            }
        }


        #region StereoTypeHierarchy

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }

            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string messageText = null;

            SetValidationError(nameof(StereoTypeHierarchy), messageText);
        }
        #endregion

    }
}
