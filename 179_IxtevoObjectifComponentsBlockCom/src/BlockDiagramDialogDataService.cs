/*
 * Converts a block diagram entity to and from the view data its dialog edits, and creates new
 * diagrams under a parent. CopyFromEntity fills the view data either from an existing diagram or,
 * when there is none, from the parent it will belong to. CopyToEntity writes the edited fields
 * back, reconciles the diagram context by id, updates the nested element state and saves the
 * diagram. CreateEntity chooses the owner link from the parent's type.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class BlockDiagramDialogDataService : EntityViewDataServiceBase<BlockDiagramDialogData, BlockDiagram>
    {
        protected override void CopyFromEntity(RiaSession session, BlockDiagramDialogData resultViewData,
            object parentEntity, BlockDiagram sourceEntity, Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            var dbUser = session.GetDatabaseUser();

            // Dialog settings are looked up for the current database user and keyed by the view
            // data's runtime type, so subclasses get their own settings.
            resultViewData.DialogSettings =
                SettingsServices.GetDialogSettings(session, dbUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // GetGrandChildCounts is called for the diagram's id only at depth 1, so nested
                // queries at deeper levels skip it.
                if (depth == 1)
                {
                    var id = session.GetEntityId(sourceEntity);
                    GetGrandChildCounts(session, id);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
                if (sourceEntity.DiagramContext != null)
                {
                    resultViewData.DiagramContextId = session.GetEntityId(sourceEntity.DiagramContext);
                    resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
                }

                resultViewData.Element =
                    session.QueryViewData<ElementStateViewData>(sourceEntity.Instance, entityType, depth, filter);
                // Package wins over ParentAsPattern; if neither is set, OwnerEntityId keeps
                // whatever value it already had.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // With no diagram yet, the owner comes from the parent, and the element state is
                // initialized rather than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }

                resultViewData.Element =
                    session.InitViewData<ElementStateViewData>(parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, BlockDiagram targetEntity,
            BlockDiagramDialogData sourceViewData)
        {
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;
            // Id of the context currently on the entity, or null when it has none, used to decide
            // below whether the dialog changed it.
            var diagramContextId = targetEntity.DiagramContext == null
                ? null
                : session.GetEntityId(targetEntity.DiagramContext);
            // A null id clears the context. An id that differs under EqualsIgnoreVersion loads and
            // assigns that element. An id equal under ==, with the same version, only renames the
            // existing context and saves it. Ids equal apart from version fall through to a
            // MultiUserException.
            if (sourceViewData.DiagramContextId == null)
            {
                targetEntity.DiagramContext = null;
            }
            else if (!sourceViewData.DiagramContextId.EqualsIgnoreVersion(diagramContextId))
            {
                targetEntity.DiagramContext = session.QueryEntity<IElement>(sourceViewData.DiagramContextId);
            }
            else if (diagramContextId == sourceViewData.DiagramContextId)
            {
                targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
                session.SaveOrUpdate(targetEntity.DiagramContext);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            // Element state is pushed only when the dialog supplied one; a null Element leaves the
            // instance's state unchanged.
            if (sourceViewData.Element != null)
            {
                session.UpdateViewData(targetEntity.Instance, sourceViewData.Element);
            }

            // Saved last, after every field and the context have been applied.
            session.SaveOrUpdate(targetEntity);
        }

        protected override BlockDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram result = null;
            // The checks run in order, so a parent that is both an IPackage and an IElement is
            // treated as a package.
            if (parentEntity is IPackage package)
            {
                result = new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram(session);
                result.Package = package;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern parentPatternAsParent)
            {
                result = new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram(session);
                result.ParentAsPattern = parentPatternAsParent;
            }
            else if (parentEntity is IElement parent)
            {
                result = new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram(session);
                result.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
