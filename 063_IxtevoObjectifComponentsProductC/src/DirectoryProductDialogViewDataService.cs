/*
 * Maps a directory product, or one of its revisions, to and from its dialog view data, and creates
 * new directory products under a parent. Reading fills the name, description, element state,
 * variation, history and extending children. For a live entity it also works out the current
 * user's working folder paths. When there is no entity yet, these paths and the element view data
 * are built from the parent instead. Writing copies the name, description and supplied element
 * data onto the entity and saves it. A separate after-copy step then stores or resets the user's
 * own working folder from the flag and path that the read side produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices;

public class DirectoryProductDialogViewDataService
    : EntityAndRevisionViewDataServiceBase<DirectoryProductDialogViewData, DirectoryProduct, DirectoryProductRevision>
{
    /// <summary>
    /// A null sourceEntity means the dialog is for a product not yet created; parentEntity is then
    /// the container it will go into, and every derived value comes from it.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, DirectoryProductDialogViewData resultViewData,
        object parentEntity, DirectoryProduct sourceEntity, Type entityType, int depth,
        IEnumerable<Filter> filter)
    {
        // Clamped so it never goes negative: depth 0 gives 0 and depth 3 gives 2.
        int nextDepth = Math.Max(0, depth - 1);
        object dialogSettingsEntity = null;
        // Starts as an empty list so the variable is assigned even when there is no entity whose
        // extending children could be loaded.
        IEnumerable<KeyValuePair<object, Type>> additionalChildrenEntities = new List<KeyValuePair<object, Type>>();

        if (sourceEntity != null)
            additionalChildrenEntities = ViewDataServiceFactory.LoadExtendingEntities<DirectoryProductDialogViewData>(
                session,
                "AdditionalChildren", sourceEntity, filter);

        DatabaseUser databaseUser = session.GetDatabaseUser();

        // Default working folder path
        if (sourceEntity != null)
        {
            resultViewData.DefaultWorkingFolderPath = sourceEntity.GetUserDefaultWorkingFolderPath(databaseUser);
            resultViewData.CurrentUserWorkingFolderPath = sourceEntity.GetUserWorkingFolderPath(databaseUser);
            // Treated as relative when no working folder entry belongs to this user. All returns
            // true on an empty collection, so a product with no user folders at all counts as
            // relative.
            resultViewData.IsRelativeWorkingFolderPath =
                sourceEntity.UserWorkingFolders.All(uwf => uwf.DatabaseUser != databaseUser);
        }
        else
        {
            // Under another directory product, the new product's path is the parent's user path
            // with a trailing backslash appended.
            if (parentEntity is DirectoryProduct)
                resultViewData.CurrentUserWorkingFolderPath =
                    ((DirectoryProduct)parentEntity).GetUserWorkingFolderPath(databaseUser) + "\\";
            else if (parentEntity is IPackage || parentEntity is Extension || parentEntity is Pattern)
            {
                // Under a package, extension or pattern, the path joins two parts: the user's root
                // path, taken from the parent's element context, and the directory path calculated
                // for that parent.
                resultViewData.CurrentUserWorkingFolderPath = System.IO.Path.Combine(DirectoryProductExtension.GetUserRootPath(parentEntity
                        .CastToIElement()
                        .GetElementContext(), databaseUser),
                    sourceEntity.CalculateDirectoryPath(parentEntity, databaseUser));
            }

            // Default and current start out equal, so a dialog the user leaves unchanged carries
            // no custom folder.
            resultViewData.DefaultWorkingFolderPath = resultViewData.CurrentUserWorkingFolderPath;

            // New products start as relative, so AfterCopyToEntity resets the user folder unless
            // the client clears this flag.
            resultViewData.IsRelativeWorkingFolderPath = true;
        }

        // DialogSettings
        resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData
            .GetType());

        if (sourceEntity != null)
        {
            GrandChildCounts grandChildCounts = null;
            // Grandchild counts are queried only at depth 1. At any other depth they stay null
            // when passed to the children query.
            if (depth == 1)
            {
                EntityId ownerEntityId = session.GetEntityId(sourceEntity);
                grandChildCounts = GetGrandChildCounts(session, ownerEntityId);
            }

            resultViewData.DirectoryDescription = sourceEntity.DirectoryDescription;
            resultViewData.Name = sourceEntity.Name;
            resultViewData.Element =
                ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth,
                    filter);
            resultViewData.ElementVariation =
                ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, entityType, depth,
                    filter);
            resultViewData.ElementDialogHistoryView =
                ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity, entityType,
                    depth,
                    filter);
            // Extending children are queried at the same depth as the entity, with the counts
            // gathered above.
            resultViewData.AdditionalChildren =
                ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildrenEntities, depth,
                    filter, grandChildCounts);
            // OwnerEntityId stays unset for a product without an owner.
            if (sourceEntity.Owner != null)
                resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
        }
        else
        {
            // For a new product, the parent's id stands in as the owner id.
            if (parentEntity != null)
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            // InitViewData builds the nested view data from the parent, since no product entity
            // exists to query.
            resultViewData.Element =
                ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth,
                    filter);
            resultViewData.ElementVariation =
                ViewDataServiceFactory.InitViewData<ElementVariationViewData>(session, parentEntity, entityType, depth,
                    filter);
            resultViewData.ElementDialogHistoryView =
                ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType,
                    depth,
                    filter);
        }

        if (dialogSettingsEntity != null)
            resultViewData.DialogSettings =
                ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettingsEntity, nextDepth,
                    filter);
    }

    /// <summary>
    /// Dialog settings are saved first. Element and ElementVariation are written back only when the
    /// client sent them. ElementDialogHistoryView and AdditionalChildren are never copied onto the
    /// entity.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, DirectoryProduct targetEntity,
        DirectoryProductDialogViewData sourceViewData)
    {
        // The creation date is set to the current UTC time only when the entity has none yet.
        if (targetEntity.CreationDate == default(DateTime))
            targetEntity.CreationDate = DateTime.UtcNow;

        // DialogSettings
        SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

        // copy DirectoryProductDialogViewData fields onto Entity
        targetEntity.DirectoryDescription = sourceViewData.DirectoryDescription;
        targetEntity.Name = sourceViewData.Name;

        if (sourceViewData.Element != null)
            ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);

        if (sourceViewData.ElementVariation != null)
            ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariation);

        // Saved last, so the name, description and nested element updates above go into the same
        // persisted state.
        session.SaveOrUpdate(targetEntity);
    }


    /// <summary>
    /// The base implementation builds the entity, and the product is then given a position if its
    /// parent keeps its children sorted.
    /// </summary>
    protected override DirectoryProduct CreateEntity(RiaSession session, object parentEntity,
        DirectoryProductDialogViewData sourceViewData, object parentViewDataContextEntity)
    {
        var directoryProduct = base.CreateEntity(session, parentEntity, sourceViewData, parentViewDataContextEntity);
        directoryProduct.SetPositionIfParentSortable();
        return directoryProduct;
    }

    /// <summary>
    /// The parent's type decides which link ties the new product to it. The checks run in order, so
    /// a parent matching several types gets the first matching link. A wrapper is unwrapped and
    /// handled again, and any other parent type yields null.
    /// </summary>
    protected override DirectoryProduct CreateEntity(RiaSession session, object parentEntity)
    {
        DirectoryProduct dp = null;
        if (parentEntity is IPackage)
        {
            var package = (IPackage)parentEntity;
            dp = new DirectoryProduct();
            dp.ParentAsPackage = package;
        }
        else if (parentEntity is DirectoryProduct)
        {
            var parentDNO = (DirectoryProduct)parentEntity;
            dp = new DirectoryProduct();
            dp.ParentDirectoryProduct = parentDNO;
        }
        else if (parentEntity is Pattern)
        {
            var pattern = (Pattern)parentEntity;
            dp = new DirectoryProduct();
            dp.ParentAsPattern = pattern;
        }
        else if (parentEntity is Extension)
        {
            var extension = (Extension)parentEntity;
            dp = new DirectoryProduct();
            dp.Extension = extension;
        }
        else if (parentEntity is IElement)
        {
            var element = (IElement)parentEntity;
            dp = new DirectoryProduct();
            element.AddItemToOwnedElements(dp);
        }
        else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            dp = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        return dp;
    }

    /// <summary>
    /// Revisions get the same field copying as entities. This path skips the working folder paths,
    /// dialog settings lookup and owner id, and a null revision leaves the view data untouched.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session,
        DirectoryProductDialogViewData resultViewData,
        object parentEntity, DirectoryProductRevision sourceEntity, int depth,
        IEnumerable<Filter> filter)
    {
        int nextDepth = Math.Max(0, depth - 1);
        object dialogSettingsEntity = null;
        IEnumerable<KeyValuePair<object, Type>> additionalChildrenEntities = new List<KeyValuePair<object, Type>>();

        if (sourceEntity != null)
            additionalChildrenEntities = ViewDataServiceFactory.LoadExtendingEntities<DirectoryProductDialogViewData>(
                session,
                "AdditionalChildren", sourceEntity, filter);

        if (sourceEntity != null)
        {
            GrandChildCounts grandChildCounts = null;
            // As with entities, grandchild counts are gathered only at depth 1.
            if (depth == 1)
            {
                // The id is that of the revision itself, not of its owner.
                EntityId ownerEntityId = session.GetEntityId(sourceEntity);
                grandChildCounts = GetGrandChildCounts(session, ownerEntityId);
            }

            resultViewData.DirectoryDescription = sourceEntity.DirectoryDescription;
            resultViewData.Name = sourceEntity.Name;
            resultViewData.Element =
                ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, depth,
                    filter);
            resultViewData.ElementVariation =
                ViewDataServiceFactory
                    .QueryViewData<ElementVariationViewData>(session, sourceEntity, depth, filter);
            resultViewData.ElementDialogHistoryView =
                ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity,
                    depth,
                    filter);
            resultViewData.AdditionalChildren =
                ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildrenEntities,
                    depth,
                    filter, grandChildCounts);
        }

        // DialogSettings from Entity
        if (dialogSettingsEntity != null)
            resultViewData.DialogSettings =
                ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettingsEntity,
                    nextDepth,
                    filter);
    }

    /// <summary>
    /// Runs after the view data has been copied onto the entity. It decides whether this user keeps
    /// a custom working folder.
    /// </summary>
    protected override void AfterCopyToEntity(RiaSession session, DirectoryProduct targetEntity,
        DirectoryProductDialogViewData sourceViewData)
    {
        DatabaseUser databaseUser = session.GetDatabaseUser();
        //Settings folder adjust
        string defaultUserWorkingFolderPath =
            targetEntity.GetUserDefaultWorkingFolderPath(databaseUser, targetEntity.GetElementContext());
        // A folder is stored only when the client marked the path as not relative and it differs
        // from the default. Example: default C:\A and current C:\B store C:\B. A current of C:\A,
        // or a relative flag, resets the folder instead.
        if (!sourceViewData.IsRelativeWorkingFolderPath &&
            defaultUserWorkingFolderPath != sourceViewData.CurrentUserWorkingFolderPath)
            targetEntity.SetUserWorkingFolder(session, databaseUser,
                sourceViewData.CurrentUserWorkingFolderPath);
        else
            targetEntity.ResetUserWorkingFolder(databaseUser);
    }
}
