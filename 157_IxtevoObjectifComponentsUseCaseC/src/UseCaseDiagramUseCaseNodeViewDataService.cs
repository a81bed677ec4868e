/*
 * Converts use case nodes on a use case diagram between persisted UseCaseNode entities (and their
 * UseCaseNodeRevision snapshots) and the UseCaseDiagramUseCaseNodeViewData exchanged with the
 * client. The two read methods copy layout values, the stereotype color and the owner id, and
 * fetch the nested use case view data one level shallower through ViewDataServiceFactory.
 * CopyToEntity works in the other direction. It checks the version first, then copies layout
 * values back and inserts, relinks or updates the nested use case before saving the node.
 * CreateEntity builds an unsaved node under a diagram or an element, unwrapping domain entity
 * wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// Only these four overrides are shown; the base class decides when each one is called.
    /// </summary>
    public class UseCaseDiagramUseCaseNodeViewDataService :
        EntityAndRevisionViewDataServiceBase<UseCaseDiagramUseCaseNodeViewData, UseCaseNode, UseCaseNodeRevision>
    {
        #region Overrides of EntityAndRevisionViewDataServiceBase<UseCaseDiagramUseCaseNodeViewData,UseCaseNode,UseCaseNodeRevision>

        protected override void CopyFromEntity(RiaSession session,
                                               UseCaseDiagramUseCaseNodeViewData resultViewData,
                                               Object parentEntity,
                                               UseCaseNode sourceEntity,
                                               Type entityType,
                                               int depth, IEnumerable<Filter> filter)
        {
            // Nested view data is queried one level shallower, and the value is clamped so it
            // never goes negative. For example, depth 3 gives 2, while depth 0 gives 0 instead of
            // -1.
            int lowerDepth = Math.Max(0, depth - 1);
            object parent = parentEntity;
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.UseCase, session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only at depth 1, which is exactly when the nested
                // use case is queried at depth 0. At any other depth, null is passed on.
                if (depth == 1)
                {
                    EntityId sourceId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceId);
                }
                // Geometry and expansion state are read from Instance, but ExtensionPointsVisible
                // is stored on the node itself.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.CompartmentHeightsAsString =
                    sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.ExtensionPointsVisible = sourceEntity.ExtensionPointsVisible;
                if (sourceEntity.UseCase != null)
                {
                    resultViewData.UseCase =
                        ViewDataServiceFactory.QueryViewData<UseCaseNodeUseCaseViewData>(session, sourceEntity.UseCase, lowerDepth, filter, grandChildCounts);
                }

                // If the node has no diagram, OwnerEntityId is not assigned here and keeps
                // whatever value the view data already held.
                if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                // A null source means the view data is for a node that does not exist yet. The
                // owner comes from the parent, and an initialised use case view data is created
                // for that parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.UseCase = ViewDataServiceFactory.InitViewData<UseCaseNodeUseCaseViewData>(session, parent, lowerDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, UseCaseNode targetEntity, UseCaseDiagramUseCaseNodeViewData sourceViewData)
        {
            // The version check runs before any field is written, so a client copy with a
            // different version throws and leaves the entity unchanged.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // Every save clears Name and resets the stereotype to the global "UseCaseNode"
            // stereotype, replacing whatever the instance held before.
            targetEntity.Instance.Name = string.Empty;
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("UseCaseNode");
            // The owner is resolved from the id the client sent, and set only when it names a
            // UseCaseDiagram.
            var ownerDiagram = EntityService.QueryEntity(session, sourceViewData.OwnerEntityId) as UseCaseDiagram;
            // If the id does not resolve to a UseCaseDiagram, the current owner is left as it is.
            if (ownerDiagram != null)
            {
                targetEntity.Instance.Owner = ownerDiagram.Instance;
            }

            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.CompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
            targetEntity.ExtensionPointsVisible = sourceViewData.ExtensionPointsVisible;
           
            // There are three cases. A null use case unlinks it. A transient one is inserted
            // first, then looked up by the returned id and linked. A persisted one is relinked
            // only when its id differs from the current link, and its edits are then written
            // through UpdateViewData.
            if (sourceViewData.UseCase == null)
            {
                targetEntity.UseCase = null;
            }
            else if (sourceViewData.UseCase.IsTransient)
            {
                EntityId sourceId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.UseCase);
				targetEntity.UseCase = EntityService.QueryEntity<Entities.IUseCase>(session, sourceId);
            }
            else
            {
                if ((targetEntity.UseCase == null) || (sourceViewData.UseCase.EntityId != EntityService.GetEntityId(session, targetEntity.UseCase)))
                {
                    targetEntity.UseCase = EntityService.QueryEntity<Entities.IUseCase>(session, sourceViewData.UseCase.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.UseCase);
            }

            // The node is saved only after the nested use case has been inserted or updated, so
            // its reference is set by this point.
            session.SaveOrUpdate(targetEntity);
        }

        protected override UseCaseNode CreateEntity(RiaSession session, Object parentEntity)
        {
            UseCaseNode result = null;
            // A diagram parent is tested before the IElement test. A diagram sets UseCaseDiagram,
            // whereas an element sets Instance.Parent instead.
            if (parentEntity is UseCaseDiagram)
            {
                UseCaseDiagram parent = (UseCaseDiagram)parentEntity;
                result = new UseCaseNode(session)
                {
                    UseCaseDiagram = parent
                };
            }
            else if (parentEntity is Entities.IElement)
            {
                Entities.IElement parent = (Entities.IElement)parentEntity;
                result = new UseCaseNode(session)
                {
                    Instance =
                        {
                            Parent = parent
                        }
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped recursively. If the unwrapped instance matches no case,
                // the method returns null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // The node is created here but not saved. Saving happens in CopyToEntity.
            return result;
        }

        /// <summary>
        /// This mirrors CopyFromEntity for revisions. It sets no owner id and has no branch for a
        /// missing source, so a null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
                                                       UseCaseDiagramUseCaseNodeViewData resultViewData,
                                                       Object parentEntity,
                                                       UseCaseNodeRevision sourceEntity,
                                                       int depth,
                                                       IEnumerable<Filter> filter)
        {
            int lowerDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.UseCase, session);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The grandchild lookup uses the revision's own id, following the same depth-1
                    // rule as the entity path.
                    EntityId sourceId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceId);
                }
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.CompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.ExtensionPointsVisible = sourceEntity.ExtensionPointsVisible;

                // If the revision has no use case, the UseCase field keeps its previous value
                // instead of being cleared.
                if (sourceEntity.UseCase != null)
                {
                    resultViewData.UseCase =
                        ViewDataServiceFactory.QueryViewData<UseCaseNodeUseCaseViewData>(session, sourceEntity.UseCase, lowerDepth, filter, grandChildCounts);
                }
            }
        }

        #endregion
    }

}
