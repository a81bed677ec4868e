/*
 * Backs a dialog for configuring an AI assistant. It holds the chosen assistant type, the context
 * and target stereotypes, the relationship, the request and response schemas, the storage location
 * and the prompts, plus the lists the user picks them from. CopyFromViewData assigns every scalar,
 * fills the child lists and then reruns the dependent setup in InitOnCopyFromViewData;
 * CopyToViewData writes values back. Setters are chained: changing the assistant type rebuilds
 * relationship types, the target element and the target lists, and choosing a relationship key
 * fills the relationship fields. The model also listens to its own PropertyChanged events to
 * recompute derived flags, and most setters call Validate.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.Objectif.Components.UserInterfaceComponent;
    using UiLocalization = Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

    // BEGIN USER CODE
    // END USER CODE
    [ViewModel(typeof(ConfigurableAiAssistantDialogData))]
    public class ConfigurableAiAssistantDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Each private backing list is wrapped in a read-only view, so bindings see live changes
        /// while only this class mutates the lists. Field initializers have already run at this
        /// point, so every wrapped list exists. The constructor also subscribes
        /// OnPropertyChangedHandler to this model's own notifications, and later setter calls rely
        /// on that subscription to keep derived flags such as HasSettings and CanEditDialog
        /// current.
        /// </summary>
        public ConfigurableAiAssistantDialogModel()
        {
            AvailableAiAssistants = new ReadOnlyObservableCollection<AvailableAiAssistantViewModel>(_availableAiAssistants);
            AvailableExtensionSchemas = new ReadOnlyObservableCollection<AvailableExtensionSchemaViewModel>(_availableExtensionSchemas);
            Prompts = new ReadOnlyObservableCollection<ConfigurableAiAssistantDialogPromptViewModel>(_prompts);
            AvailableContextElementProperties = new ReadOnlyObservableCollection<AvailablePropertyViewModel>(_availableContextElementProperties);
            AvailableResponseExtensionSchemas = new ReadOnlyObservableCollection<AvailableExtensionSchemaViewModel>(_availableResponseExtensionSchemas);
            AvailableTargetElementProperties = new ReadOnlyObservableCollection<AvailablePropertyViewModel>(_availableTargetElementProperties);
            AvailableOwnerProperties = new ReadOnlyObservableCollection<AvailableOwnerPropertyViewModel>(_availableOwnerProperties);
            AvailableTargetElementArtifactParentTypes = new ReadOnlyObservableCollection<ArtifactParentTypeModel>(_availableTargetElementArtifactParentTypes);
    PropertyChanged += OnPropertyChangedHandler;
            // BEGIN USER CODE
            // END USER CODE
            AvailableRelationshipTypes = new ReadOnlyObservableCollection<AvailableAiAssistantRelationshipTypeViewModel>(_availableRelationshipTypes);
            // BEGIN USER CODE
            InitPromptsCollection();
            // InitPromptsCollection has just read Prompts, so it must stay after Prompts is
            // assigned above. The placeholder schema gets the localized no-schema label and is
            // initialized with null arguments. SetAvailableExtensionSchemas and
            // SetAvailableResponseExtensionSchemas insert this same instance at index 0 of both
            // schema lists.
            _defaultSchema = new AvailableExtensionSchemaViewModel { Name = LocalizationService.Localize("ConfigurableAiAssistantDialog_AvailableExtensionSchemaViewModel_NoSchema").ToString() };
            _defaultSchema.Init(null, null);
            // These names are returned through the AdditionalIgnoredPropertiesForSettingDirtyFlag
            // override, which is how the base class receives them. Both are derived properties
            // that are announced as side effects of other changes.
            _additionalIgnoredPropertiesForSettingDirtyFlag = new[] { nameof(AvailableTargetElementArtifactParentTypes), nameof(CanSelectStorageLocation) };

            ObserveChildren(_prompts);
            // END USER CODE
        }

        #region Children

        /// <summary>
        /// Backing stores for the child lists. Entries arrive through AddChild, the CreateItemIn
        /// methods or CopyFromViewDataCollection, and they leave through Clear or the
        /// RemoveItemFrom methods. Outside code sees only the read-only wrappers built in the
        /// constructor.
        /// </summary>
        private readonly ViewModelCollection<AvailableAiAssistantViewModel> _availableAiAssistants = new ViewModelCollection<AvailableAiAssistantViewModel>();

        private readonly ViewModelCollection<AvailableExtensionSchemaViewModel> _availableExtensionSchemas = new ViewModelCollection<AvailableExtensionSchemaViewModel>();

        /// <summary>
        /// Relationship types are filled only by SetAvailableRelationshipTypes, which adds entries
        /// directly instead of going through AddChild. This list is not part of GetChildren or
        /// CopyToViewData.
        /// </summary>
        private readonly ViewModelCollection<AvailableAiAssistantRelationshipTypeViewModel> _availableRelationshipTypes = new ViewModelCollection<AvailableAiAssistantRelationshipTypeViewModel>();

        /// <summary>
        /// Prompt children. RemovePrompt renumbers their Position values as 1..n, and GetPosition
        /// shifts them when a prompt is inserted after a selected one.
        /// </summary>
        private readonly ViewModelCollection<ConfigurableAiAssistantDialogPromptViewModel> _prompts = new ViewModelCollection<ConfigurableAiAssistantDialogPromptViewModel>();

        // BEGIN USER CODE
        private TreeViewSortCriteria _promptsCollectionSortCriteria = TreeViewSortCriteria.Position;

        /// <summary>
        /// Description-property candidates for the context element.
        /// SetAvailableContextElementProperties replaces them when
        /// SetupAiAssistantForNewContextStereoType sees a different context stereotype.
        /// </summary>
        private readonly ViewModelCollection<AvailablePropertyViewModel> _availableContextElementProperties = new ViewModelCollection<AvailablePropertyViewModel>();

        /// <summary>
        /// Response-schema candidates for the target stereotype. After every rebuild,
        /// _defaultSchema sits at index 0.
        /// </summary>
        private readonly ViewModelCollection<AvailableExtensionSchemaViewModel> _availableResponseExtensionSchemas = new ViewModelCollection<AvailableExtensionSchemaViewModel>();

        /// <summary>
        /// Description-property candidates for the target element. They are rebuilt by
        /// SetAvailableTargetElementProperties from UpdateDialogForSelectedAiAssistant and from
        /// SetupAiAssistantForNewTargetStereoType.
        /// </summary>
        private readonly ViewModelCollection<AvailablePropertyViewModel> _availableTargetElementProperties = new ViewModelCollection<AvailablePropertyViewModel>();

        /// <summary>
        /// Owner-property candidates for the target. They are replaced together with the other
        /// target lists, in the given order and without sorting.
        /// </summary>
        private readonly ViewModelCollection<AvailableOwnerPropertyViewModel> _availableOwnerProperties = new ViewModelCollection<AvailableOwnerPropertyViewModel>();

        /// <summary>
        /// Artifact parent types for the target. When the target type is the Artifact entity,
        /// CanSelectStorageLocation depends on how many of them there are.
        /// </summary>
        private readonly ViewModelCollection<ArtifactParentTypeModel> _availableTargetElementArtifactParentTypes = new ViewModelCollection<ArtifactParentTypeModel>();

        // END USER CODE
        #endregion
        #region Properties

        // BEGIN USER CODE
        // END USER CODE
        public IViewModelCommand AddCommand
        {
            // Taken from the base Commands table, keyed by the full type name of the create-prompt
            // command. ExpandAllPromptsCommand uses the same scheme.
            get { return Commands[typeof(Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands.ConfigurableAiAssistantDialogCreatePromptCommand).FullName]; }
        }

        // START USER CODE
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag => _additionalIgnoredPropertiesForSettingDirtyFlag;
        // END USER CODE

        private bool _aiAssistantBaseChainOfThoughtIsOverwritten;
        /// <summary>
        /// This flag and the three after it are set from the selected assistant in
        /// SetAiAssistantRelatedProperties. They return early when the value is unchanged and never
        /// call Validate.
        /// </summary>
        public bool AiAssistantBaseChainOfThoughtIsOverwritten
        {
            get { return _aiAssistantBaseChainOfThoughtIsOverwritten; }
            set
            {
                if (_aiAssistantBaseChainOfThoughtIsOverwritten == value)
                {
                    return;
                }
                _aiAssistantBaseChainOfThoughtIsOverwritten = value;
                FirePropertyChanged(nameof(AiAssistantBaseChainOfThoughtIsOverwritten));
            }
        }

        private bool _aiAssistantBaseInstructionIsOverwritten;
        public bool AiAssistantBaseInstructionIsOverwritten
        {
            get { return _aiAssistantBaseInstructionIsOverwritten; }
            set
            {
                if (_aiAssistantBaseInstructionIsOverwritten == value)
                {
                    return;
                }
                _aiAssistantBaseInstructionIsOverwritten = value;
                FirePropertyChanged(nameof(AiAssistantBaseInstructionIsOverwritten));
            }
        }

        private bool _aiAssistantChainOfThoughtIsEditable;
        public bool AiAssistantChainOfThoughtIsEditable
        {
            get { return _aiAssistantChainOfThoughtIsEditable; }
            set
            {
                if (_aiAssistantChainOfThoughtIsEditable == value)
                {
                    return;
                }
                _aiAssistantChainOfThoughtIsEditable = value;
                FirePropertyChanged(nameof(AiAssistantChainOfThoughtIsEditable));
            }
        }

        private bool _aiAssistantInstructionIsEditable;
        public bool AiAssistantInstructionIsEditable
        {
            get { return _aiAssistantInstructionIsEditable; }
            set
            {
                if (_aiAssistantInstructionIsEditable == value)
                {
                    return;
                }
                _aiAssistantInstructionIsEditable = value;
                FirePropertyChanged(nameof(AiAssistantInstructionIsEditable));
            }
        }

        private bool _aiAssistantStorageLocationCanBeChanged;
        /// <summary>
        /// This setter and the other editable ones run Validate on every real change, before the
        /// notification, so listeners already see the updated validation state.
        /// </summary>
        public bool AiAssistantStorageLocationCanBeChanged
        {
            get { return _aiAssistantStorageLocationCanBeChanged; }
            set
            {
                if (_aiAssistantStorageLocationCanBeChanged != value)
                {
                    // START USER CODE
                    _aiAssistantStorageLocationCanBeChanged = value;
                    // END USER CODE
                    Validate();
                    FirePropertyChanged(nameof(AiAssistantStorageLocationCanBeChanged));
                }
            }
        }

        private EntityId _aiAssistantStorageLocationId;
        /// <summary>
        /// Id setters do not return early. The field is always overwritten and Validate always
        /// runs, but the notification fires only when the value went from null to non-null or
        /// EqualsIgnoreVersion reports a difference. Through OnPropertyChangedHandler, that
        /// notification makes HasSettings recompute.
        /// </summary>
        public EntityId AiAssistantStorageLocationId
        {
            get { return _aiAssistantStorageLocationId; }
            set
            {
                var oldValue = _aiAssistantStorageLocationId;
                _aiAssistantStorageLocationId = value;
                Validate();
                if ((oldValue == null && _aiAssistantStorageLocationId != null)
                        || (oldValue != null && !oldValue.EqualsIgnoreVersion(_aiAssistantStorageLocationId)))
                {
                    FirePropertyChanged(nameof(AiAssistantStorageLocationId));
                }
            }
        }

        private string _aiAssistantStorageLocationName;
        /// <summary>
        /// This name and the other display names have internal setters that skip Validate. Of
        /// these, only the context and target stereotype names are revalidated, when
        /// OnPropertyChangedHandler sees their notifications.
        /// </summary>
        public string AiAssistantStorageLocationName
        {
            get { return _aiAssistantStorageLocationName; }
            // START USER CODE
            // START USER CODE
            internal set
            // END USER CODE
            {
                if (_aiAssistantStorageLocationName != value)
                {
                    _aiAssistantStorageLocationName = value;
                    FirePropertyChanged(nameof(AiAssistantStorageLocationName));
                }
            }
        }

        public ReadOnlyObservableCollection<AvailableAiAssistantViewModel> AvailableAiAssistants { get; private set; }

        public ReadOnlyObservableCollection<AvailableExtensionSchemaViewModel> AvailableExtensionSchemas { get; private set; }

        /// <summary>
        /// The unfiltered relationship types of the current assistant. The selection itself goes
        /// through ValidAvailableRelationshipTypesForAiAssistantConfiguration, which filters this
        /// list against the chosen stereotypes.
        /// </summary>
        public ReadOnlyObservableCollection<AvailableAiAssistantRelationshipTypeViewModel> AvailableRelationshipTypes { get; private set; }

        public bool CanSelectContextElementStereotype
        {
            // This property has no setter of its own. The IsReadOnly setter announces it.
            get { return !IsReadOnly; }
        }

        public bool CanSelectStorageLocation
        {
            get
            {
                // An editable dialog and a target stereotype are both required. For the Artifact
                // entity type name, the target also needs at least one artifact parent type: with
                // zero parent types the result is false, with two it is true. Any other target
                // type name, including null, falls to the discard arm and yields true.
                if (IsReadOnly || TargetElementStereoTypeId == null)
                {
                    return false;
                }

                return TargetEntityOrWrapperTypeFullName 
                              switch
                                  {
                                      "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact"
                                          => AvailableTargetElementArtifactParentTypes.Count > 0,
                                      _ => true
                                  };
            }
        }

        public bool CanSelectTargetElementStereotype
        {
            // Needs an editable dialog, a context stereotype id and a non-blank assistant type
            // name; a name made only of spaces keeps this false. The setters of IsReadOnly,
            // ContextElementStereoTypeId and ConfigurableAiAssistantTypeFullName announce it.
            get { return !IsReadOnly && ContextElementStereoTypeId != null && !string.IsNullOrWhiteSpace(ConfigurableAiAssistantTypeFullName); }
        }

        private bool _canUserPromptsBeAppended;
        public bool CanUserPromptsBeAppended
        {
            get { return _canUserPromptsBeAppended; }
            set
            {
                if (_canUserPromptsBeAppended != value)
                {
                    // START USER CODE
                    _canUserPromptsBeAppended = value;
                    // END USER CODE
                    Validate();
                    FirePropertyChanged(nameof(CanUserPromptsBeAppended));
                }
            }
        }

        private string _configurableAiAssistantTypeFullName;
        public string ConfigurableAiAssistantTypeFullName
        {
            get { return _configurableAiAssistantTypeFullName; }
            set
            {
                if (_configurableAiAssistantTypeFullName != value)
                {
                    // START USER CODE
                    _configurableAiAssistantTypeFullName = value;
                    FirePropertyChanged(nameof(CanSelectTargetElementStereotype));
                    // Rebuilds the assistant-dependent state (flags, relationship types, target
                    // element and target lists) before the derived flags below are announced, so
                    // their getters read the new assistant. Inside CopyFromViewData this runs
                    // before the child lists are copied, and InitOnCopyFromViewData runs it again
                    // once they are.
                    UpdateDialogForSelectedAiAssistant();
                    // END USER CODE
                    // START USER CODE
                    FirePropertyChanged(nameof(SupportsContextElementDescriptionPropertySelection));
                    FirePropertyChanged(nameof(SupportsTargetElementDescriptionPropertySelection));
                    FirePropertyChanged(nameof(IsResponseSchemaSelectable));
                    // END USER CODE
                    Validate();
                    FirePropertyChanged(nameof(ConfigurableAiAssistantTypeFullName));
                }
            }
        }

        private string _configuredInstruction;
        public string ConfiguredInstruction
        {
            get { return _configuredInstruction; }
            set
            {
                if (_configuredInstruction != value)
                {
                    // START USER CODE
                    _configuredInstruction = value;
                    // END USER CODE
                    Validate();
                    // Through OnPropertyChangedHandler, this notification is what updates
                    // HasConfiguredInstruction.
                    FirePropertyChanged(nameof(ConfiguredInstruction));
                }
            }
        }

        private string _contextEntityOrWrapperTypeFullName;
        public string ContextEntityOrWrapperTypeFullName
        {
            get { return _contextEntityOrWrapperTypeFullName; }
            set
            {
                if (_contextEntityOrWrapperTypeFullName != value)
                {
                    // START USER CODE
                    _contextEntityOrWrapperTypeFullName = value;
                    // END USER CODE
                    Validate();
                    FirePropertyChanged(nameof(ContextEntityOrWrapperTypeFullName));
                }
            }
        }

        private EntityId _contextElementStereoTypeId;
        public EntityId ContextElementStereoTypeId
        {
            get { return _contextElementStereoTypeId; }
            set
            {
                var oldValue = _contextElementStereoTypeId;
                // The id is stored before the derived notifications below, so
                // CanSelectTargetElementStereotype and the filtered relationship types read the
                // new id. Because those two notifications sit before the change check, they fire
                // on every assignment, including an unchanged one.
                _contextElementStereoTypeId = value;
                // START USER CODE
                FirePropertyChanged(nameof(CanSelectTargetElementStereotype));
                FirePropertyChanged(nameof(ValidAvailableRelationshipTypesForAiAssistantConfiguration));
                // END USER CODE
                Validate();
                if ((oldValue == null && _contextElementStereoTypeId != null)
                        || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementStereoTypeId)))
                {
                    FirePropertyChanged(nameof(ContextElementStereoTypeId));
                }
            }
        }

        private string _contextElementStereoTypeName;
        public string ContextElementStereoTypeName
        {
            get { return _contextElementStereoTypeName; }
            // START USER CODE
            // START USER CODE
            internal set
            // END USER CODE
            {
                if (_contextElementStereoTypeName != value)
                {
                    _contextElementStereoTypeName = value;
                    FirePropertyChanged(nameof(ContextElementStereoTypeName));
                }
            }
        }

        private string _contextLanguage;
        public string ContextLanguage
        {
            get { return _contextLanguage; }
            set
            {
                if (_contextLanguage != value)
                {
                    // START USER CODE
                    _contextLanguage = value;
                    // END USER CODE
                    Validate();
                    FirePropertyChanged(nameof(ContextLanguage));
                }
            }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    // START USER CODE
                    _description = value;
                    // END USER CODE
                    Validate();
                    FirePropertyChanged(nameof(Description));
                }
            }
        }

        public IViewModelCommand ExpandAllPromptsCommand
        {
            get { return Commands[typeof(Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands.ConfigurableAiAssistantDialogExpandAllPromptsCommand).FullName]; }
        }

        private string _generationTargetLanguage;
        public string GenerationTargetLanguage
        {
            get { return _generationTargetLanguage; }
            set
            {
                if (_generationTargetLanguage != value)
                {
                    // START USER CODE
                    _generationTargetLanguage = value;
                    // END USER CODE
                    Validate();
                    FirePropertyChanged(nameof(GenerationTargetLanguage));
                }
            }
        }

        private bool _hasConfiguredInstruction;
        public bool HasConfiguredInstruction
        {
            get { return _hasConfiguredInstruction; }
            set
            {
                if (_hasConfiguredInstruction == value)
                {
                    return;
                }
                _hasConfiguredInstruction = value;
                FirePropertyChanged(nameof(HasConfiguredInstruction));
            }
        }

        private bool _hasPrompts;
        public bool HasPrompts
        {
            get { return _hasPrompts; }
            set
            {
                if (_hasPrompts == value)
                {
                    return;
                }
                _hasPrompts = value;
                FirePropertyChanged(nameof(HasPrompts));
            }
        }

        private bool _hasSettings;
        public bool HasSettings
        {
            get { return _hasSettings; }
            set
            {
                if (_hasSettings == value)
                {
                    return;
                }
                _hasSettings = value;
                FirePropertyChanged(nameof(HasSettings));
            }
        }

        public bool CanEditDialog
        {
            // Reads the field directly. A change of IsReadOnly reaches this property only through
            // OnPropertyChangedHandler.
            get { return !_isReadOnly; }
        }

        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly == value)
                {
                    return;
                }
                _isReadOnly = value;
                // The two stereotype pickers are announced right here. CanSelectStorageLocation
                // and CanEditDialog follow through OnPropertyChangedHandler when this notification
                // arrives.
                FirePropertyChanged(nameof(IsReadOnly));
                // START USER CODE
                FirePropertyChanged(nameof(CanSelectContextElementStereotype));
                FirePropertyChanged(nameof(CanSelectTargetElementStereotype));
                // END USER CODE
            }
        }

        public override bool IsValid
        {
            // PropagateDialogValidation runs before every read of the base validity, so whatever
            // it updates is already in place when base.IsValid is evaluated.
            get { PropagateDialogValidation(); return base.IsValid; }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    // START USER CODE
                    _name = value;
                    // END USER CODE
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Returns the same static list to every instance, so any change to it shows in all
        /// dialogs.
        /// </summary>
        public List<string> PredefinedGenerationTargetLanguages { get { return predefinedGenerationTargetLanguages; } }

        public ReadOnlyObservableCollection<ConfigurableAiAssistantDialogPromptViewModel> Prompts { get; private set; }

        // BEGIN USER CODE
        private ObservableCompositeList _promptsCollection;

        /// <summary>
        /// Built once by InitPromptsCollection, with Prompts as its only list.
        /// </summary>
        public ObservableCompositeList PromptsCollection => _promptsCollection;
        // END USER CODE

        // START USER CODE
        public TreeViewSortCriteria PromptsCollectionSortCriteria
        {
            get { return _promptsCollectionSortCriteria; }
            set
            {
                if (_promptsCollectionSortCriteria == value)
                {
                    return;
                }
                _promptsCollectionSortCriteria = value;
                FirePropertyChanged(nameof(PromptsCollectionSortCriteria));
            }
        }
        // END USER CODE

        private EntityId _requestContextSchemaId;
        public EntityId RequestContextSchemaId
        {
            get { return _requestContextSchemaId; }
            set
            {
                var oldValue = _requestContextSchemaId;
                _requestContextSchemaId = value;
                Validate();
                if ((oldValue == null && _requestContextSchemaId != null)
                        || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requestContextSchemaId)))
                {
                    FirePropertyChanged(nameof(RequestContextSchemaId));
                }
            }
        }

        private string _requestContextSchemaKey;
        public string RequestContextSchemaKey
        {
            get
            {
                return _requestContextSchemaKey;
            }
            set
            {
                if (_requestContextSchemaKey == value)
                {
                    return;
                }
                _requestContextSchemaKey = value;
                // The id is resolved from the first schema whose Key equals the new key, and it is
                // written to the field, so the RequestContextSchemaId setter is bypassed; a key
                // with no match leaves the id null. Both notifications fire afterwards, and the id
                // notification lets OnPropertyChangedHandler recompute HasSettings.
                _requestContextSchemaId = AvailableExtensionSchemas
                    .FirstOrDefault(i => i.Key == value)?
                    .EntityId;
                Validate();
                // START USER CODE
                FirePropertyChanged(nameof(RequestContextSchemaKey));
                FirePropertyChanged(nameof(RequestContextSchemaId));
                // END USER CODE
            }
        }

        private string _responseSchemaKey;
        public string ResponseSchemaKey
        {
            get
            {
                return _responseSchemaKey;
            }
            set
            {
                if (_responseSchemaKey == value)
                {
                    return;
                }
                _responseSchemaKey = value;
                // Same lookup as RequestContextSchemaKey, but against
                // AvailableResponseExtensionSchemas. A key that no schema carries, such as the "0"
                // fallback when nothing has that key, leaves ResponseSchemaId null.
                _responseSchemaId = AvailableResponseExtensionSchemas
                    .FirstOrDefault(i => i.Key == value)?
                    .EntityId;
                Validate();
                // START USER CODE
                FirePropertyChanged(nameof(ResponseSchemaKey));
                FirePropertyChanged(nameof(ResponseSchemaId));
                // END USER CODE
            }
        }

        private string _requestContextSchemaName;
        public string RequestContextSchemaName
        {
            get { return _requestContextSchemaName; }
            // START USER CODE
            // START USER CODE
            internal set
            // END USER CODE
            {
                if (_requestContextSchemaName != value)
                {
                    _requestContextSchemaName = value;
                    FirePropertyChanged(nameof(RequestContextSchemaName));
                }
            }
        }

        private string _rShipEntityOrWrapperTypeFullName;
        public string RShipEntityOrWrapperTypeFullName
        {
            get { return _rShipEntityOrWrapperTypeFullName; }
            set
            {
                if (_rShipEntityOrWrapperTypeFullName != value)
                {
                    // START USER CODE
                    _rShipEntityOrWrapperTypeFullName = value;
                    // END USER CODE
                    Validate();
                    FirePropertyChanged(nameof(RShipEntityOrWrapperTypeFullName));
                }
            }
        }

        private string _selectedRelationshipKey;
        public string SelectedRelationshipKey
        {
            get { return _selectedRelationshipKey; }
            // START USER CODE
            set
            {
                if (_selectedRelationshipKey == value)
                {
                    return;
                }
                // The notification comes before UpdateSelectedRelationshipInfo copies the matching
                // relationship into the Rship properties. This setter skips Validate, but the
                // TargetRshipStereoTypeId setter reached from there validates, and that includes
                // the required-key rule.
                _selectedRelationshipKey = value;
                FirePropertyChanged(nameof(SelectedRelationshipKey));
                UpdateSelectedRelationshipInfo();
            }
            // END USER CODE
        }

        // START USER CODE
        public bool SelfAndChildrenAreValid => base.IsValid && (Prompts.Count == 0 || Prompts.All(p => p.SelfAndChildrenAreValid));
        // END USER CODE

        private string _targetElementHierarchicalSuperStereoTypeId;
        public string TargetElementHierarchicalSuperStereoTypeId
        {
            get { return _targetElementHierarchicalSuperStereoTypeId; }
            set
            {
                if (_targetElementHierarchicalSuperStereoTypeId != value)
                {
                    // START USER CODE
                    _targetElementHierarchicalSuperStereoTypeId = value;
                    // END USER CODE
                    Validate();
                    FirePropertyChanged(nameof(TargetElementHierarchicalSuperStereoTypeId));
                }
            }
        }

        private EntityId _targetElementStereoTypeId;
        public EntityId TargetElementStereoTypeId
        {
            get { return _targetElementStereoTypeId; }
            set
            {
                var oldValue = _targetElementStereoTypeId;
                _targetElementStereoTypeId = value;
                // START USER CODE
                FirePropertyChanged(nameof(ConfigurableAiAssistantDialogAvailableTargetElementProperties));
                FirePropertyChanged(nameof(SupportsTargetElementDescriptionPropertySelection));
                FirePropertyChanged(nameof(IsResponseSchemaSelectable));
                FirePropertyChanged(nameof(ValidAvailableRelationshipTypesForAiAssistantConfiguration));
                // END USER CODE
                Validate();
                if ((oldValue == null && _targetElementStereoTypeId != null)
                        || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetElementStereoTypeId)))
                {
                    FirePropertyChanged(nameof(TargetElementStereoTypeId));
                }
            }
        }

        private string _targetElementStereoTypeName;
        public string TargetElementStereoTypeName
        {
            get { return _targetElementStereoTypeName; }
            // START USER CODE
            // START USER CODE
            internal set
            // END USER CODE
            {
                if (_targetElementStereoTypeName != value)
                {
                    _targetElementStereoTypeName = value;
                    FirePropertyChanged(nameof(TargetElementStereoTypeName));
                }
            }
        }

        private string _contextElementDescriptionPropertyName;
        public string ContextElementDescriptionPropertyName
        {
            get { return _contextElementDescriptionPropertyName; }
            set
            {
                if (_contextElementDescriptionPropertyName != value)
                {
                    // START USER CODE
                    _contextElementDescriptionPropertyName = value;
                    // END USER CODE
                    Validate();
                    // Through OnPropertyChangedHandler, this notification recomputes HasSettings,
                    // as it does for the other description-property name.
                    FirePropertyChanged(nameof(ContextElementDescriptionPropertyName));
                }
            }
        }

        public ReadOnlyObservableCollection<AvailablePropertyViewModel> AvailableContextElementProperties { get; private set; }

        private string _responseSchemaName;
        public string ResponseSchemaName
        {
            get { return _responseSchemaName; }
            // START USER CODE
            // START USER CODE
            internal set
            // END USER CODE
            {
                if (_responseSchemaName != value)
                {
                    _responseSchemaName = value;
                    FirePropertyChanged(nameof(ResponseSchemaName));
                }
            }
        }

        private EntityId _responseSchemaId;
        public EntityId ResponseSchemaId
        {
            get { return _responseSchemaId; }
            set
            {
                var oldValue = _responseSchemaId;
                _responseSchemaId = value;
                Validate();
                if ((oldValue == null && _responseSchemaId != null)
                        || (oldValue != null && !oldValue.EqualsIgnoreVersion(_responseSchemaId)))
                {
                    FirePropertyChanged(nameof(ResponseSchemaId));
                }
            }
        }

        public ReadOnlyObservableCollection<AvailableExtensionSchemaViewModel> AvailableResponseExtensionSchemas { get; private set; }

        public ReadOnlyObservableCollection<AvailablePropertyViewModel> AvailableTargetElementProperties { get; private set; }

        private string _targetElementDescriptionPropertyName;
        public string TargetElementDescriptionPropertyName
        {
            get { return _targetElementDescriptionPropertyName; }
            set
            {
                if (_targetElementDescriptionPropertyName != value)
                {
                    // START USER CODE
                    _targetElementDescriptionPropertyName = value;
                    // END USER CODE
                    Validate();
                    FirePropertyChanged(nameof(TargetElementDescriptionPropertyName));
                }
            }
        }

        // START USER CODE
        public IEnumerable<AvailablePropertyViewModel> ConfigurableAiAssistantDialogAvailableContextElementProperties
        {
            get
            {
                // Builds a new sorted copy on every read, with a blank entry first whose Name is
                // empty. That blank entry matches the empty string
                // SetAvailableContextElementProperties assigns when the saved property is no
                // longer offered.
                List<AvailablePropertyViewModel> availableProperties = AvailableContextElementProperties.OrderBy(p => p.LocalizedName).ToList();
                availableProperties.Insert(0, new AvailablePropertyViewModel{Name = string.Empty, LocalizedName = UiLocalization.LocalizationManager.Instance.LocalizeString("ConfigurableAiAssistantDialog_Label_Empty", true)});
                return new ReadOnlyObservableCollection<AvailablePropertyViewModel>(new ObservableCollection<AvailablePropertyViewModel>(availableProperties));
            }
        }
        // END USER CODE

        // START USER CODE
        public IEnumerable<AvailablePropertyViewModel> ConfigurableAiAssistantDialogAvailableTargetElementProperties
        {
            get
            {
                // Same shape as the context variant: sorted by LocalizedName, blank entry at index
                // 0, a fresh collection on each read. TargetElementStereoTypeId and
                // SetAvailableTargetElementProperties announce it.
                List<AvailablePropertyViewModel> availableProperties = AvailableTargetElementProperties.OrderBy(p => p.LocalizedName).ToList();
                availableProperties.Insert(0, new AvailablePropertyViewModel{Name = string.Empty, LocalizedName = UiLocalization.LocalizationManager.Instance.LocalizeString("ConfigurableAiAssistantDialog_Label_Empty", true)});
                return new ReadOnlyObservableCollection<AvailablePropertyViewModel>(new ObservableCollection<AvailablePropertyViewModel>(availableProperties));
            }
        }
        // END USER CODE

        private string _targetRshipStereoTypeName;
        public string TargetRshipStereoTypeName
        {
            get { return _targetRshipStereoTypeName; }
            // START USER CODE
            // START USER CODE
            internal set
            // END USER CODE
            {
                if (_targetRshipStereoTypeName != value)
                {
                    _targetRshipStereoTypeName = value;
                    FirePropertyChanged(nameof(TargetRshipStereoTypeName));
                }
            }
        }

        public ReadOnlyObservableCollection<AvailableOwnerPropertyViewModel> AvailableOwnerProperties { get; private set; }

        public ReadOnlyObservableCollection<ArtifactParentTypeModel> AvailableTargetElementArtifactParentTypes { get; private set; }

        private EntityId _targetRshipStereoTypeId;
        public EntityId TargetRshipStereoTypeId
        {
            get { return _targetRshipStereoTypeId; }
            set
            {
                var oldValue = _targetRshipStereoTypeId;
                _targetRshipStereoTypeId = value;
                Validate();
                if ((oldValue == null && _targetRshipStereoTypeId != null)
                        || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetRshipStereoTypeId)))
                {
                    FirePropertyChanged(nameof(TargetRshipStereoTypeId));
                }
            }
        }

        private string _targetEntityOrWrapperTypeFullName;
        public string TargetEntityOrWrapperTypeFullName
        {
            get { return _targetEntityOrWrapperTypeFullName; }
            set
            {
                if (_targetEntityOrWrapperTypeFullName != value)
                {
                    // START USER CODE
                    _targetEntityOrWrapperTypeFullName = value;
                    // END USER CODE
                    Validate();
                    FirePropertyChanged(nameof(TargetEntityOrWrapperTypeFullName));
                }
            }
        }

        #endregion

        #region ViewModel Overrides

        /// <summary>
        /// Routes a child into the backing list named by propertyName. These literal strings must
        /// equal the nameof values the Set methods pass, and unknown names go to the base
        /// implementation. Every branch then calls SetParentViewModel(this), so each child added
        /// here points back to this dialog.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // START USER CODE
            if (propertyName == "AvailableAiAssistants")
            {
                _availableAiAssistants.Add((AvailableAiAssistantViewModel) childViewModel);
            }
            else if (propertyName == "AvailableExtensionSchemas")
            {
                _availableExtensionSchemas.Add((AvailableExtensionSchemaViewModel) childViewModel);
            }
            else if (propertyName == "Prompts")
            {
                _prompts.Add((ConfigurableAiAssistantDialogPromptViewModel) childViewModel);
            }
            else if (propertyName == "AvailableContextElementProperties")
            {
                _availableContextElementProperties.Add((AvailablePropertyViewModel) childViewModel);
            }
            else if (propertyName == "AvailableResponseExtensionSchemas")
            {
                _availableResponseExtensionSchemas.Add((AvailableExtensionSchemaViewModel) childViewModel);
            }
            else if (propertyName == "AvailableTargetElementProperties")
            {
                _availableTargetElementProperties.Add((AvailablePropertyViewModel) childViewModel);
            }
            else if(propertyName == "AvailableOwnerProperties")
            {
                _availableOwnerProperties.Add((AvailableOwnerPropertyViewModel) childViewModel);
            }
            else if(propertyName == "AvailableTargetElementArtifactParentTypes")
            {
                _availableTargetElementArtifactParentTypes.Add((ArtifactParentTypeModel) childViewModel);
            }
            else
            {
                // END USER CODE
                base.AddChild(childViewModel, propertyName);
                // BEGIN USER CODE
            }
            childViewModel.SetParentViewModel(this);
            // END USER CODE
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (ConfigurableAiAssistantDialogData)viewData;
            Description = localViewData.Description;
            Name = localViewData.Name;
            ContextEntityOrWrapperTypeFullName = localViewData.ContextEntityOrWrapperTypeFullName;
            ContextElementStereoTypeName = localViewData.ContextElementStereoTypeName;
            ContextElementStereoTypeId = localViewData.ContextElementStereoTypeId;
            // The assistant type setter runs UpdateDialogForSelectedAiAssistant while the child
            // lists still hold their previous contents, so it may find no assistant and clear the
            // target fields. The target fields assigned further down overwrite that, and
            // InitOnCopyFromViewData repeats the update after the lists are copied.
            ConfigurableAiAssistantTypeFullName = localViewData.ConfigurableAiAssistantTypeFullName;
            AiAssistantStorageLocationCanBeChanged = localViewData.AiAssistantStorageLocationCanBeChanged;
            CanUserPromptsBeAppended = localViewData.CanUserPromptsBeAppended;
            RequestContextSchemaName = localViewData.RequestContextSchemaName;
            RequestContextSchemaId = localViewData.RequestContextSchemaId;
            TargetEntityOrWrapperTypeFullName = localViewData.TargetEntityOrWrapperTypeFullName;
            RShipEntityOrWrapperTypeFullName = localViewData.RShipEntityOrWrapperTypeFullName;
            AiAssistantStorageLocationName = localViewData.AiAssistantStorageLocationName;
            TargetRshipStereoTypeName = localViewData.TargetRshipStereoTypeName;
            TargetElementStereoTypeName = localViewData.TargetElementStereoTypeName;
            // The storage location is set before TargetElementStereoTypeId. If the loaded target
            // id is null and its assignment raises a notification,
            // UpdateStorageLocationSelectionState clears the storage location again.
            AiAssistantStorageLocationId = localViewData.AiAssistantStorageLocationId;
            TargetRshipStereoTypeId = localViewData.TargetRshipStereoTypeId;
            TargetElementStereoTypeId = localViewData.TargetElementStereoTypeId;
            ConfiguredInstruction = localViewData.ConfiguredInstruction;
            GenerationTargetLanguage = localViewData.GenerationTargetLanguage;
            ContextLanguage = localViewData.ContextLanguage;
            TargetElementHierarchicalSuperStereoTypeId = localViewData.TargetElementHierarchicalSuperStereoTypeId;
            ContextElementDescriptionPropertyName = localViewData.ContextElementDescriptionPropertyName;
            ResponseSchemaName = localViewData.ResponseSchemaName;
            ResponseSchemaId = localViewData.ResponseSchemaId;
            TargetElementDescriptionPropertyName = localViewData.TargetElementDescriptionPropertyName;
            // Lists are copied after every scalar, so the scalar setters above can only see the
            // lists as they were before this call.
            _availableAiAssistants.CopyFromViewDataCollection(this, localViewData.AvailableAiAssistants);
            _availableExtensionSchemas.CopyFromViewDataCollection(this, localViewData.AvailableExtensionSchemas);
            _prompts.CopyFromViewDataCollection(this, localViewData.Prompts);
            _availableContextElementProperties.CopyFromViewDataCollection(this, localViewData.AvailableContextElementProperties);
            _availableResponseExtensionSchemas.CopyFromViewDataCollection(this, localViewData.AvailableResponseExtensionSchemas);
            _availableTargetElementProperties.CopyFromViewDataCollection(this, localViewData.AvailableTargetElementProperties);
            _availableOwnerProperties.CopyFromViewDataCollection(this, localViewData.AvailableOwnerProperties);
            _availableTargetElementArtifactParentTypes.CopyFromViewDataCollection(this, localViewData.AvailableTargetElementArtifactParentTypes);
            // BEGIN USER CODE
            InitOnCopyFromViewData();
            // END USER CODE
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes the ids, texts and flags held here, and converts six of the child lists with
            // GetViewDataCollection.
            var localViewData = (ConfigurableAiAssistantDialogData)viewData;
            localViewData.Description = Description;
            localViewData.Name = Name;
            localViewData.ContextEntityOrWrapperTypeFullName = ContextEntityOrWrapperTypeFullName;
            localViewData.ContextElementStereoTypeId = ContextElementStereoTypeId;
            localViewData.ConfigurableAiAssistantTypeFullName = ConfigurableAiAssistantTypeFullName;
            localViewData.AiAssistantStorageLocationCanBeChanged = AiAssistantStorageLocationCanBeChanged;
            localViewData.CanUserPromptsBeAppended = CanUserPromptsBeAppended;
            localViewData.RequestContextSchemaId = RequestContextSchemaId;
            localViewData.TargetEntityOrWrapperTypeFullName = TargetEntityOrWrapperTypeFullName;
            localViewData.RShipEntityOrWrapperTypeFullName = RShipEntityOrWrapperTypeFullName;
            localViewData.AiAssistantStorageLocationId = AiAssistantStorageLocationId;
            localViewData.TargetRshipStereoTypeId = TargetRshipStereoTypeId;
            localViewData.TargetElementStereoTypeId = TargetElementStereoTypeId;
            localViewData.ConfiguredInstruction = ConfiguredInstruction;
            localViewData.GenerationTargetLanguage = GenerationTargetLanguage;
            localViewData.ContextElementDescriptionPropertyName = ContextElementDescriptionPropertyName;
            localViewData.ResponseSchemaId = ResponseSchemaId;
            localViewData.TargetElementDescriptionPropertyName = TargetElementDescriptionPropertyName;
            localViewData.AvailableAiAssistants = _availableAiAssistants.GetViewDataCollection<AvailableAiAssistantViewData>();
            localViewData.AvailableExtensionSchemas = _availableExtensionSchemas.GetViewDataCollection<AvailableExtensionSchemaViewData>();
            localViewData.Prompts = _prompts.GetViewDataCollection<ConfigurableAiAssistantDialogPromptViewData>();
            localViewData.AvailableResponseExtensionSchemas = _availableResponseExtensionSchemas.GetViewDataCollection<AvailableExtensionSchemaViewData>();
            localViewData.AvailableOwnerProperties = _availableOwnerProperties.GetViewDataCollection<AvailableOwnerPropertyViewData>();
            localViewData.AvailableTargetElementArtifactParentTypes = _availableTargetElementArtifactParentTypes.GetViewDataCollection<ArtifactParentTypeData>();
        }

        /// <summary>
        /// With localInitialization the item is created here, and InitNew receives this dialog's
        /// EntityId and the dialog itself; otherwise ViewModelService builds it. In both cases the
        /// item is added through the two-argument Add, which is also passed this dialog. The other
        /// CreateItemIn methods follow the same pattern.
        /// </summary>
        public AvailableAiAssistantViewModel CreateItemInAvailableAiAssistants(bool localInitialization)
        {
            AvailableAiAssistantViewModel localItem;
            if (localInitialization)
            {
                localItem = new AvailableAiAssistantViewModel();
                localItem.InitNew(EntityId, this);
            }
            else
            {
                localItem = ViewModelService.InitViewModel<AvailableAiAssistantViewModel>(this);
            }
            _availableAiAssistants.Add(this, localItem);
            return localItem;
        }

        public AvailableExtensionSchemaViewModel CreateItemInAvailableExtensionSchemas(bool localInitialization)
        {
            AvailableExtensionSchemaViewModel localItem;
            if (localInitialization)
            {
                localItem = new AvailableExtensionSchemaViewModel();
                localItem.InitNew(EntityId, this);
            }
            else
            {
                localItem = ViewModelService.InitViewModel<AvailableExtensionSchemaViewModel>(this);
            }
            _availableExtensionSchemas.Add(this, localItem);
            return localItem;
        }

        /// <summary>
        /// CreatePrompt calls this with true only after GetPosition has run, so the new prompt is
        /// not yet in Prompts while positions are shifted.
        /// </summary>
        public ConfigurableAiAssistantDialogPromptViewModel CreateItemInPrompts(bool localInitialization)
        {
            ConfigurableAiAssistantDialogPromptViewModel localItem;
            if (localInitialization)
            {
                localItem = new ConfigurableAiAssistantDialogPromptViewModel();
                localItem.InitNew(EntityId, this);
            }
            else
            {
                localItem = ViewModelService.InitViewModel<ConfigurableAiAssistantDialogPromptViewModel>(this);
            }
            _prompts.Add(this, localItem);
            return localItem;
        }

        /// <summary>
        /// Appends every backing list except the relationship types to the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_availableAiAssistants.Cast<ViewModel>());
            children.AddRange(_availableExtensionSchemas.Cast<ViewModel>());
            children.AddRange(_prompts.Cast<ViewModel>());
            children.AddRange(_availableContextElementProperties.Cast<ViewModel>());
            children.AddRange(_availableResponseExtensionSchemas.Cast<ViewModel>());
            children.AddRange(_availableTargetElementProperties.Cast<ViewModel>());
            children.AddRange(_availableOwnerProperties.Cast<ViewModel>());
            children.AddRange(_availableTargetElementArtifactParentTypes.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Lazy iterator, so ids are read at enumeration time and reflect the current values. Null
        /// ids are skipped, and the rest come in a fixed order, starting with the dialog's own
        /// EntityId.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextElementStereoTypeId != null)
            {
                yield return ContextElementStereoTypeId;
            }
            if (RequestContextSchemaId != null)
            {
                yield return RequestContextSchemaId;
            }
            if (AiAssistantStorageLocationId != null)
            {
                yield return AiAssistantStorageLocationId;
            }
            if (TargetRshipStereoTypeId != null)
            {
                yield return TargetRshipStereoTypeId;
            }
            if (TargetElementStereoTypeId != null)
            {
                yield return TargetElementStereoTypeId;
            }
            if (ResponseSchemaId != null)
            {
                yield return ResponseSchemaId;
            }
        }

        public void RemoveItemFromAvailableAiAssistants(AvailableAiAssistantViewModel item)
        {
            _availableAiAssistants.Remove(item);
        }

        public void RemoveItemFromAvailableExtensionSchemas(AvailableExtensionSchemaViewModel item)
        {
            _availableExtensionSchemas.Remove(item);
        }

        public void RemoveItemFromPrompts(ConfigurableAiAssistantDialogPromptViewModel item)
        {
            // Removes without renumbering. RemovePrompt adds the renumbering and the HasPrompts
            // update.
            _prompts.Remove(item);
        }

        protected override void Validate()
        {
            // Reevaluates every property on each call. Five validators can report a message: the
            // assistant type name, context stereotype name, Name, selected relationship key and
            // target stereotype name must be non-empty. All others always pass a null message for
            // their property.
            ValidateDescription();
            ValidateName();
            ValidateIsReadOnly();
            ValidateContextEntityOrWrapperTypeFullName();
            ValidateContextElementStereoTypeName();
            ValidateContextElementStereoTypeId();
            ValidateConfigurableAiAssistantTypeFullName();
            ValidateAiAssistantStorageLocationCanBeChanged();
            ValidateCanUserPromptsBeAppended();
            ValidateAvailableAiAssistants();
            ValidateAvailableExtensionSchemas();
            ValidateRequestContextSchemaName();
            ValidateRequestContextSchemaId();
            ValidateTargetEntityOrWrapperTypeFullName();
            ValidateRShipEntityOrWrapperTypeFullName();
            ValidateAiAssistantStorageLocationName();
            ValidateTargetRshipStereoTypeName();
            ValidateTargetElementStereoTypeName();
            ValidateAiAssistantStorageLocationId();
            ValidateTargetRshipStereoTypeId();
            ValidateTargetElementStereoTypeId();
            ValidateAvailableRelationshipTypes();
            ValidateSelectedRelationshipKey();
            ValidateConfiguredInstruction();
            ValidateGenerationTargetLanguage();
            ValidatePrompts();
            ValidateHasConfiguredInstruction();
            ValidateHasPrompts();
            ValidatePromptsCollectionSortCriteria();
            ValidateContextLanguage();
            ValidateAiAssistantBaseChainOfThoughtIsOverwritten();
            ValidateAiAssistantBaseInstructionIsOverwritten();
            ValidateAiAssistantChainOfThoughtIsEditable();
            ValidateAiAssistantInstructionIsEditable();
            ValidateHasSettings();
            ValidateRequestContextSchemaKey();
            ValidateTargetElementHierarchicalSuperStereoTypeId();
            ValidateContextElementDescriptionPropertyName();
            ValidateAvailableContextElementProperties();
            ValidateAvailableResponseExtensionSchemas();
            ValidateResponseSchemaName();
            ValidateResponseSchemaId();
            ValidateResponseSchemaKey();
            ValidateAvailableTargetElementProperties();
            ValidateTargetElementDescriptionPropertyName();
            ValidateAvailableOwnerProperties();
            ValidateAvailableTargetElementArtifactParentTypes();
        }

        private void ValidateAiAssistantBaseChainOfThoughtIsOverwritten()
        {
            // Like most validators here, this one always passes a null message.
            string message = null;
            SetValidationError(nameof(AiAssistantBaseChainOfThoughtIsOverwritten), message);
        }

        private void ValidateAiAssistantBaseInstructionIsOverwritten()
        {
            string message = null;
            SetValidationError(nameof(AiAssistantBaseInstructionIsOverwritten), message);
        }

        private void ValidateAiAssistantChainOfThoughtIsEditable()
        {
            string message = null;
            SetValidationError(nameof(AiAssistantChainOfThoughtIsEditable), message);
        }

        private void ValidateAiAssistantInstructionIsEditable()
        {
            string message = null;
            SetValidationError(nameof(AiAssistantInstructionIsEditable), message);
        }

        private void ValidateAiAssistantStorageLocationCanBeChanged()
        {
            string message = null;
            SetValidationError(nameof(AiAssistantStorageLocationCanBeChanged), message);
        }

        private void ValidateAiAssistantStorageLocationName()
        {
            string message = null;
            SetValidationError(nameof(AiAssistantStorageLocationName), message);
        }

        private void ValidateAiAssistantStorageLocationId()
        {
            string message = null;
            SetValidationError(nameof(AiAssistantStorageLocationId), message);
        }

        private void ValidateAvailableAiAssistants()
        {
            string message = null;
            SetValidationError(nameof(AvailableAiAssistants), message);
        }

        private void ValidateAvailableExtensionSchemas()
        {
            string message = null;
            SetValidationError(nameof(AvailableExtensionSchemas), message);
        }

        private void ValidateAvailableRelationshipTypes()
        {
            string message = null;
            SetValidationError(nameof(AvailableRelationshipTypes), message);
        }

        private void ValidateCanUserPromptsBeAppended()
        {
            string message = null;
            SetValidationError(nameof(CanUserPromptsBeAppended), message);
        }

        private void ValidateConfigurableAiAssistantTypeFullName()
        {
            string message = null;
            // A null or empty assistant type name produces the localized required message.
            if (string.IsNullOrEmpty(_configurableAiAssistantTypeFullName))
            {
                message = LocalizationService.Localize("ConfigurableAiAssistantDialog_Validation_ContextAiAssistantIsRequired");
            }
            SetValidationError(nameof(ConfigurableAiAssistantTypeFullName), message);
        }

        private void ValidateConfiguredInstruction()
        {
            string message = null;
            SetValidationError(nameof(ConfiguredInstruction), message);
        }

        private void ValidateContextEntityOrWrapperTypeFullName()
        {
            string message = null;
            SetValidationError(nameof(ContextEntityOrWrapperTypeFullName), message);
        }

        private void ValidateContextElementStereoTypeId()
        {
            string message = null;
            SetValidationError(nameof(ContextElementStereoTypeId), message);
        }

        private void ValidateContextElementStereoTypeName()
        {
            string message = null;
            // START USER CODE
            if (string.IsNullOrEmpty(_contextElementStereoTypeName))
            {
                // The context stereotype requirement is checked on the display name, not on
                // ContextElementStereoTypeId.
                message = LocalizationService.Localize("ConfigurableAiAssistantDialog_Validation_ContextStereoTypeIsRequired");
            }
            // END USER CODE
            SetValidationError(nameof(ContextElementStereoTypeName), message);
        }

        private void ValidateContextLanguage()
        {
            string message = null;
            SetValidationError(nameof(ContextLanguage), message);
        }

        private void ValidateDescription()
        {
            string message = null;
            SetValidationError(nameof(Description), message);
        }

        private void ValidateGenerationTargetLanguage()
        {
            string message = null;
            SetValidationError(nameof(GenerationTargetLanguage), message);
        }

        private void ValidateHasConfiguredInstruction()
        {
            string message = null;
            SetValidationError(nameof(HasConfiguredInstruction), message);
        }

        private void ValidateHasPrompts()
        {
            string message = null;
            SetValidationError(nameof(HasPrompts), message);
        }

        private void ValidateHasSettings()
        {
            string message = null;
            SetValidationError(nameof(HasSettings), message);
        }

        private void ValidateIsReadOnly()
        {
            string message = null;
            SetValidationError(nameof(IsReadOnly), message);
        }

        private void ValidateName()
        {
            string message = null;
            if (string.IsNullOrEmpty(_name))
            {
                // A null or empty Name produces the shared generic name-required message.
                message = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError(nameof(Name), message);
        }

        private void ValidatePrompts()
        {
            string message = null;
            SetValidationError(nameof(Prompts), message);
        }

        private void ValidatePromptsCollectionSortCriteria()
        {
            string message = null;
            SetValidationError(nameof(PromptsCollectionSortCriteria), message);
        }

        private void ValidateRequestContextSchemaName()
        {
            string message = null;
            SetValidationError(nameof(RequestContextSchemaName), message);
        }

        private void ValidateRequestContextSchemaId()
        {
            string message = null;
            SetValidationError(nameof(RequestContextSchemaId), message);
        }

        private void ValidateRequestContextSchemaKey()
        {
            string message = null;
            SetValidationError(nameof(RequestContextSchemaKey), message);
        }

        private void ValidateRShipEntityOrWrapperTypeFullName()
        {
            string message = null;
            SetValidationError(nameof(RShipEntityOrWrapperTypeFullName), message);
        }

        private void ValidateSelectedRelationshipKey()
        {
            string message = null;
            // START USER CODE
            if (string.IsNullOrEmpty(_selectedRelationshipKey))
            {
                // InitOnCopyFromViewData fills this field directly, so loaded data meets this rule
                // without the setter running.
                message = LocalizationService.Localize("ConfigurableAiAssistantDialog_Validation_RelationshipTypeIsRequired");
            }
            // END USER CODE
            SetValidationError(nameof(SelectedRelationshipKey), message);
        }

        private void ValidateTargetElementHierarchicalSuperStereoTypeId()
        {
            string message = null;
            SetValidationError(nameof(TargetElementHierarchicalSuperStereoTypeId), message);
        }

        private void ValidateTargetElementStereoTypeId()
        {
            string message = null;
            SetValidationError(nameof(TargetElementStereoTypeId), message);
        }

        private void ValidateTargetElementStereoTypeName()
        {
            // Delegates to GetTargetElementStereoTypeValidationError, which requires a non-empty
            // target stereotype name.
            string message = null;
            // START USER CODE
            message = GetTargetElementStereoTypeValidationError();
            // END USER CODE
            SetValidationError(nameof(TargetElementStereoTypeName), message);
        }

        private void ValidateTargetEntityOrWrapperTypeFullName()
        {
            string message = null;
            SetValidationError(nameof(TargetEntityOrWrapperTypeFullName), message);
        }

        private void ValidateTargetRshipStereoTypeId()
        {
            string message = null;
            SetValidationError(nameof(TargetRshipStereoTypeId), message);
        }

        private void ValidateTargetRshipStereoTypeName()
        {
            string message = null;
            SetValidationError(nameof(TargetRshipStereoTypeName), message);
        }

        private void ValidateContextElementDescriptionPropertyName()
        {
            string message = null;
            SetValidationError(nameof(ContextElementDescriptionPropertyName), message);
        }

        private void ValidateAvailableContextElementProperties()
        {
            string message = null;
            SetValidationError(nameof(AvailableContextElementProperties), message);
        }

        private void ValidateAvailableResponseExtensionSchemas()
        {
            string message = null;
            SetValidationError(nameof(AvailableResponseExtensionSchemas), message);
        }

        private void ValidateResponseSchemaName()
        {
            string message = null;
            SetValidationError(nameof(ResponseSchemaName), message);
        }

        private void ValidateResponseSchemaId()
        {
            string message = null;
            SetValidationError(nameof(ResponseSchemaId), message);
        }

        private void ValidateResponseSchemaKey()
        {
            string message = null;
            SetValidationError(nameof(ResponseSchemaKey), message);
        }

        private void ValidateAvailableTargetElementProperties()
        {
            string message = null;
            SetValidationError(nameof(AvailableTargetElementProperties), message);
        }

        private void ValidateTargetElementDescriptionPropertyName()
        {
            string message = null;
            SetValidationError(nameof(TargetElementDescriptionPropertyName), message);
        }

        // BEGIN USER CODE
        private void InitOnCopyFromViewData()
        {
            // Runs after every scalar and list has been copied. The assistant update comes first,
            // so the relationship types and target lists exist before the key and the schemas are
            // restored.
            UpdateDialogForSelectedAiAssistant();
            SetHasPrompts();
            // Written to the field rather than through the setter, so
            // UpdateSelectedRelationshipInfo does not run and the relationship fields loaded from
            // the view data are kept. The key is rebuilt from those fields with
            // BuildRelationshipKey.
            _selectedRelationshipKey = AvailableAiAssistantRelationshipTypeViewModel.BuildRelationshipKey(RShipEntityOrWrapperTypeFullName, TargetRshipStereoTypeId);
            SetGenerationTargetLanguage();
            // ToList snapshots the list first. SetAvailableExtensionSchemas clears
            // _availableExtensionSchemas before adding entries back, so passing the live list
            // would empty it before it is read.
            SetAvailableExtensionSchemas(_availableExtensionSchemas.ToList());
            // Response schemas get the same snapshot, minus entries whose EntityId is null, and
            // the list is then rebuilt around the current ResponseSchemaId.
            SetAvailableResponseExtensionSchemas(_availableResponseExtensionSchemas
                       .Where(schema => schema.EntityId != null)
                       .ToList());
            // Clears the storage location if no target stereotype was loaded, then announces
            // CanSelectStorageLocation.
            UpdateStorageLocationSelectionState();
        }

        private void InitPromptsCollection()
        {
            // Gathers Prompts into the composite list exposed as PromptsCollection. This runs
            // once, from the constructor.
            ObservableCompositeList collection = new ObservableCompositeList();
            collection.AddList(Prompts);
            _promptsCollection = collection;
        }

        internal void SetupAiAssistantForNewContextStereoType(SystemStereoTypeSimpleViewModel selectedStereoType, AvailableAiAssistantsAndExtensionSchemasViewModel availableAiAssistantsAndExtensionSchemasViewModel)
        {
            // Two independent refreshes. The assistant list is replaced only when the entity or
            // wrapper type name differs. The context stereotype, request schemas and description
            // properties are replaced only when the selected stereotype's Id differs from the
            // current one.
            if (ContextEntityOrWrapperTypeFullName != availableAiAssistantsAndExtensionSchemasViewModel.ContextEntityOrWrapperTypeFullName)
            {
                ContextEntityOrWrapperTypeFullName = availableAiAssistantsAndExtensionSchemasViewModel.ContextEntityOrWrapperTypeFullName;
                SetAvailableAiAssistants(availableAiAssistantsAndExtensionSchemasViewModel.AvailableAiAssistants);
            }

            // Compared by the Id strings only. SetContextElementStereoType then also overwrites
            // the type name set just above, taking it from the stereotype.
            if (ContextElementStereoTypeId?.Id != selectedStereoType?.EntityId?.Id)
            {
                SetContextElementStereoType(selectedStereoType);
                SetAvailableExtensionSchemas(availableAiAssistantsAndExtensionSchemasViewModel.AvailableExtensionSchemas);
                SetAvailableContextElementProperties(availableAiAssistantsAndExtensionSchemasViewModel.AvailableDescriptionProperties);
            }
        }

        internal void ResetDialogAiAssistantSettings()
        {
            // Editable properties
            ContextEntityOrWrapperTypeFullName = null;
            ContextElementStereoTypeId = null;
            ContextElementStereoTypeName = string.Empty;

            // Read only properties
            SetContextElementStereoType(null);
            // Clearing the target id may, through OnPropertyChangedHandler, also clear the storage
            // location. Both schema lists end holding only the default entry, with both schema
            // keys set to the "0" fallback.
            SetTargetElementStereoType(null);
            SetAvailableAiAssistants(null);
            SetAvailableExtensionSchemas(null);
            SetAvailableResponseExtensionSchemas(null);
        }

        private void SetContextElementStereoType(SystemStereoTypeSimpleViewModel selectedStereoType = null)
        {
            // Copies the id, name and entity type name from the picked stereotype; passing null
            // clears all three.
            ContextElementStereoTypeId = selectedStereoType?.EntityId;
            ContextElementStereoTypeName = selectedStereoType?.Name;
            ContextEntityOrWrapperTypeFullName = selectedStereoType?.ObjectifType;
        }

        private void SetTargetElementStereoType(SystemStereoTypeSimpleViewModel selectedStereoType = null)
        {
            // Same for the target, plus HierarchicalSuperStereotypeId, which SetTargetElement
            // later compares with an assistant's value to decide whether this target is kept.
            TargetElementStereoTypeId = selectedStereoType?.EntityId;
            TargetElementStereoTypeName = selectedStereoType?.Name;
            TargetElementHierarchicalSuperStereoTypeId = selectedStereoType?.HierarchicalSuperStereotypeId;
            TargetEntityOrWrapperTypeFullName = selectedStereoType?.ObjectifType;
        }

        private void UpdateStorageLocationSelectionState()
        {
            // Without a target stereotype, no storage location is kept. CanSelectStorageLocation
            // is announced in every case.
            if (TargetElementStereoTypeId == null)
            {
                AiAssistantStorageLocationId = null;
                AiAssistantStorageLocationName = null;
            }

            FirePropertyChanged(nameof(CanSelectStorageLocation));
        }

        private void SetAvailableAiAssistants(IList<AvailableAiAssistantViewModel> availableAiAssistants = null)
        {
            // Replaces the assistant list with the given items sorted by DisplayName, attaching
            // each through AddChild. Null or an empty list leaves it empty.
            _availableAiAssistants.Clear();
            if (availableAiAssistants == null || availableAiAssistants.Count == 0)
            {
                return;
            }

            foreach (var aiAssistant in availableAiAssistants.OrderBy(a => a.DisplayName))
            {
                AddChild(aiAssistant, nameof(AvailableAiAssistants));
            }
        }

        private void UpdateDialogForSelectedAiAssistant()
        {
            // Without a matching assistant, the assistant flags, relationship types and target
            // element are cleared, and the target lists stay as they are. With a match,
            // SetCurrentAiAssistant may replace the target, so the TargetElementStereoTypeId check
            // below sees the assistant's target. Artifact parent types are never touched here.
            var availableAssistant = GetSelectedAiAssistantViewModel();

            if (availableAssistant == null)
            {
                ResetCurrentAiAssistant();
                return;
            }

            SetCurrentAiAssistant(availableAssistant);

            if (TargetElementStereoTypeId != null)
            {
                var stereotype = new SystemStereoTypeSimpleViewModel();
                // A stereotype view model initialized from the target id alone is passed to the
                // static query of the select-context-stereotype command. A null result clears the
                // three target lists through the null-conditional arguments.
                stereotype.Init(TargetElementStereoTypeId, null);
                var availableStereotypesProperties = ConfigurableAiAssistantDialogSelectContextStereotypeCommand.QueryAvailableAiAssistantsAndExtensionSchemas(stereotype);
                SetAvailableResponseExtensionSchemas(availableStereotypesProperties?.AvailableExtensionSchemas);
                SetAvailableTargetElementProperties(availableStereotypesProperties?.AvailableDescriptionProperties);
                SetAvailableOwnerProperties(availableStereotypesProperties?.AvailableOwnerProperties);
            }
            else
            {
                SetAvailableResponseExtensionSchemas(null);
                SetAvailableTargetElementProperties(null);
                SetAvailableOwnerProperties(null);
            }
        }

        private void ResetCurrentAiAssistant()
        {
            // Clears the assistant flags, the relationship types and the target fields.
            SetAiAssistantRelatedProperties(null);
            SetAvailableRelationshipTypes(null);
            SetTargetElement(null);
        }

        private void SetCurrentAiAssistant(AvailableAiAssistantViewModel availableAssistant)
        {
            // Applies the assistant's flags and relationship types, then SetTargetElement decides
            // whether the current target survives.
            SetAiAssistantRelatedProperties(availableAssistant);
            SetAvailableRelationshipTypes(availableAssistant.AvailableRelationshipTypes);
            SetTargetElement(availableAssistant);
        }

        private void SetTargetElement(AvailableAiAssistantViewModel availableAssistant)
        {
            // The current target is kept when its non-empty hierarchical super id starts with the
            // assistant's: current "abc" with assistant "ab" is kept, with assistant "ax" it is
            // replaced. An assistant without that id counts as the empty prefix, so any non-empty
            // current id is kept. Otherwise the four target fields are copied from the assistant,
            // or cleared when it is null.
            if (availableAssistant != null
                && !string.IsNullOrEmpty(TargetElementHierarchicalSuperStereoTypeId)
                && TargetElementHierarchicalSuperStereoTypeId.StartsWith(availableAssistant?.TargetElementHierarchicalSuperStereoTypeId ?? string.Empty))
            {
                return;
            }

            // Depends on AI assistant
            TargetEntityOrWrapperTypeFullName = availableAssistant?.TargetEntityOrWrapperTypeFullName;
            TargetElementStereoTypeId = availableAssistant?.TargetElementStereoTypeId;
            TargetElementStereoTypeName = availableAssistant?.TargetElementStereoTypeName;
            TargetElementHierarchicalSuperStereoTypeId = availableAssistant?.TargetElementHierarchicalSuperStereoTypeId;
        }

        private void SetAiAssistantRelatedProperties(AvailableAiAssistantViewModel availableAssistant)
        {
            // A missing assistant turns all four flags off.
            AiAssistantBaseChainOfThoughtIsOverwritten = availableAssistant?.BaseChainOfThoughtIsOverwritten ?? false;
            AiAssistantBaseInstructionIsOverwritten = availableAssistant?.BaseInstructionIsOverwritten ?? false;
            AiAssistantChainOfThoughtIsEditable = availableAssistant?.ChainOfThoughtIsEditable ?? false;
            AiAssistantInstructionIsEditable = availableAssistant?.InstructionIsEditable ?? false;
        }

        private void SetAvailableRelationshipTypes(IList<AvailableAiAssistantRelationshipTypeViewModel> availableRelationshipTypes)
        {
            // Entries are added directly, sorted by DisplayName and without AddChild, so this
            // dialog does not set itself as their parent.
            _availableRelationshipTypes.Clear();

            if (availableRelationshipTypes == null || availableRelationshipTypes.Count == 0)
            {
                return;
            }

            foreach (var availableRelationshipType in availableRelationshipTypes.OrderBy(i => i.DisplayName))
            {
                _availableRelationshipTypes.Add(availableRelationshipType);
            }
        }

        internal AvailableAiAssistantViewModel GetSelectedAiAssistantViewModel()
        {
            // Returns null for an empty assistant type name. Otherwise it matches ordinally and
            // ignoring case, so "ABC" finds an assistant stored as "abc". The Supports properties
            // and IsResponseSchemaSelectable compare with ==, which is case-sensitive.
            if (_availableAiAssistants == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(ConfigurableAiAssistantTypeFullName))
            {
                return null;
            }

            return _availableAiAssistants.FirstOrDefault(a => a.ConfigurableAiAssistantTypeFullName.Equals(ConfigurableAiAssistantTypeFullName, StringComparison.OrdinalIgnoreCase));
        }

        private void UpdateSelectedRelationshipInfo()
        {
            // Looks the key up, ignoring case, among the relationship types valid for the current
            // context and target stereotypes. An empty key or no match clears the three
            // relationship fields through SetRelationshipInfo(null).
            if (string.IsNullOrEmpty(SelectedRelationshipKey) || _availableRelationshipTypes == null)
            {
                SetRelationshipInfo(null);
                return;
            }

            var selectedRelationship = ValidAvailableRelationshipTypesForAiAssistantConfiguration
                .FirstOrDefault(r => r.RelationshipKey.Equals(SelectedRelationshipKey, StringComparison.OrdinalIgnoreCase));

            SetRelationshipInfo(selectedRelationship);
        }

        private void SetRelationshipInfo(AvailableAiAssistantRelationshipTypeViewModel selectedRelationship = null)
        {
            // Each of these setters validates. TargetRshipStereoTypeId is also one of the ids
            // GetObservedEntityIds yields.
            TargetRshipStereoTypeId = selectedRelationship?.RelationshipStereoTypeId;
            TargetRshipStereoTypeName = selectedRelationship?.RelationshipStereoTypeName;
            RShipEntityOrWrapperTypeFullName = selectedRelationship?.RelationshipEntityOrWrapperTypeFullName;
        }

        internal void SetupAiAssistantForNewTargetStereoType(SystemStereoTypeSimpleViewModel selectedStereoType, AvailableAiAssistantsAndExtensionSchemasViewModel availableAiAssistantsAndExtensionSchemasViewModel = null)
        {
            // Acts only when the stereotype's Id string differs from the current target's. The
            // target fields are set first, then all four target lists are rebuilt from the query
            // result. With no result, which is the parameter's default, every list is cleared and
            // ResponseSchemaKey falls back to "0".
            if (TargetElementStereoTypeId?.Id != selectedStereoType?.EntityId?.Id)
            {
                SetTargetElementStereoType(selectedStereoType);
                SetAvailableResponseExtensionSchemas(availableAiAssistantsAndExtensionSchemasViewModel?.AvailableExtensionSchemas);
                SetAvailableTargetElementProperties(availableAiAssistantsAndExtensionSchemasViewModel?.AvailableDescriptionProperties);
                SetAvailableOwnerProperties(availableAiAssistantsAndExtensionSchemasViewModel?.AvailableOwnerProperties);
                SetAvailableTargetElementArtifactParentTypes(availableAiAssistantsAndExtensionSchemasViewModel?.AvailableArtifactParentTypes);
            }
        }
        private void OnPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Artifact parent types and the target type name are the inputs of
                // CanSelectStorageLocation, so changing either announces it again.
                case nameof(AvailableTargetElementArtifactParentTypes):
                case nameof(TargetEntityOrWrapperTypeFullName):
                    FirePropertyChanged(nameof(CanSelectStorageLocation));
                    break;
                // A target id change may leave no target, in which case the storage location is
                // cleared.
                case nameof(TargetElementStereoTypeId):
                    UpdateStorageLocationSelectionState();
                    break;
                // The two stereotype-name setters do not validate, so their required-name rules
                // are rechecked here.
                case nameof(ContextElementStereoTypeName):
                case nameof(TargetElementStereoTypeName):
                case nameof(TargetElementHierarchicalSuperStereoTypeId):
                    Validate();
                    break;
                // Derived from the field, so an empty or null instruction turns the flag off.
                case nameof(ConfiguredInstruction):
                    HasConfiguredInstruction = !string.IsNullOrEmpty(_configuredInstruction);
                    break;
                // IsReadOnly feeds both CanSelectStorageLocation and CanEditDialog.
                case nameof(IsReadOnly):
                    FirePropertyChanged(nameof(CanSelectStorageLocation));
                    FirePropertyChanged(nameof(CanEditDialog));
                    break;
                // Each of these values is one input of HasSettings.
                case nameof(AiAssistantStorageLocationId):
                case nameof(RequestContextSchemaId):
                case nameof(GenerationTargetLanguage):
                case nameof(ResponseSchemaId):
                case nameof(ContextElementDescriptionPropertyName):
                case nameof(TargetElementDescriptionPropertyName):
                    SetHasSettings();
                    break;
            }
        }

        private void SetHasSettings()
        {
            // True as soon as any one setting is present. Ids count when non-null, the two
            // property names when non-empty, and the language only when it has non-whitespace
            // text: a GenerationTargetLanguage of " " with nothing else set gives false.
            HasSettings =
                   RequestContextSchemaId != null ||
                   AiAssistantStorageLocationId != null ||
                   ResponseSchemaId != null ||
                   !string.IsNullOrEmpty(ContextElementDescriptionPropertyName) ||
                   !string.IsNullOrEmpty(TargetElementDescriptionPropertyName) ||
                   !string.IsNullOrWhiteSpace(GenerationTargetLanguage);
        }

        private void SetHasPrompts()
        {
            // SelfAndChildrenAreValid depends on the prompt list, so it is announced together with
            // every count update.
            HasPrompts = _prompts.Count > 0;

            FirePropertyChanged(nameof(SelfAndChildrenAreValid));
        }

        public void CreatePrompt()
        {
            // A read-only dialog ignores the request. Otherwise the position is taken before the
            // prompt exists, and the new prompt receives it and starts expanded.
            if (IsReadOnly)
            {
                return;
            }

            var position = GetPosition();
            var prompt = CreateItemInPrompts(true);
            prompt.Position = position;
            prompt.IsPromptExpanded = true;
            SetHasPrompts();
        }

        public void RemovePrompt(ConfigurableAiAssistantDialogPromptViewModel item)
        {
            RemoveItemFromPrompts(item);
            // Renumbers the remaining prompts from 1 in their current Position order, closing the
            // gap: positions 1, 3, 4 left after removing 2 become 1, 2, 3. ToList fixes the order
            // before positions are rewritten.
            long position = 1;
            foreach (var prompt in Prompts.OrderBy(p => p.Position).ToList())
            {
                prompt.Position = position;
                position++;
            }
            SetHasPrompts();
        }

        private long GetPosition()
        {
            // If several prompts are selected, the first one found is used.
            var selectedPrompt = Prompts.FirstOrDefault(s => s.IsSelected);
            if (selectedPrompt == null)
            {
                // No selection appends at the end: with three prompts the result is 4.
                return Prompts.Count + 1;
            }

            // Every prompt behind the selected one moves down one place, and the new prompt takes
            // the freed slot: with positions 1, 2, 3 and prompt 2 selected, prompt 3 becomes 4 and
            // the result is 3.
            foreach (var prompt in Prompts.Where(s => s.Position > selectedPrompt.Position))
            {
                prompt.Position++;
            }

            return selectedPrompt.Position + 1;
        }

        private void SetGenerationTargetLanguage()
        {
            // A stored entity whose EntityId version is above zero keeps its language. With no
            // EntityId, or a version of 0 or less, the comparison is false and
            // GenerationTargetLanguage is seeded from ContextLanguage.
            if (EntityId?.Version > 0)
            {
                return;
            }

            GenerationTargetLanguage = ContextLanguage;
        }

        private void SetAvailableExtensionSchemas(IList<AvailableExtensionSchemaViewModel> availableExtensionSchemas = null)
        {
            // The current selection is remembered by the Id of RequestContextSchemaId, or "0" when
            // there is none. With an Id of "s1" and a new list holding a schema with that Id,
            // RequestContextSchemaKey ends as "s1"; if no schema matches, it falls back to "0".
            // The new list is sorted by Name.
            string selectedRequestContextSchemaKey = RequestContextSchemaId?.Id ?? "0";

            var selectedRequestSchemaKey = ReinitializeAvailableSchemas(
                selectedRequestContextSchemaKey,
                availableExtensionSchemas?.OrderBy(i => i.Name));

            // The default entry may have come in with the incoming list, so it is removed first
            // and Insert does not add it a second time.
            if (_availableExtensionSchemas.Contains(_defaultSchema))
            {
                _availableExtensionSchemas.Remove(_defaultSchema);
            }

            _availableExtensionSchemas.Insert(0, _defaultSchema);

            // Going through the key setter also rewrites RequestContextSchemaId from the entry
            // carrying that key, and announces both.
            RequestContextSchemaKey = selectedRequestSchemaKey ?? "0";

            FirePropertyChanged(nameof(AvailableExtensionSchemas));
        }

        private void SetAvailableResponseExtensionSchemas(IList<AvailableExtensionSchemaViewModel> availableResponseExtensionSchemas = null)
        {
            // Mirror of SetAvailableExtensionSchemas for the response list, keyed by
            // ResponseSchemaId.
            string selectedResponseSchemaKey = ResponseSchemaId?.Id ?? "0";

            var selectedResponseSchemaKeyKey = ReinitializeAvailableResponseSchemas(
                selectedResponseSchemaKey,
                availableResponseExtensionSchemas?.OrderBy(i => i.Name));

            if (_availableResponseExtensionSchemas.Contains(_defaultSchema))
            {
                _availableResponseExtensionSchemas.Remove(_defaultSchema);
            }

            _availableResponseExtensionSchemas.Insert(0, _defaultSchema);

            ResponseSchemaKey = selectedResponseSchemaKeyKey ?? "0";

            FirePropertyChanged(nameof(AvailableResponseExtensionSchemas));
        }

        private string ReinitializeAvailableSchemas(string requestContextSchemaKey, IOrderedEnumerable<AvailableExtensionSchemaViewModel> newItems = null)
        {
            // Clears the list even when no items are given. Each item is then attached through
            // AddChild in the given order, and the method returns the Id of the first item whose
            // EntityId.Id equals the wanted key, or null when none does.
            string SelectedRequestSchemaKey = null;
            _availableExtensionSchemas.Clear();

            if (newItems == null)
            {
                return null;
            }

            foreach (var i in newItems)
            {
                AddChild(i, nameof(AvailableExtensionSchemas));
                if (SelectedRequestSchemaKey == null
                    && i.EntityId.Id == requestContextSchemaKey)
                {
                    SelectedRequestSchemaKey = i.EntityId.Id;
                }
            }

            return SelectedRequestSchemaKey;
        }

        private string ReinitializeAvailableResponseSchemas(string responseSchemaKey, IOrderedEnumerable<AvailableExtensionSchemaViewModel> newItems = null)
        {
            // Same as ReinitializeAvailableSchemas, but the match uses null-conditional access, so
            // items without an EntityId simply never match.
            string result = null;

            _availableResponseExtensionSchemas.Clear();

            if (newItems == null)
            {
                return result;
            }

            foreach (var i in newItems)
            {
                AddChild(i, nameof(AvailableResponseExtensionSchemas));
                if (result == null)
                {
                    // This ignores the version number
                    if (i?.EntityId?.Id == responseSchemaKey)
                    {
                        result = i?.EntityId?.Id;
                    }
                }
            }

            return result;
        }

        private string GetTargetElementStereoTypeValidationError()
        {
            // A null or empty target stereotype name produces the localized required message;
            // otherwise the result is null.
            if (string.IsNullOrEmpty(_targetElementStereoTypeName))
            {
                return LocalizationService.Localize("ConfigurableAiAssistantDialog_Validation_TargetStereoTypeIsRequired");
            }

            return null;
        }

        public bool SupportsContextElementDescriptionPropertySelection
        {
            get
            {
                // True only when the assistant named by ConfigurableAiAssistantTypeFullName allows
                // choosing a context description property and at least one candidate exists. No
                // matching assistant gives false.
                var availableAiAssistant = AvailableAiAssistants
                    .FirstOrDefault(a => a.ConfigurableAiAssistantTypeFullName == ConfigurableAiAssistantTypeFullName);

                if (availableAiAssistant == null)
                {
                    return false;
                }

                return availableAiAssistant.IsContextElementDescriptionPropertySelectable && AvailableContextElementProperties.Any();
            }
        }

        public bool SupportsTargetElementDescriptionPropertySelection
        {
            get
            {
                // Same rule for the target side, checked against AvailableTargetElementProperties.
                var availableAiAssistant = AvailableAiAssistants
                    .FirstOrDefault(a => a.ConfigurableAiAssistantTypeFullName == ConfigurableAiAssistantTypeFullName);

                if (availableAiAssistant == null)
                {
                    return false;
                }

                return availableAiAssistant.IsTargetElementDescriptionPropertySelectable && AvailableTargetElementProperties.Any();
            }
        }

        public bool IsResponseSchemaSelectable
        {
            get
            {
                // Taken straight from the matching assistant; no matching assistant gives false.
                var availableAiAssistant = AvailableAiAssistants
                    .FirstOrDefault(a => a.ConfigurableAiAssistantTypeFullName == ConfigurableAiAssistantTypeFullName);

                if (availableAiAssistant == null)
                {
                    return false;
                }

                return availableAiAssistant.IsResponseSchemaSelectable;
            }
        }

        private void SetAvailableContextElementProperties(IList<AvailablePropertyViewModel> availableProperties = null)
        {
            // Rebuilds the candidates sorted by LocalizedName.
            // ContextElementDescriptionPropertyName is kept only if a candidate still has that
            // Name; otherwise it is reset to the empty string that matches the blank entry of
            // ConfigurableAiAssistantDialogAvailableContextElementProperties.
            _availableContextElementProperties.Clear();
            foreach (var child in availableProperties.OrderBy(p => p.LocalizedName))
            {
                AddChild(child, nameof(AvailableContextElementProperties));
            }

            if (availableProperties.Any(p => p.Name == ContextElementDescriptionPropertyName))
            {
                // The name is captured before the list notification and written back after it, so
                // the property ends with its previous value even if a handler of that notification
                // changed it.
                var tmp = ContextElementDescriptionPropertyName;
                FirePropertyChanged(nameof(ConfigurableAiAssistantDialogAvailableContextElementProperties));
                ContextElementDescriptionPropertyName = tmp;
            }
            else
            {
                FirePropertyChanged(nameof(ConfigurableAiAssistantDialogAvailableContextElementProperties));
                ContextElementDescriptionPropertyName = string.Empty;
            }
        }

        private void SetAvailableTargetElementArtifactParentTypes(IList<ArtifactParentTypeModel> availableTargetElementArtifactParentTypes)
        {
            // Replaces the list in the given order; null leaves it empty. The final notification
            // reaches OnPropertyChangedHandler, which announces CanSelectStorageLocation.
            _availableTargetElementArtifactParentTypes.Clear();
            if (availableTargetElementArtifactParentTypes != null)
            {
                foreach (var child in availableTargetElementArtifactParentTypes)
                {
                    AddChild(child, nameof(AvailableTargetElementArtifactParentTypes));
                }
            }
            FirePropertyChanged(nameof(AvailableTargetElementArtifactParentTypes));
        }

        private void SetAvailableTargetElementProperties(IList<AvailablePropertyViewModel> availableProperties = null)
        {
            _availableTargetElementProperties.Clear();
            if (availableProperties != null)
            {
                foreach (var child in availableProperties.OrderBy(p => p.LocalizedName))
                {
                    AddChild(child, nameof(AvailableTargetElementProperties));
                }
            }
            // A null list is accepted here and clears the name. Afterwards the two flags that
            // depend on these candidates are announced again.
            if (availableProperties == null || !availableProperties.Any(p => p.Name == TargetElementDescriptionPropertyName))
            {
                FirePropertyChanged(nameof(ConfigurableAiAssistantDialogAvailableTargetElementProperties));
                TargetElementDescriptionPropertyName = string.Empty;
            }
            else
            {
                var tmp = TargetElementDescriptionPropertyName;
                FirePropertyChanged(nameof(ConfigurableAiAssistantDialogAvailableTargetElementProperties));
                TargetElementDescriptionPropertyName = tmp;
            }
            FirePropertyChanged(nameof(SupportsTargetElementDescriptionPropertySelection));
            FirePropertyChanged(nameof(IsResponseSchemaSelectable));
        }

        private void SetAvailableOwnerProperties(IList<AvailableOwnerPropertyViewModel> availableOwnerProperties = null)
        {
            // Replaces the owner properties in the given order; null leaves the list empty.
            // RShipEntityOrWrapperTypeFullName is announced once the list is replaced.
            _availableOwnerProperties.Clear();

            if (availableOwnerProperties != null)
            {
                foreach (var child in availableOwnerProperties)
                {
                    AddChild(child, nameof(AvailableOwnerProperties));
                }
            }
            FirePropertyChanged(nameof(RShipEntityOrWrapperTypeFullName));
        }

        public IEnumerable<AvailableAiAssistantRelationshipTypeViewModel> ValidAvailableRelationshipTypesForAiAssistantConfiguration
        {
            get
            {
                // Built fresh on each read from the assistant's relationship types that fit the
                // current context and target stereotypes, sorted by DisplayName. With either
                // stereotype unset, IsValidRelationshipType rejects every type and the result is
                // empty.
                return new ReadOnlyObservableCollection<AvailableAiAssistantRelationshipTypeViewModel>(
                    new ObservableCollection<AvailableAiAssistantRelationshipTypeViewModel>(
                        AvailableRelationshipTypes.Where(IsValidRelationshipType)
                            .OrderBy(i => i.DisplayName)
                            .ToList()));
            }
        }

        private bool IsValidRelationshipType(AvailableAiAssistantRelationshipTypeViewModel relationshipType)
        {
            if (relationshipType == null || ContextElementStereoTypeId == null || TargetElementStereoTypeId == null)
            {
                return false;
            }

            // Both stereotype ids are dereferenced here, so no relationship type fits unless the
            // context and target stereotypes are both set.
            var contextElementStereoType = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers.StereoTypeCacheHelper.GetCachedStereoTypeById(ContextElementStereoTypeId.Id);
            var targetElementStereoType = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers.StereoTypeCacheHelper.GetCachedStereoTypeById(TargetElementStereoTypeId.Id);

            // The relationship is accepted in either direction: context as source and target as
            // target, or the reverse. A relationship from hierarchy "P" to "Q" therefore fits a
            // context ending in "|Q" with a target ending in "|P".
            if (IsValidRelationshipSourceOrTargetType(contextElementStereoType.StereoTypeHierarchy, relationshipType.SourceEntityTypeOrWrapperStereoTypeHierarchy) &&
                IsValidRelationshipSourceOrTargetType(targetElementStereoType.StereoTypeHierarchy, relationshipType.TargetEntityTypeOrWrapperStereoTypeHierarchy))
            {
                return true;
            }

            return IsValidRelationshipSourceOrTargetType(targetElementStereoType.StereoTypeHierarchy, relationshipType.SourceEntityTypeOrWrapperStereoTypeHierarchy) &&
                   IsValidRelationshipSourceOrTargetType(contextElementStereoType.StereoTypeHierarchy, relationshipType.TargetEntityTypeOrWrapperStereoTypeHierarchy);
        }

        private bool IsValidRelationshipSourceOrTargetType(
            string elementStereoTypeHierarchy,
            string rshipSourceOrTargetStereoTypeHierarchy)
        {
            if (string.IsNullOrEmpty(elementStereoTypeHierarchy) || string.IsNullOrEmpty(rshipSourceOrTargetStereoTypeHierarchy))
            {
                return false;
            }

            // An element matches when its pipe-separated hierarchy equals the relationship's, or
            // ends with "|" followed by it. Element "A|B|C" matches "C" and "B|C" but not "B", and
            // "A|XC" does not match "C", because the pipe must come right before it. An empty
            // string on either side never matches.
            return elementStereoTypeHierarchy.Equals(rshipSourceOrTargetStereoTypeHierarchy)
                   || elementStereoTypeHierarchy.EndsWith($"|{rshipSourceOrTargetStereoTypeHierarchy}");
        }
        // END USER CODE

        #region Items handling
        public AvailableOwnerPropertyViewModel CreateItemInAvailableOwnerProperties(bool localInitialization)
        {
            // Same creation pattern as the other CreateItemIn methods, targeting the
            // owner-property list.
            AvailableOwnerPropertyViewModel localItem;
            if (localInitialization)
            {
                localItem = new AvailableOwnerPropertyViewModel();
                localItem.InitNew(EntityId, this);
            }
            else
            {
                localItem = ViewModelService.InitViewModel<AvailableOwnerPropertyViewModel>(this);
            }
            _availableOwnerProperties.Add(this, localItem);
            return localItem;
        }

        public void RemoveItemFromAvailableOwnerProperties(AvailableOwnerPropertyViewModel item)
        {
            _availableOwnerProperties.Remove(item);
        }

        private void ValidateAvailableOwnerProperties()
        {
            string message = null;
            SetValidationError(nameof(AvailableOwnerProperties), message);
        }

        public ArtifactParentTypeModel CreateItemInAvailableTargetElementArtifactParentTypes(bool localInitialization)
        {
            // Same creation pattern, targeting the artifact parent types that
            // CanSelectStorageLocation counts.
            ArtifactParentTypeModel localItem;
            if (localInitialization)
            {
                localItem = new ArtifactParentTypeModel();
                localItem.InitNew(EntityId, this);
            }
            else
            {
                localItem = ViewModelService.InitViewModel<ArtifactParentTypeModel>(this);
            }
            _availableTargetElementArtifactParentTypes.Add(this, localItem);
            return localItem;
        }

        public void RemoveItemFromAvailableTargetElementArtifactParentTypes(ArtifactParentTypeModel item)
        {
            _availableTargetElementArtifactParentTypes.Remove(item);
        }

        private void ValidateAvailableTargetElementArtifactParentTypes()
        {
            string message = null;
            SetValidationError(nameof(AvailableTargetElementArtifactParentTypes), message);
        }
        // BEGIN USER CODE
        public AvailablePropertyViewModel CreateItemInAvailableContextElementProperties(bool localInitialization)
        {
            AvailablePropertyViewModel localItem;
            if (localInitialization)
            {
                localItem = new AvailablePropertyViewModel();
                localItem.InitNew(EntityId, this);
            }
            else
            {
                localItem = ViewModelService.InitViewModel<AvailablePropertyViewModel>(this);
            }
            _availableContextElementProperties.Add(this, localItem);
            return localItem;
        }
        // END USER CODE

        // BEGIN USER CODE
        public void RemoveItemFromAvailableContextElementProperties(AvailablePropertyViewModel item)
        {
            _availableContextElementProperties.Remove(item);
        }
        // END USER CODE

        // BEGIN USER CODE
        public AvailableExtensionSchemaViewModel CreateItemInAvailableResponseExtensionSchemas(bool localInitialization)
        {
            AvailableExtensionSchemaViewModel localItem;
            if (localInitialization)
            {
                localItem = new AvailableExtensionSchemaViewModel();
                localItem.InitNew(EntityId, this);
            }
            else
            {
                localItem = ViewModelService.InitViewModel<AvailableExtensionSchemaViewModel>(this);
            }
            _availableResponseExtensionSchemas.Add(this, localItem);
            return localItem;
        }
        // END USER CODE

        // BEGIN USER CODE
        public void RemoveItemFromAvailableResponseExtensionSchemas(AvailableExtensionSchemaViewModel item)
        {
            _availableResponseExtensionSchemas.Remove(item);
        }
        // END USER CODE

        // BEGIN USER CODE
        public AvailablePropertyViewModel CreateItemInAvailableTargetElementProperties(bool localInitialization)
        {
            AvailablePropertyViewModel localItem;
            if (localInitialization)
            {
                localItem = new AvailablePropertyViewModel();
                localItem.InitNew(EntityId, this);
            }
            else
            {
                localItem = ViewModelService.InitViewModel<AvailablePropertyViewModel>(this);
            }
            _availableTargetElementProperties.Add(this, localItem);
            return localItem;
        }
        // END USER CODE

        // BEGIN USER CODE
        public void RemoveItemFromAvailableTargetElementProperties(AvailablePropertyViewModel item)
        {
            _availableTargetElementProperties.Remove(item);
        }
        // END USER CODE
        #endregion

        #endregion

        #region Static and Constant Fields

        private static readonly List<string> predefinedGenerationTargetLanguages = new List<string>{"de-DE", "en-US", "en-GB"};
        /// <summary>
        /// A single placeholder instance, labeled with the localized no-schema text, sits at index
        /// 0 of both the request and the response schema lists.
        /// </summary>
        private readonly AvailableExtensionSchemaViewModel _defaultSchema;
        /// <summary>
        /// Filled once in the constructor and handed to the base class through
        /// AdditionalIgnoredPropertiesForSettingDirtyFlag.
        /// </summary>
        private readonly string[] _additionalIgnoredPropertiesForSettingDirtyFlag;
        #endregion
    }
}
