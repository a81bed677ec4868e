/*
 * Wraps a dependency element (IDomainDependency) as a reference from a package, its client end, to
 * a use case diagram, its server end. Name, stereotype and properties pass straight through to the
 * wrapped instance. Behaviour comes from static delegate chains shared by every instance of the
 * type. Other code registers handlers through the Add methods, and the overridden hooks (validate,
 * updated, deleted, saved, lifecycle updated) call them with this wrapper's session. A hook with
 * no registered handlers does nothing, and Validate then returns an empty string.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    [IsReferenceOfElement(typeof(UseCaseDiagram))]
    [DomainEntityWrapper(typeof(IDomainDependency))]
    [AllowedCopyMoveAction(CopyMoveAction.Move, false)]
    public class UseCaseDiagramReference : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// The handler fields are static, so there is one chain per wrapper type: a handler added
        /// once applies to every UseCaseDiagramReference in every session.
        /// </summary>
        private static Func<RiaSession, UseCaseDiagramReference, string> _validationMethod;

        private static Action<RiaSession, UseCaseDiagramReference, string> _updatedMethod;
        private static Action<RiaSession, UseCaseDiagramReference> _deletedMethod;
        private static Action<RiaSession, UseCaseDiagramReference> _savedMethod;
        private static Action<RiaSession, UseCaseDiagramReference> _entityLifecycleUpdatedMethod;
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set only by the constructors. One stores the element it is given, and the other creates
        /// a new element.
        /// </summary>
        public IDomainDependency Instance { get; private set; }
        public override Object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// The IsEntity flags read straight from Instance, so they report the wrapped element's
        /// state.
        /// </summary>
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }

        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }

        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
        /// <summary>
        /// Id and Version return 0 when no instance is held. Name, StereoType and the IsEntity
        /// flags read Instance without that check.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                if(Instance!=null)
                {
                    return Instance.Id;
                }
                else
                {
                    return 0L;
                }
            }
        }
        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                if(Instance!=null)
                {
                    return Instance.Version;
                }
                else
                {
                    return 0L;
                }
            }
        }
        /// <summary>
        /// Runs every registered validator in turn and joins their results with a line break
        /// between them.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var validationResult = String.Empty;
                // The invocation list is walked one handler at a time because invoking a multicast
                // Func directly would return only the last handler's result.
                foreach (Func<RiaSession, UseCaseDiagramReference, string> singleValidationMethod in ValidationMethod.GetInvocationList())
                {
                    // A separator is added only after a non-empty result. Handlers returning "A",
                    // "" and "B" build "A", then "A" plus a newline, then "A", two newlines and
                    // "B". Handlers returning "" then "B" give just "B". A null result
                    // concatenates as empty.
                    validationResult = validationResult + (String.IsNullOrEmpty(validationResult)? "" : Environment.NewLine) + singleValidationMethod.Invoke(RiaSession, this);
                }
                return validationResult;
            }
            return string.Empty;
        }

        public static Func<RiaSession, UseCaseDiagramReference, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so the chain changes only through AddValidationMethod and
            // RemoveValidationMethod.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        [DomainElementInstanceProperty]
        public String Name
        {
            get { return this.Instance.Name; }
            set { this.Instance.Name = value; }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return this.Instance.StereoType; }
            set { this.Instance.StereoType = value; }
        }

        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }
        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        public UseCaseDiagramReference(RiaSession session, IDomainDependency instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.RiaSession = session;
            // Instance holds the result of EntityService.UnproxyEntity rather than the argument as
            // passed.
            this.Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }

        public UseCaseDiagramReference(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            this.RiaSession = session;
            // A fresh element is tagged with this wrapper's full type name in SubtypeName. The
            // UseCaseDiagram getter uses the same kind of name check to decide whether a server
            // element is a use case diagram.
            this.Instance = new IDomainDependency();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagramReference";
        }
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage ParentPackage
        {
            // Returns null when no instance is held; otherwise it returns what
            // GetParentAs<IPackage> yields.
            get { return (Instance==null)?null:Instance.GetParentAs<IPackage>(); }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }

				// The parent is assigned only when it differs by Equals, so setting the current
				// package again leaves Instance.Parent untouched. A null value clears it above,
				// and the setter does nothing while no instance is held.
				if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
                    Instance.Parent = value;
				}
                
            }
        }

        [Subsets( typeof(IDependsRelationship), "ClientElement")]
        public virtual IPackage ClientPackage
        {
            get { return (Instance==null)?null:Instance.GetClientElementAs<IPackage>(); }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                }

				// Follows the same rule as ParentPackage, applied to the client end of the
				// dependency.
				if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value))
				{
                    Instance.ClientElement = value;
				}
                
            }
        }

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
        public virtual UseCaseDiagram UseCaseDiagram
        {
            get 
            { 
                if(Instance==null)
                    return null;
                var gen = Instance.GetServerElementAs<IAbstractDiagram>();
                // Only a server element whose SubtypeName is exactly the UseCaseDiagram wrapper's
                // full type name is wrapped; any other diagram, or none, gives null. Each read
                // builds a new UseCaseDiagram wrapper, so two reads return different objects.
                if (gen != null && gen.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                    return new UseCaseDiagram(RiaSession, gen);
                return null;
            }
            set
            {
                if(Instance==null)
                    return;

                if (value == null)
                {
                    Instance.ServerElement = null;
                    return;
                }

                // Compares and stores the diagram's wrapped Instance, not the wrapper. A new
                // wrapper around an element that Equals the current server element therefore does
                // not reassign ServerElement.
                if(Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
                {
                    Instance.ServerElement = value.Instance;
                }
                
            }
        }

        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // Invoking the multicast Action runs the handlers in registration order, and an
                // exception in one stops those after it.
                UpdatedMethod.Invoke(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, UseCaseDiagramReference, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod.Invoke(RiaSession, this);
            }
        }

        public static Action<RiaSession, UseCaseDiagramReference> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, UseCaseDiagramReference, string> validationMethod)
        {
            // Delegate combination appends, so adding the same handler twice makes it run twice.
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<RiaSession, UseCaseDiagramReference, string> validationMethod)
        {
            // Removal drops the last matching registration. Removing the only one leaves the chain
            // null, which the hooks treat as having no handlers.
            ValidationMethod -= validationMethod;
        }

        public static void AddUpdatedMethod(Action<RiaSession, UseCaseDiagramReference, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, UseCaseDiagramReference, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod.Invoke(RiaSession, this);
            }
        }

        public static Action<RiaSession, UseCaseDiagramReference> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }
        
        public static void AddSavedMethod(Action<RiaSession, UseCaseDiagramReference> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<RiaSession, UseCaseDiagramReference> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        public static void AddDeletedMethod(Action<RiaSession, UseCaseDiagramReference> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<RiaSession, UseCaseDiagramReference> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        public static Action<RiaSession, UseCaseDiagramReference> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseDiagramReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseDiagramReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod.Invoke(RiaSession, this);
            }

        }

        /// <summary>
        /// Runs the same UpdatedMethod chain as EntityUpdated, with the same null check.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
    }
}
