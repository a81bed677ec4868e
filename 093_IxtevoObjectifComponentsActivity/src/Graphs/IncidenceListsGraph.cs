/*
 * Holds a directed multigraph with two mirrored adjacency maps: one from each vertex to its
 * targets, one from each vertex to its sources, each pair holding its own list of edges. Every
 * vertex is a key in both maps, and every edge is recorded in both, so the add and remove paths
 * always update the two maps together. Start and final vertices are separate marker sets. Marking
 * a vertex also adds it to the graph, but unmarking it leaves the vertex in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Graphs {
	public class IncidenceListsGraph<TVertex, TEdge>
		where TVertex : class
		where TEdge : class {
		public ISet<TVertex> StartVertices { get; private set; }
		public ISet<TVertex> FinalVertices { get; private set; }
		/// <summary>
		/// Map from source to target to edges. After AddEdge(a, b, e) it holds a → {b → [e]}.
		/// </summary>
		public IDictionary<TVertex, IDictionary<TVertex, List<TEdge>>> OutputIncidenceLists { get; private set; }
		/// <summary>
		/// Mirror of the output map, keyed by target and then source. After AddEdge(a, b, e) it
		/// holds b → {a → [e]}.
		/// </summary>
		public IDictionary<TVertex, IDictionary<TVertex, List<TEdge>>> InputIncidenceLists { get; private set; }
		public int CountFinalVertices { get { return FinalVertices.Count; } }
		public int CountStartVertices { get { return StartVertices.Count; } }
		/// <summary>
		/// Counts the output map's keys. That equals the vertex count, because AddVertex and
		/// RemoveVertex change both maps.
		/// </summary>
		public int CountVertices { get { return OutputIncidenceLists.Count; } }

		public IncidenceListsGraph() {
			StartVertices = new HashSet<TVertex>();
			FinalVertices = new HashSet<TVertex>();
			OutputIncidenceLists = new Dictionary<TVertex, IDictionary<TVertex, List<TEdge>>>();
			InputIncidenceLists = new Dictionary<TVertex, IDictionary<TVertex, List<TEdge>>>();
		}
		
		public void AddVertex(TVertex vertex) {
			if(vertex == null)
				throw new ArgumentNullException("vertex");

			// Adds the vertex to both maps. Adding a vertex that is already present changes
			// nothing and keeps its existing edges.
			AddVertex(vertex, OutputIncidenceLists);
			AddVertex(vertex, InputIncidenceLists);
		}

		private void AddVertex(TVertex vertex
								, IDictionary<TVertex, IDictionary<TVertex, List<TEdge>>> incidenceLists) {
			if(incidenceLists.ContainsKey(vertex))
				return;
			var newList = new Dictionary<TVertex, List<TEdge>>();
			incidenceLists.Add(vertex, newList);
		}

		public void RemoveVertex(TVertex vertex) {
			if(vertex == null)
				throw new ArgumentNullException("vertex");

			// The vertex's own entries go, along with entries for it inside other vertices' maps.
			IDictionary<TVertex, List<TEdge>> links;
			// Takes the pair out of each target's input map. The key lists are copied first so no
			// map is read while entries are being removed.
			if(OutputIncidenceLists.TryGetValue(vertex, out links)) {
				foreach(var target in links.Keys.ToList())
					RemoveEdge(target, vertex, InputIncidenceLists);
			}
			// Likewise takes the pair out of each source's output map, so no other vertex refers
			// to the removed vertex afterward.
			if(InputIncidenceLists.TryGetValue(vertex, out links)) {
				foreach(var source in links.Keys.ToList())
					RemoveEdge(source, vertex, OutputIncidenceLists);
			}
			InputIncidenceLists.Remove(vertex);
			OutputIncidenceLists.Remove(vertex);
			this.StartVertices.Remove(vertex);
			this.FinalVertices.Remove(vertex);
		}

		public void AddStartVertex(TVertex vertex) {
			if(vertex == null)
				throw new ArgumentNullException("vertex");

			// Adds the vertex to the graph first, so a start vertex is always present in both
			// incidence maps.
			this.AddVertex(vertex);

			if(this.StartVertices.Contains(vertex))
				return;

			this.StartVertices.Add(vertex);
		}

		public void RemoveStartVertex(TVertex vertex) {
			if(vertex == null)
				throw new ArgumentNullException("vertex");

			try {
				this.StartVertices
					.Remove(vertex);
			} catch {
			}
		}

		public void ClearStartVertices() {
			this.StartVertices.Clear();
		}

		public void AddFinalVertex(TVertex vertex) {
			if(vertex == null)
				throw new ArgumentNullException("vertex");

			this.AddVertex(vertex);

			if(this.FinalVertices.Contains(vertex))
				return;

			this.FinalVertices.Add(vertex);
		}

		public void RemoveFinalVertex(TVertex vertex) {
			if(vertex == null)
				throw new ArgumentNullException("vertex");

			this.FinalVertices
				.Remove(vertex);
		}

		public void ClearFinalVertices() {
			this.FinalVertices.Clear();
		}

		public void ClearVertices() {
			this.OutputIncidenceLists.Clear();
			this.InputIncidenceLists.Clear();
			this.StartVertices.Clear();
			this.FinalVertices.Clear();
		}

		public void AddEdge(TVertex startVertex, TVertex endVertex, TEdge edge) {
			if(startVertex == null)
				throw new ArgumentNullException("startVertex");
			if(endVertex == null)
				throw new ArgumentNullException("endVertex");
			if(edge == null)
				throw new ArgumentNullException("edge");
			// Both ends must have been added beforehand. This check prevents the
			// KeyNotFoundException that the indexer in the private AddEdge would otherwise throw.
			if(!this.OutputIncidenceLists.ContainsKey(startVertex)
					|| !this.InputIncidenceLists.ContainsKey(endVertex)) {
				throw new InvalidOperationException("Failed to add edge to IncidenceListGraph. Startvertex or endvertex of edge not found in IncidenceListGraph.");
			}
			AddOutgoingEdge(startVertex, endVertex, edge);
			// Records the edge under the end vertex and its source as well, so both traversal
			// directions stay consistent.
			AddIncomingEdge(startVertex, endVertex, edge);
		}

		private void AddIncomingEdge(TVertex sourceVertex, TVertex targetVertex, TEdge edge) {
			AddEdge(targetVertex, sourceVertex, edge, InputIncidenceLists);
		}

		private void AddOutgoingEdge(TVertex sourceVertex, TVertex targetVertex, TEdge edge) {
			AddEdge(sourceVertex, targetVertex, edge, OutputIncidenceLists);
		}

		private void AddEdge(TVertex startVertex, TVertex endVertex, TEdge edge
								, IDictionary<TVertex, IDictionary<TVertex, List<TEdge>>> incidenceLists) {
			// Creates the inner list the first time a pair is linked. A repeated edge is skipped,
			// compared by Equals, so adding the same edge twice leaves one entry.
			var startVertexEntryIncidenceList = incidenceLists[startVertex];
			List<TEdge> endVertexIncidenceList;
			if(!startVertexEntryIncidenceList.TryGetValue(endVertex, out endVertexIncidenceList)) {
				endVertexIncidenceList = new List<TEdge>();
				startVertexEntryIncidenceList.Add(endVertex, endVertexIncidenceList);
			}
			if(endVertexIncidenceList.Contains(edge))
				return;
			endVertexIncidenceList.Add(edge);
		}

		public void RemoveEdge(TVertex startVertex, TVertex endVertex, TEdge edge) {
			if(startVertex == null)
				throw new ArgumentNullException("startVertex");
			if(endVertex == null)
				throw new ArgumentNullException("endVertex");
			if(edge == null)
				throw new ArgumentNullException("edge");

			// The edge argument is only null-checked here. The whole list for the vertex pair is
			// removed, dropping every parallel edge between them.
			RemoveEdge(startVertex, endVertex, OutputIncidenceLists);
			RemoveEdge(endVertex, startVertex, InputIncidenceLists);
		}

		/// <summary>
		/// Does nothing if the start vertex is missing or has no entry for the end vertex.
		/// </summary>
		private void RemoveEdge(TVertex startVertex, TVertex endVertex, IDictionary<TVertex, IDictionary<TVertex, List<TEdge>>> incidenceLists) {
			IDictionary<TVertex, List<TEdge>> startVertexEntryOutgoingLinks;
			if(incidenceLists.TryGetValue(startVertex, out startVertexEntryOutgoingLinks)) {
				startVertexEntryOutgoingLinks.Remove(endVertex);
			}
		}

		public bool IsFinalVertice(TVertex vertex) {
			return FinalVertices.Contains(vertex);
		}

		public bool IsStartVertice(TVertex vertex) {
			return StartVertices.Contains(vertex);
		}
	}
}
