namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
	using System;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

	/// <summary>
	/// Revision of the ReqIfExchangeReference DomainEntityWrapper.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ReqIfExchangeReference))]
	public partial class ReqIfExchangeReferenceRevision : AbstractDomainEntityWrapperRevision
	{
		#region Properties
		/// <summary>
		/// Gets current session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Gets the <see cref="IDomainElementRevision"/> that is extended with the properties and methods of <see cref="ReqIfExchangeReferenceRevision"/>.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }

		/// <summary>
		/// Gets the revision incremental number of the current object.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// Returns 0 when there is no instance, although the constructor never leaves
				// Instance null.
				return this.Instance == null ? 0 : this.Instance.Id;
			}
		}

		/// <summary>
		/// Gets the revision number of the current object.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				return this.Instance == null ? 0 : this.Instance.Version;
			}
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Get the current ObjectRevision instance (XXXRevision).
		/// </summary>
		/// <returns>The current ObjectRevision instance.</returns>
		public override object GetInstance()
		{
			return this.Instance;
		}

		#endregion
		#region Base properties
		/// <summary>
		/// Gets Name.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				// Accessed directly without a null check, relying on the constructor having
				// rejected a null instance.
				return Instance.Name;
			}
		}

		/// <summary>
		/// Gets StereoType.
		/// </summary>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get
			{
				return Instance.StereoType;
			}
		}

		/// <summary>
		/// Gets AllProperties.
		/// </summary>
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReqIfExchangeReferenceRevision"/> class.
		/// </summary>
		/// <param name="session">Current session.</param>
		/// <param name="instance">Revisioned DomainEntityWrapper instance.</param>
		public ReqIfExchangeReferenceRevision(RiaSession session, IDomainElementRevision instance)
		{
			// Both arguments are required; every property reads Instance and the role getters also
			// use the session.
			if (session == null)
			{
				throw new ArgumentNullException(nameof(session));
			}

			if (instance == null)
			{
				throw new ArgumentNullException(nameof(instance));
			}

			this.RiaSession = session;
			this.Instance = instance;
		}
        #endregion
    }
}
