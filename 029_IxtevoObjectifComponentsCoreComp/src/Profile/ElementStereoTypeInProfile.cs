using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Profile
{
    /// <summary>
    /// Static predicate that hides elements whose stereotype lies under a stereotype forbidden by
    /// the session profile.
    /// </summary>
    public class ElementStereoTypeInProfile : StaticPredicateBase<IElement>
    {
        private const string FORBIDDEN_STEREOTYPES_KEY = "Forbidden_StereoTypes";
        public override bool Invoke(RiaSession session, IElement element)
        {
            // Check if the element stereotype exists as forbidden in profile
            if (!session.TryGetExtendedSessionData(FORBIDDEN_STEREOTYPES_KEY,
                        out IEnumerable<string>? forbiddenHids))
            {
                // Get the forbidden stereotype hids
                forbiddenHids = StereoTypeInProfile.GetForbiddenStereoTypes(session);
                // The forbidden list is cached once per session, so changes to the profile are not
                // seen until a new session starts.
                session.SetExtendedSessionData(FORBIDDEN_STEREOTYPES_KEY, forbiddenHids);
            }

            // If any of the forbidden element stereotype hids are a part of the superhierarchy of the element stereotype, then it is forbidden.
            return !forbiddenHids!.Any(hid => element.StereoType.HierarchicalSuperStereotypeId.StartsWith(hid));
        }

    }
}
