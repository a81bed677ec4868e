/*
 * Serves three operations for creating artifacts, chosen by operation id. The first lists the
 * forms that can create an artifact for the queried elements. The second prepares a form dialog
 * for a new artifact. The third persists the artifact submitted from that dialog. Preparing the
 * dialog checks create rights on both the owner and the stereotype, loads the form layout and
 * initial property values, and returns a FormDialogData marked for creation. Creation expects a
 * QueryPropertiesViewData as its first input; it builds the artifact under the context element,
 * gives it an identifier from the selected stereotype, and saves the artifact before its
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.AccessScope;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Extensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices.AccessScope;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactServices
{
    public class ArtifactService : IModelService
    {
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnDataObject = null;
            // Each case passes all arguments through unchanged; an unknown id throws instead of
            // returning null.
            switch (operationId)
            {
                case "QueryAvailableFormsForCreateArtifact":
                    returnDataObject = QueryAvailableFormsForCreateArtifact(session, contextEntity, inputViewDatas, filter);
                    break;
                case "OpenFormDialogForCreateArtifact":
                    returnDataObject = OpenFormDialogForCreateArtifact(session, contextEntity, inputViewDatas, filter);
                    break;
                case "CreateArtifact":
                    returnDataObject = CreateArtifact(session, contextEntity, inputViewDatas, filter);
                    break;
                default:
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return returnDataObject;
        }

        public ViewData QueryAvailableFormsForCreateArtifact(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A null input is treated as an empty list, and only QueryCurrentElementStateViewData
            // entries are used; other view data types are ignored.
            var queriedStates = inputViewDatas == null ? new List<QueryCurrentElementStateViewData>() : inputViewDatas.OfType<QueryCurrentElementStateViewData>().ToList();

            var availableArtifactsViewData = new AvailableArtifactsViewData();
            // With no queried states the result is returned without AvailableArtifacts being
            // assigned.
            if (!queriedStates.Any())
            {
                return availableArtifactsViewData;
            }

            IList<FormsQueryContextInfo> queryFormContextInfos = new List<FormsQueryContextInfo>();
            // Entries without an EntityId are skipped, and elements that cannot be loaded are
            // dropped, so the context list can be shorter than queriedStates or even empty.
            foreach (var queryCurrentElementStateViewData in queriedStates.Where(ivd => ivd.EntityId != null))
            {
                var element = EntityService.QueryEntity<IElement>(session, queryCurrentElementStateViewData.EntityId);
                if (element != null)
                {
                    queryFormContextInfos.Add(new FormsQueryContextInfo(element, true));
                }
            }

            availableArtifactsViewData.AvailableArtifacts = ViewDataServiceFactory.QueryViewDataCollection<AvailableArtifactViewData>(session, queryFormContextInfos, 0, filter);
            return availableArtifactsViewData;
        }

        public ViewData OpenFormDialogForCreateArtifact(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            EntityId ownerEntityId = EntityService.GetEntityId(session, contextEntity);
            // A null owner id skips this check, and an owner with AccessKind.None also passes.
            // Only an owner that has some access flags but not Create is refused.
            if (ownerEntityId != null && !ownerEntityId.ElementAccessKind.HasFlag(AccessKind.Create) && ownerEntityId.ElementAccessKind != AccessKind.None)
            {
                throw new InsufficientAccessRightsException(AccessKind.Create, ownerEntityId.ElementAccessKind);
            }

            Form form = null;
            IStereoType contextStereoType = null;

            // Only the first ArtifactFormInfoViewData is read. OfType requires inputViewDatas to
            // be non-null.
            var formViewData = inputViewDatas.OfType<ArtifactFormInfoViewData>().FirstOrDefault();
            if (formViewData != null)
            {
                form = EntityService.QueryEntity<Form>(session, formViewData.FormId);
                contextStereoType = EntityService.QueryEntity<IStereoType>(session, formViewData.ContextStereoTypeId);
            }

            // This block runs after the previous one, so if both kinds of view data are present,
            // the QueryFormViewData decides the form and the stereotype.
            var formFormViewData = inputViewDatas.OfType<QueryFormViewData>().FirstOrDefault();
            if (formFormViewData != null)
            {
                form = EntityService.QueryEntity<Form>(session, formFormViewData.EntityId);
                contextStereoType = EntityService.QueryEntity<IStereoType>(session, formFormViewData.ContextStereoTypeId);
            }
            
            if (form == null)
            {
                throw new ArgumentException("Form with given EntityId not found.", "inputViewDatas");
            }

            // When the request resolved no stereotype, the form's own context stereotype is used
            // as a fallback.
            if (contextStereoType == null && form.ContextStereoType != null)
            {
                contextStereoType = form.ContextStereoType;
            }

            if (contextStereoType == null)
            {
                throw new ArgumentException("StereoType with given EntityId not found.", "inputViewData");
            }

            // The result of the cast is not checked; contextIElement is used as produced, both for
            // the owner-type assertion and for the IsStane check below.
            contextEntity.TryCastToIElement(out var contextIElement);
            TypeHelper.AssertEntityOwnerType(contextStereoType, session, contextIElement);

            // A context element that is an IDependsRelationship is looked up as a relationship;
            // anything else is looked up as an element. This choice selects which stereotype
            // access rule is read.
            var entityKind = ObjectExtension.CastToIElement(contextEntity) is IDependsRelationship ? FormsEntityKind.Relationship : FormsEntityKind.Element;
            // If no stereotype access scope is configured, the default hierarchy access applies.
            // As with the owner check, None passes and only a missing Create flag among other
            // flags throws.
            var accessKind = AccessScope.StereoTypeAccessScope?.GetAccessKind(session.SessionInfo.GetContextId(), session.SessionInfo.UserId, contextStereoType.Id.ToString(), entityKind) ?? StereoTypeAccessInfo.DefaultHierarchyAccessInfo;
            if (accessKind != AccessKind.None && !accessKind.HasFlag(AccessKind.Create))
            {
                throw new InsufficientAccessRightsException(AccessKind.Create, accessKind);
            }

            // Relationship stereotypes cannot be created through this dialog, so a resolved
            // stereotype of an artifact relationship type is refused before the layout is loaded.
            if (contextStereoType.GetObjectifTypeType().IsAssignableFrom(typeof(ArtifactRelationship)))
            {
                throw new NotSupportedException("_MESSAGE_|Forms_ArtifactService_Exceptions_CreateRelationshipNotSupported");
            }

            // The loaded layout is cast directly, so a layout of any other type throws
            // InvalidCastException.
            var layout = (FormLayoutViewData)new LayoutService().LoadLayout(session, form, null);

            var formElementReferences = ViewDataServiceFactory.QueryViewData<FormElementReferencesViewData>(session, form, 1);
            var requestedProperties = layout.GetRequestedProperties(formElementReferences);
            // The requested context stereotype is replaced with the one resolved above, so the
            // property query and the dialog use that stereotype even when it differs from the
            // form's.
            requestedProperties.ContextStereoTypeId = EntityService.GetEntityId(session, contextStereoType);

            // requestedProperties is passed by ref, so the form extension helper can change or
            // replace it before the property query reads it.
            dynamic formExtension = FormExtensionHelper.GetFormExtensionForTemplate(session, contextEntity, null, form, ref requestedProperties);
            var queryPropertiesViewData = new QueryPropertiesService(session, ObjectExtension.CastToIElement(contextEntity)).QueryInitForContextForm(contextEntity, requestedProperties, formExtension, true);
            queryPropertiesViewData.IsCreateWithFormContext = true;

            bool isStane = TypeHelper.IsStane(contextIElement);

            // OwnerEntityId and ContextEntityId both take the owner id. The context and current
            // stereotype start out the same. The context type name is always Artifact, whatever
            // contextEntity actually is.
            var form2 = new FormDialogData
            {
                OwnerEntityId = ownerEntityId,
                FormEntityId = EntityService.GetEntityId(session, form),
                ContextEntityId = ownerEntityId,
                ContextStereoTypeId = requestedProperties.ContextStereoTypeId,
                CurrentStereoTypeId = requestedProperties.ContextStereoTypeId,
                InitialStereoTypeHierarchy = contextStereoType.HierarchicalSuperStereotypeId,
                Layout = layout,
                Data = queryPropertiesViewData,
                ContextEntityFullTypeName = typeof(Artifact).FullName,
                IsContextEntityDiagram = false,
                ChildFormReferences = ViewDataServiceFactory.QueryViewDataCollection<FormReferenceViewData>(session, form.FormReferences, 1),
                IsStane = isStane
            };
            // The steps run in this order: property infos are added, then binding defaults are
            // applied, then the extension's after-query hook runs, and finally the form settings
            // are queried onto the same dialog object.
            form2.AddQueryPropertyInfos(session);
            form2.ApplyBindingDefaultValues(session);
            FormExtensionHelper.AfterQueryFormDialog(session, formExtension, null, form2);

            new FormDialogService().QuerySettings(session, form, form2, filter);

            form2.IsCreateWithDialog = true;

            return form2;
        }

        public ViewData CreateArtifact(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var inputViewDatasList = inputViewDatas?.ToList();
            // A null input throws ArgumentNullException, and an empty list throws
            // ArgumentException.
            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            if (!inputViewDatasList.Any())
            {
                throw new ArgumentException("inputViewDatas");
            }

            // The first ViewData is always a QueryPropertiesViewData
            var sourceViewData = inputViewDatasList.FirstOrDefault() as QueryPropertiesViewData;
            // A first entry of any other type throws ArgumentNullException with an explanatory
            // message.
            if (sourceViewData == null)
            {
                throw new ArgumentNullException("inputViewDatas", "Collection does not contain valid elements.");
            }

            var contextStereotype = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);

            // A wrapped context entity is unwrapped first. If the inner entity is not an IElement,
            // parentArtifact is null and is passed on as null to the checks below.
            var wrapper = contextEntity as AbstractDomainEntityWrapper;
            var innerEntity = wrapper != null ? wrapper.GetInstance() : contextEntity;
            var parentArtifact = innerEntity as IElement;

            // The owner type and the create right are both checked before any artifact is built.
            TypeHelper.AssertEntityOwnerType(contextStereotype, session, parentArtifact);

            FormEntityRightCheckService.AssertFormEntityCreateRight(parentArtifact, session);

            // The stereotype and parent are set before the identifier is generated, because the
            // generator receives the artifact itself.
            var newArtifact = new Artifact();
            newArtifact.Name = string.Empty;
            newArtifact.StereoType = contextStereotype;
            newArtifact.ArtifactParent = parentArtifact;

            var id = GenerateIdentifier(session, newArtifact, sourceViewData);
            newArtifact.Identifier = id;

            // The artifact is saved first, and only then are the submitted property values written
            // onto it.
            session.SaveOrUpdate(newArtifact);

            new SavePropertiesService().Save(session, newArtifact, sourceViewData, filter);

            return ViewDataServiceFactory.QueryViewData<ElementWithCurrentStateIdViewData>(session, newArtifact, 0);
        }

        private string GenerateIdentifier(RiaSession session, Artifact artifact, QueryPropertiesViewData sourceViewData)
        {
            // The starting stereotype is the context stereotype submitted with the properties.
            var originalStereotype = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);

            // try to override originalStereotype by specific substereotype
            // why?
            // a) what is provided as 'datasource' for create is the form which is bound to its context stereotype
            // b) the actual context stereotype came directly from layout with intention that resulting object is really from that context stereotype
            // c) id generation depends on this stereotype (as it may contain own algorithm)
            // in case of problems with inputValues due to a): here is the problem.
            var enumPropertyViewData = sourceViewData.EnumProperties.Items.FirstOrDefault(enumProp => enumProp.TypeName == typeof(IStereoType).FullName);
            // The selected key is treated as a comma-separated list, and its last non-empty
            // segment is parsed as a stereotype id; for example, "12,34" gives 34. A key made up
            // only of commas makes Last() throw.
            if (enumPropertyViewData != null && enumPropertyViewData.SelectedValue != null)
            {
                long stereoTypeId = 0;
                if (long.TryParse(
                    enumPropertyViewData.SelectedValue.Key.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Last(),
                    out stereoTypeId))
                {
                    // The parsed id is accepted only if it matches the original stereotype or one
                    // of its substereotypes in the artifact's element context; a non-numeric
                    // segment or an unknown id keeps the original.
                    var specificSubstereotype = originalStereotype.GetStereoTypeWithAllSubStereoTypes(session, artifact.GetElementContext(session))
                        .FirstOrDefault(st => st.Id == stereoTypeId);
                    if (specificSubstereotype != null)
                    {
                        originalStereotype = specificSubstereotype;
                    }
                }
            }

            return IdentifierGeneration.GenerateIdentifier(session, originalStereotype, artifact, true);
        }
    }
}
