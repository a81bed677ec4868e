using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseHistoryDialogData : ViewData
{
    /// <summary>
    /// Each entry wraps a shared core history entry, so the test case history reuses the element
    /// history contract.
    /// </summary>
    [DataMember]
    public ViewDataCollection<TestCaseHistoryEntryViewData> HistoryEntries { get; set; }

    [DataMember]
    public string Name { get; set; }
}
