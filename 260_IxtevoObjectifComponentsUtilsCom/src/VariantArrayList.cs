/*
 * Keeps objects in a List addressed by 1-based positions, with Add appending, Insert shifting
 * later items back and Remove closing the gap. Any position outside the allowed range throws
 * ArgumentException naming in_lIndex.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UtilsComponent.MTUTIL
{
    public interface IVariantArrayList
    {
        object get_Item(int in_lIndex);
        void put_Item(int in_lIndex, object newVal);
        void putref_Item(int in_lIndex, object newVal);
        void Add(object in_oItem);
        void Insert(int in_lIndex, object in_oItem);
        int Count { get; }
        void Remove(int in_lIndex);
        void Clear();
        IEnumerable<Object> _NewEnum();
    }

    /// <summary>
    /// List addressed by 1-based positions. As in ObjectArrayList, put and putref replace the
    /// element in place.
    /// </summary>
    public class VariantArrayList : IVariantArrayList
    {
        /// <summary>
        /// Lets foreach run over the items in position order.
        /// </summary>
        public IEnumerator<Object> GetEnumerator()
        {
            return _NewEnum().GetEnumerator();
        }

        private List<Object> _vector = new List<Object>();

        public void Add(Object in_oItem)
        {
            _vector.Add(in_oItem);
        }

        /// <summary>
        /// Positions 1..Count+1 are valid, and Count+1 appends. On [a, b], Insert(1, x) gives [x,
        /// a, b] and Insert(3, x) gives [a, b, x].
        /// </summary>
        public void Insert(int in_lIndex, Object in_oItem)
        {
            if (in_lIndex < 1 || in_lIndex > _vector.Count + 1)
            {
                throw new ArgumentException("invalid index", "in_lIndex");
            }

            _vector.Insert(in_lIndex - 1, in_oItem);
        }

        /// <summary>
        /// Position 1 is the first item; 0 and Count+1 both throw.
        /// </summary>
        public Object get_Item(int in_lIndex)
        {
            if (in_lIndex < 1 || in_lIndex > _vector.Count)
            {
                throw new ArgumentException("invalid index", "in_lIndex");

            }

            return _vector[in_lIndex - 1];
        }

        public void put_Item(int in_lIndex, Object newVal)
        {
            if (in_lIndex < 1 || in_lIndex > _vector.Count)
            {
                throw new ArgumentException("invalid index", "in_lIndex");
            }
          
            _vector[in_lIndex - 1] = newVal;
        }

        public void putref_Item(int in_lIndex, Object newVal)
        {
            // Delegates to put_Item, so both share the range check and replace in place.
            put_Item(in_lIndex, newVal);
        }

        public int Count
        {
            get
            {
                return _vector.Count;
            }
            
        }

            /// <summary>
            /// Later items move up by one: Remove(2) on [a, b, c] leaves [a, c].
            /// </summary>
            public void Remove(int in_lIndex)
        {
            if (in_lIndex < 1 || in_lIndex > _vector.Count)
                {
                throw new ArgumentException("invalid index","in_lIndex");
            }
            else
            {
                _vector.RemoveAt(in_lIndex - 1);
            }
        }

        public void Clear()
        {
            _vector.Clear();
        }

        public IEnumerable<Object> _NewEnum()
        {
            // Returns the backing list itself, so enumeration sees later changes, and modifying
            // the list during a foreach makes the enumerator throw.
            return _vector;
        }
	};

}
