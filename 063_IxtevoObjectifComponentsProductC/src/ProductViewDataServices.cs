/*
 * Maps product-related entities and per-user settings to and from view data objects for the RIA
 * service layer. Each service subclasses a generic base and overrides CopyFromEntity to fill a
 * view data object from a source entity (or from nothing). The settings and check-in services also
 * override CopyToEntity, which writes edited values back and persists them with
 * session.SaveOrUpdate, and CreateEntity, which builds a new entity attached to a parent object.
 * Where no source entity is given, OwnerEntityId is taken from the parent, so the view data still
 * carries the id of the object it belongs to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices {
    /// <summary>
    /// CopyFromEntity has an empty body, so this service copies no entity values; the view data
    /// comes back as the base class builds it.
    /// </summary>
    public class QueryCheckInFilesViewDataService : EntityViewDataServiceBase<QueryCheckInFilesViewData, object> {
        protected override void CopyFromEntity(RiaSession session, QueryCheckInFilesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
        }
    }

    public class FileProductAskOverwriteDialogDataService : EntityViewDataServiceBase<FileProductAskOverwriteDialogData, object> {
        protected override void CopyFromEntity(RiaSession session, FileProductAskOverwriteDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) { 
        }
    }

    public class QueryDownloadDirectoryAndFilesViewDataService : EntityViewDataServiceBase<QueryDownloadDirectoryAndFilesViewData, object> {
        protected override void CopyFromEntity(RiaSession session, QueryDownloadDirectoryAndFilesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
        }
    }

    public class QueryCheckOutPropertiesViewDataService : EntityViewDataServiceBase<QueryCheckOutPropertiesViewData, object> {
        protected override void CopyFromEntity(RiaSession session, QueryCheckOutPropertiesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
        }
    }

    public class QueryFileProductViewDataService : EntityViewDataServiceBase<QueryFileProductViewData, object> {
        protected override void CopyFromEntity(RiaSession session, QueryFileProductViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
        }
    }

    /// <summary>
    /// Builds the query tree for a directory: its file and subdirectory children are turned into
    /// view data collections through ViewDataServiceFactory.
    /// </summary>
    public class QueryDirectoryProductViewDataService : EntityViewDataServiceBase<QueryDirectoryProductViewData, object> {
        protected override void CopyFromEntity(RiaSession session, QueryDirectoryProductViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            int fileProductDepth = Math.Max(0, depth - 1);

            IEnumerable<DirectoryProduct> children = new List<DirectoryProduct>();
            IEnumerable<FileProduct> fileProducts = new List<FileProduct>();

            // Children are converted at the same depth as this directory, and the same filter is
            // passed down. The factory picks the child service by the requested view data type.
            resultViewData.QueryFileProducts = ViewDataServiceFactory.QueryViewDataCollection<QueryFileProductViewData>(session, fileProducts, depth, filter);
            resultViewData.QueryDirectoryProducts = ViewDataServiceFactory.QueryViewDataCollection<QueryDirectoryProductViewData>(session, children, depth, filter);
        }
    }

    /// <summary>
    /// Fills the top-level product query with directory and file collections, an optional temporary
    /// file entry and a list of files that are not checked out.
    /// </summary>
    public class QueryProductsViewDataService : EntityViewDataServiceBase<QueryProductsViewData, object> {
        protected override void CopyFromEntity(RiaSession session, QueryProductsViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            // One level less than the incoming depth, clamped at zero. For example, depth 2 gives
            // 1 and depth 0 gives 0, so the temporary file view data is built one level shallower
            // than the collections.
            int queryDepth = Math.Max(0, depth - 1);

            IEnumerable<DirectoryProduct> queryDirectoryProducts = new List<DirectoryProduct>();
            IEnumerable<FileProduct> queryFileProducts = new List<FileProduct>();
            FileInfo tempFile = null;
            IEnumerable<object> notCheckedOutFiles = new List<object>();
            
            resultViewData.QueryDirectoryProducts = ViewDataServiceFactory.QueryViewDataCollection<QueryDirectoryProductViewData>(session, queryDirectoryProducts, depth, filter);
            resultViewData.QueryFileProducts = ViewDataServiceFactory.QueryViewDataCollection<QueryFileProductViewData>(session, queryFileProducts, depth, filter);

            // TempFile is assigned only when there is a file. Otherwise the property keeps the
            // value it had from the base class.
            if (tempFile != null) {
                resultViewData.TempFile = ViewDataServiceFactory.QueryViewData<FileInfoViewData>(session, tempFile, queryDepth, filter);
            }

            // NotCheckedOutFiles is always assigned, even when the source list has no items.
            resultViewData.NotCheckedOutFiles = ViewDataServiceFactory.QueryViewDataCollection<CheckOutFileInfoViewData>(session, notCheckedOutFiles, depth, filter);
        }
    }

    /// <summary>
    /// Maps a recently used path setting. The entity-and-revision base lets the same view data be
    /// filled either from the live entity or from one of its stored revisions.
    /// </summary>
    public class RecentlyUsedPathSettingViewDataService : EntityAndRevisionViewDataServiceBase<RecentlyUsedPathSettingViewData, RecentlyUsedPathSetting, RecentlyUsedPathSettingRevision> {
        protected override void CopyFromEntity(RiaSession session, RecentlyUsedPathSettingViewData resultViewData, object parentEntity, RecentlyUsedPathSetting sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            // With an entity, the path and the owning project user's id are copied. With no entity
            // but a parent, only the owner id is set from the parent, and FilePath stays unset.
            if (sourceEntity != null) {
                resultViewData.FilePath = sourceEntity.FilePath;
                if (sourceEntity.ProjectUser != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
                }
            } else if (parentEntity != null) {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

        }

        /// <summary>
        /// Only FilePath is written back. The ProjectUser link is left as it is, and the entity is
        /// then saved or updated in the session.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, RecentlyUsedPathSetting targetEntity, RecentlyUsedPathSettingViewData sourceViewData) {
            targetEntity.FilePath = sourceViewData.FilePath;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Picks how to attach the new setting by testing the parent's type in order, so the first
        /// matching branch wins. A ProjectUser is linked directly, and an IElement becomes the
        /// parent of the instance. A domain wrapper is unwrapped and passed back through this
        /// method. Any other non-null parent yields null, and a null parent reaches GetType() and
        /// throws.
        /// </summary>
        protected override RecentlyUsedPathSetting CreateEntity(RiaSession session, object parentEntity) {
            RecentlyUsedPathSetting result = null;
            if (parentEntity is ProjectUser) {
                ProjectUser projectUser = (ProjectUser)parentEntity;
                result = new RecentlyUsedPathSetting(session);
                result.ProjectUser = projectUser;
            } else if (parentEntity is IElement) {
                IElement element = (IElement)parentEntity;
                result = new RecentlyUsedPathSetting(session);
                result.Instance.Parent = element;
            } else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // Recursion ends when the unwrapped instance is a ProjectUser or an IElement, or
                // when it matches no branch and gives null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Revisions supply only the file path, so no OwnerEntityId is set when reading a revision.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RecentlyUsedPathSettingViewData resultViewData, object parentEntity, RecentlyUsedPathSettingRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            if (sourceEntity != null) {
                resultViewData.FilePath = sourceEntity.FilePath;
            }
        }
    }

    public class DirectoryProductAskOverwriteDialogDataService : EntityViewDataServiceBase<DirectoryProductAskOverwriteDialogData, object> {
        protected override void CopyFromEntity(RiaSession session, DirectoryProductAskOverwriteDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
        }
    }

    public class QuerySetWorkingFolderPathViewDataService : EntityViewDataServiceBase<QuerySetWorkingFolderPathViewData, object> {
        protected override void CopyFromEntity(RiaSession session, QuerySetWorkingFolderPathViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
        }
    }

    /// <summary>
    /// Fills the check-in dialog for a directory product with the user's stored check-in
    /// preferences and the owner id.
    /// </summary>
    public class CheckInDirectoryProductDialogDataService : EntityViewDataServiceBase<CheckInDirectoryProductDialogData, DirectoryProduct> {
        protected override void CopyFromEntity(RiaSession session, CheckInDirectoryProductDialogData resultViewData, object parentEntity, DirectoryProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            // Preferences are loaded before the null check on sourceEntity, so the two flags are
            // set on the view data before the owner id is resolved.
            LoadDirectoryProductCheckInSettings(session, sourceEntity, ref resultViewData);
            if (sourceEntity != null) {
                if (sourceEntity.Owner != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            } else if (parentEntity != null) {
                // With no directory product, the owner id comes from the parent so the dialog
                // still points at an owning object.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Walks a chain of lookups: database user, then the project the directory product lives
        /// in, then that user's ProjectUser, then the stored settings. As soon as any link is
        /// missing, both flags are set to their defaults and the method returns.
        /// </summary>
        private static void LoadDirectoryProductCheckInSettings(RiaSession session, DirectoryProduct directoryProduct, ref CheckInDirectoryProductDialogData resultViewData) {
            DatabaseUser databaseUser = session.GetDatabaseUserOrDefault();
            if (databaseUser == null) {
                SetDefaultDirectoryProductCheckInSettings(ref resultViewData);
                return;
            }

            // The element context is cast with "as", so a context that is not a Project gives null
            // and leads to the default settings.
            Project project = directoryProduct.GetElementContext(session) as Project;

            if (project == null) {
                SetDefaultDirectoryProductCheckInSettings(ref resultViewData);
                return;
            }

            ProjectUser projectUser = databaseUser.GetProjectUser(project);
            if (projectUser == null) {
                SetDefaultDirectoryProductCheckInSettings(ref resultViewData);
                return;
            }

            // Only the first stored settings record is used. If there are none, FirstOrDefault
            // returns null and the defaults apply.
            DirectoryProductCheckInSettings result = projectUser.GetDirectoryProductCheckInSettings(session).FirstOrDefault();

            if (result != null) {
                resultViewData.ImportNewProducts = result.ImportNewProducts;
                resultViewData.IncludeEmptyDirectories = result.IncludeEmptyDirectories;
            } else {
                SetDefaultDirectoryProductCheckInSettings(ref resultViewData);
            }
        }

        /// <summary>
        /// The default is false for both ImportNewProducts and IncludeEmptyDirectories.
        /// </summary>
        private static void SetDefaultDirectoryProductCheckInSettings(ref CheckInDirectoryProductDialogData resultViewData) {
            resultViewData.ImportNewProducts = false;
            resultViewData.IncludeEmptyDirectories = false;
        }

        /// <summary>
        /// No dialog fields are copied onto the directory product here; the entity is only saved or
        /// updated.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, DirectoryProduct targetEntity, CheckInDirectoryProductDialogData sourceViewData) {
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Attaches a new directory product according to the parent's type, tested in this order:
        /// package, parent directory, pattern, extension, any other IElement, then a domain
        /// wrapper. Because IElement is tested after the specific types, a parent that matches one
        /// of them takes the specific branch first.
        /// </summary>
        protected override DirectoryProduct CreateEntity(RiaSession session, object parentEntity) {
            DirectoryProduct result = null;
            if (parentEntity is IPackage) {
                IPackage package = (IPackage)parentEntity;
                result = new DirectoryProduct();
                result.ParentAsPackage = package;
            } else if (parentEntity is DirectoryProduct) {
                DirectoryProduct parentDirectoryProduct = (DirectoryProduct)parentEntity;
                result = new DirectoryProduct();
                result.ParentDirectoryProduct = parentDirectoryProduct;
            } else if (parentEntity is Pattern) {
                Pattern pattern = (Pattern)parentEntity;
                result = new DirectoryProduct();
                result.ParentAsPattern = pattern;
            } else if (parentEntity is Extension) {
                Extension extension = (Extension)parentEntity;
                result = new DirectoryProduct();
                result.Extension = extension;
            } else if (parentEntity is IElement) {
                // A general element takes the new product through AddItemToOwnedElements instead
                // of a parent property.
                IElement element = (IElement)parentEntity;
                result = new DirectoryProduct();
                element.AddItemToOwnedElements(result);
            } else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // A wrapper is unwrapped and passed back through this method. A parent that
                // matches nothing gives null, and a null parent throws at GetType().
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }

    /// <summary>
    /// Maps a project user's file download settings, which at present is the single
    /// UseWorkingFolders flag.
    /// </summary>
    public class FileProductDownloadSettingsViewDataService : EntityViewDataServiceBase<FileProductDownloadSettingsViewData, FileProductDownloadSettings> {
        /// <summary>
        /// Overrides the base class's IgnoreVersionConflicts flag to true. Its effect is decided in
        /// EntityViewDataServiceBase.
        /// </summary>
        protected override bool IgnoreVersionConflicts {
            get {
                return true;
            }
        }

        protected override void CopyFromEntity(RiaSession session, FileProductDownloadSettingsViewData resultViewData, object parentEntity, FileProductDownloadSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            // Copies the flag and, when set, the owning ProjectUser's id. With no entity, the
            // owner id comes from the parent.
            if (sourceEntity != null) {
                resultViewData.UseWorkingFolders = sourceEntity.UseWorkingFolders;
                if (sourceEntity.ProjectUser != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
                }
            } else if (parentEntity != null) {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Writes UseWorkingFolders back and persists the settings in the session.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, FileProductDownloadSettings targetEntity, FileProductDownloadSettingsViewData sourceViewData) {
            targetEntity.UseWorkingFolders = sourceViewData.UseWorkingFolders;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Uses the same parent dispatch as the other settings services: a ProjectUser is linked
        /// directly, an IElement becomes the instance parent, and a wrapper is unwrapped and passed
        /// back through this method. Anything else gives null.
        /// </summary>
        protected override FileProductDownloadSettings CreateEntity(RiaSession session, object parentEntity) {
            FileProductDownloadSettings result = null;
            if (parentEntity is ProjectUser) {
                ProjectUser projectUser = (ProjectUser)parentEntity;
                result = new FileProductDownloadSettings(session);
                result.ProjectUser = projectUser;
            } else if (parentEntity is IElement) {
                IElement element = (IElement)parentEntity;
                result = new FileProductDownloadSettings(session);
                result.Instance.Parent = element;
            } else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }

    /// <summary>
    /// Maps a project user's directory download settings, which hold four flags, in both
    /// directions.
    /// </summary>
    public class DirectoryProductDownloadSettingsViewDataService : EntityViewDataServiceBase<DirectoryProductDownloadSettingsViewData, DirectoryProductDownloadSettings> {
        /// <summary>
        /// Like the file settings service, it sets the base class's IgnoreVersionConflicts flag to
        /// true.
        /// </summary>
        protected override bool IgnoreVersionConflicts {
            get {
                return true;
            }
        }
        /// <summary>
        /// All four flags are copied together from the entity, and the owner id is taken from the
        /// ProjectUser or, when there is no entity, from the parent.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, DirectoryProductDownloadSettingsViewData resultViewData, object parentEntity, DirectoryProductDownloadSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            if (sourceEntity != null) {
                resultViewData.UseWorkingFolders = sourceEntity.UseWorkingFolders;
                resultViewData.RecursiveDownload = sourceEntity.RecursiveDownload;
                resultViewData.RecursiveCheckOut = sourceEntity.RecursiveCheckOut;
                resultViewData.EmptyDirectories = sourceEntity.EmptyDirectories;
                if (sourceEntity.ProjectUser != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
                }
            } else if (parentEntity != null) {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// The same four flags are written back in the same order before the entity is saved or
        /// updated.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, DirectoryProductDownloadSettings targetEntity, DirectoryProductDownloadSettingsViewData sourceViewData) {
            targetEntity.UseWorkingFolders = sourceViewData.UseWorkingFolders;
            targetEntity.RecursiveDownload = sourceViewData.RecursiveDownload;
            targetEntity.RecursiveCheckOut = sourceViewData.RecursiveCheckOut;
            targetEntity.EmptyDirectories = sourceViewData.EmptyDirectories;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates the settings under a ProjectUser or an IElement, or unwraps a domain wrapper and
        /// passes it back through this method. Any other parent gives null, and a null parent
        /// throws at GetType().
        /// </summary>
        protected override DirectoryProductDownloadSettings CreateEntity(RiaSession session, object parentEntity) {
            DirectoryProductDownloadSettings result = null;
            if (parentEntity is ProjectUser) {
                ProjectUser projectUser = (ProjectUser)parentEntity;
                result = new DirectoryProductDownloadSettings(session);
                result.ProjectUser = projectUser;
            } else if (parentEntity is IElement) {
                IElement element = (IElement)parentEntity;
                result = new DirectoryProductDownloadSettings(session);
                result.Instance.Parent = element;
            } else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }

}
