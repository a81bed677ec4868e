/*
 * Serves the client's browser and selection dialogs. ExecuteCommand maps an operation id string to
 * one handler. Each handler builds a dialog or browser view data rooted at the session context,
 * project or organization, copies the filters onto it as XML and, when the input names an entity,
 * expands the tree down to that entity. Expansion runs through the static QueryBrowser overloads:
 * they turn ids, revisions and wrappers into a live element or stereotype, then walk its owner or
 * super-stereotype chain downward from the root view data, loading lazy child collections by
 * reflection. Goto handlers call other model services by id through ModelServiceFactory and fall
 * back to a second browser when the first throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections;
using System.Reflection;
using System.Xml.Linq;

using Ixtevo.Objectif;
using Ixtevo.Objectif.Components;
using Ixtevo.Objectif.Components.ServiceComponent;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;


using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.RiaFramework.RiaEntityAttributes;



namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary>
    /// Keeps no fields, so every call works only from its session, context entity, input view datas
    /// and filters. The public static helpers can be called without an instance.
    /// </summary>
    public class BrowserService : IModelService
    {

        /// <summary>
        /// Implements IModelService.ExecuteCommand method
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Each branch stores its handler's value here, and that value can be null when a
            // handler finds no usable organization, project or context.
            ViewData result = null;

            // Operation ids are compared as exact, case-sensitive strings in this order, and the
            // first equal id wins. Inputs are forwarded unchanged, except in the branches that
            // cast the first input view data.
            if (operationId == "QueryBrowserForSelectReferenceUserProperty")
            {
                // This is a direct cast. An empty input list yields null, which the handler then
                // dereferences. A first input of another type raises InvalidCastException, so
                // callers must send a UserPropertyViewData first.
                result = QueryBrowserForSelectReferenceUserProperty(session, contextEntity, (UserPropertyViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "QueryBrowserForOpenReferenceUserProperty")
            {
                result = QueryBrowserForOpenReferenceUserProperty(session, contextEntity, (UserPropertyViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "QueryBrowserForGotoDefinition")
            {
                result = QueryBrowserForGotoDefinition(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowser")
            {
                result = this.QueryBrowser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectElements")
            {
                result = QueryBrowserForSelectElements(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryElementBrowserAndPreloadFirstInput")
            {
                result = QueryElementBrowserAndPreloadFirstInput(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryStereotypeBrowserAndPreloadFirstInput")
            {
                result = QueryStereotypeBrowserAndPreloadFirstInput(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForGotoTargetElementOfDependency")
            {
                result = QueryBrowserForGotoTargetElementOfDependency(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForGotoSemanticElementOfDiagramNode")
            {
                result = QueryBrowserForGotoSemanticElementOfDiagramNode(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForGotoSourceElementOfDependency")
            {
                result = QueryBrowserForGotoSourceElementOfDependency(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryProjectBrowser")
            {
                result = QueryProjectBrowser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectElementsAndActivities")
            {
                result = QueryBrowserForSelectElementsAndActivities(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectElementOrActivity")
            {
                result = QueryBrowserForSelectElementOrActivity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryOrganizationBrowserForSelectElement")
            {
                result = QueryOrganizationBrowserForSelectElement(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryOrganizationBrowserForGotoTargetElementOfDependency")
            {
                result = QueryOrganizationBrowserForGotoTargetElementOfDependency(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryOrganizationBrowserForGotoDefinition")
            {
                result = QueryOrganizationBrowserForGotoDefinition(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForGotoActivityDefinition")
            {
                result = QueryBrowserForGotoActivityDefinition(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForGotoSemanticElement")
            {
                result = QueryBrowserForGotoSemanticElement(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectOrganizationOrProject")
            {
                result = this.QueryBrowserForSelectOrganizationOrProject(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryStereotypeBrowserForDefaultSeterotype")
            {
                // Same cast rule as above, but the handler accepts a null QueryBrowserInfoData and
                // then simply skips the preload.
                result = QueryStereotypeBrowserForDefaultSeterotype(session, contextEntity, (QueryBrowserInfoData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "QueryOrganizationBrowserForSelectElements")
            {
                result = this.QueryOrganizationBrowserForSelectElements(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryProjectGrouptBrowserAndPreloadFirstInput")
            {
                result = this.QueryProjectGrouptBrowserAndPreloadFirstInput(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectProjectUsersWithRelativeWorkload")
            {
                result = this.QueryBrowserForSelectProjectUsersWithRelativeWorkload(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryViewGroupBrowserAndPreloadFirstInput")
            {
                result = this.QueryViewGroupBrowserAndPreloadFirstInput(session, contextEntity, inputViewDatas, filter);
            }
            else if(operationId == "QueryBrowserForSelectElementsOrActivitiesFromProjects")
            {
                result = this.QueryBrowserForSelectElementsOrActivitiesFromProjects(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectProjectUsers")
            {
                result = this.QueryBrowserForSelectProjectUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryProjectUserBrowserAndPreloadFirstInput")
            {
                result = this.QueryProjectUserBrowserAndPreloadFirstInput(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectElementOrActivityFromProjects")
            {
                result = this.QueryBrowserForSelectElementOrActivityFromProjects(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectProgramActivityFromProject")
            {
                result = this.QueryBrowserForSelectProgramActivityFromProject(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectProjectGroupOrUsers")
            {
                result = this.QueryBrowserForSelectProjectGroupOrUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectOrganizationUsers")
            {
                result = this.QueryBrowserForSelectOrganizationUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectElementGroupItems")
            {
                result = this.QueryBrowserForSelectElementGroupItems(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectProjectGroupOrUsersIncludePattern")
            {
                result = this.QueryBrowserForSelectProjectGroupOrUsersIncludePattern(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectStereoTypes")
            {
                result = this.QueryBrowserForSelectStereoTypes(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectDatabaseUsersOrProjectGroups")
            {
                result = this.QueryBrowserForSelectDatabaseUsersOrProjectGroups(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForSelectDatabaseUsers")
            {
                result = this.QueryBrowserForSelectDatabaseUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySelectDashBoardChartsOrDashBoardKPIsFromProjects")
            {
                result = this.QuerySelectDashBoardChartsOrDashBoardKPIsFromProjects(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryOrganizationViewGroupBrowserAndPreloadFirstInput")
            {
                result = this.QueryOrganizationViewGroupBrowserAndPreloadFirstInput(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any id not listed reaches this line, so a new operation needs both a handler
                // method and a branch in this chain.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Query the browser information for selecting references to the specified user property instance.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewData">The user property to select references for.</param>
        /// <param name="filter">The filter to use (and pass on)</param>
        public ViewData QueryBrowserForSelectReferenceUserProperty(RiaSession session, object contextEntity, UserPropertyViewData inputViewData, IEnumerable<Filter> filter)
        {
            // get viewdata
            var result = ViewDataServiceFactory.QueryViewData<SelectElementOrActivityDialogData>(session, session.GetContext(), 1, filter);
            // The root is a SelectElementOrActivityDialogData for the session context. Serializing
            // the filters enumerates filter, so a null filter throws here; the same holds for
            // every handler that copies its filters.
            result.Filter = filter.Select(f=>f.ToXml()).ToList();
            
            // The property's stored reference id becomes the preload target, and the children of
            // the found node stay unloaded. A null id leaves the tree as queried, and the returned
            // id is discarded.
            QueryBrowser(session, result, inputViewData.ValueAsReferenceId, filter, false);
            return result;
        }

        /// <summary>
        /// Query the browser information for opening references to the specified user property instance.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewData">The user property to select references for.</param>
        /// <param name="filter">The filter to use (and pass on)</param>
        public ViewData QueryBrowserForOpenReferenceUserProperty(RiaSession session, object contextEntity, UserPropertyViewData inputViewData, IEnumerable<Filter> filter)
        {
            // get viewdata
            SystemContextViewData result = ViewDataServiceFactory.QueryViewData<SystemContextViewData>(session, session.GetContext(), 1, filter);
            // Same steps as the select variant, but the root is a SystemContextViewData.
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            QueryBrowser(session, result, inputViewData.ValueAsReferenceId, filter, false);
            return result;
        }
        /// <summary>
        /// Goto entry point, called directly and also by the dependency, diagram node and semantic
        /// element handlers. It returns null when the session has no context at all.
        /// </summary>
        public ViewData QueryBrowserForGotoDefinition(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var context = session.GetContextOrDefault();
            if (context == null)
            {
                return null;
            }
            // let's try to cast to a browser info first as it contains more information
            var inputToPreload = inputViewDatas.OfType<QueryBrowserInfoData>().FirstOrDefault();
            // A relationship must be replaced by one of its concrete ends. The chain is only
            // followed when the context is an ArtifactRelationship and a QueryBrowserInfoData says
            // which side the context stands on.
            if ((contextEntity is ArtifactRelationship) && (inputToPreload != null))
            {
                if (inputToPreload.ContextIsSource != null)
                {
                    List<IElement> elementsPassed = new List<IElement>();
                    // now we need to find the actual element (e.g. if we're within a pattern)
                    IElement element = (ArtifactRelationship)contextEntity;
                    // Takes ServerElement when ContextIsSource is true and ClientElement
                    // otherwise, until a non-relationship appears. Revisiting a relationship ends
                    // the loop with that relationship, and a missing end leaves null. Example: R1
                    // whose server end is R2, whose server end is element E, yields E after two
                    // steps.
                    while ((element != null) && (!elementsPassed.Contains(element)))
                    {
                        if (!(element is ArtifactRelationship))
                        {
                            break; // we found the actual element of the relationship
                        }
                        else
                        {
                            // we found another relationship, check which side to use
                            elementsPassed.Add(element);
                            element = (inputToPreload.ContextIsSource.Value)
                                ? ((ArtifactRelationship)element).ServerElement
                                : ((ArtifactRelationship)element).ClientElement;
                        }
                    }
                    // we're using the found element
                    contextEntity = element;
                    // Overwrites the input's preload id with the resolved element, so the browser
                    // below expands to the concrete element rather than to the relationship.
                    inputToPreload.PreLoadedEntityId = session.GetEntityId(contextEntity);
                }
            }

            // Non-null only when a revision was named by the input or passed as context. It then
            // takes priority over the input id as the node to preload.
            IElement entityToPreload = QueryElementFromElementRevision(session, contextEntity, inputToPreload);
            // The second browser is tried only when the first throws, including the not-found
            // exception of the private overload. If both fail, the bare throw rethrows the first
            // attempt's exception, not the second's. The session context, not the incoming entity,
            // is passed on as context entity.
            if (context is Organization)
            {
                try
                {
                    return QueryOrganizationBrowserForGotoDefinition(session, context, inputToPreload,
                        entityToPreload);
                }
                catch
                {
                    try
                    {
                        return QueryOrganizationProcessBrowserForGotoDefinition(session, context, inputToPreload,
                            entityToPreload);
                    }
                    catch
                    {
                    }

                    throw;
                }
            }

            // Same two-step fallback for project and other contexts: the system browser first,
            // then the process browser.
            try
            {
                return QuerySystemBrowserForGotoDefinition(session, context, inputToPreload,
                    entityToPreload);
            }
            catch
            {
                try
                {
                    return QueryProcessBrowserForGotoDefinition(session, context, inputToPreload,
                        entityToPreload);
                }
                catch
                {
                }

                throw;
            }
        }

        /// <summary>
        /// searches for the entity corresponding to the given element if the given context is within an element revision
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputToPreload"></param>
        /// <returns>the entity corresponding to the given element revision context. null if not context is given.</returns>
        private static IElement QueryElementFromElementRevision(RiaSession session, object contextEntity, QueryBrowserInfoData inputToPreload)
        {
            // A QueryBrowserInfoData input decides on its own, and its id is used only when it is
            // of revision kind. A non-revision or missing id returns null without looking at
            // contextEntity. Only when there is no such input is contextEntity checked for a
            // revision or a wrapped revision.
            IElementRevision elementRevision = null;
            if (inputToPreload != null)
            {
                if (inputToPreload.PreLoadedEntityId != null && inputToPreload.PreLoadedEntityId.EntityIdKind == EntityIdKind.EntityRevision)
                {
                    object target = EntityService.QueryEntity(session, inputToPreload.PreLoadedEntityId);
                    if (target is IElementRevision)
                    {
                        elementRevision = target as IElementRevision;
                    }
                    else if (target is AbstractDomainEntityWrapperRevision)
                    {
                        // The wrapper's instance must be an element revision. Otherwise the as
                        // cast gives null and the check below throws.
                        elementRevision = (target as AbstractDomainEntityWrapperRevision).GetInstance() as IElementRevision;
                    }

                    if (elementRevision == null)
                    {
                        throw new Exception("_MESSAGE_|Goto_InstanceNotFound");
                    }
                }
            }
            else if (contextEntity is IElementRevision || contextEntity is AbstractDomainEntityWrapperRevision)
            {
                if (contextEntity is IElementRevision)
                {
                    elementRevision = contextEntity as IElementRevision;
                }
                else
                {
                    elementRevision = (contextEntity as AbstractDomainEntityWrapperRevision).GetInstance() as IElementRevision;
                }

                if (elementRevision == null)
                {
                    throw new Exception("_MESSAGE_|Goto_InstanceNotFound");
                }
            }

            IElement entityToPreload = null;

            if (elementRevision != null)
            {
                // Revisions are linked to the live element only through Uuid. A revision whose
                // element no longer exists cannot be shown, so this throws.
                entityToPreload = GetEntityPerUuid<IElement>(session, elementRevision.Uuid);
                if (entityToPreload == null)
                {
                    throw new Exception("_MESSAGE_|Goto_InstanceNotFound");
                }
            }
            return entityToPreload;
        }
        /// <summary>
        /// Shared body of the goto helpers. It can narrow the context to the target element's own
        /// context, runs the named browser operation of another model service, then expands the
        /// returned tree to the target. It throws rather than returning null, which is what lets
        /// callers fall back to the next browser.
        /// </summary>
        private ViewData QueryBrowserForGotoDefinition(RiaSession session, string browserModelServiceId,
            string browserOperationId, object contextEntity, QueryBrowserInfoData inputToPreload,
            object contextEntityToPreload = null, IEnumerable<ViewData> inputViewDatas = null,
            IEnumerable<Filter> filter = null)
        {
            // When an id is given, the context handed to the browser service becomes the target
            // element's context, computed relative to the old context if that is an element. A
            // revision id is first mapped to the live element by Uuid. When no element is found,
            // the context stays as passed.
            if ((inputToPreload != null) && (inputToPreload.PreLoadedEntityId != null))
            {
                if (inputToPreload.PreLoadedEntityId.EntityIdKind == EntityIdKind.EntityRevision)
                {
                    var elementRevision = EntityService.QueryEntity<IElementRevision>(session, inputToPreload.PreLoadedEntityId);
                    var element = GetEntityPerUuid<IElement>(session, elementRevision.Uuid);
                    if (element != null)
                    {
                        contextEntity = element.GetElementContext(session, contextEntity as IElement);
                    }
                }
                else
                {
                    var element = EntityService.QueryEntity<IElement>(session, inputToPreload.PreLoadedEntityId);
                    if (element != null)
                    {
                        contextEntity = element.GetElementContext(session, contextEntity as IElement);
                    }
                }
            }

            ViewData rootViewData;
            try
            {
                // Null inputs and filters are replaced by empty sequences, so the called service
                // always receives enumerable arguments.
                rootViewData = ModelServiceFactory.ExecuteCommand(session, browserModelServiceId,
                    browserOperationId, contextEntity, inputViewDatas ?? Enumerable.Empty<ViewData>(), filter ?? Enumerable.Empty<Filter>());
            }
            catch (NotSupportedException nex)
            {
                // A NotSupportedException from the called service gets its own message, separate
                // from all other failures. Both cases wrap the original exception as inner
                // exception.
                throw new Exception("_MESSAGE_|Goto_BrowserNotAllowed", nex);
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|Goto_BrowserNotAvailable", ex);
            }

            if (rootViewData == null)
            {
                throw new Exception("_MESSAGE_|Goto_BrowserNotAvailable");
            }

            EntityId entityIdToPreload;
            bool entityWasFound;
            // Preload target priority: an explicit entity, then the input's preload id, then the
            // context entity itself. Example: with no revision and no input, the context entity is
            // preloaded; for the public goto handler that is the session context.
            if (contextEntityToPreload != null)
            {
                entityIdToPreload = QueryBrowser(
                    session,
                    rootViewData,
                    contextEntityToPreload,
                    filter,
                    false,
                    out entityWasFound);
            }
            else if (inputToPreload != null)
            {
                entityIdToPreload = QueryBrowser(
                    session,
                    rootViewData,
                    inputToPreload.PreLoadedEntityId,
                    filter,
                    false,
                    out entityWasFound);
            }
            else
            {
                entityIdToPreload = QueryBrowser(
                    session,
                    rootViewData,
                    contextEntity,
                    filter,
                    false,
                    out entityWasFound);
            }

            // Only a located node counts. The returned id alone proves nothing, because the static
            // QueryBrowser returns the live entity's id even when the tree walk fails.
            if (entityWasFound)
            {
                try
                {
                    // Root view data types differ per browser service, so EntityIdToPreload is set
                    // by reflection only where a writable property of that name exists. Failures
                    // are ignored because the tree has already been expanded.
                    var propertyInfo = rootViewData.GetType().GetProperty("EntityIdToPreload");
                    if ((propertyInfo != null) && propertyInfo.CanWrite)
                    {
                        propertyInfo.SetValue(rootViewData, entityIdToPreload, null);
                    }
                }
                catch
                {
                    // could not set the EntityIdToPreload; proceed as usual..
                }

                return rootViewData;
            }

            // A missing node is treated as an error so that the caller's catch block moves on to
            // its fallback browser.
            throw new Exception("_MESSAGE_|Goto_InstanceNotFound");
        }

        /// <summary>
        /// Each of the five wrappers fixes a model service id and an operation id and passes every
        /// other argument through unchanged. This one targets the system browser, the first choice
        /// for non-organization contexts.
        /// </summary>
        private ViewData QuerySystemBrowserForGotoDefinition(RiaSession session, object contextEntity,
            QueryBrowserInfoData inputToPreload,
            object contextEntityToPreload = null, IEnumerable<ViewData> inputViewDatas = null,
            IEnumerable<Filter> filter = null)
        {
            return QueryBrowserForGotoDefinition(session, "Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserServices.SystemBrowserService",
                "QuerySystemBrowserViewData", contextEntity, inputToPreload, contextEntityToPreload, inputViewDatas,
                filter);
        }

        /// <summary>
        /// Organization browser, tried first for organization contexts.
        /// </summary>
        private ViewData QueryOrganizationBrowserForGotoDefinition(RiaSession session, object contextEntity,
            QueryBrowserInfoData inputToPreload,
            object contextEntityToPreload = null, IEnumerable<ViewData> inputViewDatas = null,
            IEnumerable<Filter> filter = null)
        {
            return QueryBrowserForGotoDefinition(session,
                "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices.OrganizationBrowerService",
                "QueryOrganizationBrowserViewData", contextEntity, inputToPreload, contextEntityToPreload, inputViewDatas,
                filter);
        }

        /// <summary>
        /// Process browser service with its organization operation, the fallback for organization
        /// contexts.
        /// </summary>
        private ViewData QueryOrganizationProcessBrowserForGotoDefinition(RiaSession session, object contextEntity,
            QueryBrowserInfoData inputToPreload,
            object contextEntityToPreload = null, IEnumerable<ViewData> inputViewDatas = null,
            IEnumerable<Filter> filter = null)
        {
            return QueryBrowserForGotoDefinition(session,
                "Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserServices.ProcessBrowserService",
                "QueryOrganizationProcessBrowserViewData", contextEntity, inputToPreload, contextEntityToPreload,
                inputViewDatas, filter);
        }

        /// <summary>
        /// Process browser service with its project operation, the fallback after the system
        /// browser.
        /// </summary>
        private ViewData QueryProcessBrowserForGotoDefinition(RiaSession session, object contextEntity,
            QueryBrowserInfoData inputToPreload,
            object contextEntityToPreload = null, IEnumerable<ViewData> inputViewDatas = null,
            IEnumerable<Filter> filter = null)
        {
            return QueryBrowserForGotoDefinition(session,
                "Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserServices.ProcessBrowserService",
                "QueryProcessBrowserViewData", contextEntity, inputToPreload, contextEntityToPreload, inputViewDatas, filter);
        }

        /// <summary>
        /// Activity browser, used only for activities that are not inside a pattern.
        /// </summary>
        private ViewData QueryActivityBrowserForGotoDefinition(RiaSession session, object contextEntity,
            QueryBrowserInfoData inputToPreload,
            object contextEntityToPreload = null, IEnumerable<ViewData> inputViewDatas = null,
            IEnumerable<Filter> filter = null)
        {
            return QueryBrowserForGotoDefinition(session,
                "Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserServices.ActivityBrowserService",
                "QueryActivityBrowserViewData", contextEntity, inputToPreload, contextEntityToPreload, inputViewDatas, filter);
        }

        /// <summary>
        /// Query the browser info for selecting elements.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryBrowserForSelectElements(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The root entity is the element context of the selected item when it converts to an
            // element, and the session context otherwise.
            IElement context;
            if (contextEntity != null && contextEntity.TryCastToIElement(out context))
            {
                context = context.GetElementContext(session);
            }
            else
            {
                context = session.GetContext();
            }
            // The root is queried with depth 1, like most dialog roots in this class. Deeper nodes
            // are reached through LoadLazyChildren during the preload walk.
            var result = ViewDataServiceFactory.QueryViewData<SelectElementsDialogData>(session, context, 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            // PreloadedEntityId records the target on the dialog before the walk runs, so it stays
            // set even if the walk does not find the node; the walk's result is discarded.
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                result.PreloadedEntityId = entityIdToPreload;
                QueryBrowser(session, result, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }

        /// <summary>
        /// Query the browser info for selecting an element.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryBrowser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Same context choice and preload steps as QueryBrowserForSelectElements, but with a
            // SelectElementDialogData root.
            IElement context;
            if (contextEntity != null && contextEntity.TryCastToIElement(out context))
            {
                context = context.GetElementContext(session);
            }
            else
            {
                context = session.GetContext();
            }
            var result = ViewDataServiceFactory.QueryViewData<SelectElementDialogData>(session, context, 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                result.PreloadedEntityId = entityIdToPreload;
                QueryBrowser(session, result, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }

        public ViewData QueryElementBrowserAndPreloadFirstInput(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            
            // Always rooted at the session project, whatever the context entity is. It preloads
            // the first input's id directly, with no settings lookup as in
            // TryGetEntityIdToPreload, but it honours the input's LoadPreloadedEntityChildren
            // flag.
            SelectElementDialogData result = ViewDataServiceFactory.QueryViewData<SelectElementDialogData>(session, session.GetProject(), 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            QueryBrowserInfoData firstInputViewData = inputViewDatas.FirstOrDefault() as QueryBrowserInfoData;
            if (firstInputViewData != null)
            {
                result.PreloadedEntityId = firstInputViewData.PreLoadedEntityId;
                QueryBrowser(session, result, firstInputViewData.PreLoadedEntityId, filter, firstInputViewData.LoadPreloadedEntityChildren);
            }

            return result;
        }

        public ViewData QueryStereotypeBrowserAndPreloadFirstInput(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Rooted at the session context. The preload id may name a stereotype or an element.
            // The found node's children are not loaded and PreloadedEntityId is not recorded.
            SelectStereoTypeDialogData result = ViewDataServiceFactory.QueryViewData<SelectStereoTypeDialogData>(session, session.GetContext(), 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            var firstInputViewData = inputViewDatas.FirstOrDefault() as QueryBrowserInfoData;
            if (firstInputViewData != null)
            {
                QueryBrowser(session, result, firstInputViewData.PreLoadedEntityId, filter, false);
            }
            return result;
        }

        

        /// <summary>
        /// Query browser information and preload the supplied entity ID.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="rootViewData">The root of the browser.</param>
        /// <param name="entityIdToPreload">The entity to preload.</param>
        /// <param name="filter">The filter to use.</param>
        /// <param name="loadChildren">Determines whether child view data of the found instance should be loaded.</param>
        /// <returns>The entity id of the found instance. Null if not found. </returns>
        public static EntityId QueryBrowser(RiaSession session, ViewData rootViewData, EntityId entityIdToPreload, IEnumerable<Filter> filter, bool loadChildren)
        {
            // Convenience overload that drops the found flag. Callers get only the resolved id,
            // which can be non-null even when no node was found.
            bool entityWasFound;
            return QueryBrowser(session, rootViewData, entityIdToPreload, filter, loadChildren, out entityWasFound);
        }

        /// <summary>
        /// Query browser information and preload the supplied entity ID.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="rootViewData">The root of the browser.</param>
        /// <param name="entityIdToPreload">The entity to preload.</param>
        /// <param name="filter">The filter to use.</param>
        /// <param name="loadChildren">Determines whether child view data of the found instance should be loaded.</param>
        /// <param name="entityWasFound">Determines if the corresponding ViewData is found or not for entityIdToPreload</param>
        /// <returns>The entity id of the found instance. Null if not found. </returns>
        public static EntityId QueryBrowser(RiaSession session, ViewData rootViewData, EntityId entityIdToPreload, IEnumerable<Filter> filter, bool loadChildren, out bool entityWasFound)
        {
            // The id is resolved through the session, and the entity goes to the object overload,
            // which branches on its runtime type. A null id means there is nothing to find.
            if (entityIdToPreload != null)
            {
                return QueryBrowser(session, rootViewData, session.QueryEntity(entityIdToPreload), filter, loadChildren, out entityWasFound);
            }
            entityWasFound = false;
            return null;
        }

        /// <summary>
        /// Query browser information and preload the supplied entity or entity ID.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="rootViewData">The root of the browser.</param>
        /// <param name="entityToPreload">The entity to preload.</param>
        /// <param name="filter">The filter to use.</param>
        /// <param name="loadChildren">Determines whether child view data of the found instance should be loaded.</param>
        /// <returns>The entity id of the found instance. Null if not found. </returns>
        public static EntityId QueryBrowser(RiaSession session, ViewData rootViewData, object entityToPreload, IEnumerable<Filter> filter, bool loadChildren)
        {
            bool entityWasFound;
            return QueryBrowser(session, rootViewData, entityToPreload, filter, loadChildren, out entityWasFound);
        }

        /// <summary>
        /// Query browser information and preload the supplied entity or entity ID.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="rootViewData">The root of the browser.</param>
        /// <param name="entityToPreload">The entity to preload.</param>
        /// <param name="filter">The filter to use.</param>
        /// <param name="loadChildren">Determines whether child view data of the found instance should be loaded.</param>
        /// <param name="entityWasFound">Determines if the corresponding ViewData is found or not for entityToPreload</param>
        /// <returns>The entity id of the found instance. Null if not found. </returns>
        public static EntityId QueryBrowser(RiaSession session, ViewData rootViewData, 
            object entityToPreload, IEnumerable<Filter> filter, bool loadChildren, out bool entityWasFound) 
        {
            // entityWasFound starts false, so every early return below reports not found.
            entityWasFound = false;
            if (entityToPreload == null)
            {
                return null;
            }
            IElement parentElementPreload = null;
            IStereoType parentStereoTypePreload = null;
            // Type checks run in this order and the first match wins. Elements and stereotypes are
            // used as they are. Revisions are replaced by the live entity with the same Uuid, and
            // the method returns null when none exists. Other wrappers are unwrapped. Any other
            // type leaves both targets null.
            if (entityToPreload is IElement)
            {
                parentElementPreload = (IElement)entityToPreload;
            }
            else if (entityToPreload is IElementRevision)
            {
                var revision = (IElementRevision)entityToPreload;
                parentElementPreload = GetEntityPerUuid<IElement>(session, revision.Uuid);
                if (parentElementPreload == null)
                {
                    return null;
                }
            }
            else if (entityToPreload is AbstractDomainEntityWrapperRevision)
            {
                // The wrapped instance is cast, not tested, so a wrapper revision that does not
                // hold an IElementRevision raises InvalidCastException.
                var revision = (IElementRevision)((AbstractDomainEntityWrapperRevision)entityToPreload).GetInstance();
                parentElementPreload = GetEntityPerUuid<IElement>(session, revision.Uuid);
                if (parentElementPreload == null)
                {
                    return null;
                }
            }
            else if (entityToPreload is IDomainEntityWrapper)
            {
                // Plain wrappers are also cast directly, so the wrapped instance must be an
                // IElement.
                parentElementPreload = (IElement)((IDomainEntityWrapper)entityToPreload).GetInstance();
            }
            else if (entityToPreload is IStereoTypeRevision)
            {
                var revision = (IStereoTypeRevision)entityToPreload;
                parentStereoTypePreload = GetEntityPerUuid<IStereoType>(session, revision.Uuid);

                if (parentStereoTypePreload == null)
                {
                    return null;
                }
            }
            else if (entityToPreload is IStereoType)
            {
                parentStereoTypePreload = (IStereoType)entityToPreload;
            }

            // Elements walk the owner chain and stereotypes walk the super-stereotype chain. Both
            // walks start from the same root view data.
            if (parentElementPreload != null)
            {
                QueryElementBrowser(parentElementPreload, rootViewData, session, filter, loadChildren, out entityWasFound);
            }
            else if (parentStereoTypePreload != null)
            {
                QueryStereoTypeBrowser(parentStereoTypePreload, rootViewData, session, filter, out entityWasFound);
            }

            // The live entity's id is returned even when the walk did not reach it, so callers
            // that need certainty must read entityWasFound.
            if (parentElementPreload != null)
            {
                return session.GetEntityId(parentElementPreload);
            }
            if (parentStereoTypePreload != null)
            {
                return session.GetEntityId(parentStereoTypePreload);
            }
            return null;
        }

        /// <summary>
        /// searches for ViewData corresponding to given element
        /// </summary>
        /// <param name="elementToPreload"></param>
        /// <param name="rootViewData"></param>
        /// <param name="session"></param>
        /// <param name="filter"></param>
        /// <param name="loadChildren"></param>
        /// <param name="elementWasFound"></param>
        private static void QueryElementBrowser(IElement elementToPreload, ViewData rootViewData, RiaSession session, IEnumerable<Filter> filter, bool loadChildren, out bool elementWasFound)
        {
            // Builds the path as a stack: first the element, then each owner, stopping after the
            // owner whose Id text equals the root view data's Id, or after the topmost owner if
            // none matches. Example: element E owned by P owned by R, with the root's Id equal to
            // R's, pushes E, P, R.
            Stack parentChildInfo = new Stack();
            IElement parentChildElement = elementToPreload;

            // Determine element hierarchy from entity to preload up to the initial parent
            for (; parentChildElement != null; parentChildElement = parentChildElement.Owner)
            {
                parentChildInfo.Push(parentChildElement);

                if (parentChildElement.Id.ToString() == rootViewData.Id)
                {
                    break;
                }
            }

            var viewData = rootViewData;

            // decend hierarchy to find the the elemnt to preload
            parentChildInfo.Pop();
            // The top entry, the root match or topmost owner, has already been popped as the node
            // the root stands for. Enumerating a Stack goes from top to bottom, so the example
            // visits P and then E.
            foreach (IElement element in parentChildInfo)
            {
                // Each level's lazy collections must be loaded before the search, or nodes below
                // the first level could never match. A null result stops the walk.
                LoadLazyChildren(session, viewData, filter);
                viewData = FindViewDataInChildCollections(viewData, element);

                if (viewData == null)
                {
                    break;
                }
            }

            // Found means the walk matched every remaining ancestor and the element itself. Only
            // then are the target's own children loaded, and only when loadChildren asks for it.
            elementWasFound = viewData != null;
            if (loadChildren && elementWasFound)
            {
                LoadLazyChildren(session, viewData, filter);
            }
        }

        /// <summary>
        /// searches for the ViewData of the given stereo type and the stereo types under the package passed in the method parameters
        /// </summary>
        /// <param name="stereoTypeToPreload"></param>
        /// <param name="rootPackageViewData"></param>
        /// <param name="session"></param>
        /// <param name="filter"></param>
        /// <param name="stereoTypeWasFound"></param>
        private static void QueryStereoTypeBrowser(IStereoType stereoTypeToPreload, ViewData rootPackageViewData, RiaSession session, IEnumerable<Filter> filter, out bool stereoTypeWasFound)
        {
            // Pushes the stereotype and every super stereotype. Unlike the element walk, nothing
            // is popped and no root id is compared, so the topmost super stereotype must be a
            // direct child of the root package view data. Example: S with super T, where T has no
            // super, pushes S then T and visits T then S.
            Stack stereoTypeHierarchy = new Stack();
            IStereoType stereoTypeChild = stereoTypeToPreload;
            // Determine element hierarchy from entity to preload up to the initial parent
            for (; stereoTypeChild != null; stereoTypeChild = stereoTypeChild.SuperStereotype)
            {
                stereoTypeHierarchy.Push(stereoTypeChild);
            }

            var viewData = rootPackageViewData;
            // decend hierarchy to find the the stereo type to preload
            foreach (IStereoType stereoType in stereoTypeHierarchy)
            {
                LoadLazyChildren(session, viewData, filter);
                viewData = FindViewDataInChildCollections(viewData, stereoType);

                if (viewData == null)
                {
                    break;
                }
            }
            stereoTypeWasFound = viewData != null;
        }

        /// <summary>
        /// Searches for a specific element within all child collections of another element instance.
        /// </summary>
        /// <param name="parentViewData">The parent view data to search below.</param>
        /// <param name="elementToFind">The element instance to find.</param>
        /// <returns>View data that relates to the found element instance.</returns>
        public static ViewData FindViewDataInChildCollections(ViewData parentViewData, IElement elementToFind)
        {
            // Searches only one level down, through every ViewDataCollection or
            // LazyViewDataCollection property. It returns the first child whose Id string equals
            // the element's Id text, skipping collections that are still unassigned.
            foreach (PropertyInfo collectionPropertyInfo in GetViewDataCollectionPropertyInfos(parentViewData, false))
            {
                IEnumerable viewDataCollectionItems = GetViewDataCollectionItems(collectionPropertyInfo, parentViewData);
                if (viewDataCollectionItems == null)
                {
                    continue;
                }

                foreach (ViewData childViewData in viewDataCollectionItems)
                {
                    if (childViewData.Id == elementToFind.Id.ToString())
                    {
                        return childViewData;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches for a specific stereotype within all child collections of another element instance.
        /// </summary>
        /// <param name="parentViewData">The parent view data to search below.</param>
        /// <param name="stereoTypeToFind">The element instance to find.</param>
        /// <returns>View data that relates to the found element instance.</returns>
        public static ViewData FindViewDataInChildCollections(ViewData parentViewData, IStereoType stereoTypeToFind)
        {
            // Same one-level search as the element overload, comparing against the stereotype's Id
            // text.
            foreach (PropertyInfo collectionPropertyInfo in GetViewDataCollectionPropertyInfos(parentViewData, false))
            {
                IEnumerable viewDataCollectionItems = GetViewDataCollectionItems(collectionPropertyInfo, parentViewData);
                if (viewDataCollectionItems == null)
                {
                    continue;
                }

                foreach (ViewData childViewData in viewDataCollectionItems)
                {
                    if (childViewData.Id == stereoTypeToFind.Id.ToString())
                    {
                        return childViewData;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets child view data items from a collection exposed by a view data instance.
        /// </summary>
        /// <param name="collectionPropertyInfo">The property info which describes the collection.</param>
        /// <param name="viewData">The view data containing the collection.</param>
        /// <returns>The items in the collection.</returns>
        private static IEnumerable GetViewDataCollectionItems(PropertyInfo collectionPropertyInfo, ViewData viewData)
        {
            // Collections are read by reflection, so every collection type found must expose a
            // public Items property that returns an IEnumerable.
            object collectionInstance = collectionPropertyInfo.GetValue(viewData, null);
            if (collectionInstance == null)
            {
                return null;
            }
            return (IEnumerable)collectionInstance.GetType().GetProperty("Items").GetValue(collectionInstance, null);
        }

        /// <summary>
        /// Forces to load lazy children of a given view data instance. This only has an effect if the view data instance contains lazy view data collections.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="viewData">The view data instance to be loaded.</param>
        /// <param name="filter">The filter to use.</param>
        public static void LoadLazyChildren(RiaSession session, ViewData viewData, IEnumerable<Filter> filter)
        {
            // AreLazyChildrenLoaded makes repeated calls cheap: a second call on the same instance
            // returns at once without querying.
            if ((viewData == null) || (viewData.AreLazyChildrenLoaded))
            {
                return;
            }

            // Queries a fresh copy of the same view data by ViewDataId with depth 1 and copies
            // over only its lazy collections, matched by property name. Names the target type
            // lacks are skipped, and the target's other properties keep their values.
            ViewData containerViewData = ViewDataServiceFactory.QueryViewData(session, viewData.ViewDataId, 1, filter);
            foreach (PropertyInfo collectionPropertyInfo in GetViewDataCollectionPropertyInfos(containerViewData, true))
            {
                PropertyInfo targetCollectionPropertyInfo = viewData.GetType().GetProperty(collectionPropertyInfo.Name);
                if (targetCollectionPropertyInfo != null)
                {
                    targetCollectionPropertyInfo.SetValue(viewData, collectionPropertyInfo.GetValue(containerViewData, null), null);
                }
            }

            // Set even when no lazy collection was copied, so the instance is never queried again.
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Gets property infos of the view data collections of a given view data instance.
        /// </summary>
        /// <param name="viewData">The view data instance to analyze.</param>
        /// <param name="onlyLazyViewDataCollections">Determines whether the returned property infos are only lazy view data collections or view data collections in general.</param>
        /// <returns>Property infos as described.</returns>
        private static List<PropertyInfo> GetViewDataCollectionPropertyInfos(ViewData viewData, bool onlyLazyViewDataCollections)
        {
            var propertyInfos = new List<PropertyInfo>();
            // Keeps public instance properties whose type is a generic LazyViewDataCollection, or
            // also ViewDataCollection when onlyLazyViewDataCollections is false, with a single
            // type argument that derives from ViewData. Example: a ViewDataCollection of ViewData
            // is kept for child searches but skipped when only lazy collections are wanted.
            foreach (PropertyInfo propertyInfo in viewData.GetType().GetProperties(BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.FlattenHierarchy))
            {
                var propertyType = propertyInfo.PropertyType;
                if (!propertyType.IsGenericType)
                {
                    continue;
                }

                Type genericType = propertyType.GetGenericTypeDefinition();
                if (!((genericType == typeof(LazyViewDataCollection<>)) || (!onlyLazyViewDataCollections && genericType == typeof(ViewDataCollection<>))))
                {
                    continue; // not a (generic) view data collection/lazy view data collection
                }

                Type[] genericArgumentTypes = propertyType.GetGenericArguments();
                if ((genericArgumentTypes.Length != 1) || (!typeof (ViewData).IsAssignableFrom(genericArgumentTypes[0])))
                {
                    continue; // wrong count of generic arguments
                }

                propertyInfos.Add(propertyInfo);
            }
            return propertyInfos;
        }

        /// <summary>
        /// Query the browser info of the parent element of the targe element for goto.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="inputViewDatas">Input viewdatas to preload</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryBrowserForGotoTargetElementOfDependency(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Accepts a depends relationship, or a wrapper around one, and jumps to its
            // ServerElement. Any other context throws before a browser is queried.
            IDependsRelationship dependency = null;
            if (contextEntity is IDependsRelationship)
            {
                dependency = (IDependsRelationship)contextEntity;
            }
            else if (contextEntity is IDomainEntityWrapper)
            {
                dependency = ((IDomainEntityWrapper)contextEntity).GetInstance() as IDomainDependency;
            }

            if (dependency == null)
            {
                throw new Exception("Context is not a depends relationship.");
            }

            return QueryBrowserForGotoDefinition(session, dependency.ServerElement, inputViewDatas, filter);
        }

        /// <summary>
        /// Query the browser information for selecting an directed element.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="inputViewDatas">Input viewdatas to preload</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryBrowserForGotoSemanticElement(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Has its own operation id but behaves exactly like QueryBrowserForGotoDefinition.
            return QueryBrowserForGotoDefinition(session, contextEntity, inputViewDatas, filter);
        }

        /// <summary>
        /// Query the browser information for selecting an directed element.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="inputViewDatas">Input viewdatas to preload</param>
        /// <param name="filter">Filter to apply</param>
        [Obsolete("Re-model command to QueryBrowserForGotoDefintion")]
        public ViewData QueryBrowserForGotoSemanticElementOfDiagramNode(RiaSession session,
            object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Revisions return at once with their semantic element. A wrapper revision's instance
            // is cast to IDiagramElementRevision and raises InvalidCastException if it is anything
            // else. Live nodes and wrapped live nodes go through the null check below.
            IDiagramElement diagramNode = null;
            if (contextEntity is IDiagramElementRevision)
            {
                IDiagramElementRevision diagramNodeRevision = (IDiagramElementRevision)contextEntity;
                return QueryBrowserForGotoDefinition(session, diagramNodeRevision.SemanticElement, inputViewDatas, filter);
            }
            if (contextEntity is AbstractDomainEntityWrapperRevision)
            {
                IDiagramElementRevision diagramNodeRevision = (IDiagramElementRevision)((AbstractDomainEntityWrapperRevision)contextEntity).GetInstance();
                return QueryBrowserForGotoDefinition(session, diagramNodeRevision.SemanticElement, inputViewDatas,
                    filter);
            }
            if (contextEntity is IDiagramElement)
            {
                diagramNode = (IDiagramElement)contextEntity;
            }
            else if (contextEntity is IDomainEntityWrapper)
            {
                diagramNode = ((IDomainEntityWrapper)contextEntity).GetInstance() as IDiagramElement;
            }

            if (diagramNode == null)
            {
                throw new Exception("Context is not a diagram node.");
            }

            return QueryBrowserForGotoDefinition(session, diagramNode.SemanticElement, inputViewDatas, filter);
        }

        /// <summary>
        /// Query the browser information of the source element of a given dependency for goto.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="inputViewDatas">Input viewdatas to preload</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryBrowserForGotoSourceElementOfDependency(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Mirror of the target variant, but it follows ClientElement instead of ServerElement.
            IDependsRelationship dependency = null;
            if (contextEntity is IDependsRelationship)
            {
                dependency = (IDependsRelationship)contextEntity;
            }
            else if (contextEntity is IDomainEntityWrapper)
            {
                dependency = ((IDomainEntityWrapper)contextEntity).GetInstance() as IDomainDependency;
            }

            if (dependency == null)
            {
                throw new Exception("Context is not a depends relationship.");
            }

            return QueryBrowserForGotoDefinition(session, dependency.ClientElement, inputViewDatas, filter);
        }

        /// <summary>
        /// Query the browser information for selecting project artifacts from a given project.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="inputViewDatas">Input viewdatas to preload</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryProjectBrowser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Rooted at the session context. Preloading happens only when an input is given and
            // the root already has its lazy children, and it runs inside the first
            // AdditionalChildren item rather than at the root.
            SelectProjectElementBrowserViewData result = ViewDataServiceFactory.QueryViewData<SelectProjectElementBrowserViewData>(session, session.GetContext(), 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            QueryBrowserInfoData firstInputViewData = inputViewDatas.FirstOrDefault() as QueryBrowserInfoData;
            if ((firstInputViewData == null) || (!result.AreLazyChildrenLoaded))
            {
                return result;
            }

            // An empty AdditionalChildren list leaves no subtree to expand, so the root is
            // returned as queried.
            ViewData childViewData = result.AdditionalChildren.Items.FirstOrDefault();
            if (childViewData == null)
            {
                return result;
            }

            QueryBrowser(session, childViewData, firstInputViewData.PreLoadedEntityId, filter, false);
            return result;
        }

        /// <summary>
        /// Query the browser information for selecting activity hierarchies.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryBrowserForSelectActivityHierarchies(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Same context choice and shared preload resolver as QueryBrowserForSelectElements,
            // with a SelectActivityHierarchiesDialogData root.
            IElement context;
            if (contextEntity != null && contextEntity.TryCastToIElement(out context))
            {
                context = context.GetElementContext(session);
            }
            else
            {
                context = session.GetContext();
            }
            var result = ViewDataServiceFactory.QueryViewData<SelectActivityHierarchiesDialogData>(session, context, 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                result.PreloadedEntityId = entityIdToPreload;
                QueryBrowser(session, result, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }

        /// <summary>
        /// Query the browser info for selecting directed elements and activities.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryBrowserForSelectElementsAndActivities(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Same steps again, with a SelectElementsAndActivitiesDialogData root.
            IElement context;
            if (contextEntity != null && contextEntity.TryCastToIElement(out context))
            {
                context = context.GetElementContext(session);
            }
            else
            {
                context = session.GetContext();
            }
            var result = ViewDataServiceFactory.QueryViewData<SelectElementsAndActivitiesDialogData>(session, context, 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                result.PreloadedEntityId = entityIdToPreload;
                QueryBrowser(session, result, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }

        /// <summary>
        /// Query the browser info for selecting an Element or Activity.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryBrowserForSelectElementOrActivity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Same steps again, with a SelectElementOrActivityDialogData root and a context
            // derived from the selected item.
            IElement context;
            if (contextEntity != null && contextEntity.TryCastToIElement(out context))
            {
                context = context.GetElementContext(session);
            }
            else
            {
                context = session.GetContext();
            }
            var result = ViewDataServiceFactory.QueryViewData<SelectElementOrActivityDialogData>(session, context, 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                result.PreloadedEntityId = entityIdToPreload;
                QueryBrowser(session, result, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }

        /// <summary>
        /// Query the browser info for selecting an organization element.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryOrganizationBrowserForSelectElement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The root must be an organization: the context entity if it is one, otherwise the
            // session context if that is one. In any other case null is returned, not an
            // exception.
            Organization context;
            if (contextEntity is Organization)
            {
                context = contextEntity as Organization;
            }
            else
            {
                context = session.GetContextOrDefault() as Organization;
            }

            if (context == null)
            {
                return null;
            }

            var result = ViewDataServiceFactory.QueryViewData<SelectOrganizationElementDialogData>(session, context, 1, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                result.PreloadedEntityId = entityIdToPreload;
                QueryBrowser(session, result, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }

        /// <summary>
        /// Query the browser information for  of the parent element of the targe element for goto.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="inputViewDatas">Input viewdatas to preload</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryOrganizationBrowserForGotoTargetElementOfDependency(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Target end of a dependency, routed through the public organization goto handler,
            // which requires the session context to be an organization.
            IDependsRelationship dependency = null;
            if (contextEntity is IDependsRelationship)
            {
                dependency = (IDependsRelationship)contextEntity;
            }
            else if (contextEntity is IDomainEntityWrapper)
            {
                dependency = ((IDomainEntityWrapper)contextEntity).GetInstance() as IDomainDependency;
            }

            if (dependency == null)
            {
                throw new Exception("Context is not a depends relationship.");
            }

            return QueryOrganizationBrowserForGotoDefinition(session, dependency.ServerElement, inputViewDatas, filter);
        }
        public ViewData QueryOrganizationBrowserForGotoDefinition(RiaSession session,
            object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Unlike the private goto path, this never throws for a missing node. The root is
            // built from the session organization regardless of contextEntity. The preload uses
            // the first input's id, or the context entity when the first input is not a
            // QueryBrowserInfoData.
            var context = session.GetContextOrDefault() as Organization;
            if (context == null)
            {
                return null;
            }

            OrganizationContextViewData result = ViewDataServiceFactory.QueryViewData<OrganizationContextViewData>(session, context, 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            var inputToPreload = inputViewDatas.FirstOrDefault() as QueryBrowserInfoData;
            if (inputToPreload != null)
            {
                QueryBrowser(session, result, inputToPreload.PreLoadedEntityId, filter, false);
            }
            else
            {
                QueryBrowser(session, result, contextEntity, filter, false);
            }
            return result;

        }

        /// <summary>
        /// Query the browser information for activities of a given project for goto.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="inputViewDatas">Input viewdatas to preload</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryBrowserForGotoActivityDefinition(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Activity goto needs a session project and returns null without one.
            Project project = session.GetProjectOrDefault();
            if (project == null)
            {
                return null;
            }

            var inputToPreload = inputViewDatas.OfType<QueryBrowserInfoData>().FirstOrDefault();

            // QueryActivity throws when no activity resolves. Activities in a pattern open in the
            // system browser, fall back to the process browser, and rethrow the system browser's
            // exception if both fail. Other activities open in the activity browser. With no input
            // the project itself is the preload target, so the resolved activity only decides the
            // browser.
            if (QueryActivity(session, contextEntity, inputToPreload).IsInPattern())
            {
                try
                {
                    return QuerySystemBrowserForGotoDefinition(session, project, inputToPreload);
                }
                catch
                {
                    try
                    {
                        return QueryProcessBrowserForGotoDefinition(session, project, inputToPreload);
                    }
                    catch
                    {
                    }

                    throw;
                }
            }

            return QueryActivityBrowserForGotoDefinition(session, project, inputToPreload);
        }

        /// <summary>
        /// Determines the activity to preload from the input or the context entity.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="inputToPreload">Input that may name the activity to preload</param>
        private static Activity QueryActivity(RiaSession session, object contextEntity,
            QueryBrowserInfoData inputToPreload)
        {
            // An input decides alone. A revision id maps to the live activity by Uuid, and any
            // other id is resolved and cast with as. An input with a null id does not fall back to
            // contextEntity and ends in the exception below.
            Activity entityToPreload = null;
            if (inputToPreload != null)
            {
                if (inputToPreload.PreLoadedEntityId != null)
                {
                    if (inputToPreload.PreLoadedEntityId.EntityIdKind == EntityIdKind.EntityRevision)
                    {
                        var activityRevision = session.QueryEntity(inputToPreload.PreLoadedEntityId) as ActivityRevision;
                        if (activityRevision != null)
                        {
                            entityToPreload = GetEntityPerUuid<Activity>(session, activityRevision.Uuid);
                        }
                    }
                    else
                    {
                        entityToPreload = session.QueryEntity(inputToPreload.PreLoadedEntityId) as Activity;
                    }
                }
            }
            else if (contextEntity != null)
            {
                // Without input, the context entity may be an activity revision, mapped by Uuid,
                // or an activity itself. Any other type gives null and the exception below.
                var activityRevision = contextEntity as ActivityRevision;
                if (activityRevision != null)
                {
                    entityToPreload = GetEntityPerUuid<Activity>(session, activityRevision.Uuid);
                }
                else
                {
                    entityToPreload = contextEntity as Activity;
                }
            }

            if (entityToPreload == null)
            {
                throw new Exception("_MESSAGE_|Goto_InstanceNotFound");
            }

            return entityToPreload;
        }
        /// <summary>
        /// Shared preload resolver for most selection dialogs. It returns false with a null id when
        /// inputs are null or the first input is not a QueryBrowserInfoData. The children flag is
        /// copied before the id is known, so it can be true even when false is returned.
        /// </summary>
        public static bool TryGetEntityIdToPreload(RiaSession session, IEnumerable<ViewData> inputViewDatas, out EntityId entityIdToPreload, out bool loadPreloadedEntityChildren)
        {
            entityIdToPreload = null;
            loadPreloadedEntityChildren = false;
            if (inputViewDatas == null)
            {
                return false;
            }

            var firstInputViewData = inputViewDatas.FirstOrDefault() as QueryBrowserInfoData;
            if (firstInputViewData == null)
            {
                return false;
            }
            
            loadPreloadedEntityChildren = firstInputViewData.LoadPreloadedEntityChildren;

            IElement parentElementToPreload = null;
            SelectElementSettings setting = null;
            // A setting key selects the parent element remembered in the current database user's
            // select element settings. The first setting whose key is equal is used.
            if (!string.IsNullOrEmpty(firstInputViewData.EntityToPreloadSettingKey))
            {
                setting = session.GetDatabaseUser().GetSelectElementSettings(session).FirstOrDefault((SelectElementSettings s) => s.SettingKey == firstInputViewData.EntityToPreloadSettingKey);
            }

            if (setting != null && setting.ParentElementUuid != null)
            {
                Guid parentElementGuid = Guid.Empty;
                // A stored Uuid that does not parse, or that matches no element, falls back to the
                // input's preload id. Example: a stored Guid naming an existing element makes that
                // element's id win over PreLoadedEntityId.
                if (Guid.TryParse(setting.ParentElementUuid, out parentElementGuid))
                {
                    parentElementToPreload = session.GetNHibernateSession().CreateCriteria(typeof(IElement)).Add(NHibernate.Criterion.Restrictions.Eq("Uuid", parentElementGuid)).List<IElement>().FirstOrDefault();
                }
            }

            if (parentElementToPreload != null)
            {
                entityIdToPreload = session.GetEntityId(parentElementToPreload);
            }
            else
            {
                entityIdToPreload = firstInputViewData.PreLoadedEntityId;
            }

            // True whenever any id was chosen; whether that entity still resolves is not checked
            // here.
            return entityIdToPreload != null;
        }

        public ViewData QueryBrowserForSelectOrganizationOrProject(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Queried with a null entity instead of a session context. Preloading follows the
            // shared TryGetEntityIdToPreload rule, including the settings lookup.
            SelectOrganizationOrProjectDialogData result = ViewDataServiceFactory.QueryViewData<SelectOrganizationOrProjectDialogData>(session, null, 1, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                result.PreloadedEntityId = entityIdToPreload;
                QueryBrowser(session, result, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }

        public ViewData QueryStereotypeBrowserForDefaultSeterotype(RiaSession session, object contextEntity, QueryBrowserInfoData inputViewData, IEnumerable<Filter> filter)
        {
            SelectStereoTypeDialogData result = ViewDataServiceFactory.QueryViewData<SelectStereoTypeDialogData>(session, session.GetContext(), 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            if (inputViewData != null)
            {
                // The input id must resolve to a stereotype; otherwise the root is returned
                // unexpanded.
                var stereoTypeToPreload = session.QueryEntity<IStereoType>(inputViewData.PreLoadedEntityId);
                if (stereoTypeToPreload != null)
                {
                    QueryStereoTypeBrowserForDefault(stereoTypeToPreload, result, session, filter);
                }
            }
            return result;
        }

        /// <summary>
        /// searches for the ViewData of the given stereo type and the stereo types under the package passed in the method parameters
        /// </summary>
        /// <param name="stereoTypeToPreload"></param>
        /// <param name="rootPackageViewData"></param>
        /// <param name="session"></param>
        /// <param name="filter"></param>
        private static void QueryStereoTypeBrowserForDefault(IStereoType stereoTypeToPreload, ViewData rootPackageViewData, RiaSession session, IEnumerable<Filter> filter)
        {
            // Expands a set of stereotypes rather than one path: the hierarchy's root, plus each
            // sub stereotype that shares the target's ObjectiFType or whose
            // HierarchicalSuperStereotypeId is a prefix of the target's or starts with it.
            // Example: for target text ab, candidates a and abc are kept, while ac is kept only
            // through a shared ObjectiFType.
            IStereoType rootStereoType = stereoTypeToPreload.GetRootStereoType(session);
            List<IStereoType> stereoTypeHierarchy = new List<IStereoType>() { rootStereoType };
            stereoTypeHierarchy.AddRange(rootStereoType.GetAllSubStereoTypes(session).Where(s => s.ObjectiFType == stereoTypeToPreload.ObjectiFType || stereoTypeToPreload.HierarchicalSuperStereotypeId.StartsWith(s.HierarchicalSuperStereotypeId) || s.HierarchicalSuperStereotypeId.StartsWith(stereoTypeToPreload.HierarchicalSuperStereotypeId)));

            var viewData = rootPackageViewData;
            // decend hierarchy to find the the stereo type to preload
            LazyLoadSubStereoTypes(session, filter, stereoTypeHierarchy, viewData);
        }

        /// <summary>
        /// Recursive expansion. It loads this node's lazy children, then, for each listed
        /// stereotype found directly below, recurses into that child with the list minus that
        /// stereotype. Example: list R, S at the root finds R, recurses with S under R, then
        /// recurses with an empty list under S.
        /// </summary>
        private static void LazyLoadSubStereoTypes(RiaSession session, IEnumerable<Filter> filter, List<IStereoType> elementHierarchy, ViewData viewData)
        {
            if (viewData == null)
                return;


            LoadLazyChildren(session, viewData, filter);

            foreach (IStereoType element in elementHierarchy)
            {                
                    ViewData childViewData = FindViewDataInChildCollections(viewData, element);
                    if (childViewData != null)
                    {
                        // A copy is changed so that the list being enumerated stays intact, which
                        // keeps the foreach valid. Because each level removes one entry, the
                        // recursion depth never exceeds the list's length.
                        List<IStereoType> updatedElementHierarchy = elementHierarchy.ToList();
                        updatedElementHierarchy.Remove(element);
                        LazyLoadSubStereoTypes(session, filter, updatedElementHierarchy, childViewData);
                    }
            }
        }

        /// <summary>
        /// Query the browser info for selecting organization elements.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="contextEntity">Context entity (i.e. selected tree item)</param>
        /// <param name="filter">Filter to apply</param>
        public ViewData QueryOrganizationBrowserForSelectElements(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The root must be an organization taken from the context entity or the session
            // context. Otherwise null is returned, as in the single-element variant.
            Organization context;
            if (contextEntity is Organization)
            {
                context = contextEntity as Organization;
            }
            else
            {
                context = session.GetContextOrDefault() as Organization;
            }

            if (context == null)
            {
                return null;
            }
            
            var result = ViewDataServiceFactory.QueryViewData<SelectOrganizationElementsDialogData>(session, context, 1, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            // Uses the shared resolver, so a remembered settings parent can override the input's
            // preload id.
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                result.PreloadedEntityId = entityIdToPreload;
                QueryBrowser(session, result, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }

        /// <summary>
        /// Query the browser info for Project Group browser and preload the supplied entity ID.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="contextEntity">Context Entity</param>
        /// <param name="inputViewDatas">Select context entity dialog</param>
        /// <param name="filter">Filter values to be apply</param>
        /// <returns>The Select Project Group Dialog Data</returns>
        public ViewData QueryProjectGrouptBrowserAndPreloadFirstInput(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Project-rooted handlers like this one preload the first input's id directly: no
            // settings lookup, no children loaded and no PreloadedEntityId recorded.
            SelectProjectGroupDialogData result = ViewDataServiceFactory.QueryViewData<SelectProjectGroupDialogData>(session, session.GetProject(), 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            QueryBrowserInfoData firstInputViewData = inputViewDatas.FirstOrDefault() as QueryBrowserInfoData;
            if (firstInputViewData != null)
            {
                QueryBrowser(session, result, firstInputViewData.PreLoadedEntityId, filter, false);
            }

            return result;
        }

        /// <summary>
        /// Query the browser info for select project user browser and preload the supplied entity ID.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="contextEntity">Context Entity</param>
        /// <param name="inputViewDatas">Select context entity dialog</param>
        /// <param name="filter">Filter values to be apply</param>
        /// <returns>The Select Project Users With Relative Workload Dialog Data</returns>
        public ViewData QueryBrowserForSelectProjectUsersWithRelativeWorkload(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Same project-rooted, first-input preload as the project group browser, with a
            // relative workload dialog root.
            var result = ViewDataServiceFactory.QueryViewData<SelectProjectUsersWithRelativeWorkloadDialogData>(session, session.GetProject(), 1, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            QueryBrowserInfoData firstInputViewData = inputViewDatas.FirstOrDefault() as QueryBrowserInfoData;
            if (firstInputViewData != null)
            {
                QueryBrowser(session, result, firstInputViewData.PreLoadedEntityId, filter, false);
            }

            return result;
        }

        public ViewData QueryViewGroupBrowserAndPreloadFirstInput(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Same project-rooted, first-input preload, with a view group dialog root.
            SelectViewGroupDialogData result = ViewDataServiceFactory.QueryViewData<SelectViewGroupDialogData>(session, session.GetProject(), 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            QueryBrowserInfoData firstInputViewData = inputViewDatas.FirstOrDefault() as QueryBrowserInfoData;
            if (firstInputViewData != null)
            {
                QueryBrowser(session, result, firstInputViewData.PreLoadedEntityId, filter, false);
            }

            return result;
        }

        /// <summary>
        /// NHibernate criteria query on the mapped type's Uuid property. It returns the first
        /// match, or the type's default value (null for reference types) when there is none.
        /// </summary>
        private static TReturnEntity GetEntityPerUuid<TReturnEntity>(RiaSession session, Guid uuid)
        {
            return session.GetNHibernateSession().CreateCriteria(typeof(TReturnEntity)).Add(NHibernate.Criterion.Restrictions.Eq("Uuid", uuid)).List<TReturnEntity>().FirstOrDefault();
        }

        public ViewData QueryBrowserForSelectElementsOrActivitiesFromProjects(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // notOwnerFound stops the climb below once an organization without a parent is
            // reached.
            bool notOwnerFound = false;
            IElement currentElement = session.GetContextOrDefault();
            Organization owningOrganization = currentElement as Organization;
            // A project context contributes its parent organization. Any other context leaves null
            // and throws here; the singular FromProjects variant falls back to
            // GetTopMostOrganization instead.
            if (owningOrganization == null && currentElement is Project)
            {
                owningOrganization = ((Project)currentElement).ParentOrganization;
            }

            if (owningOrganization == null)
            {
                throw new Exception("Current Organization could not be found.");
            }

            // Climbs to the topmost parent organization. Example: context organization C with
            // parent B, whose parent is A, ends at A.
            while (!notOwnerFound)
            {
                if (owningOrganization.ParentOrganization == null)
                {
                    notOwnerFound = true;
                }
                else
                {
                    owningOrganization = owningOrganization.ParentOrganization;
                }
            }

            var result = ViewDataServiceFactory.QueryViewData<SelectElementsOrActivitiesFromProjectsDialogData>(session, owningOrganization, 1, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                result.PreloadedEntityId = entityIdToPreload;

                // The preload expands the nested SelectElementOrActivityFromProjectsOrgView tree,
                // while PreloadedEntityId is stored on the outer dialog data.
                QueryBrowser(session, result.SelectElementOrActivityFromProjectsOrgView, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }

        public ViewData QueryBrowserForSelectProjectUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Falls back to the session project, not the session context, when the context entity
            // is not an element.
            IElement context;
            if (contextEntity != null && contextEntity.TryCastToIElement(out context))
            {
                context = context.GetElementContext(session);
            }
            else
            {
                context = session.GetProject();
            }
            var result = ViewDataServiceFactory.QueryViewData<SelectProjectUsersDialogData>(session, context, 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            QueryBrowserInfoData firstInputViewData = inputViewDatas.FirstOrDefault() as QueryBrowserInfoData;
            if (firstInputViewData != null)
            {
                // First-input preload without children and without recording PreloadedEntityId.
                QueryBrowser(session, result, firstInputViewData.PreLoadedEntityId, filter, false);
            }

            return result;
        }

        public ViewData QueryProjectUserBrowserAndPreloadFirstInput(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement context;
            if (contextEntity != null && contextEntity.TryCastToIElement(out context))
            {
                // The element context is computed with the session project as second argument;
                // non-element context entities fall back to the project.
                context = context.GetElementContext(session, session.GetProject());
            }
            else
            {
                context = session.GetProject();
            }
            var result = ViewDataServiceFactory.QueryViewData<SelectProjectUserDialogData>(session, context, 1, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            QueryBrowserInfoData firstInputViewData = inputViewDatas.FirstOrDefault() as QueryBrowserInfoData;
            if (firstInputViewData != null)
            {
                QueryBrowser(session, result, firstInputViewData.PreLoadedEntityId, filter, false);
            }

            return result;
        }
        public ViewData QueryBrowserForSelectElementOrActivityFromProjects(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement currentElement = session.GetContextOrDefault();
            Organization owningOrganization = currentElement as Organization;
            if (owningOrganization == null && currentElement is Project)
            {
                owningOrganization = ((Project)currentElement).ParentOrganization;
            }

            // A context that is neither an organization nor a project uses an organization whose
            // Owner is null. Only when none exists does the method throw.
            if (owningOrganization == null)
            {
                owningOrganization = GetTopMostOrganization(session);
            }

            if (owningOrganization == null)
            {
                throw new Exception("Current Organization could not be found.");
            }

            // Same climb to the topmost parent organization as the plural variant, written as a
            // plain while loop.
            while (owningOrganization.ParentOrganization != null)
            {
                owningOrganization = owningOrganization.ParentOrganization;
            }

            var result = ViewDataServiceFactory.QueryViewData<SelectElementOrActivityFromProjectsDialogData>(session, owningOrganization, 1, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                result.PreloadedEntityId = entityIdToPreload;

                // Expands the nested organization view, while the dialog itself records the target
                // id.
                QueryBrowser(session, result.SelectElementOrActivityFromProjectsOrgView, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }


        public static Organization GetTopMostOrganization(RiaSession session)
        {
            // Criteria on a null Owner. When several organizations match, the first returned by
            // the query is used, since no ordering is applied.
            return session.GetNHibernateSession().CreateCriteria(typeof (Organization)).Add(NHibernate.Criterion.Restrictions.IsNull("Owner")).List<Organization>().FirstOrDefault();
        }

        public ViewData QueryBrowserForSelectProgramActivityFromProject(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Project-rooted and uses the shared resolver, but does not store PreloadedEntityId on
            // the dialog.
            SelectProgramActivityFromProjectDialogData result = ViewDataServiceFactory.QueryViewData<SelectProgramActivityFromProjectDialogData>(session, session.GetProject(), 1, filter);
            result.Filter = filter.Select(f=>f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                QueryBrowser(session, result, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }

        public ViewData QueryBrowserForSelectProjectGroupOrUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // No preload: inputs are ignored and only the filters are copied onto the
            // project-rooted dialog.
            var result = ViewDataServiceFactory.QueryViewData<SelectProjectGroupOrUsersDialogData>(session, session.GetProject(), 1, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            return result;
        }

        public ViewData QueryBrowserForSelectOrganizationUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Same as above, but rooted at the session organization.
            var result = ViewDataServiceFactory.QueryViewData<SelectOrganizationUsersDialogData>(session, session.GetOrganization(), 1, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            return result;
        }

        public ViewData QueryBrowserForSelectElementGroupItems(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Rooted at the session context and uses the shared preload resolver, settings lookup
            // included.
            var result = ViewDataServiceFactory.QueryViewData<SelectElementGroupItemsDialogData>(session, session.GetContext(), 1, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                result.PreloadedEntityId = entityIdToPreload;
                QueryBrowser(session, result, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }

        public ViewData QueryBrowserForSelectProjectGroupOrUsersIncludePattern(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The first input is required, and only its EntityId is used, whatever its view data
            // type.
            ViewData contextViewData = inputViewDatas.FirstOrDefault();
            if (contextViewData == null)
            {
                throw new Exception("ContextViewData must be set.");
            }

            var result = ViewDataServiceFactory.QueryViewData<SelectProjectGroupOrUsersDialogData>(session, session.GetProject(), 1, filter);

            IElement context = session.QueryEntity<IElement>(contextViewData.EntityId);

            // Only elements inside a pattern add anything. Each project group of the owning
            // pattern is queried on its own, flagged IsInPattern and appended to the
            // project-rooted list.
            if (context.IsInPattern())
            {
                var viewDataOwningPattern = context.GetOwningPattern();
                foreach (ProjectGroup projectGroup in viewDataOwningPattern.ProjectGroups)
                {
                    SelectProjectGroupViewData projectGroupViewData = ViewDataServiceFactory.QueryViewData<SelectProjectGroupViewData>(session, projectGroup, 1, filter);
                    projectGroupViewData.IsInPattern = true;
                    result.ProjectGroups.Add(projectGroupViewData);
                }
            }
            result.Filter = filter.Select(f => f.ToXml()).ToList();
            return result;
        }

        public ViewData QueryBrowserForSelectStereoTypes(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The only handler in this class that queries its root with depth 2.
            var result = ViewDataServiceFactory.QueryViewData<SelectStereoTypesDialogData>(session, session.GetContext(), 2, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            return result;
        }

        public ViewData QueryBrowserForSelectDatabaseUsersOrProjectGroups(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {

            // Without a project, the dialog data is constructed empty instead of queried. The
            // database user list is filled in both cases.
            Project project = session.GetProjectOrDefault();
            SelectDatabaseUsersOrProjectGroupsDialogData projectViewData = null;
            if (project != null)
            {
                projectViewData = ViewDataServiceFactory.QueryViewData<SelectDatabaseUsersOrProjectGroupsDialogData>(session, project, 1, filter);
            }
            else
            {
                projectViewData = new SelectDatabaseUsersOrProjectGroupsDialogData();
            }

            // Only users allowed to log in and not disabled are offered.
            IList<DatabaseUser> databaseUsers = GetDatabaseUsers(session, false);
            projectViewData.DatabaseUsers = ViewDataServiceFactory.QueryViewDataCollection<SelectDatabaseUserViewData>(session, databaseUsers, 1, filter);

            projectViewData.Filter = filter.Select(f => f.ToXml()).ToList();

            return projectViewData;

        }

        private IList<DatabaseUser> GetDatabaseUsers(RiaSession session, bool includeDisabledUsers)
        {
            // The session's platform session must be an NHibernateSession; otherwise the as cast
            // gives null and the criteria call fails.
            NHibernate.ICriteria criteria = (session.PlatformSpecificSession as NHibernateSession).NHibernateISession.CreateCriteria(typeof(DatabaseUser));

            IList<DatabaseUser> users = criteria.List<DatabaseUser>();

            // When disabled users are excluded, the criteria list is read again and filtered in
            // memory to users with CanLogin true and IsDisabled false.
            if (!includeDisabledUsers)
            {
                users = (from DatabaseUser user in criteria.List<DatabaseUser>()
                         where user.CanLogin && !user.IsDisabled
                         select user).ToList<DatabaseUser>();
            }

            return users;
        }

        public ViewData QueryBrowserForSelectDatabaseUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Built directly rather than queried, so it has no root entity. Only the enabled
            // database users and the filters are set.
            SelectDatabaseUserDialogData dialogData = new SelectDatabaseUserDialogData();
            IList<DatabaseUser> databaseUsers = GetDatabaseUsers(session, false);
            dialogData.DatabaseUsers = ViewDataServiceFactory.QueryViewDataCollection<SelectDatabaseUserViewData>(session, databaseUsers, 1, filter);

            dialogData.Filter = filter.Select(f => f.ToXml()).ToList();
            return dialogData;
        }

        public ViewData QuerySelectDashBoardChartsOrDashBoardKPIsFromProjects(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Same organization resolution as QueryBrowserForSelectElementOrActivityFromProjects,
            // including the GetTopMostOrganization fallback and the climb to the topmost parent.
            bool notOwnerFound = false;
            IElement currentElement = session.GetContextOrDefault();
            Organization owningOrganization = currentElement as Organization;
            if (owningOrganization == null && currentElement is Project)
            {
                owningOrganization = ((Project)currentElement).ParentOrganization;
            }

            if (owningOrganization == null)
            {
                owningOrganization = GetTopMostOrganization(session);
            }

            if (owningOrganization == null)
            {
                throw new Exception("Current Organization could not be found.");
            }

            while (!notOwnerFound)
            {
                if (owningOrganization.ParentOrganization == null)
                {
                    notOwnerFound = true;
                }
                else
                {
                    owningOrganization = owningOrganization.ParentOrganization;
                }
            }

            var result = ViewDataServiceFactory.QueryViewData<SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogData>(session, owningOrganization, 1, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();

            EntityId entityIdToPreload;
            bool loadPreloadedEntityChildren;
            if (TryGetEntityIdToPreload(session, inputViewDatas, out entityIdToPreload, out loadPreloadedEntityChildren))
            {
                result.PreloadedEntityId = entityIdToPreload;

                // Expands the dashboard dialog's nested organization view, keeping
                // PreloadedEntityId on the outer dialog.
                QueryBrowser(session, result.SelectElementOrActivityFromProjectsOrgView, entityIdToPreload, filter, loadPreloadedEntityChildren);
            }

            return result;
        }

        public ViewData QueryOrganizationViewGroupBrowserAndPreloadFirstInput(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Organization-rooted view group browser. It preloads the first input's id without
            // loading children or recording PreloadedEntityId.
            var result = ViewDataServiceFactory.QueryViewData<SelectOrganizationViewGroupDialogData>(session, session.GetOrganization(), 1, filter);
            result.Filter = filter.Select(f => f.ToXml()).ToList();
            QueryBrowserInfoData firstInputViewData = inputViewDatas.FirstOrDefault() as QueryBrowserInfoData;
            if (firstInputViewData != null)
            {
                QueryBrowser(session, result, firstInputViewData.PreLoadedEntityId, filter, false);
            }

            return result;
        }
    }
}
