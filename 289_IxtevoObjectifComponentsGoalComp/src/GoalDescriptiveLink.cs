/*
 * Wraps a generic IDomainElement as a goal descriptive link. Entity state and element properties
 * are forwarded to the wrapped instance. The instance's parent is exposed as a Goal when the
 * parent's SubtypeName marks it as one. Validation, update, delete, save and lifecycle handlers
 * are held in static multicast delegates shared by every instance. Static Add/Remove methods
 * combine handlers into these delegates. The overridden entity methods invoke them with the
 * wrapper's session. A second class loads an embedded stereotype definition XML resource from the
 * executing assembly.
 */
#region « Usings » 

using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
#endregion

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{   [DomainEntityWrapperAttribute(typeof(IDomainElement))]
    public class GoalDescriptiveLink : AbstractDomainEntityWrapper

    {
        
		/// <summary>
		/// These handler delegates are static, so every wrapper instance in every session fires the
		/// same registered handlers; each one is written only through its private property setter.
		/// </summary>
		private static Func<RiaSession, GoalDescriptiveLink, string> _validationMethod;

		private static Action<RiaSession, GoalDescriptiveLink, string> _updatedMethod;

		private static Action<RiaSession, GoalDescriptiveLink>_deletedMethod;

		private static Action<RiaSession, GoalDescriptiveLink>_savedMethod;

		private static Action<RiaSession, GoalDescriptiveLink>_entityLifecycleUpdatedMethod;

		#region « Data properties » 

		protected RiaSession RiaSession
		{
			get;
			private set;
		}

		public IDomainElement Instance
		{
			get;
			private set;
		} 

		public override object GetInstance()
		{
			return Instance;
		}

		#region « Is entity properties » 

		public override bool IsEntityTransient
		{
			get
			{
				return Instance.IsEntityTransient;
			}
		}

		public override bool IsEntityPersistent
		{
			get
			{
				return Instance.IsEntityPersistent;
			}
		}

		public override bool IsEntityDeleted
		{
			get
			{
				return Instance.IsEntityDeleted;
			}
		}

		#endregion

		#region « Instance properties » 

		[DomainElementInstancePropertyAttribute]
		public long Id
		{
			// Id and Version fall back to 0 when Instance is null, whereas the state and element
			// properties dereference Instance directly.
			get { return Instance == null ? 0 : Instance.Id; }
		}
		[DomainElementInstancePropertyAttribute]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}
		#endregion

		#endregion
 
		#region « Validation methods » 

		/// <summary>
		/// An empty result means every handler passed, or that no handlers are registered.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string returnString = String.Empty;
				// Handlers run in invocation-list order and their results are joined with
				// newlines; a newline is only prefixed once the accumulated text is non-empty, so
				// results "", "A", "B" give "A\nB", but "A", "", "B" give "A\n\nB".
				foreach (Func<RiaSession, GoalDescriptiveLink, string> func in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, GoalDescriptiveLink, string>>())
				{
					returnString += (string.IsNullOrEmpty(returnString) ? "" : Environment.NewLine) + func(RiaSession, this);
				}
				return returnString;
			}
			return String.Empty;
		}

		public static Func<RiaSession, GoalDescriptiveLink, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Interlocked.Exchange swaps the delegate reference atomically.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		#endregion 

		#region « Properties » 

		#region « inherited from Element » 

		[DomainElementInstancePropertyAttribute]
		public string Name
		{
			// Name, StereoType and the AllProperties members read and write the wrapped instance
			// with no checks of their own.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}
		
		[SubsetsAttribute(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}
		
		[SubsetsAttribute(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		#endregion

		#endregion

		#region « Contructors » 

		public GoalDescriptiveLink(RiaSession session, IDomainElement instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			if (instance == null)
				throw new ArgumentNullException("instance");

			RiaSession = session;
			// The stored instance is whatever EntityService.UnproxyEntity returns for the
			// argument, not necessarily the argument itself.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		public GoalDescriptiveLink(RiaSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			RiaSession = session;
			// A new element is tagged with this wrapper's full type name; the Goal getter uses the
			// same SubtypeName convention to recognise a Goal parent.
			Instance = new IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDescriptiveLink";
		}
		#endregion 

		#region « Association roles » 

		#region Goal

		[SubsetsAttribute(typeof(IElement),"Owner","Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
		public virtual Goal Goal
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				// The parent is wrapped only when its SubtypeName equals the Goal wrapper's full
				// type name, and any other parent yields null; each read builds a new Goal wrapper
				// over the same session.
				IDomainElement parent = Instance.GetParentAs<IDomainElement>();
				if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
				{
				    return new Goal(RiaSession, parent);
				}
				return null;
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				if (value == null)
				{
					Instance.Parent = null;
					return;
				}
				// Setting null clears the parent; otherwise Parent is written only when it differs
				// from the given goal's instance, which avoids a redundant assignment.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}

		#endregion

		#endregion

		#region « Entity methods » 

		public override void EntityUpdated(string propertyName)
		{
			// Nothing happens when no update handler is registered; otherwise every combined
			// handler receives the changed property name.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, GoalDescriptiveLink, string> UpdatedMethod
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

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, GoalDescriptiveLink>DeletedMethod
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


        #region « Validation methods » 

        public static void AddValidationMethod(Func<RiaSession, GoalDescriptiveLink, string> validationMethod)
        {
            // += appends the handler to the multicast delegate, and -= removes its last matching
            // occurrence; the property becomes null once the last handler is removed.
            ValidationMethod += validationMethod;
        }
        public static void RemoveValidationMethod(Func<RiaSession, GoalDescriptiveLink, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        #endregion

        #region « Static method hooks » 

        public static void AddUpdatedMethod(Action<RiaSession, GoalDescriptiveLink, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, GoalDescriptiveLink, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		public override void EntitySaved()
		{
			// The saved handlers receive only the session and this wrapper, with no property name.
			if (SavedMethod != null) {
				SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, GoalDescriptiveLink> SavedMethod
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

		public static void AddSavedMethod(Action<RiaSession, GoalDescriptiveLink> savedMethod)
		{
			SavedMethod += savedMethod;
		}
		public static void RemoveSavedMethod(Action<RiaSession, GoalDescriptiveLink> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		public static void AddDeletedMethod(Action<RiaSession, GoalDescriptiveLink> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<RiaSession, GoalDescriptiveLink> deletedMethod)
		{
            DeletedMethod -= deletedMethod;
		}

        public static Action<RiaSession, GoalDescriptiveLink> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GoalDescriptiveLink> entityLifecycleUpdatedMethod)
        {
            // Lifecycle handlers are registered separately from the update handlers and fire only
            // through EntityLifecycleUpdated.
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GoalDescriptiveLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        #endregion 

        #region EntityEvents

		#region EntityUpdated

		/// <summary>
		/// Invokes UpdatedMethod.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This makes the same call as EntityUpdated, so both entry points reach the same
			// update handlers.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		#endregion

		#endregion

		#endregion
    }

    /// <summary>
    /// Loads the stereotype definition XML embedded in this assembly under its full manifest
    /// resource name; the stream is disposed after XDocument.Load has read it.
    /// </summary>
    public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
    {
        public override XDocument GetStereotypeDefinitionDocument()
        {
            using (var objectManager = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StereotypeDefinition.xml"))
	            return XDocument.Load(objectManager);
        }
    }
 
}
