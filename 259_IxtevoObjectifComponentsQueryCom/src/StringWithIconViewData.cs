/*
 * Pairs a display value with a name, icon bytes and stereotype hierarchy text.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class StringWithIconViewData : ViewData
    {
        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Returns Value only, so string formatting of an item shows neither Name, Icon nor
        /// StereoTypeHierarchy. A null Value gives null.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public byte[] Icon { get; set; }
    }
}
