using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Helper;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

using DerivedReqRship = Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship;
using DependsReqRship = Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship;
using ContainsReqRship = Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship;
using RelationGroup = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel.RelationGroup;
using Specification = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel.Specification;
using SpecHierarchy = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel.SpecHierarchy;
using SpecRelationReference = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel.SpecRelationReference;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport
{
    /// <summary>
    /// Stateless static converter whose only field is the logger; everything else it needs comes in
    /// through the session and the export context on each call.
    /// </summary>
    public static class ReqIfEntityConverter
    {
        /// <summary>
        /// Shared log4net logger that records missing spec types, missing stereotype properties and
        /// failed value conversions during export.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ReqIfEntityConverter));

        /// <summary>
        /// Returns null when the requirement's stereotype has no mapping or its mapping was merged.
        /// A disabled mapping is still exported when the requirement sits in a spec hierarchy of an
        /// exported specification. Throws when the mapped spec type is absent from the context or
        /// is not a spec object type. May write a new ReqIF identifier back to the entity.
        /// </summary>
        public static SpecObject ToSpecObject(RiaSession session, Requirement entity, ReqIfExportContext context)
        {
            var specTypeMapping = GetMapping(context, entity.StereoType.Uuid);

            // The merged check comes before the enabled check, so a merged mapping is never
            // exported, even when a hierarchy needs the requirement.
            if (specTypeMapping == null || specTypeMapping.WasMerged)
            {
                return null;
            }

            if (!specTypeMapping.IsMappingEnabled && !IsRequiredBySpecHierarchy(entity, context))
            {
                return null;
            }

            // The "as" cast means a spec type that has the right identifier but a different kind
            // yields null, so it fails the same way as a missing one.
            var specObjectType = context.SpecTypes.FirstOrDefault(cur => cur.Identifier == specTypeMapping.SpecTypeIdentifier) as SpecObjectType;

            if (specObjectType == null)
            {
                _logger.Error($"EXPORT The mapped specType '{specTypeMapping.SpecTypeIdentifier}' was not found.");
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_ExportError");
            }

            // The identifier is generated only once and persisted with session.Update. Hierarchies
            // and relations built elsewhere in this class read the same property for their
            // references, so a later export reuses it and the references match.
            if (string.IsNullOrEmpty(entity.ReqIfIdentifier))
            {
                entity.ReqIfIdentifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier();
                session.Update(entity);
            }

            // AlternativeID is left null when the entity has none, and LastChange comes from the
            // element instance's timestamp.
            var specObject = new SpecObject
            {
                LastChange = entity.Instance.TimeStamp,
                Identifier = entity.ReqIfIdentifier,
                AlternativeID = GetReqIfAlternativeId(entity.ReqIfAlternativeID),
                LongName = entity.Name,
                Type = specObjectType,
                Desc = GetDescValue(session, entity, entity.Instance, specTypeMapping),
            };

            // Attribute values are matched against the spec object type's own attribute
            // definitions, so a mapping whose definition is not part of this type produces
            // nothing.
            var attributeValues = CreateAttributeValues(session, entity, entity.Instance, specTypeMapping, specObjectType.SpecAttributes, context);

            foreach (var attributeValue in attributeValues)
            {
                if (attributeValue != null)
                {
                    specObject.Values.Add(attributeValue);
                }
            }

            return specObject;
        }

        /// <summary>
        /// Walks each spec hierarchy that holds the requirement up to its root specification.
        /// Returns true once one of those specifications is in the export list, has an unmerged
        /// mapping, and is either enabled or needed by an exported relation group. Returns false
        /// when the requirement has no hierarchies.
        /// </summary>
        private static bool IsRequiredBySpecHierarchy(Requirement requirement, ReqIfExportContext context)
        {
            // OfType keeps only the ReqIF spec hierarchy wrappers, and GetParentSpecification
            // climbs ParentSpecHierarchy links until it reaches the owning specification.
            var specifications = requirement.SpecHierarchies.OfType<ReqIfSupportEntityWrappers.SpecHierarchy>().Select(cur => GetParentSpecification(cur)).ToList();

            foreach (var specification in specifications)
            {
                // Export entries are matched by comparing their Id string with the specification's
                // Id converted with ToString.
                if (context.EntitiesToExport.Any(cur => cur.Id == specification.Id.ToString()))
                {
                    var specificationMapping = GetMapping(context, specification.StereoType.Uuid);
                    if (specificationMapping != null && !specificationMapping.WasMerged)
                    {
                        if (specificationMapping.IsMappingEnabled || IsRequiredByRelationGroup(specification, context))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Relationship overload: the dependency counts as required when any incoming spec relation
        /// reference belongs to a relation group that IsExported accepts.
        /// </summary>
        private static bool IsRequiredByRelationGroup(RiaSession session, IDomainDependency relationship, ReqIfExportContext context)
        {
            return
                relationship.GetIncomingSpecRelationReferences(session).Select(cur => cur.RelationGroup).Any(cur => IsExported(cur, context));
        }

        /// <summary>
        /// A relation group counts as exported only when all three checks pass: it is listed in
        /// EntitiesToExport, its stereotype has an unmerged mapping, and that mapping is enabled.
        /// Failing any one of them returns false.
        /// </summary>
        private static bool IsExported(ReqIfSupportEntityWrappers.RelationGroup relationGroup, ReqIfExportContext context)
        {
            if (!context.EntitiesToExport.Any(cur => cur.Id == relationGroup.Id.ToString()))
            {
                return false;
            }

            var mapping = GetMapping(context, relationGroup.StereoType.Uuid);

            if (mapping == null || mapping.WasMerged)
            {
                return false;
            }

            return mapping.IsMappingEnabled;
        }

        /// <summary>
        /// A specification is needed when it is the source or the target of any exported relation
        /// group, so both reference lists are merged before the single Any check.
        /// </summary>
        private static bool IsRequiredByRelationGroup(ReqIfSupportEntityWrappers.Specification specification, ReqIfExportContext context)
        {
            var relationGroups = specification.SourceSpecificationReferences.Select(cur => cur.RelationGroup).ToList();

            relationGroups.AddRange(specification.TargetSpecificationReferences.Select(cur => cur.RelationGroup));

            return relationGroups.Any(cur => IsExported(cur, context));
        }

        /// <summary>
        /// Builds the ReqIF Desc string from the enabled attribute mapping whose definition
        /// identifier equals the constant below, and returns an empty string when there is none.
        /// CreateAttributeValues skips the same identifier, so this value is not also exported as a
        /// normal attribute.
        /// </summary>
        private static string GetDescValue(RiaSession session, object entity, IElement entityElement,
            SpecTypeMappingViewData specTypeMapping)
        {
            var descAttribute = specTypeMapping.AttributeDefinitionMappings.Items.FirstOrDefault(cur =>
                cur.AttributeDefinitionIdentifier == "id_E37F1ED2-19BC-4325-970A-7D3682D0672E" &&
                cur.IsMappingEnabled);

            if (descAttribute == null)
            {
                return string.Empty;
            }

            var value = string.Empty;

            if (ReqIfAttributeHelper.IsMappedToDomainElementProperty(descAttribute))
            {
                PropertyInfo propertyInfo;
                // The PropertyInfo out value is not used here. A null property value leaves the
                // result as an empty string.
                var propertyValue = PropertyHelper.GetPropertyValue(entity, descAttribute.PropertyName, out propertyInfo);

                if (propertyValue != null)
                {
                    value = propertyValue.ToString();
                }
            }
            else //Mapped to stereotype property
            {
                // Looks up the stereotype property on the element by its property type UUID.
                var property = PropertyHelper.FindStereotypeProperty(entityElement, descAttribute.PropertyTypeUuid);

                if (property == null)
                {
                    //Fallback: Search for property in parent stereotypes (mapping still contains old propertyTypes!)
                    var context = session.GetContext();
                    // When the element has no such property, its stereotype chain is searched for
                    // the property type and that type's default value is used instead. The warning
                    // is logged whenever the direct lookup fails, whether or not the fallback
                    // finds anything.
                    var fallbackStereotypeProperty =
                        PropertyHelper.FindStereotypePropertyTypeRecursive(context, entityElement.StereoType,
                            descAttribute.PropertyTypeUuid);

                    _logger.WarnFormat("PropertyType '{0}' not found on stereotype '{1}'.", descAttribute.PropertyTypeUuid,
                        entityElement.StereoType.Name);

                    if (fallbackStereotypeProperty != null)
                    {
                        //Found: Use default value
                        property = fallbackStereotypeProperty.DefaultValue;
                    }
                }

                // When neither lookup finds a property, the description is empty.
                value = property != null ? property.ValueAsString : string.Empty;
            }

            // Desc is plain text, so an RTF value is reduced to text; any other value is returned
            // unchanged.
            if (RtfConverter.IsRTF(value))
            {
                return RtfConverter.ConvertToText(value);
            }

            return value;
        }

        /// <summary>
        /// Unlike the other converters, a disabled relation group mapping always returns null,
        /// because nothing else can make a group required. The group needs at least one source and
        /// one target specification reference, and only the first of each is used. Its spec
        /// relations are referenced by the ReqIF identifiers of their target dependencies.
        /// </summary>
        public static RelationGroup ToRelationGroup(RiaSession session, ReqIfSupportEntityWrappers.RelationGroup entity, ReqIfExportContext context)
        {
            var specTypeMapping = GetMapping(context, entity.StereoType.Uuid);

            if (specTypeMapping == null || !specTypeMapping.IsMappingEnabled || specTypeMapping.WasMerged)
            {
                return null;
            }

            var specRelationType = context.SpecTypes.FirstOrDefault(cur => cur.Identifier == specTypeMapping.SpecTypeIdentifier) as RelationGroupType;

            if (specRelationType == null)
            {
                _logger.Error($"EXPORT The mapped specType '{specTypeMapping.SpecTypeIdentifier}' was not found.");
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_ExportError");
            }

            if (string.IsNullOrEmpty(entity.ReqIfIdentifier))
            {
                entity.ReqIfIdentifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier();
                session.Update(entity);
            }

            // These checks run after the identifier may already have been persisted, so a group
            // that throws here can still have gained a stored identifier. The message key carries
            // the group's name as its last segment.
            if (!entity.SourceSpecificationReference.Any())
            {
                throw new Exception($"_MESSAGE_|ReqIfSupportComponent_Exceptions_RelationGroup_NoSourceSpecification|{entity.Name}");
            }
            if (!entity.TargetSpecificationReference.Any())
            {
                throw new Exception($"_MESSAGE_|ReqIfSupportComponent_Exceptions_RelationGroup_NoTargetSpecification|{entity.Name}");
            }

            // Any() above guarantees that FirstOrDefault returns a reference; only the
            // Specification behind it may be null, which leaves the matching side of the group
            // unset.
            var sourceSpecification = entity.SourceSpecificationReference.FirstOrDefault().Specification;
            var targetSpecification = entity.TargetSpecificationReference.FirstOrDefault().Specification;

            // The group description goes through ConvertToText without an IsRTF check, unlike
            // GetDescValue.
            var relationGroup = new RelationGroup
            {
                LastChange = entity.Instance.TimeStamp,
                Identifier = entity.ReqIfIdentifier,
                AlternativeID = GetReqIfAlternativeId(entity.ReqIfAlternativeID),
                LongName = entity.Name,
                Type = specRelationType,
                SourceSpecification = sourceSpecification != null ? new SpecificationReference(sourceSpecification.ReqIfIdentifier) : null,
                TargetSpecification = targetSpecification != null ? new SpecificationReference(targetSpecification.ReqIfIdentifier) : null,
                Desc = RtfConverter.ConvertToText(entity.Description)
            };

            // References are built only from the identifier that PropertyHelper reads off each
            // target dependency, so the relation itself is not converted here.
            foreach (var specRelationReference in entity.SpecRelationReferences)
            {
                relationGroup.AddToSpecRelations(new SpecRelationReference(PropertyHelper.GetReqIfIdentifier(specRelationReference.TargetDomainDependency)));
            }

            return relationGroup;
        }

        /// <summary>
        /// Returns null for a null or empty alternative ID, so the optional element is left out
        /// instead of being written with an empty identifier.
        /// </summary>
        private static AlternativeID GetReqIfAlternativeId(string reqifAlternativeID)
        {
            if (string.IsNullOrEmpty(reqifAlternativeID))
            {
                return null;
            }
            return new AlternativeID
            {
                Identifier = reqifAlternativeID,
            };
        }

        /// <summary>
        /// Guid.ToString gives lowercase hex with hyphens, and the comparison ignores case, so a
        /// mapping that stores the UUID in uppercase still matches.
        /// </summary>
        private static SpecTypeMappingViewData GetMapping(ReqIfExportContext context, Guid stereotypeUuid)
        {
            string uuidAsString = stereotypeUuid.ToString();
            return context.Mappings.FirstOrDefault(cur => cur.StereotypeUuid.Equals(uuidAsString, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Goes through every attribute mapping of the spec type mapping and skips those that are
        /// disabled, merged, used for Desc, or whose definition is not in the given attribute
        /// definitions. A value is then taken from the current state, a reflected domain property
        /// or a stereotype property. XHTML values are passed to ExportAndReplaceXHTMLObjects, and
        /// the returned list never contains null entries.
        /// </summary>
        private static IEnumerable<AttributeValue> CreateAttributeValues(RiaSession session, object entity, IElement entityElement, SpecTypeMappingViewData mapping,
            IEnumerable<AttributeDefinition> attributeDefinitions, ReqIfExportContext context)
        {
            if (entityElement == null)
            {
                _logger.ErrorFormat("Element of type '{0}' does not define any properties.", entity.GetType().FullName);
            }

            var myAttributeValues = new List<AttributeValue>();

            foreach (var curAttributeMapping in mapping.AttributeDefinitionMappings.Items)
            {
                if (!curAttributeMapping.IsMappingEnabled
                    || curAttributeMapping.WasMerged
                    || curAttributeMapping.AttributeDefinitionIdentifier == "id_E37F1ED2-19BC-4325-970A-7D3682D0672E")
                {
                    continue;
                }

                // The definition is searched only within this spec type's attributes, so mappings
                // that belong to other spec types are ignored.
                var attributeDefinition = attributeDefinitions.FirstOrDefault(cur => cur.Identifier == curAttributeMapping.AttributeDefinitionIdentifier);

                if (attributeDefinition == null)
                {
                    continue;
                }

                AttributeValue attributeValue = null;

                // For a current-state mapping, the state's UUID string is matched against the enum
                // value mappings, and the mapped identifier is then matched against the definition
                // type's specified values. A miss at either step yields no value. The cast throws
                // when the mapped definition is not an enumeration.
                if (curAttributeMapping.IsCurrentState)
                {
                    var state = entityElement.CurrentState;

                    if (state == null)
                    {
                        continue;
                    }

                    var attributeValueEnumeration = new AttributeValueEnumeration { Definition = (AttributeDefinitionEnumeration)attributeDefinition };

                    var enumValueMapping =
                        curAttributeMapping.EnumValueMappings.Items.FirstOrDefault(cur =>
                            cur.EnumPropertyTypeValueUuid == state.Uuid.ToString());

                    if (enumValueMapping != null)
                    {
                        var enumValue =
                            attributeValueEnumeration.Definition.Type.SpecifiedValues.FirstOrDefault(cur => cur.Identifier == enumValueMapping.EnumValueIdentifier);
                        if (enumValue != null)
                        {
                            attributeValueEnumeration.AddToValues(enumValue);
                            attributeValue = attributeValueEnumeration;
                        }
                    }
                }
                else
                {
                    // The element UUID is passed along only for the log message written when a
                    // conversion fails.
                    if (ReqIfAttributeHelper.IsMappedToDomainElementProperty(curAttributeMapping)) //Mapped to domain element property
                    {
                        PropertyInfo propertyInfo;
                        var propertyValue = PropertyHelper.GetPropertyValue(entity, curAttributeMapping.PropertyName,
                            out propertyInfo);
                        attributeValue = ToAttributeValueWithoutEnum(propertyValue, propertyInfo, attributeDefinition, entityElement.Uuid.ToString());

                    }
                    else //Mapped to stereotype property
                    {
                        // Stereotype properties are converted by ToAttributeValue, which uses
                        // typed accessors and also handles enumerations.
                        var property = PropertyHelper.FindStereotypeProperty(entityElement, curAttributeMapping.PropertyTypeUuid);

                        if (property != null)
                        {
                            attributeValue = ToAttributeValue(property, attributeDefinition,
                                curAttributeMapping);
                        }
                    }
                    //Export attribute value referenced by xhtml objects
                    if (attributeValue is AttributeValueXHTML)
                        ((AttributeValueXHTML)attributeValue).TheValue.Value = ReqIfExportImport
                            .ExportAndReplaceXHTMLObjects(session, ((AttributeValueXHTML)attributeValue).TheValue.Value, entity, context);
                }

                //Only add if not null. Otherwise ReqIfDotNet will throw an exception on serialization because of 'SpecElementWithAttributes.SpecElementWithAttributesInternal.AddAttributeValue(value)'
                if (attributeValue != null)
                {
                    // Values are collected in mapping order, so the exported attributes follow the
                    // order of the mapping items.
                    myAttributeValues.Add(attributeValue);
                }
            }

            return myAttributeValues;
        }

        /// <summary>
        /// Converts a reflected property value by attribute definition type using Convert, and
        /// returns null for null inputs, enumeration definitions and empty strings. A conversion
        /// that throws is logged and yields null. For example, "12" with an integer definition
        /// becomes 12, while "abc" throws FormatException and is logged.
        /// </summary>
        private static AttributeValue ToAttributeValueWithoutEnum(object value, PropertyInfo propertyInfo, AttributeDefinition attributeDefinition, string parentElementId)
        {
            if (value == null || propertyInfo == null || attributeDefinition == null)
            {
                return null;
            }

            try
            {
                // The type checks are tried in order and each branch returns, so the first
                // matching definition type decides the result.
                if (attributeDefinition is AttributeDefinitionBoolean)
                {
                    return new AttributeValueBoolean { Definition = (AttributeDefinitionBoolean)attributeDefinition, TheValue = Convert.ToBoolean(value) };
                }
                if (attributeDefinition is AttributeDefinitionDate)
                {
                    return new AttributeValueDate { Definition = (AttributeDefinitionDate)attributeDefinition, TheValue = Convert.ToDateTime(value) };
                }
                if (attributeDefinition is AttributeDefinitionInteger)
                {
                    return new AttributeValueInteger { Definition = (AttributeDefinitionInteger)attributeDefinition, TheValue = Convert.ToInt64(value) };
                }
                if (attributeDefinition is AttributeDefinitionReal)
                {
                    return new AttributeValueReal { Definition = (AttributeDefinitionReal)attributeDefinition, TheValue = Convert.ToDouble(value) };
                }
                // An empty string skips this return and falls through to the final null, because a
                // string definition cannot also match the XHTML check.
                if (attributeDefinition is AttributeDefinitionString)
                {
                    var stringValue = Convert.ToString(value);

                    if (!string.IsNullOrEmpty(stringValue))
                    {
                        if (RtfConverter.IsRTF(stringValue))
                        {
                            stringValue = RtfConverter.ConvertToText(stringValue);
                        }

                        return new AttributeValueString { Definition = (AttributeDefinitionString)attributeDefinition, TheValue = stringValue };
                    }
                }
                // Here RTF handling depends on whether the reflected property is marked as RTF,
                // not on the text itself; ToAttributeValue inspects the content instead. After
                // conversion the head and body tags are removed and the XHTML namespace is added.
                if (attributeDefinition is AttributeDefinitionXHTML)
                {
                    var xHtmlValue = Convert.ToString(value);

                    if (!string.IsNullOrEmpty(xHtmlValue))
                    {
                        if (PropertyHelper.IsRtfProperty(propertyInfo))
                        {
                            xHtmlValue = RtfConverter.ConvertToHtml(xHtmlValue);
                        }

                        xHtmlValue = XmlHelper.RemoveHtmlHeadAndBodyTags(xHtmlValue);
                        xHtmlValue = XmlHelper.AddXhtmlNamespace(xHtmlValue);

                        return new AttributeValueXHTML { Definition = (AttributeDefinitionXHTML)attributeDefinition, TheValue = new XhtmlContent { Value = xHtmlValue } };
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is swallowed after logging, so a single bad value drops only that
                // attribute and does not stop the export.
                _logger.Error($"Property '{propertyInfo.Name}' of element '{parentElementId}' could not be converted to attribute of type '{attributeDefinition.GetType().FullName}'.", e);
            }

            return null;
        }

        /// <summary>
        /// Converts a stereotype property through its typed ValueAs accessors, with no Convert
        /// calls and no exception handling. Returns null when any input is null, the mapping is
        /// disabled or merged, the accessor for the definition type is null, or no enum value
        /// matches.
        /// </summary>
        public static AttributeValue ToAttributeValue(IProperty property, AttributeDefinition attributeDefinition,
            AttributeDefinitionMappingViewData mapping)
        {
            if (property == null || attributeDefinition == null || mapping == null || !mapping.IsMappingEnabled || mapping.WasMerged)
            {
                return null;
            }

            // When a typed accessor is null the branch does not return, and the later checks
            // cannot match the same definition, so the method ends at its final null.
            if (attributeDefinition is AttributeDefinitionBoolean)
            {
                if (property.ValueAsBool != null)
                {
                    return new AttributeValueBoolean { Definition = (AttributeDefinitionBoolean)attributeDefinition, TheValue = property.ValueAsBool.Value };
                }
            }
            if (attributeDefinition is AttributeDefinitionDate)
            {
                if (property.ValueAsDateTime != null)
                {
                    return new AttributeValueDate { Definition = (AttributeDefinitionDate)attributeDefinition, TheValue = property.ValueAsDateTime.Value };
                }
            }
            if (attributeDefinition is AttributeDefinitionInteger)
            {
                if (property.ValueAsLong != null)
                {
                    return new AttributeValueInteger { Definition = (AttributeDefinitionInteger)attributeDefinition, TheValue = property.ValueAsLong.Value };
                }
            }
            if (attributeDefinition is AttributeDefinitionReal)
            {
                if (property.ValueAsDouble != null)
                {
                    return new AttributeValueReal { Definition = (AttributeDefinitionReal)attributeDefinition, TheValue = property.ValueAsDouble.Value };
                }
            }
            // An empty but non-null string is still exported, while the XHTML branch below drops
            // values that are empty or whitespace.
            if (attributeDefinition is AttributeDefinitionString && property.ValueAsString != null)
            {
                var value = property.ValueAsString;

                if (RtfConverter.IsRTF(value))
                {
                    value = RtfConverter.ConvertToText(value);
                }

                return new AttributeValueString { Definition = (AttributeDefinitionString)attributeDefinition, TheValue = value };
            }
            // RTF is converted to HTML here, and the whitespace check runs after conversion, so
            // RTF that holds no text also yields null.
            if (attributeDefinition is AttributeDefinitionXHTML && property.ValueAsString != null)
            {
                var value = property.ValueAsString;

                if (RtfConverter.IsRTF(value))
                {
                    value = RtfConverter.ConvertToHtml(value);
                }
                if (string.IsNullOrWhiteSpace(value))
                {
                    return null;
                }

                value = XmlHelper.RemoveHtmlHeadAndBodyTags(value);
                value = XmlHelper.AddXhtmlNamespace(value);

                return new AttributeValueXHTML { Definition = (AttributeDefinitionXHTML)attributeDefinition, TheValue = new XhtmlContent { Value = value } };
            }
            // The property's enum value UUID string selects the enum value mapping, whose
            // identifier then has to match one of the definition type's specified values.
            if (attributeDefinition is AttributeDefinitionEnumeration && property.ValueAsEnumValue != null)
            {
                var attributeValueEnumeration = new AttributeValueEnumeration { Definition = (AttributeDefinitionEnumeration)attributeDefinition };

                var enumValueMapping =
                    mapping.EnumValueMappings.Items.FirstOrDefault(cur =>
                        cur.EnumPropertyTypeValueUuid == property.ValueAsEnumValue.Uuid.ToString());

                if (enumValueMapping != null)
                {
                    var enumValue =
                        attributeValueEnumeration.Definition.Type.SpecifiedValues.FirstOrDefault(cur => cur.Identifier == enumValueMapping.EnumValueIdentifier);
                    if (enumValue != null)
                    {
                        attributeValueEnumeration.AddToValues(enumValue);
                        return attributeValueEnumeration;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the exchange header with a newly generated identifier on every call, local
        /// creation time, an empty repository ID, version "1.0", and the product name as both tool
        /// IDs.
        /// </summary>
        internal static ReqIFHeader ToHeader(ReqIfExchange newReqIfExchange, ReqIfExchange oldReqIfExchange, string title, string comment)
        {
            var header = new ReqIFHeader
            {
                Title = title,
                Comment = comment,
                CreationTime = DateTime.Now,
                Identifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier(),
                RepositoryId = string.Empty,
                ReqIFToolId = ProductInfo.ProductName,
                SourceToolId = ProductInfo.ProductName,
                ReqIFVersion = "1.0"
            };

            return header;
        }

        /// <summary>
        /// Works like ToSpecObject, except that a disabled mapping is kept only when an exported
        /// relation group references the specification. Attribute values are added first, then the
        /// top-level spec hierarchies are converted recursively into Children.
        /// </summary>
        public static Specification ToSpecification(RiaSession session, ReqIfSupportEntityWrappers.Specification entity, ReqIfExportContext context)
        {
            var specTypeMapping = GetMapping(context, entity.StereoType.Uuid);

            if (specTypeMapping == null || specTypeMapping.WasMerged)
            {
                return null;
            }

            if (!specTypeMapping.IsMappingEnabled && !IsRequiredByRelationGroup(entity, context))
            {
                return null;
            }

            var specificationType = context.SpecTypes.FirstOrDefault(cur => cur.Identifier == specTypeMapping.SpecTypeIdentifier) as SpecificationType;

            if (specificationType == null)
            {
                _logger.Error($"EXPORT The mapped specType '{specTypeMapping.SpecTypeIdentifier}' was not found.");
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_ExportError");
            }

            if (string.IsNullOrEmpty(entity.ReqIfIdentifier))
            {
                entity.ReqIfIdentifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier();
                session.Update(entity);
            }

            var specification = new Specification
            {
                LastChange = entity.Instance.TimeStamp,
                Identifier = entity.ReqIfIdentifier,
                AlternativeID = GetReqIfAlternativeId(entity.ReqIfAlternativeID),
                LongName = entity.Name,
                Type = specificationType,
                Desc = GetDescValue(session, entity, entity.Instance, specTypeMapping)
            };

            var attributeValues = CreateAttributeValues(session, entity, entity.Instance, specTypeMapping, specificationType.SpecAttributes, context);

            foreach (var attributeValue in attributeValues)
            {
                if (attributeValue != null)
                {
                    specification.Values.Add(attributeValue);
                }
            }

            // ToSpecHierarchies throws when any nested hierarchy has no requirement, so a single
            // bad hierarchy aborts the whole specification.
            var specHierarchies = ToSpecHierarchies(session, entity.SpecHierarchies, context);

            foreach (var specHierarchy in specHierarchies)
            {
                specification.Children.Add(specHierarchy);
            }

            return specification;
        }

        /// <summary>
        /// Converts hierarchies depth-first, sorted by ElementPosition.Position; OrderBy is stable,
        /// so equal positions keep their source order. Each hierarchy must have a requirement, gets
        /// a persisted identifier if it lacks one, points at its requirement's ReqIF identifier,
        /// and resolves its editable attributes through the mappings.
        /// </summary>
        private static IEnumerable<SpecHierarchy> ToSpecHierarchies(RiaSession session, IEnumerable<ReqIfSupportEntityWrappers.SpecHierarchy> hierarchies, ReqIfExportContext context)
        {
            var specHierarchies = new List<SpecHierarchy>();

            foreach (var hierarchy in hierarchies.OrderBy(cur => cur.Instance.ElementPosition.Position))
            {
                if (hierarchy.Requirement == null)
                {
                    var parentSpecification = GetParentSpecification(hierarchy);
                    // The message key carries both the hierarchy name and the name of the
                    // specification found by walking up the parent chain.
                    throw new Exception($"_MESSAGE_|ReqIfSupportComponent_Exceptions_SpecHierarchy_NoRequirement|{hierarchy.Name}|{parentSpecification.Name}");
                }

                if (string.IsNullOrEmpty(hierarchy.ReqIfIdentifier))
                {
                    hierarchy.ReqIfIdentifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier();
                    session.Update(hierarchy);
                }

                // The spec object reference uses the requirement's stored identifier, so it only
                // matches once ToSpecObject has given that requirement one.
                var specHierarchy = new SpecHierarchy
                {
                    LastChange = hierarchy.Instance.TimeStamp,
                    Identifier = hierarchy.ReqIfIdentifier,
                    AlternativeID = GetReqIfAlternativeId(hierarchy.ReqIfAlternativeID),
                    LongName = hierarchy.Name,
                    IsTableInternal = hierarchy.IsTableInternal,
                    IsEditable = hierarchy.IsEditable,
                    Object = new SpecObjectReference(((Requirement)hierarchy.Requirement).ReqIfIdentifier),
                    Desc = RtfConverter.ConvertToText(hierarchy.Description)
                };

                // EditableAtts is a semicolon-separated list, and each entry is resolved to an
                // attribute definition. Entries whose mapping or definition cannot be found are
                // skipped.
                if (!string.IsNullOrEmpty(hierarchy.EditableAtts))
                {
                    var atts = hierarchy.EditableAtts.Split(new[] { ';' });

                    foreach (var att in atts)
                    {
                        AttributeDefinitionMappingViewData attributeMapping = null;

                        if (att.Contains('|')) //xt4:SubModelElement/PropertyTypeUuid|PropertyName
                        {
                            // Only the first two parts of the split are read, and anything after a
                            // second '|' is ignored.
                            var splittedAtt = att.Split(new[] { '|' });
                            var stereotypeUuid = splittedAtt[0];
                            var propertyName = splittedAtt[1];

                            attributeMapping = FindAttributeMapping(stereotypeUuid, propertyName, context);
                        }
                        else //PropertyTypeUuid
                        {
                            // A bare entry is looked up by property type UUID across all spec type
                            // mappings.
                            attributeMapping = FindAttributeMapping(att, context);
                        }

                        if (attributeMapping != null)
                        {
                            // The definition is taken from the first spec type in the context that
                            // declares the identifier, not necessarily from this hierarchy's own
                            // spec type.
                            var attributeDefinition = FindAttributeDefinition(attributeMapping.AttributeDefinitionIdentifier,
                                context.SpecTypes);

                            if (attributeDefinition != null)
                            {
                                specHierarchy.AddToEditableAtts(attributeDefinition);
                            }
                        }
                    }
                }

                // Nested hierarchies go through the same method, so they are sorted, validated and
                // given identifiers the same way as the top level.
                var children = ToSpecHierarchies(session, hierarchy.SpecHierarchies, context);

                foreach (var child in children)
                {
                    specHierarchy.AddToChildren(child);
                }

                specHierarchies.Add(specHierarchy);
            }

            return specHierarchies;
        }

        /// <summary>
        /// Climbs the ParentSpecHierarchy links until a hierarchy names its Specification. Returns
        /// null if the chain ends first or the argument is null, and the recursion is as deep as
        /// the nesting.
        /// </summary>
        private static ReqIfSupportEntityWrappers.Specification GetParentSpecification(ReqIfSupportEntityWrappers.SpecHierarchy curHierarchy)
        {
            if (curHierarchy == null)
            {
                return null;
            }
            if (curHierarchy.Specification != null)
            {
                return curHierarchy.Specification;
            }
            return GetParentSpecification(curHierarchy.ParentSpecHierarchy);
        }

        /// <summary>
        /// Returns the first attribute definition whose identifier matches, checking spec types in
        /// context order, or null when none matches.
        /// </summary>
        private static AttributeDefinition FindAttributeDefinition(string attributeIdentifier, IEnumerable<SpecType> specTypes)
        {
            foreach (var curSpecType in specTypes)
            {
                var definition = curSpecType.SpecAttributes.FirstOrDefault(cur => cur.Identifier == attributeIdentifier);

                if (definition != null)
                {
                    return definition;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike GetMapping, the stereotype UUID is compared with ==, so it must match exactly,
        /// including case. Within that mapping the first attribute mapping with the same property
        /// name wins.
        /// </summary>
        private static AttributeDefinitionMappingViewData FindAttributeMapping(string stereotypeUuid, string propertyName, ReqIfExportContext context)
        {
            if (string.IsNullOrEmpty(stereotypeUuid) || string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            var specTypeMapping = context.Mappings.FirstOrDefault(cur => cur.StereotypeUuid == stereotypeUuid);

            if (specTypeMapping != null)
            {
                return specTypeMapping.AttributeDefinitionMappings.Items
                    .FirstOrDefault(cur => cur.PropertyName == propertyName);
            }

            return null;
        }

        /// <summary>
        /// Scans the mappings in context order and returns the first attribute mapping that has the
        /// property type UUID, whichever spec type it belongs to.
        /// </summary>
        private static AttributeDefinitionMappingViewData FindAttributeMapping(string propertyUuid, ReqIfExportContext context)
        {
            foreach (var specTypeMapping in context.Mappings)
            {
                var attributeDefinitionMapping = specTypeMapping.AttributeDefinitionMappings.Items.FirstOrDefault(cur => cur.PropertyTypeUuid == propertyUuid);

                if (attributeDefinitionMapping != null)
                {
                    return attributeDefinitionMapping;
                }
            }

            return null;
        }

        /// <summary>
        /// Converts a requirement dependency into a spec relation. The dependency's subtype name
        /// decides which of three wrappers is queried, and any other subtype throws
        /// ArgumentException. The client element becomes the Source, the server element becomes the
        /// Target, and the dependency supplies both the reflected values and the stereotype
        /// properties.
        /// </summary>
        internal static SpecRelation ToSpecRelation(RiaSession session, IDomainDependency entity, ReqIfExportContext context)
        {
            var specTypeMapping = GetMapping(context, entity.StereoType.Uuid);

            if (specTypeMapping == null || specTypeMapping.WasMerged)
            {
                return null;
            }

            // A disabled mapping is kept only when an exported relation group references this
            // dependency through an incoming spec relation reference.
            if (!specTypeMapping.IsMappingEnabled && !IsRequiredByRelationGroup(session, entity, context))
            {
                return null;
            }

            var specRelationType = context.SpecTypes.FirstOrDefault(cur => cur.Identifier == specTypeMapping.SpecTypeIdentifier) as SpecRelationType;

            if (specRelationType == null)
            {
                _logger.Error($"EXPORT The mapped specType '{specTypeMapping.SpecTypeIdentifier}' was not found.");
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_ExportError");
            }

            string reqifIdentifier = string.Empty;
            AlternativeID reqifAlternativeID = null;

            // Subtypes are recognised by comparing SubtypeName with each wrapper's full type name.
            // The identifier is then created and persisted on that wrapper, which is loaded by the
            // dependency's entity ID.
            if (entity.SubtypeName == typeof(DerivedReqRship).FullName)
            {
                var derivedReqRship = session.QueryEntity<DerivedReqRship>(session.GetEntityId(entity));
                if (string.IsNullOrEmpty(derivedReqRship.ReqIfIdentifier))
                {
                    derivedReqRship.ReqIfIdentifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier();
                    session.Update(derivedReqRship);
                }
                reqifIdentifier = derivedReqRship.ReqIfIdentifier;
                reqifAlternativeID = GetReqIfAlternativeId(derivedReqRship.ReqIfAlternativeID);
            }
            else if (entity.SubtypeName == typeof(DependsReqRship).FullName)
            {
                var dependsReqRship = session.QueryEntity<DependsReqRship>(session.GetEntityId(entity));
                if (string.IsNullOrEmpty(dependsReqRship.ReqIfIdentifier))
                {
                    dependsReqRship.ReqIfIdentifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier();
                    session.Update(dependsReqRship);
                }
                reqifIdentifier = dependsReqRship.ReqIfIdentifier;
                reqifAlternativeID = GetReqIfAlternativeId(dependsReqRship.ReqIfAlternativeID);
            }
            else if (entity.SubtypeName == typeof(ContainsReqRship).FullName)
            {
                var containsReqRship = session.QueryEntity<ContainsReqRship>(session.GetEntityId(entity));
                if (string.IsNullOrEmpty(containsReqRship.ReqIfIdentifier))
                {
                    containsReqRship.ReqIfIdentifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier();
                    session.Update(containsReqRship);
                }
                reqifIdentifier = containsReqRship.ReqIfIdentifier;
                reqifAlternativeID = GetReqIfAlternativeId(containsReqRship.ReqIfAlternativeID);
            }
            else
            {
                throw new ArgumentException("EntityType not implemented");
            }

            // Target requirement of relation (SPEC-OBJECT-REF)
            var targetRequirement = session.QueryEntity<Requirement>(session.GetEntityId(entity.ServerElement));

            // Source requirement of relation (SPEC-OBJECT-REF)
            var sourceRequirement = session.QueryEntity<Requirement>(session.GetEntityId(entity.ClientElement));

            // The null-conditional accesses give a reference with a null identifier when an end is
            // not found as a requirement. The dependency's own TimeStamp is used as LastChange.
            var specRelation = new SpecRelation
            {
                LastChange = entity.TimeStamp,
                Identifier = reqifIdentifier,
                AlternativeID = reqifAlternativeID,
                LongName = entity.Name,
                Target = new SpecObjectReference(targetRequirement?.ReqIfIdentifier),
                Source = new SpecObjectReference(sourceRequirement?.ReqIfIdentifier),
                Type = specRelationType,
                Desc = GetDescValue(session, entity, entity, specTypeMapping)
            };

            // The dependency is passed both as the reflection target and as the element whose
            // stereotype properties and current state are read.
            var attributeValues = CreateAttributeValues(session, entity, entity, specTypeMapping, specRelationType.SpecAttributes, context);

            //Only add if not null. Otherwise ReqIfDotNet will throw an exception on serialization because of 'SpecElementWithAttributes.SpecElementWithAttributesInternal.AddAttributeValue(value)'
            foreach (var attributeValue in attributeValues)
            {
                if (attributeValue != null)
                {
                    specRelation.Values.Add(attributeValue);
                }
            }

            return specRelation;
        }
    }
}
