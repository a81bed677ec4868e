using System.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using NHibernate.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Represents ViewGroup entity.
	/// </summary>
	[SemanticEntityName("ViewGroup")]
	[GuaranteedAcceessKind(AccessKind.Read)]
	[AllowedCopyMoveAction(CopyMoveAction.Copy | CopyMoveAction.Move)]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
	public partial class ViewGroup : IElement
	{
		#region Properties
		#region Navigation properties
		#region Set based relationships.
		/// <summary>
		/// Backing list that NHibernate fills. Entries may be uninitialized proxies, so read it
		/// through ViewGroupProjectGroups and not directly.
		/// </summary>
		private IList<ViewGroupProjectGroup> _viewGroupProjectGroups = new List<ViewGroupProjectGroup>();

		/// <summary>
		/// Gets ViewGroupProjectGroups.
		/// </summary>
		public virtual ReadOnlyCollection<ViewGroupProjectGroup> ViewGroupProjectGroups
		{
			get
			{
				// Builds a fresh copy on each read, so callers cannot change the backing list, and
				// later adds or removes do not show up in a copy already taken.
				var result = new List<ViewGroupProjectGroup>();
				for (int i = 0; i < _viewGroupProjectGroups.Count; i++)
				{
					var item = _viewGroupProjectGroups[i];
					// Swaps each proxy for its real instance, initializing it first, so callers
					// get concrete ViewGroupProjectGroup objects. This can run one load per
					// uninitialized entry.
					var x = item as INHibernateProxy;
					if (x != null)
					{
						var initializer = x.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (ViewGroupProjectGroup)initializer.GetImplementation();
					}
					result.Add(item);
				}

				return new ReadOnlyCollection<ViewGroupProjectGroup>(result);
			}
		}

		/// <summary>
		/// Adds the specified item to ViewGroupProjectGroups.
		/// </summary>
		public virtual void AddItemToViewGroupProjectGroups(ViewGroupProjectGroup item)
		{
			// Only sets the child's ViewGroup reference. The child's setter is expected to call
			// InternalAddItemToViewGroupProjectGroups, so adding here as well would list the item
			// twice.
			if (item.ViewGroup != this)
			{
				item.ViewGroup = this;
			}
		}

		/// <summary>
		/// Called from the child's side of the association. It does not check for duplicates, so it
		/// relies on the child's setter only firing when the reference actually changes.
		/// </summary>
		internal protected virtual void InternalAddItemToViewGroupProjectGroups(ViewGroupProjectGroup item)
		{
			_viewGroupProjectGroups.Add(item);
		}

		/// <summary>
		/// Removes the specified item from ViewGroupProjectGroups.
		/// </summary>
		public virtual void RemoveItemFromViewGroupProjectGroups(ViewGroupProjectGroup item)
		{
			// Also returns without doing anything if the item is not in the collection.
			if (IsEntityDeleted)
			{
				// When the parent entity is deleted, the database removes all the children entities upon parent's deletion.
				// This statement ensures that the child entities are no longer on the parent's collection.
				// Do not remove the child entities' association with the parent entity otherwise cascaded updates will attempt to nullify foreign keys, triggering a veto update and change event propagation, which negates the objective of the optimization.
				return;
			}
			if (item.IsEntityDeleted)
			{
				// Invoke this statement only if the child entity is already deleted or getting deleted.
				// This operation sets the reference to null from the actual persisted many to one field on the child entity.
				// This change can potentially launch an update query.
				InternalRemoveItemFromViewGroupProjectGroups(item);
				return;
			}
			// Clearing the child's reference is expected to call back into
			// InternalRemoveItemFromViewGroupProjectGroups. An item that points to a different
			// ViewGroup is left alone.
			if (item.ViewGroup == this)
			{
				item.ViewGroup = null;
			}
		}

		internal protected virtual void InternalRemoveItemFromViewGroupProjectGroups(ViewGroupProjectGroup item)
		{
			// Once the parent is deleted the collection is left as it is, which matches the early
			// return in RemoveItemFromViewGroupProjectGroups.
			if (!IsEntityDeleted)
			{
				_viewGroupProjectGroups.Remove(item);
			}
		}

		/// <summary>
		/// Backing list that NHibernate fills, with the same proxy handling and read-only exposure
		/// as _viewGroupProjectGroups.
		/// </summary>
		private IList<ViewGroupUserRelationship> _viewGroupUserRelationships = new List<ViewGroupUserRelationship>();

		/// <summary>
		/// Gets ViewGroupUserRelationships.
		/// </summary>
		public virtual ReadOnlyCollection<ViewGroupUserRelationship> ViewGroupUserRelationships
		{
			get
			{
				var result = new List<ViewGroupUserRelationship>();
				for (int i = 0; i < _viewGroupUserRelationships.Count; i++)
				{
					var item = _viewGroupUserRelationships[i];
					var x = item as INHibernateProxy;
					if (x != null)
					{
						var initializer = x.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (ViewGroupUserRelationship)initializer.GetImplementation();
					}
					result.Add(item);
				}

				return new ReadOnlyCollection<ViewGroupUserRelationship>(result);
			}
		}

		/// <summary>
		/// Adds the specified item to ViewGroupUserRelationships.
		/// </summary>
		public virtual void AddItemToViewGroupUserRelationships(ViewGroupUserRelationship item)
		{
			if (item.ViewGroup != this)
			{
				item.ViewGroup = this;
			}
		}

		internal protected virtual void InternalAddItemToViewGroupUserRelationships(ViewGroupUserRelationship item)
		{
			_viewGroupUserRelationships.Add(item);
		}

		/// <summary>
		/// Removes the specified item from ViewGroupUserRelationships.
		/// </summary>
		public virtual void RemoveItemFromViewGroupUserRelationships(ViewGroupUserRelationship item)
		{
			// Same deleted-parent shortcut as RemoveItemFromViewGroupProjectGroups: children that
			// the database cascade removes keep their foreign key.
			if (IsEntityDeleted)
			{
				return;
			}
			// A child that is being deleted is only dropped from the list. Its ViewGroup reference
			// is not cleared.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromViewGroupUserRelationships(item);
				return;
			}
			if (item.ViewGroup == this)
			{
				item.ViewGroup = null;
			}
		}

		internal protected virtual void InternalRemoveItemFromViewGroupUserRelationships(ViewGroupUserRelationship item)
		{
			if (!IsEntityDeleted)
			{
				_viewGroupUserRelationships.Remove(item);
			}
		}
		#endregion

		#region OwnedElements subset.
		/// <summary>
		/// Gets ChildViewGroups.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<ViewGroup> ChildViewGroups
		{
			get
			{
				var returnCollection = new List<ViewGroup>();
				// A null OwnedElements gives an empty collection rather than an exception. Owned
				// elements of other types are skipped.
				if (OwnedElements != null)
				{
					foreach (var childEntity in OwnedElements)
					{
						var typedEntity = childEntity as ViewGroup;
						if (typedEntity != null)
							returnCollection.Add(typedEntity);
					}
				}
				return new ReadOnlyCollection<ViewGroup>(returnCollection);
			}
		}
		#endregion
		#endregion
		#endregion

		/// <summary>
		/// Invokes the user defined methods registered for property updates.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Static hooks registered for the type run before the base handling, once for every
			// changed property name.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}
	}
}
