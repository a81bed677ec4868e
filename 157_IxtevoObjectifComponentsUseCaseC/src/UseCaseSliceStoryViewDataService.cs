using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// View Service für ein(e) <see cref="UseCaseSliceStoryViewData"/> wird kann für verschiedene
    /// Actions aktiviert werden (z.B. Query, Create, Save). Der View wendet diese Service auf für
    /// Elemente auf der ein Aktion geschehen soll (z.B. Query) und ausserdem in Kombination mit 
    /// einem anderen Element (dem Parent/Owner).
    /// </summary>
    public class UseCaseSliceStoryViewDataService
        : EntityViewDataServiceBase<UseCaseSliceStoryViewData, UseCaseStory>
    {
        #region Copy functions


        /// <summary>
        /// Diese Funktion kopiert die Eigenschaften vom Use Case Slice Story in das View Data Objekt. 
        /// 
        /// </summary>
        /// <param name="session">Die Session in welcher der Vorgang durchlaufen sollte.</param>
        /// <param name="resultViewData">Das Ergebnis-View Data Objekt, in welches die werte 
        /// vom Originalobjekt kopiert werden sollen.</param>
        /// <param name="parentEntity">Das Parentobjekt, über welches der hier definierte Queryvorgang durchgeführt wird.</param>
        /// <param name="sourceEntity">Das Original, von welchem das ViewData erstellt werden soll.</param>
        /// <param name="entityType">Der Entity Type gegeben als System Type für effizientere Verarbeitung.</param>
        /// <param name="depth">Die Tiefe dieses Copyvorganges.</param>
        /// <param name="filter">Filtrations- und Sortierungsbedingungen für den QueryFilter (nur relevant für den Query Service).</param>
        protected override void CopyFromEntity(RiaSession session, UseCaseSliceStoryViewData resultViewData, object parentEntity,
            UseCaseStory sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Load UseCaseSlice
            IEnumerable<KeyValuePair<object, Type>> _UseCaseSlices = new List<KeyValuePair<object, Type>>();

            // Without a source entity the slices stay an empty list, so the collection query below
            // never receives null.
            if (sourceEntity != null)
            {
                _UseCaseSlices = session.LoadExtendingEntities<UseCaseSliceStoryViewData>(
                    "UseCaseSlices",
                    sourceEntity, filter);
            }


            #region LoadChildren
            if (sourceEntity != null)
            {

                GrandChildCounts childCounts = null;
                // Grandchild counts are only fetched for the top level of a query; at deeper
                // levels null is passed on.
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    childCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                #region Copying values
                resultViewData.Name = sourceEntity.Name;
                #endregion

                #region Wrapping
                // The flow links go through GetItems with their property name and the filter, so
                // filtering and sorting of the query also apply to them.
                IEnumerable<UseCaseFlowRshp> _AssignedUseCaseFlows = GetItems(session, sourceEntity.UseCaseFlowRshps, "UseCaseFlowRshps", filter);
                #endregion Wrapping

                #region Setting Child ViewDatas
                resultViewData.AssignedUseCaseFlows = ViewDataServiceFactory.QueryViewDataCollection<UseCaseFlowRshpViewData>(session, _AssignedUseCaseFlows, depth, filter, childCounts);
                resultViewData.UseCaseSlices = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, _UseCaseSlices, depth, filter, childCounts);
                #endregion Setting Child ViewDatas
            }
            // Wenn an diesem Element ein Parent hängt wird hier die Owner Entity ID gesetzt (z.B. Library als Parent beim Diagram)
            if (sourceEntity != null)
            {
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            #endregion LoadChildren
        }

        /// <summary>
        /// Diese Funktion kopiert die Daten vom ViewData Objekt in das Entity. 
        /// </summary>
        /// <param name="session">Die Session in welcher der Vorgang durchlaufen sollte.</param>
        /// <param name="targetEntity">Das Entity Ergebnis, in welches die werte vom ViewData Objekt kopiert werden sollen.</param>
        /// <param name="sourceViewData">Das gegebene ViewData Objekt, von welchem die Werte kopiert werden sollte.</param>
        protected override void CopyToEntity(RiaSession session, UseCaseStory targetEntity, UseCaseSliceStoryViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;

            // The story is saved before its flow links, so the owned list below has a persisted
            // owner to attach to.
            session.SaveOrUpdate(targetEntity);

            #region Saving connection/ children
            // The list on the entity is brought in line with AssignedUseCaseFlows from the screen.
            session.SaveOwnedEntityList(targetEntity, targetEntity.UseCaseFlowRshps, sourceViewData.AssignedUseCaseFlows);
            #endregion Saving connection/ children
        }
        #endregion Copy functions

        #region CreateEntity        

        /// <summary>
        /// Type spezifische Methode zum erstellen eines Entities.
        /// </summary>
        /// <param name="session">Die Session in welcher der Vorgang durchlaufen sollte.</param>
        /// <param name="parentEntity">Das Parentobjekt als Entity.</param>
        /// <returns>Das erstellte UseCaseStory Entity.</returns>
        protected override UseCaseStory CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseStory entity = null;
            if (parentEntity is IUseCase)
            {
                var parentUseCase = (IUseCase)parentEntity;
                entity = new UseCaseStory();
                entity.UseCase = parentUseCase;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                entity = new UseCaseStory();
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
        #endregion CreateEntity
    }
}
