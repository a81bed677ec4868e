/*
 * Defines a persisted diagram node entity that holds position, size, stacking order, expansion
 * state and a string form of compartment heights. It also holds static hook lists that other code
 * registers to react to the node's life cycle. Hooks are delegates combined through the Add and
 * Remove methods and kept in static fields, so every instance shares them. OnSave runs the base
 * logic first and then the saved hooks. OnDelete runs the deleted hooks first, then
 * MultiLinkMerger cleanup, then the base logic. Validate gathers the message of every validation
 * hook and throws a ValidationFailure when any text comes back.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <remarks>Generated Code. Do not modify.</remarks>
	[SemanticEntityName("AbstractDiagramNode")]
	[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	[DeviatingRequiredAccessKindForInsert(AccessKind.Create)]
	[DeviatingRequiredAccessKindForDelete(AccessKind.Create)]
	public class IAbstractDiagramNode : IDiagramElement
	{
		private long _zIndex;
		public virtual long ZIndex
		{
			get
			{
				return _zIndex;
			}
			set
			{
				_zIndex = value;
			}
		}

		private bool _isExpanded;
		public virtual bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				_isExpanded = value;
			}
		}

		/// <summary>
		/// Stored and returned exactly as given; no parsing or format check happens here.
		/// </summary>
		private string _relativeCompartmentHeightsAsString;
		public virtual string RelativeCompartmentHeightsAsString
		{
			get
			{
				return _relativeCompartmentHeightsAsString;
			}
			set
			{
				_relativeCompartmentHeightsAsString = value;
			}
		}

		private double _width;
		public virtual double Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}

		private double _x;
		public virtual double X
		{
			get
			{
				return _x;
			}
			set
			{
				_x = value;
			}
		}

		private double _y;
		public virtual double Y
		{
			get
			{
				return _y;
			}
			set
			{
				_y = value;
			}
		}

		private double _height;
		public virtual double Height
		{
			get
			{
				return _height;
			}
			set
			{
				_height = value;
			}
		}

#region Life cycle methods

		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			base.OnSave();

			// When no hook is registered the delegate is null, because removing the last hook
			// through Delegate.Remove yields null, so the call is skipped.
			if (SavedMethod != null)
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
			// Deleted hooks run before the merger cleanup and before the base delete, so they see
			// the node as it was before this class's cleanup.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// Runs after the hooks and before base.OnDelete, with the session and this node as
			// input.
			MultiLinkMerger.RemoveObsoleteUniquePartsOfNode(_session, this);

			base.OnDelete();
		}

		public override void Validate()
		{
			// Base validation runs first, so a failure there throws before any hook of this class
			// is called.
			base.Validate();

			if (ValidationMethod != null)
			{
				string errors = string.Empty;

				// Each hook is called on its own because invoking the combined Func would return
				// only the last hook's string. A line break is added only once errors holds text,
				// so hooks returning "", "A" and "B" give "A", a line break, then "B". A hook
				// returning null adds nothing, because concatenating null yields "".
				foreach (Func<IAbstractDiagramNode, NHibernate.ISession, string> validate in ValidationMethod.GetInvocationList().Cast<Func<IAbstractDiagramNode, NHibernate.ISession, string>>())
					errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + validate(this, _session);

				// Throws when any hook returned text; if every hook returned empty or null,
				// validation passes.
				if (!string.IsNullOrEmpty(errors))
					throw new NHibernate.Classic.ValidationFailure(errors);
			}
		}

		/// <summary>
		/// Shared by all instances of the class, and null while no validator is registered.
		/// </summary>
		private static Func<IAbstractDiagramNode, NHibernate.ISession, string> _validationMethod;
		public static Func<IAbstractDiagramNode, NHibernate.ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Interlocked.Exchange swaps the reference atomically; the new delegate itself is
				// built by the Add and Remove methods.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
	private IList<IAbstractDiagramLaneNodeReference> _laneReferences = new List<IAbstractDiagramLaneNodeReference>();

		/// <summary>
		/// Built fresh on every read by filtering OwnedElements for lane references. The result is
		/// a snapshot that does not follow later changes, and it is empty when OwnedElements is
		/// null.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<IAbstractDiagramLaneNodeReference> LaneReferences
		{
			get
			{
				IList<IAbstractDiagramLaneNodeReference> courceList = new List<IAbstractDiagramLaneNodeReference>();
				if (OwnedElements != null)
				{
					foreach (IElement source in OwnedElements)
					{
						IAbstractDiagramLaneNodeReference aElement = source as IAbstractDiagramLaneNodeReference;
						if (aElement != null && true)
							courceList.Add(aElement);
					}
				}
				return new ReadOnlyCollection<IAbstractDiagramLaneNodeReference>(courceList);
			}
		}
		private static System.Action<NHibernate.ISession, IAbstractDiagramNode> _deletedMethod;
		public static System.Action<NHibernate.ISession, IAbstractDiagramNode> DeletedMethod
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

		public static void AddDeletedMethod(System.Action<NHibernate.ISession, IAbstractDiagramNode> deletedMethod)
		{
			// Delegate.Combine returns a new delegate with the hook appended, or just the hook
			// when none was registered, so hooks run in the order they were added.
			DeletedMethod = (System.Action<NHibernate.ISession, IAbstractDiagramNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, IAbstractDiagramNode> deletedMethod)
		{
			// Delegate.Remove drops the last matching occurrence. Removing a hook that is not
			// registered changes nothing, and removing the only one sets DeletedMethod to null.
			DeletedMethod = (System.Action<NHibernate.ISession, IAbstractDiagramNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
	private IList<IAbstractDiagramRegionNodeReference> _regionReferences = new List<IAbstractDiagramRegionNodeReference>();

		/// <summary>
		/// Same snapshot filtering as LaneReferences, but keeps only region node references.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<IAbstractDiagramRegionNodeReference> RegionReferences
		{
			get
			{
				IList<IAbstractDiagramRegionNodeReference> courceList = new List<IAbstractDiagramRegionNodeReference>();
				if (OwnedElements != null)
				{
					foreach (IElement source in OwnedElements)
					{
						IAbstractDiagramRegionNodeReference aElement = source as IAbstractDiagramRegionNodeReference;
						if (aElement != null && true)
							courceList.Add(aElement);
					}
				}
				return new ReadOnlyCollection<IAbstractDiagramRegionNodeReference>(courceList);
			}
		}
		/// <summary>
		/// Receives the name of the updated property; it is invoked from InvokeUpdatedMethods, not
		/// from OnUpdate.
		/// </summary>
		private static System.Action<NHibernate.ISession, IAbstractDiagramNode, string> _updatedMethod;
		public static System.Action<NHibernate.ISession, IAbstractDiagramNode, string> UpdatedMethod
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

		public static void AddUpdatedMethod(System.Action<NHibernate.ISession, IAbstractDiagramNode, string> updatedMethod)
		{
			UpdatedMethod = (System.Action<NHibernate.ISession, IAbstractDiagramNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, IAbstractDiagramNode, string> updatedMethod)
		{
			UpdatedMethod = (System.Action<NHibernate.ISession, IAbstractDiagramNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddValidationMethod(Func<IAbstractDiagramNode, NHibernate.ISession, string> validationMethod)
		{
			// Combining keeps earlier validators, so Validate reports the messages of every
			// registered validator in registration order.
			ValidationMethod = (Func<IAbstractDiagramNode, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		private static System.Action<NHibernate.ISession, IAbstractDiagramNode> _savedMethod;
		public static System.Action<NHibernate.ISession, IAbstractDiagramNode> SavedMethod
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

		public static void RemoveValidationMethod(Func<IAbstractDiagramNode, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<IAbstractDiagramNode, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
#endregion

		public static void AddSavedMethod(System.Action<NHibernate.ISession, IAbstractDiagramNode> savedMethod)
		{
			// Appends to the shared list; saved hooks then run after base.OnSave in registration
			// order.
			SavedMethod = (System.Action<NHibernate.ISession, IAbstractDiagramNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(System.Action<NHibernate.ISession, IAbstractDiagramNode> savedMethod)
		{
			SavedMethod = (System.Action<NHibernate.ISession, IAbstractDiagramNode>)Delegate.Remove(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Invokes the updated methods of this class and then all of its superclasses.
		/// Should only be called by the mechanism that saves entities to the NHibernate session.
		/// Created to obsolete the undesired entity bindings.
		/// </summary>
		/// <param name="propertyName">The name of the updated property.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This class's hook runs before the base class's hooks, so listeners on the specific
			// type see the change first. The ?. operator skips the call when no hook is
			// registered.
			UpdatedMethod?.Invoke(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
		}
	}
}
