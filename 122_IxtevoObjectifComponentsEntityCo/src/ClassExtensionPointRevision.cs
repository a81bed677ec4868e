/*
 * Models one revision of a class extension point and reads its related revisions through
 * RevisionQueryService. Each relationship comes in three forms. A property uses
 * ContextRevisionPointId, a Get method takes an explicit revision point, and another Get overload
 * keeps ContextRevisionPointId but passes an entity revision cache. Owned relationships and
 * constraints are looked up by _classExtensionPointId. The owning class is looked up by _owner.
 * Every call queries through _session again, so nothing is held on the instance between calls.
 */
using NHibernate;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Classs that extend from this class extension point will receive the properties in this collection.
	/// </summary>
	[RevisionedEntityType(typeof (ClassExtensionPoint))]
	public class ClassExtensionPointRevision : IElementRevision 
	{
		/// <summary>
		/// Identifies the revision point this snapshot was recorded at; it has no setter in this
		/// class and is only read through ClassExtensionPointRevisionPointId.
		/// </summary>
		private long _classExtensionPointRevisionPointId;
		/// <summary>
		/// Entity id shared by all revisions of the same extension point; every relationship and
		/// constraint query below passes it as the owner key.
		/// </summary>
		private long _classExtensionPointId;
		private string _note;

		public virtual long ClassExtensionPointRevisionPointId
		{
			get
			{
				return _classExtensionPointRevisionPointId;
			}
		}

		public virtual long ClassExtensionPointId
		{
			get
			{
				return _classExtensionPointId;
			}
		}

		/// <summary>
		/// ClassExtensionPoint with which the ClassExtendsRelationship is associating
		/// </summary>
		public virtual ReadOnlyCollection<ClassExtendsRelationshipRevision> ClassExtendsRelationships
		{
			get
			{
				// Runs a new query on every read, so repeated access costs a round trip each time.
				// The string arguments name the revision type, id column, owner property
				// "ClassExtensionPoint" and revision point column that the query service matches
				// on, evaluated at ContextRevisionPointId.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ClassExtendsRelationshipRevision>(_session, "IElementRevision", "ClassExtendsRelationshipRevision", "ClassExtendsRelationshipId", "ClassExtensionPoint", "ClassExtendsRelationshipRevisionPointId", _classExtensionPointId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Constraints to be imposed on the class extension point
		/// </summary>
		public virtual ReadOnlyCollection<ClassExtensionPointConstraintRevision> Constraints
		{
			get
			{
				// Same lookup shape as ClassExtendsRelationships, except that the first type-name
				// argument is the constraint revision type itself instead of "IElementRevision".
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ClassExtensionPointConstraintRevision>(_session, "ClassExtensionPointConstraintRevision", "ClassExtensionPointConstraintRevision", "ClassExtensionPointConstraintId", "ClassExtensionPoint", "ClassExtensionPointConstraintRevisionPointId", _classExtensionPointId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Class which owns this instance.
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
		public virtual IClassRevision Class
		{
			get
			{
				// Resolves upward from _owner rather than from _classExtensionPointId, giving the
				// class revision that owns this element as of ContextRevisionPointId.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", this._owner, ContextRevisionPointId);
			}
		}


		/// <summary>
		/// ClassExtensionPoint with which the ClassExtendsRelationship is associating
		/// </summary>
		public virtual ReadOnlyCollection<ClassExtendsRelationshipRevision> GetClassExtendsRelationships (long contextRevisionPointId)
		{
			// Identical query to ClassExtendsRelationships but evaluated at the caller's revision
			// point, so a caller can view another point in time without changing
			// ContextRevisionPointId on this instance.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ClassExtendsRelationshipRevision>(_session, "IElementRevision", "ClassExtendsRelationshipRevision", "ClassExtendsRelationshipId", "ClassExtensionPoint", "ClassExtendsRelationshipRevisionPointId", _classExtensionPointId, contextRevisionPointId);
		}

		/// <summary>
		/// Constraints to be imposed on the class extension point
		/// </summary>
		public virtual ReadOnlyCollection<ClassExtensionPointConstraintRevision> GetConstraints (long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ClassExtensionPointConstraintRevision>(_session, "ClassExtensionPointConstraintRevision", "ClassExtensionPointConstraintRevision", "ClassExtensionPointConstraintId", "ClassExtensionPoint", "ClassExtensionPointConstraintRevisionPointId", _classExtensionPointId, contextRevisionPointId);
		}

		/// <summary>
		/// Class which owns this instance.
		/// </summary>
		public virtual IClassRevision GetClass (long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", this._owner, contextRevisionPointId);
		}
		/// <summary>
		/// Marks Note as large text stored in RTF format; the getter returns the stored string
		/// unchanged.
		/// </summary>
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
			get
			{
				return _note;
			}
		}


		/// <summary>
		/// ClassExtensionPoint with which the ClassExtendsRelationship is associating
		/// </summary>
		public virtual ReadOnlyCollection<ClassExtendsRelationshipRevision> GetClassExtendsRelationships (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			// Keeps ContextRevisionPointId as the point in time and hands entityRevisionCache to
			// the query service alongside the usual arguments.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ClassExtendsRelationshipRevision>(_session, "IElementRevision", "ClassExtendsRelationshipRevision", "ClassExtendsRelationshipId", "ClassExtensionPoint", "ClassExtendsRelationshipRevisionPointId", _classExtensionPointId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Constraints to be imposed on the class extension point
		/// </summary>
		public virtual ReadOnlyCollection<ClassExtensionPointConstraintRevision> GetConstraints (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			// Cache-aware counterpart of Constraints, evaluated at ContextRevisionPointId.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ClassExtensionPointConstraintRevision>(_session, "ClassExtensionPointConstraintRevision", "ClassExtensionPointConstraintRevision", "ClassExtensionPointConstraintId", "ClassExtensionPoint", "ClassExtensionPointConstraintRevisionPointId", _classExtensionPointId, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
