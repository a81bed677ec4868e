/*
 * Serves the dynamic document template commands of a model service: ExecuteCommand maps an
 * operation id to one of four public handlers and throws for any other id. Document generation
 * resolves a context element and an AvailableDocumentTemplateForStereotype. These come either
 * directly from the call or from a request view data, after checks that the element and template
 * share one context and that their stereotypes match. Both are handed to
 * DocumentFromDocumentTemplateGenerator, and the saved Document is returned as a
 * GeneratedDynamicDocumentViewData. The file product handlers instead pass entity ids or query row
 * entities to FileProductFromDynamicDocumentTemplateGenerator and return null. Failed stereotype
 * checks throw exceptions whose messages are message keys and arguments joined with "|" by the
 * static helpers at the end.
 */
namespace Ixtevo.Objectif.Components.WordComponent.WordServices
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
  using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
  using Ixtevo.Objectif.Components.QueryComponent.QueryServices;
  using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
  using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
  using Ixtevo.Objectif.Components.WordComponent.WordServices.Helper;
  using Ixtevo.Objectif.Components.WordComponent.WordViewDatas;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaServiceInterface;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaViewData;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public class DynamicDocumentTemplateService : IModelService
  {
    /// <summary>
    /// Message keys; each is followed by "|" and its arguments, as built by the static message
    /// helpers below.
    /// </summary>
    private const string MainMessage_WithName = "_MESSAGE_|DynamicDocumentTemplate_TopicCmd_ExecutionError_WithName";
    private const string SubMessage_CommandConfigNotValidForStereoType = "_MESSAGE_|DynamicDocumentTemplate_TopicCmd_Error_CommandConfigNotValidForStereoType";
    private const string SubMessage_StereoTypeDoesNotExist = "_MESSAGE_|DynamicDocumentTemplate_TopicCmd_Error_StereotypeDoesNotExist";
    private const string SubMessage_NoStereoTypeConfiguration = "_MESSAGE_|DynamicDocumentTemplate_TopicCmd_Error_NoStereoTypeConfiguration";

    /// <summary>
    /// Executes the given command
    /// </summary>
    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData out_vdPostProcessing = null;

      // Operation ids are matched by exact, case-sensitive string equality.
      if (operationId == "GenerateDocument")
      {
        out_vdPostProcessing = this.GenerateDocument(session, contextEntity, inputViewDatas, filter);
      }
      else if (operationId == "GetAvailableDynamicDocumentTemplates")
      {
        out_vdPostProcessing = this.GetAvailableDynamicDocumentTemplates(session, contextEntity, inputViewDatas, filter);
      }
      else if (operationId == "CreateFileProductFromAvailableDocumentTemplate")
      {
        out_vdPostProcessing = this.CreateFileProductFromAvailableDocumentTemplate(session, contextEntity, inputViewDatas, filter);
      }
      else if (operationId == "TaskCreateFileProductFromAvailableDocumentTemplate")
      {
        out_vdPostProcessing = this.TaskCreateFileProductFromAvailableDocumentTemplate(session, contextEntity, inputViewDatas, filter);
      }
      else
      {
        // Unknown ids throw rather than return null, so a null result always comes from one of the
        // handlers.
        throw new Exception(string.Format("Unknown operation id: {0}", operationId));
      }

      return out_vdPostProcessing;
    }

    public ViewData GenerateDocument(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // Fast path: the context entity already is the template configuration, so only the context
      // element is resolved, from the first input view data. That view data must be an
      // EntityContextViewData (see GetDynamicDocumentContextElement). If inputViewDatas is null,
      // null is passed on and an ArgumentNullException follows.
      if (contextEntity is AvailableDocumentTemplateForStereotype)
      {
        return this.InternalGenerateDocument(
          session,
          contextEntity as AvailableDocumentTemplateForStereotype,
          inputViewDatas?.FirstOrDefault());
      }

      // Otherwise the request view data supplies element, template and stereotype name; an
      // incomplete or unresolved request returns null without an error.
      if (!this.TryGetDocumentTemplateRequestInfo(session, inputViewDatas, out IElement contextElement, out DocumentTemplate contextDocumentTemplate, out string documentTemplateStereoTypeName))
      {
        return null;
      }

      // The element and the template must both have a context, and it must be the same object
      // (reference comparison on the interface); any mismatch returns null silently.
      IElement contextElementForDocumentTemplate = session.GetContext(contextElement);
      if (contextElementForDocumentTemplate == null)
        return null;

      IElement contextElementFromDocumentTemplate = session.GetContext(contextDocumentTemplate);
      if (contextElementFromDocumentTemplate == null)
        return null;

      if (contextElementForDocumentTemplate != contextElementFromDocumentTemplate)
        return null;

      // The named stereotype is resolved for the shared context; if it cannot be found, the error
      // carries the element name, the stereotype name and the template name.
      if (!IStereoTypeExtension.TryGetContextOrGlobalStereoType(
        session,
        documentTemplateStereoTypeName,
        contextElementFromDocumentTemplate,
        out IStereoType documentTemplateStereoType))
      {
        throw new Exception(GetMainMessageWithName(contextElement) + "|" +
          GetStereoTypeDoesNotExistMessage(contextDocumentTemplate, documentTemplateStereoTypeName));
      }

      // Prefix test on hierarchical ids: with element stereotype id "ab.c" and template stereotype
      // id "ab" the check passes; swapped, it fails and the element's stereotype name is reported.
      if (!contextElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(documentTemplateStereoType.HierarchicalSuperStereotypeId))
      {
        throw new Exception(GetMainMessageWithName(contextElement) + "|" +
          GetCommandConfigNotValidForStereoType(contextElement.StereoType.Name));
      }

      // Among the configurations available for the element's stereotype in this context, the first
      // whose stereotype id equals the resolved stereotype's id is used; if none matches, the
      // no-configuration message is thrown.
      AvailableDocumentTemplateForStereotype availableDocumentTemplate = contextElement.StereoType.GetAllAvailableDocumentTemplatesForStereotype(session, contextElementForDocumentTemplate, contextDocumentTemplate)
        .FirstOrDefault(q => q.StereoType.Id == documentTemplateStereoType.Id);

      if (availableDocumentTemplate == null)
      {
        throw new Exception(GetMainMessageWithName(contextElement) + "|" +
          GetNoStereoTypeConfigurationMessage(contextDocumentTemplate, documentTemplateStereoTypeName));
      }

      return this.InternalGenerateDocument(session, availableDocumentTemplate, contextElement);
    }

    /// <summary>
    /// The out values start as null, but on a false return some may already be filled, so callers
    /// use them only after true. Returns false when the request is missing, lacks an id, or has a
    /// blank stereotype name. It also returns false when the entity is absent or not an IElement,
    /// or when the template id does not resolve to a DocumentTemplate.
    /// </summary>
    private bool TryGetDocumentTemplateRequestInfo(RiaSession session, IEnumerable<ViewData> inputViewDataCollection, out IElement contextElement, out DocumentTemplate dynamicDocumentTemplate, out string stereoTypeNameOfDocumentTemplate)
    {
      contextElement = null;
      dynamicDocumentTemplate = null;
      stereoTypeNameOfDocumentTemplate = null;

      // Only the first request view data is read; later ones are ignored.
      DynamicDocumentTemplateRequestViewData dynamicDocumentTemplateRequest = inputViewDataCollection.OfType<DynamicDocumentTemplateRequestViewData>().FirstOrDefault();
      if (dynamicDocumentTemplateRequest == null ||
        dynamicDocumentTemplateRequest.EntityId == null ||
        dynamicDocumentTemplateRequest.ContextDocumentTemplateId == null ||
        String.IsNullOrWhiteSpace(dynamicDocumentTemplateRequest.ContextStereoTypeName))
      {
        return false;
      }

      var contextEntity = EntityService.QueryEntity(session, dynamicDocumentTemplateRequest.EntityId);
      if (contextEntity == null)
        return false;

      if (!contextEntity.TryCastToIElement(out contextElement))
        return false;

      dynamicDocumentTemplate = EntityService.QueryEntity(session, dynamicDocumentTemplateRequest.ContextDocumentTemplateId) as DocumentTemplate;
      if (dynamicDocumentTemplate == null)
        return false;

      stereoTypeNameOfDocumentTemplate = dynamicDocumentTemplateRequest.ContextStereoTypeName;

      return true;
    }

    /// <summary>
    /// Resolves the element from a view data and delegates to the IElement overload. It throws if
    /// the view data is null, is not an EntityContextViewData, or points at no entity.
    /// </summary>
    private GeneratedDynamicDocumentViewData InternalGenerateDocument(RiaSession session, AvailableDocumentTemplateForStereotype availableDocumentTemplateForStereotype, ViewData contextElementViewData)
    {
      IElement contextElement = this.GetDynamicDocumentContextElement(session, contextElementViewData);

      return this.InternalGenerateDocument(session, availableDocumentTemplateForStereotype, contextElement);
    }

    /// <summary>
    /// Creates and saves the document, then reads its view data. It adds the target directory
    /// product id, which is null when the configuration has none, and the configuration's export
    /// format.
    /// </summary>
    private GeneratedDynamicDocumentViewData InternalGenerateDocument(RiaSession session, AvailableDocumentTemplateForStereotype availableDocumentTemplateForStereotype, IElement contextElement)
    {
      Document generatedDocument =
        DocumentFromDocumentTemplateGenerator
          .CreateDocumentFromDocumentTemplate(session, availableDocumentTemplateForStereotype, contextElement);

      GeneratedDynamicDocumentViewData generatedDynamicDocumentViewData = ViewDataServiceFactory.QueryViewData<GeneratedDynamicDocumentViewData>(session, generatedDocument);
      generatedDynamicDocumentViewData.TargetDirectoryProductId =
        availableDocumentTemplateForStereotype.TargetDirectoryProduct != null ?
        EntityService.GetEntityId(session, availableDocumentTemplateForStereotype.TargetDirectoryProduct) :
        null;
      generatedDynamicDocumentViewData.ExportFormatExtension = availableDocumentTemplateForStereotype.ExportFormat;
      return generatedDynamicDocumentViewData;
    }

    /// <summary>
    /// A null input, or one with no QueryCurrentElementStateViewData, returns an empty result whose
    /// element collection is left unassigned. Entries with null ids, and ids that resolve to no
    /// entity, are dropped. The filter is passed to the view data query for the remaining elements.
    /// </summary>
    public ViewData GetAvailableDynamicDocumentTemplates(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      var queryCurrentElementStateViewDatas = inputViewDatas is null ? new List<QueryCurrentElementStateViewData>() :
        inputViewDatas.OfType<QueryCurrentElementStateViewData>().ToList();
      var vd = new ElementsWithDynamicDocumentTemplatesViewData();
      if (!queryCurrentElementStateViewDatas.Any())
        return vd;
      IList<IElement> queryResultEntities = new List<IElement>();
      foreach (var queryResult in queryCurrentElementStateViewDatas.Where((ivd) => ivd.EntityId != null))
      {
        IElement entity = session.QueryEntity<IElement>(queryResult.EntityId);
        if (entity != null)
        {
          queryResultEntities.Add(entity);
        }
      }

      vd.ElementsWithDocumentTemplates =
        session.QueryViewDataCollection<ElementWithDynamicDocumentTemplatesViewData>(queryResultEntities, filter: filter);

      return vd;
    }

    /// <summary>
    /// The entity id of the first EntityContextViewData is passed first and the id of contextEntity
    /// second. The method always returns null, also when either input is missing.
    /// </summary>
    public ViewData CreateFileProductFromAvailableDocumentTemplate(RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      if (contextEntity is null)
        return null;

      var inputElements = inputViewDatas.OfType<EntityContextViewData>().FirstOrDefault();
      if (inputElements is null)
        return null;

      var documentDefinition = session.GetEntityId(contextEntity);

      FileProductFromDynamicDocumentTemplateGenerator
        .CreateFileProductFromAvailableDocumentTemplate(session, inputElements.EntityId, documentDefinition);

      return null;
    }

    /// <summary>
    /// Task entry point: a context of the wrong type throws. A task without a context element, or
    /// whose generated document template has no target directory product, is skipped and returns
    /// null.
    /// </summary>
    public ViewData TaskCreateFileProductFromAvailableDocumentTemplate(RiaSession session, object contextEntity,
     IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      if (!(contextEntity is ObjectifTaskConfiguration objectifTaskConfiguration))
      {
        throw new ArgumentException("contextEntity must be of type ObjectifTaskConfiguration");
      }

      if (objectifTaskConfiguration.ContextElement is null || objectifTaskConfiguration.GeneratedDocumentTemplate?.TargetDirectoryProduct is null)
        return null;

      // Queries get their own handling because they may stand for a set of row elements; any other
      // element is passed by id as the single document context.
      switch (objectifTaskConfiguration.ContextElement)
      {
        case HierarchicalQuery hierarchicalQuery:
          this.TaskCreateFileProductFromAvailableDocumentTemplate(session, hierarchicalQuery, objectifTaskConfiguration);
          break;
        case QueryInstance queryInstance:
          this.TaskCreateFileProductFromAvailableDocumentTemplate(session, queryInstance, objectifTaskConfiguration);
          break;
        default:
          FileProductFromDynamicDocumentTemplateGenerator.CreateFileProductFromAvailableDocumentTemplate(session,
            session.GetEntityId(objectifTaskConfiguration.GeneratedDocumentTemplate),
            session.GetEntityId(objectifTaskConfiguration.ContextElement));
          break;
      }

      return null;
    }

    /// <summary>
    /// When the query's stereotype is the template's stereotype or a sub stereotype, the query
    /// itself is the document context. Otherwise the query runs with no input view data and no
    /// filters, and all rows are passed in one call as a sequence of elements.
    /// </summary>
    private void TaskCreateFileProductFromAvailableDocumentTemplate(RiaSession session, HierarchicalQuery hierarchicalQuery, ObjectifTaskConfiguration taskConfiguration)
    {
      if (hierarchicalQuery.StereoType.IsStereotypeOrSubStereotypeOf(taskConfiguration.GeneratedDocumentTemplate.StereoType))
      {
        FileProductFromDynamicDocumentTemplateGenerator
          .CreateFileProductFromAvailableDocumentTemplate(session, 
            session.GetEntityId(taskConfiguration.GeneratedDocumentTemplate),
            session.GetEntityId(taskConfiguration.ContextElement));
      }
      else
      {
        // Select is deferred: each row's entity is loaded only when the generator enumerates the
        // sequence, and again on each further enumeration.
        IEnumerable<IElement> rowEntities = (new HierarchicalQueryGridService().Query(session, hierarchicalQuery, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as HierarchicalQueryGridViewData)
          .Rows.Items.Select((row) => session.QueryEntity<IElement>(row.EntityId));

        FileProductFromDynamicDocumentTemplateGenerator
          .CreateFileProductFromAvailableDocumentTemplate(session, 
            session.GetEntityId(taskConfiguration.GeneratedDocumentTemplate),
            rowEntities);
      }
    }

    /// <summary>
    /// Same as the hierarchical query overload, using QueryGridService and QueryGridViewData for a
    /// plain query instance.
    /// </summary>
    private void TaskCreateFileProductFromAvailableDocumentTemplate(RiaSession session, QueryInstance queryInstance, ObjectifTaskConfiguration taskConfiguration)
    {
      if (queryInstance.StereoType.IsStereotypeOrSubStereotypeOf(taskConfiguration.GeneratedDocumentTemplate.StereoType))
      {
        FileProductFromDynamicDocumentTemplateGenerator
          .CreateFileProductFromAvailableDocumentTemplate(session,
            session.GetEntityId(taskConfiguration.GeneratedDocumentTemplate),
            session.GetEntityId(taskConfiguration.ContextElement));
      }
      else
      {
        IEnumerable<IElement> rowEntities = (new QueryGridService().Query(session, queryInstance, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as QueryGridViewData)
          .Rows.Items.Select((row) => session.QueryEntity<IElement>(row.EntityId));

        FileProductFromDynamicDocumentTemplateGenerator
          .CreateFileProductFromAvailableDocumentTemplate(session,
            session.GetEntityId(taskConfiguration.GeneratedDocumentTemplate),
            rowEntities);
      }
    }

    /// <summary>
    /// Only an EntityContextViewData can name the context element; null throws
    /// ArgumentNullException and any other view data type throws ArgumentException.
    /// </summary>
    private IElement GetDynamicDocumentContextElement(RiaSession session, ViewData contextElementViewData)
    {
      if (contextElementViewData == null)
      {
        throw new ArgumentNullException("contextElementViewData");
      }

      if (contextElementViewData is EntityContextViewData objectifEntityContextViewData)
      {
        return this.GetContextElement(session, objectifEntityContextViewData.EntityId);
      }

      throw new ArgumentException("Could not resolve dynamic document template context element.", "contextElementViewData");
    }

    /// <summary>
    /// A null id throws ArgumentNullException; an id with no matching entity throws a
    /// MultiUserException of kind EntityVersionConflict rather than returning null.
    /// </summary>
    private IElement GetContextElement(RiaSession session, EntityId contextEntityId)
    {
      if (contextEntityId == null)
      {
        throw new ArgumentNullException("contextEntityId", "Context of dynamic document template is required.");
      }

      IElement contextEntity = EntityService.QueryEntity<IElement>(session, contextEntityId);
      if (contextEntity == null)
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict, "Context entity of dynamic document template does not exist");
      }

      return contextEntity;
    }

    /// <summary>
    /// Each message builder joins a key and its arguments with "|", so a missing stereotype error
    /// reads mainKey|elementName|subKey|stereoTypeName|templateName.
    /// </summary>
    private static string GetMainMessageWithName(IElement contextElement)
    {
      return MainMessage_WithName + "|" + contextElement.Name;
    }

    private static string GetStereoTypeDoesNotExistMessage(DocumentTemplate contextDocumentTemplate, string stereoTypeName)
    {
      return SubMessage_StereoTypeDoesNotExist + "|" + stereoTypeName + "|" + contextDocumentTemplate.Name;
    }
    /// <summary>
    /// Argument order differs from the missing-stereotype message: the template name comes before
    /// the stereotype name.
    /// </summary>
    private static string GetNoStereoTypeConfigurationMessage(DocumentTemplate contextDocumentTemplate, string stereoTypeName)
    {
      return SubMessage_NoStereoTypeConfiguration + "|" + contextDocumentTemplate.Name + "|" + stereoTypeName;
    }
    private static string GetCommandConfigNotValidForStereoType(string stereoTypeName)
    {
      return SubMessage_CommandConfigNotValidForStereoType + "|" + stereoTypeName;
    }
  }
}
