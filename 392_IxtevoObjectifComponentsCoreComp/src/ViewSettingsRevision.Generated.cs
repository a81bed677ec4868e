/*
 * Wraps one stored revision of a view-settings element and exposes the view's identifier, tab
 * layout, desktop and web-client sizes and maximized flags as read-only properties. The
 * constructor takes a session and a revision instance and rejects null for either; every later
 * read goes through that instance. Id, Name and StereoType pass straight through. Each setting is
 * found by name among the instance's DomainElementProperties and falls back to an empty string, 0
 * or false when it is absent or unset. The owning database user comes from the instance's parent
 * and is queried through the session only when the parent isn't already a user revision.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using System.ServiceModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions
{
	[DomainEntityWrapperRevisionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ViewSettings))]
	public class ViewSettingsRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Held only so that DatabaseUser can load the owner through the session this revision was
		/// built with.
		/// </summary>
		protected RiaSession RiaSession
		{
			get;
			private set;
		}
		
		/// <summary>
		/// The source of every property; it cannot be null after construction.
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
		/// Gives base-class callers the wrapped revision without knowing its type.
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
		
		/// <summary>
		/// Null for either argument throws ArgumentNullException, so a half-built wrapper never
		/// exists.
		/// </summary>
		public ViewSettingsRevision(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance)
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
		public  string ViewUuid
		{
            get
            {
                string result = "";
				// The first property named ViewUuid wins; when it is missing or its string value
				// is null, the result is an empty string.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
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
				// No parent means no owning user, and null is returned.
				var owner = Instance?.Parent;
				if (owner == null)
				{
					return null;
				}
				// A parent that is already a user revision is returned directly and saves a query.
				if (owner is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision ownerInstance)
				{
					return ownerInstance;
				}
				
				// Any other parent is resolved by its id at its ContextRevisionPointId through the
				// stored session.
				return Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
			}
		}
		[DomainElementPropertyAttribute]
		public  string TabPositions
		{
            get
            {
                string result = "";
				// Returned as the raw stored string; it is not parsed here, and an empty string
				// stands for missing.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TabPositions");
				if (property != null && property.ValueAsString != null)
				{
				     result = property.ValueAsString;
				}
				return result;
            }
		}
		[DomainElementPropertyAttribute]
		public  long Height
		{
            get
            {
                long result = 0L;
				// A missing property or a null ValueAsLong reads as 0, so 0 cannot be told apart
				// from an unset height.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Height");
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
		public  long Width
		{
            get
            {
                long result = 0L;
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Width");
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
		public  long WebClientWidth
		{
            get
            {
                long result = 0L;
				// The web-client size is stored under its own property name, apart from Width and
				// Height, and it falls back to 0 in the same way.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientWidth");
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
		public  long WebClientHeight
		{
            get
            {
                long result = 0L;
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientHeight");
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
		public  bool IsMaximized
		{
            get
            {
                bool result = false;
				// A missing property or an empty ValueAsBool reads as false, which is the same as
				// not maximized.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsMaximized");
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
		public  bool WebClientIsMaximized
		{
            get
            {
                bool result = false;
				// Kept apart from IsMaximized, so the desktop and web-client states can differ.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientIsMaximized");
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
	}
}
