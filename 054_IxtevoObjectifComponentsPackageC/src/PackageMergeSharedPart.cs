/*
 * Wraps one IAbstractSharedEdgePart entity for a RiaSession and exposes its fields and its related
 * parts and links as typed wrappers. Related entities are matched only when their SubtypeName
 * equals the full wrapper type name, and the match is made on every read. Lifecycle notifications
 * (validate, updated, deleted, saved, lifecycle-updated) go to static multicast delegates. These
 * are registered through the Add/Remove methods and shared by every instance in every session. The
 * session is passed to each handler so it can tell callers apart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
	[DomainEntityWrapperAttribute(typeof(IAbstractSharedEdgePart))]
	public class PackageMergeSharedPart : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Wraps an existing entity; the stored Instance is whatever EntityService.UnproxyEntity
		/// returns for it, not necessarily the object passed in.
		/// </summary>
		public PackageMergeSharedPart(RiaSession session, IAbstractSharedEdgePart instance)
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
			Instance = EntityService.UnproxyEntity<IAbstractSharedEdgePart>(session, instance);
		}

		/// <summary>
		/// Creates a fresh entity and stamps its SubtypeName with this wrapper's full type name.
		/// The navigation getters of other wrappers compare against that exact string, so a part
		/// created here is only found there if the two strings match character for character.
		/// </summary>
		public PackageMergeSharedPart(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			Instance = new IAbstractSharedEdgePart();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart";
		}

		protected RiaSession RiaSession { get; private set; }

		public IAbstractSharedEdgePart Instance { get; private set; }

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			get
			{
				return Instance.IsEntityTransient;
			}
		}

		public override bool IsEntityPersistent
		{
			get
			{
				return Instance.IsEntityPersistent;
			}
		}

		public override bool IsEntityDeleted
		{
			get
			{
				return Instance.IsEntityDeleted;
			}
		}

		[DomainElementInstanceProperty()]
		public long Id
		{
			// Reports 0 instead of throwing when there is no Instance.
			get { return Instance != null ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty()]
		public long Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}

		[Subsets(typeof(IAbstractSharedEdgePart), "UniqueParts", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart")]
		public virtual IList<PackageMergeUniquePart> UniqueMergeParts
		{
			get
			{
				// Builds a new list on every read, so adding to or removing from the result does
				// not change the entity's UniqueParts. For example, with three unique parts of
				// which one has another SubtypeName, the result holds two wrappers.
				var res = new List<PackageMergeUniquePart>();
				if (Instance == null)
				{
					return res;
				}
				foreach (var value in Instance.UniqueParts.OfType<IAbstractUniqueEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart"))
				{
					// Each read creates new wrapper objects over the same entities.
					res.Add(new PackageMergeUniquePart(RiaSession, value));
				}
				return res;
			}
		}

		[Subsets(typeof(IAbstractSharedEdgePart), "FollowingSharedParts", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart")]
		public virtual IList<PackageMergeSharedPart> FollowingMergeSharedParts
		{
			get
			{
				var res = new List<PackageMergeSharedPart>();
				if (Instance == null)
				{
					return res;
				}
				// Same filtering as UniqueMergeParts: only following parts stamped as this wrapper
				// type are returned, each in a newly created wrapper, and the returned list is
				// detached from the entity.
				foreach (var value in Instance.FollowingSharedParts.OfType<IAbstractSharedEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart"))
				{
					res.Add(new PackageMergeSharedPart(RiaSession, value));
				}
				return res;
			}
		}

		[Subsets(typeof(IAbstractSharedEdgePart), "MultiEdge", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink")]
		public virtual PackageMergeLink PackageMergeLink
		{
			get
			{
				// Returns null both when there is no Instance and when MultiEdge is unset.
				var referenceEntity = Instance?.MultiEdge;
				if (referenceEntity == null)
				{
					return null;
				}
				var refRes = referenceEntity;
				if (refRes == null)
				{
					refRes = EntityService.QueryEntity<IAbstractDiagramEdge>(RiaSession, referenceEntity.Id);
				}
				// A MultiEdge of another subtype also yields null, even though the entity property
				// itself is set.
				if (refRes != null && refRes.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink")
				{
					return new PackageMergeLink(RiaSession, refRes);
				}
				return null;
			}
			set
			{
				// Assignments are silently ignored when there is no Instance.
				if (Instance == null)
				{
					return;
				}
				if (value == null)
				{
					Instance.MultiEdge = null;
					return;
				}
				// Writes only when the target differs by Equals, so assigning the link already
				// held leaves the entity property untouched; null always clears it.
				if (Instance.MultiEdge == null || !Instance.MultiEdge.Equals(value.Instance))
				{
					Instance.MultiEdge = value.Instance;
				}
			}
		}

		[Subsets(typeof(IAbstractUniqueEdgePart), "PreviousSharedPart", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart")]
		public virtual PackageMergeSharedPart PreviousMergeSharedPart
		{
			get
			{
				// Resolves the previous shared part the same way as PackageMergeLink: null when
				// unset or when its SubtypeName is not this wrapper's type.
				var referenceEntity = Instance?.PreviousSharedPart;
				if (referenceEntity == null)
				{
					return null;
				}
				var refRes = referenceEntity;
				if (refRes == null)
				{
					refRes = EntityService.QueryEntity<IAbstractSharedEdgePart>(RiaSession, referenceEntity.Id);
				}
				if (refRes != null && refRes.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart")
				{
					return new PackageMergeSharedPart(RiaSession, refRes);
				}
				return null;
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				if (value == null)
				{
					Instance.PreviousSharedPart = null;
					return;
				}
				// As with PackageMergeLink, the entity is written only when the new part differs
				// from the current one by Equals.
				if (Instance.PreviousSharedPart == null || !Instance.PreviousSharedPart.Equals(value.Instance))
				{
					Instance.PreviousSharedPart = value.Instance;
				}
			}
		}

		[DomainElementInstanceProperty()]
		public string Name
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
			// Read-only view; changes go through AddItemToAllProperties and
			// RemoveItemFromAllProperties, which forward to the entity.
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

		/// <summary>
		/// Runs every registered validator in registration order and joins the non-empty messages
		/// with Environment.NewLine. For example, validators returning "A", "" and "B" give "A",
		/// newline, "B". With no validators, or only empty results, it returns an empty string.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				var res = string.Empty;
				// GetInvocationList is needed because invoking a multicast Func directly would
				// return only the last handler's result.
				foreach (var perform in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PackageMergeSharedPart, string>>())
				{
					var message = perform(RiaSession, this);
					if (string.IsNullOrEmpty(message))
					{
						continue;
					}
					res += (string.IsNullOrEmpty(res) ? "" : Environment.NewLine) + message;
				}
				return res;
			}
			return string.Empty;
		}

		#region ValidationMethod_BO

		/// <summary>
		/// Static, so the handler chain is shared by all instances and sessions.
		/// </summary>
		private static Func<RiaSession, PackageMergeSharedPart, string> _validationMethod;

		public static Func<RiaSession, PackageMergeSharedPart, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The field is replaced with an atomic write; handler chains are immutable
				// delegates, so a reader holding the old chain is unaffected.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		#endregion

		/// <summary>
		/// Forwards the changed property name to every handler in the chain; an exception from one
		/// handler stops the ones after it.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		#region UpdatedMethod_BO

		private static Action<RiaSession, PackageMergeSharedPart, string> _updatedMethod;

		public static Action<RiaSession, PackageMergeSharedPart, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		#endregion

		/// <summary>
		/// Notifies every registered deleted-handler with this wrapper and its session.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		#region DeletedMethod_BO

		private static Action<RiaSession, PackageMergeSharedPart> _deletedMethod;

		public static Action<RiaSession, PackageMergeSharedPart> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		#endregion

		/// <summary>
		/// Delegate.Combine appends to the chain, so registering the same handler twice makes it
		/// run twice. Combine with a null chain yields just the new handler.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, PackageMergeSharedPart, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, PackageMergeSharedPart, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Delegate.Remove drops the last matching occurrence and leaves the chain unchanged if the
		/// handler is not present; removing the only handler leaves null.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, PackageMergeSharedPart, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, PackageMergeSharedPart, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, PackageMergeSharedPart, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PackageMergeSharedPart, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, PackageMergeSharedPart, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PackageMergeSharedPart, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Notifies every registered saved-handler; nothing happens when none are registered.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		#region SavedMethod_BO

		private static Action<RiaSession, PackageMergeSharedPart> _savedMethod;

		public static Action<RiaSession, PackageMergeSharedPart> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		#endregion

		public static void AddSavedMethod(Action<RiaSession, PackageMergeSharedPart> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PackageMergeSharedPart>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, PackageMergeSharedPart> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PackageMergeSharedPart>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, PackageMergeSharedPart> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PackageMergeSharedPart>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, PackageMergeSharedPart> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PackageMergeSharedPart>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#region EntityLifecycleUpdatedMethod_BO

		/// <summary>
		/// Separate chain from UpdatedMethod: these handlers receive no property name and run only
		/// from EntityLifecycleUpdated.
		/// </summary>
		private static Action<RiaSession, PackageMergeSharedPart> _entityLifecycleUpdatedMethod;

		public static Action<RiaSession, PackageMergeSharedPart> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PackageMergeSharedPart> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageMergeSharedPart>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PackageMergeSharedPart> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageMergeSharedPart>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Invokes the lifecycle chain with this wrapper and its session when at least one handler
		/// is registered.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		#endregion
		/// <summary>
		/// Invokes the same UpdatedMethod chain as EntityUpdated, so handlers registered with
		/// AddUpdatedMethod run through either entry point.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
