/*
 * Holds the scroll position, scroll scale and view identifier of a road map chart instance, and
 * copies them to and from ProjectRoadMapChartInstanceSettingsViewData. Each setter ignores an
 * unchanged value; otherwise it stores the value, runs Validate and raises a change notification.
 * Validate calls one check per property, and each check passes a null error to SetValidationError,
 * so these checks only clear earlier errors. The view model observes only its own EntityId.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ProjectRoadMapChartInstanceSettingsViewData))]
    public class ProjectRoadMapChartInstanceSettingsViewModel : ValidatingViewModel
    {
        private double _scrollPosition;
        private string _viewUuid;
        private double _scrollScale;

        /// <summary>Property ScrollPosition.</summary>
        /// <value>
        ///   <para>A <see cref="T:System.Double" /> object associated with the ScrollPosition property of
        /// ProjectRoadMapChartInstanceSettingsViewModel.</para>
        /// </value>
        public double ScrollPosition
        {
            get
            {
                return _scrollPosition;
            }
            set
            {
                // Exact double equality, so any difference, however small, counts as a change and
                // triggers validation and notification.
                if (_scrollPosition == value)
                {
                    return;
                }
                _scrollPosition = value;
                Validate();
                FirePropertyChanged("ScrollPosition");
            }
        }

        /// <summary>Property ViewUuid.</summary>
        /// <value>
        ///   <para>A <see cref="T:System.String" /> object associated with the ViewUuid property of
        /// ProjectRoadMapChartInstanceSettingsViewModel.</para>
        /// </value>
        public string ViewUuid
        {
            get
            {
                return _viewUuid;
            }
            set
            {
                if (_viewUuid == value)
                {
                    return;
                }
                _viewUuid = value;
                Validate();
                FirePropertyChanged("ViewUuid");
            }
        }

        /// <summary>Property ScrollScale.</summary>
        /// <value>
        ///   <para>A <see cref="T:System.Double" /> object associated with the ScrollScale property of
        /// ProjectRoadMapChartInstanceSettingsViewModel.</para>
        /// </value>
        public double ScrollScale
        {
            get
            {
                return _scrollScale;
            }
            set
            {
                if (_scrollScale == value)
                {
                    return;
                }
                _scrollScale = value;
                Validate();
                FirePropertyChanged("ScrollScale");
            }
        }

        /// <summary>
        /// All three checks run after any property change, whichever property changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateScrollPosition();
            ValidateViewUuid();
            ValidateScrollScale();
        }

        private void ValidateScrollPosition()
        {
            string error = null;
            SetValidationError("ScrollPosition", error);
        }

        private void ValidateViewUuid()
        {
            string error = null;
            SetValidationError("ViewUuid", error);
        }

        private void ValidateScrollScale()
        {
            string error = null;
            SetValidationError("ScrollScale", error);
        }

        /// <summary>
        /// Each assignment goes through the setters, so loading fires up to three change
        /// notifications; values equal to the current ones are skipped.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProjectRoadMapChartInstanceSettingsViewData localViewData = (ProjectRoadMapChartInstanceSettingsViewData)viewData;
            ScrollPosition = localViewData.ScrollPosition;
            ViewUuid = localViewData.ViewUuid;
            ScrollScale = localViewData.ScrollScale;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ProjectRoadMapChartInstanceSettingsViewData localViewData = (ProjectRoadMapChartInstanceSettingsViewData)viewData;
            localViewData.ScrollPosition = ScrollPosition;
            localViewData.ViewUuid = ViewUuid;
            localViewData.ScrollScale = ScrollScale;
        }

        /// <summary>
        /// An empty sequence when the view model has no entity.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (null != EntityId)
            {
                yield return EntityId;
            }
        }
    }
}
