/*
 * Extends any IPackage with a method that collects the RestApiConfiguration elements referencing
 * the package and wraps each of them with the supplied session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers
{
  [EntityWrapperExtension(typeof(IPackage))]
  public static class RestApiEntityWrappersPackageExt
  {
    [ExtensionMethodWrapperType(typeof(RestApiConfiguration))]
    public static System.Collections.Generic.IList<RestApiConfiguration> GetAssignedRestApiConfigurations(this IPackage iPackage, RiaSession session)
    {
      System.Collections.Generic.IList<RestApiConfiguration> restApiConfigurations = new System.Collections.Generic.List<RestApiConfiguration>();
      // The type's full name is handed to GetReferencingDomainElements and no property name or
      // further filter is applied here. The list therefore holds whatever that call yields, one
      // new wrapper per element, and is empty if it yields nothing.
      foreach (var domainElement in iPackage.GetReferencingDomainElements(typeof(RestApiConfiguration).FullName, session))
      {
        restApiConfigurations.Add(new RestApiConfiguration(session, domainElement));
      }
      return restApiConfigurations;
    }

  }
}
