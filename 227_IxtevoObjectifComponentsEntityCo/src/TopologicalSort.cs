using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityConflicts
{
    /// <summary>
    /// Orders items so that every item comes before the items that depend on it. Items are added
    /// with Dependency(item) or, with an edge, Dependency(item, dependent); equal items are one node.
    /// </summary>
    public class TopologicalSort<T>
    {
        private readonly Dictionary<T, List<T>> _dependents = new Dictionary<T, List<T>>();
        private readonly List<T> _items = new List<T>();

        public void Dependency(T item)
        {
            Add(item);
        }

        public void Dependency(T item, T dependent)
        {
            Add(item);
            Add(dependent);
            _dependents[item].Add(dependent);
        }

        /// <summary>
        /// True with all items in order when the dependencies have no cycle; false with the items
        /// of one cycle, in dependency order, when they have.
        /// </summary>
        public bool Sort(out Queue<T> result)
        {
            var inDegree = _items.ToDictionary(i => i, i => 0);
            foreach (var dependent in _dependents.Values.SelectMany(d => d))
            {
                inDegree[dependent]++;
            }

            var ready = new Queue<T>(_items.Where(i => inDegree[i] == 0));
            result = new Queue<T>();
            while (ready.Count > 0)
            {
                var item = ready.Dequeue();
                result.Enqueue(item);
                foreach (var dependent in _dependents[item])
                {
                    if (--inDegree[dependent] == 0)
                    {
                        ready.Enqueue(dependent);
                    }
                }
            }

            if (result.Count == _items.Count)
            {
                return true;
            }

            result = FindCycle(inDegree);
            return false;
        }

        /// <summary>
        /// Every item left unsorted has an unsorted predecessor, so walking back from one of them
        /// must meet an item twice; the walk between the two meetings is a cycle.
        /// </summary>
        private Queue<T> FindCycle(Dictionary<T, int> inDegree)
        {
            var left = new HashSet<T>(_items.Where(i => inDegree[i] > 0));
            var predecessor = new Dictionary<T, T>();
            foreach (var item in _items.Where(left.Contains))
            {
                foreach (var dependent in _dependents[item].Where(left.Contains))
                {
                    if (!predecessor.ContainsKey(dependent))
                    {
                        predecessor.Add(dependent, item);
                    }
                }
            }

            var path = new List<T>();
            var current = left.First();
            while (!path.Contains(current))
            {
                path.Add(current);
                current = predecessor[current];
            }

            var cycle = path.Skip(path.IndexOf(current)).ToList();
            cycle.Reverse();
            return new Queue<T>(cycle);
        }

        private void Add(T item)
        {
            if (!_dependents.ContainsKey(item))
            {
                _dependents.Add(item, new List<T>());
                _items.Add(item);
            }
        }
    }
}
