/*
 * Wraps one domain element as a typed test case and does all of its reading and writing through
 * that element. Named values such as Description or Position are kept as property records on the
 * element, found by PropertyName. Setters create a record on the first write, or overwrite it when
 * the value differs, and then call EntityUpdated and Instance.Touch. Association getters build a
 * new list on every read: they filter the element's child, diagram or dependency collections by
 * SubtypeName and wrap each match. Static delegate slots for validation, update, delete, save and
 * lifecycle events are shared by all TestCase objects; the instance hooks call them with this
 * wrapper's session.
 */
#pragma warning disable 0108
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

#pragma warning restore 0108

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
    /// <summary>
    /// The only per-object state is RiaSession and Instance; every value and association is read
    /// from or written to Instance, and the remaining fields are static delegate slots.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainElement))]
    [AllowedCopyMoveAction(CopyMoveAction.None | CopyMoveAction.Copy, false)]
    public class TestCase: AbstractDomainEntityWrapper
    {

        #region RIA SESSION

        /// <summary>
        /// Set in each constructor and not changed afterwards. It is passed to every registered
        /// callback and to each child wrapper that the association getters build, so those children
        /// use this wrapper's session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        #endregion
#pragma warning restore 108

        #region Domain Object

        /// <summary>
        /// Id, Version, the association getters and the plain-text getters return 0, an empty list
        /// or null when this is null. Name, StereoType, the entity-state flags and the
        /// named-property accessors dereference it without a check.
        /// </summary>
        public IDomainElement Instance { get; private set; }
#pragma warning restore 108


        /// <summary>
        /// Returns the same object as Instance, typed as object, for callers that work through the
        /// base wrapper type.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        #endregion

        #region Entity data

        /// <summary>
        /// The state flags read the wrapped element each time and hold no copy, so they follow any
        /// change the element goes through.
        /// </summary>
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
#pragma warning restore 108

        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
#pragma warning restore 108

        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
#pragma warning restore 108


        /// <summary>
        /// Falls back to 0 when there is no wrapped element instead of throwing; Version below does
        /// the same.
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Id { get { return Instance != null ? Instance.Id : 0; } }

        [DomainElementInstanceProperty()]
        public long Version { get { return Instance != null ? Instance.Version : 0; } }

        #endregion

        #region Entity validation

        /// <summary>
        /// Runs every registered validator in registration order and joins their messages with
        /// Environment.NewLine. It returns string.Empty when none are registered. Example:
        /// validators returning "", "A", "", "B" build "" then "A" then "A"+NL then "A"+NL+NL+"B".
        /// An empty message before the first text adds nothing, but an empty message after it
        /// leaves an extra line break.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // Calling a multicast Func directly returns only the last delegate's result.
                // Walking GetInvocationList collects the message from each validator.
                foreach (Func<RiaSession, TestCase, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, TestCase, string>>())
                {
                    // A separator is added only once the accumulated text is non-empty. A null
                    // message concatenates as empty text.
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
                }
                return result;
            }
            return string.Empty;
        }


        /// <summary>
        /// Static, so one combined delegate serves every TestCase in every session. The private
        /// setter means it changes only through AddValidationMethod and RemoveValidationMethod.
        /// </summary>
        public static Func<RiaSession, TestCase, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange stores the new combined delegate as one atomic reference write.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
        private static Func<RiaSession, TestCase, string> _validationMethod;
