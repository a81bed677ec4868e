/*
 * Serves the navigation bar of an organization or project: it reads the bar into view data for
 * display or for an edit dialog, and writes an edited dialog back to view group entities.
 * ExecuteCommand maps an operation id string to one of the public query or update methods. Dialog
 * reads and saves pass through SortViewGroups, which renumbers group and item positions into a
 * dense sequence from 0. On read, the hidden flags of the current user or project user are merged
 * into the dialog. A save checks time stamps first, then updates owners, saves public and private
 * groups and hidden settings, and finally restamps the groups so that a dialog read before this
 * save is rejected later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices
{
    /// <summary>
    /// Holds no instance state; the one field is a static ordering function, so every call works
    /// only from its arguments and the session.
    /// </summary>
    public class NavigationBarService : IModelService
    {
        #region public methods

        /// <summary>
        /// Builds the organization edit dialog: the organization's public and private groups
        /// resolved recursively, its packages narrowed by the filter, and the positions renumbered
        /// before the client sees them.
        /// </summary>
        public ViewData QueryEditOrganizationNavigationBarDialog(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var org = contextEntity as Organization;
            if (org == null)
            {
                // Any context other than an Organization, including null, is rejected before any
                // query runs.
                throw new ArgumentException("contextEntity");
            }

            var viewData = ViewDataServiceFactory
                .QueryViewData<OrganizationNavigationBarDialogData>(session, org, 
                    ViewDataResolveFlag.ResolveRecursive | ViewDataResolveFlag.ResolvePropertiesWithAttribute | ViewDataResolveFlag.ResolveLocalCollections);
            // Only the package list receives the filter; the dialog data itself is queried without
            // it.
            viewData.Packages = ViewDataServiceFactory.QueryViewDataCollection<OrgPackageViewData>(session, org.Packages, ViewDataResolveFlag.ResolveProperties, filter);

            // Sort Public and Private ViewGroups
            SortViewGroups(viewData.PublicViewGroups.Items.OfType<NavigationBarDialogViewGroupViewData>());
            // Renumbering here means the client edits positions 0, 1, 2… rather than whatever gaps
            // were stored.
            SortViewGroups(viewData.PrivateViewGroups.Items.OfType<NavigationBarDialogViewGroupViewData>());
            
            // Without a session user no group is marked hidden, and all public groups are shown.
            var loggedInUser = session.GetSessionUserOrDefault();
            if (loggedInUser != null)
            {
                // Hide ViewGroups if it is necessary for the current user
                foreach (var viewGroupViewData in viewData.PublicViewGroups.Items.OfType<NavigationBarDialogViewGroupViewData>().WithChildren(vg => vg.ChildViewGroups.Items))
                {
                    // A group, nested ones included, is hidden when the user has a relationship to
                    // it with IsHidden set. This code only ever sets the flag to true and never
                    // clears it.
                    if (loggedInUser.ViewGroupUserRelationships.Any(cur => viewGroupViewData.EntityId.KeyEquals(cur.ViewGroup.Id) && cur.IsHidden))
                    {
                        viewGroupViewData.IsHidden = true;
                    }
                }
            }

            // The filter is stored on the dialog as XML strings, so the dialog carries the filter
            // it was built with. A null filter would fail here.
            viewData.Filter = filter.Select(f => f.ToXml()).ToList();

            return viewData;
        }

        /// <summary>
        /// Dispatches on an exact, case-sensitive match of the operation id; each branch passes all
        /// four arguments straight through.
        /// </summary>
        public ViewData ExecuteCommand(String operationId, RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;

            if (operationId == "QueryEditOrganizationNavigationBarDialog")
            {
                viewData = QueryEditOrganizationNavigationBarDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateNavigationBar")
            {
                viewData = UpdateNavigationBar(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryOrganizationNavigationBar")
            {
                viewData = QueryOrganizationNavigationBar(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryEditNavigationBarDialog")
            {
                viewData = QueryEditNavigationBarDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryProjectNavigationBar")
            {
                viewData = QueryProjectNavigationBar(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any id not in the five names above ends the call with an exception instead of
                // returning null.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return viewData;
        }

        /// <summary>
        /// Saves an edited dialog and returns null on success. The context type decides both the
        /// expected dialog type and the save path.
        /// </summary>
        public ViewData UpdateNavigationBar(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // NavigationBar can be changed on both the organization and a project
            var proj = contextEntity as Project;
            if (proj != null)
            {
                // Only the first input view data is read. An empty sequence makes First throw, and
                // a dialog of another type makes the cast throw.
                var navigationBarDialog = (NavigationBarDialogData)inputViewDatas.First();
                UpdateProjectNavigationBar(session, navigationBarDialog, proj);
            }
            else if (contextEntity is Organization)
            {
                // The organization dialog type is required here; a project-style
                // NavigationBarDialogData would fail this cast.
                var navigationBarDialog = (OrganizationNavigationBarDialogData)inputViewDatas.First();
                UpdateOrganizationNavigationBar(session, navigationBarDialog, (Organization)contextEntity);

            }
            else
            {
                // Neither Project nor Organization, or null, is rejected without saving anything.
                throw new ArgumentException("contextEntity");
            }

            return null;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Organization save. Its order matters: the conflict check runs before anything is
        /// changed, and positions are renumbered before the entity lists are saved so that stored
        /// positions stay dense.
        /// </summary>
        private void UpdateOrganizationNavigationBar(RiaSession session, OrganizationNavigationBarDialogData orgNavigationBarDialog, Organization organization)
        {
            // Only the organization's public groups take part in the conflict check; private
            // groups are not compared.
            CheckForViewGroupConflict(organization.ViewGroups, orgNavigationBarDialog.PublicViewGroups.Items, orgNavigationBarDialog.QueryTimeStamp);
            // Cast throws on any item that is not NavigationBarDialogViewGroupViewData, whereas
            // OfType below skips such items.
            SortViewGroups(orgNavigationBarDialog.PrivateViewGroups.Items.Cast<NavigationBarDialogViewGroupViewData>());
            SortViewGroups(orgNavigationBarDialog.PublicViewGroups.Items.Cast<NavigationBarDialogViewGroupViewData>());

            // Only top-level groups are collected here; nested child groups are not added to this
            // list.
            var allViewGroups = new List<NavigationBarDialogViewGroupViewData>();
            allViewGroups.AddRange(orgNavigationBarDialog.PublicViewGroups.Items.OfType<NavigationBarDialogViewGroupViewData>());
            allViewGroups.AddRange(orgNavigationBarDialog.PrivateViewGroups.Items.OfType<NavigationBarDialogViewGroupViewData>());

            var loggedInUser = session.GetSessionUserOrDefault();

            // The set of groups whose owner may be changed: the organization's own groups plus the
            // session user's private groups tied to this organization.
            var ownedViewGroups = organization.ViewGroups.ToList();
            if (loggedInUser != null)
            {
                ownedViewGroups.AddRange(loggedInUser.ViewGroups.Where(cur => cur.UserOrganization == organization));
            }

            // Keeps new groups (null id) and groups found in the owned set; UpdateViewGroupOwner
            // then skips the null-id ones itself.
            UpdateViewGroupOwner(session, allViewGroups
                .Where(vgd => vgd.EntityId == null || ownedViewGroups.Any(vg => vgd.EntityId.KeyEquals(vg.Id)))
                .ToList());

            // The organization owns the public list; the private list below is saved with the user
            // as owner.
            ViewDataServiceFactory.SaveOwnedEntityList(session, organization, organization.ViewGroups, orgNavigationBarDialog.PublicViewGroups);

            if (loggedInUser != null)
            {
                var privateViewGroupsToSave = loggedInUser.ViewGroups.Where(cur => cur.UserOrganization == organization);
                ViewDataServiceFactory.SaveOwnedEntityList(session, loggedInUser, privateViewGroupsToSave, orgNavigationBarDialog.PrivateViewGroups);

                // Nested public groups are included, so hidden settings apply at every depth.
                var viewGroupsForHiddenRelation = orgNavigationBarDialog.PublicViewGroups.Items.OfType<NavigationBarDialogViewGroupViewData>().WithChildren(vg => vg.ChildViewGroups.Items);
                // The user argument is set and projectUser is null, so new relationships are bound
                // to the user.
                UpdateHiddenViewGroupSettings(session, null, loggedInUser, viewGroupsForHiddenRelation, organization.ViewGroups, loggedInUser.ViewGroupUserRelationships);
            }

            // Restamps only the top-level groups in the organization's collection, after all
            // changes; a dialog queried before this moment then fails CheckForViewGroupConflict.
            UpdateTimeStamps(organization.ViewGroups);
        }

        /// <summary>
        /// Rejects a save when the stored groups changed after the dialog was queried. If either
        /// argument is null, the check is skipped.
        /// </summary>
        private void CheckForViewGroupConflict(IEnumerable<ViewGroup> viewGroups, IList<ViewData> publicViewGroupViewDatas, DateTime dialogQueryTimeStamp)
        {
            if (viewGroups == null || publicViewGroupViewDatas == null)
            {
                return;
            }

            // if time stamp was updated - Problem
            if (viewGroups.Any(cur => cur.TimeStamp > dialogQueryTimeStamp))
            {
                // The message is a resource key prefixed with _MESSAGE_| rather than display text.
                throw new Exception("_MESSAGE_|NavigationBarService_Exception_NavigationBarDialogEditConflict");
            }
            // Counts top-level dialog entries that already have an entity id, meaning groups that
            // existed when the dialog was read.
            var numOfExisitingPublicViewGroupsFromViewData = publicViewGroupViewDatas.Where(cur=>cur.EntityId != null ).Count();
            // Example: the dialog holds 2 saved groups, but the entity now has none. That is
            // treated as a conflict, since those groups were removed in the meantime.
            if (viewGroups.Count() == 0 && numOfExisitingPublicViewGroupsFromViewData > 0)
            {
                throw new Exception("_MESSAGE_|NavigationBarService_Exception_NavigationBarDialogEditConflict");
            }
        }

        /// <summary>
        /// Moves existing groups to the owner named in the view data. Entries with a null id, or
        /// whose id no longer resolves to a group, are left alone.
        /// </summary>
        private void UpdateViewGroupOwner(RiaSession session, List<NavigationBarDialogViewGroupViewData> allViewGroups)
        {
            foreach (var viewGroupViewData in allViewGroups)
            {
                if (viewGroupViewData.EntityId != null)
                {
                    var viewGroup = EntityService.QueryEntity<ViewGroup>(session, viewGroupViewData.EntityId);
                    // The owner is reassigned only when the ids differ, so an unchanged owner
                    // causes no entity query.
                    if (viewGroup != null && !viewGroupViewData.OwnerEntityId.KeyEquals(viewGroup.Owner.Id))
                    {
                        viewGroup.Owner = EntityService.QueryEntity<IElement>(session, viewGroupViewData.OwnerEntityId);
                    }
                }
            }
        }

        /// <summary>
        /// Project save. It follows the organization path, but the private groups belong to the
        /// project user, and the user's project settings are written as well.
        /// </summary>
        private void UpdateProjectNavigationBar(RiaSession session, NavigationBarDialogData navigationBarDialog, Project project)
        {
            CheckForViewGroupConflict(project.ViewGroups, navigationBarDialog.PublicViewGroups.Items, navigationBarDialog.QueryTimeStamp);

            // Sort Public and Private ViewGroups
            SortViewGroups(navigationBarDialog.PrivateViewGroups.Items.Cast<NavigationBarDialogViewGroupViewData>());
            SortViewGroups(navigationBarDialog.PublicViewGroups.Items.Cast<NavigationBarDialogViewGroupViewData>());

            var allViewGroups = new List<NavigationBarDialogViewGroupViewData>();
            allViewGroups.AddRange(navigationBarDialog.PublicViewGroups.Items.OfType<NavigationBarDialogViewGroupViewData>());
            allViewGroups.AddRange(navigationBarDialog.PrivateViewGroups.Items.OfType<NavigationBarDialogViewGroupViewData>());

            // The database user is needed for both the project user lookup and the project
            // settings further down.
            var databaseUser = session.GetDatabaseUser();
            var projectUser = databaseUser.GetProjectUser(project);

            // Own groups of the project plus the project user's private groups, if there is a
            // project user.
            var ownedViewGroups = project.ViewGroups.ToList();
            if (projectUser != null)
            {
                ownedViewGroups.AddRange(projectUser.ViewGroups);
            }

            UpdateViewGroupOwner(session, allViewGroups
                .Where(vgd => vgd.EntityId == null || ownedViewGroups.Any(vg => vgd.EntityId.KeyEquals(vg.Id)))
                .ToList());

            // Ids the dialog saw at query time, public and private merged with duplicates removed,
            // compared as strings below.
            var existingGroupIds = navigationBarDialog.QueriedPublicViewGroupsIds.Union(navigationBarDialog.QueriedPrivateViewGroupsIds).Select(g => g.Id).ToList();
            // Only project groups whose id was in the queried list are handed over as the existing
            // set. A group added after the query is therefore not part of this save.
            var validProjectGroups = project.ViewGroups.Where(grp => existingGroupIds.Any(grpID => grpID == grp.Id.ToString()));

            ViewDataServiceFactory.SaveOwnedEntityList(
                session, project, validProjectGroups, navigationBarDialog.PublicViewGroups);

            // Without a project user, private groups and hidden settings are not saved, but the
            // project settings below still are.
            if (projectUser != null)
            {

                var validProjectUserGroups = projectUser.ViewGroups.Where(grp => existingGroupIds.Any(grpID => grpID == grp.Id.ToString()));
                ViewDataServiceFactory.SaveOwnedEntityList(
                    session, projectUser, validProjectUserGroups, navigationBarDialog.PrivateViewGroups);

                var viewGroupsForHiddenRelation = navigationBarDialog.PublicViewGroups.Items.OfType<NavigationBarDialogViewGroupViewData>()
                    .WithChildren(vg => vg.ChildViewGroups.Items);
                // Here projectUser is set and user is null, the reverse of the organization call.
                UpdateHiddenViewGroupSettings(session, projectUser, null, viewGroupsForHiddenRelation, project.ViewGroups, projectUser.ViewGroupUserRelationships);
            }

            // Update ProjectSettings
            var projectSettings = databaseUser.GetProjectSettings(session, project.Uuid);
            projectSettings.ShowNavigationBarWhenOpeningProject = navigationBarDialog.ShowNavigationBarWhenOpeningProject;
            projectSettings.DontLoadLayoutSettingsWhenOpeningProject = navigationBarDialog.DontLoadLayoutSettingsWhenOpeningProject;
            session.SaveOrUpdate(databaseUser);


            // Restamps the project's top-level groups last, for the same conflict check as in the
            // organization path.
            UpdateTimeStamps(project.ViewGroups);
        }

        /// <summary>
        /// A null collection is ignored; otherwise each element in it gets a new time stamp.
        /// </summary>
        private void UpdateTimeStamps(IEnumerable<IElement> elements)
        {
            if (elements == null)
            {
                return;
            }

            foreach (var element in elements)
            {
                element.SetTimeStamp();
            }
        }

        /// <summary>
        /// Brings the hidden-group relationships of one user in line with the dialog. The callers
        /// pass exactly one of projectUser and user, and that one becomes the owner of new
        /// relationships.
        /// </summary>
        private void UpdateHiddenViewGroupSettings(RiaSession session, ProjectUser projectUser, User user, 
            IEnumerable<NavigationBarDialogViewGroupViewData> publicViewGroupViewDatas,
            IEnumerable<ViewGroup> publicViewGroups,
            IEnumerable<ViewGroupUserRelationship> viewGroupUserRships)
        {
            // Update ProjectUser/User ViewGroupUserRelationship
            foreach (var viewGroup in publicViewGroups.WithChildren(vg => vg.ChildViewGroups))
            {
                // A group is matched by id first; only when no view data carries its id is it
                // matched by position against a group not yet saved (null id), so the first unsaved
                // view data whose Position equals this group's Position wins. This relies on
                // SortViewGroups having renumbered positions to 0, 1, 2… before the save.
                var viewGroupId = EntityService.GetEntityId(session, viewGroup);
                var viewGroupViewData = publicViewGroupViewDatas.FirstOrDefault(cur => cur.EntityId != null && cur.EntityId.EqualsIgnoreVersion(viewGroupId))
                    ?? publicViewGroupViewDatas.FirstOrDefault(cur => cur.EntityId == null && cur.Position == viewGroup.Position);
                // Groups that have no matching view data keep their relationship unchanged.
                if (viewGroupViewData != null)
                {
                    // The relationship is matched by reference to the group entity, not by id.
                    var viewGroupRelationShip = viewGroupUserRships.FirstOrDefault(cur => cur.ViewGroup == viewGroup);
                    if (viewGroupViewData.IsHidden)
                    {
                        // An existing relationship is reused, so a group never gets a second
                        // relationship for the same user here.
                        if (viewGroupRelationShip != null)
                        {
                            viewGroupRelationShip.IsHidden = true;
                        }
                        else
                        {
                            var relShip = new ViewGroupUserRelationship
                            {
                                IsHidden = true,
                                ProjectUser = projectUser,
                                User = user,
                                ViewGroup = viewGroup
                            };
                            session.SaveOrUpdate(relShip);
                        }
                    }
                    else
                    {
                        if (viewGroupRelationShip != null)
                        {
                            // Unhiding deletes the relationship instead of setting IsHidden to
                            // false.
                            session.Delete(viewGroupRelationShip);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders the given groups by Position and assigns 0, 1, 2… in that order. OrderBy is
        /// stable, so ties keep their input order. Example: positions 3, 7, 7 become 0, 1, 2.
        /// </summary>
        private void SortViewGroups(IEnumerable<NavigationBarDialogViewGroupViewData> viewGroups)
        {
            var sort = 0;
            // OrderBy buffers and sorts on first enumeration, so changing Position inside the loop
            // does not disturb the order.
            var orderedViewGroups = viewGroups.OrderBy(cur => cur.Position);
            foreach (var viewGroup in orderedViewGroups)
            {
                // All six child kinds share one position sequence, so a separator and a command
                // are ordered against each other.
                var allChildItems = viewGroup.ChildViewGroupReferenceItems.Items
                    .Concat<ViewData>(viewGroup.ChildViewGroupCommandItems.Items)
                    .Concat(viewGroup.ChildViewGroupPatternItems.Items)
                    .Concat(viewGroup.ChildViewGroupLinkItems.Items)
                    .Concat(viewGroup.ChildViewGroupSeparatorItems.Items)
                    .Concat(viewGroup.ChildViewGroups.Items);

                // Only one level down is renumbered: child groups get a position here, but their
                // own items are not renumbered by this method.
                SortViewGroupItems(allChildItems);

                // Assigns only on a change, so positions that are already dense are left
                // untouched.
                if (viewGroup.Position != sort)
                {
                    viewGroup.Position = sort;
                }
                ++sort;
            }
        }

        /// <summary>
        /// Renumbers mixed child items by their current positions. Example: command 0, reference 2,
        /// separator 5 become 0, 1, 2.
        /// </summary>
        private void SortViewGroupItems(IEnumerable<ViewData> viewGroupItems)
        {
            var sort = 0;
            var orderedViewGroupItems = viewGroupItems.OrderBy(GroupItemOrderFunc);
            foreach (var viewGroupItem in orderedViewGroupItems)
            {
                if (viewGroupItem is ViewGroupReferenceItemViewData)
                {
                    ((ViewGroupReferenceItemViewData)viewGroupItem).Position = sort;
                }
                else if (viewGroupItem is ViewGroupCommandItemViewData)
                {
                    ((ViewGroupCommandItemViewData)viewGroupItem).Position = sort;
                }
                else if (viewGroupItem is ViewGroupPatternItemViewData)
                {
                    ((ViewGroupPatternItemViewData)viewGroupItem).Position = sort;
                }
                else if (viewGroupItem is ViewGroupLinkItemViewData)
                {
                    ((ViewGroupLinkItemViewData)viewGroupItem).Position = sort;
                }
                else if (viewGroupItem is ViewGroupSeparatorItemViewData)
                {
                    ((ViewGroupSeparatorItemViewData) viewGroupItem).Position = sort;
                }
                else if (viewGroupItem is NavigationBarDialogViewGroupViewData)
                {
                    ((NavigationBarDialogViewGroupViewData)viewGroupItem).Position = sort;
                }
                
                // The counter advances for every item, including a type not listed above, which
                // keeps its position but uses up a number.
                ++sort;
            }
        }

        /// <summary>
        /// Read-only bar for an organization: no sorting, no hidden flags, and the filter is passed
        /// straight to the query.
        /// </summary>
        public ViewData QueryOrganizationNavigationBar(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var org = contextEntity as Organization;
            if (org == null)
            {
                throw new ArgumentException("contextEntity");
            }

            return ViewDataServiceFactory.QueryViewData<OrganizationNavigationBarViewData>(session, org,
                ViewDataResolveFlag.ResolveRecursive | ViewDataResolveFlag.ResolvePropertiesWithAttribute | ViewDataResolveFlag.ResolveLocalCollections, filter);

        }

        /// <summary>
        /// Builds the project edit dialog the same way as the organization one, and adds the system
        /// context and the user's project settings.
        /// </summary>
        public ViewData QueryEditNavigationBarDialog(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var proj = contextEntity as Project;
            if (proj == null)
            {
                throw new ArgumentException("contextEntity");
            }

            // NavigationBarDialog has to have SystemContext ViewData in order to update it
            var viewData = ViewDataServiceFactory.QueryViewData<NavigationBarDialogData>(session, proj,
                ViewDataResolveFlag.ResolveLocalCollections | ViewDataResolveFlag.ResolvePropertiesWithAttribute | ViewDataResolveFlag.ResolveRecursive);
            // The system context is queried with ResolveNothing, so only its top-level data is
            // filled in.
            viewData.SystemContext = ViewDataServiceFactory.QueryViewData<SystemContextViewData>(session, proj,
                ViewDataResolveFlag.ResolveNothing, filter);

            // Sort Public and Private ViewGroups
            SortViewGroups(viewData.PublicViewGroups.Items.OfType<NavigationBarDialogViewGroupViewData>());
            SortViewGroups(viewData.PrivateViewGroups.Items.OfType<NavigationBarDialogViewGroupViewData>());

            var databaseUser = session.GetDatabaseUser();
            // The hidden flags come from the project user, not the session user as in the
            // organization dialog.
            var projectUser = databaseUser.GetProjectUser(proj);
            if (projectUser != null)
            {
                // Hide ViewGroups if it is necessary for the current user
                foreach (var viewGroupViewData in viewData.PublicViewGroups.Items.OfType<NavigationBarDialogViewGroupViewData>().WithChildren(vg => vg.ChildViewGroups.Items))
                {
                    // As in the organization dialog, flags are only ever set to true, nested
                    // groups included.
                    if (projectUser.ViewGroupUserRelationships.Any(cur => viewGroupViewData.EntityId.KeyEquals(cur.ViewGroup.Id) && cur.IsHidden))
                    {
                        viewGroupViewData.IsHidden = true;
                    }
                }
            }

            // These two settings are per user and project, and UpdateProjectNavigationBar writes
            // them back.
            var projectSettings = databaseUser.GetProjectSettings(session, proj.Uuid);
            
            viewData.ShowNavigationBarWhenOpeningProject = projectSettings.ShowNavigationBarWhenOpeningProject;
            viewData.DontLoadLayoutSettingsWhenOpeningProject = projectSettings.DontLoadLayoutSettingsWhenOpeningProject;

            // Stores the filter as XML strings; a null filter would fail here.
            viewData.Filter = filter.Select(f => f.ToXml()).ToList();

            return viewData;
        }

        /// <summary>
        /// Read-only bar for a project, resolved with the same flags as the organization variant.
        /// </summary>
        public ViewData QueryProjectNavigationBar(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var proj = contextEntity as Project;
            if (proj == null)
            {
                throw new ArgumentException("contextEntity");
            }

            return ViewDataServiceFactory.QueryViewData<NavigationBarViewData>(session, proj,
                ViewDataResolveFlag.ResolveRecursive | ViewDataResolveFlag.ResolvePropertiesWithAttribute | ViewDataResolveFlag.ResolveLocalCollections, filter);

        }

        /// <summary>
        /// Sort key for mixed child items: the Position of whichever known type the item is. Any
        /// other type sorts as 0, next to the first positioned items.
        /// </summary>
        private static readonly Func<ViewData, long> GroupItemOrderFunc = (i => (i is ViewGroupReferenceItemViewData)? ((ViewGroupReferenceItemViewData)i).Position :
                (i is ViewGroupCommandItemViewData) ? ((ViewGroupCommandItemViewData)i).Position :
                (i is ViewGroupPatternItemViewData) ? ((ViewGroupPatternItemViewData)i).Position :
                (i is ViewGroupLinkItemViewData) ? ((ViewGroupLinkItemViewData)i).Position :
                (i is ViewGroupSeparatorItemViewData) ? ((ViewGroupSeparatorItemViewData)i).Position :
                (i is NavigationBarDialogViewGroupViewData) ? ((NavigationBarDialogViewGroupViewData)i).Position : 0);
        #endregion
    }
}
