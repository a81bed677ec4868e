/*
 * Holds the name and stereotype details of an organization resource chart instance for binding. It
 * is loaded from OrganizationResourceChartInstanceViewData, and only the name and stereotype id
 * are saved back. A changing Name or StereoTypeHierarchy, and every StereoTypeId assignment,
 * reruns Validate, whose validators pass only null messages. GetObservedEntityIds reports both the
 * instance id and the stereotype id when they are present.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(OrganizationResourceChartInstanceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class OrganizationResourceChartInstanceViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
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
            // Internal and unvalidated: it is filled from view data and never written back.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            // The new id is always stored and validated, but the change is announced only when
            // identity differs ignoring version. That means going from null to an id, or from an
            // id that EqualsIgnoreVersion reports as different. Example: the same id with a newer
            // version is kept silently, and null to null raises nothing.
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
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

        protected override void CopyFromViewData(ViewData viewData)
        {
            var chartInstanceViewData = (OrganizationResourceChartInstanceViewData)viewData;
            Name = chartInstanceViewData.Name;
            StereoTypeName = chartInstanceViewData.StereoTypeName;
            StereoTypeId = chartInstanceViewData.StereoTypeId;
            StereoTypeHierarchy = chartInstanceViewData.StereoTypeHierarchy;
        }

        /// <summary>
        /// StereoTypeName and StereoTypeHierarchy are not written back; they flow only from view
        /// data into the model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var chartInstanceViewData = (OrganizationResourceChartInstanceViewData)viewData;
            chartInstanceViewData.Name = Name;
            chartInstanceViewData.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Yields up to two ids, the instance id and then the stereotype id, skipping whichever is
        /// null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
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

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            // Unlike StereoTypeName, this setter is public and reruns Validate on a change.
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;
            SetValidationError(nameof(StereoTypeHierarchy), errorMessage);
        }
    }
}
