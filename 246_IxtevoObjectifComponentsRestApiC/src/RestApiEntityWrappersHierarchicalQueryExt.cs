/*
 * Gives HierarchicalQuery a method that lists the RestApiConfiguration elements referring to a
 * query, wrapping each one with the caller's session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers
{
  [EntityWrapperExtension(typeof(HierarchicalQuery))]
  public static class RestApiEntityWrappersHierarchicalQueryExt
  {
    [ExtensionMethodWrapperType(typeof(RestApiConfiguration))]
    [InverseDomainElementProperty(typeof(IDomainElementProperty), "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration", "HierarchicalQuery")]
    public static IList<RestApiConfiguration> GetRestApiConfigurations(this HierarchicalQuery hierarchicalQuery, RiaSession session)
    {
      IList<RestApiConfiguration> restApiConfigurations = new List<RestApiConfiguration>();
      // The string "HierarchicalQuery" has to match the property named in the attribute above.
      // Only referencing elements whose SubtypeName is RestApiConfiguration's full type name are
      // kept.
      foreach (var domainElement in hierarchicalQuery.GetReferencingDomainElementsForInverseReverence("HierarchicalQuery", session).Where(p => p.SubtypeName == typeof(RestApiConfiguration).FullName))
      {
        // Each call builds fresh wrappers, so two calls return distinct objects for the same
        // element.
        restApiConfigurations.Add(new RestApiConfiguration(session, domainElement));
      }
      // If nothing matches, the result is an empty list, never null.
      return restApiConfigurations;
    }

  }
}
