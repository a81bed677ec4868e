/*
 * Holds one scheduled task configuration for display and editing. CopyFromViewData fills every
 * field from an ObjectifTaskConfigurationViewData and then corrects the interval. CopyToViewData
 * writes back only the five fields that have public setters. Each property raises its change
 * notification only when the value really differs; entity ids are compared with
 * EqualsIgnoreVersion. Every public setter runs Validate before notifying, and Validate calls one
 * check per property that hands SetValidationError a null error. GetObservedEntityIds reports the
 * non-null entity ids this model refers to.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable RedundantNameQualifier
// ReSharper disable RedundantUsingDirective
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels
{

    /// <summary>
    /// The attribute names ObjectifTaskConfigurationViewData as the view data type, and both copy
    /// methods cast their argument to it, so passing any other ViewData throws
    /// InvalidCastException.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas.ObjectifTaskConfigurationViewData))]
    public class ObjectifTaskConfigurationViewModel : ValidatingViewModel
    {
        #region Std names
        #region Std fields
		
		/// <summary>
		/// Backing fields are assigned only through their properties, so change notifications are
		/// never skipped.
		/// </summary>
		private string _name;

        public string Name
        {
            get { return _name; }
            // The setter is internal, so code outside the assembly can change Name only through
            // CopyFromViewData. Unlike the public setters further down, it does not call Validate.
            // Assigning the same string again returns early and raises no event.
            internal set
            {
                if (_name == value)
                {
                    return;
                }
                _name = value;
                FirePropertyChanged("Name");
            }
        }
		
		private System.DateTime _start;

        public System.DateTime Start
        {
            get { return _start; }
            internal set
            {
                if (_start == value)
                {
                    return;
                }
                _start = value;
                FirePropertyChanged("Start");
            }
        }
		
		private System.DateTime? _end;

        public System.DateTime? End
        {
            get { return _end; }
            internal set
            {
                // Nullable.Equals treats two nulls as equal and null against a value as different,
                // so replacing null with null raises nothing while clearing a set End raises
                // "End".
                if (Nullable.Equals(_end, value))
                {
                    return;
                }
                _end = value;
                FirePropertyChanged("End");
            }
        }
		
		/// <summary>
		/// After copying, AdjustIntervalWhenOneMinuteIntervalNotAllowed may replace the value that
		/// came from the view data.
		/// </summary>
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TaskInterval _interval;

        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TaskInterval Interval
        {
            get { return _interval; }
            internal set
            {
                if (_interval == value)
                {
                    return;
                }
                _interval = value;
                FirePropertyChanged("Interval");
            }
        }
		
		private string _taskTypeFullName;

        public string TaskTypeFullName
        {
            get { return _taskTypeFullName; }
            internal set
            {
                if (_taskTypeFullName == value)
                {
                    return;
                }
                _taskTypeFullName = value;
                FirePropertyChanged("TaskTypeFullName");
            }
        }
		
		/// <summary>
		/// Kept as a raw string; nothing in this class parses or checks the XML.
		/// </summary>
		private string _extendedTaskConfigurationAsXml;

        public string ExtendedTaskConfigurationAsXml
        {
            get { return _extendedTaskConfigurationAsXml; }
            internal set
            {
                if (_extendedTaskConfigurationAsXml == value)
                {
                    return;
                }
                _extendedTaskConfigurationAsXml = value;
                FirePropertyChanged("ExtendedTaskConfigurationAsXml");
            }
        }
		
		private string _organizationName;

        public string OrganizationName
        {
            get { return _organizationName; }
            internal set
            {
                if (_organizationName == value)
                {
                    return;
                }
                _organizationName = value;
                FirePropertyChanged("OrganizationName");
            }
        }
		
		private string _projectName;

        public string ProjectName
        {
            get { return _projectName; }
            internal set
            {
                if (_projectName == value)
                {
                    return;
                }
                _projectName = value;
                FirePropertyChanged("ProjectName");
            }
        }
		
		private string _contextElementName;

        public string ContextElementName
        {
            get { return _contextElementName; }
            internal set
            {
                if (_contextElementName == value)
                {
                    return;
                }
                _contextElementName = value;
                FirePropertyChanged("ContextElementName");
            }
        }
		
		private Ixtevo.RiaFramework.RiaViewData.EntityId _organizationId;

        public Ixtevo.RiaFramework.RiaViewData.EntityId OrganizationId
        {
            get { return _organizationId; }
            internal set
            {
                // The field takes the new instance before the comparison, so it is stored even
                // when no event fires. Both null gives no event. When
                // oldValue.EqualsIgnoreVersion(new) returns true, the new instance is kept
                // silently.
                var oldValue = _organizationId;
                _organizationId = value;
                if ((oldValue == null && _organizationId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_organizationId)) )
                {
                    FirePropertyChanged("OrganizationId");
                }
            }
        }
		
		private Ixtevo.RiaFramework.RiaViewData.EntityId _projectId;

        public Ixtevo.RiaFramework.RiaViewData.EntityId ProjectId
        {
            get { return _projectId; }
            internal set
            {
                var oldValue = _projectId;
                _projectId = value;
                if ((oldValue == null && _projectId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId)) )
                {
                    FirePropertyChanged("ProjectId");
                }
            }
        }
		
		private Ixtevo.RiaFramework.RiaViewData.EntityId _contextElementId;

        public Ixtevo.RiaFramework.RiaViewData.EntityId ContextElementId
        {
            get { return _contextElementId; }
            internal set
            {
                var oldValue = _contextElementId;
                _contextElementId = value;
                if ((oldValue == null && _contextElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId)) )
                {
                    FirePropertyChanged("ContextElementId");
                }
            }
        }
		#endregion Std fields
        #region Std constructors
        /// <summary>
        /// The constructor sets nothing; state arrives later through CopyFromViewData or, in the
        /// collection view model, through InitNew.
        /// </summary>
        public ObjectifTaskConfigurationViewModel()
        {
            ;
        }
        #endregion Std constructors
        #region Std copying
        /// <summary>
        /// Copies in a fixed order. The internal-setter properties only raise change events.
        /// ErrorLog, Disabled, LastExecution, CurrentUserCanAccessContext, ExecutedExtensionName,
        /// ExecutedExtensionId and IsOneMinuteIntervalAllowed each run Validate when their value
        /// changes, so one copy can validate several times.
        /// </summary>
        protected override void CopyFromViewData( Ixtevo.RiaFramework.RiaViewData.ViewData viewData )
        {
            var data = ((Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas.ObjectifTaskConfigurationViewData)viewData);
            Name = data.Name;
            Start = data.Start;
            End = data.End;
            Interval = data.Interval;
            TaskTypeFullName = data.TaskTypeFullName;
            ExtendedTaskConfigurationAsXml = data.ExtendedTaskConfigurationAsXml;
            OrganizationName = data.OrganizationName;
            ProjectName = data.ProjectName;
            ContextElementName = data.ContextElementName;
            OrganizationId = data.OrganizationId;
            ProjectId = data.ProjectId;
            ContextElementId = data.ContextElementId;
            ErrorLog = data.ErrorLog;
            Disabled = data.Disabled;
            LastExecution = data.LastExecution;
            CurrentUserCanAccessContext = data.CurrentUserCanAccessContext;
            ExecutedExtensionName = data.ExecutedExtensionName;
            ExecutedExtensionId = data.ExecutedExtensionId;
            OrganizationOrganizationKind = data.OrganizationOrganizationKind;
            ProjectProjectKind = data.ProjectProjectKind;
            IsOneMinuteIntervalAllowed = data.IsOneMinuteIntervalAllowed;
            // This must stay after the IsOneMinuteIntervalAllowed assignment, because it reads
            // that flag together with Interval. For example, with Interval EveryMinute and the
            // flag false, Interval becomes OneMinutePlusOneSecond and "Interval" is raised.
            AdjustIntervalWhenOneMinuteIntervalNotAllowed();
        }

        /// <summary>
        /// This is a lazy iterator, so the ids are read when the caller enumerates it, not when it
        /// is called. It yields the model's own EntityId, then the organization, project, context
        /// element and executed extension ids, skipping nulls. It returns an empty sequence when
        /// all are null.
        /// </summary>
        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if ( OrganizationId != null )
            {
                yield return OrganizationId ;
            } 
            if ( ProjectId != null )
            {
                yield return ProjectId ;
            } 
            if ( ContextElementId != null )
            {
                yield return ContextElementId ;
            } 
            if ( ExecutedExtensionId != null )
            {
                yield return ExecutedExtensionId ;
            }
        }

        #endregion Std copying
        #endregion Std names

        #region Std validation
		
		private string _errorLog;
		
		public string ErrorLog
		{
			get { return _errorLog; }
			// The public setter runs Validate before FirePropertyChanged, so validation errors are
			// already set when listeners react to the change.
			set
			{
				// The string != operator compares contents, so assigning an equal but separate
				// string does nothing.
				if ( _errorLog != value )
				{
					var oldValue = _errorLog;
					_errorLog = value;
					Validate();
					FirePropertyChanged("ErrorLog");
				}
			}
		}
		
		private bool _disabled;
		
		public bool Disabled
		{
			get { return _disabled; }
			set
			{
				if ( _disabled != value )
				{
					var oldValue = _disabled;
					_disabled = value;
					Validate();
					FirePropertyChanged("Disabled");
				}
			}
		}
		
		private System.DateTime? _lastExecution;
		
		public System.DateTime? LastExecution
		{
			get { return _lastExecution; }
			set
			{
				// Nullable.Equals handles null on either side. A change from null to a value, or
				// between two values, validates and notifies.
				if (Nullable.Equals(_lastExecution, value) == false) 
				{
				    var oldValue = _lastExecution;
					_lastExecution = value;
					Validate();
					FirePropertyChanged("LastExecution");
				}
			}
		}

        #region Std validation execution
        /// <summary>
        /// Runs every per-property check in a fixed order on each call. A new property gets a
        /// validation entry only if its Validate method is added to this list.
        /// </summary>
        protected override void Validate()
		{
			ValidateName();
			ValidateStart();
			ValidateEnd();
			ValidateInterval();
			ValidateTaskTypeFullName();
			ValidateExtendedTaskConfigurationAsXml();
			ValidateOrganizationName();
			ValidateProjectName();
			ValidateContextElementName();
			ValidateOrganizationId();
			ValidateProjectId();
			ValidateContextElementId();
			ValidateErrorLog();
			ValidateDisabled();
			ValidateLastExecution();
			ValidateCurrentUserCanAccessContext();
			ValidateExecutedExtensionName();
			ValidateExecutedExtensionId();
			ValidateOrganizationOrganizationKind();
			ValidateProjectProjectKind();
			ValidateIsOneMinuteIntervalAllowed();
		}

        /// <summary>
        /// Every Validate method shares this shape: newError is what SetValidationError receives
        /// under the property name. Here nothing assigns it, so it stays null.
        /// </summary>
        private void ValidateName()
        {
            string newError = null;
            SetValidationError("Name", newError);
        }

        private void ValidateStart()
        {
            string newError = null;
            SetValidationError("Start", newError);
        }

        private void ValidateEnd()
        {
            string newError = null;
            SetValidationError("End", newError);
        }


        private void ValidateInterval()
        {
            string newError = null;
            SetValidationError("Interval", newError);
        }

        private void ValidateTaskTypeFullName()
        {
            string newError = null;
            SetValidationError("TaskTypeFullName", newError);
        }

        private void ValidateExtendedTaskConfigurationAsXml()
        {
            string newError = null;
            SetValidationError("ExtendedTaskConfigurationAsXml", newError);
        }


        private void ValidateOrganizationName()
        {
            string newError = null;
            SetValidationError("OrganizationName", newError);
        }

        private void ValidateProjectName()
        {
            string newError = null;
            SetValidationError("ProjectName", newError);
        }

        private void ValidateContextElementName()
        {
            string newError = null;
            SetValidationError("ContextElementName", newError);
        }


        private void ValidateOrganizationId()
        {
            string newError = null;
            SetValidationError("OrganizationId", newError);
        }

        private void ValidateProjectId()
        {
            string newError = null;
            SetValidationError("ProjectId", newError);
        }

        private void ValidateContextElementId()
        {
            string newError = null;
            SetValidationError("ContextElementId", newError);
        }


        private void ValidateErrorLog()
        {
            string newError = null;
            SetValidationError("ErrorLog", newError);
		}
		
        private void ValidateDisabled()
        {
            string newError = null;
            SetValidationError("Disabled", newError);
		}
		
        private void ValidateLastExecution()
        {
            string newError = null;
            SetValidationError("LastExecution", newError);
        }
        #endregion Std validation execution

        #region Std copying
        /// <summary>
        /// Writes back only ErrorLog, Disabled, LastExecution, ExecutedExtensionName and
        /// ExecutedExtensionId. Fields with internal setters, including an Interval changed by the
        /// one-minute adjustment, are not copied into viewData here.
        /// </summary>
        protected override void CopyToViewData( Ixtevo.RiaFramework.RiaViewData.ViewData viewData )
        {
            var data = ((Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas.ObjectifTaskConfigurationViewData)viewData);
            data.ErrorLog = ErrorLog;
            data.Disabled = Disabled;
            data.LastExecution = LastExecution;
            data.ExecutedExtensionName = ExecutedExtensionName;
            data.ExecutedExtensionId = ExecutedExtensionId;
        }
        #endregion Std copying
        #endregion Std validation

        #region Std nonmergable members

        private bool _currentUserCanAccessContext;
        
        /// <summary>
        /// CopyFromViewData fills this value, but CopyToViewData does not write it back.
        /// </summary>
        public bool CurrentUserCanAccessContext
        {
            get { return _currentUserCanAccessContext; }
            set
            {
                if ( _currentUserCanAccessContext != value )
                {
                    var oldValue = _currentUserCanAccessContext;
                    _currentUserCanAccessContext = value;
                    Validate();
                    FirePropertyChanged("CurrentUserCanAccessContext");
                }
            }
        }

        private void ValidateCurrentUserCanAccessContext()
        {
            string newError = null;
            SetValidationError("CurrentUserCanAccessContext", newError);
        }

        private string _executedExtensionName;

        public string ExecutedExtensionName
        {
            get { return _executedExtensionName; }
            set
            {
                if ( _executedExtensionName != value )
                {
                    var oldValue = _executedExtensionName;
                    _executedExtensionName = value;
                    Validate();
                    FirePropertyChanged("ExecutedExtensionName");
                }
            }
        }

        private Ixtevo.RiaFramework.RiaViewData.EntityId _executedExtensionId;

        public Ixtevo.RiaFramework.RiaViewData.EntityId ExecutedExtensionId
        {
            get { return _executedExtensionId; }
            // This setter has no early return, so Validate runs on every assignment, even an equal
            // one. The event still fires only when the id differs under the rule used by the other
            // id properties.
            set
            {
                var oldValue = _executedExtensionId;
                _executedExtensionId = value;
                Validate();
                if ((oldValue == null && _executedExtensionId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_executedExtensionId)) )
                {
                    FirePropertyChanged("ExecutedExtensionId");
                }
            }
        }
        private void ValidateExecutedExtensionName()
        {
            string newError = null;
            SetValidationError("ExecutedExtensionName", newError);
        }

        private void ValidateExecutedExtensionId()
        {
            string newError = null;
            SetValidationError("ExecutedExtensionId", newError);
        }

        /// <summary>
        /// The setter is internal and does not validate. The value is copied in from view data and
        /// never written back.
        /// </summary>
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.OrganizationKind _organizationOrganizationKind;

        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.OrganizationKind OrganizationOrganizationKind
        {
            get { return _organizationOrganizationKind; }
            internal set
            {
                if (_organizationOrganizationKind == value)
                {
                    return;
                }
                _organizationOrganizationKind = value;
                FirePropertyChanged("OrganizationOrganizationKind");
            }
        }

        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind _projectProjectKind;

        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind ProjectProjectKind
        {
            get { return _projectProjectKind; }
            internal set
            {
                if (_projectProjectKind == value)
                {
                    return;
                }
                _projectProjectKind = value;
                FirePropertyChanged("ProjectProjectKind");
            }
        }

        private void ValidateOrganizationOrganizationKind()
        {
            string newError = null;
            SetValidationError("OrganizationOrganizationKind", newError);
        }

        private void ValidateProjectProjectKind()
        {
            string newError = null;
            SetValidationError("ProjectProjectKind", newError);
        }
        private bool _isOneMinuteIntervalAllowed;
        
        public bool IsOneMinuteIntervalAllowed
        {
            get { return _isOneMinuteIntervalAllowed; }
            // Changing this flag on its own does not re-run the interval adjustment; only
            // CopyFromViewData calls it.
            set
            {
                if ( _isOneMinuteIntervalAllowed != value )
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
            string newError = null;
            SetValidationError("IsOneMinuteIntervalAllowed", newError);
        }

        /// <summary>
        /// Returns early when one-minute runs are allowed or when Interval is anything other than
        /// EveryMinute. Only the combination of a disallowed flag and EveryMinute rewrites
        /// Interval, to OneMinutePlusOneSecond.
        /// </summary>
        private void AdjustIntervalWhenOneMinuteIntervalNotAllowed()
        {
            if (IsOneMinuteIntervalAllowed)
                return;

            if (Interval != TaskInterval.EveryMinute)
                return;

            Interval = TaskInterval.OneMinutePlusOneSecond;
        }

        /// <summary>
        /// With no ProjectId, the owner is the organization; otherwise it is the project. For
        /// example, ProjectId null and OrganizationName "Sales" returns "Sales". No setter in this
        /// class raises a change event for OwnerName.
        /// </summary>
        public string OwnerName
        {
            get
            {
                return ProjectId == null ? OrganizationName : ProjectName;
            }
        }
        #endregion Std nonmergable members
    }
}
