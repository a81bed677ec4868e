using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationEntityWrappers
{
	/// <summary>
	/// The XMI file a user imported last (its path), kept as a domain element under the user.
	/// </summary>
	[DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	public class RecentlyImportedXmiFileSetting : AbstractDomainEntityWrapper
	{
		protected RiaSession RiaSession { get; private set; }

		public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

		public RecentlyImportedXmiFileSetting(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			// The user's extension finds the settings by this name.
			Instance.SubtypeName = typeof(RecentlyImportedXmiFileSetting).FullName;
		}

		public RecentlyImportedXmiFileSetting(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			RiaSession = session;
			Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		/// <summary>
		/// The user whose setting this is: the parent of the record.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public User User
		{
			get { return Instance.GetParentAs<User>(); }
			set { Instance.Parent = value; }
		}

		/// <summary>
		/// The file's path, kept in the property named Path; null while none is stored.
		/// </summary>
		[DomainElementProperty]
		public string Path
		{
			get
			{
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Path");
				return domainElementProperty == null ? null : domainElementProperty.ValueAsString;
			}
			set
			{
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Path");
				if (domainElementProperty == null)
				{
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "Path";
					domainElementProperty.DomainElement = Instance;
				}
				else if (domainElementProperty.ValueAsString == value)
				{
					return;
				}
				domainElementProperty.ValueAsString = value;
				Instance.Touch();
			}
		}

		/// <summary>
		/// No checks or hooks are registered for this setting.
		/// </summary>
		public override string Validate()
		{
			return string.Empty;
		}

		public override void EntityUpdated(string propertyName)
		{
		}

		public override void EntitySaved()
		{
		}

		public override void EntityDeleted()
		{
		}

		public override void EntityLifecycleUpdated()
		{
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
		}
	}
}