#pragma warning restore 108

        #endregion

        #region Implementation of all attributes

        /// <summary>
        /// Property Name
        /// </summary>
        [DomainElementInstanceProperty()]

        public string Name
        {
            // Maps straight onto the element's own Name. Unlike the named property records below,
            // this setter does not call EntityUpdated or Touch.
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }
#pragma warning restore 108

        /// <summary>
        /// Property StereoType
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.StereoType))]
        
        public IStereoType StereoType
        {
            // Forwards to the element's StereoType in both directions, with no change notification
            // from this wrapper.
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }
#pragma warning restore 108

        /// <summary>
        /// Property AllProperties
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.AllProperties))]

        public ReadOnlyCollection<IProperty> AllProperties
        {
            // Hands back the element's read-only collection. Changes go through the two forwarding
            // methods that follow.
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Adding and removing delegate entirely to the wrapped element; this wrapper raises no
        /// update callback for them.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
#pragma warning restore 108

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for creation of a wrapper around domain element "TestCase"
        /// </summary>
        /// <param name="session">Ria session</param>
        /// <param name="instance">Instance of an domain element</param>
        public TestCase(RiaSession session, IDomainElement instance)
        {
            // Both arguments are required. Either one being null throws before any state is
            // assigned.
            if (session == null)
            {
                throw new System.ArgumentNullException(nameof(session));
            }
            if (instance == null)
            {
                throw new System.ArgumentNullException(nameof(instance));
            }

            RiaSession = session;
            // The argument is passed through EntityService.UnproxyEntity before it is stored, so
            // Instance may be a different object from the one the caller supplied.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
#pragma warning restore 108

        /// <summary>
        /// Constructor for creating a new entity of the type TestCase
        /// </summary>
        /// <param name="session">RiaSession</param>
        public TestCase(RiaSession session)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException(nameof(session));
            }
            RiaSession = session;

            // This constructor makes a brand-new element, whereas the other one adopts an existing
            // element.
            Instance = new IDomainElement();
            // Elements are told apart only by this string. The association getters pick children
            // by comparing SubtypeName with a wrapper's full type name, and new elements are
            // stamped here with this class's full name.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
        }
#pragma warning restore 108

        #endregion

        #region Implementation of domain properties

        /// <summary>
        /// Property Description
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get 
            { 
            	// A missing record and a record whose ValueAsRtf is null both read as "", so
            	// callers never get null from this getter.
            	string result = "";

                // Records are found by exact PropertyName match with FirstOrDefault. If several
                // records shared the name, the getter and setter would both use the first one.
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
            set 
            {
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
			
                // New property value?
                if (property == null)
                {
                    // The first write always creates a record and raises EntityUpdated, even when
                    // the value is "" and the getter already returned "". The record is linked to
                    // the element only through its DomainElement reference.
                    property = new IDomainElementProperty();
                    property.PropertyName = "Description";
                    property.DomainElement = Instance;
                    property.ValueAsRtf = value;
                    // Callbacks run after the new value is stored, so an update handler that reads
                    // Description sees the new text. Touch follows the callbacks.
                    EntityUpdated("Description");
                    Instance.Touch();
                }
                // Changed value?
                else if (property.ValueAsRtf != value)
                {
                    // The ordinal string comparison means that assigning an identical string
                    // raises no update and no Touch.
                    property.ValueAsRtf = value;
                    EntityUpdated("Description");
                    Instance.Touch();
                }
            }
        }
