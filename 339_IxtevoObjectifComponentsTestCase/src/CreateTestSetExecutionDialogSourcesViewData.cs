using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class CreateTestSetExecutionDialogSourcesViewData : ViewData
{
    /// <summary>
    /// Shared by the create and add dialogs, so a change to it alters both payloads.
    /// </summary>
    [DataMember]
    public ViewDataCollection<TestSetExecutionSourceViewData> TestSetExecutionSources { get; set; }

    [DataMember]
    public bool UpdateTestSteps { get; set; }

    [DataMember]
    public List<string> SourceStateNames { get; set; }

    [DataMember]
    public bool ObservePredecessorTestCases { get; set; }

    [DataMember]
    public bool ObserveSuccessorTestCases { get; set; }
}
