/*
 * Resolves the entity id of the default create or edit form for an entity or a stereotype name.
 * The usual path reads the stereotype cache of the active Project or WorkspaceOrganization. It
 * finds the matching stereotype, walks it and its super stereotypes from most derived upward,
 * stops after the first one that has an ObjectiFType, and takes the first one with the requested
 * form id set. When the workspace menu reports a different context, the public entry points
 * instead query the workspace service, or return null. Exceptions in those entry points are logged
 * and turned into a null result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services
{
    internal static class FormCommandsService
    {
        /// <summary>
        /// Service and operation ids for the model query in InternalQueryDefaultForm; the create
        /// flag chooses between the two operation ids.
        /// </summary>
        private const string WorkspaceServiceId = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.WorkspaceService";
        private const string GetDefaultCreateFormIdOperationId = "GetDefaultCreateFormId";
        private const string GetDefaultEditFormIdOperationId = "GetDefaultEditFormId";

        /// <summary>
        /// Resolves the form from the entity's stereotype id. A null result can mean a null id, an
        /// active context that is neither project nor organization, no matching stereotype, no form
        /// defined, or a logged exception.
        /// </summary>
        internal static EntityId GetDefaultForm(ViewModel activeContext, EntityId entityOrDevianceEntityId, bool queryCreateForm)
        {
            if (entityOrDevianceEntityId == null)
            {
                return null;
            }

            try
            {
                // the hint of the navbar is stale/wwrong in this case, we have to fallback to a model query
                    if (ApplicationService.WorkspaceMenu.IsDifferentContext(entityOrDevianceEntityId.ContextId))
                {
                    // The cached stereotypes belong to the active context, so they cannot answer
                    // for another context, and the model is asked instead.
                    return QueryDefaultForm(entityOrDevianceEntityId.ContextId, queryCreateForm, entityOrDevianceEntityId);
                }

                ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes;
                if (!TryGetActiveContextStereoTypeCache(activeContext, out cachedStereoTypes))
                {
                    return null;
                }

                // The discards drop the form name and the stereotype that supplied the form, which
                // only GetDefaultFormInContext returns.
                return GetDefaultForm(cachedStereoTypes, entityOrDevianceEntityId, queryCreateForm, out _, out _);
            }
            catch (Exception e)
            {
                // The error is only logged, so callers see the same null as for no form at all.
                ErrorProvider.Instance.LogError(e.Message, e);
            }

            return null;
        }

        /// <summary>
        /// Same flow as the overload above, but it matches the cached stereotype by its name
        /// instead of by the entity's stereotype id.
        /// </summary>
        internal static EntityId GetDefaultForm(ViewModel activeContext, EntityId contextEntityId, string stereoTypeName, bool queryCreateForm)
        {
            if (string.IsNullOrWhiteSpace(stereoTypeName) || contextEntityId == null)
            {
                return null;
            }

            try
            {
                // the hint of the contextEntityId is stale/wwrong in this case we have to fallback to a model query
                if (ApplicationService.WorkspaceMenu.IsDifferentContext(contextEntityId.ContextId))
                {
                    // The name is passed to the query, so no stereotype id is sent.
                    return QueryDefaultForm(contextEntityId.ContextId, queryCreateForm, stereoTypeName);
                }

                ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes;
                if (!TryGetActiveContextStereoTypeCache(activeContext, out cachedStereoTypes))
                {
                    return null;
                }

                return GetDefaultForm(cachedStereoTypes, stereoTypeName, queryCreateForm, out _, out _);
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.LogError(e.Message, e);
            }

            return null;
        }

        internal static EntityId GetDefaultFormInContext(ViewModel activeContext, string stereoTypeName, long contextId, bool queryCreateForm, out string defaultFormName, out EntityId formContextStereoTypeId)
        {
            // Both out values are set first, so they are null on every early return and after a
            // caught exception.
            defaultFormName = null;
            formContextStereoTypeId = null;

            // A context id of 0 is refused along with a blank name.
            if (string.IsNullOrWhiteSpace(stereoTypeName) || contextId == 0)
            {
                return null;
            }

            try
            {
                // the hint of the contextEntityId is stale/wwrong in this case
                if (ApplicationService.WorkspaceMenu.IsDifferentContext(contextId))
                {
                    // Unlike the other overloads, a different context gives null here with no
                    // model query, since the query could not supply the form name or stereotype
                    // id.
                    return null;
                }

                ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes;
                if (!TryGetActiveContextStereoTypeCache(activeContext, out cachedStereoTypes))
                {
                    return null;
                }

                // Only this path hands the form name and the supplying stereotype's id back to the
                // caller.
                return GetDefaultForm(cachedStereoTypes, stereoTypeName, queryCreateForm, out defaultFormName, out formContextStereoTypeId);
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.LogError(e.Message, e);
            }

            return null;
        }

        // cold path with model call - should only be used in a few cases where we can not follow the above rules or the hints on the
        // navbar for whatever reason are out of sync (this only happen in very rare edge cases from our point of view)
        internal static EntityId QueryDefaultForm(long contextId, bool isCreateForm, EntityId entityOrDevianceEntityId)
        {
            // The query paths throw on bad input, while the GetDefaultForm overloads return null
            // for the same case.
            if (entityOrDevianceEntityId == null)
            {
                throw new ArgumentNullException("entityOrDevianceEntityId");
            }

            return InternalQueryDefaultForm(contextId, isCreateForm, entityOrDevianceEntityId);
        }

        internal static EntityId QueryDefaultForm(long contextId, bool isCreateForm, string stereoTypeName)
        {
            if (string.IsNullOrWhiteSpace(stereoTypeName))
            {
                // A whitespace-only name also throws, even though it is not null.
                throw new ArgumentNullException("stereoTypeName");
            }

            return InternalQueryDefaultForm(contextId, isCreateForm, null, stereoTypeName);
        }

        internal static EntityId InternalQueryDefaultForm(long contextId, bool isCreateForm, EntityId entityOrDevianceEntityId = null, string stereoTypeName = null)
        {
            // The query view model is built over an IElement id whose id text and context are both
            // the context id, so the service knows which context to search.
            var queryFormViewModel = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", contextId.ToString(), 0, string.Empty, string.Empty, contextId).InitContextViewModel<DefaultFormQueryViewModel>();
            queryFormViewModel.QueryFormForCreate = isCreateForm;
            queryFormViewModel.StereoTypeName = stereoTypeName;
            // The entity path sends a stereotype id and leaves the name null, and the name path
            // does the reverse.
            queryFormViewModel.StereoTypeId = entityOrDevianceEntityId != null
                                                          ? new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType", entityOrDevianceEntityId.StereoTypeId, 0)
                                                          : null;

            // The query view model is passed as both target and argument, and an empty list names
            // no view models to refresh. A result that is not an ElementViewModel gives null.
            var result = ViewModelService.ExecuteOperation(WorkspaceServiceId, isCreateForm ? GetDefaultCreateFormIdOperationId : GetDefaultEditFormIdOperationId, queryFormViewModel, queryFormViewModel, new List<ViewModel>()) as ElementViewModel;

            return result?.EntityId;
        }

        private static EntityId GetDefaultForm(ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes, EntityId entityOrDevianceEntityId, bool queryCreateForm, out string defaultFormName, out EntityId formContextStereoTypeId)
        {
            // A null cache gives a null stereotype, which InternalGetDefaultForm turns into a null
            // result. The lookup matches the cached stereotype's Id against the entity's
            // StereoTypeId.
            CachedStereoTypeViewModel contextStereoType = cachedStereoTypes?.FirstOrDefault(st => st.EntityId != null && st.EntityId.Id == entityOrDevianceEntityId.StereoTypeId);

            return InternalGetDefaultForm(contextStereoType, cachedStereoTypes, queryCreateForm, out defaultFormName, out formContextStereoTypeId);
        }

        private static EntityId GetDefaultForm(ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes, string stereoTypeName, bool queryCreateForm, out string defaultFormName, out EntityId formContextStereoTypeId)
        {
            // The match is an exact, case-sensitive name comparison, and the first match wins.
            CachedStereoTypeViewModel contextStereoType = cachedStereoTypes?.FirstOrDefault(st => st.Name == stereoTypeName);

            return InternalGetDefaultForm(contextStereoType, cachedStereoTypes, queryCreateForm, out defaultFormName, out formContextStereoTypeId);
        }

        private static EntityId InternalGetDefaultForm(CachedStereoTypeViewModel contextStereoType, ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes, bool queryCreateForm, out string defaultFormName, out EntityId formContextStereoTypeId)
        {
            defaultFormName = null;
            formContextStereoTypeId = null;

            if (contextStereoType == null)
            {
                return null;
            }

            // The steps run as one pipeline: build the lazy ordered candidate list, pick the first
            // with the needed form, then read its form id and name.
            var stereoTypeWithDefaultForm = GetFormIdAndSetupRelevantData(
                GetDefaultForm(GetStereoTypeWithSuperStereoTypesDescending(contextStereoType, cachedStereoTypes), queryCreateForm),
                queryCreateForm,
                out defaultFormName,
                out formContextStereoTypeId);

            return stereoTypeWithDefaultForm;
        }

        private static bool TryGetActiveContextStereoTypeCache(ViewModel activeContext, out ReadOnlyObservableCollection<CachedStereoTypeViewModel> activeContextStereoTypeCache)
        {
            activeContextStereoTypeCache = null;

            var projectViewModel = activeContext as ProjectViewModel;
            // A project is checked before an organization. The cache is returned as it is, even if
            // null, and the lookups above handle a null cache.
            if (projectViewModel != null)
            {
                activeContextStereoTypeCache = projectViewModel.StereoTypeCache;
                return true;
            }

            var organizationViewModel = activeContext as WorkspaceOrganizationViewModel;
            if (organizationViewModel != null)
            {
                activeContextStereoTypeCache = organizationViewModel.StereoTypeCache;
                return true;
            }

            // Any other active context has no stereotype cache, and callers return null.
            return false;
        }

        // since the SubtypeCache contains all stereotypes in descending order we can filter the stereotypes which are either sub- or superstereotypes
        private static IEnumerable<CachedStereoTypeViewModel> GetStereoTypeWithSuperStereoTypesDescending(CachedStereoTypeViewModel contextStereoType, ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes)
        {
            // Keeps the stereotypes whose hierarchical id is a prefix of the context stereotype's,
            // which is the stereotype itself and its ancestors. Sorting descending puts longer ids
            // first, so ids X, XY and XYZ come out as XYZ, XY, X.
            var filteredStereoTypesDescending = cachedStereoTypes
                .Where(st => contextStereoType.HierarchicalSuperStereotypeId.StartsWith(st.HierarchicalSuperStereotypeId))
                .OrderByDescending(st => st.HierarchicalSuperStereotypeId);

            // we break the loop after we returned a stereotype type with defined ObjectiFType attribute
            foreach (var stereoType in filteredStereoTypesDescending)
            {
                // The iterator is lazy, so stereotypes are yielded only as far as the consumer
                // reads.
                yield return stereoType;

                // The stereotype with an ObjectiFType is yielded before the loop stops. It is
                // still a candidate, but its ancestors are not. With XYZ, XY and X, where XY has
                // an ObjectiFType, the candidates are XYZ and XY.
                if (!string.IsNullOrWhiteSpace(stereoType.ObjectiFType))
                {
                    break;
                }
            }
        }

        // the first stereotype in the subtype list with a defined form (or null/empty if there is no stereotype containing a defined form)
        // this means we start with the most derived stereotype and return the first one with a defined form
        private static CachedStereoTypeViewModel GetDefaultForm(IEnumerable<CachedStereoTypeViewModel> filteredStereoTypesDescending, bool queryCreateForm)
        {
            if (!queryCreateForm)
            {
                // FirstOrDefault stops the lazy walk at the most derived stereotype with an edit
                // form, or gives null when none of the candidates has one.
                return filteredStereoTypesDescending.FirstOrDefault(f => f.DefaultEditFormEntityId != null);
            }

            // Same choice for create forms, based on the create form id.
            return filteredStereoTypesDescending.FirstOrDefault(f => f.DefaultCreateFormEntityId != null);
        }

        private static EntityId GetFormIdAndSetupRelevantData(CachedStereoTypeViewModel stereoTypeWithDefaultForm, bool queryCreateForm, out string defaultFormName, out EntityId formContextStereoTypeId)
        {
            defaultFormName = null;
            formContextStereoTypeId = null;

            // No stereotype with a form leaves the id, the name and the out values all null.
            if (stereoTypeWithDefaultForm == null)
            {
                return null;
            }

            // The reported stereotype is the one that supplied the form. It may be an ancestor of
            // the stereotype first matched.
            formContextStereoTypeId = stereoTypeWithDefaultForm.EntityId;
            var defaultFormId = stereoTypeWithDefaultForm?.GetDefaultFormId(queryCreateForm);
            // The create flag picks which form's id and name are read, matching the field tested
            // in the selection above.
            defaultFormName = stereoTypeWithDefaultForm.GetDefaultFormName(queryCreateForm);
            return defaultFormId;
        }
    }
}
