/*
 * Holds the callback hooks for RequirementNode and runs them when the base wrapper's lifecycle
 * overrides are called. Each hook is a static multicast delegate, so handlers registered through
 * the Add and Remove methods are shared by every RequirementNode and receive that node's session
 * and the node itself. Validate runs each validation handler separately and joins their messages,
 * while the updated, saved, deleted and lifecycle hooks invoke their combined delegate whenever
 * one is registered. LaneNodeReferences adds a typed, filtered view of the node's lane references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
	partial class RequirementNode
	{
		/// <summary>
		/// A null field means no handler is registered; each override checks for that before
		/// invoking.
		/// </summary>
		private static System.Func<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode, string> _validationMethod;
		private static System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode, string> _updatedMethod;
		private static System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode> _deletedMethod;
		private static System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode> _savedMethod;
		private static System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode> _entityLifecycleUpdatedMethod;

		public static System.Func<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Delegates are immutable, so += and -= build a new combined delegate, and
			// Interlocked.Exchange stores it in a single atomic write. The setter is private, so
			// handlers change only through the Add and Remove methods.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public override string Validate()
		{
			if(ValidationMethod != null)
			{
				string result = string.Empty;
				// A multicast Func called directly would return only the last handler's string, so
				// the invocation list is walked to collect every result.
				foreach(System.Func<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode, string> item in ValidationMethod.GetInvocationList().Cast<System.Func<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode, string>>())
				{
					// A newline separator is added only once result is non-empty. Handlers
					// returning "A" then "B" give "A" + NewLine + "B"; "" then "B" gives "B"; "A"
					// then "" gives "A" followed by a trailing NewLine.
					result += ((string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + item(this.RiaSession, this));
				}
				return result;
			}
			// With no handlers registered, the node validates to an empty string.
			return string.Empty;
		}
		public static System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public override void EntityUpdated(string propertyName)
		{
			if(UpdatedMethod != null)
			{
				// All registered update handlers run in registration order with the changed
				// property name; as with any multicast delegate, an exception from one stops the
				// rest.
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}

		public static System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(this.RiaSession, this);
			}
		}

		public static void AddValidationMethod(System.Func<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode, string> validationMethod)
		{
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(System.Func<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode, string> validationMethod)
		{
			// Removing a handler that was never added leaves the delegate unchanged, and removing
			// the last one sets it back to null.
			ValidationMethod -= validationMethod;
		}

		public static void AddUpdatedMethod(System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		public static System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public override void EntitySaved()
		{
			if(SavedMethod != null)
			{
				// Saved handlers get the session and the node, with no property name.
				SavedMethod(this.RiaSession, this);
			}
		}

		public static void AddSavedMethod(System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		public static void AddDeletedMethod(System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		public static System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}

		public static void RemoveEntityLifecycleUpdatedMethod(System.Action<RiaSession, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}

		/// <summary>
		/// Runs the same update handlers as EntityUpdated, using ?.Invoke so that a null delegate
		/// is skipped.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
		}

		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference> LaneNodeReferences
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference>();
				if (Instance == null) { return res; }
				// OfType keeps only node references from LaneReferences, skipping other kinds and
				// nulls, and the subtype filter then keeps RequirementsDiagramLaneNodeReference
				// ones. Each match is wrapped in a fresh list, which is empty when Instance is
				// null.
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramLaneNodeReference item in Instance.LaneReferences.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference(RiaSession, item));
				}
				return res;
			}
		}
	}
}
