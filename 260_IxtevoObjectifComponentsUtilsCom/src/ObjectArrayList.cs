/*
 * Keeps objects in a List addressed by 1-based positions. Add appends, Insert shifts later items
 * back and Remove closes the gap. An out-of-range position throws a plain Exception. Referencing
 * is a flag that, unlike Collection's, can be set at any time.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.UtilsComponent.MTUTIL
{
    public interface IObjectArrayList
    {
        object get_Item(int in_lIndex);
        void putref_Item(int in_lIndex, object newVal);
        void Add(object in_oItem);
        void Insert(int in_lIndex,object in_oItem);
        int Count { get; }
        void Remove(int in_lIndex);
        void Clear();
        bool Referencing { get; set; }
        IEnumerable<Object> _NewEnum();
    }

    public class ObjectArrayList : IObjectArrayList
    {
        /// <summary>
        /// Lets foreach run over the items in position order.
        /// </summary>
        public IEnumerator<Object> GetEnumerator()
        {
            return _NewEnum().GetEnumerator();
        }
        private List<Object> _vector = new List<Object>();
        private bool _bReferencing = true;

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
                throw new Exception("invalid index");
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
                throw new Exception("invalid index");
            }
            return _vector[in_lIndex-1];
        }

        public void putref_Item(int in_lIndex, Object newVal)
        {
            if (in_lIndex < 1 || in_lIndex > _vector.Count)
            {
                throw new Exception("invalid index");
            }

            // Replaces the item at the given position, so Count stays the same.
            // For example, putref_Item(1, x) on [a, b] gives [x, b].
            _vector[in_lIndex-1] = newVal;
        }

        public int Count
        {
            get {
                return _vector.Count;
            }
  	    }

        /// <summary>
        /// Later items move up by one: Remove(1) on [a, b, c] leaves [b, c].
        /// </summary>
        public void Remove(int in_lIndex)
        {
            if (in_lIndex < 1 || in_lIndex > _vector.Count)
            {
                throw new Exception("invalid index");
            }

            _vector.RemoveAt(in_lIndex - 1);
        }

        /// <summary>
        /// Returns the backing list itself, so enumeration sees later changes, and modifying the
        /// list during a foreach makes the enumerator throw.
        /// </summary>
        public IEnumerable<Object> _NewEnum()
        {
            return _vector;
        }

        public void Clear()
        {  
            _vector.Clear();
        }

        public bool Referencing
        {
            get 
            {
                return _bReferencing;
            }
            set 
            {
                _bReferencing = value;
            }
        }

    }
}
