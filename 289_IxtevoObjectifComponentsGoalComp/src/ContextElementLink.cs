/*
 * Wraps a diagram edge entity and presents it as a typed link between a system-context element
 * node and a planned system node, inside a system-context diagram and tied to a context
 * relationship. Identity, name, stereotype and properties are read and written straight through
 * the wrapped edge. Each navigation property builds a typed wrapper only when the related entity's
 * SubtypeName equals that wrapper's full class name, and returns null otherwise. Static delegate
 * chains, shared by every instance, hold validation, update, delete, save and lifecycle handlers.
 * The overridden hooks read whichever chain is current when they are called and pass it this
 * wrapper's session and the wrapper itself.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System;
	using System.Linq;
	using System.Security;
	using System.Security.Permissions;
	using System.Threading;

	/// <summary>
	/// Every instance member except the static handler chains works through Instance, and the typed
	/// navigation getters build a new wrapper object on each call instead of caching one.
	/// </summary>
	[ DomainEntityWrapper( typeof( IAbstractDiagramEdge ) ) ]
	public class ContextElementLink : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Each static field holds a multicast delegate chain shared across all instances and
		/// sessions; the field is null while no handler is registered.
		/// </summary>
		private static Func< RiaSession, ContextElementLink, string > _validationMethod;
		private static Action< RiaSession, ContextElementLink, string > _updatedMethod;
		private static Action< RiaSession, ContextElementLink > _deletedMethod;
		private static Action< RiaSession, ContextElementLink > _savedMethod;
		private static Action< RiaSession, ContextElementLink > _entityLifecycleUpdatedMethod;

		/// <summary>
		/// The session handed to every registered handler, to each related wrapper built here, and
		/// to the node lookups in the Source and Target getters.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramEdge Instance { get; private set; }

		public override object GetInstance() { return Instance; }

		public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }

		public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }

		public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

		//Id property is needed for entities that are inserted into collection.
		[ DomainElementInstancePropertyAttribute ]
		public long Id
		{
			// Yields 0 instead of throwing when no edge is wrapped; Version below follows the same
			// rule.
			get { if ( this.Instance != null ) { return this.Instance.Id; } return 0L; }
		}

		[ DomainElementInstancePropertyAttribute ]
		public long Version
		{
			get { if ( this.Instance != null ) { return this.Instance.Version; } return 0L; }
		}

		//Instance properties needed for indenity to function.
		[ DomainElementInstanceProperty ]
		public string Name
		{
			get { return this.Instance.Name; }
			set { this.Instance.Name = value; }
		}

		[ Subsets( typeof( IElement ), "StereoType" ) ]
		public IStereoType StereoType
		{
			get { return this.Instance.StereoType; }
			set { this.Instance.StereoType = value; }
		}

		[ Subsets( typeof( IElement ), "AllProperties" ) ]
		public ReadOnlyCollection< IProperty > AllProperties
		{
			// A read-only view of the edge's collection; changes go through AddItemToAllProperties
			// and RemoveItemFromAllProperties, which forward to the edge.
			get { return this.Instance.AllProperties; }
		}

		public void AddItemToAllProperties( IProperty item )
		{
			this.Instance.AddItemToAllProperties( item );
		}


		public void RemoveItemFromAllProperties( IProperty item )
		{
			this.Instance.RemoveItemFromAllProperties( item );
		}


		[ Subsets( typeof( IDiagramElement ), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship" ) ]
		public virtual ContextElementRelationship ContextRelationship
		{
			get
			{
				if ( this.Instance == null ) { return null; }

				// Only a semantic element that is an IDomainDependency with the relationship
				// subtype name is wrapped; a semantic element of any other kind or subtype yields
				// null, not an exception.
				IDomainDependency semanticElement = this.Instance.GetSemanticElementAs<IDomainDependency>();
				
				if ( semanticElement != null && semanticElement.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship" )
				{
					// A new wrapper is built on every get, so two reads return different wrapper
					// objects around the same dependency.
					return new ContextElementRelationship( this.RiaSession, semanticElement );
				}
				return null;
			}
			set
			{
				if ( this.Instance == null ) { return; }
				
				// Do not change the value if the new value is the same as the old value.
				if ( value == null )
				{
					// Clearing always writes null, even when the semantic element is already null;
					// only non-null values are compared first.
					this.Instance.SemanticElement = null;
				}
				else if ( this.Instance.SemanticElement == null || !this.Instance.SemanticElement.Equals( value.Instance ) )
				{
					this.Instance.SemanticElement = value.Instance;
				}
			}
		}

		[ Subsets( typeof( IElement ), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram" ) ]
		public virtual SystemContextDiagram SystemContextDiagram
		{
			get
			{
				if ( this.Instance == null ) { return null; }

				// The owner counts only when it is an IAbstractDiagram whose SubtypeName marks it
				// as a system-context diagram; any other parent reads as null.
				IAbstractDiagram parent = this.Instance.GetParentAs<IAbstractDiagram>();
				
				if ( parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram" )
				{
					return new SystemContextDiagram( this.RiaSession, parent );
				}
				return null;
			}
			set
			{
				if ( this.Instance == null ) { return; }
				
				// Do not change the value if the new value is the same as the old value.
				if ( value == null )
				{
					this.Instance.Parent = null;
				}
				else if ( this.Instance.Parent == null || !this.Instance.Parent.Equals( value.Instance ) )
				{
					this.Instance.Parent = value.Instance;
				}
			}
		}

		public virtual SystemContextElementNode SystemContextElementNode
		{
			get
			{
				// Unlike the getters above, this one tolerates a missing Instance through the
				// null-conditional read rather than an explicit check.
				IDiagramElement instanceSource = Instance?.Source;
				if ( instanceSource == null ) { return null; }

				IAbstractDiagramNode diagramElement = instanceSource as IAbstractDiagramNode;
				// When Source is not already an IAbstractDiagramNode, the node is fetched again
				// through EntityService by the source's Id, so a plain diagram element reference
				// can still resolve to a typed node.
				if ( diagramElement == null )
				{
					diagramElement = EntityService.QueryEntity< IAbstractDiagramNode >( this.RiaSession, instanceSource.Id );
				}

				// A node found by either path is wrapped only if its SubtypeName marks it as a
				// system-context element node; the setter stores value.Instance on Source with no
				// subtype check.
				if ( diagramElement != null && diagramElement.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElementNode" )
				{
					return new SystemContextElementNode( this.RiaSession, diagramElement );
				}
				return null;
			}
			set
			{
				if ( this.Instance == null ) { return; }
				
				if ( value == null )
				{
					this.Instance.Source = null;
				}
				else if ( this.Instance.Source == null || !this.Instance.Source.Equals( value.Instance ) )
				{
					this.Instance.Source = value.Instance;
				}
			}
		}

		public virtual PlannedSystemNode PlannedSystemNode
		{
			get
			{
				// Mirrors the Source getter for the edge's Target, resolving and subtype-checking
				// it as a planned system node.
				IDiagramElement instanceTarget = Instance?.Target;
				if ( instanceTarget == null ) { return null; }

				IAbstractDiagramNode diagramElement = instanceTarget as IAbstractDiagramNode;
				if ( diagramElement == null )
				{
					diagramElement = EntityService.QueryEntity< IAbstractDiagramNode >( this.RiaSession, instanceTarget.Id );
				}

				if ( diagramElement != null && diagramElement.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode" )
				{
					return new PlannedSystemNode( this.RiaSession, diagramElement );
				}
				return null;
			}
			set
			{
				if ( this.Instance == null ) { return; }
				
				if ( value == null )
				{
					this.Instance.Target = null;
				}
				else if ( this.Instance.Target == null || !this.Instance.Target.Equals( value.Instance ) )
				{
					this.Instance.Target = value.Instance;
				}
			}
		}

		public override string Validate()
		{
			if ( ValidationMethod != null )
			{
				string validation = string.Empty;
				// GetInvocationList is walked because invoking a multicast Func directly would
				// return only the last handler's result.
				foreach ( Func< RiaSession, ContextElementLink, string > method in ValidationMethod.GetInvocationList().Cast< Func< RiaSession, ContextElementLink, string > >() )
				{
					// Results are joined with Environment.NewLine, and the separator is skipped
					// only while the text so far is empty. Handlers returning "A" then "B" give
					// "A", newline, "B"; returning "" then "B" gives just "B"; returning "A" then
					// "" gives "A" followed by a trailing newline.
					validation += ( string.IsNullOrEmpty( validation ) ? "" : Environment.NewLine ) + method.Invoke( this.RiaSession, this );
				}
				return validation;
			}
			return string.Empty;
		}

		public ContextElementLink( RiaSession session, IAbstractDiagramEdge instance )
		{
			if ( session == null ) { throw new ArgumentNullException( "session" ); }
			if ( instance == null ) { throw new ArgumentNullException( "instance" ); }

			this.RiaSession = session;
			// The edge is passed through EntityService.UnproxyEntity before it is stored, so
			// Instance holds what that call returns, not necessarily the reference passed in.
			this.Instance = EntityService.UnproxyEntity< IAbstractDiagramEdge >( session, instance );
		}

		public ContextElementLink( RiaSession session )
		{
			if ( session == null ) { throw new ArgumentNullException( "session" ); }

			this.RiaSession = session;
			// The new edge is stamped with this wrapper's full class name, the same kind of
			// SubtypeName marker the navigation getters compare against when they wrap related
			// entities.
			this.Instance = new IAbstractDiagramEdge();
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink";
		}

		public static Func< RiaSession, ContextElementLink, string > ValidationMethod
		{
			get { return _validationMethod; }
			// The private setter means the chain changes only through AddValidationMethod and
			// RemoveValidationMethod; Interlocked.Exchange stores the new chain as one atomic
			// write.
			private set { Interlocked.Exchange( ref _validationMethod, value ); }
		}

		/// <summary>
		/// Runs the registered update chain with the changed property name; with no handlers
		/// registered it does nothing.
		/// </summary>
		public override void EntityUpdated( string propertyName )
		{
			if ( UpdatedMethod != null )
			{
				UpdatedMethod.Invoke( this.RiaSession, this, propertyName );
			}
		}

		public static Action< RiaSession, ContextElementLink, string > UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange( ref _updatedMethod, value ); }
		}

		public override void EntityDeleted()
		{
			if ( DeletedMethod != null )
			{
				DeletedMethod.Invoke( this.RiaSession, this );
			}
		}

		public static Action< RiaSession, ContextElementLink > DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange( ref _deletedMethod, value ); }
		}

		public static void AddValidationMethod( Func< RiaSession, ContextElementLink, string > validationMethod )
		{
			// Delegate.Combine with a null chain returns the new handler alone, so the first
			// registration needs no special case. Registering the same handler twice makes it run
			// twice.
			ValidationMethod = ( Func< RiaSession, ContextElementLink, string > )Delegate.Combine( ValidationMethod, validationMethod );
		}

		public static void RemoveValidationMethod( Func< RiaSession, ContextElementLink, string > validationMethod )
		{
			// Delegate.Remove takes out the last matching occurrence, and removing the only
			// handler leaves null, so Validate then returns an empty string.
			ValidationMethod = ( Func< RiaSession, ContextElementLink, string > )Delegate.Remove( ValidationMethod, validationMethod );
		}

		public static void AddUpdatedMethod( Action< RiaSession, ContextElementLink, string > updatedMethod )
		{
			UpdatedMethod = ( Action< RiaSession, ContextElementLink, string > )Delegate.Combine( UpdatedMethod, updatedMethod );
		}

		public static void RemoveUpdatedMethod( Action< RiaSession, ContextElementLink, string > updatedMethod )
		{
			UpdatedMethod = ( Action< RiaSession, ContextElementLink, string > )Delegate.Remove( UpdatedMethod, updatedMethod );
		}

		/// <summary>
		/// Runs the save chain with this wrapper's session; nothing happens when the chain is null.
		/// </summary>
		public override void EntitySaved()
		{
			if ( SavedMethod != null )
			{
				SavedMethod.Invoke( this.RiaSession, this );
			}
		}

		public static Action< RiaSession, ContextElementLink > SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange( ref _savedMethod, value ); }
		}

		public static void AddSavedMethod( Action< RiaSession, ContextElementLink > savedMethod )
		{
			SavedMethod = ( Action< RiaSession, ContextElementLink > )Delegate.Combine( SavedMethod, savedMethod );
		}

		public static void RemoveSavedMethod( Action< RiaSession, ContextElementLink > savedMethod )
		{
			SavedMethod = ( Action< RiaSession, ContextElementLink > )Delegate.Remove( SavedMethod, savedMethod );
		}

		/// <summary>
		/// Handlers combine in registration order and run in that order when EntityDeleted is
		/// called.
		/// </summary>
		public static void AddDeletedMethod( Action< RiaSession, ContextElementLink > deletedMethod )
		{
			DeletedMethod = ( Action< RiaSession, ContextElementLink > )Delegate.Combine( DeletedMethod, deletedMethod );
		}

		public static void RemoveDeletedMethod( Action< RiaSession, ContextElementLink > deletedMethod )
		{
			DeletedMethod = ( Action< RiaSession, ContextElementLink > )Delegate.Remove( DeletedMethod, deletedMethod );
		}

		public static Action< RiaSession, ContextElementLink > EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange( ref _entityLifecycleUpdatedMethod, value ); }
		}

		/// <summary>
		/// Handlers added here run only from EntityLifecycleUpdated, not from the save, delete or
		/// update hooks.
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod( Action< RiaSession, ContextElementLink > entityLifecycleUpdatedMethod )
		{
			EntityLifecycleUpdatedMethod = ( Action< RiaSession, ContextElementLink > )Delegate.Combine( EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod );
		}

		public static void RemoveEntityLifecycleUpdatedMethod( Action< RiaSession, ContextElementLink > entityLifecycleUpdatedMethod )
		{
			EntityLifecycleUpdatedMethod = ( Action< RiaSession, ContextElementLink > )Delegate.Remove( EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod );
		}

		public override void EntityLifecycleUpdated()
		{
			if ( EntityLifecycleUpdatedMethod != null )
			{
				EntityLifecycleUpdatedMethod.Invoke( this.RiaSession, this );
			}
		}

		/// <summary>
		/// Calls the same update chain as EntityUpdated and passes the property name through
		/// unchanged.
		/// </summary>
		public override void InvokeUpdatedMethods( string propertyName )
		{
			UpdatedMethod?.Invoke( this.RiaSession, this, propertyName );
		}
	}
}
