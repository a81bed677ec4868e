using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;
using NHibernate;
using NHibernate.Classic;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{

	/// <summary>
	/// Base interface for pseudo state entities. Pseudo states are not real states that an object
	/// can be in but only a placeholder to visually build up a state machine.
	/// </summary>
	[SemanticEntityName("PseudoState")]
	[GuaranteedAcceessKind((AccessKind.Read | AccessKind.Write | AccessKind.Delete))]
	public class PseudoState : IStateElement
	{
        /// <summary>
        /// A delegate for validate methods.
        /// </summary>
        /// <param name="entity">The entity to validate.</param>
        /// <param name="session">The NHibernate session in which the entity is about to be saved.</param>
        /// <returns>Call this function when an entity is save. Return an error message if the
        /// validation is not satisified, return an empty string if validation was sucessfull.
        /// The save operation is prevented if the function returned an error message.</returns>
        private static Func<PseudoState, ISession, string> _validationMethod;
		/// <summary>
		/// Each pseudo-state hook is a static multicast delegate, so it is shared by all
		/// PseudoState instances in the process.
		/// </summary>
		private static Action<ISession, PseudoState> _deletedMethod;
		private static Action<ISession, PseudoState, string> _updatedMethod;
		private static Action<ISession, PseudoState> _savedMethod;
		/// <summary>
		/// A delegate for validate methods.
		/// </summary>
		public static Func<PseudoState, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The swap is atomic, but the add and remove methods read and then write, so
			// concurrent registration can drop a handler.
			private set
			{ Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// An event called when the entity is loaded from the database. Don't add code to this method!
		/// This method is internal use only, all user defined code is executed by the <see cref="SavedMethod"/>.
		/// </summary>
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		/// <summary>
		/// An event called when the entity is being saved to the database. Don't add code to this method!
		/// This method is internal use only, all user defined code is executed by the <see cref="SavedMethod"/>.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			// Saved hooks run after the base save and receive the entity's session. With none
			// registered, nothing extra happens.
			if (SavedMethod != null) SavedMethod(_session, this);
		}

		/// <summary>
		/// An event called when the entity is being updated writing to the database. Don't add code to this method!
		/// This method is internal use only, all user defined code is executed by the <see cref="SavedMethod"/>.
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		/// <summary>
		/// An event called when the entity is being deleted from the database. Don't add code to this method!
		/// This method is internal use only, all user defined code is executed by the <see cref="SavedMethod"/>.
		/// </summary>
		protected override void OnDelete()
		{
			// Deleted hooks run before the base delete logic.
			if (DeletedMethod != null) DeletedMethod(_session, this);
			base.OnDelete();
		}

		/// <summary>
		/// Validates the entity before the save operation is performed. Don't add code to this method!
		/// </summary>
		public override void Validate()
		{
			base.Validate();
			if (ValidationMethod != null)
			{
				string validationResult = string.Empty;
				// Validators are called one by one so that every returned message is collected. A
				// single invoke would keep only the last result.
				foreach (Func<PseudoState, ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<PseudoState, ISession, string>>())
				{
					string methodResult = method(this, _session);
					// Null or empty means success. Failure messages are joined with newlines, for
					// example "A" then "B" gives "A" + NewLine + "B".
					if (!string.IsNullOrEmpty(methodResult))
						validationResult += ((string.IsNullOrEmpty(validationResult) ? "" : System.Environment.NewLine) + methodResult);
				}
				// A ValidationFailure is thrown only when some validator returned text.
				if (!string.IsNullOrEmpty(validationResult)) throw new ValidationFailure(validationResult);
			}
		}

		/// <summary>
		/// A delegate to add a <b>validate</b> method.
		/// </summary>
		/// <param name="validationMethod">The method to add.</param>
		public static void AddValidationMethod(Func<PseudoState, ISession, string> validationMethod)
		{
			// Registrations run in the order they were added. Adding a method twice makes it run
			// twice.
			ValidationMethod = (Func<PseudoState, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// A delegate to remove a <b>validate</b> method.
		/// </summary>
		/// <param name="validationMethod">The method to remove.</param>
		public static void RemoveValidationMethod(Func<PseudoState, ISession, string> validationMethod)
		{
			// Removes the last matching registration. It does nothing if the method was not
			// registered.
			ValidationMethod = (Func<PseudoState, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// A event called when the entity is deleted from the database. Executes all methods
		/// registered by <see cref="AddDeletedMethod(Action)"/>.
		/// </summary>
		public static Action<ISession, PseudoState> DeletedMethod
		{
			get { return _deletedMethod; }
			private set
			{ Interlocked.Exchange(ref _deletedMethod, value); }
		}

		/// <summary>
		/// A delegate to add a deleted method. The added methods are executed on any Delete event.
		/// </summary>
		/// <param name="deletedMethod">The method to add.</param>
		public static void AddDeletedMethod(Action<ISession, PseudoState> deletedMethod)
		{
			DeletedMethod = (Action<ISession, PseudoState>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// A delegate to delete a deleted method. The added methods are executed on any Delete event.
		/// </summary>
		/// <param name="deletedMethod">The method to remove.</param>
		public static void RemoveDeletedMethod(Action<ISession, PseudoState> deletedMethod)
		{
			DeletedMethod = (Action<ISession, PseudoState>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// A event called when a property of the entity is updated. Executes all methods
		/// registered by <see cref="AddUpdatedMethod"/>
		/// </summary>
		/// <remarks>
		/// Note that it is preferable to make changes before the entity is written to
		/// Database, i.e. when the property is updated (Updated event) or when saving
		/// (Saved event).
		/// Note in particular that the event does not not necessarily occur within a 
		/// transaction! Often properties are correctly updated by batch.
		/// Therefore, write operations within this event are strongly discouraged.
		/// </remarks>
		public static Action<ISession, PseudoState, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set
			{ Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// A delegate to add a updated method. The added methods are executed on any Update event.
		/// </summary>
		/// <param name="updatedMethod">The method to add.</param>
		public static void AddUpdatedMethod(Action<ISession, PseudoState, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, PseudoState, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// A delegate to delete a updated method. The added methods are executed on any Update event.
		/// </summary>
		/// <param name="updatedMethod">The method to remove.</param>
		public static void RemoveUpdatedMethod(Action<ISession, PseudoState, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, PseudoState, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// A event called when the entity is saved to the database. Executes all methods
		/// registered by <see cref="AddSavedMethod(Action)"/>
		/// </summary>
		/// <remarks>
		/// Note that is is preferable to make changes before the entity is written to
		/// Database, i.e. when the property is updated (Updated event) or when saving
		/// (Saved event).
		/// Note in particular that the event does not not necessarily occur within a transaction!
		/// Often properties are correctly updated by batch.
		/// Therefore, write operations within this event are strongly discouraged.
		/// </remarks>
		public static Action<ISession, PseudoState> SavedMethod
		{
			get { return _savedMethod; }
			private set
			{ Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// A delegate to add a saved method. The added methods are executed on any Save event.
		/// </summary>
		/// <param name="savedMethod">The method to add.</param>
		public static void AddSavedMethod(Action<ISession, PseudoState> savedMethod)
		{
			SavedMethod = (Action<ISession, PseudoState>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// A delegate to delete a saved method. The added methods are executed on any Save event.
		/// </summary>
		/// <param name="savedMethod">The method to remove.</param>
		public static void RemoveSavedMethod(Action<ISession, PseudoState> savedMethod)
		{
			SavedMethod = (Action<ISession, PseudoState>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// This method is called when an object that also can be used as a value changes.
		/// </summary>
		/// <param name="propertyName">The name of the property (empty string for all properties).</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Hooks for this type run before the base class handles the property change. The name
			// may be empty to mean all properties.
			if (UpdatedMethod != null)
				UpdatedMethod(_session, this, propertyName);

			base.InvokeUpdatedMethods(propertyName);
		}
	} // PseudoState
} // Ixtevo.Objectif.Components.EntityComponent.Entities
