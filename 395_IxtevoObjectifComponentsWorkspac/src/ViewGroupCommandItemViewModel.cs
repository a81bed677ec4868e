/*
 * Holds the editable state of one command item in a view group, loads it from and writes it back
 * to a ViewGroupCommandItemViewData, and keeps one validation error entry per property. Editing
 * works on a separate copy: InitDialogFromViewGroupCommandItem builds a new instance, copies the
 * source item's values into it, fills six lists of available commands from
 * ConfigurableCommandFactory and preselects the command that matches the copied values. Choosing
 * another entry through SelectedViewGroupCommandInfo rewrites the command type name and the
 * kind-specific ids. UpdateFromDialog then copies the edited values back onto the original item.
 * The kind of an item is decided only by which of its form, hierarchical query, document template,
 * extension or assistant ids is non-null.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	/// <summary>
	/// The attribute binds this view model to ViewGroupCommandItemViewData, the type that
	/// CopyFromViewData and CopyToViewData cast their argument to; passing any other ViewData makes
	/// that cast throw.
	/// </summary>
	[ViewModel(typeof(ViewGroupCommandItemViewData))]
	public class ViewGroupCommandItemViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Runs the base propagation first and then a full Validate, so every per-property error
		/// entry is recomputed from the current field values rather than left from earlier setter
		/// calls.
		/// </summary>
		public override void PropagateDialogValidation()
		{
			base.PropagateDialogValidation();

			Validate();
		}

		private long _position;

		/// <summary>
		/// Value-type property: the setter does nothing when the value is equal. Otherwise it
		/// stores the value, re-runs Validate and only then raises the change event, so handlers of
		/// the event already see the recomputed errors.
		/// </summary>
		public long Position
		{
			get { return _position; }
			set
			{
				if (_position != value) {
					long oldValue = _position;
					_position = value;

					Validate();
					FirePropertyChanged("Position");
				}
			}
		}

		private EntityId _elementPositionId;

		/// <summary>
		/// Set only from inside the assembly, for example by CopyFromViewData. Unlike most setters
		/// here it does not call Validate, so its error entry keeps whatever the last full Validate
		/// wrote.
		/// </summary>
		public EntityId ElementPositionId
		{
			get { return _elementPositionId; }
			internal set
			{
				// The field is always overwritten, even when only the version part differs, so the
				// getter returns the newest instance while the event below may stay silent.
				EntityId oldValue = _elementPositionId;
				_elementPositionId = value;

				// The event fires when the id goes from null to non-null, or when a non-null old
				// id differs from the new one ignoring version. Going from null to null raises
				// nothing, and two ids that differ only in version count as equal, so no event is
				// raised for them.
				if ((oldValue == null && _elementPositionId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId))) {
					FirePropertyChanged("ElementPositionId");
				}
			}
		}

		private string _commandTypeFullName;

		public string CommandTypeFullName
		{
			get { return _commandTypeFullName; }
			// String properties compare with ordinal equality; a change from null to an empty
			// string counts as a change and triggers Validate and the event.
			set
			{
				if (_commandTypeFullName != value) {
					string oldValue = _commandTypeFullName;
					_commandTypeFullName = value;

					Validate();
					FirePropertyChanged("CommandTypeFullName");
				}
			}
		}

		private string _name;

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value) {
					string oldValue = _name;
					_name = value;

					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		private EntityId _referencedFormId;

		public EntityId ReferencedFormId
		{
			get { return _referencedFormId; }
			// EntityId setters store the value and call Validate on every assignment, even when
			// nothing changed; only the change event is filtered by the version-insensitive
			// comparison.
			set
			{
				EntityId oldValue = _referencedFormId;
				_referencedFormId = value;

				Validate();
				if ((oldValue == null && _referencedFormId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_referencedFormId))) {
					FirePropertyChanged("ReferencedFormId");
				}
			}
		}

		private string _commandContextElementName;

		public string CommandContextElementName
		{
			get { return _commandContextElementName; }
			// Set only internally, through CopyFromViewData, InitDialogData,
			// UpdateCommandDataFromDialog or the public SetCommandContextElementName; it raises an
			// event but does not revalidate.
			internal set
			{
				if (_commandContextElementName != value) {
					_commandContextElementName = value;
					FirePropertyChanged("CommandContextElementName");
				}
			}
		}

		private EntityId _commandContextElementId;

		public EntityId CommandContextElementId
		{
			get { return _commandContextElementId; }
			// The element id is the context for the whole dialog:
			// InitDialogAvailableViewGroupCommands and the EntityContextViewModel built in
			// InitDialogData both read it, and Validate reports an error while it is null.
			set
			{
				EntityId oldValue = _commandContextElementId;
				_commandContextElementId = value;

				Validate();
				if ((oldValue == null && _commandContextElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_commandContextElementId))) {
					FirePropertyChanged("CommandContextElementId");
				}
			}
		}

		/// <summary>
		/// The dictionary and the five lists below start out empty, so the two combined in-context
		/// getters can enumerate them before any dialog initialisation has run.
		/// </summary>
		private Dictionary<string, ConfigurableCommandInfo> _availableViewGroupCommands = new Dictionary<string, ConfigurableCommandInfo>();
		private List<KeyValuePair<string, ConfigurableCommandInfo>> _availableCreateWithFormViewGroupCommandCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
		private List<KeyValuePair<string, ConfigurableCommandInfo>> _availableDynamicHierarchicalQueryCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
		private List<KeyValuePair<string, ConfigurableCommandInfo>> _availableDynamicDocumentTemplateCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
		private List<KeyValuePair<string, ConfigurableCommandInfo>> _availableExtensionCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
		private List<KeyValuePair<string, ConfigurableCommandInfo>> _availableConfigurableAiAssistantCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
		/// <summary>
		/// Holds the entry last chosen from AvailableViewGroupCommandInfosInContext; a fresh
		/// instance starts with null, which InitDialogData relies on when no candidate matches.
		/// </summary>
		private ConfigurableCommandInfo _selectedViewGroupCommandInfo;
		private byte[] _icon;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;
		/// <summary>
		/// Switches the non-null rule in ValidateCommandTypeFullName on or off.
		/// </summary>
		private bool _validateReferencedElement;
		private bool _isReadOnly;
		private EntityId _referencedFormContextStereoTypeId;
		private string _referencedFormContextStereoTypeName;

		public ViewGroupCommandItemViewModel() : base()
		{ }

		/// <summary>
		/// Rebuilds every error entry by calling one check per property. Most checks always store
		/// null and so only clear an entry; only the checks for CommandTypeFullName, Name and
		/// CommandContextElementId can store a message. Because every setter that calls this method
		/// runs all checks, one assignment can change the error state of properties other than the
		/// one that was set.
		/// </summary>
		protected override void Validate()
		{
			ValidatePosition();
			ValidateElementPositionId();
			ValidateCommandTypeFullName();
			ValidateName();
			ValidateReferencedFormId();
			ValidateCommandContextElementName();
			ValidateCommandContextElementId();
			ValidateIcon();
			ValidateAvailableViewGroupCommands();
			ValidateAvailableCreateWithFormViewGroupCommandCommands();
			ValidateSelectedViewGroupCommandInfo();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidateValidateReferencedElement();
			ValidateIsReadOnly();
			ValidateReferencedFormContextStereoTypeId();
			ValidateReferencedFormContextStereoTypeName();
			ValidateDynamicHierarchicalQueryName();
			ValidateDynamicHierarchicalQueryId();
			ValidateStereotypeOfDynamicHierarchicalQuery();
			ValidateAvailableDynamicHierarchicalQueryCommands();
			ValidateStereotypeOfDynamicDocumentTemplate();
			ValidateDynamicDocumentTemplateName();
			ValidateDynamicDocumentTemplateId();
			ValidateAvailableDynamicDocumentTemplateCommands();
			ValidateExtensionName();
			ValidateExtensionId();
			ValidateAvailableExtensionCommands();
			ValidateReferencedFormFormExecutionKind();
			ValidateReferencedFormName();
			ValidateConfigurableAiAssistantName();
			ValidateConfigurableAiAssistantId();
			ValidateAvailableConfigurableAiAssistantCommands();
		}

		private void ValidateElementPositionId()
		{
			string error = null;
			SetValidationError("ElementPositionId", error);
		}

		private void ValidateCommandTypeFullName()
		{
			string error = null;
			// The rule applies only while ValidateReferencedElement is true. Example: with the
			// flag false and a null type name no error is stored; after the flag becomes true and
			// Validate runs, the message is stored. An empty string passes, because only null is
			// tested.
			if (ValidateReferencedElement && _commandTypeFullName == null) {
				error = "<CommandTypeFullName> must not be null.";
			}
			SetValidationError("CommandTypeFullName", error);
		}

		private void ValidateName()
		{
			string error = null;
			// IsNullOrEmpty rejects both null and an empty string, but a name made only of spaces
			// passes. The message text is looked up through LocalizationService by key rather than
			// written inline.
			if (string.IsNullOrEmpty(_name)) {
				error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			SetValidationError("Name", error);
		}

		private void ValidateReferencedFormId()
		{
			string error = null;
			SetValidationError("ReferencedFormId", error);
		}

		private void ValidateCommandContextElementName()
		{
			string error = null;
			SetValidationError("CommandContextElementName", error);
		}

		private void ValidateCommandContextElementId()
		{
			string error = null;
			// Unlike the other checks, this one always applies; an item without a command context
			// element is never free of errors.
			if (_commandContextElementId == null) {
				error = "<CommandContextElementId> must not be null.";
			}
			SetValidationError("CommandContextElementId", error);
		}

		/// <summary>
		/// Each value goes through its property setter, so loading can raise change events and run
		/// Validate many times. The display names, the stereotype data of the item and of the
		/// referenced form's context, ElementPositionId and the form execution kind are set only
		/// here and in the dialog copy, because their setters are internal or never called by the
		/// dialog code.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ViewGroupCommandItemViewData viewGroupCommandItemViewData = (ViewGroupCommandItemViewData)viewData;

			Position = viewGroupCommandItemViewData.Position;
			ElementPositionId = viewGroupCommandItemViewData.ElementPositionId;
			CommandTypeFullName = viewGroupCommandItemViewData.CommandTypeFullName;
			Name = viewGroupCommandItemViewData.Name;
			ReferencedFormId = viewGroupCommandItemViewData.ReferencedFormId;
			CommandContextElementName = viewGroupCommandItemViewData.CommandContextElementName;
			CommandContextElementId = viewGroupCommandItemViewData.CommandContextElementId;
			Icon = viewGroupCommandItemViewData.Icon;
			StereoTypeHierarchy = viewGroupCommandItemViewData.StereoTypeHierarchy;
			StereoTypeName = viewGroupCommandItemViewData.StereoTypeName;
			StereoTypeId = viewGroupCommandItemViewData.StereoTypeId;
			ReferencedFormContextStereoTypeId = viewGroupCommandItemViewData.ReferencedFormContextStereoTypeId;
			ReferencedFormContextStereoTypeName = viewGroupCommandItemViewData.ReferencedFormContextStereoTypeName;
			DynamicHierarchicalQueryName = viewGroupCommandItemViewData.DynamicHierarchicalQueryName;
			DynamicHierarchicalQueryId = viewGroupCommandItemViewData.DynamicHierarchicalQueryId;
			StereotypeOfDynamicHierarchicalQuery = viewGroupCommandItemViewData.StereotypeOfDynamicHierarchicalQuery;
			StereotypeOfDynamicDocumentTemplate = viewGroupCommandItemViewData.StereotypeOfDynamicDocumentTemplate;
			DynamicDocumentTemplateName = viewGroupCommandItemViewData.DynamicDocumentTemplateName;
			DynamicDocumentTemplateId = viewGroupCommandItemViewData.DynamicDocumentTemplateId;
			ExtensionName = viewGroupCommandItemViewData.ExtensionName;
			ExtensionId = viewGroupCommandItemViewData.ExtensionId;
			ReferencedFormFormExecutionKind = viewGroupCommandItemViewData.ReferencedFormFormExecutionKind;
			ReferencedFormName = viewGroupCommandItemViewData.ReferencedFormName;
			ConfigurableAiAssistantName = viewGroupCommandItemViewData.ConfigurableAiAssistantName;
			ConfigurableAiAssistantId = viewGroupCommandItemViewData.ConfigurableAiAssistantId;
		}

		/// <summary>
		/// Writes back only the values the user can change: position, type name, name, icon and the
		/// various ids and stereotypes. Display names, ElementPositionId, StereoTypeHierarchy,
		/// StereoTypeName and the referenced form context stereotype values are not copied back.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ViewGroupCommandItemViewData viewGroupCommandItemViewData = (ViewGroupCommandItemViewData)viewData;

			viewGroupCommandItemViewData.Position = Position;
			viewGroupCommandItemViewData.CommandTypeFullName = CommandTypeFullName;
			viewGroupCommandItemViewData.Name = Name;
			viewGroupCommandItemViewData.ReferencedFormId = ReferencedFormId;
			viewGroupCommandItemViewData.CommandContextElementId = CommandContextElementId;
			viewGroupCommandItemViewData.Icon = Icon;
			viewGroupCommandItemViewData.StereoTypeId = StereoTypeId;
			viewGroupCommandItemViewData.DynamicHierarchicalQueryId = DynamicHierarchicalQueryId;
			viewGroupCommandItemViewData.StereotypeOfDynamicHierarchicalQuery = StereotypeOfDynamicHierarchicalQuery;
			viewGroupCommandItemViewData.StereotypeOfDynamicDocumentTemplate = StereotypeOfDynamicDocumentTemplate;
			viewGroupCommandItemViewData.DynamicDocumentTemplateId = DynamicDocumentTemplateId;
			viewGroupCommandItemViewData.ExtensionId = ExtensionId;
			viewGroupCommandItemViewData.ConfigurableAiAssistantId = ConfigurableAiAssistantId;
		}

		/// <summary>
		/// An iterator, so the ids are read when the sequence is enumerated, not when the method is
		/// called; enumerating it after a property change yields the new values. Null ids are
		/// skipped, and the item's own EntityId comes first.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) {
				yield return EntityId;
			}

			if (ElementPositionId != null) {
				yield return ElementPositionId;
			}

			if (ReferencedFormId != null) {
				yield return ReferencedFormId;
			}

			if (CommandContextElementId != null) {
				yield return CommandContextElementId;
			}

			if (StereoTypeId != null) {
				yield return StereoTypeId;
			}

			if (ReferencedFormContextStereoTypeId != null) {
				yield return ReferencedFormContextStereoTypeId;
			}

			if (DynamicHierarchicalQueryId != null) {
				yield return DynamicHierarchicalQueryId;
			}

			if (DynamicDocumentTemplateId != null) {
				yield return DynamicDocumentTemplateId;
			}

			if (ExtensionId != null) {
				yield return ExtensionId;
			}

			if (ConfigurableAiAssistantId != null) {
				yield return ConfigurableAiAssistantId;
			}
		}

		private void ValidateIcon()
		{
			string error = null;
			SetValidationError("Icon", error);
		}

		/// <summary>
		/// Replacing a collection raises its own event plus the two combined in-context events.
		/// Adding to or removing from the existing dictionary or list in place raises nothing, so
		/// bound views do not refresh on such changes.
		/// </summary>
		public Dictionary<string, ConfigurableCommandInfo> AvailableViewGroupCommands
		{
			get { return _availableViewGroupCommands; }
			set
			{
				_availableViewGroupCommands = value;
				FirePropertyChanged("AvailableViewGroupCommands");
				NotifyContextCommandsCollectionsChanged();
			}
		}

		public List<KeyValuePair<string, ConfigurableCommandInfo>> AvailableDynamicHierarchicalQueryCommands
		{
			get { return _availableDynamicHierarchicalQueryCommands; }
			set
			{
				_availableDynamicHierarchicalQueryCommands = value;
				FirePropertyChanged("AvailableDynamicHierarchicalQueryCommands");
				NotifyContextCommandsCollectionsChanged();
			}
		}

		public List<KeyValuePair<string, ConfigurableCommandInfo>> AvailableCreateWithFormViewGroupCommandCommands
		{
			get { return _availableCreateWithFormViewGroupCommandCommands; }
			set
			{
				_availableCreateWithFormViewGroupCommandCommands = value;
				FirePropertyChanged("AvailableCreateWithFormViewGroupCommandCommands");
				NotifyContextCommandsCollectionsChanged();
			}
		}

		public List<KeyValuePair<string, ConfigurableCommandInfo>> AvailableDynamicDocumentTemplateCommands
		{
			get { return _availableDynamicDocumentTemplateCommands; }
			set
			{
				_availableDynamicDocumentTemplateCommands = value;
				FirePropertyChanged("AvailableDynamicDocumentTemplateCommands");
				NotifyContextCommandsCollectionsChanged();
			}
		}

		public List<KeyValuePair<string, ConfigurableCommandInfo>> AvailableExtensionCommands
		{
			get { return _availableExtensionCommands; }
			set
			{
				_availableExtensionCommands = value;
				FirePropertyChanged("AvailableExtensionCommands");
				NotifyContextCommandsCollectionsChanged();
			}
		}

		public List<KeyValuePair<string, ConfigurableCommandInfo>> AvailableConfigurableAiAssistantCommands
		{
			get { return _availableConfigurableAiAssistantCommands; }
			set
			{
				_availableConfigurableAiAssistantCommands = value;
				FirePropertyChanged("AvailableConfigurableAiAssistantCommands");
				NotifyContextCommandsCollectionsChanged();
			}
		}

		/// <summary>
		/// Both combined properties are built fresh on every get, so announcing them is enough for
		/// bindings to read the merged and sorted result again.
		/// </summary>
		private void NotifyContextCommandsCollectionsChanged()
		{
			FirePropertyChanged("AvailableViewGroupCommandsInContext");
			FirePropertyChanged("AvailableViewGroupCommandInfosInContext");
		}

		/// <summary>
		/// Merges all six sources into key and display-name pairs, with the dictionary entries
		/// first, and sorts them by localized name. Example: a dictionary entry ("A", "Open") and a
		/// document template entry ("B", "Close") give ("B", "Close") then ("A", "Open"). The
		/// dictionary keys are unique, but keys from the list sources are not checked, so the
		/// result can hold repeated keys.
		/// </summary>
		public IOrderedEnumerable<KeyValuePair<string, string>> AvailableViewGroupCommandsInContext
		{
			get
			{
				List<KeyValuePair<string, string>> availableCommands = _availableViewGroupCommands.ToDictionary(
					kvp => kvp.Key, kvp => kvp.Value.LocalizedCommandName)
					.ToList();
				availableCommands.AddRange(
					_availableCreateWithFormViewGroupCommandCommands.Select(
						kvp => new KeyValuePair<string, string>(kvp.Key, kvp.Value.LocalizedCommandName)));
				availableCommands.AddRange(
					_availableDynamicHierarchicalQueryCommands.Select(
						kvp => new KeyValuePair<string, string>(kvp.Key, kvp.Value.LocalizedCommandName)));
				availableCommands.AddRange(
					_availableDynamicDocumentTemplateCommands.Select(
						kvp => new KeyValuePair<string, string>(kvp.Key, kvp.Value.LocalizedCommandName)));
				availableCommands.AddRange(
					_availableExtensionCommands.Select(
						kvp => new KeyValuePair<string, string>(kvp.Key, kvp.Value.LocalizedCommandName)));
				availableCommands.AddRange(
				   _availableConfigurableAiAssistantCommands.Select(
					   kvp => new KeyValuePair<string, string>(kvp.Key, kvp.Value.LocalizedCommandName)));
				// OrderBy is lazy: the list above is built at call time, but it is sorted each
				// time the result is enumerated.
				return availableCommands.OrderBy(kvp => kvp.Value);
			}
		}

		/// <summary>
		/// Uses the same concatenation order and the same sort key as
		/// AvailableViewGroupCommandsInContext. Because OrderBy keeps equal keys in their original
		/// order, the entry at each position here corresponds to the pair at the same position
		/// there.
		/// </summary>
		public IOrderedEnumerable<ConfigurableCommandInfo> AvailableViewGroupCommandInfosInContext
		{
			get
			{
				List<ConfigurableCommandInfo> availableCommands = _availableViewGroupCommands.Values.ToList();
				availableCommands.AddRange(_availableCreateWithFormViewGroupCommandCommands.Select(kvp => kvp.Value));
				availableCommands.AddRange(_availableDynamicHierarchicalQueryCommands.Select(kvp => kvp.Value));
				availableCommands.AddRange(_availableDynamicDocumentTemplateCommands.Select(kvp => kvp.Value));
				availableCommands.AddRange(_availableExtensionCommands.Select(kvp => kvp.Value));
				availableCommands.AddRange(_availableConfigurableAiAssistantCommands.Select(kvp => kvp.Value));
				return availableCommands.OrderBy(info => info.LocalizedCommandName);
			}
		}

		public ConfigurableCommandInfo SelectedViewGroupCommandInfo
		{
			get { return _selectedViewGroupCommandInfo; }
			set
			{
				// Reference comparison: assigning the instance that is already selected changes
				// nothing, and assigning null while nothing is selected also returns here without
				// clearing any values.
				if (_selectedViewGroupCommandInfo == value) {
					return;
				}

				_selectedViewGroupCommandInfo = value;

				// Clearing the selection resets the type name to an empty string rather than null,
				// so the non-null type name rule still passes. It also resets every kind-specific
				// id and stereotype, which makes IsConfigurableCommandViewGroupItem true for this
				// item.
				if (_selectedViewGroupCommandInfo == null) {
					CommandTypeFullName = string.Empty;
					ReferencedFormId = null;
					DynamicHierarchicalQueryId = null;
					StereotypeOfDynamicHierarchicalQuery = null;
					DynamicDocumentTemplateId = null;
					StereotypeOfDynamicDocumentTemplate = null;
					ExtensionId = null;
					ConfigurableAiAssistantId = null;
				}
				else {
					// The type name is taken from the runtime type of the command object;
					// IsMatchingConfigurableCommandInfo compares the stored name against the same
					// expression. Every assignment below goes through a setter, so Validate runs
					// several times before the selection event fires.
					CommandTypeFullName = _selectedViewGroupCommandInfo.ConfigurableCommand.GetType().FullName;
					ReferencedFormId = _selectedViewGroupCommandInfo.FormId;
					DynamicHierarchicalQueryId = _selectedViewGroupCommandInfo.DynamicHierarchicalQueryId;
					StereotypeOfDynamicHierarchicalQuery = _selectedViewGroupCommandInfo.StereotypeOfDynamicHierarchicalQuery;
					DynamicDocumentTemplateId = _selectedViewGroupCommandInfo.DynamicDocumentTemplateId;
					StereotypeOfDynamicDocumentTemplate = _selectedViewGroupCommandInfo.StereotypeOfDynamicDocumentTemplate;
					ExtensionId = _selectedViewGroupCommandInfo.ExtensionId;
					ConfigurableAiAssistantId = _selectedViewGroupCommandInfo.ConfigurableAiAssistantId;
				}

				FirePropertyChanged("SelectedViewGroupCommandInfo");
			}
		}

		private void ValidatePosition()
		{
			string error = null;
			SetValidationError("Position", error);
		}

		/// <summary>
		/// Arrays are compared by reference, so assigning a new array with the same bytes still
		/// counts as a change and triggers Validate and the event.
		/// </summary>
		public byte[] Icon
		{
			get { return _icon; }
			set
			{
				if (_icon != value) {
					byte[] oldValue = _icon;
					_icon = value;

					Validate();
					FirePropertyChanged("Icon");
				}
			}
		}

		/// <summary>
		/// Public route to the internal setter of CommandContextElementName, for callers outside
		/// the assembly.
		/// </summary>
		public void SetCommandContextElementName(string commandContextElementName)
		{
			CommandContextElementName = commandContextElementName;
		}

		private void ValidateAvailableViewGroupCommands()
		{
			string error = null;
			SetValidationError("AvailableViewGroupCommands", error);
		}

		private void ValidateAvailableCreateWithFormViewGroupCommandCommands()
		{
			string error = null;
			SetValidationError("AvailableCreateWithFormViewGroupCommandCommands", error);
		}

		private void ValidateSelectedViewGroupCommandInfo()
		{
			string error = null;
			SetValidationError("SelectedViewGroupCommandInfo", error);
		}

		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value) {
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;

				Validate();
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value) {
					string oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;

					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private void ValidateStereoTypeName()
		{
			string error = null;
			SetValidationError("StereoTypeName", error);
		}

		private void ValidateStereoTypeId()
		{
			string error = null;
			SetValidationError("StereoTypeId", error);
		}

		private void ValidateStereoTypeHierarchy()
		{
			string error = null;
			SetValidationError("StereoTypeHierarchy", error);
		}

		/// <summary>
		/// Turning the flag on or off does not revalidate by itself; call ForceValidation, or set
		/// another property that calls Validate, to refresh the type name error.
		/// </summary>
		public bool ValidateReferencedElement
		{
			get { return _validateReferencedElement; }

			set
			{
				if (_validateReferencedElement != value) {
					_validateReferencedElement = value;
					FirePropertyChanged("ValidateReferencedElement");
				}
			}
		}

		/// <summary>
		/// Public entry point to the protected Validate, for callers that change state which does
		/// not revalidate on its own, such as ValidateReferencedElement.
		/// </summary>
		public void ForceValidation()
		{
			Validate();
		}

		private void ValidateValidateReferencedElement()
		{
			string error = null;
			SetValidationError("ValidateReferencedElement", error);
		}

		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set
			{
				if (_isReadOnly != value) {
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		private void ValidateIsReadOnly()
		{
			string error = null;
			SetValidationError("IsReadOnly", error);
		}

		/// <summary>
		/// Yields exactly one element, the command context element id, and does not filter out null
		/// as GetObservedEntityIds does.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			yield return CommandContextElementId;
		}

		/// <summary>
		/// The referenced form context stereotype values are loaded from the view data but are
		/// never written back by CopyToViewData.
		/// </summary>
		public EntityId ReferencedFormContextStereoTypeId
		{
			get { return _referencedFormContextStereoTypeId; }
			set
			{
				EntityId oldValue = _referencedFormContextStereoTypeId;
				_referencedFormContextStereoTypeId = value;

				Validate();
				if ((oldValue == null && _referencedFormContextStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_referencedFormContextStereoTypeId))) {
					FirePropertyChanged("ReferencedFormContextStereoTypeId");
				}
			}
		}

		public string ReferencedFormContextStereoTypeName
		{
			get { return _referencedFormContextStereoTypeName; }
			set
			{
				if (_referencedFormContextStereoTypeName != value) {
					string oldValue = _referencedFormContextStereoTypeName;
					_referencedFormContextStereoTypeName = value;

					Validate();
					FirePropertyChanged("ReferencedFormContextStereoTypeName");
				}
			}
		}

		private void ValidateReferencedFormContextStereoTypeId()
		{
			string error = null;
			SetValidationError("ReferencedFormContextStereoTypeId", error);
		}

		private void ValidateReferencedFormContextStereoTypeName()
		{
			string error = null;
			SetValidationError("ReferencedFormContextStereoTypeName", error);
		}

		private string _dynamicHierarchicalQueryName;

		/// <summary>
		/// Display name of the hierarchical query; set only internally and never sent back through
		/// CopyToViewData.
		/// </summary>
		public string DynamicHierarchicalQueryName
		{
			get { return _dynamicHierarchicalQueryName; }
			internal set
			{
				if (_dynamicHierarchicalQueryName != value) {
					_dynamicHierarchicalQueryName = value;
					FirePropertyChanged("DynamicHierarchicalQueryName");
				}
			}
		}

		private EntityId _dynamicHierarchicalQueryId;

		/// <summary>
		/// Together with StereotypeOfDynamicHierarchicalQuery, this id identifies the query
		/// command; both must match a candidate in
		/// IsValidDynamicHierarchicalQueryConfigurableCommandInfo.
		/// </summary>
		public EntityId DynamicHierarchicalQueryId
		{
			get { return _dynamicHierarchicalQueryId; }
			set
			{
				EntityId oldValue = _dynamicHierarchicalQueryId;
				_dynamicHierarchicalQueryId = value;

				Validate();
				if ((oldValue == null && _dynamicHierarchicalQueryId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_dynamicHierarchicalQueryId))) {
					FirePropertyChanged("DynamicHierarchicalQueryId");
				}
			}
		}

		private string _stereotypeOfDynamicHierarchicalQuery;

		public string StereotypeOfDynamicHierarchicalQuery
		{
			get { return _stereotypeOfDynamicHierarchicalQuery; }
			set
			{
				if (_stereotypeOfDynamicHierarchicalQuery != value) {
					string oldValue = _stereotypeOfDynamicHierarchicalQuery;
					_stereotypeOfDynamicHierarchicalQuery = value;

					Validate();
					FirePropertyChanged("StereotypeOfDynamicHierarchicalQuery");
				}
			}
		}

		private void ValidateDynamicHierarchicalQueryName()
		{
			string error = null;
			SetValidationError("DynamicHierarchicalQueryName", error);
		}

		private void ValidateDynamicHierarchicalQueryId()
		{
			string error = null;
			SetValidationError("DynamicHierarchicalQueryId", error);
		}

		private void ValidateStereotypeOfDynamicHierarchicalQuery()
		{
			string error = null;
			SetValidationError("StereotypeOfDynamicHierarchicalQuery", error);
		}

		/// <summary>
		/// The five kind tests below read only whether an id is null. An item can have more than
		/// one id set; the order of checks in IsMatchingConfigurableCommandInfo then decides which
		/// kind is used.
		/// </summary>
		private bool IsFormCommandViewGroupItem()
		{
			return ReferencedFormId != null;
		}

		private bool IsDynamicHierarchicalQueryCommandViewGroupItem()
		{
			return DynamicHierarchicalQueryId != null;
		}

		private bool IsDynamicDocumentTemplateCommandViewGroupItem()
		{
			return DynamicDocumentTemplateId != null;
		}

		private bool IsExtensionCommandViewGroupItem()
		{
			return ExtensionId != null;
		}

		private bool IsConfigurableAiAssistantCommandViewGroupItem()
		{
			return ConfigurableAiAssistantId != null;
		}

		/// <summary>
		/// A plain configurable command is the case where none of the five kind-specific ids is
		/// set, for example after the selection has been cleared.
		/// </summary>
		private bool IsConfigurableCommandViewGroupItem()
		{
			return !IsFormCommandViewGroupItem()
				   && !IsDynamicHierarchicalQueryCommandViewGroupItem()
				   && !IsDynamicDocumentTemplateCommandViewGroupItem()
				   && !IsExtensionCommandViewGroupItem()
				   && !IsConfigurableAiAssistantCommandViewGroupItem();
		}

		/// <summary>
		/// Decides whether a candidate from the available lists stands for this item. The runtime
		/// type name must match first. Plain and form items are then identified from this item's
		/// own ids; the remaining kinds are identified from the candidate's kind flags. Example: an
		/// item with a null form id but a document template id, checked against a document template
		/// candidate with the same type name, reaches the document template comparison and matches
		/// when ids ignoring version and stereotypes agree.
		/// </summary>
		private bool IsMatchingConfigurableCommandInfo(ConfigurableCommandInfo commandToCheck)
		{
			if (commandToCheck == null) {
				return false;
			}
			if (CommandTypeFullName != commandToCheck.ConfigurableCommand.GetType().FullName) {
				return false;
			}

			if (IsConfigurableCommandViewGroupItem()) {
				return commandToCheck.IsConfigurableCommand();
			}

			if (IsFormCommandViewGroupItem()) {
				return IsValidFormConfigurableCommandInfo(commandToCheck);
			}

			// From here on the candidate's flags choose the comparison; each comparison returns
			// false if this item's corresponding id is null, so a candidate of a different kind
			// than the item never matches.
			if (commandToCheck.IsDynamicHierarchicalQueryCommand()) {
				return IsValidDynamicHierarchicalQueryConfigurableCommandInfo(commandToCheck);
			}

			if (commandToCheck.IsDynamicDocumentTemplateCommand()) {
				return IsValidDynamicDocumentTemplateConfigurableCommandInfo(commandToCheck);
			}

			if (commandToCheck.IsConfigurableAiAssistantCommand()) {
				return IsValidConfigurableAiAssistantConfigurableCommandInfo(commandToCheck);
			}

			// A candidate that carries none of the four flags tested here is rejected.
			return commandToCheck.IsExtensionCommand() && IsValidExtensionConfigurableCommandInfo(commandToCheck);
		}

		private bool IsValidFormConfigurableCommandInfo(ConfigurableCommandInfo commandToCheck)
		{
			if (ReferencedFormId == null) {
				return false; // This should not happen
			}
			if (commandToCheck.FormId == null) {
				return false;
			}

			// Ids that differ only in version are treated as the same form.
			return ReferencedFormId.EqualsIgnoreVersion(commandToCheck.FormId);
		}

		private bool IsValidDynamicHierarchicalQueryConfigurableCommandInfo(ConfigurableCommandInfo commandToCheck)
		{
			if (DynamicHierarchicalQueryId == null) {
				return false; // This should not happen
			}

			if (commandToCheck.DynamicHierarchicalQueryId == null) {
				return false;
			}

			if (!DynamicHierarchicalQueryId.EqualsIgnoreVersion(commandToCheck.DynamicHierarchicalQueryId)) {
				return false;
			}

			// Beyond the id, the stereotype strings must be equal; two nulls count as equal.
			return StereotypeOfDynamicHierarchicalQuery == commandToCheck.StereotypeOfDynamicHierarchicalQuery;
		}

		private bool IsValidDynamicDocumentTemplateConfigurableCommandInfo(ConfigurableCommandInfo commandToCheck)
		{
			if (DynamicDocumentTemplateId == null) {
				return false;
			}

			if (commandToCheck.DynamicDocumentTemplateId == null) {
				return false;
			}

			if (!DynamicDocumentTemplateId.EqualsIgnoreVersion(commandToCheck.DynamicDocumentTemplateId)) {
				return false;
			}

			// Same rule as for hierarchical queries: matching id ignoring version and equal
			// stereotype, where two nulls are equal.
			return StereotypeOfDynamicDocumentTemplate == commandToCheck.StereotypeOfDynamicDocumentTemplate;
		}

		private bool IsValidExtensionConfigurableCommandInfo(ConfigurableCommandInfo commandToCheck)
		{
			if (ExtensionId == null) {
				return false; // This should not happen
			}
			if (commandToCheck.ExtensionId == null) {
				return false;
			}

			// Only the id is compared; extension items carry no stereotype.
			return ExtensionId.EqualsIgnoreVersion(commandToCheck.ExtensionId);
		}

		private bool IsValidConfigurableAiAssistantConfigurableCommandInfo(ConfigurableCommandInfo commandToCheck)
		{
			if (ConfigurableAiAssistantId == null) {
				return false;
			}
			if (commandToCheck.ConfigurableAiAssistantId == null) {
				return false;
			}

			// Only the id is compared ignoring version; assistant items carry no stereotype.
			return ConfigurableAiAssistantId.EqualsIgnoreVersion(commandToCheck.ConfigurableAiAssistantId);
		}

		/// <summary>
		/// Returns a new, separate instance for editing, so changes in the dialog do not reach the
		/// source item until UpdateFromDialog is called; a null source gives null. The new instance
		/// shares the source's entity and owner ids through Init.
		/// </summary>
		public static ViewGroupCommandItemViewModel InitDialogFromViewGroupCommandItem(ViewGroupCommandItemViewModel commandItemViewModel)
		{
			if (commandItemViewModel == null) {
				return null;
			}

			ViewGroupCommandItemViewModel dialogViewModel = new ViewGroupCommandItemViewModel();
			dialogViewModel.Init(commandItemViewModel.EntityId, commandItemViewModel.OwnerEntityId);
			dialogViewModel.InitDialogData(commandItemViewModel);
			return dialogViewModel;
		}

		/// <summary>
		/// The order matters: CommandContextElementId must be set before
		/// InitDialogAvailableViewGroupCommands and before the context view model is built, since
		/// both read it. The kind-specific ids are copied in the helpers below, and the selection
		/// is resolved last, when all lists are filled. If no candidate matches, FirstOrDefault
		/// returns null, the setter sees that null is already selected and returns early, so the
		/// copied ids are kept.
		/// </summary>
		private void InitDialogData(ViewGroupCommandItemViewModel sourceViewGroupCommandItem)
		{
			CommandTypeFullName = sourceViewGroupCommandItem.CommandTypeFullName;
			Name = sourceViewGroupCommandItem.Name;
			Icon = sourceViewGroupCommandItem.Icon;
			CommandContextElementId = sourceViewGroupCommandItem.CommandContextElementId;
			CommandContextElementName = sourceViewGroupCommandItem.CommandContextElementName;

			InitDialogAvailableViewGroupCommands();

			EntityContextViewModel elementContextViewModel = new EntityContextViewModel();
			// The context view model is built from the element id alone, with a null second
			// argument, and is shared by the five helper calls that follow.
			elementContextViewModel.Init(CommandContextElementId, null);

			InitDialogFormCommandsRelatedData(sourceViewGroupCommandItem, elementContextViewModel);
			InitDialogDynamicHierarchicalQueryCommandsRelatedData(sourceViewGroupCommandItem, elementContextViewModel);
			InitDialogDynamicDocumentTemplateCommandsRelatedData(sourceViewGroupCommandItem, elementContextViewModel);
			InitDialogExtensionCommandsRelatedData(sourceViewGroupCommandItem, elementContextViewModel);
			InitDialogConfigurableAiAssistantCommandsRelatedData(sourceViewGroupCommandItem, elementContextViewModel);
			SelectedViewGroupCommandInfo = AvailableViewGroupCommandInfosInContext.FirstOrDefault(IsMatchingConfigurableCommandInfo);
		}

		/// <summary>
		/// Fills the plain command list only when the context element belongs to the active
		/// workspace context; otherwise the list stays empty. CommandContextElementId is
		/// dereferenced directly, so a null value throws here.
		/// </summary>
		private void InitDialogAvailableViewGroupCommands()
		{
			Dictionary<string, ConfigurableCommandInfo> availableCommands = new Dictionary<string, ConfigurableCommandInfo>();

			if (CommandContextElementId.ContextId.ToString() == WorkspaceService.GetActiveContext().Id) {
				foreach (KeyValuePair<string, ConfigurableCommandInfo> kvp in ConfigurableCommandFactory.GetAvailableConfigurableCommands(CommandContextElementId.EntityTypeId)) {
					// The first entry for a key wins; later duplicates from the factory are
					// skipped so that Add cannot throw.
					if (availableCommands.ContainsKey(kvp.Key)) {
						continue;
					}
					// Commands that XmlConfigurationManager reports as unavailable for the
					// element's context kind are left out of the list.
					if (XmlConfigurationManager.Instance.IsCommandAvailableForExecutionContext(kvp.Key, CommandContextElementId.ContextKind) == false) {
						continue;
					}
					availableCommands.Add(kvp.Key, kvp.Value);
				}
			}

			// Assigning through the property raises the change event for this list and for both
			// combined lists.
			AvailableViewGroupCommands = availableCommands;
		}

		private void InitDialogFormCommandsRelatedData(ViewGroupCommandItemViewModel sourceViewGroupCommandItem, EntityContextViewModel elementContextViewModel)
		{
			// The id is copied before the list is fetched; the order does not affect the fetch,
			// because the fetch uses only the element context.
			ReferencedFormId = sourceViewGroupCommandItem.ReferencedFormId;
			AvailableCreateWithFormViewGroupCommandCommands = ConfigurableCommandFactory.GetAvailableCreateWithFormConfigurableCommands(elementContextViewModel, elementContextViewModel.EntityId);
		}

		private void InitDialogDynamicHierarchicalQueryCommandsRelatedData(ViewGroupCommandItemViewModel sourceViewGroupCommandItem, EntityContextViewModel elementContextViewModel)
		{
			DynamicHierarchicalQueryId = sourceViewGroupCommandItem.DynamicHierarchicalQueryId;
			StereotypeOfDynamicHierarchicalQuery = sourceViewGroupCommandItem.StereotypeOfDynamicHierarchicalQuery;
			AvailableDynamicHierarchicalQueryCommands = ConfigurableCommandFactory.GetAvailableDynamicHierarchicalQueryConfigurableCommands(elementContextViewModel, elementContextViewModel.EntityId);
		}

		private void InitDialogDynamicDocumentTemplateCommandsRelatedData(ViewGroupCommandItemViewModel sourceViewGroupCommandItem, EntityContextViewModel elementContextViewModel)
		{
			DynamicDocumentTemplateId = sourceViewGroupCommandItem.DynamicDocumentTemplateId;
			StereotypeOfDynamicDocumentTemplate = sourceViewGroupCommandItem.StereotypeOfDynamicDocumentTemplate;
			AvailableDynamicDocumentTemplateCommands = ConfigurableCommandFactory.GetAvailableDynamicDocumentTemplateConfigurableCommands(elementContextViewModel, elementContextViewModel.EntityId);
		}

		private void InitDialogExtensionCommandsRelatedData(ViewGroupCommandItemViewModel sourceViewGroupCommandItem, EntityContextViewModel elementContextViewModel)
		{
			ExtensionId = sourceViewGroupCommandItem.ExtensionId;
			AvailableExtensionCommands = ConfigurableCommandFactory.GetAvailableExtensionConfigurableCommands(elementContextViewModel, elementContextViewModel.EntityId);
		}

		private void InitDialogConfigurableAiAssistantCommandsRelatedData(ViewGroupCommandItemViewModel sourceViewGroupCommandItem, EntityContextViewModel elementContextViewModel)
		{
			ConfigurableAiAssistantId = sourceViewGroupCommandItem.ConfigurableAiAssistantId;
			AvailableConfigurableAiAssistantCommands = ConfigurableCommandFactory.GetAvailableConfigurableAiAssistantConfigurableCommands(elementContextViewModel, elementContextViewModel.EntityId);
		}

		/// <summary>
		/// Copies the edited values back onto this item, in the order shared data first and then
		/// each command kind. The selection and the available lists are not copied, so they stay
		/// only on the dialog instance.
		/// </summary>
		public void UpdateFromDialog(ViewGroupCommandItemViewModel dialogModel)
		{
			UpdateCommandDataFromDialog(dialogModel);
			UpdateFormCommandDataFromDialog(dialogModel);
			UpdateDynamicHierarchicalQueryDataFromDialog(dialogModel);
			UpdateDynamicDocumentTemplateDataFromDialog(dialogModel);
			UpdateExtensionDataFromDialog(dialogModel);
			UpdateConfigurableAiAssistantDataFromDialog(dialogModel);
		}

		private void UpdateCommandDataFromDialog(ViewGroupCommandItemViewModel dialogModel)
		{
			Name = dialogModel.Name;
			Icon = dialogModel.Icon;
			CommandContextElementId = dialogModel.CommandContextElementId;
			CommandContextElementName = dialogModel.CommandContextElementName;
			// The type name is copied last in this group; any setter call here reruns Validate, so
			// the error state follows the value just set.
			CommandTypeFullName = dialogModel.CommandTypeFullName;
		}

		private void UpdateFormCommandDataFromDialog(ViewGroupCommandItemViewModel dialogModel)
		{
			// Copied even when null, which is how switching an item away from a form command
			// clears its form reference.
			ReferencedFormId = dialogModel.ReferencedFormId;
		}

		private void UpdateDynamicHierarchicalQueryDataFromDialog(ViewGroupCommandItemViewModel dialogModel)
		{
			DynamicHierarchicalQueryId = dialogModel.DynamicHierarchicalQueryId;
			StereotypeOfDynamicHierarchicalQuery = dialogModel.StereotypeOfDynamicHierarchicalQuery;
		}

		private void UpdateDynamicDocumentTemplateDataFromDialog(ViewGroupCommandItemViewModel dialogModel)
		{
			DynamicDocumentTemplateId = dialogModel.DynamicDocumentTemplateId;
			StereotypeOfDynamicDocumentTemplate = dialogModel.StereotypeOfDynamicDocumentTemplate;
		}

		private void UpdateExtensionDataFromDialog(ViewGroupCommandItemViewModel dialogModel)
		{
			ExtensionId = dialogModel.ExtensionId;
		}

		private void UpdateConfigurableAiAssistantDataFromDialog(ViewGroupCommandItemViewModel dialogModel)
		{
			ConfigurableAiAssistantId = dialogModel.ConfigurableAiAssistantId;
		}

		private void ValidateAvailableDynamicHierarchicalQueryCommands()
		{
			string error = null;
			SetValidationError("AvailableDynamicHierarchicalQueryCommands", error);
		}

		private string _stereotypeOfDynamicDocumentTemplate;

		/// <summary>
		/// Together with DynamicDocumentTemplateId, this stereotype identifies the document
		/// template command; both are compared in
		/// IsValidDynamicDocumentTemplateConfigurableCommandInfo.
		/// </summary>
		public string StereotypeOfDynamicDocumentTemplate
		{
			get { return _stereotypeOfDynamicDocumentTemplate; }
			set
			{
				if (_stereotypeOfDynamicDocumentTemplate != value) {
					string oldValue = _stereotypeOfDynamicDocumentTemplate;
					_stereotypeOfDynamicDocumentTemplate = value;

					Validate();
					FirePropertyChanged("StereotypeOfDynamicDocumentTemplate");
				}
			}
		}

		private string _dynamicDocumentTemplateName;

		/// <summary>
		/// Display name of the document template; set only internally and never written back
		/// through CopyToViewData.
		/// </summary>
		public string DynamicDocumentTemplateName
		{
			get { return _dynamicDocumentTemplateName; }
			internal set
			{
				if (_dynamicDocumentTemplateName != value) {
					_dynamicDocumentTemplateName = value;
					FirePropertyChanged("DynamicDocumentTemplateName");
				}
			}
		}

		private EntityId _dynamicDocumentTemplateId;

		/// <summary>
		/// Follows the same setter pattern as the other ids: always stored, always validated, and
		/// announced only when it changes ignoring version.
		/// </summary>
		public EntityId DynamicDocumentTemplateId
		{
			get { return _dynamicDocumentTemplateId; }
			set
			{
				EntityId oldValue = _dynamicDocumentTemplateId;
				_dynamicDocumentTemplateId = value;

				Validate();
				if ((oldValue == null && _dynamicDocumentTemplateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_dynamicDocumentTemplateId))) {
					FirePropertyChanged("DynamicDocumentTemplateId");
				}
			}
		}

		private void ValidateStereotypeOfDynamicDocumentTemplate()
		{
			string error = null;
			SetValidationError("StereotypeOfDynamicDocumentTemplate", error);
		}

		private void ValidateDynamicDocumentTemplateName()
		{
			string error = null;
			SetValidationError("DynamicDocumentTemplateName", error);
		}

		private void ValidateDynamicDocumentTemplateId()
		{
			string error = null;
			SetValidationError("DynamicDocumentTemplateId", error);
		}

		private void ValidateAvailableDynamicDocumentTemplateCommands()
		{
			string error = null;
			SetValidationError("AvailableDynamicDocumentTemplateCommands", error);
		}

		private string _extensionName;

		/// <summary>
		/// Display name of the extension; set only internally and not written back through
		/// CopyToViewData.
		/// </summary>
		public string ExtensionName
		{
			get { return _extensionName; }
			internal set
			{
				if (_extensionName != value) {
					_extensionName = value;
					FirePropertyChanged("ExtensionName");
				}
			}
		}

		private EntityId _extensionId;

		/// <summary>
		/// Non-null marks the item as an extension command in IsExtensionCommandViewGroupItem;
		/// cleared by a null selection and copied back by UpdateExtensionDataFromDialog.
		/// </summary>
		public EntityId ExtensionId
		{
			get { return _extensionId; }
			set
			{
				EntityId oldValue = _extensionId;
				_extensionId = value;

				Validate();
				if ((oldValue == null && _extensionId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_extensionId))) {
					FirePropertyChanged("ExtensionId");
				}
			}
		}

		private void ValidateExtensionName()
		{
			string error = null;
			SetValidationError("ExtensionName", error);
		}

		private void ValidateExtensionId()
		{
			string error = null;
			SetValidationError("ExtensionId", error);
		}

		private void ValidateAvailableExtensionCommands()
		{
			string error = null;
			SetValidationError("AvailableExtensionCommands", error);
		}

		private FormExecutionKind _referencedFormFormExecutionKind;

		/// <summary>
		/// Loaded from the view data only; the dialog copy and UpdateFromDialog leave it unchanged,
		/// and CopyToViewData does not send it back.
		/// </summary>
		public FormExecutionKind ReferencedFormFormExecutionKind
		{
			get { return _referencedFormFormExecutionKind; }
			internal set
			{
				if (_referencedFormFormExecutionKind != value) {
					_referencedFormFormExecutionKind = value;
					FirePropertyChanged("ReferencedFormFormExecutionKind");
				}
			}
		}

		private void ValidateReferencedFormFormExecutionKind()
		{
			string error = null;
			SetValidationError("ReferencedFormFormExecutionKind", error);
		}

		private string _referencedFormName;

		/// <summary>
		/// Display name of the referenced form, loaded from the view data and not copied by the
		/// dialog code.
		/// </summary>
		public string ReferencedFormName
		{
			get { return _referencedFormName; }
			internal set
			{
				if (_referencedFormName != value) {
					_referencedFormName = value;
					FirePropertyChanged("ReferencedFormName");
				}
			}
		}

		private void ValidateReferencedFormName()
		{
			string error = null;
			SetValidationError("ReferencedFormName", error);
		}

		private string _configurableAiAssistantName;

		/// <summary>
		/// Display name of the assistant; set only internally and not written back through
		/// CopyToViewData.
		/// </summary>
		public string ConfigurableAiAssistantName
		{
			get { return _configurableAiAssistantName; }
			internal set
			{
				if (_configurableAiAssistantName != value) {
					_configurableAiAssistantName = value;
					FirePropertyChanged("ConfigurableAiAssistantName");
				}
			}
		}

		private EntityId _configurableAiAssistantId;

		/// <summary>
		/// Non-null marks the item as an assistant command;
		/// IsValidConfigurableAiAssistantConfigurableCommandInfo compares it against candidates
		/// ignoring version.
		/// </summary>
		public EntityId ConfigurableAiAssistantId
		{
			get { return _configurableAiAssistantId; }
			set
			{
				EntityId oldValue = _configurableAiAssistantId;
				_configurableAiAssistantId = value;

				Validate();
				if ((oldValue == null && _configurableAiAssistantId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_configurableAiAssistantId))) {
					FirePropertyChanged("ConfigurableAiAssistantId");
				}
			}
		}

		private void ValidateConfigurableAiAssistantName()
		{
			string error = null;
			SetValidationError("ConfigurableAiAssistantName", error);
		}

		private void ValidateConfigurableAiAssistantId()
		{
			string error = null;
			SetValidationError("ConfigurableAiAssistantId", error);
		}

		private void ValidateAvailableConfigurableAiAssistantCommands()
		{
			string error = null;
			SetValidationError("AvailableConfigurableAiAssistantCommands", error);
		}
	}
}
