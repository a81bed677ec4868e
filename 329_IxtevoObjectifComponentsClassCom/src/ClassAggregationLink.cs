/*
 * Wraps a diagram-edge entity as a typed aggregation link on a class diagram. Navigation
 * properties turn the edge's semantic element, owning diagram, source, target, common node and
 * topmost shared part into typed wrappers, and accept only entities whose SubtypeName equals the
 * expected wrapper's full type name. Static delegate chains, shared by every instance, hold
 * validation, update, delete, save and lifecycle hooks, and the instance overrides call them with
 * the wrapper's session. A static extension class goes the other way: from an aggregation it wraps
 * the diagram elements that carry the matching subtype names.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;


    [DomainEntityWrapperAttribute(typeof(IAbstractDiagramEdge))]
    public class ClassAggregationLink : AbstractDomainEntityWrapper
    {
        #region Class attributes
        /// <summary>
        /// Kept so that navigation getters can build new wrappers and query related entities in the
        /// same session this wrapper was created with.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// These delegate fields are static, so a hook registered here runs for every
        /// ClassAggregationLink in every session; they are written only through the private
        /// property setters below, which use Interlocked.Exchange.
        /// </summary>
        static Func<RiaSession, ClassAggregationLink, string> _validationMethod;
        static Action<RiaSession, ClassAggregationLink, string> _updatedMethod;
        static Action<RiaSession, ClassAggregationLink> _deletedMethod;
        static Action<RiaSession, ClassAggregationLink> _savedMethod;
        static Action<RiaSession, ClassAggregationLink> _entityLifecycleUpdatedMethod;
        #endregion

        #region EntityWrapper instance
        // Instance of the entity wrapped by this class.
        public IAbstractDiagramEdge Instance { get; private set; }

        /// <summary>
        /// Returns the wrapped edge entity typed as object, as the base wrapper contract requires.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }
        #endregion

        #region Persistence

        // Returns if an entity is Transient or not.
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }

        // Returns if an entity is persistent or not.
        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }

        // Returns if an entity is deleted or not.
        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
        #endregion

        #region Convenient properties

        // Id of the entity wrapped by this class.
        [DomainElementInstancePropertyAttribute]
        public Int64 Id { get { return this.Instance == null ? 0 : this.Instance.Id; } }
        // Version of the entity wrapped by this class.
        [DomainElementInstancePropertyAttribute]
        public Int64 Version { get { return this.Instance == null ? 0 : this.Instance.Version; } }

        // Name of the entity wrapped by this class.
        [DomainElementInstancePropertyAttribute]
        public string Name { get { return this.Instance.Name; } set { this.Instance.Name = value; } }
        #endregion

        #region Property related to IElement.StereoType - IStereoType

        [RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "StereoType")]
        public IStereoType StereoType { get { return this.Instance.StereoType; } set { this.Instance.StereoType = value; } }
        #endregion

        #region Property related to IElement.AllProperties - IProperty

        [RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties { get { return this.Instance.AllProperties; } }

        /// <summary>
        /// Forwards to the entity, so the wrapper keeps no copy of the collection; AllProperties
        /// always reflects the entity's current list.
        /// </summary>
        public void AddItemToAllProperties(IProperty item) { this.Instance.AddItemToAllProperties(item); }

        public void RemoveItemFromAllProperties(IProperty item) { this.Instance.RemoveItemFromAllProperties(item); }
        #endregion




        #region EntityWrapper constructor

        /// <summary>
        /// Wraps an existing edge; both arguments are required and a null for either throws
        /// ArgumentNullException before any state is set.
        /// </summary>
        public ClassAggregationLink(RiaSession session, IAbstractDiagramEdge instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");

            this.RiaSession = session;
            // Instance holds whatever EntityService.UnproxyEntity returns for the given edge, so
            // the equality checks in the setters compare against that object rather than the
            // argument.
            this.Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
        }

        /// <summary>
        /// Creates a brand-new edge entity for a new aggregation link in the given session.
        /// </summary>
        public ClassAggregationLink(RiaSession session)    
        {
            if (session == null)
                throw new ArgumentNullException("session");

            this.RiaSession = session;
            this.Instance = new IAbstractDiagramEdge();

            // The getters in this codebase and the extension class below recognise an aggregation
            // link only by this exact string, so an edge made here is found again as a
            // ClassAggregationLink; changing the text would hide such edges from those lookups.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink";
        }
        #endregion

        #region Property related to IDiagramElement.SemanticElement - IAggregation


        [RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IDiagramElement), "SemanticElement")]
        public virtual IAggregation Aggregation
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // Reads the semantic element through GetSemanticElementAs, typed as an
                // aggregation.
                return this.Instance.GetSemanticElementAs<IAggregation>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                // Null clears the semantic element; a non-null value is written only when it
                // differs from the current one, so assigning the same aggregation again leaves the
                // entity untouched.
                if (value == null)
                    this.Instance.SemanticElement = null;
                else
                {
                    if (this.Instance.SemanticElement == null || !this.Instance.SemanticElement.Equals(value))
                    {
                        this.Instance.SemanticElement = value;
                    }
                }
            }
        }
        #endregion

        #region Property related to IElement.Owner - ClassDiagram

        [RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
        public virtual ClassDiagram ClassDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // The parent is accepted only when it is a diagram with the ClassDiagram subtype
                // name; any other parent, such as a diagram of another kind, makes this getter
                // return null even though Parent is set.
                var parent = this.Instance.GetParentAs<IAbstractDiagram>();

                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
                {
                    // A fresh ClassDiagram wrapper is built on every read, so two reads give
                    // distinct wrapper objects around the same entity.
                    return new ClassDiagram(RiaSession, parent);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                    this.Instance.Parent = null;
                else
                {
                    // Compares against value.Instance, the wrapped diagram entity, because Parent
                    // stores entities, not wrappers.
                    if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                    {
                        this.Instance.Parent = value.Instance;
                    }
                }
            }
        }
        #endregion

        #region Property related to IAbstractDiagramEdge.Source - ClassNode

        public virtual ClassNode SourceNode
        {
            get
            {
                // Returns null when there is no entity or no source.
                var wrappee = this.Instance == null ? null : this.Instance.Source;
                if (wrappee == null)
                    return null;
                // If Source is not already typed as a diagram node, it is loaded again by Id
                // through QueryEntity in this session so that its SubtypeName can be checked.
                IAbstractDiagramNode entity = wrappee as IAbstractDiagramNode;
                if (entity == null)
                    entity = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, wrappee.Id);

                // Only nodes stamped with the ClassNode subtype name are wrapped; a source node of
                // any other subtype gives null.
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")
                {
                    return new ClassNode(RiaSession, entity);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Instance == null)
                    return;
                // Null detaches the source; otherwise the node's wrapped entity is written only
                // when it is not already the source.
                if (value == null)
                    this.Instance.Source = null;
                else
                {
                    if (this.Instance.Source == null || !this.Instance.Source.Equals(value.Instance))
                    {
                        this.Instance.Source = value.Instance;
                    }
                }
            }
        }
        #endregion

        #region Property related to IAbstractDiagramEdge.Target - ClassNode

        /// <summary>
        /// Same lookup and subtype filtering as SourceNode, applied to the edge's Target.
        /// </summary>
        public virtual ClassNode TargetNode
        {
            get
            {
                // Null when there is no entity or no target.
                var wrappee = this.Instance == null ? null : this.Instance.Target;
                if (wrappee == null)
                    return null;
                // A target not typed as a diagram node is reloaded by Id before the subtype check.
                IAbstractDiagramNode entity = wrappee as IAbstractDiagramNode;
                if (entity == null)
                    entity = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, wrappee.Id);

                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")
                {
                    return new ClassNode(RiaSession, entity);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Instance == null)
                    return;
                // Null clears the target; a non-null node is stored as its wrapped entity only
                // when it differs from the current target.
                if (value == null)
                    this.Instance.Target = null;
                else
                {
                    if (this.Instance.Target == null || !this.Instance.Target.Equals(value.Instance))
                    {
                        this.Instance.Target = value.Instance;
                    }
                }
            }
        }
        #endregion

        #region Property related to IAbstractDiagramEdge.TopmostSharedPart - ClassAggregationSharedPart

        [RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IAbstractDiagramEdge), "TopmostSharedPart", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart")]
        public virtual ClassAggregationSharedPart TopmostAggrSharedPart
        {
            get
            {
                // Null when there is no entity or no topmost shared part.
                var wrappee = this.Instance == null ? null : this.Instance.TopmostSharedPart;
                if (wrappee == null)
                    return null;
                // Resolved like the node properties, but as a shared edge part that must carry the
                // ClassAggregationSharedPart subtype name.
                IAbstractSharedEdgePart entity = wrappee as IAbstractSharedEdgePart;
                if (entity == null)
                    entity = EntityService.QueryEntity<IAbstractSharedEdgePart>(RiaSession, wrappee.Id);

                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart")
                {
                    return new ClassAggregationSharedPart(RiaSession, entity);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Instance == null)
                    return;
                // This setter never assigns TopmostSharedPart; it works through the part's
                // MultiEdge link instead. Null clears MultiEdge on the current topmost part, if
                // there is one, and a non-null part gets its MultiEdge set to this edge.
                if (value == null)
                {
                    if (this.Instance.TopmostSharedPart != null)
                        this.Instance.TopmostSharedPart.MultiEdge = null;
                }
                else
                {
                    if (this.Instance.TopmostSharedPart == null || !this.Instance.TopmostSharedPart.Equals(value.Instance))
                    {
                        // The new part is linked to this edge's entity; the previous topmost part
                        // is not touched here.
                        value.Instance.MultiEdge = this.Instance;
                    }
                }
            }
        }
        #endregion

        #region Property related to IAbstractDiagramEdge.CommonElement - ClassNode

        /// <summary>
        /// Resolves CommonElement the same way as the node properties and yields a ClassNode only
        /// for the ClassNode subtype.
        /// </summary>
        public virtual ClassNode CommonClassNode
        {
            get
            {
                // Null when there is no entity or no common element.
                var wrappee = this.Instance == null ? null : this.Instance.CommonElement;
                if (wrappee == null)
                    return null;
                IAbstractDiagramNode entity = wrappee as IAbstractDiagramNode;
                if (entity == null)
                    entity = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, wrappee.Id);

                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")
                {
                    return new ClassNode(RiaSession, entity);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Instance == null)
                    return;
                // Null clears the common element; otherwise the node's wrapped entity is written
                // only when it is not already the common element.
                if (value == null)
                    this.Instance.CommonElement = null;
                else
                {
                    if (this.Instance.CommonElement == null || !this.Instance.CommonElement.Equals(value.Instance))
                    {
                        this.Instance.CommonElement = value.Instance;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns an empty string when no validator is registered.
        /// </summary>
        public override String Validate()
        {
            if (ValidationMethod == null)
                return String.Empty;

            String result = String.Empty;
            // Each validator in the chain is called separately, because calling a multicast Func
            // directly returns only the last result. The messages are joined with
            // Environment.NewLine, and a separator is added only once result is non-empty.
            // Example: validators returning "A" then "B" give "A" + NewLine + "B"; "" then "B"
            // give "B"; "A" then "" give "A" followed by a trailing NewLine.
            foreach (Func<RiaSession, ClassAggregationLink, String> d in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ClassAggregationLink, String>>())
            {
                result += (String.IsNullOrEmpty(result) ? "" : Environment.NewLine) + d(this.RiaSession, this);
            }
            return result;
        }

        public static Func<RiaSession, ClassAggregationLink, String> ValidationMethod
        {
            get { return _validationMethod; }
            // The private setter swaps the shared field with Interlocked.Exchange; callers change
            // the chain only through the Add and Remove methods.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }


        /// <summary>
        /// Runs every registered update hook in registration order with this wrapper's session and
        /// the changed property name; it does nothing when none are registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(this.RiaSession, this, propertyName);
        }

        public static Action<RiaSession, ClassAggregationLink, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }


        /// <summary>
        /// Runs the delete hooks, if any, with this wrapper's session.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod(this.RiaSession, this);
        }

        public static Action<RiaSession, ClassAggregationLink> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Combines with the static chain, so registering the same delegate twice runs it twice.
        /// Removing takes out the last matching registration, and removing a delegate that was
        /// never added leaves the chain unchanged.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ClassAggregationLink, String> validationMethod) { ValidationMethod += validationMethod; }

        public static void RemoveValidationMethod(Func<RiaSession, ClassAggregationLink, String> validationMethod) { ValidationMethod -= validationMethod; }

        /// <summary>
        /// Update hooks are shared by all instances, just like validators.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, ClassAggregationLink, String> updatedMethod) { UpdatedMethod += updatedMethod; }

        public static void RemoveUpdatedMethod(Action<RiaSession, ClassAggregationLink, String> updatedMethod) { UpdatedMethod -= updatedMethod; }

        /// <summary>
        /// Runs the save hooks, if any, with this wrapper's session.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
                SavedMethod(this.RiaSession, this);
        }

        public static Action<RiaSession, ClassAggregationLink> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, ClassAggregationLink> savedMethod) { SavedMethod += savedMethod; }

        public static void RemoveSavedMethod(Action<RiaSession, ClassAggregationLink> savedMethod) { SavedMethod -= savedMethod; }

        /// <summary>
        /// Delete hooks are also static and shared across all sessions.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, ClassAggregationLink> deletedMethod) { DeletedMethod += deletedMethod; }

        public static void RemoveDeletedMethod(Action<RiaSession, ClassAggregationLink> deletedMethod) { DeletedMethod -= deletedMethod; }

        public static Action<RiaSession, ClassAggregationLink> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ClassAggregationLink> entityLifecycleUpdatedMethod) { EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod; }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ClassAggregationLink> entityLifecycleUpdatedMethod) { EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod; }

        /// <summary>
        /// Runs the lifecycle hooks, if any, with this wrapper's session.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
        }

        /// <summary>
        /// Runs the same update chain as EntityUpdated, here through a null-conditional Invoke.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
    }

    /// <summary>
    /// Extension methods on an aggregation that list its diagram elements wrapped as the
    /// aggregation-specific wrapper types.
    /// </summary>
    [EntityWrapperExtensionAttribute(typeof(IAggregation))]
    public static class ClassEntityWrappersAggregationExt
    {
        [ExtensionMethodWrapperTypeAttribute(typeof(ClassAggregationLink))]
        [RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "DiagramElements")]
        public static IList<ClassAggregationLink> GetClassAggregationLinks(this IAggregation iAggregation, RiaSession session)
        {
            // A new list is built on each call, so changes to it do not affect the aggregation; it
            // is empty when no element matches.
            IList<ClassAggregationLink> result = new List<ClassAggregationLink>();
            // Only edges whose SubtypeName is exactly the ClassAggregationLink name are kept, so
            // edges of other subtypes under the same aggregation are skipped.
            foreach (IAbstractDiagramEdge entity in from IAbstractDiagramEdge p in iAggregation.DiagramElements.OfType<IAbstractDiagramEdge>()
                where (p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink")
                select p)
            {
                // Each match gets its own wrapper in the caller's session, and the wrapper
                // constructor unproxies the edge.
                result.Add(new ClassAggregationLink (session, entity));
            }
            return result;
        }

        [ExtensionMethodWrapperTypeAttribute(typeof(ClassAggregationUniquePart))]
        [RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "DiagramElements")]
        public static IList<ClassAggregationUniquePart> GetClassAggregationUniqueParts(this IAggregation iAggregation, RiaSession session)
        {
            IList<ClassAggregationUniquePart> result = new List<ClassAggregationUniquePart>();
            // Elements are first narrowed to unique edge parts with OfType, and then matched on
            // their exact subtype name.
            foreach (IAbstractUniqueEdgePart entity in from IAbstractUniqueEdgePart p in iAggregation.DiagramElements.OfType<IAbstractUniqueEdgePart>()
                where (p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationUniquePart")
                select p)
            {
                // Each matching part is wrapped with the caller's session, in the order
                // DiagramElements yields it.
                result.Add(new ClassAggregationUniquePart (session, entity));
            }
            return result;
        }
    }
}
