/*
 * Fills the select-mail dialog view data from a project and its mailbox tree.
 * SelectMailDialogDataService copies a project's Mailbox by handing it to ViewDataServiceFactory
 * one depth level lower. The factory then fills a SelectMailDialogMailboxViewData with the mailbox
 * name, its mails and its nested mailboxes, and each nested mailbox is filled the same way. When
 * the source entity is null, only an owner id taken from the parent entity is set. At depth 1,
 * grand-child counts for the source entity are fetched and passed to the nested queries.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  
  
  public  class SelectMailDialogMailboxViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectMailDialogMailboxViewData, global::Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox>
  {
    
    protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectMailDialogMailboxViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox sourceEntity, System.Type entityType, int depth, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter, Ixtevo.RiaFramework.RiaServices.ChildCounts childCounts)
    {
      int depthminus = System.Math.Max(0, depth - 1);
      global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox> children = new System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox>();
      long? child_count_of_children = default(long?);
      if (sourceEntity != null) {
        // At depth 0 or below, a "Mailboxes" count already supplied by the caller is kept in place
        // of loading the items, so the nested list can be built lazily from that number. With no
        // count, the items are loaded through GetItems using the filter.
        if (depth <= 0) {
          if (! childCounts.GetChildCount ("Mailboxes").HasValue) {
            children = GetItems (session, sourceEntity.Mailboxes, "Mailboxes", filter);
          }
          else {
            child_count_of_children = childCounts.GetChildCount ("Mailboxes");
          }
        }
        else {
          // At a positive depth, the child mailboxes are loaded on every call.
          children = GetItems (session, sourceEntity.Mailboxes, "Mailboxes", filter);
        }
      }
      
      
      global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Mail> children1 = new System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Mail>();
      if (sourceEntity != null) {
        // Mails are loaded for any non-null mailbox, whatever the depth.
        children1 = GetItems (session, sourceEntity.Mails, "Mails", filter);
      }
      if (sourceEntity != null) {
        Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
        
        // Grand-child counts are looked up only at depth 1. At any other depth, null is passed to
        // the factory queries below.
        if (depth == 1) {
          Ixtevo.RiaFramework.RiaViewData.EntityId childEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = this.GetGrandChildCounts(session, childEntityId);
        }
        resultViewData.MailboxName = sourceEntity.Name;
        resultViewData.Mails = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectMailDialogMailViewData>(session, children1, depth, filter, grandChildCounts);
        // At depth 0, the lazy collection gets the precomputed count, or the loaded children when
        // no count was supplied. Other depths pass depth, filter and grand-child counts so the
        // factory can fill the nested mailboxes in turn. A negative depth also takes the second
        // branch.
        if (depth == 0) {
          resultViewData.Mailboxes = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryLazyViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectMailDialogMailboxViewData>(session, child_count_of_children, children);
        }
        else {
          resultViewData.Mailboxes = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryLazyViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectMailDialogMailboxViewData>(session, children, depth, filter, grandChildCounts);
        }
        if (sourceEntity.Owner != null) {
          resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else {
        // With no mailbox to read, the owner id falls back to the entity the view data is created
        // under.
        if (parentEntity != null) {
          resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
        }
      }
    }
  }
  
  
  public  class SelectMailDialogDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectMailDialogData, global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project>
  {
    
    protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectMailDialogData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.Project sourceEntity, System.Type entityType, int depth, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
    {
      int depthminus = System.Math.Max(0, depth - 1);
      // The parent is kept under its own name so that the empty-mailbox initialisation below is
      // placed under the same parent.
      object parentEntityForMailbox = parentEntity;
      if (sourceEntity != null) {
        Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
        
        if (depth == 1) {
          Ixtevo.RiaFramework.RiaViewData.EntityId childEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = this.GetGrandChildCounts(session, childEntityId);
        }
        // The mailbox is queried one level shallower. For example, depth 3 gives the mailbox depth
        // 2, and depth 0 stays 0 because of Math.Max. With no mailbox, the Mailbox property is
        // left unset.
        if (sourceEntity.Mailbox != null) {
          resultViewData.Mailbox = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectMailDialogMailboxViewData>(session, sourceEntity.Mailbox, depthminus, filter, grandChildCounts);
        }
        if (sourceEntity.Owner != null) {
          resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else {
        if (parentEntity != null) {
          resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
        }
        // With no project, the factory builds an initial mailbox view data under the same parent
        // at the reduced depth.
        resultViewData.Mailbox = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.InitViewData<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectMailDialogMailboxViewData>(session, parentEntityForMailbox, depthminus, filter);
      }
    }
  }
  
  
  public  class EntityContextWithTagViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.EntityContextWithTagViewData, object>
  {
    
    /// <summary>
    /// No entity values are copied into this view data.
    /// </summary>
    protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.EntityContextWithTagViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
    {
    }
  }
}
