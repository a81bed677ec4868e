using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class AttachedByTestCaseViewData : ViewData
{
    [DataMember]
    public string TestCaseName { get; set; }

    [DataMember]
    public string TestCaseStereoTypeName { get; set; }

    [DataMember]
    public byte[] TestCaseCurrentStateIcon { get; set; }

    [DataMember]
    public EntityId TestCaseId { get; set; }

    [DataMember]
    public EntityId TestCaseStereoTypeId { get; set; }

    [DataMember]
    public EntityId TestCaseCurrentStateId { get; set; }

    [DataMember]
    public string TestCaseCurrentStateName { get; set; }
}
