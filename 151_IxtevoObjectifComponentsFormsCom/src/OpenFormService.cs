/*
 * Dispatches form operations by string id and answers them: finding default and available forms
 * for editing, creating and showing revisions of elements, opening a prefilled create dialog, and
 * creating a new element from submitted properties. The query operations resolve elements or
 * element revisions from the entity ids in the input view data. They collect forms of the
 * stereotype (for revisions, also of its super stereotypes, filtered by the context's project or
 * organization) and return them as view data. Creation checks rights, builds the element type
 * mapped from the stereotype, fills a read-only identifier, runs pre-create hooks, saves, writes
 * the submitted properties, saves again and can add a diagram node. The only state kept between
 * calls is the static stereotype name list.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices {
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Extensions;
    using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using System;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using System.Reflection;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using System.Linq;
    using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
    using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects;
    using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using IStereoType = Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType;
    using System.Collections;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using IElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;
    using Ixtevo.RiaFramework.RiaDiagramServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;

    public class OpenFormService : IModelService {
        /// <summary>
        /// Names at which the super-stereotype walk in GetContextFormRevisions stops, so forms of
        /// such a super stereotype and of anything above it are not collected; the starting
        /// stereotype itself is never checked against this list.
        /// </summary>
        private static readonly IList<string> BlacklistedStereoTypesForFormRevision = new List<string> {
            "Artifact", "ArtifactRelationship", "DomainElement", "DomainDependency"
        };

        /// <summary>
        /// Ids are compared exactly and case-sensitively, and any other id throws. Every branch
        /// passes all arguments through unchanged, and each handler decides for itself how to treat
        /// null or empty input.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            ViewData result = null;
            if (operationId == "QueryDefaultFormForEdit") {
                result = QueryDefaultFormForEdit(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "QueryAvailableFormsForCreate") {
                result = QueryAvailableFormsForCreate(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "QueryAvailableFormsForEdit") {
                result = QueryAvailableFormsForEdit(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "CreateElement") {
                result = CreateElement(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "OpenFormDialogForCreateElement") {
                result = OpenFormDialogForCreateElement(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "QueryAvailableFormsForShowRevision") {
                result = QueryAvailableFormsForShowRevision(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "QueryDefaultFormForCreateElement") {
                result = QueryDefaultFormForCreateElement(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "OpenFormDialogForCreateElementWithNode") {
                result = OpenFormDialogForCreateElementWithNode(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "QueryDefaultFormForRevision") {
                result = QueryDefaultFormForRevision(session, contextEntity, inputViewDatas, filter);
            } else {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        /// <summary>
        /// Only the first input view data's entity id is used, so an empty sequence makes First
        /// throw. The element's context scopes which default edit form of its stereotype is chosen,
        /// and the result is null when there is none.
        /// </summary>
        public ViewData QueryDefaultFormForEdit(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            ViewData defaultViewData = new AvailableFormViewData();
            IElement queryElement = EntityService.QueryEntity<Entities.IElement>(session, inputViewDatas.First().EntityId);
            IElement elementContext = queryElement.GetElementContext(session);
            Entities.Form form = queryElement.StereoType.GetDefaultFormForEdit(session, elementContext);
            return ! (form == null) 
                ? ViewDataServiceFactory.QueryViewData<AvailableFormViewData>(session, form)
                : null;
        }

        
        /// <summary>
        /// Builds one query context per resolved input element and lets the session turn the
        /// contexts into AvailableElementViewData items, starting at index 0 with the given filter.
        /// Null input, or input without any QueryCurrentElementStateViewData, gives an empty result
        /// object. Inputs with a null entity id, or whose element cannot be found, are skipped
        /// without error.
        /// </summary>
        public ViewData QueryAvailableFormsForCreate(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            // OfType drops every input view data of another type, so mixed input lists are
            // accepted.
            var queryHelpersInputViewDatas = inputViewDatas == null
                                                 ? new List<QueryCurrentElementStateViewData>()
                                                 : inputViewDatas.OfType<QueryCurrentElementStateViewData>().ToList();

            AvailableElementsViewData queryResultViewData = new AvailableElementsViewData(); 
            if (! queryHelpersInputViewDatas.Any()) {
                return queryResultViewData;
            }

            IList<FormsQueryContextInfo> queryContexts = new List<FormsQueryContextInfo>();

            foreach (QueryCurrentElementStateViewData queryHelper in 
                queryHelpersInputViewDatas.Where(ivd => ivd.EntityId != null)) {
                IElement element = session.QueryEntity<IElement>(queryHelper.EntityId);
                if (element != null) {
                    // Passes false where QueryAvailableFormsForEdit passes true; apart from that
                    // flag, both methods build their contexts the same way.
                    queryContexts.Add(new FormsQueryContextInfo(element, false));
                }
            }

            queryResultViewData.AvailableElements = session.QueryViewDataCollection<AvailableElementViewData>(queryContexts, 0,
                                                                                                              filter);
            return queryResultViewData;
        }

        /// <summary>
        /// Follows the same path as QueryAvailableFormsForCreate, but builds its contexts with the
        /// flag set to true and resolves entities and view data through EntityService and
        /// ViewDataServiceFactory rather than the session.
        /// </summary>
        public ViewData QueryAvailableFormsForEdit(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            List<QueryCurrentElementStateViewData> queryHelpersInputViewDatas = inputViewDatas == null
                                                                                    ? new List<QueryCurrentElementStateViewData>()
                                                                                    : inputViewDatas.OfType<QueryCurrentElementStateViewData>().ToList();
            AvailableElementsViewData queryResult = new AvailableElementsViewData();
            if (!queryHelpersInputViewDatas.Any()) {
                return queryResult;
            }
            IList<FormsQueryContextInfo> queryContexts = new List<FormsQueryContextInfo>();
            foreach (QueryCurrentElementStateViewData queryCurrentElementViewData in 
                queryHelpersInputViewDatas.Where(ivd => ivd.EntityId != null)) {
                IElement element = EntityService.QueryEntity<IElement>(session, queryCurrentElementViewData.EntityId);
                if (element != null) {
                    queryContexts.Add(new FormsQueryContextInfo(element, true));
                }
            }

            queryResult.AvailableElements = ViewDataServiceFactory.QueryViewDataCollection<AvailableElementViewData>(session, queryContexts, 0, filter);
            return queryResult;
        }

        /// <summary>
        /// For element revisions, each AvailableElementViewData is filled by hand instead of
        /// through a context query. It gets the revision's id and name, its stereotype's id and
        /// name, and the form revisions from GetContextFormRevisions. A revision that cannot be
        /// found, or has no element context, is skipped.
        /// </summary>
        public ViewData QueryAvailableFormsForShowRevision(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            List<QueryCurrentElementStateViewData> queryHelpersInputViewDatas = inputViewDatas == null
                                                                                    ? null
                                                                                    : inputViewDatas.OfType<QueryCurrentElementStateViewData>().ToList();
            // Querying an empty context list gives AvailableElements an empty collection up front,
            // so the loop below can append to its Items, and a null or empty input still returns a
            // usable result.
            AvailableElementsViewData queryResult = new AvailableElementsViewData(){AvailableElements = session.QueryViewDataCollection<AvailableElementViewData>(new List<FormsQueryContextInfo>(), 0, filter)};

            if (queryHelpersInputViewDatas == null || queryHelpersInputViewDatas.Count == 0) {
                return queryResult;
            }

            foreach (var queryCurrentElementStateViewData in queryHelpersInputViewDatas) {
                EntityRevisions.IElementRevision contextElementRevision = EntityService.QueryEntity<EntityRevisions.IElementRevision>(session, queryCurrentElementStateViewData.EntityId);
                if (contextElementRevision == null) {
                    continue;
                }
                // The element context is the revision whose hierarchical owner id and uuid
                // GetContextFormRevisions uses to decide which form owners are visible.
                EntityRevisions.IElementRevision elementContext = contextElementRevision.GetElementContext();
                if (elementContext == null) {
                    continue;
                }

                EntityRevisions.IStereoTypeRevision contextStereoType = contextElementRevision.StereoType;
                AvailableElementViewData element = new AvailableElementViewData();
                element.ContextElementId = EntityService.GetEntityId(session, contextElementRevision);
                element.ContextElementName = contextElementRevision.Name;
                element.ContextElementStereoTypeId = EntityService.GetEntityId(session, contextStereoType);
                element.ContextElementStereoTypeName = contextStereoType.Name;

                // The list holds the forms of this stereotype first and those of its super
                // stereotypes after, with script forms and forms without a layout already removed.
                IList<EntityRevisions.FormRevision> forms = GetContextFormRevisions(session, contextStereoType, elementContext);
                element.AvailableForms = session.QueryViewDataCollection<AvailableFormViewData>(forms, 0, filter);
                queryResult.AvailableElements.Items.Add(element);
            }
            return queryResult;
        }


        /// <summary>
        /// The default form to show the element revision of the first input view data with: of the
        /// form revisions of its stereotype and the super stereotypes (the own stereotype's first),
        /// the first default one that is not for creating only; null when there is none.
        /// </summary>
        public ViewData QueryDefaultFormForRevision(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            // An empty input sequence makes First throw. A revision that is not found becomes null
            // through the null-conditional call, and then falls into the null return below.
            EntityRevisions.IElementRevision contextElementRevision = EntityService.QueryEntity<EntityRevisions.IElementRevision>(session, inputViewDatas.First().EntityId);
            EntityRevisions.IElementRevision elementContext = contextElementRevision?.GetElementContext();
            if (elementContext == null) {
                return null;
            }
            // GetContextFormRevisions has already dropped script forms, so the predicate only has
            // to exclude forms meant for creation only.
            EntityRevisions.FormRevision form = GetContextFormRevisions(session, contextElementRevision.StereoType, elementContext)
                .FirstOrDefault(f => f.IsDefault && f.FormExecutionKind != EntityComponent.EntityEnums.FormExecutionKind.Create);
            return form == null ? null : ViewDataServiceFactory.QueryViewData<AvailableFormViewData>(session, form);
        }

        /// <summary>
        /// Input is checked in this order: a null list throws ArgumentNullException, an empty list
        /// throws ArgumentException, and a list without QueryPropertiesViewData throws
        /// ArgumentNullException. Only the first QueryPropertiesViewData is used, and its
        /// ContextStereoTypeId decides the type of the new element.
        /// </summary>
        public ViewData CreateElement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            if (inputViewDatas == null) {
                throw new ArgumentNullException("inputViewDatas");
            }
            List<ViewData> inputViewDatasList = inputViewDatas.ToList();
            if (!inputViewDatasList.Any()) {
                throw new ArgumentException("inputViewDatas");
            }

            QueryPropertiesViewData queryElementViewData = inputViewDatasList.OfType<QueryPropertiesViewData>().FirstOrDefault();
            if (queryElementViewData == null) {
                throw new ArgumentNullException("inputViewDatas", "Collection does not contain valid elements.");
            }

            // The context entity becomes the owner of the new element, and the create right is
            // checked against it before anything is built.
            var owner = contextEntity.CastToIElement();

            FormEntityRightCheckService.AssertFormEntityCreateRight(owner, session);
            object editedDiagram = null;
            // A FormNodeViewData means the element is created from a diagram. The diagram must
            // still exist, otherwise a deleted-entity MultiUserException is thrown, and
            // node-create rights on it are checked, all before the element exists.
            FormNodeViewData formNodeVD = inputViewDatasList.OfType<FormNodeViewData>().FirstOrDefault();
            if (formNodeVD != null) {
                editedDiagram = EntityService.QueryEntity(session, formNodeVD.DiagramEntityId);
                if (editedDiagram == null) {
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                }

                AssertDiagramCreateNodeRights(session, editedDiagram);
            }
            Entities.IStereoType stereoType =
                session.QueryEntity<Entities.IStereoType>(queryElementViewData.ContextStereoTypeId);

            // Maps the stereotype's Objectif type to a CLR type, and throws when no type is
            // mapped, so nothing is instantiated for an unknown type.
            Type queryRootDataType = TypeHelper.GetElementType(stereoType.GetObjectifType());
            if (queryRootDataType == null) {
                throw new Exception("Type not found for given ObjectiFType " + stereoType.GetObjectifType());
            }

            // The owner check runs after the type lookup but before any instance is created, so a
            // failing check leaves nothing to save or discard.
            TypeHelper.AssertEntityOwnerType(stereoType, session, owner);

            Entities.IElement newElement = null;
            IDomainEntityWrapper newWrapper = null;
            // Plain IElement types are created through their parameterless constructor. Domain
            // entity wrapper types get the session as their constructor argument and expose their
            // element through CastToIElement. Every other type throws, so newElement is always set
            // after this block.
            if (typeof(Entities.IElement).IsAssignableFrom(queryRootDataType)) {
                newElement = (Entities.IElement)Activator.CreateInstance(queryRootDataType);;
            } else if (typeof (IDomainEntityWrapper).IsAssignableFrom(queryRootDataType)) {
                newWrapper = (IDomainEntityWrapper) Activator.CreateInstance(queryRootDataType, session);
                newElement = newWrapper.CastToIElement();
            } else {
                throw new Exception("Not supported type " + queryRootDataType.FullName);
            }

            // The name starts empty; the submitted values are written later by
            // SavePropertiesService.
            newElement.Name = string.Empty;
            newElement.StereoType = stereoType;
            newElement.Owner = owner;

            // The property is looked up on the created type, which is the wrapper type when a
            // wrapper exists. For that reason the value is set on the wrapper instance in that
            // case, and on the element otherwise. Only an Identifier property carrying the
            // read-only restriction is filled here.
            PropertyInfo identifierPropInfo = queryRootDataType.GetProperty("Identifier");

            if (identifierPropInfo != null && identifierPropInfo.HasReadOnlyRestriction()) {
                var identifier = GenerateIdentifier(session, newElement, queryElementViewData);
                if (newWrapper != null) {
                    identifierPropInfo.SetValue(newWrapper, identifier, null);
                } else {
                    identifierPropInfo.SetValue(newElement, identifier, null);
                }
            }
            // The pre-create hooks receive the wrapper when there is one, otherwise the element,
            // together with the submitted properties, and they run before the first save.
            CoreComponent.CoreServices.LifecycleExtension.LifecycleExtensionFactory.ExecutePreCreateOperation(session, (object)newWrapper ?? newElement, queryElementViewData);
            // The element is saved before its properties are written and again afterwards, so
            // SavePropertiesService works on an element the session has already saved, and its
            // changes are saved as well.
            session.SaveOrUpdate(newElement);

            if (newWrapper != null) {
                new SavePropertiesService().Save(session, newWrapper, queryElementViewData, filter);
            } else {
                new SavePropertiesService().Save(session, newElement, queryElementViewData, filter);
            }
            session.SaveOrUpdate(newElement);
            
            // The node is added only after the element is saved with its properties. formNodeVD is
            // non-null here, because editedDiagram is only set when it was present.
            if (editedDiagram != null) {
                RiaDiagramService.ExecuteAddNodeToDiagram(session, newElement, editedDiagram, formNodeVD);
            }
            return newElement != null ? session.QueryViewData<ElementWithCurrentStateIdViewData>(newElement) : null;
        }

        /// <summary>
        /// Normally uses the context stereotype from the properties view data. If the submitted
        /// enum properties hold a stereotype selection, the last comma-separated part of its key is
        /// parsed as an id. For example, key "3,17" gives 17, and if 17 is the id of that
        /// stereotype or of one of its sub stereotypes in the element's context, that stereotype is
        /// used instead. A key that does not parse, or an id without a match, keeps the context
        /// stereotype.
        /// </summary>
        private string GenerateIdentifier(RiaSession session, IElement element,
                                          QueryPropertiesViewData queryElementViewData) {
            IStereoType stereoType = session.QueryEntity<IStereoType>(queryElementViewData.ContextStereoTypeId);

            QueryEnumPropertyViewData queryStereoType =
                queryElementViewData.EnumProperties.Items.FirstOrDefault(
                    enumProp => enumProp.TypeName == typeof (Entities.IStereoType).FullName);
            if (queryStereoType != null && queryStereoType.SelectedValue != null) {
                long stereoTypeId;
                if (long.TryParse(queryStereoType.SelectedValue.Key.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Last(), out stereoTypeId)) {
                    Entities.IStereoType stereoTypeToSet =
                        stereoType.GetStereoTypeWithAllSubStereoTypes(session, element.GetElementContext(session))
                                  .FirstOrDefault(st => st.Id == stereoTypeId);
                    if (stereoTypeToSet != null) {
                        stereoType = stereoTypeToSet;
                    }
                }
            }


            return IdentifierGeneration.GenerateIdentifier(session, stereoType, element, true);
        }

        /// <summary>
        /// Builds the FormDialogData used to create an element through a form. It resolves the
        /// context, checks rights, finds the form and its stereotype, rejects relationship types,
        /// loads the layout and the properties it requests, and queries their initial values. It
        /// then assembles the dialog, applies defaults, extension hooks and settings, and finally
        /// clears the session.
        /// </summary>
        public ViewData OpenFormDialogForCreateElement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            var entityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(contextEntity.GetType());

            // When the context wraps a diagram node, the dialog is built for the element the node
            // shows. That element is read from the first property whose Subsets attribute names
            // SemanticElement; without such a property, the node itself stays the context.
            if (entityWrapperAttribute != null && entityWrapperAttribute.EntityType == typeof(Entities.IAbstractDiagramNode)) {
                PropertyInfo propElementInfo = null;
                foreach (var propertyInfo in contextEntity.GetType().GetProperties()) {
                    var subsetsAttribute = SubsetsAttribute.GetFromType(propertyInfo);
                    if (subsetsAttribute != null) {
                        if (subsetsAttribute.PropertyName == "SemanticElement") {
                            propElementInfo = propertyInfo;
                            break;
                        }
                    }
                }
                if (propElementInfo != null) {
                    contextEntity = propElementInfo.GetValue(contextEntity, null);
                }
            }
            EntityId contextEntityId = EntityService.GetEntityId(session, contextEntity);

            IElement contextElement;
            // contextElement stays null when the context cannot be cast to an element, and is
            // passed on as null to AssertEntityOwnerType.
            contextEntity.TryCastToIElement(out contextElement);

            FormEntityRightCheckService.AssertFormEntityCreateRight(contextEntityId);

            EntityId contextFormId = null;
            EntityId contextStereoTypeId = null;
            string contextTag = null;

            // Both input kinds can supply the form id and tag. EntityContextWithTagViewData is
            // read second, so its values win when both are present, and only it supplies an
            // accepted stereotype id. Diagram node rights are checked only on the
            // AvailableElementViewData path, and a null diagram id skips that check.
            AvailableElementViewData availableElementViewData = inputViewDatas.OfType<AvailableElementViewData>().FirstOrDefault();
            if (availableElementViewData != null) {
                contextFormId = availableElementViewData.ContextFormId;
                contextTag = availableElementViewData.ContextTag;

                AssertDiagramCreateNodeRights(session, availableElementViewData.ContextDiagramId);
            }
            EntityContextWithTagViewData entityContextWithTagViewData = inputViewDatas.OfType<EntityContextWithTagViewData>().FirstOrDefault();
            if (entityContextWithTagViewData != null) {
                contextFormId = entityContextWithTagViewData.EntityId;
                contextStereoTypeId = entityContextWithTagViewData.AcceptedStereoTypeId;
                contextTag = entityContextWithTagViewData.Tag;
            }

            if (contextFormId == null) {
                throw new ArgumentException("contextFormId must be provided", "inputViewDatas");
            }

            Entities.Form form = EntityService.QueryEntity<Entities.Form>(session, contextFormId);

            // Casting to object forces a reference comparison with null, so no equality operator
            // that Form may overload is involved.
            if ((object) form == null) {
                throw new ArgumentException("Form with given EntityId not found.", "inputViewData");
            }

            // Uses the accepted stereotype from the input when it lies under the form's context
            // stereotype, otherwise the form's own context stereotype.
            Entities.IStereoType contextStereoType = GetContextStereoType(session, form, contextStereoTypeId);

            TypeHelper.AssertEntityOwnerType(contextStereoType, session, contextElement);

            Type contextType = contextStereoType.GetObjectifTypeType();
            // Relationship types cannot be created through this dialog. The exception text uses
            // the same _MESSAGE_|key|argument form as the access-rights exception below, with the
            // type name as its argument.
            if (CoreComponent.CoreViewDatas.Constants.FormStereoTypeFilters.SupportedRelationshipTypes.Any(type => type.IsAssignableFrom(contextType))) {
                throw new NotSupportedException(
                    string.Format("_MESSAGE_|Forms_OpenFormService_Exceptions_CreateRelationshipNotSupported|{0}", contextType.Name));
            }

            // Form references are loaded to depth 1, and from them the layout derives which
            // properties the dialog needs.
            FormElementReferencesViewData formElementReferences = session.QueryViewData<FormElementReferencesViewData>(form, 1);


            FormLayoutViewData globalLayoutViewData = (FormLayoutViewData)new LayoutService().LoadLayout(session, form);

            RequestedPropertiesViewData requestedPropertiesViewData = globalLayoutViewData.GetRequestedProperties(formElementReferences);
            requestedPropertiesViewData.ContextStereoTypeId = session.GetEntityId(contextStereoType);


            // The requested properties are passed by ref, so the form extension may replace them.
            // The initial query and the stereotype ids in the dialog then come from the replaced
            // object.
            object formExtension = FormExtensionHelper.GetFormExtensionForTemplate(session, contextEntity, contextTag, form, ref requestedPropertiesViewData);

            QueryPropertiesViewData queryPropertiesViewData = new QueryPropertiesService(session, contextEntity.CastToIElement()).QueryInitForContextForm(contextEntity, requestedPropertiesViewData, formExtension, true);
            queryPropertiesViewData.IsCreateWithFormContext = true;

            // Owner and context ids are the same entity, so the element is created under the
            // context. The current stereotype starts equal to the context stereotype.
            FormDialogData dialogData = new FormDialogData() {
                OwnerEntityId = contextEntityId,
                FormEntityId = session.GetEntityId(form),
                ContextEntityId = contextEntityId,
                ContextStereoTypeId = requestedPropertiesViewData.ContextStereoTypeId,
                CurrentStereoTypeId = requestedPropertiesViewData.ContextStereoTypeId,
                InitialStereoTypeHierarchy = contextStereoType.HierarchicalSuperStereotypeId,
                Layout = globalLayoutViewData,
                Data = queryPropertiesViewData,
                ContextEntityFullTypeName = contextType.FullName,
                IsContextEntityDiagram = form.IsFormForDiagram(),
                ChildFormReferences = session.QueryViewDataCollection<FormReferenceViewData>(form.FormReferences, 1)
            };

            // Query infos and binding defaults are applied before the extension's after-hook and
            // the settings, so both of these see a complete dialog. The session is cleared last,
            // after every step that still reads the entities loaded for this dialog.
            dialogData.AddQueryPropertyInfos(session);
            dialogData.ApplyBindingDefaultValues(session);

            FormExtensionHelper.AfterQueryFormDialog(session, formExtension, contextTag, dialogData);
            new FormDialogService().QuerySettings(session, form, dialogData, filter);
            session.Clear();
            dialogData.IsCreateWithDialog = true;
            return dialogData;
        }

        /// <summary>
        /// A null id, a failed or empty lookup, or a stereotype outside the form's hierarchy all
        /// fall back to the form's context stereotype. For example, with a form hierarchy id "1.4",
        /// a requested stereotype "1.4.9" is accepted and "1.5" is not, since acceptance is a
        /// prefix test on the hierarchical ids.
        /// </summary>
        private IStereoType GetContextStereoType(RiaSession session, Entities.Form form, EntityId formContextStereoTypeId) {
            if (formContextStereoTypeId == null) {
                return form.ContextStereoType;
            }
            IStereoType contextStereoType = null;
            try {
                contextStereoType = session.QueryEntity<IStereoType>(formContextStereoTypeId);
            } catch {
                return form.ContextStereoType;
            }
            if (contextStereoType != null && contextStereoType.HierarchicalSuperStereotypeId.StartsWith(form.ContextStereoType.HierarchicalSuperStereotypeId)) {
                return contextStereoType;
            }
            return form.ContextStereoType;
        }

        /// <summary>
        /// Takes the first input, which must be a StereoTypeViewData with a name, and a context
        /// that casts to an element. It resolves the stereotype by name in the element's context or
        /// globally, then returns that stereotype's default create form, or null when there is
        /// none.
        /// </summary>
        public ViewData QueryDefaultFormForCreateElement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            var defaultViewData = new AvailableFormViewData();
            StereoTypeViewData inputViewData = inputViewDatas.First() as StereoTypeViewData;

            if (inputViewData == null) {
                throw new Exception("inputViewData must be of Type StereoTypeViewData");
            }

            if (string.IsNullOrEmpty(inputViewData.Name)) {
                throw new Exception("name of stereoTypeViewData must be set");
            }

            if (contextEntity == null) {
                throw new ArgumentNullException("contextEntity");
            }

            var currentElement = contextEntity.CastToIElement();

            if (currentElement == null) {
                throw new ArgumentException("contextEntity must be IElement");
            }

            IElement elementContext = currentElement.GetElementContext(session);
            IStereoType stereoType = IStereoTypeExtension.GetContextOrGlobalStereoType(session, inputViewData.Name, elementContext);

            if(stereoType == null) {
                throw new Exception("could not resolve stereoType by name");
            }

            Entities.Form form = stereoType.GetDefaultFormForCreate(session, elementContext);
            return (! (form == null) 
                ? session.QueryViewData<AvailableFormViewData>(form)
                : null);
        }



        /// <summary>
        /// Walks from the given stereotype up its super stereotypes, appending forms in that order
        /// and skipping forms without a layout, repeated forms and script forms. A form whose owner
        /// id starts with the context's owner id is kept, unless it lies under a sub project or sub
        /// organization of the context. Any other form is kept only when the nearest project or
        /// organization above its owner has the same uuid as the context.
        /// </summary>
        private static IList<EntityRevisions.FormRevision>
            GetContextFormRevisions(
                RiaSession session,
                EntityRevisions.IStereoTypeRevision contextStereoType,
                EntityRevisions.IElementRevision contextProjectOrOrganization) {

            IList<EntityRevisions.FormRevision> forms = new List<EntityRevisions.FormRevision>();
            EntityRevisions.IStereoTypeRevision iterStereoType = contextStereoType;
            
            IList<string> subOrgOrProjHidList = GetSubOrganizationOrProjectHierarchicalIdBlacklist(contextProjectOrOrganization);
            // Operation may be much heavier than hid string comparison, so memoize results to avoid querying the same thing twice.
            HashSet<long> processedOwnerElements = new HashSet<long>();
            while (iterStereoType != null) {
                foreach (var formRevision in iterStereoType.Forms) {
                    if (!string.IsNullOrWhiteSpace(formRevision.FormLayout) &&
                        !forms.Contains(formRevision)) {
                        // For example, with a context owner id "A.B", a form at "A.B.C" lies
                        // inside the context. If the context is an organization that owns a
                        // project at "A.B.C", that form is still dropped, because it belongs to
                        // the sub project.
                        if (formRevision.HierarchicalOwnerId.StartsWith(contextProjectOrOrganization.HierarchicalOwnerId)) {
                            if (subOrgOrProjHidList.Any(hid => formRevision.HierarchicalOwnerId.StartsWith(hid))) {
                                continue;
                            }
                        } else {
                            var elementRevision = formRevision.Owner;
                            // Only owners already found to belong to a different project or
                            // organization are recorded. Owners that match are walked again for
                            // each of their forms, and a form with a null owner is skipped.
                            if (elementRevision == null || processedOwnerElements.Contains(elementRevision.IElementId)) { continue; }
                            var parentProjOrOrgRev = GetParentProjectOrOrganization(elementRevision);
                            if (parentProjOrOrgRev == null) {
                                continue;
                            }
                            if (parentProjOrOrgRev.Uuid != contextProjectOrOrganization.Uuid) {
                                processedOwnerElements.Add(elementRevision.IElementId);
                                continue;
                            }
                        }
                        if (formRevision.FormExecutionKind != EntityComponent.EntityEnums.FormExecutionKind.Script) {
                            forms.Add(formRevision);
                        }
                    }
                }
                
                // The blacklist is checked only after moving up a level, so a blacklisted starting
                // stereotype still contributes its own forms.
                iterStereoType = iterStereoType.SuperStereotype;

                if (iterStereoType == null 
                    || BlacklistedStereoTypesForFormRevision.Contains(iterStereoType.Name)) {
                    break;
                }
            }
            return forms;
        }

        /// <summary>
        /// Checks the given revision itself first and then each owner upward, returning the first
        /// project or organization revision found, or null when the chain ends without one.
        /// </summary>
        private static EntityRevisions.IElementRevision GetParentProjectOrOrganization(EntityRevisions.IElementRevision contextForm) {
            for (var contextFormOwner = contextForm; contextFormOwner != null; contextFormOwner = contextFormOwner.Owner) {
                if (contextFormOwner is EntityRevisions.ProjectRevision
                    || contextFormOwner is EntityRevisions.OrganizationRevision) {
                    return contextFormOwner;
                }
            }
            return null;
        }

        /// <summary>
        /// Only an organization context produces entries: the distinct hierarchical owner ids of
        /// the projects and organizations it owns. Any other context gives an empty list, so no
        /// form inside it is excluded.
        /// </summary>
        private static IList<string> GetSubOrganizationOrProjectHierarchicalIdBlacklist(EntityRevisions.IElementRevision contextProjectOrOrganization) {
            IList<string> subOrgProjHidList = new List<string>();
            if (contextProjectOrOrganization is EntityRevisions.OrganizationRevision contextOrg) {
                subOrgProjHidList = contextOrg.OwnedElements.Where(er => er.EntityTypeName == "Project" 
                                                                      || er.EntityTypeName == "Organization")
                                                            .Select(e => e.HierarchicalOwnerId).Distinct().ToList();
            }
            return subOrgProjHidList;
        }

        /// <summary>
        /// Reuses the create dialog and adds an empty node view to it.
        /// OpenFormDialogForCreateElement returns a FormDialogData or throws, so the cast result is
        /// not null here.
        /// </summary>
        public ViewData OpenFormDialogForCreateElementWithNode(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            FormDialogData result = OpenFormDialogForCreateElement(session, contextEntity, inputViewDatas, filter) as FormDialogData;
            result.NodeView = new FormNodeViewData();
            return result;
        }

        /// <summary>
        /// This overload is chosen where the argument's static type is EntityId. A null id returns
        /// without checking, and an id whose entity is gone throws a deleted-entity
        /// MultiUserException.
        /// </summary>
        private void AssertDiagramCreateNodeRights(RiaSession session, EntityId diagramEntityId) {
            if (diagramEntityId == null) {
                return;
            }
            object contextEntity = EntityService.QueryEntity(session, diagramEntityId);
            if (contextEntity == null) {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }
            AssertDiagramCreateNodeRights(session, contextEntity);
        }


        /// <summary>
        /// Called from CreateElement with the already loaded diagram object. A null diagram returns
        /// without checking.
        /// </summary>
        private void AssertDiagramCreateNodeRights(RiaSession session, object diagramEntity) {
            if (diagramEntity == null) {
                return;
            }

            // Reads the access kind required to insert diagram nodes. None means no extra right is
            // needed; any other kind must be present on the diagram's entity id, or
            // InsufficientAccessRightsException is thrown with the diagram's current access kind.
            AccessKind requiredAccessKind = RiaAccessScopeService.GetDeviatingRequiredAccessKindForInsert(typeof(Entities.IAbstractDiagramNode).FullName);
            if (requiredAccessKind == AccessKind.None) {
                return;
            }
            EntityId diagramEntityId = EntityService.GetEntityId(session, diagramEntity);
            if (!diagramEntityId.HasAccessKind(requiredAccessKind, false)) {
                throw new InsufficientAccessRightsException(requiredAccessKind,
                                                            diagramEntityId.ElementAccessKind,
                                                            "_MESSAGE_|Forms_InsufficientAccessRightsException_NoRightToCreateNodesWithFormInDiagram");
            }
        }        
    }
}
