#pragma warning disable 1591

namespace Ixtevo.RiaFramework.RiaWebServiceClient.RiaWebServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class RiaWebServiceClient : System.ServiceModel.ClientBase<IRiaWebService>, IRiaWebService {
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginQueryServerComponentsDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndQueryServerComponentsDelegate;
        
        private System.Threading.SendOrPostCallback onQueryServerComponentsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginCheckForServiceDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndCheckForServiceDelegate;
        
        private System.Threading.SendOrPostCallback onCheckForServiceCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginStartConversationDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndStartConversationDelegate;
        
        private System.Threading.SendOrPostCallback onStartConversationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginCommitConversationDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndCommitConversationDelegate;
        
        private System.Threading.SendOrPostCallback onCommitConversationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginRollbackConversationDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndRollbackConversationDelegate;
        
        private System.Threading.SendOrPostCallback onRollbackConversationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginCheckConversationStateDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndCheckConversationStateDelegate;
        
        private System.Threading.SendOrPostCallback onCheckConversationStateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginQueryViewDatasDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndQueryViewDatasDelegate;
        
        private System.Threading.SendOrPostCallback onQueryViewDatasCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginUpdateAndQueryViewDatasDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndUpdateAndQueryViewDatasDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateAndQueryViewDatasCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginInitViewDatasDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndInitViewDatasDelegate;
        
        private System.Threading.SendOrPostCallback onInitViewDatasCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginInsertViewDatasAndQueryResultDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndInsertViewDatasAndQueryResultDelegate;
        
        private System.Threading.SendOrPostCallback onInsertViewDatasAndQueryResultCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginDeleteViewDatasDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndDeleteViewDatasDelegate;
        
        private System.Threading.SendOrPostCallback onDeleteViewDatasCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginExecuteOperationDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndExecuteOperationDelegate;
        
        private System.Threading.SendOrPostCallback onExecuteOperationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginBeginExecuteOperationDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndBeginExecuteOperationDelegate;
        
        private System.Threading.SendOrPostCallback onBeginExecuteOperationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginExecuteLogOnClientOperationDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndExecuteLogOnClientOperationDelegate;
        
        private System.Threading.SendOrPostCallback onExecuteLogOnClientOperationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginReAuthenticateDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndReAuthenticateDelegate;
        
        private System.Threading.SendOrPostCallback onReAuthenticateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginExecuteLogOffClientOperationDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndExecuteLogOffClientOperationDelegate;
        
        private System.Threading.SendOrPostCallback onExecuteLogOffClientOperationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginPutLargeDataDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndPutLargeDataDelegate;
        
        private System.Threading.SendOrPostCallback onPutLargeDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate onBeginGetLargeDataDelegate;
        
        private System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate onEndGetLargeDataDelegate;
        
        private System.Threading.SendOrPostCallback onGetLargeDataCompletedDelegate;
        
        public RiaWebServiceClient() {
        }
        
        public RiaWebServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RiaWebServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RiaWebServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RiaWebServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public event System.EventHandler<QueryServerComponentsCompletedEventArgs> QueryServerComponentsCompleted;
        
        public event System.EventHandler<CheckForServiceCompletedEventArgs> CheckForServiceCompleted;
        
        public event System.EventHandler<StartConversationCompletedEventArgs> StartConversationCompleted;
        
        public event System.EventHandler<CommitConversationCompletedEventArgs> CommitConversationCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> RollbackConversationCompleted;
        
        public event System.EventHandler<CheckConversationStateCompletedEventArgs> CheckConversationStateCompleted;
        
        public event System.EventHandler<QueryViewDatasCompletedEventArgs> QueryViewDatasCompleted;
        
        public event System.EventHandler<UpdateAndQueryViewDatasCompletedEventArgs> UpdateAndQueryViewDatasCompleted;
        
        public event System.EventHandler<InitViewDatasCompletedEventArgs> InitViewDatasCompleted;
        
        public event System.EventHandler<InsertViewDatasAndQueryResultCompletedEventArgs> InsertViewDatasAndQueryResultCompleted;
        
        public event System.EventHandler<DeleteViewDatasCompletedEventArgs> DeleteViewDatasCompleted;
        
        public event System.EventHandler<ExecuteOperationCompletedEventArgs> ExecuteOperationCompleted;
        
        public event System.EventHandler<BeginExecuteOperationCompletedEventArgs> BeginExecuteOperationCompleted;
        
        public event System.EventHandler<ExecuteLogOnClientOperationCompletedEventArgs> ExecuteLogOnClientOperationCompleted;
        
        public event System.EventHandler<ReAuthenticateCompletedEventArgs> ReAuthenticateCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ExecuteLogOffClientOperationCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> PutLargeDataCompleted;
        
        public event System.EventHandler<GetLargeDataCompletedEventArgs> GetLargeDataCompleted;
        
