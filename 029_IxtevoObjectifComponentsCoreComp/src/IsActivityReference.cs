/*
 * Treats an activity as a reference whenever its ActivityKind is anything other than
 * ActivityKind.Activity, so every other kind counts. A null activity throws, and session,
 * propertyName and param are unused.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class IsActivityReference : PredicateBase<Activity>
    {
        public override bool Invoke(RiaSession session, Activity activity, string propertyName, string param)
        {
            if (activity == null)
            {
                throw new ArgumentNullException("activity");
            }
            return activity.ActivityKind != ActivityKind.Activity;
        }
    }
}
