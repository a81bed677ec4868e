/*
 * Maps a diagram element as an NHibernate entity that links to one semantic element and keeps five
 * lists of related properties and edges. Each list is a private field that only the Internal add
 * and remove methods change. The public add and remove methods leave the lists alone and instead
 * set this element on the item's matching reference (DiagramElement, Source, Target, CommonElement
 * or UniqueElement). Public getters return read-only snapshots in which every lazy proxy has been
 * loaded and replaced by its real object. Static delegate chains shared by all instances run on
 * save, delete, property update and validation.
 */
#pragma warning disable 1591

#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Collections.ObjectModel;
	using NHibernate;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	

	/// <summary>
	/// There are no comments for Entities.IDiagramElement in the schema.
	/// </summary>
	[SemanticEntityName("DiagramElement")]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
	public class IDiagramElement : IElement
	{
		/// <summary>
		/// May hold an NHibernate proxy rather than the loaded object, so reads go through
		/// SemanticElement or GetSemanticElementAs, which resolve it.
		/// </summary>
		private IElement _semanticElement;
		
		private string _subtypeName;
		
	
		/// <summary>
		/// All five lists start empty and are never null. Only the Internal methods below add or
		/// remove entries. The public getters copy them, so callers cannot change them directly.
		/// </summary>
		private IList<IDiagramElementProperty> _diagramElementProperties = new List<IDiagramElementProperty>();
		
		/// <summary>
		/// The public add method for this list sets the edge's Source to this element. The lists
		/// below work the same way with Target, CommonElement and UniqueElement.
		/// </summary>
		private IList<IAbstractDiagramEdge> _outgoingSimpleEdges = new List<IAbstractDiagramEdge>();
		
		private IList<IAbstractDiagramEdge> _incomingSimpleEdges = new List<IAbstractDiagramEdge>();
		
		private IList<IAbstractDiagramEdge> _joinedEdges = new List<IAbstractDiagramEdge>();
		
		private IList<IAbstractUniqueEdgePart> _forkedEdges = new List<IAbstractUniqueEdgePart>();
		
		/// <summary>
		/// There are no comments for SemanticElement in the schema.
		/// </summary>
		public virtual IElement SemanticElement
		{
			get
			{
				// An uninitialized proxy is loaded first, and then its implementation is returned,
				// so callers get the concrete entity. A plain field value, including null, is
				// returned unchanged.
				if (_semanticElement is NHibernate.Proxy.INHibernateProxy nhibernateProxy)
				{
					
					NHibernate.Proxy.ILazyInitializer nhibernateLazyInitializer = nhibernateProxy.HibernateLazyInitializer;
					if ( nhibernateLazyInitializer.IsUninitialized ) {
					    nhibernateLazyInitializer.Initialize();
					}

					return (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)nhibernateLazyInitializer.
						GetImplementation();
				}
				
				return _semanticElement;
			}
			set
			{
           		// Keeps both sides in step: this element is removed from the old semantic
           		// element's DiagramElements before the field changes and is added to the new one's
           		// afterwards. Moving from A to B calls
           		// A.InternalRemoveItemFromDiagramElements(this), stores B, then calls
           		// B.InternalAddItemToDiagramElements(this). Assigning the current value again does
           		// nothing, which avoids a duplicate entry. Assigning null only detaches.
           		if ( _semanticElement != value )
           		{
					if ( _semanticElement != null )
					{
						_semanticElement.InternalRemoveItemFromDiagramElements(this);
					}

					_semanticElement = value;

					if ( _semanticElement != null )
					{
						_semanticElement.InternalAddItemToDiagramElements(this);
					}
					
					
				}
			}
		}	
		
		/// <summary>
		/// There are no comments for DiagramElementProperties in the schema.
		/// </summary>
		public virtual ReadOnlyCollection<IDiagramElementProperty> DiagramElementProperties
		{
			get
			{
				// A new list is built on every read, so the result is a snapshot that later adds
				// and removes do not change. Each entry that is still a proxy is initialized here,
				// which may load it from the database.
				IList<IDiagramElementProperty> diagramElementPropertiesList = new List<IDiagramElementProperty>();
				for (int i = 0; i < _diagramElementProperties.Count; i++)
			    {
			        IDiagramElementProperty diagramElementProperties = _diagramElementProperties[i];
					if ( diagramElementProperties is NHibernate.Proxy.INHibernateProxy nhibernateProxy )
					{
					    
					    NHibernate.Proxy.ILazyInitializer nhibernateLazyInitializer = nhibernateProxy.HibernateLazyInitializer;
						if ( nhibernateLazyInitializer.IsUninitialized ) {
						    nhibernateLazyInitializer.Initialize();
					    }
					    diagramElementProperties = (Ixtevo.Objectif.Components.EntityComponent.Entities.
							IDiagramElementProperty)nhibernateLazyInitializer.GetImplementation();
					}
					
			        diagramElementPropertiesList.Add(diagramElementProperties);
			    }
				
				return new ReadOnlyCollection<IDiagramElementProperty>(diagramElementPropertiesList);
			}
		}	
		/// <summary>
		/// There are no comments for Parent in the schema.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IElement Parent
		{
			get
			{
				// The owner comes from the IElement base. If it is a proxy and a session is
				// present, it is fetched again by Id and unproxied through the session's
				// persistence context. Without a session the proxy is returned as is. If Get finds
				// nothing, the result is null.
				IElement parent = InternalGetOwner();
				if (parent is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
 					parent = _session.Get<IElement>(parent.Id);
					if ( parent != null )
					{
						parent = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(parent);
					}
				}

	
				
				return parent;
			}
			set
			{
				// Writes Owner only when the value differs. When Owner is null, any value,
				// including null, is written.
				if (Owner == null || !Owner.Equals(value) )
				{
					Owner = value;
				}
			}	
		}

		/// <summary>
		/// There are no comments for SubtypeName in the schema.
		/// </summary>
		public virtual string SubtypeName
		{
			get
			{
				return _subtypeName;
			}
			set
			{
				_subtypeName = value;
			}
		}

		protected override void OnLoad()
		{
			base.OnLoad();
		
		}
		
		/// <summary>
		/// The base save logic runs first, then every handler in SavedMethod, in the order they
		/// were added, with the current session.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			
			if ( SavedMethod != null )
			{
				SavedMethod(_session, this);
			}
			
		}
		
		protected override void OnUpdate()
		{
			base.OnUpdate();
		}
		
		protected override void OnDelete()
		{
			// Delete handlers run before the semantic link is cleared, so they can still read
			// SemanticElement.
			if ( DeletedMethod != null )
			{
				DeletedMethod(_session, this);
			}
			
			// Goes through the property setter, so this element is also removed from the semantic
			// element's DiagramElements before the base delete runs.
			SemanticElement = null;
			
			base.OnDelete();
		}
		
		
		/// <summary>
		/// Static, so one chain serves every IDiagramElement. The private setter swaps the
		/// reference with Interlocked.Exchange. Callers change the chain through
		/// AddValidationMethod and RemoveValidationMethod.
		/// </summary>
		private static System.Func<IDiagramElement, ISession, string> _validationMethod;
		public static System.Func<IDiagramElement, ISession, string> ValidationMethod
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

		public static void AddValidationMethod(System.Func<IDiagramElement, ISession, string> validationMethod) {
			// Delegate.Combine appends to the multicast chain. Adding the same delegate twice
			// makes it run twice. Combining with a null chain yields just the new delegate.
			ValidationMethod = (System.Func<IDiagramElement, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(System.Func<IDiagramElement, ISession, string> validationMethod) {
			// Delegate.Remove drops the last matching occurrence. Removing the only delegate
			// leaves the chain null, which turns off validation for this type.
			ValidationMethod = (System.Func<IDiagramElement, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Runs the base validation first, then each validator separately in the order they were
		/// added, so every message is collected rather than only the last return value.
		/// </summary>
		public override void Validate()
		{
			base.Validate();
			
			if ( ValidationMethod != null )
			{
				string validateResult = string.Empty;
				foreach( System.Func<IDiagramElement, ISession, string> validator in ValidationMethod.GetInvocationList().Cast<System.Func<IDiagramElement, ISession, string>>() )
				{
					// A newline is put in front of a message only once the text is non-empty. If
					// validators return "", "A" and "B", the text goes "" → "A" → "A" + NewLine +
					// "B". A null return adds nothing, because string concatenation treats null as
					// empty.
					validateResult += (string.IsNullOrEmpty(validateResult) ? ""  :  Environment.NewLine) +
						validator(this, _session);
				}
				if (!string.IsNullOrEmpty(validateResult))
				{
					// Any non-empty combined text aborts the operation with NHibernate's
					// ValidationFailure, which carries all the collected messages.
					throw new NHibernate.Classic.ValidationFailure(validateResult);
				}
			}
		}
		
		
		
		public virtual void AddItemToDiagramElementProperties(IDiagramElementProperty item)
		{
			// Only the item's reference is set here. The comparison skips the write when the item
			// already points to this element.
			if ( item.DiagramElement != this )
			{
            	item.DiagramElement  = this;
			}
		}
		
			
		
		
		public virtual void RemoveItemFromDiagramElementProperties(IDiagramElementProperty item)
		{
			// Once this element is deleted, removals are ignored, so its lists are not changed
			// while it is being deleted.
			if (IsEntityDeleted)
            {
                return;
            }
			
			// A deleted item is taken out of the list directly instead of having its reference
			// cleared.
			if ( item.IsEntityDeleted )
			{
				InternalRemoveItemFromDiagramElementProperties(item);
				return;
			}
			
			// Clears the reference only if it still points here. An item that belongs to another
			// element is left alone.
			if ( item.DiagramElement == this )
			{
				item.DiagramElement = null;
			}
		}	
		
		/// <summary>
		/// There are no comments for OutgoingSimpleEdges in the schema.
		/// </summary>
		public virtual ReadOnlyCollection<IAbstractDiagramEdge> OutgoingSimpleEdges
		{
			get
			{
				IList<IAbstractDiagramEdge> outgoingSimpleEdgesList = new List<IAbstractDiagramEdge>();
				for (int i = 0; i < _outgoingSimpleEdges.Count; i++)
			    {
			        IAbstractDiagramEdge outgoingSimpleEdges = _outgoingSimpleEdges[i];
					if ( outgoingSimpleEdges is NHibernate.Proxy.INHibernateProxy nhibernateProxy )
					{
					    
					    NHibernate.Proxy.ILazyInitializer nhibernateLazyInitializer = nhibernateProxy.HibernateLazyInitializer;
						if ( nhibernateLazyInitializer.IsUninitialized ) {
						    nhibernateLazyInitializer.Initialize();
					    }
					    outgoingSimpleEdges = (Ixtevo.Objectif.Components.EntityComponent.Entities.
							IAbstractDiagramEdge)nhibernateLazyInitializer.GetImplementation();
					}
					
			        outgoingSimpleEdgesList.Add(outgoingSimpleEdges);
			    }
				
				return new ReadOnlyCollection<IAbstractDiagramEdge>(outgoingSimpleEdgesList);
			}
		}	
		/// <summary>
		/// There are no comments for IncomingSimpleEdges in the schema.
		/// </summary>
		public virtual ReadOnlyCollection<IAbstractDiagramEdge> IncomingSimpleEdges
		{
			get
			{
				IList<IAbstractDiagramEdge> incomingSimpleEdgesList = new List<IAbstractDiagramEdge>();
				for (int i = 0; i < _incomingSimpleEdges.Count; i++)
			    {
			        IAbstractDiagramEdge incomingSimpleEdges = _incomingSimpleEdges[i];
					if ( incomingSimpleEdges is NHibernate.Proxy.INHibernateProxy nhibernateProxy )
					{
					    
					    NHibernate.Proxy.ILazyInitializer nhibernateLazyInitializer = nhibernateProxy.HibernateLazyInitializer;
						if ( nhibernateLazyInitializer.IsUninitialized ) {
						    nhibernateLazyInitializer.Initialize();
					    }
					    incomingSimpleEdges = (Ixtevo.Objectif.Components.EntityComponent.Entities.
							IAbstractDiagramEdge)nhibernateLazyInitializer.GetImplementation();
					}
					
			        incomingSimpleEdgesList.Add(incomingSimpleEdges);
			    }
				
				return new ReadOnlyCollection<IAbstractDiagramEdge>(incomingSimpleEdgesList);
			}
		}	
		/// <summary>
		/// There are no comments for JoinedEdges in the schema.
		/// </summary>
		public virtual ReadOnlyCollection<IAbstractDiagramEdge> JoinedEdges
		{
			get
			{
				IList<IAbstractDiagramEdge> joinedEdgesList = new List<IAbstractDiagramEdge>();
				for (int i = 0; i < _joinedEdges.Count; i++)
			    {
			        IAbstractDiagramEdge joinedEdges = _joinedEdges[i];
					if ( joinedEdges is NHibernate.Proxy.INHibernateProxy nhibernateProxy )
					{
					    
					    NHibernate.Proxy.ILazyInitializer nhibernateLazyInitializer = nhibernateProxy.HibernateLazyInitializer;
						if ( nhibernateLazyInitializer.IsUninitialized ) {
						    nhibernateLazyInitializer.Initialize();
					    }
					    joinedEdges = (Ixtevo.Objectif.Components.EntityComponent.Entities.
							IAbstractDiagramEdge)nhibernateLazyInitializer.GetImplementation();
					}
					
			        joinedEdgesList.Add(joinedEdges);
			    }
				
				return new ReadOnlyCollection<IAbstractDiagramEdge>(joinedEdgesList);
			}
		}	
		/// <summary>
		/// There are no comments for ForkedEdges in the schema.
		/// </summary>
		public virtual ReadOnlyCollection<IAbstractUniqueEdgePart> ForkedEdges
		{
			get
			{
				IList<IAbstractUniqueEdgePart> forkedEdgesList = new List<IAbstractUniqueEdgePart>();
				for (int i = 0; i < _forkedEdges.Count; i++)
			    {
			        IAbstractUniqueEdgePart forkedEdges = _forkedEdges[i];
					if ( forkedEdges is NHibernate.Proxy.INHibernateProxy nhibernateProxy )
					{
					    
					    NHibernate.Proxy.ILazyInitializer nhibernateLazyInitializer = nhibernateProxy.HibernateLazyInitializer;
						if ( nhibernateLazyInitializer.IsUninitialized ) {
						    nhibernateLazyInitializer.Initialize();
					    }
					    forkedEdges = (Ixtevo.Objectif.Components.EntityComponent.Entities.
							IAbstractUniqueEdgePart)nhibernateLazyInitializer.GetImplementation();
					}
					
			        forkedEdgesList.Add(forkedEdges);
			    }
				
				return new ReadOnlyCollection<IAbstractUniqueEdgePart>(forkedEdgesList);
			}
		}	
		
		
		
		/// <summary>
		/// Same pattern as AddItemToDiagramElementProperties, using the edge's Source.
		/// </summary>
		public virtual void AddItemToOutgoingSimpleEdges(IAbstractDiagramEdge item)
		{
			if ( item.Source != this )
			{
            	item.Source  = this;
			}
		}
		
			
		
		
		/// <summary>
		/// Same guards as RemoveItemFromDiagramElementProperties: nothing happens if this element
		/// is deleted, a deleted edge is taken out of the list directly, and otherwise Source is
		/// cleared only if it points here.
		/// </summary>
		public virtual void RemoveItemFromOutgoingSimpleEdges(IAbstractDiagramEdge item)
		{
			if (IsEntityDeleted)
            {
                return;
            }
			
			if ( item.IsEntityDeleted )
			{
				InternalRemoveItemFromOutgoingSimpleEdges(item);
				return;
			}
			
			if ( item.Source == this )
			{
				item.Source = null;
			}
		}	
		
		
		/// <summary>
		/// Same pattern, using the edge's Target.
		/// </summary>
		public virtual void AddItemToIncomingSimpleEdges(IAbstractDiagramEdge item)
		{
			if ( item.Target != this )
			{
            	item.Target  = this;
			}
		}
		
			
		
		
		/// <summary>
		/// Same guards as the other remove methods, applied to Target.
		/// </summary>
		public virtual void RemoveItemFromIncomingSimpleEdges(IAbstractDiagramEdge item)
		{
			if (IsEntityDeleted)
            {
                return;
            }
			
			if ( item.IsEntityDeleted )
			{
				InternalRemoveItemFromIncomingSimpleEdges(item);
				return;
			}
			
			if ( item.Target == this )
			{
				item.Target = null;
			}
		}	
		
		
		/// <summary>
		/// Same pattern, using the edge's CommonElement.
		/// </summary>
		public virtual void AddItemToJoinedEdges(IAbstractDiagramEdge item)
		{
			if ( item.CommonElement != this )
			{
            	item.CommonElement  = this;
			}
		}
		
			
		
		
		/// <summary>
		/// Same guards, applied to CommonElement.
		/// </summary>
		public virtual void RemoveItemFromJoinedEdges(IAbstractDiagramEdge item)
		{
			if (IsEntityDeleted)
            {
                return;
            }
			
			if ( item.IsEntityDeleted )
			{
				InternalRemoveItemFromJoinedEdges(item);
				return;
			}
			
			if ( item.CommonElement == this )
			{
				item.CommonElement = null;
			}
		}	
		
		
		/// <summary>
		/// Same pattern, using the edge part's UniqueElement.
		/// </summary>
		public virtual void AddItemToForkedEdges(IAbstractUniqueEdgePart item)
		{
			if ( item.UniqueElement != this )
			{
            	item.UniqueElement  = this;
			}
		}
		
			
		
		
		/// <summary>
		/// Same guards, applied to UniqueElement.
		/// </summary>
		public virtual void RemoveItemFromForkedEdges(IAbstractUniqueEdgePart item)
		{
			if (IsEntityDeleted)
            {
                return;
            }
			
			if ( item.IsEntityDeleted )
			{
				InternalRemoveItemFromForkedEdges(item);
				return;
			}
			
			if ( item.UniqueElement == this )
			{
				item.UniqueElement = null;
			}
		}	
	
        /// <summary>
        /// Appends with no duplicate check, so calling it twice with the same item gives two
        /// entries.
        /// </summary>
        protected internal virtual void InternalAddItemToDiagramElementProperties(IDiagramElementProperty item)
        {
        	_diagramElementProperties.Add(item);
		}
		
		/// <summary>
		/// Does nothing while this element is deleted. List.Remove drops only the first match and
		/// does nothing if the item is absent.
		/// </summary>
		protected internal virtual void InternalRemoveItemFromDiagramElementProperties(IDiagramElementProperty item)
        {
			if ( !IsEntityDeleted )
			{
        		_diagramElementProperties.Remove(item);
			}
		}	
        protected internal virtual void InternalAddItemToOutgoingSimpleEdges(IAbstractDiagramEdge item)
        {
        	_outgoingSimpleEdges.Add(item);
		}
		
		protected internal virtual void InternalRemoveItemFromOutgoingSimpleEdges(IAbstractDiagramEdge item)
        {
			if ( !IsEntityDeleted )
			{
        		_outgoingSimpleEdges.Remove(item);
			}
		}	
        protected internal virtual void InternalAddItemToIncomingSimpleEdges(IAbstractDiagramEdge item)
        {
        	_incomingSimpleEdges.Add(item);
		}
		
		protected internal virtual void InternalRemoveItemFromIncomingSimpleEdges(IAbstractDiagramEdge item)
        {
			if ( !IsEntityDeleted )
			{
        		_incomingSimpleEdges.Remove(item);
			}
		}	
        protected internal virtual void InternalAddItemToJoinedEdges(IAbstractDiagramEdge item)
        {
        	_joinedEdges.Add(item);
		}
		
		protected internal virtual void InternalRemoveItemFromJoinedEdges(IAbstractDiagramEdge item)
        {
			if ( !IsEntityDeleted )
			{
        		_joinedEdges.Remove(item);
			}
		}	
        protected internal virtual void InternalAddItemToForkedEdges(IAbstractUniqueEdgePart item)
        {
        	_forkedEdges.Add(item);
		}
		
		protected internal virtual void InternalRemoveItemFromForkedEdges(IAbstractUniqueEdgePart item)
        {
			if ( !IsEntityDeleted )
			{
        		_forkedEdges.Remove(item);
			}
		}	
		
		
		/// <summary>
		/// Resolves the owner and returns it as T, or default(T) when it is not a T. With a
		/// session, the proxy is fetched by Id through Get&lt;T&gt;, so a missing row or a
		/// different type gives null for reference types. Without a session, an unloaded proxy is
		/// tested as it is.
		/// </summary>
		public virtual T GetParentAs<T>()
        {
			IElement parent = InternalGetOwner();
			object parentAsT = parent;
			if (parent is NHibernate.Proxy.INHibernateProxy && _session != null)
			{
				parentAsT = _session.Get<T>(parent.Id);
				if ( parentAsT != null )
				{
					parentAsT = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(parentAsT);
				}
			}

			if (parentAsT is T)
			{
				return (T)parentAsT;
			}
			return default(T);
        }

        
		/// <summary>
		/// Works like GetParentAs but reads the backing field directly, so the SemanticElement
		/// getter's initialize step is not used.
		/// </summary>
		public virtual T GetSemanticElementAs<T>()
        {
			IElement semanticElement = _semanticElement;
			object semanticElementAsT = semanticElement;
			if (semanticElement is NHibernate.Proxy.INHibernateProxy && _session != null)
			{
				semanticElementAsT = _session.Get<T>(semanticElement.Id);
				if ( semanticElementAsT != null )
				{
					semanticElementAsT = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(semanticElementAsT);
				}
			}

			if (semanticElementAsT is T)
			{
				return (T)semanticElementAsT;
			}
			return default(T);
        }

        
		/// <summary>
		/// A static chain shared by all instances. It is invoked from OnDelete with the session and
		/// the element being deleted.
		/// </summary>
		private static System.Action<ISession, IDiagramElement> _deletedMethod;
		public static System.Action<ISession, IDiagramElement> DeletedMethod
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

		/// <summary>
		/// Combine and Remove follow the same rules as the validation chain: duplicates run twice,
		/// and removing the last handler leaves null.
		/// </summary>
		public static void AddDeletedMethod(System.Action<ISession, IDiagramElement> deletedMethod) {
			DeletedMethod = (System.Action<ISession, IDiagramElement>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(System.Action<ISession, IDiagramElement> deletedMethod) {
			DeletedMethod = (System.Action<ISession, IDiagramElement>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Handlers receive the session, the element and the name of the changed property. They are
		/// invoked from InvokeUpdatedMethods.
		/// </summary>
		private static System.Action<ISession, IDiagramElement, string> _updatedMethod;
		public static System.Action<ISession, IDiagramElement, string> UpdatedMethod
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

		public static void AddUpdatedMethod(System.Action<ISession, IDiagramElement, string> updatedMethod) {
			UpdatedMethod = (System.Action<ISession, IDiagramElement, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(System.Action<ISession, IDiagramElement, string> updatedMethod) {
			UpdatedMethod = (System.Action<ISession, IDiagramElement, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// A static chain invoked from OnSave after the base save logic.
		/// </summary>
		private static System.Action<ISession, IDiagramElement> _savedMethod;
		public static System.Action<ISession, IDiagramElement> SavedMethod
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

		public static void AddSavedMethod(System.Action<ISession, IDiagramElement> savedMethod) {
			SavedMethod = (System.Action<ISession, IDiagramElement>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(System.Action<ISession, IDiagramElement> savedMethod) {
			SavedMethod = (System.Action<ISession, IDiagramElement>)Delegate.Remove(SavedMethod, savedMethod);
		}

        public override void InvokeUpdatedMethods(string propertyName)
        {
        	// This type's handlers run before the base class's, and a null chain is skipped
        	// through the null-conditional call.
        	UpdatedMethod?.Invoke(_session, this, propertyName);

			base.InvokeUpdatedMethods(propertyName);
		}
		
		
	}
}
#pragma warning restore 1591

#pragma warning restore 1591
