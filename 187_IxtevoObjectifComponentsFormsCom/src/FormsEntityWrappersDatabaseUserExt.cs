/*
 * Adds extension methods on DatabaseUser that list the settings elements the user owns as typed
 * wrappers, one method per settings subtype. Each method filters the user's DomainElements by
 * exact SubtypeName and wraps every match in a new wrapper bound to the supplied session. A user
 * with no matching elements gets an empty list, never null.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers     {
    [EntityWrapperExtension(typeof(DatabaseUser))]
    public static class FormsEntityWrappersDatabaseUserExt {
        [ExtensionMethodWrapperType(typeof(FormSettings))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "DomainElements")]
        public static IList<FormSettings> GetFormSettings(this DatabaseUser databaseUser, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
            IList<FormSettings> result = new List<FormSettings>();
            // Filtering happens in memory over the user's DomainElements collection. The string
            // must match the SubtypeName written by the FormSettings wrapper exactly.
            foreach (IDomainElement entity in databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormSettings")) {
                result.Add(new FormSettings(session, entity));
            }
            return result;
        }
        [ExtensionMethodWrapperType(typeof(FormDesignerSettings))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "DomainElements")]
        public static IList<FormDesignerSettings> GetFormDesignerSettings(this DatabaseUser databaseUser, Ixtevo.RiaFramework.RiaServices.RiaSession session) {
            IList<FormDesignerSettings> result = new List<FormDesignerSettings>();
            // Each call builds new FormDesignerSettings objects over the same elements, so
            // wrappers from separate calls are different instances.
            foreach (IDomainElement entity in databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormDesignerSettings")) {
                result.Add(new FormDesignerSettings(session, entity));
            }
            return result;
        }
    }
}
