using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Helper;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport
{
    /// <summary>   Requirements interchange format export import.   </summary>
    internal partial class ReqIfExportImport
    {
        /// <summary>   Creates a new directed relationship.   </summary>
        /// <param name="session">              The session.   </param>
        /// <param name="conflictInfo">         Information describing the given ReqIF Identifier.   </param>
        /// <param name="specRelation">         The spec relation.   </param>
        /// <param name="specTypeMapping">      The type mapping.   </param>
        /// <returns>   A newly created directed relationship entity.   </returns>
        private IDomainDependency CreateRelationship(RiaSession session, ConflictInformation conflictInfo, SpecRelation specRelation, SpecTypeMappingViewData specTypeMapping)
        {
            ConflictInformation sourceConflictInfo = GetConflictInfo(specRelation.Source.Identifier);
            ConflictInformation targetConflictInfo = GetConflictInfo(specRelation.Target.Identifier);

            Requirement sourceRequirement = sourceConflictInfo != null ? EntityService.QueryEntity<Requirement>(session, sourceConflictInfo.EntityId) : null;
            Requirement targetRequirement = targetConflictInfo != null ? EntityService.QueryEntity<Requirement>(session, targetConflictInfo.EntityId) : null;

            // Both ends must already have been imported, so relations have to be processed after
            // their specObjects.
            if (sourceRequirement == null)
            {
                LogError(string.Format("SpecRelation '{0}' could not be imported. The required specObject '{1}' was not properly imported.", specRelation.Identifier, specRelation.Source.Identifier));
                throw new ArgumentException("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
            }

            if (targetRequirement == null)
            {
                LogError(string.Format("SpecRelation '{0}' could not be imported. The required specObject '{1}' was not properly imported.", specRelation.Identifier, specRelation.Target.Identifier));
                throw new ArgumentException("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
            }

            // Both ends must resolve to requirement conflicts. Relations touching other kinds of
            // specObjects are rejected.
            if ((sourceConflictInfo.EntityKind != ReqIfEntityKind.Requirement) || (targetConflictInfo.EntityKind != ReqIfEntityKind.Requirement))
            {
                LogError(string.Format("SpecRelation '{0}' is invalid. The specRelation does not connect two specObjects.", specRelation.Identifier));
                throw new ArgumentException("_MESSAGE_|ReqIfSupportComponent_Exceptions_InvalidSpecRelation");
            }

            // The stereotype has to be resolved before the dependency is built, because
            // CreateDomainDependency picks the concrete relationship class from it.
            IStereoType stereotype = GetStereotypeByUuid(session, specTypeMapping.StereotypeUuid);

            IDomainDependency relationship = CreateDomainDependency(session, specRelation, stereotype, sourceRequirement, targetRequirement);

            // The description is set on both the element property and the stereotype property, as
            // the mapping may route it to either.
            SetDescValueToDomainElementProperty(relationship, specRelation.Desc, specTypeMapping);
            SetDescValueToStereotypeProperty(session, relationship, relationship.StereoType, specRelation.Desc, specTypeMapping, conflictInfo);

            // must be merged before properties are set as they might depend on a current state
            SetCurrentState(session, relationship, specRelation.Values, specTypeMapping);

            MergeStereotypeProperties(session, specRelation.Values, specRelation.Type, conflictInfo, relationship, specTypeMapping);

            SetDomainElementPropertyValues(relationship, specRelation.Values, specTypeMapping);

            // Saved only after state and properties are set, so the first persisted form is
            // complete.
            session.Save(relationship);

            return relationship;
        }

        /// <summary>   Creates a domain dependability entity.   </summary>
        /// <param name="session">      Current session.    </param>
        /// <param name="specRelation"> The spec relation.  </param>
        /// <param name="stereotype">   The stereotype.     </param>
        /// <param name="source">       Source for the.     </param>
        /// <param name="target">       Target for the.     </param>
        /// <returns>   The new domain dependency.   </returns>
        private IDomainDependency CreateDomainDependency(RiaSession session, SpecRelation specRelation, IStereoType stereotype, Requirement source, Requirement target)
        {
            // The stereotype's Objectif type selects the relationship class. Any type other than
            // the three below raises NotSupportedException.
            string objectifType = IStereoTypeExtension.GetObjectifType(stereotype);
            IDomainDependency result = null;

            if (objectifType == typeof(DependsReqRship).FullName)
            {
                result = new DependsReqRship(session)
                {
                    ReqIfIdentifier = specRelation.Identifier,
                    ReqIfAlternativeID = specRelation.AlternativeID != null ? specRelation.AlternativeID.Identifier : null,
                }.Instance;
            }
            else if (objectifType == typeof(DerivedReqRship).FullName)
            {
                result = new DerivedReqRship(session)
                {
                    ReqIfIdentifier = specRelation.Identifier,
                    ReqIfAlternativeID = specRelation.AlternativeID != null ? specRelation.AlternativeID.Identifier : null,
                }.Instance;
            }
            else if (objectifType == typeof(ContainsReqRship).FullName)
            {
                result = new ContainsReqRship(session)
                {
                    ReqIfIdentifier = specRelation.Identifier,
                    ReqIfAlternativeID = specRelation.AlternativeID != null ? specRelation.AlternativeID.Identifier : null,
                }.Instance;
            }
            else
            {
                throw new NotSupportedException();
            }

            result.Name = GetEntityName(specRelation, true);
            result.StereoType = stereotype;
            // The relation is directed: the source requirement owns the dependency and is its
            // client, and the target is the server.
            result.ServerElement = target.Instance;
            result.Owner = source.Instance;
            result.ClientElement = source.Instance;

            return result;
        }

        /// <summary>   Logs an error.   </summary>
        /// <param name="message">  The message.    </param>
        private static void LogError(string message)
        {
            _logger.Error(message);
        }

        /// <summary>   Deletes an element with the given entity identifier.   </summary>
        /// <param name="session">  The session.                   </param>
        /// <param name="entityId"> The entity identifier.         </param>
        private void DeleteElement(RiaSession session, EntityId entityId)
        {
            // A missing entity is ignored, so deleting the same id twice does not fail.
            object entity = EntityService.QueryEntity(session, entityId);

            if (entity != null)
            {
                session.Delete(entity);
            }
        }

        /// <summary>   Merge requirement.   </summary>
        /// <param name="session">          The session.    </param>
        /// <param name="conflictInfo">     Information describing the conflict.    </param>
        /// <param name="specObject">       The specification object.   </param>
        /// <param name="specTypeMapping">  The type mapping.   </param>
        private void MergeRequirement(RiaSession session, ConflictInformation conflictInfo, SpecObject specObject, SpecTypeMappingViewData specTypeMapping)
        {
            Requirement requirement = EntityService.QueryEntity<Requirement>(session, conflictInfo.EntityId);

            if (requirement == null)
            {
                // The requirement was matched earlier but no longer exists, for example because it
                // was deleted concurrently.
                throw new Exception("_MESSAGE_|MultiUserException_EntityDeleted");
            }

            // The exchange reference is recorded before the requirement is checked for acceptance,
            // so every merged requirement is tied to this exchange.
            CreateReqIfExchangeReference(session, ImportContext.ReqIfExchange, requirement);

            // When the requirement conflict is not accepted, its name, description, state and
            // attributes keep their project values. Accepted child property conflicts are still
            // merged below.
            bool stereotypeChangeRequired = IsSetToImport(conflictInfo);

            if (stereotypeChangeRequired)
            {
                requirement.Name = GetEntityName(specObject);
                SetDescValueToDomainElementProperty(requirement, specObject.Desc, specTypeMapping);

                // must be set before properties as they might depend on a current state
                SetCurrentState(session, requirement.Instance, specObject.Values, specTypeMapping);

                MergeAttributes(requirement, conflictInfo, specObject, specObject.Desc, specTypeMapping);
            }

            IList<ConflictInformation> childConflicts = GetChildConflicts(conflictInfo.ConflictInformationUuid);

            // deal with removed attributes = relationships
            foreach (ConflictInformation relationshipConflict in childConflicts.Where(cur => cur.EntityKind == ReqIfEntityKind.Relationship))
            {
                // Only relationships that were removed at the source and accepted for import are
                // dropped. Other relationship conflicts are left untouched here.
                if (IsSetToImport(relationshipConflict) && (relationshipConflict.ConflictKind == ConflictKind.DeletedInSource))
                {
                    IDomainDependency relationship = EntityService.QueryEntity<IDomainDependency>(session, relationshipConflict.EntityId);

                    // The relationship may already be gone from the project, in which case nothing
                    // is removed.
                    if (relationship != null)
                    {
                        relationship.Remove();
                    }
                }
            }

            // create changed ObjectifType stereotype if necessary
            bool containsStereotypeProperty = childConflicts.Any(cur => (cur.EntityKind == ReqIfEntityKind.Property) && IsSetToImport(cur));
            // The stereotype is swapped only when the requirement itself or one of its property
            // conflicts is marked for import, and only if the mapped stereotype differs from the
            // current one.
            if ((stereotypeChangeRequired || containsStereotypeProperty) && !AreEqual(requirement.StereoType.Uuid, specTypeMapping.StereotypeUuid))
            {
                requirement.StereoType = GetStereotypeByUuid(session, specTypeMapping.StereotypeUuid);

                // Must follow the stereotype assignment, since the prefix check reads the new
                // stereotype's hierarchical id.
                DeleteInvalidStereotypeProperties(session, requirement.Instance);
            }

            // Runs after any stereotype change, so description and property values land on the
            // stereotype the requirement ends up with.
            SetDescValueToStereotypeProperty(session, requirement, requirement.StereoType, specObject.Desc, specTypeMapping, conflictInfo);
            MergeStereotypeProperties(session, specObject.Values, specObject.Type, conflictInfo, requirement, specTypeMapping);

            session.SaveOrUpdate(requirement);

            // The description is set before the auto-revision is requested, so the revision
            // created at commit carries it.
            CreateRevisionService.SetRevisionPointDesciption(session, "ReqIF Import");
            // The revision is created on transaction commit, not at this point, so a rolled-back
            // import leaves no revision.
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement.Instance, false, true);
        }

        private void SetCurrentState(RiaSession session, IElement entity, IEnumerable<AttributeValue> attributeValues, SpecTypeMappingViewData specTypeMapping)
        {
            IStateMachine targetMachine = entity.GetContextStateMachine(session, session.GetProject());

            // Elements without a context state machine cannot hold a state, so any existing state
            // is cleared.
            if (targetMachine == null)
            {
                entity.CurrentState = null;
                return;
            }

            AttributeDefinitionMappingViewData currentStateMapping = specTypeMapping.AttributeDefinitionMappings.Items.FirstOrDefault(cur => cur.IsCurrentState);
            // When there is no state mapping, or the mapping has no enum value mappings, the
            // element starts in the machine's initial state.
            if (currentStateMapping == null || currentStateMapping.EnumValueMappings == null)
            {
                entity.CurrentState = targetMachine.GetInitialState();
                return;
            }

            AttributeValue attributeValue = ReqIfAttributeHelper.FindAttributeValue(attributeValues, currentStateMapping.AttributeDefinitionIdentifier);
            AttributeValueEnumeration stateAttributeValue = attributeValue as AttributeValueEnumeration;
            // The initial state is also used when the value is absent, is not an enumeration or
            // selects no enumeration value.
            if (stateAttributeValue == null || !stateAttributeValue.Values.Any())
            {
                entity.CurrentState = targetMachine.GetInitialState();
                return;
            }

            // Only the first enumeration value is used for the state, and the identifier
            // comparison ignores case.
            EnumValueMappingViewData enumValueMapping = currentStateMapping.EnumValueMappings.Items.FirstOrDefault(
                cur => AreEqualIgnoreCase(cur.EnumValueIdentifier, stateAttributeValue.Values.First().Identifier));

            // If no enum mapping matches, the current state is left as it was.
            if (enumValueMapping != null)
            {
                string targetStateUuid = enumValueMapping.EnumPropertyTypeValueUuid;
                // A mapping whose state uuid is not found in the machine sets the state to null.
                entity.CurrentState = targetMachine.States.FirstOrDefault(cur => AreEqual(cur.Uuid, targetStateUuid)) as IState;
            }
        }

        private static bool AreEqualIgnoreCase(string valueA, string valueB)
        {
            // Null is treated as empty, so two nulls, or null and empty, compare equal.
            if (valueA == null)
            {
                valueA = string.Empty;
            }

            if (valueB == null)
            {
                valueB = string.Empty;
            }

            return string.Equals(valueA, valueB, StringComparison.InvariantCultureIgnoreCase);
        }

        private static void DeleteInvalidStereotypeProperties(RiaSession session, IElement entity)
        {
            string superId = entity.StereoType.HierarchicalSuperStereotypeId;

            // go through all properties and delete wrong ones
            foreach (IProperty property in entity.AllProperties.ToList())
            {
                string propSuperId = property.PropertyType.Parent.HierarchicalSuperStereotypeId;
                // A property survives only when its type's parent stereotype id is a prefix of the
                // new stereotype's hierarchical id. Properties inherited from an ancestor
                // stereotype therefore stay, and those from unrelated branches are deleted.
                if (!superId.StartsWith(propSuperId))
                {
                    session.Delete(property);
                }
            }
        }

        /// <summary>   Merge attributes.   </summary>
        /// <param name="entity">               The entity.                     </param>
        /// <param name="conflictInfo">         Information describing the conflict.    </param>
        /// <param name="elementWithAttributes">The element with attributes.    </param>
        /// <param name="desc">                 The description.                </param>
        /// <param name="specTypeMapping">      The type mapping.               </param>
        private void MergeAttributes(object entity, ConflictInformation conflictInfo, SpecElementWithAttributes elementWithAttributes, string desc, SpecTypeMappingViewData specTypeMapping)
        {
            foreach (KeyValuePair<string, object> attribute in conflictInfo.Attributes)
            {
                // These keys are handled elsewhere: the stereotype in MergeRequirement, Name
                // through GetEntityName and the state in SetCurrentState.
                if (attribute.Key == "StereoType" || attribute.Key == "Name" || attribute.Key == "CurrentState")
                {
                    continue;
                }

                // Each remaining attribute key must have a mapping by property name. One missing
                // mapping aborts the whole merge with an invalid-mappings message.
                AttributeDefinitionMappingViewData mapping = specTypeMapping.AttributeDefinitionMappings.Items.FirstOrDefault(cur => cur.PropertyName == attribute.Key);
                if (mapping == null)
                {
                    LogError(string.Format("Missing attribute mapping. No mapping found for property '{0}'.", attribute.Key));
                    throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_InvalidMappings");
                }

                // This attribute definition is skipped, matching the same identifier check in
                // MergeStereotypeProperties.
                if (mapping.AttributeDefinitionIdentifier == "id_E37F1ED2-19BC-4325-970A-7D3682D0672E")
                {
                    continue;
                }

                object drill;
                // drill is the object that actually owns the resolved property, so the value is
                // set on it rather than on entity.
                PropertyInfo pi = PropertyHelper.GetPropertyInfo(entity, mapping.PropertyName, out drill);

                AttributeValue attributeValue = ReqIfAttributeHelper.FindAttributeValue(elementWithAttributes.Values, mapping.AttributeDefinitionIdentifier);

                object attributeInternalValue = ReqIfAttributeHelper.GetValue(attributeValue);

                // XHTML is converted to RTF only when the target property is an RTF property. Any
                // other property gets the raw value from the helper.
                if ((attributeValue is AttributeValueXHTML) && PropertyHelper.IsRtfProperty(pi))
                {
                    // WPF handles XML with namespaces well
                    // Windows.Forms does not, so the XML is parsed without namespace and namespaces are only included when XML is generated.
                    // No content loss, this is just done to get a rtf XML with default rtf elements.
                    string html = ImportAndReplaceXHTMLObjects(XmlHelper.RemoveXhtmlNamespace(attributeInternalValue as string), entity);
                    pi.SetValue(drill, Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf.RtfConverter.ConvertFromHtml(html, DefaultFont.FontFamily, DefaultFont.FontSize));
                }
                else
                {
                    pi.SetValue(drill, attributeInternalValue);
                }
            }
        }

        /// <summary>   Merges the stereotype properties.   </summary>
        /// <param name="session">              The session.                        </param>
        /// <param name="values">               The values.                         </param>
        /// <param name="specType">             Type of the specification.          </param>
        /// <param name="parentConflictInfo">   Information describing the parent conflict.    </param>
        /// <param name="entity">               The entity.                         </param>
        /// <param name="specTypeMapping">      The type mapping.                   </param>
        private void MergeStereotypeProperties(RiaSession session, IEnumerable<AttributeValue> values, SpecType specType, ConflictInformation parentConflictInfo, object entity, SpecTypeMappingViewData specTypeMapping)
        {
            IElement instance = GetElementInstance(entity);
            if (instance == null)
            {
                // Only IElement instances or wrappers around an IElement can hold stereotype
                // properties.
                throw new ArgumentException("entity");
            }

            foreach (ConflictInformation attributeConflict in GetChildConflicts(parentConflictInfo.ConflictInformationUuid).Where(cur => cur.EntityKind == ReqIfEntityKind.Property))
            {
                if (!IsSetToImport(attributeConflict))
                {
                    continue;
                }

                // this attribute is imported via Name property
                if (attributeConflict.ReqIfIdentifier == "id_E37F1ED2-19BC-4325-970A-7D3682D0672E")
                {
                    continue;
                }

                // Property conflicts are matched to mappings by attribute definition identifier.
                // An accepted conflict without a mapping aborts the merge.
                AttributeDefinitionMappingViewData mapping = specTypeMapping.AttributeDefinitionMappings.Items.FirstOrDefault(cur => cur.AttributeDefinitionIdentifier == attributeConflict.ReqIfIdentifier);
                if (mapping == null)
                {
                    LogError(string.Format("Missing attribute mapping. No mapping found for attribute '{0}'.", attributeConflict.ReqIfIdentifier));
                    throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_InvalidMappings");
                }

                // already set previously, so no overwriting
                if (mapping.IsCurrentState)
                {
                    continue;
                }

                // When the element carries no value for the attribute, the spec type's default
                // value is used, so an omitted attribute falls back to its default instead of
                // being skipped.
                AttributeValue attributeValue = ReqIfAttributeHelper.FindAttributeValue(values, attributeConflict.ReqIfIdentifier) ?? ReqIfAttributeHelper.GetDefaultValue(specType, attributeConflict.ReqIfIdentifier);

                ResolvePropertyConflict(session, attributeValue, attributeConflict, instance, mapping);
            }
        }

        /// <summary>   Gets the element instance.   </summary>
        /// <param name="entity">   The entity.  </param>
        /// <returns>   The element instance.   </returns>
        private IElement GetElementInstance(object entity)
        {
            if (entity is IElement)
            {
                return (IElement)entity;
            }
            else if (entity is IDomainEntityWrapper)
            {
                // A wrapper whose instance is not an IElement yields null, which the caller
                // rejects.
                return ((IDomainEntityWrapper)entity).GetInstance() as IElement;
            }

            return null;
        }

        /// <summary>   Gets child conflicts.   </summary>
        /// <param name="parentId"> Identifier for the parent.  </param>
        /// <returns>   The child conflicts.   </returns>
        private IList<ConflictInformation> GetChildConflicts(Guid parentId)
        {
            // The list is filtered from the import context's full merge set and copied, so callers
            // can enumerate it more than once.
            return ImportContext.EntitiesToMerge.Where(cur => cur.ParentConflictId == parentId).ToList();
        }
    }
}
