using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    /// <summary>
    /// <para>The view model of interface <see cref="IAvailableAiAssistant"/>.</para>
    /// 
    /// <para>Interface representing an AI assistant that can be configured with prompt snippets
    /// and eventually with specific AI configuration settings.</para>
    /// 
    /// <para>Instances of sub interfaces can be created with <see cref="IAiAssistantCreator"/>.</para>
    /// </summary>
    [ViewModel(typeof(AvailableAiAssistantViewData))]
    public class AvailableAiAssistantViewModel : ValidatingViewModel
    {
        // fields

        private bool _baseChainOfThoughtIsOverwritten;
        private bool _baseInstructionIsOverwritten;
        private bool _chainOfThoughtIsEditable;
        private string _configurableAiAssistantTypeFullName;
        private string _contextEntityOrWrapperTypeFullName;
        private EntityId _contextElementStereoTypeId;
        private string _contextElementStereoTypeName;
        private string _displayName;
        private bool _instructionIsEditable;
        private bool _supportsRelationships;
        private string _targetEntityOrWrapperTypeFullName;
        private string _targetElementHierarchicalSuperStereoTypeId;
        private EntityId _targetElementStereoTypeId;
        private string _targetElementStereoTypeName;
        private string _targetElementStereoTypeHierarchy;
        /// <summary>
        /// The collection is created once and never replaced. Only its contents change through
        /// copy, create, add and remove.
        /// </summary>
        private readonly ViewModelCollection<AvailableAiAssistantRelationshipTypeViewModel> _availableRelationshipTypes =
            new ViewModelCollection<AvailableAiAssistantRelationshipTypeViewModel>();
        private bool _isContextElementDescriptionPropertySelectable;
        private bool _isTargetElementDescriptionPropertySelectable;
        private bool _isResponseSchemaSelectable;

        // constructor/finalizer

        public AvailableAiAssistantViewModel()
        {
            // The read-only wrapper shows the private collection live. Later adds and removes
            // through the inner collection appear to binders without the wrapper being replaced.
            this.AvailableRelationshipTypes =
                new ReadOnlyObservableCollection<AvailableAiAssistantRelationshipTypeViewModel>(
                    this._availableRelationshipTypes);
        }

        // properties

        /// <summary>
        /// <para>Gets the element <see cref="IAvailableAiAssistantRelationshipType"/> instances 
        /// that can be configured with prompt snippets and eventually AI configuration settings.</para>
        /// </summary>
        public ReadOnlyObservableCollection<AvailableAiAssistantRelationshipTypeViewModel>
            AvailableRelationshipTypes { get; private set; }

        /// <summary>
        /// <para>The property <see cref="BaseChainOfThoughtIsOverwritten"/> 
        /// indicates if property <see cref="IConfigurableAiAssistant.BaseChainOfThought"/>
        /// is overwritten in the instance of <see cref="IConfigurableAiAssistant"/>.</para>
        /// </summary>
        public bool BaseChainOfThoughtIsOverwritten
        {
            get => this._baseChainOfThoughtIsOverwritten;
            set
            {
                // Assigning the current value again does nothing. There is no validation and no
                // event.
                if (this._baseChainOfThoughtIsOverwritten != value)
                {
                    this._baseChainOfThoughtIsOverwritten = value;
                    // Validate runs before the change event, so listeners that react to the event
                    // already see the updated validation state.
                    this.Validate();
                    this.FirePropertyChanged("BaseChainOfThoughtIsOverwritten");
                }
            }
        }

        /// <summary>
        /// <para>The property <see cref="BaseInstructionIsOverwritten"/> 
        /// indicates if property <see cref="IConfigurableAiAssistant.BaseInstruction"/> 
        /// is overwritten in the instance of <see cref="IConfigurableAiAssistant"/>.</para>
        /// </summary>
        public bool BaseInstructionIsOverwritten
        {
            get => this._baseInstructionIsOverwritten;
            set
            {
                if (this._baseInstructionIsOverwritten != value)
                {
                    this._baseInstructionIsOverwritten = value;
                    this.Validate();
                    this.FirePropertyChanged("BaseInstructionIsOverwritten");
                }
            }
        }

        /// <summary>
        /// <para>The property <see cref="ChainOfThoughtIsEditable"/> 
        /// indicates if property <see cref="IConfigurableAiAssistant.ChainOfThought"/>
        /// is editable in the instance of <see cref="IConfigurableAiAssistant"/>.</para>
        /// </summary>
        public bool ChainOfThoughtIsEditable
        {
            get => this._chainOfThoughtIsEditable;
            set
            {
                if (this._chainOfThoughtIsEditable != value)
                {
                    this._chainOfThoughtIsEditable = value;
                    this.Validate();
                    this.FirePropertyChanged("ChainOfThoughtIsEditable");
                }
            }
        }

        /// <summary>
        /// <para>The property <see cref="ConfigurableAiAssistantTypeFullName"/>
        /// is the full name of instantiable class that implements
        /// interface <see cref="IConfigurableAiAssistant"/>.</para>
        /// 
        /// <para>The full name is the name of the class including namespace.</para>
        /// </summary>
        public string ConfigurableAiAssistantTypeFullName
        {
            get => this._configurableAiAssistantTypeFullName;
            set
            {
                // The string comparison is by value, so assigning an equal string instance raises
                // no event.
                if (this._configurableAiAssistantTypeFullName != value)
                {
                    this._configurableAiAssistantTypeFullName = value;
                    this.Validate();
                    this.FirePropertyChanged("ConfigurableAiAssistantTypeFullName");
                }
            }
        }

        /// <summary>
        /// <para>The property <see cref="ContextElementStereoTypeName"/>
        /// gets the name of the <see cref="IContextElementStereoType"/>
        /// that is to be used for collecting context about supplied elements.</para>
        ///
        /// <para>The name depends on the types given in property <see cref="ContextEntityOrWrapperTypeFullName"/>
        /// for context elements.</para>
        /// </summary>
        public string ContextElementStereoTypeName
        {
            get => this._contextElementStereoTypeName;
            set
            {
                if (this._contextElementStereoTypeName != value)
                {
                    this._contextElementStereoTypeName = value;
                    this.Validate();
                    this.FirePropertyChanged("ContextElementStereoTypeName");
                }
            }
        }

        /// <summary>
        /// <para>The property <see cref="ContextElementStereoTypeId"/>
        /// gets the id of the <see cref="IContextElementStereoType"/>
        /// that is to be used for collecting context about supplied context elements.</para>
        /// 
        /// <para>The id depends on the property <see cref="ContextElementStereoTypeName"/>.</para>
        /// </summary>
        public EntityId ContextElementStereoTypeId
        {
            get => this._contextElementStereoTypeId;
            set
            {
                // The old id is kept only so it can be compared after the assignment. The new
                // value is always stored and Validate always runs, even when the ids are equal.
                var oldContextElementStereoTypeId = this._contextElementStereoTypeId;
                this._contextElementStereoTypeId = value;
                this.Validate();
                // The change event fires when the id goes from null to non-null, or when the old
                // id differs from the new one with versions ignored. An id that differs only in
                // its version is still stored, but it raises no notification.
                if ((oldContextElementStereoTypeId == null && this._contextElementStereoTypeId != null) ||
                    (oldContextElementStereoTypeId != null && !oldContextElementStereoTypeId.EqualsIgnoreVersion(
                        this._contextElementStereoTypeId)))
                {
                    this.FirePropertyChanged("ContextElementStereoTypeId");
                }
            }
        }

        /// <summary>
        /// <para>The property <see cref="ContextEntityOrWrapperTypeFullName"/>
        /// gets the type of the context entity or wrapper 
        /// for which this <see cref="IAvailableAiAssistant"/> can be used to 
        /// create prompts.</para>
        /// </summary>
        public string ContextEntityOrWrapperTypeFullName
        {
            get => this._contextEntityOrWrapperTypeFullName;
           set
            {
                if (this._contextEntityOrWrapperTypeFullName != value)
                {
                    this._contextEntityOrWrapperTypeFullName = value;
                    this.Validate();
                    this.FirePropertyChanged("ContextEntityOrWrapperTypeFullName");
                }
            }
        }

        /// <summary>
        /// <para>The property <see cref="DisplayName"/>
        /// is the display name of this AI assistant.</para>
        /// </summary>
        public string DisplayName
        {
            get => this._displayName;
            set
            {
                // Unlike the other setters, this one does not call Validate. It only raises the
                // change event, and only when the value differs.
                if (this._displayName == value)
                {
                    return;
                }

                this._displayName = value;
                this.FirePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// <para>The property <see cref="InstructionIsEditable"/> 
        /// indicates if property <see cref="IConfigurableAiAssistant.Instruction"/>
        /// is editable in the instance of <see cref="IConfigurableAiAssistant"/>.</para>
        /// </summary>
        public bool InstructionIsEditable
        {
            get => this._instructionIsEditable;
            set
            {
                if (this._instructionIsEditable != value)
                {
                    this._instructionIsEditable = value;
                    this.Validate();
                    this.FirePropertyChanged("InstructionIsEditable");
                }
            }
        }

        /// <summary>
        /// <para>The property <see cref="SupportsRelationships"/> indicates if the target element stereotype used with
        /// this <see cref="IAvailableAiAssistant"/> supports relationships.</para>
        /// </summary>
        public bool SupportsRelationships
        {
            get => this._supportsRelationships;
            set
            {
                if (this._supportsRelationships != value)
                {
                    this._supportsRelationships = value;
                    this.Validate();
                    this.FirePropertyChanged("SupportsRelationships");
                }
            }
        }

        /// <summary>
        /// The hierarchical super stereo type id of the <see cref="TargetElementStereoTypeId"/>.
        /// </summary>
        public string TargetElementHierarchicalSuperStereoTypeId
        {
            // This is a plain string id. Its setter compares by string value, not with
            // EqualsIgnoreVersion.
            get => this._targetElementHierarchicalSuperStereoTypeId;
            set
            {
                if (this._targetElementHierarchicalSuperStereoTypeId != value)
                {
                    this._targetElementHierarchicalSuperStereoTypeId = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetElementHierarchicalSuperStereoTypeId");
                }
            }
        }

        /// <summary>
        /// <para>The property <see cref="TargetElementStereoTypeHierarchy"/> describes the stereotype hierarchy
        /// of the target element.</para>
        /// </summary>
        public string TargetElementStereoTypeHierarchy
        {
            // The hierarchy is kept as an opaque string that comes from the server. This class
            // never parses it.
            get => this._targetElementStereoTypeHierarchy;
            set
            {
                if (this._targetElementStereoTypeHierarchy != value)
                {
                    this._targetElementStereoTypeHierarchy = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetElementStereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// <para>The property <see cref="TargetElementStereoTypeName"/>
        /// gets the name of the <see cref="ITargetElementStereoType"/>
        /// that is to be used for collecting context about target elements.
        /// </para>
        /// </summary>
        public string TargetElementStereoTypeName
        {
            get => this._targetElementStereoTypeName;
            set
            {
                if (this._targetElementStereoTypeName != value)
                {
                    this._targetElementStereoTypeName = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetElementStereoTypeName");
                }
            }
        }

        /// <summary>
        /// <para>The property <see cref="TargetElementStereoTypeId"/>
        /// gets the id of the <see cref="ITargetElementStereoType"/>
        /// that is to be used for collecting context about target elements.</para>
        /// </summary>
        public EntityId TargetElementStereoTypeId
        {
            get => this._targetElementStereoTypeId;
            set
            {
                // The old id is kept only for the comparison below. The new value is always stored
                // and validated, whatever the comparison finds.
                var oldTargetElementStereoTypeId = this._targetElementStereoTypeId;
                this._targetElementStereoTypeId = value;
                this.Validate();
                // This follows the same rule as ContextElementStereoTypeId. A new id is announced
                // only if it is not the same entity as before, with the version ignored, so a
                // version bump alone notifies no one.
                if ((oldTargetElementStereoTypeId == null && this._targetElementStereoTypeId != null) ||
                    (oldTargetElementStereoTypeId != null &&
                     !oldTargetElementStereoTypeId.EqualsIgnoreVersion(this._targetElementStereoTypeId)))
                {
                    this.FirePropertyChanged("TargetElementStereoTypeId");
                }
            }
        }

        /// <summary>
        /// <para>The property <see cref="TargetEntityOrWrapperTypeFullName"/>
        /// gets the type of the target entity or wrapper for which this <see cref="IAvailableAiAssistant"/> 
        /// can be used.</para>
        /// </summary>
        public string TargetEntityOrWrapperTypeFullName
        {
            get => this._targetEntityOrWrapperTypeFullName;
            set
            {
                if (this._targetEntityOrWrapperTypeFullName != value)
                {
                    this._targetEntityOrWrapperTypeFullName = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetEntityOrWrapperTypeFullName");
                }
            }
        }

        /// <inheritdoc />
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // This property name must match the one the framework uses when it builds
                // children, or the items fall through to the base class.
                case "AvailableRelationshipTypes":
                    // The cast assumes the framework only supplies relationship type view models
                    // under this property name.
                    this._availableRelationshipTypes.Add((AvailableAiAssistantRelationshipTypeViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent is set for every child, including those passed to the base
            // implementation, so each child can always reach this assistant.
            childViewModel.SetParentViewModel(this);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the framework passes view data of another type. The ViewModel
            // attribute ties this class to AvailableAiAssistantViewData.
            var availableAiAssistantViewData = (AvailableAiAssistantViewData)viewData;

            // Each assignment goes through its property setter. Every changed value therefore runs
            // Validate and raises its own change event while the data is copied.
            this.ConfigurableAiAssistantTypeFullName = availableAiAssistantViewData.ConfigurableAiAssistantTypeFullName;
            this.ContextEntityOrWrapperTypeFullName = availableAiAssistantViewData.ContextEntityOrWrapperTypeFullName;
            this.ContextElementStereoTypeId = availableAiAssistantViewData.ContextElementStereoTypeId;
            this.ContextElementStereoTypeName = availableAiAssistantViewData.ContextElementStereoTypeName;
            this.TargetEntityOrWrapperTypeFullName = availableAiAssistantViewData.TargetEntityOrWrapperTypeFullName;
            this.TargetElementStereoTypeId = availableAiAssistantViewData.TargetElementStereoTypeId;
            this.TargetElementStereoTypeName = availableAiAssistantViewData.TargetElementStereoTypeName;
            this.TargetElementStereoTypeHierarchy = availableAiAssistantViewData.TargetElementStereoTypeHierarchy;
            // The flags are copied in the same order as in CopyToViewData, so the two methods stay
            // easy to compare field by field.
            this.SupportsRelationships = availableAiAssistantViewData.SupportsRelationships;
            this.InstructionIsEditable = availableAiAssistantViewData.InstructionIsEditable;
            this.ChainOfThoughtIsEditable = availableAiAssistantViewData.ChainOfThoughtIsEditable;
            this.BaseInstructionIsOverwritten = availableAiAssistantViewData.BaseInstructionIsOverwritten;
            this.BaseChainOfThoughtIsOverwritten = availableAiAssistantViewData.BaseChainOfThoughtIsOverwritten;
            this.TargetElementHierarchicalSuperStereoTypeId = availableAiAssistantViewData.TargetElementHierarchicalSuperStereoTypeId;
            this.IsContextElementDescriptionPropertySelectable = availableAiAssistantViewData.IsContextElementDescriptionPropertySelectable;
            this.IsTargetElementDescriptionPropertySelectable = availableAiAssistantViewData.IsTargetElementDescriptionPropertySelectable;
            this.IsResponseSchemaSelectable = availableAiAssistantViewData.IsResponseSchemaSelectable;
            
            // Passing this view model lets the collection attach the copied relationship type
            // items to this assistant as their parent.
            this._availableRelationshipTypes.CopyFromViewDataCollection(this,
                availableAiAssistantViewData.AvailableRelationshipTypes);

            // This must run after ConfigurableAiAssistantTypeFullName has been copied, because the
            // display name is derived from it. The display name is never copied from the view
            // data; it is always recomputed here.
            this.SetDisplayName();
        }

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            // The same cast rule applies here. DisplayName is not written back because it is
            // derived on the client.
            var availableAiAssistantViewData = (AvailableAiAssistantViewData)viewData;

            availableAiAssistantViewData.ConfigurableAiAssistantTypeFullName = this.ConfigurableAiAssistantTypeFullName;
            availableAiAssistantViewData.ContextEntityOrWrapperTypeFullName = this.ContextEntityOrWrapperTypeFullName;
            availableAiAssistantViewData.ContextElementStereoTypeId = this.ContextElementStereoTypeId;
            availableAiAssistantViewData.ContextElementStereoTypeName = this.ContextElementStereoTypeName;
            availableAiAssistantViewData.TargetEntityOrWrapperTypeFullName = this.TargetEntityOrWrapperTypeFullName;
            availableAiAssistantViewData.TargetElementStereoTypeId = this.TargetElementStereoTypeId;
            availableAiAssistantViewData.TargetElementStereoTypeName = this.TargetElementStereoTypeName;
            availableAiAssistantViewData.TargetElementStereoTypeHierarchy = this.TargetElementStereoTypeHierarchy;
            availableAiAssistantViewData.SupportsRelationships = this.SupportsRelationships;
            availableAiAssistantViewData.InstructionIsEditable = this.InstructionIsEditable;
            availableAiAssistantViewData.ChainOfThoughtIsEditable = this.ChainOfThoughtIsEditable;
            availableAiAssistantViewData.BaseInstructionIsOverwritten = this.BaseInstructionIsOverwritten;
            availableAiAssistantViewData.BaseChainOfThoughtIsOverwritten = this.BaseChainOfThoughtIsOverwritten;
            availableAiAssistantViewData.TargetElementHierarchicalSuperStereoTypeId = this.TargetElementHierarchicalSuperStereoTypeId;
            availableAiAssistantViewData.IsContextElementDescriptionPropertySelectable = this.IsContextElementDescriptionPropertySelectable;
            availableAiAssistantViewData.IsTargetElementDescriptionPropertySelectable = this.IsTargetElementDescriptionPropertySelectable;
            availableAiAssistantViewData.IsResponseSchemaSelectable = this.IsResponseSchemaSelectable;

            // The relationship types are sent back as a fresh view data collection built from the
            // current child view models, so items added or removed on the client are included.
            availableAiAssistantViewData.AvailableRelationshipTypes =
                this._availableRelationshipTypes.GetViewDataCollection<AvailableAiAssistantRelationshipTypeViewData>();
        }

        /// <summary>
        /// <para>Creates a new item in property <see cref="AvailableRelationshipTypes"/> 
        /// of this <see cref="AvailableAiAssistantViewModel"/>.</para>
        /// </summary>
        /// <param name="localInitialization"> 
        /// Is true if the created item is to be initialized locally; false if it is to be
        /// initialized at the application server.
        /// </param>
        /// <returns>The newly created item.</returns>
        public AvailableAiAssistantRelationshipTypeViewModel CreateItemInAvailableRelationshipTypes(
            bool localInitialization)
        {
            AvailableAiAssistantRelationshipTypeViewModel item;
            // With local initialization, the item is set up on the client and bound to this
            // assistant's entity id. Otherwise the application server initializes it.
            if (localInitialization)
            {
                item = new AvailableAiAssistantRelationshipTypeViewModel();
                // EntityId may still be null for an assistant that has not been saved yet. The
                // item then gets a null owner id.
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<AvailableAiAssistantRelationshipTypeViewModel>(this);
            }

            // The item is added with this assistant as parent in both branches, so callers always
            // get an item that is already attached.
            this._availableRelationshipTypes.Add(this, item);
            return item;
        }

        /// <inheritdoc />
        protected override List<ViewModel> GetChildren()
        {
            // Relationship type items are added to the base children so that operations which walk
            // the child tree also cover them.
            var children = base.GetChildren();
            children.AddRange(this._availableRelationshipTypes.Cast<ViewModel>());

            return children;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only ids that are not null are yielded, so an assistant that is not yet saved
            // observes only its stereotypes.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            // The stereotype ids are observed as well, so changes to those stereotype entities can
            // reach this assistant, not only changes to the assistant itself.
            if (this.ContextElementStereoTypeId != null)
            {
                yield return ContextElementStereoTypeId;
            }

            if (this.TargetElementStereoTypeId != null)
            {
                yield return TargetElementStereoTypeId;
            }
        }

        /// <summary>
        /// <para>Removes a specified item from property <see cref="AvailableRelationshipTypes"/> 
        /// of this <see cref="AvailableAiAssistantViewModel"/>.</para>
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public void RemoveItemFromAvailableRelationshipTypes(
            AvailableAiAssistantRelationshipTypeViewModel item)
        {
            // Items must be removed through this method because the public collection is
            // read-only.
            this._availableRelationshipTypes.Remove(item);
        }
        
        /// <summary>
        /// Sets the displayname of the AvailableAiAssistant for the clients. The logic behind this is, if
        /// there is a proper localization for the ConfigurableAiAssistantTypeFullName, then it will be returned.
        /// Otherwise the ConfigurableAiAssistantType FullName will be split up at the dots and the last part of the
        /// split String Array will be returned.
        /// </summary>
        private void SetDisplayName()
        {
            // The localization service is asked with the full type name as key. A result starting
            // with "@" is taken to mean no localized text exists for that key, and only then is
            // the name shortened.
            string displayName = LocalizationService.Localize(this.ConfigurableAiAssistantTypeFullName);

            if (!displayName.StartsWith("@"))
            {
                this.DisplayName = displayName;
            }
            else
            {
                // This is the fallback when no localization exists. The short name is whatever
                // follows the last dot. For example, "A.B.SummaryAssistant" gives
                // "SummaryAssistant", and a name without dots is used unchanged.
                var splitAtDots = this.ConfigurableAiAssistantTypeFullName.Split('.');
                this.DisplayName = splitAtDots[splitAtDots.Length-1];
            }
        }

        // overrides

        /// <inheritdoc />
        protected override void Validate()
        {
            // Every check below currently records a null error, so running Validate clears any
            // error previously set for these properties.
            this.ValidateConfigurableAiAssistantTypeFullName();
            // DisplayName is validated here, but its setter does not call Validate, so changing it
            // alone does not refresh validation.
            this.ValidateDisplayName();
            this.ValidateContextEntityOrWrapperTypeFullName();
            this.ValidateContextElementStereoTypeId();
            this.ValidateContextElementStereoTypeName();
            this.ValidateTargetEntityOrWrapperTypeFullName();
            this.ValidateTargetElementStereoTypeId();
            this.ValidateTargetElementStereoTypeName();
            this.ValidateTargetElementStereoTypeHierarchy();
            this.ValidateSupportsRelationships();
            this.ValidateAvailableRelationshipTypes();
            this.ValidateInstructionIsEditable();
            this.ValidateChainOfThoughtIsEditable();
            this.ValidateBaseInstructionIsOverwritten();
            this.ValidateBaseChainOfThoughtIsOverwritten();
            this.ValidateTargetElementHierarchicalSuperStereoTypeId();
            this.ValidateIsContextElementDescriptionPropertySelectable();
            this.ValidateIsTargetElementDescriptionPropertySelectable();
            this.ValidateIsResponseSchemaSelectable();
        }

        private void ValidateChainOfThoughtIsEditable()
        {
            string validationError = null;
            // The error is always null here, which clears any earlier error for this property.
            this.SetValidationError("ChainOfThoughtIsEditable", validationError);
        }

        private void ValidateBaseChainOfThoughtIsOverwritten()
        {
            string validationError = null;
            this.SetValidationError("BaseChainOfThoughtIsOverwritten", validationError);
        }
        
        private void ValidateBaseInstructionIsOverwritten()
        {
            string validationError = null;
            this.SetValidationError("BaseInstructionIsOverwritten", validationError);
        }

        private void ValidateConfigurableAiAssistantTypeFullName()
        {
            string validationError = null;
            // No rule applies to the type full name yet, so any value, including null, passes.
            this.SetValidationError("ConfigurableAiAssistantTypeFullName", validationError);
        }

        private void ValidateContextEntityOrWrapperTypeFullName()
        {
            string validationError = null;
            this.SetValidationError("ContextEntityOrWrapperTypeFullName", validationError);
        }

        private void ValidateContextElementStereoTypeId()
        {
            string validationError = null;
            // A null id passes validation. Null ids are only skipped when the observed ids are
            // collected.
            this.SetValidationError("ContextElementStereoTypeId", validationError);
        }

        private void ValidateContextElementStereoTypeName()
        {
            string validationError = null;
            this.SetValidationError("ContextElementStereoTypeName", validationError);
        }
        
        private void ValidateDisplayName()
        {
            string validationError = null;
            this.SetValidationError("DisplayName", validationError);
        }

        private void ValidateInstructionIsEditable()
        {
            string validationError = null;
            this.SetValidationError("InstructionIsEditable", validationError);
        }

        private void ValidateTargetEntityOrWrapperTypeFullName()
        {
            string validationError = null;
            this.SetValidationError("TargetEntityOrWrapperTypeFullName", validationError);
        }

        private void ValidateTargetElementStereoTypeId()
        {
            string validationError = null;
            // A null target stereotype id passes as well and is left out of the observed ids.
            this.SetValidationError("TargetElementStereoTypeId", validationError);
        }

        private void ValidateSupportsRelationships()
        {
            string validationError = null;
            // This flag is not checked against the relationship type collection.
            this.SetValidationError("SupportsRelationships", validationError);
        }

        private void ValidateTargetElementHierarchicalSuperStereoTypeId()
        {
            string validationError = null;
            // The super stereotype id is kept as a plain string, not as an EntityId, so it is
            // compared by ordinary string equality and is not observed.
            this.SetValidationError("TargetElementHierarchicalSuperStereoTypeId", validationError);
        }

        private void ValidateTargetElementStereoTypeName()
        {
            string validationError = null;
            this.SetValidationError("TargetElementStereoTypeName", validationError);
        }

        private void ValidateTargetElementStereoTypeHierarchy()
        {
            string validationError = null;
            this.SetValidationError("TargetElementStereoTypeHierarchy", validationError);
        }

        private void ValidateAvailableRelationshipTypes()
        {
            string validationError = null;
            // No rule is applied to the relationship types. An empty collection is valid even when
            // SupportsRelationships is true.
            this.SetValidationError("AvailableRelationshipTypes", validationError);
        }

        /// <summary>
        /// <para>The property <see cref="IsContextElementDescriptionPropertySelectable"/> 
        /// indicates if the Context Informations of the <see cref="IConfigurableAiAssistant"/>
        /// are to have a description property selected.</para>
        /// </summary>
        public bool IsContextElementDescriptionPropertySelectable
        {
            get => this._isContextElementDescriptionPropertySelectable;
            set
            {
                // This follows the same pattern as the other flags: the value is validated before
                // notification, and only on a real change.
                if (this._isContextElementDescriptionPropertySelectable != value)
                {
                    this._isContextElementDescriptionPropertySelectable = value;
                    this.Validate();
                    this.FirePropertyChanged("IsContextElementDescriptionPropertySelectable");
                }
            }
        }
        
        /// <summary>
        /// <para>The property <see cref="IsTargetElementDescriptionPropertySelectable"/> 
        /// indicates if the target elements of the <see cref="IConfigurableAiAssistant"/>
        /// are to have a description property selected.</para>
        /// </summary>
        public bool IsTargetElementDescriptionPropertySelectable
        {
            get => this._isTargetElementDescriptionPropertySelectable;
            set
            {
                if (this._isTargetElementDescriptionPropertySelectable != value)
                {
                    this._isTargetElementDescriptionPropertySelectable = value;
                    this.Validate();
                    this.FirePropertyChanged("IsTargetElementDescriptionPropertySelectable");
                }
            }
        }
        
        private void ValidateIsContextElementDescriptionPropertySelectable()
        {
            string validationError = null;
            this.SetValidationError("IsContextElementDescriptionPropertySelectable", validationError);
        }

        private void ValidateIsTargetElementDescriptionPropertySelectable()
        {
            string validationError = null;
            this.SetValidationError("IsTargetElementDescriptionPropertySelectable", validationError);
        }
        
        /// <summary>
        /// <para>Gets or sets whether the response schema is selectable.</para>
        /// </summary>
        public bool IsResponseSchemaSelectable
        {
            get => this._isResponseSchemaSelectable;
            set
            {
                // Only a real change triggers Validate and the change event.
                if (this._isResponseSchemaSelectable != value)
                {
                    this._isResponseSchemaSelectable = value;
                    this.Validate();
                    this.FirePropertyChanged("IsResponseSchemaSelectable");
                }
            }
        }
        
        private void ValidateIsResponseSchemaSelectable()
        {
            string validationError = null;
            // The error is always null, so this flag cannot hold the view model in an invalid
            // state.
            this.SetValidationError("IsResponseSchemaSelectable", validationError);
        }
    }
}
