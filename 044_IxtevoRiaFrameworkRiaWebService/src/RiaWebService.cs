/*
 * Serves the RIA domain operations over WCF. The constructor validates the caller and creates an
 * IRiaService for it, and each operation method then forwards to that service. The static Init
 * must run first to set the server product name and version, which the constructor compares with
 * the client's ClientProductName and ClientVersion message headers. The constructor also reads the
 * client app id and domain id headers and the remote endpoint, builds an IdentityInformation, and
 * creates either RiaService or a type named in the riaWebService config section. Most operation
 * methods turn exceptions into faults through FaultExceptionConverter, logging them first through
 * a lazily cached app setting.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Xml;
using log4net;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaWebService.Config;
using Ixtevo.RiaFramework.RiaServiceFaults;

namespace Ixtevo.RiaFramework.RiaWebService
{
  /// <summary>
  /// AddressFilterMode.Any accepts messages whatever address they were sent to. Multiple
  /// concurrency allows parallel calls, which also share the static version and setting caches.
  /// </summary>
  [ServiceBehavior(MaxItemsInObjectGraph = 1048_576, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
  public sealed class RiaWebService : IRiaWebService
  {
    /// <summary>
    /// All checks run before RiaService is set, so construction either yields an instance with a
    /// service or throws a fault.
    /// </summary>
    public RiaWebService()
    {
      try
      {
        // Raises the current thread's priority; most operation methods below do the same on the
        // thread that runs them.
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;

        // The version is set only by the static Init, so without Init every construction fails and
        // the client gets a fault.
        if(_serverProductVersion == null)
          throw new Exception("RiaWebService was not initialized.");

        // RiaService is the default; a configured type name replaces it.
        Type riaServiceType = typeof(RiaService);
        RiaWebServiceConfigurationSection section = (RiaWebServiceConfigurationSection) ConfigurationManager.GetSection("riaWebService");
        if((section != null) && (section.RiaServiceType != null))
        {
          string riaServiceTypeName = section.RiaServiceType;
          // Type.GetType resolves a name without an assembly only in the calling assembly and
          // mscorlib, so other types need an assembly-qualified name. A null result fails the
          // connection.
          riaServiceType = Type.GetType(riaServiceTypeName);
          if(riaServiceType == null)
            throw new Exception(string.Format("Can't load the configured RiaService type: {0}", riaServiceTypeName));
        }

        // The authenticated primary identity name feeds both the IdentityInformation and the
        // connection-failure message.
        string name = ServiceSecurityContext.Current.PrimaryIdentity.Name;
        OperationContext context = OperationContext.Current;
        MessageProperties properties = context.IncomingMessageProperties;
        RemoteEndpointMessageProperty endpointProperty = properties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;

        // FindHeader returns -1 when the header is absent, and reading at that index then throws,
        // which ends in the outer catch as a fault. The same holds for ClientDomainId.
        int headerIndexAppId = OperationContext.Current.IncomingMessageHeaders.FindHeader(
          "ClientAppId", "Ixtevo.RiaFramework.RiaWebServiceClient");
        XmlReader headerReaderAppId = OperationContext.Current.IncomingMessageHeaders.GetReaderAtHeader(headerIndexAppId);
        string clientAppId = headerReaderAppId.ReadElementContentAsString();

        int headerIndexDomainId = OperationContext.Current.IncomingMessageHeaders.FindHeader(
          "ClientDomainId", "Ixtevo.RiaFramework.RiaWebServiceClient");
        XmlReader headerReaderDomainId = OperationContext.Current.IncomingMessageHeaders.GetReaderAtHeader(headerIndexDomainId);
        string clientDomainId = headerReaderDomainId.ReadElementContentAsString();

        // The header reads come first, so this message can include clientAppId. endpointProperty
        // supplies the address and port below.
        if(endpointProperty == null)
          throw new Exception(string.Format("Connection failed. (User: {0}, ClientApplication: {1})", name, clientAppId));

        Version clientVersion;
        // On a mismatch the fault carries the server version. clientVersion stays null when a
        // header was missing, the product name differed, or the version did not parse, so the
        // message then shows an empty client version.
        if(!CheckClientCompatibility(out clientVersion))
        {
          string message = String.Format("Client ({0} {1}) is not compatible to server {2} {3}.", 
            clientAppId, clientVersion, _serverProductName, _serverProductVersion);
          throw new ClientVersionConflictException(message, _serverProductVersion);
        }

        // The chosen type must have a public constructor taking exactly one IdentityInformation.
        // If it has none, GetConstructor returns null, the Invoke call throws, and the outer catch
        // turns that into a fault.
        IdentityInformation identityInformation = new IdentityInformation(name, clientAppId, clientDomainId, endpointProperty.Address, endpointProperty.Port);
        RiaService = (IRiaService) riaServiceType.GetConstructor(new Type[] { typeof(IdentityInformation) }).Invoke(new object[] { identityInformation });
        try
        {
          // The ".appId" AppDomain data slot is preferred, with the setup ApplicationName as the
          // fallback; both may be null.
          string currentAppId = AppDomain.CurrentDomain.GetData(".appId") as string ?? 
            AppDomain.CurrentDomain.SetupInformation.ApplicationName;

          // Logs only when no current app id is known or when it differs from the client's AppId,
          // ignoring case. For example, current "AppA" with client "appa" is skipped, while client
          // "AppB" is logged.
          if(string.IsNullOrEmpty(currentAppId) ||
            (identityInformation != null && !currentAppId.Equals(identityInformation.AppId, StringComparison.InvariantCultureIgnoreCase)))
          {
            _logger.InfoFormat("Client Connected: {0}", identityInformation.ToString(ObfuscateUserInfoInLog()));
          }
        }
        catch(Exception)
        {
          throw;
        }
      }
      catch(Exception exception)
      {
        // Every constructor failure, the version conflict included, is logged when enabled and
        // rethrown as the fault that FaultExceptionConverter builds from it.
        LogException(exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    #region Properties

    /// <summary>
    /// Set once in the constructor, which throws otherwise, so it is non-null whenever an operation
    /// method runs.
    /// </summary>
    private IRiaService RiaService { get; set; }

    #endregion


    /// <summary>
    /// This overload discards the parsed client version.
    /// </summary>
    private static bool CheckClientCompatibility()
    {
      Version clientVersion;
      return CheckClientCompatibility(out clientVersion);
    }

    private static bool CheckClientCompatibility(out Version clientVersion)
    {
      clientVersion = null;
      int headerIndex = OperationContext.Current.IncomingMessageHeaders.FindHeader("ClientVersion", "Ixtevo.RiaFramework.RiaWebServiceClient");
      int productNameIndex = OperationContext.Current.IncomingMessageHeaders.FindHeader("ClientProductName", "Ixtevo.RiaFramework.RiaWebServiceClient");
      if(headerIndex < 0 || productNameIndex < 0)
        return false;

      XmlReader productNameReader = OperationContext.Current.IncomingMessageHeaders.GetReaderAtHeader(productNameIndex);
      // The name is checked before the version is read, so a wrong product leaves clientVersion
      // null.
      if(productNameReader.ReadElementContentAsString() != _serverProductName)
        return false;

      XmlReader headerReader = OperationContext.Current.IncomingMessageHeaders.GetReaderAtHeader(headerIndex);
      if(!Version.TryParse(headerReader.ReadElementContentAsString(), out clientVersion) ||
          clientVersion != _serverProductVersion)
        return false;

      return true;
    }

    /// <summary>
    /// Sets the name and version that the constructor checks clients against. A later call replaces
    /// them for instances created afterwards.
    /// </summary>
    public static void Init(string serverProductName, Version serverProductVersion)
    {
      // Invalid arguments throw before either field changes.
      if(serverProductVersion == null)
        throw new ArgumentNullException("serverProductVersion");
      if(String.IsNullOrEmpty(serverProductName))
        throw new ArgumentException("serverProductName must not be null or empty.");

      _serverProductVersion = serverProductVersion;
      _serverProductName = serverProductName;
    }

    #region IRiaDomainModelGatewayService

    public ComponentRegistries QueryServerComponents()
    {
      try
      {
        return RiaService.QueryServerComponents();
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method Init. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    /// <summary>
    /// This method has no try block, so an exception propagates as raised, without logging or
    /// conversion.
    /// </summary>
    public bool CheckForService()
    {
      return RiaService.CheckForService();
    }

    public ConversationData StartConversation(SessionInfo sessionInfo, ConversationMode conversationMode)
    {
      try
      {
        // Priority is raised before forwarding, as in the constructor.
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
        return RiaService.StartConversation(sessionInfo, conversationMode);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method StartConversation. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public void CommitConversation(SessionInfo sessionInfo, ConversationData conversationData, out IList<EntityId> modifiedEntities)
    {
      try
      {
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
        RiaService.CommitConversation(sessionInfo, conversationData, out modifiedEntities);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method CommitConversation. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    /// <summary>
    /// Failures are converted to a fault but not logged.
    /// </summary>
    public void RollbackConversation(SessionInfo sessionInfo, ConversationData conversationData)
    {
      try
      {
        RiaService.RollbackConversation(sessionInfo, conversationData);
      }
      catch(Exception exception)
      {
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public RiaConversationState CheckConversationState(SessionInfo sessionInfo, ConversationData conversationData, out Fault riaConversationFault)
    {
      try
      {
        Exception faultException;
        RiaConversationState conversationState = RiaService.CheckConversationState(sessionInfo, conversationData, out faultException);
        // A conversation problem reported by RiaService comes back as an out fault, not as a
        // thrown one. The fault is null when no exception was reported, so the caller gets the
        // state plus an optional fault.
        riaConversationFault = faultException == null ? null : FaultExceptionConverter.CreateFault(faultException);
        return conversationState;
      }
      catch(Exception exception)
      {
        // Only exceptions thrown by the call itself become a thrown fault, and they are not
        // logged.
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public IList<QueryRequestResult> QueryViewDatas(SessionInfo sessionInfo, ConversationData conversationData, IList<QueryRequest> queryRequests, bool refreshViews, out IList<ServerMessageInfo> serverMessages)
    {
      try
      {
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
        return RiaService.QueryViewDatas(sessionInfo, conversationData, queryRequests, refreshViews, out serverMessages);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method QueryViewDatas. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public IList<ViewData> UpdateAndQueryViewDatas(SessionInfo sessionInfo, ConversationData conversationData,
      IList<ViewData> viewDatasToUpdate, IList<QueryRequest> resultQueryRequests, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
    {
      try
      {
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
        // Forwards to UpdateViewDatasAndQueryResult; all three out lists come straight from the
        // service.
        return RiaService.UpdateViewDatasAndQueryResult(sessionInfo, conversationData, viewDatasToUpdate, resultQueryRequests, out modifiedEntities, out serverMessages, out qualityAssessmentInfos);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method UpdateAndQueryViewDatas. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public IList<ViewData> InitViewDatas(SessionInfo sessionInfo, ConversationData conversationData, IList<InitRequest> initRequests, out IList<ServerMessageInfo> serverMessages)
    {
      try
      {
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
        return RiaService.InitViewDatas(sessionInfo, conversationData, initRequests, out serverMessages);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method InitViewDatas. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public IList<ViewData> InsertViewDatasAndQueryResult(SessionInfo sessionInfo, ConversationData conversationData,
      IList<InsertRequest> insertRequests, out IList<ViewData> additionalSubTreeRequestResults, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
    {
      try
      {
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
        // Extra subtree results, modified entities, messages and assessments are all filled by the
        // service.
        return RiaService.InsertViewDatasAndQueryResult(sessionInfo, conversationData, insertRequests, out additionalSubTreeRequestResults, out modifiedEntities, out serverMessages, out qualityAssessmentInfos);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method InsertViewDatasAndQueryResult. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public void DeleteViewDatas(SessionInfo sessionInfo, ConversationData conversationData,
                               IList<ViewDataId> viewDataIdsToDelete, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
    {
      try
      {
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
        RiaService.DeleteViewDatas(sessionInfo, conversationData, viewDataIdsToDelete, out modifiedEntities, out serverMessages, out qualityAssessmentInfos);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method DeleteViewDatas. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public ViewData ExecuteOperation(SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId,
      string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, IEnumerable<string> filter,
      IList<SubTreeRequest> resultSubTreeRequests, out IList<ViewData> resultViewDataSubTrees, out IList<EntityId> modifiedEntities,
      out IList<ViewDataInstanceId> movedAndRemovedViewDataIds, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
    {
      try
      {
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
        // The service fills all five out lists; this method adds only the priority change and
        // fault conversion.
        return RiaService.ExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, filter, resultSubTreeRequests, out resultViewDataSubTrees, out modifiedEntities, out movedAndRemovedViewDataIds, out serverMessages, out qualityAssessmentInfos);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method ExecuteOperation. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public void BeginExecuteOperation(SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId,
      string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, 
      out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
    {
      try
      {
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
        // Unlike ExecuteOperation, only messages and assessments come back here, with no result
        // view data.
        RiaService.BeginExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, out serverMessages, out qualityAssessmentInfos);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method ExecuteOperation. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public ViewData ExecuteLogOnClientOperation(string modelServiceId, string operationId, ViewData inputViewData, 
      IEnumerable<string> filter, out SessionInfo sessionInfo, out IList<ServerMessageInfo> serverMessages)
    {
      try
      {
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
        // Takes no SessionInfo in, and the service's SessionInfo is returned through the out
        // parameter.
        return RiaService.ExecuteLogOnClientOperation(modelServiceId, operationId, inputViewData, filter, out sessionInfo, out serverMessages);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method ExecuteLogOnClientOperation. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public SessionInfo ReAuthenticate(SessionInfo sessionInfo)
    {
      try
      {
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
        // The refreshed SessionInfo from the service is returned as is.
        return RiaService.ReAuthenticate(sessionInfo);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method ReAuthenticate. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public void ExecuteLogOffClientOperation(SessionInfo sessionInfo, string modelServiceId, string operationId)
    {
      try
      {
        // The priority is left unchanged here.
        RiaService.ExecuteLogOffClientOperation(sessionInfo, modelServiceId, operationId);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method ExecuteLogOffClientOperation. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public void PutLargeData(SessionInfo sessionInfo, ConversationData conversationData, StreamIdentificator streamIdentificator, byte[] chunkToRead, ChunkSequenceKind chunkSequenceKind)
    {
      try
      {
        // Forwards one chunk with its sequence kind unchanged.
        RiaService.PutLargeData(sessionInfo, conversationData, streamIdentificator, chunkToRead, chunkSequenceKind);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method PutLargeData. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    public byte[] GetLargeData(SessionInfo sessionInfo, ConversationData conversationData,
      StreamIdentificator streamIdentificator, out ChunkSequenceKind chunkSequenceKind)
    {
      try
      {
        // Returns one chunk, with its ChunkSequenceKind as an out value.
        return RiaService.GetLargeData(sessionInfo, conversationData, streamIdentificator, out chunkSequenceKind);
      }
      catch(Exception exception)
      {
        LogException("Exception caught in method GetLargeData. Creating FaultException.", exception);
        throw FaultExceptionConverter.CreateFaultException(exception);
      }
    }

    #endregion

    #region Logging

    /// <summary>
    /// A single log4net logger for the type, shared by all instances and, through LogException, by
    /// RiaUserCredentialService.
    /// </summary>
    private static readonly ILog _logger = LogManager.GetLogger(typeof(RiaWebService));

    /// <summary>
    /// Uses the exception message as the log message.
    /// </summary>
    internal static void LogException(Exception exception)
    {
      LogException(exception.Message, exception);
    }

    internal static void LogException(string message, Exception exception)
    {
      // The LogServiceExceptions app setting is read once and cached. A missing key or a
      // non-boolean value makes GetValue throw, which counts as false and keeps logging off.
      if(!_logExceptions.HasValue)
      {
        try
        {
          AppSettingsReader settingsReader = new AppSettingsReader();
          _logExceptions = (bool) settingsReader.GetValue("LogServiceExceptions", typeof(bool));
        }
        catch
        {
          _logExceptions = false;
        }
      }

      // Written at Error level with the exception attached.
      if(_logExceptions.Value)
        _logger.Error(message, exception);
    }

    /// <summary>
    /// Null means the setting has not been read yet.
    /// </summary>
    private static bool? _logExceptions = null;

    private static bool ObfuscateUserInfoInLog()
    {
      // Same read-once pattern: a missing or invalid setting gives false.
      if(!_obfuscateUserInfoInLog.HasValue)
      {
        try
        {
          AppSettingsReader settingsReader = new AppSettingsReader();
          _obfuscateUserInfoInLog = (bool) settingsReader.GetValue("ObfuscateUserInfoInLog", typeof(bool));
        }
        catch
        {
          _obfuscateUserInfoInLog = false;
        }
      }
      return _obfuscateUserInfoInLog.Value;
    }

    /// <summary>
    /// Null means the setting has not been read yet.
    /// </summary>
    private static bool? _obfuscateUserInfoInLog = null;

    #endregion

    #region servers product version

    /// <summary>
    /// Written only by Init. A null version makes every constructor call fail, and the name must
    /// equal the client's ClientProductName.
    /// </summary>
    private static Version _serverProductVersion = null;
    private static string _serverProductName = null;

    #endregion
  }
}
