/*
 * Represents a stereotype as an NHibernate entity. Besides scalar settings it has single links to
 * a super stereotype, an owning organization or project, relationship source and target
 * stereotypes and a description template, plus many lists of dependent entities. Each link is kept
 * on both sides: a single-valued setter moves the item between the lists of its old and new owner
 * through the Internal methods, and the public AddItemTo and RemoveItemFrom methods only set or
 * clear that item-side property. List getters hand out unproxied read-only snapshots. Version
 * marks the state (0 new, above 0 stored, below 0 while deleting), and static handler delegates
 * receive the session cached by the lifecycle hooks.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;
    /// <summary>
    /// A stereotype of the metamodel: name, flags, icon and context kind, its super- and
    /// sub-stereotypes, the relationship ends it connects, and the property types, static
    /// properties and events, forms, aggregations, settings and extensions that belong to it.
    /// Each link that the other end drives is kept on both sides through the Internal pairs.
    /// </summary>
    [SemanticEntityName("IStereoType")]
    public class IStereoType : ILifecycle, IValidatable
    {
        /// <summary>
        /// Backing lists for the collection properties. Items may be NHibernate proxies, and the
        /// lists change only through the InternalAddItemTo and InternalRemoveItemFrom methods.
        /// </summary>
        private IList<IStereoType> _subStereotypes = new List<IStereoType>();
        /// <summary>
        /// Holds the stereotypes whose RshipSourceStereoType is this one; the role names on the two
        /// sides are crossed.
        /// </summary>
        private IList<IStereoType> _rshipTargetStereoTypes = new List<IStereoType>();
        /// <summary>
        /// Holds the stereotypes whose RshipTargetStereotype is this one, the mirror of
        /// _rshipTargetStereoTypes.
        /// </summary>
        private IList<IStereoType> _rshipSourceStereoTypes = new List<IStereoType>();
        private IList<IPropertyType> _propertyTypes = new List<IPropertyType>();
        private IList<StaticProperty> _staticProperties = new List<StaticProperty>();
        private IList<IEventType> _staticEvents = new List<IEventType>();
        private IList<Form> _forms = new List<Form>();
        /// <summary>
        /// Aggregations whose ParentElementStereoType is this stereotype.
        /// </summary>
        private IList<StereoTypeAggregation> _stereoTypeAggregations = new List<StereoTypeAggregation>();
        /// <summary>
        /// Aggregations whose ChildElementStereoType is this stereotype, despite the
        /// "ParentElement" in the name.
        /// </summary>
        private IList<StereoTypeAggregation> _parentElementStereoTypeAggregations = new List<StereoTypeAggregation>();
        private IList<StereotypeSettings> _stereotypeSettings = new List<StereotypeSettings>();
        private IList<StereotypeExtensionRship> _stereoTypeExtensionRships = new List<StereotypeExtensionRship>();
        private IList<ExtensionSchema> _extensionSchemas = new List<ExtensionSchema>();
        private IList<ExtensionCommand> _extensionCommands = new List<ExtensionCommand>();
        private IList<Extension> _extensions = new List<Extension>();
        private IList<TextSnippet> _textSnippets = new List<TextSnippet>();
        private IList<ConfigurableAiAssistantCommand> _configurableAiAssistantCommands = new List<ConfigurableAiAssistantCommand>();
        /// <summary>
        /// Configurations whose StereotypeRestrictionForTargetElement is this stereotype.
        /// </summary>
        private IList<PatternElementConfiguration> _patternElementsWithTargetElementRestriction = new List<PatternElementConfiguration>();
        private IList<StereoTypeBehaviour> _stereoTypeBehaviours = new List<StereoTypeBehaviour>();
        private IList<DocumentTemplate> _documentTemplates = new List<DocumentTemplate>();
        private IList<ProfileStereoType> _profileStereoTypes = new List<ProfileStereoType>();

        private long _id;
        /// <summary>
        /// Written by the mapping: 0 means transient and above 0 means persistent.
        /// ILifecycle.OnDelete sets it to -1 while the delete runs, which blocks the link setters
        /// and Internal removals.
        /// </summary>
        private long _version;
        /// <summary>
        /// Counter raised only by Touch, kept apart from Version so it never changes the lifecycle
        /// state.
        /// </summary>
        private int _semanticVersion;
        /// <summary>
        /// Filled with a new Guid at the first OnSave if still empty; Cuid then defaults to it.
        /// </summary>
        private Guid _uuid;
        private bool _stub;
        private Guid _ouid;
        private Guid _cuid;
        private string _name;
        private long _buildIn;
        private bool _visible;
        private string _inStepType;
        private string _objectiFType;
        private string _rationale;
        private bool _selectable;
        private bool _abstract;
        private byte[] _icon;
        private StereoTypeContextKind _contextKind;
        /// <summary>
        /// Comma-terminated id path that OnSave rebuilds; a value written through the setter is
        /// replaced at the next OnSave.
        /// </summary>
        private string _hierarchicalSuperStereotypeId;
        private bool _ordered;
        private bool _calculatedPropertiesForAllInstancesActivated;
        private string _rshipSourceRoleName;
        private string _rshipTargetRoleName;
        /// <summary>
        /// Single-valued links that may hold proxies. Each is mirrored in a list on the object it
        /// points to.
        /// </summary>
        private IStereoType _superStereotype;
        /// <summary>
        /// The organization and project parents are separate fields, and setting one leaves the
        /// other as it is. Both are mirrored in the owner's ContextStereoTypes.
        /// </summary>
        private Organization _parentAsOrganization;
        private Project _parentAsProject;
        private IStereoType _rshipSourceStereoType;
        private IStereoType _rshipTargetStereotype;

        /// <summary>
        /// Cached by each ILifecycle hook. It stays null until some session has loaded, saved or
        /// updated this instance, so handlers called from setters may get null.
        /// </summary>
        protected ISession _session = null;

        /// <summary>
        /// Static handler lists shared by every IStereoType and combined through the Add and Remove
        /// methods below.
        /// </summary>
        private static Func<IStereoType, ISession, string> _validationMethod;
        private static Action<ISession, IStereoType> _deletedMethod;
        private static Action<ISession, IStereoType> _savedMethod;
        private static Action<ISession, IStereoType, string> _updatedMethod;

        public IStereoType()
        {
        }

        public virtual long Id
        {
            get { return _id; }
        }

        public virtual long Version
        {
            get { return _version; }
        }

        public virtual void Touch()
        {
            // Only the semantic counter moves; no handler is notified and Version is untouched.
            _semanticVersion++;
        }

        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        public virtual Guid Uuid
        {
            get { return _uuid; }
            set
            {
                // Uuid, Ouid, Cuid and Stub change silently: none of them calls the update
                // handlers.
                if (_uuid == value) { return; }
                _uuid = value;
            }
        }

        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        public virtual Guid Ouid
        {
            get { return _ouid; }
            set
            {
                if (_ouid == value) { return; }
                _ouid = value;
            }
        }

        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if (_cuid == value) { return; }
                _cuid = value;
            }
        }

        public virtual string Name
        {
            get { return _name; }
            set
            {
                // The static object.Equals compares strings by value and treats two nulls as
                // equal. This setter and the other string setters notify only on a real change of
                // text.
                if (Equals(_name, value)) { return; }
                _name = value;
                InvokeUpdatedMethods("Name");
            }
        }

        public virtual long BuildIn
        {
            get { return _buildIn; }
            set
            {
                // Value setters such as this one write the field and then report their own
                // property name, here "BuildIn", to the update handlers.
                if (_buildIn == value) { return; }
                _buildIn = value;
                InvokeUpdatedMethods("BuildIn");
            }
        }

        public virtual bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value) { return; }
                _visible = value;
                InvokeUpdatedMethods("Visible");
            }
        }

        public virtual string InStepType
        {
            get { return _inStepType; }
            set
            {
                if (Equals(_inStepType, value)) { return; }
                _inStepType = value;
                InvokeUpdatedMethods("InStepType");
            }
        }

        public virtual string ObjectiFType
        {
            get { return _objectiFType; }
            set
            {
                if (Equals(_objectiFType, value)) { return; }
                _objectiFType = value;
                InvokeUpdatedMethods("ObjectiFType");
            }
        }

        public virtual string Rationale
        {
            get { return _rationale; }
            set
            {
                if (Equals(_rationale, value)) { return; }
                _rationale = value;
                InvokeUpdatedMethods("Rationale");
            }
        }

        public virtual bool Selectable
        {
            get { return _selectable; }
            set
            {
                if (_selectable == value) { return; }
                _selectable = value;
                InvokeUpdatedMethods("Selectable");
            }
        }

        public virtual bool Abstract
        {
            get { return _abstract; }
            set
            {
                if (_abstract == value) { return; }
                _abstract = value;
                InvokeUpdatedMethods("Abstract");
            }
        }

        public virtual byte[] Icon
        {
            get { return _icon; }
            set
            {
                // Arrays are compared by reference. A new array with the same bytes still
                // notifies, while editing bytes inside the current array does not.
                if (ReferenceEquals(_icon, value)) { return; }
                _icon = value;
                InvokeUpdatedMethods("Icon");
            }
        }

        public virtual StereoTypeContextKind ContextKind
        {
            get { return _contextKind; }
            set
            {
                // Enum values are compared directly, so reassigning the same kind raises nothing.
                if (_contextKind == value) { return; }
                _contextKind = value;
                InvokeUpdatedMethods("ContextKind");
            }
        }

        public virtual string HierarchicalSuperStereotypeId
        {
            get { return _hierarchicalSuperStereotypeId; }
            set
            {
                // The value written here is overwritten by the path that OnSave computes when it
                // runs.
                if (Equals(_hierarchicalSuperStereotypeId, value)) { return; }
                _hierarchicalSuperStereotypeId = value;
                InvokeUpdatedMethods("HierarchicalSuperStereotypeId");
            }
        }

        public virtual bool Ordered
        {
            get { return _ordered; }
            set
            {
                if (_ordered == value) { return; }
                _ordered = value;
                InvokeUpdatedMethods("Ordered");
            }
        }

        public virtual bool CalculatedPropertiesForAllInstancesActivated
        {
            get { return _calculatedPropertiesForAllInstancesActivated; }
            set
            {
                if (_calculatedPropertiesForAllInstancesActivated == value) { return; }
                _calculatedPropertiesForAllInstancesActivated = value;
                InvokeUpdatedMethods("CalculatedPropertiesForAllInstancesActivated");
            }
        }

        public virtual string RshipSourceRoleName
        {
            get { return _rshipSourceRoleName; }
            set
            {
                if (Equals(_rshipSourceRoleName, value)) { return; }
                _rshipSourceRoleName = value;
                InvokeUpdatedMethods("RshipSourceRoleName");
            }
        }

        public virtual string RshipTargetRoleName
        {
            get { return _rshipTargetRoleName; }
            set
            {
                if (Equals(_rshipTargetRoleName, value)) { return; }
                _rshipTargetRoleName = value;
                InvokeUpdatedMethods("RshipTargetRoleName");
            }
        }

        public virtual ReadOnlyCollection<IStereoType> SubStereotypes
        {
            get
            {
                // A new list is built on every call, and each proxy in it is initialized and
                // unwrapped. The caller therefore gets concrete objects in a snapshot that later
                // adds or removes do not change, and each uninitialized proxy may trigger a load.
                var items = new List<IStereoType>();
                for (var i = 0; i < _subStereotypes.Count; i++)
                {
                    var item = _subStereotypes[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (IStereoType)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<IStereoType>(items);
            }
        }

        public virtual ReadOnlyCollection<IStereoType> RshipTargetStereoTypes
        {
            get
            {
                // Same snapshot as SubStereotypes, over the stereotypes that name this one as
                // their RshipSourceStereoType.
                var items = new List<IStereoType>();
                for (var i = 0; i < _rshipTargetStereoTypes.Count; i++)
                {
                    var item = _rshipTargetStereoTypes[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (IStereoType)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<IStereoType>(items);
            }
        }

        public virtual ReadOnlyCollection<IStereoType> RshipSourceStereoTypes
        {
            get
            {
                // Snapshot of the stereotypes whose RshipTargetStereotype is this one.
                var items = new List<IStereoType>();
                for (var i = 0; i < _rshipSourceStereoTypes.Count; i++)
                {
                    var item = _rshipSourceStereoTypes[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (IStereoType)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<IStereoType>(items);
            }
        }

        public virtual ReadOnlyCollection<IPropertyType> PropertyTypes
        {
            get
            {
                // Snapshot of the property types whose Parent is this stereotype, unproxied item
                // by item.
                var items = new List<IPropertyType>();
                for (var i = 0; i < _propertyTypes.Count; i++)
                {
                    var item = _propertyTypes[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (IPropertyType)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<IPropertyType>(items);
            }
        }

        public virtual ReadOnlyCollection<StaticProperty> StaticProperties
        {
            get
            {
                // Snapshot of the static properties whose Parent is this stereotype.
                var items = new List<StaticProperty>();
                for (var i = 0; i < _staticProperties.Count; i++)
                {
                    var item = _staticProperties[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (StaticProperty)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<StaticProperty>(items);
            }
        }

        public virtual ReadOnlyCollection<IEventType> StaticEvents
        {
            get
            {
                // Snapshot of the event types whose StereoType is this stereotype.
                var items = new List<IEventType>();
                for (var i = 0; i < _staticEvents.Count; i++)
                {
                    var item = _staticEvents[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (IEventType)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<IEventType>(items);
            }
        }

        public virtual ReadOnlyCollection<Form> Forms
        {
            get
            {
                // Snapshot of the forms whose ContextStereoType is this stereotype.
                var items = new List<Form>();
                for (var i = 0; i < _forms.Count; i++)
                {
                    var item = _forms[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (Form)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<Form>(items);
            }
        }

        public virtual ReadOnlyCollection<StereoTypeAggregation> StereoTypeAggregations
        {
            get
            {
                // Snapshot of the aggregations in which this stereotype is
                // ParentElementStereoType.
                var items = new List<StereoTypeAggregation>();
                for (var i = 0; i < _stereoTypeAggregations.Count; i++)
                {
                    var item = _stereoTypeAggregations[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (StereoTypeAggregation)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<StereoTypeAggregation>(items);
            }
        }

        public virtual ReadOnlyCollection<StereoTypeAggregation> ParentElementStereoTypeAggregations
        {
            get
            {
                // Snapshot of the aggregations in which this stereotype is ChildElementStereoType.
                var items = new List<StereoTypeAggregation>();
                for (var i = 0; i < _parentElementStereoTypeAggregations.Count; i++)
                {
                    var item = _parentElementStereoTypeAggregations[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (StereoTypeAggregation)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<StereoTypeAggregation>(items);
            }
        }

        public virtual ReadOnlyCollection<StereotypeSettings> StereotypeSettings
        {
            get
            {
                // Snapshot of the settings whose StereoType is this stereotype.
                var items = new List<StereotypeSettings>();
                for (var i = 0; i < _stereotypeSettings.Count; i++)
                {
                    var item = _stereotypeSettings[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (StereotypeSettings)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<StereotypeSettings>(items);
            }
        }

        public virtual ReadOnlyCollection<StereotypeExtensionRship> StereoTypeExtensionRships
        {
            get
            {
                // Snapshot of the extension relationships whose StereoType is this stereotype.
                var items = new List<StereotypeExtensionRship>();
                for (var i = 0; i < _stereoTypeExtensionRships.Count; i++)
                {
                    var item = _stereoTypeExtensionRships[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (StereotypeExtensionRship)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<StereotypeExtensionRship>(items);
            }
        }

        public virtual ReadOnlyCollection<ExtensionSchema> ExtensionSchemas
        {
            get
            {
                // Snapshot of the extension schemas whose ContextStereoType is this stereotype.
                var items = new List<ExtensionSchema>();
                for (var i = 0; i < _extensionSchemas.Count; i++)
                {
                    var item = _extensionSchemas[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (ExtensionSchema)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<ExtensionSchema>(items);
            }
        }

        public virtual ReadOnlyCollection<ExtensionCommand> ExtensionCommands
        {
            get
            {
                // Snapshot of the extension commands whose StereoType is this stereotype.
                var items = new List<ExtensionCommand>();
                for (var i = 0; i < _extensionCommands.Count; i++)
                {
                    var item = _extensionCommands[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (ExtensionCommand)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<ExtensionCommand>(items);
            }
        }

        public virtual ReadOnlyCollection<Extension> Extensions
        {
            get
            {
                // Snapshot of the extensions whose ContextStereoType is this stereotype.
                var items = new List<Extension>();
                for (var i = 0; i < _extensions.Count; i++)
                {
                    var item = _extensions[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (Extension)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<Extension>(items);
            }
        }

        public virtual ReadOnlyCollection<TextSnippet> TextSnippets
        {
            get
            {
                // Snapshot of the text snippets whose StereoType is this stereotype.
                var items = new List<TextSnippet>();
                for (var i = 0; i < _textSnippets.Count; i++)
                {
                    var item = _textSnippets[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (TextSnippet)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<TextSnippet>(items);
            }
        }

        public virtual ReadOnlyCollection<ConfigurableAiAssistantCommand> ConfigurableAiAssistantCommands
        {
            get
            {
                // Snapshot of the assistant commands whose StereoType is this stereotype.
                var items = new List<ConfigurableAiAssistantCommand>();
                for (var i = 0; i < _configurableAiAssistantCommands.Count; i++)
                {
                    var item = _configurableAiAssistantCommands[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (ConfigurableAiAssistantCommand)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<ConfigurableAiAssistantCommand>(items);
            }
        }

        public virtual ReadOnlyCollection<PatternElementConfiguration> PatternElementsWithTargetElementRestriction
        {
            get
            {
                // Snapshot of the pattern element configurations that restrict their target
                // element to this stereotype.
                var items = new List<PatternElementConfiguration>();
                for (var i = 0; i < _patternElementsWithTargetElementRestriction.Count; i++)
                {
                    var item = _patternElementsWithTargetElementRestriction[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (PatternElementConfiguration)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<PatternElementConfiguration>(items);
            }
        }

        public virtual ReadOnlyCollection<StereoTypeBehaviour> StereoTypeBehaviours
        {
            get
            {
                // Same unproxied read-only snapshot, built over the behaviours list.
                var items = new List<StereoTypeBehaviour>();
                for (var i = 0; i < _stereoTypeBehaviours.Count; i++)
                {
                    var item = _stereoTypeBehaviours[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (StereoTypeBehaviour)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<StereoTypeBehaviour>(items);
            }
        }

        public virtual ReadOnlyCollection<DocumentTemplate> DocumentTemplates
        {
            get
            {
                // Same unproxied read-only snapshot, built over the document templates list.
                var items = new List<DocumentTemplate>();
                for (var i = 0; i < _documentTemplates.Count; i++)
                {
                    var item = _documentTemplates[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (DocumentTemplate)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<DocumentTemplate>(items);
            }
        }

        public virtual ReadOnlyCollection<ProfileStereoType> ProfileStereoTypes
        {
            get
            {
                // Same unproxied read-only snapshot, built over the profile stereotypes list.
                var items = new List<ProfileStereoType>();
                for (var i = 0; i < _profileStereoTypes.Count; i++)
                {
                    var item = _profileStereoTypes[i];
                    var proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        var initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (ProfileStereoType)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<ProfileStereoType>(items);
            }
        }

        public virtual IStereoType SuperStereotype
        {
            get
            {
                // A lazy proxy is initialized and its implementation returned, so callers get a
                // concrete IStereoType; the field keeps the proxy.
                var proxy = _superStereotype as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (IStereoType)initializer.GetImplementation();
                }
                return _superStereotype;
            }
            set
            {
                // The overloaded == compares by Id once either side is stored, so assigning a
                // proxy of the current super counts as no change. A deleted stereotype ignores the
                // assignment.
                if (IsEntityDeleted || _superStereotype == value) { return; }
                if (_superStereotype != null)
                {
                    // The sides are updated in order. For example, moving B from super A1 to A2
                    // removes B from A1's SubStereotypes, sets the field, appends B to A2's list,
                    // and then notifies "SuperStereotype".
                    _superStereotype.InternalRemoveItemFromSubStereotypes(this);
                }
                _superStereotype = value;
                if (value != null)
                {
                    value.InternalAddItemToSubStereotypes(this);
                }
                InvokeUpdatedMethods("SuperStereotype");
            }
        }

        public virtual Organization ParentAsOrganization
        {
            get
            {
                // Unwraps a proxied organization so callers see the concrete Organization.
                var proxy = _parentAsOrganization as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (Organization)initializer.GetImplementation();
                }
                return _parentAsOrganization;
            }
            set
            {
                // Deleted stereotypes and unchanged assignments are ignored, so the owner's
                // callbacks cannot loop back here.
                if (IsEntityDeleted || _parentAsOrganization == value) { return; }
                if (_parentAsOrganization != null)
                {
                    // The stereotype moves from the old organization's ContextStereoTypes to the
                    // new one's before handlers hear "ParentAsOrganization".
                    _parentAsOrganization.InternalRemoveItemFromContextStereoTypes(this);
                }
                _parentAsOrganization = value;
                if (value != null)
                {
                    value.InternalAddItemToContextStereoTypes(this);
                }
                InvokeUpdatedMethods("ParentAsOrganization");
            }
        }

        public virtual Project ParentAsProject
        {
            get
            {
                var proxy = _parentAsProject as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (Project)initializer.GetImplementation();
                }
                return _parentAsProject;
            }
            set
            {
                // Same guard as for the organization parent: a deleted stereotype or an unchanged
                // project returns at once.
                if (IsEntityDeleted || _parentAsProject == value) { return; }
                if (_parentAsProject != null)
                {
                    // The stereotype moves between the projects' ContextStereoTypes; any
                    // organization parent is left as it is.
                    _parentAsProject.InternalRemoveItemFromContextStereoTypes(this);
                }
                _parentAsProject = value;
                if (value != null)
                {
                    value.InternalAddItemToContextStereoTypes(this);
                }
                InvokeUpdatedMethods("ParentAsProject");
            }
        }

        public virtual IStereoType RshipSourceStereoType
        {
            get
            {
                var proxy = _rshipSourceStereoType as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (IStereoType)initializer.GetImplementation();
                }
                return _rshipSourceStereoType;
            }
            set
            {
                // A deleted stereotype or an unchanged source returns before any list is touched.
                if (IsEntityDeleted || _rshipSourceStereoType == value) { return; }
                if (_rshipSourceStereoType != null)
                {
                    // Setting A.RshipSourceStereoType = B takes A out of the old source's
                    // RshipTargetStereoTypes and puts it into B.RshipTargetStereoTypes; the other
                    // side keeps the opposite role name.
                    _rshipSourceStereoType.InternalRemoveItemFromRshipTargetStereoTypes(this);
                }
                _rshipSourceStereoType = value;
                if (value != null)
                {
                    value.InternalAddItemToRshipTargetStereoTypes(this);
                }
                InvokeUpdatedMethods("RshipSourceStereoType");
            }
        }

        public virtual IStereoType RshipTargetStereotype
        {
            get
            {
                var proxy = _rshipTargetStereotype as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (IStereoType)initializer.GetImplementation();
                }
                return _rshipTargetStereotype;
            }
            set
            {
                // A deleted stereotype or an unchanged target returns before any list is touched.
                if (IsEntityDeleted || _rshipTargetStereotype == value) { return; }
                if (_rshipTargetStereotype != null)
                {
                    // Setting A.RshipTargetStereotype = B moves A from the old target's
                    // RshipSourceStereoTypes into B.RshipSourceStereoTypes.
                    _rshipTargetStereotype.InternalRemoveItemFromRshipSourceStereoTypes(this);
                }
                _rshipTargetStereotype = value;
                if (value != null)
                {
                    value.InternalAddItemToRshipSourceStereoTypes(this);
                }
                InvokeUpdatedMethods("RshipTargetStereotype");
            }
        }

        public override bool Equals(object obj)
        {
            var item = obj as IStereoType;
            if (ReferenceEquals(item, null))
            {
                return false;
            }
            // Two unsaved stereotypes both have Id 0, so only the same reference is equal.
            // Otherwise the Ids decide, which is what makes the link setters' == guards treat
            // proxies and loaded objects alike.
            if (IsEntityTransient && item.IsEntityTransient)
            {
                return ReferenceEquals(this, item);
            }
            return Id == item.Id;
        }

        public static bool operator ==(IStereoType item1, IStereoType item2)
        {
            // Null-safe: two nulls are equal, null against an object is not, and otherwise Equals
            // decides.
            return ReferenceEquals(item1, null) ? ReferenceEquals(item2, null) : item1.Equals(item2);
        }

        public static bool operator !=(IStereoType item1, IStereoType item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Keyed on the type name and Id so that it agrees with Equals. It changes when an
            // unsaved stereotype first gets an Id, and all unsaved instances share the hash of Id
            // 0.
            return new StringBuilder().Append("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType|").Append(Id.ToString()).ToString().GetHashCode();
        }

        public virtual bool IsEntityTransient
        {
            get { return Version == 0; }
        }

        public virtual bool IsEntityPersistent
        {
            get { return Version > 0; }
        }

        public virtual bool IsEntityDeleted
        {
            get { return Version < 0; }
        }

        /// <summary>
        /// NHibernate's classic lifecycle calls these explicit hooks; each first records the
        /// calling session for handlers, Validate and Remove.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (s != _session)
            {
                _session = s;
            }
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if (s != _session)
            {
                _session = s;
            }
            OnSave();
            // NoVeto lets NHibernate continue with the save.
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (s != _session)
            {
                _session = s;
            }
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (s != _session)
            {
                _session = s;
            }
            // The version becomes -1 before OnDelete, so IsEntityDeleted is true during cleanup
            // and the link setters and Internal removals hold still. If OnDelete throws, the old
            // version is restored and the exception is rethrown.
            long previousVersion = _version;
            _version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }

        public static Func<IStereoType, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The combined delegate is published in one atomic write.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<IStereoType, ISession, string> validationMethod)
        {
            // Delegate.Combine treats a null current value as empty, so the first handler becomes
            // the delegate. A handler added twice runs twice.
            ValidationMethod = (Func<IStereoType, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<IStereoType, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching registration and leaves null once none
            // remain; callers check for null.
            ValidationMethod = (Func<IStereoType, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static Action<ISession, IStereoType> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, IStereoType> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IStereoType>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, IStereoType> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IStereoType>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<ISession, IStereoType> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, IStereoType> savedMethod)
        {
            SavedMethod = (Action<ISession, IStereoType>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, IStereoType> savedMethod)
        {
            SavedMethod = (Action<ISession, IStereoType>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static Action<ISession, IStereoType, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, IStereoType, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IStereoType, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, IStereoType, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IStereoType, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // Receives the property name reported by a setter, for example "Visible"; the
                // session may still be null.
                UpdatedMethod(_session, this, propertyName);
            }
        }

        void IValidatable.Validate()
        {
            Validate();
        }

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnSave()
        {
            // Identifiers are filled only when empty, so preset values survive the save.
            if (_uuid.Equals(Guid.Empty)) _uuid = Guid.NewGuid();
            // Cuid defaults to Uuid. The path below takes the super stereotype's stored path as
            // its prefix, so it is complete only if that super already holds its own path.
            // OnUpdate is empty, so the path is written only when OnSave runs.
            if (_cuid.Equals(Guid.Empty)) _cuid = _uuid;
            // The ids from the root down to this stereotype, each followed by a comma ("12,40,"), as
            // the upgrade steps write it and the hierarchy queries read it (prefix LIKE, Split(',')).
            _hierarchicalSuperStereotypeId = (_superStereotype != null ? _superStereotype.HierarchicalSuperStereotypeId : string.Empty) + _id + ",";
            // Saved handlers see the filled identifiers and the fresh path.
            if (SavedMethod != null) SavedMethod(_session, this);
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // Validation runs first; a failing validator throws and cancels the delete, and
            // ILifecycle.OnDelete restores the version.
            Validate();

            if (DeletedMethod != null) DeletedMethod(_session, this);

            // Each single link is dropped from the other side unless that side is also being
            // deleted. The field is then nulled directly, because its setter would return early
            // for a deleted entity.
            if (_superStereotype != null && !_superStereotype.IsEntityDeleted)
            {
                _superStereotype.InternalRemoveItemFromSubStereotypes(this);
            }
            _superStereotype = null;

            // The organization's ContextStereoTypes loses this stereotype unless the organization
            // is itself being deleted.
            if (_parentAsOrganization != null && !_parentAsOrganization.IsEntityDeleted)
            {
                _parentAsOrganization.InternalRemoveItemFromContextStereoTypes(this);
            }
            _parentAsOrganization = null;

            // The same cleanup applies to a project parent, and both parent fields end up null.
            if (_parentAsProject != null && !_parentAsProject.IsEntityDeleted)
            {
                _parentAsProject.InternalRemoveItemFromContextStereoTypes(this);
            }
            _parentAsProject = null;

            // The source stereotype's RshipTargetStereoTypes lets go of this one.
            if (_rshipSourceStereoType != null && !_rshipSourceStereoType.IsEntityDeleted)
            {
                _rshipSourceStereoType.InternalRemoveItemFromRshipTargetStereoTypes(this);
            }
            _rshipSourceStereoType = null;

            // The target stereotype's RshipSourceStereoTypes lets go of this one. The lists this
            // stereotype holds are not touched here.
            if (_rshipTargetStereotype != null && !_rshipTargetStereotype.IsEntityDeleted)
            {
                _rshipTargetStereotype.InternalRemoveItemFromRshipSourceStereoTypes(this);
            }
            _rshipTargetStereotype = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var validationErrors = string.Empty;
                // Every validator is called separately, because invoking the multicast Func
                // directly would keep only the last message.
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<IStereoType, ISession, string>>())
                {
                    var message = validationMethod(this, _session);
                    if (string.IsNullOrEmpty(message)) { continue; }
                    // Non-empty messages are joined by newlines, so results "A", "" and "B" give
                    // "A", a newline, then "B".
                    validationErrors += (string.IsNullOrEmpty(validationErrors) ? "" : Environment.NewLine) + message;
                }

                if (!string.IsNullOrEmpty(validationErrors))
                {
                    throw new ValidationFailure(validationErrors);
                }
            }
        }

        public virtual void Remove()
        {
            // Only stored stereotypes are deleted, and a session from a lifecycle hook is
            // required; Delete leads to ILifecycle.OnDelete.
            if (IsEntityPersistent)
            {
                if (_session == null) { throw new Exception("_session is null."); }
                _session.Delete(this);
            }
        }

        public virtual void AddItemToSubStereotypes(IStereoType item)
        {
            // Only the item's SuperStereotype is set; that setter removes the item from its
            // previous super and calls InternalAddItemToSubStereotypes here. Adding an item that
            // is already a child changes nothing.
            if (item.SuperStereotype != this)
            {
                item.SuperStereotype = this;
            }
        }

        protected internal virtual void InternalAddItemToSubStereotypes(IStereoType item)
        {
            // There is no duplicate check; the setter's equality guard is what keeps an item from
            // being added twice.
            _subStereotypes.Add(item);
        }

        public virtual void RemoveItemFromSubStereotypes(IStereoType item)
        {
            // A deleted stereotype ignores the request, so its lists stay as they are during
            // delete cleanup.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                // A deleted child would ignore its setter, so it is taken out of the list
                // directly.
                InternalRemoveItemFromSubStereotypes(item);
                return;
            }
            // Clearing the child's SuperStereotype removes it from this list through the setter. A
            // child of another super is left alone.
            if (item.SuperStereotype == this)
            {
                item.SuperStereotype = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromSubStereotypes(IStereoType item)
        {
            // Skipped while this stereotype is being deleted, so OnDelete of a child does not
            // change a list that is itself going away.
            if (!IsEntityDeleted)
            {
                _subStereotypes.Remove(item);
            }
        }

        public virtual void AddItemToRshipTargetStereoTypes(IStereoType item)
        {
            // Adding item to this list means making this stereotype the item's
            // RshipSourceStereoType; the setter then calls InternalAddItemToRshipTargetStereoTypes
            // here.
            if (item.RshipSourceStereoType != this)
            {
                item.RshipSourceStereoType = this;
            }
        }

        protected internal virtual void InternalAddItemToRshipTargetStereoTypes(IStereoType item)
        {
            // There is no duplicate check; the RshipSourceStereoType setter's guard prevents a
            // second add.
            _rshipTargetStereoTypes.Add(item);
        }

        public virtual void RemoveItemFromRshipTargetStereoTypes(IStereoType item)
        {
            // Same order as for sub-stereotypes: ignore when this is deleted, drop a deleted item
            // directly, otherwise clear the item's RshipSourceStereoType.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromRshipTargetStereoTypes(item);
                return;
            }
            if (item.RshipSourceStereoType == this)
            {
                item.RshipSourceStereoType = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromRshipTargetStereoTypes(IStereoType item)
        {
            // Left unchanged while this stereotype is being deleted.
            if (!IsEntityDeleted)
            {
                _rshipTargetStereoTypes.Remove(item);
            }
        }

        public virtual void AddItemToRshipSourceStereoTypes(IStereoType item)
        {
            // Adding item to this list means making this stereotype the item's
            // RshipTargetStereotype.
            if (item.RshipTargetStereotype != this)
            {
                item.RshipTargetStereotype = this;
            }
        }

        protected internal virtual void InternalAddItemToRshipSourceStereoTypes(IStereoType item)
        {
            _rshipSourceStereoTypes.Add(item);
        }

        public virtual void RemoveItemFromRshipSourceStereoTypes(IStereoType item)
        {
            // Same removal order as above, using the item's RshipTargetStereotype property.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromRshipSourceStereoTypes(item);
                return;
            }
            if (item.RshipTargetStereotype == this)
            {
                item.RshipTargetStereotype = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromRshipSourceStereoTypes(IStereoType item)
        {
            // Left unchanged while this stereotype is being deleted.
            if (!IsEntityDeleted)
            {
                _rshipSourceStereoTypes.Remove(item);
            }
        }

        public virtual void AddItemToPropertyTypes(IPropertyType item)
        {
            // Only the property type's Parent is set here; the list itself changes only through
            // InternalAddItemToPropertyTypes.
            if (item.Parent != this)
            {
                item.Parent = this;
            }
        }

        protected internal virtual void InternalAddItemToPropertyTypes(IPropertyType item)
        {
            _propertyTypes.Add(item);
        }

        public virtual void RemoveItemFromPropertyTypes(IPropertyType item)
        {
            // A deleted stereotype ignores the request. A deleted item is dropped from the list
            // directly, and otherwise its Parent is cleared if it points here.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromPropertyTypes(item);
                return;
            }
            if (item.Parent == this)
            {
                item.Parent = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromPropertyTypes(IPropertyType item)
        {
            // Left unchanged while this stereotype is being deleted.
            if (!IsEntityDeleted)
            {
                _propertyTypes.Remove(item);
            }
        }

        public virtual void AddItemToStaticProperties(StaticProperty item)
        {
            // Only the static property's Parent is set; the list changes only through
            // InternalAddItemToStaticProperties.
            if (item.Parent != this)
            {
                item.Parent = this;
            }
        }

        protected internal virtual void InternalAddItemToStaticProperties(StaticProperty item)
        {
            _staticProperties.Add(item);
        }

        public virtual void RemoveItemFromStaticProperties(StaticProperty item)
        {
            // A deleted stereotype ignores the request. A deleted item is dropped directly, and
            // otherwise its Parent is cleared if it points here.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromStaticProperties(item);
                return;
            }
            if (item.Parent == this)
            {
                item.Parent = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromStaticProperties(StaticProperty item)
        {
            if (!IsEntityDeleted)
            {
                _staticProperties.Remove(item);
            }
        }

        public virtual void AddItemToStaticEvents(IEventType item)
        {
            // The link is driven by the event type's StereoType property; this method only sets
            // it.
            if (item.StereoType != this)
            {
                item.StereoType = this;
            }
        }

        protected internal virtual void InternalAddItemToStaticEvents(IEventType item)
        {
            _staticEvents.Add(item);
        }

        public virtual void RemoveItemFromStaticEvents(IEventType item)
        {
            // A deleted stereotype ignores the request. A deleted event type is dropped directly,
            // and otherwise its StereoType is cleared if it points here.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromStaticEvents(item);
                return;
            }
            if (item.StereoType == this)
            {
                item.StereoType = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromStaticEvents(IEventType item)
        {
            if (!IsEntityDeleted)
            {
                _staticEvents.Remove(item);
            }
        }

        public virtual void AddItemToForms(Form item)
        {
            // Forms link through ContextStereoType, not StereoType; only that property is set
            // here.
            if (item.ContextStereoType != this)
            {
                item.ContextStereoType = this;
            }
        }

        protected internal virtual void InternalAddItemToForms(Form item)
        {
            _forms.Add(item);
        }

        public virtual void RemoveItemFromForms(Form item)
        {
            // A deleted stereotype ignores the request. A deleted form is dropped directly, and
            // otherwise its ContextStereoType is cleared if it points here.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromForms(item);
                return;
            }
            if (item.ContextStereoType == this)
            {
                item.ContextStereoType = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromForms(Form item)
        {
            if (!IsEntityDeleted)
            {
                _forms.Remove(item);
            }
        }

        public virtual void AddItemToStereoTypeAggregations(StereoTypeAggregation item)
        {
            // Aggregations in this list are those whose ParentElementStereoType is this
            // stereotype.
            if (item.ParentElementStereoType != this)
            {
                item.ParentElementStereoType = this;
            }
        }

        protected internal virtual void InternalAddItemToStereoTypeAggregations(StereoTypeAggregation item)
        {
            _stereoTypeAggregations.Add(item);
        }

        public virtual void RemoveItemFromStereoTypeAggregations(StereoTypeAggregation item)
        {
            // Removal clears ParentElementStereoType, after the usual checks for a deleted
            // stereotype or a deleted aggregation.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromStereoTypeAggregations(item);
                return;
            }
            if (item.ParentElementStereoType == this)
            {
                item.ParentElementStereoType = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromStereoTypeAggregations(StereoTypeAggregation item)
        {
            if (!IsEntityDeleted)
            {
                _stereoTypeAggregations.Remove(item);
            }
        }

        public virtual void AddItemToParentElementStereoTypeAggregations(StereoTypeAggregation item)
        {
            // Adding to ParentElementStereoTypeAggregations sets the aggregation's
            // ChildElementStereoType: in these aggregations this stereotype is the child.
            if (item.ChildElementStereoType != this)
            {
                item.ChildElementStereoType = this;
            }
        }

        protected internal virtual void InternalAddItemToParentElementStereoTypeAggregations(StereoTypeAggregation item)
        {
            _parentElementStereoTypeAggregations.Add(item);
        }

        public virtual void RemoveItemFromParentElementStereoTypeAggregations(StereoTypeAggregation item)
        {
            // Removal clears ChildElementStereoType, which leaves the aggregation's
            // ParentElementStereoType and the other list untouched.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromParentElementStereoTypeAggregations(item);
                return;
            }
            if (item.ChildElementStereoType == this)
            {
                item.ChildElementStereoType = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromParentElementStereoTypeAggregations(StereoTypeAggregation item)
        {
            if (!IsEntityDeleted)
            {
                _parentElementStereoTypeAggregations.Remove(item);
            }
        }

        public virtual void AddItemToStereotypeSettings(StereotypeSettings item)
        {
            // Settings are linked through their StereoType property, which is all this method
            // sets.
            if (item.StereoType != this)
            {
                item.StereoType = this;
            }
        }

        protected internal virtual void InternalAddItemToStereotypeSettings(StereotypeSettings item)
        {
            _stereotypeSettings.Add(item);
        }

        public virtual void RemoveItemFromStereotypeSettings(StereotypeSettings item)
        {
            // A deleted stereotype ignores the request. A deleted setting is dropped directly, and
            // otherwise its StereoType is cleared if it points here.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromStereotypeSettings(item);
                return;
            }
            if (item.StereoType == this)
            {
                item.StereoType = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromStereotypeSettings(StereotypeSettings item)
        {
            if (!IsEntityDeleted)
            {
                _stereotypeSettings.Remove(item);
            }
        }

        public virtual void AddItemToStereoTypeExtensionRships(StereotypeExtensionRship item)
        {
            // Extension relationships are linked through their StereoType property.
            if (item.StereoType != this)
            {
                item.StereoType = this;
            }
        }

        protected internal virtual void InternalAddItemToStereoTypeExtensionRships(StereotypeExtensionRship item)
        {
            _stereoTypeExtensionRships.Add(item);
        }

        public virtual void RemoveItemFromStereoTypeExtensionRships(StereotypeExtensionRship item)
        {
            // A deleted stereotype ignores the request. A deleted relationship is dropped
            // directly, and otherwise its StereoType is cleared.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromStereoTypeExtensionRships(item);
                return;
            }
            if (item.StereoType == this)
            {
                item.StereoType = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromStereoTypeExtensionRships(StereotypeExtensionRship item)
        {
            if (!IsEntityDeleted)
            {
                _stereoTypeExtensionRships.Remove(item);
            }
        }

        public virtual void AddItemToExtensionSchemas(ExtensionSchema item)
        {
            // Extension schemas are linked through ContextStereoType.
            if (item.ContextStereoType != this)
            {
                item.ContextStereoType = this;
            }
        }

        protected internal virtual void InternalAddItemToExtensionSchemas(ExtensionSchema item)
        {
            _extensionSchemas.Add(item);
        }

        public virtual void RemoveItemFromExtensionSchemas(ExtensionSchema item)
        {
            // A deleted stereotype ignores the request. A deleted schema is dropped directly, and
            // otherwise its ContextStereoType is cleared.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromExtensionSchemas(item);
                return;
            }
            if (item.ContextStereoType == this)
            {
                item.ContextStereoType = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromExtensionSchemas(ExtensionSchema item)
        {
            if (!IsEntityDeleted)
            {
                _extensionSchemas.Remove(item);
            }
        }

        public virtual void AddItemToExtensionCommands(ExtensionCommand item)
        {
            // Extension commands are linked through their StereoType property.
            if (item.StereoType != this)
            {
                item.StereoType = this;
            }
        }

        protected internal virtual void InternalAddItemToExtensionCommands(ExtensionCommand item)
        {
            _extensionCommands.Add(item);
        }

        public virtual void RemoveItemFromExtensionCommands(ExtensionCommand item)
        {
            // A deleted stereotype ignores the request. A deleted command is dropped directly, and
            // otherwise its StereoType is cleared.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromExtensionCommands(item);
                return;
            }
            if (item.StereoType == this)
            {
                item.StereoType = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromExtensionCommands(ExtensionCommand item)
        {
            if (!IsEntityDeleted)
            {
                _extensionCommands.Remove(item);
            }
        }

        public virtual void AddItemToExtensions(Extension item)
        {
            // Extensions are linked through ContextStereoType.
            if (item.ContextStereoType != this)
            {
                item.ContextStereoType = this;
            }
        }

        protected internal virtual void InternalAddItemToExtensions(Extension item)
        {
            _extensions.Add(item);
        }

        public virtual void RemoveItemFromExtensions(Extension item)
        {
            // A deleted stereotype ignores the request. A deleted extension is dropped directly,
            // and otherwise its ContextStereoType is cleared.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromExtensions(item);
                return;
            }
            if (item.ContextStereoType == this)
            {
                item.ContextStereoType = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromExtensions(Extension item)
        {
            if (!IsEntityDeleted)
            {
                _extensions.Remove(item);
            }
        }

        public virtual void AddItemToTextSnippets(TextSnippet item)
        {
            // Text snippets are linked through their StereoType property.
            if (item.StereoType != this)
            {
                item.StereoType = this;
            }
        }

        protected internal virtual void InternalAddItemToTextSnippets(TextSnippet item)
        {
            _textSnippets.Add(item);
        }

        public virtual void RemoveItemFromTextSnippets(TextSnippet item)
        {
            // A deleted stereotype ignores the request. A deleted snippet is dropped directly, and
            // otherwise its StereoType is cleared.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromTextSnippets(item);
                return;
            }
            if (item.StereoType == this)
            {
                item.StereoType = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromTextSnippets(TextSnippet item)
        {
            if (!IsEntityDeleted)
            {
                _textSnippets.Remove(item);
            }
        }

        public virtual void AddItemToConfigurableAiAssistantCommands(ConfigurableAiAssistantCommand item)
        {
            // Assistant commands are linked through their StereoType property.
            if (item.StereoType != this)
            {
                item.StereoType = this;
            }
        }

        protected internal virtual void InternalAddItemToConfigurableAiAssistantCommands(ConfigurableAiAssistantCommand item)
        {
            _configurableAiAssistantCommands.Add(item);
        }

        public virtual void RemoveItemFromConfigurableAiAssistantCommands(ConfigurableAiAssistantCommand item)
        {
            // A deleted stereotype ignores the request. A deleted command is dropped directly, and
            // otherwise its StereoType is cleared.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromConfigurableAiAssistantCommands(item);
                return;
            }
            if (item.StereoType == this)
            {
                item.StereoType = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromConfigurableAiAssistantCommands(ConfigurableAiAssistantCommand item)
        {
            if (!IsEntityDeleted)
            {
                _configurableAiAssistantCommands.Remove(item);
            }
        }

        public virtual void AddItemToPatternElementsWithTargetElementRestriction(PatternElementConfiguration item)
        {
            // Pattern element configurations are linked through
            // StereotypeRestrictionForTargetElement.
            if (item.StereotypeRestrictionForTargetElement != this)
            {
                item.StereotypeRestrictionForTargetElement = this;
            }
        }

        protected internal virtual void InternalAddItemToPatternElementsWithTargetElementRestriction(PatternElementConfiguration item)
        {
            _patternElementsWithTargetElementRestriction.Add(item);
        }

        public virtual void RemoveItemFromPatternElementsWithTargetElementRestriction(PatternElementConfiguration item)
        {
            // A deleted stereotype ignores the request. A deleted configuration is dropped
            // directly, and otherwise its restriction is cleared if it points here.
            if (IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromPatternElementsWithTargetElementRestriction(item);
                return;
            }
            if (item.StereotypeRestrictionForTargetElement == this)
            {
                item.StereotypeRestrictionForTargetElement = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromPatternElementsWithTargetElementRestriction(PatternElementConfiguration item)
        {
            if (!IsEntityDeleted)
            {
                _patternElementsWithTargetElementRestriction.Remove(item);
            }
        }

        /// <summary>
        /// One-to-one link, kept in step with the template through SetStereoType and
        /// SetDescriptionTemplate rather than through a list.
        /// </summary>
        private DescriptionTemplate _descriptionTemplate;

        public virtual DescriptionTemplate DescriptionTemplate
        {
            get
            {
                // Unwraps a proxied template so callers see the concrete DescriptionTemplate.
                var proxy = _descriptionTemplate as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (DescriptionTemplate)initializer.GetImplementation();
                }
                return _descriptionTemplate;
            }
            set
            {
                // A deleted stereotype or an unchanged template returns before either side is
                // touched.
                if (IsEntityDeleted || _descriptionTemplate == value) { return; }
                if (_descriptionTemplate != null)
                {
                    // The old template is told to forget this stereotype before the field changes,
                    // and the new one is pointed here afterwards, so both ends agree.
                    _descriptionTemplate.SetStereoType(null);
                }
                _descriptionTemplate = value;
                if (value != null)
                {
                    value.SetStereoType(this);
                }
            }
        }

        /// <summary>
        /// Inner side of the one-to-one link, called by DescriptionTemplate; it never calls back.
        /// </summary>
        protected internal virtual void SetDescriptionTemplate(DescriptionTemplate item)
        {
            _descriptionTemplate = item;
        }
    }
}
