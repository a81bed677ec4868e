/*
 * Registered as a delete extension for Pattern entities, it removes the dependency wrappers that
 * point at a pattern being deleted. Only view-group pattern items and query pattern items under
 * the pattern's element context are touched.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices
{
  public class PatternDeleteExtension : EntityExtensionBase<Pattern>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Delete;
    }

    public override void OnDelete(ISession session, Pattern entity)
    {
      var riaSession = session.GetRiaSession();
      // If the pattern has no element context, nothing is removed; otherwise the LIKE prefix on
      // HierarchicalOwnerId limits the search to entries under that context.
      if (entity.TryGetElementContext(riaSession, null, out var projectContext))
      {
        foreach (var wrapper in session.CreateCriteria<IDomainDependency>()
          .Add(Restrictions.Like("HierarchicalOwnerId", projectContext.HierarchicalOwnerId + "%"))
          .Add(Restrictions.Or(
            Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem"),
            Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem")))
          .Add(Restrictions.Eq("ReferencedElement", entity))
          .List<IDomainDependency>())
        {
          wrapper.Remove();
        }
      }
    }
  }
}
