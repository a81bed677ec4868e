/*
 * Converts packages and their stored revisions into the package dialog's view data, and writes
 * edited view data back into a package. For an existing package, CopyFromEntity copies its fields
 * and queries the nested element views from it. For a package about to be created, there is no
 * source package, so it takes defaults from the intended parent and initializes the nested views
 * from that parent. CopyToEntity goes the other way: it reconciles the solution directory, gives
 * children positions when the sort kind changes to default, and saves the package. CreateEntity
 * attaches a new package to one of several parent kinds, and its overload with view data also
 * assigns a sort position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Sort;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    /// <summary>
    /// The base class pairs the live entity type IPackage with its revision type IPackageRevision;
    /// these overrides supply the package-specific copying and creation.
    /// </summary>
    public class PackageDialogDataService : EntityAndRevisionViewDataServiceBase<PackageDialogData, IPackage, IPackageRevision>
    {
        #region Entity

        /// <summary>
        /// sourceEntity is either an existing package or null; null means the package is about to
        /// be created under parentEntity, and most steps below branch on that distinction.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PackageDialogData resultViewData,
            object parentEntity, IPackage sourceEntity, Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            int callDepth = Math.Max(0, depth - 1);
            object filterEntity = null;
            // Starts as an empty list so the later collection query gets a valid sequence;
            // extending entities are only loaded when a source package exists.
            IEnumerable<KeyValuePair<object, Type>> additionalChildren =
                new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<PackageDialogData>(
                    session, "AdditionalChildren", sourceEntity, filter);
            }

            // A diagram parent is replaced by its package, so the IPackage checks below treat a
            // package created from a diagram as created under that diagram's package.
            if (parentEntity is PackageDiagram)
            {
                parentEntity = (parentEntity as PackageDiagram).Package;
            }

            // The list is flat: each available language adds its key followed by its value, so two
            // languages yield four entries in key, value, key, value order.
            resultViewData.AvailableLanguages = new List<string>();
            foreach (KeyValuePair<string, string> lang in LC.GetAvailableLanguages())
            {
                resultViewData.AvailableLanguages.AddRange(new[] { lang.Key, lang.Value });
            }

            IPackage assignedLanguagePackage = null;
            if (sourceEntity != null)
            {
                // A package that is itself a language root takes the enclosing language from the
                // root above it, found through its parent package; a language root without a
                // parent package uses its own root lookup instead.
                if (sourceEntity.IsLanguageRootPackage() && sourceEntity.ParentAsPackage != null)
                {
                    assignedLanguagePackage = sourceEntity.ParentAsPackage.LanguageRootPackage();
                }
                else
                {
                    assignedLanguagePackage = sourceEntity.LanguageRootPackage();
                }

                resultViewData.IsPsmPackage = sourceEntity.IsPsmPackage(session);
            }
            else if (parentEntity is IPackage)
            {
                // For a new package, the enclosing language and the PSM flag come from the parent
                // package it will be created under.
                assignedLanguagePackage = ((IPackage)parentEntity).LanguageRootPackage();
                resultViewData.IsPsmPackage = ((IPackage)parentEntity).IsPsmPackage(session);
            }

            if (assignedLanguagePackage != null)
            {
                resultViewData.EnclosingLanguageName = assignedLanguagePackage.AssignedLanguage;
            }
            else if (sourceEntity == null && parentEntity is Project)
            {
                // A new package placed directly under a project, with no language root found,
                // defaults to the modeling language.
                resultViewData.AssignedLanguage = LANGUAGE.MODELING;
            }

            if (sourceEntity != null)
            {
                if (sourceEntity.ParentAsPackage != null)
                {
                    // The relative path is the parent package's path, not the package's own, so an
                    // existing package and a new package under the same parent get the same value.
                    resultViewData.RelativePath = sourceEntity.ParentAsPackage.GetPath(true);
                }
            }
            else if (parentEntity is IPackage)
            {
                resultViewData.RelativePath = (parentEntity as IPackage).GetPath(true);
            }

            // New packages default to a relative path; for an existing package this flag is
            // overwritten by its stored value further down.
            if (sourceEntity == null) { resultViewData.IsRelativePath = true; }
            DatabaseUser user = session.GetDatabaseUser();
            // Dialog settings are looked up per database user and keyed by the concrete view-data
            // type.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(
                    session, user, resultViewData.GetType());

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are only fetched at depth 1 and are passed to the
                // additional-children query; at any other depth, null is passed.
                if (depth == 1)
                {
                    EntityId entId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.TechnicalName = sourceEntity.TechnicalName;
                resultViewData.AssignedLanguage = sourceEntity.AssignedLanguage;
                resultViewData.Public = sourceEntity.Public;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.NameSpace = sourceEntity.NameSpace;
                resultViewData.Project = sourceEntity.Project;
                resultViewData.Color = sourceEntity.Color;
                resultViewData.Path = sourceEntity.Path;
                resultViewData.IsRelativePath = sourceEntity.IsRelativePath;
                resultViewData.PackageSortKind = sourceEntity.PackageSortKind;

                // The directory's id and name are copied only when the package has a directory.
                if (sourceEntity.SolutionDirectory != null)
                {
                    resultViewData.SolutionDirectoryId = EntityService.GetEntityId(session, sourceEntity.SolutionDirectory);
                    resultViewData.SolutionDirectoryName = sourceEntity.SolutionDirectory.Name;
                }

                // Each nested view is queried from the same package with the caller's depth and
                // filter; CopyToEntity writes the first three back when they are non-null.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(
                        session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(
                    session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementVariationConfigurationView = ViewDataServiceFactory.QueryViewData<ElementVariationConfigurationViewData>(
                     session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(
                    session, sourceEntity, entityType, depth, filter);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(
                        session, additionalChildren, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    // The owner id is only filled when the package has an owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // For a new package, the owner id is the parent's id, taken after any diagram
                    // has been replaced by its package.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // With no package yet, the nested views are initialized from the parent instead of
                // queried from a package.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(
                    session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.InitViewData<ElementVariationViewData>(
                    session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariationConfigurationView = ViewDataServiceFactory.InitViewData<ElementVariationConfigurationViewData>(
                    session, parentEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(
                    session, parentEntity, entityType, depth, filter);
            }

            if (filterEntity != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(
                    session, filterEntity, callDepth, filter);
            }
        }

        /// <summary>
        /// Child positions are updated first because UpdateChildPositions compares the new sort
        /// kind against the package's current one, which is overwritten a few lines below.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IPackage targetEntity, PackageDialogData sourceViewData)
        {
            UpdateChildPositions(targetEntity, sourceViewData);
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            targetEntity.Name = sourceViewData.Name;
            targetEntity.TechnicalName = sourceViewData.TechnicalName;
            targetEntity.AssignedLanguage = sourceViewData.AssignedLanguage;
            targetEntity.Public = sourceViewData.Public;
            targetEntity.Note = sourceViewData.Note;
            targetEntity.NameSpace = sourceViewData.NameSpace;
            targetEntity.Project = sourceViewData.Project;
            targetEntity.Color = sourceViewData.Color;
            targetEntity.Path = sourceViewData.Path;
            targetEntity.IsRelativePath = sourceViewData.IsRelativePath;
            targetEntity.PackageSortKind = sourceViewData.PackageSortKind;
            // update solution directory only if changed, ignore version, rename only if changed
            EntityId solutionDirId = targetEntity.SolutionDirectory == null ? null :
                EntityService.GetEntityId(session, targetEntity.SolutionDirectory);
            // There are four outcomes. A null id clears the directory. An id naming a different
            // directory, with versions ignored, loads and assigns that directory. The same
            // directory whose id also compares equal with == is renamed and saved. In any other
            // case, meaning the same directory but a mismatching id, a version-conflict exception
            // is thrown instead of renaming.
            if (sourceViewData.SolutionDirectoryId == null)
            {
                targetEntity.SolutionDirectory = null;
            }
            else if (!sourceViewData.SolutionDirectoryId.EqualsIgnoreVersion(solutionDirId))
            {
                targetEntity.SolutionDirectory = EntityService.QueryEntity<DirectoryProduct>(
                    session, sourceViewData.SolutionDirectoryId);
            }
            else if (solutionDirId == sourceViewData.SolutionDirectoryId) // is_same_version
            {
                targetEntity.SolutionDirectory.Name = sourceViewData.SolutionDirectoryName;
                session.SaveOrUpdate(targetEntity.SolutionDirectory);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // Nested views are written back only when the view data carries them; a null one is
            // skipped.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            if (sourceViewData.ElementVariation != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariation);
            }

            if (sourceViewData.ElementVariationConfigurationView != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariationConfigurationView);
            }

            // The package is saved after the solution directory and nested views have been
            // updated.
            session.SaveOrUpdate(targetEntity);
        }

        #endregion

        #region Create Entity

        /// <summary>
        ///   <para>
        /// Creates IPackage entity below the given parent.
        ///   </para>
        /// </summary>
        protected override IPackage CreateEntity(RiaSession session, object parentEntity)
        {
            // Parent kinds are tested in order and the first match wins; a non-null parent that
            // matches none of these kinds returns null.
            IPackage result = null;
            if (parentEntity is IPackage)
            {
                IPackage ownerPackage = (IPackage)parentEntity;
                result = new IPackage();
                result.ParentAsPackage = ownerPackage;
            }
            else if (parentEntity is Organization)
            {
                Organization owningOrganization = (Organization)parentEntity;
                result = new IPackage();
                result.ParentAsOrganization = owningOrganization;
            }
            else if (parentEntity is Pattern)
            {
                Pattern owningPattern = (Pattern)parentEntity;
                result = new IPackage();
                result.ParentAsPattern = owningPattern;
            }
            else if (parentEntity is Project)
            {
                Project owningProject = (Project)parentEntity;
                result = new IPackage();
                result.ParentAsProject = owningProject;
            }
            else if (parentEntity is IElement) // diagrams are also elements
            {
                // Here the element owns the new package through its owned-elements collection, not
                // through a typed parent property, so this branch sets none of the ParentAs
                // properties.
                IElement owningElement = (IElement)parentEntity;
                result = new IPackage();
                owningElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call repeats on the wrapped instance, so a
                // wrapped project or package gets the same parent link as a bare one.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Under a project or organization, the new package goes after the highest existing package
        /// position; for example, a highest position of 4 gives 5.
        /// </summary>
        protected override IPackage CreateEntity(RiaSession session, object parentEntity, PackageDialogData sourceViewData)
        {
            IPackage result = CreateEntity(session, parentEntity);
            // parentEntity is type-checked as well, so a project reached through a wrapper gets no
            // position from this branch.
            if (result.ParentAsProject != null && parentEntity is Project)
            {
                result.SetPosition(result.ParentAsProject.GetMaxElementPosition<IPackage>() + 1);
            }
            if (result.ParentAsOrganization != null && parentEntity is Organization)
            {
                result.SetPosition(result.ParentAsOrganization.GetMaxElementPosition<IPackage>() + 1);
            }
            else if (result.ParentAsPackage != null
                && result.ParentAsPackage.PackageSortKind == PackageSortKind.Default)
            {
                // Under a parent package, a position is only set when that package uses the
                // default sort kind.
                result.SetPositionIfParentSortable();
            }

            return result;
        }

        /// <summary>
        /// Work is only done when the sort kind changes from another kind to Default; then every
        /// child is given a position. Switching to a non-default kind returns at the first check,
        /// and staying on Default returns at the second.
        /// </summary>
        private static void UpdateChildPositions(IPackage targetEntity, PackageDialogData sourceViewData)
        {
            if (sourceViewData.PackageSortKind != PackageSortKind.Default)
            {
                return;
            }
            if (targetEntity.PackageSortKind == sourceViewData.PackageSortKind)
            {
                return;
            }
            SortService.EnsureChildrenHavePositions(targetEntity, null);
        }

        #endregion

        #region EntityRevision

        /// <summary>
        /// Builds the same view data from a stored revision. Unlike CopyFromEntity, it queries
        /// nested views without an entity type and does not look up the PSM flag, relative path or
        /// owner id.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PackageDialogData resultViewData,
            object parentEntity, IPackageRevision sourceEntity, int depth,
            IEnumerable<Filter> filter)
        {
            int callDepth = Math.Max(0, depth - 1);
            object filterEntity = null;
            IEnumerable<KeyValuePair<object, Type>> additionalChildren =
                new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<PackageDialogData>(
                    session, "AdditionalChildren", sourceEntity, filter);
            }

            // As in CopyFromEntity, a diagram parent is replaced by its package.
            if (parentEntity is PackageDiagram)
            {
                parentEntity = (parentEntity as PackageDiagram).Package;
            }

            resultViewData.AvailableLanguages = new List<string>();
            foreach (KeyValuePair<string, string> lang in LC.GetAvailableLanguages())
            {
                resultViewData.AvailableLanguages.AddRange(new[] { lang.Key, lang.Value });
            }

            IPackage assignedLanguagePackage = null;

            if (assignedLanguagePackage != null)
            {
                resultViewData.EnclosingLanguageName = assignedLanguagePackage.AssignedLanguage;
            }
            
            // A missing revision defaults to a relative path; an existing revision overwrites the
            // flag with its stored value below.
            if (sourceEntity == null) { resultViewData.IsRelativePath = true; }

            if (sourceEntity != null)
            {
                // As in CopyFromEntity, grandchild counts are only computed at depth 1 and are
                // null otherwise.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.TechnicalName = sourceEntity.TechnicalName;
                resultViewData.AssignedLanguage = sourceEntity.AssignedLanguage;
                resultViewData.Public = sourceEntity.Public;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.NameSpace = sourceEntity.NameSpace;
                resultViewData.Project = sourceEntity.Project;
                resultViewData.Color = sourceEntity.Color;
                resultViewData.Path = sourceEntity.Path;
                resultViewData.IsRelativePath = sourceEntity.IsRelativePath;
                resultViewData.PackageSortKind = sourceEntity.PackageSortKind;

                if (sourceEntity.SolutionDirectory != null)
                {
                    resultViewData.SolutionDirectoryId = EntityService.GetEntityId(session, sourceEntity.SolutionDirectory);
                    resultViewData.SolutionDirectoryName = sourceEntity.SolutionDirectory.Name;
                }

                // The revision itself is passed as the source of each nested view, so they reflect
                // the stored revision rather than the live package.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(
                        session, sourceEntity, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(
                    session, sourceEntity, depth, filter);
                resultViewData.ElementVariationConfigurationView = ViewDataServiceFactory.QueryViewData<ElementVariationConfigurationViewData>(
                     session, sourceEntity, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(
                    session, sourceEntity, depth, filter);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(
                        session, additionalChildren, depth, filter, grandChildCounts);
                
            }

            if (filterEntity != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(
                    session, filterEntity, callDepth, filter);
            }
        }  

        #endregion
        
    }
}
