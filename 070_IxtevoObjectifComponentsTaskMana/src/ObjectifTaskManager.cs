/*
 * Runs a background scheduler that repeatedly connects to a service endpoint with Windows
 * authentication, fetches all task configurations, logs a diagnostic summary, and starts each
 * configuration whose schedule is due. Start launches a dedicated thread running RunTasks.
 * RerunTasksNow wakes that thread early through an auto-reset event. Stop sets a flag and waits
 * for every tracked task. Each pass begins with the configured default interval and shortens it to
 * the nearest upcoming due time from CalculateNextCheckDateTime, with a floor of 30 seconds.
 * QueryTaskConfigurations and LogTaskConfigurationError run one after the other on the scheduler
 * thread; each sets up and tears down the shared static ViewModelService connection state.
 */
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaWebServiceClient;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager
{
	internal class ObjectifTaskManager
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof (ObjectifTaskManager));
		/// <summary>
		/// Separate named logger that receives the per-pass summary of task configurations, apart
		/// from the class logger.
		/// </summary>
		private static ILog _serverDiagnosticsLogger = LogManager.GetLogger("ServerDiagnostics");

		/// <summary>
		/// Service type and operation name passed to ExecuteLogOnClientOperation to fetch every
		/// task configuration in one call.
		/// </summary>
		private const string TASK_MANAGER_SERVICE = "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerServices.TaskManagerService";
		private const string QUERY_TASK_CONFIGURATIONS = "QueryTaskConfigurations";

		private const string USER_NAME_AUTHENTICATION_SUFFIX = "/userNameAuthentication";
		/// <summary>
		/// Appended to BaseAddress in ConnectWithServiceWindowsAuthentication to form the endpoint
		/// address.
		/// </summary>
		private const string WINDOWS_AUTHENTICATION_SUFFIX = "/windowsAuthentication";
		private const string WS_HTTP_WITH_USER_NAME_AUTHENTICATION_ENDPOINT_NAME = "RiaWebServiceWsHttpWithUserNameAuthenticationEndpoint";
		private const string WS_HTTP_WITH_WINDOWS_AUTHENTICATION_ENDPOINT_NAME = "RiaWebServiceWsHttpWithWindowsAuthenticationEndpoint";

		private readonly EndpointInformation _endpointInformation;
		/// <summary>
		/// Tasks started by RunTask. Dead tasks are pruned at the start of each pass, and the list
		/// is used to skip a configuration whose task is still alive. Stop waits on every entry and
		/// then clears the list.
		/// </summary>
		private readonly List<IObjectifTask> _runningTasks = new List<IObjectifTask>();
		private readonly Thread _taskManagerThread;
		/// <summary>
		/// The loop waits on this between passes. A Set from RerunTasksNow ends the wait early, and
		/// the event resets itself after releasing the waiter.
		/// </summary>
		private readonly EventWaitHandle _wh = new AutoResetEvent(false);
		/// <summary>
		/// Read only at the end of a pass, after its wait, so the loop stops at the next loop end
		/// rather than immediately.
		/// </summary>
		private bool _stopRequested;

		/// <summary>
		/// Ids of configurations whose inaccessibility was already written to their error log. The
		/// error is stored once per period of lost access instead of on every pass, and an id is
		/// removed when access works again.
		/// </summary>
		private readonly List<string> _reportedCanNotAccessContextTaskIds = new List<string>();
		/// <summary>
		/// Static counter shown in the connection log line. It is shared by all instances and
		/// incremented once per query.
		/// </summary>
		private static int _run = 1;
		
		/// <summary>
		/// Only creates the thread; nothing runs until Start. The background flag keeps the thread
		/// from holding the process open.
		/// </summary>
		internal ObjectifTaskManager(EndpointInformation endpointInformation)
		{
			_endpointInformation = endpointInformation;
			_taskManagerThread = new Thread(RunTasks)
			{
				Name = "TaskManager",
				IsBackground = true
			};
		}

		/// <summary>
		/// Thread.Start throws ThreadStateException when called a second time, so Start can be used
		/// only once per instance.
		/// </summary>
		internal void Start()
		{
			_taskManagerThread.Start();
		}

		/// <summary>
		/// Blocks until every tracked task finishes, waiting on them in parallel. It does not
		/// signal the event, so the loop notices the flag only after its current wait ends.
		/// </summary>
		public void Stop()
		{
			_logger.Info("Stopping Taskmanager.");
			_stopRequested = true;
			Parallel.ForEach(_runningTasks, task => { task.WaitForTask(); });
			_runningTasks.Clear();
		}

		/// <summary>
		/// If the loop is mid-pass, the event stays set and the following WaitOne returns at once,
		/// so the signal is not lost.
		/// </summary>
		internal void RerunTasksNow()
		{
			_wh.Set();
		}

		private void RunTasks()
		{
			// The view-model and localization services are registered once on the scheduler
			// thread, before the first query uses them.
			ViewModelService.SetViewModelServiceInstance(new TaskManagerViewModelService());
			LocalizationService.SetLocalizationServiceInstance(new WpfLocalizationService());

			// True only for the first pass, so disabled configurations appear in the summary log
			// once; later passes list only enabled ones.
			var deactivatedTasksAreReportedAtStartup = true;

			do
			{
				// Each due time found below can only shorten this default, expressed in minutes.
				var sleepTime = TimeSpan.FromMinutes(_endpointInformation.RunTaskManagerInterval);
				try
				{
					_runningTasks.RemoveAll(t => !t.IsAlive);

					// Null when the result is not this view-model type; the pass then starts
					// nothing and waits the default interval.
					var objectifTaskConfigurations = QueryTaskConfigurations();
					if (objectifTaskConfigurations != null)
					{
						var dateTimeNow = DateTime.Now;

						_logger.InfoFormat("#Tasks: {0}", objectifTaskConfigurations.ObjectifTaskConfigurations.Count);

						var tasksLogs = new List<string>();

						foreach (var config in objectifTaskConfigurations.ObjectifTaskConfigurations
							.OrderBy(t => t.Interval).ThenBy(t => t.Name))
						{
							if (!deactivatedTasksAreReportedAtStartup && config.Disabled) continue;
							tasksLogs.Add(String.Format("\t{0} (Disabled={1}): {2}: {3}: Org={4}/Proj={5}, LastExecution={6}, Start={7}, End={8}",
							                            config.Interval,
							                            config.Disabled,
							                            config.TaskTypeFullName.Split('.').Last(),
							                            config.Name,
							                            config.OrganizationName,
							                            config.ProjectName,
							                            config.LastExecution,
							                            config.Start,
							                            config.End));
						}

						_serverDiagnosticsLogger.InfoFormat("Active Tasks on {0}(Enabled = {1}, Disabled = {2}, Enabled but not accessible = {3}){4}{5}",
						                                       _endpointInformation.ServiceIdentifier,
						                                       objectifTaskConfigurations.ObjectifTaskConfigurations.Count(t => !t.Disabled),
						                                       objectifTaskConfigurations.ObjectifTaskConfigurations.Count(t => t.Disabled),
						                                       objectifTaskConfigurations.ObjectifTaskConfigurations.Count(t => !t.Disabled && !t.CurrentUserCanAccessContext),
						                                       Environment.NewLine, string.Join(Environment.NewLine, tasksLogs));

						deactivatedTasksAreReportedAtStartup = false;
						foreach (var taskConfig in objectifTaskConfigurations.ObjectifTaskConfigurations
							.Where(config => !config.Disabled))
						{
							if (taskConfig.Disabled)
							{
								_logger.InfoFormat("Skip <{0}>. Task is disabled.", taskConfig.Name);
								continue;
							}

							// Configurations belonging to a template organization or a template
							// project are skipped silently, before the access check and the sleep
							// calculation.
							if (taskConfig.OrganizationId != null && taskConfig.OrganizationOrganizationKind == OrganizationKind.TemplateOrganization ||
							    taskConfig.ProjectId != null && taskConfig.ProjectProjectKind == ProjectKind.TemplateProject)
							{
								continue;
							}
							
							if (taskConfig.CurrentUserCanAccessContext == false)
							{
								_logger.WarnFormat("Skip <{0}>. Service credentials can not access context.", taskConfig.Name);

								if (!_reportedCanNotAccessContextTaskIds.Contains(taskConfig.EntityId.Id))
								{
									_reportedCanNotAccessContextTaskIds.Add(taskConfig.EntityId.Id);
									LogTaskConfigurationError(taskConfig, string.Format("{0}: {1}", dateTimeNow,
									                                                    "Service credentials can not access project or organization."));
								}
								continue;
							}
							// Access works again, so a later loss of access will be written to the
							// error log anew.
							_reportedCanNotAccessContextTaskIds.Remove(taskConfig.EntityId.Id);


							// Example: with a 15-minute default and a Start 4 minutes away, the
							// sleep becomes 4 minutes.
							if (taskConfig.Start > dateTimeNow)
								sleepTime = TimeSpan.FromTicks(Math.Min(taskConfig.Start.Subtract(dateTimeNow).Ticks, sleepTime.Ticks));
							else
							{
								var nextRunDateTime = CalculateNextCheckDateTime(taskConfig, dateTimeNow);
								if (nextRunDateTime != null)
								{
									var next = nextRunDateTime.Value;
									// Only a positive delay shortens the sleep; a due time equal
									// to now leaves it unchanged.
									var nextCheckDelay = next.Ticks - dateTimeNow.Ticks;
									if (nextCheckDelay > 0)
										sleepTime = TimeSpan.FromTicks(Math.Min(nextCheckDelay, sleepTime.Ticks));
								}
							}

							if (taskConfig.Start > dateTimeNow)
							{
								_logger.InfoFormat("Skip <{0}>. StartDate is {1}.", taskConfig.Name, taskConfig.Start);
							}
							else if (_runningTasks.FirstOrDefault(
								task => task.ObjectifTaskConfiguration.ObjectifTaskConfigurationId.EqualsIgnoreVersion(taskConfig.EntityId)) != null)
							{
								_logger.InfoFormat("Skip <{0}>. Task is already running.", taskConfig.Name);
							}
							else
							{
								// This branch is reached only when Start is not in the future,
								// because the earlier check sends future starts to the skip
								// branch.
								if (taskConfig.Interval == TaskInterval.Once)
								{
									if (taskConfig.Start <= dateTimeNow)
									{
										RunTask(taskConfig);
									}
								}
								else
								{
									if (taskConfig.End != null && taskConfig.End < dateTimeNow)
									{
										_logger.InfoFormat("Skip <{0}>. EndDate is {1}.", taskConfig.Name, taskConfig.End);
										continue;
									}

									// A continue inside this switch moves to the next
									// configuration and skips the 10-second pause below. A break
									// falls through to that pause, whether or not a task was
									// started.
									switch (taskConfig.Interval)
									{
										case TaskInterval.EveryMinute:
											// Example: LastExecution 10:00:30 and now 10:01:10
											// give 40 seconds, TotalMinutes < 1, so the task does
											// not run this pass.
											if (taskConfig.LastExecution == null || dateTimeNow.Subtract(taskConfig.LastExecution.Value).TotalMinutes >= 1)
											{
												RunTask(taskConfig);
											}
											break;

										case TaskInterval.EveryHour:
											if (taskConfig.LastExecution == null || dateTimeNow.Subtract(taskConfig.LastExecution.Value).TotalHours >= 1)
											{
												RunTask(taskConfig);
											}
											break;

										case TaskInterval.EveryDay:
											RunTaskIfTimeOfDayIsReached(taskConfig, dateTimeNow);
											break;

										case TaskInterval.EveryWorkingDay:
											// On weekends this moves straight to the next
											// configuration without running the task or pausing.
											if (dateTimeNow.DayOfWeek == DayOfWeek.Saturday || dateTimeNow.DayOfWeek == DayOfWeek.Sunday)
											{
												continue;
											}
											RunTaskIfTimeOfDayIsReached(taskConfig, dateTimeNow);
											break;

										case TaskInterval.EveryWeek:
											// A weekly task that never ran gets its first run as
											// soon as Start's time of day is reached, on any
											// weekday. After that it runs only on Start's weekday.
											if (taskConfig.LastExecution == null && taskConfig.Start < dateTimeNow)
											{
												RunTaskIfTimeOfDayIsReached(taskConfig, dateTimeNow);
												continue;
											}
											if (dateTimeNow.DayOfWeek != taskConfig.Start.DayOfWeek)
											{
												continue;
											}
											RunTaskIfTimeOfDayIsReached(taskConfig, dateTimeNow);
											break;

										case TaskInterval.EveryMonth:
											if (taskConfig.LastExecution == null && taskConfig.Start < dateTimeNow)
											{
												RunTaskIfTimeOfDayIsReached(taskConfig, dateTimeNow);
												continue;
											}
											// A run already made in this calendar month blocks
											// another one until the month changes.
											if (taskConfig.LastExecution != null && taskConfig.LastExecution.Value.Year == dateTimeNow.Year && taskConfig.LastExecution.Value.Month == dateTimeNow.Month)
											{
												continue;
											}
											// The day is clamped to the month's length. Example:
											// Start 31 January 09:00, now 30 April 10:00, min(31,
											// 30) = 30; 30 April 09:00 is not after now, so the
											// check goes on.
											var dayOfMonth = Math.Min(taskConfig.Start.Day, DateTime.DaysInMonth(dateTimeNow.Year, dateTimeNow.Month));
											if (new DateTime(dateTimeNow.Year, dateTimeNow.Month, dayOfMonth, taskConfig.Start.Hour, taskConfig.Start.Minute, 0) > dateTimeNow)
											{
												continue;
											}
											RunTaskIfTimeOfDayIsReached(taskConfig, dateTimeNow);
											break;

										case TaskInterval.EveryQuarter:
											if (taskConfig.LastExecution == null && taskConfig.Start < dateTimeNow)
											{
												RunTaskIfTimeOfDayIsReached(taskConfig, dateTimeNow);
												continue;
											}
											// A run already made in this quarter of the current
											// year blocks another one.
											if (taskConfig.LastExecution != null && taskConfig.LastExecution.Value.Year == dateTimeNow.Year
											                                 && GetQuarter(taskConfig.LastExecution.Value.Month) == GetQuarter(dateTimeNow.Month))
											{
												continue;
											}
											// Example: now in August gives quarter 3, so the first
											// month is 7. Start in May gives (5 - 1) % 3 = 1, so
											// the due month is 8.
											var firstMonthOfQuarter = (GetQuarter(dateTimeNow.Month) - 1) * 3 + 1;
											var monthOfTheQuarter = firstMonthOfQuarter + (taskConfig.Start.Month - 1) % 3;
											if (monthOfTheQuarter > 12)
												monthOfTheQuarter -= 12;

											var dayOfQuarterMonth = Math.Min(taskConfig.Start.Day, DateTime.DaysInMonth(dateTimeNow.Year, monthOfTheQuarter));
											if (new DateTime(dateTimeNow.Year, monthOfTheQuarter, dayOfQuarterMonth, taskConfig.Start.Hour, taskConfig.Start.Minute, 0) > dateTimeNow)
											{
												continue;
											}
											RunTaskIfTimeOfDayIsReached(taskConfig, dateTimeNow);
											break;

										case TaskInterval.EveryYear:
											if (taskConfig.LastExecution == null && taskConfig.Start < dateTimeNow)
											{
												RunTaskIfTimeOfDayIsReached(taskConfig, dateTimeNow);
												continue;
											}
											// A run already made in the current calendar year
											// blocks another one.
											if (taskConfig.LastExecution != null && taskConfig.LastExecution.Value.Year == dateTimeNow.Year)
											{
												continue;
											}
											// Start's day is clamped to the length of its month in
											// the current year, so a Start of 29 February is due on
											// 28 February in non-leap years.
											var dayOfStartMonth = Math.Min(taskConfig.Start.Day, DateTime.DaysInMonth(dateTimeNow.Year, taskConfig.Start.Month));
											if (new DateTime(dateTimeNow.Year, taskConfig.Start.Month, dayOfStartMonth, taskConfig.Start.Hour, taskConfig.Start.Minute, 0) > dateTimeNow)
											{
												continue;
											}
											RunTaskIfTimeOfDayIsReached(taskConfig, dateTimeNow);
											break;

										default:
											continue;
									}
								}

								// avoid that another task is started directly afterwards
								Thread.Sleep(10000);
							}
						}
					}
				}
				catch (DatabaseVersionConflictException ex)
				{
					// A database version conflict, login failure or missing access rights ends the
					// loop with break, so the thread exits and no further passes run.
					_logger.Error(ex.Message, ex);
					break;
				}
				catch (LoginException ex)
				{
					_logger.Error(ex.Message, ex);
					break;
				}
				catch (InsufficientAccessRightsException ex)
				{
					_logger.Error(ex.Message, ex);
					break;
				}
				catch (LicenseException ex)
				{
					_logger.Error(ex.Message, ex);
					// After a license error the next pass comes within 10 minutes.
					sleepTime = TimeSpan.FromTicks(Math.Min(TimeSpan.FromMinutes(10).Ticks, sleepTime.Ticks));
				}
				catch (Exception ex)
				{
					_logger.Error(ex.Message, ex);
					// After any other failure the next pass comes within one minute; the
					// configurations are queried again then.
					sleepTime = TimeSpan.FromTicks(Math.Min(TimeSpan.FromMinutes(1).Ticks, sleepTime.Ticks));
				}

				// Floor on the wait. Example: a task starting in 5 seconds still gets a 30-second
				// sleep.
				if (sleepTime.TotalSeconds < 30)
				{
					sleepTime = TimeSpan.FromSeconds(30);
				}
				
				_logger.InfoFormat("{0}: Next calculated Taskmanager Check in {1} min. (Default = {2} min)", 
				                   _endpointInformation.ServiceIdentifier, sleepTime.TotalMinutes, 
				                   _endpointInformation.RunTaskManagerInterval);
				_wh.WaitOne(sleepTime);
			}
			while (!_stopRequested);

			_logger.InfoFormat("Taskmanager for <{0}> is stopping.", _endpointInformation.ServiceIdentifier);
		}

		/// <summary>
		/// Months up to 3 give 1, up to 6 give 2, up to 9 give 3, and everything above gives 4.
		/// </summary>
		private static int GetQuarter(int month)
		{
			if (month <= 3) return 1;
			if (month <= 6) return 2;
			if (month <= 9) return 3;
			return 4;
		}

		/// <summary>
		/// Each call opens a fresh connection and runs the query. Exceptions from the query reach
		/// RunTasks only after cleanup runs, while exceptions raised during cleanup are swallowed.
		/// </summary>
		private ObjectifTaskConfigurationsViewModel QueryTaskConfigurations()
		{
			try
			{
				_logger.InfoFormat("Connecting to <{0}> to query tasks. (Run {1})", _endpointInformation.ServiceIdentifier, _run++);
				ViewModelService.SetRiaService(ConnectWithServiceWindowsAuthentication(_endpointInformation));
				ViewModelService.SetConnectedApplicationClientInfo(new ConnectedApplicationClientInfo { ConnectedApplicationClientType = ConnectedApplicationClientType.ApplicationService });
				ViewModelFactory.SetViewModelFactoyInstance(new TaskManagerViewModelFactory());
				return ViewModelService.ExecuteLogOnClientOperation(TASK_MANAGER_SERVICE, QUERY_TASK_CONFIGURATIONS, null, Enumerable.Empty<Filter>()) as ObjectifTaskConfigurationsViewModel;
			}
			finally
			{
				try
				{
					// The unlock call is made only while SessionInfo is set; any failure is
					// ignored so that the disconnect below still runs.
					if (ViewModelService.SessionInfo != null)
						ViewModelService.ExecuteLogOffClientOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService", "UnlockAllElementsButFiles");
				}
				catch (Exception)
				{
					// Exceptions ignored.
				}
				finally
				{
					try
					{
						ViewModelService.SetRiaService(null);
					}
					catch {/* Exception ignored.*/}

					// The as-cast and null-conditional call make the clear a no-op when another
					// view-model service instance is registered.
					var viewModelService = ViewModelService.Instance as TaskManagerViewModelService;
					viewModelService?.Clear();
				}
			}
		}

		/// <summary>
		/// Reloads the configuration over a fresh connection, appends the message to its error log
		/// and saves it. Saving also sets LastExecution to now, which the interval checks in
		/// RunTasks read on later passes. A failed update is only logged, while connection or
		/// reload failures propagate to RunTasks.
		/// </summary>
		private void LogTaskConfigurationError(ObjectifTaskConfigurationViewModel objectifTaskConfiguration, string errorMessage)
		{
			try
			{
				_logger.InfoFormat("Taskmanager - Logging Error ({0}): {1}", _endpointInformation.ServiceIdentifier, errorMessage);

				ViewModelService.SetRiaService(ConnectWithServiceWindowsAuthentication(_endpointInformation));
				ViewModelService.SetConnectedApplicationClientInfo(new ConnectedApplicationClientInfo { ConnectedApplicationClientType = ConnectedApplicationClientType.ApplicationService });
				ViewModelFactory.SetViewModelFactoyInstance(new TaskManagerViewModelFactory());
				var taskConfig = ViewModelService.ExecuteLogOnClientOperation(TASK_MANAGER_SERVICE, "QueryTaskConfiguration", objectifTaskConfiguration) as ObjectifTaskConfigurationViewModel;
				if (taskConfig != null)
				{
					try
					{
						if (string.IsNullOrEmpty(taskConfig.ErrorLog))
						{
							taskConfig.ErrorLog = errorMessage;
						}
						else
						{
							var splitChars = Environment.NewLine + Environment.NewLine;
							// Entries are separated by a blank line, and RemoveEmptyEntries drops
							// empty pieces before counting.
							var errors = taskConfig.ErrorLog.Split(new[] { splitChars }, StringSplitOptions.RemoveEmptyEntries).ToList();
							errors.Add(errorMessage);
							// Example: five stored entries plus the new one make six; Skip(1)
							// keeps the newest five.
							taskConfig.ErrorLog = string.Join(splitChars, errors.Skip(Math.Max(0, errors.Count - 5)));	//get last 5 entries
						}
						taskConfig.LastExecution = DateTime.Now;
						ViewModelService.UpdateViewModel(taskConfig);
					}
					catch (Exception)
					{
						_logger.ErrorFormat("Failed to Log Error for <{0}>. ({1})", taskConfig.Name, errorMessage);
					}
				}
			}
			finally
			{
				try
				{
					if (ViewModelService.SessionInfo != null)
						ViewModelService.ExecuteLogOffClientOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService", "UnlockAllElementsButFiles");
				}
				catch (Exception)
				{
					// Exceptions ignored.
				}
				finally
				{
					try
					{
						ViewModelService.SetRiaService(null);
					}
					catch {/* Exception ignored.*/}

					var viewModelService = ViewModelService.Instance as TaskManagerViewModelService;
					viewModelService?.Clear();
				}
			}
		}

		/// <summary>
		/// Runs the task when today's Start time of day has been reached and it has not run since
		/// that moment today. Example: Start 08:00, now 09:00, LastExecution yesterday 08:00, which
		/// is before today 08:00, so it runs; a LastExecution of today 08:05 prevents the run.
		/// </summary>
		private void RunTaskIfTimeOfDayIsReached(ObjectifTaskConfigurationViewModel taskConfig, DateTime dateTimeNow)
		{
			var taskStartTime = dateTimeNow.Date.Add(taskConfig.Start.TimeOfDay);
			if (taskConfig.LastExecution == null && dateTimeNow.TimeOfDay >= taskConfig.Start.TimeOfDay)
			{
				RunTask(taskConfig);
				return;
			}
			if (taskConfig.LastExecution != null && taskConfig.LastExecution < taskStartTime && dateTimeNow.TimeOfDay >= taskConfig.Start.TimeOfDay)
			{
				RunTask(taskConfig);
			}
		}
		
		/// <summary>
		/// Copies the configuration into task data and looks up an implementation by type name. An
		/// unknown type runs nothing and is not tracked. A started task is added to the list after
		/// Run returns.
		/// </summary>
		private void RunTask(ObjectifTaskConfigurationViewModel taskConfig)
		{
			_logger.InfoFormat("{0}: Running Task <{1}> ({2}).",
			                   _endpointInformation.ServiceIdentifier, taskConfig.Name,
			                   taskConfig.ProjectId != null ? taskConfig.ProjectName : taskConfig.OrganizationName);

			var taskData = new ObjectifTaskConfigurationData
			               {
				               ObjectifTaskConfigurationId = taskConfig.EntityId,
				               TaskTypeFullName = taskConfig.TaskTypeFullName,
				               Name = taskConfig.Name,
				               ExtendedTaskConfigurationAsXml = taskConfig.ExtendedTaskConfigurationAsXml,
				               OrganizationId = taskConfig.OrganizationId,
				               ProjectId = taskConfig.ProjectId,
				               ContextElementId = taskConfig.ContextElementId,
				               ExecutedExtensionId = taskConfig.ExecutedExtensionId
			               };

			IObjectifTask objectifTask;
			ObjectifTaskFactory.TryGetObjectifTask(taskConfig.TaskTypeFullName, out objectifTask);

			if (objectifTask != null)
			{
				objectifTask.Run(_endpointInformation, taskData);
				_runningTasks.Add(objectifTask);
			}
		}

		/// <summary>
		/// Builds the endpoint address as BaseAddress plus the Windows-authentication suffix, using
		/// the matching endpoint configuration name.
		/// </summary>
		internal static RiaService ConnectWithServiceWindowsAuthentication(EndpointInformation endpointInformation)
		{
			var endpointAddress = endpointInformation.BaseAddress + WINDOWS_AUTHENTICATION_SUFFIX;
			_logger.InfoFormat("ObjectifTaskManager.ConnectWithServiceWindowsAuthentication: enpoint = {0}", endpointAddress);
			return new RiaService(ServiceComponent.ServerExtensions.ProductInfo.ProductName, ServiceComponent.ServerExtensions.ProductInfo.ProductVersion,
			                      WS_HTTP_WITH_WINDOWS_AUTHENTICATION_ENDPOINT_NAME, endpointAddress, AuthenticationType.Windows);
		}

		/// <returns>NULL: No next start/end found</returns>
		private DateTime? CalculateNextCheckDateTime(ObjectifTaskConfigurationViewModel taskConfig, DateTime dateTimeNow)
		{
			// The result only tunes how long RunTasks sleeps; whether a task actually runs is
			// decided there.
			if (taskConfig == null || taskConfig.Disabled)
			{
				return null;
			}

			if (taskConfig.Start > dateTimeNow)
			{
				return taskConfig.Start;
			}

			switch (taskConfig.Interval)
			{
				case TaskInterval.EveryMinute:
					// Minute and hour intervals are measured from now, not from LastExecution.
					return dateTimeNow.AddMinutes(1);
				case TaskInterval.EveryHour:
					return dateTimeNow.AddHours(1);
				case TaskInterval.EveryDay:
					// Example: Start 08:00 and now 09:00 give tomorrow 08:00; with now 07:00 the
					// result is today 08:00.
					if (taskConfig.Start.TimeOfDay >= dateTimeNow.TimeOfDay)
					{
						return dateTimeNow.Date.Add(taskConfig.Start.TimeOfDay);
					}
					return dateTimeNow.Date.AddDays(1).Add(taskConfig.Start.TimeOfDay);

				case TaskInterval.EveryWorkingDay:
					if (dateTimeNow.DayOfWeek != DayOfWeek.Saturday && dateTimeNow.DayOfWeek != DayOfWeek.Sunday && taskConfig.Start.TimeOfDay >= dateTimeNow.TimeOfDay)
					{
						return dateTimeNow.Date.Add(taskConfig.Start.TimeOfDay);
					}
					// Example: Friday 18:00 with Start 08:00 gives Saturday 08:00, which the loop
					// moves to Monday 08:00.
					var nextTime = dateTimeNow.Date.AddDays(1).Add(taskConfig.Start.TimeOfDay);
					while (nextTime.DayOfWeek == DayOfWeek.Saturday || nextTime.DayOfWeek == DayOfWeek.Sunday)
					{
						nextTime = nextTime.AddDays(1);
					}
					return nextTime;

				case TaskInterval.EveryWeek:
					if (dateTimeNow.DayOfWeek == taskConfig.Start.DayOfWeek && taskConfig.Start.TimeOfDay >= dateTimeNow.TimeOfDay)
					{
						return dateTimeNow.Date.Add(taskConfig.Start.TimeOfDay);
					}
					// Searches from tomorrow onward for Start's weekday, so at most seven days
					// ahead.
					nextTime = dateTimeNow.Date.AddDays(1).Add(taskConfig.Start.TimeOfDay);
					while (nextTime.DayOfWeek != taskConfig.Start.DayOfWeek)
					{
						nextTime = nextTime.AddDays(1);
					}
					return nextTime;

				case TaskInterval.EveryMonth:
				case TaskInterval.EveryQuarter:
					// EveryQuarter shares the monthly calculation, so its estimate is at most
					// about a month ahead and RunTasks re-checks the quarter itself. Example:
					// Start day 15 at 09:00 and now 20 March give 15 March, which has passed, so
					// the result is 15 April 09:00.
					var dayOfMonth = Math.Min(taskConfig.Start.Day, DateTime.DaysInMonth(dateTimeNow.Year, dateTimeNow.Month));
					var nextDateTime = new DateTime(dateTimeNow.Year, dateTimeNow.Month, dayOfMonth, taskConfig.Start.Hour, taskConfig.Start.Minute, 0);
					if (nextDateTime.Date == dateTimeNow.Date && nextDateTime > dateTimeNow)
					{
						return nextDateTime;
					}
					if (nextDateTime.Date > dateTimeNow.Date)
					{
						return nextDateTime;
					}
					return nextDateTime.AddMonths(1);

				case TaskInterval.EveryYear:
					// The day is clamped to the length of Start's month in the current year.
					var dayOfStartMonth = Math.Min(taskConfig.Start.Day, DateTime.DaysInMonth(dateTimeNow.Year, taskConfig.Start.Month));
					// When this date in the current year has passed, the same date next year is
					// returned.
					nextDateTime = new DateTime(dateTimeNow.Year, taskConfig.Start.Month, dayOfStartMonth, taskConfig.Start.Hour, taskConfig.Start.Minute, 0);
					if (nextDateTime.Date == dateTimeNow.Date && nextDateTime > dateTimeNow)
					{
						return nextDateTime;
					}
					if (nextDateTime.Date > dateTimeNow.Date)
					{
						return nextDateTime;
					}
					return nextDateTime.AddYears(1);
				case TaskInterval.Once:
					// A future Start already returned earlier, so a Once task reaching here yields
					// null and sleep stays unchanged.
					if (taskConfig.Start > dateTimeNow)
					{
						return taskConfig.Start;
					}
					return null;
				default:
					return null;
			}
		}
	}
}
