/*
 * Exposes one stored revision of a type as read-only data: its ids, scope and technical name. It
 * also lists the type parameters and the imports that refer to it at a given revision point. Both
 * collections are queried through RevisionQueryService with the inherited _session, filtered to
 * exclude Delete revisions, and returned as fresh read-only wrappers. The property forms use this
 * object's ContextRevisionPointId. The Get… methods take an explicit point and stamp that same
 * point onto each returned revision.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Revision class for entity <see cref="IType"/>
	/// </summary>
	[RevisionedEntityType(typeof(IType))]
	public class ITypeRevision : IElementRevision
	{
		#region Attribute field definitions
		/// <summary>
		/// No member of this class assigns these fields. They are exposed only through the
		/// getter-only properties below.
		/// </summary>
		private long _iTypeRevisionPointId;
		private long _iTypeId;
		private TypeScope _scope;
		private string _technicalName;
		#endregion

		#region Attribute properties
		public virtual long ITypeRevisionPointId
		{
			get
			{	
				return _iTypeRevisionPointId;
			}
		}
		public virtual long ITypeId
		{
			get
			{	
				return _iTypeId;
			}
		}
		public virtual TypeScope Scope
		{
			get
			{	
				return _scope;
			}
		}
		public virtual string TechnicalName
		{
			get
			{	
				return _technicalName;
			}
		}
		#endregion

		#region Role Readonly properties
		/// <summary>
		/// Queries revisions whose Owner role is this type's id (_iTypeId). Each read builds a new
		/// list, and no result is kept between reads.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<TypeParameterRevision> TypeParameters
		{
			get
			{
				var temporary = RevisionQueryService.GetOwnerMappingRelationshipRevisions<TypeParameterRevision>(_session, "TypeParameterRevision", "TypeParameterId", "TypeParameterRevisionPointId", "Owner", _iTypeId, ContextRevisionPointId);
				IList<TypeParameterRevision> temporaryList = new List<TypeParameterRevision>();
				// Skips revisions marked Delete. Each kept revision is stamped with this object's
				// context point, so later navigation from a type parameter stays at the same
				// revision point.
				foreach (TypeParameterRevision revision in temporary.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					revision.ContextRevisionPointId = ContextRevisionPointId;
					temporaryList.Add(revision);
				}

				return new ReadOnlyCollection<TypeParameterRevision>(temporaryList);
			}
		}
		/// <summary>
		/// Lists the imports whose ServerElement role refers to this type, minus those marked
		/// Delete. Each one is stamped with this object's context point.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Clients")]
		public virtual ReadOnlyCollection<ImportRevision> ExportedTypeImports
		{
			get
			{
				var temporary = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ImportRevision>(_session, "ImportRevision", "ImportId", "ImportRevisionPointId", "ServerElement", _iTypeId, ContextRevisionPointId);
				IList<ImportRevision> temporaryList = new List<ImportRevision>();
				foreach (ImportRevision revision in temporary.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					revision.ContextRevisionPointId = ContextRevisionPointId;
					temporaryList.Add(revision);
				}

				return new ReadOnlyCollection<ImportRevision>(temporaryList);
			}
		}
		#endregion
		
		#region Revision Aware Role Readonly methods
		/// <summary>
		/// Same filtering as TypeParameters, but both the query and the stamp on each revision use
		/// the supplied point. This object's ContextRevisionPointId is not changed.
		/// </summary>
		public virtual ReadOnlyCollection<TypeParameterRevision> GetTypeParameters(long contextRevisionPointId)
		{
			var temporary = RevisionQueryService.GetOwnerMappingRelationshipRevisions<TypeParameterRevision>(_session, "TypeParameterRevision", "TypeParameterId", "TypeParameterRevisionPointId", "Owner", _iTypeId, contextRevisionPointId);
			IList<TypeParameterRevision> temporaryList = new List<TypeParameterRevision>();
			foreach (TypeParameterRevision revision in temporary.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				revision.ContextRevisionPointId = contextRevisionPointId;
				temporaryList.Add(revision);
			}

			return new ReadOnlyCollection<TypeParameterRevision>(temporaryList);
		}
		/// <summary>
		/// Same as ExportedTypeImports, but evaluated and stamped at contextRevisionPointId. Each
		/// call returns a new read-only collection.
		/// </summary>
		public virtual ReadOnlyCollection<ImportRevision> GetExportedTypeImports(long contextRevisionPointId)
		{
			var temporary = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ImportRevision>(_session, "ImportRevision", "ImportId", "ImportRevisionPointId", "ServerElement", _iTypeId, contextRevisionPointId);
			IList<ImportRevision> temporaryList = new List<ImportRevision>();
			foreach (ImportRevision revision in temporary.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				revision.ContextRevisionPointId = contextRevisionPointId;
				temporaryList.Add(revision);
			}

			return new ReadOnlyCollection<ImportRevision>(temporaryList);
		}
		#endregion
	}
}
