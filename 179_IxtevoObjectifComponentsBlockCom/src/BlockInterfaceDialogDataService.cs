/*
 * Maps a block interface entity, or one of its revisions, onto dialog view data, and writes edited
 * dialog data back to the entity. Reading loads the current database user's dialog settings and
 * fills the name, description, identifier, element state and owner id. Writing first turns a null
 * name into an empty string and resolves the stereotype. For an entity that is not yet persistent
 * it then generates an identifier, stores the dialog settings, copies the fields and saves.
 * CreateEntity attaches a new interface to a package, pattern or element parent, unwrapping domain
 * entity wrappers recursively.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// The view data service for BlockInterfaceDataService.
    /// </summary>
    public class BlockInterfaceDialogDataService
        : EntityAndRevisionViewDataServiceBase<BlockInterfaceDialogData, BlockInterface, BlockInterfaceRevision>
    {

        /// <inheritdoc />
        protected override void CopyFromEntity(
            RiaSession session,
            BlockInterfaceDialogData resultViewData,
            object parentEntity,
            BlockInterface sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);
            object dialogSettingsEntity = null;

            // A diagram parent is replaced by its package, so a new interface opened from a
            // diagram gets the package as owner id and as the parent for element state
            // initialisation.
            if (parentEntity is BlockDiagram blockDiagram)
            {
                parentEntity = blockDiagram.Package;
            }

            DatabaseUser databaseUser = session.GetDatabaseUser();

            // Dialog settings are read before the source null check, so they are filled both for
            // an existing interface and for a new one; they are keyed by the view data's runtime
            // type.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

            // Copy values to result view data
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId grandChildId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, grandChildId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Identifier = sourceEntity.Identifier;
                // Element state is queried from the wrapped instance with the same depth and
                // filter that this call received, not with a reduced depth.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // Owner id prefers the package and falls back to the pattern; when neither is set,
                // OwnerEntityId keeps whatever value the view data already held.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // With no source entity the dialog describes a new interface: the owner is the
                // parent, possibly replaced by a diagram's package, and element state is
                // initialised from that parent rather than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }

            if (dialogSettingsEntity != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettingsEntity, childDepth, filter);
            }
        }

        /// <inheritdoc />
        protected override void CopyToEntity(RiaSession session, BlockInterface targetEntity, BlockInterfaceDialogData sourceViewData)
        {
            // A null name becomes an empty string before it is copied to the instance below, so
            // this path never writes a null name.
            if (sourceViewData.Name == null)
            {
                sourceViewData.Name = string.Empty;
            }

            // The stereotype is assigned before identifier generation because GenerateIdentifier
            // reads the element's current StereoType.
            if (sourceViewData.Element != null)
            {
                targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.Element.StereoTypeId);
            }

            // Only entities not yet persisted get a generated identifier; it is written into the
            // view data and then copied to the entity, replacing any identifier the client sent.
            if (!targetEntity.IsEntityPersistent)
            {
                sourceViewData.Identifier = GenerateIdentifier(session, targetEntity.Instance);
            }

            // Settings are stored under the view data's runtime type, the same key used when they
            // are read in CopyFromEntity.
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Identifier = sourceViewData.Identifier;

            // Element view data is applied after name, description and identifier are set, and the
            // entity is saved last.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Uses the element's current stereotype, so callers must assign the stereotype first; the
        /// meaning of the true flag is defined by IdentifierGeneration.
        /// </summary>
        private static string GenerateIdentifier(RiaSession session, IElement element)
        {
            return IdentifierGeneration.GenerateIdentifier(session, element.StereoType, element, true);
        }

        /// <inheritdoc />
        protected override BlockInterface CreateEntity(RiaSession session, object parentEntity)
        {
            BlockInterface blockInterface = null;

            // Parent types are tried in order: package, pattern, element, then wrapper; a parent
            // matching none of them yields null.
            if (parentEntity is IPackage package)
            {
                blockInterface = new BlockInterface(session) { Package = package };
            }
            else if (parentEntity is Pattern pattern)
            {
                blockInterface = new BlockInterface(session) { ParentAsPattern = pattern };
            }
            else if (parentEntity is IElement element)
            {
                blockInterface = new BlockInterface(session);
                blockInterface.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped through GetInstance and the method recurses, so a wrapper
                // around a package yields an interface owned by that package.
                blockInterface = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return blockInterface;
        }

        /// <inheritdoc />
        protected override void CopyFromEntityRevision(
                RiaSession session,
                BlockInterfaceDialogData resultViewData,
                object parentEntity,
                BlockInterfaceRevision sourceEntity,
                int depth,
                IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);
            object dialogSettingsEntity = null;

            // The revision path fills only name, description, identifier and element state; it
            // sets no owner id, and element state is queried without an entity type.
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId grandChildId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, grandChildId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
            }

            if (dialogSettingsEntity != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettingsEntity, childDepth, filter);
            }
        }
    }
}
