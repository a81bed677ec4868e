/*
 * Adds to DirectoryProduct a lookup that finds the RestApiConfiguration elements referring to a
 * product and wraps each of them in a new RestApiConfiguration bound to the given session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers
{
  [EntityWrapperExtension(typeof(DirectoryProduct))]
  public static class RestApiEntityWrappersDirectoryProductExt
  {
    [ExtensionMethodWrapperType(typeof(RestApiConfiguration))]
    [InverseDomainElementProperty(typeof(IDomainElementProperty), "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration", "DirectoryProduct")]
    public static IList<RestApiConfiguration> GetRestApiConfigurations(this DirectoryProduct directoryProduct, RiaSession session)
    {
      var restApiConfigurations = new List<RestApiConfiguration>();
      // The lookup is keyed by "DirectoryProduct", the same name given in the attribute above. The
      // Where then drops any referencing element whose SubtypeName is not RestApiConfiguration's
      // full type name.
      foreach (var domainElement in directoryProduct.GetReferencingDomainElementsForInverseReverence("DirectoryProduct", session).Where(p => p.SubtypeName == typeof(RestApiConfiguration).FullName))
      {
        restApiConfigurations.Add(new RestApiConfiguration(session, domainElement));
      }
      // This is a new list on each call, and it is empty rather than null when nothing matches.
      return restApiConfigurations;
    }

  }
}
