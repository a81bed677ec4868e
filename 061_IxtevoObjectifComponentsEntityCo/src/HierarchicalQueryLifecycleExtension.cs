/*
 * Reacts to changes in hierarchical queries. Any property update on a persisted query touches the
 * root of its parent chain. Deleting a query first removes its persisted navigation infos, its
 * query properties and its available-query-for-stereotype records.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
   public class HierarchicalQueryLifecycleExtension : EntityExtensionBase<HierarchicalQuery>
   {
      public override EntityExtensionType GetExtensionType()
      {
         return EntityExtensionType.DeleteEntity | EntityExtensionType.UpdateEntityProperty;
      }

      public override void OnUpdate(ISession session, HierarchicalQuery entity, string propertyName)
      {
         // Nothing is done for a null entity or for one that is not yet persistent.
         if (entity == null || !entity.IsEntityPersistent)
         {
            return;
         }

         HierarchicalQuery cntrlr = entity;

         // Walks ParentQuery up to the topmost query. For a query C whose parent is B, whose
         // parent is A, the loop ends on A, and A is touched whichever property of C changed.
         while (cntrlr.ParentQuery != null)
         {
            cntrlr = cntrlr.ParentQuery;
         }

         if (cntrlr != null)
         {
            cntrlr.Touch();
         }
      }

      /// <summary>
      /// Dependent records are removed one collection at a time. Entries that are not yet
      /// persistent are skipped rather than removed.
      /// </summary>
      public override void OnDelete(ISession session, HierarchicalQuery entity)
      {
         // -- permalinks for HierarchicalQueryNavigationInfo bm_HierarchicalQuery_Navigation_Infos
         foreach (HierarchicalQueryNavigationInfo navigationInfo in entity.QueryNavigationInfos)
         {
            if (navigationInfo.IsEntityPersistent)
            {
               navigationInfo.Remove();
            }
         }

         // -- permalinks for HierarchicalQueryProperty bm_HierarchicalQuery_Query_Properties
         foreach (HierarchicalQueryProperty queryProperty in entity.QueryProperties)
         {
            if (queryProperty.IsEntityPersistent)
            {
               queryProperty.Remove();
            }
         }

         // -- permalinks for AvailableHierarchicalQueryForStereotype bm_AvailableHierarchicalQueryStereotype_Query
         var query = HierarchicalQueryExtension.GetAvailableHierarchicalQueriesForStereotype(entity, session);
         // The records come from
         // HierarchicalQueryExtension.GetAvailableHierarchicalQueriesForStereotype using the
         // current session, not from a collection on the entity.
         foreach (var avHQStereotype in query)
         {
            if (avHQStereotype.IsEntityPersistent)
            {
               avHQStereotype.Remove();
            }
         }

      }
   }
}
