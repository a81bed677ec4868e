/*
 * Wraps an IAbstractDiagramRegion entity so that the RIA framework can treat it as a block diagram
 * region, passing state and properties through to the wrapped Instance. Validation, update, save,
 * delete and lifecycle hooks live in static multicast delegates, so handlers registered once
 * through the Add/Remove methods run for every wrapper of this type. The framework-facing
 * overrides (Validate, EntityUpdated, EntitySaved, EntityDeleted, EntityLifecycleUpdated,
 * InvokeUpdatedMethods) invoke those delegates with the wrapper's session and the wrapper itself.
 * Parent and child links are found by comparing the wrapped entity's SubtypeName with the full
 * type-name strings, and each access returns new wrapper objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    [DomainEntityWrapper(typeof(IAbstractDiagramRegion))]
    public partial class BlockDiagramRegion : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static, so one handler chain is shared by all BlockDiagramRegion wrappers; each chain is
        /// null until a handler is added and becomes null again when the last one is removed.
        /// </summary>
        private static Func<RiaSession, BlockDiagramRegion, string> _validationMethod;

        private static Action<RiaSession, BlockDiagramRegion, string> _updatedMethod;

        private static Action<RiaSession, BlockDiagramRegion> _savedMethod;

        private static Action<RiaSession, BlockDiagramRegion> _deletedMethod;

        private static Action<RiaSession, BlockDiagramRegion> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Session passed to every registered handler and to the lane and diagram wrappers this
        /// class creates.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractDiagramRegion Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        /// <summary>
        /// Kan ej ändras!
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            // Falls back to 0 when no entity is wrapped; most other members dereference Instance
            // without such a check.
            get { return Instance != null ? Instance.Id : 0; }
        }

        /// <summary>
        /// Kan ej ändras!
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }

        /// <summary>
        /// Returns string.Empty when no validation handler is registered; otherwise the joined
        /// messages of every handler, in registration order.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var result = string.Empty;
                // Walks the invocation list by hand so each handler's string is kept; invoking the
                // multicast delegate directly would return only the last handler's result.
                foreach (var del in (ValidationMethod.GetInvocationList().Cast<Func<RiaSession, BlockDiagramRegion, string>>()))
                {
                    // A newline is added only once result is non-empty, so leading empty messages
                    // leave no blank lines; for handlers returning "A", "" and "B" the result is
                    // "A", newline, newline, "B".
                    result += ((string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + del(RiaSession, this));
                }
                return result;
            }
            return string.Empty;
        }

        public static Func<RiaSession, BlockDiagramRegion, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Delegates are immutable, so each Add or Remove builds a new chain and this swaps the
            // stored reference in one atomic step.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, BlockDiagramRegion, string> validationMethod)
        {
            // Delegate.Combine with a null chain returns the new handler alone; adding the same
            // handler twice makes it run twice.
            ValidationMethod = (Func<RiaSession, BlockDiagramRegion, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, BlockDiagramRegion, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching occurrence and leaves the chain
            // unchanged if the handler is not in it.
            ValidationMethod = (Func<RiaSession, BlockDiagramRegion, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Passes the changed property's name on to every registered update handler.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, BlockDiagramRegion, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(
            Action<RiaSession, BlockDiagramRegion, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, BlockDiagramRegion, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(
            Action<RiaSession, BlockDiagramRegion, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, BlockDiagramRegion, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs the save handlers with the session and this wrapper; nothing happens when none are
        /// registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, BlockDiagramRegion> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(
            Action<RiaSession, BlockDiagramRegion> savedMethod)
        {
            SavedMethod = (Action<RiaSession, BlockDiagramRegion>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(
            Action<RiaSession, BlockDiagramRegion> savedMethod)
        {
            SavedMethod = (Action<RiaSession, BlockDiagramRegion>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, BlockDiagramRegion> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(
            Action<RiaSession, BlockDiagramRegion> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, BlockDiagramRegion>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(
            Action<RiaSession, BlockDiagramRegion> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, BlockDiagramRegion>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Unlike the other hooks, this setter and its Add/Remove pair are declared ahead of the
        /// override that invokes the chain.
        /// </summary>
        public static Action<RiaSession, BlockDiagramRegion> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(
            Action<RiaSession, BlockDiagramRegion> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockDiagramRegion>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(
            Action<RiaSession, BlockDiagramRegion> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockDiagramRegion>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        #region Denna del är auto-genererad av BriefCase

        /// <summary>
        /// Reads and writes go straight to the wrapped entity; the wrapper keeps no copy of the
        /// name.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
            set
            {
                Instance.Name = value;
            }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// Read-only view; changes go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties, which delegate to the entity.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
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

        #region Hand-written code

        /// <summary>
        /// Creates a fresh entity and tags it with this wrapper's full type name, the tag that lane
        /// and diagram lookups compare against.
        /// </summary>
        public BlockDiagramRegion(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            RiaSession = session;
            Instance = new IAbstractDiagramRegion();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramRegion";
        }

        /// <summary>
        /// Wraps an existing entity; its SubtypeName is left unchanged.
        /// </summary>
        public BlockDiagramRegion(RiaSession session, IAbstractDiagramRegion instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            // The entity is unproxied through EntityService before being stored, so later calls
            // work on what that call returns rather than on the argument.
            Instance = EntityService.UnproxyEntity<IAbstractDiagramRegion>(session, instance);
        }

		/// <summary>
		/// Lanes i detta diagram.
		/// </summary>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane")]
		public virtual IList<BlockDiagramLane> BlockDiagramLanes
		{
			// Builds a new list and new lane wrappers on every read, so adding to or removing from
			// the returned list does not change the diagram's child elements.
			get
			{
                var lanes = new List<BlockDiagramLane>();

                if (Instance == null)
					return lanes;

				// Only child elements that are IAbstractDiagramLane and whose SubtypeName equals
				// the lane wrapper's type name exactly are included; other children are skipped.
				foreach (var lane in Instance.ChildDiagramElements.OfType<IAbstractDiagramLane>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane"))
                {
					lanes.Add(new BlockDiagramLane(RiaSession, lane));
                }

                return lanes;
			}
		}

        /// <summary>
        /// Diagram
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
        public virtual BlockDiagram BlockDiagram
        {
            // Returns a new BlockDiagram wrapper around the parent, or null when there is no
            // entity, no IAbstractDiagram parent, or a parent with a different SubtypeName.
            get
            {
                // Property Owner is inherited.
                if (Instance == null)
                    return null;

                var parent = Instance.GetParentAs<IAbstractDiagram>();
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                {
                    return new BlockDiagram(RiaSession, parent);
                }
                return null;
            }

            // Writes the owning diagram by setting the entity's Parent to the diagram's wrapped
            // entity.
            set
            {
                // Owner är inherited och property manipuleras därför mha av Parent.
                if (Instance == null)
                {
                    return;
                }

                // Assigning null detaches the region from any parent, whatever its subtype.
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                {
                    // Parent is assigned only when it differs from the new diagram's entity by
                    // Equals, so setting the same diagram again leaves the entity untouched.
                    Instance.Parent = value.Instance;
                }
            }
        }

        #endregion
        /// <summary>
        /// Runs the same update handler chain as EntityUpdated, using a single null-conditional
        /// read of the chain.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
