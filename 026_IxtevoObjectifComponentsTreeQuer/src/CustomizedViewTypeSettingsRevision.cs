using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappersRevisions
{
	/// <summary>
	/// CustomizedViewTypeSettingsRevision class represents a specific revision of a
	/// CustomizedViewTypeSettings.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(CustomizedViewTypeSettings))]
	public class CustomizedViewTypeSettingsRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Gets the RiaSession associated with this instance.
		/// </summary>
		/// <value>The RiaSession.</value>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Gets the instance of CustomizedViewTypeSettings.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }
		
		/// <summary>
		/// Gets the instance identifier.
		/// </summary>
		/// <returns>Identifier of the instance.</returns>
		[DomainElementInstanceProperty]
		public long Id
		{
			get { return Instance != null ? Instance.Id : 0; }
		}

		/// <summary>
		/// Gets the version of this instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}

		/// <summary>
		/// Returns the instance that this wrapper holds.
		/// </summary>
		public override Object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Gets the name of the instance.
		/// </summary>
		/// <value>The name of the instance.</value>
		[DomainElementInstanceProperty]
		public String Name
		{
			get { return Instance.Name; }
		}

		/// <summary>
		/// Gets the stereotype of the instance.
		/// </summary>
		/// <value>The stereotype.</value>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return Instance.StereoType; }
		}

		/// <summary>
		/// Gets the properties of the instance.
		/// </summary>
		/// <value>The properties.</value>
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomizedViewTypeSettingsRevision"/> class.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="instance">Revision of the Tool Instance.</param>
		public CustomizedViewTypeSettingsRevision(RiaSession session, IDomainElementRevision instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			// Both values are required, so the property getters that use Instance or RiaSession
			// can rely on them being set.
			this.RiaSession = session;
			this.Instance = instance;
		}

		/// <summary>
		/// Gets CustomizedViewTypeUuid.
		/// </summary>
		[DomainElementProperty]
		public String CustomizedViewTypeUuid
		{
			get
			{
				// Empty string, never null, is returned when the stored property is missing or
				// holds no value, so callers can use the result without a null check.
				String customizedViewTypeUuid = "";
				// The property is found by its stored name, so renaming this C# property does not
				// change which stored value is read; only the first match is used if the name
				// repeats.
				IDomainElementPropertyRevision prop =
					this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CustomizedViewTypeUuid");
				if (prop != null && prop.ValueAsString != null)
				{
					customizedViewTypeUuid = prop.ValueAsString;
				}
				return customizedViewTypeUuid;
			}
		}

		/// <summary>
		/// Gets GridSettings.
		/// </summary>
		[DomainElementProperty]
		public String GridSettings
		{
			get
			{
				// Same rule as CustomizedViewTypeUuid: a missing or null value reads as an empty
				// string.
				String gridSettings = "";
				IDomainElementPropertyRevision prop =
					this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettings");
				if (prop != null && prop.ValueAsString != null)
				{
					gridSettings = prop.ValueAsString;
				}
				return gridSettings;
			}
		}

		/// <summary>
		/// Gets User.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual UserRevision User
		{
			get
			{
				// The owner is the parent element of this revision; no parent means no user, so
				// null is returned.
				IElementRevision ownerRevision = this.Instance?.Parent;
				if (ownerRevision == null)
				{
					return null;
				}
				// A parent that is already a UserRevision is returned as is, which avoids a query.
				UserRevision userRef = ownerRevision as UserRevision;
				if (userRef != null)
				{
					return userRef;
				}
				// Otherwise the user is loaded at the parent's own revision point, so the owner is
				// read as of the same point in time as these settings rather than in its current
				// state.
				return EntityService.QueryEntity<UserRevision>(RiaSession, ownerRevision.Id, ownerRevision.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Gets GridSettingsMobile.
		/// </summary>
		[DomainElementProperty]
		public String GridSettingsMobile
		{
			get
			{
				// The mobile layout is kept apart from GridSettings; a missing or null value reads
				// as an empty string, like the other properties.
				String gridSettings = "";
				IDomainElementPropertyRevision prop =
					this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettingsMobile");
				if (prop != null && prop.ValueAsString != null)
				{
					gridSettings = prop.ValueAsString;
				}
				return gridSettings;
			}
		}
	}
}
