/*
 * ViewGroupService handles navigation bar dialog requests for view groups. ExecuteCommand routes
 * each string operation id to a handler. Most handlers create a new element under the ViewGroup
 * passed as the context entity: they take the parent's current highest position plus one, set a
 * global stereotype for the element's type, save it through the session and return null.
 * QueryViewGroupDialog builds dialog data by merging values the client sent with the stored
 * entity. QueryBrowserForSelectViewGroupCommandItemContextElement climbs to the root organization
 * before building browser selection data.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.Extensions;

    /// <summary>
    /// Implements IModelService, so callers reach these handlers through ExecuteCommand by
    /// operation id. The class keeps no fields, and each call works only on its arguments and the
    /// session.
    /// </summary>
    public class ViewGroupService : IModelService
    {
        /// <summary>
        /// Chooses one of three results from the first input view data: a blank dialog when there
        /// is none or it has another type, a new-group dialog filled from client values when it has
        /// no EntityId, or the stored ViewGroup's data with the client's edits laid over it.
        /// </summary>
        public ViewData QueryViewGroupDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewGroupDialogData resultViewData = null;

            // Only the first input is read. The as-cast yields null for any other view data type,
            // which leads to the blank dialog built in the else branch.
            var viewGroupView = inputViewDatas.FirstOrDefault() as NavigationBarDialogViewGroupViewData;

            if (viewGroupView != null)
            {
                // New
                if (viewGroupView.EntityId == null)
                {
                    resultViewData = ViewDataServiceFactory.InitViewData<ViewGroupDialogData>(session);
                    resultViewData.IsPrivate = viewGroupView.IsPrivate;
                    resultViewData.Name = viewGroupView.Name;
                    // For a new group the client's project group list is passed back as it is,
                    // check states included, because no stored entity exists to compare against.
                    resultViewData.ProjectGroups = viewGroupView.ProjectGroups;
                }
                else // Edit
                {
                    // Edit path: the stored ViewGroup is loaded and turned into dialog data. The
                    // name and private flag from the client then replace the stored values, so
                    // edits not yet saved survive the round trip.
                    var viewGroup = EntityService.QueryEntity<ViewGroup>(session, viewGroupView.EntityId);
                    resultViewData = ViewDataServiceFactory.QueryViewData<ViewGroupDialogData>(session,viewGroup);
                    resultViewData.IsPrivate = viewGroupView.IsPrivate;
                    resultViewData.Name = viewGroupView.Name;

                    // Control if we have item in filter
                    if (viewGroupView.ProjectGroups.Items.Count > 0)
                    {
                        foreach (var projectGroup in resultViewData.ProjectGroups.Items)
                        {
                            // Check filter if current Id in filter
                            projectGroup.IsChecked = viewGroupView.ProjectGroups.Items.Any(cur => cur.EntityId.EqualsIgnoreVersion(projectGroup.EntityId) && cur.IsChecked);
                        }
                    }
                    else
                    {
                        // normal mode
                        foreach (var projectGroup in resultViewData.ProjectGroups.Items)
                        {
                            // With no client items, a group is checked when any of the stored
                            // ViewGroupProjectGroups links points to a project group whose id
                            // matches, again ignoring version.
                            projectGroup.IsChecked = viewGroup.ViewGroupProjectGroups.Any(cur => EntityService.GetEntityId(session, cur.ProjectGroup).EqualsIgnoreVersion(projectGroup.EntityId));
                        }
                    }
                }
            }
            else
            {
                resultViewData = ViewDataServiceFactory.InitViewData<ViewGroupDialogData>(session);
            }

            return resultViewData;
        }

        /// <summary>
        /// Matches operationId by exact, case-sensitive string comparison. Any id not listed
        /// throws. The handler's result is returned unchanged, and every Add handler returns null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;
            if (operationId == "QueryViewGroupDialog")
            {
                resultViewData = QueryViewGroupDialog(session, contextEntity, inputViewDatas,filter);
            }

            else if (operationId == "AddViewGroupReferences")
            {
                resultViewData = AddViewGroupReferences(session,contextEntity,inputViewDatas,filter);
            }

            else if (operationId == "AddViewGroupCommand")
            {
                resultViewData = AddViewGroupCommand(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "AddViewGroupPattern")
            {
                resultViewData = AddViewGroupPattern(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "AddViewGroupLink")
            {
                resultViewData = AddViewGroupLink(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "AddViewGroupSeparator")
            {
                resultViewData = AddViewGroupSeparator(session, contextEntity, inputViewDatas, filter);
            }

            else if (operationId == "QueryBrowserForSelectViewGroupCommandItemContextElement")
            {
                resultViewData = QueryBrowserForSelectViewGroupCommandItemContextElement(session, contextEntity, inputViewDatas, filter);
            }

            else if(operationId == "AddChildViewGroup")
            { 
                resultViewData = AddChildViewGroup(session, contextEntity, inputViewDatas, filter);
            }


            else { throw new Exception(string.Format("Unknown operation id: {0}", operationId)); }

            return resultViewData;
        }
        /// <summary>
        /// Adds one reference item per input view data, in input order, each pointing at the
        /// IElement found for that view data's EntityId. Returns null without saving anything when
        /// the context is not a ViewGroup or there are no inputs.
        /// </summary>
        public ViewData AddViewGroupReferences(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var viewGroup = contextEntity as ViewGroup;

            if (viewGroup == null)
                return null;
            var references = inputViewDatas.Select(viewData => EntityService.QueryEntity<IElement>(session, viewData.EntityId)).ToList();
            if (references.Count == 0)
                return null;

            // Positions follow on from the current maximum and are raised before each use.
            // Example: with a maximum of 4 and three inputs, the new items get 5, 6 and 7.
            var position = viewGroup.GetMaxPosition(session);

            foreach (var reference in references)
            {
                ++position;
                var viewGroupReferenceItem = new ViewGroupReferenceItem(session);
                viewGroupReferenceItem.ParentViewGroup = viewGroup;
                viewGroupReferenceItem.ViewGroup = viewGroup;
                // Reference items carry no name of their own; what they show comes from the
                // referenced element in ServerElement.
                viewGroupReferenceItem.Name = string.Empty;

                viewGroupReferenceItem.Instance.StereoType =
                    session.GetGlobalStereoTypeByType(typeof(ViewGroupReferenceItem));

                viewGroupReferenceItem.Instance.ServerElement = reference;

                viewGroupReferenceItem.Instance.ElementPosition = new ElementPosition();
                viewGroupReferenceItem.Instance.ElementPosition.Position = position;

                // Each item is saved inside the loop, so every reference is handed to the session
                // separately.
                session.SaveOrUpdate(viewGroupReferenceItem);
            }

            return null;
        }

        /// <summary>
        /// Builds one command item from the first input, which must be a
        /// ViewGroupCommandItemViewData. Its id fields (form, hierarchical query, document
        /// template, context element) are resolved to entities through EntityService before they
        /// are assigned.
        /// </summary>
        public ViewData AddViewGroupCommand(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var viewGroup = contextEntity as ViewGroup;

            if (viewGroup == null)
                return null;

            var viewGroupCommandItemView = inputViewDatas.FirstOrDefault() as ViewGroupCommandItemViewData;

            if (viewGroupCommandItemView == null)
                return null;

            // The new item goes directly after the group's current last element: a maximum of 7
            // gives position 8.
            var position = viewGroup.GetMaxPosition(session);
            ++position;

            var viewGroupCommandItem = new ViewGroupCommandItem(session);
            viewGroupCommandItem.CommandTypeFullName = viewGroupCommandItemView.CommandTypeFullName;
            viewGroupCommandItem.Name = viewGroupCommandItemView.Name;
            viewGroupCommandItem.Icon = viewGroupCommandItemView.Icon;
            viewGroupCommandItem.ReferencedForm = EntityService.QueryEntity<Form>(session, viewGroupCommandItemView.ReferencedFormId);
            viewGroupCommandItem.DynamicHierarchicalQuery = EntityService.QueryEntity<HierarchicalQuery>(session, viewGroupCommandItemView.DynamicHierarchicalQueryId);
            viewGroupCommandItem.StereotypeOfDynamicHierarchicalQuery = viewGroupCommandItemView.StereotypeOfDynamicHierarchicalQuery;
            viewGroupCommandItem.DynamicDocumentTemplate = EntityService.QueryEntity<DocumentTemplate>(session, viewGroupCommandItemView.DynamicDocumentTemplateId);
            viewGroupCommandItem.StereotypeOfDynamicDocumentTemplate = viewGroupCommandItemView.StereotypeOfDynamicDocumentTemplate;

            viewGroupCommandItem.ParentViewGroup = viewGroup;
            viewGroupCommandItem.ViewGroup = viewGroup;

            // The stereotype is looked up by the item's CLR type, so each item kind gets the
            // session's global stereotype for that kind.
            viewGroupCommandItem.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(ViewGroupCommandItem));
            viewGroupCommandItem.Instance.ElementPosition = new ElementPosition { Position = position };
            viewGroupCommandItem.CommandContextElement = EntityService.QueryEntity<IElement>(session, viewGroupCommandItemView.CommandContextElementId);

            session.SaveOrUpdate(viewGroupCommandItem);

            return null;
        }

        /// <summary>
        /// Builds one pattern item from the first input, which must be a
        /// ViewGroupPatternItemViewData, resolving the pattern and context element ids to entities.
        /// The name and icon are copied as given.
        /// </summary>
        public ViewData AddViewGroupPattern(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var viewGroup = contextEntity as ViewGroup;

            if (viewGroup == null)
                return null;

            var viewGroupPatternItemView = inputViewDatas.FirstOrDefault() as ViewGroupPatternItemViewData;

            if (viewGroupPatternItemView == null)
                return null;

            var position = viewGroup.GetMaxPosition(session);
            ++position;

            var viewGroupPatternItem = new ViewGroupPatternItem(session);
            viewGroupPatternItem.ReferencedPattern = EntityService.QueryEntity<Pattern>(session, viewGroupPatternItemView.ReferencedPatternId);
            viewGroupPatternItem.Name = viewGroupPatternItemView.Name;
            viewGroupPatternItem.Icon = viewGroupPatternItemView.Icon;
            viewGroupPatternItem.ParentViewGroup = viewGroup;
            viewGroupPatternItem.ViewGroup = viewGroup;

            viewGroupPatternItem.Instance.StereoType =session.GetGlobalStereoTypeByType(typeof(ViewGroupPatternItem));
            viewGroupPatternItem.Instance.ElementPosition = new ElementPosition();
            viewGroupPatternItem.Instance.ElementPosition.Position = position;
            viewGroupPatternItem.PatternContextElement = EntityService.QueryEntity<IElement>(session, viewGroupPatternItemView.PatternContextElementId);

            session.SaveOrUpdate(viewGroupPatternItem);
            return null;
        }

        /// <summary>
        /// Builds one link item from the first input, which must be a ViewGroupLinkItemViewData,
        /// copying its name, icon and link. Nothing here is resolved through EntityService.
        /// </summary>
        public ViewData AddViewGroupLink(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var viewGroup = contextEntity as ViewGroup;

            if (viewGroup == null)
                return null;

            var viewGroupLinkItemView = inputViewDatas.FirstOrDefault() as ViewGroupLinkItemViewData;

            if (viewGroupLinkItemView == null)
                return null;

            var position = viewGroup.GetMaxPosition(session);
            ++position;

            var viewGroupLinkItem = new ViewGroupLinkItem(session);
            viewGroupLinkItem.Name = viewGroupLinkItemView.Name;
            viewGroupLinkItem.Icon = viewGroupLinkItemView.Icon;
            viewGroupLinkItem.Link = viewGroupLinkItemView.Link;
            viewGroupLinkItem.ParentViewGroup = viewGroup;

            viewGroupLinkItem.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(ViewGroupLinkItem));
            viewGroupLinkItem.Instance.ElementPosition = new ElementPosition();
            viewGroupLinkItem.Instance.ElementPosition.Position = position;

            session.SaveOrUpdate(viewGroupLinkItem);
            return null;
        }

        /// <summary>
        /// Ignores inputViewDatas completely. Every separator gets the fixed name "Separator" and
        /// is placed after the current last element.
        /// </summary>
        public ViewData AddViewGroupSeparator(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var viewGroup = contextEntity as ViewGroup;

            if (viewGroup == null)
                return null;

            var viewGroupSeparatorItem = new ViewGroupSeparatorItem(session);

            var position = viewGroup.GetMaxPosition(session);
            ++position;

            viewGroupSeparatorItem.ViewGroup = viewGroup;
            viewGroupSeparatorItem.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(ViewGroupSeparatorItem));
            viewGroupSeparatorItem.Name = "Separator";
            viewGroupSeparatorItem.Instance.ElementPosition = new ElementPosition();
            viewGroupSeparatorItem.Instance.ElementPosition.Position = position;

            session.SaveOrUpdate(viewGroupSeparatorItem);
            return null;
        }

        /// <summary>
        /// Finds an organization in this order: the session context when it is an Organization, the
        /// parent organization of a Project context, then BrowserService's top-most organization.
        /// It throws when all three give null.
        /// </summary>
        public ViewData QueryBrowserForSelectViewGroupCommandItemContextElement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var currentContext = session.GetContextOrDefault();
            var contextOrg = currentContext as Organization;

            if(contextOrg == null)
            {
                if (currentContext is Project)
                {
                    var project = (Project)currentContext;
                    contextOrg = project.ParentOrganization;
                }
            }
            
            if (contextOrg == null)
                contextOrg = BrowserService.GetTopMostOrganization(session);
            
             if (contextOrg == null)
                throw new Exception("Current Organization could not be found.");

            // Climbs to the root so the browser always starts at the top of the hierarchy.
            // Example: a project context whose organization is Department, under Company with no
            // parent, ends at Company.
            while (contextOrg.ParentOrganization != null)
                contextOrg = contextOrg.ParentOrganization;

           // The dialog data is built from the root organization, with the caller's filter passed
           // on.
           var result = ViewDataServiceFactory.QueryViewData<SelectViewGroupCommandItemContextElementDialogData>(session,
                                                                                      contextOrg,
                                                                                      1,
                                                                                      filter : filter);
            // The filters are also stored as XML strings on the result. filter must not be null
            // here, because LINQ's Select throws on a null source.
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            EntityId preloadedEntityId;
            bool isEditMode;
            // Runs only when BrowserService finds an entity id to preload in the inputs. That id
            // is recorded on the result and then loaded into the organization view. Children are
            // loaded only in edit mode.
            if (BrowserService.TryGetEntityIdToPreload(session, inputViewDatas, out preloadedEntityId, out isEditMode))
            {
                result.PreloadedEntityId = preloadedEntityId;

                BrowserService.QueryBrowser(session,
                                            result.SelectViewGroupCommandItemContextElementOrgView,
                                            preloadedEntityId,
                                            filter: filter,
                                            loadChildren: isEditMode);
            }
            

            return result;
        }

        /// <summary>
        /// Creates a nested ViewGroup under the context group, named from the first input, which
        /// must be a ViewGroupViewData. It is placed after the parent's current last element.
        /// </summary>
        public ViewData AddChildViewGroup(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var viewGroup = contextEntity as ViewGroup;

            if (viewGroup == null)
                return null;

            var childViewGroupView = inputViewDatas.FirstOrDefault() as ViewGroupViewData;

            if (childViewGroupView == null)
                return null;

            var position = viewGroup.GetMaxPosition(session);
            ++position;

            var ChildViewGroup = new ViewGroup();
            ChildViewGroup.Name = childViewGroupView.Name;
            // Each of the parent's project group entries is passed to the child, so the new group
            // starts with the same project groups as its parent.
            foreach (var item in viewGroup.ViewGroupProjectGroups)
            {
                ChildViewGroup.AddItemToViewGroupProjectGroups(item);
            }
            

            ChildViewGroup.ParentViewGroup = viewGroup;

            // Unlike the item types, a ViewGroup takes its stereotype and position directly rather
            // than through Instance.
            ChildViewGroup.StereoType = session.GetGlobalStereoTypeByType(typeof(ViewGroup));
            ChildViewGroup.ElementPosition = new ElementPosition();
            ChildViewGroup.ElementPosition.Position = position;

            // The child group is saved after all its fields are set, and nothing is returned to
            // the caller.
            session.SaveOrUpdate(ChildViewGroup);

            return null;
        }
    }
}
