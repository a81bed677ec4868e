/*
 * Wraps one diagram entity of type IAbstractDiagram so that it can be worked with as a
 * PackageDiagram inside a RiaSession. Each collection property reads a child, client or server
 * collection of the wrapped entity, keeps only the items whose SubtypeName matches one fixed type
 * name, and wraps each match in a new wrapper on every read. Parent and semantic-element
 * properties read and write the entity's Parent and SemanticElement directly. Five static
 * multicast delegate chains are shared by every PackageDiagram in every session: handlers are
 * added and removed through the static Add and Remove methods and run by the override hooks such
 * as Validate, EntityUpdated, EntityDeleted, EntitySaved and EntityLifecycleUpdated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
    /// <summary>
    /// The EntityWrapper for the Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram entity.
    /// </summary>
    /// <remarks>
    /// Comment from the data model entity PackageDiagram 
    /// </remarks>
    [DomainEntityWrapperAttribute(typeof(IAbstractDiagram))]
    [AllowedCopyMoveActionAttribute(CopyMoveAction.Copy, false)]
    public class PackageDiagram : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static hook chains, one field per hook kind, shared by all PackageDiagram instances in
        /// all sessions; a null field means no handler is registered, and each hook method checks
        /// for that before invoking.
        /// </summary>
        private static Func<RiaSession, PackageDiagram, string> _validationMethod;
        private static Action<RiaSession, PackageDiagram, string> _updatedMethod;
        private static Action<RiaSession, PackageDiagram> _deletedMethod;
        private static Action<RiaSession, PackageDiagram> _savedMethod;
        private static Action<RiaSession, PackageDiagram> _entityLifecycleUpdatedMethod;

        ///<summary>
        /// RiaSession for Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The Instance of the entity Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram 
        /// </summary>
        public IAbstractDiagram Instance { get; private set; }

        /// <summary>
        /// Returns 0 instead of throwing when no entity is wrapped, so callers can read the
        /// identifier without checking Instance first.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            get => Instance != null ? Instance.Id : 0L;
        }

        /// <summary>
        /// Same rule as Id: 0 stands for "no wrapped entity", not for a real version number.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Version
        {
            get => Instance != null ? Instance.Version : 0L;
        }

        /// <summary>
        /// Constructs a new instance of the Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram entity wrapper based on an existing instance.
        /// </summary>
        /// <param name="session">The session in which to work.</param>
        /// <param name="instance">The instance that this entity wrapper wraps.</param>
        public PackageDiagram(RiaSession session, IAbstractDiagram instance)
        {
            // Both arguments are checked before any state is set, so a failed call never leaves a
            // half-built wrapper behind.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            RiaSession = session;
            // Instance holds whatever EntityService.UnproxyEntity returns for this session and
            // instance, which need not be the same reference the caller passed in.
            Instance = EntityService.UnproxyEntity<IAbstractDiagram>(session, instance);
        }

        /// <summary>
        /// Constructs a new instance of the Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram entity wrapper and creates a new instance.
        /// </summary>
        /// <param name="session">The session in which to work.</param>
        public PackageDiagram(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            RiaSession = session;
            // Creates a fresh entity instead of wrapping an existing one; it starts with no
            // parent, name or children.
            Instance = new IAbstractDiagram();
            // The subtype string is the full name of this wrapper class; the collection getters in
            // this class pick out children by comparing SubtypeName with strings of exactly this
            // form, so an entity is recognised as a PackageDiagram by this value.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram";
        }

        /// <summary>
        /// Comment from the data model entity PackageDiagram, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink")]
        public virtual IList<PackageImportLink> PackageImportLinks
        {
            get
            {
                // A new list is built on every read, so adding to or removing from the returned
                // list does not change the entity's children.
                IList<PackageImportLink> returnValue = new List<PackageImportLink>();

                // When no entity is wrapped, the result is an empty list rather than null, so
                // callers can enumerate it without a null check.
                if (Instance == null)
                {
                    return returnValue;
                }

                // OfType drops every child that is not an edge, and the Where keeps only exact,
                // case-sensitive matches of the subtype name; for example, an edge whose
                // SubtypeName is the PackageMergeLink name is skipped here and shows up only in
                // PackageMergeLinks.
                foreach (IAbstractDiagramEdge value in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink"))
                {
                    // Each read makes new wrapper objects, so two reads give distinct wrappers for
                    // the same child entity and comparing them by reference does not show that
                    // they match.
                    returnValue.Add(new PackageImportLink(RiaSession, value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity PackageDiagram, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")]
        public virtual IList<PackageNode> PackageNodes
        {
            get
            {
                IList<PackageNode> returnValue = new List<PackageNode>();

                if (Instance == null)
                {
                    return returnValue;
                }

                // Same filtering as for import links, except that only nodes survive OfType, so an
                // edge with a matching subtype name would still be left out.
                foreach (IAbstractDiagramNode value in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode"))
                {
                    returnValue.Add(new PackageNode(RiaSession, value));
                }

                return returnValue;
            }
        }

        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IPackage Package
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // The typed lookup goes through GetParentAs, so which parent counts as a package
                // is decided there, not here.
                return Instance.GetParentAs<IPackage>();
            }

            // Package, ParentAsPattern and Parent all write the same Instance.Parent, so setting
            // any one of them replaces whatever owner the others had set.
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // A null value clears the parent outright.
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }

        /// <summary>
        /// Gives the base class access to the raw entity behind this wrapper.
        /// </summary>
        public override object GetInstance() => Instance;

        public override bool IsEntityTransient
        {
            // This and the next two state flags are read straight from the wrapped entity with no
            // null guard, so Instance must be set when they are used.
            get => Instance.IsEntityTransient;
        }

        public override bool IsEntityPersistent
        {
            get => Instance.IsEntityPersistent;
        }

        public override bool IsEntityDeleted
        {
            get => Instance.IsEntityDeleted;
        }

        /// <summary>
        /// Comment from the data model entity PackageDiagram, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink")]
        public virtual IList<PackageMergeLink> PackageMergeLinks
        {
            get
            {
                // Same pattern as PackageImportLinks: a fresh list, an empty result with no
                // entity, and only edges with the exact PackageMergeLink subtype name.
                IList<PackageMergeLink> returnValue = new List<PackageMergeLink>();

                if (Instance == null)
                {
                    return returnValue;
                }

                foreach (IAbstractDiagramEdge value in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink"))
                {
                    returnValue.Add(new PackageMergeLink(RiaSession, value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity PackageDiagram, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageContainmentLink")]
        public virtual IList<PackageContainmentLink> PackageContainmentLinks
        {
            get
            {
                // Same pattern again, keeping only edges whose subtype name is the
                // PackageContainmentLink name.
                IList<PackageContainmentLink> returnValue = new List<PackageContainmentLink>();

                if (Instance == null)
                {
                    return returnValue;
                }

                foreach (IAbstractDiagramEdge value in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageContainmentLink"))
                {
                    returnValue.Add(new PackageContainmentLink(RiaSession, value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Property for the Name element of the Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram entity 
        /// </summary>
        /// <value>
        /// Comment from the data model entity Name 
        /// </value>
        [DomainElementInstancePropertyAttribute]
        public string Name
        {
            // Reads and writes pass straight through to the entity, with no null guard and no
            // check of the value.
            get => Instance.Name;
            set => Instance.Name = value;
        }

        /// <summary>
        /// Property for the StereoType navigation of the Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram entity 
        /// </summary>
        /// <value>
        /// Comment from the data model entity StereoType 
        /// </value>
        [SubsetsAttribute(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            // Pass-through like Name; the setter assigns whatever is given, null included.
            get => Instance.StereoType;
            set => Instance.StereoType = value;
        }

        /// <summary>
        /// Comment from the data model entity AllProperties, referenced by the side AllProperties, multiplicity 1..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            // The collection comes from the entity as read-only, so items are changed only through
            // AddItemToAllProperties and RemoveItemFromAllProperties.
            get => Instance.AllProperties;
        }

        /// <summary>
        /// Add an item to the navigation AllProperties
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            // Forwards directly; any check for duplicates or null items is left to the entity's
            // own method.
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Remove an item from the navigation AllProperties
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            // Forwards directly; the result of removing an item that is not in the collection
            // depends on the entity's method.
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Comment from the data model entity ReqPackageDiagramNode, referenced by the side DiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode")]
        public virtual IList<RequirementPackageDiagramNode> ReqPackageDiagramNodes
        {
            get
            {
                IList<RequirementPackageDiagramNode> returnValue = new List<RequirementPackageDiagramNode>();

                if (Instance == null)
                {
                    return returnValue;
                }

                // This property reads DiagramElements, while ChildReqPackageDiagramNodes filters
                // the same subtype name out of ChildDiagramElements; the two can return different
                // sets.
                foreach (IAbstractDiagramNode value in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
                {
                    returnValue.Add(new RequirementPackageDiagramNode(RiaSession, value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity PackageDiagramReference, referenced by the side Clients, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagramReference")]
        public virtual IList<PackageDiagramReference> PackageDiagramReferences
        {
            get
            {
                IList<PackageDiagramReference> returnValue = new List<PackageDiagramReference>();

                if (Instance == null)
                {
                    return returnValue;
                }

                // Dependencies come from the Clients side of the entity, and only
                // IDomainDependency items with the PackageDiagramReference subtype name are kept.
                foreach (IDomainDependency value in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagramReference"))
                {
                    returnValue.Add(new PackageDiagramReference(RiaSession, value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity RefinesReqRship, referenced by the side Servers, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship")]
        public virtual IList<IDomainEntityWrapper> RefinesReqRship
        {
            get
            {
                IList<IDomainEntityWrapper> returnValue = new List<IDomainEntityWrapper>();

                // The null-conditional covers both a missing entity and a missing Servers
                // collection, and either case gives an empty list.
                if (Instance?.Servers == null)
                {
                    return returnValue;
                }

                // Unlike the Clients-based properties, this one reads the Servers side of the
                // entity.
                foreach (IDomainDependency value in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
                {
                    // The wrapper type lives in another component, so it is resolved by its name
                    // string through EntityService.GetWrapperInstance and handed back as
                    // IDomainEntityWrapper rather than built with a constructor.
                    returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship", value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Runs every registered validator and joins their messages; with no validators the result
        /// is an empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                // The accumulator starts empty, and that is how the first message is told apart
                // from later ones when placing separators.
                string result = string.Empty;

                // Going through GetInvocationList collects each validator's return value; invoking
                // the multicast delegate directly would return only the last validator's string.
                foreach (Func<RiaSession, PackageDiagram, string> component in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PackageDiagram, string>>())
                {
                    // A newline goes before a message only when something has already been
                    // gathered: results "a" then "b" give "a", newline, "b"; results "" then "b"
                    // give just "b"; results "a" then "" give "a" followed by a newline.
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + component(RiaSession, this);
                }
                return result;
            }

            return string.Empty;
        }

        /// <summary>
        /// The chain is public to read but can be changed only through AddValidationMethod and
        /// RemoveValidationMethod.
        /// </summary>
        public static Func<RiaSession, PackageDiagram, string> ValidationMethod
        {
            get => _validationMethod;

            // Interlocked.Exchange replaces the static field in one atomic write.
            private set => Interlocked.Exchange(ref _validationMethod, value);
        }

        /// <summary>
        /// Passes the changed property's name to every handler in the update chain, in the order
        /// they were registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {            
            if (UpdatedMethod != null)
            {
                // A multicast call stops at the first handler that throws, so handlers after it do
                // not run for that update.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Shared by every PackageDiagram; changed only through AddUpdatedMethod and
        /// RemoveUpdatedMethod.
        /// </summary>
        public static Action<RiaSession, PackageDiagram, string> UpdatedMethod
        {
            get => _updatedMethod;

            private set => Interlocked.Exchange(ref _updatedMethod, value);
        }

        /// <summary>
        /// Runs every registered delete handler with this wrapper and its session; it does nothing
        /// when none are registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Static like the other hook chains, so a handler registered once is called for every
        /// deleted PackageDiagram.
        /// </summary>
        public static Action<RiaSession, PackageDiagram> DeletedMethod
        {
            get => _deletedMethod;
            
            private set => Interlocked.Exchange(ref _deletedMethod, value);
        }

        /// <summary>
        /// Comment from the data model entity ViewGroupReferenceItem, referenced by the side Clients, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                // Same Clients-side filter as PackageDiagramReferences, but for the
                // ViewGroupReferenceItem subtype name; the wrapper is resolved by name because its
                // type lives in another component.
                IList<IDomainEntityWrapper> returnValue = new List<IDomainEntityWrapper>();

                // Both a missing entity and a missing Clients collection give an empty list.
                if (Instance?.Clients == null)
                {
                    return returnValue;
                }

                foreach (IDomainDependency value in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                    returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Add an element to the validate method list
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, PackageDiagram, string> validationMethod)
        {
            // Delegate.Combine with a null chain just returns the new handler; adding the same
            // handler twice makes it run twice, and each of its messages then appears in
            // Validate's result.
            ValidationMethod = (Func<RiaSession, PackageDiagram, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes an element from the validate method list
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, PackageDiagram, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching registration; removing a handler that
            // was never added leaves the chain as it was, and removing the only one sets it to
            // null.
            ValidationMethod = (Func<RiaSession, PackageDiagram, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Add an element to the updated method list
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, PackageDiagram, string> updatedMethod)
        {
            // Same Combine rules as for validators: a handler that is added twice runs twice for
            // every update.
            UpdatedMethod = (Action<RiaSession, PackageDiagram, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes an element from the updated method list
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, PackageDiagram, string> updatedMethod)
        {
            // Removing the last update handler sets the chain back to null, so EntityUpdated does
            // nothing afterwards.
            UpdatedMethod = (Action<RiaSession, PackageDiagram, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs every registered save handler with this wrapper and its session; it does nothing
        /// when none are registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, PackageDiagram> SavedMethod
        {
            get => _savedMethod;

            private set => Interlocked.Exchange(ref _savedMethod, value);
        }

        /// <summary>
        /// Add an element to the saved method list
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, PackageDiagram> savedMethod)
        {
            // Combine order is call order: handlers run in the order they were added.
            SavedMethod = (Action<RiaSession, PackageDiagram>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes an element from the saved method list
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, PackageDiagram> savedMethod)
        {
            // Only one registration is removed per call, so a handler added twice must be removed
            // twice.
            SavedMethod = (Action<RiaSession, PackageDiagram>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Add an element to the deleted method list
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, PackageDiagram> deletedMethod)
        {
            // Same Combine rules as for the other chains.
            DeletedMethod = (Action<RiaSession, PackageDiagram>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes an element from the deleted method list
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, PackageDiagram> deletedMethod)
        {
            // Same Remove rules as for the other chains.
            DeletedMethod = (Action<RiaSession, PackageDiagram>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Comment from the data model entity NoteNode, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode")]
        public virtual IList<IDomainEntityWrapper> NoteNodes
        {
            get
            {
                // The two diagram-component properties below follow the same pattern: nodes or
                // edges from ChildDiagramElements, filtered by subtype name and wrapped by name
                // lookup.
                IList<IDomainEntityWrapper> returnValue = new List<IDomainEntityWrapper>();

                if (Instance?.ChildDiagramElements == null)
                {
                    return returnValue;
                }

                // Only nodes survive OfType, so a matching subtype name on an edge would not be
                // picked up.
                foreach (IAbstractDiagramNode value in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
                {
                    returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode", value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity ExplainsLink, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink")]
        public virtual IList<IDomainEntityWrapper> ExplainsLinks
        {
            get
            {
                IList<IDomainEntityWrapper> returnValue = new List<IDomainEntityWrapper>();

                if (Instance?.ChildDiagramElements == null)
                {
                    return returnValue;
                }

                // This one keeps edges instead of nodes.
                foreach (IAbstractDiagramEdge value in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
                {
                    returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink", value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Static chain for lifecycle changes, changed only through the two methods below.
        /// </summary>
        public static Action<RiaSession, PackageDiagram> EntityLifecycleUpdatedMethod
        {
            get => _entityLifecycleUpdatedMethod;
            
            private set => Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PackageDiagram> entityLifecycleUpdatedMethod)
        {
            // Same Combine rules as for the other chains.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageDiagram>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PackageDiagram> entityLifecycleUpdatedMethod)
        {
            // Same Remove rules as for the other chains.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageDiagram>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs every lifecycle handler with this wrapper and its session; it does nothing when
        /// none are registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Runs the same update chain as EntityUpdated, using a null-conditional call instead
            // of an explicit check.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        /// <summary>
        /// Property for the Pattern parent navigation of the Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram entity 
        /// </summary>
        /// <value>
        /// Comment from the data model entity Owner 
        /// </value>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual Pattern ParentAsPattern
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // Asks the entity for its parent as a Pattern; which parent qualifies is decided
                // by GetParentAs.
                return Instance.GetParentAs<Pattern>();
            }

            // Follows the same rules as the Package setter: null clears the parent, and an equal
            // value is not written again.
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }

        /// <summary>
        /// The owning element of a diagram that is placed under neither a package nor a pattern.
        /// </summary>
        public virtual IElement Parent
        {
            get
            {
                // Returns the raw owner with no type filtering, so it also returns a package or
                // pattern owner.
                return Instance == null ? null : Instance.Parent;
            }

            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Unlike the Package and ParentAsPattern setters, this writes without comparing
                // with the current parent, and null clears it.
                Instance.Parent = value;
            }
        }

        /// <summary>
        /// Property for the Element navigation of the Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram entity 
        /// </summary>
        /// <value>
        /// Comment from the data model entity SemanticElement 
        /// </value>
        [SubsetsAttribute(typeof(IDiagramElement), "SemanticElement")]
        public virtual IElement DiagramContext
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // The diagram's context comes from the entity's semantic element, read as IElement
                // through GetSemanticElementAs.
                return Instance.GetSemanticElementAs<IElement>();
            }

            set
            {
                if (Instance == null)
                {
                    return;
                }

                // A null value clears the semantic element; otherwise it is written only when it
                // differs from the current one by Equals.
                if (value == null)
                {
                    Instance.SemanticElement = null;
                }
                else if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
                {
                    Instance.SemanticElement = value;
                }
            }
        }

        /// <summary>
        /// Comment from the data model entity ReqDiagramNode, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
        {
            get
            {
                // The requirement-node properties below share one pattern: an empty list when the
                // entity or its ChildDiagramElements is missing, otherwise nodes filtered by one
                // exact subtype name and wrapped by name lookup.
                IList<IDomainEntityWrapper> returnValue = new List<IDomainEntityWrapper>();

                if (Instance?.ChildDiagramElements == null)
                {
                    return returnValue;
                }

                foreach (IAbstractDiagramNode value in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
                {
                    returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode", value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity ReqBlockDiagramNode, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqBlockDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> returnValue = new List<IDomainEntityWrapper>();

                if (Instance?.ChildDiagramElements == null)
                {
                    return returnValue;
                }

                foreach (IAbstractDiagramNode value in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
                {
                    returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode", value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity ReqPackageDiagramNode, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode")]
        public virtual IList<RequirementPackageDiagramNode> ChildReqPackageDiagramNodes
        {
            get
            {
                // The guard checks only Instance, so this getter relies on ChildDiagramElements
                // being present, unlike the null-conditional guards around it.
                IList<RequirementPackageDiagramNode> returnValue = new List<RequirementPackageDiagramNode>();

                if (Instance == null)
                {
                    return returnValue;
                }

                // Same subtype name as ReqPackageDiagramNodes, but read from ChildDiagramElements
                // instead of DiagramElements.
                foreach (IAbstractDiagramNode value in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
                {
                    // This wrapper type is constructed directly instead of being looked up by
                    // name.
                    returnValue.Add(new RequirementPackageDiagramNode(RiaSession, value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity ReqClassDiagramNode, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqClassDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> returnValue = new List<IDomainEntityWrapper>();

                if (Instance?.ChildDiagramElements == null)
                {
                    return returnValue;
                }

                foreach (IAbstractDiagramNode value in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
                {
                    // Looked up by name like the other requirement nodes; the type name in the
                    // call must match the one in the filter so that the wrapper fits the entity.
                    returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode", value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity ReqUseCaseDiagramNode, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> returnValue = new List<IDomainEntityWrapper>();

                if (Instance?.ChildDiagramElements == null)
                {
                    return returnValue;
                }

                foreach (IAbstractDiagramNode value in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
                {
                    // Same name-lookup pattern, here for the use-case subtype name.
                    returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode", value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity ReqInternalBlockDiagramNode, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqInternalBlockDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> returnValue = new List<IDomainEntityWrapper>();

                if (Instance?.ChildDiagramElements == null)
                {
                    return returnValue;
                }

                foreach (IAbstractDiagramNode value in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
                {
                    // Same name-lookup pattern, here for the internal-block subtype name.
                    returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode", value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity GoalDiagramNode, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildGoalDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> returnValue = new List<IDomainEntityWrapper>();

                if (Instance?.ChildDiagramElements == null)
                {
                    return returnValue;
                }

                foreach (IAbstractDiagramNode value in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
                {
                    // Same pattern; the subtype and wrapper name strings here use the
                    // GoalEntityWrapper namespace segment exactly as written, and a match depends
                    // on that exact spelling.
                    returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode", value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity ActivityDiagramNode, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> returnValue = new List<IDomainEntityWrapper>();

                if (Instance?.ChildDiagramElements == null)
                {
                    return returnValue;
                }

                foreach (IAbstractDiagramNode value in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
                {
                    // Same pattern, here for activity nodes.
                    returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode", value));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Comment from the data model entity SystemContextDiagramNode, referenced by the side ChildDiagramElements, multiplicity 0..*
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> returnValue = new List<IDomainEntityWrapper>();

                if (Instance?.ChildDiagramElements == null)
                {
                    return returnValue;
                }

                foreach (IAbstractDiagramNode value in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
                {
                    // Same pattern, with the same GoalEntityWrapper namespace segment as the goal
                    // nodes; the filter and the lookup must use the identical string.
                    returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode", value));
                }

                return returnValue;
            }
        }
    }
}
