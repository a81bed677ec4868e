namespace Ixtevo.RiaFramework.RiaWebServiceClient.RiaWebServiceReference {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class QueryServerComponentsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public QueryServerComponentsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Ixtevo.RiaFramework.RiaViewData.ComponentRegistries Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.ComponentRegistries)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class CheckForServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public CheckForServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class StartConversationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public StartConversationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class CommitConversationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public CommitConversationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Ixtevo.RiaFramework.RiaViewData.EntityId[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.EntityId[])(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class CheckConversationStateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public CheckConversationStateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Ixtevo.RiaFramework.RiaServiceFaults.Fault riaConversationFault {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceFaults.Fault)(this.results[0]));
            }
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.RiaConversationState Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.RiaConversationState)(this.results[1]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class QueryViewDatasCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public QueryViewDatasCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[])(this.results[0]));
            }
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.QueryRequestResult[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.QueryRequestResult[])(this.results[1]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class InitViewDatasCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public InitViewDatasCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[])(this.results[0]));
            }
        }
        
        public Ixtevo.RiaFramework.RiaViewData.ViewData[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.ViewData[])(this.results[1]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class DeleteViewDatasCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public DeleteViewDatasCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[])(this.results[0]));
            }
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[])(this.results[1]));
            }
        }
        
        public Ixtevo.RiaFramework.RiaViewData.EntityId[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.EntityId[])(this.results[2]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class BeginExecuteOperationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public BeginExecuteOperationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[])(this.results[0]));
            }
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[])(this.results[1]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class ExecuteLogOnClientOperationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public ExecuteLogOnClientOperationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(this.results[0]));
            }
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[])(this.results[1]));
            }
        }
        
        public Ixtevo.RiaFramework.RiaViewData.ViewData Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.ViewData)(this.results[2]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class ReAuthenticateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public ReAuthenticateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Ixtevo.RiaFramework.RiaViewData.SessionInfo Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.SessionInfo)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class GetLargeDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetLargeDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind chunkSequenceKind {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.ChunkSequenceKind)(this.results[0]));
            }
        }
        
        public byte[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[1]));
            }
        }
    }
    
}
