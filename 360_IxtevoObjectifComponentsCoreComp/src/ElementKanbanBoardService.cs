/*
 * Answers three kanban-board operations on project elements: it lists the states a board can show
 * for an element stereotype, moves dropped elements into a state, and gathers the properties of a
 * stereotype that a board dialog can offer. The property query collects public getters and
 * collections through EntityPropertyInfoCollector. It removes system-level names, expands
 * entity-typed getters one level into the getters of their own type, and keeps collections whose
 * element type has a ProjectUser getter. All of this is merged into one dialog view data. Along
 * the way, the LocalizationKey of the EntityPropertyInfo objects is set in place, and the final
 * dialog builder reads those values for its second and third groups. The state change itself is
 * handed to another model service, named by type, through ModelServiceFactory.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using CoreEntityWrappers = Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;

    public class ElementKanbanBoardService : IModelService {
        /// <summary>
        /// Dispatches on an exact, case-sensitive match of the operation id and throws for any
        /// other id. A handler may return null, so callers must accept a null result.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            ViewData resultViewData = null;
            if (operationId == "QueryPropertiesForElementStereoType")
            {
                resultViewData = this.QueryPropertiesForElementStereoType(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropElementOnState") {
                resultViewData = this.DropElementOnState(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryStatesForStereoType") {
                resultViewData = this.QueryStatesForStereoType(session, contextEntity, inputViewDatas, filter);
            }
            else {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }
            return resultViewData;
        }

        /// <summary>
        /// Reads the stereotype name from the first input, which must be an
        /// ElementKanbanBoardDialogData. Returns null when the name is not found in the session's
        /// context project, and otherwise returns a dialog whose States list may be empty.
        /// </summary>
        public ViewData QueryStatesForStereoType(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            SelectElementStatesFromProjectDialogData resultViewData = new SelectElementStatesFromProjectDialogData();
            resultViewData.States = new ViewDataCollection<ElementStateFromProjectViewData>();
            var inputViewData = inputViewDatas.FirstOrDefault() as ElementKanbanBoardDialogData;

            if (inputViewData == null) { throw new Exception("InputViewData must be ElementKanbanBoard"); }

            IStereoType elementStereoType = (SessionExtension.GetContext(session) as Project).GetStereoTypeByName(session, inputViewData.ElementStereoTypeName);
            if (elementStereoType == null) { return null; }

            var derivedStereotypes = elementStereoType.GetAllSubStereoTypes(session);

            // The base stereotype's machine is added first, and substereotypes follow in the order
            // GetAllSubStereoTypes gives. Stereotypes without a context state machine add nothing.
            var stateMachine = elementStereoType.GetContextStateMachine(session, SessionExtension.GetProject(session));
            var myStateMachines = new List<IStateMachine>();
            if (stateMachine != null) { myStateMachines.Add(stateMachine); }

            foreach (var sets in derivedStereotypes) {
                stateMachine = sets.GetContextStateMachine(session, SessionExtension.GetProject(session));
                if (stateMachine != null) { 
                    myStateMachines.Add(stateMachine); 
                }
            }

            if (myStateMachines.Any()) {
                // Merges the states of all machines and keeps the first state met for each name,
                // so the base stereotype's copy wins. The result is then sorted by Position.
                // Example: base has Open(1) and Done(3), and a substereotype has Open(2) and
                // Review(2); the list is Open(1), Review(2), Done(3).
                var result = myStateMachines.SelectMany(sm => sm.States)
                    .OfType<IState>()
                    .GroupBy(s => s.Name)
                    .Select(s => s.First())
                    .OrderBy(state => state.Position);
                foreach (var state in result) {
                    resultViewData.States.Add(new ElementStateFromProjectViewData(){Name = state.Name});
                }
            }
            return resultViewData;
        }

        /// <summary>
        /// ElementStereoTypeId has two accepted forms. A numeric id is loaded directly as an
        /// IStereoType entity. Any other value must have the form fullTypeName|stereoTypeName; with
        /// no '|' the index of the second part throws.
        /// </summary>
        public static IStereoType GetElementStereoTypeFromElementKanbanBoard(RiaSession session, CoreEntityWrappers.ElementKanbanBoard elementKanbanBoard)
        {
            long strId;
            if (Int64.TryParse(elementKanbanBoard.ElementStereoTypeId, out strId))
            {
                var sType = session.QueryEntity<IStereoType>(new EntityId(typeof(IStereoType), strId.ToString(), 0));
                if (sType != null)
                {
                    return sType;
                }
                return null;
            }
            
            string[] identifiers = elementKanbanBoard.ElementStereoTypeId.Split('|');
            string fullTypeName = identifiers[0];
            string stereoTypeName = identifiers[1];
            IStereoType superElementStereoType;
            // The full type name must resolve to a global stereotype, and the short name to a
            // stereotype of the context project. If either lookup fails, the method returns null.
            if (!IStereoTypeExtension.TryGetGlobalStereoTypeByFullTypeName(session, fullTypeName, out superElementStereoType))
            {
                return null;
            }
            IStereoType elementStereoType;
            if (!ProjectExtension.TryGetStereoTypeByName(session, SessionExtension.GetContext(session) as Project, stereoTypeName, out elementStereoType))
            {
                return null;
            }
            // The project stereotype is accepted only when its hierarchical id starts with the
            // global one's, meaning it sits at or below that stereotype in the hierarchy.
            if (!elementStereoType.HierarchicalSuperStereotypeId.StartsWith(superElementStereoType.HierarchicalSuperStereotypeId))
            {
                return null;
            }
            return elementStereoType;
        }

        /// <summary>
        /// Expects the board as context entity, otherwise returns null. The first input view data
        /// is the target state group and the rest are the dropped elements. The inputs must not be
        /// empty, since First throws on an empty list. The result is always null.
        /// </summary>
        public ViewData DropElementOnState(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            if (!(contextEntity is CoreEntityWrappers.ElementKanbanBoard))
            {
                return null;
            }
            var resultViewDatas = inputViewDatas.ToList();
            var targetStateGroup = resultViewDatas.First() as ElementKanbanBoardPaneStateGroupViewData;
            resultViewDatas.RemoveAt(0);
            List<ViewData> elements = resultViewDatas;
            if (elements.Any())
            {
                SetStateOnElements(session, targetStateGroup, elements);
            }
            return null;
        }

        /// <summary>
        /// Only the first of the passed elements is read. If it is not an
        /// ElementKanbanBoardPaneElementViewData, nothing changes.
        /// </summary>
        private void SetStateOnElements(RiaSession session, ElementKanbanBoardPaneStateGroupViewData targetStateGroup, IEnumerable<ViewData> elements)
        {
            var element = elements.First() as ElementKanbanBoardPaneElementViewData;
            if (element == null) {
                return;
            }
            // Starts from the element's current state and walks the states of that state's own
            // machine by ascending Position. It takes the lowest-positioned state whose name is in
            // the target group. Example: group {Review, Done} with Review at 2 and Done at 3
            // selects Review.
            var state = session.QueryEntity<IState>(element.CurrentStateId)
                .StateMachine.States.Select(s => s as IState).Where(s => s != null).ToList().OrderBy(sms => sms.Position)
                .FirstOrDefault(sms => targetStateGroup.StateNames.Contains(sms.Name));
            var stateEntityId = new ViewData(){EntityId = session.GetEntityId(state)};
            var entity = session.QueryEntity<IElement>(element.EntityId);
            // When no state of the machine matches the group, the element stays as it is.
            // Otherwise ChangeState receives the element entity as context and the target state's
            // id wrapped in a ViewData.
            if (state != null) {
                ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService", "ChangeState", entity, new [] { stateEntityId }, null);
            }
        }

        /// <summary>
        /// The context entity must be an IStereoType. Its filtered getters form depth-0 rows, and
        /// its entity-typed getters are expanded into depth-1 rows. Collections and getters that
        /// lead to a ProjectUser become user-property rows.
        /// </summary>
        public ViewData QueryPropertiesForElementStereoType(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            //public getters of objectif type
            
            var stereoType = contextEntity as IStereoType;
            var getters = GetPublicGetters(session, stereoType.GetObjectifTypeType(), stereoType);

            //custom properties with ProjectUser objectif type
            var customProperties = getters
                .Where(prop => prop.Value.GetEntityOrWrapperType() == typeof(ProjectUser))
                .ToDictionary(k => k.Key, v => v.Value);

            // Only collections whose element stereotype has a ProjectUser getter survive this
            // step.
            var publicCollections = GetProjectUserCollections(session, GetPublicCollections(session, stereoType));
            
            // Getters typed ProjectUser are moved out of the getters so they are neither listed at
            // depth 0 nor expanded as owners; they join the user rows instead. Add throws if such
            // a key already exists among the collections.
            foreach (KeyValuePair<string, EntityPropertyInfo> prop in customProperties) {
                getters.Remove(prop.Key);
                prop.Value.LocalizationKey = GetLocalizationKey(prop.Value.Localizations, prop.Key);
                publicCollections.Add(prop.Key, prop.Value);
            }

            var propertiesFromOwnerStereoType = GetPropertiesFromClassProperty(session, getters);
            
            return GetResultDialogWithStereotypeProperties(new []{getters, propertiesFromOwnerStereoType, publicCollections});
        }

        /// <summary>
        /// Unlike GetPublicGetters, no name filter is applied here. Entries whose
        /// QueryAccessRestriction is zero are dropped.
        /// </summary>
        private Dictionary<string, EntityPropertyInfo> GetPublicCollections(RiaSession session, IStereoType stereoType) {
            var collector = new EntityPropertyInfoCollector(SessionExtension.GetContextOrDefault(session));
            collector.FindProperties(session, stereoType.GetObjectifTypeType(), stereoType, false);
            collector.FindDefaultPropertiesExcludingSubStereoTypes(session, stereoType, null);
            return collector.PublicCollections.Where(p => p.Value.QueryAccessRestriction != 0).ToDictionary(k => k.Key, v => v.Value);
        }
        

        /// <summary>
        /// contextType is the stereotype's own objectif type for the board stereotype, but the
        /// entity type of an owner property when called during expansion. BuildPropertyFilter
        /// removes system names, and entries with zero QueryAccessRestriction are dropped.
        /// </summary>
        private Dictionary<string, EntityPropertyInfo> GetPublicGetters(RiaSession session, Type contextType, IStereoType stereoType) {
            var collector = new EntityPropertyInfoCollector(SessionExtension.GetContextOrDefault(session)){PropertyFilter = BuildPropertyFilter()};
            collector.FindProperties(session, contextType, stereoType, false);
            collector.FindDefaultPropertiesExcludingSubStereoTypes(session, stereoType, null);
            return collector.PublicGetters.Where(p => p.Value.QueryAccessRestriction != 0).ToDictionary(k => k.Key, v => v.Value);
        }

        /// <summary>
        /// Rekeys properties that come from an artifact as source|remainder, where remainder is the
        /// key with every occurrence of the source name removed. Example: key RiskSeverity with
        /// source Risk becomes Risk|Severity. Other keys are copied unchanged.
        /// </summary>
        private static Dictionary<string, EntityPropertyInfo> GetPropertyKeyForArtefactProperties(Dictionary<string, EntityPropertyInfo> properties)
        {
            var result = new Dictionary<string, EntityPropertyInfo>();
            foreach (var prop in properties) {
                if (prop.Value.SourceArtifactPropertyName != null){
                    string currentPropertyName = prop.Key.Replace(prop.Value.SourceArtifactPropertyName, string.Empty);
                    string key = $"{prop.Value.SourceArtifactPropertyName}|{currentPropertyName}";
                    result.Add(key, prop.Value);
                } else {
                    result.Add(prop.Key, prop.Value);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Expansion goes only one level: each entity-typed property contributes its type's public
        /// getters, looked up under the property's own stereotype and prefixed with its rekeyed
        /// name. Non-entity properties are skipped here. Add throws if two owners produce the same
        /// combined key.
        /// </summary>
        private Dictionary<string, EntityPropertyInfo> GetPropertiesFromClassProperty(RiaSession session, Dictionary<string, EntityPropertyInfo> properties) {
            var customPropertiesFromOwner = new Dictionary<string, EntityPropertyInfo>();
            properties = GetPropertyKeyForArtefactProperties(properties);
            foreach (KeyValuePair<string,EntityPropertyInfo> prop in properties) {
                if (prop.Value.IsEntityOrWrapperType) {
                    var otType = prop.Value.GetEntityOrWrapperType();
                    var contextStereoType = prop.Value.GetStereoType(session);
                    var getters = GetPublicGetters(session, otType, contextStereoType);
                    var resultproperties = GetPropertiesWithOwnerNameAndLocalizationKey(prop, getters);
                    foreach (var item in resultproperties) {
                        customPropertiesFromOwner.Add(item.Key, item.Value);
                    }
                }
            }
            return customPropertiesFromOwner;
        }

        /// <summary>
        /// Non-user-defined collections whose stereotype can be resolved are kept only when their
        /// element type has a ProjectUser getter. The key is collection.userProperty, for example
        /// Tasks.Assignee. For an artifact collection the key is source.remainder instead, for
        /// example Risk.Mitigations.
        /// </summary>
        private Dictionary<string, EntityPropertyInfo> GetProjectUserCollections(RiaSession session, Dictionary<string, EntityPropertyInfo> collections) {
            var projectUserCollections = new Dictionary<string, EntityPropertyInfo>();
            foreach (KeyValuePair<string, EntityPropertyInfo> prop in collections) {
                IStereoType propertyStereoType;
                if (!prop.Value.IsUserDefinedProperty && TryGetStereoType(prop.Value, session, out propertyStereoType)) {
                    var otType = prop.Value.GetEntityOrWrapperType();
                    var projectUserProperty = GetPublicGetters(session, otType, propertyStereoType).FirstOrDefault(g => g.Value.GetEntityOrWrapperType() == typeof(ProjectUser));
                    string pName = string.Empty;
                    // FirstOrDefault on the dictionary yields a default pair with a null Key when
                    // no ProjectUser getter exists, which leaves pName empty.
                    if (projectUserProperty.Key != null) {
                        pName = projectUserProperty.Key;
                    }
                    if (!String.IsNullOrEmpty(pName)) { // ONLY KEYS with ProjectUser references
                        string key = $"{prop.Key}.{pName}";
                        if (prop.Value.SourceArtifactPropertyName != null) {
                            var propName = prop.Key.Replace(prop.Value.SourceArtifactPropertyName, string.Empty);
                            key = $"{prop.Value.SourceArtifactPropertyName}.{propName}";
                            // For artifact collections, the localization key joins the stripped
                            // property name and ProjectUser's full type name with '@'.
                            prop.Value.LocalizationKey = String.Join("@", new[] {propName, typeof (ProjectUser).FullName});
                        } else {
                            prop.Value.LocalizationKey = GetLocalizationKey(prop.Value.Localizations, prop.Key);
                        }
                        projectUserCollections.Add(key, prop.Value);
                    }
                }
            }
            return projectUserCollections;
        }
        
        /// <summary>
        /// Treats '/' and '#' in TypeAsString as separators. When a separator is present, the
        /// second segment is looked up as a stereotype name in the context project. Otherwise the
        /// entity or wrapper type name is resolved as a global stereotype, and success means it was
        /// found.
        /// </summary>
        public static bool TryGetStereoType(EntityPropertyInfo propertyInfo, RiaSession session, out IStereoType propertyStereoType) {
            string typeAsString = propertyInfo.TypeAsString.Replace('/', '|').Replace('#', '|');

            typeAsString = typeAsString.Replace('/', '|').Replace('#', '|');

            if (typeAsString.Contains('|'))
            {
                var typeFullName = typeAsString.Split('|');
                return ProjectExtension.TryGetStereoTypeByName(session, SessionExtension.GetContext(session) as Project, typeFullName[1], out propertyStereoType);
            }

            propertyStereoType = session.TryGetGlobalStereoTypeByFullTypeName(propertyInfo.GetEntityOrWrapperTypeName());
            return propertyStereoType != null;
        }

        /// <summary>
        /// Prefixes each key with the owner key and a dot unless the owner key is empty. Each
        /// LocalizationKey becomes ownerKey@propertyKey, each part taken from its localizations or
        /// falling back to its name. Example: owner Risk|Severity with localization Sev and
        /// property Name with none gives Sev@Name.
        /// </summary>
        private static Dictionary<string, EntityPropertyInfo> GetPropertiesWithOwnerNameAndLocalizationKey(KeyValuePair<string, EntityPropertyInfo> owner, Dictionary<string, EntityPropertyInfo> properties) {
            var filteredPropertiesFromOwner = new Dictionary<string, EntityPropertyInfo>();

            foreach (var prop in properties) {
                var key = prop.Key;
                if (!String.IsNullOrEmpty(owner.Key)) {
                    key = $"{owner.Key}.{prop.Key}";
                }
                prop.Value.LocalizationKey = $"{GetLocalizationKey(owner.Value.Localizations, owner.Key)}@{GetLocalizationKey(prop.Value.Localizations, prop.Key)}";
                filteredPropertiesFromOwner.Add(key, prop.Value);
            }
            return filteredPropertiesFromOwner;
        }

        /// <summary>
        /// Returns the first non-empty localization key, or the property name when there is none.
        /// </summary>
        private static string GetLocalizationKey(IEnumerable<LocalizationKeyInfo> localizations, string propertyName)
        {
            LocalizationKeyInfo localizationKey = localizations.FirstOrDefault(loc => !String.IsNullOrEmpty(loc.LocalizationKey));
            if (localizationKey != null)
            {
                return localizationKey.LocalizationKey;
            }
            return propertyName;
        }

        /// <summary>
        /// Builds the getter filter. A property is rejected when its name is in this list, or when
        /// it carries a SubsetsAttribute whose PropertyName is Owner.
        /// </summary>
        private EntityPropertyInfoCollector.PropertyPredicate BuildPropertyFilter() {
            string[] filteredPropertyNames =
            {
                "BinaryFile", "CurrentState",
                "StereoType", "ReferencedElement", "Icon", "DefaultAppliedStage", "StereoTypeId", "Code", "ElementId", "ElementPosition", "ElementRank", "ElementHierarchyId", "ElementVersion", "CurrentStateId", "HierarchicalOwnerId", "Id", "DescribingDocument"
            };
            
            return (type, info) => {
                var subSet = Attribute.GetCustomAttribute(info, typeof(SubsetsAttribute)) as SubsetsAttribute;
                bool filter = !filteredPropertyNames.Contains(info.Name);
                if (subSet == null) {
                    return filter;
                }
                return filter && subSet.PropertyName != "Owner";
            };
        }

        /// <summary>
        /// Expects exactly three dictionaries in this order: the stereotype's getters, the
        /// owner-expanded properties and the user collections. The first two groups keep only
        /// non-entity properties, sorted by key, at depth 0 and depth 1. The first group computes
        /// its localization key here, and the second reuses the one set during expansion.
        /// </summary>
        private static ElementKanbanBoardDialogData GetResultDialogWithStereotypeProperties(Dictionary<string, EntityPropertyInfo>[] properties) {
            var first = properties[0];
            var second = properties[1];
            var third = properties[2];
            var resultViewData = new ElementKanbanBoardDialogData() {
                StereoTypeProperties = new ViewDataCollection<ElementKanbanBoardDialogStereoTypePropertyViewData>(first
                    .Where(prop => !prop.Value.IsEntityOrWrapperType)
                    .OrderBy(prop => prop.Key)
                    .Select(prop => new ElementKanbanBoardDialogStereoTypePropertyViewData() {
                        Name = prop.Key,
                        IsLargeText = prop.Value.IsLargeText,
                        LocalizationKey = GetLocalizationKey(prop.Value.Localizations, prop.Key),
                        Depth = 0,
                        IsUserProperty = false
                }).ToList())
            };
            resultViewData.StereoTypeProperties.Items.AddRange(second.Where(prop => !prop.Value.IsEntityOrWrapperType).OrderBy(prop => prop.Key).Select(prop => new ElementKanbanBoardDialogStereoTypePropertyViewData() {
                Name = prop.Key,
                IsLargeText = prop.Value.IsLargeText,
                Depth = 1,
                IsUserProperty = false,
                LocalizationKey = prop.Value.LocalizationKey
            }).ToList());
            // The user collections are added unsorted, at depth 0 and flagged as user properties,
            // with the localization keys set while they were gathered.
            resultViewData.StereoTypeProperties.Items.AddRange(third.Select(coll => new ElementKanbanBoardDialogStereoTypePropertyViewData() {
                Name = coll.Key,
                IsLargeText = coll.Value.IsLargeText,
                Depth = 0,
                IsUserProperty = true,
                LocalizationKey = coll.Value.LocalizationKey
            }).ToList());
            return resultViewData;
        }
    }
}
