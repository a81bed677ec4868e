/*
 * Abstract base for scheduled tasks that run on their own worker thread. IObjectifTask.Run stores
 * the configuration and starts a named thread. That thread connects to the service, loads the
 * task's configuration view model and sets the session context. It then calls Execute through
 * TryExecute, writes the outcome into ErrorLog and LastExecution, and saves the view model.
 * Subclasses supply the service, operation, context element id and input view models that Execute
 * sends. The connection lives in ViewModelService's static members: Run sets it at the start and
 * resets it in its finally block. WaitForTask joins the thread with a per-type timeout read from
 * app settings and aborts it on timeout.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using log4net;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager
{
    public abstract class ObjectifTaskBase: IObjectifTask
    {
        #region fields

        /// <summary>
        /// Shared by every subclass and logged under ObjectifTaskBase, not under the concrete task
        /// type.
        /// </summary>
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(ObjectifTaskBase));

        /// <summary>
        /// Set by IObjectifTask.Run and reset to null by WaitForTask, so IsAlive and WaitForTask
        /// both treat null as "not running".
        /// </summary>
        protected Thread TaskRunningThread;
        #endregion fields

        #region properties

        public string FullName
        { get
          {
              // Uses the runtime type, so a subclass reports its own name, which is the same key
              // the factory registers it under.
              return this.GetType().FullName;
          }
        }

        public abstract string Service { get; }

        public abstract string ServiceOperation { get; }

        public virtual TaskContextKind TaskContextKind { get { return TaskContextKind.All; } }

        public virtual string ContextEntityTypeFullName
        {
            get { return string.Empty; }
        }

        public virtual bool SupportsExtendedTaskConfigurationAsXml
        {
            get { return false; }
        }

        public virtual string DefaultExtendedTaskConfigurationAsXml
        {
            get { return string.Empty; }
        }
     
        /// <summary>
        /// Assigned only in IObjectifTask.Run, so it stays null until the task has been started
        /// once.
        /// </summary>
        public ObjectifTaskConfigurationData ObjectifTaskConfiguration { get; private set; }

        public TimeSpan KillProcessTimeOut
        {
            get
            {
                // Reread on every access. For a class named MyTask the key is
                // "Task_MyTask_Timeout"; "30" gives 30 seconds, while a missing, empty or
                // non-integer value gives 10 seconds.
                string timeValue = GetValueFromConfig(string.Format("Task_{0}_Timeout", this.GetType().Name));
                int time;
                if (string.IsNullOrEmpty(timeValue) || !Int32.TryParse(timeValue, out time))
                {
                    time = 10; // default
                }

                return TimeSpan.FromSeconds(time);
            }
        }

        public int MaxParallelThreads
        {
            get
            {
                // Same lookup pattern as KillProcessTimeOut, with key "Task_<short type
                // name>_MaxParallelThreads" and a default of 5.
                string value = GetValueFromConfig(string.Format("Task_{0}_MaxParallelThreads", this.GetType().Name));
                int number;
                if (string.IsNullOrEmpty(value) || !Int32.TryParse(value, out number))
                {
                    number = 5; // default
                }

                return number;
            }
        }

        public bool IsAlive
        {
            get { return TaskRunningThread != null && TaskRunningThread.IsAlive; }
        }

        /// <summary>
        /// AppSettingsReader.GetValue throws when the key is absent; the catch turns that into an
        /// empty string, which both callers treat as "use the default".
        /// </summary>
        private static string GetValueFromConfig(string configKey)
        {
            try
            {
                AppSettingsReader settingsReader = new AppSettingsReader();
                string value = (string)settingsReader.GetValue(configKey, typeof(String));
                return value;
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Returns immediately; the work runs on the new thread. Calling it again replaces
        /// TaskRunningThread without waiting for the previous thread.
        /// </summary>
        void IObjectifTask.Run(EndpointInformation endpointInformation, ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            ObjectifTaskConfiguration = objectifTaskConfiguration;
            TaskRunningThread = new System.Threading.Thread(() => Run(endpointInformation, objectifTaskConfiguration));
            // Gives the thread a readable name such as "Nightly - Ns.MyTask", which WaitForTask
            // repeats in its timeout message.
            TaskRunningThread.Name = string.Format("{0} - {1}", objectifTaskConfiguration.Name,
                                                   objectifTaskConfiguration.TaskTypeFullName);
            TaskRunningThread.Start();
        }


        /// <summary>
        /// Executes the task, records the result and the time of execution in the task configuration and releases the session afterwards.
        /// </summary>
        private void Run(EndpointInformation endpointInformation, ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            try
            {
                // Must come first: the logon query and every later ViewModelService call go
                // through this connection.
                ViewModelService.SetRiaService(
                    ObjectifTaskManager.ConnectWithServiceWindowsAuthentication(endpointInformation));
                ViewModelFactory.SetViewModelFactoyInstance(new TaskManagerViewModelFactory());
                var taskConfigurationViewModel = new ObjectifTaskConfigurationViewModel();
                // Only the id is set here; the populated view model comes back from the
                // QueryTaskConfiguration logon call below.
                taskConfigurationViewModel.Init(objectifTaskConfiguration.ObjectifTaskConfigurationId, null);
                ObjectifTaskConfigurationViewModel viewModel =
                    ViewModelService.ExecuteLogOnClientOperation(
                        "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerServices.TaskManagerService", "QueryTaskConfiguration",
                        taskConfigurationViewModel) as ObjectifTaskConfigurationViewModel;

                // Points the session at the configuration's project, or its organization, and
                // re-authenticates before the task runs, so Execute works in that context.
                UpdateSessionInfoContext(viewModel);

                if (viewModel != null)
                {
                    long oldVersion = viewModel.EntityId.Version;
                    var previousToken = objectifTaskConfiguration.ObjectifTaskConfigurationId.Version;

                    string errorLog;
                    // One timestamp is used both as the ErrorLog entry prefix and as
                    // LastExecution, so the two always match.
                    DateTime currentExecutionTime = DateTime.Now;

                    if (TryExecute(objectifTaskConfiguration, out errorLog))
                    {
                        Logger.InfoFormat("Task <{0}> completed.", objectifTaskConfiguration.Name);
                        // On success the whole history is replaced by a single entry, so earlier
                        // failures are dropped.
                        viewModel.ErrorLog = string.Format("{0}: {1}", currentExecutionTime, "ObjectifTaskConfiguration_ErrorLog_Task_Executed_Sucessfully");
                        // A task with a Once interval is disabled only after it succeeds; a failed
                        // one-time task stays enabled.
                        if (viewModel.Interval == EntityComponent.EntityEnums.TaskInterval.Once)
                        {
                            viewModel.Disabled = true;
                        }
                    }
                    else if (!string.IsNullOrEmpty(errorLog))
                    {
                        // Reached only for failures with a non-empty message; a failure without a
                        // message leaves ErrorLog as it was but still updates LastExecution.
                        var newErrorLog = string.Format("{0}: {1}", currentExecutionTime, errorLog);
                        if (viewModel.ErrorLog == null)
                        {
                           viewModel.ErrorLog = newErrorLog;
                        }
                        else
                        {
                            string separator = Environment.NewLine + Environment.NewLine;
                            // Entries are separated by a blank line. With five stored entries plus
                            // the new one, Count is 6 and Skip(1) keeps the newest five; with
                            // three stored, Skip(0) keeps all four. A message that itself contains
                            // a blank line counts as several entries.
                            List<string> entries = viewModel.ErrorLog.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            entries.Add(newErrorLog);
                            // keep only 5 last
                            viewModel.ErrorLog = string.Join(separator, entries.Skip(Math.Max(0, entries.Count() - 5)));
                        }

                    }

                    // Saved for both success and failure, so LastExecution always records the
                    // latest attempt.
                    viewModel.LastExecution = currentExecutionTime;
                    ViewModelService.UpdateViewModel(viewModel);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from connecting, querying or saving end the thread quietly after
                // logging; only Execute failures reach ErrorLog.
                Logger.Error(ex);
            }
            finally
            {
                try
                {
                    // Logoff and unlock happen only when logon produced a session.
                    if (ViewModelService.SessionInfo != null) // could be null in error cases
                    {
                        ViewModelService.ExecuteLogOffClientOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService", "UnlockAllElementsButFiles");                        
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Nested inside a finally so the connection is reset and the service cleared
                    // even when the logoff call throws.
                    try
                    {
                        ViewModelService.SetRiaService(null);
                    }
                    catch
                    {
                    }

                    // Clear runs only when the current service instance is a
                    // TaskManagerViewModelService.
                    var viewModelService = ViewModelService.Instance as TaskManagerViewModelService;
                    if (viewModelService != null)
                    {
                        viewModelService.Clear();
                    }
                }
            }
        }


        /// <summary>
        /// Turns any exception from Execute into false plus its message, which Run records in
        /// ErrorLog; success returns true with an empty message.
        /// </summary>
        private bool TryExecute(ObjectifTaskConfigurationData objectifTaskConfiguration, out string logMessage)
        {
            logMessage = string.Empty;
            try
            {
                Execute(objectifTaskConfiguration);
                return true;
            }
            catch(Exception ex)
            {
                logMessage = ex.Message;
                Logger.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Relies on the connection and session that Run sets up beforehand. GetInputViewModels is
        /// called before the null check, so the subclass hook runs even when the context id is
        /// null. The resulting exception is caught by TryExecute and its message is logged.
        /// </summary>
        public void Execute(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            Logger.Info(string.Format("Execute Task <{0}>.", this.GetType().Name));
            EntityId contextElementId = GetContextElementId(objectifTaskConfiguration);
            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(objectifTaskConfiguration);
           
            if (contextElementId == null)
            {
                Logger.Info("Context element of task is null.");
                throw new NullReferenceException("Context element of task must not be null.");
            }

            // The context view model carries only the context element id; the filter and output
            // lists below are always empty.
            EntityContextViewModel context = new EntityContextViewModel();
            context.Init(contextElementId, null);

            // empty filters
            IEnumerable<Filter> additionalFilters = Enumerable.Empty<Filter>();
            // empty outputContext
            IEnumerable<ViewModel> outputContext = Enumerable.Empty<ViewModel>();      
            
            // Service and ServiceOperation come from the concrete subclass.
            ViewModelService.ExecuteOperation(Service, ServiceOperation, context, inputViewModels, additionalFilters, outputContext);
        }

        public void WaitForTask()
        {
            // Returns at once when no run was started, when WaitForTask already cleared the
            // reference, or when the thread has finished.
            if (TaskRunningThread == null || !TaskRunningThread.IsAlive)
            {
                return;
            }
            try
            {
                // A Join timeout is raised as an exception so the Abort path below runs; the
                // reference is cleared either way.
                if (!TaskRunningThread.Join(KillProcessTimeOut))
                {
                    throw new TimeoutException(string.Format("Task thread <{0}> did not finish within {1}.", TaskRunningThread.Name, KillProcessTimeOut));
                }
            }
            catch (Exception ex)
            {
                // Also catches exceptions thrown by Join itself; any failure to wait ends in an
                // Abort attempt, and exceptions from Abort are ignored.
                Logger.Warn(ex.Message);
                // kill Thread
                try
                {
                    TaskRunningThread.Abort();
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                TaskRunningThread = null;
            }
        }
        
        protected static void UpdateSessionInfoContext(ObjectifTaskConfigurationViewModel taskConfigurationViewModel)
        {
            // The cast requires the current session to be an ObjectifSessionInfo; any other type
            // throws InvalidCastException.
            var sessionInfoObFType = (ObjectifSessionInfo)ViewModelService.SessionInfo;
            // The project wins when both ids are set; the organization is used only when ProjectId
            // is null.
            sessionInfoObFType.ContextEntityId = taskConfigurationViewModel.ProjectId ?? taskConfigurationViewModel.OrganizationId;
            ViewModelService.ReAuthenticate(ViewModelService.SessionInfo);
        }

        public IEnumerable<ViewData> GetInputViewDatas(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            var inputViewModels = GetInputViewModels(objectifTaskConfiguration);
            // GetInputViewModels runs immediately, but GetViewData is called lazily for each item
            // as the result is enumerated.
            return inputViewModels.Select(vm => vm.GetViewData<ViewData>());
        }

        /// <summary>
        /// Subclass hooks: the entity the operation runs against, and the view models passed to it
        /// as input.
        /// </summary>
        public abstract EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration);
        public abstract IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration);

        #region for UI

        public virtual bool UseSimpleDialogForSelectContextElement
        {
            get { return false; }
        }

        public virtual string ServiceIdForSelectContextElement
        {
            get { return string.Empty; }
        }

        public virtual string OperationIdForSelectContextElement
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The default is null, not an empty sequence, so callers must handle null.
        /// </summary>
        public virtual IEnumerable<Filter> GetSelectContextElementDialogFilters()
        {
            return null;
        }

        #endregion for UI

        #endregion methods
    }
}
