/*
 * Models a persisted diagram edge. It stores label visibility flags, label coordinates and
 * anchors, a waypoint string and a join kind, and it links the edge to a source, a target and a
 * common diagram element. Setting any of these three links first detaches the edge from the
 * matching collection of the old element, then attaches it to the new element, so both sides of
 * each association stay in step. Reading a link returns the loaded object in place of an
 * NHibernate lazy proxy. Static delegate chains, shared by all instances, let other code hook
 * validation, save, delete and update; the lifecycle overrides and Validate call them with the
 * session held by the base class.
 */
using System.Collections.Generic;
using System;
using System.Threading;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using NHibernate.Linq;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Query access is set to NoAccess, and both insert and delete require the Create access kind.
    /// </summary>
    [SemanticEntityName("AbstractDiagramEdge")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    [DeviatingRequiredAccessKindForInsert(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
    [DeviatingRequiredAccessKindForDelete(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
    public class IAbstractDiagramEdge: IDiagramElement
    {
        /// <summary>
        /// All three label visibility flags start false, so a new edge shows no labels until they
        /// are set.
        /// </summary>
        private bool _isEdgeLabelVisible = false;
        private bool _isSourceLabelVisible = false;
        private bool _isTargetLabelVisible = false;
        /// <summary>
        /// The route is kept as one string that this class stores and returns unchanged; it is null
        /// until assigned.
        /// </summary>
        private string _waypointsAsString = null;
        /// <summary>
        /// Label coordinates start at 0.0 and are plain stored values, with no range check in any
        /// setter.
        /// </summary>
        private double _edgeLabelX = 0.0;
        private double _edgeLabelY = 0.0;
        private double _sourceLabelX = 0.0;
        private double _sourceLabelY = 0.0;
        private double _targetLabelX = 0.0;
        private double _targetLabelY = 0.0;
        /// <summary>
        /// The anchor and join kind fields have no initializer, so a new edge holds the zero value
        /// of each enum until a setter runs.
        /// </summary>
        private LabelAnchorKind _sourceLabelAnchor;
        private LabelAnchorKind _targetLabelAnchor;
        private LabelAnchorKind _edgeLabelAnchor;
        private EdgeJoinKind _currentEdgeJoinKind;

        /// <summary>
        /// These backing fields may hold NHibernate proxies; the getters unwrap them, and the
        /// setters compare against them directly.
        /// </summary>
        private IDiagramElement _source = null;
        private IDiagramElement _target = null;
        private IDiagramElement _commonElement = null;
          
        /// <summary>
        /// Gets or sets if Edge Label is visible
        /// </summary>
        public virtual bool IsEdgeLabelVisible
        {
            get
            {
                return _isEdgeLabelVisible;
            }
            set 
            {
                _isEdgeLabelVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets if Source Label is visible
        /// </summary>
        public virtual bool IsSourceLabelVisible
        {
            get
            {
                return _isSourceLabelVisible;
            }
            set 
            {
                _isSourceLabelVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets if Target Label is visible
        /// </summary>
        public virtual bool IsTargetLabelVisible
        {
            get
            {
                return _isTargetLabelVisible;
            }
            set 
            {
                _isTargetLabelVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the Waypoints As String
        /// </summary>
        public virtual string WaypointsAsString
        {
            get
            {
                return _waypointsAsString;
            }
            set 
            {
                _waypointsAsString = value;
            }
        }

        /// <summary>
        /// Gets or sets the Edge Label X
        /// </summary>
        public virtual double EdgeLabelX
        {
            get
            {
                return _edgeLabelX;
            }
            set 
            {
                _edgeLabelX = value;
            }
        }

        /// <summary>
        /// Gets or sets the Edge Label Y
        /// </summary>
        public virtual double EdgeLabelY
        {
            get
            {
                return _edgeLabelY;
            }
            set 
            {
                _edgeLabelY = value;
            }
        }

        /// <summary>
        /// Gets or sets the Source Label X
        /// </summary>
        public virtual double SourceLabelX
        {
            get
            {
                return _sourceLabelX;
            }
            set 
            {
                _sourceLabelX = value;
            }
        }

        /// <summary>
        /// Gets or sets the Source Label Y
        /// </summary>
        public virtual double SourceLabelY
        {
            get
            {
                return _sourceLabelY;
            }
            set 
            {
                _sourceLabelY = value;
            }
        }

        /// <summary>
        /// Gets or sets the Target Label X
        /// </summary>
        public virtual double TargetLabelX
        {
            get
            {
                return _targetLabelX;
            }
            set 
            {
                _targetLabelX = value;
            }
        }

        /// <summary>
        /// Gets or sets the Target Label Y
        /// </summary>
        public virtual double TargetLabelY
        {
            get
            {
                return _targetLabelY;
            }
            set 
            {
                _targetLabelY = value;
            }
        }

        /// <summary>
        /// Override for the OnLoad call.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// Override for the OnSave call.
        /// </summary>
        protected override void OnSave()
        {
            // The base save logic runs first, so any state it sets is already in place when the
            // saved handlers run.
            base.OnSave();
            // If no handler is registered, nothing happens; otherwise each registered handler runs
            // in the order it was added and receives the current session.
            SavedMethod?.Invoke(_session, this);
        }

        /// <summary>
        /// Override for the OnUpdate call.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Override for the OnDelete call.
        /// </summary>
        protected override void OnDelete()
        {
            // Deleted handlers run first, while Source, Target and CommonElement are still set, so
            // they can inspect the edge's links.
            DeletedMethod?.Invoke(_session, this);
            // Assigning null through the properties, not the fields, removes this edge from the
            // old elements' outgoing, incoming and joined edge collections before the base delete
            // runs.
            Source = null;
            Target = null;
            CommonElement = null;
            base.OnDelete();
        }

        /// <summary>
        /// The method that is called for validation. It runs the base validation
        /// and after that the validation methods registered in the ValidationMethod delegate.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            // A null chain means no validators are registered, so only the base checks apply.
            if(ValidationMethod != null)
            {
                String message = string.Empty;
                // Each function in the invocation list is called on its own, because invoking the
                // combined delegate directly would return only the last function's string.
                foreach(Func<IAbstractDiagramEdge, ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<IAbstractDiagramEdge, ISession, string>>())
                {
                    // Each result is appended after a newline, except while the message is still
                    // empty. Validators returning "A" then "B" give "A", a newline, then "B";
                    // returning "" then "B" gives just "B"; a null result adds nothing.
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + method(this, _session);
                }
                if (!string.IsNullOrEmpty(message))
                {
                    // Any non-empty combined text aborts with a ValidationFailure that carries
                    // every message.
                    throw new ValidationFailure(message);
                }
            }
        }
        public virtual LabelAnchorKind SourceLabelAnchor
        {
            get
            {
                return _sourceLabelAnchor;
            }
            set
            {
                _sourceLabelAnchor = value;
            }
        }
        public virtual LabelAnchorKind TargetLabelAnchor
        {
            get
            {
                return _targetLabelAnchor;
            }
            set
            {
                _targetLabelAnchor = value;
            }
        }
        public virtual LabelAnchorKind EdgeLabelAnchor
        {
            get
            {
                return _edgeLabelAnchor;
            }
            set
            {
                _edgeLabelAnchor = value;
            }
        }
        public virtual EdgeJoinKind CurrentEdgeJoinKind
        {
            get
            {
                return _currentEdgeJoinKind;
            }
            set
            {
                _currentEdgeJoinKind = value;
            }
        }
        public virtual IDiagramElement Source
        {
            get
            {
                // If the field holds an NHibernate proxy, the proxy is initialized when needed,
                // and the real object is returned, so callers can type-test or cast it to a
                // subclass.
                if(_source is INHibernateProxy)
                {
                    var initializer = ((INHibernateProxy)_source).HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (IDiagramElement) initializer.GetImplementation();
                }

                return _source;
            }
            set
            {
                // Assigning the element that is already set does nothing, so the edge is not
                // removed and re-added.
                if (_source != value)
                {
                    if (_source != null) 
                    {
                        // The old source drops this edge from its outgoing collection before the
                        // field changes, and the new source adds it afterwards. This keeps both
                        // sides of the association consistent.
                        _source.InternalRemoveItemFromOutgoingSimpleEdges(this);
                    }
                    _source = value;
                    if (_source != null)
                    {
                        _source.InternalAddItemToOutgoingSimpleEdges(this);
                    }
                }
            }
        }
        public virtual IDiagramElement Target
        {
            get
            {
                // Unwraps the proxy the same way as Source.
                if(_target is INHibernateProxy)
                {
                    var initializer = ((INHibernateProxy)_target).HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (IDiagramElement) initializer.GetImplementation();
                }

                return _target;
            }
            set
            {
                if (_target != value)
                {
                    if (_target != null) 
                    {
                        // Keeps the old and new targets' incoming edge collections in step with
                        // the field, in the same remove-then-add order as Source.
                        _target.InternalRemoveItemFromIncomingSimpleEdges(this);
                    }
                    _target = value;
                    if (_target != null)
                    {
                        _target.InternalAddItemToIncomingSimpleEdges(this);
                    }
                }
            }
        }
        public virtual IDiagramElement CommonElement
        {
            get
            {
                // Unwraps the proxy the same way as Source.
                if(_commonElement is INHibernateProxy)
                {
                    var initializer = ((INHibernateProxy)_commonElement).HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }

                    return (IDiagramElement) initializer.GetImplementation();
                }

                return _commonElement;
            }
            set
            {
                if (_commonElement != value)
                {
                    if (_commonElement != null) 
                    {
                        // Keeps the joined edge collections of the old and new common elements in
                        // step, using the same remove-then-add order.
                        _commonElement.InternalRemoveItemFromJoinedEdges(this);
                    }
                    _commonElement = value;
                    if (_commonElement != null)
                    {
                        _commonElement.InternalAddItemToJoinedEdges(this);
                    }
                }
            }
        }
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual IAbstractSharedEdgePart TopmostSharedPart
        {
            get
            {
                // Gathers every IAbstractSharedEdgePart in OwnedElements, in order, and returns
                // only the first. It returns null when OwnedElements is null or contains no such
                // part. For example, owned elements [other, partA, partB] yield partA.
                IList<IAbstractSharedEdgePart> list =new List<IAbstractSharedEdgePart>();
                if (OwnedElements != null) 
                {
                    foreach (IElement entity in OwnedElements) 
                    {
                        IAbstractSharedEdgePart item = entity as IAbstractSharedEdgePart;
                        if((!(item == null)) && true) 
                        {
                            list.Add(item);
                        }
                    }
                }
                if( list.Count > 0 )
                {
                    return list[0];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Each read of TopmostSharedPart rescans OwnedElements, so this setter can scan it
                // up to three times.
                if (value != TopmostSharedPart)
                {
                    if (TopmostSharedPart != null)
                    {
                        // The current part removes itself through its own Remove before the new
                        // part is attached.
                        TopmostSharedPart.Remove();
                    }
                    if (value != null)
                    {
                        // Setting Owner is the only step that links the new part to this edge; the
                        // setter adds nothing to any list itself.
                        value.Owner = this;
                    }
                }
            }
        }
        //- ==========================================
        // ValidationMethod Delegate
        //- ==========================================
        public static Func<IAbstractDiagramEdge, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange stores the new chain with an atomic reference write.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Adds a validate event handler to the ValidationMethod Delegate.
        /// </summary>
        public static void AddValidationMethod(Func<IAbstractDiagramEdge, ISession, string> validationMethod)
        {
            // Delegate.Combine appends the handler to the chain, or returns the handler alone when
            // the chain is null. Adding the same handler twice makes it run twice.
            ValidationMethod = (Func<IAbstractDiagramEdge, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes a validate event handler from the ValidationMethod Delegate.
        /// </summary>
        public static void RemoveValidationMethod(Func<IAbstractDiagramEdge, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence. Removing the only handler leaves
            // null, which makes Validate skip the loop.
            ValidationMethod = (Func<IAbstractDiagramEdge, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        //- ==========================================
        // DeletedMethod Delegate
        //- ==========================================
        public static Action<ISession, IAbstractDiagramEdge> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                // Stored atomically, like the validation chain.
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Adds a deleted event handler to the DeletedMethod Delegate.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, IAbstractDiagramEdge> deletedMethod)
        {
            // Appends to the deleted chain that OnDelete invokes before it clears the links.
            DeletedMethod = (Action<ISession, IAbstractDiagramEdge>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes a deleted event handler from the DeletedMethod Delegate.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, IAbstractDiagramEdge> deletedMethod)
        {
            // Removes the last matching occurrence; the chain becomes null when it is empty.
            DeletedMethod = (Action<ISession, IAbstractDiagramEdge>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        //- ==========================================
        // UpdatedMethod Delegate
        //- ==========================================
        public static Action<ISession, IAbstractDiagramEdge, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Adds a updated event handler to the UpdatedMethod Delegate.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, IAbstractDiagramEdge, string> updatedMethod)
        {
            // Appends to the chain that InvokeUpdatedMethods calls with the changed property's
            // name.
            UpdatedMethod = (Action<ISession, IAbstractDiagramEdge, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes a updated event handler from the UpdatedMethod Delegate.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, IAbstractDiagramEdge, string> updatedMethod)
        {
            // Removes the last matching occurrence; the chain becomes null when it is empty.
            UpdatedMethod = (Action<ISession, IAbstractDiagramEdge, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        //- ==========================================
        // SavedMethod Delegate
        //- ==========================================
        public static Action<ISession, IAbstractDiagramEdge> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Adds a saved event handler to the SavedMethod Delegate.
        /// </summary>
        public static void AddSavedMethod(Action<ISession, IAbstractDiagramEdge> savedMethod)
        {
            // Appends to the chain that OnSave invokes after the base save logic.
            SavedMethod = (Action<ISession, IAbstractDiagramEdge>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes a saved event handler from the SavedMethod Delegate.
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, IAbstractDiagramEdge> savedMethod)
        {
            // Removes the last matching occurrence; the chain becomes null when it is empty.
            SavedMethod = (Action<ISession, IAbstractDiagramEdge>)Delegate.Remove(SavedMethod, savedMethod);
        }

        // This method exists to allow it to also be invoked from an external entity.
        public override void InvokeUpdatedMethods(string propertyName)
        {

            // This class's updated handlers receive the property name first, and then the base
            // class's own updated handling runs.
            UpdatedMethod?.Invoke(_session, this, propertyName);

            base.InvokeUpdatedMethods(propertyName);
        }

        //- ==========================================
        // ValidationMethod Delegate
        //- ==========================================
        private static Func<IAbstractDiagramEdge, ISession, string> _validationMethod;

        //- ==========================================
        // DeletedMethod Delegate
        //- ==========================================
        private static Action<ISession, IAbstractDiagramEdge> _deletedMethod;

        //- ==========================================
        // UpdatedMethod Delegate
        //- ==========================================
        private static Action<ISession, IAbstractDiagramEdge, string> _updatedMethod;

        //- ==========================================
        // SavedMethod Delegate
        //- ==========================================
        private static Action<ISession, IAbstractDiagramEdge> _savedMethod;

        private IList<IAbstractSharedEdgePart> _topmostSharedPart = new List<IAbstractSharedEdgePart>();
    }
}
