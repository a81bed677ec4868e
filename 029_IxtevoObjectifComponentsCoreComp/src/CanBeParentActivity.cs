/*
 * Decides whether an activity may act as a parent. Only items whose ActivityKind is Activity
 * qualify, and their stereotype must not lie in a hierarchy rooted at any stereotype named in the
 * milestone constant. That second check goes through the cached static lookup of
 * StereoTypeNotInHierarchyOfByNameWithCache.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using NHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    public class CanBeParentActivity : PredicateBase<Activity>
    {
        /// <summary>
        /// Comma-separated names; the string overload of StereoTypeNotInHierarchyOfByName splits,
        /// trims and quotes them before querying.
        /// </summary>
        private const string MilestoneStereoTypes = "Milestone,MilestoneReference";

        public override bool Invoke(RiaSession session, Activity activity, string propertyName, string? param)
        {
            // A null activity throws rather than returning false.
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if (activity.ActivityKind != ActivityKind.Activity)
            {
                return false;
            }

            return StereoTypeNotInHierarchyOfByNameWithCache.StereoTypeNotInHierarchyOfByName(session, activity.StereoType, MilestoneStereoTypes);
        }
    }
}
