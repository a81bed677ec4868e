/*
 * Check-out options sent with a query: the computer name and local path, plus flags for recursion,
 * empty directories and working folders, each false until set.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class QueryCheckOutPropertiesViewData : ViewData
    {
        [DataMember]
        public string ComputerName { get; set; }

        [DataMember]
        public string LocalPath { get; set; }

        [DataMember]
        public bool Recursive { get; set; }

        [DataMember]
        public bool EmptyDirectories { get; set; }

        [DataMember]
        public bool UseWorkingFolders { get; set; }
    }
}
