/*
 * Routes string operation ids from the framework's model-service entry point to handlers that
 * prepare test case dialog data, recompute test case ordering positions and delete test cases. The
 * dialog handlers build a TestCaseDialogData for a requirement and a target package through one
 * private helper, QueryTestCaseDialogDataFromRequirement, which both the create-and-reinit path
 * and the two query paths call. The position handlers get a TestCase from the context entity,
 * either directly or through a TestCaseNode, and pass its predecessor and successor control flows
 * to TestCasePositionCalculatorService. Deletion removes the test case's control flows through the
 * session before deleting the test case itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
	/// <summary>
	/// Holds no fields, so each operation depends only on the session, the context entity and the
	/// input view datas passed in for that call.
	/// </summary>
	public class TestCaseDialogService : IModelService
	{
		/// <summary>
		/// Matches operationId exactly and case-sensitively against the case labels and forwards
		/// every argument unchanged; an id with no matching label throws instead of returning null,
		/// so callers must send one of these ids.
		/// </summary>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData returnValue = null;
            switch (operationId)
            {
                case "CreateVeryfiedTestCaseAndInitDialogData":
                    returnValue = CreateVeryfiedTestCaseAndInitDialogData(session, contextEntity , inputViewDatas, filter);
                    break;
                case "QueryCreateRequirementVerifyTestCaseDialogData":
                    returnValue = QueryCreateRequirementVerifyTestCaseDialogData(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryCreateRequirementDerivedTestCaseDialogData":
                    returnValue = QueryCreateRequirementDerivedTestCaseDialogData(session, contextEntity, inputViewDatas, filter);
                    break;
                case "CalculateTestCasePosition":
                    returnValue = CalculateTestCasePosition(session, contextEntity, inputViewDatas, filter);
                    break;
                case "InsertTestCaseNode":
                    returnValue = InsertTestCaseNode(session, contextEntity, inputViewDatas, filter);
                    break;
				case "CalculateTestCasePositionsForTestCaseNodeDialog":
					returnValue = CalculateTestCasePositionsForTestCaseNodeDialog(session, contextEntity, inputViewDatas, filter);
					break;
				case "DeleteTestCase":
					returnValue = DeleteTestCase(session, contextEntity, inputViewDatas, filter);
					break;
				case "CalculateTestCasePositionForNewTestCase":
					returnValue = CalculateTestCasePositionForNewTestCase(session, contextEntity, inputViewDatas, filter);
					break;
				case "CalculateTestCasePositionsForTestCaseNode":
					returnValue = CalculateTestCasePositionsForTestCaseNode(session, contextEntity, inputViewDatas, filter);
					break;
				default:
					throw new Exception(string.Format("Unknown operation id: {0}", operationId));
			}
			return returnValue;
		}

        /// <summary>
        /// Saves the submitted dialog as a new test case, then returns fresh dialog data for a
        /// further test case that verifies the same requirement in the same owner package and
        /// carries the new test case's stereotype. The first input view data must be a
        /// TestCaseDialogData.
        /// </summary>
        public ViewData CreateVeryfiedTestCaseAndInitDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            TestCaseDialogData dialogData = inputViewDatas.FirstOrDefault() as TestCaseDialogData;
            if (dialogData == null)
            {
                throw new ArgumentException("inputViewDatas");
            }

            // InsertViewData persists the dialog contents and returns the id of the stored test
            // case, which is reloaded below as a TestCase entity.
            EntityId savedVeryfiedTestCaseId = ViewDataServiceFactory.InsertViewData(session, dialogData);

            TestCase createdTestCase = EntityService.QueryEntity<TestCase>(session, savedVeryfiedTestCaseId);
            // Only the first verify relationship is read; its target requirement becomes the
            // source of the follow-up dialog data.
            TestCaseVerifyReqRshp verifyRelation = createdTestCase.TestCaseVerifyReqRshps.FirstOrDefault();

            if (verifyRelation == null)
            {
                throw new Exception("verify relationship was not created");
            }

            Requirement verifiedRequirement = verifyRelation.TargetRequirement as Requirement;

            // Flushes the pending insert before the package query and the new-name derivation in
            // the helper run against the session.
            session.Flush();

            // The OwnerEntityId of the submitted dialog is queried as the package for the
            // follow-up dialog data.
            IPackage currentUserPackage = EntityService.QueryEntity<IPackage>(session, dialogData.OwnerEntityId);

            TestCaseDialogData returnData = QueryTestCaseDialogDataFromRequirement(session, verifiedRequirement, currentUserPackage);
            // The helper leaves the element stereotype at its initialised value, so the created
            // test case's stereotype is copied in explicitly.
            returnData.Element.StereoTypeId = EntityService.GetEntityId(session, createdTestCase.StereoType);

            return returnData;
        }

        /// <summary>
        /// The context entity must be a Requirement. The owner package comes from the
        /// SelectTargetDialogSettingElementViewData inputs and is null when there are none or the
        /// first one does not target a package; that null is passed to the helper as the target
        /// package.
        /// </summary>
        public ViewData QueryCreateRequirementVerifyTestCaseDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Requirement verifiedFromRequirement = contextEntity as Requirement;
            if (verifiedFromRequirement == null)
            {
                throw new ArgumentException("Requirement");
            }

            IPackage verifiedTestCaseOwnerPackage = GetTestCaseOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>());

            return QueryTestCaseDialogDataFromRequirement(session, verifiedFromRequirement, verifiedTestCaseOwnerPackage);
        }

        /// <summary>
        /// Query a TestCaseDialogData for the TestCase that verifies the given requirement.
        /// </summary>
        private TestCaseDialogData QueryTestCaseDialogDataFromRequirement(RiaSession session, Requirement verifiedFromRequirement, IPackage targetPackage)
        {
            // Supplies the default name for the new test case.
            TestCaseDeriveService deriveService = new TestCaseDeriveService();

            // Every StereoType member is read without a null check, so the requirement must have a
            // stereotype.
            TestCaseVerifyReqRshpViewData verifyRelationData = new TestCaseVerifyReqRshpViewData
            {
                RequirementId = EntityService.GetEntityId(session, verifiedFromRequirement),
                RequirementName = verifiedFromRequirement.Name,
                RequirementStereoTypeId = EntityService.GetEntityId(session, verifiedFromRequirement.StereoType),
                RequirementStereoTypeName = verifiedFromRequirement.StereoType.Name,
                RequirementStereoTypeHierarchy = verifiedFromRequirement.StereoType.GetStereoTypeHierarchy(session)
            };

            // Initialises the dialog data with targetPackage as owner, 0 and an empty filter list;
            // the fields set below then overwrite the initialised name, description and verify
            // relations.
            TestCaseDialogData returnData = ViewDataServiceFactory.InitViewData<TestCaseDialogData>(session, targetPackage, 0, new List<Filter>());

            returnData.Name = deriveService.GetNewTestCaseName(session, verifiedFromRequirement, targetPackage);
            returnData.Description = verifiedFromRequirement.Content;
            // Replacing the collection leaves exactly one verify relation in the returned data,
            // the one pointing at verifiedFromRequirement.
            returnData.TestCaseVerifyReqRshps = new ViewDataCollection<TestCaseVerifyReqRshpViewData>();
            returnData.TestCaseVerifyReqRshps.Add(verifyRelationData);
            return returnData;
        }

        /// <summary>
        /// Returns the first package from the given list of SelectTargetDialogSettingElementViewData that are given as input to the create verified testcase command.
        /// Null if no package can be found.
        /// </summary>
        public static IPackage GetTestCaseOwnerFromInputViewDatas(RiaSession session, IEnumerable<SelectTargetDialogSettingElementViewData> inputViewDatas)
        {
            IPackage returnValue = null;

            // Only the first element is inspected: if it targets anything other than an IPackage,
            // null is returned even when a later element targets a package.
            if (inputViewDatas.Any())
            {
                // The check is a plain string comparison on the target's entity type id, so only
                // ids equal to the full IPackage interface name match.
                if (inputViewDatas.First().TargetId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
                {
                    returnValue = EntityService.QueryEntity<IPackage>(session, inputViewDatas.First().TargetId);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Needs at least two inputs: the first supplies the owner package through its EntityId,
        /// the last must be a SelectTargetAndStereoTypeDialogData. With three or more inputs, the
        /// ones in between are ignored.
        /// </summary>
        public ViewData QueryCreateRequirementDerivedTestCaseDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (inputViewDatas.Count() < 2)
            {
                throw new ArgumentException("SelectTargetAndStereoTypeDialogData");
            }

            Requirement verifiedFromRequirement = contextEntity as Requirement;
            if (verifiedFromRequirement == null)
            {
                throw new ArgumentException("Requirement");
            }

            IPackage derivedTestCaseOwnerPackage = EntityService.QueryEntity(session, inputViewDatas.First().EntityId) as IPackage;
            if (derivedTestCaseOwnerPackage == null)
            {
                throw new ArgumentException("TargetPackage");
            }

            SelectTargetAndStereoTypeDialogData selectTargetAndStereoTypeDialogData = inputViewDatas.Last() as SelectTargetAndStereoTypeDialogData;
            if (selectTargetAndStereoTypeDialogData == null)
            {
                throw new ArgumentException("SelectTargetAndStereoTypeDialogData");
            }

            TestCaseDialogData dialogData = QueryTestCaseDialogDataFromRequirement(session, verifiedFromRequirement, derivedTestCaseOwnerPackage);
            // The chosen stereotype overrides the initialised one only when the dialog was set to
            // select a stereotype; otherwise the helper's value stays.
            if (selectTargetAndStereoTypeDialogData.IsSelectStereoType)
            {
                dialogData.Element.StereoTypeId = selectTargetAndStereoTypeDialogData.SelectedStereoTypeId;
            }
            // Flags the returned dialog data as the create-verify-test-case dialog for the client.
            dialogData.IsCreateVerifyTestCaseRequirementDialog = true;

            return dialogData;
        }

        /// <summary>
        /// Copies the dialog name onto the context test case, runs up to four order recalculations
        /// chosen by the dialog's flags, then saves the test case; it returns null in every case.
        /// </summary>
        public ViewData CalculateTestCasePosition(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnValue = null;

            TestCaseDialogData dialogDataScreen = inputViewDatas.Where(viewdata => viewdata is TestCaseDialogData).FirstOrDefault() as TestCaseDialogData;
            if (dialogDataScreen == null)
            {
                return null;
            }

            // Entries for control flows removed in the dialog; each is later routed by its
            // IsPredecessorTestCase flag.
            List<TestCasesFromDeletedControlFlowsData> testCasesFromDeleteControlFlow = dialogDataScreen.TestCasesFromDeletedControlFlows.Items;

            TestCase testCase = contextEntity as TestCase;
            if (testCase == null)
            {
                return null;
            }

            testCase.Name = dialogDataScreen.Name;

            // Each add branch needs both its flag and a non-empty list of test cases, so a set
            // flag with an empty list does nothing.
            if (dialogDataScreen.HasAddPredecessorTestCase && dialogDataScreen.PredecessorTestCases.Items.Count != 0)
            {
                TestCasePositionCalculatorService.StartCalculateTestCaseOrderForPredecessorTestCases(session, dialogDataScreen, testCase);
            }

            if (dialogDataScreen.HasAddSuccessorTestCase && dialogDataScreen.SuccessorTestCases.Items.Count != 0)
            {
                TestCasePositionCalculatorService.StartCalculateTestCaseOrderForSuccessorTestCases(session, dialogDataScreen, testCase);
            }

            if (dialogDataScreen.HasRemovePredecessorTestCase && testCasesFromDeleteControlFlow.Count != 0)
            {
                // Both remove branches test the count of the whole list, not the filtered part.
                // For example, with three removed entries, two of them predecessors, the
                // predecessor call gets two entries and the successor call gets one; if all three
                // were predecessors and HasRemoveSuccessorTestCase is set, the successor call gets
                // an empty list.
                TestCasePositionCalculatorService.CalculateTestCaseOrderForRemovedPredecessorTestCases(session, testCase, testCasesFromDeleteControlFlow.Where(tc => tc.IsPredecessorTestCase).ToList());
            }

            if (dialogDataScreen.HasRemoveSuccessorTestCase && testCasesFromDeleteControlFlow.Count != 0)
            {
                TestCasePositionCalculatorService.CalculateRemovedSuccessorTestCasesOrder(session, testCase, testCasesFromDeleteControlFlow.Where(tc => !tc.IsPredecessorTestCase).ToList());
            }

            // Saves the name change and any state the calculator calls left on this test case.
            session.SaveOrUpdate(testCase);

            return returnValue;
        }

        /// <summary>
        /// Recomputes the ordering around the test case that a newly inserted diagram node points
        /// at, then returns fresh TestCaseNodeDialogData owned by the context diagram. Returns null
        /// when the node view data carries no test case.
        /// </summary>
        public ViewData InsertTestCaseNode(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            RequirementsDiagram diagram = contextEntity as RequirementsDiagram;

            TestCaseNodeViewData testCaseNodeViewData = inputViewDatas.Where(x => x is TestCaseNodeViewData).FirstOrDefault() as TestCaseNodeViewData;
            if (testCaseNodeViewData.TestCase == null)
            {
                return null;
            }

            // The test case is reloaded from the session by its entity id instead of being taken
            // from the view data.
            TestCase testCase = EntityService.QueryEntity<TestCase>(session, testCaseNodeViewData.TestCase.EntityId);

            if (testCase.PredecessorTestCases.Count != 0)
            {
                TestCasePositionCalculatorService.StartCalculateTestCaseOrderForPredecessorTestCases(session, testCase);
            }

            if (testCase.SuccessorTestCases.Count != 0)
            {
                TestCasePositionCalculatorService.StartCalculateTestCaseOrderForSuccessorTestCases(session, testCase);
            }

            // The diagram is passed as owner as it came from the cast, so a non-diagram context
            // reaches InitViewData as null.
            return ViewDataServiceFactory.InitViewData(session, typeof(TestCaseNodeDialogData).ToString(), diagram, 0, new List<Filter>());
        }

        /// <summary>
        /// Performs only the add-predecessor and add-successor steps of CalculateTestCasePosition:
        /// it sets no name, handles no removed flows and calls no SaveOrUpdate. It returns null in
        /// every case.
        /// </summary>
        public ViewData CalculateTestCasePositionsForTestCaseNodeDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnValue = null;

            TestCase testCase = null;

            if (contextEntity is TestCaseNode)
            {
                testCase = (contextEntity as TestCaseNode).TestCase;
            }

            // A TestCase context overwrites the test case taken from a node; a node whose TestCase
            // is null ends in the null return below.
            if (contextEntity is TestCase)
            {
                testCase = contextEntity as TestCase;
            }

            if (testCase == null)
            {
                return null;
            }

            // Picks the dialog data by comparing its view data type id string, not by a type test
            // as CalculateTestCasePosition does.
            TestCaseDialogData dialogDataScreen = inputViewDatas.Where(x => x.ViewDataId.ViewDataTypeId == typeof(TestCaseDialogData).ToString()).FirstOrDefault() as TestCaseDialogData;

            if (dialogDataScreen == null)
            {
                return null;
            }

            if (dialogDataScreen.HasAddPredecessorTestCase && dialogDataScreen.PredecessorTestCases.Items.Count != 0)
            {
                TestCasePositionCalculatorService.StartCalculateTestCaseOrderForPredecessorTestCases(session, dialogDataScreen, testCase);
            }

            if (dialogDataScreen.HasAddSuccessorTestCase && dialogDataScreen.SuccessorTestCases.Items.Count != 0)
            {
                TestCasePositionCalculatorService.StartCalculateTestCaseOrderForSuccessorTestCases(session, dialogDataScreen, testCase);
            }

            return returnValue;
        }

        /// <summary>
        /// Accepts a TestCaseNode, whose test case is used, or a TestCase; any other context or a
        /// node without a test case returns null and deletes nothing. Returns null after deleting.
        /// </summary>
        public ViewData DeleteTestCase(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnValue = null;

            TestCase testCase = null;

            if (contextEntity is TestCaseNode)
            {
                testCase = (contextEntity as TestCaseNode).TestCase;
            }
            else if (contextEntity is TestCase)
            {
                testCase = contextEntity as TestCase;
            }
            else
            {
                return null;
            }

            if (testCase == null) return null;

            //Update successor-testcases
            if (testCase.SuccessorTestCases.Count != 0)
            {
                // Control flows on both sides are deleted through the session before the test
                // case, successor flows first, so none of them is left pointing at the deleted
                // test case.
                DeleteSuccessorControlFlows(session, testCase);
            }

            //Update predecessor-testcases
            if (testCase.PredecessorTestCases.Count != 0)
            {
                DeletePredecessorContolFlows(session, testCase);
            }

            session.Delete(testCase);

            return returnValue;
        }

        /// <summary>
        /// Each entry of PredecessorTestCases is cast to TestCaseControlFlow by the foreach, so the
        /// collection must hold only control flows, and each is deleted separately.
        /// </summary>
        public void DeletePredecessorContolFlows(RiaSession session, TestCase testCase)
        {
            foreach (TestCaseControlFlow testCaseControlFlow in testCase.PredecessorTestCases)
            {
                DeletePredecessorContolFlow(session, testCaseControlFlow);
            }
        }

        /// <summary>
        /// Deletes a single control flow; the successor variant below makes the same session call.
        /// </summary>
        public void DeletePredecessorContolFlow(RiaSession session, TestCaseControlFlow testCaseControlFlow)
        {
            session.Delete(testCaseControlFlow);
        }

        /// <summary>
        /// Same as DeletePredecessorContolFlows but over the SuccessorTestCases collection.
        /// </summary>
        public void DeleteSuccessorControlFlows(RiaSession session, TestCase testCase)
        {
            foreach (TestCaseControlFlow testCaseControlFlow in testCase.SuccessorTestCases)
            {
                DeleteSuccessorControlFlow(session, testCaseControlFlow);
            }
        }

        public void DeleteSuccessorControlFlow(RiaSession session, TestCaseControlFlow testCaseControlFlow)
        {
            session.Delete(testCaseControlFlow);
        }

		/// <summary>
		/// Recomputes ordering for a test case that has just been created, then returns fresh
		/// TestCaseDialogData owned by the entity the TestCaseViewData input names. Both
		/// recalculations run when the test case has predecessors and successors.
		/// </summary>
		public ViewData CalculateTestCasePositionForNewTestCase(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
            TestCase testCase = contextEntity as TestCase;

            if (testCase == null)
            {
                return null;
            }

            ViewData viewData = inputViewDatas.Where(ivd => ivd is TestCaseViewData).FirstOrDefault();

            if (viewData == null)
            {
                return null;
            }

            // The owner entity is passed on untyped; its type is not checked before InitViewData.
            object parentPackageObj = EntityService.QueryEntity(session, viewData.OwnerEntityId);

            if (testCase.PredecessorTestCases.Count != 0) //definierte Predecessor TestCases
            {
                TestCasePositionCalculatorService.StartCalculateTestCaseOrderForPredecessorTestCases(session, testCase);
            }

            if (testCase.SuccessorTestCases.Count != 0) //definierte Successor TestCases
            {
                TestCasePositionCalculatorService.StartCalculateTestCaseOrderForSuccessorTestCases(session, testCase);
            }

            return ViewDataServiceFactory.InitViewData(session, typeof(TestCaseDialogData).ToString(), parentPackageObj, 0, new List<Filter>());
        }

        /// <summary>
        /// Recomputes the ordering around a test case reached through a node or given directly,
        /// always returning null. Successor recalculation runs only when the test case has no
        /// predecessors: with one predecessor and two successors only the predecessor call runs;
        /// with none and two successors only the successor call runs.
        /// </summary>
        public ViewData CalculateTestCasePositionsForTestCaseNode(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
            TestCase baseTestCase = null;

            if (contextEntity is TestCaseNode)
            {
                baseTestCase = (contextEntity as TestCaseNode).TestCase;
            }

            if (contextEntity is TestCase)
            {
                baseTestCase = contextEntity as TestCase;
            }

            if (baseTestCase == null)
            {
                return null;
            }

            //berechne die Werte für die Predecessor Testfälle
            if (baseTestCase.PredecessorTestCases.Count != 0)
            {
                TestCasePositionCalculatorService.StartCalculateTestCaseOrderForPredecessorTestCases(session, baseTestCase);
            }

            //berechne die Werte für die Successor Testfälle
            if (baseTestCase.PredecessorTestCases.Count == 0 && baseTestCase.SuccessorTestCases.Count != 0)
            {
                TestCasePositionCalculatorService.StartCalculateTestCaseOrderForSuccessorTestCases(session, baseTestCase);
            }

            return null;
        }

    }
}