#pragma warning restore 108

        /// <summary>
        /// Property PreConditions
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string PreConditions
        {
            get 
            { 
            	// Same read pattern as Description, keyed by "PreConditions", with "" for a
            	// missing record or null value.
            	string result = "";

                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PreConditions");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
            set 
            {
                // Same create-or-change logic as Description. The name string here must match the
                // one used by the getter and by PreConditionsAsPlainText.
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PreConditions");
			
                // New property value?
                if (property == null)
                {
                    // A first write creates the record and raises EntityUpdated("PreConditions")
                    // whatever the value.
                    property = new IDomainElementProperty();
                    property.PropertyName = "PreConditions";
                    property.DomainElement = Instance;
                    property.ValueAsRtf = value;
                    EntityUpdated("PreConditions");
                    Instance.Touch();
                }
                // Changed value?
                else if (property.ValueAsRtf != value)
                {
                    property.ValueAsRtf = value;
                    EntityUpdated("PreConditions");
                    Instance.Touch();
                }
            }
        }
#pragma warning restore 108

        /// <summary>
        /// Property TestInputs
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string TestInputs
        {
            get 
            { 
            	// Same read pattern, keyed by "TestInputs".
            	string result = "";

                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TestInputs");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
            set 
            {
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TestInputs");
			
                // New property value?
                if (property == null)
                {
                    // A first write creates the record; later writes raise the update only when
                    // the RTF text differs.
                    property = new IDomainElementProperty();
                    property.PropertyName = "TestInputs";
                    property.DomainElement = Instance;
                    property.ValueAsRtf = value;
                    EntityUpdated("TestInputs");
                    Instance.Touch();
                }
                // Changed value?
                else if (property.ValueAsRtf != value)
                {
                    property.ValueAsRtf = value;
                    EntityUpdated("TestInputs");
                    Instance.Touch();
                }
            }
        }
#pragma warning restore 108

        /// <summary>
        /// Property PostConditions
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string PostConditions
        {
            get 
            { 
            	// Same read pattern, keyed by "PostConditions".
            	string result = "";

                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PostConditions");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
            set 
            {
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PostConditions");
			
                // New property value?
                if (property == null)
                {
                    // Creates the record on the first write. Compare the change test that follows,
                    // which suppresses notification for equal text.
                    property = new IDomainElementProperty();
                    property.PropertyName = "PostConditions";
                    property.DomainElement = Instance;
                    property.ValueAsRtf = value;
                    EntityUpdated("PostConditions");
                    Instance.Touch();
                }
                // Changed value?
                else if (property.ValueAsRtf != value)
                {
                    property.ValueAsRtf = value;
                    EntityUpdated("PostConditions");
                    Instance.Touch();
                }
            }
        }
#pragma warning restore 108

        /// <summary>
        /// Property ExpectedOutputs
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string ExpectedOutputs
        {
            get 
            { 
            	// Same read pattern, keyed by "ExpectedOutputs".
            	string result = "";

                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ExpectedOutputs");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
            set 
            {
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ExpectedOutputs");
			
                // New property value?
                if (property == null)
                {
                    // Creates the record on the first write and raises
                    // EntityUpdated("ExpectedOutputs") before Touch.
                    property = new IDomainElementProperty();
                    property.PropertyName = "ExpectedOutputs";
                    property.DomainElement = Instance;
                    property.ValueAsRtf = value;
                    EntityUpdated("ExpectedOutputs");
                    Instance.Touch();
                }
                // Changed value?
                else if (property.ValueAsRtf != value)
                {
                    property.ValueAsRtf = value;
                    EntityUpdated("ExpectedOutputs");
                    Instance.Touch();
                }
            }
        }
#pragma warning restore 108

        /// <summary>
        /// Property Identifier
        /// </summary>
        [DomainElementProperty()]
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public string Identifier
        {
            get 
            { 
            	// Stored in ValueAsString rather than ValueAsRtf, unlike the text fields above,
            	// and it has no AsPlainText counterpart.
            	string result = "";

                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set 
            {
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
			
                // New property value?
                if (property == null)
                {
                    // Same create-on-first-write rule as the RTF properties, but the value goes to
                    // ValueAsString.
                    property = new IDomainElementProperty();
                    property.PropertyName = "Identifier";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("Identifier");
                    Instance.Touch();
                }
                // Changed value?
                else if (property.ValueAsString != value)
                {
                    // Changes are detected by ordinal string comparison of ValueAsString.
                    property.ValueAsString = value;
                    EntityUpdated("Identifier");
                    Instance.Touch();
                }
            }
        }
#pragma warning restore 108

        #endregion

        #region Implementation of multiple assocations

        /// <summary>
        /// Association TestCaseScenario
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.DomainElements),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenario")]
        public virtual IList<TestCaseScenario> TestCaseScenarios
        {
            get
            {
                // Each read builds a new list of new wrappers. Adding to or removing from the
                // returned list does not change the model, and two reads give different wrapper
                // objects.
                IList<TestCaseScenario> result = new List<TestCaseScenario>();
                if (Instance == null)
                {
                    return result;
                }

                // Only direct children whose SubtypeName equals the TestCaseScenario full name are
                // wrapped. Children of any other subtype are skipped.
                foreach (var t in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenario"))
                {
                    result.Add(new TestCaseScenario(RiaSession, t));
                }
				
                return result;
            }
        }

        #endregion


        #region Implementation of all associations

        /// <summary>
        /// Parent package wrapper for domain element TestCase
        /// </summary>
		[Subsets(typeof(IElement),nameof(IElement.Owner))]
        public virtual IPackage ParentPackage
        {
            // The parent is converted through GetParentAs<IPackage>. What comes back when the
            // parent is not a package is decided by that method.
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                return Instance.GetParentAs<IPackage>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Setting null detaches the element from any parent, including one that is a
                // Pattern.
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else
                {
                    // Parent is written only when it actually changes. ParentAsPattern writes the
                    // same Instance.Parent, so setting either property replaces the other's
                    // parent.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value))
                    {
                        Instance.Parent = value;
                    }
                }
            }
        }

        /// <summary>
        /// Association TestCaseNode
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.DiagramElements),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode")]
        public virtual IList<TestCaseNode> TestCaseNodes
        {
            get
            {
                // Returns an empty list when there is no element.
                IList<TestCaseNode> result = new List<TestCaseNode>();
                if (Instance == null)
                {
                    return result;
                }

                // OfType drops diagram elements that are not IAbstractDiagramNode before the
                // subtype comparison, so only node entries of the TestCaseNode subtype are
                // wrapped.
                foreach (var t in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode"))
                {
                    result.Add(new TestCaseNode(RiaSession, t));
                }
				
                return result;
            }
        }

        /// <summary>
        /// Association TestCaseVerifyReqRshp
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.Dependencies),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp")]
        public virtual IList<TestCaseVerifyReqRshp> ChildTestCaseVerifyReqRshps
        {
            get
            {
                // This "Child" variant reads Instance.Dependencies; TestCaseVerifyReqRshps below
                // reads Instance.Servers for the same subtype.
                IList<TestCaseVerifyReqRshp> result = new List<TestCaseVerifyReqRshp>();
                if (Instance == null)
                {
                    return result;
                }

                // Entries that are not IDomainDependency are dropped by OfType before SubtypeName
                // is compared.
                foreach (var t in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp"))
                {
                    result.Add(new TestCaseVerifyReqRshp(RiaSession, t));
                }
				
                return result;
            }
        }


        /// <summary>
        /// Association TestCaseVerifyReqRshp
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.Servers),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp")]
        public virtual IList<TestCaseVerifyReqRshp> TestCaseVerifyReqRshps
        {
            get
            {
                // Reads the Servers side of the TestCaseVerifyReqRshp relationship, and builds a
                // new list and new wrappers on each read.
                IList<TestCaseVerifyReqRshp> result = new List<TestCaseVerifyReqRshp>();
                if (Instance == null)
                {
                    return result;
                }

                // Same filter as the Dependencies variant, applied to Instance.Servers.
                foreach (var t in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp"))
                {
                    result.Add(new TestCaseVerifyReqRshp(RiaSession, t));
                }
				
                return result;
            }
        }


        /// <summary>
        /// Association ActDiagramRefinesTestCaseRshp
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.Clients),"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp")]
        public virtual IList<IDomainEntityWrapper> ActDiagramRefinesTestCaseRshps
        {
            get
            {
                // Unlike the other association getters, this one uses ?. on Instance and then
                // checks the collection itself, so a null Clients collection also yields an empty
                // list.
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDependsRelationship> dependencies = Instance?.Clients;
                if (dependencies == null)
                {
                    return result;
                }

                foreach (var t in dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp"))
                {
                    // Wrappers come from EntityService.GetWrapperInstance, keyed by full type
                    // name, and are typed only as IDomainEntityWrapper, not through a constructor
                    // of a concrete class.
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp", t));
                }
				
                return result;
            }
        }

        /// <summary>
        /// Parent pattern wrapper for domain element TestCase
        /// </summary>
		[Subsets(typeof(IElement),nameof(IElement.Owner))]
        public virtual Pattern ParentAsPattern
        {
            // Reads the same Instance.Parent as ParentPackage, converted through
            // GetParentAs<Pattern>.
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                return Instance.GetParentAs<Pattern>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Null clears the parent regardless of which kind it was.
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else
                {
                    // Skips the write when the current parent already equals the value.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value))
                    {
                        Instance.Parent = value;
                    }
                }
            }
        }
		

        /// <summary>
        /// Called by every named property setter with that property's name. Each registered update
        /// callback receives the session, this wrapper and the name; nothing happens when none are
        /// registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Static and shared by all TestCase objects. EntityUpdated and InvokeUpdatedMethods both
        /// call it.
        /// </summary>
        public static Action<RiaSession, TestCase, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            // Only AddUpdatedMethod and RemoveUpdatedMethod reach this setter.
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }
        private static Action<RiaSession, TestCase, string> _updatedMethod;
