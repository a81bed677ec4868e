/*
 * Serves an extension schema dialog through one ExecuteCommand entry point, which maps each
 * operation id to the public method of the same name. The dialog holds a tree of
 * ExtensionSchemaEntityViewData nodes. Each node gets its attributes and relations from entity
 * property metadata, and each relation holds a child entity node. Applying schema code walks the
 * parsed schema properties against this tree: it loads a node's children, marks the matching
 * attributes, descends into relations, and then recomputes check states from the leaves upward.
 * Importing a schema validates it, may reassign the context stereo type, rewrites the hierarchy
 * meta property and saves the ExtensionSchema entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Abstractions;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Models;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices
{
    /// <summary>
    /// Provides methods to query the extension schema dialog, load entity properties and relations,
    /// and set or apply a json schema to an extension schema.
    /// </summary>
    public class ExtensionSchemaService : IModelService
    {
        /// <summary>
        /// Attributes of this type can be neither editable nor required; see
        /// InitExtensionSchemaAttributeViewData.
        /// </summary>
        private const string FormulaPropertyType = "PTT_FORMULAPROPERTY";

        /// <inheritdoc />
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnedViewData;

            // Operation ids are the method names taken through nameof, so renaming a public method
            // changes the id that clients must send.
            switch (operationId)
            {
                case (nameof(QueryExtensionSchemaDialog)):
                    returnedViewData = QueryExtensionSchemaDialog(session, contextEntity, inputViewDatas, filter);
                    break;

                case (nameof(QueryExtensionSchemaDialogForEdit)):
                    returnedViewData = QueryExtensionSchemaDialogForEdit(session, contextEntity, inputViewDatas, filter);
                    break;

                case (nameof(LoadEntityPropertiesAndRelations)):
                    returnedViewData = LoadEntityPropertiesAndRelations(session, contextEntity, inputViewDatas, filter);
                    break;

                case (nameof(SetJsonSchema)):
                    returnedViewData = SetJsonSchema(session, contextEntity, inputViewDatas, filter);
                    break;

                case (nameof(ApplyJsonSchemaToExtensionSchemaDialog)):
                    returnedViewData = ApplyJsonSchemaToExtensionSchemaDialog(session, contextEntity, inputViewDatas, filter);
                    break;

                // An unmatched id throws rather than returning a null view data. A null id also
                // falls through to here, because no string constant matches null.
                default: throw new Exception($"Unknown operation id: {operationId}");
            }

            return returnedViewData;
        }

        /// <summary>
        /// Reads the "EntityType" meta property and resolves it to a known entity or wrapper type.
        /// The Try result is ignored, so whatever the out parameter holds after a failed lookup is
        /// returned.
        /// </summary>
        private Type GetTargetEntityOrWrapperTypeOfJsonSchema(JsonSchemaV7Reader schemaReader)
        {
            EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(schemaReader.GetMetaPropertyValue("EntityType"), out var type);

            return type;
        }

        /// <summary>
        /// Starts at the global stereo type of the target entity type and walks down its sub stereo
        /// types along the schema's '|' separated "StereoTypeHierarchy" value, whose tail must
        /// equal the base type's own hierarchy. Example: a base hierarchy "Base" and a schema value
        /// "Leaf|Mid|Base" leave "Leaf|Mid|", which splits to [Leaf, Mid] and is reversed to [Mid,
        /// Leaf], so the walk goes Base, then Mid, then Leaf.
        /// </summary>
        private IStereoType GetTargetStereoTypeOfJsonSchema(RiaSession session, JsonSchemaV7Reader schemaReader, Type targetEntityType)
        {
            var targetEntityStereoName =
                session.GetGlobalStereoTypeByType(targetEntityType);
            var targetStereoHierarchy =
                schemaReader.GetMetaPropertyValue("StereoTypeHierarchy");

            // A schema without a hierarchy value gets the global stereo type unchanged.
            if (string.IsNullOrEmpty(targetStereoHierarchy))
            {
                return targetEntityStereoName;
            }

            var targetEntityStereoNameHierarchy = targetEntityStereoName.GetStereoTypeHierarchy(session);
            // If the schema hierarchy does not end with the base type's hierarchy, it does not
            // extend it, so the base stereo type is returned unchanged.
            if (!targetStereoHierarchy.EndsWith(targetEntityStereoNameHierarchy))
            {
                return targetEntityStereoName;
            }

            // Cuts the base suffix off so that only the more specific names remain, still ordered
            // from the most specific to the least.
            var targetStereoHierarchyWithoutBaseTypesHierarchy = targetStereoHierarchy.Substring(0,
                targetStereoHierarchy.Length - targetEntityStereoNameHierarchy.Length);

            var targetStereoTypeHierarchySplit =
                targetStereoHierarchyWithoutBaseTypesHierarchy
                .Split('|')
                .Where(s => !string.IsNullOrWhiteSpace(s));

            // Reversal puts the names in top-down order, so each name is looked up among the
            // children of the stereo type matched in the previous step.
            var stereoTypeHierarchyTopDown = targetStereoTypeHierarchySplit.Reverse().ToArray();

            foreach (var stereoTypeName in stereoTypeHierarchyTopDown)
            {
                // Each step searches the sub stereo types of the current node for the session's
                // context, or the default context when none is set, and compares names exactly.
                var subStereoTypeInHierarchy = targetEntityStereoName
                    .GetSubStereoTypesForContext(session, session.GetContextOrDefault())
                    .FirstOrDefault(s => s.Name == stereoTypeName);

                // The walk stops at the first name that is not found and returns the deepest
                // stereo type matched so far rather than failing.
                if (subStereoTypeInHierarchy == null)
                {
                    break;
                }

                targetEntityStereoName = subStereoTypeInHierarchy;
            }

            return targetEntityStereoName;
        }

        /// <summary>
        /// Queries the extension schema dialog.
        /// </summary>
        /// <param name="session">A session object to the RIA backend.</param>
        /// <param name="contextEntity">The package the schema should be created in. It gets used to find all global stereo types.</param>
        /// <param name="inputViewDatas">
        /// No InputViewData needed. If provided, it gets ignored.
        /// </param>
        /// <param name="filter">
        /// No filtering is applied to the ExtensionSchemaDialogData. If provided any filtering gets ignored.
        /// </param>
        /// <returns>An <see cref="ExtensionSchemaDialogData"/> with <see cref="ExtensionSchemaDialogData.OwnerEntityId"/> set to given <paramref name="contextEntity"/>.</returns>
        public ViewData QueryExtensionSchemaDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only a package is accepted; any other context, including null, throws.
            if (!(contextEntity is IPackage contextPackage))
            {
                throw new ArgumentException($"contextEntity must be of type '{typeof(IPackage).Name}'", nameof(contextEntity));
            }

            // The filter argument is ignored: the dialog is initialised for the package with index
            // 0 and an empty filter.
            var extensionSchemaDialogData = ViewDataServiceFactory.InitViewData<ExtensionSchemaDialogData>(session, contextPackage, 0, Enumerable.Empty<Filter>());
            // Records the package's id as the owner, so that later operations on the dialog know
            // where the schema belongs.
            extensionSchemaDialogData.OwnerEntityId = EntityService.GetEntityId(session, contextPackage);

            return extensionSchemaDialogData;
        }

        /// <summary>
        /// Queries the extension schema dialog for editing an existing extension schema.
        /// </summary>
        /// <param name="session">A session object to the RIA backend.</param>
        /// <param name="contextEntity">The extension schema to be edited.</param>
        /// <param name="inputViewDatas">
        /// No InputViewData needed. If provided, it gets ignored.
        /// </param>
        /// <param name="filter">
        /// No filtering is applied to the ExtensionSchemaDialogData. If provided any filtering gets ignored.
        /// </param>
        /// <returns>An <see cref="ExtensionSchemaDialogData"/> where the schema is applied.</returns>
        public ViewData QueryExtensionSchemaDialogForEdit(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Editing requires an existing ExtensionSchema entity as context; anything else
            // throws.
            if (!(contextEntity is ExtensionSchema contextExtensionSchema))
            {
                throw new ArgumentException($"contextEntity must be of type '{typeof(ExtensionSchema).Name}'", nameof(contextEntity));
            }

            // Loads the stored dialog data for the schema entity, including its saved schema code.
            var extensionSchemaDialogData =
                ViewDataServiceFactory.QueryViewData<ExtensionSchemaDialogData>(session,
                    contextExtensionSchema, 0, Enumerable.Empty<Filter>());
            // Without stored schema code the dialog is returned as loaded: no tree is built and no
            // validation runs.
            if (string.IsNullOrEmpty(extensionSchemaDialogData.Schema))
            {
                return extensionSchemaDialogData;
            }

            // The stored schema string is passed as its own argument rather than set on the
            // dialog; the remarks on LoadExtensionSchemaBySchemaCode explain why.
            LoadExtensionSchemaBySchemaCode(session, extensionSchemaDialogData, extensionSchemaDialogData.Schema);

            // Parent check states are recomputed only after all matched attributes have been
            // checked, so the dialog shows the tri-state that the schema implies.
            EnsureExtensionSchemaEntityCheckStateDeep(extensionSchemaDialogData.EntityView);

            // Validation failures do not abort editing. The exception message is stored on the
            // dialog so the user can see it while editing.
            try
            {
                // Validates the schema string held on the entity, against the entity's own context
                // stereo type.
                var schemaValidator = new JsonSchemaValidator(contextExtensionSchema.Schema);
                schemaValidator.ValidateAll(session, contextExtensionSchema.ContextStereoType);
            }
            catch (Exception e)
            {
                extensionSchemaDialogData.SchemaValidationErrors = e.Message;
            }

            return extensionSchemaDialogData;
        }

        /// <summary>
        /// Applies a json schema to the specified extension schema.
        /// </summary>
        /// <param name="session">A session object to the RIA backend.</param>
        /// <param name="contextEntity">
        /// No context entity needed. If provided, it gets ignored.
        /// </param>
        /// <param name="inputViewDatas">
        /// Must contain an instance of <see cref="ExtensionSchemaDialogData"/>.
        /// </param>
        /// <param name="filter">
        /// No filtering is applied to the ExtensionSchemaDialogData. If provided any filtering gets ignored.
        /// </param>
        /// <returns>A new <see cref="ExtensionSchemaDialogData"/> with the schema applied.</returns>
        public ViewData ApplyJsonSchemaToExtensionSchemaDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first dialog in the input is used; inputs of other types are ignored.
            var contextDialog = inputViewDatas.OfType<ExtensionSchemaDialogData>().FirstOrDefault();
            if (contextDialog == null)
            {
                throw new ArgumentException($"InputViewData of type '{typeof(ExtensionSchemaDialogData).Name}' must be present", nameof(inputViewDatas));
            }

            // Starts a new dialog from just four values of the input dialog (entity type, context
            // stereo type id, schema and entity view); other fields of the input are not carried
            // over.
            var extensionSchemaDialogData = new ExtensionSchemaDialogData
            {
                EntityOrWrapperType = contextDialog.EntityOrWrapperType,
                ContextStereoTypeId = contextDialog.ContextStereoTypeId,
                Schema = contextDialog.Schema,
                EntityView = contextDialog.EntityView
            };

            // An empty schema leaves the copied dialog as it is, with no loading and no check
            // state update.
            if (!string.IsNullOrEmpty(extensionSchemaDialogData.Schema))
            {
                LoadExtensionSchemaBySchemaCode(session, extensionSchemaDialogData, extensionSchemaDialogData.Schema);

                EnsureExtensionSchemaEntityCheckStateDeep(extensionSchemaDialogData.EntityView);
            }

            return extensionSchemaDialogData;
        }

        /// <summary>
        /// Loads a json schema into an extension schema dialog.
        /// </summary>
        /// <param name="session">A session object to the RIA backend.</param>
        /// <param name="extensionSchemaDialog">The dialog to apply the json schema to.</param>
        /// <param name="schemaCode">The json schema to be imported.</param>
        /// <remarks>
        /// The schema code gets passed separately, since it's existence here is evaluated.
        /// Setting it on the dialog will result in an apparent property change to <see cref="DataBoundViewData.HasPropertyChangesInContext"/>()
        /// which ultimately leads to the dialog's cancellation when its being edited.
        /// </remarks>
        public void LoadExtensionSchemaBySchemaCode(RiaSession session, ExtensionSchemaDialogData extensionSchemaDialog, string schemaCode)
        {
            // The schema is parsed once and its properties are read from this reader for both the
            // emptiness check and the application.
            var schemaReader = new JsonSchemaV7Reader();
            schemaReader.ReadSchema(schemaCode);

            // With no tree yet, a root node is created from the dialog's entity type and context
            // stereo type and is given the root sub schema id. Later sub schema ids are built from
            // their parent's id.
            if (extensionSchemaDialog.EntityView == null)
            {
                extensionSchemaDialog.EntityView = new ExtensionSchemaEntityViewData
                {
                    EntityOrWrapperType = extensionSchemaDialog.EntityOrWrapperType,
                    StereoTypeId = extensionSchemaDialog.ContextStereoTypeId,
                    SubSchemaId = JsonSchemaIdService.GetRootSchemaId()
                };

                // For a schema without properties, the new root only gets a fresh lazy attribute
                // collection. Its children are not loaded, because
                // ApplySchemaToExtensionSchemaEntity loads only when properties exist or children
                // were loaded before.
                if (!schemaReader.GetProperties().Any())
                {
                    extensionSchemaDialog.EntityView.Attributes = new LazyViewDataCollection<ExtensionSchemaAttributeViewData>(1);
                }
            }

            // Applies the schema's top-level properties to the root node, passing the dialog along
            // so that relation reference lists can be computed against the whole tree.
            ApplySchemaToExtensionSchemaEntity(session, schemaReader.GetProperties(), extensionSchemaDialog.EntityView, extensionSchemaDialog);
        }


        /// <summary>
        /// Matches each schema property first to a relation of the node and, failing that, to an
        /// attribute. Matched relations are handled recursively, and unmatched properties are
        /// skipped silently.
        /// </summary>
        private void ApplySchemaToExtensionSchemaEntity(RiaSession session, ICollection<JsonSchemaProperty> schemaProperties, ExtensionSchemaEntityViewData extensionSchemaEntity, ExtensionSchemaDialogData contextDialog)
        {
            // A null property list leaves the node untouched, without even loading it.
            if (schemaProperties == null)
            {
                return;
            }

            // Reloading replaces the node's attribute and relation collections with fresh ones
            // built from metadata, so earlier check states on this node are dropped before the
            // schema is applied. Nodes that were never loaded and get no properties stay unloaded.
            if (extensionSchemaEntity.AreLazyChildrenLoaded || schemaProperties.Any())
            {
                LoadEntityPropertiesAndRelations(session, extensionSchemaEntity, contextDialog);
            }

            foreach (var schemaProperty in schemaProperties)
            {
                // A relation matches when its entity's name equals the property name, ignoring
                // case, and the SourceArtifactPropertyName values are equal exactly, which also
                // holds when both are null.
                var extensionSchemaRelation = extensionSchemaEntity.Relations.Items.FirstOrDefault(a =>
                    a.AssociatedEntity != null
                    && a.AssociatedEntity.Name?.Equals(schemaProperty.Name, StringComparison.OrdinalIgnoreCase) == true
                    && a.AssociatedEntity.SourceArtifactPropertyName == schemaProperty.SourceArtifactPropertyName);
                if (extensionSchemaRelation != null)
                {
                    ApplySchemaToExtensionSchemaRelation(session, schemaProperty, extensionSchemaRelation, contextDialog);
                    // A matched relation skips the attribute lookup, so a name that exists as both
                    // a relation and an attribute is applied only to the relation.
                    continue;
                }

                // Attributes match by name alone, ignoring case, and the first match wins.
                var extensionSchemaAttribute = extensionSchemaEntity.Attributes.Items.FirstOrDefault(a =>
                    a.Name?.Equals(schemaProperty.Name, StringComparison.OrdinalIgnoreCase) == true);
                if (extensionSchemaAttribute != null)
                {
                    ApplySchemaToExtensionSchemaAttribute(schemaProperty, extensionSchemaAttribute);
                }
            }
        }

        /// <summary>
        /// Marks the attribute as checked and copies the read-only and required flags from the
        /// schema. The CanBeEditable and CanBeRequired limits are not consulted here.
        /// </summary>
        private void ApplySchemaToExtensionSchemaAttribute(JsonSchemaProperty schemaProperty, ExtensionSchemaAttributeViewData extensionSchemaAttribute)
        {
            extensionSchemaAttribute.IsChecked = true;
            extensionSchemaAttribute.IsReadOnlyAttribute = schemaProperty.IsReadOnly;
            extensionSchemaAttribute.IsRequiredAttribute = schemaProperty.IsRequired;
        }

        /// <summary>
        /// Handles three property shapes in priority order: a reference to another sub schema, an
        /// item definition, and inline sub properties.
        /// </summary>
        private void ApplySchemaToExtensionSchemaRelation(RiaSession session,
            JsonSchemaProperty schemaProperty,
            ExtensionSchemaRelationViewData extensionSchemaRelation,
            ExtensionSchemaDialogData contextDialog)
        {
            // A reference records only the referenced sub schema id and returns, so the associated
            // entity's own children are neither loaded nor marked.
            if (schemaProperty.ReferencedSchema != null && extensionSchemaRelation.AssociatedEntity != null)
            {
                extensionSchemaRelation.AssociatedEntity.ReferencedSubSchemaId = schemaProperty.ReferencedSchema.Id;
                return;
            }

            // For an item definition, the subset flag is copied and the item definition is applied
            // to the same relation. A collection whose items reference a schema or carry sub
            // properties is then handled by the first or third case.
            if (schemaProperty.ItemDefinition != null)
            {
                extensionSchemaRelation.IsSubset = schemaProperty.IsSubset;
                ApplySchemaToExtensionSchemaRelation(session, schemaProperty.ItemDefinition, extensionSchemaRelation, contextDialog);
                return;
            }

            // Inline sub properties are applied to the associated entity, which loads that
            // entity's attributes and relations first.
            if (extensionSchemaRelation.AssociatedEntity != null && schemaProperty.SubProperties?.Any() == true)
            {
                ApplySchemaToExtensionSchemaEntity(session, schemaProperty.SubProperties, extensionSchemaRelation.AssociatedEntity, contextDialog);
            }
        }

        /// <summary>
        /// Checks that the check state of the extension schema entity view data and all of its children corresponds to their respective children.
        /// </summary>
        /// <remarks>
        /// To transfer a schema with all entities available to the client as partial schema only contains checked entities and attributes,
        /// the parent check state is updated based on its children's state.
        /// If all children are checked, the parent is checked, if all children are unchecked, the parent is unchecked
        /// and if some children are checked, the parent is indeterminate.
        /// This state is also displayed in the extension schema dialog.
        /// The check state must also hold for relations that reference an extension schema entity, as this state must be reachable
        /// in a partial extension schema as well.
        /// </remarks>
        /// <param name="extensionSchemaEntity">Extension schema entity view data that's check state should corresponds to it's child's state</param>
        private void EnsureExtensionSchemaEntityCheckStateDeep(ExtensionSchemaEntityViewData extensionSchemaEntity)
        {
            // A missing node, such as a dialog without an entity view, is ignored.
            if (extensionSchemaEntity == null)
            {
                return;
            }

            // Missing collections count as empty, so a node with neither attributes nor relations
            // ends up unchecked unless it references a sub schema.
            var children =
                extensionSchemaEntity.Attributes?.Items ?? new List<ExtensionSchemaAttributeViewData>();
            var relations = extensionSchemaEntity.Relations?.Items ?? new List<ExtensionSchemaRelationViewData>();

            // Child entities are processed first (post-order), so the relation count below sees
            // their updated states.
            foreach (var associatedEntity in relations.Where(r => r.AssociatedEntity != null).Select(r => r.AssociatedEntity))
            {
                EnsureExtensionSchemaEntityCheckStateDeep(associatedEntity);
            }

            var checkedAttributes = children.Count(a => a.IsChecked);
            // A relation counts as checked when its entity is checked or indeterminate; only an
            // explicit false leaves it out.
            var checkedRelations = relations.Count(r => r.AssociatedEntity != null && r.AssociatedEntity.IsChecked != false);

            // A parent is checked if all its attributes are checked. Nested entities cannot affect the check state
            if (checkedAttributes > 0 && children.Count == checkedAttributes)
            {
                // Example: 3 of 3 attributes checked gives true, even when every relation is
                // unchecked. A node with no attributes can never become true, because at least one
                // checked attribute is required.
                extensionSchemaEntity.IsChecked = true;
            }
            // If there are checked children, or if there is a schema that's referenced, it stays in indeterminate state
            else if (checkedAttributes + checkedRelations > 0 || !string.IsNullOrEmpty(extensionSchemaEntity.ReferencedSubSchemaId))
            {
                // Example: 1 of 3 attributes checked gives null. So do 0 checked attributes with
                // one indeterminate child entity, or an unchecked node that references a sub
                // schema id.
                extensionSchemaEntity.IsChecked = null;
            }
            // Otherwise the parent is unchecked
            else
            {
                // Reached only when no attribute or relation counts and no sub schema is
                // referenced.
                extensionSchemaEntity.IsChecked = false;
            }

        }

        /// <summary>
        /// Loads the EntityPropertiesAndRelations.
        /// </summary>
        /// <param name="session">A session object to the RIA backend.</param>
        /// <param name="contextEntity">
        /// No context entity needed. If provided, it gets ignored.
        /// </param>
        /// <param name="inputViewDatas">
        /// Must contain an instance of <see cref="ExtensionSchemaDialogData"/> and
        /// either an instance of <see cref="ExtensionSchemaEntityViewData"/> or <see cref="ExtensionSchemaRelationViewData"/>.
        /// </param>
        /// <param name="filter">
        /// No filtering is applied to the ExtensionSchemaDialogData. If provided any filtering gets ignored.
        /// </param>
        /// <returns>The given entity or relation view data with the loaded EntityPropertiesAndRelations.</returns>
        public ViewData LoadEntityPropertiesAndRelations(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The target must be the first input, while the dialog may appear anywhere among the
            // inputs. Input order matters.
            var inputViewData = inputViewDatas.FirstOrDefault();
            var contextDialog = inputViewDatas.OfType<ExtensionSchemaDialogData>().FirstOrDefault();
            if (inputViewData == null)
            {
                throw new ArgumentException("InputViewData must be present.", nameof(inputViewDatas));
            }

            if (contextDialog == null)
            {
                throw new ArgumentException($"InputViewData of type '{typeof(ExtensionSchemaJsonSchemaViewData).FullName}' must be present.");
            }

            // Only entity and relation views can be loaded; any other first input throws.
            switch (inputViewData)
            {
                case ExtensionSchemaEntityViewData extensionSchemaEntityViewData:
                    return LoadEntityPropertiesAndRelations(session, extensionSchemaEntityViewData, contextDialog);
                case ExtensionSchemaRelationViewData relationViewData:
                    // For a relation, the associated entity is loaded, and its loaded flag is
                    // mirrored onto the relation view that is returned to the client.
                    LoadEntityPropertiesAndRelations(session, relationViewData.AssociatedEntity, contextDialog);
                    inputViewData.AreLazyChildrenLoaded = relationViewData.AssociatedEntity.AreLazyChildrenLoaded;
                    return inputViewData;
                default:
                    throw new ArgumentException($"InputViewData must be of type [{nameof(ExtensionSchemaRelationViewData)}] or [{nameof(ExtensionSchemaEntityViewData)}].");
            }
        }

        /// <summary>
        /// Builds a node's attributes and relations from property metadata for its resolved type
        /// and stereo type, marks the node as loaded, and fills each relation's list of
        /// referenceable sub schema ids.
        /// </summary>
        private ExtensionSchemaEntityViewData LoadEntityPropertiesAndRelations(RiaSession session, ExtensionSchemaEntityViewData extensionSchemaEntityViewData, ExtensionSchemaDialogData contextDialog)
        {
            var (entityType, contextStereoType) = GetContextEntityTypeAndStereoType(session, extensionSchemaEntityViewData);

            // The collector gathers the type's properties, the user-defined properties of the
            // stereo type and the wrapper extensions of the type and its base types. Its
            // PublicGetters become attributes and single relations, and its PublicCollections
            // become multiple relations.
            var propertyInfoCollector = new EntityPropertyInfoCollector(session.GetContextOrDefault());
            propertyInfoCollector.FindProperties(session, entityType, contextStereoType, true);
            propertyInfoCollector.FindUserDefinedProperties(session, null, contextStereoType);
            propertyInfoCollector.FindWrapperExtensionsOfTypeAndBaseTypes(session, entityType);

            var publicProperties = propertyInfoCollector.PublicGetters;
            var virtualSchemaExtensions = propertyInfoCollector.PublicCollections;
            // Virtual properties, looked up by entity type, are added as extra attributes after
            // the real ones.
            var virtualSchemaProperties = VirtualExtensionSchemaPropertyService.GetVirtualProperties(entityType);

            SetExtensionSchemaPropertiesAndRelations(
                extensionSchemaEntityViewData,
                entityType,
                publicProperties.Values,
                virtualSchemaExtensions.Values,
                virtualSchemaProperties);

            // The node is marked as loaded only after its collections have been replaced, so
            // ApplySchemaToExtensionSchemaEntity reloads it on any later pass.
            extensionSchemaEntityViewData.AreLazyChildrenLoaded = true;

            // Each relation's entity may reference the sub schema ids of compatible ancestor nodes
            // or of the root. This relies on the dialog's root view being set, and Distinct
            // removes repeated ids.
            foreach (var relation in extensionSchemaEntityViewData.Relations.Items)
            {
                var referenceableEntityViews = GetReferenceableEntityViews(relation.AssociatedEntity, contextDialog);
                relation.AssociatedEntity.ReferenceableSubSchemaIds = referenceableEntityViews.Select(e => e.SubSchemaId).Distinct().ToList();
            }

            return extensionSchemaEntityViewData;
        }

        /// <summary>
        /// An explicit StereoTypeId wins. Otherwise a composite name such as "Type|Stereo" (with
        /// '/' or '#' also accepted) names the stereo type, looked up in the project or
        /// organization context. Otherwise the global stereo type of the full type name is used.
        /// </summary>
        private Tuple<Type, IStereoType> GetContextEntityTypeAndStereoType(RiaSession session,
            ExtensionSchemaEntityViewData extensionSchemaEntityViewData)
        {
            var entityTypeWrapperName = extensionSchemaEntityViewData.EntityOrWrapperType;

            IStereoType contextStereoType = null;
            if (!(extensionSchemaEntityViewData.StereoTypeId is null))
            {
                contextStereoType = EntityService.QueryEntity<IStereoType>(session, extensionSchemaEntityViewData.StereoTypeId);
            }

            // The out argument replaces the composite name with its type part, which the type
            // lookup below needs.
            if (IsCompositeEntityTypeName(entityTypeWrapperName, out entityTypeWrapperName, out var contextStereoTypeName))
            {
                if (contextStereoType == null)
                {
                    contextStereoType = GetStereoTypeByName(session, contextStereoTypeName);
                }
            }
            else if (contextStereoType == null)
            {
                // In this branch the name has no separator, so the original value is the plain
                // type name.
                contextStereoType = session.TryGetGlobalStereoTypeByFullTypeName(extensionSchemaEntityViewData.EntityOrWrapperType);
            }

            // An unknown type name throws, even when a stereo type was resolved.
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityTypeWrapperName, out Type entityOrWrapperType))
            {
                throw new Exception($"Entity or wrapper type named '{entityTypeWrapperName}' could not be found.");
            }

            return new Tuple<Type, IStereoType>(entityOrWrapperType, contextStereoType);
        }

        private void SetExtensionSchemaPropertiesAndRelations(
            ExtensionSchemaEntityViewData extensionSchemaEntityViewData,
            Type contextType,
            ICollection<EntityPropertyInfo> properties,
            IEnumerable<EntityPropertyInfo> relations,
            IEnumerable<IVirtualExtensionSchemaProperty> virtualSchemaProperties)
        {
            // Properties with NoAccess are removed from both the getters and the collections
            // before anything is built.
            var getters = properties.Where(p => p.ExtensionAccessRestriction != QueryAccessRestrictionKind.NoAccess).ToList();
            var virtualExtensionSchemaCollections = relations.Where(p => p.ExtensionAccessRestriction != QueryAccessRestrictionKind.NoAccess).ToList();

            // Getters that are not of an entity type become attributes, and virtual attributes are
            // appended after them.
            var attributes = getters.Where(p => !p.IsEntityOrWrapperType).Select(p =>
                    InitExtensionSchemaAttributeViewData(extensionSchemaEntityViewData, p))
                .Concat(InitVirtualSchemAttributeViewDatas(extensionSchemaEntityViewData, virtualSchemaProperties))
                .ToList();

            // Entity-typed getters become single relations, with IsMultiple and IsSubset both
            // false.
            var relationViewDatas = getters
                .Where(p => p.IsEntityOrWrapperType)
                .Select(r => new ExtensionSchemaRelationViewData
                {
                    IsMultiple = false,
                    IsSubset = false,
                    AssociatedEntity = InitExtensionSchemaEntityViewData(
                        extensionSchemaEntityViewData,
                        false,
                        r)
                })
                .ToList();

            // Collections become multiple relations that are subsets by default; their child nodes
            // get default temp id availability.
            var collectionViewDatas = virtualExtensionSchemaCollections.Select(r =>
                     new ExtensionSchemaRelationViewData
                     {
                         IsMultiple = true,
                         IsSubset = true,
                         AssociatedEntity = InitExtensionSchemaEntityViewData(
                            extensionSchemaEntityViewData,
                            true,
                            r)
                     })
                .ToList();

            // Both collections are replaced outright. Single relations come before collection
            // relations, which is the order later matching and recursion follow.
            extensionSchemaEntityViewData.Attributes = new LazyViewDataCollection<ExtensionSchemaAttributeViewData>(attributes);
            extensionSchemaEntityViewData.Relations = new LazyViewDataCollection<ExtensionSchemaRelationViewData>(relationViewDatas.Concat(collectionViewDatas).ToList());
        }

        /// <summary>
        /// The candidates are the ancestors of the node within the dialog tree plus the root,
        /// filtered down to those whose stereo type or entity type fits the node.
        /// </summary>
        private IEnumerable<ExtensionSchemaEntityViewData> GetReferenceableEntityViews(ExtensionSchemaEntityViewData entityView, ExtensionSchemaDialogData contextDialog)
        {
            return GetParentEntityViews(entityView, contextDialog.EntityView)
                .Concat(new[] { contextDialog.EntityView })
                .Where(parent => IsEntityViewReferenceable(parent, entityView));
        }

        /// <summary>
        /// Searches the tree below the scope recursively. It yields the scope when one of its
        /// relations directly holds a node with the target's sub schema id. For each relation on a
        /// path to the target, it yields the deeper ancestors first and then the relation's own
        /// entity.
        /// </summary>
        private IEnumerable<ExtensionSchemaEntityViewData> GetParentEntityViews(ExtensionSchemaEntityViewData entityView, ExtensionSchemaEntityViewData scope)
        {
            // A scope without relations is a leaf and yields nothing.
            if (scope.Relations == null || !scope.Relations.Items.Any())
            {
                yield break;
            }

            if (scope.Relations.Items.FirstOrDefault(rel => rel.AssociatedEntity.SubSchemaId == entityView.SubSchemaId) != null)
            {
                yield return scope;
            }

            foreach (var rel in scope.Relations.Items)
            {
                var subNodes = GetParentEntityViews(entityView, rel.AssociatedEntity).ToList();
                // A relation's entity is also treated as the direct parent when its id hierarchy
                // equals the target's hierarchy without the last element. Example: a target with
                // hierarchy [root, a, b] matches an entity whose hierarchy is [root, a], even when
                // the tree does not hold the target itself.
                var isOwnAncestor =
                    scope.SubSchemaId != null &&
                    entityView.SubSchemaId != null &&
                    JsonSchemaIdService.GetHierarchyTopDownFromSchemaId(entityView.SubSchemaId) is { } ids &&
                    JsonSchemaIdService.GetHierarchyTopDownFromSchemaId(rel.AssociatedEntity.SubSchemaId).SequenceEqual(ids.Take(ids.Length - 1));

                // Branches that neither lead to the target nor are its parent by id are skipped.
                if (!subNodes.Any() && !isOwnAncestor)
                {
                    continue;
                }

                foreach (var sub in subNodes)
                {
                    yield return sub;
                }

                // The relation's entity follows its descendants, so each branch is listed deepest
                // first.
                yield return rel.AssociatedEntity;
            }
        }

        /// <summary>
        /// When both nodes have a stereo type id, those ids alone decide. Otherwise the candidate
        /// is accepted only when the referencing node has no stereo type and the type parts of both
        /// composite names are equal and non-empty. Example: a referencing node with a stereo id
        /// and a candidate without one always gives false.
        /// </summary>
        private bool IsEntityViewReferenceable(ExtensionSchemaEntityViewData referencedCandidate, ExtensionSchemaEntityViewData referencingEntityView)
        {
            if (!(referencedCandidate.StereoTypeId is null) && !(referencingEntityView.StereoTypeId is null))
            {
                return referencedCandidate.StereoTypeId == referencingEntityView.StereoTypeId;
            }

            var candidateEntityTypeName = GetEntityTypeOfCompositeTypeName(referencedCandidate.EntityOrWrapperType);
            var referencingEntityTypeName = GetEntityTypeOfCompositeTypeName(referencingEntityView.EntityOrWrapperType);

            return referencingEntityView.StereoTypeId is null &&
                !string.IsNullOrEmpty(candidateEntityTypeName) &&
                !string.IsNullOrEmpty(referencingEntityTypeName) &&
                candidateEntityTypeName == referencingEntityTypeName;
        }

        private string GetEntityTypeOfCompositeTypeName(string compositeEntityOrWrapperType)
        {
            // Only the type part is returned; for a name without a separator it is the name
            // itself, and for null it is null.
            IsCompositeEntityTypeName(compositeEntityOrWrapperType, out var entityTypeName, out _);
            return entityTypeName;
        }

        /// <summary>
        /// Splits a composite "Type|Stereo" name after turning '/' and '#' into '|'. Example:
        /// "Ns.Entity#Special" gives "Ns.Entity" and "Special" and returns true. Only the first two
        /// segments are used. Without a separator the input comes back unchanged with a null stereo
        /// name and false.
        /// </summary>
        private bool IsCompositeEntityTypeName(string compositeEntityOrWrapperType, out string entitOrWrapperTypeName, out string stereoTypeName)
        {
            entitOrWrapperTypeName = compositeEntityOrWrapperType;
            stereoTypeName = null;

            if (compositeEntityOrWrapperType == null)
            {
                return false;
            }

            compositeEntityOrWrapperType = compositeEntityOrWrapperType.Replace('/', '|').Replace('#', '|');
            if (compositeEntityOrWrapperType.Contains('|'))
            {
                var splittedEntityWrapperName = compositeEntityOrWrapperType.Split('|');
                entitOrWrapperTypeName = splittedEntityWrapperName[0];
                stereoTypeName = splittedEntityWrapperName[1];

                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks the name up in the session's current context, but only when that context is a
        /// Project or an Organization. Any other context, or a name that is not found, throws.
        /// </summary>
        private IStereoType GetStereoTypeByName(RiaSession session, string contextStereoTypeName)
        {
            IStereoType contextStereoType = null;
            var context = session.GetContext();
            if (context is Project contextProject)
            {
                contextStereoType = contextProject.GetStereoTypeByName(session, contextStereoTypeName);
            }
            else if (context is Organization contextOrganization)
            {
                contextStereoType = contextOrganization.GetStereoTypeByName(session, contextStereoTypeName);
            }

            if (contextStereoType == null)
            {
                throw new Exception($"StereoType '{contextStereoTypeName}' does not exist.");
            }

            return contextStereoType;
        }

        /// <summary>
        /// Returns the localization key recorded for the property name, or an empty string when
        /// there are no localizations or no entry for that name.
        /// </summary>
        private string GetLocalizationKey(EntityPropertyInfo entityPropertyInfo, string propertyName)
        {
            var localizations = entityPropertyInfo.Localizations;
            if (localizations == null || !localizations.Any())
            {
                return string.Empty;
            }

            // string.Equals is ordinal, so the property name must match exactly, including case.
            var localization = entityPropertyInfo.Localizations
                .FirstOrDefault(l => l.PropertyName.Equals(propertyName));

            if (localization == null)
            {
                return string.Empty;
            }

            return localization.LocalizationKey;
        }

        /// <summary>
        /// Sets the specified json schema to an extension schema.
        /// </summary>
        /// <param name="session">A session object to the RIA backend.</param>
        /// <param name="contextEntity">The extension schema entity to set the json schema on.</param>
        /// <param name="inputViewDatas">
        /// Must contain an instance of <see cref="ExtensionSchemaJsonSchemaImportViewData"/>.
        /// </param>
        /// <param name="filter">
        /// No filtering is applied to the ExtensionSchemaDialogData. If provided any filtering gets ignored.
        /// </param>
        /// <returns>Null if the schema was set. Otherwise an instance of <see cref="ExtensionSchemaJsonSchemaImportResultViewData"/></returns>
        public ViewData SetJsonSchema(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextExtensionSchema = contextEntity as ExtensionSchema;
            var jsonSchemaImportViewData = inputViewDatas.OfType<ExtensionSchemaJsonSchemaImportViewData>().FirstOrDefault();
            // The context entity is checked first, so a wrong context throws before the import
            // data is looked at.
            if (contextExtensionSchema is null)
            {
                throw new ArgumentException($"contextEntity must be of type '{typeof(ExtensionSchema).Name}'", nameof(contextEntity));
            }

            if (jsonSchemaImportViewData == null)
            {
                throw new ArgumentException($"inputViewModel of type '{typeof(ExtensionSchemaJsonSchemaViewData).Name}' must be present", nameof(inputViewDatas));
            }

            var schemaReader = new JsonSchemaV7Reader();
            // The imported schema text is parsed here; the writer below builds on this same
            // reader.
            schemaReader.ReadSchema(jsonSchemaImportViewData.Schema);

            var schemaValidator = new JsonSchemaValidator(schemaReader);

            // The entity type and the hierarchy meta values are validated before the target type
            // and stereo type are resolved from them.
            schemaValidator.ValidateEntityType();
            schemaValidator.ValidateStereoTypeHierarchy();

            var targetEntityType = GetTargetEntityOrWrapperTypeOfJsonSchema(schemaReader);
            var targetStereoType = GetTargetStereoTypeOfJsonSchema(session, schemaReader, targetEntityType);

            // AllowReassigningContextStereoType works in three states. Null means the user has not
            // decided yet, so a differing hierarchy returns a prompt result. True reassigns the
            // entity type and context stereo type to the schema's targets before validation. False
            // keeps the current context and goes on to validation.
            if (jsonSchemaImportViewData.AllowReassigningContextStereoType.HasValue)
            {
                if (jsonSchemaImportViewData.AllowReassigningContextStereoType.Value)
                {
                    contextExtensionSchema.EntityOrWrapperType = targetEntityType.FullName;
                    contextExtensionSchema.ContextStereoType = targetStereoType;
                }
            }
            else if (schemaReader.GetMetaPropertyValue("StereoTypeHierarchy") !=
                    contextExtensionSchema.ContextStereoType.GetStereoTypeHierarchy(session))
            {
                // Nothing is saved in this case; the client receives both stereo type names so it
                // can ask the user and call again with a decision.
                return new ExtensionSchemaJsonSchemaImportResultViewData
                {
                    IsContextStereoTypeIncompatible = true,
                    CurrentContextStereoTypeName = contextExtensionSchema.ContextStereoType.Name,
                    ContextStereoTypeNameToAssign = targetStereoType.Name
                };
            }

            try
            {
                // Full validation runs against whichever context stereo type is now set, possibly
                // the reassigned one.
                schemaValidator.ValidateAll(session, contextExtensionSchema.ContextStereoType);
            }
            catch (JsonSchemaValidationInvalidEntityTypeException)
            {
                // Only an invalid entity type is handled; other validation exceptions propagate to
                // the caller.
                if (jsonSchemaImportViewData.AllowReassigningContextStereoType.HasValue)
                {
                    if (jsonSchemaImportViewData.AllowReassigningContextStereoType.Value)
                    {

                        // Reassigns to the schema's targets and validates again; a second failure
                        // propagates and nothing is saved.
                        contextExtensionSchema.EntityOrWrapperType = targetEntityType.FullName;
                        contextExtensionSchema.ContextStereoType = targetStereoType;

                        schemaValidator.ValidateAll(session, contextExtensionSchema.ContextStereoType);
                    }
                    else
                    {
                        // An explicit refusal returns the incompatibility result instead of
                        // saving.
                        return new ExtensionSchemaJsonSchemaImportResultViewData
                        {
                            IsContextStereoTypeIncompatible = true,
                            CurrentContextStereoTypeName = contextExtensionSchema.ContextStereoType.Name,
                            ContextStereoTypeNameToAssign = targetStereoType.Name
                        };
                    }
                }
                else
                {
                    // Without a decision, an entity type mismatch is reported the same way as a
                    // hierarchy mismatch.
                    return new ExtensionSchemaJsonSchemaImportResultViewData
                    {
                        IsContextStereoTypeIncompatible = true,
                        CurrentContextStereoTypeName = contextExtensionSchema.ContextStereoType.Name,
                        ContextStereoTypeNameToAssign = targetStereoType.Name
                    };
                }
            }

            // The writer keeps the imported schema content and overwrites only the hierarchy meta
            // value, so the stored hierarchy matches the context stereo type the schema is saved
            // under.
            var jsonSchemaWriter = new JsonSchemaV7Writer(schemaReader);

            jsonSchemaWriter.AddOrUpdateMetaProperty(
                "StereoTypeHierarchy",
                contextExtensionSchema.ContextStereoType.GetStereoTypeHierarchy(session));

            contextExtensionSchema.Schema = jsonSchemaWriter.GenerateSchema();

            // Persists the entity, with the new schema and any reassigned type and stereo type. A
            // null return tells the client that the import succeeded.
            session.SaveOrUpdate(contextExtensionSchema);

            return null;
        }

        /// <summary>
        /// Creates an unloaded, unchecked child node for a relation, with a fresh attribute
        /// collection and a sub schema id derived from the parent node and the relation.
        /// Collections get default temp id availability; single relations compute it from the
        /// relation.
        /// </summary>
        private ExtensionSchemaEntityViewData InitExtensionSchemaEntityViewData(ExtensionSchemaEntityViewData parentExtensionSchemaEntityViewData, bool isMultiple, EntityPropertyInfo relation)
        {
            var tempIdAvailabilityInfo = isMultiple ? new TempIdAvailabilityInfo() : TempIdAvailaibilityService.CalculateAvailabilityInfo(relation);

            return new ExtensionSchemaEntityViewData
            {
                Name = relation.NavigationPath,
                EntityOrWrapperType = relation.TypeAsString,
                Attributes = new LazyViewDataCollection<ExtensionSchemaAttributeViewData>(1),
                IsChecked = false,
                SupportsTempIdAttribute = tempIdAvailabilityInfo.IsTempIdAvailable,
                SupportsTempRefIdAttribute = tempIdAvailabilityInfo.IsTempRefIdAvailable,
                IsMultiple = isMultiple,
                SourceArtifactPropertyName = relation.SourceArtifactPropertyName,
                LocalizationKey = GetLocalizationKey(relation, relation.NavigationPath),
                StereoTypeId = relation.StereoTypeId,
                SubSchemaId = JsonSchemaIdBuilder.BuildSubSchemaId(parentExtensionSchemaEntityViewData, relation)
            };
        }

        /// <summary>
        /// An attribute is editable only when it is not a formula, has a setter and is ReadWrite.
        /// Formula attributes are neither required nor able to be required. Every attribute starts
        /// read-only and takes the parent's check state, with an indeterminate parent counting as
        /// unchecked.
        /// </summary>
        private ExtensionSchemaAttributeViewData InitExtensionSchemaAttributeViewData(ExtensionSchemaEntityViewData parentExtensionSchemaEntityViewData, EntityPropertyInfo entityPropertyInfo)
        {
            var isFormulaProperty = entityPropertyInfo.TypeAsString == FormulaPropertyType;

            return new ExtensionSchemaAttributeViewData
            {
                Name = entityPropertyInfo.NavigationPath,
                TypeAsString = entityPropertyInfo.TypeAsString,
                CanBeEditableAttribute = !isFormulaProperty && entityPropertyInfo.HasSetter && entityPropertyInfo.ExtensionAccessRestriction == QueryAccessRestrictionKind.ReadWrite,
                CanBeRequiredAttribute = !isFormulaProperty,
                IsReadOnlyAttribute = true,
                IsRequiredAttribute = !isFormulaProperty,
                IsChecked = parentExtensionSchemaEntityViewData.IsChecked.GetValueOrDefault(),
                EnumValues = entityPropertyInfo.EnumValues,
                LocalizationKey = GetLocalizationKey(entityPropertyInfo, entityPropertyInfo.NavigationPath)
            };
        }

        private IList<ExtensionSchemaAttributeViewData> InitVirtualSchemAttributeViewDatas(ExtensionSchemaEntityViewData parentExtensionSchemaEntityViewData, IEnumerable<IVirtualExtensionSchemaProperty> virtualSchemaProperties)
        {
            // Builds one attribute per virtual property, keeping the order of the input.
            IList<ExtensionSchemaAttributeViewData> virtualSchemaAttributes = new List<ExtensionSchemaAttributeViewData>();
            foreach (var virtualProperty in virtualSchemaProperties)
            {
                virtualSchemaAttributes.Add(
                    InitVirtualSchemAttributeViewDatas(parentExtensionSchemaEntityViewData, virtualProperty));
            }

            return virtualSchemaAttributes;
        }

        /// <summary>
        /// A virtual property counts as a temp id attribute when it implements
        /// ITempIdVirtualProperty. It also counts as a temp ref id attribute when the parent node
        /// supports temp ref ids.
        /// </summary>
        private ExtensionSchemaAttributeViewData InitVirtualSchemAttributeViewDatas(ExtensionSchemaEntityViewData parentExtensionSchemaEntityViewData, IVirtualExtensionSchemaProperty virtualSchemaProperty)
        {
            var tempIdVirtualProperty = virtualSchemaProperty as ITempIdVirtualProperty;

            return new ExtensionSchemaAttributeViewData
            {
                Name = virtualSchemaProperty.PropertyName,
                TypeAsString = virtualSchemaProperty.PropertyType.FullName,
                CanBeEditableAttribute = virtualSchemaProperty.CanSetValue,
                CanBeRequiredAttribute = virtualSchemaProperty.CanBeRequired,
                IsReadOnlyAttribute = true,
                IsRequiredAttribute = virtualSchemaProperty.CanBeRequired,
                IsTempIdAttribute = tempIdVirtualProperty != null,
                IsTempRefIdAttribute = tempIdVirtualProperty != null && parentExtensionSchemaEntityViewData.SupportsTempRefIdAttribute,
                IsChecked = parentExtensionSchemaEntityViewData.IsChecked.GetValueOrDefault(),
                LocalizationKey = GetVirtualPropertyLocalizationKey(parentExtensionSchemaEntityViewData, virtualSchemaProperty, tempIdVirtualProperty)
            };
        }

        /// <summary>
        /// A property that is not a temp id uses its own key. A temp id uses its plain key when the
        /// parent does not support temp ref ids, and its temp ref id key when it does.
        /// </summary>
        private string GetVirtualPropertyLocalizationKey(ExtensionSchemaEntityViewData parentExtensionSchemaEntityViewData, IVirtualExtensionSchemaProperty virtualSchemaProperty, ITempIdVirtualProperty tempIdVirtualProperty)
        {
            if (tempIdVirtualProperty == null)
            {
                return virtualSchemaProperty.PropertyNameLocalizationKey;
            }

            if (!parentExtensionSchemaEntityViewData.SupportsTempRefIdAttribute)
            {
                return tempIdVirtualProperty.PropertyNameLocalizationKey;
            }

            return tempIdVirtualProperty.TempRefIdPropertyLocalizationKey;
        }
    }
}
