/*
 * Describes one file in a product query: its names and paths, checksum, attributes, size and its
 * check-out state for the current user.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class QueryFileProductViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string NewName { get; set; }
        [DataMember]
        public string RootPath { get; set; }
        [DataMember]
        public string Checksum { get; set; }
        /// <summary>
        /// Attributes travel as a plain long rather than an enum, so readers convert them
        /// themselves.
        /// </summary>
        [DataMember]
        public long FileAttributes { get; set; }
        [DataMember]
        public string WorkingFolderPath { get; set; }
        [DataMember]
        public EntityId CheckOutUserId { get; set; }
        [DataMember]
        public string CheckOutUserFullName { get; set; }
        /// <summary>
        /// This flag and IsCheckedByCurrentUser below are set independently, and nothing here keeps
        /// them in agreement.
        /// </summary>
        [DataMember]
        public bool IsAlreadyCheckedOutByCurrentUser { get; set; }
        [DataMember]
        public string CheckOutPath { get; set; }
        [DataMember]
        public string FullPath { get; set; }
        /// <summary>
        /// A double, like MaxFileSize on directories.
        /// </summary>
        [DataMember]
        public double FileSize { get; set; }
        [DataMember]
        public Boolean IsCheckedByCurrentUser { get; set; }
    }
}
