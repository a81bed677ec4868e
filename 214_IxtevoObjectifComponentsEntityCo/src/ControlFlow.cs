/*
 * Persists a link between a source Activity and a target Activity, with a relationship type,
 * loop-back flag and delay, and derives from IElement. The target is stored as the element's
 * owner, while the source has its own field kept in step with that Activity's OutputControlFlows
 * collection. Each lifecycle hook calls the base hook and adds static ControlFlow handlers: saved
 * handlers run after the base save, and deleted handlers run before the source is cleared and the
 * base delete runs. Validation and update notification run this type's delegates together with the
 * base ones.
 */
using System;
using System.Linq;
using System.Threading;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("ControlFlow")]
	public class ControlFlow : IElement
	{
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ControlFlowRelationshipType _relationshipType;
		private bool _isLoopBack;
		private static Func<ControlFlow, ISession, string> _validationMethod;
		private long _delayDuration;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit _delayDurationUnit;
		private Activity _sourceActivity;
		private static Action<ISession, ControlFlow> _deletedMethod;
		private static Action<ISession, ControlFlow, string> _updatedMethod;
		private static Action<ISession, ControlFlow> _savedMethod;
			
        public ControlFlow()
		{
		}


      #region Properties
    
      public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ControlFlowRelationshipType RelationshipType {
			get {
				return _relationshipType;
			}
			set {
				_relationshipType = value;
			}
		}

      public virtual bool IsLoopBack {
			get {
				return _isLoopBack;
			}
			set {
				_isLoopBack = value;
			}
		}
		/// <summary>
		/// Unlike SourceActivity, the target has no field of its own: the getter reads the element
		/// owner.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
      public virtual Activity TargetActivity {
			get
			{
				IElement owner = InternalGetOwner();

				// A proxied owner is reloaded by Id and unproxied so callers get a concrete
				// Activity. Without a session the proxy is passed on as-is. The result is null if
				// Get finds nothing or the owner is not an Activity.
				if(owner is INHibernateProxy && _session != null)
                {
                    owner = _session.Get<Activity>(owner.Id);
					if(owner != null)
						owner = (Activity)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                }

				return owner as Activity;
			}
			set {
				// Owner is only reassigned when it differs; the null check keeps Equals from being
				// called on a null owner.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		#endregion

		#region Validierung

		public static Func<ControlFlow, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		#endregion



    #region Events
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			base.OnSave();

			// Runs after base.OnSave, so handlers see whatever the base save has set.
			if (SavedMethod != null)
			{
				SavedMethod.Invoke(_session, this);
			}
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		protected override void OnDelete()
		{
			// Deleted handlers run while SourceActivity is still set, then the source link is
			// cleared, and the base delete runs last.
			if (DeletedMethod != null)
			{
				DeletedMethod.Invoke(_session, this);
			}
			SourceActivity = null;

			base.OnDelete();
        }

		public override void Validate()
        {
            // The base validators run first, so if they throw, the ControlFlow validators below
            // never run.
            base.Validate();

            if (ValidationMethod != null)
            {
                string errorOutput = string.Empty;

                // Each validator is called on its own and the messages are joined the same way as
                // in the base entity: an empty message after a non-empty one still adds a line
                // break.
                foreach (Func<ControlFlow, ISession, string> entityValidation in ValidationMethod.GetInvocationList().Cast<Func<ControlFlow, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    errorOutput += (string.IsNullOrEmpty(errorOutput) ? "" : Environment.NewLine) + entityValidation(this, _session);
                }

                // throw here to end the validation
                if (!string.IsNullOrEmpty(errorOutput))
                {
                    throw new ValidationFailure(errorOutput);
                }              
            }                 
        }


		#endregion

		#region custom logic
		#region Other attributes and References

		public virtual long ID { get { return Id; } }

		#endregion
		
    #endregion
		#region EventListener

		public static void AddValidationMethod(Func<ControlFlow, ISession, string> validationMethod)
		{
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(Func<ControlFlow, ISession, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}

    #endregion
    #region EntityWarehouse

		public virtual long DelayDuration 
		{ 
			get
			{
				return _delayDuration;
			}
			set
			{
				_delayDuration = value;
			} 
		}


		
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit DelayDurationUnit 
		{ 
			get
			{
				return _delayDurationUnit;
			}
			set
			{
				_delayDurationUnit = value;
			} 
		}

			/// <summary>
			/// Unwraps a lazy proxy on read. On write it moves this flow from the old source's
			/// OutputControlFlows to the new one; assigning the same value changes nothing.
			/// </summary>
			public virtual Activity SourceActivity {
			get {
				INHibernateProxy proxy = _sourceActivity as INHibernateProxy;
				ILazyInitializer lazy = null;
				if (proxy != null)
				{
					lazy = proxy.HibernateLazyInitializer;
					if(lazy.IsUninitialized)
					{
						lazy.Initialize();
					}
					return (Activity)lazy.GetImplementation();
				}
				else
				{
					return _sourceActivity;
				}
			}
			set {
				if(_sourceActivity!=value)
				{
					if(_sourceActivity != null)
					{
						_sourceActivity.InternalRemoveItemFromOutputControlFlows(this);
					}
					_sourceActivity = value;
					if(_sourceActivity != null)
					{
						_sourceActivity.InternalAddItemToOutputControlFlows(this);
					}
				}
			}
		}

		/// <summary>
		/// Static, so handlers registered here apply to every ControlFlow; the setter swaps the
		/// reference atomically.
		/// </summary>
		public static Action<ISession, ControlFlow> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}
		public static void AddDeletedMethod(Action<ISession, ControlFlow> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<ISession, ControlFlow> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}



		public static Action<ISession, ControlFlow, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}
		public static void AddUpdatedMethod(Action<ISession, ControlFlow, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<ISession, ControlFlow, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		/// <summary>
		/// ControlFlow handlers are notified first, then the base handlers, with the same property
		/// name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
		}


		public static Action<ISession, ControlFlow> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}
		public static void AddSavedMethod(Action<ISession, ControlFlow> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<ISession, ControlFlow> savedMethod)
		{
			SavedMethod -= savedMethod;
		}




		

	#endregion
  }
}
