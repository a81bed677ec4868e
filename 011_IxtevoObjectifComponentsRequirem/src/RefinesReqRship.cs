/*
 * Wraps one IDomainDependency entity as a refines relationship: a source held in the entity's
 * ClientElement and a target requirement held in its ServerElement. Properties read and write
 * straight through to the wrapped entity. The typed getters compare the entity's SubtypeName
 * string and build a wrapper only on a match, returning null otherwise. Static delegate slots
 * shared by every instance collect validation, update, delete, save and lifecycle callbacks, which
 * the override hooks invoke with this wrapper's session. Every Source* setter writes the same
 * ClientElement field, so setting one source replaces whichever source was set before.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

#endregion

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    /// <summary>
    /// Both constructors below leave an IDomainDependency in Instance, and every member of the
    /// wrapper delegates to that entity.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainDependency))]
    public class RefinesReqRship : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These delegate fields are static, so they are shared by every RefinesReqRship. A
        /// callback registered through an Add method runs for all wrappers of this type, whichever
        /// session they belong to. Each field may hold a multicast delegate built up by several Add
        /// calls.
        /// </summary>
        private static Func<RiaSession, RefinesReqRship, string> _validationMethod;
        private static Action<RiaSession, RefinesReqRship, string> _updatedMethod;
        private static Action<RiaSession, RefinesReqRship> _deletedMethod;
        private static Action<RiaSession, RefinesReqRship> _savedMethod;
        private static Action<RiaSession, RefinesReqRship> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// The session given to the constructor is passed to every callback and to each wrapper
        /// that a navigation property creates.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// No data is cached in the wrapper itself, so two wrappers around the same entity see each
        /// other's changes at once.
        /// </summary>
        public IDomainDependency Instance { get; private set; }
        public override object GetInstance()
        {
            return Instance;
        }
        /// <summary>
        /// The three lifecycle flags are forwarded without a null check, unlike Id and Version,
        /// which fall back to 0.
        /// </summary>
        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }
        [DomainElementInstanceProperty()]
        public long Id
        {
            // Returns 0 when no entity is wrapped.
            get { return (Instance != null) ? Instance.Id : 0; }
        }
        [DomainElementInstanceProperty()]
        public long Version
        {
            get { return (Instance != null) ? Instance.Version : 0; }
        }
        /// <summary>
        /// Instance stores the result of EntityService.UnproxyEntity rather than the argument
        /// itself, and a null session or instance throws before anything is stored.
        /// </summary>
        public RefinesReqRship(RiaSession session, IDomainDependency instance)
        {
            if (session == null) { throw new ArgumentNullException("session"); }
            if (instance == null) { throw new ArgumentNullException("instance"); }
            RiaSession = session;
            Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }
        /// <summary>
        /// Creates a fresh entity and stamps it with this wrapper's full type name as SubtypeName.
        /// The subtype getters in this class compare against the same kind of full name, so the
        /// stamp is what lets such a getter accept this entity later.
        /// </summary>
        public RefinesReqRship(RiaSession session)
        {
            if (session == null) { throw new ArgumentNullException("session"); }
            RiaSession = session;
            Instance = new IDomainDependency();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship";
        }

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
        public virtual Requirement TargetRequirement
        {
            // Reads the server element as IDomainElement and wraps it only when its SubtypeName is
            // exactly the Requirement name. A server element with any other subtype makes this
            // return null even though one is set. Each read creates a new Requirement wrapper.
            get
            {
                if (Instance == null) { return null; }
                var modelElement = Instance.GetServerElementAs<IDomainElement>();
                if (modelElement != null)
                {
                    if (modelElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                    { return new Requirement(RiaSession, modelElement); }
                }
                return null;
            }
            set
            {
                if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.ServerElement = null;
                    return;
                }
                // Writes only when no server element is set or it differs from value.Instance, so
                // assigning the same requirement again leaves the entity untouched.
                if ((Instance.ServerElement == null) || !Instance.ServerElement.Equals(value.Instance))
                {
                    Instance.ServerElement = value.Instance;
                }
            }
        }
        [DomainElementInstanceProperty()]
        public string Name
        {
            // Name, StereoType and AllProperties do not check Instance for null, unlike Note and
            // the navigation properties.
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        [Subsets(typeof(IElement), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }
        /// <summary>
        /// AllProperties is exposed read-only, so these two methods are how items are added or
        /// removed; both act directly on the entity.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink")]
        public virtual IList<RequirementRefinesLink> RequirementRefinesLinks
        {
            get
            {
                // Builds a new list on every read, so adding to or removing from the returned list
                // does not change the entity. Only diagram elements that are IAbstractDiagramEdge
                // with the RequirementRefinesLink subtype are kept. For example, three diagram
                // elements of which two are such edges yield a list of two wrappers.
                IList<RequirementRefinesLink> wrappers = new List<RequirementRefinesLink>(); if (Instance == null) { return wrappers; }
                foreach (var dn in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink"))
                {
                    wrappers.Add(new RequirementRefinesLink(RiaSession, dn));
                }
                return wrappers;
            }
        }

        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual IElement SourceElement
        {
            get
            {
                if (Instance == null) { return null; }
                // Returns the client element as a plain IElement with no subtype filter, so it
                // also returns a diagram set through one of the typed Source* setters, as long as
                // it is an IElement.
                var modelElement = Instance.GetClientElementAs<IElement>();
                return modelElement;
            }
            set
            {
                if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                }
                // Compares against value itself, because the source here is a bare IElement and
                // not a wrapper with its own Instance.
                if ((Instance.ClientElement == null) || !Instance.ClientElement.Equals(value))
                {
                    Instance.ClientElement = value;
                }
            }
        }
        /// <summary>
        /// Add and Remove combine into this delegate through its private setter, which replaces the
        /// field with Interlocked.Exchange.
        /// </summary>
        public static Func<RiaSession, RefinesReqRship, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
        /// <summary>
        /// Runs each registered validator in order and joins their results with new lines. With
        /// validators returning "A" and "B" the result is "A", a new line, then "B". If the first
        /// returns "" and the second "B", the result is just "B", because no separator is added
        /// while str is still empty. With no validators it returns an empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string str = String.Empty;
                // GetInvocationList is needed because invoking a multicast Func directly returns
                // only the last delegate's result.
                foreach (Func<RiaSession, RefinesReqRship, string> item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, RefinesReqRship, string>>())
                {
                    str += (String.IsNullOrEmpty(str) ? "" : Environment.NewLine) + item(RiaSession, this);
                }
                return str;
            }
            else
            {
                return String.Empty;
            }
        }

        [Subsets(typeof(IElement), "Owner")]
        public virtual IElement ParentElement
        {
            get
            {
                if (Instance == null) { return null; }
                // Reads the entity's Parent as IElement.
                var modelElement = Instance.GetParentAs<IElement>();
                return modelElement;
            }
            set
            {
                if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
                // Like the other setters, assigns only when the parent is unset or differs, and a
                // null value clears Parent.
                if ((Instance.Parent == null) || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }

        /// <summary>
        /// Reads the client element as IDiagramElement. A null element turns into "" through the
        /// null-conditional, so the comparison fails and null is returned. A match is wrapped
        /// through EntityService.GetWrapperInstance using the subtype name rather than a direct
        /// constructor call. In the setter, value.GetInstance() is cast with as. A wrapper whose
        /// entity is not an IDiagramElement therefore passes null, and ClientElement is set to null
        /// whenever it was not null before.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
        public virtual IDomainEntityWrapper SourcePackageDiagram
        {
            get
            {
                if (Instance == null) { return null; }
                var modelElement = Instance.GetClientElementAs<IDiagramElement>();
                if ((modelElement?.SubtypeName ?? "") == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram", modelElement);
                }
                return null;
            }
            set
            {
                if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                }
                if ((Instance.ClientElement == null) || !Instance.ClientElement.Equals(value.GetInstance() as IDiagramElement))
                {
                    Instance.ClientElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        /// <summary>
        /// Same pattern as SourcePackageDiagram, for the ClassDiagram subtype.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
        public virtual IDomainEntityWrapper SourceClassDiagram
        {
            get
            {
                if (Instance == null) { return null; }
                var modelElement = Instance.GetClientElementAs<IDiagramElement>();
                if ((modelElement?.SubtypeName ?? "") == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram", modelElement);
                }
                return null;
            }
            set
            {
                if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                }
                if ((Instance.ClientElement == null) || !Instance.ClientElement.Equals(value.GetInstance() as IDiagramElement))
                {
                    Instance.ClientElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        /// <summary>
        /// Same pattern as SourcePackageDiagram, for the UseCaseDiagram subtype.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
        public virtual IDomainEntityWrapper SourceUseCaseDiagram
        {
            get
            {
                if (Instance == null) { return null; }
                var modelElement = Instance.GetClientElementAs<IDiagramElement>();
                if ((modelElement?.SubtypeName ?? "") == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", modelElement);
                }
                return null;
            }
            set
            {
                if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                }
                if ((Instance.ClientElement == null) || !Instance.ClientElement.Equals(value.GetInstance() as IDiagramElement))
                {
                    Instance.ClientElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        /// <summary>
        /// Same pattern as SourcePackageDiagram, for the BlockDiagram subtype.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
        public virtual IDomainEntityWrapper SourceBlockDiagram
        {
            get
            {
                if (Instance == null) { return null; }
                var modelElement = Instance.GetClientElementAs<IDiagramElement>();
                if ((modelElement?.SubtypeName ?? "") == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", modelElement);
                }
                return null;
            }
            set
            {
                if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                }
                if ((Instance.ClientElement == null) || !Instance.ClientElement.Equals(value.GetInstance() as IDiagramElement))
                {
                    Instance.ClientElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        /// <summary>
        /// Same pattern as SourcePackageDiagram, for the InternalBlockDiagram subtype.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
        public virtual IDomainEntityWrapper SourceInternalBlockDiagram
        {
            get
            {
                if (Instance == null) { return null; }
                var modelElement = Instance.GetClientElementAs<IDiagramElement>();
                if ((modelElement?.SubtypeName ?? "") == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram", modelElement);
                }
                return null;
            }
            set
            {
                if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                }
                if ((Instance.ClientElement == null) || !Instance.ClientElement.Equals(value.GetInstance() as IDiagramElement))
                {
                    Instance.ClientElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        [DomainElementInstanceProperty()]
        [LargeTextFormat("RTF")]
        public string Note
        {
            // Reading returns null and writing does nothing when no entity is wrapped.
            get { return (Instance != null) ? Instance.Note : null; }
            set { if (Instance != null) { Instance.Note = value; } }
        }
        public static Action<RiaSession, RefinesReqRship, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }
        /// <summary>
        /// Invokes the combined delegate once, which runs every registered update handler in the
        /// order they were added and passes along the changed property name.
        /// </summary>
        public override void EntityUpdated(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
        public static Action<RiaSession, RefinesReqRship> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }
        /// <summary>
        /// Runs every registered delete handler with this wrapper's session.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }
        /// <summary>
        /// Follows the usual delegate rules: adding the same method twice makes it run twice, and
        /// removing a method that was never added leaves the list unchanged.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, RefinesReqRship, String> validationMethod)
        {
            ValidationMethod += validationMethod;
        }
        public static void RemoveValidationMethod(Func<RiaSession, RefinesReqRship, String> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }
        public static void AddUpdatedMethod(Action<RiaSession, RefinesReqRship, String> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }
        public static void RemoveUpdatedMethod(Action<RiaSession, RefinesReqRship, String> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }
        public static Action<RiaSession, RefinesReqRship> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }
        /// <summary>
        /// Runs every registered save handler with this wrapper's session.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }
        public static void AddSavedMethod(Action<RiaSession, RefinesReqRship> savedMethod)
        {
            SavedMethod += savedMethod;
        }
        public static void RemoveSavedMethod(Action<RiaSession, RefinesReqRship> savedMethod)
        {
            SavedMethod -= savedMethod;
        }
        public static void AddDeletedMethod(Action<RiaSession, RefinesReqRship> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }
        public static void RemoveDeletedMethod(Action<RiaSession, RefinesReqRship> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }
        public static Action<RiaSession, RefinesReqRship> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RefinesReqRship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RefinesReqRship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }
        /// <summary>
        /// Runs every registered lifecycle handler with this wrapper's session.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        /// <summary>
        /// Has the same effect as EntityUpdated. The null-conditional reads UpdatedMethod once, so
        /// the check and the call use the same delegate.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
        public virtual RequirementsDiagram SourceRequirementsDiagram
        {
            get
            {
                if (Instance == null) { return null; }
                // Reads the client element as IAbstractDiagram and builds the RequirementsDiagram
                // wrapper directly, rather than through EntityService as the other diagram getters
                // do. Any other subtype returns null.
                var modelElement = Instance.GetClientElementAs<IAbstractDiagram>();
                if (modelElement != null)
                {
                    if (modelElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                    { return new RequirementsDiagram(RiaSession, modelElement); }
                }
                return null;
            }
            set
            {
                if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                }
                // Compares with value.Instance, the wrapped diagram entity, and not with the
                // wrapper object.
                if ((Instance.ClientElement == null) || !Instance.ClientElement.Equals(value.Instance))
                {
                    Instance.ClientElement = value.Instance;
                }
            }
        }

        [QueryAccessRestriction()]
        public string NoteAsPlainText
        {
            // Read-only companion to Note that returns null when no entity is wrapped.
            get { return (Instance != null) ? Instance.NoteAsPlainText : null; }
        }
    }
}
