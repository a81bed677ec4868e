/*
 * Backs a dialog that shows the members of several project groups at once, holding each group as a
 * ProjectGroupContextViewModel loaded from and written back to
 * ProjectGroupMemberAvailabilitiesDialogData. Name and ProjectGroupMembers are recomputed on every
 * read from the current groups; the latter merges members across groups so a shared user or group
 * appears once. Its own validation never reports an error, while SelfAndChildrenAreValid also
 * checks every member of every group.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(ProjectGroupMemberAvailabilitiesDialogData))]
    public class ProjectGroupMemberAvailabilitiesDialogModel : ValidatingViewModel
    {
        private readonly ViewModelCollection<ProjectGroupContextViewModel> _projectGroups =
            new ViewModelCollection<ProjectGroupContextViewModel>();

        public ProjectGroupMemberAvailabilitiesDialogModel()
        {
            ProjectGroups = new ReadOnlyObservableCollection<ProjectGroupContextViewModel>(_projectGroups);
        }


        public bool SelfAndChildrenAreValid
        {
            get
            {
                var selfAndChildrenAreValid = base.IsValid;
                // Flattens the members of all groups; with no groups or no members only the base
                // validity counts.
                selfAndChildrenAreValid=selfAndChildrenAreValid && ProjectGroups.SelectMany(group => group.ProjectGroupMembers).All(m => m.SelfAndChildrenAreValid);

                return selfAndChildrenAreValid;
            }
        }

        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();

                return base.IsValid;
            }
        }


        protected override void Validate()
        {
            ValidateProjectGroups();
        }


        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_projectGroups.Cast<ViewModel>());

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ProjectGroups":
                    _projectGroups.Add((ProjectGroupContextViewModel)childViewModel);
                    break;


                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProjectGroupMemberAvailabilitiesDialogData)viewData;

            _projectGroups.CopyFromViewDataCollection(this, data.ProjectGroups);
        }

        private void ValidateProjectGroups()
        {
            string error = null;

            SetValidationError("ProjectGroups", error);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProjectGroupMemberAvailabilitiesDialogData)viewData;

            data.ProjectGroups = _projectGroups.GetViewDataCollection<ProjectGroupContextViewData>();
        }

        public void RemoveItemFromProjectGroups(ProjectGroupContextViewModel item)
        {
            _projectGroups.Remove(item);
        }


        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }


        public ReadOnlyObservableCollection<ProjectGroupContextViewModel> ProjectGroups { get; private set; }

        public ProjectGroupContextViewModel CreateItemInProjectGroups(bool localInitialization)
        {
            ProjectGroupContextViewModel item;
            if (localInitialization)
            {
                item = new ProjectGroupContextViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                // Non-local creation uses the InitViewModel overload with this model as parent and
                // the extra arguments 0 and null.
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<ProjectGroupContextViewModel>(this, 0, null);
            }
            _projectGroups.Add(this, item);
            return item;
        }

        public string Name
        {
            get
            {
                // Joins group names in collection order, so groups "Alpha" and "Beta" give "Alpha,
                // Beta"; with no groups the result is an empty string.
                return string.Join(", ", ProjectGroups.Select(group => group.Name));
            }
        }

        public IEnumerable<ProjectGroupMemberAvailabilityViewModel> ProjectGroupMembers
        {
            get
            {
                // Builds a new list on each read: a member is kept unless an earlier kept member
                // has the same user Id or the same group Id, so user U in groups A and B appears
                // once, from A. Members with neither a user nor a group never match and are always
                // kept.
                List<ProjectGroupMemberAvailabilityViewModel> uniqueMembers = new List<ProjectGroupMemberAvailabilityViewModel>();
                foreach (var member in ProjectGroups.SelectMany(group => group.ProjectGroupMembers))
                {
                    if (!uniqueMembers.Any( mem => (member.MemberProjectUser != null && mem.MemberProjectUser != null && mem.MemberProjectUser.Id == member.MemberProjectUser.Id) ||
                        (member.MemberProjectGroup != null && mem.MemberProjectGroup != null && mem.MemberProjectGroup.Id == member.MemberProjectGroup.Id) ))
                        uniqueMembers.Add(member);
                }
                return uniqueMembers;
            }
        }
    }
}
