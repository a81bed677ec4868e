/*
 * Before an ActivityRealizeReqRship is created, resets its RelativeWorkload to 1 whenever the
 * value lies outside the range above 0 up to 1.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.LifecycleExtensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    public class ActivityRealizeReqRshipLifecycleExtension :
        LifecycleExtensionBase<ActivityRealizeReqRship>
    {
        
        public override void ExecutePreCreateOperation(RiaSession session, ActivityRealizeReqRship contextEntity
            , ViewData inputViewData)
        {
            // Zero, negative values and anything above 1 all become 1; for example, 0 or 2 becomes
            // 1, while 1 stays unchanged.
            if (contextEntity.RelativeWorkload <= 0 || contextEntity.RelativeWorkload > 1)
            {
                contextEntity.RelativeWorkload = 1;
            }
        }
    }
}
