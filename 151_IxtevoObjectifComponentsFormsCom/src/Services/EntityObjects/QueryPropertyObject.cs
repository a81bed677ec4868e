/*
 * Holds a query property or its revision as two values: its full navigation property string, built
 * by QueryPropertyExtensions, and its position. QueryInstanceObject uses the position to put
 * properties in order.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
  /// <summary>
  /// Class to efficiently compute certain properties in a client.
  /// </summary>
  public class QueryPropertyObject : ElementObject
  {
    public QueryPropertyObject(RiaSession session, QueryProperty entity)
      : base(session, entity)
    {
      FullNavigationProperty = QueryPropertyExtensions.GetFullNavigationProperty(entity);
      // ReSharper disable once UseNullPropagation
      var position = entity.ElementPosition;
      // A missing element position becomes long.MaxValue. For example, properties at positions 2,
      // none and 0 sort as 0, 2, none.
      Position = position == null ? long.MaxValue : position.Position;
    }

    public QueryPropertyObject(RiaSession session, QueryPropertyRevision entityRevision)
      : base(session, entityRevision)
    {
      FullNavigationProperty = QueryPropertyExtensions.GetFullNavigationProperty(entityRevision);
      // ReSharper disable once UseNullPropagation
      var position = entityRevision.ElementPosition;
      Position = position == null ? long.MaxValue : position.Position;
    }

    public string FullNavigationProperty { get; private set; }

    public long Position { get; private set; }
  }
}
