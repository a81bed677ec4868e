/*
 * Serves a backstage UI by mapping operation-id strings to methods that build view data: the
 * active user, the organization and project selection dialogs, and calculated functional-scope
 * configurations. The project dialog result is post-processed: projects are flagged when the given
 * user is one of their project users, and nested organizations without projects are pruned.
 * Functional-scope calculation walks included scopes depth first, sharing a cache keyed by entity
 * id across one request. For each stereotype of the context project it takes the scope's own
 * configuration, or the nearest configured super stereotype's access kind, or None, and then
 * merges in the rights of every included scope.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{

/// <summary>
/// Service class holding all backstage services
/// </summary>
public partial class BackstageService
    : IModelService
{
    #region Command executor

    /// <summary>
    /// Matches operationId against each known id with exact, case-sensitive string equality, so an
    /// id that differs only in case falls through to the exception.
    /// </summary>
    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
        IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        ViewData result = null;
        if (operationId == "GetActiveUser")
        {
            result = GetActiveUser(session, contextEntity, inputViewDatas, filter);
        }
        else if (operationId == "InitUserBoard")
        {
            result = InitUserBoard(session, contextEntity, inputViewDatas, filter);
        }
        else if (operationId == "QuerySelectOrganizationDialog")
        {
            result = QuerySelectOrganizationDialog(session, contextEntity, inputViewDatas, filter);
        }
        else if (operationId == "QuerySelectProjectsDialog")
        {
            // Only the first input view data is used, cast to UserViewData; an empty input yields
            // null, and an input of another type throws InvalidCastException.
            result = QuerySelectProjectsDialog(session, contextEntity, (UserViewData) inputViewDatas.FirstOrDefault(), filter);
        }
        else if (operationId == "GetCalculatedFunctionalScopeConfigs")
        {
            result = GetCalculatedFunctionalScopeConfigs(session, contextEntity, inputViewDatas, filter);
        }
		else 
		{
			// Any unrecognised id ends here, so no request returns a null result by silently
			// skipping dispatch.
			throw new Exception(string.Format("Unknown operation id: {0}", operationId));
		}
        return result;
    }
    #endregion Command executor


    /// <summary>
    /// Service Method
    /// </summary>
    public ViewData GetActiveUser(RiaSession session, object contextEntity,
        IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        // Prefers the user bound to the session and otherwise falls back to the first organization
        // user of the database user.
        User user = session.GetSessionUserOrDefault() ?? session.GetDatabaseUser().OrganizationUsers.FirstOrDefault();

        if (user == null)
        {
            // With neither a session user nor any organization user, the caller receives null
            // rather than an exception.
            return null;
        }

        ActiveUserViewData result = ViewDataServiceFactory.QueryViewData<ActiveUserViewData>(session, user, 0);

        return result;
    }

    /// <summary>
    /// Service Method
    /// </summary>
    public ViewData QuerySelectOrganizationDialog(RiaSession session, object contextEntity,
        IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        SelectOrganizationDialogData result = ViewDataServiceFactory.QueryViewData<SelectOrganizationDialogData>(session, null, 1, filter); 
        // The filters used for the query are kept on the result as one XML string per filter.
        result.Filter = filter.Select(f => f.ToXml()).ToList();
        return result;
    }

    /// <summary>
    /// Service Method
    /// </summary>
    public ViewData QuerySelectProjectsDialog(RiaSession session, object contextEntity,
        UserViewData inputViewData, IEnumerable<Filter> filter)
    {
        SelectProjectsDialogData result = ViewDataServiceFactory.QueryViewData<SelectProjectsDialogData>(session, null, 1, filter);
        result.Filter = filter.Select(f => f.ToXml()).ToList();
        // Runs after the query so that the flags and pruning act on the organization tree just
        // loaded.
        SetCurrentUserIsProjectUserFlag(session, inputViewData, result.Organizations.Items);
        return result;
    }


    /// <summary>
    /// Recurses through the organization tree. Each project is reloaded as a Project entity, and
    /// its flag is set to true when any of its project users has the same key as the input user; a
    /// flag is never reset to false. Only child organizations are pruned, so the organizations in
    /// the list passed in at the top level stay even if they have no projects.
    /// </summary>
    private static void SetCurrentUserIsProjectUserFlag(RiaSession session, UserViewData user, IEnumerable<SelectProjectsOrganizationViewData> organizations)
    {
        foreach (var org in organizations)
        {
            foreach (var project in org.ChildProjects.Items)
            {
                if (EntityService.QueryEntity<Project>(session, project.EntityId).ProjectUsers.Any(projUser => user.EntityId.KeyEquals(projUser.User.Id)))
                {
                    project.UserIsProjectUser = true;
                }
            }

            // Pruning happens before the recursion, so the recursive call visits only children
            // that still lead to a project.
            RemoveOrganizationsWithoutProjects(org.ChildOrganizations.Items);
            SetCurrentUserIsProjectUserFlag(session, user, org.ChildOrganizations.Items);
        }
    }

    /// <summary>
    /// Checks the tree depth first and returns true when a nested organisation or this list
    /// holds a project. Every organisation in the list is examined, and each one is removed when
    /// neither it nor its children have projects.
    /// </summary>
    static bool RemoveOrganizationsWithoutProjects(List<SelectProjectsOrganizationViewData> organizations)
    {
        bool anyHasProjects = false;
        // Iterates over a copy because the loop removes entries from the list it walks.
        foreach (var subOrg in organizations.ToList())
        {
            // The recursive call runs first for every organization, so nested lists are pruned
            // even when this organization turns out to have its own projects. Example: A has no
            // projects but its child B has one, so B is kept, the call returns true and A is kept
            // too.
            if (RemoveOrganizationsWithoutProjects(subOrg.ChildOrganizations.Items))
            {
                anyHasProjects = true;
                continue;
            }

            if (subOrg.ChildProjects.Items.Any())
            {
                anyHasProjects = true;
                continue;
            }

            organizations.Remove(subOrg);
        }
        return anyHasProjects;
    }

    /// <summary>
    /// Administrators get an empty filter list. Every other user gets one filter over
    /// Organization.ChildOrganizations that uses the IsParentOrInHierarchyOf predicate with the
    /// user's parent organization id as its parameter.
    /// </summary>
    internal static List<Filter> GetOrganizationFilterForCreateOfProjectOrOrganization(DatabaseUser databaseUser, User user)
    {
        return databaseUser.IsAdministrator ? new List<Filter>() : new List<Filter>
        {
            new Filter()
            {
                ContextType = typeof(Organization).FullName,
                CollectionName = nameof(Organization.ChildOrganizations),
                Condition = new PredicateCondition
                {
                    PredicateType = "IsParentOrInHierarchyOf",
                    Param = user.ParentOrganization.Id.ToString()
                }
            }
        };
    }

    /// <summary>
    /// Needs a FunctionalScope as context entity and a Project as that scope's element context, and
    /// throws otherwise. Each input view data is resolved to a FunctionalScope entity by its
    /// EntityId, and one new cache is created per call and shared by the whole recursion.
    /// </summary>
    public ViewData GetCalculatedFunctionalScopeConfigs(RiaSession session, object contextEntity,
        IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        var functionalScope = contextEntity as FunctionalScope;
        if (functionalScope == null)
        {
            throw new ArgumentException("contextEntity");
        }

        var contextProject = functionalScope.GetElementContext(session) as Project;
        if (contextProject == null)
        {
            throw new Exception("Could not get context project of functional scope " + functionalScope.Name);
        }

        var contextProjectStereoTypes =
            contextProject.GetAllStereoTypesOfProject(session).ToList();

        var inputFunctionalScopes =
            inputViewDatas.Select(vd => EntityService.QueryEntity<FunctionalScope>(session, vd.EntityId)).ToList();

        var result = new CalculatedFunctionalScopesCollectionViewData
        {
            CalculatedFunctionalScopes = CalculateFunctionalScopeConfigs(
                session,
                inputFunctionalScopes,
                contextProjectStereoTypes,
                new Dictionary<string, CalculatedFunctionalScopeConfigViewData>())
        };

        return result;
    }

    /// <summary>
    /// Computes included scopes before the scope that includes them, because their results are
    /// merged into its stereotype configurations. The cache key is the entity id string. A scope
    /// met again, through a second inclusion or a duplicate in the list, reuses the cached object,
    /// so the same instance can appear in several collections.
    /// </summary>
    private ViewDataCollection<CalculatedFunctionalScopeConfigViewData> CalculateFunctionalScopeConfigs(
        RiaSession session,
        List<FunctionalScope> functionalScopes,
        List<IStereoType> contextProjectStereoTypes,
        Dictionary<string, CalculatedFunctionalScopeConfigViewData> alreadyCalculatedfunctionalScopeConfigViewDatas)
    {
        var calculatedFunctionalScopeConfigViewDatas = new ViewDataCollection<CalculatedFunctionalScopeConfigViewData>();
        foreach (var functionalScope in functionalScopes)
        {
            EntityId entityId = functionalScope.GetEntityId(session);

            CalculatedFunctionalScopeConfigViewData calculatedFunctionalScopeConfigViewData;
            if (alreadyCalculatedfunctionalScopeConfigViewDatas.TryGetValue(entityId.Id, out calculatedFunctionalScopeConfigViewData))
            {
                calculatedFunctionalScopeConfigViewDatas.Add(calculatedFunctionalScopeConfigViewData);
            }
            else
            {
                var includedFunctionalScopes =
                    functionalScope.IncludedFunctionalScopes
                        .Select(fs => fs.IncludedFunctionalScope).ToList();
                var includedFunctionalScopeConfigViewDatas = CalculateFunctionalScopeConfigs(
                    session,
                    includedFunctionalScopes,
                    contextProjectStereoTypes,
                    alreadyCalculatedfunctionalScopeConfigViewDatas);

                var cfscvd = new CalculatedFunctionalScopeConfigViewData
                {
                    Name = functionalScope.Name,
                    CalculatedStereotypeConfigurations = CalculateStereoTypeConfigs(session,
                        functionalScope,
                        contextProjectStereoTypes,
                        includedFunctionalScopeConfigViewDatas),
                    IncludedCalculatedFunctionalScopeConfigs = includedFunctionalScopeConfigViewDatas,
                    EntityId = EntityService.GetEntityId(session, functionalScope)
                };
                // The entry is added only after the included scopes have been computed, so the
                // cache holds finished results only.
                alreadyCalculatedfunctionalScopeConfigViewDatas.Add(entityId.Id, cfscvd);
                calculatedFunctionalScopeConfigViewDatas.Add(cfscvd);
            }
        }
        return calculatedFunctionalScopeConfigViewDatas;
    }

    /// <summary>
    /// Builds one view data per project stereotype. Example: stereotype Derived has super
    /// stereotype Base, and only Base is configured with access kind K, so Derived is built with K;
    /// a stereotype with no configured ancestor gets AccessKind.None.
    /// </summary>
    private ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData> CalculateStereoTypeConfigs(RiaSession session, FunctionalScope functionalScope,
        List<IStereoType> contextProjectStereoTypes,
        ViewDataCollection<CalculatedFunctionalScopeConfigViewData> includedFunctionalScopeConfigViewDatas)
    {
        // Keyed by stereotype id; two configurations for the same stereotype on one scope would
        // make ToDictionary throw.
        var ownStereoTypeConfigurations = functionalScope
            .FunctionalScopeStereotypeConfigurations.ToDictionary(sc => sc.StereoType.Id, sc => sc);

        var viewDatas = new Dictionary<long, FunctionalScopeConfigurationStereoTypeViewData>();
        foreach (var stereoType in contextProjectStereoTypes)
        {
            FunctionalScopeConfigurationStereoTypeViewData stereoTypeViewData;

            FunctionalScopeStereotypeConfiguration ownStereotypeConfiguration;
            if (ownStereoTypeConfigurations.TryGetValue(stereoType.Id, out ownStereotypeConfiguration))
            {
                // A stereotype configured directly on this scope takes its view data from that
                // configuration and ignores any ancestor.
                stereoTypeViewData = ViewDataServiceFactory.QueryViewData<FunctionalScopeConfigurationStereoTypeViewData>(session, ownStereotypeConfiguration, 1);
            }
            else
            {
                stereoTypeViewData = new FunctionalScopeConfigurationStereoTypeViewData
                {
                    StereoTypeName = stereoType.Name,
                    StereoTypeId = EntityService.GetEntityId(session, stereoType),
                    StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session),
                };

                var parentConfig = GetParentStereoTypeConfiguration(stereoType, ownStereoTypeConfigurations);
                if (parentConfig != null)
                {
                    stereoTypeViewData.FunctionScopeAccessKind =
                        parentConfig.FunctionalScopeAccessKind;
                }
                else
                {
                    stereoTypeViewData.FunctionScopeAccessKind =
                        AccessKind.None;
                }
            }

            // Keyed by stereotype id so the merge step can look up the same stereotype in this
            // scope and in each included scope.
            viewDatas.Add(stereoType.Id, stereoTypeViewData);
        }

        // Without included scopes the own and inherited kinds are the final result.
        if (includedFunctionalScopeConfigViewDatas.Items.Count > 0)
        {
            return MergeAccessRightsWithIncludedFunctionalScopes(contextProjectStereoTypes, viewDatas, includedFunctionalScopeConfigViewDatas);
        }

        return new ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>(viewDatas.Values.ToList());
    }

    /// <summary>
    /// Folds each included scope's rights into this scope's view data in turn, overwriting
    /// FunctionScopeAccessKind with the MergeRights result. The indexers rely on every included
    /// result holding an entry for each project stereotype, which holds because each one was
    /// computed with the same stereotype list.
    /// </summary>
    private ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData> MergeAccessRightsWithIncludedFunctionalScopes(
        List<IStereoType> contextProjectStereoTypes,
        Dictionary<long, FunctionalScopeConfigurationStereoTypeViewData> stereoTypeConfigViewDatas,
        ViewDataCollection<CalculatedFunctionalScopeConfigViewData> includedFunctionalScopeConfigViewDatas)
    {
        foreach (var incFunctionalScopeViewData in includedFunctionalScopeConfigViewDatas.Items)
        {
            // Index by id to only compare IDs not EntityIDs which may differe due to different revisions
            var incdFSStereoTypeConfigViewDatas =
                incFunctionalScopeViewData.CalculatedStereotypeConfigurations.Items
                    .ToDictionary(sc => long.Parse(sc.StereoTypeId.Id), sc => sc);

            foreach (var stereoType in contextProjectStereoTypes)
            {
                var ownStereoTypeConfigViewData = stereoTypeConfigViewDatas[stereoType.Id];
                var includedStereoTypeConfigViewData = incdFSStereoTypeConfigViewDatas[stereoType.Id];

                ownStereoTypeConfigViewData.FunctionScopeAccessKind = AccessScopeService.MergeRights(
                    ownStereoTypeConfigViewData.FunctionScopeAccessKind, includedStereoTypeConfigViewData.FunctionScopeAccessKind);
            }
        }

        return new ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>(stereoTypeConfigViewDatas.Values.ToList());
    }

    /// <summary>
    /// Walks up the SuperStereotype chain and returns the first configuration found. Example: chain
    /// C to B to A with only A configured: B is missing, so the call recurses on B, finds A and
    /// returns it. It returns null once the root is passed.
    /// </summary>
    FunctionalScopeStereotypeConfiguration GetParentStereoTypeConfiguration(IStereoType stereoType,
        Dictionary<long, FunctionalScopeStereotypeConfiguration> stereoTypeConfigurations)
    {
        var currentStereoType = stereoType.SuperStereotype;
        if (currentStereoType == null)
        {
            return null;
        }

        FunctionalScopeStereotypeConfiguration parentConfig;
        if (!stereoTypeConfigurations.TryGetValue(currentStereoType.Id, out parentConfig))
        {
            parentConfig = GetParentStereoTypeConfiguration(currentStereoType, stereoTypeConfigurations);
        }

        return parentConfig;
    }
}

}
