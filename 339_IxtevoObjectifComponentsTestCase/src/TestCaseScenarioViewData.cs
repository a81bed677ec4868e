using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseScenarioViewData : ViewData
{
    /// <summary>
    /// Steps belong to their scenario; the serializer emits this nested collection as part of each
    /// scenario entry.
    /// </summary>
    [DataMember]
    public ViewDataCollection<TestCaseScenarioStepViewData> TestCaseScenarioSteps { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public long Position { get; set; }

    [DataMember]
    public EntityId ElementPositionId { get; set; }
}
