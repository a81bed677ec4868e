/*
 * Extension methods on Organization fetch the domain elements that reference the organization
 * under a given wrapper type name, and wrap each one in the matching settings class bound to the
 * caller's session. Both methods follow the same path: look up the referencing elements by a full
 * type-name string, build one wrapper per element, and return the wrappers in a new list.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers {
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    /// <summary>
    /// Code generated for extension methods, do not manually edit.
    /// </summary>
    [EntityWrapperExtensionAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization))]
    public static class CoreEntityWrappersOrganizationExt {
        [ExtensionMethodWrapperTypeAttribute(typeof(SelectTargetSettings))]
        public static IList<SelectTargetSettings> GetSelectTargetSettings(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization organization, RiaSession session) {
            // Each call builds a new list, so callers may change it, and it stays empty when no
            // element is returned.
            IList<SelectTargetSettings> result = new List<SelectTargetSettings>();
            // The type key is a literal string, so renaming the wrapper class does not change it.
            foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement domainElement in organization.GetReferencingDomainElements("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetSettings", session)) {
                // Each wrapper receives the same session that was passed in.
                result.Add(new SelectTargetSettings(session, domainElement));
            }
            return result;
        }

        [ExtensionMethodWrapperTypeAttribute(typeof(SelectTargetAndStereoTypeSettings))]
        public static IList<SelectTargetAndStereoTypeSettings> GetSelectTargetAndStereoTypeSettings(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization organization, RiaSession session) {
            IList<SelectTargetAndStereoTypeSettings> result = new List<SelectTargetAndStereoTypeSettings>();
            // Same lookup as above, keyed by this wrapper's own type name.
            foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement domainElement in organization.GetReferencingDomainElements("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetAndStereoTypeSettings", session)) {
                result.Add(new SelectTargetAndStereoTypeSettings(session, domainElement));
            }
            return result;
        }
    }
}
