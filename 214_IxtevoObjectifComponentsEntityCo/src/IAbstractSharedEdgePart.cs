/*
 * Models one shared segment of a diagram edge inside an ownership tree built on Owner and
 * OwnedElements. A segment's owner is either the edge itself (MultiEdge) or an earlier shared
 * segment (PreviousSharedPart), and the segments and unique parts it owns are found by filtering
 * OwnedElements by type. GetEdge walks up the owner chain to the edge, and
 * GetAllFollowingSharedParts walks down the chain depth-first. Static delegate lists, shared by
 * every instance of this type, hold validation, save, delete and update hooks. The lifecycle
 * overrides and InvokeUpdatedMethods call these hooks, each one before or after the base behaviour
 * in a fixed order.
 */
#pragma warning disable 1591
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
    
    
    /// <summary>
    /// There are no comments for IAbstractSharedEdgePart in the schema.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.AccessScope.DeviatingRequiredAccessKindForDeleteAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    [Ixtevo.RiaFramework.RiaServices.AccessScope.DeviatingRequiredAccessKindForInsertAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
    [Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("IAbstractSharedEdgePart")]
    public partial class IAbstractSharedEdgePart : IDiagramElement {
        
        /// <summary>
        /// Backing store for WaypointsAsString; this class only keeps the string and never parses
        /// or checks its format.
        /// </summary>
        private string _waypointsAsString;
        
        /// <summary>
        /// There are no comments for WaypointsAsString in the schema.
        /// </summary>
        public virtual string WaypointsAsString {
            get {
                return this._waypointsAsString;
            }
            set {
                this._waypointsAsString = value;
            }
        }
        
        private System.Collections.Generic.IList<IAbstractSharedEdgePart> _followingSharedParts = new System.Collections.Generic.List<IAbstractSharedEdgePart>();
        
        /// <summary>
        /// There are no comments for FollowingSharedParts in the schema.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<IAbstractSharedEdgePart> FollowingSharedParts {
            // Builds a new list on every read, so the result is a snapshot: elements added to
            // OwnedElements later do not show up in an earlier returned collection, and callers
            // cannot change ownership through it.
            get {
                System.Collections.Generic.IList<IAbstractSharedEdgePart> subsettedItems = new System.Collections.Generic.List<IAbstractSharedEdgePart>();
                // A null OwnedElements gives an empty collection rather than null.
                if ((this.OwnedElements != null)) {
                    foreach (IElement element in this.OwnedElements) {
                        IAbstractSharedEdgePart item = (element as IAbstractSharedEdgePart);
                        if ((item != null)) {
                            subsettedItems.Add(item);
                        }
                    }
                }
                // Any owned element that is not an IAbstractSharedEdgePart, for example a unique
                // part, was dropped by the `as` test above.
                return new System.Collections.ObjectModel.ReadOnlyCollection<IAbstractSharedEdgePart>(subsettedItems);
            }
        }
        
        private System.Collections.Generic.IList<IAbstractUniqueEdgePart> _uniqueParts = new System.Collections.Generic.List<IAbstractUniqueEdgePart>();
        
        /// <summary>
        /// There are no comments for UniqueParts in the schema.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<IAbstractUniqueEdgePart> UniqueParts {
            // Same filtering as FollowingSharedParts, but it keeps only IAbstractUniqueEdgePart
            // children; each call returns a new read-only snapshot.
            get {
                System.Collections.Generic.IList<IAbstractUniqueEdgePart> subsettedItems = new System.Collections.Generic.List<IAbstractUniqueEdgePart>();
                if ((this.OwnedElements != null)) {
                    foreach (IElement element in this.OwnedElements) {
                        IAbstractUniqueEdgePart item = (element as IAbstractUniqueEdgePart);
                        if ((item != null)) {
                            subsettedItems.Add(item);
                        }
                    }
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<IAbstractUniqueEdgePart>(subsettedItems);
            }
        }
        
        /// <summary>
        /// There are no comments for PreviousSharedPart in the schema.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IAbstractSharedEdgePart PreviousSharedPart {
            // PreviousSharedPart and MultiEdge are two typed views of the one Owner value, so at
            // most one of them is non-null at a time.
            get {
                IElement subsettedProperty = this.InternalGetOwner();
                // When the owner is still an NHibernate proxy and a session is attached, it is
                // reloaded by Id and unproxied so that the `as` test below sees the concrete type
                // rather than the proxy class.
                if ((subsettedProperty is NHibernate.Proxy.INHibernateProxy 
                            && (this._session != null))) {
                    subsettedProperty = this._session.Get<IAbstractSharedEdgePart>(subsettedProperty.Id);
                    if ((subsettedProperty != null)) {
                        subsettedProperty = ((IAbstractSharedEdgePart)(this._session.GetSessionImplementation().PersistenceContext.Unproxy(subsettedProperty)));
                    }
                }
                // Returns null when the owner is an edge rather than a shared part, or when there
                // is no owner.
                return (subsettedProperty as IAbstractSharedEdgePart);
            }
            // Assigning here replaces Owner, so a MultiEdge owner is dropped. Owner is written
            // only when it differs from value, or when it is currently null.
            set {
                if ((this.Owner == null) 
                            || !this.Owner.Equals(value)) {
                    this.Owner = value;
                }
            }
        }
        
        /// <summary>
        /// There are no comments for MultiEdge in the schema.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IAbstractDiagramEdge MultiEdge {
            // Resolves the owner the same way as PreviousSharedPart, but as an edge. It returns
            // null when this part hangs off another shared part.
            get {
                IElement subsettedProperty = this.InternalGetOwner();
                if ((subsettedProperty is NHibernate.Proxy.INHibernateProxy 
                            && (this._session != null))) {
                    subsettedProperty = this._session.Get<IAbstractDiagramEdge>(subsettedProperty.Id);
                    if ((subsettedProperty != null)) {
                        subsettedProperty = ((IAbstractDiagramEdge)(this._session.GetSessionImplementation().PersistenceContext.Unproxy(subsettedProperty)));
                    }
                }
                // Returns null when the owner is a shared part rather than an edge.
                return (subsettedProperty as IAbstractDiagramEdge);
            }
            set {
                if ((this.Owner == null) 
                            || !this.Owner.Equals(value)) {
                    this.Owner = value;
                }
            }
        }
        
        protected override void OnLoad() {
            base.OnLoad();
        }
        
        /// <summary>
        /// The base save logic runs first, so SavedMethod handlers see the entity after it has been
        /// prepared.
        /// </summary>
        protected override void OnSave() {
            base.OnSave();
            if ((SavedMethod != null)) {
                SavedMethod(this._session, this);
            }
        }
        
        protected override void OnUpdate() {
            base.OnUpdate();
        }
        
        /// <summary>
        /// The delete handlers run before base.OnDelete, so they still see the entity as it was
        /// before the base deletion steps.
        /// </summary>
        protected override void OnDelete() {
            if ((DeletedMethod != null)) {
                DeletedMethod(this._session, this);
            }
            base.OnDelete();
        }
        
        /// <summary>
        /// base.Validate runs first; if it throws, none of this type's validators are called.
        /// </summary>
        public override void Validate() {
            base.Validate();
            if ((ValidationMethod != null)) {
                string message = string.Empty;
                // Calls each registered validator in the order it was registered and appends the
                // strings they return. A validator that returns null or an empty string adds no
                // text.
                foreach (System.Func<IAbstractSharedEdgePart, NHibernate.ISession, string> item in ValidationMethod.GetInvocationList().Cast<System.Func<IAbstractSharedEdgePart, NHibernate.ISession, string>>()) {
                    message = (message + (item(this, this._session) + ((string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine))));
                }
                // Throws if at least one validator returned non-empty text; the exception carries
                // all of the collected text in one message.
                if (!string.IsNullOrEmpty(message)) {
                    throw new NHibernate.Classic.ValidationFailure(message);
                }
            }
        }
        
        /// <summary>
        /// Lazy, depth-first, pre-order walk down the chain of shared parts. Example: A owns B and
        /// C, and B owns D; A.GetAllFollowingSharedParts(true) yields A, B, D, C, while false
        /// yields B, D, C. It relies on ownership forming a tree, and the recursion depth grows
        /// with the length of the chain.
        /// </summary>
        protected internal virtual System.Collections.Generic.IEnumerable<IAbstractSharedEdgePart> GetAllFollowingSharedParts(bool includeThis) {
            if (includeThis) {
                yield return this;
            }
            // Each level reads FollowingSharedParts again, so the walk reflects OwnedElements as
            // they are while it is being enumerated.
            System.Collections.Generic.IEnumerable<IAbstractSharedEdgePart> followingParts = this.FollowingSharedParts;
            if ((followingParts != null)) {
                foreach (IAbstractSharedEdgePart followingPart in followingParts) {
                    foreach (IAbstractSharedEdgePart part in followingPart.GetAllFollowingSharedParts(true)) {
                        yield return part;
                    }
                }
            }
        }
        
        /// <summary>
        /// Climbs owner links until it reaches a part that an edge owns directly. Example: part P3
        /// is owned by P2, P2 by P1, and P1 by edge E, so P3.GetEdge() returns E after three calls.
        /// </summary>
        protected internal virtual IAbstractDiagramEdge GetEdge() {
            if ((this.MultiEdge != null)) {
                return this.MultiEdge;
            }
            // Requires every shared part without a MultiEdge to have a PreviousSharedPart; a null
            // owner at this point raises NullReferenceException.
            return this.PreviousSharedPart.GetEdge();
        }
        
        /// <summary>
        /// Static, so the validators are shared by all instances of this type. They are separate
        /// from the hooks of base or sibling types.
        /// </summary>
        private static System.Func<IAbstractSharedEdgePart, NHibernate.ISession, string> _validationMethod;
        
        /// <summary>
        /// There are no comments for ValidationMethod in the schema.
        /// </summary>
        public static System.Func<IAbstractSharedEdgePart, NHibernate.ISession, string> ValidationMethod {
            get {
                return _validationMethod;
            }
            private set {
                // Writes the new delegate with Interlocked.Exchange, and the Add and Remove
                // methods store their result through this setter.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        /// <summary>
        /// There are no comments for AddValidationMethod(Func&lt;IAbstractSharedEdgePart, ISession, String&gt;) in the schema.
        /// </summary>
        public static void AddValidationMethod(System.Func<IAbstractSharedEdgePart, NHibernate.ISession, string> validationMethod) {
            // Delegate.Combine with a null current value simply returns the new delegate, so the
            // first registration needs no special case.
            ValidationMethod = System.Delegate.Combine(ValidationMethod, validationMethod) as System.Func<IAbstractSharedEdgePart, NHibernate.ISession, string>;
        }
        
        /// <summary>
        /// There are no comments for RemoveValidationMethod(Func&lt;IAbstractSharedEdgePart, ISession, String&gt;) in the schema.
        /// </summary>
        public static void RemoveValidationMethod(System.Func<IAbstractSharedEdgePart, NHibernate.ISession, string> validationMethod) {
            // Delegate.Remove drops the last matching registration. Removing the only one leaves
            // null, which turns validation off for this type.
            ValidationMethod = System.Delegate.Remove(ValidationMethod, validationMethod) as System.Func<IAbstractSharedEdgePart, NHibernate.ISession, string>;
        }
        
        /// <summary>
        /// Delete hooks, invoked from OnDelete with the current session and the entity, and
        /// registered through AddDeletedMethod and RemoveDeletedMethod.
        /// </summary>
        private static System.Action<NHibernate.ISession, IAbstractSharedEdgePart> _deletedMethod;
        
        /// <summary>
        /// There are no comments for DeletedMethod in the schema.
        /// </summary>
        public static System.Action<NHibernate.ISession, IAbstractSharedEdgePart> DeletedMethod {
            get {
                return _deletedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        
        /// <summary>
        /// There are no comments for AddDeletedMethod(Action&lt;ISession, IAbstractSharedEdgePart&gt;) in the schema.
        /// </summary>
        public static void AddDeletedMethod(System.Action<NHibernate.ISession, IAbstractSharedEdgePart> deletedMethod) {
            DeletedMethod = System.Delegate.Combine(DeletedMethod, deletedMethod) as System.Action<NHibernate.ISession, IAbstractSharedEdgePart>;
        }
        
        /// <summary>
        /// There are no comments for RemoveDeletedMethod(Action&lt;ISession, IAbstractSharedEdgePart&gt;) in the schema.
        /// </summary>
        public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, IAbstractSharedEdgePart> deletedMethod) {
            DeletedMethod = System.Delegate.Remove(DeletedMethod, deletedMethod) as System.Action<NHibernate.ISession, IAbstractSharedEdgePart>;
        }
        
        /// <summary>
        /// Update hooks, which receive the changed property's name; they are invoked only through
        /// InvokeUpdatedMethods, not from OnUpdate.
        /// </summary>
        private static System.Action<NHibernate.ISession, IAbstractSharedEdgePart, string> _updatedMethod;
        
        /// <summary>
        /// There are no comments for UpdatedMethod in the schema.
        /// </summary>
        public static System.Action<NHibernate.ISession, IAbstractSharedEdgePart, string> UpdatedMethod {
            get {
                return _updatedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        
        /// <summary>
        /// There are no comments for AddUpdatedMethod(Action&lt;ISession, IAbstractSharedEdgePart, String&gt;) in the schema.
        /// </summary>
        public static void AddUpdatedMethod(System.Action<NHibernate.ISession, IAbstractSharedEdgePart, string> updatedMethod) {
            UpdatedMethod = System.Delegate.Combine(UpdatedMethod, updatedMethod) as System.Action<NHibernate.ISession, IAbstractSharedEdgePart, string>;
        }
        
        /// <summary>
        /// There are no comments for RemoveUpdatedMethod(Action&lt;ISession, IAbstractSharedEdgePart, String&gt;) in the schema.
        /// </summary>
        public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, IAbstractSharedEdgePart, string> updatedMethod) {
            UpdatedMethod = System.Delegate.Remove(UpdatedMethod, updatedMethod) as System.Action<NHibernate.ISession, IAbstractSharedEdgePart, string>;
        }
        
        /// <summary>
        /// Save hooks, invoked at the end of OnSave after the base logic.
        /// </summary>
        private static System.Action<NHibernate.ISession, IAbstractSharedEdgePart> _savedMethod;
        
        /// <summary>
        /// There are no comments for SavedMethod in the schema.
        /// </summary>
        public static System.Action<NHibernate.ISession, IAbstractSharedEdgePart> SavedMethod {
            get {
                return _savedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        
        /// <summary>
        /// There are no comments for AddSavedMethod(Action&lt;ISession, IAbstractSharedEdgePart&gt;) in the schema.
        /// </summary>
        public static void AddSavedMethod(System.Action<NHibernate.ISession, IAbstractSharedEdgePart> savedMethod) {
            SavedMethod = System.Delegate.Combine(SavedMethod, savedMethod) as System.Action<NHibernate.ISession, IAbstractSharedEdgePart>;
        }
        
        /// <summary>
        /// There are no comments for RemoveSavedMethod(Action&lt;ISession, IAbstractSharedEdgePart&gt;) in the schema.
        /// </summary>
        public static void RemoveSavedMethod(System.Action<NHibernate.ISession, IAbstractSharedEdgePart> savedMethod) {
            SavedMethod = System.Delegate.Remove(SavedMethod, savedMethod) as System.Action<NHibernate.ISession, IAbstractSharedEdgePart>;
        }
        
        /// <summary>
        /// There are no comments for InvokeUpdatedMethods() in the schema.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName) {
            // Copies the delegate into a local first, so a removal made between the null check and
            // the call cannot turn it into a null invocation.
            System.Action<NHibernate.ISession, IAbstractSharedEdgePart, string> updateMethod = UpdatedMethod;
            if ((updateMethod != null)) {
                updateMethod(this._session, this, propertyName);
            }
            // This type's handlers run before the base type's, so more specific hooks always fire
            // first.
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
#pragma warning restore 1591
