/*
 * Holds view data either unloaded, with Items null and only Count and CountPerViewDataType known,
 * or loaded, with Items holding the elements. The constructors pick the state, and Add moves any
 * instance to the loaded one while clearing both counts, so these members leave Count at 0
 * whenever Items is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.RiaFramework.RiaViewData
{
    [DataContract(Namespace = "http://framework.example/RiaFramework/RiaViewData")]
    public class LazyViewDataCollection<ViewDataType> where ViewDataType : ViewData
    {
        /// <summary>
        /// With EmitDefaultValue off, a Count of 0, as in every loaded collection built here, is
        /// left out of the serialized form.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public long Count { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public List<ViewDataType> Items { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsSubset { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Dictionary<string, long> CountPerViewDataType { get; private set; }

        /// <summary>
        /// Loaded means only that Items is non-null, so an empty list still counts as loaded.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return Items != null;
            }
        }

        /// <summary>
        /// A loaded collection with no items yet.
        /// </summary>
        public LazyViewDataCollection() : this(new List<ViewDataType>())
        {
        }

        public LazyViewDataCollection(long count)
        {
            if (count < 0)
            {
                throw new ArgumentException("Count must be >= 0.", "count");
            }
            Count = count;
            Items = null;
            CountPerViewDataType = new Dictionary<string, long>();
        }

        public LazyViewDataCollection(List<ViewDataType> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            Count = 0;
            Items = items;
            CountPerViewDataType = new Dictionary<string, long>();
        }

        /// <summary>
        /// Sums the per-type counts, e.g. {"A": 2, "B": 3} gives Count 5, rejects any negative
        /// entry, and copies the dictionary so later changes to the argument do not reach this
        /// instance.
        /// </summary>
        public LazyViewDataCollection(Dictionary<string, long> countPerViewDataType)
        {
            long totalCount = 0;
            foreach (var viewDataTypeName in countPerViewDataType.Keys)
            {
                if (countPerViewDataType[viewDataTypeName] < 0)
                {
                    throw new ArgumentException(string.Format("Count must be >= 0 for type '{0}'.", viewDataTypeName));
                }
                totalCount += countPerViewDataType[viewDataTypeName];
            }
            Count = totalCount;
            Items = null;
            CountPerViewDataType = new Dictionary<string, long>(countPerViewDataType);
        }

        public void Add(ViewDataType item)
        {
            // The counts describe only the unloaded state, so they are dropped once real items
            // exist.
            Count = 0;
            CountPerViewDataType = new Dictionary<string, long>();
            if (Items == null) 
            {
                Items = new List<ViewDataType>();
            }
            Items.Add(item);
        }
    }
}
