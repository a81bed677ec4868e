/*
 * Links one model activity element to one model activity group and keeps each side's reference
 * collection in step with that link. Both getters unwrap an NHibernate lazy proxy so callers
 * receive the concrete entity. Each setter detaches this object from its previous partner before
 * attaching it to the new one. Static delegate chains, shared by every instance, hook persistence
 * events: saved handlers run after the base save logic, deleted handlers run before the links are
 * cleared, and validator messages are joined and thrown as a single ValidationFailure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Diagnostics;


#pragma warning disable 1591
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("ModelActivityGroupElementReference")]
	public class ModelActivityGroupElementReference : IElement
	{
		/// <summary>
		/// Raw mapped field that may hold an uninitialized NHibernate proxy; read it through
		/// ModelActivityElement when the concrete object is needed.
		/// </summary>
		private ModelActivityElement _modelActivityElement;
		private AbstractModelActivityGroup _modelActivityGroup;

		public ModelActivityGroupElementReference()
		{
		}
        public virtual ModelActivityElement ModelActivityElement
        {
            [DebuggerStepThrough]
            get
            {
                // When the field holds a lazy proxy, it is loaded if needed and its underlying
                // implementation is returned, so casts and type checks on the result see the
                // concrete entity rather than the proxy class.
                if (_modelActivityElement is NHibernate.Proxy.INHibernateProxy)
                {
                    var initializer = ((NHibernate.Proxy.INHibernateProxy) _modelActivityElement).HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();
                    return (ModelActivityElement) initializer.GetImplementation();
                }
                else
                    return _modelActivityElement;
            }
            set
            {
                // The reference check stops a re-assignment of the same instance from removing
                // this object from the element's collection and adding it straight back.
                if (!ReferenceEquals(_modelActivityElement, value))
                {
                    // The old element is told to forget this reference before the new one records
                    // it; assigning null only detaches.
                    if (_modelActivityElement != null)
                        _modelActivityElement.InternalRemoveItemFromModelActivityGroupReferences(this);
                    _modelActivityElement = value;
                    if (_modelActivityElement != null)
                        _modelActivityElement.InternalAddItemToModelActivityGroupReferences(this);
                }
            }
        }
        public virtual AbstractModelActivityGroup ModelActivityGroup
        {
            [DebuggerStepThrough]
            get
            {
                // Same proxy unwrapping as ModelActivityElement, typed for the group end of the
                // link.
                if (_modelActivityGroup is NHibernate.Proxy.INHibernateProxy)
                {
                    var initializer = ((NHibernate.Proxy.INHibernateProxy) _modelActivityGroup).HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();
                    return (AbstractModelActivityGroup) initializer.GetImplementation();
                }
                else
                    return _modelActivityGroup;
            }
            set
            {
                // Same two-sided update as ModelActivityElement: the old group drops this
                // reference, the new group adds it, and assigning the current instance again does
                // nothing.
                if (!ReferenceEquals(_modelActivityGroup, value))
                {
                    if (_modelActivityGroup != null)
                        _modelActivityGroup.InternalRemoveItemFromModelActivityElementReferences(this);
                    _modelActivityGroup = value;
                    if (_modelActivityGroup != null)
                        _modelActivityGroup.InternalAddItemToModelActivityElementReferences(this);
                }
            }
        }

		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			base.OnSave();
			// Saved handlers run after the base save logic, in the order they were registered;
			// with none registered nothing extra happens.
			if (SavedMethod != null) SavedMethod(_session, this);
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		protected override void OnDelete()
		{
			// Deleted handlers run first, while both links are still set, so they can still read
			// the element and group being unlinked.
			if (DeletedMethod != null) DeletedMethod(_session, this);
			// Clearing through the setters removes this reference from both partners' collections
			// before the base delete logic runs.
			ModelActivityElement = null;
			ModelActivityGroup = null;
			base.OnDelete();
		}

		public override void Validate()
		{
			// Base rules run first; an exception there stops the registered validators from
			// running at all.
			base.Validate();
			if (ValidationMethod != null)
			{
				string errorResult = String.Empty;
				// Each validator is called on its own and its messages are joined with new lines;
				// for example, validators returning "A" and "B" give "A", a new line, then "B". If
				// every validator returns null or empty, errorResult stays empty and nothing is
				// thrown.
				foreach (Func<ModelActivityGroupElementReference, ISession, string> validationDelegate in ValidationMethod.GetInvocationList().Cast<Func<ModelActivityGroupElementReference, ISession, string>>())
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

		/// <summary>
		/// Static, so one validator chain serves every instance of this type; Combine appends to
		/// it, and Remove drops the last matching registration, leaving null once the chain is
		/// empty.
		/// </summary>
		public static Func<ModelActivityGroupElementReference, ISession, string> ValidationMethod { get; private set; }

		public static void AddValidationMethod(Func<ModelActivityGroupElementReference, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<ModelActivityGroupElementReference, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<ModelActivityGroupElementReference, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<ModelActivityGroupElementReference, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}


		/// <summary>
		/// Deleted handler chain shared by all instances; OnDelete passes it the session and the
		/// entity.
		/// </summary>
		public static Action<ISession, ModelActivityGroupElementReference> DeletedMethod { get; private set; }


		public static void AddDeletedMethod(Action<ISession, ModelActivityGroupElementReference> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ModelActivityGroupElementReference>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<ISession, ModelActivityGroupElementReference> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ModelActivityGroupElementReference>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Updated handlers also receive the name of the changed property; they are called from
		/// InvokeUpdatedMethods, not from OnUpdate.
		/// </summary>
		public static Action<ISession, ModelActivityGroupElementReference, string> UpdatedMethod { get; private set; }

		public static void AddUpdatedMethod(Action<ISession, ModelActivityGroupElementReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ModelActivityGroupElementReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<ISession, ModelActivityGroupElementReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ModelActivityGroupElementReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Saved handler chain shared by all instances; OnSave calls it after the base logic.
		/// </summary>
		public static Action<ISession, ModelActivityGroupElementReference> SavedMethod { get; private set; }

		public static void AddSavedMethod(Action<ISession, ModelActivityGroupElementReference> savedMethod)
		{
			SavedMethod = (Action<ISession, ModelActivityGroupElementReference>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<ISession, ModelActivityGroupElementReference> savedMethod)
		{
			SavedMethod = (Action<ISession, ModelActivityGroupElementReference>)Delegate.Remove(SavedMethod, savedMethod);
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
