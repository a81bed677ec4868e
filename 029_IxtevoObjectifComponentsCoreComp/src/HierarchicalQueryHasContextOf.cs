/*
 * Checks a HierarchicalQuery against a param of the form "TypeFullName|StereoTypeName". The type
 * name must equal the query's EntityOrWrapperTypeFullName. For artifact-related types, the query's
 * context stereotype is also compared with a stereotype looked up by name through the session's
 * project or organization context.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class HierarchicalQueryHasContextOf : PredicateBase<HierarchicalQuery>
    {
        /// <summary>
        ///  Returns true if the HierarchicalQuery is of the context specified in the param and the contextstereotype
        /// </summary>
        public override bool Invoke(RiaSession session, HierarchicalQuery element, String propertyName, string param)
        {
            if (String.IsNullOrEmpty(param))
            {
                return false;
            }

            var paramValues = param.Split('|');
            var fullyQualifiedTypeName = paramValues[0];
            IStereoType contextStereoType = null;
          
            // Only exactly two segments trigger the stereotype lookup, and a third segment
            // disables it. The lookup runs before the type check, so an unknown stereotype name
            // throws even when the type would not match.
            if (paramValues.Length == 2)
            {
                var contextStereoTypeName = paramValues[1];
                contextStereoType = GetContextStereoType(session, element, contextStereoTypeName);
            }

            if (fullyQualifiedTypeName != element.EntityOrWrapperTypeFullName)
            {
                return false;
            }

            // By operator precedence this reads (stereotype given and type is Artifact) or type is
            // ArtifactRelationship. So ArtifactRelationship queries always need a context
            // stereotype, while Artifact queries are only checked when a stereotype was named.
            if ((contextStereoType != null && fullyQualifiedTypeName == typeof(Artifact).FullName)
                || fullyQualifiedTypeName == typeof(ArtifactRelationship).FullName)
            {
                if (element.ContextStereoType == null || (contextStereoType != null && !contextStereoType.Equals(element.ContextStereoType)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Finds the stereotype by name in whichever Project or Organization the session reports as
        /// the context. Any other kind of context, or a name with no match, ends in the exception.
        /// </summary>
        private static IStereoType GetContextStereoType(RiaSession session, HierarchicalQuery contextElement, string contextStereoTypeName)
        {
            IStereoType contextStereoType = null;

            var context = session.GetContext(contextElement);

            var project = context as Project;
            if (project != null)
            {
                contextStereoType = project.GetStereoTypeByName(session, contextStereoTypeName);
            }

            var organization = context as Organization;
            if (organization != null)
            {
                contextStereoType = organization.GetStereoTypeByName(session, contextStereoTypeName);
            }

            if (contextStereoType == null)
            {
                throw new Exception(string.Format("StereoType {0} does not exist.", contextStereoTypeName));
            }



            return contextStereoType;
        }
    }
}
