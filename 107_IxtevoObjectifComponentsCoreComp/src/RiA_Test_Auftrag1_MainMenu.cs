/*
 * Defines the client view models that mirror server view data for named entity contexts, extension
 * context types, query forms and context menu configuration trees. Each class fills itself in
 * CopyFromViewData, which goes through the property setters, so a notification is raised only for
 * a value that actually changed. The editable classes rerun Validate on each edit and push a
 * subset of their values back in CopyToViewData. Classes that own collections keep a private
 * ViewModelCollection behind a ReadOnlyObservableCollection, so items enter only through
 * CreateItemIn…, AddChild or the view data copy. The group view model nests recursively, derives a
 * localized display name from its Name and pushes a non-null three-state mark down to all its
 * descendants.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Display-only view model for a named entity context and its stereo type. All setters are
    /// internal, so code outside this assembly sees these values change only through
    /// CopyFromViewData.
    /// </summary>
    [ViewModel(typeof(EntityContextWithNameViewData))]
    public class EntityContextWithNameViewModel : ViewModel 
    {
        string _name;

        /// <summary>
        /// Gets the value of attribute 'Name'.
        /// </summary>
        public string Name
        {
            get { return this._name; }
            
            internal set
            {
                // Strings compare by value here, so assigning an equal string, or null over null,
                // raises no notification.
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
            
        }

        public EntityContextWithNameViewModel()
            : base()
        {
        }
                
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is not the type named in the
            // ViewModel attribute. Each of the three assignments below raises its own notification
            // when its value differs.
            var localViewData = (EntityContextWithNameViewData)viewData;
            this.Name = localViewData.Name;
            this.StereoTypeName = localViewData.StereoTypeName;
            this.StereoTypeId = localViewData.StereoTypeId;
        }
        
        /// <summary>
        /// Because this is an iterator, the ids are read when the caller enumerates, not when the
        /// method is called. It yields zero, one or two ids and skips null ones.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }
        string _stereoTypeName;

        /// <summary>
        /// Gets the value of attribute 'StereoTypeName'.
        /// </summary>
        public string StereoTypeName
        {
            get { return this._stereoTypeName; }
            
            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
            
        }
        EntityId _stereoTypeId;

        /// <summary>
        /// Gets the value of attribute 'StereoTypeId'.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return this._stereoTypeId; }
            
            internal set
            {
                // The field is stored before the comparison, so it always holds the new id, even
                // when no notification follows.
                var old = this._stereoTypeId;
                this._stereoTypeId = value;

                // A notification is raised for null to non-null, or when the old id is not the
                // same entity. For example, the same entity moving from version 3 to version 4
                // passes EqualsIgnoreVersion, so the new id is stored silently. Null to null
                // raises nothing.
                if ((old == null && this._stereoTypeId != null)
                    || (old != null && !old.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
            
        }
    }
}

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Editable view model for an extension context type. Its public setters rerun the full
    /// Validate after each change.
    /// </summary>
    [ViewModel(typeof(ExtensionContextTypeViewData))]
    public class ExtensionContextTypeViewModel : ValidatingViewModel, Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces.IConfigurableCommandsPaneCommandFunctionView
    {
        string _contextStereoTypeHierarchy;

        /// <summary>
        /// Gets or sets the value of attribute 'ContextStereoTypeHierarchy'.
        /// </summary>
        public string ContextStereoTypeHierarchy
        {
            get { return this._contextStereoTypeHierarchy; }
            
            set
            {
                // Unchanged strings return early, so neither validation nor a notification runs
                // for them.
                if (this._contextStereoTypeHierarchy != value)
                {
                    var oldValue = this._contextStereoTypeHierarchy;
                    this._contextStereoTypeHierarchy = value;
                    // Validate runs after the new value is stored and before the notification, so
                    // listeners react to the field with its new value in place.
                    this.Validate();
                    this.FirePropertyChanged("ContextStereoTypeHierarchy");
                }
            }
        }
        EntityId _contextStereoTypeId;

        /// <summary>
        /// Gets or sets the value of attribute 'ContextStereoTypeId'.
        /// </summary>
        public EntityId ContextStereoTypeId
        {
            get { return this._contextStereoTypeId; }
            
            set
            {
                var old = this._contextStereoTypeId;
                this._contextStereoTypeId = value;
                // Unlike the string setters, this setter runs Validate on every assignment, even
                // when the id is unchanged. Only the notification is guarded by the comparison
                // below.
                this.Validate();

                if ((old == null && this._contextStereoTypeId != null)
                    || (old != null && !old.EqualsIgnoreVersion(this._contextStereoTypeId)))
                {
                    this.FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }
        string _contextStereoTypeName;

        /// <summary>
        /// Gets the value of attribute 'ContextStereoTypeName'.
        /// </summary>
        public string ContextStereoTypeName
        {
            get { return this._contextStereoTypeName; }
            
            // This setter is internal and does not call Validate. The value is only filled from
            // view data and is never written back in CopyToViewData.
            internal set
            {
                if (this._contextStereoTypeName != value)
                {
                    this._contextStereoTypeName = value;
                    this.FirePropertyChanged("ContextStereoTypeName");
                }
            }
        }
        string _entityOrWrapperType;

        /// <summary>
        /// Gets or sets the value of attribute 'EntityOrWrapperType'.
        /// </summary>
        public string EntityOrWrapperType
        {
            get { return this._entityOrWrapperType; }
            
            set
            {
                if (this._entityOrWrapperType != value)
                {
                    var oldValue = this._entityOrWrapperType;
                    this._entityOrWrapperType = value;
                    this.Validate();
                    this.FirePropertyChanged("EntityOrWrapperType");
                }
            }
        }
        string _name;

        /// <summary>
        /// Gets or sets the value of attribute 'Name'.
        /// </summary>
        public string Name
        {
            get { return this._name; }
            
            set
            {
                if (this._name != value)
                {
                    var oldValue = this._name;
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }
        public ExtensionContextTypeViewModel()
            : base()
        {
        }
                
        /// <summary>
        /// Only EntityOrWrapperType, Name and ContextStereoTypeId go back to the view data.
        /// ContextStereoTypeName and ContextStereoTypeHierarchy flow one way, so edits to the
        /// hierarchy through its public setter are not sent back.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ExtensionContextTypeViewData localViewData = (ExtensionContextTypeViewData)viewData;
            localViewData.EntityOrWrapperType = this.EntityOrWrapperType;
            localViewData.Name = this.Name;
            localViewData.ContextStereoTypeId = this.ContextStereoTypeId;
        }

        /// <summary>
        /// Every assignment goes through a setter. Four of these setters call Validate, so a single
        /// copy can run the full validation up to four times, each time on a partly updated state.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (ExtensionContextTypeViewData)viewData;
            this.EntityOrWrapperType = localViewData.EntityOrWrapperType;
            this.Name = localViewData.Name;
            this.ContextStereoTypeName = localViewData.ContextStereoTypeName;
            this.ContextStereoTypeId = localViewData.ContextStereoTypeId;
            this.ContextStereoTypeHierarchy = localViewData.ContextStereoTypeHierarchy;
        }
        
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.ContextStereoTypeId != null)
            {
                yield return this.ContextStereoTypeId;
            }
        }

        /// <summary>
        /// The five checks run in a fixed order, one for each attribute, including
        /// ContextStereoTypeName, whose setter never triggers validation.
        /// </summary>
        protected override void Validate()
        {
            ValidateEntityOrWrapperType();
            ValidateName();
            ValidateContextStereoTypeName();
            ValidateContextStereoTypeId();
            ValidateContextStereoTypeHierarchy();
        }

        
        /// <summary>
        /// Each check below passes its attribute name and a null error to SetValidationError, so
        /// none of these checks produces an error text.
        /// </summary>
        void ValidateContextStereoTypeHierarchy()
        {
            string error = null;
            this.SetValidationError("ContextStereoTypeHierarchy", error);
        }
        void ValidateContextStereoTypeId()
        {
            string error = null;
            this.SetValidationError("ContextStereoTypeId", error);
        }
        void ValidateContextStereoTypeName()
        {
            string error = null;
            this.SetValidationError("ContextStereoTypeName", error);
        }
        void ValidateEntityOrWrapperType()
        {
            string error = null;
            this.SetValidationError("EntityOrWrapperType", error);
        }
        void ValidateName()
        {
            string error = null;
            this.SetValidationError("Name", error);
        }
    }
}

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Read-only container view model that holds a list of named entity contexts filled from view
    /// data.
    /// </summary>
    [ViewModel(typeof(EntityContextCollectionViewData))]
    public class EntityContextCollectionViewModel : ViewModel 
    {
        /// <summary>
        /// Private, mutable backing list. Outside code reads it through EntityContexts and changes
        /// it only through the methods of this class.
        /// </summary>
        readonly ViewModelCollection<EntityContextWithNameViewModel> _entityContexts = new ViewModelCollection<EntityContextWithNameViewModel>();

        /// <summary>
        /// Gets the value of ViewModelCollection 'EntityContexts'.
        /// </summary>
        
        public ReadOnlyObservableCollection<EntityContextWithNameViewModel> EntityContexts { get; private set; }
    
        /// <summary>
        /// With localInitialization, the item is built here and initialised by InitNew with this
        /// container's EntityId and this container as parent. Otherwise ViewModelService creates it
        /// for this parent. In both cases the item is appended and returned.
        /// </summary>
        public EntityContextWithNameViewModel CreateItemInEntityContexts(bool localInitialization)
        {
            EntityContextWithNameViewModel item;
            if (localInitialization)
            {
                item = new EntityContextWithNameViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<EntityContextWithNameViewModel>(this);
            }
            // This is the two-argument Add overload, which also passes this container as the
            // owner. AddChild uses the one-argument overload.
            _entityContexts.Add(this, item);
            return item;
        }
    
        /// <summary>
        /// Removes the item from the backing list only. Nothing here resets the item's parent.
        /// </summary>
        public void RemoveItemFromEntityContexts(EntityContextWithNameViewModel item)
        {
            _entityContexts.Remove(item);
        }
    
        public EntityContextCollectionViewModel()
            : base()
        {
            // The wrapper is built once over the same backing list and its setter is private, so
            // it always reflects later additions and removals.
            this.EntityContexts = new ReadOnlyObservableCollection<EntityContextWithNameViewModel>(this._entityContexts);
        }
        /// <summary>
        /// The base children come first, then the entity contexts in list order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_entityContexts.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Child view models arrive with the name of the collection property they belong to. Any
        /// name other than EntityContexts is handed to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "EntityContexts":
                    this._entityContexts.Add((EntityContextWithNameViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent is set after the switch, so it is set even for children that the base
            // class handled.
            childViewModel.SetParentViewModel(this);
        }
                
        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (EntityContextCollectionViewData)viewData;
            // The item list is rebuilt from the view data collection, with this container passed
            // as the parent for the items it creates.
            this._entityContexts.CopyFromViewDataCollection(this, localViewData.EntityContexts);
        }
                        
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Editable view model for a query form. Only ContextStereoTypeId is edited and written back,
    /// while Tag comes from view data.
    /// </summary>
    [ViewModel(typeof(QueryFormViewData))]
    public class QueryFormViewModel : ValidatingViewModel 
    {
        EntityId _contextStereoTypeId;

        /// <summary>
        /// Gets or sets the value of attribute 'ContextStereoTypeId'.
        /// </summary>
        public EntityId ContextStereoTypeId
        {
            get { return this._contextStereoTypeId; }
            
            // The id is stored and validated on every assignment. A notification follows only
            // under the same null or entity comparison used by the other id setters.
            set
            {
                var old = this._contextStereoTypeId;
                this._contextStereoTypeId = value;
                this.Validate();

                if ((old == null && this._contextStereoTypeId != null)
                    || (old != null && !old.EqualsIgnoreVersion(this._contextStereoTypeId)))
                {
                    this.FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }
        string _tag;

        /// <summary>
        /// Gets the value of attribute 'Tag'.
        /// </summary>
        public string Tag
        {
            get { return this._tag; }
            
            // Tag has an internal setter that skips validation, although Validate still includes
            // ValidateTag.
            internal set
            {
                if (this._tag != value)
                {
                    this._tag = value;
                    this.FirePropertyChanged("Tag");
                }
            }
            
        }

        public QueryFormViewModel()
            : base()
        {
        }
                
        /// <summary>
        /// The id is assigned first, so the Validate call it triggers runs while Tag still holds
        /// its previous value.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (QueryFormViewData)viewData;
            this.ContextStereoTypeId = localViewData.ContextStereoTypeId;
            this.Tag = localViewData.Tag;
        }
        
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.ContextStereoTypeId != null)
            {
                yield return this.ContextStereoTypeId;
            }
        }

        /// <summary>
        /// Both checks pass a null error for their attribute name.
        /// </summary>
        protected override void Validate()
        {
            ValidateContextStereoTypeId();
            ValidateTag();
        }

        
        void ValidateContextStereoTypeId()
        {
            string error = null;
            this.SetValidationError("ContextStereoTypeId", error);
        }
        void ValidateTag()
        {
            string error = null;
            this.SetValidationError("Tag", error);
        }
        /// <summary>
        /// Only ContextStereoTypeId is copied back, and Tag is left unchanged in the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            QueryFormViewData localViewData = (QueryFormViewData)viewData;
            localViewData.ContextStereoTypeId = this.ContextStereoTypeId;
        }
        
    }
}

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for one command entry in a context menu configuration. It carries a name, the
    /// full name of the command type and a localized display name derived from the name.
    /// </summary>
    [ViewModel(typeof(ContextMenuConfigurationCommandViewData))]
    public class ContextMenuConfigurationCommandViewModel : ViewModel 
    {
        string _name;

        /// <summary>
        /// Gets the value of attribute 'Name'.
        /// </summary>
        public string Name
        {
            get { return this._name; }
            
            internal set
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
            
        }
        /// <summary>
        /// Name has an internal setter, so this is the public way to rename the command. It also
        /// recomputes LocalizedDisplayName. Assigning Name alone leaves the display name stale.
        /// </summary>
        public void SetName(string name)
        {
            Name = name;
            SetLocalizedDisplayName();

        }
        string _commandTypeFullName;

        /// <summary>
        /// Gets the value of attribute 'CommandTypeFullName'.
        /// </summary>
        public string CommandTypeFullName
        {
            get { return this._commandTypeFullName; }
            
            internal set
            {
                if (this._commandTypeFullName != value)
                {
                    this._commandTypeFullName = value;
                    this.FirePropertyChanged("CommandTypeFullName");
                }
            }
            
        }

        public ContextMenuConfigurationCommandViewModel()
            : base()
        {
        }
                
        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (ContextMenuConfigurationCommandViewData)viewData;
            this.Name = localViewData.Name;
            this.CommandTypeFullName = localViewData.CommandTypeFullName;
            // This runs after Name is assigned, because the lookup reads the new Name.
            SetLocalizedDisplayName();
        }
        
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
        string _localizedDisplayName;

        /// <summary>
        /// Gets or sets the value of attribute 'LocalizedDisplayName'.
        /// </summary>
        public string LocalizedDisplayName
        {
            get { return this._localizedDisplayName; }
            
            // The setter is public, so the display name can be overridden directly. The next
            // SetName or view data copy overwrites that value again.
            set
            {
                if (this._localizedDisplayName != value)
                {
                    var oldValue = this._localizedDisplayName;
                    this._localizedDisplayName = value;
                    this.FirePropertyChanged("LocalizedDisplayName");
                }
            }
        }
        /// <summary>
        /// An empty or whitespace Name gives an empty display name, and no lookup is made.
        /// </summary>
        private void SetLocalizedDisplayName()
        {
            if (string.IsNullOrWhiteSpace(this.Name))
            {
                LocalizedDisplayName = string.Empty;
            }
            else
            {
                // Two lookups run. For Name "Copy", the first asks for
                // "Copy#DevianceContextLocalization" with null as its second argument. Only if
                // that result is null does a second lookup run for "Copy", with "Copy" as its
                // second argument.
                LocalizedDisplayName = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.LocalizationExtension.GetLocalizedString($"{this.Name}#DevianceContextLocalization", null)
                                       ?? Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.LocalizationExtension.GetLocalizedString(this.Name, this.Name);
            }            
        }
    }
}

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for a context menu group. A group holds nested groups, plain, dynamic and
    /// user-defined commands, and a display name localized from its Name.
    /// </summary>
    [ViewModel(typeof(ContextMenuConfigurationGroupViewData))]
    public class ContextMenuConfigurationGroupViewModel : ViewModel 
    {
        string _name;

        /// <summary>
        /// Gets the value of attribute 'Name'.
        /// </summary>
        public string Name
        {
            get { return this._name; }
            
            internal set
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
            
        }
        public void SetName(string name)
        {
            Name = name;
            SetLocalizedDisplayName();
        }
        /// <summary>
        /// Key is filled only from view data, and it plays no part in localization.
        /// </summary>
        string _key;

        /// <summary>
        /// Gets the value of attribute 'Key'.
        /// </summary>
        public string Key
        {
            get { return this._key; }
            
            internal set
            {
                if (this._key != value)
                {
                    this._key = value;
                    this.FirePropertyChanged("Key");
                }
            }
            
        }
        /// <summary>
        /// Nested groups are of this same type, so the configuration forms a tree of any depth.
        /// </summary>
        readonly ViewModelCollection<ContextMenuConfigurationGroupViewModel> _childContextMenuGroups = new ViewModelCollection<ContextMenuConfigurationGroupViewModel>();

        /// <summary>
        /// Gets the value of ViewModelCollection 'ChildContextMenuGroups'.
        /// </summary>
        
        public ReadOnlyObservableCollection<ContextMenuConfigurationGroupViewModel> ChildContextMenuGroups { get; private set; }
    
        /// <summary>
        /// The pattern matches the other CreateItemIn methods. With local initialization, the new
        /// child group shares this group's EntityId and has this group as parent.
        /// </summary>
        public ContextMenuConfigurationGroupViewModel CreateItemInChildContextMenuGroups(bool localInitialization)
        {
            ContextMenuConfigurationGroupViewModel item;
            if (localInitialization)
            {
                item = new ContextMenuConfigurationGroupViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ContextMenuConfigurationGroupViewModel>(this);
            }
            _childContextMenuGroups.Add(this, item);
            return item;
        }
    
        public void RemoveItemFromChildContextMenuGroups(ContextMenuConfigurationGroupViewModel item)
        {
            _childContextMenuGroups.Remove(item);
        }
        readonly ViewModelCollection<ContextMenuConfigurationCommandViewModel> _contextMenuCommands = new ViewModelCollection<ContextMenuConfigurationCommandViewModel>();

        /// <summary>
        /// Gets the value of ViewModelCollection 'ContextMenuCommands'.
        /// </summary>
        
        public ReadOnlyObservableCollection<ContextMenuConfigurationCommandViewModel> ContextMenuCommands { get; private set; }
    
        public ContextMenuConfigurationCommandViewModel CreateItemInContextMenuCommands(bool localInitialization)
        {
            ContextMenuConfigurationCommandViewModel item;
            if (localInitialization)
            {
                item = new ContextMenuConfigurationCommandViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ContextMenuConfigurationCommandViewModel>(this);
            }
            _contextMenuCommands.Add(this, item);
            return item;
        }
    
        public void RemoveItemFromContextMenuCommands(ContextMenuConfigurationCommandViewModel item)
        {
            _contextMenuCommands.Remove(item);
        }
        /// <summary>
        /// Dynamic commands are part of GetChildren, AddChild and the view data copy, but they are
        /// not added to SubElements.
        /// </summary>
        readonly ViewModelCollection<ContextMenuConfigurationDynamicCommandViewModel> _contextMenuDynamicCommands = new ViewModelCollection<ContextMenuConfigurationDynamicCommandViewModel>();

        /// <summary>
        /// Gets the value of ViewModelCollection 'ContextMenuDynamicCommands'.
        /// </summary>
        
        public ReadOnlyObservableCollection<ContextMenuConfigurationDynamicCommandViewModel> ContextMenuDynamicCommands { get; private set; }
    
        public ContextMenuConfigurationDynamicCommandViewModel CreateItemInContextMenuDynamicCommands(bool localInitialization)
        {
            ContextMenuConfigurationDynamicCommandViewModel item;
            if (localInitialization)
            {
                item = new ContextMenuConfigurationDynamicCommandViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ContextMenuConfigurationDynamicCommandViewModel>(this);
            }
            _contextMenuDynamicCommands.Add(this, item);
            return item;
        }
    
        public void RemoveItemFromContextMenuDynamicCommands(ContextMenuConfigurationDynamicCommandViewModel item)
        {
            _contextMenuDynamicCommands.Remove(item);
        }
        readonly ViewModelCollection<ContextMenuConfigurationUserDefinedCommandViewModel> _contextMenuUserDefinedCommands = new ViewModelCollection<ContextMenuConfigurationUserDefinedCommandViewModel>();

        /// <summary>
        /// Gets the value of ViewModelCollection 'ContextMenuUserDefinedCommands'.
        /// </summary>
        
        public ReadOnlyObservableCollection<ContextMenuConfigurationUserDefinedCommandViewModel> ContextMenuUserDefinedCommands { get; private set; }
    
        public ContextMenuConfigurationUserDefinedCommandViewModel CreateItemInContextMenuUserDefinedCommands(bool localInitialization)
        {
            ContextMenuConfigurationUserDefinedCommandViewModel item;
            if (localInitialization)
            {
                item = new ContextMenuConfigurationUserDefinedCommandViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ContextMenuConfigurationUserDefinedCommandViewModel>(this);
            }
            _contextMenuUserDefinedCommands.Add(this, item);
            return item;
        }
    
        public void RemoveItemFromContextMenuUserDefinedCommands(ContextMenuConfigurationUserDefinedCommandViewModel item)
        {
            _contextMenuUserDefinedCommands.Remove(item);
        }
    
        /// <summary>
        /// The read-only wrappers must be assigned before InitSubElements, which passes them to the
        /// composite list. Reversing the order would hand that list null references.
        /// </summary>
        public ContextMenuConfigurationGroupViewModel()
            : base()
        {
            this.ChildContextMenuGroups = new ReadOnlyObservableCollection<ContextMenuConfigurationGroupViewModel>(this._childContextMenuGroups);
            this.ContextMenuCommands = new ReadOnlyObservableCollection<ContextMenuConfigurationCommandViewModel>(this._contextMenuCommands);
            this.ContextMenuDynamicCommands = new ReadOnlyObservableCollection<ContextMenuConfigurationDynamicCommandViewModel>(this._contextMenuDynamicCommands);
            this.ContextMenuUserDefinedCommands = new ReadOnlyObservableCollection<ContextMenuConfigurationUserDefinedCommandViewModel>(this._contextMenuUserDefinedCommands);
            InitSubElements();
            
            // The group listens to its own property changes so that it can react to
            // IsMarkedThreeState.
            this.PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Only a change of IsMarkedThreeState to true or false reaches the children. A null value
        /// is not pushed down, so the children keep their own mixed marks.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsMarkedThreeState")
            {
                if (this.IsMarkedThreeState.HasValue)
                {
                    UpdateAllChildren(this, this.IsMarkedThreeState);
                }
            }
        }
        
        /// <summary>
        /// The walk is depth first over GetAllChildren. Each non-null child takes the value and
        /// then passes it on to its own children, so the recursion goes as deep as the tree.
        /// </summary>
        private static void UpdateAllChildren(ViewModel model, bool? isChecked)
        {
            foreach (ViewModel child in model.GetAllChildren())
            {
                if (child != null)
                {
                    child.IsMarkedThreeState = isChecked;
                    UpdateAllChildren(child, isChecked);
                }
            }
        }

        /// <summary>
        /// The composite list joins the three read-only views in this order: nested groups,
        /// commands, then user-defined commands. Dynamic commands are left out.
        /// </summary>
        private void InitSubElements()
        {
            ObservableCompositeList list = new ObservableCompositeList();
            list.AddList(this.ChildContextMenuGroups);
            list.AddList(this.ContextMenuCommands);
            list.AddList(this.ContextMenuUserDefinedCommands);
            _subElements = list;
        }

        /// <summary>
        /// Assigned once in the constructor and only read afterwards.
        /// </summary>
        ObservableCompositeList _subElements;

        /// <summary>
        /// Gets the value of name 'SubElements'.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Children follow the base children in this order: nested groups, commands, dynamic
        /// commands, then user-defined commands.
        /// </summary>
        protected override List<ViewModel> GetChildren ()
        {
            var children = base.GetChildren ();
            children.AddRange(_childContextMenuGroups.Cast<ViewModel>());
            children.AddRange(_contextMenuCommands.Cast<ViewModel>());
            children.AddRange(_contextMenuDynamicCommands.Cast<ViewModel>());
            children.AddRange(_contextMenuUserDefinedCommands.Cast<ViewModel>());
            return children;
        }
        
        /// <summary>
        /// The property name decides which collection takes the child. An unknown name goes to the
        /// base class, and a child of the wrong type for its name makes the cast throw.
        /// </summary>
        protected override void AddChild (ViewModel childViewModel, string propertyName)
        {
             switch (propertyName)
            {
                case "ChildContextMenuGroups":
                    this._childContextMenuGroups.Add((ContextMenuConfigurationGroupViewModel) childViewModel);
                    break;
                case "ContextMenuCommands":
                    this._contextMenuCommands.Add((ContextMenuConfigurationCommandViewModel) childViewModel);
                    break;
                case "ContextMenuDynamicCommands":
                    this._contextMenuDynamicCommands.Add((ContextMenuConfigurationDynamicCommandViewModel) childViewModel);
                    break;
                case "ContextMenuUserDefinedCommands":
                    this._contextMenuUserDefinedCommands.Add((ContextMenuConfigurationUserDefinedCommandViewModel) childViewModel);
                    break;
                default:
                    base.AddChild (childViewModel, propertyName);
                    break;
            }
                        
            // The parent is set after the switch, so it is set for every branch, including the
            // base one.
            childViewModel.SetParentViewModel (this);
        }

        /// <summary>
        /// Name and Key are set first, then the four collections are rebuilt from the view data
        /// with this group as parent.
        /// </summary>
        protected override void CopyFromViewData (ViewData viewData)
        {
            var localViewData = (ContextMenuConfigurationGroupViewData) viewData;
            this.Name = localViewData.Name;
            this.Key = localViewData.Key;
            this._childContextMenuGroups.CopyFromViewDataCollection(this, localViewData.ChildContextMenuGroups);
            this._contextMenuCommands.CopyFromViewDataCollection(this, localViewData.ContextMenuCommands);
            this._contextMenuDynamicCommands.CopyFromViewDataCollection(this, localViewData.ContextMenuDynamicCommands);
            this._contextMenuUserDefinedCommands.CopyFromViewDataCollection(this, localViewData.ContextMenuUserDefinedCommands);
            // The display name is recomputed last, so it uses the Name that was just copied in.
            SetLocalizedDisplayName();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds ()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
        
        string _localizedDisplayName;

        /// <summary>
        /// Gets or sets the value of attribute 'LocalizedDisplayName'.
        /// </summary>
        public string LocalizedDisplayName
        {
            get { return this._localizedDisplayName; }
            
            // The setter is private, so only SetLocalizedDisplayName changes this value, unlike
            // the public setter on the command view model.
            private set
            {
                if (this._localizedDisplayName == value)
                {
                    return;
                }

                this._localizedDisplayName = value;
                this.FirePropertyChanged("LocalizedDisplayName");
            }
        }
        
        /// <summary>
        /// An empty or whitespace Name gives an empty display name. For Name "Edit", the first
        /// lookup asks for "ContextMenuGroup_Definition_Edit" with null as its second argument. If
        /// that result is null, a second lookup asks for "ContextMenuGroup_Edit" with "Edit" as its
        /// second argument.
        /// </summary>
        private void SetLocalizedDisplayName()
        {
            if (string.IsNullOrWhiteSpace(this.Name))
            {
                LocalizedDisplayName = string.Empty;
            }
            else
            {
                LocalizedDisplayName = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.LocalizationExtension.GetLocalizedString($"ContextMenuGroup_Definition_{this.Name}", null)
                                       ?? Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.LocalizationExtension.GetLocalizedString($"ContextMenuGroup_{this.Name}", this.Name);
            }
        }
    }
}
