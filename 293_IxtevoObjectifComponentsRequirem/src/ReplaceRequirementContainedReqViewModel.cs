using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Wraps the contained requirement and passes its name, stereotype, state and workload through
    /// as read-only properties.
    /// </summary>
    [ViewModel(typeof(ReplaceRequirementContainedReqViewData))]
    public class ReplaceRequirementContainedReqViewModel : ViewModel
    {

        private ReqDialogRequirementViewModel _targetRequirement;

        /// <summary>
        /// Aggregation: Reference to the contained requirement. 
        /// 
        ///  Maximum multiplicity is restricted to '1',  so that the 'TargetRequirement' of a 'ReplacedRequirement' always contains a requirement (never empty).
        /// </summary>
        public ReqDialogRequirementViewModel TargetRequirement
        {
            get
            {
                return _targetRequirement;
            }
            private set
            {
                if (_targetRequirement != value)
                {
                    _targetRequirement = value;
                    if (_targetRequirement != null)
                        _targetRequirement.SetParentViewModel(this);
                    FirePropertyChanged("TargetRequirement");
                }
            }
        }

        /// <summary>
        /// Name of related inner requirement
        /// </summary>
        public string Name
        {
            // This reads through to the target and throws when TargetRequirement is null.
            get
            {
                return _targetRequirement.Name;
            }
        }

        /// <summary>
        /// Hierarchy path of related inner requirements stereo type, can be null
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _targetRequirement.StereoTypeHierarchy;
            }
        }

        /// <summary>
        /// Name of related inner requirements stereo type, can be null
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _targetRequirement.StereoTypeName;
            }
        }

        /// <summary>
        /// Icon of requirement's current state
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get
            {
                return _targetRequirement.CurrentStateIcon;
            }
        }

        /// <summary>
        /// Name of requirement's current state
        /// </summary>
        public string CurrentStateName
        {
            get
            {
                return _targetRequirement.CurrentStateName;
            }
        }

        /// <summary>
        /// Inner requirement's estimated work effort in hours. This helper property is just for easier access it calls the same property in contained requirement.
        /// </summary>
        public long PlannedWorkload
        {
            get
            {
                return _targetRequirement.PlannedWorkload;
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_targetRequirement);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "TargetRequirement":
                    _targetRequirement = (ReqDialogRequirementViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ReplaceRequirementContainedReqViewData myViewData = (ReplaceRequirementContainedReqViewData)viewData;
            TargetRequirement = (myViewData.TargetRequirement != null) ? ViewModelFactory.GetOrCreate<ReqDialogRequirementViewModel>(this, myViewData.TargetRequirement) : null;
            // The handler forwards each change on the target under the same property name, so the
            // pass-through properties refresh. It is attached on every copy when the target is
            // not null.
            if (TargetRequirement != null)
                TargetRequirement.PropertyChanged += (sender, e) => FirePropertyChanged(e.PropertyName);
        }

        protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
