using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class CreateTestSetExecutionDialogData : ViewData
{
    /// <summary>
    /// Properties and sources travel as separate sub-views, so the add dialog can reuse the sources
    /// view without the properties.
    /// </summary>
    [DataMember]
    public CreateTestSetExecutionDialogPropertiesViewData PropertiesView { get; set; }

    [DataMember]
    public CreateTestSetExecutionDialogSourcesViewData SourcesView { get; set; }

    /// <summary>
    /// Dialog settings travel with the payload, as they do in the test case dialog.
    /// </summary>
    [DataMember]
    public DialogSettingsViewData DialogSettings { get; set; }
}
