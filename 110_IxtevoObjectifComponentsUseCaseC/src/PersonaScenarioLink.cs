/*
 * Presents a generic diagram edge entity as a link from a persona to a scenario in a use case
 * diagram. The constructors either take an existing edge, unproxied through the entity service, or
 * create a new edge stamped with this wrapper's subtype name. The navigation properties build
 * typed wrappers around the edge's semantic element, parent diagram, source and target, but only
 * when that entity's SubtypeName matches the expected wrapper. Lifecycle overrides dispatch to
 * static multicast delegates registered through the Add/Remove methods, so every handler applies
 * to all instances in all sessions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    /// <summary>
    /// Binds this wrapper to the IAbstractDiagramEdge entity type it wraps.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
    public class PersonaScenarioLink : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Handler delegates are static and start as null, so the lifecycle overrides do nothing
        /// until a handler is added.
        /// </summary>
        private static Func<RiaSession, PersonaScenarioLink, string> _validationMethod = null;
        private static Action<RiaSession, PersonaScenarioLink, string> _updatedMethod = null;
        private static Action<RiaSession, PersonaScenarioLink> _deletedMethod = null;
        private static Action<RiaSession, PersonaScenarioLink> _savedMethod = null;
        private static Action<RiaSession, PersonaScenarioLink> _entityLifecycleUpdatedMethod = null;

        /// <summary>
        /// The session is kept so that wrappers built by the navigation properties, and every
        /// handler call, receive the same session as this wrapper.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IAbstractDiagramEdge Instance { get; private set; }
        public override object GetInstance() { return Instance; }
        /// <summary>
        /// These lifecycle flags read straight from Instance, with no null guard, unlike Id and
        /// Version below.
        /// </summary>
        public override Boolean IsEntityTransient { get { return Instance.IsEntityTransient; } }
        public override Boolean IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
        public override Boolean IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
        [DomainElementInstanceProperty]
        public Int64 Id { get { return ((Instance != null) ? Instance.Id : 0); } }
        [DomainElementInstanceProperty]
        public Int64 Version { get { return ((Instance != null) ? Instance.Version : 0); } }

        [DomainElementInstanceProperty]
        public String Name
        {
            // Name, StereoType and the property collection forward directly to the wrapped edge
            // with no null check.
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        /// <summary>
        /// Declares this property as the edge's IElement StereoType.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// The collection is read-only, so changes go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties on the wrapped edge.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        { get { return Instance.AllProperties; } }

        public void AddItemToAllProperties(IProperty item) { Instance.AddItemToAllProperties(item); }

        public void RemoveItemFromAllProperties(IProperty item) {	Instance.RemoveItemFromAllProperties(item); }

        /// <summary>
        /// Both arguments are required. Instance holds what EntityService.UnproxyEntity returns for
        /// the given edge, not necessarily the passed reference.
        /// </summary>
        public PersonaScenarioLink(RiaSession session, IAbstractDiagramEdge instance)
        {
            if (session == null) { throw new ArgumentNullException("session"); }
            if (instance == null) { throw new ArgumentNullException("instance"); }
            RiaSession = session;
            Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
        }

        /// <summary>
        /// Creates a fresh edge. Its SubtypeName is set to this wrapper's full type name because
        /// the navigation getters decide which wrapper to build by comparing that string.
        /// </summary>
        public PersonaScenarioLink(RiaSession session)
        {
            if (session == null) { throw new ArgumentNullException("session"); }
            RiaSession = session;
            Instance = new IAbstractDiagramEdge();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioLink";
        }

        [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp")]
        public virtual PersonaScenarioRshp PersonaScenarioRshp
        {
            get
            {
                if (Instance == null) { return null; }
                // A semantic element that is not an IDomainDependency, or whose subtype is not
                // PersonaScenarioRshp, reads as null even though one is set.
                var x = Instance.GetSemanticElementAs<IDomainDependency>();
                if ((x != null) && (x.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp"))
                {
                    // Each read builds a new wrapper, so compare results by their Instance rather
                    // than by reference.
                    return new PersonaScenarioRshp(RiaSession, x);
                }
                return null;
            }
            set
            {
                if (Instance == null) { return; }
                // Null clears the link. Otherwise the assignment is skipped when the same entity
                // is already set, judged by Equals.
                if (value == null)
                {
                    Instance.SemanticElement = null;
                }
                else
                    if (
                        (Instance.SemanticElement == null) || 
                        (!Instance.SemanticElement.Equals(value.Instance)))
                    {
                        Instance.SemanticElement = value.Instance;
                    }
            }
        }

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
        public virtual UseCaseDiagram UseCaseDiagram
        {
            get
            {
                if (Instance == null) { return null; }
                // Works like the semantic element getter, but over the parent: only a parent
                // diagram with the UseCaseDiagram subtype yields a wrapper.
                var x = Instance.GetParentAs<IAbstractDiagram>();
                if ((x != null) && (x.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"))
                {
                    return new UseCaseDiagram(RiaSession, x);
                }
                return null;
            }
            set
            {
                if (Instance == null) { return; }
                // Null detaches the edge from its parent. A different diagram replaces it, and the
                // same one is left untouched.
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else
                    if (
                        (Instance.Parent == null) || 
                        (!Instance.Parent.Equals(value.Instance)))
                    {
                        Instance.Parent = value.Instance;
                    }
            }
        }

        public virtual PersonaNode PersonaNode
        {
            get
            {
                // The source may come back as an object that is not an IAbstractDiagramNode. In
                // that case the node is fetched again by its Id through the entity service before
                // the subtype check.
                var p = Instance?.Source;
                if (p == null) { return null; }
                if (!((p as IAbstractDiagramNode) is IAbstractDiagramNode c))
                {
                   c = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p.Id);
                }
                // A resolved node of any other subtype, or a failed lookup, gives null.
                if ((c != null) && (c.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode"))
                {
                    return new PersonaNode(RiaSession, c);
                }
                return null;
            }
            set
            {
                if (Instance == null) { return; }
                // Null clears the source. Otherwise it is reassigned only when it differs from the
                // new node's wrapped instance.
                if (value == null)
                {
                    Instance.Source = null;
                }
                else if ((Instance.Source == null) || (!Instance.Source.Equals(value.Instance)))
                {
                    Instance.Source = value.Instance;
                }
            }
        }
        public virtual PersonaScenarioNode PersonaScenarioNode
        {
            get
            {
                // Mirrors the source getter for the target end, expecting the PersonaScenarioNode
                // subtype.
                var p = Instance?.Target;
                if (p == null) { return null; }
                if (!((p as IAbstractDiagramNode) is IAbstractDiagramNode c))
                {
                   c = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p.Id);
                }
                if ((c != null) && (c.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode"))
                {
                    return new PersonaScenarioNode(RiaSession, c);
                }
                return null;
            }
            set
            {
                // Target assignment follows the same clear-or-replace-if-different rule as the
                // source.
                if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.Target = null;
                }
                else if ((Instance.Target == null) || (!Instance.Target.Equals(value.Instance)))
                {
                    Instance.Target = value.Instance;
                }
            }
        }

        /// <summary>
        /// Calls each handler separately through GetInvocationList, because invoking a multicast
        /// Func directly returns only the last handler's result. The messages are joined with
        /// newlines: handlers returning "A" then "B" give "A", a newline, then "B". A leading empty
        /// message adds nothing, but an empty message after "A" leaves "A" followed by a bare
        /// newline. With no handlers the result is empty.
        /// </summary>
        public override string Validate()
        {
            if(ValidationMethod != null)
            {
                var s = string.Empty;
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PersonaScenarioLink, string>>())
                {
                    s = $"{s}{(string.IsNullOrEmpty(s) ? "" : Environment.NewLine)}{method(RiaSession, this)}";
                }
                return s;
            }
            return string.Empty;
        }

        public static Func<RiaSession, PersonaScenarioLink, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so handlers change only through the Add/Remove methods.
            // Interlocked.Exchange makes each store a single atomic write.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Passes the changed property name to every registered handler in order. An exception from
        /// one handler stops the rest.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if(UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, PersonaScenarioLink, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Notifies deletion handlers with this wrapper and its session.
        /// </summary>
        public override void EntityDeleted()
        {
            if(DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, PersonaScenarioLink> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Combining with += means that adding the same delegate twice makes it run twice. Remove
        /// takes away its last occurrence, and removing an unregistered delegate changes nothing.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, PersonaScenarioLink, string> validationMethod)
        {
              ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<RiaSession, PersonaScenarioLink, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Update handlers follow the same add and remove rules as validation handlers.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, PersonaScenarioLink, string> updatedMethod)
        {
              UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, PersonaScenarioLink, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Save notifications go to every handler registered through AddSavedMethod.
        /// </summary>
        public override void EntitySaved()
        {
            if(SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, PersonaScenarioLink> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, PersonaScenarioLink> savedMethod)
        {
              SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<RiaSession, PersonaScenarioLink> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        public static void AddDeletedMethod(Action<RiaSession, PersonaScenarioLink> deletedMethod)
        {
              DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<RiaSession, PersonaScenarioLink> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// Holds the handlers run by EntityLifecycleUpdated, kept separately from the
        /// property-update handlers.
        /// </summary>
        public static Action<RiaSession, PersonaScenarioLink> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaScenarioLink> entityLifecycleUpdatedMethod)
        {
              EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaScenarioLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Calls nothing when no lifecycle handler is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if(EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        /// <summary>
        /// Same dispatch as EntityUpdated, but the null-conditional call reads the delegate only
        /// once before invoking it.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
