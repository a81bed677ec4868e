/*
 * Represents a project entry in the value stream dialog, filled from
 * CreateValueStreamsDialogProjectViewData with its name, stereotype details and status.
 * CopyFromViewData reads all five values, but only ProjectStatus is written back. Name,
 * StereoTypeName and StereoTypeId have internal setters, so outside this assembly only
 * StereoTypeHierarchy and ProjectStatus can be set. Both the project entity and the stereotype
 * entity are reported for observation. Validate clears the error for each of the five properties
 * and runs when StereoTypeHierarchy or ProjectStatus changes.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(CreateValueStreamsDialogProjectViewData))]
    public class CreateValueStreamsDialogProjectViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private ProjectStatusKind _projectStatus;

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;

                    FirePropertyChanged();
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;

                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The setter always stores the new id but notifies only when the identity changes,
        /// ignoring versions. Null to an id notifies; the same id with a newer version does not;
        /// null to null does not. It never calls Validate.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;

                if (oldStereoTypeId == null && _stereoTypeId != null || oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged();
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;

                    // Validate runs before the notification, so errors are refreshed by the time
                    // listeners hear of the change.
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public CreateValueStreamsDialogProjectViewModel()
        {
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateProjectStatus();
        }

        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError(nameof(Name), errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError(nameof(StereoTypeName), errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError(nameof(StereoTypeId), errorMessage);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;
            SetValidationError(nameof(StereoTypeHierarchy), errorMessage);
        }

        /// <summary>
        /// Assigns through the setters in this order, so each changed value raises its own
        /// notification, and changes to StereoTypeHierarchy and ProjectStatus each trigger a
        /// Validate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataConverted = (CreateValueStreamsDialogProjectViewData)viewData;

            Name = viewDataConverted.Name;
            StereoTypeHierarchy = viewDataConverted.StereoTypeHierarchy;
            StereoTypeName = viewDataConverted.StereoTypeName;
            StereoTypeId = viewDataConverted.StereoTypeId;
            ProjectStatus = viewDataConverted.ProjectStatus;
        }

        /// <summary>
        /// ProjectStatus is the only value sent back; the name and stereotype values are not
        /// written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataConverted = (CreateValueStreamsDialogProjectViewData)viewData;

            viewDataConverted.ProjectStatus = ProjectStatus;
        }

        /// <summary>
        /// Also observes the stereotype entity whenever StereoTypeId is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        public ProjectStatusKind ProjectStatus
        {
            get { return _projectStatus; }
            set
            {
                if (_projectStatus != value)
                {
                    _projectStatus = value;

                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        private void ValidateProjectStatus()
        {
            string errorMessage = null;

            SetValidationError(nameof(ProjectStatus), errorMessage);
        }
    }
}
