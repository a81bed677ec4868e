using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.Services.DataContracts;
using Ixtevo.RiaFramework.AccessScopes;
using Ixtevo.RiaFramework.Filters;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Carries an error message back in place of a normal result.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ErrorResultViewData : ViewData
    {
        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
