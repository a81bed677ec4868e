/*
 * Adds extension methods on Form that return the settings elements referring to a given form,
 * wrapped by type. Each method asks GetReferencingDomainElements for elements of one subtype name
 * within the given session. It then wraps each result in a new FormSettings or
 * FormDesignerSettings object, and returns an empty list when nothing refers to the form.
 */
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers
{
    [EntityWrapperExtension(typeof(Form))]
    public static class FormsEntityWrappersFormExt
    {
        [ExtensionMethodWrapperType(typeof(FormSettings))]
        public static IList<FormSettings> GetFormSettings(this Form form, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<FormSettings> instance = new List<FormSettings>();
            // The subtype string selects which referencing elements come back and must equal the
            // SubtypeName stored on FormSettings elements.
            foreach (IDomainElement item in form.GetReferencingDomainElements("Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormSettings", session))
            {
                instance.Add(new FormSettings(session, item));
            }

            return instance;
        }

        [ExtensionMethodWrapperType(typeof(FormDesignerSettings))]
        public static IList<FormDesignerSettings> GetFormDesignerSettings(this Form form, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<FormDesignerSettings> instance = new List<FormDesignerSettings>();
            // Finds the FormDesignerSettings elements that reference this form, using the same
            // full-name string the delete extension queries on.
            foreach (IDomainElement item in form.GetReferencingDomainElements("Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormDesignerSettings", session))
            {
                instance.Add(new FormDesignerSettings(session, item));
            }

            return instance;
        }
    }
}
