using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram
{
	/// <summary>
	/// A shared part of a multi edges, i.e. a part that 
	/// - is the (connected) target of more than one edge (at least one of which is a multi edge), or
	/// - is the (connected) source of more than one edge (at least one of which is a multi edge) - with or without 
	///   being a target of another (regular) edge. 
	/// Special case for multi-edge: A multi-edge cannot have more than one source parts. Such a part must always 
	/// consist of a pseudo node and multiple unique parts starting from the fork waypoint. The pseudo node is also 
	/// always connected either to an empty target anchor of a node or to a target template instance anchor.
	/// </summary>
	public abstract partial class MultiEdgeSharedPartViewModel : GraphEdgePartViewModel
	{
		/// <summary>
		/// Constructor
		/// </summary>
		protected MultiEdgeSharedPartViewModel()
		{
			// ForkWaypoint is derived from the waypoint array, so a change to that array must also
			// be announced as a ForkWaypoint change for bindings to update.
			PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(WaypointsAsArray))
					FirePropertyChanged(nameof(ForkWaypoint));
			};
		}
		/// <summary>
		/// Only sub-parts can have following shared parts (due to the fact that at least one of these sub-parts is a 
		/// multi-edge).
		/// </summary>
		public abstract ObservableCollection<MultiEdgeSharedPartViewModel> FollowingSharedParts { get; }

		/// <summary>
		/// All parts that are not shared parts, i.e. do not merge to a joint node with other edges. Note that no 
		/// unique part has both a target point and a pseudo node (consisting of the spawning edges' shared part source 
		/// point) as a source. If the pseudo node exists, the part is in fact a (bridge) shared part. 
		/// The part usually has a node as its source. Other subclasses -- MultiEdgeSubPartViewModel in particular -- 
		/// may also allow a bridge point (belonging to a parent part) or the tentative part's source point as their 
		/// source.
		/// </summary>
		public abstract ObservableCollection<MultiEdgeUniquePartViewModel> UniqueParts { get; }

		/// <summary>
		/// Returns the fork waypoint of this shared part. All shared part have this wayout, except for the pseudo root 
		/// shared part.
		/// Returns an empty position if this part has no waypoints or no edge.
		/// </summary>
		public Position ForkWaypoint
		{
			get
			{
				Position result = new Position();
				// Assumes WaypointsAsArray is never null; an empty array yields the default
				// position instead of failing.
				int waypointCount = WaypointsAsArray.Length;
				GraphEdgeViewModel edge = Edge;

				if (waypointCount != 0 && edge != null)
				{
					// On a source join the fork is the last waypoint, otherwise the first; a
					// temporary part uses the temporary join kind instead of the current one.
					// Example: 4 waypoints with a source join give index 3.
					int waypointIdx = IsTemporary
						? edge.TmpEdgeJoinKind == EdgeJoinKind.Source
							? waypointCount - 1
							: 0
						: edge.CurrentEdgeJoinKind == EdgeJoinKind.Source
							? waypointCount - 1
							: 0;
					// A copy is returned rather than the stored waypoint, so callers can change
					// the result without moving the edge.
					Position waypoint = WaypointsAsArray[waypointIdx];
					result.X = waypoint.X;
					result.Y = waypoint.Y;
				}

				return result;
			}
		}

		/// <summary>
		/// Returns the array index of the waypoint returned by the ForkWaypoint property.
		/// </summary>
		public int ForkIndex => Edge != null &&
			(IsTemporary ? Edge.TmpEdgeJoinKind : Edge.CurrentEdgeJoinKind) == EdgeJoinKind.Source
			? WaypointsAsArray.Length - 1
			: 0;

		/// <summary>
		/// Returns an enumerable containing all semantic elements for this shared part and all (transitively) following 
		/// shared parts and their unique parts.
		/// </summary>
		public IEnumerable<ViewModel> GetSemanticElements()
		{
			// Deferred: nothing is read until the caller enumerates, so the result reflects the
			// collections at that time.
			IEnumerable<ViewModel> semanticElements = UniqueParts.Select(up => up.SemanticElement);

			// Recurses through following shared parts; a cycle among them would never end.
			foreach (MultiEdgeSharedPartViewModel followingSharedPart in FollowingSharedParts)
			{
				semanticElements = semanticElements.Concat(followingSharedPart.GetSemanticElements());
			}

			return semanticElements;
		}

		/// <summary>
		/// If this shared part ends up having exactly one unique part (or following shared part) after a part has 
		/// been removed from the shared part, then force the corresponding edge to be refreshed.
		/// </summary>
		protected void ChildPartsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only removals can bring the part down to a single child; adds and other actions are
			// ignored.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Remove:
					int uniquePartCount = UniqueParts.Count;
					int followingSharedPartCount = FollowingSharedParts.Count;

					// With exactly one child left the fork is no longer needed, so the edge is
					// redrawn; skipped when automatic asynchronous refresh is on.
					if (uniquePartCount + followingSharedPartCount == 1 &&
					    !ViewModelService.Instance.UseAutomaticAsyncRefresh)
					{
						// The topmost shared part forces its whole edge to update, while a nested
						// one only flags itself.
						if (IsTopmostSharedPart)
							Edge.ForceUpdate = true;
						else
							ForceUpdate = true;
					}
					break;
			}
		}
	}
}
