using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class CreateTestSetExecutionDialogPropertiesViewData : ViewData
{
    /// <summary>
    /// The properties view combines the element state, variation, history and variation
    /// configuration views into one serialized object.
    /// </summary>
    [DataMember]
    public ElementStateViewData Element { get; set; }

    [DataMember]
    public ElementVariationViewData ElementVariation { get; set; }

    [DataMember]
    public ElementDialogHistoryViewData ElementDialogHistoryView { get; set; }

    /// <summary>
    /// The variation configuration view appears only here among the dialog payloads shown.
    /// </summary>
    [DataMember]
    public ElementVariationConfigurationViewData ElementVariationConfigurationView { get; set; }

    [DataMember]
    public string Name { get; set; }
}
