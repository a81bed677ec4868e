/*
 * Serves a JSON-schema-driven model API through one command entry point, where ExecuteCommand
 * routes an operation id to a schema query, a schema mutation or a query-data call. Each handler
 * takes a JsonSchemaApiViewData from the first input view data. The two schema handlers load the
 * schema either inline from Query or from an ExtensionSchema element located by QueryPath, and all
 * three parse the Variables JSON after upper-casing the first letter of each top-level key. Most
 * failures come back as a ResultViewData with BooleanResult false and an HTTP-style status code in
 * LongResult, while success carries the JSON or a message in StringResult. A mutation applies the
 * variables to an entity looked up by its id, flushes the session, then runs post-deserialization
 * processing and validation on the created and updated entities.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.QueryDataServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Newtonsoft.Json;
    using NHibernate;

    public class JsonSchemaApiService : IModelService
    {
        /// <summary>
        /// Operation ids are matched exactly and case-sensitively; an unknown id throws instead of
        /// returning an error result.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "QueryByJsonSchema")
            {
                result = QueryByJsonSchema(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "MutateByJsonSchema")
            {
                result = MutateByJsonSchema(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryDataByJsonSchema")
            {
                result = QueryDataByJsonSchema(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Returns null, with no error result, when the context entity is not an IElement, and
        /// throws when the first input view data is missing or of another type.
        /// </summary>
        public ViewData QueryByJsonSchema(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is IElement contextElement))
            {
                return null;
            }

            if (!(inputViewDatas.FirstOrDefault() is JsonSchemaApiViewData viewData))
            {
                throw new ArgumentException($"InputViewData must be present and must be of type '{nameof(JsonSchemaApiViewData)}'", nameof(inputViewDatas));
            }

            var jsonSchema = GetJsonSchemaFromRequest(session, viewData);
            if (!VerifyJsonSchemaFromRequest(viewData, jsonSchema, out var errorResult))
            {
                return errorResult;
            }

            Type entityOrWrapperType;
            IStereoType stereoType;

            try
            {
                // Reading, both validations and resolving the target type and stereotype share one
                // try, so any exception among them becomes a 400 carrying its message before any
                // entity is queried.
                var schemaReader = new JsonSchemaV7Reader();
                schemaReader.ReadSchema(jsonSchema);

                var schemaValidator = new JsonSchemaValidator(schemaReader);
                schemaValidator.ValidateEntityType(null);
                schemaValidator.ValidateStereoTypeHierarchy(null);

                entityOrWrapperType = schemaReader.GetTargetEntityOrWrapperTypeOfJsonSchema();
                stereoType = schemaReader.GetTargetStereoTypeOfJsonSchema(session, entityOrWrapperType);
            }
            catch (Exception ex)
            {
                return CreateApiErrorResult("Json Schema is invalid. " + ex.Message, 400);
            }

            List<object> entities;
            try
            {
                // Only NotSupportedException, raised when the variables cannot be parsed, maps to
                // 400; any other exception from the query propagates to the caller.
                entities = GetElementsByFilter(session, contextElement, viewData.Variables, entityOrWrapperType, stereoType);
            }
            catch (NotSupportedException nsEx)
            {
                return CreateApiErrorResult(nsEx.Message, 400);
            }

            if (entities == null || !entities.Any())
            {
                // No matching entity yields a 404 whose message is null.
                return CreateApiErrorResult(null, 404);
            }

            // The serializer receives the entity list together with the schema text, and its
            // output becomes the StringResult.
            var serializer = JsonSchemaServiceFactory.CreateJsonSchemaJsonSerializerWithCamelCaseFilter(session);
            var serializedResult = serializer.Serialize(entities, jsonSchema);

            return new ResultViewData
            {
                StringResult = serializedResult,
                BooleanResult = true
            };
        }

        /// <summary>
        /// Treats the variables as one flat JSON object of filter values, queries the matching ids
        /// and loads each as an entity of the target type with version 0; ids whose entity cannot
        /// be found are dropped from the result.
        /// </summary>
        private static List<object> GetElementsByFilter(RiaSession session, IElement contextElement, string jsonFilter, Type specifiedEntityOrWrapperType, IStereoType specifiedContextStereoType)
        {
            Dictionary<string, object> jsonParsedFilter;

            try
            {
                // Only top-level keys are converted after parsing, for example {"name":"x"}
                // becomes {"Name":"x"}; two keys such as "name" and "Name" map to the same key,
                // and ToDictionary then throws ArgumentException outside this catch.
                jsonParsedFilter = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonFilter);
            }
            catch (Exception ex)
            {
                throw new NotSupportedException("Query could not be resolved. Variables aren't in supported json format.", ex);
            }

            // NOTE: we have to convert the camel case property names from the json to match with the c# naming conventions
            var convertedJsonParsedFilter = jsonParsedFilter.ToDictionary(jp => ConvertCamelCaseToPascalCase(jp.Key), jp => jp.Value);

            var queryResultIds = EntityQueryService.GetElementIdsByProperties(session, contextElement, specifiedEntityOrWrapperType, specifiedContextStereoType, convertedJsonParsedFilter).ToList();
            if (queryResultIds == null || queryResultIds.Count == 0)
            {
                return null;
            }

            return queryResultIds
                .Select(id => EntityService.QueryEntity(session, new EntityId(specifiedEntityOrWrapperType, id.ToString(), 0L)))
                .Where(entity => entity != null)
                .ToList();
        }

        /// <summary>
        /// Unlike the query, the context entity is not checked here; the element to change is found
        /// through the "Id" variable and the schema's target type.
        /// </summary>
        public ViewData MutateByJsonSchema(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(inputViewDatas.FirstOrDefault() is JsonSchemaApiViewData viewData))
            {
                throw new ArgumentException($"InputViewData must be present and must be of type '{nameof(JsonSchemaApiViewData)}'", nameof(inputViewDatas));
            }

            var jsonSchema = GetJsonSchemaFromRequest(session, viewData);
            if (!VerifyJsonSchemaFromRequest(viewData, jsonSchema, out var errorResult))
            {
                return errorResult;
            }

            var requestJson = viewData.Variables;

            Type entityOrWrapperType;

            // Only the target type is resolved from the schema; no stereotype is looked up for a
            // mutation.
            var schemaReader = new JsonSchemaV7Reader();

            try
            {
                schemaReader.ReadSchema(jsonSchema);

                var schemaValidator = new JsonSchemaValidator(schemaReader);
                schemaValidator.ValidateEntityType(null);
                schemaValidator.ValidateStereoTypeHierarchy(null);

                entityOrWrapperType = schemaReader.GetTargetEntityOrWrapperTypeOfJsonSchema();
            }
            catch (Exception ex)
            {
                return CreateApiErrorResult("Json Schema is invalid. " + ex.Message, 400);
            }

            Dictionary<string, object> parsedJson;

            try
            {
                // A parse failure returns 400 with the parser's own message.
                parsedJson = JsonConvert.DeserializeObject<Dictionary<string, object>>(requestJson);
            }
            catch (Exception ex)
            {
                return CreateApiErrorResult(ex.Message, 400);
            }

            // NOTE: we have to convert the camel case property names from the json to match with the c# naming conventions
            var convertedParsedJson = parsedJson.ToDictionary(jp => ConvertCamelCaseToPascalCase(jp.Key), jp => jp.Value);

            // The lookup runs after key conversion, so both "id" and "Id" in the variables are
            // accepted.
            if (!convertedParsedJson.TryGetValue("Id", out var idValue))
            {
                return CreateApiErrorResult("For mutations the id property of the context element must be set in variables.", 400);
            }

            object contextElement;

            try
            {
                // An exception while loading the element is reported as 404 with its message, the
                // same status as an element that is simply not found.
                contextElement = EntityService.QueryEntity(session, new EntityId(entityOrWrapperType, idValue.ToString(), 0L));
            }
            catch (Exception ex)
            {
                return CreateApiErrorResult(ex.Message, 404);
            }

            if (contextElement == null)
            {
                return CreateApiErrorResult(null, 404);
            }

            var deserializer = JsonSchemaServiceFactory.CreateJsonSchemaJsonDeserializer(session);
            // The deserializer receives the raw variables JSON, not the converted dictionary, so
            // the key conversion above serves only the Id lookup.
            deserializer.ApplyJson(contextElement, requestJson, jsonSchema);
            // The flush comes after the JSON is applied and before the created, updated and
            // deleted ids are gathered from the session.
            session.Flush();

            var createdElements = new List<EntityId>();
            var updatedElements = new List<EntityId>();
            var deletedElements = new List<EntityId>();
            EntityService.GetModifiedEntityIds(session, createdElements, updatedElements, deletedElements);

            // Deleted ids go to post-deserialization processing but are not validated, since only
            // created and updated ids are collected here.
            var deserializedElements = createdElements.Concat(updatedElements).ToList();

            // Post-deserialization processing runs before validation, so each entity is validated
            // in its processed state.
            PostDeserializationServices.PostDeserializationService.ExecutePostDeserialization(session, createdElements, updatedElements, deletedElements);
            // Each entity is queried again by id, and null or empty messages count as passing.
            var validationErrors = deserializedElements
                .Select(id => EntityService.QueryEntity(session, id))
                .Select(el => PostDeserializationValidation.PostDeserializationValidationService.Validate(session, el))
                .Where(msg => !string.IsNullOrEmpty(msg))
                .ToList();

            if (validationErrors.Any())
            {
                // All messages are joined with single spaces into one exception rather than
                // returned as an error result, so the caller receives a thrown exception.
                throw new Exception(string.Join(" ", validationErrors));
            }

            session.SaveOrUpdate(contextEntity);

            // if we're here all went well with deserialization (exception are thrown if not),
            // and since this is an API-service, we must return a new ResultViewData object
            
            return new ResultViewData
            {
                StringResult = "Query was successful.",
                BooleanResult = true
            };
        }

        /// <summary>
        /// Succeeds whenever a schema was obtained; otherwise it builds a 400 whose message depends
        /// on QueryPath when Query is empty: "" reports an empty value, "   " an invalid value, and
        /// "a/b" that no schema could be loaded for that path.
        /// </summary>
        private bool VerifyJsonSchemaFromRequest(JsonSchemaApiViewData jsonSchemaApiViewData, string jsonSchema, out ViewData errorResult)
        {
            errorResult = null;

            if (!String.IsNullOrEmpty(jsonSchema))
            {
                return true;
            }

            var schemaLoadingErrorMsg = "Json Schema must not be null or empty.";
            if (String.IsNullOrEmpty(jsonSchemaApiViewData.Query) && jsonSchemaApiViewData.QueryPath != null)
            {
                // An empty QueryPath reaches this check because GetJsonSchemaFromRequest treats it
                // as absent and returns the empty inline Query.
                if (jsonSchemaApiViewData.QueryPath.Length == 0)
                { 
                    schemaLoadingErrorMsg = "Json Schema could not be loaded. Reason: request has defined QueryPath property, but it's value is empty.";
                }
                else
                {
                    schemaLoadingErrorMsg = "Json Schema could not be loaded. Reason: request has defined QueryPath property (value: '" + jsonSchemaApiViewData.QueryPath + "')";
                    
                    var trimPath = jsonSchemaApiViewData.QueryPath.Trim();
                    schemaLoadingErrorMsg += trimPath.Length == 0 ? ", but it's value is not valid." : ", but no json schema could be loaded for provided query path. Please verify whether the value of QueryPath property is correctly defined.";
                }
            }

            {
                // This block always runs when the schema is empty, whether or not a QueryPath
                // branch adjusted the message.
                errorResult = CreateApiErrorResult(schemaLoadingErrorMsg, 400);
                return false;
            }
        }

        /// <summary>
        /// A non-empty QueryPath takes priority over the inline Query; when no ExtensionSchema is
        /// found at that path, the inline Query value is returned as a fallback.
        /// </summary>
        private string GetJsonSchemaFromRequest(RiaSession session, JsonSchemaApiViewData jsonSchemaApiViewData)
        {
            var jsonSchema = jsonSchemaApiViewData.Query;
            if (String.IsNullOrEmpty(jsonSchemaApiViewData.QueryPath))
            {
                return jsonSchema;
            }

            // retrieve json schema from element defined in query path
            var locator = new ElementLocatorViewData { ElementPath = jsonSchemaApiViewData.QueryPath };
            var extensionSchema = LocateElementsServices.QueryEntity<ExtensionSchema>(session, locator);

            if (extensionSchema != null)
            {
                jsonSchema = extensionSchema.Schema;
            }

            return jsonSchema;
        }

        /// <summary>
        /// Upper-cases only the first character with the current culture and leaves the rest
        /// unchanged: "userName" gives "UserName", "a" gives "A", and null or empty gives "".
        /// </summary>
        private static string ConvertCamelCaseToPascalCase(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            if (value.Length == 1)
            {
                return value.ToUpper();
            }

            return $"{value[0].ToString().ToUpper()}{value.Substring(1)}";
        }

        /// <summary>
        /// The status code travels in LongResult, with the message, which may be null, in
        /// StringResult.
        /// </summary>
        private ViewData CreateApiErrorResult(string message, int httpStatusCode)
        {
            return new ResultViewData
            {
                StringResult = message,
                LongResult = httpStatusCode,
                BooleanResult = false,
            };
        }

        #region QueryDataByJsonSchema
        
        /// <summary>
        /// Uses no schema: the query type selects an IQueryDataService, and that service locates
        /// its own context element from QueryPath; the context entity only has to be an IElement
        /// and is otherwise not used.
        /// </summary>
        public ViewData QueryDataByJsonSchema(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is IElement contextElement))
            {
                return null;
            }

            if (!(inputViewDatas.FirstOrDefault() is JsonSchemaApiViewData viewData))
            {
                throw new ArgumentException($"InputViewData must be present and must be of type '{nameof(JsonSchemaApiViewData)}'", nameof(inputViewDatas));
            }
            
            if (!TryInitQueryDataVariables(viewData.Variables, out var queryDataVariables, out var tryInitVariablesErrorResult))
            {
                return tryInitVariablesErrorResult;
            }

            if (!TryGetQueryDataServiceInstance(viewData, out var queryDataService, out var getQueryDataServiceErrorString))
            {
                // Unlike the other failures, this one carries no status code in LongResult.
                return new ResultViewData
                {
                    StringResult = getQueryDataServiceErrorString,
                    BooleanResult = false
                };
            }
            
            if (!TryGetQueryDataContextElement(session, queryDataService, viewData, out var queryContextElement, out var tryGetContextElementErrorResult))
            {
                return tryGetContextElementErrorResult;
            }

            // The service's JSON output is returned unchanged as the StringResult.
            var queryResult = queryDataService.QueryDataAsJson(session, queryContextElement, queryDataVariables);
            return new ResultViewData
            {
                StringResult = queryResult,
                BooleanResult = true
            };
        }
        
        /// <summary>
        /// On return, variables is never null: null, empty or whitespace input gives an empty
        /// dictionary and success; unparsable JSON or two keys that collide after conversion, such
        /// as "name" and "Name", give a 400.
        /// </summary>
        private bool TryInitQueryDataVariables(string variablesDefinition, out Dictionary<string, object> variables, out ViewData errorViewData)
        {
            variables = new Dictionary<string, object>();
            errorViewData = null;
            
            var trimmedVariables = variablesDefinition?.Trim();
            if (String.IsNullOrEmpty(trimmedVariables))
            {
                return true; // no variables to set
            }

            Dictionary<string, object> parsedJson;
            try
            {
                parsedJson = JsonConvert.DeserializeObject<Dictionary<string, object>>(trimmedVariables);
            }
            catch (Exception)
            {
                errorViewData = CreateApiErrorResult("Query could not be resolved. Variables aren't in supported json format.", 400);
                return false;
            }
            
            // NOTE: convert the camel case property names from the json to match with the c# naming conventions
            foreach (var jsonParsedElement in parsedJson)
            {
                var convertedKey = ConvertCamelCaseToPascalCase(jsonParsedElement.Key);
                if (variables.ContainsKey(convertedKey))
                {
                    errorViewData = CreateApiErrorResult("Query could not be resolved. Variable is defined more than once.", 400);
                    return false;
                }
                
                variables[convertedKey] = jsonParsedElement.Value;
            }

            return true;
        }

        private bool TryGetQueryDataServiceInstance(JsonSchemaApiViewData jsonSchemaApiViewData, out IQueryDataService queryDataServiceInstance, out string errorMessage)
        {
            queryDataServiceInstance = null;
            errorMessage = null;
            
            // The factory resolves the service from QueryType, and a miss is reported with that
            // query type in the message.
            if (!QueryDataServiceFactory.TryGetQueryDataService(jsonSchemaApiViewData.QueryType, out queryDataServiceInstance))
            {
                errorMessage = $"QueryDataService for query type '{jsonSchemaApiViewData.QueryType}' not found.";
                return false;
            }

            return true;
        }

        private bool TryGetQueryDataContextElement(RiaSession session, IQueryDataService queryDataService, JsonSchemaApiViewData jsonSchemaApiViewData, out object queryContextElement, out ViewData errorViewData)
        {
            queryContextElement = null;
            errorViewData = null;
            
            // A null QueryPath is treated as empty, and the path is trimmed before it is checked
            // and passed to the service.
            var queryPath = jsonSchemaApiViewData.QueryPath ?? String.Empty;
            queryPath = queryPath.Trim();
            if (String.IsNullOrEmpty(queryPath))
            {
                errorViewData = CreateApiErrorResult("Context element could not be loaded. Reason: QueryPath must not be null or empty.", 400);
                return false;
            }
            
            // A null from the service's locator is reported as a 400 rather than a 404.
            queryContextElement = queryDataService.LocateQueryContextEntity(session, queryPath);
            if (queryContextElement == null)
            {
                errorViewData = CreateApiErrorResult("Context element could not be loaded for provided query path. Please verify whether the value of QueryPath property is correctly defined.", 400);
                return false;
            }

            return true;
        }
        
        #endregion QueryDataByJsonSchema
        
    }
}
