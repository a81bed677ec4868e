/*
 * This file contains generated code. Modifications will be lost when the code is regenerated. 
 */

using System;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// The attribute ties this revision type to the ConfigurableAiAssistantCommand entity type.
	/// Only DeletedRevisionStub and ContextRevisionPointId have setters, so callers cannot change a
	/// loaded revision's recorded data through its public members.
	/// </summary>
	[Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistantCommand))]
	public class ConfigurableAiAssistantCommandRevision : NHibernate.Classic.ILifecycle, Ixtevo.RiaFramework.RiaServices.IRevision
	{
		/// <summary>
		/// No code in this class assigns _id or the other private data fields here, except _session
		/// and _deletedRevisionStub. Equals, the == operator and GetHashCode all depend on _id
		/// alone.
		/// </summary>
		private System.Int64 _id;		
		/// <summary>
		/// This is the id of the entity that this row is a revision of, not the row's own id;
		/// OriginalId returns it again.
		/// </summary>
		private System.Int64 _configurableAiAssistantCommandId;		
		private System.Int64 _version;		
		private System.Int64 _entityVersion;		
		private Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind _revisionKind;		
		/// <summary>
		/// This is the only data field with a public setter, through DeletedRevisionStub.
		/// </summary>
		private System.Boolean _deletedRevisionStub;		
		/// <summary>
		/// This is the revision point of this row. OnLoad copies it into ContextRevisionPointId,
		/// and RevisionPointId returns it under the generic name.
		/// </summary>
		private System.Int64 _configurableAiAssistantCommandRevisionPointId;		
		private System.Boolean _stub;		
		private System.Guid _uuid;		
		private System.Guid _ouid;		
		private System.Guid _cuid;		
		private System.String _name;		
		private System.Boolean _isTopLevelCommandInContextMenu;		
		private System.String _contextMenuGroupName;		
		private System.Byte[] _icon;		
		private System.String _localizations;		
		private System.Int64 _weight;		
		/// <summary>
		/// These are the raw foreign-key values for the three relations. The navigation members
		/// pass them to RevisionQueryService instead of holding loaded objects, and
		/// GetConfigurableAiAssistantId, GetStereoTypeId and GetProjectId return them unchanged.
		/// They are protected, so subclasses can read them.
		/// </summary>
		protected System.Int64 _configurableAiAssistant;		
		protected System.Int64 _stereoType;		
		protected System.Int64 _project;		
		/// <summary>
		/// Only OnLoad sets this field. Every relation getter passes it to the query service, so on
		/// an instance that never went through OnLoad it stays null.
		/// </summary>
		protected NHibernate.ISession _session;		
		
		public virtual System.Int64 Id
		{
			get { return _id; }
		}
		
		public virtual System.Int64 ConfigurableAiAssistantCommandId
		{
			get { return _configurableAiAssistantCommandId; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ConfigurableAiAssistantCommandRevision() {
		
		}
		
		public virtual System.Int64 Version
		{
			get { return _version; }
		}
		public virtual System.Int64 EntityVersion
		{
			get { return _entityVersion; }
		}
		public virtual Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind RevisionKind
		{
			get { return _revisionKind; }
		}
		/// <summary>
		/// The parameterless relation getters and the cache overloads use this revision point.
		/// OnLoad sets it to this row's own point, and a caller may overwrite it to resolve
		/// relations as of another point. For example, setting it to 120 makes Project query with
		/// 120.
		/// </summary>
		public virtual System.Int64 ContextRevisionPointId { get; set; }
		/// <summary>
		/// This returns the id of the revised entity, ConfigurableAiAssistantCommandId, not this
		/// row's Id.
		/// </summary>
		public virtual long OriginalId { get => ConfigurableAiAssistantCommandId; }
		/// <summary>
		/// Unlike the other data properties, this one can be written.
		/// </summary>
		public virtual System.Boolean DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}
		public virtual System.Int64 ConfigurableAiAssistantCommandRevisionPointId
		{
			get { return _configurableAiAssistantCommandRevisionPointId; }
		}
		public virtual System.Boolean Stub
		{
			get { return _stub; }
		}
		public virtual System.Guid Uuid
		{
			get { return _uuid; }
		}
		/// <summary>
		/// This is the same value as ConfigurableAiAssistantCommandRevisionPointId.
		/// </summary>
		public virtual System.Int64 RevisionPointId
		{
			get { return ConfigurableAiAssistantCommandRevisionPointId; }
		}
		public virtual System.Guid Ouid
		{
			get { return _ouid; }
		}
		public virtual System.Guid Cuid
		{
			get { return _cuid; }
		}
		public virtual System.String Name
		{
			get { return _name; }
		}
		public virtual System.Boolean IsTopLevelCommandInContextMenu
		{
			get { return _isTopLevelCommandInContextMenu; }
		}
		public virtual System.String ContextMenuGroupName
		{
			get { return _contextMenuGroupName; }
		}
		/// <summary>Icon</summary>
		[ByteArrayFormat("Icon")]
		public virtual System.Byte[] Icon
		{
			// The stored array itself is returned, so changes to its elements change this
			// instance's state.
			get { return _icon; }
		}
		/// <summary>Application specific localization</summary>
		[LargeTextFormat("XML")]
		public virtual System.String Localizations
		{
			get { return _localizations; }
		}
		public virtual System.Int64 Weight
		{
			get { return _weight; }
		}

		/// <summary>
		/// ConfigurableAiAssistant
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision ConfigurableAiAssistant
		{
			get {
				// Every read calls the query service, and this class keeps no result. The stored
				// key _configurableAiAssistant goes in with ContextRevisionPointId, so the result
				// follows whatever point the context holds at call time.
				return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision>(_session, "IElementRevision","ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ConfigurableAiAssistantRevisionPointId", _configurableAiAssistant, ContextRevisionPointId); 
			}
		}
		
		/// <summary>
		/// ConfigurableAiAssistant
        /// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision GetConfigurableAiAssistant(long contextRevisionPointId)
		{
			// This runs the same query as the property, but with the caller's point in place of
			// ContextRevisionPointId, which is left unchanged.
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision>(_session, "IElementRevision","ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ConfigurableAiAssistantRevisionPointId", _configurableAiAssistant, contextRevisionPointId);  
        }

/// <summary>
		/// ConfigurableAiAssistant
        /// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision GetConfigurableAiAssistant(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			// Like the property, this uses ContextRevisionPointId, and it also hands the supplied
			// cache through to the query service.
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision>(_session, "IElementRevision","ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ConfigurableAiAssistantRevisionPointId", _configurableAiAssistant, ContextRevisionPointId , entityRevisionCache); 
        }

		/// <summary>
		/// StereoType
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
		{
			get {
				// Unlike the assistant and project lookups, this one passes interface names for
				// both type strings and returns the IStereoTypeRevision interface.
				return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(_session, "IStereoTypeRevision","IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId); 
			}
		}
		
		/// <summary>
		/// StereoType
        /// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetStereoType(long contextRevisionPointId)
		{
			// The explicit point replaces ContextRevisionPointId for this call only.
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(_session, "IStereoTypeRevision","IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, contextRevisionPointId);  
        }

/// <summary>
		/// StereoType
        /// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetStereoType(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			// This uses the context point plus the caller's cache.
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(_session, "IStereoTypeRevision","IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId , entityRevisionCache); 
        }
		/// <summary>
		/// Project
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision Project
		{
			get {
				// This follows the same pattern for the project through the _project key.
				return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision>(_session, "IElementRevision","ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, ContextRevisionPointId); 
			}
		}
		
		/// <summary>
		/// Project
        /// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision GetProject(long contextRevisionPointId)
		{
			// The explicit point overrides the context point for this call only.
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision>(_session, "IElementRevision","ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, contextRevisionPointId);  
        }

/// <summary>
		/// Project
        /// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision GetProject(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			// This uses the context point and forwards the cache.
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision>(_session, "IElementRevision","ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, ContextRevisionPointId , entityRevisionCache); 
        }

		
		/// <summary>
		/// Gets ProjectId referenced by this.Project.
		/// </summary>
		public virtual System.Int64? GetProjectId()
		{			
			// The non-nullable field is widened to long?, so the result is never null; an unset
			// key comes back as 0 rather than null.
			return _project;
		}
		
		/// <summary>
		/// Equality uses Id only. Two instances of this type with the same Id are equal whatever
		/// their other fields hold, and objects of any other type are unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			// The as cast yields null both for a null argument and for a different type, and both
			// cases return false.
			var  other = obj as ConfigurableAiAssistantCommandRevision;
			if (other == null) {
				return false;
			}
			return this.Id == other.Id;
		}
		/// <summary>
		/// Casting to object makes the null test a reference comparison instead of a recursive call
		/// to this operator. Both null gives true, a null left with a non-null right gives false,
		/// and a non-null left defers to Equals, which returns false for a null right.
		/// </summary>
		public static bool operator == (ConfigurableAiAssistantCommandRevision item1, ConfigurableAiAssistantCommandRevision item2)
		{
			if (((object)item1) != null)
				return item1.Equals(item2);
			return (((object)item2) == null);
		}
		
		public static bool operator != (ConfigurableAiAssistantCommandRevision item1, ConfigurableAiAssistantCommandRevision item2)
		{
			return !(item1 == item2);
		}
		
		public override int GetHashCode()
		{
			// The hash comes from the type name plus Id, so equal Ids give equal hashes, matching
			// Equals. For example, Id 42 hashes the string ending in "|42".
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantCommandRevision|" + Id.ToString()).GetHashCode();
		}

		#region Lifecycle methods
		/// <summary>
		/// NHibernate invokes this after loading. It keeps the loading session for later relation
		/// queries and resets the context point.
		/// </summary>
		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			// The assignment happens only when the reference differs; the stored session ends up
			// as s in either case.
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}

			// After each load, relation getters resolve at this revision's own point until a
			// caller changes ContextRevisionPointId. A reload discards any value the caller set.
			ContextRevisionPointId = _configurableAiAssistantCommandRevisionPointId;
		} 
	
		/// <summary>
		/// Saving is allowed only when the NHibernate session yields a RiaSession whose Mode
		/// contains AllowRevisionAdd; every other path vetoes. For example, a Mode holding only
		/// AllowRevisionUpdate finds the session, but the flag test gives 0, so the save is vetoed.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
		{
			
			if (s.TryGetRiaSession(out var session))
			{
				// The bitwise AND tests membership of this one flag, so other flags in Mode have
				// no effect.
				if ((session.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
				{
					return NHibernate.Classic.LifecycleVeto.NoVeto;
				}
			}
			
			// This is reached when no RiaSession is found or the flag is absent.
			return NHibernate.Classic.LifecycleVeto.Veto;
		}
		
		/// <summary>
		/// Updates follow the same pattern, gated by AllowRevisionUpdate.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			if (s.TryGetRiaSession(out var session))
			{
				if ((session.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
				{
					return NHibernate.Classic.LifecycleVeto.NoVeto;
				}
			}
			
			return NHibernate.Classic.LifecycleVeto.Veto;
		}
		
		/// <summary>
		/// Deletes are gated by AllowRevisionDelete. Each of the three operations checks its own
		/// flag independently, so a mode that permits adds does not by itself permit deletes.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
		{
			if (s.TryGetRiaSession(out var session))
			{
				if ((session.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
				{
					return NHibernate.Classic.LifecycleVeto.NoVeto;
				}
			}
			
			return NHibernate.Classic.LifecycleVeto.Veto;
		}
		
		#endregion
		/// <summary>
		/// Gets ConfigurableAiAssistantId referenced by this.ConfigurableAiAssistant.
		/// </summary>
		public virtual System.Int64? GetConfigurableAiAssistantId()
		{			
			// Like GetProjectId, this widens a non-nullable field, so the result is never null.
			return _configurableAiAssistant;
		}
		
		/// <summary>
		/// Gets StereoTypeId referenced by this.StereoType.
		/// </summary>
		public virtual System.Int64? GetStereoTypeId()
		{			
			// The same widening applies here, so 0 is returned for an unset key.
			return _stereoType;
		}
		
	}
}
