/*
 * Maps a CustomizedViewTypeContext entity to and from the backlog-context view data of the
 * value-stream creation dialog. CopyFromEntity reads the context element, its stereotype
 * hierarchy, the enclosing project of a package context, the element position and the owner into
 * the view data. Without an entity it records only the parent's id as owner. Creating goes through
 * the two-argument CreateEntity, which attaches the context to its parent. The three-argument
 * overload then fills the context, saves it and its position, and writes the new position id back
 * into the view data. CopyToEntity writes edits back and decides whether to clear, rebind, update
 * or reject the element position.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class CreateValueStreamsDialogBacklogContextViewDataService : EntityViewDataServiceBase<
        CreateValueStreamsDialogBacklogContextViewData,
        CustomizedViewTypeContext>
    {
        /// <summary>
        /// Each group of fields is copied only when its source reference is non-null, so a missing
        /// stereotype, position or owner leaves those view-data fields at their defaults;
        /// entityType, depth and filter are not read here.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            CreateValueStreamsDialogBacklogContextViewData resultViewData,
            object parentEntity,
            CustomizedViewTypeContext sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.ContextElement != null)
                {
                    if (sourceEntity.ContextElement.StereoType != null)
                    {
                        resultViewData.StereoTypeHierarchy = sourceEntity.ContextElement.StereoType.GetStereoTypeHierarchy(session);
                    }

                    // Project fields are looked up only when the context element is a package; for
                    // any other element kind they stay unset.
                    if (sourceEntity.ContextElement is IPackage package)
                    {
                        // The package's element context serves as the project; when there is none,
                        // all three project fields stay unset.
                        IElement project = package.GetElementContext(session);
                        if (project != null)
                        {
                            resultViewData.ProjectId = EntityService.GetEntityId(session, project);
                            resultViewData.ProjectName = project.Name;
                            // A project without a stereotype yields an empty string here rather
                            // than null.
                            resultViewData.ProjectStereoTypeHierarchy = project.StereoType != null
                                ? project.StereoType.GetStereoTypeHierarchy(session)
                                : string.Empty;
                        }
                    }
                }

                resultViewData.Hierarchical = sourceEntity.Hierarchical;
                resultViewData.IsSource = sourceEntity.IsSource;
                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }
                // Id and name are copied for every non-null context element, independent of the
                // package branch above.
                if (sourceEntity.ContextElement != null)
                {
                    resultViewData.ContextElementId = EntityService.GetEntityId(session, sourceEntity.ContextElement);
                    resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
                    if (sourceEntity.ContextElement.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextElement.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.ContextElement.StereoType.Name;
                    }
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no entity, only OwnerEntityId is filled, taken from the parent passed in.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override CustomizedViewTypeContext CreateEntity(RiaSession session, object parentEntity, CreateValueStreamsDialogBacklogContextViewData sourceViewData)
        {
            // The two-argument overload decides how the new context is attached to its parent.
            CustomizedViewTypeContext newCustomizedViewTypeContext = CreateEntity(session, parentEntity);
            newCustomizedViewTypeContext.Name = string.Empty;
            newCustomizedViewTypeContext.StereoType = session.GetGlobalStereoTypeByType(typeof(CustomizedViewTypeContext));
            // This copies ParentCustomizedViewType, which the two-argument overload sets only for
            // a CustomizedViewType parent; for an element parent it stays null.
            newCustomizedViewTypeContext.CustomizedViewType = newCustomizedViewTypeContext.ParentCustomizedViewType;
            newCustomizedViewTypeContext.ContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ContextElementId);
            newCustomizedViewTypeContext.SetPosition(sourceViewData.Position);
            session.SaveOrUpdate(newCustomizedViewTypeContext);
            session.SaveOrUpdate(newCustomizedViewTypeContext.ElementPosition);
            // Writing the new position id back lets a later CopyToEntity with this view data find
            // a matching id instead of taking the null branch that clears the position.
            sourceViewData.ElementPositionId = EntityService.GetEntityId(session, newCustomizedViewTypeContext.ElementPosition);
            return newCustomizedViewTypeContext;
        }

        protected override void CopyToEntity(
            RiaSession session,
            CustomizedViewTypeContext targetEntity,
            CreateValueStreamsDialogBacklogContextViewData sourceViewData)
        {
            targetEntity.Hierarchical = sourceViewData.Hierarchical;
            targetEntity.IsSource = sourceViewData.IsSource;
            // The context element is re-resolved from its id on every save, so a changed id
            // rebinds the context.
            targetEntity.ContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ContextElementId);
            if (targetEntity.ContextElement != null)
            {
                // The stereotype is written onto the shared context element itself, not onto this
                // context, so the change is visible wherever that element is used.
                targetEntity.ContextElement.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            }

            // Null when the context has no position yet; this is the id compared against the one
            // the dialog sent.
            EntityId currentPosition = targetEntity.ElementPosition != null
                ? EntityService.GetEntityId(session, targetEntity.ElementPosition)
                : null;

            // Four outcomes: a null id from the dialog clears the position; an id differing from
            // the current one even ignoring version rebinds to that position; an id equal ignoring
            // version that also passes the == test updates Position in place; an id equal ignoring
            // version but failing ==, which the existing comment treats as a stale dialog, throws
            // a version-conflict MultiUserException without saving.
            if (sourceViewData.ElementPositionId == null)
            {
                //May now exist.
                targetEntity.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(currentPosition))
            {
                //The ElementPosition has changed, meaning we should rebind
                targetEntity.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else if (currentPosition == sourceViewData.ElementPositionId)
            {
                //Only the current position has changed - just update it
                targetEntity.ElementPosition.Position = sourceViewData.Position;
                // The position is saved separately from the context, as CreateEntity does.
                session.SaveOrUpdate(targetEntity.ElementPosition);
            }
            else
            {
                //The user forgot to refresh the dialog
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The context is saved after the position branch; the throwing branch never reaches
            // it.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A CustomizedViewType parent sets ParentCustomizedViewType and an IElement parent sets
        /// Parent; any other non-wrapper parent yields null.
        /// </summary>
        protected override CustomizedViewTypeContext CreateEntity(RiaSession session, object parentEntity)
        {
            CustomizedViewTypeContext context = null;

            if (parentEntity is CustomizedViewType customizedViewTypeType)
            {
                context = new CustomizedViewTypeContext();
                context.ParentCustomizedViewType = customizedViewTypeType;
            }
            else if (parentEntity is IElement parentElementType)
            {
                context = new CustomizedViewTypeContext();
                context.Parent = parentElementType;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and the check repeats on the wrapped instance.
                context = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return context;
        }
    }
}
