using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
	/// <summary>
	/// PackageNode
	/// A package can have diagrams, packages, types and classifier templates as members. It can import elements from other packages and merge elements from other packages.
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public class PackageNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Current <seealso cref="RiaSession"/> of this entity instance, <c>null</c> if instance is not bound to the session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Domain instance encapsulated by this wrapper.
		/// </summary>
		public IAbstractDiagramNode Instance { get; private set; }

		/// <summary>
		/// Glossary term: Id
		/// Unique identification number used to identify and retrieve an instance of a class from the overall context.
		/// </summary>
		[DomainElementInstanceProperty]
		public Int64 Id
		{
			// A wrapper without an instance reports 0 rather than throwing.
			get { return Instance == null ? default(long) : Instance.Id; }
		}

		/// <summary>
		/// Glossary term: Version
		/// Indicates which version of the instance it is. The value is changed by state changes and when the system is altering the instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public Int64 Version
		{
			// Like Id, this gives 0 when there is no instance.
			get { return Instance == null ? default(long) : Instance.Version; }
		}

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="session">Current Ria-session. Can't be <c>null</c>.</param>
		/// <param name="instance">Element instance to be encapsulated. Can't be <c>null</c>.</param>
		public PackageNode(RiaSession session, IAbstractDiagramNode instance)
		{
			if (session == null)
			{
				// Both arguments are checked before any field is set, so a failed construction
				// never leaves a half-initialised wrapper.
				throw new ArgumentNullException("session");
			}

			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			RiaSession = session;
			// The unproxied entity is stored, so Instance and GetInstance hand out that unwrapped
			// object rather than the argument as passed.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		public PackageNode(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			RiaSession = session;
			// A node made this way is a fresh entity that exists only in memory. The session is
			// kept, but nothing here attaches the entity to it.
			Instance = new IAbstractDiagramNode();
			// The link and diagram getters recognise wrapper kinds by comparing this exact string.
			// Changing it, or the namespace or class name, stops other code from finding this
			// node.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode";
		}

		/// <summary>
		/// Get the represented semantic element.
		/// </summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement")]
		public virtual IPackage Package
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				// This is null when nothing is set. The Subsets attribute ties this property to
				// the node's SemanticElement.
				var semanticElement = Instance.GetSemanticElementAs<IPackage>();

				return semanticElement;
			}
			set
			{
				if (Instance == null)
				{
					return;
				}

				// Null clears the semantic element instead of being ignored.
				if (value == null)
				{
					Instance.SemanticElement = null;
					return;
				}

				// The assignment is skipped when an equal element is already set, so setting the
				// same package again writes nothing.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
				{
					Instance.SemanticElement = value;
				}
			}
		}

		/// <summary>
		/// Parent diagram of this diagram element.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
		public virtual PackageDiagram PackageDiagram
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				var parent = Instance.GetParentAs<IAbstractDiagram>();

				// A parent of any other diagram subtype gives null rather than a wrapper of the
				// wrong kind.
				if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
				{
					// Each read builds a new PackageDiagram wrapper, so two reads give different
					// wrapper objects over the same parent.
					return new PackageDiagram(RiaSession, parent);
				}

				return null;
			}
			set
			{
				if (Instance == null)
				{
					return;
				}

				// Null detaches the node from its parent diagram.
				if (value == null)
				{
					Instance.Parent = null;
					return;
				}

				// Parent is compared with the wrapped entity, not with the wrapper, because
				// wrappers are created fresh on each read and do not stand for the same object.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}

		/// <summary>
		/// The import link's source node must be the importing package node and the target node be an minimum importable package.
		/// </summary>
		public virtual IList<PackageImportLink> OutgoingImportLinks
		{
			get
			{
				IList<PackageImportLink> result = new List<PackageImportLink>();
				// With no instance, every link getter returns an empty list, never null, so
				// callers can enumerate without checking.
				if (Instance == null)
				{
					return result;
				}

				// Only edges whose SubtypeName matches exactly are kept. The result is a new list
				// of new wrappers, so adding to it or removing from it does not change the model.
				result = Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink")
					.Select(dl => new PackageImportLink(RiaSession, dl)).ToList<PackageImportLink>();

				return result;
			}
		}

		/// <summary>
		/// The import link's source node must be the importing package node and the target node be an minimum importable package.
		/// </summary>
		public virtual IList<PackageImportLink> IncomingPackageImportLinks
		{
			get
			{
				IList<PackageImportLink> result = new List<PackageImportLink>();
				if (Instance == null)
				{
					return result;
				}

				// The same filter is applied as for the outgoing import links, but on the edges
				// that end at this node.
				result = Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink")
					.Select(dl => new PackageImportLink(RiaSession, dl)).ToList<PackageImportLink>();

				return result;
			}
		}

		/// <summary>
		/// This method gets the wrapped object instance.
		/// </summary>
		/// <returns>The wrapped object instance.</returns>
		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			// Unlike the link getters, the lifecycle flags and the Name, StereoType and property
			// members read Instance without a null check.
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

		public virtual IList<PackageImportLink> JoinedImportLinks
		{
			get
			{
				IList<PackageImportLink> result = new List<PackageImportLink>();
				if (Instance == null)
				{
					return result;
				}

				// OfType drops joined edges that are not diagram edges before the subtype filter
				// is applied, so other kinds of edge never cause a cast error.
				result = Instance.JoinedEdges.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink")
					.Select(dl => new PackageImportLink(RiaSession, dl)).ToList<PackageImportLink>();

				return result;
			}
		}

		public virtual IList<PackageImportUniquePart> ForkedImportLinks
		{
			get
			{
				IList<PackageImportUniquePart> result = new List<PackageImportUniquePart>();
				if (Instance == null)
				{
					return result;
				}

				// Forked edges are split into unique parts. Only parts whose subtype is an import
				// part are wrapped here.
				result = Instance.ForkedEdges.OfType<IAbstractUniqueEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportUniquePart")
					.Select(dl => new PackageImportUniquePart(RiaSession, dl)).ToList<PackageImportUniquePart>();

				return result;
			}
		}

		/// <summary>
		/// The merge link's source node must be the merging package node and the target node be the merged package node.
		/// </summary>
		public virtual IList<PackageMergeLink> OutgoingMergeLinks
		{
			get
			{
				IList<PackageMergeLink> result = new List<PackageMergeLink>();
				if (Instance == null)
				{
					return result;
				}

				result = Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink")
					.Select(dl => new PackageMergeLink(RiaSession, dl)).ToList<PackageMergeLink>();

				return result;
			}
		}

		/// <summary>
		/// The merge link's source node must be the merging package node and the target node be the merged package node.
		/// </summary>
		public virtual IList<PackageMergeLink> IncomingMergeLinks
		{
			get
			{
				IList<PackageMergeLink> result = new List<PackageMergeLink>();
				if (Instance == null)
				{
					return result;
				}

				result = Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink")
					.Select(dl => new PackageMergeLink(RiaSession, dl)).ToList<PackageMergeLink>();

				return result;
			}
		}

		public virtual IList<PackageMergeLink> JoinedMergeLinks
		{
			get
			{
				IList<PackageMergeLink> result = new List<PackageMergeLink>();
				if (Instance == null)
				{
					return result;
				}

				result = Instance.JoinedEdges.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink")
					.Select(dl => new PackageMergeLink(RiaSession, dl)).ToList<PackageMergeLink>();

				return result;
			}
		}

		public virtual IList<PackageMergeUniquePart> ForkedMergePart
		{
			get
			{
				IList<PackageMergeUniquePart> result = new List<PackageMergeUniquePart>();
				if (Instance == null)
				{
					return result;
				}

				// This works like ForkedImportLinks, but keeps only the merge unique parts.
				result = Instance.ForkedEdges.OfType<IAbstractUniqueEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart")
					.Select(dl => new PackageMergeUniquePart(RiaSession, dl)).ToList<PackageMergeUniquePart>();

				return result;
			}
		}

		/// <summary>
		/// Incoming PackageContainmentLink connections
		/// </summary>
		public virtual IList<PackageContainmentLink> IncomingContainmentLinks
		{
			get
			{
				IList<PackageContainmentLink> result = new List<PackageContainmentLink>();
				if (Instance == null)
				{
					return result;
				}

				result = Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageContainmentLink")
					.Select(dl => new PackageContainmentLink(RiaSession, dl)).ToList<PackageContainmentLink>();

				return result;
			}
		}

		/// <summary>
		/// Outgoing PackageContainmentLink connections.
		/// </summary>
		public virtual IList<PackageContainmentLink> OutgoingContainmentLinks
		{
			get
			{
				IList<PackageContainmentLink> result = new List<PackageContainmentLink>();
				if (Instance == null)
				{
					return result;
				}

				result = Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageContainmentLink")
					.Select(dl => new PackageContainmentLink(RiaSession, dl)).ToList<PackageContainmentLink>();

				return result;
			}
		}

		/// <summary>
		/// Glossary term: Name
		/// Short text describing the element. Unique amongst instances of the same concept.
		/// </summary>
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

		/// <summary>
		/// Refers to a StereoType instance.
		/// Glossary term: StereoType
		/// A StereoType is a stereotype of an association, attribute or block.
		/// </summary>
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
		/// Contains all <seealso cref="Property">Properties</seealso>.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
		{
			// The collection is read-only. Changes go through AddItemToAllProperties and
			// RemoveItemFromAllProperties so that the entity keeps control of its own list.
			get { return Instance.AllProperties; }
		}
		/// <summary>
		/// Method for adding an item to the collection <see cref="Instance.AllProperties"/>. Contains all <seealso cref="Property">Properties</seealso>..
		/// </summary>
		/// <param name="item">Item to be added.</param>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
		/// <summary>
		/// Method for removing an item from the collection <see cref="Instance.AllProperties"/>. Contains all <seealso cref="Property">Properties</seealso>..
		/// </summary>
		/// <param name="item">Item to be removed.</param>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Core method for validation. New validation methods should be added using the public static method AddValidationMethod instead of directly manipulating the list through this method.
		/// </summary>
		/// <returns>Contents of all validation methods invoked.</returns>
		public override string Validate()
		{
			// With no validator registered, the result is string.Empty. Callers can therefore
			// treat an empty string as meaning "no messages".
			if (ValidationMethod != null)
			{
				string retval = string.Empty;
				// GetInvocationList returns the validators in the order they were registered, and
				// every one of them is called even when an earlier one returned text.
				foreach (Func<RiaSession, PackageNode, string> item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PackageNode, string>>())
				{
					// The messages are joined with a line break between them.
					retval = retval + (string.IsNullOrEmpty(retval) ? "" : Environment.NewLine) + item(RiaSession, this);
				}
				return retval;
			}
			return string.Empty;
		}

		#region Validation method event: ValidationMethod

		/// <summary>
		/// Contains all validation methods. Private instance relies on underlying immutability of delegates.
		/// </summary>
		public static Func<RiaSession, PackageNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Delegates are immutable, so a reader holding the previous reference still sees a
			// complete list. The Exchange only replaces that reference with the new combined list
			// as a single swap.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		static Func<RiaSession, PackageNode, string> _validationMethod;

		#endregion

		/// <summary>
		/// Method that should be invoked when any of the instance's properties has been changed.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		public override void EntityUpdated(string propertyName)
		{
			// Hooks are static, so every PackageNode in every session shares them. The session is
			// passed in so that a handler can tell which one is calling.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		#region Entity updated method event: UpdatedMethod

		/// <summary>
		/// Contains all updated methods. Private instance relies on underlying immutability of delegates.
		/// </summary>
		public static Action<RiaSession, PackageNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		static Action<RiaSession, PackageNode, string> _updatedMethod;

		#endregion

		/// <summary>
		/// Method that should be invoked when the entity has been deleted.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		#region Entity remove method event: DeletedMethod

		/// <summary>
		/// Contains all DeletedMethods. Private instance relies on underlying immutability of delegates.
		/// </summary>
		public static Action<RiaSession, PackageNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		static Action<RiaSession, PackageNode> _deletedMethod;

		#endregion

		#region Entity validation methods

		/// <summary>
		/// Adds new validation method.
		/// </summary>
		/// <param name="validationMethod"><see cref="Func`3">Function</see> that validates this wrapper item.</param>
		public static void AddValidationMethod(Func<RiaSession, PackageNode, string> validationMethod)
		{
			// Delegate.Combine treats a null list as empty, so the first registration simply
			// becomes the list. Registering the same method twice makes it run twice per
			// validation.
			ValidationMethod = (Func<RiaSession, PackageNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes old validation method.
		/// </summary>
		/// <param name="validationMethod"><see cref="Func`3">Function</see> that validates this wrapper item.</param>
		public static void RemoveValidationMethod(Func<RiaSession, PackageNode, string> validationMethod)
		{
			// Delegate.Remove drops the last matching registration only. Removing a method that
			// was never added leaves the list unchanged, and removing the last one sets the list
			// back to null.
			ValidationMethod = (Func<RiaSession, PackageNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Adds new entity updated method.
		/// </summary>
		/// <param name="updatedMethod"><see cref="Action`3">Action</see> that gets invoked when this instance is updated.</param>
		public static void AddUpdatedMethod(Action<RiaSession, PackageNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PackageNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes old entity updated method.
		/// </summary>
		/// <param name="updatedMethod"><see cref="Action`3">Action</see> that gets invoked when this instance is updated.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, PackageNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PackageNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Method that should be invoked when the entity has been saved.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		#region Entity saved method event: SavedMethod

		/// <summary>
		/// Contains all SavedMethods. Private instance relies on underlying immutability of delegates.
		/// </summary>
		public static Action<RiaSession, PackageNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		static Action<RiaSession, PackageNode> _savedMethod;

		#endregion

		/// <summary>
		/// Adds new entity saved method.
		/// </summary>
		/// <param name="savedMethod"><see cref="Action`2">Action</see> that gets invoked when this instance is saved.</param>
		public static void AddSavedMethod(Action<RiaSession, PackageNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PackageNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes old entity saved method.
		/// </summary>
		/// <param name="savedMethod"><see cref="Action`2">Action</see> that gets invoked when this instance is saved.</param>
		public static void RemoveSavedMethod(Action<RiaSession, PackageNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PackageNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Adds new entity deleted method.
		/// </summary>
		/// <param name="deletedMethod"><see cref="Action`2">Action</see> that gets invoked when this instance is deleted.</param>
		public static void AddDeletedMethod(Action<RiaSession, PackageNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PackageNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes old entity deleted method.
		/// </summary>
		/// <param name="deletedMethod"><see cref="Action`2">Action</see> that gets invoked when this instance is deleted.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, PackageNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PackageNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#region Entity lifecycle updated method event: EntityLifecycleUpdatedMethod

		/// <summary>
		/// Contains all EntityLifecycleUpdatedMethods. Private instance relies on underlying immutability of delegates.
		/// </summary>
		public static Action<RiaSession, PackageNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		static Action<RiaSession, PackageNode> _entityLifecycleUpdatedMethod;

		#endregion

		/// <summary>
		/// Adds new entity lifecycle updated method.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod"><see cref="Action`2">Action</see> that gets invoked when entity lifecycle is updated.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PackageNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes old entity lifecycle updated method.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod"><see cref="Action`2">Action</see> that gets invoked when entity lifecycle is updated.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PackageNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Method that should be invoked when entity lifecycle has been updated.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			// These hooks run synchronously on the caller's thread, so an exception from a handler
			// stops the handlers after it and reaches the caller.
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Invokes all updated methods of this entity.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This does the same as EntityUpdated: both call the same shared UpdatedMethod list
			// with the property name.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		#endregion
	}
}
