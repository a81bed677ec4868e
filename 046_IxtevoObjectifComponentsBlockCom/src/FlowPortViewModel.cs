using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// ViewModel of FlowPort.
    /// </summary>
    [ViewModel(typeof(FlowPortViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class FlowPortViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        /// <summary>Initializes a new instance of <see cref="FlowPortViewModel"/> class.</summary>
        public FlowPortViewModel()
        {
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Gets the name of the stereo type.
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Gets the id of the stereo type.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // The new value is stored before the comparison, so it is kept even when no event
                // fires; only a change ignoring version raises StereoTypeId.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Updates this view model from provided view data.
        /// </summary>
        /// <param name="viewData"> Data to read from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var flowPortViewData = (FlowPortViewData) viewData;

            // Every property is copied on each read; the setters raise events only for values that
            // differ, so rereading unchanged data is quiet.
            StereoTypeHierarchy = flowPortViewData.StereoTypeHierarchy;
            Name = flowPortViewData.Name;
            StereoTypeName = flowPortViewData.StereoTypeName;
            StereoTypeId = flowPortViewData.StereoTypeId;
        }
        
        /// <summary>
        /// Returns all entity ids that may change this view model during its lifetime.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Both the port and its stereotype are observed, so a renamed or replaced stereotype
            // refreshes the displayed name and hierarchy.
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
        /// The stereo type hierarchy to be visualized in the details view.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            internal set
            {
                if (_stereoTypeHierarchy == value)
                {
                    return;
                }

                _stereoTypeHierarchy = value;
                FirePropertyChanged(nameof(StereoTypeHierarchy));
            }
        }
    }
}
