/*
 * Derives new model elements from one existing context element with an AI prompt, and links each
 * accepted element back to the context element through a configured relationship type.
 * InitializeAiAssistantPaneViewData fills the pane with the elements already linked that way.
 * GetResponseSchema wraps the configured per-element JSON schema into an object that holds an
 * "elements" array. ProcessPrompts runs the chain of thought and turns each array entry into a
 * proposed item with parsed, writeable properties. ProcessResult then creates the selected
 * proposals under the storage location and connects them with CreateRShip. The methods share the
 * inherited Session, ConfigurableAiAssistant, the context, target and relationship stereotypes and
 * RShipEntityOrWrapperTypeFullName, and three switches must agree on each relationship kind:
 * CreateRShip, GetExistingElements and TryGetBuiltInAiAssistantRelationshipTypeInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.DataObjects;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.Extensions;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Newtonsoft.Json.Linq;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants
{
    /// <summary>
    /// Assistant whose context and result are both IElement, with each proposed or existing element
    /// carried as an AiAssistantItemElementViewData. Session, the configured assistant, the
    /// stereotypes, Language and the chain-of-thought calls come from AiAssistantBase and are read
    /// throughout this class.
    /// </summary>
    public class DeriveElementsFromElementAssistant : AiAssistantBase<IElement, IElement, AiAssistantItemElementViewData>
    {
        /// <summary>
        /// Returns true for any stereotype, so this assistant is offered for every context
        /// stereotype; the context type is checked later, when a relationship is created or
        /// existing elements are read.
        /// </summary>
        public override bool IsValid(IStereoType stereoType)
        {
            return true;
        }
        /// <summary>
        /// Built with yield return, so the reflection scan below runs again each time a caller
        /// starts enumerating, and entries are produced in the order written here.
        /// </summary>
        public override IEnumerable<Type> SupportedRshipTypes
        {
            get
            {
                // IsAssignableFrom is also true for the interface itself, so IDependsRelationship
                // is yielded along with every type in its assembly that implements it.
                Type dependsRelationshipType = typeof(IDependsRelationship);
                foreach (Type t in dependsRelationshipType.Assembly.GetTypes().Where(t => dependsRelationshipType.IsAssignableFrom(t)))
                {
                    yield return t;
                }
                // Each fixed kind from here to ICommunicatesRelationship has its own case in
                // CreateRShip, GetExistingElements and
                // TryGetBuiltInAiAssistantRelationshipTypeInfo. A new kind added here needs a case
                // in all three, or it falls to the generic client/server path or returns no type
                // info.
                yield return typeof(IAggregation);
                yield return typeof(IAssociation);
                yield return typeof(IGeneralisation);
                yield return typeof(IExtendsRelationship);
                yield return typeof(IUseCaseGeneralization);
                yield return typeof(IUsesRelationship);
                yield return typeof(IActorGeneralization);
                yield return typeof(ICommunicatesRelationship);

                // Adds the context entity or wrapper type of every cached entity type that wraps
                // IDomainDependency. These wrapper types reach CreateRShip and GetExistingElements
                // as the relationship type; those not matched there by full name go to the
                // GetRShipInfo client/server lookup.
                foreach (var t in EntityTypeCache.GetEntityTypeInfos())
                {
                    if (t.WrappedEntityType == typeof(IDomainDependency))
                    {
                        yield return t.ContextEntityOrWrapperType;
                    }
                }
            }
        }

        /// <summary>
        /// Returning true lets the base class offer subsets of owned elements as storage locations;
        /// ProcessPrompts and ProcessResult still reject any location that fails IsValidOwner.
        /// </summary>
        public override bool SupportsOwnedElementSubsets
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// German text only when Language equals "de-DE", compared case-insensitively; any other
        /// language gets English. These are verbatim strings without interpolation, so the
        /// {$project.Name} and {$project.Description} placeholders stay in the text as written.
        /// </summary>
        public override string BaseInstruction
        {
            get
            {
                if (Language.Equals("de-DE", StringComparison.InvariantCultureIgnoreCase))
                {
                    return @"Du bist Mitarbeiter im Projekt '{$project.Name}' mit der Projektbeschreibung '{$project.Description}'. ";
                }
                return @"You are an employee in the project '{$project.Name}' with the project description '{$project.Description}'. ";
            }
        }

        /// <summary>
        /// Interpolated verbatim strings: {Language} is filled in here and the doubled quotes
        /// become literal quotes. The text asks the model for valid JSON with GUID ids;
        /// ProcessPrompts reads the generatedAiGuid field of each entry to recognise proposals that
        /// are already listed.
        /// </summary>
        public override string AppendedInstruction
        {
            get
            {
                if (Language.Equals("de-DE", StringComparison.InvariantCultureIgnoreCase))
                {
                    return $@"Gib die Ergebnisse in der Sprache ""{Language}"" aus. Gib alle Ergebnisse in validem JSON aus. Generiere die IDs (GeneratedAiAssistantId, generatedAiGuid) immer als eindeutige, gültige GUID. ";
                }
                return $@"Output the results in the language ""{Language}"". Output all results in valid JSON format. Always generate the IDs (GeneratedAiAssistantId, generatedAiGuid) as a unique GUID in the format ""xxxxxxxx-xxxx-xxxx-xxxxxx-xxxxxxxxxxxx"" (32 hexadecimal characters, in 5 blocks separated by hyphens). ";
            }
        }

        public override bool InstructionIsEditable
        {
            get
            {
                return true;
            }
        }

        public override bool BaseInstructionIsOverwritten
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// One German prompt at position 0, used whatever Language is set. The null-conditional
        /// operators put empty text in place of a stereotype name that is not configured, and
        /// OrderBy turns the single-item list into the IOrderedEnumerable the override has to
        /// return.
        /// </summary>
        public override IOrderedEnumerable<AiAssistantPrompt> BaseChainOfThought
        {
            get
            {
                var basePromptValue = $"1. Analysiere den gegebenen Kontext und extrahiere die Hauptaspekte des Elements vom Typ {ContextElementStereoType?.Name}.{Environment.NewLine}" +
                                      $"2. Leite Elemente vom Typ {TargetElementStereoType?.Name} ab und beschreibe die Elemente klar und prägnant.{Environment.NewLine}" +
                                      $"3. Achte auf gültige JSON-Syntax und korrekte GUID-Formate.{Environment.NewLine}";

                var basePrompt = new AiAssistantPrompt
                {
                    Position = 0,
                    Prompt = basePromptValue,
                };
                return (new List<AiAssistantPrompt> { basePrompt }).OrderBy(p => p.Position);
            }
        }

        public override bool ChainOfThoughtIsEditable
        {
            get
            {
                return true;
            }
        }

        public override bool BaseChainOfThoughtIsOverwritten
        {
            get
            {
                return true;
            }
        }

        public override bool IsContextElementDescriptionPropertySelectable
        {
            get
            {
                return true;
            }
        }

        public override bool IsTargetElementDescriptionPropertySelectable
        {
            get
            {
                return true;
            }
        }

        public override bool IsResponseSchemaSelectable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Adds no variables of its own; prompt variables are exactly those of the base class.
        /// </summary>
        public override Dictionary<string, string> GetVariables()
        {
            return base.GetVariables();
        }

        /// <summary>
        /// Turns the configured per-element schema into a response schema. Example:
        /// {"$schema":"S","type":"object","properties":{"name":{"type":"string"}},"required":["name"]}
        /// becomes
        /// {"$schema":"S","type":"object","properties":{"elements":{"type":"array","items":{"type":"object","properties":{"name":…,"generatedAiGuid":{"type":"string"}},"required":["name","generatedAiGuid"]}}}},
        /// which is the "elements" shape that ProcessPrompts reads.
        /// </summary>
        public override string GetResponseSchema()
        {
            // A missing schema object or empty schema text fails at once with a message key,
            // before anything is parsed or logged.
            if (ConfigurableAiAssistant.ResponseSchema == null || string.IsNullOrEmpty(ConfigurableAiAssistant.ResponseSchema.Schema))
            {
                throw new Exception("_MESSAGE_|AiAssistant_ConfiguredSchemaNotValid");
            }

            _logger.Info($"orig ResponseSchema:{Environment.NewLine}{ConfigurableAiAssistant.ResponseSchema.Schema}");
            // JObject.Parse throws when the text is not valid JSON or its root is not an object,
            // so a schema that passes the check above can still fail here.
            var originalJson = JObject.Parse(ConfigurableAiAssistant.ResponseSchema.Schema);
            // The $schema keyword is taken off the per-element schema and put back only on the
            // outer root, so it appears once, at the top of the wrapped schema.
            var schemaToken = originalJson["$schema"];
            originalJson.Remove("$schema");
            // generatedAiGuid is added only when "properties" is an object, and made required only
            // when a "required" array already exists; a schema without that array gets the field
            // as optional.
            if (originalJson["properties"] is JObject innerElementsProperties)
            {
                innerElementsProperties.Add("generatedAiGuid", new JObject { ["type"] = "string" });
                if (originalJson["required"] is JArray requiredList)
                {
                    requiredList.Add("generatedAiGuid");
                }
            }
            // The original object, now without $schema, becomes the items schema of the "elements"
            // array, so every generated entry has to satisfy the configured schema plus the id
            // field.
            var finalJson = new JObject
            {
                ["$schema"] = schemaToken,
                ["type"] = "object",
                ["properties"] = new JObject
                {
                    ["elements"] = new JObject
                    {
                        ["type"] = "array",
                        ["items"] = originalJson
                    }
                }
            };

            var responseSchema = finalJson.ToString();
            _logger.Info($"ResponseSchema:{Environment.NewLine}{responseSchema}");
            return responseSchema;
        }

        /// <summary>
        /// Fills the pane before any prompt runs: the context name and description, the assistant
        /// id, and one item for each element already linked to the context element through the
        /// configured relationship. Each item carries the configured simple properties together
        /// with their kind and format for editing.
        /// </summary>
        public override void InitializeAiAssistantPaneViewData(IElement contextElement, AiAssistantPaneViewData aiAssistantPaneViewData)
        {
            // Resolves the relationship type from its configured full name; an unknown name stops
            // the pane from opening with an exception.
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(RShipEntityOrWrapperTypeFullName, out Type rshipType))
            {
                throw new Exception($"The type {RShipEntityOrWrapperTypeFullName} could not be found.");
            }

            if (TargetRshipStereoType == null)
            {
                Session.GetGlobalStereoTypeByType(rshipType);
            }

            aiAssistantPaneViewData.ContextElementName = contextElement?.Name;
            aiAssistantPaneViewData.ContextElementDescription = GetContextElementDescription(contextElement);
            aiAssistantPaneViewData.AiAssistantItems = new ViewDataCollection<ViewData>();
            aiAssistantPaneViewData.QueryId = EntityService.GetEntityId(Session, ConfigurableAiAssistant);

            // GetExistingElements returns whatever sits on the other end of the relationship. Only
            // elements whose stereotype is the target stereotype or one of its substereotypes are
            // kept, so an element that has only the parent stereotype of a configured
            // substereotype is left out.
            var existingElements = GetExistingElements(contextElement).Where(r => r.StereoType.IsStereotypeOrSubStereotypeOf(TargetElementStereoType)).ToList();

            // The root stereotype is computed once and shown as SuperStereoTypeName on every item,
            // whichever substereotype an element actually has.
            var rootStereotypeOfTargetType = TargetElementStereoType.GetRootStereoType(Session);

            // Type info is cached by property name across all elements of this call. The first
            // element that resolves a name decides its kind, format, localization key and enum
            // values for every later element.
            var propertyInfo = new Dictionary<string, AiAssistantItemPropertyTypeInfo>();
            // Top-level simple property names from the configured response schema; a missing or
            // unparsable schema yields no names, and the items then carry no extra properties.
            var configuredProperties = GetSimplePropertyNamesFromJsonSchema(ConfigurableAiAssistant.ResponseSchema?.Schema).ToList();

            foreach (IElement element in existingElements)
            {
                var itemElement = new AiAssistantItemElementViewData
                {
                    EntityId = element.GetEntityId(Session),
                    GeneratedAiAssistantId = element.GeneratedAiAssistantId,
                    Name = element.Name,
                    StereoTypeName = element.StereoType.Name,
                    StereoTypeId = EntityService.GetEntityId(Session, element.StereoType),
                    SuperStereoTypeName = rootStereotypeOfTargetType.Name
                };
                // The description is set only when the configured description property can be read
                // as a string; otherwise the item's Description keeps its default.
                if (PropertyReader.TryGetElementPropertyValueAsString(Session, element, ConfigurableAiAssistant.TargetElementDescriptionPropertyName, out var description))
                {
                    itemElement.Description = description;
                }

                itemElement.Properties = new ViewDataCollection<AiAssistantItemElementPropertyViewData>();
                foreach (var propertyName in configuredProperties)
                {
                    // Name, the two id fields and the description property already have dedicated
                    // fields on the item, so they are not repeated as properties. Both sides are
                    // lowercased; a null description property name lowercases to null and never
                    // matches.
                    if (propertyName.ToLower().Equals("name") ||
                        propertyName.ToLower().Equals("generatedaiguid") ||
                        propertyName.ToLower().Equals("generatedaiassistantid") ||
                        propertyName.ToLower().Equals(ConfigurableAiAssistant.TargetElementDescriptionPropertyName?.ToLower()))
                    {
                        continue;
                    }

                    // The type info comes back either as a reflected PropertyInfo or as a modelled
                    // IPropertyType. A null type info means the element has no such property, so
                    // the name is skipped for this element only.
                    PropertyReader.TryGetPropertyValue(Session, element, propertyName, out var propertyTypeInfoOrObjectifPropertyType, out var propertyValue);
                    if (propertyTypeInfoOrObjectifPropertyType == null)
                    {
                        continue;
                    }

                    var propertyViewData = new AiAssistantItemElementPropertyViewData
                    {
                        Key = propertyName,
                        Value = propertyValue
                    };
                    var propertyTypeKind = PropertyTypeKind.Unknown;
                    var largeTextFormat = LargeTextFormat.SingleLine;

                    // A cached entry wins over this element's own type info, which keeps kind and
                    // enum values the same for one property name across all items.
                    if (propertyInfo.TryGetValue(propertyName, out var cachedTypeInfo))
                    {
                        propertyTypeKind = cachedTypeInfo.PropertyTypeKind;
                        largeTextFormat = cachedTypeInfo.LargeTextFormat;
                    }
                    else if (propertyTypeInfoOrObjectifPropertyType is PropertyInfo typeInfo)
                    {
                        propertyTypeKind = typeInfo.GetPropertyTypeKind();
                        var format = LargeTextFormatAttribute.GetFromType(typeInfo);
                        if (format != null)
                        {
                            Enum.TryParse(format.Format, out largeTextFormat);
                        }

                        cachedTypeInfo = new AiAssistantItemPropertyTypeInfo(typeInfo, propertyTypeKind, largeTextFormat);
                        propertyInfo.Add(propertyName, cachedTypeInfo);
                    }
                    else if (propertyTypeInfoOrObjectifPropertyType is IPropertyType propertyType)
                    {
                        propertyTypeKind = propertyType.GetPropertyTypeKind();
                        if (propertyType.LargeTextFormat == LargeTextFormat.SingleLine ||
                            propertyType.LargeTextFormat == LargeTextFormat.MultiLine)
                        {
                            largeTextFormat = propertyType.LargeTextFormat;
                        }

                        cachedTypeInfo = new AiAssistantItemPropertyTypeInfo(propertyType, propertyTypeKind, largeTextFormat);
                        propertyInfo.Add(propertyName, cachedTypeInfo);
                    }
                    else
                    {
                        continue;
                    }

                    propertyViewData.PropertyTypeKind = propertyTypeKind;
                    propertyViewData.LargeTextFormat = largeTextFormat;
                    propertyViewData.LocalizationKey = cachedTypeInfo.LocalizationKey;
                    propertyViewData.AvailableEnumValues = new ViewDataCollection<EnumPropertyValueViewData>(cachedTypeInfo.EnumValues);

                    // Enum properties show the Key of the enum entry whose Value matches the
                    // stored value as text, ignoring case. Example: a stored "high" matches an
                    // entry with Value "High" and is replaced by that entry's Key; no match leaves
                    // the value null.
                    if (propertyTypeKind == PropertyTypeKind.Enum)
                    {
                        propertyViewData.Value = cachedTypeInfo.EnumValues.FirstOrDefault(ev =>
                            ev.Value.Equals(propertyViewData.Value?.ToString(), StringComparison.InvariantCultureIgnoreCase))?.Key;
                        _logger.Info($"Property: {propertyViewData.PropertyTypeKind} {propertyViewData.Key}: (Type={propertyViewData.Value?.GetType().Name}): {(propertyViewData.Value as EnumPropertyValueViewData)?.Value}");
                    }
                    else
                    {
                        _logger.Info($"Property: {propertyViewData.PropertyTypeKind} {propertyViewData.Key}: (Type={propertyViewData.Value?.GetType().Name}): {propertyViewData.Value}");
                    }

                    itemElement.Properties.Add(propertyViewData);
                }

                aiAssistantPaneViewData.AiAssistantItems.Add(itemElement);
            }
        }

        /// <summary>
        /// Checks the storage location, runs the chain of thought and turns the model's JSON into
        /// proposed items. Nothing is saved here; the items become elements only in ProcessResult.
        /// </summary>
        public override AiAssistantPaneViewData ProcessPrompts(IElement contextElement, AiAssistantPaneViewData assistantViewData)
        {
            // The configured storage location wins; without one the new elements would go to the
            // context element's owner. A null or unsuitable location fails before the model is
            // called, so no prompt is spent on results that could not be stored.
            var target = AiAssistantStorageLocation ?? contextElement.Owner;
            if(!IsValidOwner(Session, target, TargetElementStereoType))
            {
                throw new Exception("_MESSAGE_|AiAssistant_ConfiguredOwnerNotValid");
            }

            // The prompt is built from the context element and the submitted pane data and then
            // processed. AssistantId, ThreadId and ResponseId are read into the result only after
            // this call.
            var prompt = BuildChainOfThought(contextElement, assistantViewData);
            var response = ProcessChainOfThought(contextElement, prompt);

            var result = new AiAssistantPaneViewData
            {
                AssistantId = AssistantId,
                ThreadId = ThreadId,
                ResponseId = ResponseId,
                AiAssistantItems = new ViewDataCollection<ViewData>(),
                QueryId = EntityService.GetEntityId(Session, ConfigurableAiAssistant),
            };

            _logger.Info($"Response: {Environment.NewLine}{response}");
            // An empty response becomes null and leads to the warning below; a non-empty response
            // that is not a JSON object makes JObject.Parse throw.
            var generatedElementsAsJson = string.IsNullOrEmpty(response) ? null : JObject.Parse(response);
            
            // Takes the first top-level property whose lowercased name is "elements", so
            // "Elements" is accepted as well.
            var generatedElements = generatedElementsAsJson?.Children<JProperty>().
                FirstOrDefault(prop => prop.Name.ToLower().Equals("elements"));
            // A response without an elements value ends with a warning and an empty item list
            // rather than an exception.
            if (generatedElements?.Value == null)
            {
                Session.AddServerMessage(MessageType.Warning, "No elements found in the result.");
                return result;
            }

            var rootStereotypeOfTargetType = TargetElementStereoType.GetRootStereoType(Session);
            // Names of elements under the storage location that have the target's root stereotype.
            // GetUniqueName is given these names below when each proposal is named.
            var elementNames = target != null ? target.OwnedElements.Where(elem => elem.StereoType.IsStereotypeOrSubStereotypeOf(rootStereotypeOfTargetType)).Select(elem => elem.Name).ToList() : null;
            
            foreach (JToken child in generatedElements.Value)
            {
                var children = child.Children<JProperty>();
                // Matches the id field by lowercased name, so "GeneratedAiGuid" and
                // "generatedaiguid" are both read.
                var generatedIdentifierProperty = children.FirstOrDefault(prop => prop.Name.ToLower().Equals("generatedAiGuid".ToLower()));

                // generatedAiGuid
                
                var generatedIdentifierOfAiAssistant = generatedIdentifierProperty?.Value?.ToString();
                // Skips an entry whose id equals that of an item already in the submitted pane
                // data with a valid ViewDataId, so asking again does not list the same proposal
                // twice. An entry without an id equals any such item whose id is also null.
                var itemExists = assistantViewData.AiAssistantItems.Items.OfType<AiAssistantItemElementViewData>().
                    Any(item => 
                                    item.ViewDataId.IsValid && 
                                    item.GeneratedAiAssistantId == generatedIdentifierOfAiAssistant);
                if (itemExists)
                {
                    continue;
                }

                var elementItemViewData = new AiAssistantItemElementViewData
                {
                    GeneratedAiAssistantId = generatedIdentifierOfAiAssistant,
                };

                var nameProperty = children.FirstOrDefault(prop => prop.Name.ToLower().Equals("name"));
                // The raw name may be null when the entry has no name field; it is passed with the
                // sibling names collected above.
                elementItemViewData.Name = ImportUpdateNameHelper.GetUniqueName(elementNames, nameProperty?.Value?.ToString());

                // The description is read from the field named like the configured description
                // property, compared in lowercase; with no such property configured the
                // description stays null.
                var descriptionProperty = children.FirstOrDefault(prop => prop.Name.ToLower().Equals(ConfigurableAiAssistant.TargetElementDescriptionPropertyName?.ToLower()));
                elementItemViewData.Description = descriptionProperty?.Value?.ToString();
                elementItemViewData.Properties = new ViewDataCollection<AiAssistantItemElementPropertyViewData>();

                // Name, the id and the description were already read into dedicated fields, so
                // they are skipped together with nested values.
                foreach (var prop in children)
                {
                    // skip array or object properties
                    if (prop.Name.ToLower().Equals("name") || 
                        prop.Name.ToLower().Equals("generatedaiguid") || 
                        prop.Name.ToLower().Equals(ConfigurableAiAssistant.TargetElementDescriptionPropertyName?.ToLower()) || 
                        prop.Value.Type == JTokenType.Array || 
                        prop.Value.Type== JTokenType.Object)
                    {
                        continue;
                    }

                    // Parses against the CLR type of the target stereotype. Names that match
                    // neither a reflected property nor a modelled property type, and values that
                    // fail to parse, are dropped without a message.
                    if (!GetParsedPropertyValue(TargetElementStereoType.GetObjectifTypeType(), prop.Name, prop.Value?.ToString(), out var typeInfo, out var parsedPropertyValue, out var isWriteable))
                    {
                        continue;
                    }

                    // Read-only properties are logged and dropped here, so ProcessResult never
                    // tries to write them.
                    if (!isWriteable)
                    {
                        _logger.Info($"Skipped Property (readonly): {typeInfo?.PropertyTypeKind} {prop.Name}: (Type={parsedPropertyValue?.GetType().Name}): {parsedPropertyValue}");
                        continue;
                    }

                    var propertyViewData = new AiAssistantItemElementPropertyViewData
                    {
                        Key = prop.Name,
                        Value = parsedPropertyValue,
                        LargeTextFormat = typeInfo?.LargeTextFormat ?? LargeTextFormat.SingleLine,
                        PropertyTypeKind = typeInfo?.PropertyTypeKind ?? PropertyTypeKind.Unknown,
                        LocalizationKey = typeInfo?.LocalizationKey,
                        AvailableEnumValues = new ViewDataCollection<EnumPropertyValueViewData>(typeInfo.EnumValues)
                    };
                    // Same mapping as in the pane set-up: the parsed enum name is replaced by the
                    // Key of the entry whose Value matches it, ignoring case, or by null.
                    if (propertyViewData.PropertyTypeKind == PropertyTypeKind.Enum)
                    {
                        propertyViewData.Value = typeInfo.EnumValues.FirstOrDefault(ev => ev.Value.Equals(propertyViewData.Value.ToString(), StringComparison.InvariantCultureIgnoreCase))?.Key;
                        _logger.Info($"Property: {propertyViewData.PropertyTypeKind} {propertyViewData.Key}: (Type={propertyViewData.Value?.GetType().Name}): {(propertyViewData.Value as EnumPropertyValueViewData)?.Value}");
                    }
                    else
                    {
                        _logger.Info($"Property: {propertyViewData.PropertyTypeKind} {propertyViewData.Key}: (Type={propertyViewData.Value?.GetType().Name}): {propertyViewData.Value}");
                    }

                    elementItemViewData.Properties.Add(propertyViewData);
                }

                // The raw JSON of the entry travels with the item and is logged in ProcessResult.
                elementItemViewData.GeneratedElementAsJSON = child.ToString();
                // Stereotype fields always come from the configured target stereotype, never from
                // the model's output.
                elementItemViewData.StereoTypeName = TargetElementStereoType.Name;
                elementItemViewData.StereoTypeId = EntityService.GetEntityId(Session, TargetElementStereoType);
                elementItemViewData.SuperStereoTypeName = rootStereotypeOfTargetType.Name;

                result.AiAssistantItems.Add(elementItemViewData);
            }

            return result;
        }

        /// <summary>
        /// Builds the request context JSON for the prompt. The configured context stereotype is
        /// checked when the entity casts to IElement; the entity is then queried again by id and
        /// serialised through the request context schema.
        /// </summary>
        public override string GetContextAsJSON(IElement contextEntity)
        {
            if (contextEntity.TryCastToIElement(out var element))
            {
                // The check applies only when a context stereotype is configured; the element's
                // stereotype must be it or one of its substereotypes.
                if (ConfigurableAiAssistant.RequestContextSchema?.ContextStereoType != null &&
                    !element.StereoType.IsStereotypeOrSubStereotypeOf(ConfigurableAiAssistant.RequestContextSchema.ContextStereoType))
                {
                    throw new Exception("_MESSAGE_|AiAssistant_ConfiguredSchemaNotValid");
                }
            }

            // Querying by entity id gives the session's own entity, which QueryByJsonSchema then
            // reads.
            var contextEntityQueried = EntityService.QueryEntity(Session, EntityService.GetEntityId(Session, element));
            return ExtensionService.QueryByJsonSchema(Session, contextEntityQueried, ConfigurableAiAssistant.RequestContextSchema, true);
        }

        /// <summary>
        /// Creates an element for each selected proposal that has no entity yet, writes its
        /// description and properties, saves it and links it to the context element. Each EntityId
        /// is set on the same transfer data, which is returned.
        /// </summary>
        public override ViewData ProcessResult(IElement contextElement, IAiAssistantDataTransferViewData aiAssistantDataTransferViewData)
        {
            var items = aiAssistantDataTransferViewData.AiAssistantItems.Items.OfType<AiAssistantItemElementViewData>();
            // The relationship type is resolved before anything is created, so an unknown type
            // name fails with no element written.
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(RShipEntityOrWrapperTypeFullName, out Type relationshipType))
            {
                throw new Exception($"The type {RShipEntityOrWrapperTypeFullName} could not be found.");
            }

            // Without a configured relationship stereotype, the global stereotype of the
            // relationship type is used.
            var relationshipStereoType = TargetRshipStereoType;
            if (relationshipStereoType == null)
            {
                relationshipStereoType = Session.GetGlobalStereoTypeByType(relationshipType);
            }

            // Same owner rule as in ProcessPrompts, checked again because the configuration may
            // have changed between the two calls.
            var target = AiAssistantStorageLocation ?? contextElement.Owner;
            if (!IsValidOwner(Session, target, TargetElementStereoType))
            {
                throw new Exception("_MESSAGE_|AiAssistant_ConfiguredOwnerNotValid");
            }

            foreach (var elementViewData in items)
            {
                // Unselected items and items that already have an EntityId are skipped. Existing
                // elements loaded by InitializeAiAssistantPaneViewData carry an EntityId, and so
                // does each element created below, so a repeated submit creates nothing twice.
                if (!elementViewData.IsSelected || elementViewData.EntityId != null)
                {
                    continue;
                }

                _logger.Info($"ElementViewData.GeneratedElementAsJSON: {Environment.NewLine}{elementViewData.GeneratedElementAsJSON}");
                // CreateElement already runs the pre-create operation and saves the new element
                // with name, id, stereotype, owner and state.
                CreateElement(target, elementViewData.Name,  elementViewData.GeneratedAiAssistantId, out var newElement, out var newElementAsEntityWrapper);
                
                // The description is written only when a description property is configured; an
                // empty Description is still written in that case.
                if (!string.IsNullOrEmpty(ConfigurableAiAssistant.TargetElementDescriptionPropertyName))
                {
                    PropertyWriter.SetPropertyValue(Session, newElement, ConfigurableAiAssistant.TargetElementDescriptionPropertyName, elementViewData.Description, PropertyWriter.IsWriteableByExtension);
                }

                if (elementViewData.Properties != null)
                {
                    foreach (var property in elementViewData.Properties.Items)
                    {
                        // Enum values are written as the Value of an EnumPropertyValueViewData, or
                        // as a long or int number. An enum property value of any other runtime
                        // type is not written.
                        if (property.PropertyTypeKind == PropertyTypeKind.Enum)
                        {
                            if (property.Value is EnumPropertyValueViewData value)
                            {
                                PropertyWriter.SetPropertyValue(Session, newElement, property.Key, value.Value, PropertyWriter.IsWriteableByExtension);
                            }
                            else if (property.Value is long enumValue)
                            {
                                PropertyWriter.SetPropertyValue(Session, newElement, property.Key, enumValue, PropertyWriter.IsWriteableByExtension);
                            }
                            else if (property.Value is int intValue)
                            {
                                PropertyWriter.SetPropertyValue(Session, newElement, property.Key, intValue, PropertyWriter.IsWriteableByExtension);
                            }

                            continue;
                        }

                        PropertyWriter.SetPropertyValue(Session, newElement, property.Key, property.Value, PropertyWriter.IsWriteableByExtension);
                    }
                }

                // The post-create operation runs only after all property writes, and the element
                // is saved again so that its results are stored.
                LifecycleExtensionFactory.ExecutePostCreateOperation(Session, newElement, null);
                Session.SaveOrUpdate(newElement);

                var props = JObject.Parse(elementViewData.GeneratedElementAsJSON).Children<JProperty>().ToList();
                foreach (var item in props)
                {
                    if (item.Value.Type == JTokenType.Array || item.Value.Type == JTokenType.Object)
                    {
                        continue;
                    }

                    item.Remove();
                }

                // The relationship is created only after the new element is saved, with the
                // context element and the new element in the roles chosen by CreateRShip.
                CreateRShip(contextElement, relationshipType, relationshipStereoType, newElement);

                // Recording the entity id marks the proposal as created for any later submit of
                // the same data.
                elementViewData.EntityId = newElement.GetEntityId(Session);
            }

            return aiAssistantDataTransferViewData as ViewData;
        }

        /// <summary>
        /// Instantiates the target stereotype's CLR type, either directly as an IElement or as an
        /// entity wrapper built with the Session, and sets its name, AI id, stereotype, owner and
        /// initial state. It then generates an identifier where needed, runs the pre-create
        /// operation and saves. Any other type throws.
        /// </summary>
        private void CreateElement(IElement owner, string name, string generatedAiAssistantId, out IElement newElement, out IDomainEntityWrapper newElementAsEntityWrapper)
        {
            newElement = null;
            newElementAsEntityWrapper = null;

            var elementType = TargetElementStereoType.GetObjectifTypeType();
            if (typeof(IElement).IsAssignableFrom(elementType))
            {
                // Activator needs a public parameterless constructor here; a wrapper type instead
                // needs a constructor that takes the session.
                newElement = (IElement)Activator.CreateInstance(elementType);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(elementType))
            {
                newElementAsEntityWrapper = (IDomainEntityWrapper)Activator.CreateInstance(elementType, Session);
                newElement = newElementAsEntityWrapper.CastToIElement();
            }
            else
            {
                throw new Exception("Not supported type " + elementType.FullName);
            }

            // A proposal without a name gets an empty name rather than null.
            newElement.Name = name ?? string.Empty;
            newElement.GeneratedAiAssistantId = generatedAiAssistantId;
            newElement.StereoType = TargetElementStereoType;
            newElement.Owner = owner;
            newElement.CurrentState = InitialStateForTargetElements;
            // ensure identifier
            PropertyInfo identifierPropertyInfo = elementType.GetProperty("Identifier");
            if (identifierPropertyInfo != null && identifierPropertyInfo.HasReadOnlyRestriction())
            {
                string identifier = IdentifierGeneration.GenerateIdentifier(Session, newElement.StereoType, newElement, true);
                if (newElementAsEntityWrapper != null)
                {
                    identifierPropertyInfo.SetValue(newElementAsEntityWrapper, identifier, null);
                }
                else
                {
                    identifierPropertyInfo.SetValue(newElement, identifier, null);
                }
            }

            // Runs before the first save; ProcessResult later adds the post-create operation and a
            // second save once the properties are set.
            LifecycleExtensionFactory.ExecutePreCreateOperation(Session, newElement, null);
            Session.SaveOrUpdate(newElement);
        }

        /// <summary>
        /// Links the context element and the new element with the given relationship type. Named
        /// types use fixed roles and throw when the element types do not fit, ArtifactRelationship
        /// picks roles from the relationship stereotype, and every other type falls through to
        /// GetRShipInfo.
        /// </summary>
        private void CreateRShip(IElement contextElement, Type rShipType, IStereoType targetRshipStereoType, IElement newElement)
        {
            switch (rShipType)
            {
                // Context element is the container and the new element the part, with cardinality
                // "1" to "*" and each role named after its class. Both ends must be IClass.
                case Type aggregation when aggregation == typeof(IAggregation):
                    {
                        if (!(contextElement is IClass container) ||
                            !(newElement is IClass part))
                        {
                            throw new Exception($"Aggregations are only supported between Classes.");
                        }

                        var newRShip = new IAggregation
                        {
                            Name = string.Empty,
                            Container = container,
                            Parent = container,
                            Part = part,
                            ContainerCardinality = "1",
                            PartCardinality = "*",
                            ContainerRoleName = container.Name,
                            PartRoleName = part.Name,
                            StereoType = targetRshipStereoType
                        };

                        LifecycleExtensionFactory.ExecutePreCreateOperation(Session, newRShip, null);
                        Session.SaveOrUpdate(newRShip);

                        return;
                    }
                // Context class is the first class and the new class the second, with cardinality
                // "1" to "*"; the context class is also the parent.
                case Type association when association == typeof(IAssociation):
                    {
                        if (!(contextElement is IClass firstClass) ||
                            !(newElement is IClass secondClass))
                        {
                            throw new Exception($"Associations are only supported between Classes.");
                        }

                        var newRShip = new IAssociation
                        {
                            Name = string.Empty,
                            FirstClass = firstClass,
                            Parent = firstClass,
                            SecondClass = secondClass,
                            FirstCardinality = "1",
                            SecondCardinality = "*",
                            FirstRoleName = firstClass.Name,
                            SecondRoleName = secondClass.Name,
                            StereoType = targetRshipStereoType
                        };

                        LifecycleExtensionFactory.ExecutePreCreateOperation(Session, newRShip, null);
                        Session.SaveOrUpdate(newRShip);

                        return;
                    }
                // Context class becomes the superclass and the new class its subclass.
                case Type generalisation when generalisation == typeof(IGeneralisation):
                    {
                        if (!(contextElement is IClass superclass) ||
                            !(newElement is IClass subclass))
                        {
                            throw new Exception($"Generalisations are only supported between Classes.");
                        }

                        var newRShip = new IGeneralisation
                        {
                            Name = string.Empty,
                            SuperClass = superclass,
                            SubClass = subclass,
                            StereoType = targetRshipStereoType
                        };

                        LifecycleExtensionFactory.ExecutePreCreateOperation(Session, newRShip, null);
                        Session.SaveOrUpdate(newRShip);

                        return;
                    }
                // Context use case is the extended one and the new use case extends it.
                case Type extendsRelationship when extendsRelationship == typeof(IExtendsRelationship):
                    {
                        if (!(contextElement is IUseCase extendedUseCase) ||
                            !(newElement is IUseCase extendingUseCase))
                        {
                            throw new Exception($"ExtendsRelationships are only supported between UseCases.");
                        }

                        var newRShip = new IExtendsRelationship
                        {
                            Name = string.Empty,
                            ExtendedUseCase = extendedUseCase,
                            ExtendingUseCase = extendingUseCase,
                            StereoType = targetRshipStereoType
                        };

                        LifecycleExtensionFactory.ExecutePreCreateOperation(Session, newRShip, null);
                        Session.SaveOrUpdate(newRShip);

                        return;
                    }
                // Context use case is the generalized one and the new use case its specialization.
                case Type useCaseGeneralization when useCaseGeneralization == typeof(IUseCaseGeneralization):
                    {
                        if (!(contextElement is IUseCase generalizedUseCase) ||
                            !(newElement is IUseCase specializedUseCase))
                        {
                            throw new Exception($"UseCaseGeneralizations are only supported between UseCases.");
                        }

                        var newRShip = new IUseCaseGeneralization
                        {
                            Name = string.Empty,
                            GeneralizedUseCase = generalizedUseCase,
                            SpecializedUseCase = specializedUseCase,
                            StereoType = targetRshipStereoType
                        };

                        LifecycleExtensionFactory.ExecutePreCreateOperation(Session, newRShip, null);
                        Session.SaveOrUpdate(newRShip);

                        return;
                    }
                // Context use case includes the new use case.
                case Type usesRelationship when usesRelationship == typeof(IUsesRelationship):
                    {
                        if (!(contextElement is IUseCase includingUseCase) ||
                            !(newElement is IUseCase includedUseCase))
                        {
                            throw new Exception($"UsesRelationships are only supported between UseCases.");
                        }

                        var newRShip = new IUsesRelationship
                        {
                            Name = string.Empty,
                            IncludingUseCase = includingUseCase,
                            IncludedUseCase = includedUseCase,
                            StereoType = targetRshipStereoType
                        };

                        LifecycleExtensionFactory.ExecutePreCreateOperation(Session, newRShip, null);
                        Session.SaveOrUpdate(newRShip);

                        return;
                    }
                // Context actor is the generalized one and the new actor its specialization.
                case Type actorGeneralization when actorGeneralization == typeof(IActorGeneralization):
                    {
                        if (!(contextElement is IActor generalizedActor) ||
                            !(newElement is IActor specializedActor))
                        {
                            throw new Exception($"ActorGeneralizations are only supported between Actors.");
                        }

                        var newRShip = new IActorGeneralization
                        {
                            Name = string.Empty,
                            GeneralizedActor = generalizedActor,
                            SpecializedActor = specializedActor,
                            StereoType = targetRshipStereoType
                        };

                        LifecycleExtensionFactory.ExecutePreCreateOperation(Session, newRShip, null);
                        Session.SaveOrUpdate(newRShip);

                        return;
                    }
                // Mixed ends: the context element must be an actor and the new element a use case;
                // an actor-to-actor or use-case context throws.
                case Type communicatesRelationship when communicatesRelationship == typeof(ICommunicatesRelationship):
                    {
                        if (!(contextElement is IActor actor) ||
                            !(newElement is IUseCase useCase))
                        {
                            throw new Exception($"CommunicatesRelationships are only supported between Actors und UseCases.");
                        }

                        var newRShip = new ICommunicatesRelationship
                        {
                            Name = string.Empty,
                            Actor = actor,
                            UseCase = useCase,
                            StereoType = targetRshipStereoType
                        };

                        LifecycleExtensionFactory.ExecutePreCreateOperation(Session, newRShip, null);
                        Session.SaveOrUpdate(newRShip);

                        return;
                    }
                // Context activity is the source and the new activity the target, always
                // FinishToStart.
                case Type controlFlow when controlFlow == typeof(ControlFlow):
                    {
                        if (!(contextElement is Activity sourceActivity) ||
                            !(newElement is Activity targetActivity))
                        {
                            throw new Exception($"ControlFlows are only supported between Activities.");
                        }

                        var newRShip = new ControlFlow
                        {
                            Name = string.Empty,
                            SourceActivity = sourceActivity,
                            TargetActivity = targetActivity,
                            StereoType = targetRshipStereoType,
                            RelationshipType = ControlFlowRelationshipType.FinishToStart
                        };

                        LifecycleExtensionFactory.ExecutePreCreateOperation(Session, newRShip, null);
                        Session.SaveOrUpdate(newRShip);

                        return;
                    }
                // The context element is the client and the new element the server, the reverse of
                // the cases below; GetExistingElements reads this type through Servers to match.
                case Type domainDependency when domainDependency.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship":
                    {
                        CreateRShip(contextElement, newElement, out IDependsRelationship newRShip, out _);
                        Session.SaveOrUpdate(newRShip);
                        return;
                    }
                // For these wrapper types the new element is the client and the context element
                // the server, which is why GetExistingElements reads them through Clients.
                case Type domainDependency when domainDependency.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship":
                case Type dependsReq when dependsReq.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship":
                case Type goalAnd when goalAnd.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship":
                case Type goalOr when goalOr.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship":
                case Type goalConflict when goalConflict.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship":
                case Type goalDemand when goalDemand.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship":
                    {
                        CreateRShip(newElement, contextElement, out IDependsRelationship newRShip, out _);
                        Session.SaveOrUpdate(newRShip);
                        return;
                    }
                // Roles follow the relationship stereotype's source and target stereotypes,
                // checked against the context stereotype.
                case Type artifactRelationship when artifactRelationship == typeof(ArtifactRelationship):
                    {
                        var isClientInRelationship = ContextElementStereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType.RshipSourceStereoType);
                        var isServerInRelationship = ContextElementStereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType.RshipTargetStereotype);
                        var newRShip = new ArtifactRelationship
                        {
                            Name = string.Empty
                        };
                        // The identifier is generated from the stereotype passed in before that
                        // stereotype is assigned to the new relationship.
                        newRShip.Identifier = IdentifierGeneration.GenerateIdentifier(Session, targetRshipStereoType, newRShip, true);
                        newRShip.StereoType = targetRshipStereoType;
                        // When context and target share one stereotype that can be both source and
                        // target, the new element is the client and the context element the
                        // server. Example: with a single stereotype allowed on both ends, a
                        // derived element points at its context element.
                        if (ContextElementStereoType == TargetElementStereoType && isClientInRelationship && isServerInRelationship)
                        {
                            newRShip.ArtifactRshipParent = newElement;
                            newRShip.ArtifactRshipClient = newElement;
                            newRShip.ArtifactRshipServer = contextElement;
                        }
                        else if (ContextElementStereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType.RshipSourceStereoType))
                        {
                            newRShip.ArtifactRshipParent = contextElement;
                            newRShip.ArtifactRshipClient = contextElement;
                            newRShip.ArtifactRshipServer = newElement;
                        }
                        else
                        {
                            newRShip.ArtifactRshipParent = newElement;
                            newRShip.ArtifactRshipClient = newElement;
                            newRShip.ArtifactRshipServer = contextElement;
                        }

                        Session.SaveOrUpdate(newRShip);
                        return;
                    }
            }

            // Generic path: the subsets of the relationship type's client and server properties
            // decide which end each stereotype's CLR type may take.
            GetRShipInfo(rShipType, targetRshipStereoType, new AiAssistantTypeInfo(ContextElementStereoType.GetObjectifTypeType(), ContextElementStereoType), new AiAssistantTypeInfo(TargetElementStereoType.GetObjectifTypeType(), TargetElementStereoType), out var contextCanBeClient, out var contextCanBeServer, out var targetCanBeClient, out var targetCanBeServer);

            // New element as client is tried first, so when both directions fit, the context
            // element becomes the server. GetExistingElements tests the same combination first, so
            // it reads back the same end.
            if (targetCanBeClient && contextCanBeServer)
            {
                CreateRShip(newElement, contextElement, out IDependsRelationship newRShip, out _);
                Session.SaveOrUpdate(newRShip);
                return;
            }
            else if (contextCanBeClient && targetCanBeServer)
            {
                CreateRShip(contextElement, newElement, out IDependsRelationship newRShip, out _);
                Session.SaveOrUpdate(newRShip);
                return;
            }

            // Neither combination fits, so no relationship is created; the new element has already
            // been saved by this point.
            throw new Exception("RShip not supported for contextElement and newElement");
        }

        #region Context Element Description

        /// <summary>
        /// Uses the configured description property when it can be read as a string. Otherwise it
        /// takes the first string property of the cached entity type marked MultiLine, giving an
        /// empty string when the type is not cached and null when no such property exists.
        /// </summary>
        private string GetContextElementDescription(IElement contextElement)
        {
            if (PropertyReader.TryGetElementPropertyValue<string>(Session, contextElement, ConfigurableAiAssistant.ContextElementDescriptionPropertyName, out var _, out string description))
            {
                return description;
            }

            var contextEntity = EntityService.QueryEntity(Session, EntityService.GetEntityId(Session, contextElement));
            if (!EntityTypeCache.TryGetEntityTypeInfo(contextEntity.GetType().FullName, out var wrapperTypeInfo))
            {
                return string.Empty;
            }

            // Example: an entity whose string properties are Name (no format) and Notes
            // (MultiLine) returns the value of Notes.
            return wrapperTypeInfo.SimplePropertyInfos.Where(p =>
                    p.ContextProperty.PropertyType == typeof(string)).
                    Where(p => LargeTextFormatAttribute.GetFromType(p.ContextProperty)?.Format == LargeTextFormat.MultiLine.ToString()).
                    FirstOrDefault()?.
                    ContextProperty?.
                    GetValue(contextEntity)?.
                    ToString();
        }
        #endregion Context Element Description
        #region relationships

        /// <summary>
        /// Checks every client-subset property against every server-subset property and ORs the
        /// results into four flags. It returns as soon as either full pairing holds, so the flags
        /// then reflect only the pairs checked so far. When either subset list is empty, all four
        /// flags stay false.
        /// </summary>
        private void GetRShipInfo(Type relationshipType, IStereoType relationshipStereoType, AiAssistantTypeInfo contextType, AiAssistantTypeInfo targetType,
            out bool contextCanBeClient, out bool contextCanBeServer, out bool targetCanBeClient, out bool targetCanBeServer)
        {
            contextCanBeClient = false;
            contextCanBeServer = false;
            targetCanBeClient = false;
            targetCanBeServer = false;

            EntityTypeCache.TryGetEntityTypeInfo(relationshipType.FullName, out var relationshipTypeInfo);
            var clientElementProperties = relationshipTypeInfo.GetSubsetsClientElementPropertyInfos();
            var serverElementProperties = relationshipTypeInfo.GetSubsetsServerElementPropertyInfos();

            foreach (var propertyInfoOfClientElSubset in clientElementProperties)
            {
                foreach (var propertyInfoOfServerElSubset in serverElementProperties)
                {
                    // Example: if the client subsets accept IClass and the server subsets accept
                    // IElement, a context of IClass and a target of IElement set
                    // contextCanBeClient and targetCanBeServer on the first pair and end the
                    // search.
                    contextCanBeClient = contextCanBeClient || AiAssistantTypeInfoService.SubsetsSupportsType(propertyInfoOfClientElSubset, contextType);
                    contextCanBeServer = contextCanBeServer || AiAssistantTypeInfoService.SubsetsSupportsType(propertyInfoOfServerElSubset, contextType);
                    targetCanBeServer = targetCanBeServer || AiAssistantTypeInfoService.SubsetsSupportsType(propertyInfoOfServerElSubset, targetType);
                    targetCanBeClient = targetCanBeClient || AiAssistantTypeInfoService.SubsetsSupportsType(propertyInfoOfClientElSubset, targetType);
                    if ((contextCanBeClient && targetCanBeServer) || (contextCanBeServer && targetCanBeClient))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a dependency relationship of the relationship stereotype's CLR type, directly or
        /// as a wrapper cast back to IDependsRelationship. The client is both owner and
        /// ClientElement; the server is ServerElement. It does not save; every caller saves the
        /// result itself.
        /// </summary>
        private void CreateRShip(IElement client, IElement server, out IDependsRelationship newRShip, out IDomainEntityWrapper newRShipAsEntityWrapper)
        {
            newRShip = null;
            newRShipAsEntityWrapper = null;

            // Without a configured relationship stereotype, the global stereotype of the
            // configured relationship type is used, as in ProcessResult.
            var rshipStereoType = TargetRshipStereoType;
            if (rshipStereoType == null && EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(RShipEntityOrWrapperTypeFullName, out Type rshipType))
            {
                rshipStereoType = Session.GetGlobalStereoTypeByType(rshipType);
            }

            var relType = rshipStereoType.GetObjectifTypeType();
            if (typeof(IDependsRelationship).IsAssignableFrom(relType))
            {
                newRShip = (IDependsRelationship)Activator.CreateInstance(relType);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(relType))
            {
                newRShipAsEntityWrapper = (IDomainEntityWrapper)Activator.CreateInstance(relType, Session);
                newRShip = newRShipAsEntityWrapper.CastToIElement() as IDependsRelationship;
            }
            else
            {
                throw new Exception("Not supported type " + relType.FullName);
            }

            newRShip.Name = string.Empty;
            newRShip.StereoType = rshipStereoType;
            newRShip.Owner = client;
            newRShip.ClientElement = client;
            newRShip.ServerElement = server;

            // ensure identifier
            var identifierPropertyInfo = relType.GetProperty("Identifier");
            // Same identifier rule as CreateElement: generated only for a read-only Identifier
            // property, and written onto the wrapper when one exists.
            if (identifierPropertyInfo != null && identifierPropertyInfo.HasReadOnlyRestriction())
            {
                var identifier = IdentifierGeneration.GenerateIdentifier(Session, newRShip.StereoType, newRShip, true);
                if (newRShipAsEntityWrapper != null)
                {
                    identifierPropertyInfo.SetValue(newRShipAsEntityWrapper, identifier, null);
                }
                else
                {
                    identifierPropertyInfo.SetValue(newRShip, identifier, null);
                }
            }
        }

        #endregion relationships

        /// <summary>
        /// Parses a property value from the model's output for the type given. A public instance
        /// property of that type is used first; otherwise the modelled property type of the target
        /// stereotype is used. Returns false when the name is unknown or the value cannot be
        /// parsed.
        /// </summary>
        private bool GetParsedPropertyValue(Type entityOrWrapperType, string propertyName, object value, out AiAssistantItemPropertyTypeInfo typeInfo, out object parsedPropertyValue, out bool isWriteable)
        {
            parsedPropertyValue = null;
            isWriteable = false;

            var format = LargeTextFormat.SingleLine;
            var propertyTypeKind = PropertyTypeKind.Unknown;
            var propertyInfo = entityOrWrapperType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (propertyInfo != null)
            {
                var queryAccessRestriction = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
                propertyTypeKind = propertyInfo.GetPropertyTypeKind();
                // Writeable only with a setter and either no query access restriction or one whose
                // extension access is ReadWrite.
                isWriteable = propertyInfo.CanWrite && (queryAccessRestriction == null || queryAccessRestriction.ExtensionAccessRestrictionKind == QueryAccessRestrictionKind.ReadWrite);
                var largeTextFormatAttribute = LargeTextFormatAttribute.GetFromType(propertyInfo);
                if (largeTextFormatAttribute != null)
                {
                    Enum.TryParse(largeTextFormatAttribute.Format, out format);
                }

                typeInfo = new AiAssistantItemPropertyTypeInfo(propertyInfo, propertyTypeKind, format);
                // RTF text is reduced to plain text unless the property is formatted MultiLine;
                // MultiLine properties go through the normal parse.
                if (value is string valueString && valueString.IsRtf() && format != LargeTextFormat.MultiLine)
                {
                    parsedPropertyValue = valueString.GetRtfAsPlainText(true);
                    return true;
                }

                parsedPropertyValue = propertyInfo.GetParsedValue(value);
                return true;
            }

            // Modelled property types are looked up by name in the assistant's element context;
            // none found means the property is unknown.
            var propertyType = TargetElementStereoType.GetPropertyTypeByName(propertyName, ConfigurableAiAssistant.GetElementContext());
            if (propertyType == null)
            {
                typeInfo = null;
                return false;
            }

            propertyTypeKind = propertyType.GetPropertyTypeKind();
            typeInfo = new AiAssistantItemPropertyTypeInfo(propertyType, propertyTypeKind, propertyType.LargeTextFormat);
            // Modelled property types are always treated as writeable.
            isWriteable = true;

            switch (propertyType.Type)
            {
                // A value that cannot be read as a boolean is rejected rather than stored as
                // false.
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    var parsedBoolValue = value.GetParsedBoolValue();
                    if (parsedBoolValue.HasValue)
                    {
                        parsedPropertyValue = parsedBoolValue.Value;
                        return true;
                    }

                    return false;

                // The value must equal an enum value name exactly, with case counted; the name is
                // kept as a string. Example: "High" is accepted for a value named "High", but
                // "high" is rejected.
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    var valueAsString = value?.ToString();
                    var enumPropertyType = propertyType.GetEnumPropertyType(Session);
                    if (enumPropertyType != null && enumPropertyType.Values.Any(v => v.Name == valueAsString))
                    {
                        parsedPropertyValue = valueAsString;
                        return true;
                    }

                    return false;

                // Null or empty becomes 0 as an int; any other value must parse as a long, so "42"
                // gives 42 and "3.5" is rejected.
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    if (value == null || string.IsNullOrEmpty(value.ToString()))
                    {
                        parsedPropertyValue = 0;
                        return true;
                    }

                    if (long.TryParse(value.ToString(), out var longValue))
                    {
                        parsedPropertyValue = longValue;
                        return true;
                    }

                    return false;

                // Null or empty becomes 0.0. double.TryParse without a format provider reads the
                // text with the current culture, so the decimal separator that is accepted depends
                // on it.
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    if (value == null || string.IsNullOrEmpty(value.ToString()))
                    {
                        parsedPropertyValue = 0.0;
                        return true;
                    }

                    if (double.TryParse(value.ToString(), out var doubleValue))
                    {
                        parsedPropertyValue = doubleValue;
                        return true;
                    }

                    return false;
                // Text-like kinds: RTF becomes plain text for Creation, ModificationUser and any
                // non-MultiLine property. A DateTime value is written as text, everything else
                // through ToString, and null stays null.
                case PropertyTypeType.Creation:
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.ModificationUser:
                case PropertyTypeType.PTT_TIMESPANPROPERTY:
                    if (propertyType.Type == PropertyTypeType.Creation ||
                        propertyType.Type == PropertyTypeType.ModificationUser ||
                        propertyType.LargeTextFormat != LargeTextFormat.MultiLine)
                    {
                        if (value is string valueText && valueText.IsRtf())
                        {
                            parsedPropertyValue = valueText.GetRtfAsPlainText(true);
                            return true;
                        }
                    }

                    if (value is DateTime dateTimeValue)
                    {
                        // Example: midnight on a date gives only the short date; any other time
                        // gives the full date and time text.
                        if (dateTimeValue.TimeOfDay.TotalMilliseconds == 0)
                        {
                            parsedPropertyValue = dateTimeValue.ToShortDateString();
                        }
                        else
                        {
                            parsedPropertyValue = dateTimeValue.ToString();
                        }
                    }
                    else
                    {
                        parsedPropertyValue = value != null ? value.ToString() : null;
                    }

                    return true;

                // The time part is dropped, so "2020-01-01 15:30" parses to midnight of that day;
                // null or unparsable text is rejected.
                case PropertyTypeType.PTT_DATEPROPERTY:
                    if (value == null)
                    {
                        return false;
                    }

                    if (!DateTime.TryParse(value.ToString(), out var dateTimeValueDate))
                    {
                        return false;
                    }

                    parsedPropertyValue = dateTimeValueDate.Date;
                    return true;

                // Keeps the full parsed date and time; null or unparsable text is rejected.
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    if (value == null)
                    {
                        return false;
                    }

                    if (!DateTime.TryParse(value.ToString(), out var dateTimeValueDateTime))
                    {
                        return false;
                    }

                    parsedPropertyValue = dateTimeValueDateTime;
                    return true;

                // Images are not taken from generated output, so neither value nor type info is
                // returned.
                case PropertyTypeType.PTT_IMAGEPROPERTY:
                    parsedPropertyValue = null;
                    typeInfo = null;
                    return false;

                default:
                    typeInfo = null;
                    return false;
            }
        }

        /// <summary>
        /// Lists the elements on the other end of the configured relationship from the context
        /// element. Each case reads the end that CreateRShip fills with the new element, so
        /// existing and proposed elements show up side by side in the pane.
        /// </summary>
        private IEnumerable<IElement> GetExistingElements(IElement contextElement)
        {
            var contextEntityQueried = EntityService.QueryEntity(Session, EntityService.GetEntityId(Session, contextElement));
            var el = contextEntityQueried as IElement;
            // The queried entity may be a wrapper; its wrapped instance is then used as the
            // IElement for the Clients, Servers and artifact lookups.
            el = el ?? (contextEntityQueried as IDomainEntityWrapper)?.GetInstance() as IElement;

            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(RShipEntityOrWrapperTypeFullName, out Type rshipType))
            {
                throw new Exception($"The type {RShipEntityOrWrapperTypeFullName} could not be found.");
            }

            var targetRshipStereoType = TargetRshipStereoType;
            if (targetRshipStereoType == null)
            {
                targetRshipStereoType = Session.GetGlobalStereoTypeByType(rshipType);
            }

            // Context entities of another type yield an empty list rather than an exception.
            switch (rshipType)
            {
                case Type aggregation when aggregation == typeof(IAggregation):
                    {
                        if (!(contextEntityQueried is IClass container))
                        {
                            return Enumerable.Empty<IElement>();
                        }

                        return container.Parts.Select(aggr => aggr.Part);
                    }
                case Type association when association == typeof(IAssociation):
                    {
                        if (!(contextEntityQueried is IClass firstClass))
                        {
                            return Enumerable.Empty<IElement>();
                        }

                        return firstClass.SecondClasses.Select(asso => asso.SecondClass);
                    }
                case Type generalisation when generalisation == typeof(IGeneralisation):
                    {
                        if (!(contextEntityQueried is IClass superclass))
                        {
                            return Enumerable.Empty<IElement>();
                        }

                        return superclass.SubTypes.Select(gen => gen.SubClass);
                    }
                case Type extendsRelationship when extendsRelationship == typeof(IExtendsRelationship):
                    {
                        if (!(contextEntityQueried is IUseCase extendedUseCase))
                        {
                            return Enumerable.Empty<IElement>();
                        }

                        return extendedUseCase.ExtendingRelationships.Select(rship => rship.ExtendingUseCase);
                    }
                case Type useCaseGeneralization when useCaseGeneralization == typeof(IUseCaseGeneralization):
                    {
                        if (!(contextEntityQueried is IUseCase generalizedUseCase))
                        {
                            return Enumerable.Empty<IElement>();
                        }

                        return generalizedUseCase.Specializations.Select(rship => rship.SpecializedUseCase);
                    }
                case Type usesRelationship when usesRelationship == typeof(IUsesRelationship):
                    {
                        if (!(contextEntityQueried is IUseCase includingUseCase))
                        {
                            return Enumerable.Empty<IElement>();
                        }

                        return includingUseCase.IncludedRelationships.Select(rship => rship.IncludedUseCase);
                    }
                case Type actorGeneralization when actorGeneralization == typeof(IActorGeneralization):
                    {
                        if (!(contextEntityQueried is IActor generalizedActor))
                        {
                            return Enumerable.Empty<IElement>();
                        }

                        return generalizedActor.Specializations.Select(rship => rship.SpecializedActor);
                    }
                case Type communicatesRelationship when communicatesRelationship == typeof(ICommunicatesRelationship):
                    {
                        if (!(contextEntityQueried is IActor actor))
                        {
                            return Enumerable.Empty<IElement>();
                        }

                        return actor.CommunicatesRelationships.Select(rship => rship.UseCase);
                    }
                case Type controlFlow when controlFlow == typeof(ControlFlow):
                    {
                        if (!(contextEntityQueried is Activity sourceActivity))
                        {
                            return Enumerable.Empty<IElement>();
                        }

                        return sourceActivity.OutputControlFlows.Select(rship => rship.TargetActivity);
                    }
                // The requirement and goal cases check the queried entity's full type name and
                // filter dependencies by SubtypeName. Contains reads the server end; the others
                // read the client end, matching the roles in CreateRShip.
                case Type domainDependency when domainDependency.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship":
                    if (contextEntityQueried.GetType().FullName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                    {
                        return Enumerable.Empty<IElement>();
                    }

                    return el.Servers.OfType<IDomainDependency>().Where(rship => rship.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship").Select(rship => rship.ServerElement);
                case Type domainDependency when domainDependency.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship":
                    if (contextEntityQueried.GetType().FullName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                    {
                        return Enumerable.Empty<IElement>();
                    }

                    return el.Clients.OfType<IDomainDependency>().Where(rship => rship.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship").Select(rship => rship.ClientElement);
                case Type dependsReq when dependsReq.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship":
                    if (contextEntityQueried.GetType().FullName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                    {
                        return Enumerable.Empty<IElement>();
                    }

                    return el.Clients.OfType<IDomainDependency>().Where(rship => rship.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship").Select(rship => rship.ClientElement);
                case Type goalAnd when goalAnd.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship":
                    if (contextEntityQueried.GetType().FullName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
                    {
                        return Enumerable.Empty<IElement>();
                    }

                    return el.Clients.OfType<IDomainDependency>().Where(rship => rship.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship").Select(rship => rship.ClientElement);
                case Type goalOr when goalOr.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship":
                    if (contextEntityQueried.GetType().FullName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
                    {
                        return Enumerable.Empty<IElement>();
                    }

                    return el.Clients.OfType<IDomainDependency>().Where(rship => rship.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship").Select(rship => rship.ClientElement);
                case Type goalConflict when goalConflict.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship":
                    if (contextEntityQueried.GetType().FullName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
                    {
                        return Enumerable.Empty<IElement>();
                    }

                    return el.Clients.OfType<IDomainDependency>().Where(rship => rship.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship").Select(rship => rship.ClientElement);
                case Type goalDemand when goalDemand.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship":
                    if (contextEntityQueried.GetType().FullName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
                    {
                        return Enumerable.Empty<IElement>();
                    }

                    return el.Clients.OfType<IDomainDependency>().Where(rship => rship.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship").Select(rship => rship.ClientElement);
                case Type artifactRelationship when artifactRelationship == typeof(ArtifactRelationship):
                    // Same role rules as the ArtifactRelationship case in CreateRShip, applied to
                    // relationships of the relationship stereotype or its substereotypes.
                    var isClientInRelationship = ContextElementStereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType.RshipSourceStereoType);
                    var isServerInRelationship = ContextElementStereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType.RshipTargetStereotype);

                    if (ContextElementStereoType == TargetElementStereoType && isClientInRelationship && isServerInRelationship)
                    {
                        return el.ClientArtifactRelationships.Where(rship => rship.StereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType)).Select(rship => rship.ArtifactRshipClient);
                    }
                    if (isClientInRelationship)
                    {
                        return el.ServerArtifactRelationships.Where(rship => rship.StereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType)).Select(rship => rship.ArtifactRshipServer);
                    }
                    return el.ClientArtifactRelationships.Where(rship => rship.StereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType)).Select(rship => rship.ArtifactRshipClient);
                
            }

            // Generic path; testing context-as-server first matches the first branch of
            // CreateRShip, so both pick the same direction when both would fit.
            GetRShipInfo(rshipType, targetRshipStereoType, new AiAssistantTypeInfo(ContextElementStereoType.GetObjectifTypeType(), ContextElementStereoType), new AiAssistantTypeInfo(TargetElementStereoType.GetObjectifTypeType(), TargetElementStereoType), out var contextCanBeClient, out var contextCanBeServer, out var targetCanBeClient, out var targetCanBeServer);
            if (contextCanBeServer && targetCanBeClient)
            {
                return el.Clients.Where(rship => rship.StereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType)).Select(rship => rship.ClientElement);
            }

            if (contextCanBeClient && targetCanBeServer)
            {
                return el.Servers.Where(rship => rship.StereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType)).Select(rship => rship.ServerElement);
            }

            // No direction fits, so the pane cannot be filled and the exception reaches the caller
            // of InitializeAiAssistantPaneViewData.
            throw new Exception("RShip not supported.");
        }

        /// <summary>
        /// Yields the top-level property names of a JSON schema whose declared type is simple.
        /// Example: {"properties":{"name":{"type":"string"},"tags":{"type":"array"},"x":{}}} yields
        /// only "name". Empty text, invalid JSON or no properties object yield nothing.
        /// </summary>
        private IEnumerable<string> GetSimplePropertyNamesFromJsonSchema(string jsonSchema)
        {
            if (string.IsNullOrEmpty(jsonSchema))
            {
                yield break;
            }

            JObject schemaJsonObject;
            try
            {
                schemaJsonObject = JObject.Parse(jsonSchema);
            }
            catch
            {
                yield break;
            }

            if (!(schemaJsonObject["properties"] is JObject elementsJsonObject))
            {
                yield break;
            }

            foreach (var prop in elementsJsonObject.Properties())
            {
                // Properties without a "type" key are skipped as well, along with arrays and
                // objects.
                if (prop.Value is JObject jObj && jObj["type"] != null)
                {
                    var type = jObj["type"].ToString();
                    if (type == "array" || type == "object")
                    {
                        continue;
                    }

                    yield return prop.Name;
                }
            }
        }

        /// <summary>
        /// Decides whether new target elements may be stored under the given location. A null
        /// location, target stereotype or target type fails; artifact types use the stereotype's
        /// parent aggregations; other types need an Owner-subsetting property that fits the
        /// location's type.
        /// </summary>
        internal static bool IsValidOwner(RiaSession session, IElement storageLocation, IStereoType targetElementStereoType)
        {
            if (storageLocation == null)
            {
                return false;
            }

            // The passed location and the queried entity may differ, for example wrapper against
            // wrapped instance, so both runtime types are tried below.
            var storageLocationAsEntity = EntityService.QueryEntity(session, EntityService.GetEntityId(session, storageLocation));
            var storageLocationBaseType = storageLocation.GetType();
            var storageLocationAsEntityBaseType = storageLocationAsEntity.GetType();

            if (targetElementStereoType == null)
            {
                return false;
            }

            var targetElementType = targetElementStereoType.GetObjectifTypeType();
            if (targetElementType == null)
            {
                return false;
            }

            // True when the target type is Artifact or ArtifactRelationship, or a base type or
            // interface of them. Such targets may be stored only under a location whose stereotype
            // is, or derives from, a parent stereotype in the target stereotype's aggregations.
            if (targetElementType.IsAssignableFrom(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact)) ||
                targetElementType.IsAssignableFrom(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship)))
            {
                return targetElementStereoType.ParentElementStereoTypeAggregations.Any(aggr => storageLocation.StereoType.IsStereotypeOrSubStereotypeOf(aggr.ParentElementStereoType));

            }

            // Public instance properties marked with a Subsets attribute that subsets
            // IElement.Owner are the typed owner properties of the target type.
            var ownerProperties = targetElementType.GetProperties(BindingFlags.Public | BindingFlags.Instance).
                Where(prop => prop.GetCustomAttributes(typeof(Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute), false).OfType<Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute>().
                Any(attr => attr.ElementType == typeof(IElement) && attr.PropertyName == "Owner"));

            foreach (var ownerProperty in ownerProperties)
            {
                // The location fits when an owner property's type accepts either runtime type, or
                // when the first Subsets attribute names one of their full type names as
                // SubTypeName.
                if (ownerProperty.PropertyType.IsAssignableFrom(storageLocationAsEntityBaseType) || ownerProperty.PropertyType.IsAssignableFrom(storageLocationBaseType))
                {
                    return true;
                }

                var subsetAttribute = ownerProperty.GetCustomAttributes(typeof(Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute), false).FirstOrDefault() as Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute;
                if (subsetAttribute != null)
                {
                    if (subsetAttribute.SubTypeName == storageLocationAsEntityBaseType.FullName || subsetAttribute.SubTypeName == storageLocationBaseType.FullName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Supplies the element type info for both ends of each fixed relationship kind, plus
        /// ControlFlow. Any other type leaves the out value null and returns false.
        /// </summary>
        public override bool TryGetBuiltInAiAssistantRelationshipTypeInfo(Type supportedRelationshipType, IStereoType relationshipStereoType, out AiAssistantRelationshipTypeInfo aiAssistantRelationshipTypeInfo)
        {
            aiAssistantRelationshipTypeInfo = null;
            switch (supportedRelationshipType)
            {
                case Type aggregation when aggregation == typeof(IAggregation):
                    {
                        // Class relationships use one IClass type info for both ends; the use case
                        // and actor kinds below do the same with IUseCase and IActor.
                        var genericAiAssistantTypeInfo = AiAssistantTypeInfoService.InitAiAssistantTypeInfo(Session, typeof(IClass).FullName, typeof(IElement).FullName);
                        aiAssistantRelationshipTypeInfo = new AiAssistantRelationshipTypeInfo(supportedRelationshipType, relationshipStereoType, genericAiAssistantTypeInfo, genericAiAssistantTypeInfo);
                        break;
                    }
                case Type association when association == typeof(IAssociation):
                    {
                        var genericAiAssistantTypeInfo = AiAssistantTypeInfoService.InitAiAssistantTypeInfo(Session, typeof(IClass).FullName, typeof(IElement).FullName);
                        aiAssistantRelationshipTypeInfo = new AiAssistantRelationshipTypeInfo(supportedRelationshipType, relationshipStereoType, genericAiAssistantTypeInfo, genericAiAssistantTypeInfo);
                        break;
                    }
                case Type generalisation when generalisation == typeof(IGeneralisation):
                    {
                        var genericAiAssistantTypeInfo = AiAssistantTypeInfoService.InitAiAssistantTypeInfo(Session, typeof(IClass).FullName, typeof(IElement).FullName);
                        aiAssistantRelationshipTypeInfo = new AiAssistantRelationshipTypeInfo(supportedRelationshipType, relationshipStereoType, genericAiAssistantTypeInfo, genericAiAssistantTypeInfo);
                        break;
                    }
                case Type extendsRelationship when extendsRelationship == typeof(IExtendsRelationship):
                    {
                        var genericAiAssistantTypeInfo = AiAssistantTypeInfoService.InitAiAssistantTypeInfo(Session, typeof(IUseCase).FullName, typeof(IElement).FullName);
                        aiAssistantRelationshipTypeInfo = new AiAssistantRelationshipTypeInfo(supportedRelationshipType, relationshipStereoType, genericAiAssistantTypeInfo, genericAiAssistantTypeInfo);
                        break;
                    }
                case Type useCaseGeneralization when useCaseGeneralization == typeof(IUseCaseGeneralization):
                    {
                        var genericAiAssistantTypeInfo = AiAssistantTypeInfoService.InitAiAssistantTypeInfo(Session, typeof(IUseCase).FullName, typeof(IElement).FullName);
                        aiAssistantRelationshipTypeInfo = new AiAssistantRelationshipTypeInfo(supportedRelationshipType, relationshipStereoType, genericAiAssistantTypeInfo, genericAiAssistantTypeInfo);
                        break;
                    }
                case Type usesRelationship when usesRelationship == typeof(IUsesRelationship):
                    {
                        var genericAiAssistantTypeInfo = AiAssistantTypeInfoService.InitAiAssistantTypeInfo(Session, typeof(IUseCase).FullName, typeof(IElement).FullName);
                        aiAssistantRelationshipTypeInfo = new AiAssistantRelationshipTypeInfo(supportedRelationshipType, relationshipStereoType, genericAiAssistantTypeInfo, genericAiAssistantTypeInfo);
                        break;
                    }

                case Type actorGeneralization when actorGeneralization == typeof(IActorGeneralization):
                    {
                        var genericAiAssistantTypeInfo = AiAssistantTypeInfoService.InitAiAssistantTypeInfo(Session, typeof(IActor).FullName, typeof(IElement).FullName);
                        aiAssistantRelationshipTypeInfo = new AiAssistantRelationshipTypeInfo(supportedRelationshipType, relationshipStereoType, genericAiAssistantTypeInfo, genericAiAssistantTypeInfo);
                        break;
                    }

                case Type communicatesRelationship when communicatesRelationship == typeof(ICommunicatesRelationship):
                    {
                        // The only case with different ends: an actor on one side and a use case
                        // on the other, matching the actor-to-use-case rule in CreateRShip.
                        var genericAiAssistantTypeInfoActor = AiAssistantTypeInfoService.InitAiAssistantTypeInfo(Session, typeof(IActor).FullName, typeof(IElement).FullName);
                        var genericAiAssistantTypeInfoUseCase = AiAssistantTypeInfoService.InitAiAssistantTypeInfo(Session, typeof(IUseCase).FullName, typeof(IElement).FullName);
                        aiAssistantRelationshipTypeInfo = new AiAssistantRelationshipTypeInfo(supportedRelationshipType, relationshipStereoType, genericAiAssistantTypeInfoActor, genericAiAssistantTypeInfoUseCase);
                        break;
                    }

                case Type controlFlow when controlFlow == typeof(ControlFlow):
                    {
                        var genericAiAssistantTypeInfo = AiAssistantTypeInfoService.InitAiAssistantTypeInfo(Session, typeof(Activity).FullName, typeof(IElement).FullName);
                        aiAssistantRelationshipTypeInfo = new AiAssistantRelationshipTypeInfo(supportedRelationshipType, relationshipStereoType, genericAiAssistantTypeInfo, genericAiAssistantTypeInfo);
                        break;
                    }
            }

            return aiAssistantRelationshipTypeInfo != null;
        }
    }
}
