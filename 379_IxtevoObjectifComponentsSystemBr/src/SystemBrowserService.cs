/*
 * Answers system browser queries for a project by routing an operation id to one of two methods,
 * each building a SystemViewData through ViewDataServiceFactory. The last-expanded query also
 * restores the user's browser state. It reads the saved last-expanded package Uuid, walks that
 * element's owner chain up to the project, then replays the path downward. At each level it loads
 * lazy children before searching them, so the returned tree already contains the saved package.
 */
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserServices
{
    public class SystemBrowserService : IModelService
    {
        public ViewData ExecuteCommand(String operationId, RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnViewData = null;
            if (operationId == "QuerySystemBrowserForLastExpandedElement")
            {
                returnViewData = QuerySystemBrowserForLastExpandedElement(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySystemBrowserViewData")
            {
                returnViewData = QuerySystemBrowserViewData(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any id other than the two handled names fails here instead of returning null.
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }
            return returnViewData;
        }

        public ViewData QuerySystemBrowserForLastExpandedElement(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Project projectContext = contextEntity as Project;
            // A context that is not a Project yields null rather than an empty view data.
            if (projectContext == null)
                return null;

            SystemViewData inputSystemViewData = inputViewDatas.OfType<SystemViewData>().FirstOrDefault();
            // With no SystemViewData in the input, the instance id defaults to 0; it is copied
            // onto the result at the end.
            Int64 instanceId = inputSystemViewData == null ? 0 : inputSystemViewData.InstanceId;

            SystemViewData returnViewData = ViewDataServiceFactory.QueryViewData<SystemViewData>(session, projectContext, 1, filter);
            // The filters are stored on the result as XML strings.
            returnViewData.Filter = filter.Select(f => f.ToXml()).ToList<string>();

            ProjectUser projectUser = session.GetDatabaseUser().GetProjectUser(projectContext);
            // Expansion is restored only when settings exist, the user has a ProjectUser for this
            // project and a Uuid was saved.
            if (returnViewData.SystemBrowserSettings != null && projectUser != null && !string.IsNullOrEmpty(returnViewData.SystemBrowserSettings.LastExpandedPackageUuid))
            {
                // find the chain of elements from the last expanded package to the project where projectUser.Project is the root
                Stack<IElement> elementStack = new Stack<IElement>();
                // new Guid throws a FormatException if the saved string is not a valid Guid.
                IElement element = session.GetNHibernateSession().CreateCriteria<IElement>().Add(Restrictions.Eq("Uuid", new Guid(returnViewData.SystemBrowserSettings.LastExpandedPackageUuid))).List<IElement>().FirstOrDefault();
                // Elements that belong to another project's context are ignored.
                if (element != null && projectContext == element.GetElementContext())
                {
                    // For package P owned by Q owned by project root R, this pushes P then Q and
                    // stops at R, leaving Q on top.
                    while (element != null)
                    {
                        if (element.Id == projectUser.Project.Id)
                            break;
                        elementStack.Push(element);
                        element = element.Owner;
                    }

                    if (elementStack.Count > 0)
                    {
                        // Pop takes the element just below the root and finds its view data among
                        // the root's children.
                        ViewData currentViewData = BrowserService.FindViewDataInChildCollections(returnViewData, elementStack.Pop());
                        if (currentViewData != null)
                        {
                            // Enumerating a Stack goes from top to bottom without removing items,
                            // so this continues downward from the root toward the saved package.
                            foreach (IElement stackedElement in elementStack)
                            {
                                // Children are loaded first because they may not be loaded yet,
                                // and the search below needs them.
                                BrowserService.LoadLazyChildren(session, currentViewData, filter);
                                currentViewData = BrowserService.FindViewDataInChildCollections(currentViewData, stackedElement);
                                // If a level cannot be found, the remaining path is abandoned and
                                // the tree stays expanded only as far as it reached.
                                if (currentViewData == null)
                                    break;
                            }
                        }
                    }
                }
            }

            returnViewData.InstanceId = instanceId;
            return returnViewData;
        }

        public ViewData QuerySystemBrowserViewData(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Unlike the other query, this sets neither the filter strings nor the instance id and
            // restores no expansion.
            return ViewDataServiceFactory.QueryViewData<SystemViewData>(session, contextEntity, 1, filter);
        }
    }
}
