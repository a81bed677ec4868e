using System;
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
	/// Represents QueryType entity.
	/// </summary>
	[SemanticEntityName("QueryType")]
	[GuaranteedAcceessKind(AccessKind.Read)]
	[AllowedCopyMoveAction(CopyMoveAction.Copy | CopyMoveAction.Move, false)]
	public partial class QueryType : IElement
	{
		#region Validation support.
		/// <summary>
		/// Gets or sets ValidationMethod.
		/// </summary>
		public static Func<QueryType, ISession, string> ValidationMethod { get; private set; }

		/// <summary>
		/// This method is invoked by the nhibernate framework on entity load.
		/// The validation method is implemented in the designer code.
		/// </summary>
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		/// <summary>
		/// This method is invoked by the nhibernate framework on entity save.
		/// The validation method is implemented in the designer code.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			// Hooks run after the base save handling. An exception from a hook passes through to
			// the caller of the save.
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		/// <summary>
		/// This method is invoked by the nhibernate framework on entity update.
		/// The validation method is implemented in the designer code.
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		/// <summary>
		/// This method is invoked by the nhibernate framework on entity deletion.
		/// The validation method is implemented in the designer code.
		/// </summary>
		protected override void OnDelete()
		{
			// Deleted hooks run while DetailQueryType and ContextStereoType are still set.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// Takes this query out of the detail query's MasterQueryTypes before the delete, so
			// the detail query does not keep a reference to a deleted master.
			DetailQueryType = null;
			ContextStereoType = null; 
			base.OnDelete();
		}
	
		/// <summary>
		/// This method gets invoked by the riaservices implementation. 
		/// This in turn invokes the user defined methods added on the entity.
		/// </summary>
		public override void Validate()
		{
			base.Validate();
			if (ValidationMethod != null)
			{
				String errors = String.Empty;
				// Runs each validator in the order they were registered and joins their messages
				// with newlines. A single ValidationFailure is thrown if any message is non-empty.
				foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<QueryType, ISession, string>>())
				{
					errors += (String.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + method(this, _session);
				}
				if (!String.IsNullOrEmpty(errors))
				{
					throw new ValidationFailure(errors);
				}
			}
		}
		/// <summary>
		/// This method adds a user defined method to ValidationMethod delegate that is defined in the entity.
		/// </summary>
		public static void AddValidationMethod(Func<QueryType, ISession, string> validationMethod)
		{
			ValidationMethod += validationMethod;
		}
		/// <summary>
		/// This method removes a user defined method from ValidationMethod delegate that is defined in the entity.
		/// </summary>
		public static void RemoveValidationMethod(Func<QueryType, ISession, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}
		#endregion
		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual String QueryServiceId
		{
			get { return _queryServiceId; }
			set { _queryServiceId = value; }
		}
		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual String ToDetailNavigationProperty
		{
			get { return _toDetailNavigationProperty; }
			set { _toDetailNavigationProperty = value; }
		}
		
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<QueryJoin> QueryJoins 
		{
			get 
			{
				var returnCollection = new List<QueryJoin>();
				if (OwnedElements != null)
				{
					foreach (var childEntity in OwnedElements)
					{
						var typedEntity = childEntity as QueryJoin;
						// Always true, so every QueryJoin in OwnedElements is included.
						var addCondition = true;
						if (typedEntity != null && addCondition)
							returnCollection.Add(typedEntity);
					}
				}
				return new ReadOnlyCollection<QueryJoin>(returnCollection);
			}
		}

		/// <summary>
		/// The inverse side of DetailQueryType. It lists the queries whose DetailQueryType is this
		/// one, and it is kept in step only through that setter.
		/// </summary>
		private IList<QueryType> _masterQueryTypes = new List<QueryType>();
		public virtual ReadOnlyCollection<QueryType> MasterQueryTypes
		{
			get
			{
				// Fresh unproxied copy on each read, the same way as the ViewGroup collections.
				var result = new List<QueryType>();
				for (int i = 0; i < _masterQueryTypes.Count; i++)
				{
					var item = _masterQueryTypes[i];
					var x = item as INHibernateProxy;
					if (x != null)
					{
						var initializer = x.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (QueryType)initializer.GetImplementation();
					}
					result.Add(item);
				}

				return new ReadOnlyCollection<QueryType>(result);
			}
		}
		
		private QueryType _detailQueryType;
		public virtual QueryType DetailQueryType
		{
			get 
			{ 
				var x = _detailQueryType as INHibernateProxy;
				if (x != null)
				{
					var initializer = x.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (QueryType)initializer.GetImplementation();
				}
				return _detailQueryType; 
			}
			set 
			{
				// When the detail query changes, this query moves from the old detail's
				// MasterQueryTypes to the new one's. Assigning null only detaches it.
				if (_detailQueryType != value)
				{
					if (_detailQueryType != null)
					{
						_detailQueryType.InternalRemoveItemFromMasterQueryTypes(this);
					}
					_detailQueryType = value;
					if (_detailQueryType != null)
					{
						_detailQueryType.InternalAddItemToMasterQueryTypes(this);
					}
				}
			}
		}

		public virtual void AddItemToMasterQueryTypes(QueryType item)
		{
			// Only sets item.DetailQueryType. That setter adds the item to _masterQueryTypes, so
			// adding here would list it twice.
			if (item.DetailQueryType != this)
			{
				item.DetailQueryType = this;
			}
		}

		internal protected virtual void InternalAddItemToMasterQueryTypes(QueryType item)
		{
			// Does not check for duplicates. It relies on the DetailQueryType setter only firing
			// when the value actually changes.
			_masterQueryTypes.Add(item);
		}

		public virtual void RemoveItemFromMasterQueryTypes(QueryType item)
		{
			if (IsEntityDeleted)
			{
				// When the parent entity is deleted, the database removes all the children entities upon parent's deletion.
				// This statement ensures that the child entities are no longer on the parent's collection.
				// Do not remove the child entities' association with the parent entity otherwise cascaded updates will attempt to nullify foreign keys, triggering a veto update and change event propagation, which negates the objective of the optimization.
				return;
			}
			// A master that is being deleted is only dropped from the list, and its
			// DetailQueryType is kept.
			if (item.IsEntityDeleted)
			{
				// Invoke this statement only if the child entity is already deleted or getting deleted.
				// This operation sets the reference to null from the actual persisted many to one field on the child entity.
				// This change can potentially launch an update query.
				InternalRemoveItemFromMasterQueryTypes(item);
				return;
			}
			if (item.DetailQueryType == this)
			{
				item.DetailQueryType = null;
			}
		}

		internal protected virtual void InternalRemoveItemFromMasterQueryTypes(QueryType item)
		{
			if (!IsEntityDeleted)
			{
				_masterQueryTypes.Remove(item);
			}
		}

		private IStereoType _contextStereoType;

		public virtual IStereoType ContextStereoType
		{
			get
			{
				var x = _contextStereoType as INHibernateProxy;
				if (x != null)
				{
					var initializer = x.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (IStereoType)initializer.GetImplementation();
				}
				return _contextStereoType;
			}
			set
			{
				// Has no inverse collection, unlike DetailQueryType, so only this field changes.
				if (_contextStereoType != value)
				{
					_contextStereoType = value;
				}
			}
		}
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Runs the static per-type hooks before the base handling, once for every changed
			// property name.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}
	}
}
