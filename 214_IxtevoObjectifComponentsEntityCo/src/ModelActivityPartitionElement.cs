/*
 * Represents a dependency link from an element to a model activity partition, mapping the
 * inherited ClientElement end to Element and the ServerElement end to Partition. Both getters and
 * GetElementAs turn an NHibernate proxy into the concrete entity by reloading it by id through the
 * attached session, so type tests on the result work. Setters write an inherited end only when the
 * new value differs from the current one. Static delegate chains, shared by every instance, hook
 * validation, save, delete and property-update events, and validator messages are joined and
 * thrown as one ValidationFailure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;

#pragma warning disable 1591
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("ModelActivityPartitionElement")]
	public class ModelActivityPartitionElement : IDependsRelationship
	{
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			base.OnSave();
			// Saved handlers run after the base save logic; with none registered the call is
			// skipped.
			if (SavedMethod != null) SavedMethod(_session, this);
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		protected override void OnDelete()
		{
			// Deleted handlers run while both ends are still set, before the base delete logic.
			if (DeletedMethod != null) DeletedMethod(_session, this);
			base.OnDelete();
		}

		public override void Validate()
		{
			base.Validate();
			if (ValidationMethod != null)
			{
				string errorResult = String.Empty;
				// All validators run before anything is thrown, so one ValidationFailure carries
				// every non-empty message, separated by new lines.
				foreach (Func<ModelActivityPartitionElement, ISession, string> validationDelegate in ValidationMethod.GetInvocationList().Cast<Func<ModelActivityPartitionElement, ISession, string>>())
				{
					// Validate returns an error message if the validationDelegate returns anything
					errorResult += (string.IsNullOrEmpty(errorResult) ? "" : Environment.NewLine) + validationDelegate(this, _session);
				}
				if (!string.IsNullOrEmpty(errorResult))
				{
					throw new ValidationFailure(errorResult);
				}
			}
		}

        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual IElement Element
        {
            get
            {
                // There is no type filter: any client element is returned, unproxied when it is a
                // proxy and a session is attached; GetElementAs gives a typed result.
                IElement o = InternalGetClientElement();
                if (o is INHibernateProxy && _session != null)
                {
                    o = _session.Get<IElement>(o.Id);
                    if (o != null)
                        o = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(o);
                }
                return o;
            }
            // The equality check skips re-assigning an unchanged end; when ClientElement is null,
            // the assignment always happens, even for a null value.
            set
            {
                // check whether object is already set. If so, dont propagate the set
                if (ClientElement == null || !ClientElement.Equals(value))
                    ClientElement = value;
            }
        }

        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual ModelActivityPartition Partition
        {
            get
            {
                // Reads the server end; returns null when that end is empty or is not a partition.
                IElement o = InternalGetServerElement();
                if (o is INHibernateProxy && _session != null)
                {
                    o = _session.Get<ModelActivityPartition>(o.Id);
                    if (o != null)
                        o = (ModelActivityPartition)_session.GetSessionImplementation().PersistenceContext.Unproxy(o);
                }
                return o as ModelActivityPartition;
            }
            set
            {
                // check whether object is already set. If so, dont propagate the set
                if (ServerElement == null || !ServerElement.Equals(value))
                    ServerElement = value;
            }
        }

		/// <summary>
		/// Validator chain shared by every instance; Add appends to it, and Remove drops the last
		/// matching registration.
		/// </summary>
		public static Func<ModelActivityPartitionElement, ISession, string> ValidationMethod { get; private set; }

		public static void AddValidationMethod(Func<ModelActivityPartitionElement, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<ModelActivityPartitionElement, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<ModelActivityPartitionElement, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<ModelActivityPartitionElement, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

        public virtual T GetElementAs<T>()
        {
            // When the client element is a proxy and a session is attached, it is reloaded as T by
            // id and unproxied; otherwise the stored object is tested as it is.
            IElement o = InternalGetClientElement();
            object elem = o;
            if (o is INHibernateProxy && this._session != null)
            {
                elem = this._session.Get<T>(o.Id);
                if (elem != null)
                    elem = (T)this._session.GetSessionImplementation().PersistenceContext.Unproxy(elem);
            }
            // A null element, or one that is not a T, yields default(T), which is null for
            // reference types; for example, GetElementAs<ModelActivityPartition>() on a link whose
            // client element is not a partition returns null.
            return elem is T ? (T)elem : default(T);
        }
        
		/// <summary>
		/// Deleted handler chain shared by every instance; OnDelete calls it with the session and
		/// the entity.
		/// </summary>
		public static Action<ISession, ModelActivityPartitionElement> DeletedMethod { get; private set; }


		public static void AddDeletedMethod(Action<ISession, ModelActivityPartitionElement> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ModelActivityPartitionElement>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<ISession, ModelActivityPartitionElement> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ModelActivityPartitionElement>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Updated handlers receive the changed property's name and are called only from
		/// InvokeUpdatedMethods.
		/// </summary>
		public static Action<ISession, ModelActivityPartitionElement, string> UpdatedMethod { get; private set; }

		public static void AddUpdatedMethod(Action<ISession, ModelActivityPartitionElement, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ModelActivityPartitionElement, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<ISession, ModelActivityPartitionElement, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ModelActivityPartitionElement, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Saved handler chain shared by every instance; OnSave calls it after the base logic.
		/// </summary>
		public static Action<ISession, ModelActivityPartitionElement> SavedMethod { get; private set; }

		public static void AddSavedMethod(Action<ISession, ModelActivityPartitionElement> savedMethod)
		{
			SavedMethod = (Action<ISession, ModelActivityPartitionElement>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<ISession, ModelActivityPartitionElement> savedMethod)
		{
			SavedMethod = (Action<ISession, ModelActivityPartitionElement>)Delegate.Remove(SavedMethod, savedMethod);
		}


        /// <summary>
        /// Invokes all the updatemethods that have been defined
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
			// This type's handlers run before the base class's; the null-conditional call skips
			// them when none are registered.
			UpdatedMethod?.Invoke(_session, this, propertyName);

            base.InvokeUpdatedMethods(propertyName);
        }
	}
}
#pragma warning restore 1591
