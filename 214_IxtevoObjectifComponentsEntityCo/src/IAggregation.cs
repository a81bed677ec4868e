/*
 * Persists a class-diagram relationship between a container class and a part class as an
 * NHibernate entity. Each end may have an attribute and a property that implement it. The setters
 * keep both sides of every link in step by calling back into IClassProperty, IAttribute and
 * IClass. Static delegate lists let outside code hook validation, save, update and delete for all
 * instances at once. Validate collects every validation message before throwing, and OnDelete runs
 * the delete hooks and then unlinks every end before handing over to the base class.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;
using NHibernate;
using NHibernate.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// <para>
    /// In a class diagram, the relationship between two classes.
    /// </para>
    /// </summary>
    [SemanticEntityName("Aggregation")]
    [DeviatingRequiredAccessKindForInsert(AccessKind.Write)]
    [DeviatingRequiredAccessKindForDelete(AccessKind.Write)]
    public class IAggregation : IElement
    {
        #region FullProperties
        private IClassProperty _partProperty;
        private IClassProperty _containerProperty;
        private IAttribute _containerAttribute;
        private IAttribute _partAttribute;
        private String _containerCardinality;
        private String _partCardinality;
        private String _containerRoleName;
        private String _partRoleName;
        private string _constraints;
        private bool _composition;
        private String _note;
        private static Func<IAggregation, ISession, string> _validationMethod;
        private bool _containerIsOrdered;
        private bool _containerIsUnique;
        private bool _partIsOrdered;
        private bool _partIsUnique;
        private bool _containerIsStandard;
        private bool _partIsStandard;
        private IClass _container;
        private IClass _part;
        private string _noteAsPlainText;

        public virtual IClassProperty PartProperty
        {
            get
            {
                // If the field holds an NHibernate lazy proxy, the initializer returns the loaded
                // real object, so callers get the concrete IClassProperty rather than the proxy;
                // the other reference getters below follow the same pattern.
                return _partProperty as NHibernate.Proxy.INHibernateProxy == null ? _partProperty : (IClassProperty)(_partProperty as NHibernate.Proxy.INHibernateProxy).HibernateLazyInitializer.GetImplementation();
            }
            set
            {
                // Assignments are ignored once this aggregation is deleted, and re-assigning the
                // same object is skipped so the partner is not detached and re-attached for
                // nothing.
                if (!this.IsEntityDeleted && _partProperty != value)
                {
                    // The old property is detached before the field is overwritten, because after
                    // the assignment the reference to it would be lost and it would still point at
                    // this aggregation.
                    if (_partProperty != null)
                    {
                        _partProperty.SetImplementedContainerAggregation(null);
                    }

                    _partProperty = value;
                    if (value != null)
                    {
                        // The part-side property is linked through
                        // SetImplementedContainerAggregation, while the container-side members use
                        // SetImplementedPartAggregation; the names are mirrored, so keep each
                        // pairing as written when editing.
                        value.SetImplementedContainerAggregation(this);
                    }
                }
            }
        }

        public virtual IClassProperty ContainerProperty
        {
            get
            {
                return _containerProperty as NHibernate.Proxy.INHibernateProxy == null ? _containerProperty : (IClassProperty)(_containerProperty as NHibernate.Proxy.INHibernateProxy).HibernateLazyInitializer.GetImplementation();
            }
            set
            {
                // Same detach-then-attach order as PartProperty, but the partner is told through
                // SetImplementedPartAggregation.
                if (!this.IsEntityDeleted && _containerProperty != value)
                {
                    if (_containerProperty != null)
                    {
                        _containerProperty.SetImplementedPartAggregation(null);
                    }

                    _containerProperty = value;
                    if (value != null)
                    {
                        value.SetImplementedPartAggregation(this);
                    }
                }
            }
        }

        public virtual IAttribute ContainerAttribute
        {
            get
            {
                return _containerAttribute as NHibernate.Proxy.INHibernateProxy == null ? _containerAttribute : (IAttribute)(_containerAttribute as NHibernate.Proxy.INHibernateProxy).HibernateLazyInitializer.GetImplementation();
            }
            set
            {
                // Same pattern for the container-side attribute: the old attribute drops its
                // part-aggregation link before the new one gains it.
                if (!this.IsEntityDeleted && _containerAttribute != value)
                {
                    if (_containerAttribute != null)
                    {
                        _containerAttribute.SetImplementedPartAggregation(null);
                    }

                    _containerAttribute = value;
                    if (value != null)
                    {
                        value.SetImplementedPartAggregation(this);
                    }
                }
            }
        }

        public virtual IAttribute PartAttribute
        {
            get
            {
                return _partAttribute as NHibernate.Proxy.INHibernateProxy == null ? _partAttribute : (IAttribute)(_partAttribute as NHibernate.Proxy.INHibernateProxy).HibernateLazyInitializer.GetImplementation();
            }
            set
            {
                // The part-side attribute is linked through SetImplementedContainerAggregation,
                // matching PartProperty.
                if (!this.IsEntityDeleted && _partAttribute != value)
                {
                    if (_partAttribute != null)
                    {
                        _partAttribute.SetImplementedContainerAggregation(null);
                    }

                    _partAttribute = value;
                    if (value != null)
                    {
                        value.SetImplementedContainerAggregation(this);
                    }
                }
            }
        }

        /// <summary>
        /// this is one part of the many to many between class and aggregation
        /// </summary>
        public virtual IClass Container
        {
            get
            {
                return _container as NHibernate.Proxy.INHibernateProxy == null ? _container : (IClass)(_container as NHibernate.Proxy.INHibernateProxy).HibernateLazyInitializer.GetImplementation();
            }
            set
            {
                // Unlike the end setters, this has no IsEntityDeleted check, so OnDelete can still
                // clear it through the setter.
                if (_container != value)
                {
                    if (_container != null)
                    {
                        // The container class keeps this aggregation in its Parts collection, so
                        // the old container drops it and the new one adds it.
                        _container.InternalRemoveItemFromParts(this);
                    }

                    _container = value;
                    if (_container != null)
                    {
                        _container.InternalAddItemToParts(this);
                    }
                }
            }
        }

        /// <summary>
        /// this is one part of the many to many between class and aggregation
        /// </summary>
        public virtual IClass Part
        {
            get
            {
                return _part as NHibernate.Proxy.INHibernateProxy == null ? _part : (IClass)(_part as NHibernate.Proxy.INHibernateProxy).HibernateLazyInitializer.GetImplementation();
            }
            set
            {
                if (_part != value)
                {
                    if (_part != null)
                    {
                        // The part class keeps this aggregation in its Containers collection, the
                        // mirror of Container.
                        _part.InternalRemoveItemFromContainers(this);
                    }

                    _part = value;
                    if (_part != null)
                    {
                        _part.InternalAddItemToContainers(this);
                    }
                }
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual String ContainerCardinality { get { return _containerCardinality; } set { _containerCardinality = value; } }
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual String PartCardinality { get { return _partCardinality; } set { _partCardinality = value; } }
        public virtual String ContainerRoleName { get { return _containerRoleName; } set { _containerRoleName = value; } }
        public virtual String PartRoleName { get { return _partRoleName; } set { _partRoleName = value; } }


        public virtual string Constraints
        {
            get
            {
                return _constraints;
            }
            set
            {
                _constraints = value;
            }
        }


        public virtual bool Composition
        {
            get
            {
                return _composition;
            }
            set
            {
                _composition = value;
            }
        }

        [LargeTextFormat("RTF")]
        public virtual String Note
        {
            get { return _note; }
            set
            {
                _note = value;
                // Every assignment also refreshes the plain-text copy, so NoteAsPlainText cannot
                // drift from the RTF note.
                NoteAsPlainText = RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
        #endregion FullProperties



        protected override void OnLoad()
        {
            base.OnLoad();
        }
        protected override void OnSave()
        {
            base.OnSave();
            // Saved hooks run after the base save logic and get the current session along with
            // this aggregation.
            SavedMethod?.Invoke(_session, this);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnDelete()
        {
            // Delete hooks run first, while Container, Part and every end are still linked, so
            // handlers can still read them.
            DeletedMethod?.Invoke(_session, this);
            MultiLinkMerger.RemoveObsoleteUniquePartsOfRelationship(_session, this);
            // Ends flagged as standard are removed outright; other ends only lose their link back
            // to this aggregation.
            RemoveContainerAttributeOrProperty();
            RemovePartAttributeOrProperty();
            // Ends already deleted are not called back, so a cascade does not touch deleted
            // entities; the field is cleared in either case.
            if (_partProperty != null && !_partProperty.IsEntityDeleted)
            {
                _partProperty.SetImplementedContainerAggregation(null);
            }

            _partProperty = null;
            if (_containerProperty != null && !_containerProperty.IsEntityDeleted)
            {
                _containerProperty.SetImplementedPartAggregation(null);
            }

            _containerProperty = null;
            // Going through the setters removes this aggregation from the Parts collection of the
            // container class and the Containers collection of the part class.
            Container = null;
            Part = null;

            if (_containerAttribute != null && !_containerAttribute.IsEntityDeleted)
            {
                _containerAttribute.SetImplementedPartAggregation(null);
            }

            _containerAttribute = null;
            if (_partAttribute != null && !_partAttribute.IsEntityDeleted)
            {
                _partAttribute.SetImplementedContainerAggregation(null);
            }

            _partAttribute = null;

            base.OnDelete();
        }

        /// <summary>
        /// Checks the attribute and the property independently, so an end that has both gets both
        /// handled; ContainerIsStandard decides for each of them whether it is removed or only
        /// unlinked.
        /// </summary>
        private void RemoveContainerAttributeOrProperty()
        {
            if (this.ContainerAttribute != null)
            {
                if (this.ContainerIsStandard)
                {
                    this.ContainerAttribute.Remove();
                }
                else
                {
                    this.ContainerAttribute.ImplementedPartAggregation = null;
                }
            }

            if (this.ContainerProperty != null)
            {
                if (this.ContainerIsStandard)
                {
                    this.ContainerProperty.Remove();
                }
                else
                {
                    // Clears the back-reference through the partner's public property rather than
                    // SetImplementedPartAggregation.
                    this.ContainerProperty.ImplementedPartAggregation = null;
                }
            }
        }

        /// <summary>
        /// Mirror of RemoveContainerAttributeOrProperty for the part end, driven by PartIsStandard
        /// and clearing ImplementedContainerAggregation.
        /// </summary>
        private void RemovePartAttributeOrProperty()
        {
            if (this.PartAttribute != null)
            {
                if (this.PartIsStandard)
                {
                    this.PartAttribute.Remove();
                }
                else
                {
                    this.PartAttribute.ImplementedContainerAggregation = null;
                }
            }

            if (this.PartProperty != null)
            {
                if (this.PartIsStandard)
                {
                    this.PartProperty.Remove();
                }
                else
                {
                    this.PartProperty.ImplementedContainerAggregation = null;
                }
            }
        }



        public override void Validate()
        {
            // Base validation runs first, so its failures are reported before any registered
            // validation delegate runs.
            base.Validate();


            if (ValidationMethod != null)
            {
                string concatenatedString = string.Empty;
                // Each delegate is invoked on its own, because invoking the multicast delegate
                // directly would return only the last handler's message. For example, handlers
                // returning "A", "" and "B" give the message "A", a newline, then "B".
                foreach (var d in ValidationMethod.GetInvocationList().Cast<Func<IAggregation, ISession, string>>())
                {
                    var message = d(this, _session);
                    if (!string.IsNullOrEmpty(message))
                    {
                        concatenatedString += (string.IsNullOrEmpty(concatenatedString) ? "" : Environment.NewLine) + message;
                    }
                }

                if (!string.IsNullOrEmpty(concatenatedString))
                {
                    // Thrown only when at least one handler returned a non-empty message; empty or
                    // null results count as passing.
                    throw new NHibernate.Classic.ValidationFailure(concatenatedString);
                }
            }

            if (!this.IsEntityDeleted)
            {
                // A live aggregation may belong to at most one diagram element of type
                // IAbstractUniqueEdgePart; deleted aggregations skip this check.
                if (this.DiagramElements.Where(de => de is IAbstractUniqueEdgePart).Count() > 1)
                {
                    throw new Exception("Aggregations cannot be part of more than one multi edge.");
                }
            }
        }

        #region SubSetOf
        /// <summary>
        /// Typed view of the inherited Owner, restricted to IClass.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IClass Parent
        {
            get
            {
                var owner = this.InternalGetOwner();
                // A proxied owner is reloaded by Id through the session and then unproxied, so the
                // caller gets the real IClass. Without a session the proxy is returned as it
                // stands, and an owner that is not an IClass yields null.
                if(owner is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
                    owner = _session.Get<IClass>(owner.Id);
                    if( owner != null )
						owner = (IClass)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
				}
                return owner as IClass;
			}
            set
            {
                // Owner is only assigned when it actually changes, which avoids a redundant write
                // when the same class is set again.
                if (this.Owner == null || !this.Owner.Equals(value))
                    this.Owner = value; 
            }
        }
        #endregion SubSetOf

        #region Validation Method
        /// <summary>
        /// Static, so the delegate list is shared by every IAggregation. The private setter writes
        /// it with Interlocked.Exchange, and only Add and Remove below change it.
        /// </summary>
        public static Func<IAggregation, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        public virtual bool ContainerIsOrdered { get { return _containerIsOrdered; } set { _containerIsOrdered = value; } }
        public virtual bool ContainerIsUnique { get { return _containerIsUnique; } set { _containerIsUnique = value; } }
        public virtual bool PartIsOrdered { get { return _partIsOrdered; } set { _partIsOrdered = value; } }
        public virtual bool PartIsUnique { get { return _partIsUnique; } set { _partIsUnique = value; } }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool ContainerIsStandard { get { return _containerIsStandard; } set { _containerIsStandard = value; } }
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool PartIsStandard { get { return _partIsStandard; } set { _partIsStandard = value; } }

        public static void AddValidationMethod(Func<IAggregation, ISession, string> validationMethod)
        {
            // Combining delegates appends to the invocation list, so handlers run in registration
            // order inside Validate.
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<IAggregation, ISession, string> validationMethod)
        {
            // Removing the last handler leaves the list null, which Validate treats as having
            // nothing to run.
            ValidationMethod -= validationMethod;
        }

        #endregion Validation Method
        #region Internal Set Methods
        /// <summary>
        /// Changes only this side of the link for the new item and never calls the item back. A
        /// null item clears the field without notifying the previous property.
        /// </summary>
        protected internal virtual void SetPartProperty(IClassProperty item)
        {
            if (item == null)
            {
                _partProperty = null;
            }
            else if (item != _partProperty)
            {
                var oldObject = _partProperty;
                _partProperty = item;
                // The old property is detached only if it still points at this aggregation and is
                // not deleted, so a property that has already moved to another aggregation keeps
                // its new link.
                if (oldObject != null && !oldObject.IsEntityDeleted && this.Equals(oldObject.ImplementedContainerAggregation))
                {
                    oldObject.SetImplementedContainerAggregation(null);
                }
            }
        }
        /// <summary>
        /// Container-side counterpart of SetPartProperty; it checks and clears the old object's
        /// ImplementedPartAggregation.
        /// </summary>
        protected internal virtual void SetContainerProperty(IClassProperty item)
        {
            if (item == null)
            {
                _containerProperty = null;
            }
            else if (item != _containerProperty)
            {
                var oldObject = _containerProperty;
                _containerProperty = item;
                if (oldObject != null && !oldObject.IsEntityDeleted && this.Equals(oldObject.ImplementedPartAggregation))
                {
                    oldObject.SetImplementedPartAggregation(null);
                }
            }
        }
        /// <summary>
        /// Same one-sided update for the container attribute, with the old attribute released
        /// through SetImplementedPartAggregation.
        /// </summary>
        protected internal virtual void SetContainerAttribute(IAttribute item)
        {
            if (item == null)
            {
                _containerAttribute = null;
            }
            else if (item != _containerAttribute)
            {
                var oldObject = _containerAttribute;
                _containerAttribute = item;
                if (oldObject != null && !oldObject.IsEntityDeleted && this.Equals(oldObject.ImplementedPartAggregation))
                {
                    oldObject.SetImplementedPartAggregation(null);
                }
            }
        }
        /// <summary>
        /// Same one-sided update for the part attribute, with the old attribute released through
        /// SetImplementedContainerAggregation.
        /// </summary>
        protected internal virtual void SetPartAttribute(IAttribute item)
        {
            if (item == null)
            {
                _partAttribute = null;
            }
            else if (item != _partAttribute)
            {
                var oldObject = _partAttribute;
                _partAttribute = item;
                if (oldObject != null && !oldObject.IsEntityDeleted && this.Equals(oldObject.ImplementedContainerAggregation))
                {
                    oldObject.SetImplementedContainerAggregation(null);
                }
            }
        }

        #endregion
        private static Action<ISession, IAggregation> _deletedMethod;
        /// <summary>
        /// Handlers registered here run at the start of OnDelete, before any link is cleared.
        /// </summary>
        public static Action<ISession, IAggregation> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<ISession, IAggregation> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, IAggregation> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        private static Action<ISession, IAggregation, string> _updatedMethod;
        /// <summary>
        /// Handlers registered here receive the name of the changed property from
        /// InvokeUpdatedMethods.
        /// </summary>
        public static Action<ISession, IAggregation, string> UpdatedMethod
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

        public static void AddUpdatedMethod(Action<ISession, IAggregation, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, IAggregation, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        private static Action<ISession, IAggregation> _savedMethod;
        /// <summary>
        /// Handlers registered here run from OnSave after the base save logic.
        /// </summary>
        public static Action<ISession, IAggregation> SavedMethod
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

        public static void AddSavedMethod(Action<ISession, IAggregation> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<ISession, IAggregation> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Only the Note setter writes this value here, deriving it from the RTF text.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual string NoteAsPlainText
        {
            get { return _noteAsPlainText; }
            protected set
            {
                _noteAsPlainText = value;
            }
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This class's update hooks run before the base class's, and each gets the session,
            // this aggregation and the property name.
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
