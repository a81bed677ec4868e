/*
 * Routes string operation ids from a generic model-service entry point to handlers that either run
 * a configured AI assistant on an element or list what a stereotype offers for assistant setup.
 * The run-style handlers share one path. They read a ConfigurableAiAssistant id from the input
 * view data and load that configuration entity. They resolve the assistant implementation from its
 * stored type name through AiAssistantFactory and call InitializeAiAssistant before querying,
 * processing prompts or processing a result. The listing handlers fill one
 * AvailableAiAssistantsAndExtensionSchemasViewData through separate queries against the context
 * stereotype and the session's project. The only shared state is a static logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.Extensions;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions;
using log4net;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices
{
    /// <summary>
    /// Service whose public handlers all take the same session, context entity, input view data and
    /// filter parameters, so that ExecuteCommand can forward any of them unchanged.
    /// </summary>
    public class ConfigurableAiAssistantService : IModelService
    {
        #region QueryAssistant

        /// <summary>
        /// Executes an configurable ai assistant with configuration from given input view data.
        /// </summary>
        /// <param name="session">Session to run against.</param>
        /// <param name="contextEntity">Entity the ai assistant is run on.</param>
        /// <param name="inputViewDatas">Input view data for execution.</param>
        /// <param name="filter">Filter.</param>
        /// <returns>Result of ai assistant execution.</returns>
        public ViewData QueryAssistant(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The null check comes first so the error names the argument instead of surfacing from
            // the element cast below.
            if (contextEntity is null)
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }

            // The IElement form is used only for stereotype validation; the original contextEntity
            // object is what gets passed to the assistant.
            if (!contextEntity.TryCastToIElement(out var targetElement))
            {
                throw new ArgumentException($"{contextEntity} must be Element.", nameof(contextEntity));
            }

            // The configuration id is taken from the first EntityContextViewData's EntityId, and
            // only if that yields null from the first AiAssistantPaneViewData. A null
            // inputViewDatas yields null through the null-conditional operators and ends in the
            // exception below.
            var configurableAiAssistantId = inputViewDatas?.OfType<EntityContextViewData>().FirstOrDefault()?.EntityId;
            if (configurableAiAssistantId == null)
            {
                configurableAiAssistantId = inputViewDatas?.OfType<AiAssistantPaneViewData>().FirstOrDefault()?.ConfigurableAiAssistantId;
            }

            if (configurableAiAssistantId == null)
            {
                throw new ArgumentException("InputViewDatas does not contain a viewData für the ai assistant configuration.");
            }

            // A configuration that cannot be loaded is reported as a MultiUserException of kind
            // EntityVersionConflict rather than as an argument error.
            var configurableAssistantConfiguration = EntityService
                .QueryEntity<ConfigurableAiAssistant>(session, configurableAiAssistantId);
            if (configurableAssistantConfiguration == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict,
                    "ConfigurableAssistantConfiguration not found");
            }

            // The assistant implementation is looked up by the type full name stored on the
            // configuration entity, so a renamed or unregistered type fails here with that name in
            // the message.
            if (!AiAssistantFactory.TryGetConfigurableAssistant(
                configurableAssistantConfiguration.ConfigurableAiAssistantTypeFullName,
                out var configurableAssistant))
            {
                throw new Exception(
                    $"ConfigurableAssistant {configurableAssistantConfiguration.ConfigurableAiAssistantTypeFullName} not found.");
            }

            // Validation runs before InitializeAiAssistant, so an incompatible element throws
            // before the assistant is set up with the session and configuration.
            ValidateContextElement(targetElement, configurableAssistantConfiguration);

            // The assistant must be initialized with this session and configuration before
            // QueryAiAssistantPaneViewData is called on it.
            configurableAssistant.InitializeAiAssistant(session, configurableAssistantConfiguration);

            var resultViewData =
                configurableAssistant.QueryAiAssistantPaneViewData(contextEntity);
            // The pane's InstanceId is copied onto the result so it matches the requesting pane.
            // When the id came only from an EntityContextViewData and no pane view data is
            // present, the InstanceId becomes 0.
            resultViewData.InstanceId = inputViewDatas?.OfType<AiAssistantPaneViewData>().FirstOrDefault()
                ?.InstanceId ?? 0;
            return resultViewData;
        }

        /// <summary>
        /// Accepts the element when the configuration's hierarchical super-stereotype id is a
        /// case-insensitive prefix of the element's. For example, a configured "ab" accepts an
        /// element with "ABcd", but "abd" rejects it. Otherwise it logs the mismatch and throws.
        /// </summary>
        private void ValidateContextElement(
            IElement contextElement,
            ConfigurableAiAssistant configurableAssistantConfiguration)
        {
            if (contextElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(
                configurableAssistantConfiguration.ContextElementStereoType.HierarchicalSuperStereotypeId,
                StringComparison.OrdinalIgnoreCase))
            {
                // Context could be retrieved and is of expected type
                return;
            }

            // Logs both stereotype names alongside the assistant and element names, which the
            // thrown message does not carry.
            _logger.ErrorFormat("AI Assistant '{0}' cannot be executed for element '{1}': element's stereotype '{2}' is incompatible with the required context stereotype '{3}'.",
                configurableAssistantConfiguration.Name,
                contextElement.Name, contextElement.StereoType.Name, configurableAssistantConfiguration.ContextElementStereoType.Name);
            // The message is a pipe-separated string: a _MESSAGE_ marker, a key, then the
            // assistant name and the element name as arguments.
            throw new InvalidOperationException(
                $"_MESSAGE_|ConfigurableAiAssistantService_Validation_AiAssistantNotValidForElement|{configurableAssistantConfiguration.Name}|{contextElement.Name}"
            );
        }
        #endregion

        #region ExecuteCommand
        /// <summary>
        /// Matches operationId by exact, case-sensitive string comparison. Any id not listed
        /// throws, so a new handler needs its own branch here.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "QueryAssistant")
            {
                // execute assistant
                result = QueryAssistant(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ProcessPrompts")
            {
                // handle prompts
                result = ProcessPrompts(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryAvailableAssistantsAndExtensionSchemas")
            {
                // Shares its implementation with the ForTargetStereotype operation below; the two
                // differ only in whether artifact parent types are computed.
                result = QueryAvailableAssistantsAndExtensionSchemas(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveAiGeneratedItems")
            {
                // save generated items
                result = SaveAiGeneratedItems(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryAvailableAssistantsByStereotype")
            {
                // query assistants by stereotype
                result = QueryAvailableAssistantsByStereotype(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryAvailableAssistantsAndExtensionSchemasForTargetStereotype")
            {
                // Target-stereotype variant: unlike the context variant, it fills artifact parent
                // types for artifact stereotypes.
                result = QueryAvailableAssistantsAndExtensionSchemasForTargetStereotype(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }
        #endregion

        #region ProcessPrompts
        /// <summary>
        /// Processes prompts held in the first AiAssistantPaneViewData. That same view data
        /// supplies the configuration id and is handed to the assistant. Unlike QueryAssistant, it
        /// does not check the element's stereotype against the configuration.
        /// </summary>
        public ViewData ProcessPrompts(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (null == contextEntity)
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }

            // The cast result is checked for null, so a non-element context ends in the exception
            // below rather than a later null dereference.
            IElement context = contextEntity.CastToIElement();

            if (context == null)
            {
                throw new Exception("Context must be of type IElement");
            }

            // The element must resolve to a context in this session, or the call fails before any
            // configuration lookup.
            var elementContext = context.GetElementContext(session);
            if (elementContext == null)
            {
                throw new Exception("Context cannot be found");
            }

            AiAssistantPaneViewData resultViewData = inputViewDatas.OfType<AiAssistantPaneViewData>().FirstOrDefault();

            if (null == resultViewData)
            {
                throw new ArgumentException("InputViewDatas does not contain AiAssistantPaneViewData.");
            }

            var configurableAssistantConfiguration = EntityService
                .QueryEntity<ConfigurableAiAssistant>(session, resultViewData.ConfigurableAiAssistantId);
            if (configurableAssistantConfiguration == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict,
                    "ConfigurableAssistantConfiguration not found");
            }

            if (!AiAssistantFactory.TryGetConfigurableAssistant(configurableAssistantConfiguration.ConfigurableAiAssistantTypeFullName, out var configurableAssistant))
            {
                throw new Exception($"ConfigurableAssistant {configurableAssistantConfiguration.ConfigurableAiAssistantTypeFullName} not found.");
            }

            // Initialization with the session and configuration must precede ProcessPrompts on the
            // same assistant instance.
            configurableAssistant.InitializeAiAssistant(session, configurableAssistantConfiguration);
            return configurableAssistant.ProcessPrompts(contextEntity, resultViewData);
        }
        #endregion

        #region QueryAvailableAssistantsAndExtensionSchemas
        /// <summary>
        /// Queries all available AI assistants and extension schemas for a given context
        /// </summary>
        /// <param name="session">The session</param>
        /// <param name="contextEntity">The context entity (must be a stereotype)</param>
        /// <param name="inputViewDatas">Input view datas</param>
        /// <param name="filter">Filter criteria</param>
        /// <returns>ViewData containing available AI assistants and extension schemas</returns>
        public ViewData QueryAvailableAssistantsAndExtensionSchemas(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // With queryForContextStereotype true, the artifact parent type list is always
            // returned empty.
            return InternalQueryAvailableAssistantsAndExtensionSchemas(session, contextEntity, inputViewDatas, queryForContextStereotype: true);
        }

        public ViewData QueryAvailableAssistantsAndExtensionSchemasForTargetStereotype(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return InternalQueryAvailableAssistantsAndExtensionSchemas(session, contextEntity, inputViewDatas, queryForContextStereotype: false);
        }

        /// <summary>
        /// Requires the context entity to be a stereotype and the session context to be a Project.
        /// It then fills one result view data through four queries, each of which writes a
        /// different property.
        /// </summary>
        private ViewData InternalQueryAvailableAssistantsAndExtensionSchemas(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, bool queryForContextStereotype)
        {
            if (!(contextEntity is IStereoType contextStereoType))
            {
                throw new ArgumentException("ContextEntity is not a a stereotype.");
            }

            if (!(session.GetContextOrDefault() is Project contextProject))
            {
                throw new Exception("Execution context must be project.");
            }

            // GetObjectifType can return null for a stereotype just created, so this type name may
            // be null as well.
            var resultViewData = new AvailableAiAssistantsAndExtensionSchemasViewData
            {
                ContextEntityOrWrapperTypeFullName = contextStereoType.GetObjectifType(),
            };
            QueryAvailableAiAssistants(session, resultViewData, contextStereoType);
            QueryAvailableExtensionSchemas(session, resultViewData, contextProject, contextStereoType);
            QueryAvailableProperties(session, resultViewData, contextProject, contextStereoType);
            QueryAvailableParentTypes(session, resultViewData, contextProject, contextStereoType, queryForContextStereotype);
            return resultViewData;
        }

        /// <summary>
        /// Query available AI assistants for the given context
        /// </summary>
        private void QueryAvailableAiAssistants(
            RiaSession session,
            AvailableAiAssistantsAndExtensionSchemasViewData resultViewData, 
            IStereoType stereoType)
        {
            var commands = stereoType.GetAvailableAiAssistants(session);
            // Converts the stereotype's assistant list into a view data collection with an empty
            // filter list, so nothing is filtered out.
            resultViewData.AvailableAiAssistants = ViewDataServiceFactory.QueryViewDataCollection<AvailableAiAssistantViewData>(session, commands, 0, new List<Filter>());
        }

        /// <summary>
        /// Query available extension schemas for the given context
        /// </summary>
        private void QueryAvailableExtensionSchemas(
            RiaSession session,
            AvailableAiAssistantsAndExtensionSchemasViewData resultViewData,
            Project contextProject,
            IStereoType stereoType)
        {
            // Extension schemas depend on the project as well as the stereotype, unlike the
            // assistant list above.
            var schemas = stereoType.QueryAvailableExtensionSchemas(session, contextProject);
            resultViewData.AvailableExtensionSchemas = ViewDataServiceFactory.QueryViewDataCollection<AvailableExtensionSchemaViewData>(session, schemas, 0, new List<Filter>());
        }

        /// <summary>
        /// Query available stereotype properties for the given context
        /// </summary>
        private void QueryAvailableProperties(
            RiaSession session, 
            AvailableAiAssistantsAndExtensionSchemasViewData resultViewData, 
            Project contextProject, 
            IStereoType stereoType)
        {
            // The result goes into AvailableDescriptionProperties.
            var properties = stereoType.QueryAvailableProperties(session, contextProject);
            resultViewData.AvailableDescriptionProperties = ViewDataServiceFactory.QueryViewDataCollection<AvailablePropertyViewData>(session, properties, 0, new List<Filter>());
        }

        /// <summary>
        /// Query available owner stereotype properties for the given context
        /// </summary>
        private void QueryAvailableOwnerProperties(
            RiaSession session,
            AvailableAiAssistantsAndExtensionSchemasViewData resultViewData, 
            Project contextProject, 
            IStereoType stereoType)
        {
            // Works like the method above but fills AvailableOwnerProperties from the stereotype's
            // owner properties in the project.
            var ownerProperties = stereoType.QueryAvailableOwnerProperties(session, contextProject);
            resultViewData.AvailableOwnerProperties = ViewDataServiceFactory.QueryViewDataCollection<AvailableOwnerPropertyViewData>(session, ownerProperties, 0, new List<Filter>());
        }

        /// <summary>
        /// Query available artifact parent types for the given context stereotype
        /// </summary>
        private void QueryAvailableParentTypes(
            RiaSession session,
            AvailableAiAssistantsAndExtensionSchemasViewData resultViewData, 
            Project contextProject, 
            IStereoType contextStereoType,
            bool queryForContextStereotype)
        {
            // Starts empty so that every return path assigns a collection, empty if nothing
            // applies, instead of leaving the property unset.
            IList<ArtifactParentTypeInfo> artifactParentTypes = new List<ArtifactParentTypeInfo>();

            // In context-stereotype mode, parent types are not computed and an empty collection is
            // returned.
            if(queryForContextStereotype) {
                resultViewData.AvailableArtifactParentTypes = ViewDataServiceFactory.QueryViewDataCollection<ArtifactParentTypeData>(session, artifactParentTypes, 0, new List<Filter>());    
                return;
            }

            var typeInfo = contextStereoType.GetObjectifType();
            if (typeInfo == null) { //happens if a new Stereotype is created on the same screen , update overview data with "None"
                resultViewData.AvailableArtifactParentTypes = ViewDataServiceFactory.QueryViewDataCollection<ArtifactParentTypeData>(session, artifactParentTypes, 0, new List<Filter>());   
                return;
            }

            // Parent types come only from stereotypes whose Objectif type name equals Artifact's
            // full name. For example, an artifact stereotype gets its stereotype aggregations,
            // while any other type gets the empty list.
            bool isArtifact = typeInfo == typeof(Artifact).FullName;  
            if(isArtifact){         
                artifactParentTypes = contextStereoType.GetAvailableStereoTypeAggregations();
            }

            resultViewData.AvailableArtifactParentTypes = ViewDataServiceFactory.QueryViewDataCollection<ArtifactParentTypeData>(session, artifactParentTypes, 0, new List<Filter>());    
        }
        #endregion

        #region SaveAiGeneratedItems
        /// <summary>
        /// Saves generated items by calling the assistant's ProcessResult. If contextEntity is
        /// null, the entity is reloaded from the data transfer view data's EntityId, but only when
        /// its ViewDataId is valid.
        /// </summary>
        public ViewData SaveAiGeneratedItems(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // query input data for required data, create assistant instance, run ProcessResult on it
            IAiAssistantDataTransferViewData dataTransferViewData = inputViewDatas.OfType<IAiAssistantDataTransferViewData>().FirstOrDefault();

            if (contextEntity == null)
            {
                // The null-conditional chain treats a missing view data or a missing ViewDataId as
                // not valid, so no lookup happens and the null check below throws.
                if (dataTransferViewData?.ViewDataId?.IsValid ?? false)
                {
                    contextEntity = EntityService.QueryEntity(session, dataTransferViewData.EntityId);
                }

                if (contextEntity == null)
                {
                    throw new ArgumentNullException(nameof(contextEntity));
                }
            }

            // This check follows the reload attempt, which already tolerates a null view data, so
            // a null context is reported first when both are missing.
            if (null == dataTransferViewData)
            {
                throw new ArgumentException("InputViewDatas does not contain IAiAssistantDataTransferViewData.");
            }

            IElement context = contextEntity.CastToIElement();

            if (context == null)
            {
                throw new Exception("Context must be of type IElement");
            }

            // The element must resolve to a context in this session before the configuration is
            // looked up.
            var elementContext = context.GetElementContext(session);
            if (elementContext == null)
            {
                throw new Exception("Context cannot be found");
            }

            var configurableAssistantConfiguration = EntityService
                .QueryEntity<ConfigurableAiAssistant>(session, dataTransferViewData.ConfigurableAiAssistantId);
            if (configurableAssistantConfiguration == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict,
                    "ConfigurableAssistantConfiguration not found");
            }

            if (!AiAssistantFactory.TryGetConfigurableAssistant(
                configurableAssistantConfiguration.ConfigurableAiAssistantTypeFullName,
                out var configurableAssistant))
            {
                throw new Exception(
                    $"ConfigurableAssistant {configurableAssistantConfiguration.ConfigurableAiAssistantTypeFullName} not found.");
            }

            // As in the other handlers, initialization must come before ProcessResult on the same
            // instance.
            configurableAssistant.InitializeAiAssistant(session, configurableAssistantConfiguration);

            return configurableAssistant.ProcessResult(contextEntity, dataTransferViewData);
        }
        #endregion
        /// <summary>
        /// Returns, for each SimpleElementViewData in the input, the element paired with the
        /// assistants configured for its stereotype chain in its project. Elements without any
        /// assistants are left out.
        /// </summary>
        public ViewData QueryAvailableAssistantsByStereotype(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // read all assistants for the given elements in their project context
            var result = new ElementsWithConfigurableAiAssistantsViewData();
            // Caches assistant lists per stereotype id for this call only. The key is the
            // stereotype id alone, so the project of the first element with a given stereotype
            // decides the list reused for later elements of that stereotype.
            var typeToAssistants = new Dictionary<long, IList<ConfigurableAiAssistant>>();
            var resultList = new List<ElementWithConfigurableAiAssistantsViewData>();
            
            foreach (var inputViewData in inputViewDatas.OfType<SimpleElementViewData>())
            {
                var element = EntityService.QueryEntity<IElement>(session, inputViewData.EntityId);
                // Ids that no longer load an element are skipped without error.
                if (element == null) continue;
                if (!typeToAssistants.TryGetValue(element.StereoType.Id, out var assistants))
                {
                    // Elements without a Project context are skipped and nothing is cached for
                    // them, so a later element with the same stereotype queries again.
                    if (!(session.GetContextOrDefault(element) is Project project)) continue;
                    assistants = QueryGetAiAssistants(session, project, element.StereoType).ToList();
                    typeToAssistants[element.StereoType.Id] = assistants;
                }
 
                var queryExtensionsViewData = QueryElementWithConfigurableAiAssistants(session, element, assistants);
                // Only elements with at least one assistant are added; a null result means the
                // assistant list was empty.
                if (queryExtensionsViewData != null && queryExtensionsViewData.ElementConfigurableAiAssistantsView.Items.Count > 0)
                {
                    resultList.Add(queryExtensionsViewData);
                }
            }

            result.ElementWithConfigurableAiAssistantsView =
                new ViewDataCollection<ElementWithConfigurableAiAssistantsViewData>(resultList);
            return result;
        }

        /// <summary>
        /// Returns null for an empty assistant list so that no element view data is queried.
        /// Otherwise it builds the element's view data and attaches one view data per assistant, in
        /// list order.
        /// </summary>
        private ElementWithConfigurableAiAssistantsViewData QueryElementWithConfigurableAiAssistants(RiaSession session, IElement element, IList<ConfigurableAiAssistant> extensions)
        {
            if (extensions.Count == 0) return null;
            var result = ViewDataServiceFactory
                .QueryViewData<ElementWithConfigurableAiAssistantsViewData>(session, element, 0);
            result.ElementConfigurableAiAssistantsView =
                new ViewDataCollection<ElementConfigurableAiAssistantsViewData>(extensions
                    .Select(ext =>
                    {
                        var extensionSchemaViewData = ViewDataServiceFactory
                            .QueryViewData<ElementConfigurableAiAssistantsViewData>(session, ext, 0);
                        return extensionSchemaViewData;
                    }).ToList());
            return result;
        }

        /// <summary>
        /// Finds configurations whose context stereotype is the given stereotype or any of its
        /// ancestors, and whose HierarchicalOwnerId begins with the context's. For example,
        /// stereotype S with super T, whose own super is U, yields three equality terms joined by
        /// OR.
        /// </summary>
        private IEnumerable<ConfigurableAiAssistant> QueryGetAiAssistants(RiaSession session, IElement context, IStereoType contextStereoType)
        {
            var result = new List<ConfigurableAiAssistant>();
            // A null context returns an empty list without running a query.
            if (context == null) return result;
            var disjunction = Restrictions.Disjunction();
            disjunction.Add(Restrictions.Eq("ContextElementStereoType.Id", contextStereoType.Id));
            // Walks SuperStereotype links until null, adding one OR term per ancestor, so
            // assistants configured on a more general stereotype also match.
            for (var stereoType = contextStereoType.SuperStereotype; stereoType != null; stereoType = stereoType.SuperStereotype)
            {
                disjunction.Add(Restrictions.Eq("ContextElementStereoType.Id", stereoType.Id));
            }
            // The owner restriction is a SQL LIKE on the context's HierarchicalOwnerId followed by
            // "%", which matches configurations owned by that context or anything below it in the
            // owner hierarchy.
            var query = session.GetNHibernateSession().CreateCriteria(typeof(ConfigurableAiAssistant))
                .Add(disjunction)
                .Add(Restrictions.Like("HierarchicalOwnerId", context.HierarchicalOwnerId + "%"));
            return query.List<ConfigurableAiAssistant>();
        }
        
        /// <summary>
        /// One static logger is shared by all instances; ValidateContextElement logs through it
        /// before throwing.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ConfigurableAiAssistantService));
    }
}
