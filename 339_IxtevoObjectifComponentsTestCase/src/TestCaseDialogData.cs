/*
 * Gathers everything a test case dialog shows or edits into one serialized object. It holds text
 * fields such as description, preconditions, test inputs and expected outputs, plus the element's
 * state, variation and history views. Collections hold the scenarios, steps, requirement, use case
 * and file attachment relationships, associated users, and predecessor and successor test cases.
 * TestCaseNodeDialogData wraps this class as SemanticElement, next to the node geometry. There is
 * no logic; each DataMember auto-property is filled by the sender and read as is by the receiver.
 */
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseDialogData : ViewData
{
    [DataMember]
    public ViewDataCollection<TestCaseScenarioViewData> TestCaseScenarios { get; set; }

    /// <summary>
    /// The items are typed only as the ViewData base, so objects of any derived view data type can
    /// sit in this one list.
    /// </summary>
    [DataMember]
    public ViewDataCollection<ViewData> AdditionalChildren { get; set; }

    [DataMember]
    public ElementStateViewData Element { get; set; }

    [DataMember]
    public ViewDataCollection<TestCaseVerifyReqRshpViewData> TestCaseVerifyReqRshps { get; set; }

    [DataMember]
    public ViewDataCollection<TestCaseAttachRshipViewData> ChildTestCaseAttachRships { get; set; }

    [DataMember]
    public ViewDataCollection<TestCaseVerifyUseCaseRshpViewData> TestCaseVerifyUseCaseRshps { get; set; }

    [DataMember]
    public ElementVariationViewData ElementVariation { get; set; }

    [DataMember]
    public ViewDataCollection<TestCaseAssociatedProjectUserViewData> AssociatedProjectUsers { get; set; }

    /// <summary>
    /// Each step carries its own IsDeleted flag. A step marked deleted can therefore still travel
    /// in this collection alongside live steps.
    /// </summary>
    [DataMember]
    public ViewDataCollection<TestCaseDialogTestCaseStepViewData> TestCaseSteps { get; set; }

    [DataMember]
    public DialogSettingsViewData DialogSettings { get; set; }

    [DataMember]
    public ViewDataCollection<TestCaseDialogPredecessorTestCasesViewData> PredecessorTestCases { get; set; }

    [DataMember]
    public ViewDataCollection<TestCaseDialogSuccessorTestCasesViewData> SuccessorTestCases { get; set; }

    /// <summary>
    /// Each entry carries IsPredecessorTestCase. One list thus holds test cases from both
    /// directions, and the flag tells which side an entry came from.
    /// </summary>
    [DataMember]
    public ViewDataCollection<TestCasesFromDeletedControlFlowsData> TestCasesFromDeletedControlFlows { get; set; }

    [DataMember]
    public ElementDialogHistoryViewData ElementDialogHistoryView { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public string PreConditions { get; set; }

    [DataMember]
    public string TestInputs { get; set; }

    [DataMember]
    public string PostConditions { get; set; }

    [DataMember]
    public string ExpectedOutputs { get; set; }

    [DataMember]
    public string Identifier { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public EntityId SliceId { get; set; }

    [DataMember]
    public bool IsCreateVerifyTestCaseRequirementDialog { get; set; }

    /// <summary>
    /// Stored as given. Nothing in this class sorts the collections or checks this value against
    /// the Position fields inside them.
    /// </summary>
    [DataMember]
    public long Position { get; set; }

    /// <summary>
    /// These four flags are independent. None of them is derived here from PredecessorTestCases or
    /// SuccessorTestCases.
    /// </summary>
    [DataMember]
    public bool HasAddSuccessorTestCase { get; set; }

    [DataMember]
    public bool HasAddPredecessorTestCase { get; set; }

    [DataMember]
    public bool HasRemoveSuccessorTestCase { get; set; }

    [DataMember]
    public bool HasRemovePredecessorTestCase { get; set; }

    /// <summary>
    /// Kept as an opaque string. This class neither parses nor validates it.
    /// </summary>
    [DataMember]
    public string TabPositionSettings { get; set; }
}
