/*
 * Backs a generic view of a resource workload chart instance: its name and the stereotype it
 * refers to by id, display name and hierarchy text. CopyFromViewData loads all four values through
 * their setters, and CopyToViewData writes back only Name and StereoTypeId, so the stereotype name
 * and hierarchy travel one way, from view data into the model. Every validator passes a null
 * error, so Validate records no errors for these properties.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ProjectResourceWorkloadChartInstanceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ProjectResourceWorkloadChartInstanceViewModel : ValidatingViewModel
    {
        private string? _name;
        private string? _stereoTypeName;
        private EntityId? _stereoTypeId;
        private string? _stereoTypeHierarchy;

        public ProjectResourceWorkloadChartInstanceViewModel()
        {
        }

        public string? Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The setter is internal and, unlike the other setters, does not call Validate; it only
        /// notifies on a change.
        /// </summary>
        public string? StereoTypeName
        {
            get => _stereoTypeName;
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
        /// Every assignment stores the id and runs Validate. A notification follows only when the
        /// id goes from null to set, or when the previous id is not EqualsIgnoreVersion-equal to
        /// the new one, so null over null stays silent.
        /// </summary>
        public EntityId? StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                // Previous value may be used in an automatic description change of the model.
                EntityId? previousStereoTypeId = _stereoTypeId;

                _stereoTypeId = value;
                Validate();
                if ((previousStereoTypeId == null && _stereoTypeId != null) ||
                        (previousStereoTypeId != null &&
                        !previousStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Strings are compared with !=, so loading identical text from view data causes no
        /// Validate and no notification.
        /// </summary>
        public string? StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Runs the four checks in order after a changed Name or StereoTypeHierarchy and after
        /// every StereoTypeId assignment.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            string? validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateStereoTypeName()
        {
            string? validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateStereoTypeId()
        {
            string? validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string? validationError = null;
            SetValidationError(nameof(StereoTypeHierarchy), validationError);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other ViewData type; values are applied one
        /// by one, so each changed one raises its own notification.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProjectResourceWorkloadChartInstanceViewData
                    projectResourceWorkloadChartInstanceViewData =
                    (ProjectResourceWorkloadChartInstanceViewData)viewData;

            Name = projectResourceWorkloadChartInstanceViewData.Name;
            StereoTypeName = projectResourceWorkloadChartInstanceViewData.StereoTypeName;
            StereoTypeId = projectResourceWorkloadChartInstanceViewData.StereoTypeId;
            StereoTypeHierarchy = projectResourceWorkloadChartInstanceViewData.StereoTypeHierarchy;
        }

        /// <summary>
        /// Leaves StereoTypeName and StereoTypeHierarchy in the view data as they were.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ProjectResourceWorkloadChartInstanceViewData
                    projectResourceWorkloadChartInstanceViewData =
                    (ProjectResourceWorkloadChartInstanceViewData)viewData;

            projectResourceWorkloadChartInstanceViewData.Name = Name;
            projectResourceWorkloadChartInstanceViewData.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Yields the instance's own EntityId and then StereoTypeId, skipping each one that is
        /// null; with neither set the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId is { })
            {
                yield return EntityId;
            }

            if (StereoTypeId is { })
            {
                yield return StereoTypeId;
            }
        }
    }
}
