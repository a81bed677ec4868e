/*
 * A read-only snapshot of a form as it stood at one revision point. Scalar settings are exposed
 * through getters, and related entities are resolved on demand through the NHibernate session.
 * Each relationship comes in two forms: a property that resolves at ContextRevisionPointId, and a
 * Get method that takes an explicit point. Both delegate to RevisionQueryService with the revision
 * entity name, the key column and the revision-point column. Collection navigations drop deletion
 * revisions and stamp the context point on each result, so navigating further from them stays at
 * the same point in history.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using System;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// The attribute ties this revision type to the Form entity whose history it records.
	/// </summary>
	[RevisionedEntityType(typeof(Form))]
	public class FormRevision : IElementRevision
	{
		/// <summary>
		/// Revision point at which this row was written, as opposed to ContextRevisionPointId,
		/// which is the point at which navigation is resolved.
		/// </summary>
		private long _formRevisionPointId;
		private long _formId;
		private string _formLayout;
		/// <summary>
		/// The related stereotype is held as a raw id, so its revision can be looked up at whatever
		/// revision point a caller chooses.
		/// </summary>
		protected long _contextStereoType;
		private bool _isDefault;
		private bool _editCommandIsTopLevelCommandInContextMenu;
		private bool _createCommandIsTopLevelCommandInContextMenu;
		private string _createCommandContextMenuGroupName;
		private string _editCommandContextMenuGroupName;
		private long _createCommandContextMenuWeight;
		private long _editCommandContextMenuWeight;
		private string _createCommandLocalizations;
		private string _editCommandLocalizations;
		private byte[] _createCommandIcon;
		private byte[] _editCommandIcon;
		private FormUsageKind _usageKind;
		/// <summary>
		/// Nullable because the relation may be empty; GetContextQueryInstanceId returns this value
		/// as is.
		/// </summary>
		protected long? _contextQueryInstance;
		private FormExecutionKind _formExecutionKind;

		public virtual long FormRevisionPointId
		{
			get { return _formRevisionPointId; }
		}

		public virtual long FormId
		{
			get { return _formId; }
		}

		/// <summary>
		/// Marks the layout text as XML for consumers that read the attribute.
		/// </summary>
		[LargeTextFormat("XML")]
		public virtual string FormLayout
		{
			get { return _formLayout; }
		}

		/// <summary>
		/// Resolves at this object's own ContextRevisionPointId, so the result follows any later
		/// change to that point.
		/// </summary>
		public virtual IStereoTypeRevision ContextStereoType
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision",
				                                                                              "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Looks up the stereotype keyed by _stereoType with a hand-built HQL query instead of
		/// going through RevisionQueryService.
		/// </summary>
		public virtual IStereoTypeRevision GetStereoType(long contextRevisionPointId)
		{
			// The subquery picks, per stereotype id, the highest revision point at or below the
			// requested one. With revisions at points 3, 7 and 12 and a request of 10, it yields
			// 7.
			string query = "from IStereoTypeRevision as rev " + Environment.NewLine;
			query += "where rev.IStereoTypeId = :keyAttribute and" + Environment.NewLine;
			query += "      rev.IStereoTypeRevisionPointId in (" + Environment.NewLine;
			query += "   select MAX(sub.IStereoTypeRevisionPointId)" + Environment.NewLine;
			query += "   from IStereoTypeRevision as sub" + Environment.NewLine;
			query += "   where sub.IStereoTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
			query += "         sub.IStereoTypeId = rev.IStereoTypeId" + Environment.NewLine;
			query += "   group by sub.IStereoTypeId)";

			IList<IStereoTypeRevision> revisions = _session.CreateQuery(query)
			                                               .SetParameter<long>("keyAttribute", _stereoType)
			                                               .SetParameter<long>("revisionAttribute", contextRevisionPointId)
			                                               .List<IStereoTypeRevision>();
			// No revision at or before the requested point means the stereotype did not exist yet.
			// A request of 2 against points 3, 7 and 12 ends here with null.
			if (revisions.Count == 0)
			{
				return null;
			}

			// The subquery yields one point per key, so the first element is the single expected
			// match.
			IStereoTypeRevision revision = revisions[0];
			// If the newest revision at that point is a deletion, the stereotype counts as gone.
			// Older non-deleted revisions, such as point 3, are not used as a fallback.
			if (revision.RevisionKind == EntityRevisionKind.Delete)
			{
				return null;
			}

			// Stamps the requested point on the result so that navigation from the returned
			// stereotype resolves at the same point in history.
			revision.ContextRevisionPointId = contextRevisionPointId;
			return revision;
		}

		/// <summary>
		/// Annotated as a subset of the OwnedElements member of IElementRevision.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<FormReferenceRevision> ChildFormReferences
		{
			get
			{
				// The "Owner" column selects references owned by this form; FormReferences queries
				// the "ClientElement" column instead.
				IList<FormReferenceRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FormReferenceRevision>(_session, "FormReferenceRevision",
				                                                                                                                       "FormReferenceId", "FormReferenceRevisionPointId", "Owner", _formId, ContextRevisionPointId);
				List<FormReferenceRevision> result = new List<FormReferenceRevision>();
				// Deletion revisions are dropped, so a reference removed by the context point is
				// not listed. Each kept revision is given this form's context point.
				foreach (FormReferenceRevision revision in revisions.Where(r => r.RevisionKind != EntityRevisionKind.Delete))
				{
					revision.ContextRevisionPointId = ContextRevisionPointId;
					result.Add(revision);
				}
				// A new list is built on every read, and an empty query result yields an empty
				// collection rather than null.
				return new ReadOnlyCollection<FormReferenceRevision>(result);
			}
		}

		/// <summary>
		/// Same query as ChildFormReferences, but at the caller's point, which is also stamped on
		/// each returned revision.
		/// </summary>
		public virtual ReadOnlyCollection<FormReferenceRevision> GetChildFormReferences(long contextRevisionPointId)
		{
			IList<FormReferenceRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FormReferenceRevision>(_session, "FormReferenceRevision",
			                                                                                                                       "FormReferenceId", "FormReferenceRevisionPointId", "Owner", _formId, contextRevisionPointId);
			List<FormReferenceRevision> result = new List<FormReferenceRevision>();
			foreach (FormReferenceRevision revision in revisions.Where(r => r.RevisionKind != EntityRevisionKind.Delete))
			{
				revision.ContextRevisionPointId = contextRevisionPointId;
				result.Add(revision);
			}
			return new ReadOnlyCollection<FormReferenceRevision>(result);
		}

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision Package
		{
			get
			{
				// Uses the inverse-mapping lookup on _owner to find the package that owns this
				// form at the context point.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId",
				                                                                                    "IPackageRevisionPointId", _owner, ContextRevisionPointId);
			}
		}

		public virtual IPackageRevision GetPackage(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId",
			                                                                                    "IPackageRevisionPointId", _owner, contextRevisionPointId);
		}

		/// <summary>
		/// Lists references in which this form is the "ClientElement"; annotated as a subset of
		/// Servers.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Servers")]
		public virtual ReadOnlyCollection<FormReferenceRevision> FormReferences
		{
			get
			{
				IList<FormReferenceRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FormReferenceRevision>(_session, "FormReferenceRevision",
				                                                                                                                       "FormReferenceId", "FormReferenceRevisionPointId", "ClientElement", _formId, ContextRevisionPointId);
				List<FormReferenceRevision> result = new List<FormReferenceRevision>();
				foreach (FormReferenceRevision revision in revisions.Where(r => r.RevisionKind != EntityRevisionKind.Delete))
				{
					revision.ContextRevisionPointId = ContextRevisionPointId;
					result.Add(revision);
				}
				return new ReadOnlyCollection<FormReferenceRevision>(result);
			}
		}

		public virtual ReadOnlyCollection<FormReferenceRevision> GetFormReferences(long contextRevisionPointId)
		{
			IList<FormReferenceRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FormReferenceRevision>(_session, "FormReferenceRevision",
			                                                                                                                       "FormReferenceId", "FormReferenceRevisionPointId", "ClientElement", _formId, contextRevisionPointId);
			List<FormReferenceRevision> result = new List<FormReferenceRevision>();
			foreach (FormReferenceRevision revision in revisions.Where(r => r.RevisionKind != EntityRevisionKind.Delete))
			{
				revision.ContextRevisionPointId = contextRevisionPointId;
				result.Add(revision);
			}
			return new ReadOnlyCollection<FormReferenceRevision>(result);
		}

		/// <summary>
		/// Counterpart of ContextStereoType that takes the point from the caller and leaves this
		/// object's ContextRevisionPointId untouched.
		/// </summary>
		public virtual IStereoTypeRevision GetContextStereoType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision",
			                                                                              "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, contextRevisionPointId);
		}

		/// <summary>
		/// These settings have getters only, so callers cannot change a revision's recorded values
		/// through the properties.
		/// </summary>
		public virtual bool IsDefault
		{
			get { return _isDefault; }
		}

		public virtual bool EditCommandIsTopLevelCommandInContextMenu
		{
			get { return _editCommandIsTopLevelCommandInContextMenu; }
		}

		public virtual bool CreateCommandIsTopLevelCommandInContextMenu
		{
			get { return _createCommandIsTopLevelCommandInContextMenu; }
		}

		public virtual string CreateCommandContextMenuGroupName
		{
			get { return _createCommandContextMenuGroupName; }
		}

		public virtual string EditCommandContextMenuGroupName
		{
			get { return _editCommandContextMenuGroupName; }
		}

		public virtual long CreateCommandContextMenuWeight
		{
			get { return _createCommandContextMenuWeight; }
		}

		public virtual long EditCommandContextMenuWeight
		{
			get { return _editCommandContextMenuWeight; }
		}

		[LargeTextFormat("XML")]
		public virtual string CreateCommandLocalizations
		{
			get { return _createCommandLocalizations; }
		}

		[LargeTextFormat("XML")]
		public virtual string EditCommandLocalizations
		{
			get { return _editCommandLocalizations; }
		}

		/// <summary>
		/// The attribute marks the byte array's format as an icon for consumers that read it.
		/// </summary>
		[ByteArrayFormat("Icon")]
		public virtual byte[] CreateCommandIcon
		{
			get { return _createCommandIcon; }
		}

		[ByteArrayFormat("Icon")]
		public virtual byte[] EditCommandIcon
		{
			get { return _editCommandIcon; }
		}

		public virtual FormUsageKind UsageKind
		{
			get { return _usageKind; }
		}

		public virtual QueryInstanceRevision ContextQueryInstance
		{
			get
			{
				// Passes "IElementRevision" and "QueryInstanceRevision" as the two names, whereas
				// the stereotype lookups pass the same name twice.
				return RevisionQueryService.GetInverseRelationshipRevision<QueryInstanceRevision>(_session, "IElementRevision", "QueryInstanceRevision",
				                                                                                "QueryInstanceId", "QueryInstanceRevisionPointId", _contextQueryInstance, ContextRevisionPointId);
			}
		}

		public virtual QueryInstanceRevision GetContextQueryInstance(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<QueryInstanceRevision>(_session, "IElementRevision", "QueryInstanceRevision",
			                                                                                "QueryInstanceId", "QueryInstanceRevisionPointId", _contextQueryInstance, contextRevisionPointId);
		}

		/// <summary>
		/// The non-nullable field is widened to long?, so this never returns null, unlike
		/// GetContextQueryInstanceId.
		/// </summary>
		public virtual long? GetContextStereoTypeId()
		{
			return _contextStereoType;
		}

		public virtual long? GetContextQueryInstanceId()
		{
			return _contextQueryInstance;
		}

		/// <summary>
		/// The cache overloads resolve at ContextRevisionPointId and hand the given cache to
		/// RevisionQueryService for the lookup.
		/// </summary>
		public virtual IStereoTypeRevision GetContextStereoType(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision",
			                                                                              "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual QueryInstanceRevision GetContextQueryInstance(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<QueryInstanceRevision>(_session, "IElementRevision", "QueryInstanceRevision",
			                                                                                "QueryInstanceId", "QueryInstanceRevisionPointId", _contextQueryInstance, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual FormExecutionKind FormExecutionKind
		{
			get { return _formExecutionKind; }
		}
	}
}
