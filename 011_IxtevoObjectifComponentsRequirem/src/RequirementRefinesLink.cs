/*
 * Wraps one diagram edge entity from a session and exposes it as a typed "refines" link between
 * diagram nodes. Plain properties forward straight to the wrapped edge. Relation properties read
 * the edge's semantic element, parent, target or source, check its SubtypeName string, and on a
 * match return a fresh wrapper of that kind; otherwise they return null. Setters write the
 * underlying entity back onto the edge, skipping the write when the edge already holds an equal
 * entity. Static delegate slots, shared by every instance, let other code register validation,
 * update, delete, save and lifecycle handlers, which the overridden entity hooks invoke with the
 * session and this wrapper.
 */
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
	#region Entity class RequirementRefinesLink


	/// <summary>
	/// Each wrapper holds one edge entity and the session it came from. Both are set only in a
	/// constructor, and every relation getter passes the session on to the wrappers it creates.
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
	public class RequirementRefinesLink : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// This session is handed to every EntityService call made from this edge, to each wrapper
		/// created here, and to each registered handler.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		#region Fields and Properties

		/// <summary>
		/// The wrapped edge. Apart from the session, the wrapper keeps no instance state of its
		/// own; every property reads or writes through this entity.
		/// </summary>
		public IAbstractDiagramEdge Instance { get; private set; }


		/// <summary>
		/// Returns the edge typed as object, so code holding only the base wrapper type can still
		/// reach the entity. The Source setters below rely on this through value.GetInstance().
		/// </summary>
		public override object GetInstance()
		{
			return this.Instance;
		}


		#region Persistence Awareness as regards to the PSLX Type: BaseDiagramElement

		// Attributes

		public override bool IsEntityTransient
		{
			// The persistence flags are read from the edge at each access rather than cached, so
			// they reflect the edge's state at the moment of the read.
			get
			{
				return this.Instance.IsEntityTransient;
			}
		}


		public override bool IsEntityPersistent
		{
			get
			{
				return this.Instance.IsEntityPersistent;
			}
		}


		public override bool IsEntityDeleted
		{
			get
			{
				return this.Instance.IsEntityDeleted;
			}
		}
		#endregion


		#region Properties as regards to the PSLX Type: BaseDiagramElement



		#region Id

		/// <summary>
		/// Id and Version fall back to 0 when there is no edge. Name, StereoType and AllProperties
		/// read Instance directly and need it to be set.
		/// </summary>
		[DomainElementInstanceProperty()]
		public Int64 Id
		{
			get
			{
				return (this.Instance != null ? this.Instance.Id : 0);
			}
		}
		#endregion
		#region Version

		[DomainElementInstanceProperty()]
		public Int64 Version
		{
			get
			{
				return (this.Instance != null ? this.Instance.Version : 0);
			}
		}
		#endregion
		#region Name

		[DomainElementInstanceProperty()]
		public string Name
		{
			get
			{
				return this.Instance.Name;
			}
			set
			{
				this.Instance.Name = value;
			}
		}
		#endregion
		#region StereoType

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get
			{
				return this.Instance.StereoType;
			}
			set
			{
				this.Instance.StereoType = value;
			}
		}
		#endregion
		#region AllProperties

		/// <summary>
		/// The collection is read-only to callers. Changes go through the add and remove methods
		/// below, which forward to the edge.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				return this.Instance.AllProperties;
			}
		}


		public void AddItemToAllProperties(IProperty item)
		{
			this.Instance.AddItemToAllProperties(item);
		}


		public void RemoveItemFromAllProperties(IProperty item)
		{
			this.Instance.RemoveItemFromAllProperties(item);
		}
		#endregion
		#endregion
		#endregion


		#region Constructors

		/// <summary>
		/// Both arguments are required. A null for either throws ArgumentNullException before any
		/// state is set.
		/// </summary>
		public RequirementRefinesLink(RiaSession session, IAbstractDiagramEdge instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			this.RiaSession = session;

#warning As regards to the application performance the following method should only be used if the instance has been fully loaded from PSL with subsettings defined in POMS
			// The stored Instance is whatever UnproxyEntity returns for this session, so it need
			// not be the same object that was passed in.
			this.Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);

		}


		/// <summary>
		/// Builds a wrapper around a newly created edge rather than an existing one; only the
		/// session is required.
		/// </summary>
		public RequirementRefinesLink(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			this.RiaSession = session;

			this.Instance = new IAbstractDiagramEdge();

			// Stamps the edge with this class's full name. The relation getters here choose
			// wrapper types by comparing exactly such SubtypeName strings, so the same kind of
			// check on this edge will recognise it as a RequirementRefinesLink.
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink";
		}
		#endregion



		#region Properties as regards to the PSLX Type: AbstractDiagramEdge

		#region RefinesReqRship

		/// <summary>
		/// Reads the edge's semantic element as a domain dependency and wraps it only when its
		/// SubtypeName names RefinesReqRship; any other subtype, or no element, yields null. Each
		/// read constructs a new wrapper, so two reads do not return the same object.
		/// </summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship")]
		public virtual RefinesReqRship RefinesReqRship
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency entity = this.Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>();
				if ((entity != null) && (entity.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
				{
					return new RefinesReqRship(this.RiaSession, entity);
				}

				return null;
			}
			// Null clears the semantic element. Otherwise the value's entity is assigned only when
			// it differs by Equals from the current one, so setting the same link again leaves the
			// edge untouched.
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.SemanticElement = null;
					return;
				}

				if ((this.Instance.SemanticElement == null) || !this.Instance.SemanticElement.Equals(value.Instance))
				{
					this.Instance.SemanticElement = value.Instance;
				}
			}
		}
		#endregion
		#region RequirementsDiagram

		/// <summary>
		/// Same pattern over the edge's Parent: the owning diagram is returned only when its
		/// SubtypeName marks it as a RequirementsDiagram.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual RequirementsDiagram RequirementsDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram entity = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
				if ((entity != null) && (entity.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"))
				{
					return new RequirementsDiagram(this.RiaSession, entity);
				}

				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Parent = null;
					return;
				}

				if ((this.Instance.Parent == null) || !this.Instance.Parent.Equals(value.Instance))
				{
					this.Instance.Parent = value.Instance;
				}
			}
		}
		#endregion
		#region TargetNode
		/// <summary>
		/// The target may arrive as a plain diagram element. When it is not already an
		/// IAbstractDiagramNode, it is fetched again by Id through EntityService.QueryEntity before
		/// the SubtypeName check. For example, a target that is only an IDiagramElement with Id 42
		/// causes a query for node 42, and a RequirementNode wrapper results only if that node's
		/// subtype matches.
		/// </summary>
		public virtual RequirementNode TargetNode
		{
			get
			{
				IDiagramElement entity = this.Instance?.Target;
				if (entity == null)
				{
					return null;
				}
					
				IAbstractDiagramNode abstractDiagramNode = entity as IAbstractDiagramNode;
				if (abstractDiagramNode == null)
				{
					abstractDiagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, entity.Id);
				}

				if ((abstractDiagramNode != null) && (abstractDiagramNode.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode"))
				{
					return new RequirementNode(this.RiaSession, abstractDiagramNode);
				}
				
				return null;
			}
			// Writes Target under the same rules as the other setters: null clears it, and an
			// equal entity is not reassigned.
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Target = null;
					return;
				}

				if ((this.Instance.Target == null) || !this.Instance.Target.Equals(value.Instance))
				{
					this.Instance.Target = value.Instance;
				}
			}
		}
		#endregion
		#region ReqPackageDiagramNode
		/// <summary>
		/// This property and the four after it read and write the same Source slot and differ only
		/// in the SubtypeName they accept. For a given source, at most one of them returns a
		/// non-null wrapper, and setting any of them replaces what the others see. The wrapper is
		/// built by type name through EntityService.GetWrapperInstance.
		/// </summary>
		public virtual IDomainEntityWrapper ReqPackageDiagramNode
		{
			get
			{
				IDiagramElement entity = this.Instance?.Source;
				if (entity == null)
				{
					return null;
				}

				IDiagramElement entity2 = entity;
				if (entity2 == null)
				{
					entity2 = EntityService.QueryEntity<IDiagramElement>(this.RiaSession, entity.Id);
				}

				if ((entity2?.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
				{
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode", entity2);
				}
				
				return null;
			}
			// The value is known only as IDomainEntityWrapper, so its entity comes from
			// GetInstance(). If that entity is not an IDiagramElement, the cast yields null and
			// Source ends up null.
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Source = null;
					return;
				}

				if ((this.Instance.Source == null) || !this.Instance.Source.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
				{
					this.Instance.Source = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
				}
			}
		}
		#endregion
		#region ReqClassDiagramNode
		/// <summary>
		/// Same as ReqPackageDiagramNode, but accepts only a source whose SubtypeName is
		/// RequirementClassDiagramNode.
		/// </summary>
		public virtual IDomainEntityWrapper ReqClassDiagramNode
		{
			get
			{
				IDiagramElement entity = this.Instance?.Source;
				if (entity == null)
				{
					return null;
				}

				IDiagramElement entity2 = entity;
				if (entity2 == null)
				{
					entity2 = EntityService.QueryEntity<IDiagramElement>(this.RiaSession, entity.Id);
				}

				if ((entity2?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
				{
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode", entity2);
				}
				
				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Source = null;
					return;
				}

				if ((this.Instance.Source == null) || !this.Instance.Source.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
				{
					this.Instance.Source = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
				}
			}
		}
		#endregion
		#region ReqUseCaseDiagramNode
		/// <summary>
		/// Same shared-Source pattern, accepting only a RequirementUseCaseDiagramNode source.
		/// </summary>
		public virtual IDomainEntityWrapper ReqUseCaseDiagramNode
		{
			get
			{
				IDiagramElement entity = this.Instance?.Source;
				if (entity == null)
				{
					return null;
				}

				IDiagramElement entity2 = entity;
				if (entity2 == null)
				{
					entity2 = EntityService.QueryEntity<IDiagramElement>(this.RiaSession, entity.Id);
				}

				if ((entity2?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
				{
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode", entity2);
				}
				
				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Source = null;
					return;
				}

				if ((this.Instance.Source == null) || !this.Instance.Source.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
				{
					this.Instance.Source = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
				}
			}
		}
		#endregion
		#region ReqBlockDiagramNode
		/// <summary>
		/// Same shared-Source pattern, accepting only a RequirementBlockDiagramNode source.
		/// </summary>
		public virtual IDomainEntityWrapper ReqBlockDiagramNode
		{
			get
			{
				IDiagramElement entity = this.Instance?.Source;
				if (entity == null)
				{
					return null;
				}

				IDiagramElement entity2 = entity;
				if (entity2 == null)
				{
					entity2 = EntityService.QueryEntity<IDiagramElement>(this.RiaSession, entity.Id);
				}

				if ((entity2?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
				{
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode", entity2);
				}
				
				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Source = null;
					return;
				}

				if ((this.Instance.Source == null) || !this.Instance.Source.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
				{
					this.Instance.Source = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
				}
			}
		}
		#endregion
		#region ReqInternalBlockDiagramNode
		/// <summary>
		/// Same shared-Source pattern, accepting only a RequirementInternalBlockDiagramNode source.
		/// </summary>
		public virtual IDomainEntityWrapper ReqInternalBlockDiagramNode
		{
			get
			{
				IDiagramElement entity = this.Instance?.Source;
				if (entity == null)
				{
					return null;
				}

				IDiagramElement entity2 = entity;
				if (entity2 == null)
				{
					entity2 = EntityService.QueryEntity<IDiagramElement>(this.RiaSession, entity.Id);
				}

				if ((entity2?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
				{
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode", entity2);
				}
				
				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Source = null;
					return;
				}

				if ((this.Instance.Source == null) || !this.Instance.Source.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
				{
					this.Instance.Source = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
				}
			}
		}
		#endregion
		#endregion


		#region Validation methods

		/// <summary>
		/// Calls every registered validator in registration order and joins their messages. A
		/// newline is inserted only once the running result is non-empty. With validators returning
		/// "A", "", "B", the result grows to "A", then "A" plus a newline, then that plus another
		/// newline and "B". If the first returns "" and the second "B", the result is just "B".
		/// With no validators the result is empty.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string result = string.Empty;
				foreach (Func<RiaSession, RequirementRefinesLink, string> itr in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, RequirementRefinesLink, string>>())
				{
					result = result + (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + itr(this.RiaSession, this);
				}

				return result;
			}

			return string.Empty;
		}


		#region ValidationMethod property

		/// <summary>
		/// The slot is static, so one multicast delegate serves every RequirementRefinesLink in
		/// every session. Handlers tell instances apart by the session and wrapper they receive.
		/// </summary>
		public static Func<RiaSession, RequirementRefinesLink, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The new delegate is stored with Interlocked.Exchange, an atomic write with a
				// full memory fence.
				System.Threading.Interlocked.Exchange<Func<RiaSession, RequirementRefinesLink, string>>(ref _validationMethod, value);
			}
		}
		static private Func<RiaSession, RequirementRefinesLink, string> _validationMethod;
		#endregion


		/// <summary>
		/// The += operator builds a new multicast delegate from the current list plus this handler
		/// and stores it through the private setter. Adding the same handler twice makes it run
		/// twice.
		/// </summary>
		static public void AddValidationMethod(Func<RiaSession, RequirementRefinesLink, string> validationMethod)
		{
			RequirementRefinesLink.ValidationMethod += validationMethod;
		}


		/// <summary>
		/// The -= operator removes the last occurrence of the handler. If the handler is absent,
		/// the list is unchanged; removing the only one leaves the slot null, and the hooks then
		/// skip invocation.
		/// </summary>
		static public void RemoveValidationMethod(Func<RiaSession, RequirementRefinesLink, string> validationMethod)
		{
			RequirementRefinesLink.ValidationMethod -= validationMethod;
		}
		#endregion


		#region Entity life cycle methods

		#region Entity updated

		/// <summary>
		/// Passes the changed property name to every update handler; nothing happens when none are
		/// registered.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (RequirementRefinesLink.UpdatedMethod != null)
			{
				RequirementRefinesLink.UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}


		#region Updated property

		public static Action<RiaSession, RequirementRefinesLink, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange<Action<RiaSession, RequirementRefinesLink, string>>(ref _updatedMethod, value);
			}
		}
		static private Action<RiaSession, RequirementRefinesLink, string> _updatedMethod;
		#endregion


		static public void AddUpdatedMethod(Action<RiaSession, RequirementRefinesLink, string> updatedMethod)
		{
			RequirementRefinesLink.UpdatedMethod += updatedMethod;
		}


		static public void RemoveUpdatedMethod(Action<RiaSession, RequirementRefinesLink, string> updatedMethod)
		{
			RequirementRefinesLink.UpdatedMethod -= updatedMethod;
		}
		#endregion


		#region Entity deleted

		/// <summary>
		/// Delete handlers receive the wrapper while it still holds its edge, so they can read its
		/// properties.
		/// </summary>
		public override void EntityDeleted()
		{
			if (RequirementRefinesLink.DeletedMethod != null)
			{
				RequirementRefinesLink.DeletedMethod(RiaSession, this);
			}
		}


		#region Deleted property

		public static Action<RiaSession, RequirementRefinesLink> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange<Action<RiaSession, RequirementRefinesLink>>(ref _deletedMethod, value);
			}
		}
		static private Action<RiaSession, RequirementRefinesLink> _deletedMethod;
		#endregion


		static public void AddDeletedMethod(Action<RiaSession, RequirementRefinesLink> deletedMethod)
		{
			RequirementRefinesLink.DeletedMethod += deletedMethod;
		}


		static public void RemoveDeletedMethod(Action<RiaSession, RequirementRefinesLink> deletedMethod)
		{
			RequirementRefinesLink.DeletedMethod -= deletedMethod;
		}
		#endregion


		#region Entity saved


		#region Saved property

		public static Action<RiaSession, RequirementRefinesLink> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange<Action<RiaSession, RequirementRefinesLink>>(ref _savedMethod, value);
			}
		}
		static private Action<RiaSession, RequirementRefinesLink> _savedMethod;
		#endregion


		/// <summary>
		/// The save, delete and lifecycle hooks follow one pattern: invoke the static slot only
		/// when it is non-null.
		/// </summary>
		public override void EntitySaved()
		{
			if (RequirementRefinesLink.SavedMethod != null)
			{
				RequirementRefinesLink.SavedMethod(RiaSession, this);
			}
		}

		static public void AddSavedMethod(Action<RiaSession, RequirementRefinesLink> savedMethod)
		{
			RequirementRefinesLink.SavedMethod += savedMethod;
		}

		static public void RemoveSavedMethod(Action<RiaSession, RequirementRefinesLink> savedMethod)
		{
			RequirementRefinesLink.SavedMethod -= savedMethod;
		}
		#endregion


		#region Entity lifecycle updated


		#region EntityLifecycleUpdated property

		public static Action<RiaSession, RequirementRefinesLink> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange<Action<RiaSession, RequirementRefinesLink>>(ref _entityLifecycleUpdatedMethod, value);
			}
		}
		static private Action<RiaSession, RequirementRefinesLink> _entityLifecycleUpdatedMethod;
		#endregion


		static public void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementRefinesLink> entityLifecycleUpdatedMethod)
		{
			RequirementRefinesLink.EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}


		static public void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementRefinesLink> entityLifecycleUpdatedMethod)
		{
			RequirementRefinesLink.EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}


		public override void EntityLifecycleUpdated()
		{
			if (RequirementRefinesLink.EntityLifecycleUpdatedMethod != null)
			{
				RequirementRefinesLink.EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Does the same as EntityUpdated. Both invoke UpdatedMethod with the property name, so a
		/// caller using either reaches the same handlers.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (RequirementRefinesLink.UpdatedMethod != null) 
			{
				RequirementRefinesLink.UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
		#region Additional logic

		#region Properties as regards to the PSLX Type: AbstractDiagramEdge

		#region ReqRequirementDiagramNode

		/// <summary>
		/// Also reads the shared Source slot, so it competes with the five IDomainEntityWrapper
		/// properties above. Like TargetNode, it re-queries the source by Id when it is not already
		/// an IAbstractDiagramNode, and it constructs RequirementDiagramNode directly rather than
		/// through GetWrapperInstance.
		/// </summary>
		public virtual RequirementDiagramNode ReqRequirementDiagramNode
		{
			get
			{
				IDiagramElement entity = this.Instance?.Source;
				if (entity == null)
				{
					return null;
				}

				IAbstractDiagramNode abstractDiagramNode = entity as IAbstractDiagramNode;
				if (abstractDiagramNode == null)
				{
					abstractDiagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, entity.Id);
				}

				if ((abstractDiagramNode != null) && (abstractDiagramNode.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
				{
					return new RequirementDiagramNode(this.RiaSession, abstractDiagramNode);
				}
				
				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Source = null;
					return;
				}

				// Compares against value.Instance directly, since the typed wrapper exposes its
				// node entity without needing a cast.
				if ((this.Instance.Source == null) || !this.Instance.Source.Equals(value.Instance))
				{
					this.Instance.Source = value.Instance;
				}
			}
		}
		#endregion
		#endregion
		#endregion
	}
	#endregion
}
