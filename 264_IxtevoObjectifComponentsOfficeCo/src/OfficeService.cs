/*
 * Connects an Office add-in to the Objectif view-model layer. It is hosted as a per-call WCF
 * service on a local named pipe. Write operations check the caller's SystemId against the session,
 * open a read-write conversation and upload a local file into document or template content. They
 * then run a bookmark-update operation, commit, and return the resulting entity id. On any
 * exception they roll back and rethrow a fault. Read operations run documentation-service
 * operations and turn the returned view models into plain info objects, building dotted display
 * paths through LocalizationManager. Lock and unlock calls go through the core lock service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using System.ServiceModel;
using Ixtevo.RiaFramework.RiaServiceFaults;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices
{
    /// <summary>
    /// PerCall gives every incoming call a new instance, which fits a class whose only fields are
    /// static.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.PerCall)]
    public class OfficeService : IOfficeService
    {
        /// <summary>
        /// Service id of the documentation service; nearly every operation below runs under it.
        /// </summary>
        private const string OfficeCoreDocumentationServiceId = "Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreServices.DocumentationService";
        private const string LOCK_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
        /// <summary>
        /// Operation names passed to the core lock service by the lock and unlock methods.
        /// </summary>
        private const string LOCK_SERVICE_OPERATION_ID = "LockWithVersionCheck";
        private const string UNLOCK_SERVICE_OPERATION_ID = "Unlock";
        /// <summary>
        /// net.pipe endpoint address. The net.pipe binding only accepts callers on the same
        /// machine.
        /// </summary>
        public static string URI = "net.pipe://localhost/Objectif/OfficePipe";
        /// <summary>
        /// Entity type ids that SelectElement compares against the parsed EntityTypeId to pick
        /// which view model to query.
        /// </summary>
        private static string DOCUMENT_ENTITY_TYPEID = "Ixtevo.Objectif.Components.EntityComponent.Entities.Document";
        private static string DOCUMENT_TEMPLATE_ENTITY_TYPEID = "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate";
        /// <summary>
        /// Lets the user pick an element for a document or template and returns that element's name
        /// and id. Any other entity type leaves document null, so the method returns null without
        /// showing a dialog. It also returns null when there is no main window, when the dialog is
        /// cancelled or has no selection, or when the selected element's Name is null.
        /// </summary>
        public EntityReference SelectElement(string entityId, OfficeDocumentInfo documentInfo)
        {
            // Called outside the try, so a SystemChangedFault reaches the client directly instead
            // of going through the error provider and fault conversion below.
            CheckSystemId(documentInfo.SystemId);
            try
            {
                ViewModel document = null;
                EntityId documentEntityId = EntityId.FromXmlString(documentInfo.EntityId);

                if (documentEntityId.EntityTypeId == DOCUMENT_ENTITY_TYPEID)
                {
                    document = ViewModelService.QueryViewModel<DocumentViewModel>(documentEntityId);
                }
                else if (documentEntityId.EntityTypeId == DOCUMENT_TEMPLATE_ENTITY_TYPEID)
                {
                    document = ViewModelService.QueryViewModel<DocumentTemplateViewModel>(documentEntityId);
                }

                // The browser dialog needs an owner window; if MainWindow is not a Window, nothing
                // is shown.
                var window = System.Windows.Application.Current.MainWindow as System.Windows.Window;

                if (document != null && window != null)
                {
                    var viewables = new System.Collections.ObjectModel.Collection<ViewModel>();
                    // The browser service builds the selection dialog, with the document as both
                    // its target and its argument and an empty viewables collection.
                    var dialog = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService", "QueryBrowser", document, document, viewables) as SelectElementDialogModel;
                    if (ViewModelService.ViewService.ShowDialog(dialog, window) && dialog.SelectedElement != null)
                    {
                        // Name is read by reflection because SelectedElement's runtime type
                        // varies. If that type has no Name property, GetProperty returns null, the
                        // call throws, and the catch block turns it into a fault.
                        var entityName = dialog.SelectedElement.GetType().GetProperty("Name").GetValue(dialog.SelectedElement, null) as string;

                        if(entityName != null)
                        {
                            return new EntityReference
                            {
                                EntityName = entityName,
                                EntidyId = dialog.SelectedElement.EntityId.Id
                            };
                        }
                    }
                }
                return null; 
            }
            catch (Exception e)
            {
                // string.Format with no arguments returns the key text unchanged; the error
                // provider receives it as the message.
                string message = string.Format("_MESSAGE_|OfficeCoreComponent_Exceptions_CouldNotSelectElement");
                ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));
                // The client receives a converted fault, not the raw exception.
                throw FaultExceptionConverter.CreateFaultException(e);
            }
        }

        /// <summary>
        /// Saves a local file as the content of an existing document template. If the client holds
        /// version 3 and the stored content is at version 4, it throws an EntityVersionConflict
        /// unless overwriteChanges is true. If no content view model is found, nothing is written,
        /// the conversation is still committed, and the result's EntityId stays unset.
        /// </summary>
        public OfficeDocumentInfo SaveDocumentTemplate(string documentPath, OfficeDocumentInfo documentInfo, bool overwriteChanges)
        {
            CheckSystemId(documentInfo.SystemId);
            var result = new OfficeDocumentInfo();
            // The conversation is started before the try so the catch block can roll it back.
            var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            try
            {
                var contentViewModel = ViewModelService.QueryViewModel<DocumentTemplateContentViewModel>(EntityId.FromXmlString(documentInfo.EntityId), 0, conversation);
                if (contentViewModel != null)
                {
                    // Optimistic concurrency: the Version inside the caller's XML entity id is
                    // compared with the stored one. The exception thrown here goes to the catch,
                    // which rolls back and returns a fault.
                    if(!overwriteChanges && contentViewModel.Version > EntityId.FromXmlString(documentInfo.EntityId).Version)
                    {
                        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                    }

                    // FileMode.Open throws if the path does not exist, which rolls back the whole
                    // save.
                    using (var stream = new FileStream(documentPath, FileMode.Open, FileAccess.Read))
                    {
                        // The checksum is stored on the view model first, then the same open
                        // stream is handed to PutLargeData for the TemplateContent slot.
                        contentViewModel.CalculatedChecksum = stream.CalculateChecksum();
                        ViewModelService.PutLargeData(stream, contentViewModel.EntityId, contentViewModel.TemplateContent, conversation);
                    }

                    // The bookmark update returns a view model. Its EntityId is queried again as a
                    // SimpleElementViewModel inside the same conversation. The XML form of that id
                    // goes back to the caller, including the Version later saves compare against.
                    var mappingResult = ViewModelService.QueryViewModel<SimpleElementViewModel>(
                        ViewModelService.ExecuteOperation(
                            OfficeCoreDocumentationServiceId,
                            "UpdateDocumentTemplateReferenceBookmarks",
                            contentViewModel,
                            contentViewModel,
                            new ViewModel[0],
                            conversationData: conversation).EntityId, conversationData: conversation);

                    result.EntityId = mappingResult.EntityId.ToXmlElement().ToString();
                }
                // Commits only after the upload and the bookmark update have both succeeded.
                ViewModelService.CommitConversation(conversation);
                return result;
            }
            catch (Exception e)
            {
                ViewModelService.RollbackConversation(conversation);
                string message = string.Format("_MESSAGE_|OfficeCoreComponent_Exceptions_CouldNotSaveDocumentTemplate");
                ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));
                // The save paths also log the exception; the insert paths only add an error.
                ErrorProvider.Instance.LogError(e.Message, e);
                throw FaultExceptionConverter.CreateFaultException(e);
            }
        }

        /// <summary>
        /// Same flow as SaveDocumentTemplate, using DocumentContentViewModel, its Content slot and
        /// UpdateDocumentReferenceBookmarks.
        /// </summary>
        public OfficeDocumentInfo SaveDocument(string documentPath, OfficeDocumentInfo documentInfo, bool overwriteChanges)
        {
            CheckSystemId(documentInfo.SystemId);
            var result = new OfficeDocumentInfo();
            var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            try
            {
                var contentViewModel = ViewModelService.QueryViewModel<DocumentContentViewModel>(EntityId.FromXmlString(documentInfo.EntityId), 0, conversation);
                if (contentViewModel != null)
                {
                    if(!overwriteChanges && contentViewModel.Version > EntityId.FromXmlString(documentInfo.EntityId).Version)
                    {
                        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                    }

                    using (var stream = new FileStream(documentPath, FileMode.Open, FileAccess.Read))
                    {
                        contentViewModel.CalculatedChecksum = stream.CalculateChecksum();
                        ViewModelService.PutLargeData(stream, contentViewModel.EntityId, contentViewModel.Content, conversation);
                    }

                    var mappingResult = ViewModelService.QueryViewModel<SimpleElementViewModel>(
                        ViewModelService.ExecuteOperation(
                            OfficeCoreDocumentationServiceId,
                            "UpdateDocumentReferenceBookmarks",
                            contentViewModel,
                            contentViewModel,
                            new ViewModel[0],
                            conversationData: conversation).EntityId, conversationData: conversation);

                    result.EntityId = mappingResult.EntityId.ToXmlElement().ToString();
                }
                ViewModelService.CommitConversation(conversation);
                return result;
            }
            catch (Exception e)
            {
                ViewModelService.RollbackConversation(conversation);
                string message = string.Format("_MESSAGE_|OfficeCoreComponent_Exceptions_CouldNotSaveDocument");
                ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));
                ErrorProvider.Instance.LogError(e.Message, e);
                throw FaultExceptionConverter.CreateFaultException(e);
            }
        }

        /// <summary>
        /// Shows an insert dialog, creates a new document from the local file, and returns its id
        /// and owner id. Without a main window it returns an empty result before any dialog. If the
        /// dialog is cancelled, the conversation is committed with nothing written by this method,
        /// and the result stays empty.
        /// </summary>
        public OfficeDocumentInfo InsertDocument(string documentPath, OfficeDocumentInfo documentInfo)
        {
            CheckSystemId(documentInfo.SystemId);

            var result = new OfficeDocumentInfo();

            var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            try
            {
                var window = System.Windows.Application.Current.MainWindow as System.Windows.Window;

                if (window == null)
                {
                    return result;
                }

                var dialog = new InsertDocumentDialogModel();
                dialog.Init();
                // The documentation service prepares the dialog, and the returned object replaces
                // the local one. The owner, context and name are set afterwards on that returned
                // instance.
                dialog = (InsertDocumentDialogModel)ViewModelService.ExecuteOperation(OfficeCoreDocumentationServiceId, "QueryInsertDocumentDialog", dialog, dialog, new List<ViewModel>(), conversationData: conversation);

                // Empty ParentId or ContextId gives a null owner or context, not a parse error.
                dialog.SetOwnerEntityId(!string.IsNullOrEmpty(documentInfo.ParentId) ? EntityId.FromXmlString(documentInfo.ParentId) : null);

                dialog.ContextElementId = !string.IsNullOrEmpty(documentInfo.ContextId) ? EntityId.FromXmlString(documentInfo.ContextId) : null;

                // Removes two extensions. "Report.v2.docx" becomes "Report.v2" and then "Report";
                // "Report.docx" becomes "Report" both times.
                dialog.Name = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(documentPath));

                // These sets are copied again after the insert because dialog is reassigned to the
                // object returned by InsertViewModelAndQueryResult.
                dialog.ExistingBookmarks = documentInfo.ExistingBookmarks;
                dialog.ExistingQueryInstances = documentInfo.ExistingQueryInstances;
                dialog.ExistingDashBoardItems = documentInfo.ExistingDashBoardItems;

                ViewModel contentViewModel = null;
                if (ViewModelService.ViewService.ShowDialog(dialog, window))
                {
                    // For a path P followed by SUFFIX_COPY, documentPath is trimmed back to P
                    // while backUpPath keeps the suffixed path. Without the suffix both hold the
                    // same path.
                    string backUpPath = documentPath;
                    if (documentPath.EndsWith(OFFICEDOCUMENT.SUFFIX_COPY))
                    {
                        documentPath = documentPath.Remove(documentPath.LastIndexOf(OFFICEDOCUMENT.SUFFIX_COPY));
                    }

                    // The format comes from the trimmed path, so the copy suffix never becomes the
                    // extension.
                    dialog.DataFormat = Path.GetExtension(documentPath);
                    dialog = ViewModelService.InsertViewModelAndQueryResult<InsertDocumentDialogModel>(null, dialog, "AdditionalChildren", conversationData: conversation);
                    // The upload always reads backUpPath. If that file is missing, it is first
                    // copied from the trimmed path.
                    if (!File.Exists(backUpPath))
                    {
                        File.Copy(documentPath, backUpPath);                        
                    }
                    using (var stream = new FileStream(backUpPath, FileMode.Open, FileAccess.Read))
                    {
                        dialog.CalculatedChecksum = stream.CalculateChecksum();
                        ViewModelService.PutLargeData(stream, dialog.EntityId, dialog.Content, conversation);
                    }
                    // Deleted only after the using block has closed the stream. When there was no
                    // suffix, backUpPath is the input path itself, so the input file is deleted
                    // here.
                    if (File.Exists(backUpPath))
                    {
                        File.Delete(backUpPath);
                    }

                    dialog.ExistingBookmarks = documentInfo.ExistingBookmarks;
                    dialog.ExistingQueryInstances = documentInfo.ExistingQueryInstances;
                    dialog.ExistingDashBoardItems = documentInfo.ExistingDashBoardItems;

                    // Runs the bookmark update on the inserted document. The view model it returns
                    // is used after commit to build the result.
                    contentViewModel = ViewModelService.ExecuteOperation(OfficeCoreDocumentationServiceId, "UpdateDocumentReferenceBookmarks", dialog, dialog, new ViewModel[0], conversationData: conversation);
                }

                ViewModelService.CommitConversation(conversation);


                // The document is queried without the conversation, after it has been committed.
                if (contentViewModel != null)
                {
                    var docModel = ViewModelService.QueryViewModel<DocumentViewModel>(contentViewModel);

                    if (docModel != null)
                    {
                        result.EntityId = docModel.EntityId.ToXmlElement().ToString();
                        result.ParentId = docModel.OwnerEntityId.ToXmlElement().ToString();
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                ViewModelService.RollbackConversation(conversation);
                string message = string.Format("_MESSAGE_|OfficeCoreComponent_Exceptions_CouldNotInsertDocument");
                ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));
                throw FaultExceptionConverter.CreateFaultException(e);
            }
        }

        /// <summary>
        /// Template counterpart of InsertDocument. ContextId fills ContextStereoTypeId, and the
        /// file goes into TemplateContent.
        /// </summary>
        public OfficeDocumentInfo InsertDocumentTemplate(string documentPath, OfficeDocumentInfo documentInfo)
        {
            CheckSystemId(documentInfo.SystemId);

            var result = new OfficeDocumentInfo();

            var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            try
            {
                var window = System.Windows.Application.Current.MainWindow as System.Windows.Window;

                if (window == null)
                {
                    return result; 
                }

                var dialog = new InsertDocumentTemplateDialogModel();
                dialog.Init();
                // As in InsertDocument, the service-prepared dialog replaces the locally
                // initialised one before the owner, context and name are set.
                dialog = (InsertDocumentTemplateDialogModel)ViewModelService.ExecuteOperation(OfficeCoreDocumentationServiceId, "QueryInsertDocumentTemplateDialog", dialog, dialog, new List<ViewModel>(), conversationData: conversation);

                dialog.SetOwnerEntityId(!string.IsNullOrEmpty(documentInfo.ParentId) ? EntityId.FromXmlString(documentInfo.ParentId) : null);

                dialog.ContextStereoTypeId = !string.IsNullOrEmpty(documentInfo.ContextId) ? EntityId.FromXmlString(documentInfo.ContextId) : null;

                dialog.Name = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(documentPath));

                dialog.ExistingBookmarks = documentInfo.ExistingBookmarks;
                dialog.ExistingQueryInstances = documentInfo.ExistingQueryInstances;
                dialog.ExistingDashBoardItems = documentInfo.ExistingDashBoardItems;

                ViewModel contentViewModel = null;
                if (ViewModelService.ViewService.ShowDialog(dialog, window))
                {
                    string backUpPath = documentPath;
                    // Same copy-suffix handling as InsertDocument: backUpPath keeps the suffixed
                    // path that is uploaded and then deleted.
                    if (documentPath.EndsWith(OFFICEDOCUMENT.SUFFIX_COPY))
                    {
                        documentPath = documentPath.Remove(documentPath.LastIndexOf(OFFICEDOCUMENT.SUFFIX_COPY));
                    }

                    dialog.DataFormat = Path.GetExtension(documentPath);
                    dialog = ViewModelService.InsertViewModelAndQueryResult<InsertDocumentTemplateDialogModel>(null, dialog, "AdditionalChildren", conversationData: conversation);
                    if (!File.Exists(backUpPath))
                    {
                        File.Copy(documentPath, backUpPath);
                    }
                    using (var stream = new FileStream(backUpPath, FileMode.Open, FileAccess.Read))
                    {
                        dialog.CalculatedChecksum = stream.CalculateChecksum();
                        ViewModelService.PutLargeData(stream, dialog.EntityId, dialog.TemplateContent, conversation);
                    }
                    if (File.Exists(backUpPath))
                    {
                        File.Delete(backUpPath);
                    }

                    dialog.ExistingBookmarks = documentInfo.ExistingBookmarks;
                    dialog.ExistingQueryInstances = documentInfo.ExistingQueryInstances;
                    dialog.ExistingDashBoardItems = documentInfo.ExistingDashBoardItems;

                    contentViewModel = ViewModelService.ExecuteOperation(OfficeCoreDocumentationServiceId, "UpdateDocumentTemplateReferenceBookmarks", dialog, dialog, new ViewModel[0], conversationData: conversation);
                }

                // Committed on both the confirmed and the cancelled dialog path.
                ViewModelService.CommitConversation(conversation);


                if (contentViewModel != null)
                {
                    var docTemplateModel = ViewModelService.QueryViewModel<DocumentTemplateViewModel>(contentViewModel); 
                    
                    if (docTemplateModel != null)
                    {
                        result.EntityId = docTemplateModel.EntityId.ToXmlElement().ToString();
                        result.ParentId = docTemplateModel.OwnerEntityId.ToXmlElement().ToString();
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                ViewModelService.RollbackConversation(conversation);
                string message = string.Format("_MESSAGE_|OfficeCoreComponent_Exceptions_CouldNotInsertDocumentTemplate");
                ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));
                throw FaultExceptionConverter.CreateFaultException(e);
            }
        }

        /// <summary>
        /// Lists the full ViewData type name for every known view model type assignable to
        /// DiagramViewModel. The private overload below filters this same list.
        /// </summary>
        public List<string> GetDiagramViewDataTypeNames()
        {
            return ViewModelFactory.GetKnownViewModelTypes(t => typeof(DiagramViewModel).IsAssignableFrom(t))
               .Select(t => ViewModelAttribute.GetFromType(t).ViewDataType.FullName)
               .ToList(); 
        }

        /// <summary>
        /// Throws SystemChangedFault, carrying the session's ContextName, when the session has no
        /// context entity or its Id differs from the caller's systemId. The comparison is exact,
        /// case-sensitive string equality.
        /// </summary>
        private static void CheckSystemId(string systemId)
        {
            var sessionInfo = (ObjectifSessionInfo)ViewModelService.Instance.SessionInfo;
            if (sessionInfo.ContextEntityId == null || !systemId.Equals(sessionInfo.ContextEntityId.Id))
            {
                throw new FaultException<SystemChangedFault>(new SystemChangedFault(sessionInfo.ContextName));
            }
        }

        /// <summary>
        /// Runs GetDocumentContextInfo on the documentation service and maps the result into a
        /// DocumentContextInfo. Public collections and getters are keyed by NavigationPath and
        /// sorted by localized path. Unlike the write methods, this method does no system id check.
        /// </summary>
        public DocumentContextInfo GetDocumentContextInfo(string entityId, string contextStereotypeName)
        {
            try
            {
                var contextInfo = new DocumentContextViewModel();
                contextInfo.Init(EntityId.FromXmlString(entityId));
                var documentContext = ViewModelService.ExecuteOperation(OfficeCoreDocumentationServiceId, "GetDocumentContextInfo", contextInfo, new ViewModel[] { contextInfo }, new ViewModel[0]) as DocumentContextViewModel;
                if (documentContext == null)
                {
                    throw new Exception("GetDocumentContextInfo did not returned a DocumentContextViewModel.");
                }

                // Mappings and child compositions pass through as they are. Predicates become
                // their full names, and queries and dashboards are copied by the helpers below.
                DocumentContextInfo result = new DocumentContextInfo
                {
                    ChildCompositions = documentContext.ChildCompositions,
                    CommonPredicates = documentContext.CommonPredicates.Select(cp => cp.FullName).ToList(),
                    PublicCollections = new Dictionary<string, PropertyOrCollectionInfo>(),
                    PublicGetters = new Dictionary<string, PropertyOrCollectionInfo>(),
                    BookmarkToTemplateGuidMapping = documentContext.BookmarkToTemplateGuidMapping,
                    DiagramViewDataTypes = GetDiagramViewDataTypeNames(contextStereotypeName),
                    QueryInfos = GetQueryInfos(documentContext.Queries),
                    BookmarkToQueryInstanceIdMapping = documentContext.BookmarkToQueryInstanceIdMapping,
                    EntityOrStereotypeIsDiagram = documentContext.EntityOrStereotypeIsDiagram,
                    DashBoards = GetDashBoards(documentContext.DashBoards),
                    BookmarkToDashBoardItemIdMapping = documentContext.BookmarkToDashBoardItemIdMapping
                };

                // One buffer serves first the collections and then the getters; it is cleared in
                // between.
                IList<KeyValuePair<string, PropertyOrCollectionInfo>> tempList = new List<KeyValuePair<string, PropertyOrCollectionInfo>>();

                foreach (var collection in documentContext.PublicCollections)
                {
                    // With no localizations the type name is shown. Otherwise only the first
                    // localization is used, falling back to the NavigationPath if it cannot be
                    // localized.
                    string localizedPath = collection.Localizations == null || !collection.Localizations.Any() ? collection.TypeAsString : GetCollectionDisplayName(collection.Localizations[0], collection.NavigationPath);
                    var pci = new PropertyOrCollectionInfo { TypeAsString = collection.TypeAsString, LocalizedNavigationPath = localizedPath };
                    tempList.Add(new KeyValuePair<string, PropertyOrCollectionInfo>(collection.NavigationPath, pci));
                }
                // Sorting only sets insertion order, since Dictionary documents no enumeration
                // order. ToDictionary throws ArgumentException on a duplicate NavigationPath, and
                // the catch turns that into a fault.
                result.PublicCollections = tempList.OrderBy(i => i.Value.LocalizedNavigationPath)
                                                    .ToDictionary(v => v.Key, v => v.Value);

                tempList.Clear();

                foreach (var property in documentContext.PublicGetters)
                {
                    // Getters use every localization segment, joined with dots by
                    // GetPropertyDisplayName.
                    string localizedPath = GetPropertyDisplayName(property.Localizations);
                    var pci = new PropertyOrCollectionInfo { TypeAsString = property.TypeAsString, LocalizedNavigationPath = localizedPath };
                    tempList.Add(new KeyValuePair<string, PropertyOrCollectionInfo>(property.NavigationPath, pci));
                }

                result.PublicGetters = tempList.OrderBy(i => i.Value.LocalizedNavigationPath)
                                                .ToDictionary(v => v.Key, v => v.Value);

                return result;
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
                throw FaultExceptionConverter.CreateFaultException(e);
            }
        }

        /// <summary>
        /// Copies six fields of each query into a QueryInfo, keeping the input order.
        /// </summary>
        private static List<QueryInfo> GetQueryInfos(IEnumerable<QueryViewModel> queries)
        {
            var queryInfos = new List<QueryInfo>();
            foreach (var query in queries)
            {
                QueryInfo qi = new QueryInfo();
                qi.Id = query.Id;
                qi.Name = query.Name;
                qi.Type = query.Type;
                qi.Columns = query.Columns;
                qi.StereoTypeName = query.StereoTypeName;
                qi.StereoTypeId = query.StereoTypeId;
                queryInfos.Add(qi);
            }
            return queryInfos;
        }
        /// <summary>
        /// Two-level copy: each dashboard becomes a DashBoardInfo with a fresh list holding the Id,
        /// Name and Type of each of its items.
        /// </summary>
        private static List<DashBoardInfo> GetDashBoards(IEnumerable<DashBoardViewModel> dashBoards)
        {
            var dashBoardInfos = new List<DashBoardInfo>();
            foreach (var item in dashBoards)
            {
                var dashBoardInfo = new DashBoardInfo();
                dashBoardInfo.Id = item.Id;
                dashBoardInfo.Name = item.Name;

                dashBoardInfo.DashBoardItems = new List<DashBoardItemInfo>();
                foreach (var dbItem in item.DashBoardItems)
                {
                    var dbItemInfo = new DashBoardItemInfo();
                    dbItemInfo.Id = dbItem.Id;
                    dbItemInfo.Name = dbItem.Name;
                    dbItemInfo.Type = dbItem.Type;
                    dashBoardInfo.DashBoardItems.Add(dbItemInfo);
                }

                dashBoardInfos.Add(dashBoardInfo);
            }
            return dashBoardInfos;
        }
        /// <summary>
        /// A null or empty stereotype name yields an empty list. Otherwise names are kept by
        /// ordinal, case-sensitive substring match, so "Process" keeps "X.ProcessDiagramViewData"
        /// but not "X.processDiagramViewData".
        /// </summary>
        private static IEnumerable<string> GetDiagramViewDataTypeNames(string contextStereotypeName)
        {
            if (string.IsNullOrEmpty(contextStereotypeName))
            {
                return new List<string>();
            }

            return ViewModelFactory.GetKnownViewModelTypes(t => typeof(DiagramViewModel).IsAssignableFrom(t))
               .Select(t => ViewModelAttribute.GetFromType(t).ViewDataType.FullName)
               .Where(name => name.Contains(contextStereotypeName))
               .ToList(); 
        }

        /// <summary>
        /// Runs GetContextElementInfo for the given element type and maps the result. Null property
        /// lists leave their dictionaries empty. A duplicate NavigationPath makes Add throw, which
        /// becomes a fault.
        /// </summary>
        public ElementContextInfo GetContextElementInfo(string contextElementFullName)
        {
            try
            {
                var elementContext = new ElementContextViewModel();
                elementContext.Init();

                elementContext.ElementTypeFullName = contextElementFullName;

                ElementContextViewModel elementContextResult = ViewModelService.ExecuteOperation(OfficeCoreDocumentationServiceId, "GetContextElementInfo", elementContext, new ViewModel[] { elementContext }, new ViewModel[0]) as ElementContextViewModel;

                if (elementContextResult == null)
                {
                    throw new Exception("GetContextElementInfos did not returned a ElementContextViewModel.");
                }

                ElementContextInfo resultDict = new ElementContextInfo
                {
                    DocumentTemplates = elementContextResult.DocumentTemplates,
                    PublicPropertiesWithType = new Dictionary<string, PropertyOrCollectionInfo>(),
                    SortPropertiesWithType = new Dictionary<string, PropertyOrCollectionInfo>(),
                    TypedPredicates = elementContextResult.Predicates.Select(tp => tp.FullName).ToList(),
                    ElementTypeFullName = elementContextResult.ElementTypeFullName
                };

                // Visible properties and the comparable ones used for sorting are filled
                // separately, each with dotted localized paths.
                if (elementContextResult.PublicPropertiesWithType != null)
                {
                    foreach (var info in elementContextResult.PublicPropertiesWithType)
                    {
                        string localizedPath = GetPropertyDisplayName(info.Localizations);
                        resultDict.PublicPropertiesWithType.Add(info.NavigationPath, new PropertyOrCollectionInfo { TypeAsString = info.TypeAsString, LocalizedNavigationPath = localizedPath });
                    }
                }

                if (elementContextResult.PublicComparablePropertiesWithType != null)
                {
                    foreach (var info in elementContextResult.PublicComparablePropertiesWithType)
                    {
                        string localizedPath = GetPropertyDisplayName(info.Localizations);
                        resultDict.SortPropertiesWithType.Add(info.NavigationPath, new PropertyOrCollectionInfo { TypeAsString = info.TypeAsString, LocalizedNavigationPath = localizedPath });
                    }
                }

                return resultDict;
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
                throw FaultExceptionConverter.CreateFaultException(e);
            }
        }

        /// <summary>
        /// Returns whatever LocalizationManager yields, or null when the result is not a string.
        /// </summary>
        public string Localize(string value)
        {
            return LocalizationManager.Instance.Localize(value, true, false, false) as string;
        }

        public bool CheckConnection()
        {
            return ViewModelService.IsServiceAvailable();
        }

        /// <summary>
        /// Any exception is swallowed. True means only that the lock operation returned without
        /// throwing.
        /// </summary>
        public bool LockDocument(string documentId)
        {
            try
            {
                var documentViewModel = new DocumentContentViewModel();
                documentViewModel.Init(EntityId.FromXmlString(documentId));
                ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, LOCK_SERVICE_OPERATION_ID, documentViewModel, documentViewModel); 
                return true;
            }
            catch
            {
            }
            return false;
        }

        public bool LockDocumentTemplate(string documentTemplateId)
        {
            try
            {
                var documentTemplateViewModel = new DocumentTemplateContentViewModel();
                documentTemplateViewModel.Init(EntityId.FromXmlString(documentTemplateId));
                ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, LOCK_SERVICE_OPERATION_ID, documentTemplateViewModel, documentTemplateViewModel);
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Unlocks first. For a document that IsDescribingDocument reports, the Word documentation
        /// service then checks whether it is empty and deletes the description document if so. An
        /// error after the unlock still becomes a fault, but the unlock has already happened.
        /// </summary>
        public void UnlockDocument(string documentId)
        {
            try
            {
                var documentViewModel = new DocumentContentViewModel();
                documentViewModel.Init(EntityId.FromXmlString(documentId));

                ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, UNLOCK_SERVICE_OPERATION_ID, documentViewModel, documentViewModel);
                var result = ViewModelService.ExecuteOperation(OfficeCoreDocumentationServiceId, "IsDescribingDocument", documentViewModel, documentViewModel) as ResultViewModel;
                if (result.BooleanResult)
                {
                    var result2 = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService", "IsDocumentEmpty", documentViewModel, documentViewModel, Enumerable.Empty<ViewModel>()) as ResultViewModel;
                    if (result2.BooleanResult)
                    {
                        ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService", "DeleteElementDescriptionDocument", documentViewModel, documentViewModel, Enumerable.Empty<ViewModel>());
                    }
                }
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
                throw FaultExceptionConverter.CreateFaultException(e);
            }
        }

        /// <summary>
        /// Only releases the lock; unlike UnlockDocument, templates get no emptiness check or
        /// deletion.
        /// </summary>
        public void UnlockDocumentTemplate(string documentTemplateId)
        {
            try
            {
                var documentTemplateViewModel = new DocumentTemplateContentViewModel();
                documentTemplateViewModel.Init(EntityId.FromXmlString(documentTemplateId));
                ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, UNLOCK_SERVICE_OPERATION_ID, documentTemplateViewModel, documentTemplateViewModel);
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
                throw FaultExceptionConverter.CreateFaultException(e);
            }
        }

        /// <summary>
        /// Builds a Project entity id from systemId with version 0 and asks the workspace service
        /// to open it.
        /// </summary>
        public void EnsureSystemIsOpen(string systemId)
        {
            try
            {
                WorkspaceService.OpenProjectWorkspace(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", systemId, 0));
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
                throw FaultExceptionConverter.CreateFaultException(e);
            }
        }

        /// <summary>
        /// Joins one display segment per localization with dots; an empty list gives "". With keys
        /// localizing to "Owner" and then "Name" with StereoType "Person", the result is
        /// "Owner.Person (Name)".
        /// </summary>
        private string GetPropertyDisplayName(List<LocalizationKeyInfo> localizations)
        {
            string displayName = string.Empty;
            bool isFirst = true;
            foreach (LocalizationKeyInfo info in localizations)
            {
                string localizedValue;
                // A null key or a failed lookup falls back to the raw PropertyName, and then no
                // stereotype prefix is added.
                if (info.LocalizationKey == null || !TryLocalizeString(info.LocalizationKey, out localizedValue))
                {
                    localizedValue = info.PropertyName;
                }
                else
                {
                    if (info.StereoType != null)
                    {
                        localizedValue = string.Format("{0} ({1})", info.StereoType, localizedValue);
                    }
                }
                if (isFirst)
                {
                    displayName += localizedValue;
                    isFirst = false;
                }
                else
                {
                    displayName = string.Format("{0}.{1}", displayName, localizedValue);
                }
            }
            return displayName;
        }

        /// <summary>
        /// Localizes a single segment. On failure it returns fallbackValue, and a stereotype
        /// produces "Stereo (Localized)".
        /// </summary>
        private string GetCollectionDisplayName(LocalizationKeyInfo localizationProperty, string fallbackValue)
        {
            string localizedValue;
            if (!TryLocalizeString(localizationProperty.LocalizationKey, out localizedValue))
            {
                return fallbackValue;
            }

            if (localizationProperty.StereoType == null)
            {
                return localizedValue;
            }

            return string.Format("{0} ({1})", localizationProperty.StereoType, localizedValue);
        }

        /// <summary>
        /// LocalizationManager's result counts as failed when it begins with "@"; callers then use
        /// their fallback text.
        /// </summary>
        private bool TryLocalizeString(string localizationString, out string localizedValue)
        {
            localizedValue = LocalizationManager.Instance.Localize(localizationString, true, false, false) as string;
            return !localizedValue.StartsWith("@");
        }
    }
}
