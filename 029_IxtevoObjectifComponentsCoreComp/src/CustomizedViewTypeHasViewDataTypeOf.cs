/*
 * Checks whether a customized view type resolves, through the session, to a view type whose fully
 * qualified name matches the param text.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class CustomizedViewTypeHasViewDataTypeOf : PredicateBase<CustomizedViewType>
    {
        public override bool Invoke(RiaSession session, CustomizedViewType customizedViewType, String propertyName, string param)
        {
            // An empty or missing param never matches, so no view type lookup is made.
            if (String.IsNullOrEmpty(param))
            {
                return false;
            }

            var viewType = customizedViewType.GetViewType(session);

            if (viewType == null)
            {
                return false;
            }

            // Case is ignored under the invariant culture, so "a.b.view" matches a view type named
            // "A.B.View".
            return String.Equals(param, viewType.FullyQualifiedName, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
