/*
 * Represents one stored revision of a stereotype entity, loaded through NHibernate, and resolves
 * its related revisions as they stood at a chosen point in revision history. Scalar state sits
 * behind getter-only properties, mostly over fields that no member of the class writes.
 * ContextRevisionPointId sets that chosen point: OnLoad keeps the session and sets the point to
 * this revision's own point, and every relationship getter then queries through that session, with
 * inline HQL or with RevisionQueryService. Most relationships come in three forms: a property that
 * uses ContextRevisionPointId, a Get method that takes an explicit point, and a Get method that
 * also passes an IEntityRevisionCache. Save, update and delete are vetoed unless the session's Ria
 * session mode allows them, and equality and hashing rest only on Id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// RevisionedEntityType ties this revision class to IStereoType. Implementing NHibernate's
	/// ILifecycle lets the class pick up its session on load and rule on every save, update and
	/// delete of itself.
	/// </summary>
	[RevisionedEntityType(
		typeof(IStereoType)
	)]
	public class IStereoTypeRevision :
		ILifecycle,
		IRevision
	{
		/// <summary>
		/// Identity of this revision row and the only value Equals and GetHashCode look at. No
		/// member of this class assigns it.
		/// </summary>
		private Int64 _id;

		virtual public Int64 Id
		{
			get
			{
				return _id;
			}
		}

		#region Constructor

		/// <summary>
		/// An instance built here has no session until NHibernate calls OnLoad. Every relationship
		/// getter calls methods on _session or passes it on, so the inline HQL getters throw a
		/// NullReferenceException on a freshly constructed object.
		/// </summary>
		public IStereoTypeRevision()
		{
		}

		#endregion Constructor

		#region Revision

		/// <summary>
		/// Version, EntityVersion and RevisionKind are only read in this class. Nothing here
		/// compares the two version numbers with each other or with revision points.
		/// </summary>
		private Int64 _version;

		virtual public Int64 Version
		{
			get
			{
				return _version;
			}
		}

		private Int64 _entityVersion;

		virtual public Int64 EntityVersion
		{
			get
			{
				return _entityVersion;
			}
		}

		/// <summary>
		/// Each relationship query filters on this value of the related rows and drops any whose
		/// kind is EntityRevisionKind.Delete.
		/// </summary>
		private EntityRevisionKind _revisionKind;

		virtual public EntityRevisionKind RevisionKind
		{
			get
			{
				return _revisionKind;
			}
		}

		/// <summary>
		/// Id of the stereotype entity this revision belongs to, shared by all of its revisions. It
		/// is the keyAttribute of every inline HQL query and the key handed to
		/// RevisionQueryService, so relationships are looked up by entity and not by this one
		/// revision row.
		/// </summary>
		private Int64 _iStereoTypeId;

		virtual public Int64 IStereoTypeId
		{
			get
			{
				return _iStereoTypeId;
			}
		}

		/// <summary>
		/// Point in revision history at which relationships are resolved. OnLoad sets it to this
		/// revision's own point, the inline collection getters stamp it onto the children they
		/// return, and callers may change it. A new value changes what every parameterless
		/// relationship getter returns on its next call.
		/// </summary>
		virtual public Int64 ContextRevisionPointId { get; set; }

		/// <summary>
		/// Exposes IStereoTypeId under a general name, so code that works with any revision can
		/// read the entity id without knowing this type.
		/// </summary>
		virtual public Int64 OriginalId
		{
			get
			{
				return IStereoTypeId;
			}
		}

		/// <summary>
		/// Apart from ContextRevisionPointId, this is the only state with a public setter. No
		/// member of this class reads it.
		/// </summary>
		private Boolean _deletedRevisionStub;

		virtual public Boolean DeletedRevisionStub
		{
			get
			{
				return _deletedRevisionStub;
			}

			set
			{
				_deletedRevisionStub = value;
			}
		}

		#endregion Revision

		#region Specific IIdentifiable

		/// <summary>
		/// Uuid, Cuid and Name are getter-only, and no member of this class writes their fields.
		/// </summary>
		private Guid _uuid;

		virtual public Guid Uuid
		{
			get
			{
				return _uuid;
			}
		}

		private Guid _cuid;

		virtual public Guid Cuid
		{
			get
			{
				return _cuid;
			}
		}

		private String _name;

		virtual public String Name
		{
			get
			{
				return _name;
			}
		}

		#endregion Specific IIdentifiable

		#region Specific IElement

		/// <summary>
		/// Revision point at which this row was recorded. OnLoad copies it into
		/// ContextRevisionPointId. In the HQL below, the same property on other IStereoTypeRevision
		/// rows picks the newest one at or below a point.
		/// </summary>
		private Int64 _iStereoTypeRevisionPointId;

		virtual public Int64 IStereoTypeRevisionPointId
		{
			get
			{
				return _iStereoTypeRevisionPointId;
			}
		}

		private Guid _ouid;

		virtual public Guid Ouid
		{
			get
			{
				return _ouid;
			}
		}

		/// <summary>
		/// Getter-only, unlike DeletedRevisionStub, so code outside the class cannot change it
		/// through this property.
		/// </summary>
		private Boolean _stub;

		virtual public Boolean Stub
		{
			get
			{
				return _stub;
			}
		}

		private Int64 _buildIn;

		virtual public Int64 BuildIn
		{
			get
			{
				return _buildIn;
			}
		}

		/// <summary>
		/// Exposes IStereoTypeRevisionPointId under a general name, in the same way OriginalId does
		/// for the entity id.
		/// </summary>
		virtual public Int64 RevisionPointId
		{
			get
			{
				return IStereoTypeRevisionPointId;
			}
		}

		private Boolean _visible;

		virtual public Boolean Visible
		{
			get
			{
				return _visible;
			}
		}

		private String _inStepType;

		virtual public String InStepType
		{
			get
			{
				return _inStepType;
			}
		}

		private String _objectiFType;

		virtual public String ObjectiFType
		{
			get
			{
				return _objectiFType;
			}
		}

		private String _rationale;

		virtual public String Rationale
		{
			get
			{
				return _rationale;
			}
		}

		private Boolean _selectable;

		virtual public Boolean Selectable
		{
			get
			{
				return _selectable;
			}
		}

		#endregion Specific IElement


		#region helper

		/// <summary>
		/// Two revisions are equal exactly when their Id values match. No other field is compared,
		/// so two unsaved instances whose Id is still 0 compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			var item = obj as IStereoTypeRevision;

			// The cast to object makes this a plain reference null test instead of a call to the
			// overloaded == operator.
			if ((object)item == null)
			{
				return false;
			}

			return Id == item.Id;
		}

		/// <summary>
		/// Both null gives true, and a null left side with a non-null right side gives false.
		/// Otherwise Equals decides, so a non-null left side with a null right side also gives
		/// false.
		/// </summary>
		public static bool operator ==(IStereoTypeRevision item1, IStereoTypeRevision item2)
		{
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}

			return (object)item2 == null;
		}

		public static bool operator !=(IStereoTypeRevision item1, IStereoTypeRevision item2)
		{
			// Defined as the negation of == so the two operators cannot disagree.
			return !(item1 == item2);
		}

		/// <summary>
		/// Hashes a fixed prefix plus the decimal Id, so the hash depends only on Id, as Equals
		/// does. For Id 42 the hashed string is the prefix followed by "42".
		/// </summary>
		public override int GetHashCode()
		{
			string signatur = "Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.IStereoTypeRevision|";
			signatur = signatur + Id.ToString();

			return signatur.GetHashCode();
		}

		/// <summary>
		/// For each ProfileStereoTypeId, the first subquery takes the highest revision point at or
		/// below the context whose StereoType is this stereotype. The second requires no later
		/// revision of that id up to the context, whatever it references. Example: revisions at 10
		/// (this stereotype) and 20 (another), context 25: the max is 10, but point 20 counts as
		/// later, so the entry is left out. At context 15 the count is 0 and revision 10 is
		/// returned.
		/// </summary>
		protected internal virtual ReadOnlyCollection<ProfileStereoTypeRevision> ProfileStereoTypes
		{
			get
			{
				string hql = "from ProfileStereoTypeRevision as rev " + Environment.NewLine +
				             "where rev.ProfileStereoTypeRevisionPointId in" + Environment.NewLine +
				             "    (" + Environment.NewLine +
				             "       select MAX(sub.ProfileStereoTypeRevisionPointId)" + Environment.NewLine +
				             "       from ProfileStereoTypeRevision as sub" + Environment.NewLine +
				             "       where sub.StereoType = :keyAttribute and" + Environment.NewLine +
				             "             sub.ProfileStereoTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine +
				             "             sub.ProfileStereoTypeId = rev.ProfileStereoTypeId" + Environment.NewLine +
				             "       group by sub.ProfileStereoTypeId" + Environment.NewLine +
				             "    ) and" + Environment.NewLine +
				             "    (" + Environment.NewLine +
				             "       select count(*)" + Environment.NewLine +
				             "       from ProfileStereoTypeRevision as futureRev" + Environment.NewLine +
				             "       where futureRev.ProfileStereoTypeRevisionPointId > rev.ProfileStereoTypeRevisionPointId and" + Environment.NewLine +
				             "             futureRev.ProfileStereoTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine +
				             "             futureRev.ProfileStereoTypeId = rev.ProfileStereoTypeId" + Environment.NewLine +
				             "    ) = 0";

				// The Delete filter runs in memory after List, so an entity whose newest
				// qualifying revision is a delete is dropped entirely. Its older revision is not
				// returned in its place. The Where is deferred and runs during the foreach below.
				var profileStereoTypeRevisions = _session.CreateQuery(hql)
				                                         .SetParameter("keyAttribute", _iStereoTypeId)
				                                         .SetParameter("revisionAttribute", ContextRevisionPointId)
				                                         .List<ProfileStereoTypeRevision
				                                         >()
				                                         .Where(q => ((int)q.RevisionKind) !=
				                                                     (int)
				                                                     EntityRevisionKind.Delete);

				IList<ProfileStereoTypeRevision> resultItems = new List<ProfileStereoTypeRevision
				>();

				// Each child gets this object's context point before it is returned. Its own
				// relationship getters then resolve at the same point in history, not at its own
				// revision point.
				foreach (var item in profileStereoTypeRevisions)
				{
					item.ContextRevisionPointId = ContextRevisionPointId;
					resultItems.Add(item);
				}

				return new
					ReadOnlyCollection<ProfileStereoTypeRevision>(resultItems);
			}
		}

		/// <summary>
		/// Document templates whose ContextStereoType is this stereotype, taking the newest
		/// revision of each at or before the context revision point and leaving out deleted ones.
		/// </summary>
		public virtual ReadOnlyCollection<DocumentTemplateRevision> DocumentTemplates
		{
			get
			{
				// Unlike ProfileStereoTypes, this query has no count of later revisions. The
				// newest revision that still referenced this stereotype at or before the point is
				// returned even when a later revision of the same template, at or before the
				// point, references another stereotype.
				string hql = "from DocumentTemplateRevision as rev " + Environment.NewLine +
				             "where rev.DocumentTemplateRevisionPointId in (" + Environment.NewLine +
				             "   select MAX(sub.DocumentTemplateRevisionPointId)" + Environment.NewLine +
				             "   from DocumentTemplateRevision as sub" + Environment.NewLine +
				             "   where sub.ContextStereoType = :keyAttribute and" + Environment.NewLine +
				             "         sub.DocumentTemplateRevisionPointId <= :revisionAttribute and" + Environment.NewLine +
				             "         sub.DocumentTemplateId = rev.DocumentTemplateId" + Environment.NewLine +
				             "   group by sub.DocumentTemplateId)";

				// The returned revisions are not stamped with ContextRevisionPointId, unlike
				// ProfileStereoTypes, SubStereotypes and StereoTypeBehaviours, so they keep
				// whatever context point they already had.
				return new ReadOnlyCollection<DocumentTemplateRevision
				>(_session.CreateQuery(hql)
				          .SetParameter("keyAttribute", _iStereoTypeId)
				          .SetParameter("revisionAttribute", ContextRevisionPointId)
				          .List<DocumentTemplateRevision
				          >()
				          .Where(q => ((int)q.RevisionKind) !=
				                      (int)EntityRevisionKind.Delete)
				          .ToList());
			}
		}

		/// <summary>
		/// Hands the lookup to RevisionQueryService: revisions of IPropertyTypeRevision whose
		/// Parent is this stereotype id, at ContextRevisionPointId. Any delete filtering or point
		/// stamping happens inside that service, not here.
		/// </summary>
		public virtual ReadOnlyCollection<IPropertyTypeRevision> PropertyTypes
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IPropertyTypeRevision
				>(_session,
				  "IPropertyTypeRevision",
				  "IPropertyTypeRevision",
				  "IPropertyTypeId",
				  "Parent",
				  "IPropertyTypeRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same lookup shape as PropertyTypes, for StaticPropertyRevision rows whose Parent is this
		/// stereotype.
		/// </summary>
		public virtual ReadOnlyCollection<StaticPropertyRevision> StaticProperties
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StaticPropertyRevision
				>(_session,
				  "StaticPropertyRevision",
				  "StaticPropertyRevision",
				  "StaticPropertyId",
				  "Parent",
				  "StaticPropertyRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Uses the singular GetOwnerPersistenRelationshipRevision and returns one
		/// DescriptionTemplateRevision instead of a collection. Rows are matched by their
		/// StereoType property.
		/// </summary>
		public virtual DescriptionTemplateRevision DescriptionTemplate
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevision<DescriptionTemplateRevision
				>(_session,
				  "DescriptionTemplateRevision",
				  "DescriptionTemplateRevision",
				  "DescriptionTemplateId",
				  "StereoType",
				  "DescriptionTemplateRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}
		#endregion helper

		#region ILifecycle implementation

		/// <summary>
		/// No member of this class writes this field, and nothing here reads it except the getter.
		/// </summary>
		private string _hierarchicalSuperStereotypeId;

		public virtual string HierarchicalSuperStereotypeId
		{
			get { return _hierarchicalSuperStereotypeId; }
		}

		/// <summary>
		/// Session that loaded this revision, used by every relationship getter. In this class only
		/// OnLoad assigns it, so it stays null until NHibernate has loaded the object.
		/// </summary>
		protected ISession _session;


		/// <summary>
		/// NHibernate calls this after loading the row. The session must be stored before any
		/// relationship getter runs.
		/// </summary>
		void ILifecycle.OnLoad(ISession s, object id)
		{
			// Assigns only when the session differs, so a repeated call with the same session
			// leaves the field as it is.
			if(!ReferenceEquals(_session, s))
			{
				_session = s;
			}

			// Resets the context to this revision's own point on every load. Any value a caller
			// set earlier is overwritten.
			ContextRevisionPointId = _iStereoTypeRevisionPointId;
		}


		/// <summary>
		/// Allows insertion only when the NHibernate session maps to a Ria session whose Mode has
		/// the AllowRevisionAdd bit set. The mode is tested with a bitwise AND, so other bits do
		/// not matter: a mode holding only AllowRevisionUpdate still vetoes a save. A session with
		/// no Ria session also gives Veto.
		/// </summary>
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if(s.TryGetRiaSession(out var riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
			{
				return LifecycleVeto.NoVeto;
			}

			return LifecycleVeto.Veto;
		}

		/// <summary>
		/// Same rule as OnSave, checked against the AllowRevisionUpdate bit.
		/// </summary>
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if(s.TryGetRiaSession(out var riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
			{
				return LifecycleVeto.NoVeto;
			}

			return LifecycleVeto.Veto;
		}

		/// <summary>
		/// Same rule as OnSave, checked against the AllowRevisionDelete bit.
		/// </summary>
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if(s.TryGetRiaSession(out var riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
			{
				return LifecycleVeto.NoVeto;
			}

			return LifecycleVeto.Veto;
		}

		/// <summary>
		/// Stereotypes whose SuperStereotype is this one. The query has the same two-part shape as
		/// ProfileStereoTypes, so a child whose newest revision up to the context points to another
		/// super stereotype is left out. The results are stamped with ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<IStereoTypeRevision> SubStereotypes
		{
			get
			{
				// The HQL is identical to the one in GetSubStereotypes. Only the value bound to
				// revisionAttribute differs, so a change to one query needs the same change in the
				// other.
				string hql = "from IStereoTypeRevision as rev " + Environment.NewLine +
				             "where rev.IStereoTypeRevisionPointId in" + Environment.NewLine +
				             "    (" + Environment.NewLine +
				             "       select MAX(sub.IStereoTypeRevisionPointId)" + Environment.NewLine +
				             "       from IStereoTypeRevision as sub" + Environment.NewLine +
				             "       where sub.SuperStereotype = :keyAttribute and" + Environment.NewLine +
				             "             sub.IStereoTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine +
				             "             sub.IStereoTypeId = rev.IStereoTypeId" + Environment.NewLine +
				             "       group by sub.IStereoTypeId" + Environment.NewLine +
				             "    ) and" + Environment.NewLine +
				             "    (" + Environment.NewLine +
				             "       select count(*)" + Environment.NewLine +
				             "       from IStereoTypeRevision as futureRev" + Environment.NewLine +
				             "       where futureRev.IStereoTypeRevisionPointId > rev.IStereoTypeRevisionPointId and" + Environment.NewLine +
				             "             futureRev.IStereoTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine +
				             "             futureRev.IStereoTypeId = rev.IStereoTypeId" + Environment.NewLine +
				             "    ) = 0";

				// Deleted sub stereotypes are removed in memory, after the database has already
				// chosen the newest revision per IStereoTypeId.
				var iStereoTypeRevisions =
					_session.CreateQuery(hql)
					        .SetParameter("keyAttribute", _iStereoTypeId)
					        .SetParameter("revisionAttribute", ContextRevisionPointId)
					        .List<IStereoTypeRevision
					        >()
					        .Where(q => ((int)q.RevisionKind) !=
					                    (int)EntityRevisionKind.Delete);

				IList<IStereoTypeRevision
				> resultItems = new List<IStereoTypeRevision
				>();

				foreach (var item in iStereoTypeRevisions)
				{
					item.ContextRevisionPointId = ContextRevisionPointId;
					resultItems.Add(item);
				}

				return new
					ReadOnlyCollection<IStereoTypeRevision
					>(resultItems);
			}
		}

		/// <summary>
		/// Runs the SubStereotypes query at the caller's point instead of ContextRevisionPointId.
		/// This object's own context is left untouched.
		/// </summary>
		public virtual ReadOnlyCollection<IStereoTypeRevision
		> GetSubStereotypes(long contextRevisionPointId)
		{
			string hql = "from IStereoTypeRevision as rev " + Environment.NewLine +
			             "where rev.IStereoTypeRevisionPointId in" + Environment.NewLine +
			             "    (" + Environment.NewLine +
			             "       select MAX(sub.IStereoTypeRevisionPointId)" + Environment.NewLine +
			             "       from IStereoTypeRevision as sub" + Environment.NewLine +
			             "       where sub.SuperStereotype = :keyAttribute and" + Environment.NewLine +
			             "             sub.IStereoTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine +
			             "             sub.IStereoTypeId = rev.IStereoTypeId" + Environment.NewLine +
			             "       group by sub.IStereoTypeId" + Environment.NewLine +
			             "    ) and" + Environment.NewLine +
			             "    (" + Environment.NewLine +
			             "       select count(*)" + Environment.NewLine +
			             "       from IStereoTypeRevision as futureRev" + Environment.NewLine +
			             "       where futureRev.IStereoTypeRevisionPointId > rev.IStereoTypeRevisionPointId and" + Environment.NewLine +
			             "             futureRev.IStereoTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine +
			             "             futureRev.IStereoTypeId = rev.IStereoTypeId" + Environment.NewLine +
			             "    ) = 0";

			var
				iStereoTypeRevisions = _session.CreateQuery(hql)
				                               .SetParameter("keyAttribute", _iStereoTypeId)
				                               .SetParameter("revisionAttribute", contextRevisionPointId)
				                               .List<IStereoTypeRevision
				                               >()
				                               .Where(q => ((int)q.RevisionKind) !=
				                                           (int)EntityRevisionKind.Delete);

			IList<IStereoTypeRevision
			> resultItems = new List<IStereoTypeRevision
			>();

			foreach (var item in iStereoTypeRevisions)
			{
				// The children get the caller's point, not this object's context, so they stay
				// consistent with the point the list was queried at.
				item.ContextRevisionPointId = contextRevisionPointId;
				resultItems.Add(item);
			}

			return new ReadOnlyCollection<IStereoTypeRevision
			>(resultItems);
		}

		/// <summary>
		/// StereoTypeBehaviourRevision rows whose StereoType is this stereotype. The query has the
		/// same latest-revision and no-later-revision shape as ProfileStereoTypes, followed by the
		/// same in-memory Delete filter and context stamping.
		/// </summary>
		public virtual ReadOnlyCollection<StereoTypeBehaviourRevision> StereoTypeBehaviours
		{
			get
			{
				string hql = "from StereoTypeBehaviourRevision as rev " + Environment.NewLine +
				             "where rev.StereoTypeBehaviourRevisionPointId in" + Environment.NewLine +
				             "    (" + Environment.NewLine +
				             "       select MAX(sub.StereoTypeBehaviourRevisionPointId)" + Environment.NewLine +
				             "       from StereoTypeBehaviourRevision as sub" + Environment.NewLine +
				             "       where sub.StereoType = :keyAttribute and" + Environment.NewLine +
				             "             sub.StereoTypeBehaviourRevisionPointId <= :revisionAttribute and" + Environment.NewLine +
				             "             sub.StereoTypeBehaviourId = rev.StereoTypeBehaviourId" + Environment.NewLine +
				             "       group by sub.StereoTypeBehaviourId" + Environment.NewLine +
				             "    ) and" + Environment.NewLine +
				             "    (" + Environment.NewLine +
				             "       select count(*)" + Environment.NewLine +
				             "       from StereoTypeBehaviourRevision as futureRev" + Environment.NewLine +
				             "       where futureRev.StereoTypeBehaviourRevisionPointId > " +
				             "rev.StereoTypeBehaviourRevisionPointId and" + Environment.NewLine +
				             "             futureRev.StereoTypeBehaviourRevisionPointId <= :revisionAttribute and" + Environment.NewLine +
				             "             futureRev.StereoTypeBehaviourId = rev.StereoTypeBehaviourId" + Environment.NewLine +
				             "    ) = 0";

				var stereoTypeBehaviourRevisions = _session.CreateQuery(hql)
				                                           .SetParameter("keyAttribute", _iStereoTypeId)
				                                           .SetParameter("revisionAttribute", ContextRevisionPointId)
				                                           .List<StereoTypeBehaviourRevision
				                                           >()
				                                           .Where(q => ((int)q.RevisionKind) !=
				                                                       (int)EntityRevisionKind.Delete);

				IList<StereoTypeBehaviourRevision
				> resultItems = new List<StereoTypeBehaviourRevision
				>();

				foreach (var item in stereoTypeBehaviourRevisions)
				{
					item.ContextRevisionPointId = ContextRevisionPointId;
					resultItems.Add(item);
				}

				return new ReadOnlyCollection<StereoTypeBehaviourRevision
				>(resultItems);
			}
		}

		/// <summary>
		/// Same lookup as PropertyTypes, run at the given point instead of ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<IPropertyTypeRevision
		> GetPropertyTypes(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IPropertyTypeRevision
			>(_session,
			  "IPropertyTypeRevision",
			  "IPropertyTypeRevision",
			  "IPropertyTypeId",
			  "Parent",
			  "IPropertyTypeRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		/// <summary>
		/// Id of the referenced super stereotype entity, or null. No member of this class writes
		/// it. GetSuperStereotypeId returns it without any query.
		/// </summary>
		protected Int64? _superStereotype;

		/// <summary>
		/// Resolves the _superStereotype id through
		/// RevisionQueryService.GetInverseRelationshipRevision at ContextRevisionPointId, so each
		/// call queries again.
		/// </summary>
		public virtual IStereoTypeRevision SuperStereotype
		{
			get
			{
				return
					RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
					                                         "IStereoTypeRevision",
					                                         "IStereoTypeRevision",
					                                         "IStereoTypeId",
					                                         "IStereoTypeRevisionPointId",
					                                         _superStereotype,
					                                         ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same lookup as StaticProperties, run at the caller's point.
		/// </summary>
		public virtual ReadOnlyCollection<StaticPropertyRevision
		> GetStaticProperties(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				StaticPropertyRevision
			>(_session,
			  "StaticPropertyRevision",
			  "StaticPropertyRevision",
			  "StaticPropertyId",
			  "Parent",
			  "StaticPropertyRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		/// <summary>
		/// Same lookup as DescriptionTemplate, run at the caller's point.
		/// </summary>
		public virtual DescriptionTemplateRevision GetDescriptionTemplate(long contextRevisionPointId)
		{
			return
				RevisionQueryService.GetOwnerPersistenRelationshipRevision<DescriptionTemplateRevision
				>(_session,
				  "DescriptionTemplateRevision",
				  "DescriptionTemplateRevision",
				  "DescriptionTemplateId",
				  "StereoType",
				  "DescriptionTemplateRevisionPointId",
				  _iStereoTypeId,
				  contextRevisionPointId);
		}

		/// <summary>
		/// Getter-only, and no member of this class writes the field.
		/// </summary>
		private StereoTypeContextKind _contextKind;

		virtual public StereoTypeContextKind ContextKind
		{
			get
			{
				return _contextKind;
			}
		}

		/// <summary>
		/// Same lookup as SuperStereotype, run at the caller's point.
		/// </summary>
		public virtual IStereoTypeRevision GetSuperStereotype(long contextRevisionPointId)
		{
			return
				RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
				                                         "IStereoTypeRevision",
				                                         "IStereoTypeRevision",
				                                         "IStereoTypeId",
				                                         "IStereoTypeRevisionPointId",
				                                         _superStereotype,
				                                         contextRevisionPointId);
		}

		/// <summary>
		/// Id of a referenced organization entity, or null. It is read by ParentAsOrganization, its
		/// overloads and GetParentAsOrganizationId.
		/// </summary>
		protected Int64? _parentAsOrganization;

		/// <summary>
		/// Unlike the stereotype lookups, the first string passed is "IElementRevision" rather than
		/// the revision class name. The same holds for ParentAsProject, Forms, ExtensionSchemas and
		/// Extensions.
		/// </summary>
		public virtual OrganizationRevision ParentAsOrganization
		{
			get
			{
				return
					RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session,
					                                              "IElementRevision",
					                                              "OrganizationRevision",
					                                              "OrganizationId",
					                                              "OrganizationRevisionPointId",
					                                              _parentAsOrganization,
					                                              ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same lookup as ParentAsOrganization, run at the caller's point.
		/// </summary>
		public virtual OrganizationRevision GetParentAsOrganization(long contextRevisionPointId)
		{
			return
				RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session,
				                                              "IElementRevision",
				                                              "OrganizationRevision",
				                                              "OrganizationId",
				                                              "OrganizationRevisionPointId",
				                                              _parentAsOrganization,
				                                              contextRevisionPointId);
		}

		/// <summary>
		/// Id of a referenced project entity, or null, handled the same way as
		/// _parentAsOrganization.
		/// </summary>
		protected Int64? _parentAsProject;

		/// <summary>
		/// Resolves _parentAsProject at ContextRevisionPointId, passing "IElementRevision" as the
		/// first name, as ParentAsOrganization does.
		/// </summary>
		public virtual ProjectRevision ParentAsProject
		{
			get
			{
				return
					RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session,
					                                             "IElementRevision",
					                                             "ProjectRevision",
					                                             "ProjectId",
					                                             "ProjectRevisionPointId",
					                                             _parentAsProject,
					                                             ContextRevisionPointId);
			}
		}

		public virtual ProjectRevision GetParentAsProject(long contextRevisionPointId)
		{
			return
				RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session,
				                                             "IElementRevision",
				                                             "ProjectRevision",
				                                             "ProjectId",
				                                             "ProjectRevisionPointId",
				                                             _parentAsProject,
				                                             contextRevisionPointId);
		}

		/// <summary>
		/// Getter-only flag, and no member of this class writes it.
		/// </summary>
		private Boolean _abstract;

		virtual public Boolean Abstract
		{
			get
			{
				return _abstract;
			}
		}

		/// <summary>
		/// IEventTypeRevision rows whose StereoType property references this stereotype id, at
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<IEventTypeRevision
		> StaticEvents
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IEventTypeRevision>(_session,
				                                                               "IEventTypeRevision",
				                                                               "IEventTypeRevision",
				                                                               "IEventTypeId",
				                                                               "StereoType",
				                                                               "IEventTypeRevisionPointId",
				                                                               _iStereoTypeId,
				                                                               ContextRevisionPointId);
			}
		}

		/// <summary>
		/// FormRevision rows matched on ContextStereoType, with "IElementRevision" as the first
		/// name argument.
		/// </summary>
		public virtual ReadOnlyCollection<FormRevision
		> Forms
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FormRevision
				>(_session,
				  "IElementRevision",
				  "FormRevision",
				  "FormId",
				  "ContextStereoType",
				  "FormRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<FormRevision
		> GetForms(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FormRevision
			>(_session,
			  "IElementRevision",
			  "FormRevision",
			  "FormId",
			  "ContextStereoType",
			  "FormRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<IEventTypeRevision
		> GetStaticEvents(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IEventTypeRevision>(_session,
			                                                               "IEventTypeRevision",
			                                                               "IEventTypeRevision",
			                                                               "IEventTypeId",
			                                                               "StereoType",
			                                                               "IEventTypeRevisionPointId",
			                                                               _iStereoTypeId,
			                                                               contextRevisionPointId);
		}

		/// <summary>
		/// Getter-only byte array returned as the field itself, so a caller that changes its
		/// contents changes this object's data too. ByteArrayFormat labels it "Icon".
		/// </summary>
		private Byte[] _icon;

		[ByteArrayFormat("Icon")]
		virtual public Byte[] Icon
		{
			get
			{
				return _icon;
			}
		}

		/// <summary>
		/// Stereotypes whose RshipSourceStereoType references this one. RshipSourceStereoTypes does
		/// the reverse and matches on RshipTargetStereotype.
		/// </summary>
		public virtual ReadOnlyCollection<IStereoTypeRevision
		> RshipTargetStereoTypes
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStereoTypeRevision>(_session,
				                                                               "IStereoTypeRevision",
				                                                               "IStereoTypeRevision",
				                                                               "IStereoTypeId",
				                                                               "RshipSourceStereoType",
				                                                               "IStereoTypeRevisionPointId",
				                                                               _iStereoTypeId,
				                                                               ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same lookup as RshipTargetStereoTypes, run at the caller's point.
		/// </summary>
		public virtual ReadOnlyCollection<IStereoTypeRevision
		> GetRshipTargetStereoTypes(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStereoTypeRevision>(_session,
			                                                               "IStereoTypeRevision",
			                                                               "IStereoTypeRevision",
			                                                               "IStereoTypeId",
			                                                               "RshipSourceStereoType",
			                                                               "IStereoTypeRevisionPointId",
			                                                               _iStereoTypeId,
			                                                               contextRevisionPointId);
		}

		/// <summary>
		/// Stereotypes whose RshipTargetStereotype references this one, at ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<IStereoTypeRevision
		> RshipSourceStereoTypes
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStereoTypeRevision>(_session,
				                                                               "IStereoTypeRevision",
				                                                               "IStereoTypeRevision",
				                                                               "IStereoTypeId",
				                                                               "RshipTargetStereotype",
				                                                               "IStereoTypeRevisionPointId",
				                                                               _iStereoTypeId,
				                                                               ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same lookup as RshipSourceStereoTypes, run at the caller's point.
		/// </summary>
		public virtual ReadOnlyCollection<IStereoTypeRevision
		> GetRshipSourceStereoTypes(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStereoTypeRevision>(_session,
			                                                               "IStereoTypeRevision",
			                                                               "IStereoTypeRevision",
			                                                               "IStereoTypeId",
			                                                               "RshipTargetStereotype",
			                                                               "IStereoTypeRevisionPointId",
			                                                               _iStereoTypeId,
			                                                               contextRevisionPointId);
		}

		/// <summary>
		/// Nullable id read by RshipSourceStereoType, its overloads and GetRshipSourceStereoTypeId.
		/// No member of this class writes it.
		/// </summary>
		protected Int64? _rshipSourceStereoType;

		/// <summary>
		/// Resolves the single stereotype named by _rshipSourceStereoType. The
		/// RshipTargetStereoTypes collection above is the opposite direction of the same property.
		/// </summary>
		public virtual IStereoTypeRevision RshipSourceStereoType
		{
			get
			{
				return
					RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
					                                         "IStereoTypeRevision",
					                                         "IStereoTypeRevision",
					                                         "IStereoTypeId",
					                                         "IStereoTypeRevisionPointId",
					                                         _rshipSourceStereoType,
					                                         ContextRevisionPointId);
			}
		}

		public virtual IStereoTypeRevision GetRshipSourceStereoType(long contextRevisionPointId)
		{
			return
				RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
				                                         "IStereoTypeRevision",
				                                         "IStereoTypeRevision",
				                                         "IStereoTypeId",
				                                         "IStereoTypeRevisionPointId",
				                                         _rshipSourceStereoType,
				                                         contextRevisionPointId);
		}

		/// <summary>
		/// Nullable id read by RshipTargetStereotype, its overloads and GetRshipTargetStereotypeId.
		/// </summary>
		protected Int64? _rshipTargetStereotype;

		public virtual IStereoTypeRevision RshipTargetStereotype
		{
			get
			{
				return
					RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
					                                         "IStereoTypeRevision",
					                                         "IStereoTypeRevision",
					                                         "IStereoTypeId",
					                                         "IStereoTypeRevisionPointId",
					                                         _rshipTargetStereotype,
					                                         ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Aggregations whose ParentElementStereoType is this stereotype.
		/// ParentElementStereoTypeAggregations matches on ChildElementStereoType instead.
		/// </summary>
		public virtual ReadOnlyCollection<StereoTypeAggregationRevision
		> StereoTypeAggregations
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
					StereoTypeAggregationRevision
				>(_session,
				  "StereoTypeAggregationRevision",
				  "StereoTypeAggregationRevision",
				  "StereoTypeAggregationId",
				  "ParentElementStereoType",
				  "StereoTypeAggregationRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same lookup as RshipTargetStereotype, run at the caller's point.
		/// </summary>
		public virtual IStereoTypeRevision GetRshipTargetStereotype(long contextRevisionPointId)
		{
			return
				RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
				                                         "IStereoTypeRevision",
				                                         "IStereoTypeRevision",
				                                         "IStereoTypeId",
				                                         "IStereoTypeRevisionPointId",
				                                         _rshipTargetStereotype,
				                                         contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<StereoTypeAggregationRevision
		> GetStereoTypeAggregations(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				StereoTypeAggregationRevision
			>(_session,
			  "StereoTypeAggregationRevision",
			  "StereoTypeAggregationRevision",
			  "StereoTypeAggregationId",
			  "ParentElementStereoType",
			  "StereoTypeAggregationRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		/// <summary>
		/// Despite its name, this matches aggregation rows whose ChildElementStereoType is this
		/// stereotype, at ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<StereoTypeAggregationRevision
		> ParentElementStereoTypeAggregations
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
					StereoTypeAggregationRevision
				>(_session,
				  "StereoTypeAggregationRevision",
				  "StereoTypeAggregationRevision",
				  "StereoTypeAggregationId",
				  "ChildElementStereoType",
				  "StereoTypeAggregationRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same ChildElementStereoType lookup, run at the caller's point.
		/// </summary>
		public virtual ReadOnlyCollection<StereoTypeAggregationRevision
		> GetParentElementStereoTypeAggregations(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				StereoTypeAggregationRevision
			>(_session,
			  "StereoTypeAggregationRevision",
			  "StereoTypeAggregationRevision",
			  "StereoTypeAggregationId",
			  "ChildElementStereoType",
			  "StereoTypeAggregationRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		/// <summary>
		/// StereotypeSettingsRevision rows whose StereoType is this stereotype, at
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<StereotypeSettingsRevision
		> StereotypeSettings
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeSettingsRevision
				>(_session,
				  "StereotypeSettingsRevision",
				  "StereotypeSettingsRevision",
				  "StereotypeSettingsId",
				  "StereoType",
				  "StereotypeSettingsRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<StereotypeSettingsRevision
		> GetStereotypeSettings(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeSettingsRevision
			>(_session,
			  "StereotypeSettingsRevision",
			  "StereotypeSettingsRevision",
			  "StereotypeSettingsId",
			  "StereoType",
			  "StereotypeSettingsRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		/// <summary>
		/// Getter-only flag, and no member of this class writes it.
		/// </summary>
		private Boolean _ordered;

		virtual public Boolean Ordered
		{
			get
			{
				return _ordered;
			}
		}

		/// <summary>
		/// StereotypeExtensionRshipRevision rows matched on StereoType.
		/// </summary>
		public virtual ReadOnlyCollection<StereotypeExtensionRshipRevision
		> StereoTypeExtensionRships
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
					StereotypeExtensionRshipRevision
				>(_session,
				  "StereotypeExtensionRshipRevision",
				  "StereotypeExtensionRshipRevision",
				  "StereotypeExtensionRshipId",
				  "StereoType",
				  "StereotypeExtensionRshipRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<StereotypeExtensionRshipRevision
		> GetStereoTypeExtensionRships(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				StereotypeExtensionRshipRevision
			>(_session,
			  "StereotypeExtensionRshipRevision",
			  "StereotypeExtensionRshipRevision",
			  "StereotypeExtensionRshipId",
			  "StereoType",
			  "StereotypeExtensionRshipRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		/// <summary>
		/// ExtensionSchemaRevision rows matched on ContextStereoType, with "IElementRevision" as
		/// the first name argument.
		/// </summary>
		public virtual ReadOnlyCollection<ExtensionSchemaRevision> ExtensionSchemas
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionSchemaRevision
				>(_session,
				  "IElementRevision",
				  "ExtensionSchemaRevision",
				  "ExtensionSchemaId",
				  "ContextStereoType",
				  "ExtensionSchemaRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<ExtensionSchemaRevision
		> GetExtensionSchemas(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionSchemaRevision
			>(_session,
			  "IElementRevision",
			  "ExtensionSchemaRevision",
			  "ExtensionSchemaId",
			  "ContextStereoType",
			  "ExtensionSchemaRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		/// <summary>
		/// ExtensionCommandRevision rows matched on StereoType, at ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<ExtensionCommandRevision
		> ExtensionCommands
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
					ExtensionCommandRevision
				>(_session,
				  "ExtensionCommandRevision",
				  "ExtensionCommandRevision",
				  "ExtensionCommandId",
				  "StereoType",
				  "ExtensionCommandRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<ExtensionCommandRevision
		> GetExtensionCommands(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				ExtensionCommandRevision
			>(_session,
			  "ExtensionCommandRevision",
			  "ExtensionCommandRevision",
			  "ExtensionCommandId",
			  "StereoType",
			  "ExtensionCommandRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		/// <summary>
		/// ExtensionRevision rows matched on ContextStereoType, with "IElementRevision" as the
		/// first name argument.
		/// </summary>
		public virtual ReadOnlyCollection<ExtensionRevision
		> Extensions
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionRevision
				>(_session,
				  "IElementRevision",
				  "ExtensionRevision",
				  "ExtensionId",
				  "ContextStereoType",
				  "ExtensionRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<ExtensionRevision
		> GetExtensions(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionRevision
			>(_session,
			  "IElementRevision",
			  "ExtensionRevision",
			  "ExtensionId",
			  "ContextStereoType",
			  "ExtensionRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		/// <summary>
		/// TextSnippetRevision rows matched on StereoType, at ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<TextSnippetRevision
		> TextSnippets
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<TextSnippetRevision
				>(_session,
				  "TextSnippetRevision",
				  "TextSnippetRevision",
				  "TextSnippetId",
				  "StereoType",
				  "TextSnippetRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<TextSnippetRevision
		> GetTextSnippets(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<TextSnippetRevision
			>(_session,
			  "TextSnippetRevision",
			  "TextSnippetRevision",
			  "TextSnippetId",
			  "StereoType",
			  "TextSnippetRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		/// <summary>
		/// Getter-only flag, and no member of this class writes it.
		/// </summary>
		private Boolean _calculatedPropertiesForAllInstancesActivated;

		virtual public Boolean CalculatedPropertiesForAllInstancesActivated
		{
			get
			{
				return _calculatedPropertiesForAllInstancesActivated;
			}
		}

		/// <summary>
		/// These Get…Id methods return the stored nullable ids with no session access, so they work
		/// even before OnLoad has set _session.
		/// </summary>
		virtual public Int64? GetSuperStereotypeId()
		{
			return _superStereotype;
		}

		virtual public Int64? GetRshipSourceStereoTypeId()
		{
			return _rshipSourceStereoType;
		}

		virtual public Int64? GetRshipTargetStereotypeId()
		{
			return _rshipTargetStereotype;
		}

		virtual public Int64? GetParentAsOrganizationId()
		{
			return _parentAsOrganization;
		}

		virtual public Int64? GetParentAsProjectId()
		{
			return _parentAsProject;
		}

		/// <summary>
		/// The IEntityRevisionCache overloads pass the cache as one extra argument but still use
		/// ContextRevisionPointId. No overload takes both an explicit point and a cache. The other
		/// arguments match the parameterless property of the same relationship.
		/// </summary>
		public virtual ReadOnlyCollection<IStereoTypeRevision
		> GetRshipTargetStereoTypes(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStereoTypeRevision>(_session,
			                                                               "IStereoTypeRevision",
			                                                               "IStereoTypeRevision",
			                                                               "IStereoTypeId",
			                                                               "RshipSourceStereoType",
			                                                               "IStereoTypeRevisionPointId",
			                                                               _iStereoTypeId,
			                                                               ContextRevisionPointId,
			                                                               entityRevisionCache);
		}

		public virtual ReadOnlyCollection<IStereoTypeRevision
		> GetRshipSourceStereoTypes(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStereoTypeRevision>(_session,
			                                                               "IStereoTypeRevision",
			                                                               "IStereoTypeRevision",
			                                                               "IStereoTypeId",
			                                                               "RshipTargetStereotype",
			                                                               "IStereoTypeRevisionPointId",
			                                                               _iStereoTypeId,
			                                                               ContextRevisionPointId,
			                                                               entityRevisionCache);
		}

		public virtual ReadOnlyCollection<FormRevision
		> GetForms(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FormRevision
			>(_session,
			  "IElementRevision",
			  "FormRevision",
			  "FormId",
			  "ContextStereoType",
			  "FormRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}

		public virtual ReadOnlyCollection<StereoTypeAggregationRevision
		> GetStereoTypeAggregations(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				StereoTypeAggregationRevision
			>(_session,
			  "StereoTypeAggregationRevision",
			  "StereoTypeAggregationRevision",
			  "StereoTypeAggregationId",
			  "ParentElementStereoType",
			  "StereoTypeAggregationRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}

		public virtual ReadOnlyCollection<StereotypeSettingsRevision
		> GetStereotypeSettings(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeSettingsRevision
			>(_session,
			  "StereotypeSettingsRevision",
			  "StereotypeSettingsRevision",
			  "StereotypeSettingsId",
			  "StereoType",
			  "StereotypeSettingsRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}

		public virtual ReadOnlyCollection<StereotypeExtensionRshipRevision
		> GetStereoTypeExtensionRships(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				StereotypeExtensionRshipRevision
			>(_session,
			  "StereotypeExtensionRshipRevision",
			  "StereotypeExtensionRshipRevision",
			  "StereotypeExtensionRshipId",
			  "StereoType",
			  "StereotypeExtensionRshipRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}

		public virtual ReadOnlyCollection<ExtensionSchemaRevision
		> GetExtensionSchemas(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionSchemaRevision
			>(_session,
			  "IElementRevision",
			  "ExtensionSchemaRevision",
			  "ExtensionSchemaId",
			  "ContextStereoType",
			  "ExtensionSchemaRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}

		public virtual ReadOnlyCollection<ExtensionCommandRevision
		> GetExtensionCommands(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				ExtensionCommandRevision
			>(_session,
			  "ExtensionCommandRevision",
			  "ExtensionCommandRevision",
			  "ExtensionCommandId",
			  "StereoType",
			  "ExtensionCommandRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}

		public virtual ReadOnlyCollection<ExtensionRevision
		> GetExtensions(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ExtensionRevision
			>(_session,
			  "IElementRevision",
			  "ExtensionRevision",
			  "ExtensionId",
			  "ContextStereoType",
			  "ExtensionRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}

		/// <summary>
		/// Same lookup as SuperStereotype at ContextRevisionPointId, with the cache passed through.
		/// </summary>
		public virtual IStereoTypeRevision GetSuperStereotype(IEntityRevisionCache entityRevisionCache)
		{
			return
				RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
				                                         "IStereoTypeRevision",
				                                         "IStereoTypeRevision",
				                                         "IStereoTypeId",
				                                         "IStereoTypeRevisionPointId",
				                                         _superStereotype,
				                                         ContextRevisionPointId,
				                                         entityRevisionCache);
		}

		public virtual IStereoTypeRevision GetRshipSourceStereoType(IEntityRevisionCache entityRevisionCache)
		{
			return
				RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
				                                         "IStereoTypeRevision",
				                                         "IStereoTypeRevision",
				                                         "IStereoTypeId",
				                                         "IStereoTypeRevisionPointId",
				                                         _rshipSourceStereoType,
				                                         ContextRevisionPointId,
				                                         entityRevisionCache);
		}

		public virtual IStereoTypeRevision GetRshipTargetStereotype(IEntityRevisionCache entityRevisionCache)
		{
			return
				RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session,
				                                         "IStereoTypeRevision",
				                                         "IStereoTypeRevision",
				                                         "IStereoTypeId",
				                                         "IStereoTypeRevisionPointId",
				                                         _rshipTargetStereotype,
				                                         ContextRevisionPointId,
				                                         entityRevisionCache);
		}

		public virtual ReadOnlyCollection<IPropertyTypeRevision
		> GetPropertyTypes(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IPropertyTypeRevision
			>(_session,
			  "IPropertyTypeRevision",
			  "IPropertyTypeRevision",
			  "IPropertyTypeId",
			  "Parent",
			  "IPropertyTypeRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}

		public virtual ReadOnlyCollection<StaticPropertyRevision
		> GetStaticProperties(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				StaticPropertyRevision
			>(_session,
			  "StaticPropertyRevision",
			  "StaticPropertyRevision",
			  "StaticPropertyId",
			  "Parent",
			  "StaticPropertyRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}

		/// <summary>
		/// Same lookup as DescriptionTemplate at ContextRevisionPointId, with the cache passed
		/// through.
		/// </summary>
		public virtual DescriptionTemplateRevision GetDescriptionTemplate(IEntityRevisionCache entityRevisionCache)
		{
			return
				RevisionQueryService.GetOwnerPersistenRelationshipRevision<DescriptionTemplateRevision
				>(_session,
				  "DescriptionTemplateRevision",
				  "DescriptionTemplateRevision",
				  "DescriptionTemplateId",
				  "StereoType",
				  "DescriptionTemplateRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId,
				  entityRevisionCache);
		}

		public virtual ReadOnlyCollection<IEventTypeRevision
		> GetStaticEvents(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IEventTypeRevision>(_session,
			                                                               "IEventTypeRevision",
			                                                               "IEventTypeRevision",
			                                                               "IEventTypeId",
			                                                               "StereoType",
			                                                               "IEventTypeRevisionPointId",
			                                                               _iStereoTypeId,
			                                                               ContextRevisionPointId,
			                                                               entityRevisionCache);
		}

		public virtual ReadOnlyCollection<StereoTypeAggregationRevision
		> GetParentElementStereoTypeAggregations(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				StereoTypeAggregationRevision
			>(_session,
			  "StereoTypeAggregationRevision",
			  "StereoTypeAggregationRevision",
			  "StereoTypeAggregationId",
			  "ChildElementStereoType",
			  "StereoTypeAggregationRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}

		public virtual ReadOnlyCollection<TextSnippetRevision
		> GetTextSnippets(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<TextSnippetRevision
			>(_session,
			  "TextSnippetRevision",
			  "TextSnippetRevision",
			  "TextSnippetId",
			  "StereoType",
			  "TextSnippetRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}

		/// <summary>
		/// Getter-only string, and no member of this class writes it. The same holds for
		/// RshipTargetRoleName.
		/// </summary>
		private string _rshipSourceRoleName;

		virtual public string RshipSourceRoleName
		{
			get
			{
				return _rshipSourceRoleName;
			}
		}

		/// <summary>
		/// Same lookup as ParentAsOrganization at ContextRevisionPointId, with the cache passed
		/// through.
		/// </summary>
		public virtual OrganizationRevision GetParentAsOrganization(IEntityRevisionCache entityRevisionCache)
		{
			return
				RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session,
				                                              "IElementRevision",
				                                              "OrganizationRevision",
				                                              "OrganizationId",
				                                              "OrganizationRevisionPointId",
				                                              _parentAsOrganization,
				                                              ContextRevisionPointId,
				                                              entityRevisionCache);
		}

		private string _rshipTargetRoleName;

		virtual public string RshipTargetRoleName
		{
			get
			{
				return _rshipTargetRoleName;
			}
		}

		public virtual ProjectRevision GetParentAsProject(IEntityRevisionCache entityRevisionCache)
		{
			return
				RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session,
				                                             "IElementRevision",
				                                             "ProjectRevision",
				                                             "ProjectId",
				                                             "ProjectRevisionPointId",
				                                             _parentAsProject,
				                                             ContextRevisionPointId,
				                                             entityRevisionCache);
		}

		/// <summary>
		/// ConfigurableAiAssistantCommandRevision rows whose StereoType is this stereotype, at
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<ConfigurableAiAssistantCommandRevision
		> ConfigurableAiAssistantCommands
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
					ConfigurableAiAssistantCommandRevision
				>(_session,
				  "ConfigurableAiAssistantCommandRevision",
				  "ConfigurableAiAssistantCommandRevision",
				  "ConfigurableAiAssistantCommandId",
				  "StereoType",
				  "ConfigurableAiAssistantCommandRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<ConfigurableAiAssistantCommandRevision
		> GetConfigurableAiAssistantCommands(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				ConfigurableAiAssistantCommandRevision
			>(_session,
			  "ConfigurableAiAssistantCommandRevision",
			  "ConfigurableAiAssistantCommandRevision",
			  "ConfigurableAiAssistantCommandId",
			  "StereoType",
			  "ConfigurableAiAssistantCommandRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<ConfigurableAiAssistantCommandRevision
		> GetConfigurableAiAssistantCommands(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				ConfigurableAiAssistantCommandRevision
			>(_session,
			  "ConfigurableAiAssistantCommandRevision",
			  "ConfigurableAiAssistantCommandRevision",
			  "ConfigurableAiAssistantCommandId",
			  "StereoType",
			  "ConfigurableAiAssistantCommandRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}

		/// <summary>
		/// Visible only to derived types and the same assembly. It matches pattern element
		/// configurations on StereotypeRestrictionForTargetElement, while the two public overloads
		/// below run the same lookup at a given point or with a cache.
		/// </summary>
		protected internal virtual ReadOnlyCollection<PatternElementConfigurationRevision
		> PatternElementsWithTargetElementRestriction
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
					PatternElementConfigurationRevision
				>(_session,
				  "PatternElementConfigurationRevision",
				  "PatternElementConfigurationRevision",
				  "PatternElementConfigurationId",
				  "StereotypeRestrictionForTargetElement",
				  "PatternElementConfigurationRevisionPointId",
				  _iStereoTypeId,
				  ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<PatternElementConfigurationRevision
		> GetPatternElementsWithTargetElementRestriction(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				PatternElementConfigurationRevision
			>(_session,
			  "PatternElementConfigurationRevision",
			  "PatternElementConfigurationRevision",
			  "PatternElementConfigurationId",
			  "StereotypeRestrictionForTargetElement",
			  "PatternElementConfigurationRevisionPointId",
			  _iStereoTypeId,
			  contextRevisionPointId);
		}

		/// <summary>
		/// Same lookup as PatternElementsWithTargetElementRestriction at ContextRevisionPointId,
		/// with the cache passed through.
		/// </summary>
		public virtual ReadOnlyCollection<PatternElementConfigurationRevision
		> GetPatternElementsWithTargetElementRestriction(
			IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<
				PatternElementConfigurationRevision
			>(_session,
			  "PatternElementConfigurationRevision",
			  "PatternElementConfigurationRevision",
			  "PatternElementConfigurationId",
			  "StereotypeRestrictionForTargetElement",
			  "PatternElementConfigurationRevisionPointId",
			  _iStereoTypeId,
			  ContextRevisionPointId,
			  entityRevisionCache);
		}


		#endregion ILifecycle implementation
	}
}
