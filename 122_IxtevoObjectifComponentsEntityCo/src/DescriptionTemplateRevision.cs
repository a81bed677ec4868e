/*
 * Holds one stored revision of a DescriptionTemplate: read-only copies of its fields, including
 * RTF template content, plus the stored id of a related stereotype. OnLoad keeps the NHibernate
 * session and sets ContextRevisionPointId to this revision's own point. The StereoType getters
 * pass that session, the stored id and a revision point to RevisionQueryService to fetch the
 * related revision. Save, update and delete are vetoed unless the session yields a RiaSession
 * whose Mode holds the matching Allow flag. Equality and hashing use Id alone.
 */
using System;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof(DescriptionTemplate))]
	public class DescriptionTemplateRevision : ILifecycle, IRevision
	{
		private  long _id;

		private  long _version;

		private  long _entityVersion;

		private  EntityRevisionKind _revisionKind;

		private  long _descriptionTemplateId;

		private  bool _deletedRevisionStub;

		private  Guid _cuid;

		private  Guid _uuid;

		private  string _templateContent;

		private  bool _stub;

		private  long _descriptionTemplateRevisionPointId;

		private  Guid _ouid;

		/// <summary>
		/// Stored stereotype id; it is not nullable, so GetStereoTypeId always returns a value,
		/// never null.
		/// </summary>
		protected long _stereoType;

		/// <summary>
		/// Stays null until OnLoad assigns it, and every StereoType lookup passes it on, so those
		/// lookups have no session on an instance that was never loaded.
		/// </summary>
		protected ISession _session = null;

		public override bool Equals(Object obj)
		{
			var other = obj as DescriptionTemplateRevision;
			if (other == null)
				return false;
			// Two instances that both still hold Id 0 compare equal, because nothing but Id is
			// checked.
			return Id == other.Id;
		}

		public static bool operator ==(DescriptionTemplateRevision item1, DescriptionTemplateRevision item2)
		{
			if ((object)item1 != null)
				return item1.Equals(item2);
			else
				return ((object)item2 == null);
		}

		public static bool operator !=(DescriptionTemplateRevision item1, DescriptionTemplateRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// The hash depends only on Id, matching Equals; for Id 7 it hashes the prefix text
			// followed by "|7".
			return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.DescriptionTemplateRevision|" + (Id).ToString()).GetHashCode();
		}

		void ILifecycle.OnLoad(ISession s, Object id)
		{
			if (_session != s)
				_session = s;
			// The default context is this revision's own point, so StereoType returns the
			// stereotype revision as of this template revision.
			ContextRevisionPointId = _descriptionTemplateRevisionPointId;
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession session;
			// A missing RiaSession or a Mode without AllowRevisionAdd makes NHibernate refuse the
			// save; update and delete below follow the same rule with their own flags.
			if (s.TryGetRiaSession(out session) && (session.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
				return LifecycleVeto.NoVeto;
			else
				return LifecycleVeto.Veto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			RiaSession session;
			if (s.TryGetRiaSession(out session) && (session.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
				return LifecycleVeto.NoVeto;
			else
				return LifecycleVeto.Veto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			RiaSession session;
			if (s.TryGetRiaSession(out session) && (session.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
				return LifecycleVeto.NoVeto;
			else
				return LifecycleVeto.Veto;
		}


		public virtual  long Id
		{
			get { return _id; }
		}

		public  DescriptionTemplateRevision()
		{
		}

		public virtual  long Version
		{
			get { return _version; }
		}

		public virtual  long EntityVersion
		{
			get { return _entityVersion; }
		}

		public virtual  EntityRevisionKind RevisionKind
		{
			get { return _revisionKind; }
		}

		public virtual  long DescriptionTemplateId
		{
			get { return _descriptionTemplateId; }
		}

		/// <summary>
		/// A caller can set this to read StereoType at another point; GetStereoType(long) takes the
		/// point per call and leaves this value as it is.
		/// </summary>
		public virtual  long ContextRevisionPointId { get; set; }

		public virtual long OriginalId { get { return DescriptionTemplateId; } }

		public virtual  bool DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}

		public virtual  Guid Uuid
		{
			get { return _uuid; }
		}

		public virtual  Guid Cuid
		{
			get { return _cuid; }
		}

		[LargeTextFormat("RTF")]
		public virtual  string TemplateContent
		{
			get { return _templateContent; }
		}

		public virtual  bool Stub
		{
			get { return _stub; }
		}

		public virtual  Guid Ouid
		{
			get { return _ouid; }
		}

		public virtual  long DescriptionTemplateRevisionPointId
		{
			get { return _descriptionTemplateRevisionPointId; }
		}

		/// <summary>
		/// Both RevisionPointId and DescriptionTemplateRevisionPointId return the same stored
		/// field.
		/// </summary>
		public virtual  long RevisionPointId
		{
			get { return DescriptionTemplateRevisionPointId; }
		}

		public virtual  IStereoTypeRevision StereoType
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId); }
		}

		public virtual IStereoTypeRevision GetStereoType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, contextRevisionPointId);
		}

		public virtual Nullable<long> GetStereoTypeId()
		{
			return _stereoType;
		}

		/// <summary>
		/// Same lookup as StereoType at ContextRevisionPointId, with the given cache passed on to
		/// RevisionQueryService.
		/// </summary>
		public virtual IStereoTypeRevision GetStereoType(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId, entityRevisionCache);
		}

	}

}
