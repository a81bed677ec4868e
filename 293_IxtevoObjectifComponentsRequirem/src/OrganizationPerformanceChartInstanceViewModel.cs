/*
 * Holds the display fields of one organization to be plotted on the chart: its name and its
 * stereotype's name, id and hierarchy text. CopyFromViewData copies these four values from the
 * view data through internal setters that raise a change notice only when a value differs. The
 * stereotype id is reported as an observed entity alongside the instance's own id.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /** ViewModel for chart instance, i.e. an organization that is to be plotted on the diagram. */
    [ViewModel(typeof(OrganizationPerformanceChartInstanceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class OrganizationPerformanceChartInstanceViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        public OrganizationPerformanceChartInstanceViewModel()
        { }

        public string Name
        {
            get => _name;
            internal set
            {
                // Strings compare by value, so assigning equal text raises no notice.
                if (_name == value)
                    return;
                _name = value;
                FirePropertyChanged(nameof(Name));
            }
        }

        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName == value)
                    return;
                _stereoTypeName = value;
                FirePropertyChanged(nameof(StereoTypeName));
            }
        }

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // The old value is kept so the comparison can run after assignment; ids that
                // differ only in version count as unchanged and raise nothing, while going from
                // null to an id raises the notice.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                    FirePropertyChanged(nameof(StereoTypeId));
            }
        }

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            internal set
            {
                if (_stereoTypeHierarchy == value)
                    return;
                _stereoTypeHierarchy = value;
                FirePropertyChanged(nameof(StereoTypeHierarchy));
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type.
            var data = (OrganizationPerformanceChartInstanceViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields up to two ids, the instance's own and its stereotype's, each skipped when
            // null.
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }
    }
}
