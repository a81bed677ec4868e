/*
 * Builds the view data for a document template, covering its lock holder, stereotype data, admin
 * flag for the current user, context stereotype, position, compositions and child templates. Child
 * templates are either loaded as full views or handed on lazily with a cached count, depending on
 * the depth and on whether a count is already known. Grandchild counts are fetched at depth 1 and
 * passed down to the child collections. A static hook lists a package's document templates as
 * extra children of the system package view.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class DocumentTemplateViewDataService
        : EntityViewDataServiceBase<DocumentTemplateViewData, DocumentTemplate>
    {
        protected override void CopyFromEntity(RiaSession session, DocumentTemplateViewData resultViewData,
            object parentEntity, DocumentTemplate sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            int newDepth = Math.Max(0, depth - 1);
            IEnumerable<DocumentTemplate> childTemplates = new List<DocumentTemplate>();
            long? childTemplateCount = null;
            // Children are loaded when deeper levels are requested or no cached count exists;
            // otherwise only the count is kept, e.g. depth 0 with a cached count of 5 leaves the
            // list empty and the count at 5.
            if (sourceEntity != null && (depth > 0 || childCounts.GetChildCount("ChildTemplates") == null))
            {
                childTemplates = GetItems(session, sourceEntity.ChildTemplates, "ChildTemplates", filter);
            }
            else if (sourceEntity != null)
            {
                childTemplateCount = childCounts.GetChildCount("ChildTemplates");
            }

            var lockingUser = sourceEntity.GetElementLockUser(session);
            if (lockingUser != null)
            {
                resultViewData.LockedByUser = EntityService.GetEntityId(session, lockingUser);
            }

            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            DatabaseUser dbUser = session.GetDatabaseUser();
            // The flag is false when the session has no database user.
            resultViewData.CurrentUserIsAdminForDocument =  dbUser != null && dbUser.IsAdminInContextOfElement(session, sourceEntity);
            if (sourceEntity != null && sourceEntity.ContextStereoType != null)
            {
                resultViewData.ContextStereoTypeObjectifType = sourceEntity.ContextStereoType.GetObjectifType();
                resultViewData.ContextStereoTypeHierarchicalId = sourceEntity.ContextStereoType.HierarchicalSuperStereotypeId;
            }
            
            if (sourceEntity != null)
            {
                // Stays null unless depth is 1, so the child collections below receive counts only
                // at that depth.
                GrandChildCounts childsCount = null;
                     
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    childsCount = this.GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId =
                        EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId =
                    EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // Compositions are always built as full views, at every depth, unlike the child
                // templates below.
                var childCompositionItems = GetItems(session, sourceEntity.ChildTemplateCompositions,
                    "ChildTemplateCompositions", filter);
                resultViewData.ChildTemplateCompositions =
                    ViewDataServiceFactory.QueryViewDataCollection<DocumentTemplateCompositionViewData>(session,
                        childCompositionItems, depth, filter, childsCount);

                // At depth 0 the child templates go into a lazy collection built from the cached
                // count and whatever list was loaded; deeper requests build the child views with
                // the same depth, filter and grandchild counts.
                if (depth == 0)
                {
                    resultViewData.ChildTemplates =
                        ViewDataServiceFactory.QueryLazyViewDataCollection<DocumentTemplateViewData>(session,
                            childTemplateCount, childTemplates);
                }
                else
                {
                    resultViewData.ChildTemplates =
                        ViewDataServiceFactory.QueryLazyViewDataCollection<DocumentTemplateViewData>(session,
                            childTemplates, depth, filter, childsCount);
                }
                
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if( parentEntity != null )
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Yields each entity together with the view data type to build for it; because it is an
        /// iterator, the items are read only as the caller enumerates them, and any other parent
        /// view type, extension point or parent gives an empty sequence.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session,
            Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // The parent view type is compared by its full name string, so no direct type
            // reference to it is needed here.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData")
            {
                if (extensionPointName == "AdditionalChildren")
                {
                    // Document templates
                    if (parentEntity is IPackage)
                    {
                        foreach (var item in GetItems(session, ((IPackage)parentEntity).DocumentTemplates,
                            "DocumentTemplates", filter))
                        {
                            yield return new KeyValuePair<object, Type>(item, typeof(DocumentTemplateViewData));
                        }
                    }
                }
            }
        } 
    }
}
