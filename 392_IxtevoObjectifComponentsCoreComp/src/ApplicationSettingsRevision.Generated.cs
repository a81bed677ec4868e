/*
 * Wraps one stored revision of an application-settings element in typed, read-only properties, and
 * finds such revisions for a live settings wrapper. The constructor binds a session and a revision
 * instance. Identity and naming values pass straight through to that instance. Each setting is
 * looked up by name in the instance's DomainElementProperties and falls back to an empty string,
 * zero or false. The owning database user comes from the instance's parent and is fetched through
 * the session when the parent is not already a user revision. The extension methods ask the
 * wrapper's instance for its revisions and wrap only those whose subtype name matches this
 * settings type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using System.ServiceModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions
{
	[DomainEntityWrapperRevisionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ApplicationSettings))]
	public class ApplicationSettingsRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Kept so that DatabaseUser can query the owner through the same session this revision was
		/// created with.
		/// </summary>
		protected RiaSession RiaSession
		{
			get;
			private set;
		}
		
		/// <summary>
		/// The revision every property reads from; the constructor rejects null, so it stays set
		/// for the life of the object.
		/// </summary>
		public  Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision Instance { get; private set; }
		
		[DomainElementInstancePropertyAttribute]
		public  long Id
		{
			get
			{
				return (Instance == null) ? 0L : Instance.Id;
			}
		}
		
		[DomainElementInstancePropertyAttribute]
		public  long Version
		{
			get
			{
				return (Instance == null) ? 0L : Instance.Version;
			}
		}
		


		/// <summary>
		/// Hands out the wrapped revision as a plain object for callers that work through the base
		/// class.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}
		
		[DomainElementInstancePropertyAttribute]
		public  string Name
		{
			get
			{
				return Instance.Name;
			}
		}
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
		public  Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
		{
			get
			{
				return Instance.StereoType;
			}
		}
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
		public  System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}
		[DomainElementPropertyAttribute]
		public  string CultureName
		{
            get
            {
                string result = "";
				// Only the first property named CultureName is used if several share the name; a
				// missing property and a null value both give an empty string, so callers never
				// get null.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CultureName");
				if (property != null && property.ValueAsString != null)
				{
				     result = property.ValueAsString;
				}
				return result;
            }
		}
		
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
		public virtual  Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision DatabaseUser
		{
			get
			{
				// The owner is the instance's parent; with no parent there is no user to return.
				var owner = Instance?.Parent;
				if (owner == null)
				{
					return null;
				}
				// A parent that already is a user revision is returned as is, with no query.
				if (owner is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision ownerInstance)
				{
					return ownerInstance;
				}
				
				// Otherwise the user is loaded through the session by the parent's id, pinned to
				// the parent's ContextRevisionPointId.
				return Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
			}
		}
		
		/// <summary>
		/// Both arguments are required; null for either throws ArgumentNullException before any
		/// state is set.
		/// </summary>
		public ApplicationSettingsRevision(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			
			this.RiaSession = session;
			this.Instance = instance;
		}
		
		[DomainElementPropertyAttribute]
		public  bool SuppressWelcomeScreen
		{
            get
            {
                bool result = false;
				// A missing property, or one whose ValueAsBool has no value, reads as false.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SuppressWelcomeScreen");
				if (property != null)
				{
				    if (property.ValueAsBool.HasValue)
				    {
					   result = property.ValueAsBool.Value;
				    }
				}
				return result;
            }
		}
		[DomainElementPropertyAttribute]
		public  string BackstageContentDashBoardUuid
		{
            get
            {
                string result = "";
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BackstageContentDashBoardUuid");
				if (property != null && property.ValueAsString != null)
				{
				     result = property.ValueAsString;
				}
				return result;
            }
		}
		[DomainElementPropertyAttribute]
		public  long BackstageContentKind
		{
            get
            {
                long result = 0L;
				// A missing property or an empty ValueAsLong gives 0, so a stored 0 looks the same
				// as an unset kind.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BackstageContentKind");
				if (property != null)
				{
				    if (property.ValueAsLong.HasValue)
				    {
					   result = property.ValueAsLong.Value;
				    }
				}
				return result;
            }
		}
		[DomainElementPropertyAttribute]
		public  string OpenContextUuidAfterLogin
		{
            get
            {
                string result = "";
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OpenContextUuidAfterLogin");
				if (property != null && property.ValueAsString != null)
				{
				     result = property.ValueAsString;
				}
				return result;
            }
		}
		[DomainElementPropertyAttribute]
		public  long OpenContextKind
		{
            get
            {
                long result = 0L;
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OpenContextKind");
				if (property != null)
				{
				    if (property.ValueAsLong.HasValue)
				    {
					   result = property.ValueAsLong.Value;
				    }
				}
				return result;
            }
		}
	}
	
	/// <summary>
	/// Finds the revisions of a live ApplicationSettings wrapper and wraps those that belong to
	/// this settings type.
	/// </summary>
	public static class ApplicationSettingsRevisionExtension 
	{
		public static ApplicationSettingsRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ApplicationSettings wrapper, RiaSession session, long revisionPointId)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// A revision point id of 0 counts as unset and is rejected before any lookup.
			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}
			
			var instance = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// The returned revision may belong to another element subtype; only an exact match on
			// the full type-name string is wrapped, and a mismatch or no revision at all yields
			// null.
			if (instance != null && instance.SubtypeName == @"Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ApplicationSettings")
			{
			     return new ApplicationSettingsRevision(session, instance);
			}
			
			return null;
		}
		
		public static IList<ApplicationSettingsRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ApplicationSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Equal start and end times are accepted; only a reversed range throws.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}
			
			var revisions = new List<ApplicationSettingsRevision>();
			
			// A wrapper without an instance has no history, so an empty list comes back rather
			// than null.
			if (wrapper.Instance == null)
			{
			     return revisions;
			}
			
			var instanceRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
			
			// Revisions of other subtypes are dropped; the rest keep the order that
			// GetRevisionsByRevisionTime returned them in.
			foreach (var instanceRevision in instanceRevisions.Where(el => el.SubtypeName == @"Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ApplicationSettings"))
			{
			    revisions.Add(new ApplicationSettingsRevision(session, instanceRevision));
			}
			
			return revisions;
		}
	}

}
