/*
 * Builds the view data for a ReqIF import conflict browser and its per-conflict detail pane, using
 * ConflictInformation records from the import context. QueryEntityConflictBrowser drops conflicts
 * of kind None and builds a tree from the root conflicts downward by parent uuid. Along the way it
 * resolves names, stereotype names and hierarchies, access kinds, and whether each node is
 * disabled for lack of rights. QueryEntityConflictDetail finds one conflict in the session's
 * active ReqIfExportImport and lists each conflicting attribute, pairing the imported value with
 * the value read from the existing entity. UpdateConflictsToImport walks the edited tree and
 * writes each node's import mark back into the context's EntitiesToMerge as OverrideTarget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Helper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using EntityConflictKind = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ConflictKind;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict
{
    /// <summary>
    /// Keeps no state of its own. Every call works only on its arguments, plus the
    /// ReqIfExportImport stored in the session under "ActiveReqIfExportImport".
    /// </summary>
    internal static class ConflictBrowserBuilder
    {
        #region Conflict Detail
        /// <summary>
        /// Copies the header fields of the selected node, then adds one attribute row per changed
        /// attribute. Attributes stays empty when Identifier is null or when no entry in
        /// EntitiesToMerge matches ConflictInfoUuid. It throws if the session has no active import
        /// component, or if the matched entity can no longer be queried.
        /// </summary>
        internal static ViewData QueryEntityConflictDetail(RiaSession session, ConflictEntityInformationData inputViewData)
        {
            // The detail can only be built after an import has stored its component under this
            // key; without it there is no EntitiesToMerge to search.
            if (!session.TryGetExtendedSessionData("ActiveReqIfExportImport",
                out ReqIfExportImport exportImportComponent))
            {
                throw new ArgumentException("ActiveReqIfExportImport is not set.");
            }

            // Attributes is created before any early return, so callers always receive a non-null,
            // possibly empty, collection.
            var output = new ConflictEntityDetailViewData
            {
                Name = inputViewData.Name,
                ConflictKind = inputViewData.ConflictKind,
                ConflictDescription = inputViewData.Description,
                NameLocalizationKey = inputViewData.NameLocalizationKey,
                Attributes = new ViewDataCollection<ConflictEntityAttributeViewData>(),
                IsDisabledWithInsufficientRights = inputViewData.IsDisabledWithInsufficientRights,
                ExistingOrCalculatedAccessKind = inputViewData.ExistingOrCalculatedAccessKind
            };

            if (inputViewData.Identifier == null)
            {
                // parent element was deleted, no existing element in project
                return output;
            }

            // find the conflict information definition among the to be merged entities
            var conflictInfo = exportImportComponent.ImportContext.EntitiesToMerge.FirstOrDefault(ci =>
                ci.ConflictInformationUuid == inputViewData.ConflictInfoUuid);
            // An unknown conflict uuid is not an error here; the header is returned with no
            // attribute rows.
            if (conflictInfo != null)
            {
                var entity = EntityService.QueryEntity(session, inputViewData.Identifier);
                // A null result means the entity behind the tree node is gone. The message string
                // is passed on unchanged.
                if (entity == null)
                {
                    throw new Exception("_MESSAGE_|MultiUserException_EntityDeleted");
                }

                QueryConflictingAttributes(session, entity, conflictInfo, output);
            }

            return output;
        }

        /// <summary>
        /// Adds one row per entry in conflictInfo.Attributes: the key is the name and the value is
        /// the imported source value. The target value comes from the first branch that applies: a
        /// reflected property, the special keys Position, Object, Source Specification and Target
        /// Specification, a property type's default value, and finally an IProperty or stereotype
        /// property found by the key. Because reflection is tried first, a key that names a real
        /// property never reaches the special-key branches.
        /// </summary>
        private static void QueryConflictingAttributes(RiaSession session, object conflictEntity, ConflictInformation conflictInfo, ConflictEntityDetailViewData conflictDetail)
        {
            // With no entity or no attribute map, no rows are added.
            if (conflictEntity == null || conflictInfo.Attributes == null)
            {
                return;
            }

            // because of processes stereotypes/properties will only be overriden in project context.
            var project = session.GetContext();

            //Get all Propertys/Attributes whose value has been changed on the source
            foreach (var attribute in conflictInfo.Attributes)
            {
                // Only the reflection and special-key branches set a key, so property-type and
                // stereotype-property rows keep a null localization key.
                string localizationKey = null;
                var attributeData = new ConflictEntityAttributeViewData {Name = attribute.Key};

                // exported target value
                var sourceValue = attribute.Value;

                //Get synchronized target value of the conflict-entity. The RiaServices-Entity is queried for the value of the changed attribute
                object targetValue = null;

                object propertyOwner;
                // The value must be read from propertyOwner as returned by the helper, not from
                // conflictEntity.
                var propertyInfo = PropertyHelper.GetPropertyInfo(conflictEntity, attribute.Key, out propertyOwner);
                if (propertyInfo != null) // entity attribute
                {
                    // RTF content is not shown. The placeholder "[RTF]" does not start with
                    // "{\rtf", so CreateAttributeValueData later gives it the Enum kind rather
                    // than RichText.
                    if (PropertyHelper.IsRtfProperty(propertyInfo))
                    {
                        targetValue = "[RTF]";
                    }
                    else
                    {
                        targetValue = propertyInfo.GetValue(propertyOwner, null);
                    }

                    // use the original property name to fetch the localized name
                    localizationKey = propertyInfo.ToLocalizationKey();
                }
                else if (attribute.Key == "Position")
                {
                    // The key is only expected on SpecHierarchy entities; any other type makes the
                    // cast throw InvalidCastException. A missing position becomes -1L, which is a
                    // long and is shown as the text "-1".
                    var spec = (SpecHierarchy)conflictEntity;
                    targetValue = spec.Instance.ElementPosition?.Position ?? -1L;
                    localizationKey = $"{typeof(IElement).FullName}|ElementPosition";
                }
                else if (attribute.Key == "Object")
                {
                    // The "as" cast leaves specObject null for a non-Requirement, so the row then
                    // has a null TargetValue.
                    var specObject = ((SpecHierarchy)conflictEntity).Requirement as Requirement;

                    if (specObject != null)
                    {
                        targetValue = specObject.Name;
                    }

                    localizationKey = $"{typeof(SpecHierarchy).FullName}|Requirement";
                }
                else if (attribute.Key == "Source Specification")
                {
                    // Only the first source reference counts. An empty reference list or a
                    // reference without a specification leaves the target value null.
                    var sourceRef = ((RelationGroup) conflictEntity).SourceSpecificationReference.FirstOrDefault();
                    if (sourceRef != null && sourceRef.Specification != null)
                    {
                        targetValue = sourceRef.Specification.Name;
                    }

                    localizationKey = $"{typeof(RelationGroup).FullName}|SourceSpecificationReference";
                }
                else if (attribute.Key == "Target Specification")
                {
                    // Same rule as the source side: only the first target reference is read.
                    var targetRef = ((RelationGroup) conflictEntity).TargetSpecificationReference.FirstOrDefault();
                    if (targetRef != null  && targetRef.Specification != null)
                    {
                        targetValue = targetRef.Specification.Name;
                    }

                    localizationKey = $"{typeof(RelationGroup).FullName}|TargetSpecificationReference";
                }
                else if (conflictEntity is IPropertyType propType)
                {
                    // For a property type the target is its default value, unpacked by
                    // GetPropertyValue; no localization key is set.
                    targetValue = GetPropertyValue(propType.DefaultValue);
                }
                else
                {
                    // This is a property or stereotype property
                    var propertyForEntity = conflictEntity as IProperty ?? GetStereotypeProperty(project, conflictEntity, attribute.Key);
                    // When the entity is not itself an IProperty, the stereotype property is
                    // searched by treating the attribute key as a property type name within the
                    // session context. No match leaves the target null.
                    if (propertyForEntity != null)
                    {
                        targetValue = GetPropertyValue(propertyForEntity);
                    }
                }

                // A null key makes the client fall back to the raw Name set above.
                attributeData.LocalizationKey = localizationKey;
                // propertyInfo is null for every branch except the reflected one, so byte arrays
                // from those branches show only the "BinaryFile" placeholder.
                attributeData.SourceValue = CreateAttributeValueData(sourceValue, propertyInfo);
                attributeData.TargetValue = CreateAttributeValueData(targetValue, propertyInfo);
                conflictDetail.Attributes.Add(attributeData);
            }
        }

        /// <summary>
        /// Returns the first non-null typed value in a fixed order: double, bool, byte array, byte
        /// array name, date, enum value, long, reference, string. Null is returned when the
        /// property is null or every slot is empty. If more than one slot is filled, the earlier
        /// one wins; a property holding both a double and a string yields the double.
        /// </summary>
        private static object GetPropertyValue(IProperty property)
        {
            if (property == null)
            {
                return null;
            }

            // Nullable slots are unwrapped with .Value, so CreateAttributeValueData's checks for
            // bool and DateTime see boxed values rather than nullables.
            if (property.ValueAsDouble != null)
            {
                return property.ValueAsDouble.Value;
            }

            if (property.ValueAsBool != null)
            {
                return property.ValueAsBool.Value;
            }

            if (property.ValueAsByteArray != null)
            {
                return property.ValueAsByteArray;
            }

            if (property.ValueAsByteArrayName != null)
            {
                return property.ValueAsByteArrayName;
            }

            if (property.ValueAsDateTime != null)
            {
                return property.ValueAsDateTime.Value;
            }

            if (property.ValueAsEnumValue != null)
            {
                return property.ValueAsEnumValue;
            }

            if (property.ValueAsLong != null)
            {
                return property.ValueAsLong.Value;
            }

            if (property.ValueAsReference != null)
            {
                return property.ValueAsReference;
            }

            if (property.ValueAsString != null)
            {
                return property.ValueAsString;
            }

            return null;
        }

        /// <summary>
        /// Accepts either an IElement or an AbstractDomainEntityWrapper whose instance is an
        /// IElement. In any other case element stays null and is still handed to the helper.
        /// </summary>
        private static IProperty GetStereotypeProperty(IElement contextProjectOrOrganization, object entity, string propertyTypeName)
        {
            var element = entity as IElement;
            if (element == null && entity is AbstractDomainEntityWrapper)
            {
                element = ((AbstractDomainEntityWrapper) entity).GetInstance() as IElement;
            }

            return PropertyHelper.FindStereotypePropertyByPropertyTypeName(contextProjectOrOrganization, element, propertyTypeName);
        }

        /// <summary>
        /// Classifies a value by its runtime type, checked in this order: bool, DateTime, byte[],
        /// enum value, state, then anything else as a string. A null value yields a null result, so
        /// the row shows no value on that side.
        /// </summary>
        private static ConflictEntityAttributeValueViewData CreateAttributeValueData(object value, PropertyInfo property)
        {
            if (value == null)
            {
                return null;
            }

            var result = new ConflictEntityAttributeValueViewData();
            if (value is bool)
            {
                result.PropertyTypeKind = PropertyTypeKind.Boolean;
                result.ValueAsBool = (bool) value;
            }
            else if (value is DateTime)
            {
                result.PropertyTypeKind = PropertyTypeKind.Date;
                result.ValueAsDateTime = (DateTime) value;
            }
            else if (value is byte[])
            {
                // Byte arrays are shown as content only when the value came from a reflected
                // property whose ByteArrayFormatAttribute names its format.
                if (property != null)
                {
                    var byteArrayFormat = ByteArrayFormatAttribute.GetFromType(property);
                    // It is not sufficient to have just an attribute ByteArrayFormatAttribute. 
                    // The value must also be initialized. In the beginning even the attribute was missing.
                    // e.g. in Meta data stereotype: Tracing|Tracing => for property "ApproveTesttypeIndexes"
                    if (byteArrayFormat != null)
                    {
                        // Enum.Parse throws ArgumentException when the attribute's Type string is
                        // not a ByteArrayFormat member name.
                        var format = (ByteArrayFormat) Enum.Parse(typeof(ByteArrayFormat), byteArrayFormat.Type);
                        switch (format)
                        {
                            // Images go to the client as a picture and documents as raw bytes. Any
                            // other format only gets the "BinaryFile" text.
                            case ByteArrayFormat.Image:
                                result.PropertyTypeKind = PropertyTypeKind.Picture;
                                result.ValueAsByteArray = value as byte[];
                                break;
                            case ByteArrayFormat.Document:
                                result.PropertyTypeKind = PropertyTypeKind.ByteArray;
                                result.ValueAsByteArray = value as byte[];
                                break;
                            default:
                                result.PropertyTypeKind = PropertyTypeKind.Text;
                                result.ValueAsString = @"BinaryFile";
                                break;
                        }
                    }
                }
                else
                {
                    // It is not a RiaService Entity. E.g. Exported Organization
                    result.PropertyTypeKind = PropertyTypeKind.Text;
                    // Covers byte arrays from stereotype properties, property types and special
                    // keys, since none of these has a PropertyInfo.
                    result.ValueAsString = @"BinaryFile";
                }
            }
            else if (value is IEnumPropertyTypeValue)
            {
                result.PropertyTypeKind = PropertyTypeKind.Enum;
                result.ValueAsString = ((IEnumPropertyTypeValue) value).Name;
            }
            else if (value is IState)
            {
                result.PropertyTypeKind = PropertyTypeKind.Enum;
                result.ValueAsString = ((IState) value).Name;
            }
            else
            {
                var strValue = value.ToString();
                // Non-RTF text gets the Enum kind, including numbers. For example, the double 2.5
                // becomes ToString() text formatted with the current culture, with kind Enum.
                result.PropertyTypeKind = strValue.StartsWith(@"{\rtf") ? PropertyTypeKind.RichText : PropertyTypeKind.Enum;
                result.ValueAsString = strValue;
            }

            return result;
        }
        #endregion // Conflict Detail

        #region Browser

        /// <summary>
        /// Walks the view tree depth-first and matches each node to its ConflictInformation by
        /// ConflictInfoUuid. ChildChanged nodes only group children and have no merge entry of
        /// their own, so they are skipped, but their subtrees are still visited.
        /// </summary>
        internal static void UpdateConflictsToImport(IEnumerable<ConflictEntityViewData> conflictEntities, ReqIfImportContext context)
        {
            foreach (var conflict in conflictEntities)
            {
                if (conflict.ConflictKind != EntityConflictKind.ChildChanged)
                {
                    var conflictInfo = context.EntitiesToMerge.FirstOrDefault(c => c.ConflictInformationUuid == conflict.ConflictInfoUuid);
                    if (conflictInfo != null)
                    {
                        // An unset mark (null) means different things by kind. For
                        // DeletedInTarget, null counts as import, so OverrideTarget becomes true;
                        // for every other kind it counts as no import. For example, with
                        // IsMarkedForImport null, a DeletedInTarget entry gets true and an
                        // Attribute entry gets false.
                        if (conflictInfo.ConflictKind == ConflictKind.DeletedInTarget)
                        {
                            conflictInfo.OverrideTarget = conflict.IsMarkedForImport != false;
                        }
                        else
                        {
                            conflictInfo.OverrideTarget = conflict.IsMarkedForImport == true;
                        }
                    }
                }

                // The recursion relies on SubConflictEntities being non-null, which
                // CreateConflictData guarantees for every node it builds.
                UpdateConflictsToImport(conflict.SubConflictEntities.Items, context);
            }
        }

        /// <summary>
        /// Builds the whole tree from the given records and always returns true. The project's
        /// access kind is the fallback access for the root nodes.
        /// </summary>
        public static bool QueryEntityConflictBrowser(
            RiaSession session,
            IEnumerable<ConflictInformation> conflictInfos,
            Project project,
            out ConflictBrowserViewData conflictBrowser)
        {
            // The project's ElementAccessKind is passed to root nodes whose conflict has no
            // EntityId, and to root property conflicts.
            var contextIdentity = EntityService.GetEntityId(session, project);
            // Conflicts of kind None are dropped before the tree is built, so any of their children
            // become unreachable, since their parent is never emitted.
            var allConflicts = conflictInfos.Where(cur => cur.ConflictKind != ConflictKind.None).ToList();
            // Queried once per call and shared by every node, rather than once per node.
            var availableStereotypeHierarchies = GetDefaultStereotypeHierarchies(session);

            // add all root conflicts at first
            var rootConflicts = allConflicts.Where(cur => cur.ParentConflictId == Guid.Empty);

            // rootConflicts is a deferred query over the filtered list, evaluated once by this
            // loop.
            var conflictViewDatas = new List<ConflictEntityViewData>();
            foreach (var cur in rootConflicts)
            {
                var conflictViewData = CreateConflictData(
                    session,
                    contextIdentity.ElementAccessKind,
                    cur,
                    availableStereotypeHierarchies);

                // Children must be added after CreateConflictData has set the node's own disabled
                // flag, because AddSubConflicts may then override that flag based on the children.
                AddSubConflicts(session, conflictViewData, cur, allConflicts, availableStereotypeHierarchies);
                conflictViewDatas.Add(conflictViewData);
            }

            conflictBrowser = GetConflictBrowser(session, conflictViewDatas, project);

            return true;
        }

        /// <summary>
        /// Holds six entries, one per entity kind except Property. Relationship and Reference share
        /// the IDomainDependency hierarchy. A Property conflict without its own entity therefore
        /// falls back to an empty hierarchy string.
        /// </summary>
        private static Dictionary<ReqIfEntityKind, string> GetDefaultStereotypeHierarchies(RiaSession session)
        {
            // get all "available" stereotype hierarchies by entity kind type
            return new Dictionary<ReqIfEntityKind, string>
            {
                // just query all possible stereotype and create a hierarchy 
                {
                    ReqIfEntityKind.Requirement,
                    session.GetGlobalStereoTypeByType(typeof(Requirement)).GetStereoTypeHierarchy(session)
                },
                {
                    ReqIfEntityKind.Relationship,
                    session.GetGlobalStereoTypeByType(typeof(IDomainDependency)).GetStereoTypeHierarchy(session)
                },
                {
                    ReqIfEntityKind.Reference,
                    session.GetGlobalStereoTypeByType(typeof(IDomainDependency)).GetStereoTypeHierarchy(session)
                },
                {
                    ReqIfEntityKind.Specification,
                    session.GetGlobalStereoTypeByType(typeof(Specification)).GetStereoTypeHierarchy(session)
                },
                {
                    ReqIfEntityKind.RelationGroup,
                    session.GetGlobalStereoTypeByType(typeof(RelationGroup)).GetStereoTypeHierarchy(session)
                },
                {
                    ReqIfEntityKind.SpecHierarchy,
                    session.GetGlobalStereoTypeByType(typeof(SpecHierarchy)).GetStereoTypeHierarchy(session)
                },
            };
        }

        /// <summary>
        /// Finds children by matching ParentConflictId to the parent's uuid, scanning the full list
        /// at every level. Each child uses the parent's access kind as its fallback, and its own
        /// subtree is built before it is attached.
        /// </summary>
        private static void AddSubConflicts(
            RiaSession session,
            ConflictEntityViewData parentConflictViewData,
            ConflictInformation parentConflict,
            IEnumerable<ConflictInformation> conflictInfos,
            Dictionary<ReqIfEntityKind, string> availableStereotypeHierarchies)
        {
            var childs = conflictInfos.Where(cur => cur.ParentConflictId == parentConflict.ConflictInformationUuid);
            bool areChildsAdded = false;
            foreach (var cur in childs)
            {
                var conflictViewData = CreateConflictData(
                    session, 
                    parentConflictViewData.ExistingOrCalculatedAccessKind, 
                    cur,
                    availableStereotypeHierarchies);
                AddSubConflicts(session, conflictViewData, cur, conflictInfos, availableStereotypeHierarchies);
                parentConflictViewData.SubConflictEntities.Add(conflictViewData);
                areChildsAdded = true;
            }

            // The guard keeps leaf nodes unaffected: All() over an empty collection is true, so
            // without the guard every leaf would be disabled.
            if(areChildsAdded)
            { 
                // disable current node if all childs are disabled
                if(parentConflictViewData.SubConflictEntities.Items.All(i => i.IsDisabledWithInsufficientRights))
                { 
                    parentConflictViewData.IsDisabledWithInsufficientRights = true;
                }
            }
        }

        /// <summary>
        /// Wraps the finished root list and queries the project's entity id once more for the
        /// browser.
        /// </summary>
        private static ConflictBrowserViewData GetConflictBrowser(
            RiaSession session,
            IEnumerable<ConflictEntityViewData> conflictViewDatas,
            Project project)
        {
            var conflictBrowser = new ConflictBrowserViewData
            {
                ConflictEntities = new ViewDataCollection<ConflictEntityViewData>(conflictViewDatas.ToList()),
                EntityId = EntityService.GetEntityId(session, project)
            };

            return conflictBrowser;
        }

        /// <summary>
        /// Fills one node. The name falls back from Name to ReqIfIdentifier to the stereotype name.
        /// A Property conflict always takes its parent's access kind; other kinds use their own
        /// EntityId's access kind when there is one. When the entity can be queried, the
        /// stereotype, identifier, type and localization key come from it. Otherwise the identifier
        /// is the property type id, and the stereotype data come from the per-kind defaults.
        /// </summary>
        private static ConflictEntityViewData CreateConflictData(
            RiaSession session, 
            AccessKind parentAccessKind,
            ConflictInformation conflictInfo,
            Dictionary<ReqIfEntityKind, string> availableStereotypeHierarchies)
        {
            var conflictData = new ConflictEntityViewData
            {
                SubConflictEntities = new ViewDataCollection<ConflictEntityViewData>(),
                ReferencedEntities = new ViewDataCollection<ReferencedEntityViewData>(),
                Name = string.IsNullOrEmpty(conflictInfo.Name) ? conflictInfo.ReqIfIdentifier : conflictInfo.Name
            };
            CopyConflictInfo(conflictData, conflictInfo);

            if (conflictInfo.EntityKind == ReqIfEntityKind.Property)
            {
                // Properties have no access rights of their own here, so they inherit the owning
                // element's.
                conflictData.ExistingOrCalculatedAccessKind = parentAccessKind;
            }
            else
            {
                conflictData.ExistingOrCalculatedAccessKind = conflictInfo.EntityId != null ? conflictInfo.EntityId.ElementAccessKind : parentAccessKind;
            }

            var entity = EntityService.QueryEntity(session, conflictInfo.EntityId);
            if (entity != null)
            {
                // early access
                var element = GetElementInstance(entity);
                if (element != null)
                {
                    // Entities that resolve to an IElement supply both their real stereotype name
                    // and hierarchy, so the late fallbacks below are skipped for them.
                    conflictData.StereoTypeName = element.StereoType.Name;
                    conflictData.StereoTypeHierarchy = element.StereoType.GetStereoTypeHierarchy(session);
                }

                conflictData.Identifier = conflictInfo.EntityId;
                conflictData.EntityType = conflictInfo.EntityId.EntityTypeId;
                conflictData.NameLocalizationKey = entity.GetType().FullName;

                // no stereotype defined
                if (element == null)
                {
                    // A non-element entity uses its CLR type name as the stereotype localization
                    // key as well.
                    conflictData.StereoTypeLocalizationKey = conflictData.NameLocalizationKey;
                }
            }
            else
            {
                conflictData.Identifier = conflictInfo.PropertyTypeEntityId;
            }

            // late access if not set by EntityService.QueryEntity
            if (string.IsNullOrEmpty(conflictData.StereoTypeHierarchy))
            {
                // For kinds missing from the dictionary, such as Property, this sets an empty
                // string.
                conflictData.StereoTypeHierarchy = GetStereotypeHierarchy(availableStereotypeHierarchies, conflictInfo.EntityKind);
            }

            // sometimes stereotype name is empty. fill with default.
            if(string.IsNullOrWhiteSpace(conflictData.StereoTypeName))
            { 
                // For example, a Reference conflict without a stereotype is labelled
                // "RelationshipReference".
                conflictData.StereoTypeName = GetStereotypeName(conflictInfo.EntityKind);
            }

            if (string.IsNullOrWhiteSpace(conflictData.Name))
            {
                // Last name fallback. A requirement conflict with an empty name, a null
                // ReqIfIdentifier and no element ends up named "Requirement".
                conflictData.Name = conflictData.StereoTypeName;
            }

            // Must come after ExistingOrCalculatedAccessKind is set, because the rights check
            // reads it.
            UpdateConflictDataRightAvailabilty(session, conflictData, conflictInfo);

            return conflictData;
        }

        /// <summary>
        /// Default labels per ReqIF entity kind; any unlisted kind is labelled "Unknown".
        /// </summary>
        private static string GetStereotypeName(ReqIfEntityKind entityKind)
        {
            switch (entityKind)
            {
                case ReqIfEntityKind.Requirement:
                    return "Requirement";
                case ReqIfEntityKind.Relationship:
                    return "Relationship";
                case ReqIfEntityKind.Property:
                    return "Property";
                case ReqIfEntityKind.Specification:
                    return "Specification";
                case ReqIfEntityKind.RelationGroup:
                    return "RelationGroup";
                case ReqIfEntityKind.SpecHierarchy:
                    return "SpecHierarchy";
                case ReqIfEntityKind.Reference:
                    return "RelationshipReference";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Requirement, Specification, RelationGroup and SpecHierarchy need All to re-create and
        /// Delete to delete. Relationship, Reference and Property need Write for both. Any other
        /// kind leaves IsDisabledWithInsufficientRights as it was.
        /// </summary>
        private static void UpdateConflictDataRightAvailabilty(RiaSession session, ConflictEntityViewData conflictData, ConflictInformation conlictInfo)
        {
            switch(conlictInfo.EntityKind)
            {
                case ReqIfEntityKind.Requirement:
                case ReqIfEntityKind.Specification:
                case ReqIfEntityKind.RelationGroup:
                case ReqIfEntityKind.SpecHierarchy:
                    conflictData.IsDisabledWithInsufficientRights = !HasSufficientRightsToImport(
                        session, 
                        conlictInfo.ConflictKind,
                        conflictData.ExistingOrCalculatedAccessKind, 
                        AccessKind.All, 
                        AccessKind.Delete);
                    break;
                case ReqIfEntityKind.Relationship:
                case ReqIfEntityKind.Reference:
                    conflictData.IsDisabledWithInsufficientRights = !HasSufficientRightsToImport(session,
                        conlictInfo.ConflictKind,
                        conflictData.ExistingOrCalculatedAccessKind, 
                        AccessKind.Write, 
                        AccessKind.Write);
                    break;
                case ReqIfEntityKind.Property:
                    conflictData.IsDisabledWithInsufficientRights = !HasSufficientRightsToImport(session,
                        conlictInfo.ConflictKind,
                        conflictData.ExistingOrCalculatedAccessKind, 
                        AccessKind.Write, 
                        AccessKind.Write);
                    break;
            }
        }

        /// <summary>
        /// AccessKind.None is treated as no restriction and passes. Otherwise the check is bitwise,
        /// so sharing any single flag with the required value is enough. Attribute conflicts need
        /// Write, DeletedInSource needs the delete kind, and DeletedInTarget needs the create kind.
        /// Every other kind, such as ChildChanged, always passes.
        /// </summary>
        private static bool HasSufficientRightsToImport(RiaSession session, ConflictKind conflictKind, AccessKind contextAccessKind, AccessKind requiredCreateAccessKind, AccessKind requiredDeleteAccessKind)
        {
            switch(conflictKind)
            {
                case ConflictKind.Attribute:
                    return contextAccessKind == AccessKind.None || (contextAccessKind & AccessKind.Write) > 0;
                case ConflictKind.DeletedInSource:
                    return contextAccessKind == AccessKind.None || (contextAccessKind & requiredDeleteAccessKind) > 0;
                case ConflictKind.DeletedInTarget:
                    return contextAccessKind == AccessKind.None || (contextAccessKind & requiredCreateAccessKind) > 0;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns an empty string rather than null for kinds missing from the map.
        /// </summary>
        private static string GetStereotypeHierarchy(Dictionary<ReqIfEntityKind, string> availableStereotypeHierarchies, ReqIfEntityKind entityKind)
        {
            if (availableStereotypeHierarchies.TryGetValue(entityKind, out var stereotypeHierarchy))
            {
                return stereotypeHierarchy;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the entity itself when it is an IElement, or a wrapper's instance when that is
        /// an IElement; anything else yields null.
        /// </summary>
        private static IElement GetElementInstance(object entity)
        {
            if (entity is IElement element)
            {
                return element;
            }

            if (entity is IDomainEntityWrapper wrapperEntity)
            {
                return wrapperEntity.GetInstance() as IElement;
            }

            return null;
        }

        /// <summary>
        /// A null record marks the node as a pure ChildChanged grouping node, with no uuid or
        /// description.
        /// </summary>
        private static void CopyConflictInfo(ConflictEntityViewData conflictData, ConflictInformation conflictInfo)
        {
            if (conflictInfo == null)
            {
                conflictData.ConflictKind = EntityConflictKind.ChildChanged;
                return;
            }

            conflictData.ConflictKind = GetEntityConflictKind(conflictInfo.ConflictKind);
            conflictData.Description = conflictInfo.Description;
            conflictData.ConflictInfoUuid = conflictInfo.ConflictInformationUuid;
        }

        /// <summary>
        /// Maps the import's ConflictKind onto the entity enum member with the same name.
        /// </summary>
        private static EntityConflictKind GetEntityConflictKind(ConflictKind conflictKind)
        {
            switch (conflictKind)
            {
                case ConflictKind.DeletedInSource:
                    return EntityConflictKind.DeletedInSource;
                case ConflictKind.DeletedInTarget:
                    return EntityConflictKind.DeletedInTarget;
                case ConflictKind.ChildChanged:
                    return EntityConflictKind.ChildChanged;
                default:
                    // Attribute and any unlisted kind show as Attribute.
                    return EntityConflictKind.Attribute;
            }
        }

        #endregion // Browser
    }
}
