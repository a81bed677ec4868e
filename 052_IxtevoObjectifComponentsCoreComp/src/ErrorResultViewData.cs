/*
 * Reports a failure back to the caller as a single error message string inside serializable
 * ViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ErrorResultViewData : ViewData
    {
        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
