/*
 * Represents one road map chart instance: its name and the stereotype it is based on. Name,
 * stereotype name, stereotype id and hierarchy are loaded from
 * ProjectRoadMapChartInstanceViewData, but CopyToViewData writes back only Name. The stereotype
 * name and id have internal setters that notify without validating, while Name and
 * StereoTypeHierarchy run Validate, whose checks all pass null errors. Besides its own EntityId,
 * the view model reports the stereotype's id as observed.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ProjectRoadMapChartInstanceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ProjectRoadMapChartInstanceViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        /// <summary>Property Name.</summary>
        /// <value>
        ///   <para>A <see cref="T:System.String" /> object associated with the Name property of
        /// ProjectRoadMapChartInstanceViewModel.</para>
        /// </value>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name == value)
                {
                    return;
                }
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Notifies on change but, unlike Name, does not rerun Validate.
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
            internal set
            {
                // The new id is always stored. A notification is raised only when an id appears
                // where there was none, or when the old id differs from the new one by
                // EqualsIgnoreVersion, so a version-only change raises none.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy == value)
                {
                    return;
                }
                _stereoTypeHierarchy = value;
                Validate();
                FirePropertyChanged("StereoTypeHierarchy");
            }
        }

        /// <summary>
        /// Each check passes null, so validation here never reports an error.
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
            string error = null;
            SetValidationError("Name", error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ProjectRoadMapChartInstanceViewData localViewData = (ProjectRoadMapChartInstanceViewData)viewData;
            Name = localViewData.Name;
            StereoTypeName = localViewData.StereoTypeName;
            StereoTypeId = localViewData.StereoTypeId;
            StereoTypeHierarchy = localViewData.StereoTypeHierarchy;
        }

        /// <summary>
        /// The stereotype fields are loaded but not written back.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ProjectRoadMapChartInstanceViewData localViewData = (ProjectRoadMapChartInstanceViewData)viewData;
            localViewData.Name = Name;
        }

        /// <summary>
        /// Yields up to two ids, its own EntityId first and then StereoTypeId, skipping whichever
        /// is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (null != EntityId)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
