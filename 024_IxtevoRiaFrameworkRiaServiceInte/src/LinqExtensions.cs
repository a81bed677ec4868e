/*
 * Extension methods that walk tree-shaped objects through caller-supplied parent or children
 * selectors, plus a ForEach that tolerates null. WithParents and Root climb by calling the parent
 * function until it returns null. WithChildren and WithElements walk depth-first in pre-order
 * through nested iterators, so work happens lazily as the result is enumerated.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    public static class LinqExtensions
    {
        /// <summary>
        /// Pushes the chain from item up to its topmost ancestor onto a stack and yields it root
        /// first; for C whose parent is B whose parent is A, the order is A, B, C. A null item
        /// yields nothing, and the parent chain must end in null for the loop to stop.
        /// </summary>
        public static IEnumerable<T> WithParents<T>(this T item, Func<T, T> parentFunc)
        {
            var items = new Stack<T>();

            T current = item;
            while (current != null)
            {
                items.Push(current);
                current = parentFunc(current);
            }

            while (items.Count > 0)
            {
                yield return items.Pop();
            }
        }

        public static IEnumerable<T> WithChildren<T>(this T item, Func<T, IEnumerable<T>> childrenFunc)
        {
            // Each node is yielded before its children are requested, and a null children sequence
            // is treated as a leaf.
            yield return item;
            IEnumerable<T> children = childrenFunc(item);
            if (children != null)
            {
                foreach (var child in children)
                {
                    foreach (var pathItem in child.WithChildren(childrenFunc))
                        yield return pathItem;
                }
            }
        }

        public static IEnumerable<T> WithChildren<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childrenFunc)
        {
            foreach (var item in items)
            {
                foreach (var pathItem in item.WithChildren(childrenFunc))
                    yield return pathItem;
            }
        }

        public static IEnumerable<T> WithElements<T>(this T item, Func<T, IEnumerable<T>> selectElementsFunc)
        {
            yield return item;
            IEnumerable<T> elements = selectElementsFunc(item);
            if (elements != null)
            {
                foreach (var child in elements)
                {
                    // Descends with WithChildren using the same selector, so below the first level
                    // this walk is the same as WithChildren.
                    foreach (var pathItem in child.WithChildren(selectElementsFunc))
                        yield return pathItem;
                }
            }
        }

        public static IEnumerable<T> WithElements<T>(this IEnumerable<T> items,
                                                      Func<T, IEnumerable<T>> selectElementsFunc)
        {
            foreach (var item in items)
            {
                foreach (var pathItem in item.WithElements(selectElementsFunc))
                    yield return pathItem;
            }
        }

        /// <summary>
        /// returns the root of this hierchical structure
        /// </summary>
        public static T Root<T>(this T item, Func<T, T> parentFunc)
        {
            T current = item;
            // Unlike WithParents, this calls parentFunc on item before any null check, and an item
            // without a parent is returned as its own root.
            T parent = parentFunc(current);
            while (parent != null)
            {
                current = parent;
                parent = parentFunc(current);
            }
            return current;
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> actionToExecute)
        {
            // A null sequence or a null action makes this a silent no-op instead of throwing.
            if (items == null || actionToExecute == null)
            {
                return;
            }

            foreach (var item in items)
            {
                actionToExecute(item);
            }
        }
    }
}
