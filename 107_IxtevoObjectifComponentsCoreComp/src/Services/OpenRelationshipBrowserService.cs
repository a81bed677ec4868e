using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    /// <summary>
    ///     Provides generic functionality for opening relationship browser based on a given entity and a relationship.
    /// </summary>
    public static class OpenRelationshipBrowserService
    {
        /// <summary>
        /// Opens Relationship Browser queried based on the given information.
        /// </summary>
        /// <param name="ownerEntityId">Entity Id for the logged in user entity.</param>
        /// <param name="contextEntityId">Entity Id for the entity queried in relationship browser.</param>
        /// <param name="contextName">Represents the context in which the Relationship Browser is created to.</param>
        /// <param name="targetStereoTypeName">The target entity stereotype name</param>
        /// <param name="contextCollection">Name of the collection which defines the relationship</param>
        /// <param name="navigationProperty">The navigation property of the collection</param>
        [System.Obsolete("Re-Model commands to be generic and use OpenRelationshipBrowser without contextName")]
        public static void OpenRelationshipBrowser(EntityId ownerEntityId, EntityId contextEntityId, string contextName, string targetStereoTypeName, string contextCollection, string navigationProperty)
        {
            // contextName is accepted only for existing callers and is never used.
            OpenRelationshipBrowser(ownerEntityId, contextEntityId, targetStereoTypeName, contextCollection, navigationProperty);
        }

        /// <summary>
        /// Opens Relationship Browser queried based on the given information.
        /// </summary>
        /// <param name="ownerEntityId">Entity Id for the logged in user entity.</param>
        /// <param name="contextEntityId">Entity Id for the entity queried in relationship browser.</param>
        /// <param name="targetStereoTypeName">The target entity stereotype name</param>
        /// <param name="contextCollection">Name of the collection which defines the relationship</param>
        /// <param name="navigationProperty">The navigation property of the collection</param>
        public static void OpenRelationshipBrowser(EntityId ownerEntityId, EntityId contextEntityId, string targetStereoTypeName, string contextCollection, string navigationProperty)
        {
            // A single collection and navigation property pair is wrapped as a one-item list so
            // that all overloads share the multi-relationship path.
            var relationships = new List<Tuple<string, string>>();
            relationships.Add(new Tuple<string, string>(contextCollection, navigationProperty));

            OpenRelationshipBrowser(ownerEntityId, contextEntityId, targetStereoTypeName, relationships);
        }

        /// <summary>
        /// Opens Relationship Browser queried based on the given information.
        /// </summary>
        /// <param name="ownerEntityId">EntityId for the owner of the relationship browser</param>
        /// <param name="contextEntityId">Entity Id for the entity queried in relationship browser.</param>
        /// <param name="targetStereoTypeName">The target entity stereotype name</param>
        /// <param name="relationships">Name of the collections which defines the relationship and their navigation properties</param>
        public static void OpenRelationshipBrowser(EntityId ownerEntityId, EntityId contextEntityId, string targetStereoTypeName, IEnumerable<Tuple<string, string>> relationships)
        {
            // An open pane is matched on data context id (ignoring version) and target stereotype
            // only; the relationships are not compared, so a request with different relationships
            // for the same item and stereotype refreshes the existing pane instead of opening a
            // new one.
            var viewModel = WpfViewService.PaneService.GetPaneViewModels(view => view is RelationshipBrowserViewModel)
                                          .FirstOrDefault(rb => AreRelationshipBrowsersEqual(contextEntityId, targetStereoTypeName, (RelationshipBrowserViewModel)rb)) 
                            as RelationshipBrowserViewModel;
            // An existing matching pane is refreshed in place and no server query is made.
            if (viewModel != null)
            {
                viewModel.Refresh();
                return;
            }

            var relationshipBrowserViewModel = QueryRelationshipBrowser(ownerEntityId, contextEntityId, targetStereoTypeName, relationships);
            if (relationshipBrowserViewModel != null)
                WpfViewService.PaneService.OpenBrowserPane(relationshipBrowserViewModel);
        }        

        /// <summary>
        /// Checks if the Relationship Browsers are based on the same context information.
        /// </summary>
        /// <param name="relationshipBrowser1">RelationshipBrowserViewModel to be compared with</param>
        /// <param name="relationshipBrowser2">Other RelationshipBrowserViewModel whose dataContext is used to compare</param>
        /// <returns>true, when based on same base entity, otherwise false</returns>
        public static bool AreRelationshipBrowsersEqual(RelationshipBrowserViewModel relationshipBrowser1, RelationshipBrowserViewModel relationshipBrowser2)
        {
            return AreRelationshipBrowsersEqual(relationshipBrowser1.ContextEntityId, relationshipBrowser1.TargetStereoTypeName, relationshipBrowser2);
        }

        /// <summary>
        /// Checks if the Relationship Browsers are based on the same context information.
        /// </summary>
        /// <param name="dataContextId">DataContextId which is used to compare with the given viewModel</param>
        /// <param name="targetStereoTypeName">Target stereotype which is considered when comparing the given viewModel</param>
        /// <param name="relationshipBrowser">Other RelationshipBrowserViewModel whose contextId and content are considered when comparing</param>
        /// <returns>true, when based on same base entity, otherwise false</returns>
        public static bool AreRelationshipBrowsersEqual(EntityId dataContextId, string targetStereoTypeName, RelationshipBrowserViewModel relationshipBrowser)
        {
            // A null context id never matches, so a request without a context always queries and
            // opens a new pane. The version part of the id is ignored, so a pane opened on an
            // older version of the same item still counts as equal.
            return dataContextId != null
                   && dataContextId.EqualsIgnoreVersion(relationshipBrowser.DataContextId)
                   && targetStereoTypeName == relationshipBrowser.TargetStereoTypeName;
        }

        /// <summary>
        /// Queries Relationship Browser based on the given information.
        /// </summary>
        /// <param name="ownerEntityId">The real owner/user EntityId.</param>
        /// <param name="contextEntityId">Entity Id for the entity queried in relationship browser.</param>
        /// <param name="targetStereoTypeName">The target entity stereotype name</param>
        /// <param name="relationships">Name of the collection which defines the relationship</param>
        public static RelationshipBrowserViewModel QueryRelationshipBrowser(EntityId ownerEntityId, EntityId contextEntityId, string targetStereoTypeName, IEnumerable<Tuple<string, string>> relationships)
        {
            var queryRelationshipInformation = new QueryRelationshipInformationModel();
            queryRelationshipInformation.InitNew(ownerEntityId);

            queryRelationshipInformation.ContextEntityId = contextEntityId;
            // One request item is created per relationship, all with the same target stereotype.
            // With an empty sequence the request is sent with no items.
            foreach (var relationship in relationships)
            {
                var queryRelationshipInformationItem = queryRelationshipInformation.CreateItemInQueryRelationshipInformationItems();
                queryRelationshipInformationItem.ContextCollection = relationship.Item1;
                queryRelationshipInformationItem.NavigationProperty = relationship.Item2;
                queryRelationshipInformationItem.HasStereoType = targetStereoTypeName;
            }
    
            // The result is cast directly, so a result of another type throws here, and a null
            // result fails on the next line; the null check before opening the pane is therefore
            // never reached with null.
            var relationshipBrowserViewModel = (RelationshipBrowserViewModel)ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RelationshipBrowserService",
                "QueryRelationshipBrowser",
                queryRelationshipInformation,
                queryRelationshipInformation,
                new List<ViewModel>(),
                false,
                null);
    
            // Every level is expanded before the pane is shown, so the whole loaded tree is
            // visible when it opens.
            ExpandRelationshipBrowser(relationshipBrowserViewModel.GetAllChildren());
    
            // DataContextId is set from the context id returned by the server, and this is the
            // value AreRelationshipBrowsersEqual compares later; if it is left unset, the pane
            // will never be found again and each request opens a duplicate.
            relationshipBrowserViewModel.DataContextId = relationshipBrowserViewModel.ContextEntityId;
            relationshipBrowserViewModel.SourceName = relationshipBrowserViewModel.ContextEntityName;
            // The target stereotype is stored on the pane because it is the second half of the
            // match key used when looking for an existing pane.
            relationshipBrowserViewModel.TargetStereoTypeName = targetStereoTypeName;
            // The request model is kept on the pane together with the context and stereotype it
            // was built from.
            relationshipBrowserViewModel.QueryRelationshipInformation = queryRelationshipInformation;
    
            return relationshipBrowserViewModel;
        }

        /// <summary>
        /// Queries Relationship Browser based on the given information.
        /// </summary>
        /// <param name="ownerEntityId">EntityId for the owner of the relationship browser</param>
        /// <param name="contextEntityId">Entity Id for the entity queried in relationship browser.</param>
        /// <param name="targetStereoTypeName">The target entity stereotype name</param>
        /// <param name="contextCollection">Name of the collection which defines the relationship</param>
        /// <param name="navigationProperty">The navigation property of the collection</param>
        public static RelationshipBrowserViewModel QueryRelationshipBrowser(EntityId ownerEntityId, EntityId contextEntityId, string targetStereoTypeName, string contextCollection, string navigationProperty)
        {
            var relationships = new List<Tuple<string, string>>();
            relationships.Add(new Tuple<string, string>(contextCollection, navigationProperty));

            return QueryRelationshipBrowser(ownerEntityId, contextEntityId, targetStereoTypeName, relationships);
        }

        /// <summary>
        /// Expand the Relationship Browser recursively to retrieve the loaded Levels.
        /// </summary>
        /// <param name="viewModels">List of viewModels to be expanded.</param>
        public static void ExpandRelationshipBrowser(IEnumerable<ViewModel> viewModels)
        {
            foreach (var viewModel in viewModels)
            {
                // Null entries in a child list are skipped rather than treated as an error.
                if (viewModel != null)
                {
                    // IsExpanded is looked up by reflection because it is not part of the
                    // ViewModel base type; children without that property are left as they are,
                    // but their own children are still walked.
                    var isExpanded = viewModel.GetType().GetProperty("IsExpanded");
                    if (isExpanded != null)
                        isExpanded.SetValue(viewModel, true);
            
                    // Recursion follows GetAllChildren to any depth, with no guard against cycles,
                    // so the child graph must be a tree. GetAllChildren is called twice, once to
                    // test for children and once to walk them.
                    if (viewModel.GetAllChildren().Count() > 0)
                        ExpandRelationshipBrowser(viewModel.GetAllChildren());
                }
            }
        }
    }
}
