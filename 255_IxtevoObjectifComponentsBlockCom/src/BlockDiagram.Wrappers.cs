using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
	/// <summary>
	/// Extensions of BlockDiagramRevision.
	/// </summary>
	public static class BlockDiagramRevisionExtension{


		/// <summary>
		/// Get BlockDiagram revision by revision point id.
		/// </summary>
		/// <param name="wrapper">The wrapper (the latest version).</param>
		/// <param name="session">The session.</param>
		/// <param name="revisionPointId">The revision point Id.</param>
		/// <returns>Found revision instance; null if there's no entity.</returns>
		public static BlockDiagramRevision GetRevisionByRevisionPointId(this Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram wrapper, RiaSession session, long revisionPointId) 
		{
			if(wrapper == null) {
				throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if(session == null) {
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			// Zero counts as an unset revision point and is rejected before any lookup.
			if(revisionPointId == 0) {
				throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}	
			if(wrapper.Instance == null) {
				return null;
			}
			var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// Only an exact BlockDiagram subtype name is wrapped; a revision of another subtype
			// gives null.
			if(revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram"){
				return new BlockDiagramRevision(session, revision);
			}
			return null;
		}

		/// <summary>
		/// Get BlockDiagramRevision revisions by revision time
		/// </summary>
		/// <param name="wrapper">The wrapper (the latest version).</param>
		/// <param name="session">The session.</param>
		/// <param name="startRevisionTime">Start time.</param>
		/// <param name="endRevisionTime">End time.</param>
		/// <exception cref="System.ArgumentException">When at least one parameter is invalid.</exception>
		public static IList<BlockDiagramRevision> GetRevisionsByRevisionTime(
			this Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram wrapper, RiaSession session,
			DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if(wrapper == null) {
				throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if(session == null) {
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}
			// Equal start and end times are allowed, so a single instant can be queried.
			if(startRevisionTime > endRevisionTime) {
				throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}
			IList<BlockDiagramRevision> revisions = new List<BlockDiagramRevision>();

			// A wrapper with no instance yields an empty list, not null, so callers can always
			// iterate the result.
			if(wrapper.Instance == null) {
				return revisions;
			}
			// Revisions of other subtypes are dropped, and the service's order is kept for the
			// rest.
			foreach(var element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((el)=> { return el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram";})) {
				revisions.Add(new BlockDiagramRevision(session, element));
			}
			return revisions;
		}
	}
}
