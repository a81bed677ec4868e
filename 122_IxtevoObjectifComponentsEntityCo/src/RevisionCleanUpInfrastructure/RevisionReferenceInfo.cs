/*
 * Plain settable data holder pairing a referencing entity's type, ids and revision kind with the
 * referenced entity's type and id, plus a callback.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUpInfrastructure
{
	/// <summary>
	/// Information about other <see cref="IRevision"/> instances referencing a versioned entity revision.
	/// </summary>
	[SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
	public class RevisionReferenceInfo
	{
		/// <summary>
		/// Describes the side that holds the reference; the Referenced properties below describe
		/// the entity it points to.
		/// </summary>
		public Type ReferencingEntityType { get; set; }

		public string WrapperFullTypeName { get; set; }

		public long ReferencingEntityOriginalId { get; set; }

		public long ReferencingEntityRevisionPointId { get; set; }

		public EntityRevisionKind ReferencingEntityRevisionKind { get; set; }

		public Type ReferencedEntityType { get; set; }		

		public long ReferencedEntityOriginalId { get; set; }

		/// <summary>
		/// Nothing here assigns it, so it stays null until the caller sets it.
		/// </summary>
		public Action MarkRevisionAsStubAction { get; set; }
	}
}
