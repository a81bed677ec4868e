namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Backstage = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
    using RiaServices = Ixtevo.RiaFramework.RiaServices;
    using RiaViewData = Ixtevo.RiaFramework.RiaViewData;


    /// <summary>
    /// Service für die Erzeugung von ValueStreamBudgetDialogProjectViewData-Instanzen.
    /// </summary>
    public class ValueStreamBudgetDialogProjectViewDataService :
        Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Backstage.ValueStreamBudgetDialogProjectViewData, Entities.Project>
    {
        /// <summary>
        /// Kopiert die Daten eines Project Entity-Objektes in ein ValueStreamBudgetDialogProjectViewData-Objekt.
        /// </summary>
        /// <param name="session">Der verwendete RiaSession-Kontext.</param>
        /// <param name="resultViewData">Die Ergebnisinstanz des ViewDatas.</param>
        /// <param name="parentEntity">Das Objekt dessen Kind die Entity ist.</param>
        /// <param name="sourceEntity">Das Entity, dessen Daten kopiert werden.</param>
        /// <param name="entityType">Der statische Entity-Typ inkl. seiner Generatoren.</param>
        /// <param name="depth">Die noch zu kopierende Tiefe.</param>
        /// <param name="filter">Der anzuwendende RIA-Filter.</param>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Backstage.ValueStreamBudgetDialogProjectViewData resultViewData, object parentEntity, Entities.Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                
                // Grandchild counts are looked up only when exactly one level of copying remains.
                // At any other depth null is passed on to the collection query.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                

                
                
                                resultViewData.Name = sourceEntity.Name;
                                
                                var items_Budgets = GetItems(session, sourceEntity.Budgets, "Budgets", filter);
                                // Budgets get the same depth as the project, not childDepth, and
                                // only the items that GetItems let through under the given filter.
                                resultViewData.Budgets = ViewDataServiceFactory.QueryViewDataCollection<Backstage.ValueStreamBudgetDialogProjectBudgetViewData>(session, items_Budgets, depth, filter, grandChildCounts);
                                                
                // Without an owner, OwnerEntityId is not touched and keeps whatever the view data
                // already held.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
                
                
            }
            else if (parentEntity != null)
            {
                // With no source entity the view data is a blank for a new record. It still
                // records the parent's id, so it knows which entity it belongs under.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        
        /// <summary>
        /// Kopiert die Daten eines ValueStreamBudgetDialogProjectViewData-Objektes in ein Project Entity-Objekt.
        /// </summary>
        /// <param name="session">Der verwendete RiaSession-Kontext.</param>
        /// <param name="targetEntity">Das Entity, in das die Daten kopiert werden.</param>
        /// <param name="sourceViewData">Das ViewData, dessen Daten kopiert werden.</param>
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Entities.Project targetEntity, Backstage.ValueStreamBudgetDialogProjectViewData sourceViewData)
        {
            
                        targetEntity.Name = sourceViewData.Name;
                    

            // The project is saved before the budget list is synced, so it is known to the session
            // when SaveOwnedEntityList attaches budgets to it as their owner.
            session.SaveOrUpdate(targetEntity);

            

            
                        ViewDataServiceFactory.SaveOwnedEntityList<Entities.ProjectBudget, Backstage.ValueStreamBudgetDialogProjectBudgetViewData>(session, targetEntity, targetEntity.Budgets, sourceViewData.Budgets);

                
        }

        /// <summary>
        /// Creates a new entity instance inside the RIA session context.
        /// </summary>
        /// <param name="session">The source session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <returns>The result entity.</returns>
        protected override Entities.Project CreateEntity(RiaServices.RiaSession session, object parentEntity)
        {
            // Stays null when the parent matches none of the branches below, and the caller then
            // gets null back.
            Entities.Project result = null;

            // Order of the type checks matters. An Organization is tested before IElement, so if
            // it also implements IElement it is linked through ParentOrganization and not added to
            // owned elements.
            if (parentEntity is Entities.Organization)
            {
                Entities.Organization organization = (Entities.Organization)parentEntity;
                result = new Entities.Project();
                result.ParentOrganization = organization;
            }
            else if (parentEntity is Entities.IElement)
            {
                var elem = (Entities.IElement)parentEntity;
                result = new Entities.Project();
                elem.AddItemToOwnedElements(result);
            }
            else if (typeof(RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and creation is tried again on the wrapped instance, one
                // call per wrapper layer.
                result = this.CreateEntity(session, ((RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
    /// <summary>
    /// Service für die Erzeugung von ValueStreamBudgetDialogViewData-Instanzen.
    /// </summary>
    public class ValueStreamBudgetDialogViewDataService :
        Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Backstage.ValueStreamBudgetDialogViewData, Entities.ValueStream>
    {
        /// <summary>
        /// Kopiert die Daten eines ValueStream Entity-Objektes in ein ValueStreamBudgetDialogViewData-Objekt.
        /// </summary>
        /// <param name="session">Der verwendete RiaSession-Kontext.</param>
        /// <param name="resultViewData">Die Ergebnisinstanz des ViewDatas.</param>
        /// <param name="parentEntity">Das Objekt dessen Kind die Entity ist.</param>
        /// <param name="sourceEntity">Das Entity, dessen Daten kopiert werden.</param>
        /// <param name="entityType">Der statische Entity-Typ inkl. seiner Generatoren.</param>
        /// <param name="depth">Die noch zu kopierende Tiefe.</param>
        /// <param name="filter">Der anzuwendende RIA-Filter.</param>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Backstage.ValueStreamBudgetDialogViewData resultViewData, object parentEntity, Entities.ValueStream sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth for single nested view data, one less than the current depth and floored at
            // zero: depth 3 gives 2, depth 0 gives 0 rather than -1.
            var childDepth = Math.Max(0, depth - 1);
            // When there is no source entity, the blank project view data further down is
            // initialised against this parent.
            object valueStreamProjectTarget = parentEntity;
            if (sourceEntity != null)
            {
                
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                

                
                
                                resultViewData.Name = sourceEntity.Name;
                                
                                var items_Budgets = GetItems(session, sourceEntity.Budgets, "Budgets", filter);
                                                
                                if (sourceEntity.ValueStreamProject != null)
                {
                    // The linked project is copied one level shallower than the budgets, which
                    // keep the full depth.
                    resultViewData.ValueStreamProject = ViewDataServiceFactory.QueryViewData<Backstage.ValueStreamBudgetDialogProjectViewData>(session, sourceEntity.ValueStreamProject, childDepth, filter, grandChildCounts);
                }
                                resultViewData.Budgets = ViewDataServiceFactory.QueryViewDataCollection<Backstage.ValueStreamBudgetDialogProjectBudgetViewData>(session, items_Budgets, depth, filter, grandChildCounts);
                                                
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
                
                
            }
            else
            {
                
                                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                                // A new value stream always gets an initialised project view data,
                                // even when parentEntity is null.
                                resultViewData.ValueStreamProject = ViewDataServiceFactory.InitViewData<Backstage.ValueStreamBudgetDialogProjectViewData>(session, valueStreamProjectTarget, childDepth, filter);
                      }
        }

        
        /// <summary>
        /// Kopiert die Daten eines ValueStreamBudgetDialogViewData-Objektes in ein ValueStream Entity-Objekt.
        /// </summary>
        /// <param name="session">Der verwendete RiaSession-Kontext.</param>
        /// <param name="targetEntity">Das Entity, in das die Daten kopiert werden.</param>
        /// <param name="sourceViewData">Das ViewData, dessen Daten kopiert werden.</param>
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Entities.ValueStream targetEntity, Backstage.ValueStreamBudgetDialogViewData sourceViewData)
        {
            
                        targetEntity.Name = sourceViewData.Name;
                                // A null project in the view data clears the link on the entity.
                                if (sourceViewData.ValueStreamProject == null)
                {
                    targetEntity.ValueStreamProject = null;
                }
                else if (sourceViewData.ValueStreamProject.IsTransient)
                {
                    // A project that is not stored yet is inserted first. The entity is then
                    // loaded by the new id so the link points at the persisted instance.
                    EntityId idValueStreamProject = ViewDataServiceFactory.InsertViewData(session,  sourceViewData.ValueStreamProject);
                    targetEntity.ValueStreamProject =  EntityService.QueryEntity<Entities.Project>(session, idValueStreamProject);
                }
                else
                {
                    // The stored project is reloaded only when the link is missing or points at a
                    // different id. Unchanged links are kept as they are.
                    if (targetEntity.ValueStreamProject == null || sourceViewData.ValueStreamProject.EntityId != EntityService.GetEntityId(session, targetEntity.ValueStreamProject))
                    {
                        targetEntity.ValueStreamProject = EntityService.QueryEntity<Entities.Project>(session, sourceViewData.ValueStreamProject.EntityId);
                    }
                    // Edits to the linked project are written back whether or not the link itself
                    // changed.
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ValueStreamProject);
                }
            

            // The value stream must be saved before its budgets are synced against it as owner.
            session.SaveOrUpdate(targetEntity);

            

                        ViewDataServiceFactory.SaveOwnedEntityList<Entities.ProjectBudget, Backstage.ValueStreamBudgetDialogProjectBudgetViewData>(session, targetEntity, targetEntity.Budgets, sourceViewData.Budgets);

                
        }

                /// <summary>
        /// Creates a new entity instance inside the RIA session context.
        /// </summary>
        /// <param name="session">The source session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <returns>The result entity.</returns>
        protected override Entities.ValueStream CreateEntity(RiaServices.RiaSession session, object parentEntity)
        {
            Entities.ValueStream result = null;

            // Project is tested before IElement, so a Project parent always becomes the Container
            // and is never reached through owned elements.
            if (parentEntity is Entities.Project)
            {
                Entities.Project project = (Entities.Project)parentEntity;
                result = new Entities.ValueStream();
                result.Container = project;
            }
            else if (parentEntity is Entities.IElement)
            {
                var elem = (Entities.IElement)parentEntity;
                result = new Entities.ValueStream();
                elem.AddItemToOwnedElements(result);
            }
            else if (typeof(RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
