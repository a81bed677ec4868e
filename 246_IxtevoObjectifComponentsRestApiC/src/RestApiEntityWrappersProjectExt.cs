/*
 * Adds two methods to Project that pick RestApiConfiguration and GitConfiguration entries out of
 * the project's own DomainElements and wrap them. A matching SubtypeName decides which list an
 * element lands in.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers
{
  [EntityWrapperExtension(typeof(Project))]
  public static class RestApiEntityWrappersProjectExt
  {
    [ExtensionMethodWrapperType(typeof(RestApiConfiguration))]
    [Subsets(typeof(IElement), "DomainElements")]
    public static System.Collections.Generic.IList<RestApiConfiguration> GetRestApiConfigurations(this Project project, RiaSession session)
    {
      var restApiConfigurations = new System.Collections.Generic.List<RestApiConfiguration>();
      // This reads the DomainElements collection held by the project rather than querying through
      // the session. The session is only passed on to each wrapper's constructor.
      foreach (var domainElement in project.DomainElements.Where(p => p.SubtypeName == typeof(RestApiConfiguration).FullName))
      {
        restApiConfigurations.Add(new RestApiConfiguration(session, domainElement));
      }
      return restApiConfigurations;
    }

    [ExtensionMethodWrapperType(typeof(GitConfiguration))]
    [Subsets(typeof(IElement), "DomainElements")]
    public static System.Collections.Generic.IList<GitConfiguration> GetGitConfigurations(this Project project, RiaSession session)
    {
      var gitConfigurations = new System.Collections.Generic.List<GitConfiguration>();
      // This follows the same pattern as the method above, filtering on GitConfiguration's full
      // type name. It returns an empty list when the project holds none.
      foreach (var domainElement in project.DomainElements.Where(p => p.SubtypeName == typeof(GitConfiguration).FullName))
      {
        gitConfigurations.Add(new GitConfiguration(session, domainElement));
      }
      return gitConfigurations;
    }

  }
}
