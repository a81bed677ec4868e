/*
 * Maps a planned-system node between its stored entity or revision and the view data a client
 * edits, and writes edited view data back. The two reading methods copy layout fields, stereotype
 * details and the nested planned-system view data, passing one less depth level down and, at depth
 * 1 only, grand-child counts looked up by the node's id. With no entity, CopyFromEntity records
 * the parent as owner and initialises fresh nested view data instead. CopyToEntity refuses stale
 * versions, fixes name and stereotype, copies layout back, inserts or updates the nested planned
 * system and then saves the node. CreateEntity builds a new node attached according to the
 * parent's type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class PlannedSystemNodeViewDataService : EntityAndRevisionViewDataServiceBase<PlannedSystemNodeViewData, PlannedSystemNode, PlannedSystemNodeRevision>
    {
        protected override void CopyFromEntity(RiaSession session, PlannedSystemNodeViewData resultViewData, object parentEntity, PlannedSystemNode sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // Depth counts the remaining nesting levels; nested view data get one less, clamped at
            // zero, so depth 3 gives 2 and depth 0 stays 0.
            int subDepth = System.Math.Max(0, depth - 1);

            // Used only by the InitViewData call at the end, where the parent is handed over as
            // context for the new planned-system view data.
            var systemContextDiagram = parentEntity;

            if (sourceEntity != null && sourceEntity.PlannedSystem != null)
            {
                // The colour is read from the planned system's own instance, not the node's
                // instance, and stays unset when there is no entity or no planned system.
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.PlannedSystem.Instance, session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts gcc = null;
                // Counts are fetched only when exactly one level is requested and are passed on to
                // the nested query; at any other depth gcc stays null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    gcc = GetGrandChildCounts(session, entityId);
                }

                // Set (not Copy) child attributes.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;

                // Set read-only information about the associated diagram element.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.PlannedSystem != null)
                {
                    // The nested query gets subDepth, so at depth 1 it receives depth 0 together
                    // with the counts gathered above.
                    resultViewData.PlannedSystem = ViewDataServiceFactory.QueryViewData<PlannedSystemNodeSemanticViewData>(session,
                        sourceEntity.PlannedSystem, subDepth, filter, gcc);
                }
                if (sourceEntity.SystemContextDiagram != null)
                {
                    // The owner id comes only from the diagram; a node attached through an element
                    // parent gets no owner id here.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
                // Returning keeps the initialisation below for the case without an entity.
                return;
            }

            // Without an entity the view data describes a node about to be created, so the parent
            // becomes its owner and its planned system is freshly initialised.
            if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            resultViewData.PlannedSystem = ViewDataServiceFactory.InitViewData<PlannedSystemNodeSemanticViewData>(session, systemContextDiagram, subDepth, filter);
        }

        protected override void CopyToEntity(RiaSession session, PlannedSystemNode targetEntity, PlannedSystemNodeViewData sourceViewData)
        {
            // View data built from an older version of the node is refused before any field
            // changes, so the entity is never half-written.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            // Copy ViewData to languageDependent entity
            sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("PlannedSystemNode"));

            // The name is cleared on every save, whatever the view data holds.
            targetEntity.Name = string.Empty;
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            // Copy ViewData to entity
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;

            // A null nested view data detaches the planned system; a transient one is inserted
            // first and the new entity is looked up by the returned id; otherwise the link is
            // re-pointed only when the id differs and the nested data is then updated.
            if (sourceViewData.PlannedSystem == null)
            {
                targetEntity.PlannedSystem = null;
            }
            else
            {
                if (sourceViewData.PlannedSystem.IsTransient)
                {
                    var viewDataId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.PlannedSystem);
                    targetEntity.PlannedSystem = EntityService.QueryEntity<PlannedSystem>(session, viewDataId);
                }
                else
                {
                    // Comparing ids avoids a reload when the link already points at the same
                    // planned system.
                    if (targetEntity.PlannedSystem == null ||
                        sourceViewData.PlannedSystem.EntityId != EntityService.GetEntityId(session, targetEntity.PlannedSystem))
                    {
                        targetEntity.PlannedSystem = EntityService.QueryEntity<PlannedSystem>(session, sourceViewData.PlannedSystem.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.PlannedSystem);
                }
            }
            // Saved last, after the nested planned system has been inserted or updated, so the
            // node's link refers to a stored entity.
            session.SaveOrUpdate(targetEntity);
        }

        protected override PlannedSystemNode CreateEntity(RiaSession session, object parentEntity)
        {
            PlannedSystemNode result = null;

            // The type of the parent decides how the node is attached: a diagram sets
            // SystemContextDiagram, and an element sets the instance Parent. A wrapper is
            // unwrapped and handed back to this method. Any other type returns null, and a null
            // parent fails on GetType.
            if (parentEntity is SystemContextDiagram)
            {
                var systemContextDiagram = (SystemContextDiagram)parentEntity;
                result = new PlannedSystemNode(session);
                result.SystemContextDiagram = systemContextDiagram;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
            {
                var parent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                result = new PlannedSystemNode(session);
                result.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a stored revision, without owner id or initialisation: a null
        /// revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PlannedSystemNodeViewData resultViewData, object parentEntity, PlannedSystemNodeRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            int subDepth = System.Math.Max(0, depth - 1);

            if (sourceEntity != null && sourceEntity.PlannedSystem != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.PlannedSystem.Instance, session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts gcc = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    gcc = GetGrandChildCounts(session, entityId);
                }

                // Set (not Copy) child attributes.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;

                // Set read-only information about the associated diagram element.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.PlannedSystem != null)
                {
                    resultViewData.PlannedSystem = ViewDataServiceFactory.QueryViewData<PlannedSystemNodeSemanticViewData>(session,
                        sourceEntity.PlannedSystem, subDepth, filter, gcc);
                }
            }
        }
    }
}
