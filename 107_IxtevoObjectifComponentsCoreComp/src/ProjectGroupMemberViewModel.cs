/*
 * Holds a project group member's group id and user id, loaded from view data, and reports them as
 * entity ids to observe alongside the member's own id. The dialog's GetEntityId reads both,
 * preferring the group id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ProjectGroupMemberViewData))]
    public class ProjectGroupMemberViewModel : ViewModel
    {
        private EntityId _memberProjectGroupId;
        private EntityId _memberProjectUserId;

        public EntityId MemberProjectGroupId
        {
            get => _memberProjectGroupId;
            internal set
            {
                // Stores the new value first, then notifies when it goes from null to set or when
                // it differs from the old id ignoring version; a change in version alone is stored
                // without notification.
                var oldValue = _memberProjectGroupId;
                _memberProjectGroupId = value;
                if ((oldValue == null && _memberProjectGroupId != null) 
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_memberProjectGroupId)))
                {
                    FirePropertyChanged(nameof(MemberProjectGroupId));
                }
            }
        }

        public EntityId MemberProjectUserId
        {
            get => _memberProjectUserId;
            internal set
            {
                // Same rule as MemberProjectGroupId: stored first, with a version-only change kept
                // silent.
                var oldValue = _memberProjectUserId;
                _memberProjectUserId = value;
                if ((oldValue == null && _memberProjectUserId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_memberProjectUserId)))
                {
                    FirePropertyChanged(nameof(MemberProjectUserId));
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProjectGroupMemberViewData)viewData;
            MemberProjectGroupId = data.MemberProjectGroupId;
            MemberProjectUserId = data.MemberProjectUserId;
        }

        /// <summary>
        /// Yields the member's own id and each member id that is set, up to three ids in all.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (MemberProjectGroupId != null)
            {
                yield return MemberProjectGroupId;
            }

            if (MemberProjectUserId != null)
            {
                yield return MemberProjectUserId;
            }
        }
    }
}
