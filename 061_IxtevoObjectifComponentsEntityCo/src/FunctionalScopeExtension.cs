/*
 * Collects a functional scope together with every scope it includes, directly or through nested
 * compositions, by depth-first recursion over IncludedFunctionalScopes.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class FunctionalScopeExtension
    {
        #region Public virtual methods
        /// <summary>
        /// Gets the seccope with included functional scopes recursive.
        /// </summary>
        /// <param name="functionalScope">The functional scope.</param>
        public static IEnumerable<FunctionalScope> GetScopeWithIncludedFunctionalScopesRecursive(this FunctionalScope functionalScope)
        {
            var scopes = new List<FunctionalScope>(new[] { functionalScope });
            foreach (var fs in functionalScope.IncludedFunctionalScopes.Select(scope => scope.IncludedFunctionalScope).ToArray())
            {
                scopes.AddRange(fs.GetScopeWithIncludedFunctionalScopesRecursive());
            }
            // Distinct drops scopes reached by more than one path. For example, if A includes B
            // and C and both include D, the list A, B, D, C, D yields A, B, D, C.
            return scopes.Distinct();
        }
        #endregion

    }
}
