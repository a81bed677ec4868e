/*
 * Derives test cases from requirements reached through a package tree or an activity tree, or
 * creates one test case that verifies a single requirement. ExecuteCommand dispatches by operation
 * id to three public entry points. The two derive entry points read the target package and two
 * flags from the first dialog data into a TestCaseDeriveSettings, walk the packages or activities,
 * and pass each requirement to DeriveRequirement. A list of requirement ids shared within one run
 * keeps each requirement to one new test case per run. Every test case is created in
 * CreateTestCaseForRequirement, which checks create rights, builds and names the test case, links
 * it to the requirement and saves both.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
    public class TestCaseDeriveService : IModelService
    {
        /// <summary>
        /// Matches operationId exactly (case-sensitive string equality) and throws for any other
        /// value; the result is whatever the handler returns, and all three handlers return null.
        /// </summary>
        public RiaViewData.ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            RiaViewData.ViewData outgoingViewData = null;
            if (operationId == "DeriveTestCasesFromPackage")
            {
                outgoingViewData = DeriveTestCasesFromPackage(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeriveTestCasesFromActivity")
            {
                outgoingViewData = DeriveTestCasesFromActivity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateRequirementVerifyTestCase")
            {
                outgoingViewData = CreateRequirementVerifyTestCase(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return outgoingViewData;


        }
        /// <summary>
        /// The context entity must be an IPackage, otherwise ArgumentException; the target package
        /// comes from the dialog data, not from the context.
        /// </summary>
        public RiaViewData.ViewData DeriveTestCasesFromPackage(RiaSession session, object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IPackage verifiedFromPackage = contextEntity as IPackage;
            if (verifiedFromPackage == null)
                throw new ArgumentException("contextEntity");

            List<SelectTargetForDeriveTestCaseDialogData> selectedTargetViewDataList = inputViewDatas.OfType<SelectTargetForDeriveTestCaseDialogData>().ToList();

            IPackage testCaseOwner = GetTestCaseOwnerFromInputViewDatas(session, selectedTargetViewDataList);
            if (testCaseOwner == null)
            {
                throw new Exception("Package could not be found");
            }
            
            // Create rights on the target package are checked here once, before any requirement is
            // visited, so a missing right fails before any test case is built;
            // CreateTestCaseForRequirement repeats the check for each creation.
            var targetPackageId = EntityService.GetEntityId(session, testCaseOwner);
            if (!targetPackageId.HasCreateAccessKind())
            {
                throw new InsufficientAccessRightsException(RiaAccessScopes.AccessKind.Create, targetPackageId.ElementAccessKind, "_MESSAGE_|InsufficientAccessRightsException");
            }

            // Only the first dialog data entry supplies the flags; any further entries are
            // ignored.
            var selectedTargetViewData = selectedTargetViewDataList.FirstOrDefault();
            if (selectedTargetViewData == null)
            {
                throw new NullReferenceException();
            }


            TestCaseDeriveSettings testCaseDeriveSettings = new TestCaseDeriveSettings
            {
                targetPackage = testCaseOwner,
                onlyForReqWithoutTestCase = selectedTargetViewData.OnlyForRequirementsWithoutTestCase,
                deriveTestCaseFromRefinedReq = selectedTargetViewData.DeriveTestCaseFromRefinedRequirements,
            };

            // A fresh id list per call means duplicates are suppressed only within this run; test
            // cases from earlier runs are skipped only when onlyForReqWithoutTestCase is set.
            DeriveTestCasesFromPackage(session, verifiedFromPackage, testCaseDeriveSettings, new List<long>());

            return null;
        }

        /// <summary>
        /// Unlike the package entry point, there is no upfront create-rights check on the target
        /// package; a missing right surfaces at the first CreateTestCaseForRequirement call.
        /// </summary>
        public RiaViewData.ViewData DeriveTestCasesFromActivity(RiaSession session, object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Activity verifiedFromActivity = contextEntity as Activity;
            if (verifiedFromActivity == null)
                throw new ArgumentException("contextEntity");

            List<SelectTargetForDeriveTestCaseDialogData> selectedTargetViewDataList = inputViewDatas.OfType<SelectTargetForDeriveTestCaseDialogData>().ToList();

            IPackage testCaseOwner = GetTestCaseOwnerFromInputViewDatas(session, selectedTargetViewDataList);
            if (testCaseOwner == null)
            {
                throw new Exception("Package could not be found");
            }

            var selectedTargetViewData = selectedTargetViewDataList.FirstOrDefault();
            if (selectedTargetViewData == null)
            {
                throw new NullReferenceException();
            }

            TestCaseDeriveSettings testCaseDeriveSettings = new TestCaseDeriveSettings
            {
                targetPackage = testCaseOwner,
                onlyForReqWithoutTestCase = selectedTargetViewData.OnlyForRequirementsWithoutTestCase,
                deriveTestCaseFromRefinedReq = selectedTargetViewData.DeriveTestCaseFromRefinedRequirements,
            };

            DeriveTestCasesFromActivity(session, verifiedFromActivity, testCaseDeriveSettings);

            return null;
        }

        /// <summary>
        /// Visits every package yielded by WithChildren over the Packages relation, materialized
        /// with ToList before any test case is created, and threads the caller's id list through so
        /// duplicates across packages are skipped.
        /// </summary>
        private void DeriveTestCasesFromPackage(RiaSession session,IPackage verifiedFromPackage , TestCaseDeriveSettings testCaseDeriveSettings, List<long> requirementsWithTestCase)
        {
            foreach (var packageToDerive in verifiedFromPackage.WithChildren(pc => pc.Packages).ToList())
            {
                DeriveTestCasesFromPackageRequirements(session , testCaseDeriveSettings, packageToDerive, requirementsWithTestCase );
            }

        }



        /// <summary>
        /// One id list is shared across all activities yielded by WithChildren over
        /// ChildActivities, so a requirement reached through several activities or realized
        /// packages gets one test case.
        /// </summary>
        private void DeriveTestCasesFromActivity(RiaSession session, Activity verifiedFromActivity, TestCaseDeriveSettings testCaseDeriveSettings)
        {
            var childActivities = verifiedFromActivity.WithChildren(ac => ac.ChildActivities).ToList();
            var requirementsWithTestCase = new List<long>();
            foreach (var childActivity in childActivities)
            {
                // Realized packages are processed with their whole package subtree before the
                // activity's directly realized requirements.
                foreach (var activityRealizePackageRship in childActivity.ActivityRealizePackageRships)
                {
                    DeriveTestCasesFromPackage(session, activityRealizePackageRship.Package, testCaseDeriveSettings, requirementsWithTestCase);

                }

                var activityRealizeReqRships = childActivity.GetActivityRealizeReqRships(session);
                foreach (var activityRealizeReqRship in activityRealizeReqRships)
                {
                    DeriveRequirement(session, requirementsWithTestCase, activityRealizeReqRship.Requirement, testCaseDeriveSettings);
                }
            }

        }

        /// <summary>
        /// Requirement references are handled before the package's own requirements; both
        /// collections are fetched before any creation starts.
        /// </summary>
        private void DeriveTestCasesFromPackageRequirements(RiaSession session, TestCaseDeriveSettings testCaseDeriveSettings, IPackage packageToDerive, List<long> requirementsWithTestCase)
        {
            var requirements = packageToDerive.GetRequirements(session);
            var requirementReferences = packageToDerive.GetRequirementReferences(session);
            foreach (var reqRef in requirementReferences)
            {
                DeriveRequirement(session, requirementsWithTestCase, reqRef.Requirement, testCaseDeriveSettings);
            }

            foreach (var outerReq in requirements)
            {
                DeriveRequirement(session, requirementsWithTestCase, outerReq, testCaseDeriveSettings);
            }
        }

        /// <summary>
        /// Refined requirements are handled before the requirement itself. Example: R (id 5)
        /// refined by C (id 6), refined flag on, other flag off, empty list: C gets a test case and
        /// 6 is added, then R gets one and 5 is added, giving [6, 5]; if C is reached again later,
        /// 6 is already present and it is skipped.
        /// </summary>
        private void DeriveRequirement(RiaSession session, List<long> requirementsWithTestCase, Requirement requirement, TestCaseDeriveSettings testCaseDeriveSettings)
        {
            var shouldDeriveRefinedRequirements = testCaseDeriveSettings.deriveTestCaseFromRefinedReq;

            var maintainOneTestCasePerProductRequirement = testCaseDeriveSettings.onlyForReqWithoutTestCase;

            if (shouldDeriveRefinedRequirements)
            {
                CreateTestCaseForRefinedRequirements(requirement, requirementsWithTestCase, session, testCaseDeriveSettings);
            }

            if (!requirementsWithTestCase.Contains(requirement.Id))
            {
                // With onlyForReqWithoutTestCase set, a requirement that already has at least one
                // verifying relationship is skipped and its id is not recorded.
                if (maintainOneTestCasePerProductRequirement && requirement.TestCaseVerifyReqRshps.Count > 0)
                {
                    return;
                }
                // The id is recorded before creation, so a later visit in the same run finds it
                // and does nothing.
                requirementsWithTestCase.Add(requirement.Id);
                CreateTestCaseForRequirement(session, requirement, testCaseDeriveSettings.targetPackage);
            }
        }


        /// <summary>
        /// Applies the same two filters as DeriveRequirement to every descendant collected below:
        /// already handled in this run, or already verified when onlyForReqWithoutTestCase is set.
        /// </summary>
        private void CreateTestCaseForRefinedRequirements(Requirement requirement, List<long> requirementsWithTestCase, RiaSession session, TestCaseDeriveSettings testCaseDeriveSettings)
        {
            List<Requirement> listOfRefinedRequirements = new List<Requirement>();
            CreateListOfRefinedRequirements(requirement, listOfRefinedRequirements);
            foreach (var refinedReq in listOfRefinedRequirements)
            {
                if (requirementsWithTestCase.Contains(refinedReq.Id))
                {
                    continue;
                }
                if (testCaseDeriveSettings.onlyForReqWithoutTestCase && refinedReq.TestCaseVerifyReqRshps.Count > 0)
                {
                    continue;
                }

                requirementsWithTestCase.Add(refinedReq.Id);
                CreateTestCaseForRequirement(session, refinedReq, testCaseDeriveSettings.targetPackage);
            }
        }

        /// <summary>
        /// Depth-first collection of all descendants through OutgoingContainsReqRship, parent
        /// before its own children. A requirement reachable by two paths is added twice; the id
        /// check in the caller keeps it to one test case.
        /// </summary>
        private void CreateListOfRefinedRequirements(Requirement reqWithRefinedReq, List<Requirement> listOfRefinedRequirements)
        {
            foreach (var refinedReq in reqWithRefinedReq.OutgoingContainsReqRship)
            {
                listOfRefinedRequirements.Add(refinedReq.TargetRequirement);
                // The count check only avoids a recursive call that would loop over an empty
                // collection.
                if (refinedReq.TargetRequirement.OutgoingContainsReqRship.Count > 0)
                {
                    CreateListOfRefinedRequirements(refinedReq.TargetRequirement, listOfRefinedRequirements);
                }
            }
        }

        /// <summary>
        /// Two separate rights checks are needed: create on the package entity, then create for the
        /// chosen stereotype within the package's element context. A null stereoType falls back to
        /// the global TestCase stereotype.
        /// </summary>
        private void CreateTestCaseForRequirement(RiaSession session, Requirement requirement, IPackage targetPackage, IStereoType stereoType = null)
        {
            var packageEntityId = EntityService.GetEntityId(session, targetPackage);
            if (!packageEntityId.HasCreateAccessKind())
            {
                throw new InsufficientAccessRightsException(RiaAccessScopes.AccessKind.Create, packageEntityId.ElementAccessKind);
            }

            var testCaseContext = targetPackage.GetElementContext(session);
            var stereoTypeTestCase = stereoType ?? session.GetGlobalStereoTypeByType(typeof(TestCase));


            AccessKind accessKindCreateTestCase;
            if (!testCaseContext.HasStereoTypeCreateAccessKind(session, stereoTypeTestCase, out accessKindCreateTestCase))
            {
                throw new InsufficientAccessRightsException(RiaAccessScopes.AccessKind.Create, accessKindCreateTestCase);
            }

            // The name is the requirement name made unique among the package's child test cases,
            // and the description copies the requirement content.
            var newTestCase = new TestCase(session)
            {
                Name = GetNewTestCaseName(session, requirement, targetPackage),
                StereoType = stereoTypeTestCase,
                Description = requirement.Content,
                ParentPackage = targetPackage
            };

            // The identifier is generated after the object initializer because GenerateIdentifier
            // reads testCase.StereoType.
            newTestCase.Identifier = GenerateIdentifier(session, newTestCase);
            // The relationship uses the requirement as target and the new test case as both source
            // and parent; the test case is saved before the relationship that refers to it.
            var verifyReqRship = new TestCaseVerifyReqRshp(session)
            {
                StereoType = session.GetGlobalStereoTypeByType(typeof(TestCaseVerifyReqRshp)),
                Name = string.Empty,
                TargetRequirement = requirement,
                SourceTestCase = newTestCase,
                ParentTestCase = newTestCase
            };

            session.Save(newTestCase);
            session.Save(verifyReqRship);
        }

        /// <summary>
        /// Reads only the first entry and accepts it only when its EntityTypeId equals the full
        /// type name of IPackage; otherwise null is returned and the callers throw "Package could
        /// not be found".
        /// </summary>
        private IPackage GetTestCaseOwnerFromInputViewDatas(RiaSession session, IEnumerable<SelectTargetForDeriveTestCaseDialogData> inputViewDatas)
        {
            IPackage testCaseOwner = null;

            if (inputViewDatas.Any() && inputViewDatas.First().SelectedTargetId.EntityTypeId == typeof(IPackage).ToString())
            {
                testCaseOwner = session.QueryEntity<IPackage>(inputViewDatas.First().SelectedTargetId);
            }

            return testCaseOwner;
        }



        public string GetNewTestCaseName(RiaSession session, Requirement sourceRequirement, IPackage targetPackage)
        {
            return GetNewTestCaseName(session, sourceRequirement.Name, targetPackage);
        }

        /// <summary>
        /// Collects the names of the package's current child test cases as the set of names to
        /// avoid.
        /// </summary>
        public string GetNewTestCaseName(RiaSession session, string sourceName, IPackage targetPackage)
        {
            IList<string> existingNames = targetPackage.GetChildTestCases(session).Select(req => req.Name).ToList();
            var newName = GetUniqueName(existingNames, sourceName);
            return newName;
        }

        /// <summary>
        /// Returns the candidate unchanged when free, otherwise appends the first free " (n)" from
        /// 1 upward. Example: with "Login" and "Login (1)" taken, "Login (1)" is rejected, count
        /// becomes 2, and "Login (2)" is returned.
        /// </summary>
        private string GetUniqueName(IList<string> existingNames, string newNameCandidate)
        {
            var token = newNameCandidate;
            if (!existingNames.Contains(token))
            {
                return token;
            }
            long count = 1;
            token = $"{newNameCandidate} ({count})";
            while (existingNames.Contains(token))
            {
                count++;
                token = $"{newNameCandidate} ({count})";
            }
            return token;
        }

        /// <summary>
        /// Depends on testCase.StereoType and testCase.Instance, so the stereotype must be assigned
        /// before calling.
        /// </summary>
        public string GenerateIdentifier(RiaSession session, TestCase testCase)
        {
            return IdentifierGeneration.GenerateIdentifier(session, testCase.StereoType, testCase.Instance, true);
        }

        /// <summary>
        /// The requirement comes from the first input view data's EntityId, and First throws if
        /// there is none. Unlike the derive paths, this always creates a new test case, even if the
        /// requirement is already verified.
        /// </summary>
        public RiaViewData.ViewData CreateRequirementVerifyTestCase(RiaSession session, object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var sourceRequirement = session.QueryEntity<Requirement>(inputViewDatas.First().EntityId);
            if (sourceRequirement == null)
                throw new ArgumentException("contextEntity");

            IElement testCaseOwner = TestCaseDialogService.GetTestCaseOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>());

            // Without a selected owner, the test case goes to the requirement's own owner, which
            // must still be an IPackage.
            if (testCaseOwner == null)
            {
                testCaseOwner = sourceRequirement.Instance.Owner;
            }

            var testCaseOwnerAsPackage = testCaseOwner as IPackage;
            if (testCaseOwnerAsPackage == null)
                throw new ArgumentException("owner must be of type IPackage");

            var selectedStereoTypeDialogData = inputViewDatas.OfType<SelectTargetAndStereoTypeDialogData>().FirstOrDefault();
            IStereoType stereoType = null;
            // A stereotype is used only when the dialog data exists and IsSelectStereoType is set;
            // otherwise null makes CreateTestCaseForRequirement use the global TestCase
            // stereotype.
            if (selectedStereoTypeDialogData != null)
            {
                stereoType = selectedStereoTypeDialogData.IsSelectStereoType ? session.QueryEntity<IStereoType>(selectedStereoTypeDialogData.SelectedStereoTypeId) : null;
            }

            CreateTestCaseForRequirement(session, sourceRequirement, testCaseOwnerAsPackage, stereoType);

            return null;
        }

        /// <summary>
        /// Carries one run's choices: the package receiving new test cases, whether
        /// already-verified requirements are skipped, and whether refined requirements are derived
        /// too.
        /// </summary>
        private class TestCaseDeriveSettings
        {
            public IPackage targetPackage;
            public bool onlyForReqWithoutTestCase;
            public bool deriveTestCaseFromRefinedReq;
        }



    }
}
