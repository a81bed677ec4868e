using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappersRevisions
{
	/// <summary>
	/// CustomizedViewTypeSettingsRevisionExtension class is used to extend the CustomizedViewTypeSettings
	/// wrapper with revision specific methods.
	/// </summary>
	public static class CustomizedViewTypeSettingsRevisionExtension
	{
		/// <summary>
		/// Gets the revisions by revision point id.
		/// </summary>
		/// <param name="wrapper">The wrapper.</param>
		/// <param name="session">The session.</param>
		/// <param name="revisionPointId">The revision point id.</param>
		/// <returns> The revision wrapper pointing to the data at a specific time.</returns>
		/// <exception cref="T:System.ArgumentException">DomainEntityWrapper cannot be null;wrapper
		/// or
		/// RiaSession cannot be null;session
		/// or
		/// RevisionPointId is not set;revisionPointId.</exception>
		public static CustomizedViewTypeSettingsRevision GetRevisionByRevisionPointId(this CustomizedViewTypeSettings wrapper, RiaSession session, long revisionPointId)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Zero is treated as "not set", so it cannot be used to ask for a real revision point.
			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}

			// The lookup is made on the underlying element; the wrapper only adds the type check
			// and the wrapping.
			IDomainElementRevision instance = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// The revision must be stored as this settings type; an element of another subtype at
			// that point yields null, not a wrapper of the wrong kind.
			if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers.CustomizedViewTypeSettings")
			{
				return new CustomizedViewTypeSettingsRevision(session, instance);
			}
			return null;
		}

		/// <summary>
		/// Gets the revision wrappers by date range from session and element.
		/// </summary>
		/// <param name="wrapper">The wrapper.</param>
		/// <param name="session">The session.</param>
		/// <param name="startRevisionTime">The start revision time.</param>
		/// <param name="endRevisionTime">The end revision time.</param>
		/// <returns>The revision wrappers within the given time range.</returns>
		/// <exception cref="T:System.ArgumentException">
		/// DomainEntityWrapper cannot be null;wrapper
		/// or
		/// RiaSession cannot be null;session
		/// or
		/// Start revision time can't be bigger than end date;startRevisionTime
		/// </exception>
		public static IList<CustomizedViewTypeSettingsRevision> GetRevisionsByRevisionTime(this CustomizedViewTypeSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Equal start and end times are allowed, which asks for a single instant; only a
			// reversed range is rejected.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}
			IList<CustomizedViewTypeSettingsRevision> result = new List<CustomizedViewTypeSettingsRevision>();
			// Without an underlying element there is no history to read, so an empty list is
			// returned instead of an exception.
			if (wrapper.Instance == null)
			{
				return result;
			}
			// Revisions of other subtypes in the range are dropped, so the list may be shorter
			// than the raw revision history; order follows the underlying query.
			foreach (IDomainElementRevision rev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers.CustomizedViewTypeSettings"))
			{
				result.Add(new CustomizedViewTypeSettingsRevision(session, rev));
			}

			return result;
		}
	}
}
