/*
 * Runs when an element is deleted and clears or removes every row that points at it. References
 * from customized view types, patterns and pattern element configurations are nulled. Domain
 * element and dependency properties, query context rows, pattern element configurations, element
 * access rows and reviews that point at the element are removed or deleted. Messages that share
 * the element lose the link but may keep its name. Two removal styles appear: the entity's own
 * Remove, and session.Delete.
 */
using NHibernate;
using NHibernate.Criterion;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public partial class IElementDeleteExtension : EntityExtensionBase<IElement>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Delete;
    }

    public override void OnDelete(ISession session, IElement entity)
    {
      var riaSession = session.GetRiaSession();

      // Each lambda nulls the named property on the matching rows of the second type argument.
      // This detaches those rows rather than deleting them.
      entity.ResetReferences<IElement, CustomizedViewType>(session, "ContextElement", i => i.ContextElement = null);
      entity.ResetReferences<IElement, Pattern>(session, "ElementToEditAfterApplyPattern", i => i.ElementToEditAfterApplyPattern = null);
      entity.ResetReferences<IElement, PatternElementConfiguration>(session, "DefaultTargetElement", i => i.DefaultTargetElement = null);

      RemoveReferencingDomainElementProperties(session, entity);
      RemoveReferencingDomainDependencyProperties(session, entity);

      // Only persistent rows are removed here. Context rows that are not persistent are left as
      // they are.
      var queryInstanceContextElements = session.CreateCriteria<QueryInstanceContextElement>().Add(Restrictions.Eq("Element", entity)).List<QueryInstanceContextElement>();
      foreach (var queryInstanceContextElement in queryInstanceContextElements)
      {
        if (queryInstanceContextElement.IsEntityPersistent)
          queryInstanceContextElement.Remove();
      }

      var hierarchicalQueryContextElements = session.CreateCriteria<HierarchicalQueryContextElement>().Add(Restrictions.Eq("ContextElement", entity)).List<HierarchicalQueryContextElement>();
      foreach (var hierarchicalQueryContextElement in hierarchicalQueryContextElements)
      {
        if (hierarchicalQueryContextElement.IsEntityPersistent)
          hierarchicalQueryContextElement.Remove();
      }

      var patternElementConfigurationsWithElements = session.CreateCriteria<PatternElementConfiguration>().Add(Restrictions.Eq("PatternElement", entity)).List<PatternElementConfiguration>();
      foreach (var patternElementConfiguration in patternElementConfigurationsWithElements)
      {
        if (patternElementConfiguration.IsEntityPersistent)
          patternElementConfiguration.Remove();
      }

      var messagesWithSharedElements = session.CreateCriteria<Message>().Add(Restrictions.Eq("SharedElement", entity)).List<Message>();
      foreach (var messageWithSharedElement in messagesWithSharedElements)
      {
        messageWithSharedElement.SharedElement = null;

        // The element's name is copied onto the message only when no shared element UUID is
        // stored. A message that already has a UUID keeps its existing name.
        if (!messageWithSharedElement.SharedElementUuid.HasValue)
          messageWithSharedElement.SharedElementName = entity.Name;
      }

      var elementAccessInstances = session.CreateCriteria<ElementAccess>().Add(Restrictions.Eq("Element", entity)).List<ElementAccess>();
      // Unlike the loops above, access rows are deleted through the session with no persistence
      // check.
      elementAccessInstances.ForEach(session.Delete);

      RemoveElements<Review>(session, entity, "ElementToReview");
    }

    /// <summary>
    /// Deletes the rows of T whose reference property points at the element.
    /// </summary>
    private void RemoveElements<T>(ISession session, IElement entity, string referencePropertyName) where T : class
    {
      // Runs one criteria query per call and deletes each match through the session. With no
      // matches, nothing is deleted.
      foreach (var element in session.CreateCriteria<T>().Add(Restrictions.Eq(referencePropertyName, entity)).List<T>())
      {
        session.Delete(element);
      }
    }

    private void RemoveReferencingDomainElementProperties(ISession session, IElement referencedEntity)
    {
      // Selects every domain element property whose reference value is this element. Only
      // persistent ones are deleted.
      var referencingEntities = session.CreateCriteria<IDomainElementProperty>().Add(Restrictions.Eq("ValueAsReference", referencedEntity)).List<IDomainElementProperty>();

      foreach (var referencingEntity in referencingEntities)
      {
        if (referencingEntity.IsEntityPersistent)
          session.Delete(referencingEntity);
      }
    }

    private void RemoveReferencingDomainDependencyProperties(ISession session, IElement referencedEntity)
    {
      var referencingEntities = session.CreateCriteria<IDomainDependencyProperty>().Add(Restrictions.Eq("ValueAsReference", referencedEntity)).List<IDomainDependencyProperty>();

      foreach (var referencingEntity in referencingEntities)
      {
        if (referencingEntity.IsEntityPersistent)
          session.Delete(referencingEntity);
      }
    }
  }
}
