/*
 * Maps a Form or a FormRevision onto FormViewData, and supplies forms as extra children of package
 * view data. Both copy methods fill the same fields (name, execution kind, and the ids and names
 * of the context stereotype and the stereotype) and leave the current element state to the view
 * data service factory. Only the entity path also sets the stereotype hierarchy and the owner id,
 * and falls back to the parent when the source is missing. LoadExtendingEntities is a lazy
 * iterator that picks its sources by matching fixed strings and tags each item with FormViewData
 * as its view data type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewData service for <see cref="FormViewData"/>
    /// </summary>
    public class FormViewDataService : EntityAndRevisionViewDataServiceBase<FormViewData, Form, FormRevision>
    {
        /// <summary>
        /// Copied from entity
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, FormViewData resultViewData, object parentEntity, Form sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int maximumResultDepth0 = Math.Max(0, depth - 1);
            // The hierarchy is resolved from the stereotype through the session. It is skipped
            // when either the form or its stereotype is null, which leaves the property as it was.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                // The grand-child count lookup runs only when depth equals 1, so loads at greater
                // depths do not trigger it.
                if (depth == 1)
                {
                    EntityId entityId0 = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId0);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.FormExecutionKind = sourceEntity.FormExecutionKind;
                // The id and name are set only when a context stereotype is present; with none,
                // both keep whatever values the view data already had.
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    if (sourceEntity.ContextStereoType != null)
                    {
                        resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                    }
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    if (sourceEntity.StereoType != null)
                    {
                        resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                    }
                }

                // Current element state is queried with the same entity, type, depth and filter,
                // so how depth is reduced for it is left to the factory.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no source entity, the owner id comes from the parent instead, and the state
                // view is initialised rather than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Copied from entity revision
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormViewData resultViewData, object parentEntity, FormRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int maximumResultDepth0 = Math.Max(0, depth - 1);
            // A null revision leaves resultViewData untouched. Unlike the entity path, there is no
            // fallback to the parent, no stereotype hierarchy and no owner id.
            if (sourceEntity != null)
            {
                if (sourceEntity != null)
                {
                    if (depth == 1)
                    {
                        EntityId entityId0 = EntityService.GetEntityId(session, sourceEntity);
                        GetGrandChildCounts(session, entityId0);
                    }
                    resultViewData.Name = sourceEntity.Name;
                    resultViewData.FormExecutionKind = sourceEntity.FormExecutionKind;
                    if (sourceEntity.ContextStereoType != null)
                    {
                        resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                        if (sourceEntity.ContextStereoType != null)
                        {
                            resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                        }
                    }
                    if (sourceEntity.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                        if (sourceEntity.StereoType != null)
                        {
                            resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                        }
                    }
                    // This factory overload takes no entity type, matching the revision method,
                    // which receives none.
                    resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData>(session, sourceEntity, depth, filter);
                }
            }
        }

        /// <summary>
        /// Get <see cref="KeyValuePair{TKey,TValue}"/>s for entities that extend the data <paramref name="parentEntity"/> with respect to
        /// extension point <paramref name="extensionPointName"/>
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // Matching is done on the view data type's full name as a string, so renaming or
            // moving SystemPackageViewData silently stops these branches from matching without any
            // compile error.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren")
            {
                // The type pattern chooses the source. A plain package hands its Forms to GetItems
                // along with the filter and the name "Forms".
                if (parentEntity is IPackage package65)
                    foreach (var result65 in GetItems<Form>(session, package65.Forms, "Forms", filter))
                        yield return new KeyValuePair<object, Type>(result65, typeof(FormViewData));
            }

            // This uses the same type and extension point as above but applies to a package
            // revision. If a parent implemented both IPackage and IPackageRevision, both blocks
            // would yield.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren")
            {
                if (parentEntity is IPackageRevision packageRevision65)
                    foreach (var result65 in GetItems<FormRevision>(session, packageRevision65.Forms, "Forms", filter))
                        yield return new KeyValuePair<object, Type>(result65, typeof(FormViewData));
            }

            // Org packages get forms only through IPackage; a package revision under
            // OrgPackageViewData yields nothing here.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" && extensionPointName == "AdditionalChildren")
            {
                if (parentEntity is IPackage package253)
                    foreach (var result253 in GetItems<Form>(session, package253.Forms, "Forms", filter))
                        yield return new KeyValuePair<object, Type>(result253, typeof(FormViewData));
            }

            // None of these checks run until the caller enumerates the result, so a null
            // parentViewDataType throws at that point rather than at the call.
            yield break;
        }
    }
}
