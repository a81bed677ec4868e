/*
 * Data contract derived from ViewData that carries a single serialized flag, HasWarnings, which
 * stays false unless set. It uses the same contract namespace as the other view data classes.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlueProductImportComponent/BlueProductImportViewDatas")]
    public class ImportStatusViewData : ViewData
    {
        [DataMember]
        public bool HasWarnings { get; set; }
    }
}