#pragma warning restore 108

        /// <summary>
        /// Passes the session and this wrapper to each registered delete callback; this method
        /// changes no state itself.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Static delete-callback slot shared across all instances.
        /// </summary>
        public static Action<RiaSession, TestCase> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }
        private static Action<RiaSession, TestCase> _deletedMethod;
#pragma warning restore 108

        /// <summary>
        /// Uses delegate combination: registering the same delegate twice makes it run twice, and
        /// Validate then collects its message twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, TestCase, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Delegate removal takes out the last matching registration. Removing an unregistered
        /// delegate changes nothing, and removing the only one sets the slot to null, so Validate
        /// returns string.Empty.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, TestCase, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Update callbacks run in registration order on every EntityUpdated and
        /// InvokeUpdatedMethods call.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, TestCase, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Same removal rules as RemoveValidationMethod.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, TestCase, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Method for informing the generated part about the entity saving.
        /// </summary>
        public override void EntitySaved()
        {
            // Passes the session and this wrapper to each registered save callback, if any.
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Static save-callback slot shared across all instances.
        /// </summary>
        public static Action<RiaSession, TestCase> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }
        private static Action<RiaSession, TestCase> _savedMethod;
#pragma warning restore 108

        /// <summary>
        /// Combines the new callback with any already registered.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, TestCase> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes the last matching registration; the slot becomes null when none remain.
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, TestCase> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Combines delete callbacks in the same way as the other Add methods.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, TestCase> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Same removal semantics as the other Remove methods.
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, TestCase> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }


        /// <summary>
        /// Association TestCaseAttachRship
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.Dependencies),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship")]
        public virtual IList<TestCaseAttachRship> ChildTestCaseAttachRships
        {
            get
            {
                // Dependencies-side list of TestCaseAttachRship entries; TestCaseAttachRships
                // reads the Servers side.
                IList<TestCaseAttachRship> result = new List<TestCaseAttachRship>();
                if (Instance == null)
                {
                    return result;
                }

                // Non-IDomainDependency entries are dropped before the subtype match.
                foreach (var t in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship"))
                {
                    result.Add(new TestCaseAttachRship(RiaSession, t));
                }
				
                return result;
            }
        }


        /// <summary>
        /// Association TestCaseAttachRship
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.Servers),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship")]
        public virtual IList<TestCaseAttachRship> TestCaseAttachRships
        {
            get
            {
                // Servers side of TestCaseAttachRship, rebuilt on every read.
                IList<TestCaseAttachRship> result = new List<TestCaseAttachRship>();
                if (Instance == null)
                {
                    return result;
                }

                // Only IDomainDependency entries with the exact TestCaseAttachRship subtype are
                // wrapped.
                foreach (var t in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship"))
                {
                    result.Add(new TestCaseAttachRship(RiaSession, t));
                }
				
                return result;
            }
        }


        /// <summary>
        /// Association TestCaseVerifyUseCaseRshp
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.Dependencies),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp")]
        public virtual IList<TestCaseVerifyUseCaseRshp> ChildTestCaseVerifyUseCaseRshps
        {
            get
            {
                // Dependencies side of TestCaseVerifyUseCaseRshp.
                IList<TestCaseVerifyUseCaseRshp> result = new List<TestCaseVerifyUseCaseRshp>();
                if (Instance == null)
                {
                    return result;
                }

                // Same OfType-then-SubtypeName filter as the other dependency associations.
                foreach (var t in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp"))
                {
                    result.Add(new TestCaseVerifyUseCaseRshp(RiaSession, t));
                }
				
                return result;
            }
        }


        /// <summary>
        /// Association TestCaseVerifyUseCaseRshp
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.Servers),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp")]
        public virtual IList<TestCaseVerifyUseCaseRshp> TestCaseVerifyUseCaseRshps
        {
            get
            {
                // Servers side of TestCaseVerifyUseCaseRshp.
                IList<TestCaseVerifyUseCaseRshp> result = new List<TestCaseVerifyUseCaseRshp>();
                if (Instance == null)
                {
                    return result;
                }

                // Non-dependency entries and other subtypes are skipped.
                foreach (var t in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp"))
                {
                    result.Add(new TestCaseVerifyUseCaseRshp(RiaSession, t));
                }
				
                return result;
            }
        }


        /// <summary>
        /// Static lifecycle-callback slot shared across all instances.
        /// </summary>
        public static Action<RiaSession, TestCase> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }
        private static Action<RiaSession, TestCase> _entityLifecycleUpdatedMethod;
