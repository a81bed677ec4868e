/*
 * Wraps one historical revision of a CognitiveServicesSettings element and exposes its data as
 * typed, read-only properties. The constructor binds the wrapper to a session and an
 * IDomainElementRevision. Basic members read straight from that revision. The boolean setting is
 * looked up by name among its domain element properties. The owning user is taken from the parent
 * or queried through the session. The extension class is the entry point from a live
 * CognitiveServicesSettings wrapper: it fetches revisions by revision point or by time range,
 * keeps only those whose SubtypeName names this type, and wraps each one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions
{
    /// <summary>
	/// Revision of domain entity wrapper 'CognitiveServicesSettings'.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(CognitiveServicesSettings))]
	public class CognitiveServicesSettingsRevision : AbstractDomainEntityWrapperRevision
	{
		#region Internal properties and methods ***************************************************
		#region Properties **************************************************************************/
		/// <summary>
		/// Gets Ria Session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		#endregion Properties ***********************************************************************
		#endregion Internal properties and methods **************************************************


		#region Public properties and methods ******************************************************
		#region Properties ***************************************************************************
		/// <summary>
		/// Gets instance.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }

		#region Domain Entity Element Instance Properties
		/// <summary>
		/// Gets id of element instance.
		/// </summary>
		[DomainElementInstanceProperty]
        public long Id => Instance != null ? Instance.Id : 0;

        /// <summary>
		/// Gets version of element instance.
		/// </summary>
		[DomainElementInstanceProperty]
        public long Version => Instance != null ? Instance.Version : 0;
        #endregion Domain Entity Element Instance Properties
		#endregion Properties ************************************************************************


		#region Methods ******************************************************************************

        /// <inheritdoc />
        public override object GetInstance()
        {
            // Returns the revision passed to the constructor, typed as object to match the
            // override; it is never null, because the setter is private and the constructor
            // rejects null.
            return Instance;
        }

        #region Element Instance Properties

        /// <summary>
		/// Gets name of element instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name => Instance.Name;

        /// <summary>
		/// Gets StereoType of element instance.
		/// </summary>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType => Instance.StereoType;

        /// <summary>
		/// Gets properties of element instance.
		/// </summary>
		[Subsets(typeof (IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;
        #endregion Element Instance Properties


		#region Constructor Methods ******************************************************************

		/// <summary>
		/// Initializes a new instance of the <see cref="CognitiveServicesSettingsRevision"/> class.
		/// </summary>
		/// <param name="session">Ria Session object to be used to retrieve the instance.</param>
		/// <param name="instance">DomainEntityRevision or Element revision to be used.</param>
		public CognitiveServicesSettingsRevision(RiaSession session, IDomainElementRevision instance)
		{
			// Both arguments are required: DatabaseUser needs the session to query an owner that
			// is not already a DatabaseUserRevision, and Name, StereoType, AllProperties and the
			// setting getter dereference Instance without a null check.
			if (session == null)
			{
				throw new ArgumentNullException(nameof(session));
			}

			if (instance == null)
			{
				throw new ArgumentNullException(nameof(instance));
			}

			// These are the only assignments, since both setters are private, so a wrapper stays
			// bound to one session and one revision for its whole lifetime.
			RiaSession = session;

            this.Instance = instance;
		}
        # endregion Constructor Methods ***************************************************************


        #region Domain Element Instance Properties ****************************************************

		/// <summary>
		/// Gets AutomaticallyOpenQualityAssessmentOutput value.
		/// </summary>
		[DomainElementProperty]
		public bool AutomaticallyOpenQualityAssessmentOutput
		{
			get
			{
				// This default is returned when the setting is absent or stored without a boolean
				// value, so an unset flag reads the same as an explicit false.
				var value = false;
				// The setting is matched by its exact property name, and the first match wins; the
				// search runs again on every read because nothing is cached.
				var domainProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AutomaticallyOpenQualityAssessmentOutput");
				if (domainProperty != null)
				{
					// ValueAsBool is nullable, and only a present value replaces the default.
					if (domainProperty.ValueAsBool != null)
					{
						value = domainProperty.ValueAsBool.Value;
					}
				}

				return value;
			}
		}

		/// <summary>
		/// Gets Owner value.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual DatabaseUserRevision DatabaseUser
		{
			get
			{
				// The owner is the revision's parent, and a revision without a parent yields null.
				var owner = this.Instance?.Parent;
				if (owner == null)
				{
					return null;
				}

				// A parent that already is a DatabaseUserRevision is returned as is, with no
				// query.
				if (owner is DatabaseUserRevision ownerByCast)
				{
					return ownerByCast;
				}

				// Otherwise the owner is fetched through the session by its Id together with the
				// parent's ContextRevisionPointId; for example, a parent with Id 42 and context
				// point 7 is queried as (42, 7).
				return EntityService.QueryEntity<DatabaseUserRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
			}
		}
		#endregion


		#endregion Methods ***************************************************************************
		#endregion Public properties and methods ****************************************************
	}

	/// <summary>
	/// Extension class for <see cref="CognitiveServicesSettingsRevision"/>.
	/// </summary>
	public static class CognitiveServicesSettingsRevisionExtension
	{
        /// <summary>
		/// Gets CognitiveServicesSettingsRevision by RevisionPointId.
		/// </summary>
		/// <param name="wrapper">CognitiveServicesSettingsRevision wrapper.</param>
		/// <param name="session">Ria session.</param>
		/// <param name="revisionPointId">id of RevisionPoint.</param>
		/// <returns>CognitiveServicesSettingsRevision.</returns>
		public static CognitiveServicesSettingsRevision GetRevisionByRevisionPointId(this CognitiveServicesSettings wrapper, RiaSession session, long revisionPointId)
		{
			// The arguments are checked before anything is fetched. A revisionPointId of 0 counts
			// as unset and is rejected, while any other value, including a negative one, is passed
			// through.
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
			}

			// The revision found at that point may belong to another subtype, so it is wrapped
			// only when its SubtypeName is the full CognitiveServicesSettings type name;
			// otherwise, or when no revision exists, the result is null.
			var revisionBase = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			if (revisionBase != null && revisionBase.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.CognitiveServicesSettings")
            {
                return new CognitiveServicesSettingsRevision(session, revisionBase);
            }

            return null;
		}

        /// <summary>
		/// Gets CognitiveServicesSettingsRevision by RevisionTime.
		/// </summary>
		/// <param name="wrapper">CognitiveServicesSettingsRevision wrapper.</param>
		/// <param name="session">Ria session.</param>
		/// <param name="startRevisionTime">Start revision time.</param>
		/// <param name="endRevisionTime">End Revision time.</param>
		/// <returns>CognitiveServicesSettings revision list.</returns>
		public static IList<CognitiveServicesSettingsRevision> GetRevisionsByRevisionTime(this CognitiveServicesSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			// Equal start and end times are accepted, and only a reversed range is rejected.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
			}

            var revisions = new List<CognitiveServicesSettingsRevision>();

			// A wrapper without an underlying element yields an empty list rather than an error.
			if (wrapper.Instance == null)
			{
				return revisions;
			}

			// Revisions of other subtypes are skipped, and each remaining one gets a new wrapper,
			// in the order GetRevisionsByRevisionTime yields them.
			foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.CognitiveServicesSettings"))
			{
				revisions.Add(new CognitiveServicesSettingsRevision(session, revision));
			}

			// The result is never null; it is empty when nothing in the range matches.
			return revisions;
		}
	}
}
