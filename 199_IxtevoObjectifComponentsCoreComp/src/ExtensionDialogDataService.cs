/*
 * Converts between an Extension entity and the dialog data used to edit it, including its schemas,
 * main script, element state and parameter list. On load, CopyFromEntity flattens each linked
 * entity into an id and name pair and asks the view data factory for nested element and parameter
 * view data. On save, CopyToEntity first restores untouched secret parameter values, then copies
 * scalar fields, reconciles each linked entity by id, saves, and finally syncs the owned
 * parameters. AfterCopyToEntity runs the optional generation of a script entry and of request or
 * response schemas, and CreateEntity places a new extension under its package or element parent.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {
    public class ExtensionDialogDataService :
        Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionDialogData,
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension> {
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session,
            Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionDialogData resultViewData,
            object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.Extension sourceEntity, System.Type entityType, int depth,
            System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            int childDepth = System.Math.Max(0, depth - 1);

            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionParameter>
                availableBuiltInExtensionParameters =
                    new System.Collections.Generic.List<Objectif.Components.EntityComponent.Entities.ExtensionParameter>();

            if (sourceEntity != null) {
                Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
                // Grandchild counts are gathered only when mapping exactly one level deep, and are
                // handed to the parameter collection query below; at any other depth that query
                // receives null.
                if (depth == 1) {
                    Ixtevo.RiaFramework.RiaViewData.EntityId sourceEntityId =
                        Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                // Scalar settings are copied as they are. Each linked entity below is reduced to
                // its id plus its name, and both stay unset in the view data when the link is
                // null.
                resultViewData.EntityOrWrapperType = sourceEntity.EntityOrWrapperType;
                resultViewData.ContextFilter = sourceEntity.ContextFilter;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.RequiredAccessRights = sourceEntity.RequiredAccessRights;
                resultViewData.ExecutionTimeout = sourceEntity.ExecutionTimeout;
                resultViewData.FileProductUploadTimeout = sourceEntity.FileProductUploadTimeout;
                resultViewData.FileProductDownloadTimeout = sourceEntity.FileProductDownloadTimeout;

                if (sourceEntity.ResponseSchema != null) {
                    resultViewData.ResponseSchemaId =
                        Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session,
                            sourceEntity.ResponseSchema);
                    resultViewData.ResponseSchemaName = sourceEntity.ResponseSchema.Name;
                }

                if (sourceEntity.ContextStereoType != null) {
                    resultViewData.ContextStereoTypeId =
                        Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session,
                            sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                if (sourceEntity.MainScript != null) {
                    resultViewData.MainScriptId =
                        Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.MainScript);
                    resultViewData.MainScriptName = sourceEntity.MainScript.Name;
                }

                if (sourceEntity.RequestSchema != null) {
                    resultViewData.RequestSchemaId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(
                        session, sourceEntity.RequestSchema);
                    resultViewData.RequestSchemaName = sourceEntity.RequestSchema.Name;
                }

                // Parameters are read through the base class GetItems, keyed by the
                // ExtensionParameters property name and passed the filter, before being mapped to
                // view data below.
                System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionParameter>
                    extensionParameters = GetItems(session, sourceEntity.ExtensionParameters,
                        nameof(Ixtevo.Objectif.Components.EntityComponent.Entities
                            .Extension.ExtensionParameters), filter);

                // Element state view data is built from the same extension entity, so the dialog
                // carries the common element fields alongside the extension's own fields.
                resultViewData.Element = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory
                    .QueryViewData<Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData>(session,
                        sourceEntity, entityType, depth, filter);
                resultViewData.ExtensionParameters = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory
                    .QueryViewDataCollection<Objectif.Components.CoreComponent.CoreViewDatas.ExtensionParameterViewData>(
                        session, extensionParameters,
                        depth, filter, grandChildCounts);

                // The owner id is set only when the extension actually has an owner.
                if (sourceEntity.Owner != null) {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session,
                        sourceEntity.Owner);
                }
            }
            else {
                // Without a source entity the dialog is for a new extension: the parent becomes
                // the owner, and element state is initialised from the parent instead of being
                // queried.
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId =
                        Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory
                    .InitViewData<Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData>(session,
                        parentEntity, entityType, depth, filter);
            }

            // This collection is filled in both branches, whether or not an extension exists.
            resultViewData.AvailableBuiltInExtensionParameters = Ixtevo.RiaFramework.RiaServices
                .ViewDataServiceFactory
                .QueryViewDataCollection<Objectif.Components.CoreComponent.CoreViewDatas.ExtensionParameterViewData>(
                    session, availableBuiltInExtensionParameters, depth, filter);
        }

        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session,
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension targetEntity,
            Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionDialogData sourceViewData) {
            // This has to run before anything else is saved. It rewrites secret parameter values
            // inside the incoming view data, and SaveOwnedEntityList at the end of this method
            // then persists those values.
            InsertExistingValuesIntoUnmodifiedSecretParameters(session, targetEntity, sourceViewData);

            // An empty type in the dialog means the type is derived from the chosen context
            // stereotype. If that stereotype id resolves to nothing, the entity keeps its previous
            // type.
            if (string.IsNullOrEmpty(sourceViewData.EntityOrWrapperType)) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType contextStereoType =
                    Ixtevo.RiaFramework.RiaServices.EntityService
                        .QueryEntity<Objectif.Components.EntityComponent.Entities.IStereoType>(session,
                            sourceViewData.ContextStereoTypeId);
                if (contextStereoType != null) {
                    targetEntity.EntityOrWrapperType =
                        Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension
                            .GetObjectifType(
                                contextStereoType);
                }
            }
            else {
                // An explicit type from the dialog takes precedence over the stereotype-derived
                // one.
                targetEntity.EntityOrWrapperType = sourceViewData.EntityOrWrapperType;
            }

            targetEntity.ContextFilter = sourceViewData.ContextFilter;
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Description = sourceViewData.Description;
            // The stereotype link is reassigned from whatever QueryEntity returns for the dialog's
            // id, without comparing it to the current link first.
            targetEntity.ContextStereoType =
                Ixtevo.RiaFramework.RiaServices.EntityService
                    .QueryEntity<Objectif.Components.EntityComponent.Entities.IStereoType>(session,
                        sourceViewData.ContextStereoTypeId);
            targetEntity.RequiredAccessRights = sourceViewData.RequiredAccessRights;
            targetEntity.ExecutionTimeout = sourceViewData.ExecutionTimeout;
            targetEntity.FileProductUploadTimeout = sourceViewData.FileProductUploadTimeout;
            targetEntity.FileProductDownloadTimeout = sourceViewData.FileProductDownloadTimeout;

            // Each link is reconciled in four cases. A null id in the dialog clears the link, and
            // an id naming a different entity (ignoring version) loads that entity. An id equal by
            // == to the current one keeps the entity and saves the edited name on it. An id for
            // the same entity that still differs by == is treated as a concurrent edit and throws
            // EntityVersionConflict. For example, editing only the name of the current response
            // schema follows the third case and renames that schema entity itself.
            Ixtevo.RiaFramework.RiaViewData.EntityId responseSchemaId = targetEntity.ResponseSchema == null
                ? null
                : Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, targetEntity.ResponseSchema);
            if (sourceViewData.ResponseSchemaId == null) {
                targetEntity.ResponseSchema = null;
            }
            else if (!sourceViewData.ResponseSchemaId.EqualsIgnoreVersion(responseSchemaId)) {
                targetEntity.ResponseSchema = Ixtevo.RiaFramework.RiaServices.EntityService
                    .QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema>(session,
                        sourceViewData.ResponseSchemaId);
            }
            else if (responseSchemaId == sourceViewData.ResponseSchemaId) {
                targetEntity.ResponseSchema.Name = sourceViewData.ResponseSchemaName;
                session.SaveOrUpdate(targetEntity.ResponseSchema);
            }
            else {
                throw new Ixtevo.RiaFramework.RiaServiceInterface.MultiUserException(
                    Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
            }

            // Same four-case reconciliation as for the response schema, applied to the main script
            // file product.
            Ixtevo.RiaFramework.RiaViewData.EntityId mainScriptId = targetEntity.MainScript == null
                ? null
                : Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, targetEntity.MainScript);
            if (sourceViewData.MainScriptId == null) {
                targetEntity.MainScript = null;
            }
            else if (!sourceViewData.MainScriptId.EqualsIgnoreVersion(mainScriptId)) {
                targetEntity.MainScript = Ixtevo.RiaFramework.RiaServices.EntityService
                    .QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct>(session,
                        sourceViewData.MainScriptId);
            }
            else if (mainScriptId == sourceViewData.MainScriptId) {
                targetEntity.MainScript.Name = sourceViewData.MainScriptName;
                session.SaveOrUpdate(targetEntity.MainScript);
            }
            else {
                throw new Ixtevo.RiaFramework.RiaServiceInterface.MultiUserException(
                    Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
            }

            // Same reconciliation again for the request schema. When response and request point to
            // the same schema entity, the name written here replaces the response schema name
            // written above.
            Ixtevo.RiaFramework.RiaViewData.EntityId requestSchemaId = targetEntity.RequestSchema == null
                ? null
                : Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, targetEntity.RequestSchema);
            if (sourceViewData.RequestSchemaId == null) {
                targetEntity.RequestSchema = null;
            }
            else if (!sourceViewData.RequestSchemaId.EqualsIgnoreVersion(requestSchemaId)) {
                targetEntity.RequestSchema = Ixtevo.RiaFramework.RiaServices.EntityService
                    .QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema>(session,
                        sourceViewData.RequestSchemaId);
            }
            else if (requestSchemaId == sourceViewData.RequestSchemaId) {
                targetEntity.RequestSchema.Name = sourceViewData.RequestSchemaName;
                session.SaveOrUpdate(targetEntity.RequestSchema);
            }
            else {
                throw new Ixtevo.RiaFramework.RiaServiceInterface.MultiUserException(
                    Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
            }

            // Element state is written only when the dialog supplied it.
            if (sourceViewData.Element != null) {
                Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.UpdateViewData(session, targetEntity,
                    sourceViewData.Element);
            }

            // The extension is saved before SaveOwnedEntityList syncs its parameter list from the
            // dialog's parameter view data.
            session.SaveOrUpdate(targetEntity);

            Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory
                .SaveOwnedEntityList<Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionParameter,
                    Objectif.Components.CoreComponent.CoreViewDatas.ExtensionParameterViewData>(session, targetEntity,
                    targetEntity.ExtensionParameters,
                    sourceViewData.ExtensionParameters);
        }

        /// <summary>
        /// Each generation flag only fills a missing link. When the link already exists, an
        /// InvalidOperationException carrying a message key is thrown, and any generation earlier
        /// in this method has already been applied by then.
        /// </summary>
        protected override void AfterCopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session,
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension targetEntity,
            Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionDialogData sourceViewData) {
            if (sourceViewData.GenerateJavascriptEntryOnSave) {
                if (targetEntity.ExtensionDeploymentPackage == null) {
                    GenerateJavascriptEntry(session, targetEntity, sourceViewData);
                }
                else {
                    throw
                        new System.InvalidOperationException("_MESSAGE_|ExtensionService_AssignExtensionDeploymentPackage_AlreadyAssigned");
                }
            }

            if (sourceViewData.GenerateRequestSchemaOnSave) {
                if (targetEntity.RequestSchema == null) {
                    GenerateRequestSchema(session, targetEntity, sourceViewData);
                }
                else {
                    throw new System.InvalidOperationException("_MESSAGE_|ExtensionService_Exceptions_RequestSchemaAlreadyAssigned");
                }
            }

            // A response schema is generated only when it is not meant to reuse the request
            // schema.
            if (sourceViewData.GenerateResponseSchemaOnSave && !sourceViewData.UseRequestSchemaAsResponseSchema) {
                if (targetEntity.ResponseSchema == null) {
                    GenerateResponseSchema(session, targetEntity, sourceViewData);
                }
                else {
                    throw new System.InvalidOperationException("_MESSAGE_|ExtensionService_Exceptions_ResponseSchemaAlreadyAssigned");
                }
            }

            // Sharing is applied last, so when a request schema was just generated above, the
            // response points to that new schema. If there is no request schema at all, the
            // response link becomes null.
            if (sourceViewData.UseRequestSchemaAsResponseSchema) {
                targetEntity.ResponseSchema = targetEntity.RequestSchema;
            }
        }

        protected override Objectif.Components.EntityComponent.Entities.Extension CreateEntity(
            Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity) {
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity = null;

            // A package parent sets Package, and an element parent takes the extension into its
            // owned elements. A wrapper is unwrapped and the checks are retried on its instance,
            // and any other parent gives null.
            if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage parentPackage
                    = (Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)parentEntity;
                entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.Extension();
                entity.Package = parentPackage;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element =
                    (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.Extension();
                element.AddItemToOwnedElements(entity);
            }
            else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(
                         parentEntity.GetType())) {
                entity = CreateEntity(session,
                    ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        private void InsertExistingValuesIntoUnmodifiedSecretParameters(Ixtevo.RiaFramework.RiaServices.RiaSession session, 
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension targetEntity, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionDialogData sourceViewData) {

            // Only secret parameters that already exist (non-null EntityId) are considered; new
            // secrets keep whatever value the dialog sent.
            foreach (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionParameterViewData updatingSecretParameter in 
                     System.Linq.Enumerable.Where(sourceViewData.ExtensionParameters.Items, p => p.Type == EntityComponent.EntityEnums.ExtensionParameterType.Secret
                && p.EntityId != null)) {

                // The stored parameter is matched by comparing the entity's Id, rendered with
                // ToString, against the view data Id.
                EntityComponent.Entities.ExtensionParameter existingSecretParameter = 
                    System.Linq.Enumerable.FirstOrDefault(targetEntity.ExtensionParameters, p => p.Type == EntityComponent.EntityEnums.ExtensionParameterType.Secret
                && p.Id.ToString().Equals(updatingSecretParameter.Id));

                // When the user did not change the secret and the stored parameter is found, its
                // current value is read back through a depth-0 view data query. That value is
                // written into the incoming view data, so saving writes the existing value instead
                // of the dialog's.
                if (!updatingSecretParameter.HasValueAsSecretChanged && !(existingSecretParameter is null)) {
                    updatingSecretParameter.ValueAsString =
                        Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionParameterViewData>(session, existingSecretParameter, 0).ValueAsString;
                }
            }
        }
        
        /// <summary>
        /// Delegates to the GenerateJavascriptEntry command of the service named below through
        /// ModelServiceFactory. The extension is passed as the target, the whole dialog data as the
        /// only argument, and no filters.
        /// </summary>
        private void GenerateJavascriptEntry(Ixtevo.RiaFramework.RiaServices.RiaSession session,
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension targetEntity,
            Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionDialogData sourceViewData) {

            Ixtevo.RiaFramework.RiaServices.ModelServiceFactory.ExecuteCommand(session,
                "Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionService",
                "GenerateJavascriptEntry", targetEntity,
                new[] { sourceViewData }, System.Linq.Enumerable.Empty<Ixtevo.RiaFramework.RiaFilter.Filter>());
        }
        
        /// <summary>
        /// Example: for an extension named Export, the request schema becomes "Export (Request)".
        /// When it is shared as the response schema, it keeps the plain name Export set by
        /// CreateSchemaForExtension.
        /// </summary>
        private void GenerateRequestSchema(Ixtevo.RiaFramework.RiaServices.RiaSession session,
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension targetEntity,
            Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionDialogData sourceViewData) {

            targetEntity.RequestSchema = CreateSchemaForExtension(session, targetEntity);

            if (!sourceViewData.UseRequestSchemaAsResponseSchema) {
                targetEntity.RequestSchema.Name = $"{targetEntity.Name} (Request)";
            }
        }
        
        private void GenerateResponseSchema(Ixtevo.RiaFramework.RiaServices.RiaSession session,
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension targetEntity,
            Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionDialogData sourceViewData) {

            // The response schema name always gets the suffix, e.g. "Export (Response)" for an
            // extension named Export.
            targetEntity.ResponseSchema = CreateSchemaForExtension(session, targetEntity);

            targetEntity.ResponseSchema.Name = $"{targetEntity.Name} (Response)";
        }
        
        /// <summary>
        /// Builds a new ExtensionSchema that copies the extension's owner, entity type and context
        /// stereotype and takes the global stereotype found for the ExtensionSchema type. Its
        /// schema text is produced by a JSON schema writer whose meta properties record the entity
        /// type and the stereotype hierarchy. The schema is only returned to the callers, which
        /// attach it; it is not saved in this method.
        /// </summary>
        private Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema CreateSchemaForExtension(Ixtevo.RiaFramework.RiaServices.RiaSession session,
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension targetEntity) {

            Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema.JsonSchemaV7Writer jsonSchemaV7Writer =
                new Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema.JsonSchemaV7Writer();

            jsonSchemaV7Writer.AddMetaProperty("EntityType", targetEntity.EntityOrWrapperType);
            jsonSchemaV7Writer.AddMetaProperty("StereoTypeHierarchy",
                Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension
                    .GetStereoTypeHierarchy(targetEntity.ContextStereoType, session));

            return new Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema() {
                    Name = targetEntity.Name,
                    StereoType = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.SessionExtension
                        .GetGlobalStereoTypeByType(session,
                            typeof(Ixtevo.Objectif.Components.EntityComponent.Entities
                                .ExtensionSchema)),
                    Owner = targetEntity.Owner,
                    EntityOrWrapperType = targetEntity.EntityOrWrapperType,
                    ContextStereoType = targetEntity.ContextStereoType,
                    Schema = jsonSchemaV7Writer.GenerateSchema()
                };
        }
    }
}
