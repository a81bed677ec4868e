/*
 * Builds the navigation bar view data for an organization from its view groups and the session
 * user's private groups for that organization. CopyFromEntity loads any extending entries for both
 * collections, appends the groups visible to the current user, and then queries both collections
 * into view data. Visibility depends only on the user's own hidden-group relationships, not on
 * group membership. CreateEntity creates a child organization under an organization or an owning
 * element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDataServices
{
    /// <summary>
    /// Data service for the 'OrganizationNavigationBarViewData' view data.
    /// </summary>
    public class OrganizationNavigationBarViewDataService : EntityViewDataServiceBase<OrganizationNavigationBarViewData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, OrganizationNavigationBarViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Empty list default keeps the collection query from receiving null when there is no
            // organization.
            IEnumerable<KeyValuePair<object, Type>> publicViewGroups = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                publicViewGroups = ViewDataServiceFactory.LoadExtendingEntities<OrganizationNavigationBarViewData>(session, nameof(OrganizationNavigationBarViewData.PublicViewGroups), sourceEntity, filter);
            }

            IEnumerable<KeyValuePair<object, Type>> privateViewGroups = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                privateViewGroups = ViewDataServiceFactory.LoadExtendingEntities<OrganizationNavigationBarViewData>(session, nameof(OrganizationNavigationBarViewData.PrivateViewGroups), sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                // public view groups
                var user = session.GetSessionUserOrDefault();
                var viewGroupsToShow = new List<ViewGroup>();

                // With no session user, every organization view group is listed; with a user,
                // groups they marked hidden through an IsHidden relationship are left out.
                if (user != null)
                {
                    // CurrentUserId is set only when the session has a user.
                    resultViewData.CurrentUserId = EntityService.GetEntityId(session, user);

                    foreach (var viewGroup in sourceEntity.ViewGroups)
                    {
                        if (!user.ViewGroupUserRelationships.Any(cur => cur.ViewGroup == viewGroup && cur.IsHidden))
                        {
                            viewGroupsToShow.Add(viewGroup);
                        }
                    }
                }
                else
                {
                    viewGroupsToShow.AddRange(sourceEntity.ViewGroups);
                }

                // This check only skips an empty append; the extending entries loaded above are
                // kept either way.
                if (viewGroupsToShow.Count > 0)
                {
                    ((List<KeyValuePair<object, Type>>)publicViewGroups).AddRange(viewGroupsToShow.Select(cur => new KeyValuePair<object, Type>(cur, typeof(ViewGroupViewData))));
                }

                // private view groups
                if (user != null)
                {
                    // Private groups are the user's own view groups whose UserOrganization is this
                    // organization, so groups tied to other organizations are excluded. Without a
                    // user, none are added.
                    var privateViewGroupsToShow = user.ViewGroups.Where(vg => vg.UserOrganization == sourceEntity).ToList();

                    if (privateViewGroupsToShow.Count > 0)
                    {
                        ((List<KeyValuePair<object, Type>>)privateViewGroups).AddRange(privateViewGroupsToShow.Select(cur => new KeyValuePair<object, Type>(cur, typeof(ViewGroupViewData))));
                    }
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth exactly 1 and passed to both
                // collection queries; otherwise null is passed.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.PublicViewGroups = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, publicViewGroups, depth, filter, grandChildCounts);
                resultViewData.PrivateViewGroups = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, privateViewGroups, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no organization, the owner id falls back to the parent entity, if any.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, Organization targetEntity, OrganizationNavigationBarViewData sourceViewData)
        {
            // No view data values are copied; the organization is only saved or updated in the
            // session.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// An organization parent becomes the new organization's ParentOrganization, and an element
        /// parent receives it as an owned element. A wrapper is unwrapped and the call repeats on
        /// the wrapped instance. Any other parent type yields null.
        /// </summary>
        protected override Organization CreateEntity(RiaSession session, object parentEntity)
        {
            Organization sourceEntity = null;
            switch (parentEntity)
            {
                case Organization _:
                {
                    var parentOrganization = (Organization)parentEntity;
                    sourceEntity = new Organization {ParentOrganization = parentOrganization};
                    break;
                }

                case IElement _:
                {
                    var parent = (IElement)parentEntity;
                    sourceEntity = new Organization();
                    parent.AddItemToOwnedElements(sourceEntity);
                    break;
                }

                default:
                    if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                    {
                        sourceEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                    }
                    break;
            }

            return sourceEntity;
        }
    }
}
