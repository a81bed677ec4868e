/*
 * Wraps a stored domain element as a typed Signal, reading and writing its name, stereotype,
 * properties, description and parent through the underlying IDomainElement held with a session.
 * The child collections are rebuilt on every read: the getter filters one of the instance's lists
 * by SubtypeName and wraps each match in a new wrapper, so the returned list is a fresh copy and
 * adding to it does not change the instance. The lifecycle hooks for validation, update, delete,
 * save and lifecycle update are static multicast delegates shared by every Signal. Callers
 * register and unregister them through the Add and Remove methods, and the overrides call them
 * with this wrapper and its session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    [AllowedCopyMoveAction(CopyMoveAction.Copy | CopyMoveAction.CrossModel | CopyMoveAction.Move | CopyMoveAction.Link)]
    [DomainEntityWrapper(typeof(IDomainElement))]
    public class Signal : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static, so one handler chain serves all Signal instances in the process; each field
        /// stays null until the first handler is added.
        /// </summary>
        private static Func<RiaSession, Signal, String> _validationMethod;
        private static Action<RiaSession, Signal, String> _updatedMethod;
        private static Action<RiaSession, Signal> _deletedMethod;
        private static Action<RiaSession, Signal> _savedMethod;
        private static Action<RiaSession, Signal> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// The session given to every handler call and to every child wrapper built by the
		/// collection getters.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Every property below forwards to this element; the constructors are the only places that
		/// set it.
		/// </summary>
		public IDomainElement Instance { get; private set; }

		public override object GetInstance()
		{
			return Instance;
		}

        public override Boolean IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

        public override Boolean IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		public override Boolean IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		[DomainElementInstanceProperty]
		public Int64 Id
		{
			// Gives 0 instead of throwing when Instance is null; Version below follows the same
			// rule.
			get { return Instance != null ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty]
		public Int64 Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}

        /// <summary>
        /// Calls each registered handler on its own rather than invoking the chain once, because a
        /// multicast Func call would return only the last handler's string. Non-empty results are
        /// joined with CRLF, and empty ones add nothing. Example: results "A", "", "B" build "A",
        /// then stay "A", then become "A\r\nB". With no handlers it returns an empty string.
        /// </summary>
        public override String Validate()
        {
            if (ValidationMethod != null)
            {

                var message = String.Empty;

                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, Signal, String>>())
                {
                    var result = method(RiaSession, this);
                    message += (String.IsNullOrEmpty(message) || String.IsNullOrEmpty(result) ? "" : "\r\n") + result;
                }

                return message;
            }
            return String.Empty;
        }

        public static Func<RiaSession, Signal, String> ValidationMethod
        {
            get { return _validationMethod; }

            // The private setter means handlers change only through the Add and Remove methods;
            // Interlocked.Exchange makes the reference swap atomic.
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

		[DomainElementInstanceProperty]
        public String Name
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(IElement), "StereoType")]
	    public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
        }
		[Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
		{ 
		    get { return Instance.AllProperties; }
		}
		
		/// <summary>
		/// Forwards to the instance, because AllProperties is read-only to callers.
		/// </summary>
		public void AddItemToAllProperties(IProperty item)
		{
		    Instance.AddItemToAllProperties(item);
		}
		
		public void RemoveItemFromAllProperties(IProperty item)
		{
		    Instance.RemoveItemFromAllProperties(item);
		}
		/// <summary>
		/// Both arguments are required. The stored instance is the one returned by
		/// EntityService.UnproxyEntity, not necessarily the object that was passed in.
		/// </summary>
		public Signal(RiaSession session, IDomainElement instance)
		{
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
			if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
			RiaSession = session;
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Creates a new element tagged with this wrapper's full type name as its SubtypeName; the
        /// collection getters in this class select children by the same kind of tag.
        /// </summary>
        public Signal(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new IDomainElement() { SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal" };
        }

		/// <summary>
		/// Keeps only DiagramElements that are IAbstractDiagramNode and whose SubtypeName names
		/// SignalNode. It returns an empty list when Instance is null.
		/// </summary>
		[Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode")]
		public virtual IList<SignalNode> SignalNodes
        {
			get
			{
				IList<SignalNode> values = new List<SignalNode>();

				if (Instance == null)
				{
					return values;
				}

                foreach (var child in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode"))
				{
					values.Add(new SignalNode(RiaSession, child));
				}

				return values;
			}
        }

		/// <summary>
		/// Filters DomainElements only by the SignalProperty SubtypeName, with no type check, and
		/// wraps each match.
		/// </summary>
		[Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalProperty")]
		public virtual IList<SignalProperty> SignalProperties
        {
			get
			{
				IList<SignalProperty> values = new List<SignalProperty>();

				if (Instance == null)
				{
					return values;
				}

                foreach (var child in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalProperty"))
				{
					values.Add(new SignalProperty(RiaSession, child));
				}

				return values;
			}
        }

		/// <summary>
		/// Reads and writes the same Instance.Parent as ParentAsPattern, so setting one replaces
		/// what the other returns.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{ 
			get
			{
				if (Instance == null)
				{
					return null;
				}
				
				return Instance.GetParentAs<IPackage>();
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				
				// Assigning null detaches the element from any parent.
				if (value == null)
				{
					Instance.Parent = null;
					return;
				}
				
				// Writes only when the parent really changes, so setting the current parent again
				// causes no write.
				if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}

		[DomainElementProperty]
		[LargeTextFormat("RTF")]
		public String Description
		{
			// Returns an empty string when no "Description" property exists or its RTF value is
			// null.
			get
			{
				var member = "";
				
				var elementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if(null != elementProperty && elementProperty.ValueAsRtf != null)
				{
					member = elementProperty.ValueAsRtf;
				}
				
				return member;
			}
			set
			{
				var elementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				// The first assignment creates the property row and links it to Instance. It
				// always raises the update, even when the value is null.
				if (null == elementProperty)
				{
					elementProperty = new IDomainElementProperty();
					elementProperty.PropertyName = "Description";
					elementProperty.DomainElement = Instance;
					elementProperty.ValueAsRtf = value;
					
					EntityUpdated("Description");

					Instance.Touch();
				}
				else if(elementProperty.ValueAsRtf != value)
				{
					elementProperty.ValueAsRtf = value;

					EntityUpdated("Description");

					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Built from the instance's Dependencies, while SubSignals and SuperSignals below use
		/// Clients and Servers. All three keep only IDomainDependency items tagged as
		/// GeneralisationRelationship.
		/// </summary>
		[Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
		public virtual IList<GeneralisationRelationship> ChildGeneralisationRelationships
        {
			get
			{
				IList<GeneralisationRelationship> values = new List<GeneralisationRelationship>();

				if (Instance == null)
				{
					return values;
				}

                foreach (var child in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
				{
					values.Add(new GeneralisationRelationship(RiaSession, child));
				}

				return values;
			}
        }

		[Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
		public virtual IList<GeneralisationRelationship> SubSignals
        {
			get
			{
				IList<GeneralisationRelationship> values = new List<GeneralisationRelationship>();

				if (Instance == null)
				{
					return values;
				}

                foreach (var child in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
				{
					values.Add(new GeneralisationRelationship(RiaSession, child));
				}

				return values;
			}
        }

		[Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
		public virtual IList<GeneralisationRelationship> SuperSignals
        {
			get
			{
				IList<GeneralisationRelationship> values = new List<GeneralisationRelationship>();

				if (Instance == null)
				{
					return values;
				}

                foreach (var child in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
				{
					values.Add(new GeneralisationRelationship(RiaSession, child));
				}

				return values;
			}
        }

        /// <summary>
        /// Does nothing when no update handler is registered; otherwise every handler receives the
        /// changed property name, as the Description setter passes "Description".
        /// </summary>
        public override void EntityUpdated(String propertyName)
        {
            if(UpdatedMethod != null)
            { 
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, Signal, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set 
            { 
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value); 
            }
        }

        public override void EntityDeleted()
        {
            if(DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, Signal> DeletedMethod
        {
            get { return _deletedMethod; }
            private set 
            { 
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value); 
            }
        }

        /// <summary>
        /// Delegate.Combine appends to the chain and returns the new handler alone when the chain
        /// is null. Adding the same handler twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, Signal, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, Signal, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching entry; removing the only handler leaves null, so
        /// Validate returns an empty string again.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, Signal, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, Signal, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Handlers added here run from both EntityUpdated and InvokeUpdatedMethods.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, Signal, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, Signal, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, Signal, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, Signal, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, Signal> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<RiaSession, Signal> savedMethod)
        {
            SavedMethod = (Action<RiaSession, Signal>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, Signal> savedMethod)
        {
            SavedMethod = (Action<RiaSession, Signal>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, Signal> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, Signal>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, Signal> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, Signal>)Delegate.Remove(DeletedMethod, deletedMethod);
        }




        /// <summary>
        /// Same static chain pattern as the other hooks, invoked by EntityLifecycleUpdated below.
        /// </summary>
        public static Action<RiaSession, Signal> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, Signal> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, Signal>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, Signal> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, Signal>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }




		/// <summary>
		/// Reaches the same update chain as EntityUpdated, written with a null-conditional call.
		/// </summary>
		public override void InvokeUpdatedMethods(String propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}		

		/// <summary>
		/// Shares Instance.Parent with Package. GetParentAs is asked for a Pattern instead of an
		/// IPackage.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Pattern ParentAsPattern
		{ 
		 get
		 {
		    if (Instance == null)
		    {
		       return null;
		    }
		    
		    return Instance.GetParentAs<Pattern>();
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
		    
		    if (Instance.Parent == null || !Instance.Parent.Equals(value))
		    {
		       Instance.Parent = value;
		    }
		 }
		}

            /// <summary>
            /// Reads the same "Description" property as plain text through the instance. It returns
            /// null, not an empty string, when Instance is null.
            /// </summary>
            [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
            public String DescriptionAsPlainText
		{ 
		 get
		 {
		    return Instance?.GetDomainPropertyValueAsPlainText("Description");
		 }
		}

    }
}
