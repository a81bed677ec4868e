/*
 * Adds lock state to the requirement reference view model. IsLocked is derived from the two lock
 * ids, ResetLock clears both, and SetLock marks the element as locked by the current session's
 * database user.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

    public partial class RequirementReferenceViewModel
    {
        public RequirementReferenceViewModel()
        {
        }

        /// <summary>
        /// True when either id is set; after SetLock alone, LockedByUserId makes it true.
        /// </summary>
        public bool IsLocked => (ElementLockId != null) || (LockedByUserId != null);

        public override bool IsReferenceViewModel => true;


        // Set LockId properties.
        internal void ResetLock()
        {
            ElementLockId = null;
            LockedByUserId = null; 
        }

        internal void SetLock()
        {
            // Casts the session info to ObjectifSessionInfo, which throws InvalidCastException if
            // the session is of another type.
            LockedByUserId = ((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId;
        }
    }
}