        public Ixtevo.RiaFramework.RiaViewData.ComponentRegistries QueryServerComponents() {
            return base.Channel.QueryServerComponents();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginQueryServerComponents(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginQueryServerComponents(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaViewData.ComponentRegistries EndQueryServerComponents(System.IAsyncResult result) {
            return base.Channel.EndQueryServerComponents(result);
        }
        
        private System.IAsyncResult OnBeginQueryServerComponents(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginQueryServerComponents(callback, asyncState);
        }
        
        private object[] OnEndQueryServerComponents(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaViewData.ComponentRegistries retVal = this.EndQueryServerComponents(result);
            return new object[] {
                    retVal};
        }
        
        private void OnQueryServerComponentsCompleted(object state) {
            if ((this.QueryServerComponentsCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.QueryServerComponentsCompleted(this, new QueryServerComponentsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void QueryServerComponentsAsync() {
            this.QueryServerComponentsAsync(null);
        }
        
        public void QueryServerComponentsAsync(object userState) {
            if ((this.onBeginQueryServerComponentsDelegate == null)) {
                this.onBeginQueryServerComponentsDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginQueryServerComponents);
            }
            if ((this.onEndQueryServerComponentsDelegate == null)) {
                this.onEndQueryServerComponentsDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndQueryServerComponents);
            }
            if ((this.onQueryServerComponentsCompletedDelegate == null)) {
                this.onQueryServerComponentsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnQueryServerComponentsCompleted);
            }
            base.InvokeAsync(this.onBeginQueryServerComponentsDelegate, null, this.onEndQueryServerComponentsDelegate, this.onQueryServerComponentsCompletedDelegate, userState);
        }
        
        public bool CheckForService() {
            return base.Channel.CheckForService();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginCheckForService(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckForService(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndCheckForService(System.IAsyncResult result) {
            return base.Channel.EndCheckForService(result);
        }
        
        private System.IAsyncResult OnBeginCheckForService(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginCheckForService(callback, asyncState);
        }
        
        private object[] OnEndCheckForService(System.IAsyncResult result) {
            bool retVal = this.EndCheckForService(result);
            return new object[] {
                    retVal};
        }
        
        private void OnCheckForServiceCompleted(object state) {
            if ((this.CheckForServiceCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.CheckForServiceCompleted(this, new CheckForServiceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CheckForServiceAsync() {
            this.CheckForServiceAsync(null);
        }
        
        public void CheckForServiceAsync(object userState) {
            if ((this.onBeginCheckForServiceDelegate == null)) {
                this.onBeginCheckForServiceDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginCheckForService);
            }
            if ((this.onEndCheckForServiceDelegate == null)) {
                this.onEndCheckForServiceDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndCheckForService);
            }
            if ((this.onCheckForServiceCompletedDelegate == null)) {
                this.onCheckForServiceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCheckForServiceCompleted);
            }
            base.InvokeAsync(this.onBeginCheckForServiceDelegate, null, this.onEndCheckForServiceDelegate, this.onCheckForServiceCompletedDelegate, userState);
        }
        
        public Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData StartConversation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationMode conversationMode) {
            return base.Channel.StartConversation(sessionInfo, conversationMode);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginStartConversation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationMode conversationMode, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginStartConversation(sessionInfo, conversationMode, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData EndStartConversation(System.IAsyncResult result) {
            return base.Channel.EndStartConversation(result);
        }
        
        private System.IAsyncResult OnBeginStartConversation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationMode conversationMode = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationMode)(inValues[1]));
            return this.BeginStartConversation(sessionInfo, conversationMode, callback, asyncState);
        }
        
        private object[] OnEndStartConversation(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData retVal = this.EndStartConversation(result);
            return new object[] {
                    retVal};
        }
        
        private void OnStartConversationCompleted(object state) {
            if ((this.StartConversationCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.StartConversationCompleted(this, new StartConversationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void StartConversationAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationMode conversationMode) {
            this.StartConversationAsync(sessionInfo, conversationMode, null);
        }
        
        public void StartConversationAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationMode conversationMode, object userState) {
            if ((this.onBeginStartConversationDelegate == null)) {
                this.onBeginStartConversationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginStartConversation);
            }
            if ((this.onEndStartConversationDelegate == null)) {
                this.onEndStartConversationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndStartConversation);
            }
            if ((this.onStartConversationCompletedDelegate == null)) {
                this.onStartConversationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnStartConversationCompleted);
            }
            base.InvokeAsync(this.onBeginStartConversationDelegate, new object[] {
                        sessionInfo,
                        conversationMode}, this.onEndStartConversationDelegate, this.onStartConversationCompletedDelegate, userState);
        }
        
        public Ixtevo.RiaFramework.RiaViewData.EntityId[] CommitConversation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData) {
            return base.Channel.CommitConversation(sessionInfo, conversationData);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginCommitConversation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCommitConversation(sessionInfo, conversationData, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaViewData.EntityId[] EndCommitConversation(System.IAsyncResult result) {
            return base.Channel.EndCommitConversation(result);
        }
        
        private System.IAsyncResult OnBeginCommitConversation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(inValues[1]));
            return this.BeginCommitConversation(sessionInfo, conversationData, callback, asyncState);
        }
        
        private object[] OnEndCommitConversation(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaViewData.EntityId[] retVal = this.EndCommitConversation(result);
            return new object[] {
                    retVal};
        }
        
        private void OnCommitConversationCompleted(object state) {
            if ((this.CommitConversationCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.CommitConversationCompleted(this, new CommitConversationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CommitConversationAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData) {
            this.CommitConversationAsync(sessionInfo, conversationData, null);
        }
        
        public void CommitConversationAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, object userState) {
            if ((this.onBeginCommitConversationDelegate == null)) {
                this.onBeginCommitConversationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginCommitConversation);
            }
            if ((this.onEndCommitConversationDelegate == null)) {
                this.onEndCommitConversationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndCommitConversation);
            }
            if ((this.onCommitConversationCompletedDelegate == null)) {
                this.onCommitConversationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCommitConversationCompleted);
            }
            base.InvokeAsync(this.onBeginCommitConversationDelegate, new object[] {
                        sessionInfo,
                        conversationData}, this.onEndCommitConversationDelegate, this.onCommitConversationCompletedDelegate, userState);
        }
        
        public void RollbackConversation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData) {
            base.Channel.RollbackConversation(sessionInfo, conversationData);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginRollbackConversation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRollbackConversation(sessionInfo, conversationData, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndRollbackConversation(System.IAsyncResult result) {
            base.Channel.EndRollbackConversation(result);
        }
        
        private System.IAsyncResult OnBeginRollbackConversation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(inValues[1]));
            return this.BeginRollbackConversation(sessionInfo, conversationData, callback, asyncState);
        }
        
        private object[] OnEndRollbackConversation(System.IAsyncResult result) {
            this.EndRollbackConversation(result);
            return null;
        }
        
        private void OnRollbackConversationCompleted(object state) {
            if ((this.RollbackConversationCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.RollbackConversationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RollbackConversationAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData) {
            this.RollbackConversationAsync(sessionInfo, conversationData, null);
        }
        
        public void RollbackConversationAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, object userState) {
            if ((this.onBeginRollbackConversationDelegate == null)) {
                this.onBeginRollbackConversationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginRollbackConversation);
            }
            if ((this.onEndRollbackConversationDelegate == null)) {
                this.onEndRollbackConversationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndRollbackConversation);
            }
            if ((this.onRollbackConversationCompletedDelegate == null)) {
                this.onRollbackConversationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRollbackConversationCompleted);
            }
            base.InvokeAsync(this.onBeginRollbackConversationDelegate, new object[] {
                        sessionInfo,
                        conversationData}, this.onEndRollbackConversationDelegate, this.onRollbackConversationCompletedDelegate, userState);
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.RiaConversationState CheckConversationState(out Ixtevo.RiaFramework.RiaServiceFaults.Fault riaConversationFault, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData) {
            return base.Channel.CheckConversationState(out riaConversationFault, sessionInfo, conversationData);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginCheckConversationState(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckConversationState(sessionInfo, conversationData, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaServiceInterface.RiaConversationState EndCheckConversationState(out Ixtevo.RiaFramework.RiaServiceFaults.Fault riaConversationFault, System.IAsyncResult result) {
            return base.Channel.EndCheckConversationState(out riaConversationFault, result);
        }
        
        private System.IAsyncResult OnBeginCheckConversationState(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(inValues[1]));
            return this.BeginCheckConversationState(sessionInfo, conversationData, callback, asyncState);
        }
        
        private object[] OnEndCheckConversationState(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaServiceFaults.Fault riaConversationFault = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceFaults.Fault>();
            Ixtevo.RiaFramework.RiaServiceInterface.RiaConversationState retVal = this.EndCheckConversationState(out riaConversationFault, result);
            return new object[] {
                    riaConversationFault,
                    retVal};
        }
        
        private void OnCheckConversationStateCompleted(object state) {
            if ((this.CheckConversationStateCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.CheckConversationStateCompleted(this, new CheckConversationStateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CheckConversationStateAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData) {
            this.CheckConversationStateAsync(sessionInfo, conversationData, null);
        }
        
        public void CheckConversationStateAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, object userState) {
            if ((this.onBeginCheckConversationStateDelegate == null)) {
                this.onBeginCheckConversationStateDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginCheckConversationState);
            }
            if ((this.onEndCheckConversationStateDelegate == null)) {
                this.onEndCheckConversationStateDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndCheckConversationState);
            }
            if ((this.onCheckConversationStateCompletedDelegate == null)) {
                this.onCheckConversationStateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCheckConversationStateCompleted);
            }
            base.InvokeAsync(this.onBeginCheckConversationStateDelegate, new object[] {
                        sessionInfo,
                        conversationData}, this.onEndCheckConversationStateDelegate, this.onCheckConversationStateCompletedDelegate, userState);
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.QueryRequestResult[] QueryViewDatas(out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] queryRequests, bool refreshViews) {
            return base.Channel.QueryViewDatas(out serverMessages, sessionInfo, conversationData, queryRequests, refreshViews);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginQueryViewDatas(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] queryRequests, bool refreshViews, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginQueryViewDatas(sessionInfo, conversationData, queryRequests, refreshViews, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaServiceInterface.QueryRequestResult[] EndQueryViewDatas(out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, System.IAsyncResult result) {
            return base.Channel.EndQueryViewDatas(out serverMessages, result);
        }
        
        private System.IAsyncResult OnBeginQueryViewDatas(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(inValues[1]));
            Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] queryRequests = ((Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[])(inValues[2]));
            bool refreshViews = ((bool)(inValues[3]));
            return this.BeginQueryViewDatas(sessionInfo, conversationData, queryRequests, refreshViews, callback, asyncState);
        }
        
        private object[] OnEndQueryViewDatas(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[]>();
            Ixtevo.RiaFramework.RiaServiceInterface.QueryRequestResult[] retVal = this.EndQueryViewDatas(out serverMessages, result);
            return new object[] {
                    serverMessages,
                    retVal};
        }
        
        private void OnQueryViewDatasCompleted(object state) {
            if ((this.QueryViewDatasCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.QueryViewDatasCompleted(this, new QueryViewDatasCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void QueryViewDatasAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] queryRequests, bool refreshViews) {
            this.QueryViewDatasAsync(sessionInfo, conversationData, queryRequests, refreshViews, null);
        }
        
        public void QueryViewDatasAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] queryRequests, bool refreshViews, object userState) {
            if ((this.onBeginQueryViewDatasDelegate == null)) {
                this.onBeginQueryViewDatasDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginQueryViewDatas);
            }
            if ((this.onEndQueryViewDatasDelegate == null)) {
                this.onEndQueryViewDatasDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndQueryViewDatas);
            }
            if ((this.onQueryViewDatasCompletedDelegate == null)) {
                this.onQueryViewDatasCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnQueryViewDatasCompleted);
            }
            base.InvokeAsync(this.onBeginQueryViewDatasDelegate, new object[] {
                        sessionInfo,
                        conversationData,
                        queryRequests,
                        refreshViews}, this.onEndQueryViewDatasDelegate, this.onQueryViewDatasCompletedDelegate, userState);
        }
        
        public Ixtevo.RiaFramework.RiaViewData.ViewData[] UpdateAndQueryViewDatas(out Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaViewData.ViewData[] viewDatasToUpdate, Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] resultQueryRequests) {
            return base.Channel.UpdateAndQueryViewDatas(out modifiedEntities, out serverMessages, out qualityAssessmentInfos, sessionInfo, conversationData, viewDatasToUpdate, resultQueryRequests);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginUpdateAndQueryViewDatas(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaViewData.ViewData[] viewDatasToUpdate, Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] resultQueryRequests, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateAndQueryViewDatas(sessionInfo, conversationData, viewDatasToUpdate, resultQueryRequests, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaViewData.ViewData[] EndUpdateAndQueryViewDatas(out Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, System.IAsyncResult result) {
            return base.Channel.EndUpdateAndQueryViewDatas(out modifiedEntities, out serverMessages, out qualityAssessmentInfos, result);
        }
        
        private System.IAsyncResult OnBeginUpdateAndQueryViewDatas(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(inValues[1]));
            Ixtevo.RiaFramework.RiaViewData.ViewData[] viewDatasToUpdate = ((Ixtevo.RiaFramework.RiaViewData.ViewData[])(inValues[2]));
            Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] resultQueryRequests = ((Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[])(inValues[3]));
            return this.BeginUpdateAndQueryViewDatas(sessionInfo, conversationData, viewDatasToUpdate, resultQueryRequests, callback, asyncState);
        }
        
        private object[] OnEndUpdateAndQueryViewDatas(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaViewData.EntityId[]>();
            Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[]>();
            Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[]>();
            Ixtevo.RiaFramework.RiaViewData.ViewData[] retVal = this.EndUpdateAndQueryViewDatas(out modifiedEntities, out serverMessages, out qualityAssessmentInfos, result);
            return new object[] {
                    modifiedEntities,
                    serverMessages,
                    qualityAssessmentInfos,
                    retVal};
        }
        
        private void OnUpdateAndQueryViewDatasCompleted(object state) {
            if ((this.UpdateAndQueryViewDatasCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.UpdateAndQueryViewDatasCompleted(this, new UpdateAndQueryViewDatasCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateAndQueryViewDatasAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaViewData.ViewData[] viewDatasToUpdate, Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] resultQueryRequests) {
            this.UpdateAndQueryViewDatasAsync(sessionInfo, conversationData, viewDatasToUpdate, resultQueryRequests, null);
        }
        
        public void UpdateAndQueryViewDatasAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaViewData.ViewData[] viewDatasToUpdate, Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest[] resultQueryRequests, object userState) {
            if ((this.onBeginUpdateAndQueryViewDatasDelegate == null)) {
                this.onBeginUpdateAndQueryViewDatasDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginUpdateAndQueryViewDatas);
            }
            if ((this.onEndUpdateAndQueryViewDatasDelegate == null)) {
                this.onEndUpdateAndQueryViewDatasDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndUpdateAndQueryViewDatas);
            }
            if ((this.onUpdateAndQueryViewDatasCompletedDelegate == null)) {
                this.onUpdateAndQueryViewDatasCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateAndQueryViewDatasCompleted);
            }
            base.InvokeAsync(this.onBeginUpdateAndQueryViewDatasDelegate, new object[] {
                        sessionInfo,
                        conversationData,
                        viewDatasToUpdate,
                        resultQueryRequests}, this.onEndUpdateAndQueryViewDatasDelegate, this.onUpdateAndQueryViewDatasCompletedDelegate, userState);
        }
        
        public Ixtevo.RiaFramework.RiaViewData.ViewData[] InitViewDatas(out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.InitRequest[] initRequests) {
            return base.Channel.InitViewDatas(out serverMessages, sessionInfo, conversationData, initRequests);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginInitViewDatas(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.InitRequest[] initRequests, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginInitViewDatas(sessionInfo, conversationData, initRequests, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaViewData.ViewData[] EndInitViewDatas(out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, System.IAsyncResult result) {
            return base.Channel.EndInitViewDatas(out serverMessages, result);
        }
        
        private System.IAsyncResult OnBeginInitViewDatas(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(inValues[1]));
            Ixtevo.RiaFramework.RiaServiceInterface.InitRequest[] initRequests = ((Ixtevo.RiaFramework.RiaServiceInterface.InitRequest[])(inValues[2]));
            return this.BeginInitViewDatas(sessionInfo, conversationData, initRequests, callback, asyncState);
        }
        
        private object[] OnEndInitViewDatas(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[]>();
            Ixtevo.RiaFramework.RiaViewData.ViewData[] retVal = this.EndInitViewDatas(out serverMessages, result);
            return new object[] {
                    serverMessages,
                    retVal};
        }
        
        private void OnInitViewDatasCompleted(object state) {
            if ((this.InitViewDatasCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.InitViewDatasCompleted(this, new InitViewDatasCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void InitViewDatasAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.InitRequest[] initRequests) {
            this.InitViewDatasAsync(sessionInfo, conversationData, initRequests, null);
        }
        
        public void InitViewDatasAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.InitRequest[] initRequests, object userState) {
            if ((this.onBeginInitViewDatasDelegate == null)) {
                this.onBeginInitViewDatasDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginInitViewDatas);
            }
            if ((this.onEndInitViewDatasDelegate == null)) {
                this.onEndInitViewDatasDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndInitViewDatas);
            }
            if ((this.onInitViewDatasCompletedDelegate == null)) {
                this.onInitViewDatasCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInitViewDatasCompleted);
            }
            base.InvokeAsync(this.onBeginInitViewDatasDelegate, new object[] {
                        sessionInfo,
                        conversationData,
                        initRequests}, this.onEndInitViewDatasDelegate, this.onInitViewDatasCompletedDelegate, userState);
        }
        
        public Ixtevo.RiaFramework.RiaViewData.ViewData[] InsertViewDatasAndQueryResult(out Ixtevo.RiaFramework.RiaViewData.ViewData[] additionalSubTreeRequestResults, out Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.InsertRequest[] insertRequests) {
            return base.Channel.InsertViewDatasAndQueryResult(out additionalSubTreeRequestResults, out modifiedEntities, out serverMessages, out qualityAssessmentInfos, sessionInfo, conversationData, insertRequests);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginInsertViewDatasAndQueryResult(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.InsertRequest[] insertRequests, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginInsertViewDatasAndQueryResult(sessionInfo, conversationData, insertRequests, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaViewData.ViewData[] EndInsertViewDatasAndQueryResult(out Ixtevo.RiaFramework.RiaViewData.ViewData[] additionalSubTreeRequestResults, out Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, System.IAsyncResult result) {
            return base.Channel.EndInsertViewDatasAndQueryResult(out additionalSubTreeRequestResults, out modifiedEntities, out serverMessages, out qualityAssessmentInfos, result);
        }
        
        private System.IAsyncResult OnBeginInsertViewDatasAndQueryResult(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(inValues[1]));
            Ixtevo.RiaFramework.RiaServiceInterface.InsertRequest[] insertRequests = ((Ixtevo.RiaFramework.RiaServiceInterface.InsertRequest[])(inValues[2]));
            return this.BeginInsertViewDatasAndQueryResult(sessionInfo, conversationData, insertRequests, callback, asyncState);
        }
        
        private object[] OnEndInsertViewDatasAndQueryResult(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaViewData.ViewData[] additionalSubTreeRequestResults = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaViewData.ViewData[]>();
            Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaViewData.EntityId[]>();
            Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[]>();
            Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[]>();
            Ixtevo.RiaFramework.RiaViewData.ViewData[] retVal = this.EndInsertViewDatasAndQueryResult(out additionalSubTreeRequestResults, out modifiedEntities, out serverMessages, out qualityAssessmentInfos, result);
            return new object[] {
                    additionalSubTreeRequestResults,
                    modifiedEntities,
                    serverMessages,
                    qualityAssessmentInfos,
                    retVal};
        }
        
        private void OnInsertViewDatasAndQueryResultCompleted(object state) {
            if ((this.InsertViewDatasAndQueryResultCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.InsertViewDatasAndQueryResultCompleted(this, new InsertViewDatasAndQueryResultCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void InsertViewDatasAndQueryResultAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.InsertRequest[] insertRequests) {
            this.InsertViewDatasAndQueryResultAsync(sessionInfo, conversationData, insertRequests, null);
        }
        
        public void InsertViewDatasAndQueryResultAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.InsertRequest[] insertRequests, object userState) {
            if ((this.onBeginInsertViewDatasAndQueryResultDelegate == null)) {
                this.onBeginInsertViewDatasAndQueryResultDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginInsertViewDatasAndQueryResult);
            }
            if ((this.onEndInsertViewDatasAndQueryResultDelegate == null)) {
                this.onEndInsertViewDatasAndQueryResultDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndInsertViewDatasAndQueryResult);
            }
            if ((this.onInsertViewDatasAndQueryResultCompletedDelegate == null)) {
                this.onInsertViewDatasAndQueryResultCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInsertViewDatasAndQueryResultCompleted);
            }
            base.InvokeAsync(this.onBeginInsertViewDatasAndQueryResultDelegate, new object[] {
                        sessionInfo,
                        conversationData,
                        insertRequests}, this.onEndInsertViewDatasAndQueryResultDelegate, this.onInsertViewDatasAndQueryResultCompletedDelegate, userState);
        }
        
        public Ixtevo.RiaFramework.RiaViewData.EntityId[] DeleteViewDatas(out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaViewData.ViewDataId[] viewDataIdsToDelete) {
            return base.Channel.DeleteViewDatas(out serverMessages, out qualityAssessmentInfos, sessionInfo, conversationData, viewDataIdsToDelete);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginDeleteViewDatas(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaViewData.ViewDataId[] viewDataIdsToDelete, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteViewDatas(sessionInfo, conversationData, viewDataIdsToDelete, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaViewData.EntityId[] EndDeleteViewDatas(out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, System.IAsyncResult result) {
            return base.Channel.EndDeleteViewDatas(out serverMessages, out qualityAssessmentInfos, result);
        }
        
        private System.IAsyncResult OnBeginDeleteViewDatas(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(inValues[1]));
            Ixtevo.RiaFramework.RiaViewData.ViewDataId[] viewDataIdsToDelete = ((Ixtevo.RiaFramework.RiaViewData.ViewDataId[])(inValues[2]));
            return this.BeginDeleteViewDatas(sessionInfo, conversationData, viewDataIdsToDelete, callback, asyncState);
        }
        
        private object[] OnEndDeleteViewDatas(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[]>();
            Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[]>();
            Ixtevo.RiaFramework.RiaViewData.EntityId[] retVal = this.EndDeleteViewDatas(out serverMessages, out qualityAssessmentInfos, result);
            return new object[] {
                    serverMessages,
                    qualityAssessmentInfos,
                    retVal};
        }
        
        private void OnDeleteViewDatasCompleted(object state) {
            if ((this.DeleteViewDatasCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.DeleteViewDatasCompleted(this, new DeleteViewDatasCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DeleteViewDatasAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaViewData.ViewDataId[] viewDataIdsToDelete) {
            this.DeleteViewDatasAsync(sessionInfo, conversationData, viewDataIdsToDelete, null);
        }
        
        public void DeleteViewDatasAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaViewData.ViewDataId[] viewDataIdsToDelete, object userState) {
            if ((this.onBeginDeleteViewDatasDelegate == null)) {
                this.onBeginDeleteViewDatasDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginDeleteViewDatas);
            }
            if ((this.onEndDeleteViewDatasDelegate == null)) {
                this.onEndDeleteViewDatasDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndDeleteViewDatas);
            }
            if ((this.onDeleteViewDatasCompletedDelegate == null)) {
                this.onDeleteViewDatasCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDeleteViewDatasCompleted);
            }
            base.InvokeAsync(this.onBeginDeleteViewDatasDelegate, new object[] {
                        sessionInfo,
                        conversationData,
                        viewDataIdsToDelete}, this.onEndDeleteViewDatasDelegate, this.onDeleteViewDatasCompletedDelegate, userState);
        }
        
        public Ixtevo.RiaFramework.RiaViewData.ViewData ExecuteOperation(out Ixtevo.RiaFramework.RiaViewData.ViewData[] resultViewDataSubTrees, out Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities, out Ixtevo.RiaFramework.RiaViewData.ViewDataInstanceId[] movedAndRemovedViewDataIds, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId, Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas, string[] filter, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest[] resultSubTreeRequests) {
            return base.Channel.ExecuteOperation(out resultViewDataSubTrees, out modifiedEntities, out movedAndRemovedViewDataIds, out serverMessages, out qualityAssessmentInfos, sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, filter, resultSubTreeRequests);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginExecuteOperation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId, Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas, string[] filter, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest[] resultSubTreeRequests, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, filter, resultSubTreeRequests, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaViewData.ViewData EndExecuteOperation(out Ixtevo.RiaFramework.RiaViewData.ViewData[] resultViewDataSubTrees, out Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities, out Ixtevo.RiaFramework.RiaViewData.ViewDataInstanceId[] movedAndRemovedViewDataIds, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, System.IAsyncResult result) {
            return base.Channel.EndExecuteOperation(out resultViewDataSubTrees, out modifiedEntities, out movedAndRemovedViewDataIds, out serverMessages, out qualityAssessmentInfos, result);
        }
        
        private System.IAsyncResult OnBeginExecuteOperation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(inValues[1]));
            string modelServiceId = ((string)(inValues[2]));
            string operationId = ((string)(inValues[3]));
            Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId = ((Ixtevo.RiaFramework.RiaViewData.ViewDataId)(inValues[4]));
            Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas = ((Ixtevo.RiaFramework.RiaViewData.ViewData[])(inValues[5]));
            string[] filter = ((string[])(inValues[6]));
            Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest[] resultSubTreeRequests = ((Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest[])(inValues[7]));
            return this.BeginExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, filter, resultSubTreeRequests, callback, asyncState);
        }
        
        private object[] OnEndExecuteOperation(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaViewData.ViewData[] resultViewDataSubTrees = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaViewData.ViewData[]>();
            Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaViewData.EntityId[]>();
            Ixtevo.RiaFramework.RiaViewData.ViewDataInstanceId[] movedAndRemovedViewDataIds = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaViewData.ViewDataInstanceId[]>();
            Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[]>();
            Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[]>();
            Ixtevo.RiaFramework.RiaViewData.ViewData retVal = this.EndExecuteOperation(out resultViewDataSubTrees, out modifiedEntities, out movedAndRemovedViewDataIds, out serverMessages, out qualityAssessmentInfos, result);
            return new object[] {
                    resultViewDataSubTrees,
                    modifiedEntities,
                    movedAndRemovedViewDataIds,
                    serverMessages,
                    qualityAssessmentInfos,
                    retVal};
        }
        
        private void OnExecuteOperationCompleted(object state) {
            if ((this.ExecuteOperationCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.ExecuteOperationCompleted(this, new ExecuteOperationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ExecuteOperationAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId, Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas, string[] filter, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest[] resultSubTreeRequests) {
            this.ExecuteOperationAsync(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, filter, resultSubTreeRequests, null);
        }
        
        public void ExecuteOperationAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId, Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas, string[] filter, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest[] resultSubTreeRequests, object userState) {
            if ((this.onBeginExecuteOperationDelegate == null)) {
                this.onBeginExecuteOperationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginExecuteOperation);
            }
            if ((this.onEndExecuteOperationDelegate == null)) {
                this.onEndExecuteOperationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndExecuteOperation);
            }
            if ((this.onExecuteOperationCompletedDelegate == null)) {
                this.onExecuteOperationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnExecuteOperationCompleted);
            }
            base.InvokeAsync(this.onBeginExecuteOperationDelegate, new object[] {
                        sessionInfo,
                        conversationData,
                        modelServiceId,
                        operationId,
                        contextViewDataId,
                        inputViewDatas,
                        filter,
                        resultSubTreeRequests}, this.onEndExecuteOperationDelegate, this.onExecuteOperationCompletedDelegate, userState);
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] BeginExecuteOperation(out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId, Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas) {
            return base.Channel.BeginExecuteOperation(out qualityAssessmentInfos, sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginBeginExecuteOperation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId, Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginBeginExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] EndBeginExecuteOperation(out Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos, System.IAsyncResult result) {
            return base.Channel.EndBeginExecuteOperation(out qualityAssessmentInfos, result);
        }
        
        private System.IAsyncResult OnBeginBeginExecuteOperation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(inValues[1]));
            string modelServiceId = ((string)(inValues[2]));
            string operationId = ((string)(inValues[3]));
            Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId = ((Ixtevo.RiaFramework.RiaViewData.ViewDataId)(inValues[4]));
            Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas = ((Ixtevo.RiaFramework.RiaViewData.ViewData[])(inValues[5]));
            return this.BeginBeginExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, callback, asyncState);
        }
        
        private object[] OnEndBeginExecuteOperation(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[]>();
            Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] retVal = this.EndBeginExecuteOperation(out qualityAssessmentInfos, result);
            return new object[] {
                    qualityAssessmentInfos,
                    retVal};
        }
        
        private void OnBeginExecuteOperationCompleted(object state) {
            if ((this.BeginExecuteOperationCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.BeginExecuteOperationCompleted(this, new BeginExecuteOperationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void BeginExecuteOperationAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId, Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas) {
            this.BeginExecuteOperationAsync(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, null);
        }
        
        public void BeginExecuteOperationAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewDataId contextViewDataId, Ixtevo.RiaFramework.RiaViewData.ViewData[] inputViewDatas, object userState) {
            if ((this.onBeginBeginExecuteOperationDelegate == null)) {
                this.onBeginBeginExecuteOperationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginBeginExecuteOperation);
            }
            if ((this.onEndBeginExecuteOperationDelegate == null)) {
                this.onEndBeginExecuteOperationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndBeginExecuteOperation);
            }
            if ((this.onBeginExecuteOperationCompletedDelegate == null)) {
                this.onBeginExecuteOperationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnBeginExecuteOperationCompleted);
            }
            base.InvokeAsync(this.onBeginBeginExecuteOperationDelegate, new object[] {
                        sessionInfo,
                        conversationData,
                        modelServiceId,
                        operationId,
                        contextViewDataId,
                        inputViewDatas}, this.onEndBeginExecuteOperationDelegate, this.onBeginExecuteOperationCompletedDelegate, userState);
        }
        
        public Ixtevo.RiaFramework.RiaViewData.ViewData ExecuteLogOnClientOperation(out Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewData inputViewData, string[] filter) {
            return base.Channel.ExecuteLogOnClientOperation(out sessionInfo, out serverMessages, modelServiceId, operationId, inputViewData, filter);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginExecuteLogOnClientOperation(string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewData inputViewData, string[] filter, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginExecuteLogOnClientOperation(modelServiceId, operationId, inputViewData, filter, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaViewData.ViewData EndExecuteLogOnClientOperation(out Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, out Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages, System.IAsyncResult result) {
            return base.Channel.EndExecuteLogOnClientOperation(out sessionInfo, out serverMessages, result);
        }
        
        private System.IAsyncResult OnBeginExecuteLogOnClientOperation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string modelServiceId = ((string)(inValues[0]));
            string operationId = ((string)(inValues[1]));
            Ixtevo.RiaFramework.RiaViewData.ViewData inputViewData = ((Ixtevo.RiaFramework.RiaViewData.ViewData)(inValues[2]));
            string[] filter = ((string[])(inValues[3]));
            return this.BeginExecuteLogOnClientOperation(modelServiceId, operationId, inputViewData, filter, callback, asyncState);
        }
        
        private object[] OnEndExecuteLogOnClientOperation(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaViewData.SessionInfo>();
            Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[]>();
            Ixtevo.RiaFramework.RiaViewData.ViewData retVal = this.EndExecuteLogOnClientOperation(out sessionInfo, out serverMessages, result);
            return new object[] {
                    sessionInfo,
                    serverMessages,
                    retVal};
        }
        
        private void OnExecuteLogOnClientOperationCompleted(object state) {
            if ((this.ExecuteLogOnClientOperationCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.ExecuteLogOnClientOperationCompleted(this, new ExecuteLogOnClientOperationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ExecuteLogOnClientOperationAsync(string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewData inputViewData, string[] filter) {
            this.ExecuteLogOnClientOperationAsync(modelServiceId, operationId, inputViewData, filter, null);
        }
        
        public void ExecuteLogOnClientOperationAsync(string modelServiceId, string operationId, Ixtevo.RiaFramework.RiaViewData.ViewData inputViewData, string[] filter, object userState) {
            if ((this.onBeginExecuteLogOnClientOperationDelegate == null)) {
                this.onBeginExecuteLogOnClientOperationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginExecuteLogOnClientOperation);
            }
            if ((this.onEndExecuteLogOnClientOperationDelegate == null)) {
                this.onEndExecuteLogOnClientOperationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndExecuteLogOnClientOperation);
            }
            if ((this.onExecuteLogOnClientOperationCompletedDelegate == null)) {
                this.onExecuteLogOnClientOperationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnExecuteLogOnClientOperationCompleted);
            }
            base.InvokeAsync(this.onBeginExecuteLogOnClientOperationDelegate, new object[] {
                        modelServiceId,
                        operationId,
                        inputViewData,
                        filter}, this.onEndExecuteLogOnClientOperationDelegate, this.onExecuteLogOnClientOperationCompletedDelegate, userState);
        }
        
        public Ixtevo.RiaFramework.RiaViewData.SessionInfo ReAuthenticate(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo) {
            return base.Channel.ReAuthenticate(sessionInfo);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginReAuthenticate(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginReAuthenticate(sessionInfo, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Ixtevo.RiaFramework.RiaViewData.SessionInfo EndReAuthenticate(System.IAsyncResult result) {
            return base.Channel.EndReAuthenticate(result);
        }
        
        private System.IAsyncResult OnBeginReAuthenticate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            return this.BeginReAuthenticate(sessionInfo, callback, asyncState);
        }
        
        private object[] OnEndReAuthenticate(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo retVal = this.EndReAuthenticate(result);
            return new object[] {
                    retVal};
        }
        
        private void OnReAuthenticateCompleted(object state) {
            if ((this.ReAuthenticateCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.ReAuthenticateCompleted(this, new ReAuthenticateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ReAuthenticateAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo) {
            this.ReAuthenticateAsync(sessionInfo, null);
        }
        
        public void ReAuthenticateAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, object userState) {
            if ((this.onBeginReAuthenticateDelegate == null)) {
                this.onBeginReAuthenticateDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginReAuthenticate);
            }
            if ((this.onEndReAuthenticateDelegate == null)) {
                this.onEndReAuthenticateDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndReAuthenticate);
            }
            if ((this.onReAuthenticateCompletedDelegate == null)) {
                this.onReAuthenticateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnReAuthenticateCompleted);
            }
            base.InvokeAsync(this.onBeginReAuthenticateDelegate, new object[] {
                        sessionInfo}, this.onEndReAuthenticateDelegate, this.onReAuthenticateCompletedDelegate, userState);
        }
        
        public void ExecuteLogOffClientOperation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, string modelServiceId, string operationId) {
            base.Channel.ExecuteLogOffClientOperation(sessionInfo, modelServiceId, operationId);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginExecuteLogOffClientOperation(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, string modelServiceId, string operationId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginExecuteLogOffClientOperation(sessionInfo, modelServiceId, operationId, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndExecuteLogOffClientOperation(System.IAsyncResult result) {
            base.Channel.EndExecuteLogOffClientOperation(result);
        }
        
        private System.IAsyncResult OnBeginExecuteLogOffClientOperation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            string modelServiceId = ((string)(inValues[1]));
            string operationId = ((string)(inValues[2]));
            return this.BeginExecuteLogOffClientOperation(sessionInfo, modelServiceId, operationId, callback, asyncState);
        }
        
        private object[] OnEndExecuteLogOffClientOperation(System.IAsyncResult result) {
            this.EndExecuteLogOffClientOperation(result);
            return null;
        }
        
        private void OnExecuteLogOffClientOperationCompleted(object state) {
            if ((this.ExecuteLogOffClientOperationCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.ExecuteLogOffClientOperationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ExecuteLogOffClientOperationAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, string modelServiceId, string operationId) {
            this.ExecuteLogOffClientOperationAsync(sessionInfo, modelServiceId, operationId, null);
        }
        
        public void ExecuteLogOffClientOperationAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, string modelServiceId, string operationId, object userState) {
            if ((this.onBeginExecuteLogOffClientOperationDelegate == null)) {
                this.onBeginExecuteLogOffClientOperationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginExecuteLogOffClientOperation);
            }
            if ((this.onEndExecuteLogOffClientOperationDelegate == null)) {
                this.onEndExecuteLogOffClientOperationDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndExecuteLogOffClientOperation);
            }
            if ((this.onExecuteLogOffClientOperationCompletedDelegate == null)) {
                this.onExecuteLogOffClientOperationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnExecuteLogOffClientOperationCompleted);
            }
            base.InvokeAsync(this.onBeginExecuteLogOffClientOperationDelegate, new object[] {
                        sessionInfo,
                        modelServiceId,
                        operationId}, this.onEndExecuteLogOffClientOperationDelegate, this.onExecuteLogOffClientOperationCompletedDelegate, userState);
        }
        
        public void PutLargeData(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator, byte[] chunkToRead, Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind) {
            base.Channel.PutLargeData(sessionInfo, conversationData, streamIdentificator, chunkToRead, chunkSequenceKind);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginPutLargeData(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator, byte[] chunkToRead, Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPutLargeData(sessionInfo, conversationData, streamIdentificator, chunkToRead, chunkSequenceKind, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndPutLargeData(System.IAsyncResult result) {
            base.Channel.EndPutLargeData(result);
        }
        
        private System.IAsyncResult OnBeginPutLargeData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(inValues[1]));
            Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator = ((Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator)(inValues[2]));
            byte[] chunkToRead = ((byte[])(inValues[3]));
            Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind = ((Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind)(inValues[4]));
            return this.BeginPutLargeData(sessionInfo, conversationData, streamIdentificator, chunkToRead, chunkSequenceKind, callback, asyncState);
        }
        
        private object[] OnEndPutLargeData(System.IAsyncResult result) {
            this.EndPutLargeData(result);
            return null;
        }
        
        private void OnPutLargeDataCompleted(object state) {
            if ((this.PutLargeDataCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.PutLargeDataCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void PutLargeDataAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator, byte[] chunkToRead, Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind) {
            this.PutLargeDataAsync(sessionInfo, conversationData, streamIdentificator, chunkToRead, chunkSequenceKind, null);
        }
        
        public void PutLargeDataAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator, byte[] chunkToRead, Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind, object userState) {
            if ((this.onBeginPutLargeDataDelegate == null)) {
                this.onBeginPutLargeDataDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginPutLargeData);
            }
            if ((this.onEndPutLargeDataDelegate == null)) {
                this.onEndPutLargeDataDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndPutLargeData);
            }
            if ((this.onPutLargeDataCompletedDelegate == null)) {
                this.onPutLargeDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPutLargeDataCompleted);
            }
            base.InvokeAsync(this.onBeginPutLargeDataDelegate, new object[] {
                        sessionInfo,
                        conversationData,
                        streamIdentificator,
                        chunkToRead,
                        chunkSequenceKind}, this.onEndPutLargeDataDelegate, this.onPutLargeDataCompletedDelegate, userState);
        }
        
        public byte[] GetLargeData(out Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind, Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator) {
            return base.Channel.GetLargeData(out chunkSequenceKind, sessionInfo, conversationData, streamIdentificator);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetLargeData(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetLargeData(sessionInfo, conversationData, streamIdentificator, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public byte[] EndGetLargeData(out Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind, System.IAsyncResult result) {
            return base.Channel.EndGetLargeData(out chunkSequenceKind, result);
        }
        
        private System.IAsyncResult OnBeginGetLargeData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo = ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(inValues[0]));
            Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData = ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(inValues[1]));
            Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator = ((Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator)(inValues[2]));
            return this.BeginGetLargeData(sessionInfo, conversationData, streamIdentificator, callback, asyncState);
        }
        
        private object[] OnEndGetLargeData(System.IAsyncResult result) {
            Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind = this.GetDefaultValueForInitialization<Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind>();
            byte[] retVal = this.EndGetLargeData(out chunkSequenceKind, result);
            return new object[] {
                    chunkSequenceKind,
                    retVal};
        }
        
        private void OnGetLargeDataCompleted(object state) {
            if ((this.GetLargeDataCompleted != null)) {
                System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IRiaWebService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetLargeDataCompleted(this, new GetLargeDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetLargeDataAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator) {
            this.GetLargeDataAsync(sessionInfo, conversationData, streamIdentificator, null);
        }
        
        public void GetLargeDataAsync(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo, Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData conversationData, Ixtevo.RiaFramework.RiaServiceInterface.StreamIdentificator streamIdentificator, object userState) {
            if ((this.onBeginGetLargeDataDelegate == null)) {
                this.onBeginGetLargeDataDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.BeginOperationDelegate(this.OnBeginGetLargeData);
            }
            if ((this.onEndGetLargeDataDelegate == null)) {
                this.onEndGetLargeDataDelegate = new System.ServiceModel.ClientBase<IRiaWebService>.EndOperationDelegate(this.OnEndGetLargeData);
            }
            if ((this.onGetLargeDataCompletedDelegate == null)) {
                this.onGetLargeDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetLargeDataCompleted);
            }
            base.InvokeAsync(this.onBeginGetLargeDataDelegate, new object[] {
                        sessionInfo,
                        conversationData,
                        streamIdentificator}, this.onEndGetLargeDataDelegate, this.onGetLargeDataCompletedDelegate, userState);
        }
    }
}

#pragma warning restore 1591
