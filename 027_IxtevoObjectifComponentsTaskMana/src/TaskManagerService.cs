/*
 * Maps string operation ids to task-configuration operations and runs them against the session.
 * These operations list or load configurations and send a state-machine event to elements derived
 * from a configuration's context element. They also run a configured task on demand through
 * another model service and forward dialog and template queries. The methods share no fields; each
 * reads what it needs from the session, the context entity and the first input view data.
 * SendEvents relies on the static GetConfiguration to pull the event name and hierarchy flag out
 * of the configuration's XML before choosing targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using NHibernate.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerServices
{
    public class TaskManagerService : IModelService
    {
        #region IModelService Members

        /// <summary>
        /// Operation ids are matched exactly and case-sensitively. An id not listed throws instead
        /// of returning null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (operationId == "QueryTaskConfigurations")
            {
                return QueryTaskConfigurations(session, contextEntity, inputViewDatas, filter);
            } 
            else if (operationId == "QueryTaskConfiguration")
            {
                return QueryTaskConfiguration(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SendEvents")
            {
                return SendEvents(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ExecuteTaskOnDemand")
            {
                return ExecuteTaskOnDemand(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySelectContextElementDialog")
            {
                return QuerySelectContextElementDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryAvailableGeneratedDocumentTemplateList")
            {
                return QueryAvailableGeneratedDocumentTemplateList(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }
        }

        public ViewData QueryTaskConfigurations(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var result = new ObjectifTaskConfigurationsViewData();

            // The criteria gets no restriction, so the list holds every stored task configuration.
            var query = session.GetNHibernateSession().CreateCriteria<ObjectifTaskConfiguration>();

            var dataSource = query.List<ObjectifTaskConfiguration>();

            result.ObjectifTaskConfigurations = ViewDataServiceFactory.QueryViewDataCollection<ObjectifTaskConfigurationViewData>(session, dataSource, 32767);
            return result;
        }

        public ViewData QueryTaskConfiguration(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input view data is read. A missing item, an item of another type, or
            // one without an EntityId yields null.
            var viewData = inputViewDatas.FirstOrDefault() as ObjectifTaskConfigurationViewData;

            if (viewData == null || viewData.EntityId == null)
            {
                return null;
            }
            // The as cast turns an entity of another type into null, which is handled like a
            // missing entity.
            var dataSource = EntityService.QueryEntity(session, viewData.EntityId) as ObjectifTaskConfiguration;

            if (dataSource == null)
            {
                return null;
            }

            var result = ViewDataServiceFactory.QueryViewData<ObjectifTaskConfigurationViewData>(session, dataSource, 0);
            return result;
        }

        public ViewData SendEvents(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var objectifTaskConfiguration = contextEntity as ObjectifTaskConfiguration;
            // The null-conditional chain leaves project null when the configuration or its context
            // element is missing, so the single check below covers all three cases.
            Project project = objectifTaskConfiguration?.ContextElement?.GetProject(session);

            if (objectifTaskConfiguration == null || project == null || objectifTaskConfiguration.ContextElement == null)
            {
                return null;
            }

            // Read config settings
            bool sendEventToAllElementsInHierarchy = false;
            string eventName;

            // A false return covers unparsable XML, a wrong root element and an empty event name.
            // In each of those cases no event is sent.
            if (!GetConfiguration(objectifTaskConfiguration.ExtendedTaskConfigurationAsXml, out sendEventToAllElementsInHierarchy, out eventName))
            {
                return null;
            }

            if (string.IsNullOrEmpty(eventName))
            {
                return null;
            }

            // Starts empty; exactly one branch below replaces it.
            IEnumerable<IElement> targetElements = Enumerable.Empty<IElement>();
            // The order of target selection is: a QueryInstance context, then a HierarchicalQuery
            // context, then the Hierarchical flag, then the context element alone. The flag
            // therefore only matters when the context element is not a query.
            var queryInstance = objectifTaskConfiguration.ContextElement as QueryInstance;
            if (queryInstance != null)
            {
                // Execute with query instance: run the query and send the event to the result elements
                var queryGridService = new QueryGridService();
                var queryResultViewData = queryGridService.Query(session, queryInstance, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as QueryGridViewData;
                // Select is lazy, so each row's entity is loaded only while the loop below
                // iterates.
                targetElements = queryResultViewData.Rows.Items.Select(row => EntityService.QueryEntity<IElement>(session, row.EntityId));
            }
            else
            {
                var hierarchicalQuery = objectifTaskConfiguration.ContextElement as HierarchicalQuery;
                if (hierarchicalQuery != null)
                {
                    // Execute with hierarchical query: run the query and send the event to the result elements
                    var queryGridService = new HierarchicalQueryGridService();
                    var queryResultViewData = queryGridService.Query(session, hierarchicalQuery, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as HierarchicalQueryGridViewData;
                    targetElements = queryResultViewData.Rows.Items.Select(row => EntityService.QueryEntity<IElement>(session, row.EntityId));
                }
                else if (sendEventToAllElementsInHierarchy)
                {
                    // Execute with other element types: run the event on the element and, if needed, get also all its children
                    targetElements = objectifTaskConfiguration.ContextElement.WithChildren(elem => elem.OwnedElements);
                }
                else
                {
                    // Without the Hierarchical flag, only the context element itself receives the
                    // event.
                    targetElements = new List<IElement>() { objectifTaskConfiguration.ContextElement };
                }
            }

            // Elements inside a pattern are filtered out and never receive the event.
            var elementsToRunEventOn = targetElements.Where(elem => !elem.IsInPattern());
            foreach (var elem in elementsToRunEventOn)
            {
                // The event name is applied to each remaining element one at a time, in
                // enumeration order.
                StateHandler.ChangeState(session, elem, eventName);
            }

            // Returns null on success as well, so callers cannot tell from the result whether any
            // event was sent.
            return null;
        }

        /// <summary>
        /// Parses the task's extended XML. For example, a root ObjectifTaskConfiguration holding an
        /// Event element with Name="Approve" and Hierarchical="true" sets eventName to "Approve",
        /// sets the flag to true and returns true.
        /// </summary>
        public static bool GetConfiguration(string configurationString, out bool sendEventToAllElementsInHierarchy, out string eventName)
        {
            // The out values are set first, so every false return leaves the flag false and the
            // name empty.
            sendEventToAllElementsInHierarchy = false;
            eventName = string.Empty;

            try
            {
                XDocument xmlDoc = null;
                try
                {
                    // A null or malformed configuration string throws here, and the inner catch
                    // turns that into false.
                    xmlDoc = XDocument.Load(new System.Xml.XmlTextReader(new System.IO.StringReader(configurationString)));
                }
                catch (Exception)
                {
                    return false;
                }

                // The root element name must match exactly; any other root gives false.
                if (xmlDoc.Root == null || xmlDoc.Root.Name != "ObjectifTaskConfiguration")
                {
                    return false;
                }

                // Any exception raised while reading the Event element's attributes is caught by
                // the outer handler and yields false.
                var configurationElement = xmlDoc.Root.Element("Event");
                eventName = XmlReaderService.GetStringAttributeValue(configurationElement, "Name");
                sendEventToAllElementsInHierarchy = XmlReaderService.GetBoolAttributeValue(configurationElement, "Hierarchical");

                // The result is true only when a non-empty event name was read.
                return !string.IsNullOrEmpty(eventName);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public ViewData ExecuteTaskOnDemand(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            //return null viewdata since this is async call only.

            var config = contextEntity as ObjectifTaskConfiguration;
            if (config == null)
            {
                return null;
            }

            // The configuration is copied into a data object that carries entity ids instead of
            // entities. A missing organization, project, context element or extension becomes a
            // null id.
            ObjectifTaskConfigurationData configData = new ObjectifTaskConfigurationData()
            {
                ObjectifTaskConfigurationId = EntityService.GetEntityId(session, config),
                TaskTypeFullName = config.TaskTypeFullName,
                Name = config.Name,
                ExtendedTaskConfigurationAsXml = config.ExtendedTaskConfigurationAsXml,
                OrganizationId = config.Organization != null ? EntityService.GetEntityId(session, config.Organization) : null,
                ProjectId = config.Project != null ? EntityService.GetEntityId(session, config.Project) : null,
                ContextElementId = config.ContextElement != null ? EntityService.GetEntityId(session, config.ContextElement) : null,
                ExecutedExtensionId = config.ExecutedExtension != null ? EntityService.GetEntityId(session, config.ExecutedExtension) : null,
            };

            IObjectifTask objectifTask;
            
            // A null task type name is replaced by an empty string. A type name the factory does
            // not resolve leaves the configuration untouched and returns null.
            if (ObjectifTaskFactory.TryGetObjectifTask(config.TaskTypeFullName ?? String.Empty, out objectifTask))
            {
                var baseTask = objectifTask as ObjectifTaskBase;
                // Only tasks derived from ObjectifTaskBase are executed, since that base supplies
                // the target service, the operation and the inputs.
                if (baseTask != null)
                {
                    // The task derives the context element id and the input view datas from the
                    // copied configuration data, not from the live entity.
                    var contextElementEntity = EntityService.QueryEntity(session, baseTask.GetContextElementId(configData));
                    var inputViewDatasFromBaseTask = baseTask.GetInputViewDatas(configData);

                    // Update the timestamp
                    config.LastExecution = DateTime.Now;
                    // The error log is cleared before the command runs. If the command throws, the
                    // save below is not reached in this method.
                    config.ErrorLog = String.Empty;

                    // The ViewData returned by the delegated command is discarded.
                    ModelServiceFactory.ExecuteCommand(
                        session,
                        baseTask.Service,
                        baseTask.ServiceOperation,
                        contextElementEntity,
                        inputViewDatasFromBaseTask,
                        Enumerable.Empty<Filter>());

                    // The save runs after the command, so the new timestamp and cleared error log
                    // are stored together once the command returns.
                    session.SaveOrUpdate(config);
                }
            }

            return null;
        }

        public ViewData QuerySelectContextElementDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Select context element dialog may be called from a project, 
            // or a task configuration that has been created in project context
            var project = contextEntity is ObjectifTaskConfiguration
                ? ((ObjectifTaskConfiguration)contextEntity).Project
                : contextEntity as Project;
            if (project == null)
            {
                return null;
            }

            var viewdata = inputViewDatas.FirstOrDefault() as ObjectifTaskConfigurationDialogData;
            if (viewdata == null)
            {
                return null;
            }

            IObjectifTask objectifTask;

            if (ObjectifTaskFactory.TryGetObjectifTask(viewdata.TaskTypeFullName ?? string.Empty, out objectifTask))
            {
                var baseTask = objectifTask as ObjectifTaskBase;
                // Only tasks that opt into the simple dialog are forwarded; all others return
                // null.
                if (baseTask != null && baseTask.UseSimpleDialogForSelectContextElement)
                {
                    // The project replaces the original context entity, while the caller's input
                    // view datas and filter are passed through unchanged.
                    return ModelServiceFactory.ExecuteCommand(
                        session, 
                        baseTask.ServiceIdForSelectContextElement,
                        baseTask.OperationIdForSelectContextElement,
                        project ,
                        inputViewDatas,
                        filter);
                }
            }

            return null;
        }

        public ViewData QueryAvailableGeneratedDocumentTemplateList(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var viewData = inputViewDatas.FirstOrDefault() as ObjectifTaskConfigurationDialogData;
            if (viewData == null)
            {
                // Unlike the other operations, wrong input here throws instead of returning null.
                throw new ArgumentException("inputViewData must be of type ObjectifTaskConfigurationDialogData");
            }

            return GetAvailableGeneratedDocumentTemplateList(session, viewData.ContextElementId);
        }

        public static TaskAvailableGeneratedDocumentTemplatesListViewData GetAvailableGeneratedDocumentTemplateList(RiaSession session, EntityId contextElementId)
        {
            object dataSource = null;

            // A null context element id leaves dataSource null, and that null is still passed on
            // to the view data query.
            if (contextElementId != null)
            {
                dataSource = EntityService.QueryEntity(
                    session,
                    contextElementId);
            }

            return ViewDataServiceFactory.QueryViewData<TaskAvailableGeneratedDocumentTemplatesListViewData>(
                    session, 
                    dataSource, 
                    0);
        }
        #endregion
    }
}
