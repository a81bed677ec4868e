/*
 * Converts Block entities and their revisions into BlockDialogData for a dialog, and writes edited
 * dialog data back onto a Block. Loading fills the name, encapsulation flag, description,
 * identifier, source-code directory, element state, derived-block relationships and extension
 * children, and computes grandchild counts only at depth 1. The revision path fills the same
 * content fields but sets no owner id and loads no per-user dialog settings. Saving sets the
 * stereotype first so that a new block's identifier can be generated from it. It then copies the
 * fields, reconciles the source-code directory, saves the block and finally saves its owned
 * relationship list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Service used for loading and saving BlockDialogData. 
    /// </summary>
    public class BlockDialogDataService : EntityAndRevisionViewDataServiceBase<BlockDialogData, Block, BlockRevision>
    {
        #region Data loading
        /// <summary>
        /// Copies the part of the Source Entity that is included in the specified ViewData to the specified ViewData. 
        /// </summary>
        /// <param name="session">RiaSession connecting to the database</param>
        /// <param name="resultViewData">The result ViewData in which to store relevant data from the Source Entity</param>
        /// <param name="parentEntity">The parent Entity of the Entity in the ViewData</param>
        /// <param name="sourceEntity">The Entity from which the intended data of the ViewData shall be retrieved</param>
        /// <remarks>Do not call this method directly, call FillViewData on the RiaSession instead. The RiaSession will
        ///          check if the ViewData has already been loaded and will retrieve the data from the Entity if needed.</remarks>
        protected override void CopyFromEntity(RiaSession session, BlockDialogData resultViewData,
            object parentEntity, Block sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var depthAfterOperation = Math.Max(0, depth - 1);

            object dialogSettings = null;

            // Children that other modules contribute to the "AdditionalChildren" extension point;
            // the list stays empty when there is no source entity.
            IEnumerable<KeyValuePair<Object, Type>> lazyAdditionalChildren = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                lazyAdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<BlockDialogData>(session, "AdditionalChildren", sourceEntity, filter);
            }           

            // A block diagram is not an owner in its own right, so its package takes its place;
            // the create-new branch below then uses the package for the owner id and for
            // initializing the element state.
            if (parentEntity is BlockDiagram)
            {
                parentEntity = ((BlockDiagram)parentEntity).Package;
            }

            DatabaseUser currentUser = session.GetDatabaseUser();
            // Dialog settings are looked up for the current user and keyed by this view data's
            // runtime type, so new and existing blocks both get them; CopyToEntity writes them
            // back under the same type.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, currentUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only when exactly one level is being loaded; at
                // any other depth null is passed to the collection queries.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.IsEncapsulated = sourceEntity.IsEncapsulated;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Identifier = sourceEntity.Identifier;
                if (sourceEntity.SourceCodeDirectory != null)
                {
                    resultViewData.SourceCodeDirectoryId = EntityService.GetEntityId(session, sourceEntity.SourceCodeDirectory);
                    resultViewData.SourceCodeDirectoryName = sourceEntity.SourceCodeDirectory.Name;
                }
                var childActivityActionDerivedBlockRshps = GetItems<ActivityActionDerivedBlockRshp>(session, sourceEntity.ChildActivityActionDerivedBlockRshps, "ChildActivityActionDerivedBlockRshps", filter);
                // Element state and the derived-block relationship views are queried at the same
                // depth as the block itself, with the relationships first narrowed by the filter
                // under the "ChildActivityActionDerivedBlockRshps" name.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter); resultViewData.ChildActivityActionDerivedBlockRshps = ViewDataServiceFactory.QueryViewDataCollection<ActivityActionDerivedBlockRshpViewData>(session, childActivityActionDerivedBlockRshps, depth, filter, grandChildCounts);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, lazyAdditionalChildren, depth, filter, grandChildCounts);
                // The package link takes precedence over the pattern link; when neither is set,
                // OwnerEntityId keeps whatever value it already had.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else // Create new
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // A block that does not exist yet has no element to read, so its element state is
                // initialized from the (possibly substituted) parent instead.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);

            }
            


            if (dialogSettings != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettings, depthAfterOperation, filter);
            }
        }
        #endregion
        #region Updating

        /// <summary>
        /// Copies the data from the specified ViewData to the specified Entity. 
        /// </summary>
        /// <param name="session">RiaSession connecting to the database</param>
        /// <param name="targetEntity">The target Entity to store the relevant data in</param>
        /// <param name="sourceViewData">The source ViewData to retrieve the relevant data from</param>
        /// <remarks>Do not call this method directly, call SetViewData on the RiaSession instead. 
        /// SetViewData will handle loading and throws exceptions if needed</remarks>
        protected override void CopyToEntity(RiaSession session, Block targetEntity, BlockDialogData sourceViewData)
        {
            // A null name is normalized to an empty string, so the assignment to the entity name
            // further down never stores null.
            if (sourceViewData.Name == null)
            {
                sourceViewData.Name = "";
            }

            // The stereotype must be set before the identifier step, because GenerateIdentifier
            // reads element.StereoType from this same instance.
            if (sourceViewData.Element != null)
            {
                targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.Element.StereoTypeId);
            }
            // Only blocks that are not yet persistent get a generated identifier, and it replaces
            // any identifier the view data carried; persisted blocks keep the identifier from the
            // view data.
            if (!targetEntity.IsEntityPersistent)
            {
                sourceViewData.Identifier = GenerateIdentifier(session, targetEntity.Instance);
            }
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.IsEncapsulated = sourceViewData.IsEncapsulated;
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Identifier = sourceViewData.Identifier;
            // The current directory id is captured before any reassignment so that it can be
            // compared with the id coming from the dialog.
            EntityId sourceCodeDirectoryId = targetEntity.SourceCodeDirectory == null ? null : EntityService.GetEntityId(session, targetEntity.SourceCodeDirectory);
            // Directory reconciliation has four cases. A null id clears the link. An id that
            // differs even when versions are ignored loads that other directory. A matching id for
            // which == also holds renames the current directory and saves it. Any remaining case
            // is treated as a version conflict.
            if (sourceViewData.SourceCodeDirectoryId == null)
            {
                targetEntity.SourceCodeDirectory = null;
            }
            else if (!sourceViewData.SourceCodeDirectoryId.EqualsIgnoreVersion(sourceCodeDirectoryId))
            {
                targetEntity.SourceCodeDirectory = EntityService.QueryEntity<DirectoryProduct>(session, sourceViewData.SourceCodeDirectoryId);
            }
            else if (sourceCodeDirectoryId == sourceViewData.SourceCodeDirectoryId)
            {
                targetEntity.SourceCodeDirectory.Name = sourceViewData.SourceCodeDirectoryName;
                session.SaveOrUpdate(targetEntity.SourceCodeDirectory);
            }
            else
            {
                // This is reached when the ids match once versions are ignored but == does not
                // hold, and it is reported as an EntityVersionConflict.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            if (sourceViewData.Element != null)
            {
                // The element view data is applied to the block's instance after the stereotype
                // assignment above.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

           
            // The block itself is saved before its owned relationship list is synchronized with
            // the list from the view data.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList<ActivityActionDerivedBlockRshp, ActivityActionDerivedBlockRshpViewData>(
                session, targetEntity, targetEntity.ChildActivityActionDerivedBlockRshps,
                sourceViewData.ChildActivityActionDerivedBlockRshps);

        }
        /// <summary>
        /// Generates the identifier from the element's current stereotype and the element itself,
        /// passing true as the final argument.
        /// </summary>
        private static string GenerateIdentifier(RiaSession session, IElement element)
        {
            return IdentifierGeneration.GenerateIdentifier(session, element.StereoType, element, true);
        }
        #endregion

        #region Create

        /// <summary>
        /// The parent decides which owner link is set: package, pattern, or the element's parent; a
        /// wrapper is unwrapped and passed back to this method.
        /// </summary>
        protected override Block CreateEntity(RiaSession session, object parentEntity)
        {
            Block b = null;
            // The parent checks run in this order, so a parent that implements several of these
            // types gets the first matching link: package, then pattern, then element parent.
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                b = new Block(session);
                b.Package = package;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                b = new Block(session);
                b.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                b = new Block(session);
                b.Instance.Parent = element;
            }

            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                b = CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());
            }

            // A parent that is none of the handled types and not a wrapper yields null.
            return b;

        }

        #endregion

        #region FromRevision

        /// <summary>
        /// Mirrors CopyFromEntity for a stored revision. It has no create-new branch, does not look
        /// up per-user dialog settings, and sets no owner id.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, BlockDialogData resultViewData,
                                                       object parentEntity, BlockRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var depthAfterOperation = Math.Max(0, depth - 1);
            object dialogSettings = null;

            IEnumerable<KeyValuePair<Object, Type>> lazyAdditionalChildren = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {

                // Extension children are looked up with the revision object as their parent
                // entity.
                lazyAdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<BlockDialogData>(session, "AdditionalChildren", sourceEntity, filter);

            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As in the entity path, grandchild counts are gathered only when the requested
                // depth is 1.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }


                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.IsEncapsulated = sourceEntity.IsEncapsulated;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Identifier = sourceEntity.Identifier;
                if (sourceEntity.SourceCodeDirectory != null)
                {
                    resultViewData.SourceCodeDirectoryId = EntityService.GetEntityId(session, sourceEntity.SourceCodeDirectory);
                    resultViewData.SourceCodeDirectoryName = sourceEntity.SourceCodeDirectory.Name;
                }
                // The relationships are read from the revision's own relationship collection, as
                // revision objects, and narrowed by the filter.
                var childActivityActionDerivedBlockRshps = GetItems<ActivityActionDerivedBlockRshpRevision>(session, sourceEntity.ChildActivityActionDerivedBlockRshps, "ChildActivityActionDerivedBlockRshps", filter);

                // Unlike the entity path, this query passes no entity type, only the revision's
                // instance, the depth and the filter.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.ChildActivityActionDerivedBlockRshps = ViewDataServiceFactory.QueryViewDataCollection<ActivityActionDerivedBlockRshpViewData>(session, childActivityActionDerivedBlockRshps, depth, filter, grandChildCounts);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, lazyAdditionalChildren, depth, filter, grandChildCounts);
            }

            if (dialogSettings != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettings, depthAfterOperation, filter);
            }
        }

        #endregion FromRevision

    }
}
