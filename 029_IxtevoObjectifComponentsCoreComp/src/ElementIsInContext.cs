/*
 * Holds two context predicates. One compares the id of the context the session resolves for an
 * element with the param text. The other maps a context name in param to the HierarchicalQuery
 * execution kinds that belong to it.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class ElementIsInContext : PredicateBase<IElement>
    {
        public override bool Invoke(RiaSession session, IElement element, String propertyName, String param)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // An empty param throws instead of yielding false, since there is no id to compare.
            if (String.IsNullOrEmpty(param))
            {
                throw new ArgumentNullException("param");
            }

            var context = session.GetContextOrDefault(element);

            // Elements for which the session finds no context never match.
            if (context == null)
            {
                return false;
            }

            // Ids are compared as text, so a context id 42 matches "42" but not " 42" or "042".
            return context.Id.ToString() == param;
        }
    }

    /// <summary>
    /// Returns true if the execution kind of the HierarchicalQuery belongs to the context specified in the param
    /// </summary>
    [PredicateConfiguration(true)]
    public class HierarchicalQueryHasExecutionKindContext : PredicateBase<HierarchicalQuery>
    {
        public override bool Invoke(RiaSession session, HierarchicalQuery element, String propertyName, string param)
        {
            // The context name must match exactly, with case. Any other name, including null,
            // falls through to false.
            switch (param)
            {
                case "Package":
                {
                    // Each context name accepts its base kind plus a related variant; for example,
                    // Activity also accepts ActivityAsterisk.
                    return element.ExecutionKind == ExecutionKind.PACKAGE ||
                       element.ExecutionKind == ExecutionKind.PackageWithResult;
                }
                case "Activity":
                {
                    return element.ExecutionKind == ExecutionKind.ACTIVITY ||
                        element.ExecutionKind == ExecutionKind.ActivityAsterisk;
                }
                case "Artifact":
                {
                    return element.ExecutionKind == ExecutionKind.ARTIFACT
                        || element.ExecutionKind == ExecutionKind.ArtifactGlobal;
                }
                case "Project":
                {
                    return element.ExecutionKind == ExecutionKind.PROJECT;
                }
                case "Organization":
                {
                    return element.ExecutionKind == ExecutionKind.Organization;
                }
                
            }

            return false;
        }
    }
}
