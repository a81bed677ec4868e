/*
 * Converts a use-case diagram node, as a live entity or a stored revision, to and from its dialog
 * view data, which holds the node's layout fields and a nested use-case view data. The read path
 * copies geometry and flags and delegates the linked use case to the view-data factory one depth
 * level lower; when there is no entity yet, it starts fresh nested view data under the parent's
 * package or pattern. The write path checks the version, copies fields back, then inserts, relinks
 * or updates the nested use case before saving. Creation attaches a new node to a diagram or
 * element, unwrapping wrappers first.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    using System;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

    public class UseCaseNodeDialogDataService : EntityAndRevisionViewDataServiceBase<UseCaseViewDatas.UseCaseNodeDialogData, UseCaseEntityWrappers.UseCaseNode, UseCaseEntityWrappersRevisions.UseCaseNodeRevision>
    {
        protected override void CopyFromEntity(RiaSession session, UseCaseViewDatas.UseCaseNodeDialogData resultViewData, object parentEntity, UseCaseEntityWrappers.UseCaseNode sourceEntity, global::System.Type entityType, int depth, global::System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // Nested view data is loaded one level shallower, floored at zero: depth 3 gives 2,
            // while depth 0 and depth 1 both give 0.
            int childDepth = System.Math.Max(0, depth - 1);
            object realParentEntity = parentEntity;
            if (parentEntity != null)
            {
                // The parent is expected to be a domain wrapper whose instance is an IElement; the
                // cast throws for anything else.
                var parentAsElementInstance = (IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance();

                var owner = parentAsElementInstance.Owner;
                // Only the parent's owner is used to initialise a new semantic element, and it
                // must be a package or a pattern; any other owner throws before the view data is
                // touched.
                if (owner is IPackage)
                {
                    realParentEntity = owner;
                }
                else if (owner is Pattern)
                {
                    realParentEntity = owner;
                }
                else
                {
                    throw new System.Exception("ParentDiagramNode_Exception_InvalidParentType");
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCount = null;
                // Grandchild counts are only fetched for the outermost requested level, and are
                // handed to the nested use-case query below.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCount = this.GetGrandChildCounts(session, id);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.ExtensionPointsVisible = sourceEntity.ExtensionPointsVisible;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;

                if (sourceEntity.UseCase != null)
                {
                    // The nested query receives the reduced depth, so depth 1 yields use-case data
                    // with depth 0 plus the counts fetched above.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<UseCaseViewDatas.UseCaseDialogData>(
                        session,
                        sourceEntity.UseCase,
                        childDepth,
                        filter,
                        grandChildCount
                    );
                }

                if (sourceEntity.UseCaseDiagram != null)
                {
                    // The owner id points at the diagram, which the client sends back so
                    // CopyToEntity can restore the owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                // For a new node the owner id is the direct parent's id, while the nested use case
                // is initialised under the parent's owner.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<UseCaseViewDatas.UseCaseDialogData>(
                    session,
                    realParentEntity,
                    childDepth,
                    filter
                );
            }
        }

        protected override void CopyToEntity(RiaSession session, UseCaseEntityWrappers.UseCaseNode targetEntity, UseCaseViewDatas.UseCaseNodeDialogData sourceViewData)
        {
            // Any version mismatch throws before a single field is written, so a conflicting save
            // leaves the entity unchanged.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);


            // Every save resets the name to empty and reassigns the global "UseCaseNode"
            // stereotype, whatever the entity held before.
            targetEntity.Instance.Name = "";
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("UseCaseNode");
            // The view data carries only the owner's id; the owner is set only when it resolves
            // to a UseCaseDiagram.
            var ownerDiagram = EntityService.QueryEntity(session, sourceViewData.OwnerEntityId) as UseCaseDiagram;
            // If the id is missing or resolves to another type, the current owner is left as it
            // is.
            if (ownerDiagram != null)
            {
                targetEntity.Instance.Owner = ownerDiagram.Instance;
            }
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.Height = sourceViewData.Height;
            targetEntity.ExtensionPointsVisible = sourceViewData.ExtensionPointsVisible;
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;

            // Three cases: no semantic element unlinks the use case, a transient one is created,
            // and an existing one is relinked if needed and then updated.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.UseCase = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                // The nested view data is inserted first so that its new id can be resolved into
                // the entity assigned to the node.
                var insertedId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);

                targetEntity.UseCase = EntityService.QueryEntity<IUseCase>(session, insertedId);
            }
            else
            {
                // The link is replaced only when the node has none or points at a different use
                // case; otherwise the existing reference is kept.
                if (targetEntity.UseCase == null || (sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.UseCase)))
                {
                    targetEntity.UseCase = EntityService.QueryEntity<IUseCase>(session, sourceViewData.SemanticElement.EntityId);
                }

                // The nested use case is updated even when the link did not change, so edits to
                // its own fields are also saved.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            // The node is saved only after its nested use case has been inserted or updated.
            session.SaveOrUpdate(targetEntity);
        }

        protected override UseCaseEntityWrappers.UseCaseNode CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseEntityWrappers.UseCaseNode result = null;
            // A diagram parent is set as the node's diagram, and an element parent becomes the
            // instance's Parent.
            if (parentEntity is UseCaseDiagram candidate1)
            {
                UseCaseDiagram parent = candidate1;
                result = new UseCaseEntityWrappers.UseCaseNode(session);
                result.UseCaseDiagram = parent;
            }
            else if (parentEntity is IElement candidate2)
            {
                IElement parent = candidate2;
                result = new UseCaseEntityWrappers.UseCaseNode(session);
                result.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());

            return result;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a revision but does no parent or owner handling, so a null
        /// source leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseViewDatas.UseCaseNodeDialogData resultViewData, object parentEntity, UseCaseEntityWrappersRevisions.UseCaseNodeRevision sourceEntity, int depth, global::System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            int childDepth = System.Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCount = null;
                if (depth == 1)
                {
                    // The id is taken from the revision object itself, so the counts belong to
                    // that revision's entry.
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCount = this.GetGrandChildCounts(session, id);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.ExtensionPointsVisible = sourceEntity.ExtensionPointsVisible;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;

                if (sourceEntity.UseCase != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<UseCaseViewDatas.UseCaseDialogData>(
                        session,
                        sourceEntity.UseCase,
                        childDepth,
                        filter,
                        grandChildCount
                    );
                }
            }
        }
    }
}
