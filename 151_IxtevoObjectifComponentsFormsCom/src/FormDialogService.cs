/*
 * Serves form-dialog requests. ExecuteCommand maps an operation id to one of ten handlers, and
 * each handler gets the session, the context entity, the input view data and the filters. The
 * dialog handlers follow one path: load a Form or FormRevision by id, load its layout, derive the
 * requested properties from that layout and the form's element references, then query their values
 * through QueryPropertiesService. The results are wrapped in a FormDialogData, and QuerySettings
 * then writes the user's dialog and list-view settings into it. The query-instance path builds
 * editable filter properties instead: it collects the query-type properties and joins that match
 * the requested paths, flattens the existing filter conditions and preselects values from them.
 * Relationship properties are read from a transient relationship object whose ends are set by
 * reflection and cleared again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Helper;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using FormUsageKind = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FormUsageKind;
using ViewDataEntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;
using QueryPropertyViewData = Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.QueryPropertyViewData;
using FormQueryPropertyViewData = Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryPropertyViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices
{
    /// <summary>
    /// The class has no instance fields, so every call gets all its data through its parameters,
    /// and calls on one instance do not depend on each other or on their order.
    /// </summary>
    public class FormDialogService : IModelService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(FormDialogService));

        /// <summary>
        /// Operation ids are compared as exact, case-sensitive strings. QuerySettings, SaveSettings
        /// and QueryDialogForRevision get only the first input item, cast directly. An input of
        /// another type throws InvalidCastException, and an empty sequence passes null, which the
        /// first two reject with ArgumentNullException.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;
            if (operationId == "QueryDialog")
            {
                resultViewData = QueryDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryProperties")
            {
                resultViewData = QueryProperties(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryRelationshipProperties")
            {
                resultViewData = QueryRelationshipProperties(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySettings")
            {
                // QuerySettings writes the settings into the passed FormDialogData and returns
                // null, so this command's result is null and the settings exist only on the input
                // object.
                resultViewData = QuerySettings(session, contextEntity, (FormDialogData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "SaveSettings")
            {
                // SaveSettings also returns null, so a successful save yields a null result.
                resultViewData = SaveSettings(session, contextEntity, (FormDialogData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "QueryDialogForRevision")
            {
                resultViewData = QueryDialogForRevision(session, contextEntity, (AvailableFormViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "QueryElementReferenceProperties")
            {
                resultViewData = QueryElementReferenceProperties(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryEntityInfos")
            {
                resultViewData = QueryEntityInfos(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryHistory")
            {
                resultViewData = QueryHistory(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryDialogForQueryInstance")
            {
                resultViewData = QueryDialogForQueryInstance(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any id that matches none of the branches above ends here instead of returning
                // null.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return resultViewData;
        }

        /// <summary>
        /// Builds the complete edit dialog for one element. It checks read access, loads the form's
        /// layout and property values, fills the identity and stereotype fields, adds
        /// query-property infos, runs the extension hook and finally attaches the user's settings.
        /// </summary>
        public ViewData QueryDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // FlushMode.Manual stops NHibernate from writing pending changes to the database
            // before each query, so the many reads below do not trigger flushes. The mode stays
            // set on the session after this method returns.
            session.GetNHibernateSession().FlushMode = FlushMode.Manual; //// No flush during session operations. Speed optimization.

            var contextEntityId = session.GetEntityId(contextEntity);
            // The check throws only when the element carries some access rights but not Read.
            // AccessKind.None passes, and a null id, where the context is not a known entity,
            // skips the check. For example, Write alone throws, Read|Write passes and None passes.
            if (contextEntityId != null && !contextEntityId.ElementAccessKind.HasFlag(AccessKind.Read) && contextEntityId.ElementAccessKind != AccessKind.None)
            {
                throw new InsufficientAccessRightsException(AccessKind.Read, contextEntityId.ElementAccessKind);
            }

            // The out parameters return the loaded form, its layout and the requested-property set
            // next to the queried values, and the result below is built from all of them.
            var layoutAndPropertiesViewData = GetLayoutAndProperties(session, contextEntity, inputViewDatas.FirstOrDefault(), out var form, out var layout, out var context);

            // EntityId and ContextEntityId both hold the context element. CurrentStereoTypeId
            // starts as the form's context stereotype and is replaced below when the element has
            // its own stereotype.
            var result = new FormDialogData
            {
                EntityId = contextEntityId,
                FormEntityId = session.GetEntityId(form),
                ContextEntityId = contextEntityId,
                ContextStereoTypeId = context.ContextStereoTypeId,
                CurrentStereoTypeId = context.ContextStereoTypeId,
                InitialStereoTypeHierarchy = form.ContextStereoType.HierarchicalSuperStereotypeId,
                Layout = layout,
                Data = layoutAndPropertiesViewData,
                ContextEntityFullTypeName = contextEntityId?.EntityTypeId,
                IsContextEntityDiagram = form.IsFormForDiagram(),
                ChildFormReferences = session.QueryViewDataCollection<FormReferenceViewData>(form.FormReferences, 1)
            };

            // If the context is not an element, or is one without a stereotype,
            // CurrentStereoTypeId stays the form's stereotype.
            var contextElementAsIElement = contextEntity.CastToIElement();
            if (contextElementAsIElement is { StereoType: { } })
            {
                result.CurrentStereoTypeId = session.GetEntityId(contextElementAsIElement.StereoType);
            }

            // This must run after Data is assigned, because it works on the property values
            // already stored in result.
            result.AddQueryPropertyInfos(session); // Add query infos on query properties (effect required input data)
            // The extension hook sees the finished dialog data but runs before the user settings
            // are attached.
            FormExtensionHelper.AfterQueryFormDialog(session, contextEntity, null, result);

            // Passing the form as contextEntity only satisfies the non-null check in
            // QuerySettings; the form it reads is looked up again from result.FormEntityId. Its
            // null return value is ignored because the settings are written into result.
            QuerySettings(session, form, result, filter);
            return result;
        }

        /// <summary>
        /// Works like QueryDialog, but against a FormRevision and an element revision. Unlike
        /// QueryDialog it does not change the flush mode, run the extension hook or load user
        /// settings, and it leaves ContextEntityFullTypeName and IsContextEntityDiagram unset.
        /// </summary>
        public ViewData QueryDialogForRevision(RiaSession session, object contextEntity, AvailableFormViewData inputViewData, IEnumerable<Filter> filter)
        {
            var contextEntityId = session.GetEntityId(contextEntity);
            if (contextEntityId != null && !contextEntityId.ElementAccessKind.HasFlag(AccessKind.Read) && contextEntityId.ElementAccessKind != AccessKind.None)
            {
                throw new InsufficientAccessRightsException(AccessKind.Read, contextEntityId.ElementAccessKind);
            }

            // contextRevisionPointId comes from the resolved element revision and is handed to
            // AddQueryPropertyInfos below.
            var layoutAndPropertiesViewData = GetRevisionFormLayoutAndProperties(session, contextEntity, inputViewData, out var revisionForm, out var layout, out var context, out var contextRevisionPointId);

            var result = new FormDialogData
            {
                EntityId = contextEntityId,
                FormEntityId = session.GetEntityId(revisionForm),
                ContextEntityId = contextEntityId,
                ContextStereoTypeId = context.ContextStereoTypeId,
                CurrentStereoTypeId = context.ContextStereoTypeId,
                InitialStereoTypeHierarchy = revisionForm.ContextStereoType.HierarchicalSuperStereotypeId,
                Layout = layout,
                Data = layoutAndPropertiesViewData,
                ChildFormReferences = session.QueryViewDataCollection<FormReferenceViewData>(revisionForm.FormReferences, 1)
            };

            // The context may be an IElementRevision or a wrapper around one; if it is neither,
            // the null result keeps the form's stereotype as the current one.
            var contextElementAsIElement = GetContextEntityAsElementRevision(contextEntity);
            if (contextElementAsIElement is { StereoType: { } })
            {
                result.CurrentStereoTypeId = session.GetEntityId(contextElementAsIElement.StereoType);
            }

            result.AddQueryPropertyInfos(session, contextRevisionPointId); // Add query infos on query properties (effect required input data)
            return result;
        }

        /// <summary>
        /// Returns only the queried property values and discards the form, the layout and the
        /// requested-property set. The first input item identifies the form, as described in
        /// GetLayoutAndProperties.
        /// </summary>
        public ViewData QueryProperties(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return GetLayoutAndProperties(session, contextEntity, inputViewDatas.FirstOrDefault(), out _, out _, out _);
        }

        private static QueryPropertiesViewData GetLayoutAndProperties(RiaSession session, object contextEntity, ViewData inputViewData, out Form form, out FormLayoutViewData formLayout, out RequestedPropertiesViewData requestedProperties)
        {
            // A FormDialogData carries the context element in EntityId, so the form is read from
            // its FormEntityId; any other view data must carry the form id in EntityId. A null
            // inputViewData throws NullReferenceException here.
            var entityId = inputViewData is FormDialogData ? ((FormDialogData)inputViewData).FormEntityId : inputViewData.EntityId;

            form = session.QueryEntity<Form>(entityId);
            if (form == null)
            {
                throw new ArgumentException("Form with given EntityId not found.", nameof(inputViewData));
            }

            var layoutService = new LayoutService();
            var layout = layoutService.LoadLayout(session, form);
            // The cast requires LoadLayout to return a FormLayoutViewData; any other layout type
            // throws InvalidCastException.
            formLayout = (FormLayoutViewData)layout;

            var formElementReferencesViewData = session.QueryViewData<FormElementReferencesViewData>(form, 1);
            // The requested properties are derived from the layout's controls together with the
            // form's element references, which are loaded one level deep.
            requestedProperties = formLayout.GetRequestedProperties(formElementReferencesViewData);
            // The context stereotype is taken from the form, not from the context element, so the
            // query runs against the form's stereotype.
            requestedProperties.ContextStereoTypeId = session.GetEntityId(form.ContextStereoType);
            // The extension adds properties that editing always needs, whatever the layout shows.
            // It must run before the query so that those values are part of the returned data.
            FormExtensionHelper.GetAlwaysRequestedPropertiesForEdit(session, contextEntity, null, form, requestedProperties);
            // The service is bound to the context as an element; a context that is not an element
            // is passed as null here but still given to Query below.
            var queryPropertiesService = new QueryPropertiesService(session, contextEntity.CastToIElement());
            return queryPropertiesService.Query(contextEntity, requestedProperties);
        }

        private static QueryPropertiesViewData GetRevisionFormLayoutAndProperties(RiaSession session, object contextEntity, ViewData inputViewData, out FormRevision revisionForm, out FormLayoutViewData revisionFormLayout, out RequestedPropertiesViewData revisionFormRequestedProperties, out long contextRevisionPointId)
        {
            contextRevisionPointId = -1;

            // The revision form is looked up by the input's EntityId alone. Unlike
            // GetLayoutAndProperties, a FormDialogData's FormEntityId is not consulted.
            revisionForm = session.QueryEntity<FormRevision>(inputViewData.EntityId);
            if (revisionForm == null)
            {
                throw new ArgumentException("Form with given EntityId not found.", nameof(inputViewData));
            }

            // The layout and requested properties are built as for a normal form, but the
            // always-requested edit properties from the extension helper are not added here.
            var layout = new LayoutService().LoadLayout(session, revisionForm);
            revisionFormLayout = (FormLayoutViewData)layout;

            var formElementReferencesViewData = session.QueryViewData<FormElementReferencesViewData>(revisionForm, 1);
            revisionFormRequestedProperties = revisionFormLayout.GetRequestedProperties(formElementReferencesViewData);
            revisionFormRequestedProperties.ContextStereoTypeId = session.GetEntityId(revisionForm.ContextStereoType);

            // The context must resolve, directly or through a wrapper, to an IElementRevision;
            // anything else throws before any property is queried, with the revision point id
            // still at -1.
            var contextElementAsIElement = GetContextEntityAsElementRevision(contextEntity);
            if (contextElementAsIElement == null)
            {
                throw new ArgumentException("Could not resolve revision of entity", nameof(contextEntity));
            }

            contextRevisionPointId = contextElementAsIElement.ContextRevisionPointId;
            // The service is bound to the element revision, while Query still receives the
            // original, possibly wrapped, context entity.
            var queryPropertiesService = new QueryPropertiesService(session, contextElementAsIElement);
            return queryPropertiesService.Query(contextEntity, revisionFormRequestedProperties);
        }

        private static IElementRevision GetContextEntityAsElementRevision(object contextEntity)
        {
            // Wrappers are unwrapped first, so both a raw revision and a wrapped one resolve;
            // anything else yields null.
            var unwrappedContext = contextEntity is IDomainEntityWrapper wrapper ? wrapper.GetInstance() : contextEntity;
            return unwrappedContext as IElementRevision;
        }

        /// <summary>
        /// For each created relationship end in the input (targets when the context is the source,
        /// otherwise sources) it queries a set of properties, either on the element at that end or
        /// on a transient relationship built for the form reference's query instance. It marks
        /// everything except CurrentState read-only and collects one QueryPropertiesViewData per
        /// end. The session is cleared before returning.
        /// </summary>
        public ViewData QueryRelationshipProperties(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            RequestedPropertiesViewData relationshipProperties;
            var result = new QueryRelationshipPropertiesViewData
            {
                ContextElementId = null,
                QueryProperties = new ViewDataCollection<QueryPropertiesViewData>()
            };

            // Each requested property is built the same way: search recursively, return all
            // reachable states, and carry no relationship kind and no query instance.
            RequestedPropertyViewData InitRequestedPropertyViewData(string propertyName)
            {
                return new RequestedPropertyViewData
                {
                    PropertyName = propertyName,
                    ContextIsSource = null,
                    RelationshipPropertyType = RelationshipPropertyKind.None,
                    RecursiveSearch = true,
                    GetAllReachableStates = true,
                    QueryInstanceId = null
                };
            }

            // The context may be null or a FormReference, and anything else throws. With a null
            // context there is no query instance, so no transient relationship is built and only
            // CurrentState is requested.
            var formReference = contextEntity as FormReference;
            if (contextEntity != null && formReference == null)
            {
                throw new ArgumentException("The contextEntity has to be a FormReference.", nameof(contextEntity));
            }

            // The input must contain both a QueryRelationshipPropertyViewData and an
            // ElementViewData; otherwise the call throws ArgumentException.
            if (!TryGetQueryRelationshipPropertiesInuptData(inputViewDatas, out var inputViewData, out var contextElementViewData))
            {
                throw new ArgumentException(nameof(inputViewDatas));
            }

            // The context element is the entity named by the input's ContextEntityId, or the
            // ElementViewData's entity if that lookup yields null. contextEntityForQuery, which
            // may itself be null, is what a transient relationship is linked to.
            var contextEntityForQuery = session.QueryEntity(inputViewData.ContextEntityId);
            var contextElementEntity = contextEntityForQuery ?? session.QueryEntity(contextElementViewData.EntityId);

            var contextElement = contextElementEntity != null ? contextElementEntity.CastToIElement() : null;
            if (contextElement == null) { throw new Exception("contextElement not defined."); }

            if (contextElement != null)
            {
                result.ContextElementId = session.GetEntityId(contextElement);
            }

            // The project or organization around the context element is used to look up the
            // stereotype of the transient relationship and is handed to each property query.
            var contextProjectOrOrganization = contextElement.GetElementContext(session);

            // Only ends marked IsCreated are processed, so the result holds one entry per created
            // end, in input order.
            foreach (var queryRshipTarget in inputViewData.ContextIsSource ?
                inputViewData.Targets.Items.Where(item => item.IsCreated) :
                inputViewData.Sources.Items.Where(item => item.IsCreated))
            {

                // The relationship type comes from the input's TypeName and is the same for every
                // end; a null type means no transient relationship is ever built.
                var rshipType = TypeHelper.GetElementType(inputViewData.TypeName);

                // By default the properties are queried on the element at the other end of the
                // relationship.
                var rshipTarget = session.QueryEntity(queryRshipTarget.TargetEntityId);
                var rshipTargetAsElement = rshipTarget.CastToIElement();
                object contextElementForQuery = rshipTargetAsElement;
                var contextElementForQueryAsElement = rshipTargetAsElement;

                object rshipDummy = null;
                // A transient relationship is built only when the form reference has a query
                // instance whose query type's context element full name equals the relationship
                // type's full name.
                if (rshipType != null && formReference?.QueryInstance != null && formReference.QueryInstance.QueryType.ContextElementFullName == rshipType.FullName)
                {
                    rshipDummy = InitDummyRelationshipForQueryInstance(
                        session, inputViewData, rshipType, formReference.QueryInstance, contextProjectOrOrganization, contextEntityForQuery,
                        rshipTarget, rshipTargetAsElement, out contextElementForQuery, out contextElementForQueryAsElement);
                }

                // The stereotype is taken from whichever object will be queried, the transient
                // relationship or the end element.
                var rshipStereoTypeId = session.GetEntityId(contextElementForQueryAsElement.StereoType);
                relationshipProperties = new RequestedPropertiesViewData
                {
                    ContextStereoTypeId = rshipStereoTypeId,
                    RequestedProperties = new ViewDataCollection<RequestedPropertyViewData>(),
                    RequestedDataExtensions = new ViewDataCollection<RequestedDataExtensionData>()
                };

                var existingRequestedProps = new List<RequestedPropertyViewData>();

                // Without a query instance, or with one that has no properties, only CurrentState
                // is requested. Otherwise the instance's properties are requested by their full
                // navigation path, ordered by ElementPosition.
                if (formReference?.QueryInstance?.QueryProperties == null || formReference.QueryInstance.QueryProperties.Count == 0)
                {
                    existingRequestedProps.Add(InitRequestedPropertyViewData("CurrentState"));
                }
                else
                {
                    foreach (var existingProp in formReference.QueryInstance.QueryProperties.OrderBy(prop => prop.ElementPosition.Position))
                    {
                        existingRequestedProps.Add(InitRequestedPropertyViewData(existingProp.GetFullNavigationProperty()));
                    }
                }

                // The list is passed by ref, so the helper may add entries or replace the list;
                // the loop below copies whatever it ends up holding.
                QueryPropertyExtensions.AddRequestedEnumProperties("CurrentState", ref existingRequestedProps);

                foreach (var kv in existingRequestedProps)
                {
                    relationshipProperties.RequestedProperties.Add(kv);
                }

                // The service is bound to the queried object as an element and to the project or
                // organization context resolved above.
                var qps = new QueryPropertiesService(session, contextElementForQuery.CastToIElement(), contextProjectOrOrganization);
                var qpViewData = qps.Query(contextElementForQuery, relationshipProperties, false);

                // The ends of the transient relationship are cleared right after the query, so it
                // no longer references the context and target entities.
                if (rshipDummy != null)
                {
                    ClearRshipProperties(rshipDummy);
                }

                // Both ids are set to the end's entity even when the transient relationship was
                // queried, so the caller can match each result to its relationship end.
                qpViewData.EntityId = queryRshipTarget.TargetEntityId;
                qpViewData.ContextElementId = queryRshipTarget.TargetEntityId;

                // Only CurrentState values stay editable in the returned properties.
                SetReadOnly(qpViewData);
                result.QueryProperties.Add(qpViewData);
            }

            // The session is cleared only after all ends have been queried, since the loop above
            // still uses entities loaded through it.
            session.Clear();
            return result;
        }

        // Diagram-compatibility Kludge
        private bool TryGetQueryRelationshipPropertiesInuptData(IEnumerable<ViewData> inputViewDatas, out QueryRelationshipPropertyViewData inputViewData, out ElementViewData contextElementViewData)
        {
            // Scans the inputs in order and keeps the first item of each kind, stopping as soon as
            // both kinds are found. For example, [Element A, Rship R1, Rship R2] yields R1 and A
            // after the second item. A null sequence, or one that lacks either kind, returns
            // false.
            inputViewData = null;
            contextElementViewData = null;
            if (inputViewDatas == null)
            {
                return false;
            }

            foreach (var viewData in inputViewDatas)
            {
                var asRshipViewData = viewData as QueryRelationshipPropertyViewData;
                if (asRshipViewData != null)
                {
                    if (inputViewData == null)
                        inputViewData = asRshipViewData;
                }
                else
                {
                    var asElemViewData = viewData as ElementViewData;
                    if (asElemViewData != null)
                    {
                        if (contextElementViewData == null)
                            contextElementViewData = asElemViewData;
                    }
                }

                if (inputViewData != null && contextElementViewData != null)
                {
                    return true;
                }
            }

            return inputViewData != null && contextElementViewData != null;
        }

        /// <summary>
        /// Builds the transient relationship and gives it a name and a stereotype. It sets its ends
        /// from the relationship direction, then decides through the out parameters whether the
        /// relationship or the end element is queried. The relationship is always returned so the
        /// caller can clear its ends afterwards.
        /// </summary>
        private object InitDummyRelationshipForQueryInstance(RiaSession session, QueryRelationshipPropertyViewData inputViewData,
            Type rshipType, QueryInstance queryInstance, IElement contextProjectOrOrganization, object contextClientOrServer,
            object rshipTarget, IElement rshipTargetAsElement, out object contextElementForQuery, out IElement contextElementForQueryAsElement)
        {
            var rshipDummy = CreateElementDummy(session, rshipType);
            var rshipDummyAsElement = rshipDummy.CastToIElement();

            // If the created object cannot be cast to an element, the end element is queried and
            // the object is returned only so its ends can be cleared.
            if (rshipDummyAsElement == null)
            {
                contextElementForQuery = rshipTargetAsElement;
                contextElementForQueryAsElement = rshipTargetAsElement;
                return rshipDummy;
            }

            // A missing name becomes an empty string; an existing name is left as it is.
            if (rshipDummyAsElement.Name == null)
            {
                rshipDummyAsElement.Name = string.Empty;
            }

            // Stereotype choice for a relationship without one: an ArtifactRelationship takes the
            // query type's context stereotype if it has one; otherwise it is looked up by runtime
            // type in the project, or else in the organization. A context that is neither throws
            // InvalidCastException at the cast.
            if (rshipDummyAsElement.StereoType == null)
            {
                if (rshipDummy is ArtifactRelationship && queryInstance.QueryType.ContextStereoType != null)
                {
                    rshipDummyAsElement.StereoType = queryInstance.QueryType.ContextStereoType;
                }
                else if (contextProjectOrOrganization is Project project)
                {
                    rshipDummyAsElement.StereoType = project.GetStereoTypeByType(session, rshipDummy.GetType());
                }
                else
                {
                    rshipDummyAsElement.StereoType = ((Organization)contextProjectOrOrganization).GetStereoTypeByType(session, rshipDummy.GetType());
                }
            }

            // The context passed here is contextEntityForQuery from the caller, which may be null,
            // in which case that end stays null.
            if (inputViewData.ContextIsSource)
            {
                // ContextElement -> Target
                SetRshipProperties(rshipDummy, contextClientOrServer, rshipTarget);
            }
            else
            {
                // Source -> ContextElement
                SetRshipProperties(rshipDummy, rshipTarget, contextClientOrServer);
            }

            // The relationship is queried only when the query type has no context stereotype, or
            // when the relationship's hierarchical stereotype id starts with the query type's id,
            // so a hierarchy id that extends the query type's id qualifies. Otherwise the end
            // element is queried.
            if (queryInstance.QueryType.ContextStereoType == null || rshipDummyAsElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(queryInstance.QueryType.ContextStereoType.HierarchicalSuperStereotypeId))
            {
                contextElementForQuery = rshipDummy;
                contextElementForQueryAsElement = rshipDummyAsElement;
                var currentRshipStereoType = inputViewData.StereoTypeEntityId == null ? null : session.QueryEntity<IStereoType>(inputViewData.StereoTypeEntityId);
                // Even then the end element is queried when the query instance has no properties,
                // or when the input names a relationship stereotype that differs from the query
                // type's context stereotype. The && terms bind before the ||.
                if (queryInstance.QueryProperties.Count == 0 || currentRshipStereoType != null && queryInstance.QueryType.ContextStereoType != null &&
                    currentRshipStereoType != queryInstance.QueryType.ContextStereoType) // no properties or relationship defines context stereoType
                {
                    contextElementForQuery = rshipTargetAsElement;
                    contextElementForQueryAsElement = rshipTargetAsElement;
                }
            }
            else
            {
                contextElementForQuery = rshipTargetAsElement;
                contextElementForQueryAsElement = rshipTargetAsElement;
            }

            return rshipDummy;
        }

        private static void SetReadOnly(QueryPropertiesViewData newProperties)
        {
            // All plain properties and all relationships become read-only. Enum properties named
            // CurrentState or ending in ".CurrentState" stay editable, so "Owner.CurrentState"
            // stays editable while "MyCurrentState" does not.
            foreach (var ap in newProperties.Properties.Items) { ap.IsReadOnly = true; }
            foreach (var ep in newProperties.EnumProperties.Items)
            {
                if (ep.Key != "CurrentState" && !ep.Key.EndsWith(".CurrentState"))
                {
                    ep.IsReadOnly = true;
                }
            }
            foreach (var ep in newProperties.Relationships.Items) { ep.IsReadOnly = true; }
        }

        private static object CreateElementDummy(RiaSession session, Type elementType)
        {
            IElement rshipDummyAsElement = null;
            IDomainEntityWrapper rshipDummyAsWrapper = null;
            // IElement types are built with their parameterless constructor and wrapper types with
            // a constructor that takes the session. Activator throws MissingMethodException when
            // the matching constructor is absent.
            if (typeof(IElement).IsAssignableFrom(elementType))
            {
                rshipDummyAsElement = (IElement)Activator.CreateInstance(elementType);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(elementType))
            {
                rshipDummyAsWrapper = (IDomainEntityWrapper)Activator.CreateInstance(elementType, session);
                rshipDummyAsElement = rshipDummyAsWrapper.CastToIElement();
            }
            else
            {
                throw new Exception("Not supported type " + elementType.FullName);
            }

            // When a wrapper was created, the wrapper and not its inner element is returned, so
            // reflection in SetRshipProperties sees the wrapper's properties.
            return rshipDummyAsWrapper != null ? rshipDummyAsWrapper : rshipDummyAsElement;
        }

        private static void SetRshipProperties(object rship, object client, object server)
        {
            var rshipProps = rship.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            // Only public instance properties with exactly one SubsetsAttribute are considered;
            // properties with none or several are skipped.
            foreach (var prop in rshipProps.Where(pi => pi.GetCustomAttributes(typeof(SubsetsAttribute), false).Count() == 1))
            {
                var subsetsAttrib = prop.GetCustomAttributes(typeof(SubsetsAttribute), false).FirstOrDefault() as SubsetsAttribute;
                if (subsetsAttrib != null)
                {
                    // Properties that subset Owner or ClientElement take the client, and those
                    // that subset ServerElement take the server. Element-typed properties get the
                    // object cast to an element, wrapper-typed properties get the object itself,
                    // and other property types throw.
                    if (subsetsAttrib.PropertyName == "Owner" || subsetsAttrib.PropertyName == "ClientElement")
                    {
                        if (typeof(IElement).IsAssignableFrom(prop.PropertyType))
                        {
                            prop.SetValue(rship, client != null ? client.CastToIElement() : null, null);
                        }
                        else if (typeof(IDomainEntityWrapper).IsAssignableFrom(prop.PropertyType))
                        {
                            prop.SetValue(rship, client, null);
                        }
                        else
                        {
                            throw new Exception("Not supported type " + prop.PropertyType.FullName);
                        }
                    }
                    else if (subsetsAttrib.PropertyName == "ServerElement")
                    {
                        // Same type rule as for the client side, applied to the server end.
                        if (typeof(IElement).IsAssignableFrom(prop.PropertyType))
                        {
                            prop.SetValue(rship, server != null ? server.CastToIElement() : null, null);
                        }
                        else if (typeof(IDomainEntityWrapper).IsAssignableFrom(prop.PropertyType))
                        {
                            prop.SetValue(rship, server, null);
                        }
                        else
                        {
                            throw new Exception("Not supported type " + prop.PropertyType.FullName);
                        }
                    }
                }
            }
        }

        private static void ClearRshipProperties(object rship)
        {
            var rshipProps = rship.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var prop in rshipProps.Where(pi => pi.GetCustomAttributes(typeof(SubsetsAttribute), false).Count() == 1))
            {
                var subsetsAttrib = prop.GetCustomAttributes(typeof(SubsetsAttribute), false).FirstOrDefault() as SubsetsAttribute;
                if (subsetsAttrib != null)
                {
                    // Properties are selected as in SetRshipProperties, and all three end kinds
                    // are set to null regardless of their type.
                    if (subsetsAttrib.PropertyName == "Owner" || subsetsAttrib.PropertyName == "ClientElement" || subsetsAttrib.PropertyName == "ServerElement")
                    {
                        prop.SetValue(rship, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Fills DialogSettings and ListViewSettings on the passed inputViewData and returns null.
        /// contextEntity must be non-null but is not read; the form comes from
        /// inputViewData.FormEntityId, and the filter parameter is not used.
        /// </summary>
        public ViewData QuerySettings(RiaSession session, object contextEntity, FormDialogData inputViewData, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }

            if (inputViewData == null)
            {
                throw new ArgumentNullException(nameof(inputViewData));
            }

            var contextForm = session.QueryEntity<Form>(inputViewData.FormEntityId);
            if (contextForm == null)
            {
                throw new ArgumentException("The contextEntity has to be a Form.", nameof(contextEntity));
            }

            // Both settings are stored per database user and per form, so different users of the
            // same form get their own values.
            var user = session.GetDatabaseUser();
            inputViewData.DialogSettings = FormSettingServices.GetDialogSettings(session, user, contextForm);
            inputViewData.ListViewSettings = FormSettingServices.GetFormListViewSettings(session, user, contextForm);
            return null;
        }

        public ViewData SaveSettings(RiaSession session, object contextEntity, FormDialogData inputViewData, IEnumerable<Filter> filter)
        {
            if (inputViewData == null)
            {
                throw new ArgumentNullException(nameof(inputViewData));
            }

            var contextForm = session.QueryEntity<Form>(inputViewData.FormEntityId);
            if (contextForm == null)
            {
                throw new ArgumentException("The contextEntity has to be a Form.", nameof(contextEntity));
            }

            // The whole FormDialogData and the filters are handed to the settings service, which
            // works out what to store.
            FormSettingServices.UpdateFormSettings(session, contextForm, inputViewData, filter);
            return null;
        }

        public ViewData QueryElementReferenceProperties(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var queryPropertiesService = new QueryPropertiesService(session, contextEntity.CastToIElement());
            // The first input item is used as the requested-property set. An item of another type
            // throws InvalidCastException, and an empty sequence passes null to Query.
            return queryPropertiesService.Query(contextEntity, (RequestedPropertiesViewData)inputViewDatas.FirstOrDefault(), false);
        }

        public ViewData QueryEntityInfos(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A null or empty input returns null rather than an empty collection.
            if (inputViewDatas == null || !inputViewDatas.Any())
            {
                return null;
            }

            var entityContexts = new EntityContextCollectionViewData
            {
                EntityContexts = new ViewDataCollection<EntityContextWithNameViewData>()
            };

            // Each input's EntityId is loaded as an element and turned into an entry at depth 0.
            // Inputs that fail to load are dropped, so the result can have fewer entries than the
            // input but keeps its order.
            foreach (var viewData in inputViewDatas)
            {
                try
                {
                    entityContexts.EntityContexts.Add(session.QueryViewData<EntityContextWithNameViewData>(session.QueryEntity<IElement>(viewData.EntityId), 0));
                }
                catch (Exception)  // If an exceptions is thrown the element does not exist anymore
                {
                    // ignored
                }
            }

            return entityContexts;
        }

        public ViewData QueryHistory(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var entity = contextEntity;
            // Wrappers are unwrapped so that the history view data is built from the underlying
            // entity.
            if (contextEntity is IDomainEntityWrapper wrapper)
            {
                entity = wrapper.GetInstance();
            }

            return session.QueryViewData<FormHistoryViewData>(entity);
        }

        /// <summary>
        /// Builds the dialog for editing a form's query-instance filter. Every requested layout
        /// property becomes an editable filter property, preselected from the request filters or,
        /// when there are none, from the user's saved filter.
        /// </summary>
        public ViewData QueryDialogForQueryInstance(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            session.GetNHibernateSession().FlushMode = FlushMode.Manual; //// No flush during session operations. Speed optimization.

            // Only a Form is accepted as context; its ContextQueryInstance provides the query
            // being filtered.
            if (!(contextEntity is Form contextForm))
                throw new ArgumentException("contextEntity must be form");

            // Read access is asserted before any query data is loaded.
            contextForm.AssertReadAccessKind(session);
            var elementContext = contextForm.GetElementContext(session);

            var queryInstance = contextForm.ContextQueryInstance;

            if (queryInstance == null)
                throw new Exception($"_MESSAGE_|Forms_DialogService_Exceptions_NoQueryInstanceAssigned|{contextForm.Name}");

            // The stereotype is taken from the query type, or else looked up globally by the query
            // type's context element full name.
            var contextStereoType = GetContextStereoTypeForQueryInstance(session, queryInstance);

            // Only enum and plain property collections are created, because filter editing
            // produces no relationship entries.
            var propertiesViewData = new QueryPropertiesViewData()
            {
                EnumProperties = new ViewDataCollection<QueryEnumPropertyViewData>(),
                Properties = new ViewDataCollection<FormQueryPropertyViewData>()
            };

            var requestedPropertiesViewData = session.QueryViewData<FormElementReferencesViewData>(contextForm, 1);
            var layoutService = new LayoutService();
            var layout = layoutService.LoadLayout(session, contextForm);
            var requestedProperties = ((FormLayoutViewData)layout).GetRequestedProperties(requestedPropertiesViewData);
            // The requested properties come from the form layout, but their context stereotype is
            // the query's stereotype, not the form's.
            requestedProperties.ContextStereoTypeId = session.GetEntityId(contextStereoType);

            // Only the query-type properties and joins that the requested paths refer to are
            // loaded.
            var queryTypePropertySelectionData = LoadQueryPropertyDataForRequestedProperties(session, queryInstance, requestedProperties);

            var filters = filter;
            // Filters in the request take precedence. Only when there are none are the user's
            // saved filters read from XML; if parsing fails, filters keep the request value, which
            // may be null.
            if (filters == null || !filters.Any())
            {
                var xmlUserSettings = FormSettingServices.GetFormQueryInstanceFilterSettings(session, session.GetDatabaseUser(), contextForm);
                if (Filter.TryGetFiltersFromXml(xmlUserSettings, out var userFilters))
                {
                    filters = userFilters;
                }
            }

            // Null filters become an empty sequence, so GetAllConditions always gets something to
            // iterate.
            var allConditions = GetAllConditions(filters ?? Enumerable.Empty<Filter>());
            SetQueryInstanceProperties(session, elementContext, queryTypePropertySelectionData, propertiesViewData, requestedProperties, allConditions,
                queryTypePropertySelectionData.ContextElementName);

            // EntityId and ContextEntityId hold the query instance, not the form. FormUsageKind
            // marks the dialog as a filter editor.
            var result = new FormDialogData
            {
                EntityId = queryInstance.GetEntityId(session),
                FormEntityId = contextForm.GetEntityId(session),
                ContextEntityId = queryInstance.GetEntityId(session),
                ContextStereoTypeId = requestedProperties.ContextStereoTypeId,
                CurrentStereoTypeId = requestedProperties.ContextStereoTypeId,
                InitialStereoTypeHierarchy = contextStereoType.HierarchicalSuperStereotypeId,
                QueryInstanceContextElementName = queryTypePropertySelectionData.ContextElementName,
                Layout = (FormLayoutViewData)layout,
                Data = propertiesViewData,
                FormUsageKind = FormUsageKind.EditQueryFilter,
                ChildFormReferences = session.QueryViewDataCollection<FormReferenceViewData>(contextForm.FormReferences, 1)
            };

            // The effective filters are passed on, but QuerySettings does not read that parameter;
            // it only fills the settings into result.
            QuerySettings(session, contextForm, result, filters);
            return result;
        }

        private List<ConditionBase> GetAllConditions(IEnumerable<Filter> filters)
        {
            var result = new List<ConditionBase>();
            // filters must not be null here. The caller passes the request filters, the filters
            // parsed from the user's saved settings, or an empty list when there are neither.
            foreach (var filter in filters)
            {
                // Filters without a condition contribute nothing.
                if (filter.Condition != null)
                {
                    AddCondition(filter.Condition, result);
                }
            }

            return result;
        }

        private void AddCondition(ConditionBase condition, List<ConditionBase> conditions)
        {
            // Flattens depth first in order, adding only leaf conditions. For example, Combined(A,
            // Combined(B, C)) adds A, B and C, never the combined conditions themselves.
            if (condition is CombinedCondition combinedCodition)
            {
                foreach (var subCondition in combinedCodition.SubConditions)
                {
                    AddCondition(subCondition, conditions);
                }
            }
            else
            {
                // SimpleCondition, EditingDateCondition, EditingUserCondition, ...
                conditions.Add(condition);
            }
        }

        private static IStereoType GetContextStereoTypeForQueryInstance(RiaSession session, QueryInstance contextQueryInstance)
        {
            // The query type's own context stereotype wins; otherwise a global stereotype is
            // looked up by the context element full name, and that lookup may return null.
            if (contextQueryInstance.QueryType.ContextStereoType != null)
            {
                return contextQueryInstance.QueryType.ContextStereoType;
            }

            return session.TryGetGlobalStereoTypeByFullTypeName(contextQueryInstance.QueryType.ContextElementFullName);
        }

        private void SetQueryInstanceProperties(RiaSession session, IElement elementContext, QueryTypePropertySelectionViewData queryTypePropertyData,
            QueryPropertiesViewData propertiesViewData, RequestedPropertiesViewData requestedProperties, List<ConditionBase> allConditions, string baseQueryNavigationPath)
        {
            // Requested properties are handled in layout order, so each output collection keeps
            // that relative order.
            foreach (var requestedProperty in requestedProperties.RequestedProperties.Items)
            {
                if (string.IsNullOrWhiteSpace(requestedProperty.PropertyName))
                    continue; // skip "empty" new query properties that are added but not filled or saved

                // StereoType and CurrentState paths get value lists built from stereotypes or
                // states. All other paths are matched against the loaded query properties, and a
                // path without a matching query property is dropped without notice.
                if (IsStereoTypeProperty(requestedProperty) || IsCurrentStateProperty(requestedProperty))
                {
                    AddStateOrStereoTypeProperty(session, elementContext, propertiesViewData, queryTypePropertyData, requestedProperty, allConditions, baseQueryNavigationPath);
                }
                else
                {
                    var queryInstanceProperty = GetQueryInstancePropertyForRequestedProperty(requestedProperty, queryTypePropertyData);
                    if (queryInstanceProperty != null)
                    {
                        AddFormPropertyForQueryProperty(propertiesViewData, requestedProperty, queryInstanceProperty, allConditions, baseQueryNavigationPath);
                    }
                }
            }
        }

        /// <summary>
        /// Exact name or a ".StereoType" suffix, so "Owner.StereoType" matches but "MyStereoType"
        /// does not.
        /// </summary>
        private bool IsStereoTypeProperty(RequestedPropertyViewData requestedProperty)
        {
            return requestedProperty.PropertyName == "StereoType" ||
                   requestedProperty.PropertyName.EndsWith(".StereoType");
        }

        private bool IsCurrentStateProperty(RequestedPropertyViewData requestedProperty)
        {
            // Same rule for CurrentState, so "Parent.CurrentState" matches but
            // "ParentCurrentState" does not.
            return requestedProperty.PropertyName == "CurrentState" ||
                   requestedProperty.PropertyName.EndsWith(".CurrentState");
        }

        private void AddStateOrStereoTypeProperty(RiaSession session, IElement elementContext, QueryPropertiesViewData propertiesViewData,
            QueryTypePropertySelectionViewData queryTypePropertyData, RequestedPropertyViewData requestedProperty, List<ConditionBase> allConditions, string baseQueryNavigationPath)
        {
            // Every segment except the last is the join path. "Parent.CurrentState" gives the join
            // path ["Parent"], while "CurrentState" gives an empty join path and uses the query
            // type's root.
            var propertyNavigationPath = requestedProperty.PropertyName.Split('.');
            var queryJoinNavigationPath = propertyNavigationPath.Take(propertyNavigationPath.Length - 1).ToArray();
            QueryJoinViewData contextQueryJoin = null;

            // The join path must resolve through the loaded joins, including any "/StereoTypeName"
            // suffix on a segment; if it does not, no property is added.
            if (queryJoinNavigationPath.Any())
            {
                // The join to the entity is not part of the query instance, so we have nothing to do.
                // Basically this should never happen, but better guard against it.
                if (!TryFindContextQueryJoinForNavigationPath(queryJoinNavigationPath, queryTypePropertyData, out contextQueryJoin))
                {
                    return;
                }
            }

            string contextElementFullName;
            ViewDataEntityId contextStereoTypeId;
            // The context stereotype comes from the query type at the root, or from the resolved
            // join's target.
            if (contextQueryJoin == null)
            {
                contextElementFullName = queryTypePropertyData.ContextElementFullName;
                contextStereoTypeId = queryTypePropertyData.ContextStereoTypeId;
            }
            else
            {
                contextElementFullName = contextQueryJoin.TargetElementFullName;
                contextStereoTypeId = contextQueryJoin.ContextStereoTypeId;
            }

            // A missing stereotype means no values can be listed, so the property is skipped.
            var contextStereoType = GetContextStereoType(session, contextElementFullName, contextStereoTypeId);
            if (contextStereoType == null)
            {
                return;
            }

            QueryEnumPropertyViewData propertyData = null;
            if (IsStereoTypeProperty(requestedProperty))
            {
                propertyData = GetStereoTypePropertyForQueryInstance(session, requestedProperty, contextStereoType, elementContext,
                    allConditions, baseQueryNavigationPath);
            }
            else
            {
                propertyData = GetCurrentStatePropertyForQueryInstance(session, requestedProperty, contextStereoType, elementContext,
                    allConditions, baseQueryNavigationPath);
            }

            if (propertyData != null)
            {
                propertiesViewData.EnumProperties.Items.Add(propertyData);
            }
        }

        /// <summary>
        /// An explicit stereotype id wins; otherwise a global stereotype is looked up by element
        /// full name, and that lookup may return null.
        /// </summary>
        private static IStereoType GetContextStereoType(RiaSession session, string contextElementFullName, ViewDataEntityId contextStereoTypeId)
        {
            if (contextStereoTypeId != null)
            {
                return session.QueryEntity<IStereoType>(contextStereoTypeId);
            }

            return session.TryGetGlobalStereoTypeByFullTypeName(contextElementFullName);
        }

        private void AddFormPropertyForQueryProperty(QueryPropertiesViewData propertiesViewData, RequestedPropertyViewData requestedProperty,
            QueryPropertyViewData queryInstanceProperty, List<ConditionBase> allConditions, string baseQueryNavigationPath)
        {
            // Enum query properties become a selectable value list; every other kind becomes a
            // text-valued filter property preset from the first matching condition.
            if (queryInstanceProperty.PropertyTypeKind == PropertyTypeKind.Enum)
            {
                var enumPropertyViewData = new QueryEnumPropertyViewData
                {
                    Key = requestedProperty.PropertyName,
                    IsReadOnly = false,
                    FilterConditionType = QueryInstanceFilterPropertyService.GetDefaultFilterConditionTypeForPropertyTypeKind(queryInstanceProperty.PropertyTypeKind),
                    PropertySource = QueryEnumConverter.GetPropertySourceKindFromPropertyKind(queryInstanceProperty.PropertyKind)
                };

                // Assigned properties are typed as IEnumPropertyType; other kinds get an empty
                // type name.
                if (queryInstanceProperty.PropertyKind == QueryPropertyKind.Assigned)
                {
                    enumPropertyViewData.TypeName = typeof(IEnumPropertyType).FullName;
                }
                else
                {
                    enumPropertyViewData.TypeName = string.Empty;
                }

                // Accepted values become entries whose key and value are the same string, numbered
                // from 0. For example, ["Low", "High"] gives Low at position 0 and High at
                // position 1. Null AcceptedValues gives an empty list.
                var enumValues = new List<QueryEnumPropertyValueViewData>();
                if (queryInstanceProperty.AcceptedValues != null)
                {
                    long pos = 0;
                    foreach (var acceptedValue in queryInstanceProperty.AcceptedValues)
                    {
                        var enumValue = new QueryEnumPropertyValueViewData
                        {
                            Key = acceptedValue,
                            Value = acceptedValue,
                            Position = pos
                        };
                        pos++;
                        enumValues.Add(enumValue);
                    }
                }

                enumPropertyViewData.AvailableValues = new ViewDataCollection<QueryEnumPropertyValueViewData>(enumValues);
                // Selection matches conditions against the entries' Value, which here is the
                // accepted value itself.
                SetSelectedEnumValues(enumPropertyViewData, queryInstanceProperty.PropertyTypeKind, requestedProperty, allConditions, baseQueryNavigationPath);
                propertiesViewData.EnumProperties.Items.Add(enumPropertyViewData);
            }
            else
            {
                var property = new FormQueryPropertyViewData
                {
                    Key = requestedProperty.PropertyName,
                    Value = string.Empty,
                    IsReadOnly = false,
                    PropertyTypeKind = queryInstanceProperty.PropertyTypeKind,
                    FilterConditionType = QueryInstanceFilterPropertyService.GetDefaultFilterConditionTypeForPropertyTypeKind(queryInstanceProperty.PropertyTypeKind),
                    PropertySource = QueryEnumConverter.GetPropertySourceKindFromPropertyKind(queryInstanceProperty.PropertyKind)
                };

                // Condition kinds are tried in a fixed order: a plain query condition, then an
                // editing-date condition, then an editing-user condition. Only the first match of
                // the first kind found sets the operator and the value; with no match the property
                // keeps its default operator and an empty value.
                var queryCondition = GetExistingQueryConditionsForProperty(property, property.PropertyTypeKind, allConditions, baseQueryNavigationPath).FirstOrDefault();
                if (queryCondition != null)
                {
                    property.FilterConditionType = QueryInstanceFilterPropertyService.GetQueryFilterConditionTypeFromSqlOperator(queryCondition.SqlOperator);
                    property.Value = QueryInstanceFilterPropertyService.GetValueFromFilterParameter(
                        property.FilterConditionType, property.PropertyTypeKind, queryCondition.Param);
                }
                else
                {
                    var editingDateCondition = GetExistingEditingDateConditionForProperty(property, allConditions, baseQueryNavigationPath);
                    if (editingDateCondition != null)
                    {
                        property.FilterConditionType = QueryInstanceFilterPropertyService.GetQueryFilterConditionTypeFromSqlOperator(editingDateCondition.SqlOperator);
                        property.Value = QueryInstanceFilterPropertyService.GetValueFromFilterParameter(property.FilterConditionType,
                            property.PropertyTypeKind, editingDateCondition.Param);
                    }
                    else
                    {
                        var editingUserCondition = GetExistingEditingUserConditionForProperty(property, allConditions, baseQueryNavigationPath);
                        if (editingUserCondition != null)
                        {
                            property.FilterConditionType = QueryInstanceFilterPropertyService.GetQueryFilterConditionTypeFromSqlOperator(editingUserCondition.SqlOperator);
                            property.Value = QueryInstanceFilterPropertyService.GetValueFromFilterParameter(property.FilterConditionType,
                                property.PropertyTypeKind, editingUserCondition.Param);
                        }
                    }
                }

                propertiesViewData.Properties.Items.Add(property);
            }
        }

        private IEnumerable<QueryCondition> GetExistingQueryConditionsForProperty(IQueryProperty queryProperty, PropertyTypeKind propertyTypeKind, List<ConditionBase> allConditions, string baseQueryNavigationPath)
        {
            // The helper combines the property key, its filter navigation path and the base path
            // into the navigation path and property name that stored conditions use.
            QueryInstanceConditionHelper.GetConditionNavigationPathAndPropertyName(queryProperty.Key, queryProperty.FilterPropertyNavigationPath, baseQueryNavigationPath, out string queryConditionNavigationPath, out string queryConditionPropertyName);
            var queryConditionPropertyKind = QueryEnumConverter.GetPropertyKindFromPropertySourceKind(queryProperty.PropertySource).ToString();

            // A condition must match the navigation path, the property name, the property kind and
            // the type kind, with both kinds compared as enum names. The query is lazy and is
            // evaluated again on each enumeration.
            return allConditions.OfType<QueryCondition>().Where(c =>
                c.NavigationPath == queryConditionNavigationPath &&
                c.PropertyName == queryConditionPropertyName &&
                c.PropertyKind == queryConditionPropertyKind &&
                c.PropertyTypeKind == propertyTypeKind.ToString());
        }

        private EditingDateQueryCondition GetExistingEditingDateConditionForProperty(FormQueryPropertyViewData queryProperty, List<ConditionBase> allConditions, string baseQueryNavigationPath)
        {
            QueryInstanceConditionHelper.GetConditionNavigationPathAndPropertyName(queryProperty.Key, queryProperty.FilterPropertyNavigationPath, baseQueryNavigationPath, out string queryConditionNavigationPath, out string queryConditionPropertyName);
            var queryConditionPropertyKind = QueryEnumConverter.GetPropertyKindFromPropertySourceKind(queryProperty.PropertySource).ToString();
            var queryConditionPropertyTypeKind = queryProperty.PropertyTypeKind.ToString();

            // Editing-date conditions are matched only on navigation path and on the property name
            // derived from their EditingKind; property kind and type kind are not compared.
            return allConditions.OfType<EditingDateQueryCondition>().FirstOrDefault(c =>
                c.NavigationPath == queryConditionNavigationPath &&
                QueryInstanceFilterPropertyService.GetEditingDatePropertyNameByEditingKind(c.EditingKind) == queryConditionPropertyName);
        }

        private EditingUserQueryCondition GetExistingEditingUserConditionForProperty(FormQueryPropertyViewData queryProperty, List<ConditionBase> allConditions, string baseQueryNavigationPath)
        {
            QueryInstanceConditionHelper.GetConditionNavigationPathAndPropertyName(queryProperty.Key, queryProperty.FilterPropertyNavigationPath, baseQueryNavigationPath, out string queryConditionNavigationPath, out string queryConditionPropertyName);
            var queryConditionPropertyKind = QueryEnumConverter.GetPropertyKindFromPropertySourceKind(queryProperty.PropertySource).ToString();
            var queryConditionPropertyTypeKind = queryProperty.PropertyTypeKind.ToString();

            // Editing-user conditions are matched on navigation path and on the name derived from
            // EditingKind together with EditingUserProperty.
            return allConditions.OfType<EditingUserQueryCondition>().FirstOrDefault(c =>
                c.NavigationPath == queryConditionNavigationPath &&
                QueryInstanceFilterPropertyService.GetEditingUserPropertyName(c.EditingKind, c.EditingUserProperty) == queryConditionPropertyName);
        }

        private QueryEnumPropertyViewData GetStereoTypePropertyForQueryInstance(RiaSession session, RequestedPropertyViewData requestedProperty, IStereoType contextStereoType,
            IElement elementContext, List<ConditionBase> allConditions, string baseQueryNavigationPath)
        {
            // Stereotypes are offered in name order.
            var stereoTypes = EntityQueryService.GetAvailableStereoTypes(session, contextStereoType, false, elementContext).OrderBy(s => s.Name);

            // FilterPropertyNavigationPath appends ".Name", so stored conditions for this property
            // refer to the stereotype's name.
            var propertyData = new QueryEnumPropertyViewData
            {
                Key = requestedProperty.PropertyName,
                TypeName = typeof(IStereoType).FullName,
                AvailableValues = new ViewDataCollection<QueryEnumPropertyValueViewData>(),
                InitiallyEmptyOrDefault = null,
                IsReadOnly = false,
                FilterConditionType = QueryInstanceFilterPropertyService.GetDefaultFilterConditionTypeForPropertyTypeKind(PropertyTypeKind.Enum),
                PropertySource = QueryPropertySourceKind.Property,
                FilterPropertyNavigationPath = requestedProperty.PropertyName + ".Name"
            };

            foreach (var stereoType in stereoTypes)
            {
                // The key is the hierarchical stereotype id while the value is the name;
                // preselection compares condition parameters with the name.
                var enumValue = new QueryEnumPropertyValueViewData { Key = stereoType.HierarchicalSuperStereotypeId };
                enumValue.EntityId = session.GetEntityId(stereoType);
                enumValue.Value = stereoType.Name;
                propertyData.AvailableValues.Add(enumValue);
            }

            // PropertyTypeKind.Unknown is passed, so only conditions whose type kind is stored as
            // "Unknown" preselect a stereotype.
            SetSelectedEnumValues(propertyData, PropertyTypeKind.Unknown, requestedProperty, allConditions, baseQueryNavigationPath);
            return propertyData;
        }

        private QueryEnumPropertyViewData GetCurrentStatePropertyForQueryInstance(RiaSession session, RequestedPropertyViewData requestedProperty, IStereoType contextStereoType,
            IElement elementContext, List<ConditionBase> allConditions, string baseQueryNavigationPath)
        {
            // States from every context state machine of the stereotype are merged and ordered by
            // position.
            var stateMachines = contextStereoType.GetAllContextStateMachine(session, elementContext);
            var states = stateMachines.SelectMany(sm => sm.States.OfType<IState>()).OrderBy(state => state.Position);

            var propertyData = new QueryEnumPropertyViewData
            {
                Key = requestedProperty.PropertyName,
                TypeName = typeof(IState).FullName,
                AvailableValues = new ViewDataCollection<QueryEnumPropertyValueViewData>(),
                InitiallyEmptyOrDefault = null,
                IsReadOnly = false,
                FilterConditionType = QueryInstanceFilterPropertyService.GetDefaultFilterConditionTypeForPropertyTypeKind(PropertyTypeKind.Enum),
                PropertySource = QueryPropertySourceKind.Property,
                FilterPropertyNavigationPath = requestedProperty.PropertyName + ".Name"
            };

            // A state whose name, compared case-insensitively, is already listed is skipped, so
            // the lowest-positioned one wins. For example, "Open" at position 1 in one machine and
            // "open" at position 3 in another give a single entry with the first state's id.
            foreach (var state in states)
            {
                // DIAG-7587: fix duplicated States due to performance optimization leading to state hierarchy 
                if (propertyData.AvailableValues.Items.Any(prop => state.Name.Equals(prop.Value, StringComparison.InvariantCultureIgnoreCase)))
                    continue;

                var enumValue = new QueryEnumPropertyValueViewData { Key = state.Name };
                enumValue.EntityId = session.GetEntityId(state);
                enumValue.Value = state.Name;
                enumValue.Icon = state.Icon;

                propertyData.AvailableValues.Add(enumValue);
            }

            // As for stereotypes, only conditions stored with type kind "Unknown" preselect
            // states, matched by state name.
            SetSelectedEnumValues(propertyData, PropertyTypeKind.Unknown, requestedProperty, allConditions, baseQueryNavigationPath);
            return propertyData;
        }

        private void SetSelectedEnumValues(QueryEnumPropertyViewData enumProperty, PropertyTypeKind propertyTypeKind, RequestedPropertyViewData requestedProperty, List<ConditionBase> allConditions, string baseQueryNavigationPath)
        {
            // Conditions are matched on this enum property's key, filter path, source and the
            // given type kind; the lazy sequence is re-evaluated by each call below.
            var queryConditions = GetExistingQueryConditionsForProperty(enumProperty, propertyTypeKind, allConditions, baseQueryNavigationPath);
            if (queryConditions.Any()) // Initial selection available
            {
                var firstSqlOperator = queryConditions.First().SqlOperator;
                // When the matching conditions use different operators, none is preselected and
                // the default operator stays. For example, "= Open" with "<> Closed" selects
                // nothing, while "= Open" with "= Closed" sets the "=" condition type.
                if (!queryConditions.All(c => c.SqlOperator == firstSqlOperator))
                {
                    queryConditions = Enumerable.Empty<QueryCondition>(); // Mixed conditions => Unspecific Selection for user
                }
                else
                {
                    enumProperty.FilterConditionType = QueryInstanceFilterPropertyService.GetQueryFilterConditionTypeFromSqlOperator(firstSqlOperator);
                }
            }

            foreach (var enumValue in enumProperty.AvailableValues.Items)
            {
                // Values are matched by Value, not by Key. A multi-value control marks each
                // matching entry; a single-value control keeps only the last matching entry in
                // AvailableValues order.
                if (queryConditions.Any(c => c.Param == enumValue.Value))
                {
                    if (requestedProperty.IsBoundToMultipleValueControl)
                    {
                        enumValue.IsValueSelected = true;
                    }
                    else
                    {
                        enumProperty.SelectedValue = enumValue;
                    }
                }
            }
        }

        private QueryPropertyViewData GetQueryInstancePropertyForRequestedProperty(RequestedPropertyViewData requestedProperty, QueryTypePropertySelectionViewData queryTypePropertyData)
        {
            // The last segment is the property name and the rest is the join path. For example,
            // "Parent.Title" looks for "Title" in the "Parent" join.
            var propertyNavigationPath = requestedProperty.PropertyName.Split('.');
            var queryJoinNavigationPath = propertyNavigationPath.Take(propertyNavigationPath.Length - 1).ToArray();
            var propertyNameInQueryJoin = propertyNavigationPath.Last();
            QueryJoinViewData contextQueryJoin = null;

            if (queryJoinNavigationPath.Any())
            {
                // The join to the entity is not part of the query instance, so we have nothing to do.
                if (!TryFindContextQueryJoinForNavigationPath(queryJoinNavigationPath, queryTypePropertyData, out contextQueryJoin))
                {
                    return null;
                }
            }

            ViewDataCollection<QueryPropertyViewData> queryPropertyRelevantProperties;
            if (contextQueryJoin == null)
            {
                queryPropertyRelevantProperties = queryTypePropertyData.QueryProperties;
            }
            else
            {
                queryPropertyRelevantProperties = contextQueryJoin.QueryProperties;
            }

            // Only properties that the filter service allows for filtering are considered, and the
            // first one whose name matches is returned.
            var availableQueryProperties = QueryInstanceFilterPropertyService.GetAvailableFilterPropertiesForQueryInstance(queryPropertyRelevantProperties);
            return availableQueryProperties.FirstOrDefault(prop => prop.PropertyName == propertyNameInQueryJoin);
        }

        private bool TryFindContextQueryJoinForNavigationPath(string[] joinPath, QueryTypePropertySelectionViewData queryTypePropertyData, out QueryJoinViewData queryJoin)
        {
            queryJoin = null;
            QueryJoinViewData intermediateJoin = null;
            // Walks the join tree one level per path segment, matching NavigationProperty exactly.
            // Joins with a context stereotype carry a "/StereoTypeName" suffix, so such a segment
            // must include it. An empty path returns false.
            var availableQueryJoins = queryTypePropertyData.QueryJoins.Items;
            for (int i = 0; i < joinPath.Length; i++)
            {
                if (availableQueryJoins == null)
                {
                    return false;
                }

                intermediateJoin = availableQueryJoins.FirstOrDefault(join => join.NavigationProperty == joinPath[i]);
                if (intermediateJoin == null)
                {
                    return false;
                }

                // The next level is the matched join's children; the loop ends at the join for the
                // last segment.
                availableQueryJoins = intermediateJoin.QueryJoins.Items;
            }

            if (intermediateJoin == null)
            {
                return false;
            }

            queryJoin = intermediateJoin;
            return true;
        }

        private QueryTypePropertySelectionViewData LoadQueryPropertyDataForRequestedProperties(RiaSession session, QueryInstance contextQueryInstance, RequestedPropertiesViewData requestedProperties)
        {
            var queryPropertyData = new QueryTypePropertySelectionViewData();
            var contextQueryType = contextQueryInstance.QueryType;
            // The empty navigation path selects the requested names that have no join path, which
            // are the root-level properties.
            var requestedPropertyNames = GetRequestedPropertyNames(string.Empty, requestedProperties.RequestedProperties.Items);
            InitQueryTypePropertyData(session, queryPropertyData, contextQueryType, requestedPropertyNames);

            // Joins are added only where a requested path leads into them, starting from the root
            // with an empty parent path.
            InitUsedQueryJoins(session, queryPropertyData, null, contextQueryType.QueryJoins, requestedProperties.RequestedProperties.Items, string.Empty);

            return queryPropertyData;
        }

        private void InitUsedQueryJoins(RiaSession session, QueryTypePropertySelectionViewData queryTypePropertyData, QueryJoinViewData parentQueryJoinViewData, IEnumerable<QueryJoin> queryJoins, List<RequestedPropertyViewData> requestedProperties, string parentJoinPath)
        {
            foreach (var queryJoin in queryJoins)
            {
                // The join path is the parent path, a dot, the navigation property and an optional
                // "/StereoTypeName", for example "Parent/Task.Child". This is the same form the
                // requested property names and join NavigationProperty values use.
                var joinPath = parentJoinPath;
                if (!string.IsNullOrWhiteSpace(joinPath))
                    joinPath += ".";
                joinPath += queryJoin.NavigationProperty;

                if (queryJoin.ContextStereoType != null)
                {
                    joinPath = joinPath + "/" + queryJoin.ContextStereoType.Name;
                }

                // A join is loaded only when some requested name starts with its path; its
                // children are then visited recursively with the extended path.
                if (requestedProperties.Any(prop => prop.PropertyName.StartsWith(joinPath)))
                {
                    var requestedPropertyNames = GetRequestedPropertyNames(joinPath, requestedProperties);

                    var queryJoinData = new QueryJoinViewData();
                    InitQueryJoinData(session, queryJoinData, queryJoin, requestedPropertyNames);

                    // Root joins go into the query-type data and nested joins into their parent
                    // join, so the tree mirrors the requested paths.
                    if (parentQueryJoinViewData == null)
                    {
                        // root level one
                        queryTypePropertyData.QueryJoins.Add(queryJoinData);
                    }
                    else
                    {
                        parentQueryJoinViewData.QueryJoins.Add(queryJoinData);
                    }

                    InitUsedQueryJoins(session, queryTypePropertyData, queryJoinData, queryJoin.QueryJoins, requestedProperties, joinPath);
                }
            }
        }

        private HashSet<string> GetRequestedPropertyNames(string navigationPath, List<RequestedPropertyViewData> requestedProperties)
        {
            var requestedPropertyNames = new HashSet<string>();
            foreach (var requestedProperty in requestedProperties)
            {
                // StereoType and CurrentState paths are excluded because they are built from
                // stereotypes and states, not from query properties.
                if (!IsStereoTypeProperty(requestedProperty) && !IsCurrentStateProperty(requestedProperty))
                {
                    var pathPartRequestedPropertyNames = requestedProperty.PropertyName.Split('.');
                    string joinPath = string.Join(".", pathPartRequestedPropertyNames.Take(pathPartRequestedPropertyNames.Length - 1));
                    string propertyName = pathPartRequestedPropertyNames.Last();

                    // Only names whose join path equals navigationPath exactly are returned. For
                    // example, with ["Title", "Parent.Name", "CurrentState"], the path "" gives
                    // {"Title"} and the path "Parent" gives {"Name"}.
                    if (navigationPath == joinPath)
                    {
                        requestedPropertyNames.Add(propertyName);
                    }
                }
            }

            return requestedPropertyNames;
        }

        private void InitQueryTypePropertyData(RiaSession session, QueryTypePropertySelectionViewData queryTypePropertyData, QueryType contextQueryType, HashSet<string> requestedPropertyNames)
        {
            queryTypePropertyData.QueryJoins = new ViewDataCollection<QueryJoinViewData>();

            queryTypePropertyData.ContextElementFullName = contextQueryType.ContextElementFullName;
            // The short name is the text after the last dot: "A.B.Task" gives "Task", and a name
            // without a dot is kept whole because LastIndexOf returns -1.
            queryTypePropertyData.ContextElementName = contextQueryType.ContextElementFullName.Substring(contextQueryType.ContextElementFullName.LastIndexOf('.') + 1);
            queryTypePropertyData.Name = contextQueryType.Name;
            if (contextQueryType.ContextStereoType != null)
            {
                queryTypePropertyData.ContextStereoTypeId = session.GetEntityId(contextQueryType.ContextStereoType);
            }

            Type elementType;
            // The semantic name prefers the context stereotype's name, then the type's
            // SemanticEntityName attribute, then the short name; unknown types always get the
            // short name.
            if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextQueryType.ContextElementFullName, out elementType))
            {
                var elementTypeSemanticEntityName = SemanticEntityNameAttribute.GetFromType(elementType);
                if (contextQueryType.ContextStereoType != null)
                {
                    queryTypePropertyData.ContextElementSemanticName = contextQueryType.ContextStereoType.Name;
                }
                else if (elementTypeSemanticEntityName != null)
                {
                    queryTypePropertyData.ContextElementSemanticName = elementTypeSemanticEntityName.SemanticEntityName;
                }
                else
                {
                    queryTypePropertyData.ContextElementSemanticName = queryTypePropertyData.ContextElementName;
                }
            }
            else
            {
                queryTypePropertyData.ContextElementSemanticName = queryTypePropertyData.ContextElementName;
            }

            // Without requested names no properties are loaded, and an empty collection is stored
            // instead of null.
            if (requestedPropertyNames.Any()) // no requested props means there are no applicable query instances on this query type
            {
                var availableProperties = QueryPropertyViewDataService.GetAvailableQueryProperties(session, contextQueryType, requestedPropertyNames);
                queryTypePropertyData.QueryProperties = session.QueryViewDataCollection<QueryPropertyViewData>(availableProperties);
            }
            else
            {
                queryTypePropertyData.QueryProperties = new ViewDataCollection<QueryPropertyViewData>();
            }
        }

        private void InitQueryJoinData(RiaSession session, QueryJoinViewData queryJoinData, QueryJoin queryJoin, HashSet<string> requestedPropertyNames)
        {
            queryJoinData.TargetElementFullName = queryJoin.TargetElementFullName;
            // Same short-name rule as for the query type, applied to the join target.
            queryJoinData.TargetElementName = queryJoin.TargetElementFullName.Substring(queryJoin.TargetElementFullName.LastIndexOf('.') + 1);
            queryJoinData.DeclaringTypeFullName = QueryPropertyViewDataService.GetJoinDeclaringType(queryJoin);
            // Child joins start empty; InitUsedQueryJoins adds them as it recurses.
            queryJoinData.QueryJoins = new LazyViewDataCollection<QueryJoinViewData>(0);

            Type elementType;
            if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(queryJoin.TargetElementFullName, out elementType))
            {
                var elementTypeSemanticEntityName = SemanticEntityNameAttribute.GetFromType(elementType);
                if (queryJoin.ContextStereoType != null)
                {
                    queryJoinData.TargetElementSemanticName = queryJoin.ContextStereoType.Name;
                }
                else if (elementTypeSemanticEntityName != null)
                {
                    queryJoinData.TargetElementSemanticName = elementTypeSemanticEntityName.SemanticEntityName;
                }
                else
                {
                    queryJoinData.TargetElementSemanticName = queryJoinData.TargetElementName;
                }
            }
            else
            {
                queryJoinData.TargetElementSemanticName = queryJoinData.TargetElementName;
            }

            queryJoinData.NavigationProperty = queryJoin.NavigationProperty;

            // A context stereotype adds "/StereoTypeName" to NavigationProperty, matching the join
            // path built in InitUsedQueryJoins and the segments
            // TryFindContextQueryJoinForNavigationPath compares against.
            if (queryJoin.ContextStereoType != null)
            {
                queryJoinData.ContextStereoTypeId = session.GetEntityId(queryJoin.ContextStereoType);
                queryJoinData.ContextStereoTypeName = queryJoin.ContextStereoType.Name;
                queryJoinData.NavigationProperty = queryJoin.NavigationProperty + "/" + queryJoin.ContextStereoType.Name;
            }

            if (requestedPropertyNames.Any())  // no requested props means there are no applicable query instances on this query type
            {
                var availableProperties = QueryPropertyViewDataService.GetAvailableQueryProperties(session, queryJoin, requestedPropertyNames);
                queryJoinData.QueryProperties = session.QueryViewDataCollection<QueryPropertyViewData>(availableProperties);
            }
            else
            {
                queryJoinData.QueryProperties = new ViewDataCollection<QueryPropertyViewData>();
            }
        }
    }
}
