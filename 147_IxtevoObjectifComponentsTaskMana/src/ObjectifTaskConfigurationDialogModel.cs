/*
 * Holds the editable state of a scheduled-task configuration dialog, loads it from its view data
 * and writes it back, and keeps one validation error per property up to date. CopyFromViewData
 * fills the scalar properties, the available task entries and the child view models. It then fills
 * in default extended XML, builds the interval choices and picks a document template. Most setters
 * rerun the whole Validate pass before raising their change notification, so errors that depend on
 * other fields are refreshed after any edit. The derived values are found by matching
 * TaskTypeFullName against AvailableTasks, so they only resolve once that collection holds
 * entries. Changing the task type clears the context and template selections when the context
 * entity type changes, and after the initial load it replaces the extended XML with the new task's
 * default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels
{
    /// <summary>
    /// Registered for ObjectifTaskConfigurationDialogData, which is the type that CopyFromViewData
    /// and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(ObjectifTaskConfigurationDialogData))]
    public class ObjectifTaskConfigurationDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Task type that requires an executed extension. Selecting any other type drops the
        /// current extension, and validation asks for one only while this type is selected.
        /// </summary>
        private const string ExecuteExtensionTaskFullName = "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks.TaskRunExtension";
        /// <summary>
        /// Task type that uses the generated-document template selection.
        /// IsGenerateDynamicDocumentTask compares against it.
        /// </summary>
        private const string GenerateDynamicDocumentTaskFullName = "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks.TaskGenerateDynamicDocument";
        /// <summary>
        /// The service and operation names below are passed to ViewModelService.ExecuteOperation
        /// when the template list is refreshed.
        /// </summary>
        private const string TaskManagerServiceName = "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerServices.TaskManagerService";
        private const string QueryAvailableGeneratedDocumentTemplateListOperation = "QueryAvailableGeneratedDocumentTemplateList";

        /// <summary>
        /// Stays false while CopyFromViewData assigns TaskTypeFullName, so XML that was loaded is
        /// kept unless it is empty. It is set to true at the end of the load, and after that every
        /// task type change overwrites the XML with the new task's default.
        /// </summary>
        private bool _setDefaultTaskConfigurationOnTaskTypeChange;

        public ObjectifTaskConfigurationDialogModel()
            : base()
        {
            // The field initializer has already created _availableTasks before this body runs. The
            // read-only wrapper shows later additions and removals made through
            // CreateItemInAvailableTasks, AddChild and CopyFromViewData.
            AvailableTasks = new ReadOnlyObservableCollection<AvailableTaskModel>(_availableTasks);
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateStart();
            ValidateEnd();
            ValidateInterval();
            ValidateTaskTypeFullName();
            ValidateExtendedTaskConfigurationAsXml();
            ValidateErrorLog();
            ValidateDisabled();
            ValidateLastExecution();
            ValidateContextElementName();
            ValidateContextElementId();
            ValidateAvailableTasks();
            ValidateIsReadOnly();
            ValidateExecutedExtension();
            ValidateExecutedExtensionName();
            ValidateIsOneMinuteIntervalAllowed();
            ValidateGeneratedDocumentTemplateId();
            ValidateTaskAvailableGeneratedDocumentTemplatesList();
            ValidateSelectedGeneratedDocumentTemplate();
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Assigning an equal value returns early, so there is no revalidation and no
                // notification.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // Validation runs before the notification, so listeners that react to the
                    // change already see the refreshed errors. The other setters follow the same
                    // order.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private void ValidateName()
        {
            String result = null;
            // Null and empty names both raise the localized error. A name made only of spaces
            // passes this check.
            if (string.IsNullOrEmpty(_name))
            {
                result = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", result);
        }

        private DateTime _start;
        public DateTime Start
        {
            get
            {
                return _start;
            }
            set
            {
                if (_start != value)
                {
                    var oldValue = _start;
                    _start = value;
                    Validate();
                    FirePropertyChanged("Start");
                }
            }
        }

        private void ValidateStart()
        {
            // No rule applies to Start, so its error entry is always cleared.
            String result = null;
            SetValidationError("Start", result);
        }

        private DateTime? _end;
        public DateTime? End
        {
            get
            {
                return _end;
            }
            set
            {
                if (_end != value)
                {
                    var oldValue = _end;
                    _end = value;
                    Validate();
                    FirePropertyChanged("End");
                }
            }
        }

        private void ValidateEnd()
        {
            String result = null;
            SetValidationError("End", result);
        }

        private TaskInterval _interval;
        public TaskInterval Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                if (_interval != value)
                {
                    var oldValue = _interval;
                    _interval = value;
                    Validate();
                    FirePropertyChanged("Interval");
                }
            }
        }

        private string _taskTypeFullName;
        public string TaskTypeFullName
        {
            get
            {
                return _taskTypeFullName;
            }
            set
            {
                if (_taskTypeFullName != value)
                {
                    // The previous type is kept so that the context entity type it maps to can be
                    // compared with the new one.
                    var oldValueTypeName = _taskTypeFullName;
                    _taskTypeFullName = value;
                    // The field already holds the new value, so ContextEntityTypeFullName resolves
                    // the new type while this call resolves the old one. Either side resolves to
                    // empty when its type is empty or has no AvailableTasks entry.
                    var oldContextEntityTypeFullName = GetContextEntityTypeFullName(oldValueTypeName);
                    // The context element and the template choices belong to one context entity
                    // type, so they are cleared when it changes, for example from empty to a task
                    // that names an entity type. Switching between two tasks whose entries report
                    // the same entity type keeps the selection.
                    if (ContextEntityTypeFullName != oldContextEntityTypeFullName)
                    {
                        ContextElementId = null;
                        ContextElementName = null;
                        TaskAvailableGeneratedDocumentTemplatesList = null;
                        SelectedGeneratedDocumentTemplate = null;
                    }

                    // Any other value drops the extension, including null and empty.
                    if (value != ExecuteExtensionTaskFullName)
                    {
                        ExecutedExtension = null;
                    }

                    if (!string.IsNullOrEmpty(_taskTypeFullName))
                    {
                        // During the load the flag is false, so loaded XML survives unless it is
                        // empty. The default is applied only when a matching AvailableTasks entry
                        // exists; otherwise the previous XML stays in place.
                        if (_setDefaultTaskConfigurationOnTaskTypeChange || string.IsNullOrEmpty(ExtendedTaskConfigurationAsXml))
                        {
                            AvailableTaskModel taskModel = (from AvailableTaskModel at in AvailableTasks
                                                            where at.TaskTypeFullName == TaskTypeFullName
                                                            select at).FirstOrDefault();
                            if (taskModel != null)
                            {
                                ExtendedTaskConfigurationAsXml = taskModel.DefaultExtendedTaskConfigurationAsXml;
                            }
                        }
                    }

                    // These derived properties are computed from TaskTypeFullName and have no
                    // setters, so their notifications are raised here.
                    FirePropertyChanged("ContextEntityTypeFullName");
                    FirePropertyChanged("SupportsExtendedTaskConfigurationAsXml");
                    Validate();
                    FirePropertyChanged("TaskTypeFullName");
                }
            }
        }

        private void ValidateTaskTypeFullName()
        {
            String result = null;
            // Only null fails. An empty string passes here, but ContextElementMustBeSet treats it
            // as no type selected.
            if (_taskTypeFullName == null)
            {
                result = "<TaskTypeFullName> must not be null.";
            }
            SetValidationError("TaskTypeFullName", result);
        }

        private string _extendedTaskConfigurationAsXml;
        public string ExtendedTaskConfigurationAsXml
        {
            get
            {
                return _extendedTaskConfigurationAsXml;
            }
            set
            {
                if (_extendedTaskConfigurationAsXml != value)
                {
                    var oldValue = _extendedTaskConfigurationAsXml;
                    _extendedTaskConfigurationAsXml = value;
                    Validate();
                    FirePropertyChanged("ExtendedTaskConfigurationAsXml");
                }
            }
        }

        private void ValidateExtendedTaskConfigurationAsXml()
        {
            String result = null;
            SetValidationError("ExtendedTaskConfigurationAsXml", result);
        }

        private string _errorLog;
        public string ErrorLog
        {
            get
            {
                return _errorLog;
            }
            // The internal setter does not revalidate. LocalizeErrorLog also uses it to replace
            // the raw text with its localized form.
            internal set
            {
                if (_errorLog != value)
                {
                    _errorLog = value;
                    FirePropertyChanged("ErrorLog");
                }
            }
        }

        private void ValidateErrorLog()
        {
            String result = null;
            SetValidationError("ErrorLog", result);
        }

        private bool _disabled;
        public bool Disabled
        {
            get
            {
                return _disabled;
            }
            set
            {
                if (_disabled != value)
                {
                    var oldValue = _disabled;
                    _disabled = value;
                    Validate();
                    FirePropertyChanged("Disabled");
                }
            }
        }

        private void ValidateDisabled()
        {
            String result = null;
            SetValidationError("Disabled", result);
        }

        private DateTime? _lastExecution;
        public DateTime? LastExecution
        {
            get
            {
                return _lastExecution;
            }
            internal set
            {
                if (_lastExecution != value)
                {
                    _lastExecution = value;
                    FirePropertyChanged("LastExecution");
                }
            }
        }

        private void ValidateLastExecution()
        {
            String result = null;
            SetValidationError("LastExecution", result);
        }

        private string _contextElementName;
        public string ContextElementName
        {
            get
            {
                return _contextElementName;
            }
            // Setting the name does not rerun Validate, so its error entry is refreshed only by
            // the next Validate call from another setter or from the load.
            internal set
            {
                if (_contextElementName != value)
                {
                    _contextElementName = value;
                    FirePropertyChanged("ContextElementName");
                }
            }
        }
        private void ValidateContextElementName()
        {
            String result = null;
            // The name is required only when ContextElementMustBeSet is true, and whitespace
            // counts as missing.
            if (string.IsNullOrWhiteSpace(_contextElementName) && ContextElementMustBeSet())
            {
                result = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("ContextElementName", result);
        }

        private EntityId _contextElementId;
        public EntityId ContextElementId
        {
            get
            {
                return _contextElementId;
            }
            // There is no early return: every assignment stores the value and revalidates. The
            // notification fires only when the id really differs, ignoring version, such as from
            // null to an id or from one entity to another. Going from null to null raises nothing.
            set
            {
                var oldValue = _contextElementId;
                _contextElementId = value;
                Validate();
                if (((oldValue == null) && (_contextElementId != null)) || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_contextElementId))))
                {
                    FirePropertyChanged("ContextElementId");
                }
            }
        }
        private void ValidateContextElementId()
        {
            String result = null;
            // Fails only when no id is set and the current task type requires a context element.
            if ((_contextElementId == null) && ContextElementMustBeSet())
            {
                result = "<ContextElementId> must not be null.";
            }
            SetValidationError("ContextElementId", result);
        }

        /// <summary>
        /// Returns true when no task type is chosen, so an unconfigured dialog reports the context
        /// element as missing until a type without such requirements is selected.
        /// </summary>
        private bool ContextElementMustBeSet()
        {
            if (string.IsNullOrWhiteSpace(TaskTypeFullName))
            {
                return true;
            }
            // If the entity type is set in the task config, the current context element can not be changed... it should be mandatory.
            // If the defaultstereotype hierarchy for the task is set, the generic dialog is used to select the context element and it should be mandatory.
            // If the task has a simple dialog to select the context element, it should be mandatory.
            if (!string.IsNullOrWhiteSpace(ContextEntityTypeFullName)
                || !string.IsNullOrWhiteSpace(ContextEntityDefaultStereotypeHierarchy)
                || UseSimpleDialogForSelectContextElement)
            {
                return true;
            }
            return false;
        }

        #region CopyFrom/To ViewData
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Assignment order matters here. TaskTypeFullName is assigned before the task entries
            // are copied, so when AvailableTasks is still empty its setter's lookups find nothing,
            // which is why the XML default is looked up again below. ContextElementId is assigned
            // after the task type, so a clearing triggered by the type change cannot erase the
            // loaded id.
            ObjectifTaskConfigurationDialogData dialogData = (ObjectifTaskConfigurationDialogData)viewData;

            Name = dialogData.Name;
            Start = dialogData.Start;
            End = dialogData.End;
            Interval = dialogData.Interval;
            TaskTypeFullName = dialogData.TaskTypeFullName;
            ExtendedTaskConfigurationAsXml = dialogData.ExtendedTaskConfigurationAsXml;
            ErrorLog = dialogData.ErrorLog;
            Disabled = dialogData.Disabled;
            LastExecution = dialogData.LastExecution;
            ContextElementName = dialogData.ContextElementName;
            ContextElementId = dialogData.ContextElementId;
            IsOneMinuteIntervalAllowed = dialogData.IsOneMinuteIntervalAllowed;
            GeneratedDocumentTemplateId = dialogData.GeneratedDocumentTemplateId;
            // Fills the task entries that every lookup keyed by TaskTypeFullName depends on.
            _availableTasks.CopyFromViewDataCollection(this, dialogData.AvailableTasks);
            // Child view data becomes a view model through the factory, with this model passed as
            // owner. A null child in the view data leaves the property null, and the property
            // setter sets the parent and revalidates.
            ExecutedExtension = dialogData.ExecutedExtension != null ? ViewModelFactory.GetOrCreate<ObjectifTaskConfigurationExtensionViewModel>(this, dialogData.ExecutedExtension) : null;
            TaskAvailableGeneratedDocumentTemplatesList = dialogData.TaskAvailableGeneratedDocumentTemplatesList != null ? ViewModelFactory.GetOrCreate<TaskAvailableGeneratedDocumentTemplatesListViewModel>(this, dialogData.TaskAvailableGeneratedDocumentTemplatesList) : null;
            // If task does not support extended config as xml, we are fine.
            // If an extended configuration as xml is already defined, we are fine.
            if (string.IsNullOrEmpty(ExtendedTaskConfigurationAsXml) && !string.IsNullOrEmpty(TaskTypeFullName) && SupportsExtendedTaskConfigurationAsXml)
            {
                AvailableTaskModel taskModel = (from AvailableTaskModel at in AvailableTasks
                                                where at.TaskTypeFullName == TaskTypeFullName
                                                select at).FirstOrDefault();
                if (taskModel != null)
                {
                    ExtendedTaskConfigurationAsXml = taskModel.DefaultExtendedTaskConfigurationAsXml;
                }
            }

            // Replaces the raw log with localized text before the final validation pass.
            LocalizeErrorLog(ErrorLog);
            Validate();
            // The interval choices are built only here, after IsOneMinuteIntervalAllowed and
            // Interval have been loaded. Later changes to the flag do not rebuild the list.
            InitAvailableIntervals();

            // From this point on, a task type change always replaces the extended XML with the new
            // type's default.
            _setDefaultTaskConfigurationOnTaskTypeChange = true;

            // For document tasks, the loaded GeneratedDocumentTemplateId is matched against the
            // loaded template list to set SelectedGeneratedDocumentTemplate.
            if (IsGenerateDynamicDocumentTask)
            {
                PreselectGeneratedDocumentTemplate();
            }
        }

        /// <summary>
        /// Localizes the message part of each log line. Lines are split on Environment.NewLine with
        /// empty ones dropped. Text after the last colon is used as a localization key, and the
        /// text before it is kept. For example, "Step A: KeyX" becomes "Step A: " followed by the
        /// localized KeyX. Lines are rejoined with a blank line between them.
        /// </summary>
        private void LocalizeErrorLog(string errorLog)
        {
            try
            {
                if (String.IsNullOrEmpty(errorLog))
                {
                    return;
                }

                var errorLines = errorLog.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                List<string> translatedLines = new List<string>();

                foreach (var errorLine in errorLines)
                {
                    try
                    {
                        // Taking the last colon keeps any earlier colons in the description. With
                        // no colon the index is -1, Remove throws, and the inner catch keeps that
                        // line unchanged.
                        var index = errorLine.LastIndexOf(':');
                        var description = errorLine.Remove(index);
                        // After the colon is removed, leftover colons and surrounding spaces are
                        // trimmed so the key is looked up bare.
                        var message = LocalizationService.Localize(errorLine.Remove(0, index + 1).TrimStart(':').Trim(), false, true);
                        translatedLines.Add(String.Format("{0}: {1}", description, message));
                    }
                    catch (Exception)
                    {
                        translatedLines.Add(errorLine);
                    }
                }
                ErrorLog = string.Join(Environment.NewLine + Environment.NewLine, translatedLines);
            }
            catch (Exception)
            {
                // Any failure outside the per-line handling restores the raw log text.
                ErrorLog = errorLog;
            }
        }

        /// <summary>
        /// Writes back the user-editable values. ErrorLog, LastExecution, ContextElementName,
        /// IsOneMinuteIntervalAllowed and AvailableTasks only flow in from the view data and are
        /// not copied here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var dialogData = (ObjectifTaskConfigurationDialogData)viewData;
            dialogData.Name = Name;
            dialogData.Start = Start;
            dialogData.End = End;
            dialogData.Interval = Interval;
            dialogData.TaskTypeFullName = TaskTypeFullName;
            dialogData.ExtendedTaskConfigurationAsXml = ExtendedTaskConfigurationAsXml;
            dialogData.Disabled = Disabled;
            dialogData.ContextElementId = ContextElementId;
            dialogData.GeneratedDocumentTemplateId = GeneratedDocumentTemplateId;
            // Child view models are turned back into view data, and a null child stays null.
            dialogData.ExecutedExtension = ExecutedExtension != null ? ExecutedExtension.GetViewData<ObjectifTaskConfigurationExtensionViewData>() : null;
            dialogData.TaskAvailableGeneratedDocumentTemplatesList = TaskAvailableGeneratedDocumentTemplatesList != null ? TaskAvailableGeneratedDocumentTemplatesList.GetViewData<TaskAvailableGeneratedDocumentTemplatesListViewData>() : null;

            // For DynamicDocumentViewTasks set the selected dynamicDocumentTemplate as GeneratedDocumentTemplateId
            if (IsGenerateDynamicDocumentTask)
            {
                // For document tasks this overwrites the value assigned above with the id of the
                // selected template, or null when nothing is selected.
                dialogData.GeneratedDocumentTemplateId = SelectedGeneratedDocumentTemplate?.EntityId;
            }
        }

        /// <summary>
        /// Yields, in this order, whichever of this model's own EntityId, the context element id
        /// and the template id are not null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ContextElementId != null)
            {
                yield return ContextElementId;
            }

            if (GeneratedDocumentTemplateId != null)
            {
                yield return GeneratedDocumentTemplateId;
            }
        }
        #endregion

        #region AvailableTasks

        /// <summary>
        /// The mutable backing list. Outside code reads it through AvailableTasks and changes it
        /// through the methods below.
        /// </summary>
        private readonly ViewModelCollection<AvailableTaskModel> _availableTasks = new ViewModelCollection<AvailableTaskModel>();
        public ReadOnlyObservableCollection<AvailableTaskModel> AvailableTasks
        {
            get;
            private set;
        }
        /// <summary>
        /// The projection is re-evaluated on every enumeration, so it follows later changes to
        /// AvailableTasks.
        /// </summary>
        public IEnumerable<string> AvailableTaskFullNames
        {
            get
            {
                return AvailableTasks.Select(at => at.TaskTypeFullName);
            }
        }

        /// <summary>
        /// With localInitialization true, the item is created and initialised here using this
        /// model's EntityId. Otherwise ViewModelService initialises it. In both cases the item is
        /// added to AvailableTasks and returned.
        /// </summary>
        public AvailableTaskModel CreateItemInAvailableTasks(bool localInitialization)
        {
            AvailableTaskModel item;
            if (localInitialization)
            {
                item = new AvailableTaskModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<AvailableTaskModel>(this, 0, null);
            }

            _availableTasks.Add(this, item);

            return item;
        }

        public void RemoveItemFromAvailableTasks(AvailableTaskModel item)
        {
            _availableTasks.Remove(item);
        }
        private void ValidateAvailableTasks()
        {
            String result = null;
            SetValidationError("AvailableTasks", result);
        }

        /// <summary>
        /// Extends the base children with every task entry plus the extension and template-list
        /// child fields.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> retVal = base.GetChildren();

            retVal.AddRange(_availableTasks.Cast<ViewModel>());
            retVal.Add(_executedExtension);
            retVal.Add(_taskAvailableGeneratedDocumentTemplatesList);
            return retVal;
        }

        /// <summary>
        /// Attaches a child by the name of the property it belongs to, and unknown names go to the
        /// base. The backing fields are assigned directly, so unlike the public setters no
        /// validation or notification runs here.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "AvailableTasks":
                    _availableTasks.Add((AvailableTaskModel)childViewModel);
                    break;
                case "ExecutedExtension":
                    _executedExtension = (ObjectifTaskConfigurationExtensionViewModel)childViewModel;
                    break;
                case "TaskAvailableGeneratedDocumentTemplatesList":
                    _taskAvailableGeneratedDocumentTemplatesList = (TaskAvailableGeneratedDocumentTemplatesListViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Each child gets this model as its parent, including children handled by the base.
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        #region Custom Methods

        private void ValidateInterval()
        {
            String result = null;
            SetValidationError("Interval", result);
        }

        public string ContextEntityTypeFullName
        {
            get { return GetContextEntityTypeFullName(TaskTypeFullName); }
        }
        /// <summary>
        /// Returns empty for an empty or unknown type, otherwise the context entity type of the
        /// first matching entry.
        /// </summary>
        private string GetContextEntityTypeFullName(string taskTypeFullName)
        {
            if (string.IsNullOrEmpty(taskTypeFullName))
            {
                return string.Empty;
            }

            // A linear search where the first entry wins if several share a type name. The
            // properties below repeat this same lookup.
            var availableTask = (from AvailableTaskModel at in AvailableTasks
                                 where at.TaskTypeFullName == taskTypeFullName
                                 select at).FirstOrDefault();

            if (availableTask == null)
            {
                return string.Empty;
            }
            return availableTask.ContextEntityTypeFullName;
        }

        public bool SupportsExtendedTaskConfigurationAsXml
        {
            get
            {
                // Without a selected type, or without a matching entry, XML is reported as
                // unsupported.
                if (string.IsNullOrEmpty(TaskTypeFullName))
                {
                    return false;
                }
                var availableTask = (from AvailableTaskModel at in AvailableTasks
                                     where at.TaskTypeFullName == TaskTypeFullName
                                     select at).FirstOrDefault();
                if (availableTask == null)
                {
                    return false;
                }

                return availableTask.SupportsExtendedTaskConfigurationAsXml;
            }
        }

        public string ContextEntityDefaultStereotypeHierarchy
        {
            get
            {
                // Returns an empty string when no type is selected or none matches.
                // ContextElementMustBeSet treats that as no hierarchy.
                if (string.IsNullOrEmpty(TaskTypeFullName))
                {
                    return string.Empty;
                }

                var availableTask = (from AvailableTaskModel at in AvailableTasks
                                     where at.TaskTypeFullName == TaskTypeFullName
                                     select at).FirstOrDefault();
                if (availableTask == null)
                {
                    return string.Empty;
                }

                return availableTask.ContextEntityDefaultStereotypeHierarchy;
            }
        }

        public List<string> SelectContextElementDialogFilters
        {
            get
            {
                // Returns null, not an empty list, when no type is selected or none matches.
                if (string.IsNullOrEmpty(TaskTypeFullName))
                {
                    return null;
                }
                var availableTask = (from AvailableTaskModel at in AvailableTasks
                                     where at.TaskTypeFullName == TaskTypeFullName
                                     select at).FirstOrDefault();
                if (availableTask == null)
                {
                    return null;
                }
                return availableTask.SelectContextElementDialogFilters;
            }
        }

        public bool UseSimpleDialogForSelectContextElement
        {
            get
            {
                // Returns false when no type is selected or none matches, so
                // ContextElementMustBeSet does not require a context element on this account.
                if (string.IsNullOrEmpty(TaskTypeFullName))
                {
                    return false;
                }
                var availableTask = (from AvailableTaskModel at in AvailableTasks
                                     where at.TaskTypeFullName == TaskTypeFullName
                                     select at).FirstOrDefault();
                if (availableTask == null)
                {
                    return false;
                }
                return availableTask.UseSimpleDialogForSelectContextElement;
            }
        }

        public EntityId ProjectId
        {
            get
            {
                // Read from the workspace on every access, so the result follows whichever project
                // is active at that moment.
                var activeProject = WorkspaceService.GetActiveProject();   // will return either an entity or null
                return activeProject != null ? activeProject.EntityId : null;
            }
        }

        public EntityId OrganizationId
        {
            get
            {
                var activeOrganization = WorkspaceService.GetActiveOrganization();   // will return either an entity or null
                return activeOrganization != null ? activeOrganization.EntityId : null;
            }
        }

        public override bool IsManualRefreshDisabled
        {
            // Manual refresh is always reported as disabled for this dialog.
            get { return true; }
        }

        private bool _isReadOnly;

        /// <summary>
        /// get/set ReadOnly property
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Validation for ReadOnly property
        /// </summary>
        private void ValidateIsReadOnly()
        {
            String result = null;
            SetValidationError("IsReadOnly", result);
        }

        private ObjectifTaskConfigurationExtensionViewModel _executedExtension;

        /// <summary>
        /// get/set ExecutedExtension property
        /// </summary>
        public ObjectifTaskConfigurationExtensionViewModel ExecutedExtension
        {
            get
            {
                return _executedExtension;
            }
            set
            {
                // Compared by reference. A non-null extension gets this model as its parent before
                // validation runs.
                if (!ReferenceEquals(_executedExtension, value))
                {
                    _executedExtension = value;
                    if (_executedExtension != null)
                    {
                        _executedExtension.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ExecutedExtension");
                }
            }
        }

        /// <summary>
        /// Validation for ExecutedExtension property
        /// </summary>
        private void ValidateExecutedExtension()
        {
            String result = null;
            // The extension is required only while the extension-runner task type is selected.
            if (_executedExtension == null && TaskTypeFullName == ExecuteExtensionTaskFullName)
            {
                result = "<ExecutedExtension> must not be null.";
            }

            SetValidationError("ExecutedExtension", result);
        }

        /// <summary>
        /// Reads and writes the Name of the extension child. Without an extension the getter
        /// returns empty and the setter does nothing.
        /// </summary>
        public string ExecutedExtensionName
        {
            get
            {
                if (_executedExtension == null)
                {
                    return string.Empty;
                }
                return _executedExtension.Name;
            }
            set
            {
                if (_executedExtension != null && _executedExtension.Name != value)
                {
                    _executedExtension.Name = value;
                    Validate();
                    FirePropertyChanged("ExecutedExtensionName");
                }
            }
        }

        /// <summary>
        /// Validation for ExecutedExtensionName property
        /// </summary>
        private void ValidateExecutedExtensionName()
        {
            String result = null;
            // A missing extension or a blank extension name fails, but only for the
            // extension-runner task type.
            if (_executedExtension == null || string.IsNullOrWhiteSpace(_executedExtension.Name))
            {
                if (TaskTypeFullName == ExecuteExtensionTaskFullName)
                {
                    result = LocalizationService.Localize("TaskDialog_Validation_ExtensionIsEmpty");
                }
            }

            SetValidationError("ExecutedExtensionName", result);
        }

        private bool _isOneMinuteIntervalAllowed;
        public bool IsOneMinuteIntervalAllowed
        {
            get
            {
                return _isOneMinuteIntervalAllowed;
            }
            set
            {
                if (_isOneMinuteIntervalAllowed != value)
                {
                    var oldValue = _isOneMinuteIntervalAllowed;
                    _isOneMinuteIntervalAllowed = value;
                    Validate();
                    FirePropertyChanged("IsOneMinuteIntervalAllowed");
                }
            }
        }

        private void ValidateIsOneMinuteIntervalAllowed()
        {
            string result = null;
            SetValidationError("IsOneMinuteIntervalAllowed", result);
        }

        public Array AvailableTaskIntervals
        {
            get
            {
                // Returns a new array copy on every access.
                return _availableTaskIntervals.ToArray();
            }
        }

        private IList<TaskInterval> _availableTaskIntervals = new List<TaskInterval>();
        /// <summary>
        /// Lists every TaskInterval value. When one-minute runs are not allowed, an EveryMinute
        /// interval is moved to FifteenMinutes and the first enum value is removed, which relies on
        /// EveryMinute being declared first.
        /// </summary>
        private void InitAvailableIntervals()
        {
            _availableTaskIntervals = Enum.GetValues(typeof(TaskInterval)).Cast<TaskInterval>().ToList();
            if (!IsOneMinuteIntervalAllowed)
            {
                if (Interval == TaskInterval.EveryMinute)
                {
                    // Assigned through the property, so this also revalidates and notifies.
                    Interval = TaskInterval.FifteenMinutes;
                }
                _availableTaskIntervals.RemoveAt(0);
            }
        }

        private void ValidateGeneratedDocumentTemplateId()
        {
            string result = null;
            SetValidationError("GeneratedDocumentTemplateId", result);
        }

        public EntityId GeneratedDocumentTemplateId
        {
            get
            {
                return _generatedDocumentTemplateId;
            }

            // Like ContextElementId, the value is always stored and revalidated, but notification
            // happens only on a change ignoring version.
            set
            {
                var oldValue = _generatedDocumentTemplateId;
                _generatedDocumentTemplateId = value;
                Validate();
                if ((oldValue == null && _generatedDocumentTemplateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_generatedDocumentTemplateId)))
                {
                    FirePropertyChanged("GeneratedDocumentTemplateId");
                }
            }
        }
        private EntityId _generatedDocumentTemplateId;

        private TaskAvailableGeneratedDocumentTemplatesListViewModel _taskAvailableGeneratedDocumentTemplatesList;
        public TaskAvailableGeneratedDocumentTemplatesListViewModel TaskAvailableGeneratedDocumentTemplatesList
        {
            get
            {
                return _taskAvailableGeneratedDocumentTemplatesList;
            }
            set
            {
                // Compared by reference. A non-null list gets this model as its parent.
                if (!ReferenceEquals(_taskAvailableGeneratedDocumentTemplatesList, value))
                {
                    _taskAvailableGeneratedDocumentTemplatesList = value;
                    if (_taskAvailableGeneratedDocumentTemplatesList != null)
                    {
                        _taskAvailableGeneratedDocumentTemplatesList.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("TaskAvailableGeneratedDocumentTemplatesList");
                }
            }
        }
        private void ValidateTaskAvailableGeneratedDocumentTemplatesList()
        {
            string result = null;
            SetValidationError("TaskAvailableGeneratedDocumentTemplatesList", result);
        }

        public bool IsGenerateDynamicDocumentTask => TaskTypeFullName == GenerateDynamicDocumentTaskFullName;

        /// <summary>
        /// Fetches a fresh template list from the task manager service operation. The as cast turns
        /// a result of any other type into null. The selection is then recomputed against the new
        /// list.
        /// </summary>
        public void RefreshAvailableDynamicDocumentTemplateCommandInfos()
        {
            TaskAvailableGeneratedDocumentTemplatesList = ViewModelService.ExecuteOperation(
                TaskManagerServiceName,
                QueryAvailableGeneratedDocumentTemplateListOperation,
                this,
                this,
                Enumerable.Empty<ViewModel>(),
                false, null) as TaskAvailableGeneratedDocumentTemplatesListViewModel;
            PreselectGeneratedDocumentTemplate();
        }

        /// <summary>
        /// The selection rule is as follows. No list gives null. No GeneratedDocumentTemplateId
        /// gives the first template. Otherwise the template whose id matches ignoring version is
        /// chosen, falling back to the first one. An empty list gives null, which fails validation
        /// for document tasks.
        /// </summary>
        private void PreselectGeneratedDocumentTemplate()
        {
            TaskAvailableGeneratedDocumentTemplateViewModel GetPreselectedGeneratedDocumentTemplate()
            {
                if (TaskAvailableGeneratedDocumentTemplatesList == null)
                {
                    return null;
                }

                var generatedDocumentTemplates = TaskAvailableGeneratedDocumentTemplatesList.TaskAvailableGeneratedDocumentTemplates;
                if (GeneratedDocumentTemplateId == null)
                {
                    return generatedDocumentTemplates.FirstOrDefault();
                }

                return generatedDocumentTemplates.FirstOrDefault(dt => dt.EntityId.EqualsIgnoreVersion(GeneratedDocumentTemplateId))
                    ?? generatedDocumentTemplates.FirstOrDefault();
            }

            SelectedGeneratedDocumentTemplate = GetPreselectedGeneratedDocumentTemplate();
        }

        private TaskAvailableGeneratedDocumentTemplateViewModel _selectedGeneratedDocumentTemplate;
        public TaskAvailableGeneratedDocumentTemplateViewModel SelectedGeneratedDocumentTemplate
        {
            get
            {
                return _selectedGeneratedDocumentTemplate;
            }
            set
            {
                // Compared by reference. Each new selection revalidates, so the required-template
                // error clears as soon as one is picked.
                if (!ReferenceEquals(_selectedGeneratedDocumentTemplate, value))
                {
                    _selectedGeneratedDocumentTemplate = value;
                    Validate();
                    FirePropertyChanged("SelectedGeneratedDocumentTemplate");
                }
            }
        }
        private void ValidateSelectedGeneratedDocumentTemplate()
        {
            string result = null;
            // A template is required only while the document-generation task type is selected.
            if (_selectedGeneratedDocumentTemplate == null && IsGenerateDynamicDocumentTask)
            {
                result = "<SelectedGeneratedDocumentTemplate> must not be null.";
            }
            SetValidationError("SelectedGeneratedDocumentTemplate", result);
        }

        #endregion
    }
}
