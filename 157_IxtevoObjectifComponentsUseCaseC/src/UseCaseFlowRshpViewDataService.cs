using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// View Service für ein(e) <see cref="UseCaseFlowRshpViewData"/> wird kann für verschiedene
    /// Actions aktiviert werden (z.B. Query, Create, Save). Der View wendet diese Service auf für
    /// Elemente auf der ein Aktion geschehen soll (z.B. Query) und ausserdem in Kombination mit 
    /// einem anderen Element (dem Parent/Owner).
    /// </summary>
    public class UseCaseFlowRshpViewDataService
        : EntityAndRevisionViewDataServiceBase<UseCaseFlowRshpViewData, UseCaseFlowRshp, UseCaseFlowRshpRevision>
    {
        #region Copy functions


        /// <summary>
        /// Diese Funktion kopiert die Eigenschaften vom Use Case Flow in das View Data Objekt. 
        /// </summary>
        /// <param name="session">Die Session in welcher der Vorgang durchlaufen sollte.</param>
        /// <param name="resultViewData">Das Ergebnis-View Data Objekt, in welches die werte 
        /// vom Originalobjekt kopiert werden sollen.</param>
        /// <param name="parentEntity">Das Parentobjekt, über welches der hier definierte Queryvorgang durchgeführt wird.</param>
        /// <param name="sourceEntity">Das Originalobjekt von welchem das View Data erstellt werden soll.</param>
        /// <param name="entityType">Der Entity Type gegeben als System Type für effizientere Verarbeitung.</param>
        /// <param name="depth">Die Tiefe dieses Copyvorganges.</param>
        /// <param name="filter">Filtrations- und Sortierungsbedingungen für den QueryFilter (nur relevant für den Query Service).</param>
        protected override void CopyFromEntity(RiaSession session, UseCaseFlowRshpViewData resultViewData, object parentEntity,
            UseCaseFlowRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The flow's Uuid is sent alongside its entity id; Guid.Empty marks a link without a
            // flow, which CopyToEntity then leaves to UseCaseFlowId.
            if (sourceEntity != null)
            {
                resultViewData.UseCaseFlowIntermediaryId = sourceEntity.UseCaseFlow != null
                    ? sourceEntity.UseCaseFlow.Uuid
                    : Guid.Empty;
            }

            if (sourceEntity != null)
            {
                if (sourceEntity.UseCaseFlow != null)
                {
                    resultViewData.UseCaseFlowId = EntityService.GetEntityId(session, sourceEntity.UseCaseFlow);
                }

                // Wenn an diesem Element ein Parent hängt wird hier die Owner Entity ID gesetzt (z.B. Library als Parent beim Diagram)
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Diese Funktion kopiert die Eigenschaften vom Use Case Flow in das View Data Objekt. 
        /// </summary>
        /// <param name="session">Die Session in welcher der Vorgang durchlaufen sollte.</param>
        /// <param name="resultViewData">Das Ergebnis-View Data Objekt, in welches die werte 
        /// vom Originalobjekt kopiert werden sollen.</param>
        /// <param name="parentEntity">Das Parentobjekt, über welches der hier definierte Queryvorgang durchgeführt wird.</param>
        /// <param name="sourceEntity">Das Originalobjekt von welchem das View Data erstellt werden soll.</param>
        /// <param name="depth">Die Tiefe dieses Copyvorganges.</param>
        /// <param name="filter">Filtrations- und Sortierungsbedingungen für den QueryFilter (nur relevant für den Query Service).</param>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseFlowRshpViewData resultViewData, object parentEntity,
            UseCaseFlowRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.UseCaseFlowIntermediaryId = sourceEntity.UseCaseFlow != null
                    ? sourceEntity.UseCaseFlow.Uuid
                    : Guid.Empty;
            }

            if (sourceEntity != null && sourceEntity.UseCaseFlow != null)
            {
                resultViewData.UseCaseFlowId = EntityService.GetEntityId(session, sourceEntity.UseCaseFlow);
            }

        }

        /// <summary>
        /// Type spezifische Methode zum erstellen eines Entities. Ruft zuerst die Methode ohne ViewData auf um die
        /// nötige Basis zu schaffen. Danach wird für diffirenziertere Eigenschaften weitergesetzt.
        /// </summary>
        /// <param name="session">Die Session in welcher der Vorgang durchlaufen sollte.</param>
        /// <param name="parentEntity">Das Parentobjekt als Entity.</param>
        /// <param name="sourceViewData">ViewData vom Typen <see cref="UseCaseFlowRshpViewData"/> des erstellt werden soll.</param>
        /// <returns>Das Korrektes UseCaseFlowRshp Entity.</returns>
        protected override UseCaseFlowRshp CreateEntity(RiaSession session, object parentEntity, UseCaseFlowRshpViewData sourceViewData)
        {
            UseCaseFlowRshp entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(UseCaseFlowRshp));

            // The cast assumes the parent is a UseCaseStory; any other parent type throws an
            // InvalidCastException here.
            var broComponentModelElement = (UseCaseStory)parentEntity;
            entity.UseCaseStory = broComponentModelElement;

            return entity;
        }

        /// <summary>
        /// Finds a flow by Uuid among the alternative flows of a use case's basic flow; null for no
        /// use case or an empty id.
        /// </summary>
        private UseCaseFlow GetAlternateFlow(IUseCase useCase, Guid intermediaryFlowId)
        {
            if (useCase == null || intermediaryFlowId == Guid.Empty)
                return null;

            // The basic flow itself is not compared, only its alternatives and their descendants.
            return GetAlternateFlow(useCase.BasicUseCaseFlow.AlternativeUseCaseFlows, intermediaryFlowId);
        }

        /// <summary>
        /// Depth-first search: each flow is checked before its own alternatives, and the first
        /// match wins.
        /// </summary>
        private UseCaseFlow GetAlternateFlow(IEnumerable<UseCaseFlow> alternateFlows, Guid intermediaryFlowId)
        {
            if (alternateFlows == null)
                return null;

            foreach (var alternateFlow in alternateFlows)
            {
                if (alternateFlow.Uuid == intermediaryFlowId)
                    return alternateFlow;

                var foundAlternateFlow = GetAlternateFlow(alternateFlow.AlternativeUseCaseFlows, intermediaryFlowId);

                if (foundAlternateFlow != null)
                    return foundAlternateFlow;
            }

            return null;
        }

        /// <summary>
        /// Diese Funktion kopiert die Daten vom ViewData Objekt in das Entity. 
        /// </summary>
        /// <param name="session">Die Session in welcher der Vorgang durchlaufen sollte.</param>
        /// <param name="targetEntity">Das Entity Ergebnis, in welches die werte vom ViewData Objekt kopiert werden sollen.</param>
        /// <param name="sourceViewData">Das gegebene ViewData Objekt, von welchem die Werte kopiert werden sollte.</param>
        protected override void CopyToEntity(RiaSession session, UseCaseFlowRshp targetEntity, UseCaseFlowRshpViewData sourceViewData)
        {
            var intermediaryFlowId = sourceViewData.UseCaseFlowIntermediaryId;

            // The Uuid only takes precedence when it is set and differs from the current flow;
            // otherwise UseCaseFlowId from the screen is used as is.
            if (intermediaryFlowId != Guid.Empty &&
                (targetEntity.UseCaseFlow == null || targetEntity.UseCaseFlow.Uuid != sourceViewData.UseCaseFlowIntermediaryId))
            {
                // The Uuid is resolved within the parent story's use case, and the found flow's id
                // replaces UseCaseFlowId before the lookup below.
                sourceViewData.UseCaseFlowId =
                    EntityService.GetEntityId(session,
                        GetAlternateFlow(targetEntity.ParentUseCaseStory.UseCase, sourceViewData.UseCaseFlowIntermediaryId));
            }

            targetEntity.UseCaseFlow = EntityService.QueryEntity<UseCaseFlow>(session, sourceViewData.UseCaseFlowId);

            session.SaveOrUpdate(targetEntity);
        }
        #endregion Copy functions

        #region CreateEntity        




        /// <summary>
        /// Type spezifische Methode zum erstellen eines Entities.
        /// </summary>
        /// <param name="session">Die Session in welcher der Vorgang durchlaufen sollte.</param>
        /// <param name="parentEntity">Das Parentobjekt als Entity.</param>
        /// <returns>Das Korrektes UseCaseFlowRshp Entity.</returns>
        protected override UseCaseFlowRshp CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseFlowRshp entity = null;
            // UseCaseStory is tested before IElement so a story parent sets ParentUseCaseStory
            // rather than a generic Parent.
            if (parentEntity is UseCaseStory)
            {
                var useCaseStory = (UseCaseStory)parentEntity;
                entity = new UseCaseFlowRshp();
                entity.ParentUseCaseStory = useCaseStory;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                entity = new UseCaseFlowRshp();
                entity.Parent = parentElement;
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
