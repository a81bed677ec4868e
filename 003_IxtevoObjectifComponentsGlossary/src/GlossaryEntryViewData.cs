using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas
{
    /// <summary>
    /// An empty contract still serializes whatever the ViewData base declares, using this
    /// namespace.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GlossaryComponent/GlossaryViewDatas")]
    public class GlossaryEntryViewData : ViewData
    {
    }
}
