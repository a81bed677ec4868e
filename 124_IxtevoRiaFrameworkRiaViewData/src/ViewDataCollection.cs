using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.RiaFramework.RiaViewData
{
    [DataContract(Namespace = "http://framework.example/RiaFramework/RiaViewData")]
    public class ViewDataCollection<ViewDataType> where ViewDataType : ViewData
    {
        #region ctor

        /// <summary>
        /// An empty collection starts with an empty list, never null.
        /// </summary>
        public ViewDataCollection()
            : this(null)
        {
        }

        /// <summary>
        /// The supplied list is kept as is, so caller changes remain visible.
        /// </summary>
        public ViewDataCollection(List<ViewDataType> items)
        {
            if (items == null)
            {
                Items = new List<ViewDataType>();
            }
            else
            {
                Items = items;
            }
        }
        #endregion

        /// <summary>
        /// Dynamic Items
        /// </summary>
        [DataMember]
        public List<ViewDataType> Items { get; private set; }

        /// <summary>
        /// <see langword="true"/> if the collection is a filtered from a
        /// larger collection. Default is <see langword="false"/>.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsFiltered { get; set; }

        /// <summary>
        /// <see langword="true"/> if the collection is a subset
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsSubset { get; set; }

        public void Add(ViewDataType item)
        {
            Items.Add(item);
        }
    }
}
