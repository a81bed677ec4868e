/*
 * Holds the client-side view models for available tasks, the task configuration extension, the
 * system task configurations pane, the generated document template list and each template in it.
 * Each model is filled from its matching view data type in CopyFromViewData, which runs every
 * value through the property setters. A setter stores a value and raises a change notification
 * only when it differs, and the change notifications for derived display properties are raised by
 * hand at the end of the copy. The pane and list models keep their items in a private
 * ViewModelCollection behind a read-only observable wrapper, add items through their CreateItem or
 * AddChild methods, and report them as children. The extension and pane models also override
 * CopyToViewData to write values back, and every model lists the entity ids it observes in
 * GetObservedEntityIds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Handlers;
using Ixtevo.Objectif.Components.CoreComponent;
using CoreViewDatas = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using CoreViewServices = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;


namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels
{
	#region Code Generated EventListeners
	#endregion

	#region Code Generated ViewModels
	/// <summary>
	/// Describes one available task type as read from AvailableTaskData. Its setters are internal,
	/// so code outside this assembly can read the values but cannot set them.
	/// </summary>
	[ViewModel(typeof(AvailableTaskData))]
	public class AvailableTaskModel : ViewModel
	{
		private string _taskTypeFullName;
		private bool _supportsExtendedTaskConfigurationAsXml;
		private string _contextEntityTypeFullName;
		private string _contextEntityDefaultStereotypeHierarchy;
		private string _defaultExtendedTaskConfigurationAsXml;
		private bool _useSimpleDialogForSelectContextElement;
		private string _serviceIdForSelectContextElement;
		private string _operationIdForSelectContextElement;
		/// <summary>
		/// The setter keeps the list object it is given rather than a copy of it.
		/// </summary>
		private List<string> _selectContextElementDialogFilters;
		#region AvailableTaskModel properties

		public string TaskTypeFullName
		{
			get
			{
				return _taskTypeFullName;
			}

			// A value is stored and announced only when it has changed, so copying identical view
			// data again raises no notification. String inequality here compares contents, not
			// references.
			internal set
			{
				if (_taskTypeFullName != value)
				{
					_taskTypeFullName = value;
					FirePropertyChanged("TaskTypeFullName");
				}
			}
		}

		/// <summary>
		/// This property has no backing field or setter, so CopyFromViewData raises its change
		/// notification itself after TaskTypeFullName is set. The localized text is looked up again
		/// on every read.
		/// </summary>
		public string LocalizedTaskTypeName => CoreViewServices.LocalizationService.Localize(TaskTypeFullName);

		public bool SupportsExtendedTaskConfigurationAsXml
		{
			get
			{
				return _supportsExtendedTaskConfigurationAsXml;
			}

			internal set
			{
				if (_supportsExtendedTaskConfigurationAsXml != value)
				{
					_supportsExtendedTaskConfigurationAsXml = value;
					FirePropertyChanged("SupportsExtendedTaskConfigurationAsXml");
				}
			}
		}

		public string ContextEntityTypeFullName
		{
			get
			{
				return _contextEntityTypeFullName;
			}

			internal set
			{
				if (_contextEntityTypeFullName != value)
				{
					_contextEntityTypeFullName = value;
					FirePropertyChanged("ContextEntityTypeFullName");
				}
			}
		}

		public string ContextEntityDefaultStereotypeHierarchy
		{
			get
			{
				return _contextEntityDefaultStereotypeHierarchy;
			}

			internal set
			{
				if (_contextEntityDefaultStereotypeHierarchy != value)
				{
					_contextEntityDefaultStereotypeHierarchy = value;
					FirePropertyChanged("ContextEntityDefaultStereotypeHierarchy");
				}
			}
		}

		public string DefaultExtendedTaskConfigurationAsXml
		{
			get
			{
				return _defaultExtendedTaskConfigurationAsXml;
			}

			internal set
			{
				if (_defaultExtendedTaskConfigurationAsXml != value)
				{
					_defaultExtendedTaskConfigurationAsXml = value;
					FirePropertyChanged("DefaultExtendedTaskConfigurationAsXml");
				}
			}
		}

		public bool UseSimpleDialogForSelectContextElement
		{
			get
			{
				return _useSimpleDialogForSelectContextElement;
			}

			internal set
			{
				if (_useSimpleDialogForSelectContextElement != value)
				{
					_useSimpleDialogForSelectContextElement = value;
					FirePropertyChanged("UseSimpleDialogForSelectContextElement");
				}
			}
		}

		public string ServiceIdForSelectContextElement
		{
			get
			{
				return _serviceIdForSelectContextElement;
			}

			internal set
			{
				if (_serviceIdForSelectContextElement != value)
				{
					_serviceIdForSelectContextElement = value;
					FirePropertyChanged("ServiceIdForSelectContextElement");
				}
			}
		}

		public string OperationIdForSelectContextElement
		{
			get
			{
				return _operationIdForSelectContextElement;
			}

			internal set
			{
				if (_operationIdForSelectContextElement != value)
				{
					_operationIdForSelectContextElement = value;
					FirePropertyChanged("OperationIdForSelectContextElement");
				}
			}
		}

		public List<string> SelectContextElementDialogFilters
		{
			get
			{
				return _selectContextElementDialogFilters;
			}

			internal set
			{
				// Compares by reference: assigning a new list with the same strings still raises a
				// notification, while changing the current list in place raises none.
				if (!ReferenceEquals(_selectContextElementDialogFilters, value))
				{
					_selectContextElementDialogFilters = value;
					FirePropertyChanged("SelectContextElementDialogFilters");
				}
			}
		}
		#endregion

		public AvailableTaskModel()
		{
		}

		/// <summary>
		/// The cast throws InvalidCastException if the view data is not an AvailableTaskData. Each
		/// field then goes through its setter, so only values that have changed raise
		/// notifications.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			AvailableTaskData viewDataTyped = (AvailableTaskData)viewData;
			this.TaskTypeFullName = viewDataTyped.TaskTypeFullName;
			this.SupportsExtendedTaskConfigurationAsXml = viewDataTyped.SupportsExtendedTaskConfigurationAsXml;
			this.ContextEntityTypeFullName = viewDataTyped.ContextEntityTypeFullName;
			this.ContextEntityDefaultStereotypeHierarchy = viewDataTyped.ContextEntityDefaultStereotypeHierarchy;
			this.DefaultExtendedTaskConfigurationAsXml = viewDataTyped.DefaultExtendedTaskConfigurationAsXml;
			this.UseSimpleDialogForSelectContextElement = viewDataTyped.UseSimpleDialogForSelectContextElement;
			this.ServiceIdForSelectContextElement = viewDataTyped.ServiceIdForSelectContextElement;
			this.OperationIdForSelectContextElement = viewDataTyped.OperationIdForSelectContextElement;
			this.SelectContextElementDialogFilters = viewDataTyped.SelectContextElementDialogFilters;
			// LocalizedTaskTypeName depends on TaskTypeFullName but has no setter of its own, so
			// its notification is raised here after the copy, whether or not the name changed.
			this.FirePropertyChanged("LocalizedTaskTypeName");
		}

		/// <summary>
		/// Yields this model's EntityId when it is set. With no EntityId, the sequence is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)	yield return this.EntityId;
		}
	}

	/// <summary>
	/// Task configuration extension model. Name can only be set inside this assembly, but
	/// ContextStereoTypeId has a public setter and is the one value copied back to the view data.
	/// </summary>
	[ViewModel(typeof(ObjectifTaskConfigurationExtensionViewData))]
	public class ObjectifTaskConfigurationExtensionViewModel : ValidatingViewModel
	{
		private string _name;
		private EntityId _contextStereoTypeId;
		#region ObjectifTaskConfigurationExtensionViewModel Properties

		public string Name
		{
			get
			{
				return _name;
			}

			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		public EntityId ContextStereoTypeId
		{
			get
			{
				return _contextStereoTypeId;
			}

			set
			{
				// Keeps the old id so the change test below can still run after the new id is
				// stored and validated.
				EntityId oldValue = _contextStereoTypeId;
				_contextStereoTypeId = value;
				// Validation runs on every assignment, even when the id is unchanged, and before
				// any notification is raised.
				this.Validate();
				// A notification is raised when the id goes from null to set, or when the old id
				// is set and EqualsIgnoreVersion reports that it differs from the new one. Going
				// from null to null raises nothing.
				if ((oldValue == null && _contextStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId))) 
				{
					FirePropertyChanged("ContextStereoTypeId");
				}
			}
		}
		#endregion

		public ObjectifTaskConfigurationExtensionViewModel()
		{
		}

		/// <summary>
		/// Also called from the ContextStereoTypeId setter on each assignment.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateContextStereoTypeId();
		}

		private void ValidateName()
		{
			// The error text passed is null, so SetValidationError is given no error for Name.
			// ContextStereoTypeId is handled the same way below.
			string errorText = null;
			this.SetValidationError("Name", errorText);
		}

		private void ValidateContextStereoTypeId()
		{
			string errorText = null;
			this.SetValidationError("ContextStereoTypeId", errorText);
		}
		/// <summary>
		/// Name goes through its internal setter. ContextStereoTypeId goes through its public
		/// setter, which also runs Validate.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ObjectifTaskConfigurationExtensionViewData viewDataTyped = (ObjectifTaskConfigurationExtensionViewData)viewData;
			this.Name = viewDataTyped.Name;
			this.ContextStereoTypeId = viewDataTyped.ContextStereoTypeId;
		}

		/// <summary>
		/// Writes back ContextStereoTypeId alone; Name is not copied into the view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ObjectifTaskConfigurationExtensionViewData viewDataTyped = (ObjectifTaskConfigurationExtensionViewData)viewData;
			viewDataTyped.ContextStereoTypeId = this.ContextStereoTypeId;
		}

		/// <summary>
		/// Yields this model's EntityId and then the context stereotype id, each only when it is
		/// not null. For example, if both are set you get two ids; if neither is set you get none.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)	yield return this.EntityId;
			if (ContextStereoTypeId != null)	yield return ContextStereoTypeId;
		}
	}

	/// <summary>
	/// Pane model that holds the system task configurations as child view models. Its private list
	/// is changed by CreateItem, RemoveItem, AddChild and CopyFromViewData.
	/// </summary>
	[ViewModel(typeof(SystemTaskConfigurationsPaneData))]
	public class SystemTaskConfigurationsPaneModel : ValidatingViewModel
	{
		/// <summary>
		/// Because the field is readonly and created once, the read-only wrapper built in the
		/// constructor stays bound to this same collection for the model's whole life.
		/// </summary>
		private readonly ViewModelCollection<ObjectifTaskConfigurationViewModel> _objectifTaskConfigurations = new ViewModelCollection<ObjectifTaskConfigurationViewModel>();
		public ReadOnlyObservableCollection<ObjectifTaskConfigurationViewModel> ObjectifTaskConfigurations
		{ get; private set; }
		public SystemTaskConfigurationsPaneModel()
		{
			// Wraps the private collection so that bound views see its changes, while callers
			// outside this class cannot add or remove items directly.
			ObjectifTaskConfigurations = new ReadOnlyObservableCollection<ObjectifTaskConfigurationViewModel>(this._objectifTaskConfigurations);
		}

		/// <summary>
		/// When localInitialization is true, the item is built here and initialized as new under
		/// this model's EntityId. When it is false, creation is left to
		/// ViewModelService.InitViewModel with this model as the first argument. Either way, the
		/// item is appended and returned.
		/// </summary>
		public ObjectifTaskConfigurationViewModel CreateItemInObjectifTaskConfigurations(bool localInitialization)
		{
			ObjectifTaskConfigurationViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new ObjectifTaskConfigurationViewModel();
				itemViewModel.InitNew(this.EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<ObjectifTaskConfigurationViewModel>(this, 0, null);
			}
			// Uses the Add overload that takes this model as well. AddChild, by contrast, uses the
			// single-argument Add and then sets the parent itself.
			this._objectifTaskConfigurations.Add(this, itemViewModel);
			return itemViewModel;
		}

		public void RemoveItemFromObjectifTaskConfigurations(ObjectifTaskConfigurationViewModel item)
		{
			this._objectifTaskConfigurations.Remove(item);
		}

		#region SystemTaskConfigurationsPaneModel properties
		#endregion

		protected override void Validate()
		{
			ValidateObjectifTaskConfigurations();
		}

		private void ValidateObjectifTaskConfigurations()
		{
			string errorText = null;
			this.SetValidationError("ObjectifTaskConfigurations", errorText);
		}
		/// <summary>
		/// Starts from the base class's children and appends each task configuration, so the result
		/// covers both.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var tempResult = base.GetChildren();
			tempResult.AddRange(ObjectifTaskConfigurations.Cast<ViewModel>());
			return tempResult;
		}

		/// <summary>
		/// Routes a child by the property name it belongs to. The name must match
		/// "ObjectifTaskConfigurations" exactly; otherwise the child goes to the base class.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ObjectifTaskConfigurations")
			{
				// The cast throws InvalidCastException if a child of another type arrives under
				// this property name.
				this._objectifTaskConfigurations.Add((ObjectifTaskConfigurationViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs after both branches, so every added child gets this model as its parent.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			SystemTaskConfigurationsPaneData viewDataTyped = (SystemTaskConfigurationsPaneData)viewData;
			// Fills the child list from the view data's collection through
			// CopyFromViewDataCollection, passing this model along.
			_objectifTaskConfigurations.CopyFromViewDataCollection(this, viewDataTyped.ObjectifTaskConfigurations);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			SystemTaskConfigurationsPaneData viewDataTyped = (SystemTaskConfigurationsPaneData)viewData;
			// Replaces the view data's collection with one built from the current child models.
			viewDataTyped.ObjectifTaskConfigurations = this._objectifTaskConfigurations.GetViewDataCollection<ObjectifTaskConfigurationViewData>();
		}
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)	yield return this.EntityId;
		}
	}

	/// <summary>
	/// List model of generated document templates, built the same way as the system pane: a private
	/// collection behind a read-only wrapper, filled from view data and reported as children.
	/// </summary>
	[ViewModel(typeof(TaskAvailableGeneratedDocumentTemplatesListViewData))]
	public class TaskAvailableGeneratedDocumentTemplatesListViewModel : ValidatingViewModel
	{
		private readonly ViewModelCollection<TaskAvailableGeneratedDocumentTemplateViewModel> _taskAvailableGeneratedDocumentTemplates = new ViewModelCollection<TaskAvailableGeneratedDocumentTemplateViewModel>();
		public ReadOnlyObservableCollection<TaskAvailableGeneratedDocumentTemplateViewModel> TaskAvailableGeneratedDocumentTemplates
		{ get; private set; }
		public TaskAvailableGeneratedDocumentTemplatesListViewModel()
		{
			TaskAvailableGeneratedDocumentTemplates = new ReadOnlyObservableCollection<TaskAvailableGeneratedDocumentTemplateViewModel>(this._taskAvailableGeneratedDocumentTemplates);
		}

		public TaskAvailableGeneratedDocumentTemplateViewModel CreateItemInTaskAvailableGeneratedDocumentTemplates(bool localInitialization)
		{
			TaskAvailableGeneratedDocumentTemplateViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new TaskAvailableGeneratedDocumentTemplateViewModel();
				itemViewModel.InitNew(this.EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<TaskAvailableGeneratedDocumentTemplateViewModel>(this, 0, null);
			}
			// The item is appended with this list model passed along, as in the pane's CreateItem.
			this._taskAvailableGeneratedDocumentTemplates.Add(this, itemViewModel);
			return itemViewModel;
		}

		public void RemoveItemFromTaskAvailableGeneratedDocumentTemplates(TaskAvailableGeneratedDocumentTemplateViewModel item)
		{
			this._taskAvailableGeneratedDocumentTemplates.Remove(item);
		}

		#region TaskAvailableGeneratedDocumentTemplatesListViewModel Properties
		#endregion

		protected override void Validate()
		{
			ValidateTaskAvailableGeneratedDocumentTemplates();
		}

		private void ValidateTaskAvailableGeneratedDocumentTemplates()
		{
			string errorText = null;
			this.SetValidationError("TaskAvailableGeneratedDocumentTemplates", errorText);
		}
		protected override List<ViewModel> GetChildren()
		{
			var tempResult = base.GetChildren();
			tempResult.AddRange(TaskAvailableGeneratedDocumentTemplates.Cast<ViewModel>());
			return tempResult;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The name must be exactly "TaskAvailableGeneratedDocumentTemplates"; any other name
			// is passed to the base class.
			if (propertyName == "TaskAvailableGeneratedDocumentTemplates")
			{
				this._taskAvailableGeneratedDocumentTemplates.Add((TaskAvailableGeneratedDocumentTemplateViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			TaskAvailableGeneratedDocumentTemplatesListViewData viewDataTyped = (TaskAvailableGeneratedDocumentTemplatesListViewData)viewData;
			_taskAvailableGeneratedDocumentTemplates.CopyFromViewDataCollection(this, viewDataTyped.TaskAvailableGeneratedDocumentTemplates);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			TaskAvailableGeneratedDocumentTemplatesListViewData viewDataTyped = (TaskAvailableGeneratedDocumentTemplatesListViewData)viewData;
		}
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)	yield return this.EntityId;
		}

	}

	/// <summary>
	/// One generated document template with its stereotype. Its ids use the same null and
	/// EqualsIgnoreVersion change test as the extension model, and LocalizedName prefers a label
	/// for the current culture over the template name.
	/// </summary>
	[ViewModel(typeof(TaskAvailableGeneratedDocumentTemplateViewData))]
	public class TaskAvailableGeneratedDocumentTemplateViewModel : ViewModel
	{
		private string _commandLocalizations;
		private string _documentTemplateName;
		private string _stereoTypeName;
		private EntityId _documentTemplateId;
		private EntityId _stereoTypeId;
		#region TaskAvailableGeneratedDocumentTemplateViewModel properties

		public string CommandLocalizations
		{
			get
			{
				return _commandLocalizations;
			}

			internal set
			{
				if (_commandLocalizations != value)
				{
					_commandLocalizations = value;
					FirePropertyChanged("CommandLocalizations");
				}
			}
		}

		public string DocumentTemplateName
		{
			get
			{
				return _documentTemplateName;
			}

			internal set
			{
				if (_documentTemplateName != value)
				{
					_documentTemplateName = value;
					FirePropertyChanged("DocumentTemplateName");
				}
			}
		}

		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}

			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId DocumentTemplateId
		{
			get
			{
				return _documentTemplateId;
			}

			internal set
			{
				// Same change test as ContextStereoTypeId but without validation: notify on a
				// change from null to set, or when EqualsIgnoreVersion says the old id differs
				// from the new one.
				EntityId oldValue = _documentTemplateId;
				_documentTemplateId = value;
				if ((oldValue == null && _documentTemplateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_documentTemplateId))) 
				{
					FirePropertyChanged("DocumentTemplateId");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}

			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) 
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Computed on each read: the command localization for the current culture if one is found,
		/// otherwise DocumentTemplateName, which may itself be null.
		/// </summary>
		public string LocalizedName => GetCommandLocalization() ?? DocumentTemplateName;
		#endregion

		public TaskAvailableGeneratedDocumentTemplateViewModel()
		{
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			TaskAvailableGeneratedDocumentTemplateViewData viewDataTyped = (TaskAvailableGeneratedDocumentTemplateViewData)viewData;
			this.CommandLocalizations = viewDataTyped.CommandLocalizations;
			this.DocumentTemplateName = viewDataTyped.DocumentTemplateName;
			this.StereoTypeName = viewDataTyped.StereoTypeName;
			this.DocumentTemplateId = viewDataTyped.DocumentTemplateId;
			this.StereoTypeId = viewDataTyped.StereoTypeId;
			// LocalizedName has no setter and depends on CommandLocalizations and
			// DocumentTemplateName, so its notification is raised here after both have been
			// copied.
			this.FirePropertyChanged("LocalizedName");
		}

		/// <summary>
		/// Yields up to three ids in this order: its own EntityId, DocumentTemplateId, then
		/// StereoTypeId, skipping any that are null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)	yield return this.EntityId;
			if (DocumentTemplateId != null)	yield return DocumentTemplateId;
			if (StereoTypeId != null)	yield return StereoTypeId;
		}

		/// <summary>
		/// Returns the label for the current culture's IETF tag. It returns null when the
		/// localizations cannot be read, are absent, or have no entry for that tag, and a null
		/// result makes LocalizedName fall back to the template name.
		/// </summary>
		private string GetCommandLocalization()
		{
			try
			{
				// Parses the stored CommandLocalizations string into a map keyed by language tag.
				// Any exception thrown here is caught below.
				Dictionary<string, string> localizations = CoreViewDatas.Settings.UserDefinedCommandLocalizations.DeserializeCommandLocalizations(CommandLocalizations);
				if (localizations == null)
				{
					return null;
				}
				// The key is the full tag. For example, with culture de-CH the lookup asks for
				// "de-CH" and does not try "de" if that entry is missing.
				string languageTag = CoreViewServices.LocalizationService.GetCurrentCulture().IetfLanguageTag;
				string localization;
				return localizations.TryGetValue(languageTag, out localization) ? localization : null;
			}
			catch
			{
				// Any exception from parsing or from the culture lookup yields null, so a bad
				// localization string makes LocalizedName show the template name instead of
				// throwing.
				return null;
			}
		}
	}
	#endregion

	#region Code Generated ViewModel Consumers
		#region Command Consumers
		#endregion

		#region Handler Consumers
		#endregion
	#endregion

}
