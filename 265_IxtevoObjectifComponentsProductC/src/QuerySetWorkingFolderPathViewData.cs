/*
 * Request to set a working folder path, with flags for applying it recursively and for including
 * the parent directory. Both flags are false until set.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class QuerySetWorkingFolderPathViewData : ViewData
    {
        [DataMember]
        public string FilePath { get; set; }

        [DataMember]
        public bool Recursive { get; set; }

        [DataMember]
        public bool IncludeParentDirectory { get; set; }
    }
}
