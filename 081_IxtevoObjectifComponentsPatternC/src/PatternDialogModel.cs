/*
 * Backs a pattern dialog: it loads a PatternDialogData into bindable properties and child view
 * models, lets the user edit them, and writes the editable subset back. CopyFromViewData assigns
 * values through the property setters, builds child view models, then calls InitDialogData to
 * derive display values, original-value snapshots, read-only states and localizations, and ends
 * with a full Validate. Most setters call Validate and then raise PropertyChanged. The constructor
 * subscribes OnPropertyChangedHandler to those events, and it recomputes flags that depend on
 * other properties. The child collections are exposed read-only, flattened into composite lists
 * for tree views, and kept to one expanded item at a time.
 */
using Ixtevo.Objectif;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
				  

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
	/// <summary>
	/// The attribute pairs this view model with PatternDialogData; CopyFromViewData and
	/// CopyToViewData cast the incoming ViewData to that type, so passing any other type throws
	/// InvalidCastException.
	/// </summary>
	[ViewModel(typeof(PatternDialogData))]
	public class PatternDialogModel : ValidatingViewModel, IResizableDialogModel
	{		

		/// <summary>
		/// Built once in the constructor by InitAdditionalIgnoredProperties and returned unchanged
		/// by AdditionalIgnoredPropertiesForSettingDirtyFlag, so the array is not rebuilt on each
		/// dirty check.
		/// </summary>
		private string[] _additionalIgnoredProperties;
		private long _applyCommandContextMenuWeight;
		private string _applyCommandContextMenuGroupName;
		private string _applyCommandEnglishLocalization;
		private string _applyCommandGermanLocalization;
		private byte[] _applyCommandIcon;
		private bool _applyCommandIsTopLevelCommandInContextMenu;
		/// <summary>
		/// Snapshot taken by SetPatternInitialDataInfo after loading; its setter neither validates
		/// nor counts toward the dirty flag, so the view can compare it with the live value.
		/// </summary>
		private bool _applyCommandIsTopLevelCommandInContextMenuOriginalValue;
		/// <summary>
		/// Serialized form as stored in the view data; InitializeApplyCommandData splits it into
		/// the German and English fields, and CopyToViewData rebuilds it from those two fields.
		/// </summary>
		private string _applyCommandLocalizations;
		private bool _applyPatternWithoutDialog;
		/// <summary>
		/// Not loaded from view data; NotifyCanApplyWithoutDialog recomputes it from
		/// HasPatternPlaceholderElements and PatternKind.
		/// </summary>
		private bool _canApplyPatternWithoutDialog;

		private EntityId _contextProjectOrOrganizationId;
		private string _contextStereoTypeName;
		private EntityId _contextStereoTypeId;
		/// <summary>
		/// Holds ContextStereoTypeId as it was right after loading, copied by
		/// SetPatternInitialDataInfo.
		/// </summary>
		private EntityId _contextStereotypeIdOriginalValue;
		private DialogSettingsViewModel _dialogSettings;
		/// <summary>
		/// Seeded from ContextStereoTypeName in InitDialogData;
		/// GetValidationErrorForDisplayedContextStereoTypeName requires it to be non-blank for
		/// every kind except Extension.
		/// </summary>
		private string _displayedContextStereoTypeName;
		private ElementViewModel _element;
		private EntityId _elementToEditAfterApplyPatternId;
		private string _elementToEditAfterApplyPatternName;
		private string _elementToEditAfterApplyPatternStereotypeHierarchy;
		private ElementVariationViewModel _elementVariation;
		private EntityId _formToEditAfterApplyPatternContextStereoTypeId;
		private string _formToEditAfterApplyPatternContextStereoTypeName;
		private FormExecutionKind _formToEditAfterApplyPatternFormExecutionKind;
		private EntityId _formToEditAfterApplyPatternId;
		private string _formToEditAfterApplyPatternName;
		/// <summary>
		/// Within this class it is only ever raised, by OR-ing in
		/// InitializeEntityPropertyPlaceholders, so once it is true here it stays true.
		/// </summary>
		private bool _hasDefinedEntityPlaceholders;
		private bool _hasExtendedPatternConfiguration;
		private bool _hasObsoletePlaceholders;
		private bool _hasPatternPlaceholderElements;
		private string _hierarchicalOwnerId;
		private bool _isReadOnly;
		/// <summary>
		/// Reentrancy guard shared by both UpdateExpandedCollapsedState overloads: a call that
		/// arrives while one update is running returns at once instead of changing expansion states
		/// again.
		/// </summary>
		private bool _isUpdatingExpandedCollapsedStates = false;
		private string _name;
		/// <summary>
		/// Mutable backing list for EntitiesWithPlaceholders; it is changed only through AddChild,
		/// CopyFromViewDataCollection and the Create/Remove item methods.
		/// </summary>
		private readonly ViewModelCollection<PatternDialogEntityPlaceholderViewModel> _entitiesWithPlaceholders = new ViewModelCollection<PatternDialogEntityPlaceholderViewModel>();
		/// <summary>
		/// Maps a context menu group key to its localized display text. It is filled once by
		/// InitKnownContextMenuGroupsWithLocalization, and groups that are excluded or have no
		/// localization are left out.
		/// </summary>
		private readonly Dictionary<string, string> _knownContextMenuGroupsWithLocalization = new Dictionary<string, string>();

		private readonly ViewModelCollection<PatternElementConfigurationViewModel> _patternElementConfigurations = new ViewModelCollection<PatternElementConfigurationViewModel>();
		private EntityId _patternContextElementEntityId;
		private PatternKind _patternKind;
		private PatternKind _patternKindOriginalValue;
		/// <summary>
		/// Composite list over EntitiesWithPlaceholders, created by InitSubElements in the
		/// constructor and never replaced.
		/// </summary>
		private ObservableCompositeList _placeholderEntities;

		/// <summary>
		/// Default ordering for the placeholder entity tree until the view changes it.
		/// </summary>
		private TreeViewSortCriteria _placeholderEntitiesSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;
		private string _rationale;
		private readonly ViewModelCollection<PatternDialogPlaceholderViewModel> _placeholders = new ViewModelCollection<PatternDialogPlaceholderViewModel>();
		private PatternDialogPlaceholderViewModel _selectedPlaceholder;
		
		/// <summary>
		/// Backing field of SelectedKnownApplyCommandContextMenuGroupName; it holds string.Empty
		/// when the stored group is not in the known-groups dictionary.
		/// </summary>
		private string _selectedApplyCommandContextMenuGroupName;

		/// <summary>
		/// Composite list over PatternElementConfigurations, created once in the constructor.
		/// </summary>
		private ObservableCompositeList _subElements;
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.TypeAndPositionAndStereotype;

		private string _tabPositionSettings;

		public PatternDialogModel()
		{
			// The read-only wrappers must exist before InitSubElements runs, because it reads
			// these properties; otherwise the composite lists would be built over null.
			this.Placeholders = new ReadOnlyObservableCollection<PatternDialogPlaceholderViewModel>(_placeholders);
			this.PatternElementConfigurations = new ReadOnlyObservableCollection<PatternElementConfigurationViewModel>(_patternElementConfigurations);
			this.EntitiesWithPlaceholders = new ReadOnlyObservableCollection<PatternDialogEntityPlaceholderViewModel>(_entitiesWithPlaceholders);

			// Adds the wrappers, not the backing lists, to the composite lists, so items added or
			// removed later through the backing lists still reach the tree views.
			InitSubElements();
			_additionalIgnoredProperties = InitAdditionalIgnoredProperties();

			// Runs in every constructor call, but the method returns early when the dictionary
			// already has entries.
			InitKnownContextMenuGroupsWithLocalization();

			// Subscribed last, so no derived-state updates run during construction; every
			// PropertyChanged raised later, including those raised during CopyFromViewData, goes
			// through the handler.
			base.PropertyChanged += this.OnPropertyChangedHandler;
		}

		/// <summary>
		/// Returns this class's four names followed by the base class names, as combined once in
		/// the constructor.
		/// </summary>
		protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag => _additionalIgnoredProperties;

		/// <summary>english localization for the apply command (not persisted in modeled ApplyCommandLocalization format)</summary>
		public string ApplyCommandEnglishLocalization
		{
			get => _applyCommandEnglishLocalization;
			set
			{
				// An equal value returns early. A change runs Validate before notifying, so
				// bindings that refresh on the notification already see the updated errors.
				if (_applyCommandEnglishLocalization == value)
					return;

				_applyCommandEnglishLocalization = value;
				Validate();
				FirePropertyChanged(nameof(ApplyCommandEnglishLocalization));
			}
		}

		/// <summary>german localization for the apply command (not persisted in modeled ApplyCommandLocalization format)</summary>
		public string ApplyCommandGermanLocalization
		{
			// Not loaded directly from view data; InitializeApplyCommandData fills the backing
			// field from ApplyCommandLocalizations.
			get => _applyCommandGermanLocalization;
			set
			{
				if (_applyCommandGermanLocalization == value)
					return;

				_applyCommandGermanLocalization = value;
				Validate();
				FirePropertyChanged(nameof(ApplyCommandGermanLocalization));
			}
		}

		public string ApplyCommandLocalizations
		{
			get => _applyCommandLocalizations;
			set
			{
				// The string comparison is by value, so assigning an equal string raises no
				// notification.
				if (_applyCommandLocalizations != value)
				{
					string oldValue = _applyCommandLocalizations;
					_applyCommandLocalizations = value;
					Validate();
					FirePropertyChanged(nameof(ApplyCommandLocalizations));
				}
			}
		}

		public byte[] ApplyCommandIcon
		{
			get => _applyCommandIcon;
			set
			{
				// Arrays are compared by reference, so a new array with identical bytes still
				// counts as a change and raises a notification.
				if (_applyCommandIcon != value)
				{
					byte[] oldValue = _applyCommandIcon;
					_applyCommandIcon = value;
					Validate();
					FirePropertyChanged(nameof(ApplyCommandIcon));
				}
			}
		}

		public long ApplyCommandContextMenuWeight
		{
			get => _applyCommandContextMenuWeight;
			set
			{
				// Weight is copied from and written back to the view data unchanged; this class
				// applies no range check.
				if (_applyCommandContextMenuWeight != value)
				{
					long oldValue = _applyCommandContextMenuWeight;
					_applyCommandContextMenuWeight = value;
					Validate();
					FirePropertyChanged(nameof(ApplyCommandContextMenuWeight));
				}
			}
		}

		public string ApplyCommandContextMenuGroupName
		{
			get => _applyCommandContextMenuGroupName;
			set
			{
				// SelectedKnownApplyCommandContextMenuGroupName writes this backing field directly
				// and raises this property's notification itself, so this setter's Validate is not
				// involved in that case.
				if (_applyCommandContextMenuGroupName != value)
				{
					string oldValue = _applyCommandContextMenuGroupName;
					_applyCommandContextMenuGroupName = value;
					Validate();
					FirePropertyChanged(nameof(ApplyCommandContextMenuGroupName));
				}
			}
		}

		public bool ApplyCommandIsTopLevelCommandInContextMenu
		{
			get => _applyCommandIsTopLevelCommandInContextMenu;
			set
			{
				if (_applyCommandIsTopLevelCommandInContextMenu != value)
				{
					bool oldValue = _applyCommandIsTopLevelCommandInContextMenu;
					_applyCommandIsTopLevelCommandInContextMenu = value;
					Validate();
					FirePropertyChanged(nameof(ApplyCommandIsTopLevelCommandInContextMenu));
				}
			}
		}

		public bool ApplyCommandIsTopLevelCommandInContextMenuOriginalValue
		{
			get => _applyCommandIsTopLevelCommandInContextMenuOriginalValue;
			set
			{
				// No Validate here; the property is in the dirty-flag ignore list, so setting it
				// during SetPatternInitialDataInfo does not mark the dialog as changed.
				if (_applyCommandIsTopLevelCommandInContextMenuOriginalValue == value)
					return;

				_applyCommandIsTopLevelCommandInContextMenuOriginalValue = value;
				FirePropertyChanged(nameof(ApplyCommandIsTopLevelCommandInContextMenuOriginalValue));
			}
		}

		public bool ApplyPatternWithoutDialog
		{
			get => _applyPatternWithoutDialog;
			set
			{
				if (_applyPatternWithoutDialog != value)
				{
					bool oldValue = _applyPatternWithoutDialog;
					_applyPatternWithoutDialog = value;
					Validate();
					FirePropertyChanged(nameof(ApplyPatternWithoutDialog));
				}
			}
		}

		public bool CanApplyPatternWithoutDialog
		{
			get => _canApplyPatternWithoutDialog;
			set
			{
				// Only NotifyCanApplyWithoutDialog sets this within the class, and there is no
				// validation step.
				if (_canApplyPatternWithoutDialog == value)
					return;

				_canApplyPatternWithoutDialog = value;
				FirePropertyChanged(nameof(CanApplyPatternWithoutDialog));
			}
		}

		public EntityId ContextProjectOrOrganizationId
		{
			get => _contextProjectOrOrganizationId;
			set
			{
				// The new value is always stored, and IsContextProject is always notified, even
				// when the id is unchanged.
				EntityId oldValue = _contextProjectOrOrganizationId;
				_contextProjectOrOrganizationId = value;
				FirePropertyChanged("IsContextProject");
				Validate();

				// Notifies only for a real identity change: null to non-null, or an old id that is
				// not EqualsIgnoreVersion to the new one. For example, replacing an id with the
				// same id at a newer version stores the new instance but raises no
				// ContextProjectOrOrganizationId event. For null to null, nothing is raised.
				if ((oldValue == null && _contextProjectOrOrganizationId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextProjectOrOrganizationId)))
				{
					FirePropertyChanged("ContextProjectOrOrganizationId");
				}
			}
		}

		public EntityId ContextStereoTypeId
		{
			get => _contextStereoTypeId;
			set
			{
				// Same pattern as ContextProjectOrOrganizationId: the value is stored and
				// validated unconditionally, and a notification is raised only when the id differs
				// ignoring version.
				EntityId oldValue = _contextStereoTypeId;
				_contextStereoTypeId = value;
				Validate();

				if ((oldValue == null && _contextStereoTypeId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId)))
				{
					FirePropertyChanged("ContextStereoTypeId");
				}
			}
		}

		public EntityId ContextStereotypeIdOriginalValue
		{
			get => _contextStereotypeIdOriginalValue;
			set
			{
				// No Validate, and this name is in the ignore list, so updating the snapshot never
				// dirties the dialog.
				if (_contextStereotypeIdOriginalValue == value) 
					return;

				_contextStereotypeIdOriginalValue = value;
				FirePropertyChanged(nameof(ContextStereotypeIdOriginalValue));
			}
		}

		public string ContextStereoTypeName
		{
			get => _contextStereoTypeName;
			// Internal setter without Validate; it is set only from view data. InitDialogData
			// copies it into DisplayedContextStereoTypeName, which is the property that gets
			// validated.
			internal set
			{
				if (_contextStereoTypeName != value)
				{
					string oldValue = _contextStereoTypeName;
					_contextStereoTypeName = value;
					FirePropertyChanged("ContextStereoTypeName");
				}
			}
		}

		public DialogSettingsViewModel DialogSettings
		{
			get => _dialogSettings;
			set
			{
				// Compared by reference; a new settings object is parented to this dialog before
				// validation. GetCustomHeight and GetCustomWidth read it.
				if (!ReferenceEquals(_dialogSettings, value))
				{
					DialogSettingsViewModel oldValue = _dialogSettings;
					_dialogSettings = value;

					if (_dialogSettings != null)
					{
						_dialogSettings.SetParentViewModel(this);
					}

					Validate();
					FirePropertyChanged("DialogSettings");
				}
			}
		}

		public string DisplayedContextStereoTypeName
		{
			get => _displayedContextStereoTypeName;
			set
			{
				// Validate includes the rule for this property, so clearing it for a non-Extension
				// pattern puts an error on it at once.
				if (_displayedContextStereoTypeName == value)
					return;

				_displayedContextStereoTypeName = value;
				Validate();
				FirePropertyChanged(nameof(DisplayedContextStereoTypeName));
			}
		}

		public ElementViewModel Element
		{
			get => _element;
			set
			{
				// A new non-null element is made a child of this dialog before Validate runs. Null
				// is accepted and simply clears the reference.
				if (!ReferenceEquals(_element, value))
				{
					ElementViewModel oldValue = _element;
					_element = value;

					if (_element != null)
					{
						_element.SetParentViewModel(this);
					}

					Validate();
					FirePropertyChanged("Element");
				}
			}
		}

		public EntityId ElementToEditAfterApplyPatternId
		{
			get => _elementToEditAfterApplyPatternId;
			set
			{
				EntityId oldValue = _elementToEditAfterApplyPatternId;
				// Stored and validated unconditionally. Its notification, raised only on a change
				// ignoring version, makes the handler recompute HasExtendedPatternConfiguration.
				_elementToEditAfterApplyPatternId = value;
				Validate();

				if ((oldValue == null && _elementToEditAfterApplyPatternId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementToEditAfterApplyPatternId)))
				{
					FirePropertyChanged("ElementToEditAfterApplyPatternId");
				}
			}
		}

		public string ElementToEditAfterApplyPatternName
		{
			get => _elementToEditAfterApplyPatternName;
			// Internal, set only from view data; there is no validation and no effect on derived
			// state.
			internal set
			{
				if (_elementToEditAfterApplyPatternName != value)
				{
					string oldValue = _elementToEditAfterApplyPatternName;
					_elementToEditAfterApplyPatternName = value;
					FirePropertyChanged("ElementToEditAfterApplyPatternName");
				}
			}
		}

		public string ElementToEditAfterApplyPatternStereotypeHierarchy
		{
			get => _elementToEditAfterApplyPatternStereotypeHierarchy;
			set
			{
				// A change is passed on to the handler, which re-runs the form-to-edit check
				// because that check is skipped while this value is null.
				if (_elementToEditAfterApplyPatternStereotypeHierarchy != value)
				{
					string oldValue = _elementToEditAfterApplyPatternStereotypeHierarchy;
					_elementToEditAfterApplyPatternStereotypeHierarchy = value;
					Validate();
					FirePropertyChanged("ElementToEditAfterApplyPatternStereotypeHierarchy");
				}
			}
		}

		public ElementVariationViewModel ElementVariation
		{
			get => _elementVariation;
			set
			{
				// Same parenting and reference-comparison rule as Element.
				if (!ReferenceEquals(_elementVariation, value))
				{
					ElementVariationViewModel oldValue = _elementVariation;
					_elementVariation = value;

					if (_elementVariation != null)
					{
						_elementVariation.SetParentViewModel(this);
					}

					Validate();
					FirePropertyChanged("ElementVariation");
				}
			}
		}

		/// <summary>
		/// Assigned once in the constructor as a wrapper over _entitiesWithPlaceholders; the
		/// private setter is not used elsewhere in this class.
		/// </summary>
		public ReadOnlyObservableCollection<PatternDialogEntityPlaceholderViewModel> EntitiesWithPlaceholders { get; private set; }

		public EntityId FormToEditAfterApplyPatternContextStereoTypeId
		{
			get => _formToEditAfterApplyPatternContextStereoTypeId;
			internal set
			{
				// Internal setter without Validate; it only raises a change when the id differs
				// ignoring version.
				EntityId oldValue = _formToEditAfterApplyPatternContextStereoTypeId;
				_formToEditAfterApplyPatternContextStereoTypeId = value;

				if ((oldValue == null && _formToEditAfterApplyPatternContextStereoTypeId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_formToEditAfterApplyPatternContextStereoTypeId)))
				{
					FirePropertyChanged("FormToEditAfterApplyPatternContextStereoTypeId");
				}
			}
		}

		public string FormToEditAfterApplyPatternContextStereoTypeName
		{
			get => _formToEditAfterApplyPatternContextStereoTypeName;
			internal set
			{
				// Only null versus non-null matters to
				// GetValidationErrorForFormToEditAfterApplyPatternName: null skips the
				// compatibility check.
				if (_formToEditAfterApplyPatternContextStereoTypeName != value)
				{
					string oldValue = _formToEditAfterApplyPatternContextStereoTypeName;
					_formToEditAfterApplyPatternContextStereoTypeName = value;
					FirePropertyChanged("FormToEditAfterApplyPatternContextStereoTypeName");
				}
			}
		}

		/// <summary>Gets and sets the FormExecutionKind of the current configured FormToEditAfterApplyPattern (Programmed code is needed to set this property)</summary>
		public FormExecutionKind FormToEditAfterApplyPatternFormExecutionKind
		{
			get => _formToEditAfterApplyPatternFormExecutionKind;
			internal set
			{
				// A change triggers the handler's form-to-edit revalidation. NotConfigurable
				// combined with a non-null FormToEditAfterApplyPatternId produces a validation
				// error.
				if (_formToEditAfterApplyPatternFormExecutionKind != value)
				{
					_formToEditAfterApplyPatternFormExecutionKind = value;
					FirePropertyChanged(nameof(FormToEditAfterApplyPatternFormExecutionKind));
				}
			}
		}

		public EntityId FormToEditAfterApplyPatternId
		{
			get => _formToEditAfterApplyPatternId;
			set
			{
				// A change ignoring version triggers the handler, which checks the form again
				// against the element hierarchy and its execution kind.
				EntityId oldValue = _formToEditAfterApplyPatternId;
				_formToEditAfterApplyPatternId = value;
				Validate();

				if ((oldValue == null && _formToEditAfterApplyPatternId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_formToEditAfterApplyPatternId)))
				{
					FirePropertyChanged(nameof(FormToEditAfterApplyPatternId));
				}
			}
		}

		public string FormToEditAfterApplyPatternName
		{
			get => _formToEditAfterApplyPatternName;
			internal set
			{
				// A change goes to the handler, which runs the form-to-edit validation again.
				if (_formToEditAfterApplyPatternName != value)
				{
					string oldValue = _formToEditAfterApplyPatternName;
					_formToEditAfterApplyPatternName = value;
					FirePropertyChanged(nameof(FormToEditAfterApplyPatternName));
				}
			}
		}

		public bool HasDefinedEntityPlaceholders
		{
			get => _hasDefinedEntityPlaceholders;
			set
			{
				// The setter only notifies; whether placeholders are defined is decided by
				// InitializeEntityPropertyPlaceholders.
				if (_hasDefinedEntityPlaceholders == value)
					return;

				_hasDefinedEntityPlaceholders = value;
				FirePropertyChanged("HasDefinedEntityPlaceholders");
			}
		}

		public bool HasExtendedPatternConfiguration
		{
			get => _hasExtendedPatternConfiguration;
			set
			{
				// Recomputed by UpdateHasExtendedPatternConfigurationState whenever one of its
				// three inputs raises a change.
				if (_hasExtendedPatternConfiguration == value)
					return;

				_hasExtendedPatternConfiguration = value;
				FirePropertyChanged("HasExtendedPatternConfiguration");
			}
		}

		public bool HasObsoletePlaceholders
		{
			get => _hasObsoletePlaceholders;
			set
			{
				// Set only from InitCustomProperties, which callers elsewhere must invoke; loading
				// view data does not update it.
				if (_hasObsoletePlaceholders == value)
					return;

				_hasObsoletePlaceholders = value;
				FirePropertyChanged("HasObsoletePlaceholders");
			}
		}

		public bool HasPatternPlaceholderElements
		{
			get => _hasPatternPlaceholderElements;
			set
			{
				// A change makes the handler recompute CanApplyPatternWithoutDialog.
				if (_hasPatternPlaceholderElements != value)
				{
					bool oldValue = _hasPatternPlaceholderElements;
					_hasPatternPlaceholderElements = value;
					Validate();
					FirePropertyChanged(nameof(HasPatternPlaceholderElements));
				}
			}
		}

		public string HierarchicalOwnerId
		{
			get => _hierarchicalOwnerId;
			set
			{
				// Copied from view data but not written back by CopyToViewData.
				if (_hierarchicalOwnerId != value)
				{
					string oldValue = _hierarchicalOwnerId;
					_hierarchicalOwnerId = value;
					Validate();
					FirePropertyChanged("HierarchicalOwnerId");
				}
			}
		}

		/// <summary>
		/// False when no context id is set, because the null-conditional yields null and null never
		/// equals ContextKind.Project.
		/// </summary>
		public bool IsContextProject => ContextProjectOrOrganizationId?.ContextKind == ContextKind.Project;

		/// <summary>
		/// Every PatternKind except Extension counts as a refinement, so exactly one of
		/// IsExtensionPattern and IsRefinementPattern is true. The handler raises notifications for
		/// both when PatternKind changes.
		/// </summary>
		public bool IsExtensionPattern => _patternKind == PatternKind.Extension;

		public bool IsReadOnly
		{
			get => _isReadOnly;
			set
			{
				// A change is handled by OnPropertyChangedHandler, which pushes the read-only
				// state to the element configurations and the entity property placeholders.
				if (_isReadOnly == value)
					return;

				_isReadOnly = value;
				FirePropertyChanged(nameof(IsReadOnly));
			}
		}

		public bool IsRefinementPattern => _patternKind != PatternKind.Extension;

		public override bool IsValid
		{
			get
			{
				// Reading IsValid first calls PropagateDialogValidation, so this getter has a side
				// effect before it returns the base result.
				PropagateDialogValidation();
				return base.IsValid;
			}
		}

		/// <summary>
		/// Returns the live dictionary, not a copy.
		/// </summary>
		public Dictionary<string, string> KnownContextMenuGroupsWithLocalization => _knownContextMenuGroupsWithLocalization;

		public string Name
		{
			get => _name;
			set
			{
				// Validate applies the name rule, so setting a blank or whitespace name records a
				// localized error on Name.
				if (_name != value)
				{
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public EntityId PatternContextElementEntityId
		{
			get => _patternContextElementEntityId;
			set
			{
				// Stored and validated every time; the notification depends on a version-ignoring
				// comparison, as for the other ids.
				EntityId oldValue = _patternContextElementEntityId;
				_patternContextElementEntityId = value;
				Validate();

				if ((oldValue == null && _patternContextElementEntityId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_patternContextElementEntityId)))
				{
					FirePropertyChanged("PatternContextElementEntityId");
				}
			}
		}

		public PatternKind PatternKind
		{
			get => _patternKind;
			set
			{
				// A change triggers the handler, which refreshes the kind flags, the
				// pattern-context element configurations and CanApplyPatternWithoutDialog. The
				// kind also decides whether DisplayedContextStereoTypeName is required.
				if (_patternKind != value)
				{
					PatternKind oldValue = _patternKind;
					_patternKind = value;
					Validate();
					FirePropertyChanged("PatternKind");
				}
			}
		}

		public PatternKind PatternKindOriginalValue
		{
			get => _patternKindOriginalValue;
			set
			{
				// Snapshot set by SetPatternInitialDataInfo; it is ignored for dirty tracking and
				// not validated.
				if (_patternKindOriginalValue == value)
					return;

				_patternKindOriginalValue = value;
				FirePropertyChanged(nameof(PatternKindOriginalValue));
			}
		}

		/// <summary>
		/// Enum.GetValues returns the constants ordered by their underlying values, so the list
		/// order follows the values, not the declaration order.
		/// </summary>
		public IEnumerable<PatternKind> PatternKinds => Enum.GetValues(typeof(PatternKind)).Cast<PatternKind>();

		public ReadOnlyObservableCollection<PatternDialogPlaceholderViewModel> Placeholders { get; private set; }

		public string Rationale
		{
			get => _rationale;
			set
			{
				if (_rationale != value)
				{
					string oldValue = _rationale;
					_rationale = value;
					Validate();
					FirePropertyChanged("Rationale");
				}
			}
		}

		public PatternDialogPlaceholderViewModel SelectedPlaceholder
		{
			get => _selectedPlaceholder;
			set
			{
				// Compared by reference; there is no Validate, and the name is in the ignore list,
				// so changing the selection never dirties the dialog.
				if (ReferenceEquals(_selectedPlaceholder, value))
					return;

				_selectedPlaceholder = value;
				FirePropertyChanged(nameof(SelectedPlaceholder));
			}
		}

		/// <summary>
		/// Delegates to IsDialogValid, which also checks every placeholder and element
		/// configuration.
		/// </summary>
		public bool SelfAndChildrenAreValid => IsDialogValid();

		public string SelectedKnownApplyCommandContextMenuGroupName
		{
			get => _selectedApplyCommandContextMenuGroupName;
			set
			{
				// Writes both backing fields and notifies both names. For example, selecting a
				// known group "X" sets ApplyCommandContextMenuGroupName to "X" too, while one
				// Validate covers both, instead of going through the group-name setter.
				if (_selectedApplyCommandContextMenuGroupName == value)
					return;

				_selectedApplyCommandContextMenuGroupName = value;

				_applyCommandContextMenuGroupName = value;

				Validate();
				FirePropertyChanged(nameof(SelectedKnownApplyCommandContextMenuGroupName));
				FirePropertyChanged(nameof(ApplyCommandContextMenuGroupName));
			}
		}

		public string TabPositionSettings
		{
			get => _tabPositionSettings;
			set
			{
				// Stored as an opaque string and copied both ways without interpretation.
				if (_tabPositionSettings != value)
				{
					string oldValue = _tabPositionSettings;
					_tabPositionSettings = value;
					Validate();
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}

		/// <summary>
		/// Helper collection for the ManageableVariabilitiesAndStoragesElementViewControl
		///
		/// Holds all PatternElementConfigurationViewModels that are part of the PatternCompositeView control.        
		/// </summary>
		public ReadOnlyObservableCollection<PatternElementConfigurationViewModel> PatternElementConfigurations { get; private set; }

		/// <summary>
		/// Same instance for the lifetime of the dialog, built in the constructor.
		/// </summary>
		public ObservableCompositeList PlaceholderEntities => _placeholderEntities;

		public TreeViewSortCriteria PlaceholderEntitiesSortCriteria
		{
			get => _placeholderEntitiesSortCriteria;
			set
			{
				// View-only ordering setting; it is not copied to or from view data.
				if (_placeholderEntitiesSortCriteria == value)
					return;

				_placeholderEntitiesSortCriteria = value;
				FirePropertyChanged(nameof(PlaceholderEntitiesSortCriteria));
			}
		}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get => _subElementsSortCriteria;
			set
			{
				// View-only ordering setting; it is not copied to or from view data.
				if (_subElementsSortCriteria == value)
					return;

				_subElementsSortCriteria = value;
				FirePropertyChanged(nameof(SubElementsSortCriteria));
			}
		}

		public ObservableCompositeList SubElements => _subElements;

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Each assignment below goes through a setter, so values are validated one at a time
			// and the change handler reacts during the load. InitDialogData at the end recomputes
			// what those intermediate reactions saw. For example, PatternKind is assigned before
			// HasPatternPlaceholderElements, so CanApplyPatternWithoutDialog is only correct after
			// the final recomputation.
			var pattern = (PatternDialogData) viewData;

			Rationale = pattern.Rationale;
			ContextStereoTypeName = pattern.ContextStereoTypeName;
			Name = pattern.Name;
			ContextStereoTypeId = pattern.ContextStereoTypeId;
			TabPositionSettings = pattern.TabPositionSettings;
			PatternKind = pattern.PatternKind;
			ElementToEditAfterApplyPatternName = pattern.ElementToEditAfterApplyPatternName;
			ElementToEditAfterApplyPatternId = pattern.ElementToEditAfterApplyPatternId;
			ElementToEditAfterApplyPatternStereotypeHierarchy = pattern.ElementToEditAfterApplyPatternStereotypeHierarchy;
			HierarchicalOwnerId = pattern.HierarchicalOwnerId;
			FormToEditAfterApplyPatternContextStereoTypeName = pattern.FormToEditAfterApplyPatternContextStereoTypeName;
			FormToEditAfterApplyPatternName = pattern.FormToEditAfterApplyPatternName;
			FormToEditAfterApplyPatternId = pattern.FormToEditAfterApplyPatternId;
			FormToEditAfterApplyPatternContextStereoTypeId = pattern.FormToEditAfterApplyPatternContextStereoTypeId;
			ContextProjectOrOrganizationId = pattern.ContextProjectOrOrganizationId;

			// ApplyCommand
			ApplyCommandIsTopLevelCommandInContextMenu = pattern.ApplyCommandIsTopLevelCommandInContextMenu;
			ApplyCommandContextMenuGroupName = pattern.ApplyCommandContextMenuGroupName;
			ApplyCommandContextMenuWeight = pattern.ApplyCommandContextMenuWeight;
			ApplyCommandLocalizations = pattern.ApplyCommandLocalizations;
			ApplyCommandIcon = pattern.ApplyCommandIcon;

			PatternContextElementEntityId = pattern.PatternContextElementEntityId;

			ApplyPatternWithoutDialog = pattern.ApplyPatternWithoutDialog;
			HasPatternPlaceholderElements = pattern.HasPatternPlaceholderElements;
			// Loaded through the internal setter, so the form-to-edit validation reruns via the
			// change handler.
			this.FormToEditAfterApplyPatternFormExecutionKind = pattern.FormToEditAfterApplyPatternFormExecutionKind;

			// GetOrCreate reuses or builds a child view model for the data; a missing element in
			// the data clears the property.
			Element = pattern.Element != null
				          ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, pattern.Element)
				          : null;

			ElementVariation = pattern.ElementVariation != null
				                   ? ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, pattern.ElementVariation)
				                   : null;

			// The three child collections are synchronized before InitDialogData, which iterates
			// them to set read-only states and placeholder flags.
			_placeholders.CopyFromViewDataCollection(this, pattern.Placeholders);
			_patternElementConfigurations.CopyFromViewDataCollection(this, pattern.PatternElementConfigurations);
			_entitiesWithPlaceholders.CopyFromViewDataCollection(this, pattern.EntitiesWithPlaceholders);

			DialogSettings = pattern.DialogSettings != null
				                 ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, pattern.DialogSettings)
				                 : null;

			// Must stay last: it needs every scalar, child and collection loaded, and it ends with
			// a full Validate.
			InitDialogData(pattern);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// Only the editable subset is written back; names, hierarchy, the owner id, the form
			// context values and the context project id stay as they were in the target data.
			var pattern = (PatternDialogData) viewData;

			pattern.Rationale = Rationale;
			pattern.Name = Name;
			pattern.ContextStereoTypeId = ContextStereoTypeId;
			pattern.PatternKind = PatternKind;
			pattern.ElementToEditAfterApplyPatternId = ElementToEditAfterApplyPatternId;
			pattern.FormToEditAfterApplyPatternId = FormToEditAfterApplyPatternId;
			pattern.ApplyCommandIsTopLevelCommandInContextMenu = ApplyCommandIsTopLevelCommandInContextMenu;
			pattern.ApplyCommandContextMenuGroupName = ApplyCommandContextMenuGroupName;
			pattern.ApplyCommandContextMenuWeight = ApplyCommandContextMenuWeight;
			// This value is replaced at the end of the method by one built from the German and
			// English fields, so the serialized string the view data receives always reflects
			// those two fields.
			pattern.ApplyCommandLocalizations = ApplyCommandLocalizations;
			pattern.ApplyCommandIcon = ApplyCommandIcon;
			pattern.ApplyPatternWithoutDialog = ApplyPatternWithoutDialog;

			// Missing children are written as null, through the null-conditional.
			pattern.Element = Element?.GetViewData<ElementViewData>();
			pattern.ElementVariation = ElementVariation?.GetViewData<ElementVariationViewData>();
			pattern.Placeholders = _placeholders.GetViewDataCollection<PatternDialogPlaceholderViewData>();
			pattern.PatternElementConfigurations = this._patternElementConfigurations.GetViewDataCollection<PatternElementConfigurationViewData>();
			pattern.EntitiesWithPlaceholders = this._entitiesWithPlaceholders.GetViewDataCollection<PatternDialogEntityPlaceholderViewData>();
			pattern.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();

			pattern.TabPositionSettings = TabPositionSettings;

			// Combines the two language texts into the serialized format that
			// InitializeApplyCommandData reads back on the next load.
			pattern.ApplyCommandLocalizations = UserDefinedCommandLocalizations.BuildAndSerializeLocalizations(this.ApplyCommandGermanLocalization, this.ApplyCommandEnglishLocalization);
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Assigns backing fields or adds to the backing lists directly, bypassing the setters,
			// so no Validate or PropertyChanged happens for these children. Unknown names go to
			// the base class.
			if (propertyName == "Element")
			{
				_element = (ElementViewModel) childViewModel;
			}
			else if (propertyName == "ElementVariation")
			{
				_elementVariation = (ElementVariationViewModel) childViewModel;
			}
			else if (propertyName == "Placeholders")
			{
				_placeholders.Add((PatternDialogPlaceholderViewModel) childViewModel);
			}
			else if (propertyName == "PatternElementConfigurations")
			{
				_patternElementConfigurations.Add((PatternElementConfigurationViewModel) childViewModel);
			}
			else if (propertyName == "EntitiesWithPlaceholders")
			{
				_entitiesWithPlaceholders.Add((PatternDialogEntityPlaceholderViewModel) childViewModel);
			}
			else if (propertyName == "DialogSettings")
			{
				_dialogSettings = (DialogSettingsViewModel) childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// Runs for every branch, including names handled by the base class, so each added
			// child ends up parented to this dialog.
			childViewModel.SetParentViewModel(this);
		}

		public void RemoveItemFromEntitiesWithPlaceholders(PatternDialogEntityPlaceholderViewModel item)
		{
			// Removes through the backing list, which the read-only wrapper and the composite list
			// both reflect.
			_entitiesWithPlaceholders.Remove(item);
		}

		public void RemoveItemFromPatternElementConfigurations(PatternElementConfigurationViewModel item)
		{
			_patternElementConfigurations.Remove(item);
		}

		public void RemoveItemFromPlaceholders(PatternDialogPlaceholderViewModel item)
		{
			_placeholders.Remove(item);
		}

		public PatternDialogEntityPlaceholderViewModel CreateItemInEntitiesWithPlaceholders(bool localInitialization)
		{
			// With localInitialization the item is built here and initialized with this dialog's
			// EntityId; otherwise ViewModelService supplies it. Either way it is added to the
			// backing list and returned.
			PatternDialogEntityPlaceholderViewModel created;

			if (localInitialization)
			{
				created = new PatternDialogEntityPlaceholderViewModel();
				created.InitNew(EntityId, this);
			}
			else
			{
				created = ViewModelService.InitViewModel<PatternDialogEntityPlaceholderViewModel>(this);
			}

			_entitiesWithPlaceholders.Add(this, created);
			return created;
		}

		/// <summary>
		///     Creates a new ViewModel for a PatternElementConfigurationViewData of this PatternDialog
		/// </summary>
		public PatternElementConfigurationViewModel CreateItemInPatternElementConfigurations(bool localInitialization)
		{
			// Same creation path as the entity placeholders: local InitNew or ViewModelService,
			// then added to the backing list.
			PatternElementConfigurationViewModel created;

			if (localInitialization)
			{
				created = new PatternElementConfigurationViewModel();
				created.InitNew(EntityId, this);
			}
			else
			{
				created = ViewModelService.InitViewModel<PatternElementConfigurationViewModel>(this);
			}

			_patternElementConfigurations.Add(this, created);
			return created;
		}

		public PatternDialogPlaceholderViewModel CreateItemInPlaceholders(bool localInitialization)
		{
			PatternDialogPlaceholderViewModel created;

			// Same two creation paths; the new placeholder is added to the list that Placeholders
			// wraps.
			if (localInitialization)
			{
				created = new PatternDialogPlaceholderViewModel();
				created.InitNew(EntityId, this);
			}
			else
			{
				created = ViewModelService.InitViewModel<PatternDialogPlaceholderViewModel>(this);
			}

			_placeholders.Add(this, created);
			return created;
		}

		protected override List<ViewModel> GetChildren()
		{
			// Appends the single children even when they are null, followed by every item of the
			// three collections, after the base children.
			List<ViewModel> children = base.GetChildren();
			children.Add(_element);
			children.Add(_elementVariation);
			children.AddRange(_placeholders.Cast<ViewModel>());
			children.AddRange(_patternElementConfigurations.Cast<ViewModel>());
			children.AddRange(_entitiesWithPlaceholders.Cast<ViewModel>());
			children.Add(_dialogSettings);
			return children;
		}

			/// <summary>
			/// Returns 0 when no dialog settings are loaded.
			/// </summary>
			public long GetCustomHeight() => _dialogSettings?.Height ?? 0;

			public long GetCustomWidth() => _dialogSettings?.Width ?? 0;

		/// <summary>
		///     All entities observed by the pattern dialog (context element type, ...)
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields lazily, in a fixed order, only the ids that are set: this dialog's own id,
			// the context stereotype, the element and form to edit, the form's context stereotype,
			// the context project or organization and the pattern context element.
			if (EntityId != null)
				yield return EntityId;
			if (ContextStereoTypeId != null)
				yield return ContextStereoTypeId;
			if (ElementToEditAfterApplyPatternId != null)
				yield return ElementToEditAfterApplyPatternId;
			if (FormToEditAfterApplyPatternId != null)
				yield return FormToEditAfterApplyPatternId;
			if (FormToEditAfterApplyPatternContextStereoTypeId != null)
				yield return FormToEditAfterApplyPatternContextStereoTypeId;
			if (ContextProjectOrOrganizationId != null)
				yield return ContextProjectOrOrganizationId;
			if (PatternContextElementEntityId != null)
				yield return PatternContextElementEntityId;
		}

		/// <summary>
		/// These properties must be ignored when detecting changes on dialog
		/// </summary>
		private string[] InitAdditionalIgnoredProperties()
		{
			// Properties that only snapshot or track selection; changes to them must not count as
			// user edits.
			string[] additionalIgnoredProperties =
			{
				nameof(ContextStereotypeIdOriginalValue),
				nameof(SelectedPlaceholder),
				nameof(ApplyCommandIsTopLevelCommandInContextMenuOriginalValue),
				nameof(PatternKindOriginalValue),
			};

			// This class's names come first, followed by the base class's names.
			return additionalIgnoredProperties.Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag).ToArray();
		}

		/// <summary>
		/// Called from InitDialogData; it expects ApplyCommandLocalizations and
		/// ApplyCommandContextMenuGroupName to be loaded already.
		/// </summary>
		private void InitializeApplyCommandData(PatternDialogData dialogData)
		{
			// Writes straight into the backing fields through out parameters, bypassing the setters, so no
			// Validate runs here and the two notifications below are the only change signal the
			// view receives.
			UserDefinedCommandLocalizations.DeserializeLocalizations(this.ApplyCommandLocalizations, out _applyCommandGermanLocalization, out _applyCommandEnglishLocalization);
			FirePropertyChanged(nameof(ApplyCommandGermanLocalization));
			FirePropertyChanged(nameof(ApplyCommandEnglishLocalization));

			// Uses the group name from the view data. An empty or null group leaves both group
			// properties unchanged.
			SetSelectedApplyCommandContextMenuGroup(dialogData.ApplyCommandContextMenuGroupName);

			// Fallback for data without a group. For example, with a null stored group and a
			// selected known group "X", the group name becomes "X". With nothing selected, the
			// setter sees equal values and does nothing.
			if (string.IsNullOrEmpty(ApplyCommandContextMenuGroupName))
			{
				ApplyCommandContextMenuGroupName = SelectedKnownApplyCommandContextMenuGroupName;
			}
		}

		private void InitializeEntityPropertyPlaceholders()
		{
			// Evaluated once so every placeholder gets the same read-only state.
			bool isRevisionOrIsReadOnly = IsRevisionViewModel || this.IsReadOnly;

			foreach (PatternDialogEntityPropertyPlaceholderViewModel propertyPlaceholder in EntitiesWithPlaceholders.SelectMany(e => e.PropertyPlaceholders))
			{
				propertyPlaceholder.IsReadOnly = isRevisionOrIsReadOnly;
				// Accumulates: a single property placeholder with a non-blank name sets the flag.
				// For example, names "", " " and "A" give true. With no placeholders, the flag
				// keeps its previous value.
				HasDefinedEntityPlaceholders = HasDefinedEntityPlaceholders || !string.IsNullOrWhiteSpace(propertyPlaceholder.PlaceholderName);
			}
		}

		/// <summary>
		/// method to laod/ init some special properties.. Here: HasObsoletePlaceholders
		/// </summary>
		internal void InitCustomProperties()
		{
			// An empty Placeholders collection yields false.
			this.HasObsoletePlaceholders = Enumerable.Any(this.Placeholders, p => p.IsObsolete);
		}

		/// <summary>
		///     Initializes the composite list to allow flattening the collections in a tree view.
		/// </summary>
		private void InitSubElements()
		{
			// Reads the wrapper properties, so it must run after the constructor assigns them.
			_subElements = this.InitObservableCompositeList(PatternElementConfigurations);
			_placeholderEntities = this.InitObservableCompositeList(EntitiesWithPlaceholders);
		}

		private ObservableCompositeList InitObservableCompositeList<TItemType>(ReadOnlyObservableCollection<TItemType> collectionToAdd)
			where TItemType : class
		{
			// Each composite list wraps exactly one collection, added by reference.
			var observableCompositeList = new ObservableCompositeList();
			observableCompositeList.AddList(collectionToAdd);
			return observableCompositeList;
		}

		private void SetPatternInitialDataInfo()
		{
			// Run after loading so that the original values match the values just loaded; running
			// it later would hide edits from any comparison with the snapshot.
			PatternKindOriginalValue = PatternKind;
			ApplyCommandIsTopLevelCommandInContextMenuOriginalValue = ApplyCommandIsTopLevelCommandInContextMenu;
			ContextStereotypeIdOriginalValue = ContextStereoTypeId;
		}

		private void SetSelectedApplyCommandContextMenuGroup(string contextMenuGroupName)
		{
			// A null or empty name leaves both the selection and the group unchanged.
			if (string.IsNullOrEmpty(contextMenuGroupName))
				return;

			// Key match is exact and case-sensitive. For example, "ManipulativeCommands" selects
			// the known group, while an unknown "Custom" sets the selection to string.Empty.
			if (!KnownContextMenuGroupsWithLocalization.Any(g => g.Key.Equals(contextMenuGroupName)))
			{
				SelectedKnownApplyCommandContextMenuGroupName = string.Empty;
			}
			else
			{
				SelectedKnownApplyCommandContextMenuGroupName = contextMenuGroupName;
			}

			// Reassigns the real group name, because the selection setter above has also copied
			// its value, possibly string.Empty, into the group's backing field.
			ApplyCommandContextMenuGroupName = contextMenuGroupName;
		}

		private void UpdateConfigurationsReadOnlyStates()
		{
			// Revision view models are always read-only, whatever IsReadOnly says.
			bool isRevisionOrIsReadOnly = IsRevisionViewModel || IsReadOnly;

			foreach (var config in this.PatternElementConfigurations)
			{
				config.IsReadOnly = isRevisionOrIsReadOnly;
			}
		}

		private void UpdateHasExtendedPatternConfigurationState()
		{
			// True when at least one of the three settings is active. For example, no dialog, no
			// element to edit and no top-level command give false; setting only the element to
			// edit gives true.
			this.HasExtendedPatternConfiguration = (this.ApplyPatternWithoutDialog || this.ElementToEditAfterApplyPatternId != null || this.ApplyCommandIsTopLevelCommandInContextMenu);
		}

		/// <summary>
		/// Updates the expanded/ collapsed state of all the <see cref="PatternDialogEntityPlaceholderViewModel"/> instances
		/// </summary>
		public void UpdateExpandedCollapsedState(PatternDialogEntityPlaceholderViewModel context, bool isCollapsed)
		{
			// Keeps one entity expanded at a time; nested calls during an update are ignored.
			if (_isUpdatingExpandedCollapsedStates)
				return;

			try
			{
				_isUpdatingExpandedCollapsedStates = true;
				// The context is always selected, even when it is being collapsed.
				context.IsSelected = true;

				// Collapsing needs no further changes; the finally block still clears the guard.
				if (isCollapsed)
					return;

				foreach (PatternDialogEntityPlaceholderViewModel entity in this.EntitiesWithPlaceholders)
				{
					// Items are matched by InstanceId. For example, expanding B among A, B and C
					// collapses A and C and leaves B as it is.
					if (entity.InstanceId != context.InstanceId)
						entity.IsExpanded = false;
				}
			}
			catch
			{
				// ignored
			}
			finally
			{
				// Cleared in finally, so the early return and any discarded exception both leave
				// the guard ready for the next call.
				_isUpdatingExpandedCollapsedStates = false;
			}
		}

		/// <summary>
		/// Updates the expanded/ collapsed state of all <see cref="PatternElementConfigurationViewModel"/> instances
		/// </summary>
		public void UpdateExpandedCollapsedState(PatternElementConfigurationViewModel context, bool isCollapsed)
		{
			// Same single-expanded behavior and reentrancy guard for element configurations,
			// sharing the same flag with the entity overload.
			if (_isUpdatingExpandedCollapsedStates)
				return;

			try
			{
				_isUpdatingExpandedCollapsedStates = true;
				context.IsSelected = true;

				if (isCollapsed)
					return;

				foreach (PatternElementConfigurationViewModel entity in this.PatternElementConfigurations)
				{
					if (entity.InstanceId != context.InstanceId)
						entity.IsExpanded = false;
				}
			}
			catch
			{
				// ignored
			}
			finally
			{
				_isUpdatingExpandedCollapsedStates = false;
			}
		}

		protected override void Validate()
		{
			// Each validator writes only its own property's entry, so the order does not affect
			// the result. Only Name, DisplayedContextStereoTypeName and
			// FormToEditAfterApplyPatternName compute real errors; the rest record null, which
			// clears any earlier error under their names.
			ValidateRationale();
			ValidateContextStereoTypeName();
			ValidateName();
			ValidateContextStereoTypeId();
			ValidateElement();
			ValidateDisplayedContextStereoTypeName();
			ValidateElementVariation();
			ValidateTabPositionSettings();
			ValidateIsReadOnly();
			ValidatePatternKind();
			ValidatePlaceholders();
			ValidateSelectedPlaceholder();
			ValidateElementToEditAfterApplyPatternName();
			ValidateElementToEditAfterApplyPatternId();
			ValidateElementToEditAfterApplyPatternStereotypeHierarchy();
			ValidateHasObsoletePlaceholders();
			ValidateHierarchicalOwnerId();
			ValidateFormToEditAfterApplyPatternContextStereoTypeName();
			ValidateFormToEditAfterApplyPatternName();
			ValidateFormToEditAfterApplyPatternId();
			ValidateFormToEditAfterApplyPatternContextStereoTypeId();
			ValidatePatternElementConfigurations();
			ValidateSubElementsSortCriteria();
			ValidateEntitiesWithPlaceholders();
			ValidatePlaceholderEntitiesSortCriteria();
			ValidateHasDefinedEntityPlaceholders();
			ValidateDialogSettings();
			ValidateContextProjectOrOrganizationId();
			ValidateApplyCommandIsTopLevelCommandInContextMenu();
			ValidateApplyCommandContextMenuGroupName();
			ValidateApplyCommandContextMenuWeight();
			ValidateApplyCommandLocalizations();
			ValidateApplyCommandIcon();
			ValidateApplyCommandGermanLocalization();
			ValidateApplyCommandEnglishLocalization();
			ValidateSelectedKnownApplyCommandContextMenuGroupName();
			ValidateApplyCommandIsTopLevelCommandInContextMenuOriginalValue();
			ValidatePatternKindOriginalValue();
			ValidateContextStereotypeIdOriginalValue();
			ValidatePatternContextElementEntityId();
			ValidateApplyPatternWithoutDialog();
			ValidateHasExtendedPatternConfiguration();
			ValidateHasPatternPlaceholderElements();
			ValidateCanApplyPatternWithoutDialog();
			ValidateFormToEditAfterApplyPatternFormExecutionKind();
		}

		/// <summary>
		/// Like most validators below, it always records no error for its property.
		/// </summary>
		private void ValidateApplyCommandContextMenuGroupName()
		{
			string validationError = null;
			SetValidationError(nameof(ApplyCommandContextMenuGroupName), validationError);
		}

		private void ValidateApplyCommandContextMenuWeight()
		{
			string validationError = null;
			SetValidationError(nameof(ApplyCommandContextMenuWeight), validationError);
		}

		private void ValidateApplyCommandEnglishLocalization()
		{
			string validationError = null;
			SetValidationError(nameof(ApplyCommandEnglishLocalization), validationError);
		}

		private void ValidateApplyCommandGermanLocalization()
		{
			string validationError = null;
			SetValidationError(nameof(ApplyCommandGermanLocalization), validationError);
		}

		private void ValidateApplyCommandIsTopLevelCommandInContextMenu()
		{
			string validationError = null;
			SetValidationError(nameof(ApplyCommandIsTopLevelCommandInContextMenu), validationError);
		}

		private void ValidateApplyCommandIsTopLevelCommandInContextMenuOriginalValue()
		{
			string validationError = null;
			SetValidationError(nameof(ApplyCommandIsTopLevelCommandInContextMenuOriginalValue), validationError);
		}

		private void ValidateApplyCommandIcon()
		{
			string validationError = null;
			SetValidationError(nameof(ApplyCommandIcon), validationError);
		}

		private void ValidateApplyCommandLocalizations()
		{
			string validationError = null;
			SetValidationError(nameof(ApplyCommandLocalizations), validationError);
		}

		private void ValidateApplyPatternWithoutDialog()
		{
			string validationError = null;
			SetValidationError(nameof(ApplyPatternWithoutDialog), validationError);
		}

		private void ValidateCanApplyPatternWithoutDialog()
		{
			string validationError = null;
			SetValidationError(nameof(CanApplyPatternWithoutDialog), validationError);
		}

		private void ValidateContextProjectOrOrganizationId()
		{
			string validationError = null;
			SetValidationError(nameof(ContextProjectOrOrganizationId), validationError);
		}

		private void ValidateContextStereoTypeId()
		{
			string validationError = null;
			SetValidationError(nameof(ContextStereoTypeId), validationError);
		}

		private void ValidateContextStereotypeIdOriginalValue()
		{
			string validationError = null;
			SetValidationError(nameof(ContextStereotypeIdOriginalValue), validationError);
		}

		private void ValidateContextStereoTypeName()
		{
			string validationError = null;
			SetValidationError(nameof(ContextStereoTypeName), validationError);
		}

		private void ValidateDialogSettings()
		{
			string validationError = null;
			SetValidationError(nameof(DialogSettings), validationError);
		}

		private void ValidateDisplayedContextStereoTypeName()
		{
			string validationError = null;
			// Delegates to the kind-dependent rule; for an Extension pattern a blank value is
			// accepted.
			validationError = GetValidationErrorForDisplayedContextStereoTypeName();
			SetValidationError(nameof(DisplayedContextStereoTypeName), validationError);
		}

		private void ValidateElement()
		{
			string validationError = null;
			SetValidationError(nameof(Element), validationError);
		}

		private void ValidateElementToEditAfterApplyPatternId()
		{
			string validationError = null;
			SetValidationError(nameof(ElementToEditAfterApplyPatternId), validationError);
		}

		private void ValidateElementToEditAfterApplyPatternName()
		{
			string validationError = null;
			SetValidationError(nameof(ElementToEditAfterApplyPatternName), validationError);
		}

		private void ValidateElementToEditAfterApplyPatternStereotypeHierarchy()
		{
			string validationError = null;
			SetValidationError(nameof(ElementToEditAfterApplyPatternStereotypeHierarchy), validationError);
		}

		private void ValidateElementVariation()
		{
			string validationError = null;
			SetValidationError(nameof(ElementVariation), validationError);
		}

		private void ValidateEntitiesWithPlaceholders()
		{
			string validationError = null;
			SetValidationError(nameof(EntitiesWithPlaceholders), validationError);
		}

		private void ValidateFormToEditAfterApplyPatternContextStereoTypeId()
		{
			string validationError = null;
			SetValidationError(nameof(FormToEditAfterApplyPatternContextStereoTypeId), validationError);
		}

		private void ValidateFormToEditAfterApplyPatternContextStereoTypeName()
		{
			string validationError = null;
			SetValidationError(nameof(FormToEditAfterApplyPatternContextStereoTypeName), validationError);
		}

		private void ValidateFormToEditAfterApplyPatternFormExecutionKind()
		{
			string validationError = null;
			SetValidationError(nameof(FormToEditAfterApplyPatternFormExecutionKind), validationError);
		}

		private void ValidateFormToEditAfterApplyPatternId()
		{
			string validationError = null;
			SetValidationError(nameof(FormToEditAfterApplyPatternId), validationError);
		}

		private void ValidateFormToEditAfterApplyPatternName()
		{
			string validationError = null;
			// The combined form-to-edit check is recorded under FormToEditAfterApplyPatternName,
			// even when the cause is the execution kind or the element hierarchy.
			validationError = this.GetValidationErrorForFormToEditAfterApplyPatternName();
			SetValidationError(nameof(FormToEditAfterApplyPatternName), validationError);
		}

		private void ValidateHasDefinedEntityPlaceholders()
		{
			string validationError = null;
			SetValidationError(nameof(HasDefinedEntityPlaceholders), validationError);
		}

		private void ValidateHasExtendedPatternConfiguration()
		{
			string validationError = null;
			SetValidationError(nameof(HasExtendedPatternConfiguration), validationError);
		}

		private void ValidateHasPatternPlaceholderElements()
		{
			string validationError = null;
			SetValidationError(nameof(HasPatternPlaceholderElements), validationError);
		}

		private void ValidateHierarchicalOwnerId()
		{
			string validationError = null;
			SetValidationError(nameof(HierarchicalOwnerId), validationError);
		}

		private void ValidateHasObsoletePlaceholders()
		{
			string validationError = null;
			SetValidationError(nameof(HasObsoletePlaceholders), validationError);
		}

		private void ValidateIsReadOnly()
		{
			string validationError = null;
			SetValidationError(nameof(IsReadOnly), validationError);
		}

		private void ValidateName()
		{
			string validationError = null;
			// Records the localized empty-name error for a null, empty or whitespace-only name,
			// and null otherwise.
			validationError = GetValidationErrorForName();
			SetValidationError(nameof(Name), validationError);
		}

		private void ValidatePatternContextElementEntityId()
		{
			string validationError = null;
			SetValidationError(nameof(PatternContextElementEntityId), validationError);
		}

		private void ValidatePatternElementConfigurations()
		{
			string validationError = null;
			SetValidationError(nameof(PatternElementConfigurations), validationError);
		}

		private void ValidatePatternKind()
		{
			string validationError = null;
			// The literal equals nameof(PatternKind), so the entry uses the same key as the
			// setter's notification.
			SetValidationError("PatternKind", validationError);
		}

		private void ValidatePatternKindOriginalValue()
		{
			string validationError = null;
			SetValidationError(nameof(PatternKindOriginalValue), validationError);
		}

		private void ValidatePlaceholderEntitiesSortCriteria()
		{
			string validationError = null;
			SetValidationError(nameof(PlaceholderEntitiesSortCriteria), validationError);
		}

		private void ValidatePlaceholders()
		{
			string validationError = null;
			SetValidationError(nameof(Placeholders), validationError);
		}

		private void ValidateRationale()
		{
			string validationError = null;
			SetValidationError(nameof(Rationale), validationError);
		}

		private void ValidateSelectedKnownApplyCommandContextMenuGroupName()
		{
			string validationError = null;
			SetValidationError(nameof(SelectedKnownApplyCommandContextMenuGroupName), validationError);
		}

		private void ValidateSelectedPlaceholder()
		{
			string validationError = null;
			SetValidationError(nameof(SelectedPlaceholder), validationError);
		}

		private void ValidateSubElementsSortCriteria()
		{
			string validationError = null;
			SetValidationError(nameof(SubElementsSortCriteria), validationError);
		}

		private void ValidateTabPositionSettings()
		{
			string validationError = null;
			SetValidationError(nameof(TabPositionSettings), validationError);
		}

		private string GetValidationErrorForName()
		{
			// Reads the backing field directly. For example, "Order" passes, while "" and "   "
			// both return the localized empty-name message.
			if (!string.IsNullOrWhiteSpace(this._name))
				return null;

			return this.LocalizeValidationError("GenericDialog_Validation_SemanticNameIsEmpty");
		}

		private string GetValidationErrorForFormToEditAfterApplyPatternName()
		{
			// Without an element hierarchy there is nothing to check a form against, so no error
			// is reported.
			if (this._elementToEditAfterApplyPatternStereotypeHierarchy == null)
				return null;
			
			// Checked before compatibility. For example, a set form id with kind NotConfigurable
			// fails here even if the form would otherwise be compatible.
			if (!this.IsValidFormExecutionKind())
				return this.LocalizeValidationError("PatternDialog_FormToEdit_NotConfiguredForEdit_Error");

			// A form without a context stereotype name is accepted without the compatibility
			// check.
			if (this._formToEditAfterApplyPatternContextStereoTypeName == null)
				return null;

			// Wenn die Element-Hierarchie und der FormDefinitionModelName des ausgewählten Formular kompatibel sind, dann ist alles OK
			if (PatternService.IsFormValidForElement(this._elementToEditAfterApplyPatternStereotypeHierarchy, this._formToEditAfterApplyPatternContextStereoTypeName))
				return null;

			// Reached only when the hierarchy and the form's context name are both set and
			// PatternService rejects the pair.
			return this.LocalizeValidationError("PatternDialog_Validation_FormToEdit_NotValid");
        }

		/// <summary>
		/// Prueft, ob <see cref="FormToEditAfterApplyPatternFormExecutionKind"/> ein gueltiger ExecutionKind für das FormToEditAfter ist (<c>true</c>/<c>false</c>).
		/// <para>Wenn kein Formular ausgewählt ist, ist schon mal alles ok.</para>
		/// <para>Ansonsten darf der ExecutionKind nicht auf nicht konfigurierbar gesetzt sein, damit alles ok ist.</para>
		/// </summary>
		private bool IsValidFormExecutionKind()
		{
			// wenn kein Formular bereitsteht, dann liegt alles im gruennen Bereich.
			if (this._formToEditAfterApplyPatternId == null)
				return true;

			// wenn ein Formular bereitsteht und:
			if (this._formToEditAfterApplyPatternFormExecutionKind == FormExecutionKind.NotConfigurable)
				return false; // ... der ausgewählte ExecutionKind ungültig ist, dann kommt es zu einem Fehler.
			return true;
		}

		private string GetValidationErrorForDisplayedContextStereoTypeName()
		{
			// For example, PatternKind.Extension with "" returns null, while any other kind with
			// "" or whitespace returns the localized null-stereotype error.
			if (this._patternKind != PatternKind.Extension && string.IsNullOrWhiteSpace(this._displayedContextStereoTypeName))
				return this.LocalizeValidationError("PatternDialog_ContextStereoType_Null_Error");

			return null;
		}

		private void InitDialogData(PatternDialogData patternDialogData)
		{
			// Copied first so that both this setter's Validate and the final one see the loaded
			// name.
			DisplayedContextStereoTypeName = ContextStereoTypeName;

			// Snapshots are taken before the steps below, which can change group names and flags.
			SetPatternInitialDataInfo();
			UpdateConfigurationsReadOnlyStates();

			// Needs the entity collection, which CopyFromViewData loads before calling this
			// method.
			InitializeEntityPropertyPlaceholders();

			InitializeApplyCommandData(patternDialogData);

			// Recomputed here because the value set during loading may have used
			// HasPatternPlaceholderElements before it was assigned.
			NotifyCanApplyWithoutDialog();
			// Final full pass so that the error state reflects every loaded and derived value.
			Validate();
		}

		private bool IsDialogValid()
		{
			// base.IsValid bypasses this class's override, so PropagateDialogValidation is not
			// called on this path. Checks stop at the first failure.
			if (!base.IsValid)
				return false;

			if (!ArePlaceholdersValid())
				return false;

			if (!AreElementConfigurationsValid())
				return false;

			return true;
		}

		private bool ArePlaceholdersValid()
		{
			// Empty collections count as valid.
			if (Placeholders.Count == 0)
				return true;

			return Placeholders.All(p => p.SelfAndChildrenAreValid);
		}

		private bool AreElementConfigurationsValid()
		{
			// An empty configuration list counts as valid, as with placeholders.
			if (PatternElementConfigurations.Count == 0)
				return true;

			return PatternElementConfigurations.All(p => p.SelfAndChildrenAreValid);
		}

		private void OnPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			// Only these property names trigger follow-up work; every other notification is
			// ignored here.
			switch (e.PropertyName)
			{
				case nameof(PatternKind):
					FirePropertyChanged(nameof(IsRefinementPattern));
					FirePropertyChanged(nameof(IsExtensionPattern));
					// Runs before the CanApply recomputation; both read the new kind.
					NotifyPatternContextElementOnPatternKindChange();
					NotifyCanApplyWithoutDialog();
					break;

				case nameof(HasPatternPlaceholderElements):
					NotifyCanApplyWithoutDialog();
					break;
				case nameof(IsReadOnly):
					// Read-only state is pushed first to the configurations, then to the entity
					// property placeholders.
					UpdateConfigurationsReadOnlyStates();

					InitializeEntityPropertyPlaceholders();
					break;
				case nameof(FormToEditAfterApplyPatternId):
				case nameof(ElementToEditAfterApplyPatternStereotypeHierarchy):
				case nameof(FormToEditAfterApplyPatternContextStereoTypeName):
				case nameof(FormToEditAfterApplyPatternName):
				case nameof(FormToEditAfterApplyPatternFormExecutionKind):
					// Any input of the form-to-edit rule re-runs only that validator, not the full
					// Validate.
					this.ValidateFormToEditAfterApplyPatternName();
					break;
				case nameof(ApplyPatternWithoutDialog):
				case nameof(ElementToEditAfterApplyPatternId):
				case nameof(ApplyCommandIsTopLevelCommandInContextMenu):
					// Each of the three inputs of HasExtendedPatternConfiguration causes a
					// recomputation.
					UpdateHasExtendedPatternConfigurationState();
					break;
			}
		}

		private void InitKnownContextMenuGroupsWithLocalization()
		{
			// Only the first call fills the dictionary; later calls return immediately.
			if (_knownContextMenuGroupsWithLocalization.Count > 0)
				return;

			// The provider's list is copied so the extra group can be added without touching the
			// source.
			IList<string> contextMenuGroups = ContextMenuConfigurationProvider.GetContextMenuGroups(true).ToList();

			// Ensures this group is offered even when the provider does not list it.
			if (!contextMenuGroups.Contains("ManipulativeCommands"))
				contextMenuGroups.Add("ManipulativeCommands");

			foreach (string contextMenuGroup in contextMenuGroups)
			{
				object localizedContextMenuGroupName;
				// A group is kept only when it is not excluded and a localization is found; a name
				// listed twice would make Dictionary.Add throw ArgumentException.
				if (IsValidContextMenuGroup(contextMenuGroup) &&
				    TryGetLocalizedContextMenuGroupName(contextMenuGroup, out localizedContextMenuGroupName))
				{
					// Stores the text form of the localized value returned by
					// TryGetLocalizedContextMenuGroupName.
					_knownContextMenuGroupsWithLocalization.Add(contextMenuGroup, localizedContextMenuGroupName.ToString());
				}
			}
		}

		private bool IsValidContextMenuGroup(string contextMenuGroupKey)
		{
			// Case-sensitive match against three fixed keys; only these are refused.
			if (contextMenuGroupKey == "ConstructiveDynamicCommands"
			    || contextMenuGroupKey == "ProductlineExtensionDynamicCommands"
			    || contextMenuGroupKey == "ConstructiveTileContentCommands")
			{
				return false;
			}

			return true;
		}

		private bool TryGetLocalizedContextMenuGroupName(string contextMenuGroupName, out object localizedContextMenuGroupName)
		{
			// The definition key format is tried first. For example, the group
			// "ManipulativeCommands" tries "ContextMenuGroup_Definition_ManipulativeCommands" and
			// then "ContextMenuGroup_ManipulativeCommands".
			if (TryLocalizeContextMenuGroupName("ContextMenuGroup_Definition_{0}", contextMenuGroupName, out localizedContextMenuGroupName))
			{
				return true;
			}

			if (TryLocalizeContextMenuGroupName("ContextMenuGroup_{0}", contextMenuGroupName, out localizedContextMenuGroupName))
			{
				return true;
			}

			// Neither key gave a localization, so the caller skips this group.
			return false;
		}

		private string LocalizeValidationError(string errorLocalizationKey)
		{
			// Error texts are always looked up by key, so each validator stores localized text,
			// not the key.
			return LocalizationService.Localize(errorLocalizationKey);
		}

		private bool TryLocalizeContextMenuGroupName(string localizationKey, string contextMenuGroupName, out object localizedContextMenuGroupName)
		{
			// Success is defined only by a non-null result from Localize called with false as its
			// second argument.
			localizedContextMenuGroupName = LocalizationService.Localize(string.Format(localizationKey, contextMenuGroupName), false);

			return localizedContextMenuGroupName != null;
		}

		private void NotifyPatternContextElementOnPatternKindChange()
		{
			// Only configurations flagged as the pattern context element are asked to refresh
			// whether they can configure a storage location.
			foreach (PatternElementConfigurationViewModel elementConfigurationViewModel in PatternElementConfigurations)
			{
				if (elementConfigurationViewModel.IsPatternContextElement)
				{
					elementConfigurationViewModel.UpdateCanConfigureStorageLocation();
				}
			}
		}

		private void NotifyCanApplyWithoutDialog()
		{
			// For example, no placeholder elements and kind Extension give true, while either
			// placeholder elements or kind RestructuringStereotypeHierarchy give false.
			this.CanApplyPatternWithoutDialog = (!this.HasPatternPlaceholderElements && this.PatternKind != PatternKind.RestructuringStereotypeHierarchy);
		}

		/// <summary>
		/// Setzt den <see cref="FormExecutionKind"/> vom Formular, das nach Ausführung des Musters als nächstes geöffnet wird.
		/// <para>Da der Wert nicht von außen einzu stellen ist, wurde eine explizite Methode geschrieben.</para>
		/// </summary>
		internal void SetFormToEditAfterApplyFormExecutionKind(FormExecutionKind formExecutionKind)
		{
			// Goes through the internal setter, so a change raises a notification and the handler
			// re-runs the form-to-edit validation.
			this.FormToEditAfterApplyPatternFormExecutionKind = formExecutionKind;
		}
	}
}
