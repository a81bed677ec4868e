namespace Ixtevo.RiaFramework.RiaWebServiceClient.RiaWebServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ixtevo.de/RiaWebService", ConfigurationName="RiaWebServiceReference.IRiaWebService")]
    internal interface IRiaWebService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryServerComponents", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/QueryServerComponentsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryServerComponentsGeneralFaultF" +
            "ault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryServerComponentsLicenseFaultF" +
            "ault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryServerComponentsAuthentica" +
            "tionFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryServerComponentsInsuffici" +
            "entAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryServerComponentsDatabas" +
            "eVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryServerComponentsClientVe" +
            "rsionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryServerComponentsAggregateFaultFa" +
            "ult", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        Ixtevo.RiaFramework.RiaViewData.ComponentRegistries QueryServerComponents();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryServerComponents", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/QueryServerComponentsResponse")]
        System.IAsyncResult BeginQueryServerComponents(System.AsyncCallback callback, object asyncState);
        
        Ixtevo.RiaFramework.RiaViewData.ComponentRegistries EndQueryServerComponents(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckForService", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/CheckForServiceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckForServiceGeneralFaultFaul" +
            "t", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckForServiceLicenseFaultFaul" +
            "t", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckForServiceAuthenticationF" +
            "aultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckForServiceInsufficientA" +
            "ccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckForServiceDatabaseVersionCo" +
            "nflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckForServiceClientVersionC" +
            "onflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckForServiceAggregateFaultFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        bool CheckForService();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckForService", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/CheckForServiceResponse")]
        System.IAsyncResult BeginCheckForService(System.AsyncCallback callback, object asyncState);
        
        bool EndCheckForService(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/StartConversation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/StartConversationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/StartConversationGeneralFaultFa" +
            "ult", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/StartConversationLicenseFa" +
            "ultFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/StartConversationAuthentic" +
            "ationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/StartConversationInsufficie" +
            "ntAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/StartConversationDatabase" +
            "VersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/StartConversationClientVers" +
            "ionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/StartConversationAggregateFaultFaul" +
            "t", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData StartConversation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationMode conversationMode);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/StartConversation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/StartConversationResponse")]
        System.IAsyncResult BeginStartConversation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationMode conversationMode, System.AsyncCallback callback, object asyncState);
        
        Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData EndStartConversation(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversationGeneralF" +
            "aultFault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversationMultiUserFa" +
            "ultFault", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversationSemant" +
            "icFaultFault", Name="SemanticFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversationValidat" +
            "ionFaultFault", Name="ValidationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversationLicense" +
            "FaultFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversationAuthenti" +
            "cationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversationInsuffic" +
            "ientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversationDatabas" +
            "eVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversationClientVe" +
            "rsionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversationAggregateFaul" +
            "tFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [return: System.ServiceModel.MessageParameter(Name="modifiedEntities")]
        Ixtevo.RiaFramework.RiaViewData.EntityId[] CommitConversation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/CommitConversationResponse")]
        System.IAsyncResult BeginCommitConversation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, System.AsyncCallback callback, object asyncState);
        
        [return: System.ServiceModel.MessageParameter(Name="modifiedEntities")]
        Ixtevo.RiaFramework.RiaViewData.EntityId[] EndCommitConversation(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/RollbackConversation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/RollbackConversationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/RollbackConversationGene" +
            "ralFaultFault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/RollbackConversationLicens" +
            "eFaultFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/RollbackConversationAuthen" +
            "ticationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/RollbackConversationInsufficien" +
            "tAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/RollbackConversationDatabase" +
            "VersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/RollbackConversationClientVers" +
            "ionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/RollbackConversationAggregateFaul" +
            "tFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        void RollbackConversation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/RollbackConversation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/RollbackConversationResponse")]
        System.IAsyncResult BeginRollbackConversation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, System.AsyncCallback callback, object asyncState);
        
        void EndRollbackConversation(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckConversationState", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/CheckConversationStateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckConversationStateGen" +
            "eralFaultFault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckConversationStateLice" +
            "nseFaultFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckConversationState" +
            "AuthenticationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckConversa" +
            "tionStateInsufficientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckConversationS" +
            "tateDatabaseVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckConversationSt" +
            "ateClientVersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckConversationStateAggre" +
            "gateFaultFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LoginFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SystemChangedFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault))]
        Ixtevo.RiaFramework.RiaServiceInterface.RiaConversationState CheckConversationState(out Ixtevo.RiaFramework.RiaServiceFaults.Fault riaConversationFault, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/CheckConversationState", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/CheckConversationStateResponse")]
        System.IAsyncResult BeginCheckConversationState(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, System.AsyncCallback callback, object asyncState);
        
        Ixtevo.RiaFramework.RiaServiceInterface.RiaConversationState EndCheckConversationState(out Ixtevo.RiaFramework.RiaServiceFaults.Fault riaConversationFault, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryViewDatas", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/QueryViewDatasResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryViewDatasGeneralF" +
            "aultFault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryViewDatasMultiUserF" +
            "aultFault", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryViewDatasLicenseFaul" +
            "tFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryViewDatasAuthenti" +
            "cationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryViewDatas" +
            "InsufficientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryViewDatasDataba" +
            "seVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryViewDatasClient" +
            "VersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryViewDatasAggregateFaultF" +
            "ault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        Ixtevo.RiaFramework.RiaServiceInterface.QueryRequestResult[] QueryViewDatas(out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] queryRequests, bool refreshViews);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/QueryViewDatas", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/QueryViewDatasResponse")]
        System.IAsyncResult BeginQueryViewDatas(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] queryRequests, bool refreshViews, System.AsyncCallback callback, object asyncState);
        
        Ixtevo.RiaFramework.RiaServiceInterface.QueryRequestResult[] EndQueryViewDatas(out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryViewDatas", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryViewDatasResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryViewDatasGen" +
            "eralFaultFault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryViewDatasMul" +
            "tiUserFaultFault", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryViewDatasSem" +
            "anticFaultFault", Name="SemanticFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryViewDatasVal" +
            "idationFaultFault", Name="ValidationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryViewDatasLic" +
            "enseFaultFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryViewDatasAut" +
            "henticationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQuery" +
            "ViewDatasInsufficientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryVie" +
            "wDatasDatabaseVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryVie" +
            "wDatasClientVersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryViewDatasAgg" +
            "regateFaultFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        Ixtevo.RiaFramework.RiaViewData.ViewData[] UpdateAndQueryViewDatas(out Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaViewData.ViewData[] viewDatasToUpdate, Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] resultQueryRequests);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryViewDatas", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/UpdateAndQueryViewDatasResponse")]
        System.IAsyncResult BeginUpdateAndQueryViewDatas(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaViewData.ViewData[] viewDatasToUpdate, Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] resultQueryRequests, System.AsyncCallback callback, object asyncState);
        
        Ixtevo.RiaFramework.RiaViewData.ViewData[] EndUpdateAndQueryViewDatas(out Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/InitViewDatas", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/InitViewDatasResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InitViewDatasGeneralFaultFaul" +
            "t", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InitViewDatasMultiUserFaultFaul" +
            "t", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InitViewDatasLicenseFaultFaul" +
            "t", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InitViewDatasAuthenticationF" +
            "aultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InitViewDatasInsuffic" +
            "ientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InitViewDatasDatabase" +
            "VersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InitViewDatasClientV" +
            "ersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InitViewDatasAggregateFault" +
            "Fault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        Ixtevo.RiaFramework.RiaViewData.ViewData[] InitViewDatas(out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.InitRequest[] initRequests);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/InitViewDatas", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/InitViewDatasResponse")]
        System.IAsyncResult BeginInitViewDatas(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.InitRequest[] initRequests, System.AsyncCallback callback, object asyncState);
        
        Ixtevo.RiaFramework.RiaViewData.ViewData[] EndInitViewDatas(out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatasAndQueryResult", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatasAndQueryResultRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatasAndQueryResultGe" +
            "neralFaultFault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatasAndQueryResul" +
            "tMultiUserFaultFault", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatasAndQueryResu" +
            "ltSemanticFaultFault", Name="SemanticFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatasAndQueryRes" +
            "ultValidationFaultFault", Name="ValidationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatasAndQueryResul" +
            "tLicenseFaultFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatasAndQueryRe" +
            "sultAuthenticationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatas" +
            "AndQueryResultInsufficientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewData" +
            "sAndQueryResultDatabaseVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatas" +
            "AndQueryResultClientVersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatasAndQueryResu" +
            "ltAggregateFaultFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        Ixtevo.RiaFramework.RiaViewData.ViewData[] InsertViewDatasAndQueryResult(out Ixtevo.RiaFramework.RiaViewData.ViewData[] additionalSubTreeRequestResults, out Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.InsertRequest[] insertRequests);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatasAndQueryResult", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/InsertViewDatasAndQueryResultRespons" +
            "e")]
        System.IAsyncResult BeginInsertViewDatasAndQueryResult(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.InsertRequest[] insertRequests, System.AsyncCallback callback, object asyncState);
        
        Ixtevo.RiaFramework.RiaViewData.ViewData[] EndInsertViewDatasAndQueryResult(out Ixtevo.RiaFramework.RiaViewData.ViewData[] additionalSubTreeRequestResults, out Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatas", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatasResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatasGeneralFault" +
            "Fault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatasMultiUse" +
            "rFaultFault", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatasSemantic" +
            "FaultFault", Name="SemanticFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatasValidati" +
            "onFaultFault", Name="ValidationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatasLicenseF" +
            "aultFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatasAuthent" +
            "icationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewD" +
            "atasInsufficientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatas" +
            "DatabaseVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatas" +
            "ClientVersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatasAggregate" +
            "FaultFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [return: System.ServiceModel.MessageParameter(Name="modifiedEntities")]
        Ixtevo.RiaFramework.RiaViewData.EntityId[] DeleteViewDatas(out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaViewData.ViewDataId[] viewDataIdsToDelete);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatas", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/DeleteViewDatasResponse")]
        System.IAsyncResult BeginDeleteViewDatas(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaViewData.ViewDataId[] viewDataIdsToDelete, System.AsyncCallback callback, object asyncState);
        
        [return: System.ServiceModel.MessageParameter(Name="modifiedEntities")]
        Ixtevo.RiaFramework.RiaViewData.EntityId[] EndDeleteViewDatas(out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperationGeneralFaultFau" +
            "lt", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperationMultiUserFa" +
            "ultFault", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperationSemantic" +
            "FaultFault", Name="SemanticFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperationValidat" +
            "ionFaultFault", Name="ValidationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperationLicenseFa" +
            "ultFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperationAuthen" +
            "ticationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperati" +
            "onInsufficientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperation" +
            "DatabaseVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperation" +
            "ClientVersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperationAggrega" +
            "teFaultFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaViewData.RevisionEntityId))]
        Ixtevo.RiaFramework.RiaViewData.ViewData ExecuteOperation(out Ixtevo.RiaFramework.RiaViewData.ViewData[] resultViewDataSubTrees, out Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities, out Ixtevo.RiaFramework.RiaViewData.ViewDataInstanceId[] movedAndRemovedViewDataIds, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId, Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas, string[] filter, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest[] resultSubTreeRequests);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteOperationResponse")]
        System.IAsyncResult BeginExecuteOperation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId, Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas, string[] filter, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest[] resultSubTreeRequests, System.AsyncCallback callback, object asyncState);
        
        Ixtevo.RiaFramework.RiaViewData.ViewData EndExecuteOperation(out Ixtevo.RiaFramework.RiaViewData.ViewData[] resultViewDataSubTrees, out Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities, out Ixtevo.RiaFramework.RiaViewData.ViewDataInstanceId[] movedAndRemovedViewDataIds, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecuteOperation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecuteOperationRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecuteOperationGeneral" +
            "FaultFault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecuteOperationMulti" +
            "UserFaultFault", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecuteOperationSeman" +
            "ticFaultFault", Name="SemanticFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecuteOperationV" +
            "alidationFaultFault", Name="ValidationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecuteOperationLice" +
            "nseFaultFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecuteOperation" +
            "AuthenticationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecut" +
            "eOperationInsufficientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecute" +
            "OperationDatabaseVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecute" +
            "OperationClientVersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecuteOperationAggr" +
            "egateFaultFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaViewData.RevisionEntityId))]
        [return: System.ServiceModel.MessageParameter(Name="serverMessages")]
        Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] BeginExecuteOperation(out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId, Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecuteOperation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/BeginExecuteOperationRespon" +
            "se")]
        System.IAsyncResult BeginBeginExecuteOperation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId, Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas, System.AsyncCallback callback, object asyncState);
        
        [return: System.ServiceModel.MessageParameter(Name="serverMessages")]
        Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] EndBeginExecuteOperation(out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOperation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOperationRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOperation" +
            "GeneralFaultFault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOp" +
            "erationMultiUserFaultFault", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOpe" +
            "rationSemanticFaultFault", Name="SemanticFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOperat" +
            "ionValidationFaultFault", Name="ValidationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOperatio" +
            "nLicenseFaultFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClient" +
            "OperationAuthenticationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLo" +
            "gOnClientOperationInsufficientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOperationDatabaseVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOperationClientVersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LoginFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOperationLoginFaultFault", Name="LoginFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOperat" +
            "ionAggregateFaultFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaViewData.RevisionEntityId))]
        Ixtevo.RiaFramework.RiaViewData.ViewData ExecuteLogOnClientOperation(out Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewData inputViewData, string[] filter);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOperation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOnClientOperationRe" +
            "sponse")]
        System.IAsyncResult BeginExecuteLogOnClientOperation(string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewData inputViewData, string[] filter, System.AsyncCallback callback, object asyncState);
        
        Ixtevo.RiaFramework.RiaViewData.ViewData EndExecuteLogOnClientOperation(out Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticate", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticateGeneralFaultFault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticateMultiUserFaultFault", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticateSemanticFaultFa" +
            "ult", Name="SemanticFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticateValidationFaultFaul" +
            "t", Name="ValidationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticateLicenseFaultFaul" +
            "t", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticateAuthenticationFaul" +
            "tFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticateInsufficie" +
            "ntAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticateDatabaseVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticateClientVersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticateAggregateFaultFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        Ixtevo.RiaFramework.RiaViewData.SessionInfo ReAuthenticate(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticate", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/ReAuthenticateResponse")]
        System.IAsyncResult BeginReAuthenticate(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, System.AsyncCallback callback, object asyncState);
        
        Ixtevo.RiaFramework.RiaViewData.SessionInfo EndReAuthenticate(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOperation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOperatio" +
            "nResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOperat" +
            "ionGeneralFaultFault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOpera" +
            "tionMultiUserFaultFault", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOperati" +
            "onSemanticFaultFault", Name="SemanticFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOpera" +
            "tionValidationFaultFault", Name="ValidationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOperationLice" +
            "nseFaultFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOpera" +
            "tionAuthenticationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOff" +
            "ClientOperationInsufficientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOperationDatabaseVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOperationClientVersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOperat" +
            "ionAggregateFaultFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        void ExecuteLogOffClientOperation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, string modelServiceId, string operationId);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOperation", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/ExecuteLogOffClientOperatio" +
            "nResponse")]
        System.IAsyncResult BeginExecuteLogOffClientOperation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, string modelServiceId, string operationId, System.AsyncCallback callback, object asyncState);
        
        void EndExecuteLogOffClientOperation(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeData", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeDataGeneralFault" +
            "Fault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeDataMultiUser" +
            "FaultFault", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeDataSemanticFaul" +
            "tFault", Name="SemanticFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeDataValidationF" +
            "aultFault", Name="ValidationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeDataLicenseFau" +
            "ltFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeDataAuthent" +
            "icationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeData" +
            "InsufficientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeDataDatabaseVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeDataClientVersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeDataAggregateFaultFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceInterface.SqlFileStreamIdentificator))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceInterface.FileStreamIdentificator))]
        void PutLargeData(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator, byte[] chunkToRead, Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeData", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/PutLargeDataResponse")]
        System.IAsyncResult BeginPutLargeData(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator, byte[] chunkToRead, Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind, System.AsyncCallback callback, object asyncState);
        
        void EndPutLargeData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeData", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.GeneralFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeDataGeneralFaultF" +
            "ault", Name="GeneralFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.MultiUserFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeDataMultiUserFa" +
            "ultFault", Name="MultiUserFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.SemanticFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeDataSemanticF" +
            "aultFault", Name="SemanticFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ValidationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeDataValidation" +
            "FaultFault", Name="ValidationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.LicenseFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeDataLicenseFa" +
            "ultFault", Name="LicenseFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AuthenticationFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeDataAuthen" +
            "ticationFaultFault", Name="AuthenticationFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.InsufficientAccessRightsFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeD" +
            "ataInsufficientAccessRightsFaultFault", Name="InsufficientAccessRightsFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.DatabaseVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeDataDatabaseVersionConflictFaultFault", Name="DatabaseVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.ClientVersionConflictFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeDataClientVersionConflictFaultFault", Name="ClientVersionConflictFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Ixtevo.RiaFramework.RiaServiceFaults.AggregateFault), Action="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeDataAggregateFaultFault", Name="AggregateFault", Namespace="http://ixtevo.de/RiaServiceFaults")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceInterface.SqlFileStreamIdentificator))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ixtevo.RiaFramework.RiaServiceInterface.FileStreamIdentificator))]
        byte[] GetLargeData(out Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeData", ReplyAction="http://ixtevo.de/RiaWebService/IRiaWebService/GetLargeDataResponse")]
        System.IAsyncResult BeginGetLargeData(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator, System.AsyncCallback callback, object asyncState);
        
        byte[] EndGetLargeData(out Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind, System.IAsyncResult result);
    }
}
