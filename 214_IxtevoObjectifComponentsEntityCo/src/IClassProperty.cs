using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// <p class="description">
    /// This is a class or interface's member in terms of UML.
    /// </p>
    /// <p class="longdescription">
    /// This is a class' member, consisting of an attribute (see <see cref="IElement.OwnedElements"/>) that contains 
    /// amongst other things a type. If it is a private or internal member it exhibits direct access to
    /// all of the containing class' attributes and methods. If it is a public member it is placed
    /// in the respective protocol. The class property defines a view of it.
    /// Additionally to the common containment hierarchy, the property is contained in a class with the aid of 
    /// role <see cref="Parent"/>.
    /// </p>
    /// </summary>
    [SemanticEntityName("ClassProperty")]
    [AllowedCopyMoveAction(CopyMoveAction.Copy | CopyMoveAction.Move, false)]
    public class IClassProperty : IElement
    {
        // regular attributes
        /// <summary>
        /// Backing field for <see cref="Type"/>.
        /// </summary>
        private IType _type;
        /// <summary>
        /// Backing field for <see cref="TechnicalName"/>.
        /// </summary>
        private string _technicalName;
        /// <summary>
        /// Backing field for <see cref="Note"/>.
        /// </summary>
        private string _note;
        /// <summary>
        /// Backing field for <see cref="HasGetterCode"/>.
        /// </summary>
        private bool _hasGetterCode;
        /// <summary>
        /// Backing field for <see cref="HasSetterCode"/>.
        /// </summary>
        private bool _hasSetterCode;
        /// <summary>
        /// Backing field for <see cref="StdAttribute"/>.
        /// </summary>
        private bool _stdAttribute;
        /// <summary>
        /// Backing field for <see cref="GetterAccessType"/>.
        /// </summary>
        private AccessRight _getterAccessType;
        /// <summary>
        /// Backing field for <see cref="SetterAccessType"/>.
        /// </summary>
        private AccessRight _setterAccessType;
        /// <summary>
        /// Backing field for <see cref="IsAutoImplemented"/>.
        /// </summary>
        private bool _isAutoImplemented;

        // [Enum, MVC-Copy]
        /// <summary>
        /// Backing field for <see cref="ValidationMethod"/>.
        /// </summary>
        private static Func<IClassProperty, ISession, string> _validationMethod;

        // non [auto] attributes
        /// <summary>
        /// Backing field for <see cref="HasAutoAttribute"/>.
        /// </summary>
        private bool _hasAutoAttribute;

        // additional (remoted) attributes
        /// <summary>
        /// <p class="description">
        /// The type of the class' property.
        /// </p>
        /// </summary>
        public virtual IType Type
        {
            // lazy loading
            get
            {
                // Unwraps a lazy NHibernate proxy so callers always get the real type object,
                // loading it first if it has not been loaded yet.
                if (_type is INHibernateProxy)
                {
                    var lazyInit = (_type as INHibernateProxy).HibernateLazyInitializer;
                    if (lazyInit.IsUninitialized)
                        lazyInit.Initialize();

                    return (IType)lazyInit.GetImplementation();
                }
                else
                {
                    return _type;
                }
            }

            set
            {
                // Writes only on a real change. Unlike most setters here, this one does not call
                // SetTimeStamp.
                if (_type != value)
                    _type = value;
            }
        }

        /// <summary>
        /// <p class="description">
        /// The class property's expression of the owned element.
        /// </p>
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IParameter> Parameters
        {
            get
            {
                // Builds a new snapshot on every call, so edits to OwnedElements made afterwards
                // are not reflected in a collection already returned.
                IList<IParameter> list = new List<IParameter>();
                // A null OwnedElements gives an empty collection rather than null.
                if (OwnedElements != null)
                {
                    foreach (var element in OwnedElements)
                    {
                        if (element is IParameter && element != null)
                        {
                            list.Add(((IParameter)element));
                        }
                    }
                }
                return new ReadOnlyCollection<IParameter>(list);
            }
        }

        /// <summary>
        /// The class proeprty's class
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IClass Parent
        {
            get
            {
                // The owner may be an NHibernate proxy. With an open session it is reloaded as
                // IClass and unproxied, so callers get the concrete class and not a proxy subtype.
                IElement owner = InternalGetOwner();
                if (owner is INHibernateProxy && _session != null)
                {
                    owner = _session.Get<IClass>(owner.Id);
                    if (owner != null)
                    {
                        owner = (IClass)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                // Returns null when the owner is not an IClass, or when the session no longer
                // finds it.
                return owner as IClass;
            }

            set
            {
                // Assigns only when the owner differs. With no current owner, any value, including
                // null, is assigned.
                if (!(Owner != null && Owner.Equals(value)))
                    Owner = value;
            }
        }

        /// <summary>
        /// <p class="description">
        /// The class property's technical name.
        /// </p>
        /// <p class="longdescription">
        /// The class property's technical name.
        /// </p>
        /// </summary>
        public virtual string TechnicalName
        {
            get
            {
                return _technicalName;
            }

            set
            {
                // Stamps the change time only when the name really changes, so setting the same
                // value does not mark the element as modified.
                if (_technicalName != value)
                {
                    _technicalName = value;
                    SetTimeStamp();
                }
            }
        }

        /// <summary>
        /// <p class="description">
        /// The class property's note.
        /// </p>
        /// <p class="longdescription">
        /// The class property's note.
        /// </p>
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual string Note
        {
            get
            {
                return _note;
            }
            set
            {
                // Always refreshes NoteAsPlainText, even when the value is unchanged, so the
                // searchable text never lags behind the RTF. This setter does not call
                // SetTimeStamp.
                _note = value;
                NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        /// <summary>
        /// <p class="description">
        /// Return true, if member has getter code.
        /// </p>
        /// <p class="longdescription">
        /// If this attribute is true, this property has getter code.
        /// </p>
        /// </summary>
        public virtual bool HasGetterCode
        {
            get
            {
                return _hasGetterCode;
            }

            set
            {
                if (_hasGetterCode != value)
                {
                    _hasGetterCode = value;
                    SetTimeStamp();
                }
            }
        }

        /// <summary>
        /// <p class="description">
        /// Return true, if member has setter code.
        /// </p>
        /// <p class="longdescription">
        /// If this attribute is true, this property has setter code.
        /// </p>
        /// </summary>
        public virtual bool HasSetterCode
        {
            get
            {
                return _hasSetterCode;
            }

            set
            {
                if (_hasSetterCode != value)
                {
                    _hasSetterCode = value;
                    SetTimeStamp();
                }
            }
        }

        /// <summary>
        /// <p class="description">
        /// Indicates if this property is of std attribute
        /// </p>
        /// <p class="longdescription">
        /// If this property of std attribute, this value is true.
        /// This value is false, if this property is of std value.
        /// </p>
        /// </summary>
        public virtual bool StdAttribute
        {
            get
            {
                return _stdAttribute;
            }

            set
            {
                // No change check and no SetTimeStamp. The value also decides, on delete, whether
                // the linked attribute is deleted or only detached.
                _stdAttribute = value;
            }
        }

        /// <summary>
        /// <p class="description">
        /// The class property's getter access right for that property.
        /// </p>
        /// <p class="longdescription">
        /// The class property's getter access right.
        /// </p>
        /// </summary>
        public virtual AccessRight GetterAccessType
        {
            get
            {
                return _getterAccessType;
            }

            set
            {
                if (_getterAccessType != value)
                {
                    _getterAccessType = value;
                    SetTimeStamp();
                }
            }
        }

        /// <summary>
        /// <p class="description">
        /// The class property's setter access right for that property.
        /// </p>
        /// <p class="longdescription">
        /// The class property's setter access right of set.
        /// For example, in .Net
        /// This property value is "set" accessor's access level.
        /// </p>
        /// </summary>
        public virtual AccessRight SetterAccessType
        {
            get
            {
                return _setterAccessType;
            }

            set
            {
                if (_setterAccessType != value)
                {
                    _setterAccessType = value;
                    SetTimeStamp();
                }
            }
        }

        /// <summary>
        /// <p class="description">
        /// Determines if the property is implemented automatically.
        /// </p>
        /// <p class="longdescription">
        /// This attribute must be true by code generation with property declerations of get and set.
        /// </p>
        /// </summary>
        public virtual bool IsAutoImplemented
        {
            get
            {
                return _isAutoImplemented;
            }

            set
            {
                // Only a real change stamps the time and triggers the side effects below.
                if (_isAutoImplemented != value)
                {
                    _isAutoImplemented = value;
                    SetTimeStamp();
                    // Turning auto-implementation on forces getter and setter code on. It writes
                    // the backing fields directly, so no second time stamp is set. Turning it off
                    // leaves both flags as they were.
                    if (value)
                    {
                        _hasGetterCode = true;
                        _hasSetterCode = true;
                    }
                }
            }
        }

        // business logic inside
        protected override void OnLoad()
        {
            base.OnLoad();
            // nothing to do so far
        }

        // reinterpret creation semantics
        // business logic inside
        protected override void OnSave()
        {
            base.OnSave();

            // Keeps an existing MddId and generates one only when it is still empty. Saving again
            // therefore never changes the identity.
            if (_mddId == Guid.Empty)
                _mddId = Guid.NewGuid();

            // User defined method invocation
            if (SavedMethod != null)
                SavedMethod.Invoke(_session, this);
        }

        // business logic inside
        protected override void OnUpdate()
        {
            base.OnUpdate();
            // nothing to do so far
        }

        // reinterpret deletion semantics
        // business logic inside
        protected override void OnDelete()
        {
            // User defined method invocation
            if (DeletedMethod != null)
                DeletedMethod.Invoke(_session, this);

            // "whole" deletion
            DisconnectAttribute();

            DisconnectAssociations();

            DisconnectAggregations();

            // finally try to dispose most other references
            if (Parent != null)
                Parent.SetTimeStamp();

            // Type is cleared last, after the parent stamp, right before the base deletion.
            Type = null;
            base.OnDelete();
        }

        private void DisconnectAttribute()
        {
            // Nothing to do when no attribute is linked.
            if (Attribute != null)
            {
                // A standard attribute is deleted together with the property. Any other attribute
                // survives and is only unlinked, in both directions.
                if (StdAttribute)
                {
                    _session.Delete(Attribute);
                }
                else
                {
                    Attribute.SetClassProperty(null);
                    // Iterates over a copy because items are removed from the list being walked.
                    foreach (IAttribute item in new List<IAttribute>(_attribute))
                        _attribute.Remove(item);
                }
            }
        }

        private void DisconnectAssociations()
        {
            // Clears both association ends through their setters, so the opposite association ends
            // are reset as well.
            ImplementedFirstAssociation = null;
            ImplementedSecondAssociation = null;
        }

        private void DisconnectAggregations()
        {
            // Clears both aggregation ends through their setters, so the opposite aggregation ends
            // are reset as well.
            ImplementedPartAggregation = null;
            ImplementedContainerAggregation = null;
        }

        
        /// <summary>
        /// <p class="description">
        /// Checks the object for consistency.
        /// </p>
        /// <p class="longdescription">
        /// Checks the object for consistency.
        /// </p>
        /// </summary>
        /// <exception cref="ValidationFailure">Whenever a consistency violation is detected.
        /// </exception>
        public override void Validate()
        {
            // mandatory to call, dependent upon multiple inheritance of IClassProperty
            base.Validate();

            // [Enum, MVC-Copy]
            if (ValidationMethod != null)
            {
                // Every registered validator runs, and their messages are joined with new lines.
                // For example, validators returning "A" and "B" give "A" + NewLine + "B". If the
                // first returns an empty string, no leading new line is added.
                string message = string.Empty;

                foreach (Func<IClassProperty, ISession, string> item in ValidationMethod.GetInvocationList().Cast<Func<IClassProperty, ISession, string>>())
                    message += (string.IsNullOrEmpty(message)? "" : Environment.NewLine) + item.Invoke(this, _session);

                // Throws only if the joined text is non-empty, so validators signal success by
                // returning null or an empty string.
                if (!string.IsNullOrEmpty(message))
                    throw new ValidationFailure(message);
            }

            // skip validation when deleted (entity association deletion validation)
            if (IsEntityDeleted)
                return;

            // At most one association end may be implemented, either first or second.
            if (ImplementedFirstAssociation != null && ImplementedSecondAssociation != null)
                throw new ValidationFailure("Class property can implement only one Association");

            // At most one aggregation end may be implemented, either container or part.
            if (ImplementedContainerAggregation != null && ImplementedPartAggregation != null)
                throw new ValidationFailure("Class property can implement only one Aggregation");


            // A property may implement an association or an aggregation, but never both.
            bool isAssoc = ImplementedFirstAssociation != null || ImplementedSecondAssociation != null;
            bool isAgg = ImplementedContainerAggregation != null || ImplementedPartAggregation != null;
            if (isAssoc && isAgg )
                throw new ValidationFailure("Dieses ClassProperty ist gleichzeitig einer Assoziation und einer Aggregation zugewiesen.");
        }

        // [Enum, MVC-Copy]
        public static Func<IClassProperty, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Static and shared by every instance. Each registration replaces the whole delegate
            // through Interlocked.Exchange.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// <p class="description">
        /// States if the property has a auto attribute.
        /// </p>
        /// <p class="longdescription">
        /// States if the property has a auto attribute.
        /// </p>
        /// </summary>
        public virtual bool HasAutoAttribute
        {
            get
            {
                return _hasAutoAttribute;
            }

            set
            {
                _hasAutoAttribute = value;
            }
        }

        /// <summary>
        /// The attribute on the other end (if association).
        /// </summary>
        private IList<IAttribute> _attribute = new List<IAttribute>();
        public virtual IAttribute Attribute
        {
            get
            {
                IAttribute retVal = null;
                // The list holds at most one item after any set, so the first entry is the linked
                // attribute. An empty list yields null.
                if( _attribute.Count > 0)
                {
                    retVal = _attribute[0];
                    // Unwraps an NHibernate proxy so the real attribute is returned.
                    if( retVal is INHibernateProxy )
                    {
                        var lazyInit = (retVal as INHibernateProxy).HibernateLazyInitializer;
                        if( lazyInit.IsUninitialized )
                            lazyInit.Initialize();

                        retVal = (IAttribute)lazyInit.GetImplementation();
                    }
                }
                return retVal;
            }

            set
            {
                // A property already marked as deleted ignores changes made through this setter.
                if( !IsEntityDeleted )
                {
                    if( value == null )
                    {
                        // Clearing detaches every attribute and resets each one's back link. It
                        // works on a copy because the list is modified while iterating.
                        foreach( IAttribute item in new List<IAttribute>(_attribute) )
                        {
                            _attribute.Remove(item);
                            item.SetClassProperty(null);
                        }
                    }
                    else
                    {
                        // Adding a new attribute also sets its back link, so both sides stay
                        // consistent. Re-setting the same attribute adds nothing.
                        if( !_attribute.Contains(value) )
                        {
                            _attribute.Add(value);
                            value.SetClassProperty(this);
                        }

                        // Enforces a single linked attribute. Every other entry is dropped and its
                        // back link is cleared.
                        if( _attribute.Count > 1 )
                        {
                            foreach( IAttribute item in new List<IAttribute>(_attribute) )
                            {
                                if( item != value )
                                {
                                    _attribute.Remove(item);
                                    item.SetClassProperty(null);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes only this side's list and never calls back into the attribute, so the other end
        /// can call it without looping.
        /// </summary>
        protected internal virtual void SetAttribute(IAttribute item)
        {
            if( item == null )
            {
                foreach( IAttribute entity in new List<IAttribute>(_attribute) )
                    _attribute.Remove(entity);
            }
            else
            {
                if( !_attribute.Contains(item) )
                    _attribute.Add(item);

                // Removes other entries only if they are not deleted and still point to this
                // property. For example, with [a, b] and SetAttribute(b), a is removed if
                // a.ClassProperty is this property. If a points elsewhere, a stays.
                if( _attribute.Count > 1 )
                {
                    foreach( IAttribute entity in new List<IAttribute>(_attribute) )
                    {
                        if( entity != item && !entity.IsEntityDeleted && this.Equals(entity.ClassProperty) )
                            _attribute.Remove(entity);
                    }
                }
            }
        }

        /// <summary>
        /// Backing field for <see cref="MddId"/>.
        /// </summary>
        private Guid _mddId;
        public virtual Guid MddId
        {
            get
            {
                return _mddId;
            }

            set
            {
                _mddId = value;
            }
        }

        /// <summary>
        /// Backing field for <see cref="AccessType"/>.
        /// </summary>
        private AccessRight _accessType;
        public virtual AccessRight AccessType
        {
            get
            {
                return _accessType;
            }

            set
            {
                // Stamps the change time only on a real change.
                if (_accessType != value)
                {
                    _accessType = value;
                    SetTimeStamp();
                }
            }
        }

        /// <summary>
        /// Backing field for <see cref="Specifiers"/>.
        /// </summary>
        private long _specifiers;
        public virtual long Specifiers
        {
            get
            {
                return _specifiers;
            }
            set
            {
                // Stamps the change time only on a real change.
                if (_specifiers != value)
                {
                    _specifiers = value;
                    SetTimeStamp();
                }
            }
        }

        public static void AddValidationMethod(Func<IClassProperty, ISession, string> validationMethod)
        {
            // Validators can be combined, and each one runs separately in Validate.
            ValidationMethod += validationMethod;
        }
        public static void RemoveValidationMethod(Func<IClassProperty, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        // implemented aggregation as container
        private IList<IAggregation> _implementedContainerAggregation = new List<IAggregation>();
        public virtual IAggregation ImplementedContainerAggregation
        {
            get
            {
                IAggregation retVal = null;
                if (_implementedContainerAggregation.Count > 0)
                {
                    retVal = _implementedContainerAggregation[0];
                    // Unwraps an NHibernate proxy so the real aggregation is returned.
                    if (retVal is INHibernateProxy)
                    {
                        var lazyInit = (retVal as INHibernateProxy).HibernateLazyInitializer;
                        if (lazyInit.IsUninitialized)
                            lazyInit.Initialize();

                        retVal = (IAggregation)lazyInit.GetImplementation();
                    }
                }
                return retVal;
            }
            set
            {
                // Ignored once the property is marked as deleted.
                if (!IsEntityDeleted)
                {
                    // When this property is the container end, the aggregation's part property is
                    // the other end, so that is what gets cleared or set.
                    if (value == null)
                    {
                        foreach (IAggregation item in new List<IAggregation>(_implementedContainerAggregation))
                        {
                            _implementedContainerAggregation.Remove(item);
                            item.SetPartProperty(null);
                        }
                    }
                    else
                    {
                        if (!_implementedContainerAggregation.Contains(value))
                        {   // reverse navigation
                            _implementedContainerAggregation.Add(value);
                            value.SetPartProperty(this);
                        }

                        // Keeps exactly one container aggregation. Every other aggregation loses
                        // its part property link.
                        if (_implementedContainerAggregation.Count > 1)
                        {   // remove all items that are not value
                            foreach (IAggregation item in new List<IAggregation>(_implementedContainerAggregation))
                            {
                                if (item != value)
                                {   // reverse navigation
                                    _implementedContainerAggregation.Remove(item);
                                    item.SetPartProperty(null);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Changes only this side's list without calling into the aggregation, so the other end can
        /// use it without recursion.
        /// </summary>
        protected internal virtual void SetImplementedContainerAggregation(IAggregation item)
        {
            if (item == null)
            {
                foreach (IAggregation entity in new List<IAggregation>(_implementedContainerAggregation))
                    _implementedContainerAggregation.Remove(entity);
            }
            else
            {
                if (!_implementedContainerAggregation.Contains(item))
                    _implementedContainerAggregation.Add(item);

                // Drops other entries only if they are not deleted and still reference this
                // property as their part property.
                if (_implementedContainerAggregation.Count > 1)
                {
                    foreach (IAggregation entity in new List<IAggregation>(_implementedContainerAggregation))
                    {
                        if (entity != item && !entity.IsEntityDeleted && this.Equals(entity.PartProperty))
                            _implementedContainerAggregation.Remove(entity);
                    }
                }
            }
        }

        // implemented aggregation as part
        private IList<IAggregation> _implementedPartAggregation = new List<IAggregation>();
        public virtual IAggregation ImplementedPartAggregation
        {
            get
            {
                IAggregation retVal = null;
                if (_implementedPartAggregation.Count > 0)
                {
                    retVal = _implementedPartAggregation[0];
                    // Unwraps an NHibernate proxy so the real aggregation is returned.
                    if (retVal is INHibernateProxy)
                    {
                        var lazyInit = (retVal as INHibernateProxy).HibernateLazyInitializer;
                        if (lazyInit.IsUninitialized)
                            lazyInit.Initialize();

                        retVal = (IAggregation)lazyInit.GetImplementation();
                    }
                }
                return retVal;
            }
            set
            {
                // Ignored once the property is marked as deleted.
                if (!IsEntityDeleted)
                {
                    // When this property is the part end, the aggregation's container property is
                    // the other end, so that is what gets cleared or set.
                    if (value == null)
                    {
                        foreach (IAggregation item in new List<IAggregation>(_implementedPartAggregation))
                        {
                            _implementedPartAggregation.Remove(item);
                            item.SetContainerProperty(null);
                        }
                    }
                    else
                    {
                        if (!_implementedPartAggregation.Contains(value))
                        {   // reverse navigation
                            _implementedPartAggregation.Add(value);
                            value.SetContainerProperty(this);
                        }

                        // Keeps exactly one part aggregation. Every other aggregation loses its
                        // container property link.
                        if (_implementedPartAggregation.Count > 1)
                        {   // remove all items that are not value
                            foreach (IAggregation item in new List<IAggregation>(_implementedPartAggregation))
                            {
                                if (item != value)
                                {   // reverse navigation
                                    _implementedPartAggregation.Remove(item);
                                    item.SetContainerProperty(null);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Changes only this side's list without calling into the aggregation, so the other end can
        /// use it without recursion.
        /// </summary>
        protected internal virtual void SetImplementedPartAggregation(IAggregation item)
        {
            if (item == null)
            {
                foreach (IAggregation entity in new List<IAggregation>(_implementedPartAggregation))
                    _implementedPartAggregation.Remove(entity);
            }
            else
            {
                if (!_implementedPartAggregation.Contains(item))
                    _implementedPartAggregation.Add(item);

                // Drops other entries only if they are not deleted and still reference this
                // property as their container property.
                if (_implementedPartAggregation.Count > 1)
                {
                    foreach (IAggregation entity in new List<IAggregation>(_implementedPartAggregation))
                    {
                        if (entity != item && !entity.IsEntityDeleted && this.Equals(entity.ContainerProperty))
                            _implementedPartAggregation.Remove(entity);
                    }
                }
            }
        }

        // implemented association as second
        private IList<IAssociation> _implementedSecondAssociation = new List<IAssociation>();
        public virtual IAssociation ImplementedSecondAssociation
        {
            get
            {
                IAssociation retVal = null;
                if (_implementedSecondAssociation.Count > 0)
                {
                    retVal = _implementedSecondAssociation[0];
                    // Unwraps an NHibernate proxy so the real association is returned.
                    if (retVal is INHibernateProxy)
                    {
                        var lazyInit = (retVal as INHibernateProxy).HibernateLazyInitializer;
                        if (lazyInit.IsUninitialized)
                            lazyInit.Initialize();

                        retVal = (IAssociation)lazyInit.GetImplementation();
                    }
                }
                return retVal;
            }
            set
            {
                // Ignored once the property is marked as deleted.
                if (!IsEntityDeleted)
                {
                    // The second association pairs with the association's first property, so that
                    // end is cleared or set.
                    if (value == null)
                    {
                        foreach (IAssociation item in new List<IAssociation>(_implementedSecondAssociation))
                        {
                            _implementedSecondAssociation.Remove(item);
                            item.SetFirstProperty(null);
                        }
                    }
                    else
                    {
                        if (!_implementedSecondAssociation.Contains(value))
                        {   // reverse navigation
                            _implementedSecondAssociation.Add(value);
                            value.SetFirstProperty(this);
                        }

                        // Keeps exactly one second association. Every other association loses its
                        // first property link.
                        if (_implementedSecondAssociation.Count > 1)
                        {   // remove all items that are not value
                            foreach (IAssociation item in new List<IAssociation>(_implementedSecondAssociation))
                            {
                                if (item != value)
                                {   // reverse navigation
                                    _implementedSecondAssociation.Remove(item);
                                    item.SetFirstProperty(null);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Changes only this side's list without calling into the association, so the other end can
        /// use it without recursion.
        /// </summary>
        protected internal virtual void SetImplementedSecondAssociation(IAssociation item)
        {
            if (item == null)
            {
                foreach (IAssociation entity in new List<IAssociation>(_implementedSecondAssociation))
                    _implementedSecondAssociation.Remove(entity);
            }
            else
            {
                if (!_implementedSecondAssociation.Contains(item))
                    _implementedSecondAssociation.Add(item);

                // Drops other entries only if they are not deleted and still reference this
                // property as their first property.
                if (_implementedSecondAssociation.Count > 1)
                {
                    foreach (IAssociation entity in new List<IAssociation>(_implementedSecondAssociation))
                    {
                        if (entity != item && !entity.IsEntityDeleted && this.Equals(entity.FirstProperty))
                            _implementedSecondAssociation.Remove(entity);
                    }
                }
            }
        }

        // implemented association as first
        private IList<IAssociation> _implementedFirstAssociation = new List<IAssociation>();
        public virtual IAssociation ImplementedFirstAssociation
        {
            get
            {
                IAssociation retVal = null;
                if (_implementedFirstAssociation.Count > 0)
                {
                    retVal = _implementedFirstAssociation[0];
                    // Unwraps an NHibernate proxy so the real association is returned.
                    if (retVal is INHibernateProxy)
                    {
                        var lazyInit = (retVal as INHibernateProxy).HibernateLazyInitializer;
                        if (lazyInit.IsUninitialized)
                            lazyInit.Initialize();

                        retVal = (IAssociation)lazyInit.GetImplementation();
                    }
                }
                return retVal;
            }
            set
            {
                // Ignored once the property is marked as deleted.
                if (!IsEntityDeleted)
                {
                    // The first association pairs with the association's second property, so that
                    // end is cleared or set.
                    if (value == null)
                    {
                        foreach (IAssociation item in new List<IAssociation>(_implementedFirstAssociation))
                        {
                            _implementedFirstAssociation.Remove(item);
                            item.SetSecondProperty(null);
                        }
                    }
                    else
                    {
                        if (!_implementedFirstAssociation.Contains(value))
                        {   // reverse navigation
                            _implementedFirstAssociation.Add(value);
                            value.SetSecondProperty(this);
                        }

                        // Keeps exactly one first association. Every other association loses its
                        // second property link.
                        if (_implementedFirstAssociation.Count > 1)
                        {   // remove all items that are not value
                            foreach (IAssociation item in new List<IAssociation>(_implementedFirstAssociation))
                            {
                                if (item != value)
                                {   // reverse navigation
                                    _implementedFirstAssociation.Remove(item);
                                    item.SetSecondProperty(null);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Changes only this side's list without calling into the association, so the other end can
        /// use it without recursion.
        /// </summary>
        protected internal virtual void SetImplementedFirstAssociation(IAssociation item)
        {
            if (item == null)
            {
                foreach (IAssociation entity in new List<IAssociation>(_implementedFirstAssociation))
                    _implementedFirstAssociation.Remove(entity);
            }
            else
            {
                if (!_implementedFirstAssociation.Contains(item))
                    _implementedFirstAssociation.Add(item);

                // Drops other entries only if they are not deleted and still reference this
                // property as their second property.
                if (_implementedFirstAssociation.Count > 1)
                {
                    foreach (IAssociation entity in new List<IAssociation>(_implementedFirstAssociation))
                    {
                        if (entity != item && !entity.IsEntityDeleted && this.Equals(entity.SecondProperty))
                            _implementedFirstAssociation.Remove(entity);
                    }
                }
            }
        }

        /// <summary>
        /// Backing field for event <see cref="DeletedMethod"/>.
        /// </summary>
        private static Action<ISession, IClassProperty> _deletedMethod;
        /// <summary>
        ///   Occurs when the property has been deleted.
        /// </summary>
        /// <remarks>
        ///   When user snippets are deployed by the generated source code,
        ///   you may hook the occurence of the event by calling
        ///   <see cref="IClassProperty.AddDeletedMethod"/> respectively 
        ///   <see cref="IClassProperty.RemoveDeletedMethod"/> at program start.
        /// </remarks>
        public static Action<ISession, IClassProperty> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                // Static and shared by every instance. Each add or remove swaps in the whole
                // combined delegate.
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        ///   Registers a method that shall be called when the event occurs.
        /// </summary>
        /// <param name="deletedMethod">
        ///   The method to call when the event occurs.
        /// </param>
        public static void AddDeletedMethod(Action<ISession, IClassProperty> deletedMethod)
        {
            // Handlers are combined into a single delegate and run in registration order.
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        ///   Deregisters a method that shall be called when the event occurs.
        /// </summary>
        /// <param name="deletedMethod">
        ///   The method to call when the event occurs.
        /// </param>
        public static void RemoveDeletedMethod(Action<ISession, IClassProperty> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// Backing field for event <see cref="UpdatedMethod"/>.
        /// </summary>
        private static Action<ISession, IClassProperty, string> _updatedMethod;
        /// <summary>
        ///   Occurs when the property has been updated.
        /// </summary>
        /// <remarks>
        ///   When user snippets are deployed by the generated source code,
        ///   you may hook the occurence of the event by calling
        ///   <see cref="IClassProperty.AddUpdatedMethod"/> respectively 
        ///   <see cref="IClassProperty.RemoveUpdatedMethod"/> at program start.
        /// </remarks>
        public static Action<ISession, IClassProperty, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                // Static and shared by every instance. Each add or remove swaps in the whole
                // combined delegate.
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        ///   Registers a method that shall be called when the event occurs.
        /// </summary>
        /// <param name="updatedMethod">
        ///   The method to call when the event occurs.
        /// </param>
        public static void AddUpdatedMethod(Action<ISession, IClassProperty, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        ///   Deregisters a method that shall be called when the event occurs.
        /// </summary>
        /// <param name="updatedMethod">
        ///   The method to call when the event occurs.
        /// </param>
        public static void RemoveUpdatedMethod(Action<ISession, IClassProperty, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Backing field for event <see cref="SavedMethod"/>.
        /// </summary>
        private static Action<ISession, IClassProperty> _savedMethod;
        /// <summary>
        ///   Occurs when the property has been saved.
        /// </summary>
        /// <remarks>
        ///   When user snippets are deployed by the generated source code,
        ///   you may hook the occurence of the event by calling
        ///   <see cref="IClassProperty.AddSavedMethod"/> respectively 
        ///   <see cref="IClassProperty.RemoveSavedMethod"/> at program start.
        /// </remarks>
        public static Action<ISession, IClassProperty> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                // Static and shared by every instance. Each add or remove swaps in the whole
                // combined delegate.
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Backing field for <see cref="NoteAsPlainText"/>.
        /// </summary>
        private string _noteAsPlainText;
        /// <summary>
        /// <p class="description">
        /// Note as plain text
        /// </p>
        /// <p class="longdescription">
        /// This property stores <see cref="Note"/> without RTF styles in plain text.
        /// This value is used in global search.
        /// </p>
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string NoteAsPlainText
        {
            get { return _noteAsPlainText; }
            // Only Note writes this value from outside the persistence layer, so the two stay in
            // step.
            protected set { _noteAsPlainText = value; }
        }

        /// <summary>
        ///   Registers a method that shall be called when the event occurs.
        /// </summary>
        /// <param name="savedMethod">
        ///   The method to call when the event occurs.
        /// </param>
        public static void AddSavedMethod(Action<ISession, IClassProperty> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        ///   Deregisters a method that shall be called when the event occurs.
        /// </summary>
        /// <param name="savedMethod">
        ///   The method to call when the event occurs.
        /// </param>
        public static void RemoveSavedMethod(Action<ISession, IClassProperty> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// This class's own update handlers run before the base handlers, and all of them receive
        /// the changed property's name.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
