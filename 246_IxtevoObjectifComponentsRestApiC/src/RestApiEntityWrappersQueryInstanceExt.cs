/*
 * Lets a QueryInstance report the RestApiConfiguration elements that reference it, each wrapped in
 * a new RestApiConfiguration tied to the given session.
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
  [EntityWrapperExtension(typeof(QueryInstance))]
  public static class RestApiEntityWrappersQueryInstanceExt
  {
    [ExtensionMethodWrapperType(typeof(RestApiConfiguration))]
    [InverseDomainElementProperty(typeof(IDomainElementProperty), "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration", "QueryInstance")]
    public static IList<RestApiConfiguration> GetRestApiConfigurations(this QueryInstance queryInstance, RiaSession session)
    {
      IList<RestApiConfiguration> restApiConfigurations = new List<RestApiConfiguration>();
      // The lookup uses the name "QueryInstance", matching the attribute above. The Where keeps
      // only elements whose SubtypeName equals RestApiConfiguration's full type name.
      foreach (var domainElement in queryInstance.GetReferencingDomainElementsForInverseReverence("QueryInstance", session).Where(p => p.SubtypeName == typeof(RestApiConfiguration).FullName))
      {
        restApiConfigurations.Add(new RestApiConfiguration(session, domainElement));
      }
      // Every call returns a new list, which is empty when no configuration references the
      // instance.
      return restApiConfigurations;
    }

  }
}
