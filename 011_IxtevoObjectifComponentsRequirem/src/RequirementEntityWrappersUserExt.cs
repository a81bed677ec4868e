/*
 * Adds two User extensions that each collect the user's DomainElements of one subtype and wrap
 * them with the given session. Both filter on the exact full SubtypeName string, so an entity
 * stamped with any other name, even one differing only in namespace, is left out. Each call builds
 * a new list of new wrappers rather than returning a live view.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [EntityWrapperExtension(typeof(User))]
    public static class RequirementEntityWrappersUserExt
    {
        /// <summary>
		/// Gets the targets of ActivityBacklogItemSettings from a source User
		/// </summary>
		/// <returns>A list of ActivityBacklogItemSettings</returns>
		[ExtensionMethodWrapperType(typeof(ActivityBacklogItemSettings))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<ActivityBacklogItemSettings> GetActivityBacklogItemSettings(this User user, RiaSession session)
        {
            IList<ActivityBacklogItemSettings> result = new List<ActivityBacklogItemSettings>();
            // There is no OfType step here: every element whose SubtypeName matches is passed
            // straight to the ActivityBacklogItemSettings constructor.
            foreach (var item in user.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityBacklogItemSettings"))
            {
                result.Add(new ActivityBacklogItemSettings(session, item));
            }
            // Returns an empty list, not null, when the user has no matching elements.
            return result;
        }

        /// <summary>
		/// Gets the targets of ActivityBacklogSettings from a source User
		/// </summary>
		/// <returns>A list of ActivityBacklogSettings</returns>
		[ExtensionMethodWrapperType(typeof(ActivityBacklogSettings))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<ActivityBacklogSettings> GetActivityBacklogSettings(this User user, RiaSession session)
        {
            IList<ActivityBacklogSettings> result = new List<ActivityBacklogSettings>();
            // Uses the same filter as above with the ActivityBacklogSettings name. The two names
            // differ only by "Item" and the comparison is exact, so neither method picks up the
            // other's entities.
            foreach (var item in user.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityBacklogSettings"))
            {
                result.Add(new ActivityBacklogSettings(session, item));
            }
            return result;
        }
    }
}