#pragma warning restore 108

        /// <summary>
        /// Combines lifecycle callbacks; a delegate added twice runs twice.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, TestCase> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Removes the last matching registration.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, TestCase> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Passes the session and this wrapper to each registered lifecycle callback, if any.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }


        /// <summary>
        /// Association TestCaseAssociatedProjectUser
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.Dependencies),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAssociatedProjectUser")]
        public virtual IList<TestCaseAssociatedProjectUser> ChildAssociatedProjectUsers
        {
            get
            {
                // Dependencies side of TestCaseAssociatedProjectUser.
                IList<TestCaseAssociatedProjectUser> result = new List<TestCaseAssociatedProjectUser>();
                if (Instance == null)
                {
                    return result;
                }

                // Wraps each matching dependency in a new TestCaseAssociatedProjectUser bound to
                // this session.
                foreach (var t in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAssociatedProjectUser"))
                {
                    result.Add(new TestCaseAssociatedProjectUser(RiaSession, t));
                }
				
                return result;
            }
        }


        /// <summary>
        /// Association TestCaseAssociatedProjectUser
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.Servers),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAssociatedProjectUser")]
        public virtual IList<TestCaseAssociatedProjectUser> AssociatedProjectUsers
        {
            get
            {
                // Servers side of TestCaseAssociatedProjectUser.
                IList<TestCaseAssociatedProjectUser> result = new List<TestCaseAssociatedProjectUser>();
                if (Instance == null)
                {
                    return result;
                }

                // Same filter, applied to Instance.Servers.
                foreach (var t in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAssociatedProjectUser"))
                {
                    result.Add(new TestCaseAssociatedProjectUser(RiaSession, t));
                }
				
                return result;
            }
        }


        /// <summary>
        /// Association TestCaseStep
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.DomainElements),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseStep")]
        public virtual IList<TestCaseStep> TestCaseSteps
        {
            get
            {
                // Direct child elements of the TestCaseStep subtype, in the order DomainElements
                // lists them.
                IList<TestCaseStep> result = new List<TestCaseStep>();
                if (Instance == null)
                {
                    return result;
                }

                // Child elements of any other subtype, such as TestCaseScenario, are skipped.
                foreach (var t in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseStep"))
                {
                    result.Add(new TestCaseStep(RiaSession, t));
                }
				
                return result;
            }
        }

        /// <summary>
        /// Runs the same update callbacks as EntityUpdated with the given name, without going
        /// through a property setter.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }


        /// <summary>
        /// Association TestCaseControlFlow
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.Dependencies),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow")]
        public virtual IList<TestCaseControlFlow> ChildPredecessorTestCases
        {
            get
            {
                // TestCaseControlFlow is read from three collections: Dependencies here, Servers
                // for PredecessorTestCases and Clients for SuccessorTestCases.
                IList<TestCaseControlFlow> result = new List<TestCaseControlFlow>();
                if (Instance == null)
                {
                    return result;
                }

                // Only IDomainDependency entries whose subtype is TestCaseControlFlow are wrapped.
                foreach (var t in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow"))
                {
                    result.Add(new TestCaseControlFlow(RiaSession, t));
                }
				
                return result;
            }
        }


        /// <summary>
        /// Association TestCaseControlFlow
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.Servers),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow")]
        public virtual IList<TestCaseControlFlow> PredecessorTestCases
        {
            get
            {
                // Servers side of TestCaseControlFlow, exposed as predecessors.
                IList<TestCaseControlFlow> result = new List<TestCaseControlFlow>();
                if (Instance == null)
                {
                    return result;
                }

                // Same subtype filter as ChildPredecessorTestCases, on Instance.Servers.
                foreach (var t in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow"))
                {
                    result.Add(new TestCaseControlFlow(RiaSession, t));
                }
				
                return result;
            }
        }


        /// <summary>
        /// Association TestCaseControlFlow
        /// </summary>
        [Subsets(typeof(IElement),nameof(IElement.Clients),"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow")]
        public virtual IList<TestCaseControlFlow> SuccessorTestCases
        {
            get
            {
                // Clients side of TestCaseControlFlow, exposed as successors.
                IList<TestCaseControlFlow> result = new List<TestCaseControlFlow>();
                if (Instance == null)
                {
                    return result;
                }

                // Instance.Clients is used without a null check here, unlike in
                // ActDiagramRefinesTestCaseRshps.
                foreach (var t in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow"))
                {
                    result.Add(new TestCaseControlFlow(RiaSession, t));
                }
				
                return result;
            }
        }


        /// <summary>
        /// Property Position
        /// </summary>
        [DomainElementProperty()]
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public long Position
        {               
            
            get 
            { 
            	// Starts at 0 and stays 0 when the record is missing or its ValueAsLong is null,
            	// so the cast below always has a value.
            	long? result = 0;

                // Looked up by name like the text properties, but the value is read from
                // ValueAsLong.
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
                if (property != null)
                {
                    if (property.ValueAsLong != null)
                    {
                        result = property.ValueAsLong.Value;
                    }
                }
                return (long) result;
            }
            set 
            {
                // Same create-or-change pattern as the text properties, applied to ValueAsLong.
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
			
                // New property value?
                if (property == null)
                {
                    // A first write creates the record even for 0, which the getter already
                    // returned.
                    property = new IDomainElementProperty();
                    property.PropertyName = "Position";
                    property.DomainElement = Instance;
                    property.ValueAsLong = value;
                    EntityUpdated("Position");
                    Instance.Touch();
                }
                // Changed value?
                else if (property.ValueAsLong != value)
                {
                    // The comparison uses lifted nullable semantics: a stored null compared with 0
                    // counts as different, so writing 0 stores it and raises EntityUpdated even
                    // though the getter already read 0.
                    property.ValueAsLong = value;
                    EntityUpdated("Position");
                    Instance.Touch();
                }
            }
        }
#pragma warning restore 108

        /// <summary>
        /// Property DescriptionAsPlainText
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string DescriptionAsPlainText
        {
            // Null when there is no element. The conversion is done by
            // GetDomainPropertyValueAsPlainText, keyed by the same name as the RTF Description
            // property.
            get { return Instance?.GetDomainPropertyValueAsPlainText("Description"); }
        }
#pragma warning restore 108

        /// <summary>
        /// Property PreConditionsAsPlainText
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string PreConditionsAsPlainText
        {
            // Plain-text form of the "PreConditions" record; the key must match the RTF property's
            // name.
            get { return Instance?.GetDomainPropertyValueAsPlainText("PreConditions"); }
        }
#pragma warning restore 108

        /// <summary>
        /// Property TestInputsAsPlainText
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string TestInputsAsPlainText
        {
            // Plain-text form of the "TestInputs" record.
            get { return Instance?.GetDomainPropertyValueAsPlainText("TestInputs"); }
        }
#pragma warning restore 108

        /// <summary>
        /// Property PostConditionsAsPlainText
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string PostConditionsAsPlainText
        {
            // Plain-text form of the "PostConditions" record.
            get { return Instance?.GetDomainPropertyValueAsPlainText("PostConditions"); }
        }
#pragma warning restore 108

        /// <summary>
        /// Property ExpectedOutputsAsPlainText
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string ExpectedOutputsAsPlainText
        {
            // Plain-text form of the "ExpectedOutputs" record; like the others, it is null when
            // there is no element.
            get { return Instance?.GetDomainPropertyValueAsPlainText("ExpectedOutputs"); }
        }
#pragma warning restore 108

        #endregion
    }
}
