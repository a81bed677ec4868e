namespace Ixtevo.RiaFramework.RiaWebServiceClient.RiaWebServiceReference {
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class UpdateAndQueryViewDatasCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <remarks/>
        public UpdateAndQueryViewDatasCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.EntityId[])(this.results[0]));
            }
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[])(this.results[1]));
            }
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[])(this.results[2]));
            }
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaViewData.ViewData[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.ViewData[])(this.results[3]));
            }
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class InsertViewDatasAndQueryResultCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <remarks/>
        public InsertViewDatasAndQueryResultCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaViewData.ViewData[] additionalSubTreeRequestResults {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.ViewData[])(this.results[0]));
            }
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.EntityId[])(this.results[1]));
            }
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[])(this.results[2]));
            }
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[])(this.results[3]));
            }
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaViewData.ViewData[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.ViewData[])(this.results[4]));
            }
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class ExecuteOperationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <remarks/>
        public ExecuteOperationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaViewData.ViewData[] resultViewDataSubTrees {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.ViewData[])(this.results[0]));
            }
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaViewData.EntityId[] modifiedEntities {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.EntityId[])(this.results[1]));
            }
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaViewData.ViewDataInstanceId[] movedAndRemovedViewDataIds {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.ViewDataInstanceId[])(this.results[2]));
            }
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[] serverMessages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.ServerMessageInfo[])(this.results[3]));
            }
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[] qualityAssessmentInfos {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaServiceInterface.QualityAssessmentInfo[])(this.results[4]));
            }
        }
    
        /// <remarks/>
        public Ixtevo.RiaFramework.RiaViewData.ViewData Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Ixtevo.RiaFramework.RiaViewData.ViewData)(this.results[5]));
            }
        }
    }
}
