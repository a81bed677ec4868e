/*
 * Wraps a single IAbstractDiagramNode entity and exposes its name, stereotype, properties,
 * semantic element, parent diagram and outgoing edges in typed form. Every get and set reads or
 * writes straight through to the wrapped Instance. Typed relations keep only related entities
 * whose SubtypeName string equals the target wrapper's full class name, and they build a new
 * wrapper object on every read. Validation, update, save, delete and lifecycle notifications go to
 * handler delegates held in static fields. Those fields are shared by every wrapper of this type,
 * so a handler registered once applies to all nodes.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers
{
	/// <summary>
	/// Domain Entity Wrapper class for ProcessStateMachine
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public class ProcessStateMachineAnyStateNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Each field holds a combined delegate chain, and it stays null until a handler is added.
		/// The private setters replace the whole chain in one Interlocked.Exchange.
		/// </summary>
		static Func<RiaSession, ProcessStateMachineAnyStateNode, string> _validationMethod;
		static Action<RiaSession, ProcessStateMachineAnyStateNode, string> _updatedMethod;
		static Action<RiaSession, ProcessStateMachineAnyStateNode> _savedMethod;
		static Action<RiaSession, ProcessStateMachineAnyStateNode> _deletedMethod;
		static Action<RiaSession, ProcessStateMachineAnyStateNode> _entityLifecycleUpdatedMethod;

		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramNode Instance { get; private set; }

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
		public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
		public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

		/// <summary>
		/// Id and Version fall back to 0 when no Instance is held.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id { get { return Instance == null ? 0L : Instance.Id; } }

		[DomainElementInstanceProperty]
		public long Version { get { return Instance == null ? 0L : Instance.Version; } }

		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string res = string.Empty;
				// The loop walks the invocation list because calling a multicast Func directly
				// returns only the last handler's result, and every handler's message has to be
				// collected.
				foreach (Func<RiaSession, ProcessStateMachineAnyStateNode, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ProcessStateMachineAnyStateNode, string>>())
				{
					string message = validationMethod(RiaSession, this);
					// A newline is added only between two non-empty parts. For handlers returning
					// "A", "" and "B", res goes "A", then "A", then "A" + NewLine + "B".
					res = res + (string.IsNullOrEmpty(res) || string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + message;
				}

				return res;
			}

			return string.Empty;
		}

		public static Func<RiaSession, ProcessStateMachineAnyStateNode, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}

			private set
			{
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public static void AddValidationMethod(Func<RiaSession, ProcessStateMachineAnyStateNode, string> validationMethod)
		{
			// Adding to an empty chain yields the handler alone. Adding the same handler twice
			// makes it run twice, and each remove drops only its last occurrence.
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(Func<RiaSession, ProcessStateMachineAnyStateNode, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}

		public override void EntityUpdated(string propertyName)
		{
			// The null check is needed because invoking a chain with no handlers would throw
			// NullReferenceException.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, ProcessStateMachineAnyStateNode, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}

			private set
			{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// This uses the same dispatch as EntityUpdated: every registered updated handler gets the
		/// session, this wrapper and the property name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static void AddUpdatedMethod(Action<RiaSession, ProcessStateMachineAnyStateNode, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ProcessStateMachineAnyStateNode, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		/// <summary>
		/// Save, delete and lifecycle notifications follow the same pattern and do nothing when
		/// their chain is null.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, ProcessStateMachineAnyStateNode> SavedMethod
		{
			get
			{
				return _savedMethod;
			}

			private set
			{
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<RiaSession, ProcessStateMachineAnyStateNode> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<RiaSession, ProcessStateMachineAnyStateNode> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, ProcessStateMachineAnyStateNode> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}

			private set
			{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<RiaSession, ProcessStateMachineAnyStateNode> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ProcessStateMachineAnyStateNode> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		public static Action<RiaSession, ProcessStateMachineAnyStateNode> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}

			private set
			{
				System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ProcessStateMachineAnyStateNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ProcessStateMachineAnyStateNode> entityLifecycleUpdatedMethod)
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
		#region Properties

		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return Instance.Name;
			}

			set
			{
				Instance.Name = value;
			}
		}

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get
			{
				return Instance.StereoType;
			}

			set
			{
				Instance.StereoType = value;
			}
		}

		/// <summary>
		/// The collection comes from Instance and is read-only, so changes must go through
		/// AddItemToAllProperties and RemoveItemFromAllProperties.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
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
		// Constructors
		public ProcessStateMachineAnyStateNode(RiaSession session)
		{
			// A session is required because every typed relation passes it on to the wrappers it
			// creates.
			if (session == null)
				throw new ArgumentNullException("session");
			RiaSession = session;

			// A new node is stamped with this wrapper's full class name, the same kind of
			// SubtypeName string that the relation filters here compare against.
			Instance = new IAbstractDiagramNode();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineAnyStateNode";
		}

		public ProcessStateMachineAnyStateNode(RiaSession session, IAbstractDiagramNode instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (instance == null)
				throw new ArgumentNullException("instance");

			RiaSession = session;
			// Wrapping an existing entity leaves its SubtypeName unchanged. The entity is passed
			// through EntityService.UnproxyEntity before it is stored.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		/// <summary>
		/// GetSemanticElementAs&lt;PseudoState&gt;()
		/// </summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement")]
		public virtual PseudoState PseudoState
		{
			get
			{
				if (Instance == null)
					return null;

				return Instance.GetSemanticElementAs<PseudoState>();
			}
			set
			{
				if (Instance == null)
					return;

				// Null clears the semantic element, and a non-null value is assigned only when it
				// is not Equals to the current one, so setting the same element again writes
				// nothing.
				if (value == null)
					Instance.SemanticElement = null;
				else if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
					Instance.SemanticElement = value;
			}
		}

		/// <summary>
		/// GetParentAs&lt;IAbstractDiagram&gt;()
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")]
		public virtual ProcessStateMachineDiagram ProcessStateMachineDiagram
		{
			get
			{
				if (Instance == null)
					return null;

				// The getter returns null both when there is no parent and when the parent's
				// SubtypeName is some other diagram type. A new ProcessStateMachineDiagram wrapper
				// is built on each read.
				var parent = Instance.GetParentAs<IAbstractDiagram>();
				if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
					return new ProcessStateMachineDiagram(RiaSession, parent);
				else return null;
			}
			set
			{
				if (Instance == null)
					return;

				if (value == null)
					Instance.Parent = null;
				else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					Instance.Parent = value.Instance;
			}
		}

		virtual public IList<Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink> OutgoingStateMachineTransitionLinks
		{
			get
			{
				// The list is rebuilt on every read, so adding to or removing from it does not
				// change the node's edges. It is empty when Instance is null.
				IList<ProcessStateMachineTransitionLink> res = new List<ProcessStateMachineTransitionLink>();
				if (Instance == null)
					return res;

				// Only outgoing edges whose SubtypeName equals the transition link class name are
				// wrapped, and any other edge kinds are skipped.
				foreach (var obj in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink"))
				{
					res.Add(new ProcessStateMachineTransitionLink(RiaSession, obj));
				}

				return res;
			}
		}
	}
}
