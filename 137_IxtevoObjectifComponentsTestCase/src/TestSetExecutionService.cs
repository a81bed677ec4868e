/*
 * Creates and extends test set executions: artifacts whose "Test" child relationships point at
 * test cases, each Test carrying "TestStep" children that mirror the test case's non-deleted
 * steps. Sources picked in a dialog (activities, packages and other executions) are turned into
 * test cases through SQL over requirement and use case hierarchies, optionally narrowed by state
 * names and variation ids, then widened along successor and predecessor links. The chosen sources
 * and state names are saved in a per-project settings record keyed by the execution's Uuid, which
 * the sources dialog query reads back. Stereotypes are cached lazily in instance properties, so
 * each method loads those it reads first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
	/// <summary>
	/// ExecuteCommand is the entry point, though the public methods can be called directly. The
	/// cached stereotype properties below keep their values between calls on the same instance, so
	/// a stereotype loaded once is reused for every later session.
	/// </summary>
	public class TestSetExecutionService : IModelService
	{
		#region Properties

		/// <summary>
		/// Cached "TestSetExecution" stereotype, null until a method loads it by name. Its Id,
		/// compared as a string, tells which dialog sources are themselves test set executions.
		/// </summary>
		private IStereoType TestSetExecutionStereoType
		{
			get;
			set;
		}

		/// <summary>
		/// Cached "Test" stereotype marking an execution's child relationship to a test case. It is
		/// loaded only by the test case methods further down, so code reading it must run after one
		/// of them.
		/// </summary>
		private IStereoType TestStereoType
		{
			get;
			set;
		}

		/// <summary>
		/// Cached "TestStep" stereotype for a Test's child relationships to test case steps;
		/// compared by reference when looking for an existing step.
		/// </summary>
		private IStereoType TestStepStereoType
		{
			get;
			set;
		}

		/// <summary>
		/// Cached stereotype of the relationship by which a test case verifies a requirement,
		/// resolved by type on the first requirement lookup.
		/// </summary>
		private IStereoType TestCaseVerifyReqRshipStereoType
		{
			get;
			set;
		}

		/// <summary>
		/// Cached stereotype of the relationship by which a test case verifies a use case, resolved
		/// by type on the first use case lookup.
		/// </summary>
		private IStereoType TestCaseVerifyUseCaseRshipStereoType
		{
			get;
			set;
		}

		/// <summary>
		/// Cached "AssociatedTestProjectUser" stereotype linking a Test to a ProjectUser; both the
		/// method that reads these links and the one that writes them load it.
		/// </summary>
		private IStereoType TestProjectUserRshipStereoType
		{
			get;
			set;
		}

		#endregion

		public const bool USE_DERIVED_REQ_RSHIP = false;

		/// <summary>
		/// Routes an operation id to its handler by exact, case-sensitive string comparison and
		/// passes every argument through unchanged. Only AddTestSetExecutionSources returns null;
		/// the other handlers return the view data they build.
		/// </summary>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData result = null;
			if(operationId == "CreateTestSetExecution")
			{
				result = this.CreateTestSetExecution(session, contextEntity, inputViewDatas, filter);
			}
			else if(operationId == "AddTestSetExecutionSources")
			{
				result = this.AddTestSetExecutionSources(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "QueryTestSetExecutionSourcesDialog")
			{
				result = this.QueryTestSetExecutionSourcesDialog(session, contextEntity, inputViewDatas, filter);
			}
			else if(operationId == "QuerySelectElementStatesFromProjectDialog")
			{
				result = this.QuerySelectElementStatesFromProjectDialog(session, contextEntity, inputViewDatas, filter);
			}
			else
			{
				// An unknown id, including null, ends here before any handler runs, so nothing is
				// written.
				throw new Exception(string.Format("Unknown operation id: {0}", operationId));
			}
			return result;
		}

		/// <summary>
		/// Creates a new execution under the context element, fills its properties from the dialog,
		/// resolves the chosen sources to test cases, records the sources in the project settings
		/// and adds one Test per test case. Because the execution is new, no existing Test is
		/// looked for.
		/// </summary>
		public ViewData CreateTestSetExecution(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var element = contextEntity as IElement;
			if (element == null)
				throw new ArgumentException(string.Format("ContextEntity must be of type {0}.", typeof (IElement).Name), "contextEntity");

			// Only the first CreateTestSetExecutionDialogData among the inputs is used.
			var inputElement = inputViewDatas.OfType<CreateTestSetExecutionDialogData>().FirstOrDefault();
			if (inputElement == null)
				throw new ArgumentException(string.Format("An InputViewData of type {0} must be present.",
				                                          typeof(CreateTestSetExecutionDialogData).Name), "inputViewDatas");

			// The same dialog settings are stored under both the create dialog type and the
			// add-sources dialog type, so both dialogs share them.
			SettingsServices.UpdateDialogSettings(session, inputElement.DialogSettings, inputElement.GetType());
			SettingsServices.UpdateDialogSettings(session, inputElement.DialogSettings, typeof(AddTestSetExecutionSourcesDialogData));

			if (TestSetExecutionStereoType == null)
			{
				// Loaded before the Artifact below and the source filter further down, both of
				// which read its Id.
				TestSetExecutionStereoType = session.GetGlobalStereoTypeByName("TestSetExecution");
			}
			if (TestStepStereoType == null)
			{
				TestStepStereoType = session.GetGlobalStereoTypeByName("TestStep");
			}

			// The identifier is generated from the stereotype and the owning element before the
			// artifact is saved.
			var testSetExecution = new Artifact
			{
				Owner = element,
				StereoType = TestSetExecutionStereoType,
				Name = inputElement.PropertiesView.Name,
				Identifier = IdentifierGeneration.GenerateIdentifier(session, TestSetExecutionStereoType, element, true)
			};

			// Each optional property section is copied onto the new artifact only when the dialog
			// sent it; a missing section leaves the artifact's defaults.
			if (inputElement.PropertiesView.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, testSetExecution, inputElement.PropertiesView.Element);
			}
			if (inputElement.PropertiesView.ElementVariation != null)
				ViewDataServiceFactory.UpdateViewData(session, testSetExecution, inputElement.PropertiesView.ElementVariation);
			if (inputElement.PropertiesView.ElementVariationConfigurationView != null)
				ViewDataServiceFactory.UpdateViewData(session, testSetExecution, inputElement.PropertiesView.ElementVariationConfigurationView);

			var sourcesView = inputElement.SourcesView;
			// SourcesView and its TestSetExecutionSources must be present; neither is checked for
			// null.
			var testSetExecutionsSources = inputElement.SourcesView.TestSetExecutionSources.Items;

			var variationConfigurationView = inputElement.PropertiesView.ElementVariationConfigurationView;

			// Null when no variation configuration view was sent; the FindTestCases overload
			// taking view data then passes null on, which turns variation filtering off.
			var variationConfigurations = (variationConfigurationView != null)
				? variationConfigurationView.ConsumedVariations.Items
				: null;

			// Test cases are resolved before the artifact is saved; the search uses only the
			// dialog data, not the new artifact.
			var testCases = FindTestCases(session, sourcesView, testSetExecutionsSources, variationConfigurations);

			// Saved before the settings record and the Test children are written, since both refer
			// to this artifact.
			session.Save(testSetExecution);

			UpdateTestSetExecutionSettings(session, testSetExecution, sourcesView.SourceStateNames, testSetExecutionsSources);

			// Sources that are other test set executions, found by comparing their stereotype id
			// string with the cached stereotype's Id. Their Test children are searched below for
			// project users to copy.
			var testSetExecutionArtifacts = testSetExecutionsSources
				.Where(s => s.StereoTypeId.Id == TestSetExecutionStereoType.Id.ToString())
				.Select(s => EntityService.QueryEntity<Artifact>(session, s.EntityId))
				.ToList();

			// A sources view passed separately takes precedence over the one embedded in the
			// dialog data; only its two Observe flags are read here.
			var createTestSetExecutionDialogData = inputViewDatas.OfType<CreateTestSetExecutionDialogSourcesViewData>().FirstOrDefault() ?? sourcesView;

			// Successors are expanded before predecessors, so predecessors of added successors are
			// included but successors of added predecessors are not. Example: input {A}, B a
			// successor of A, C a predecessor of B: successors give {A, B}, then predecessors give
			// {A, B, C}.
			if (createTestSetExecutionDialogData.ObserveSuccessorTestCases)
			{
				testCases = GetTestCasesWithSuccessors(testCases);
			}

			if (createTestSetExecutionDialogData.ObservePredecessorTestCases)
			{
				testCases = GetTestCasesWithPredecessors(testCases);
			}

			// Each test case becomes one Test; an earlier Test for the same case in a source
			// execution, if found, only supplies the project users to assign.
			foreach (var testCase in testCases)
			{
				var associatedTest = GetLatestAssociatedTest(session, testSetExecutionArtifacts, testCase);

				CreateTestInTestSetExecution(session, testSetExecution, testCase, associatedTest);
			}

			// Returns the new execution reloaded as ElementWithCurrentStateIdViewData.
			return (testSetExecution != null)
				? ViewDataServiceFactory.QueryViewData<ElementWithCurrentStateIdViewData>(session, testSetExecution, 0)
				: null;
		}

		/// <summary>
		/// Returns the input plus all transitive predecessors, deduplicated by Id with the first
		/// occurrence kept, so the inputs come first. The recursion walks the predecessor graph at
		/// once while the final grouping is deferred until enumeration; there is no visited set, so
		/// the predecessor links must not form a cycle. Example: A has predecessor B and B has
		/// predecessor C; input [A] yields [A, B, C].
		/// </summary>
		public IEnumerable<TestCase> GetTestCasesWithPredecessors(IEnumerable<TestCase> testCases)
		{
			var result = testCases;
			foreach (var tc in testCases)
			{
				if (tc.PredecessorTestCases.Count != 0)
				{
					var preds = GetTestCasesWithPredecessors(tc.PredecessorTestCases.Select(tcf => tcf.PredecessorTestCase));
					// Concat is lazy, so the input sequence is enumerated again when the result is
					// read.
					result = result.Concat(preds);
				}
			}
			return result.GroupBy(tc => tc.Id).Select(tcg => tcg.First());
		}

		/// <summary>
		/// Mirror of GetTestCasesWithPredecessors along SuccessorTestCases: the input plus all
		/// transitive successors, deduplicated by Id with the first occurrence kept, and likewise
		/// requiring links without cycles.
		/// </summary>
		public IEnumerable<TestCase> GetTestCasesWithSuccessors(IEnumerable<TestCase> testCases)
		{
			var result = testCases;

			foreach (var tc in testCases)
			{
				if (tc.SuccessorTestCases.Count != 0)
				{
					var succs = GetTestCasesWithSuccessors(tc.SuccessorTestCases.Select(tcf => tcf.SuccessorTestCase));
					result = result.Concat(succs);
				}
			}
			return result.GroupBy(tc => tc.Id).Select(tcg => tcg.First());
		}

		/// <summary>
		/// Adds sources to an existing execution. New test cases get new Tests; for test cases
		/// already present the Test's position is synchronised and, when UpdateTestSteps is set and
		/// the Test's state allows it, missing steps are added. No Test or step is removed here.
		/// </summary>
		public ViewData AddTestSetExecutionSources(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var testSetExecution = contextEntity as Artifact;
			if (testSetExecution == null)
				throw new ArgumentException("contextEntity must be of type 'TestSetExecution' (Artifact)");

			var sourcesView = inputViewDatas.OfType<CreateTestSetExecutionDialogSourcesViewData>().FirstOrDefault();
			if (sourcesView == null)
				throw new ArgumentException(string.Format("An inputViewData of type '{0}' must be present.",
				                                          typeof(CreateTestSetExecutionDialogSourcesViewData)), "inputViewDatas");

			var inputElement = inputViewDatas.OfType<AddTestSetExecutionSourcesDialogData>().FirstOrDefault();
			// The add dialog's settings are updated only when its data was sent; the sources view
			// alone is enough to proceed.
			if (inputElement != null)
				SettingsServices.UpdateDialogSettings(session, inputElement.DialogSettings, inputElement.GetType());

			if (sourcesView.SourceStateNames != null)
			{
				// Empty names are dropped before they reach the SQL state filter or the settings
				// record. A saved empty state list reads back from the settings as a single empty
				// string, because splitting "" on ',' yields [""]; this removes it again.
				sourcesView.SourceStateNames = sourcesView.SourceStateNames.Where(name => !string.IsNullOrEmpty(name)).ToList();
			}

			if (TestSetExecutionStereoType == null)
			{
				TestSetExecutionStereoType = session.GetGlobalStereoTypeByName("TestSetExecution");
			}
			if (TestStepStereoType == null)
			{
				TestStepStereoType = session.GetGlobalStereoTypeByName("TestStep");
			}

			var testSetExecutionsSources = sourcesView.TestSetExecutionSources.Items;
			// Variations come from the execution's own ConsumedVariations, through the overload
			// that maps each configuration's Variation.Id to a string; that overload needs a
			// non-null collection.
			var testCases = FindTestCases(session, sourcesView, testSetExecutionsSources, testSetExecution.ConsumedVariations);

			// The settings record is overwritten with the sources of this call, not merged with
			// those saved before.
			UpdateTestSetExecutionSettings(session, testSetExecution, sourcesView.SourceStateNames, testSetExecutionsSources);

			var testSetExecutionArtifacts = testSetExecutionsSources
				.Where(s => s.StereoTypeId.Id == TestSetExecutionStereoType.Id.ToString())
				.Select(s => EntityService.QueryEntity<Artifact>(session, s.EntityId))
				.ToList();

			// Only Tests whose verified requirement or use case is in one of the selected states
			// count as existing; with no state names every Test child counts. This call also loads
			// TestStereoType, which the loop below reads.
			var existingTestCases = GetTestCasesFromTestSetExecution(session, testSetExecution, sourcesView.SourceStateNames);

			if (sourcesView.ObserveSuccessorTestCases)
			{
				testCases = GetTestCasesWithSuccessors(testCases);
			}

			if (sourcesView.ObservePredecessorTestCases)
			{
				testCases = GetTestCasesWithPredecessors(testCases);
			}

			foreach (var testCase in testCases)
			{
				// Matched by Id because every read of the execution wraps entities in new TestCase
				// objects. Without state names existingTestCases is still lazy and is re-read from
				// the relationships on each check.
				if (!existingTestCases.Any(tc => tc.Id == testCase.Id))
				{
					//create new test
					var associatedTest = GetLatestAssociatedTest(session, testSetExecutionArtifacts, testCase);
					CreateTestInTestSetExecution(session, testSetExecution, testCase, associatedTest);
				}
				else
				{
					if (sourcesView.UpdateTestSteps)
					{
                        // Finds this test case's Test among the execution's children by stereotype
                        // id string and server element id.
                        var existingTest = testSetExecution.ArtifactRelationships.Where(ar =>
                                 ar.StereoTypeId == TestStereoType.Id.ToString() &&
                                 ar.ClientElement != null &&
                                 ar.ServerElement.Id == testCase.Id)
                            .FirstOrDefault();

                        if (existingTest != null)
                        {
                            // Only update the existing test, if it has not been started (current state not set)
                            //   or if its current state has no transition to a pseudo state
                            if (existingTest.CurrentState == null || 
                                !existingTest.CurrentState.OutgoingTransitions.Any(trans => trans.TargetState is PseudoState))
                            {
                                // A Test without a position gets the test case's position and is
                                // passed to SaveOrUpdate.
                                if (existingTest.ElementPosition == null)
                                {
                                    existingTest.ElementPosition = new ElementPosition() { Position = testCase.Position };
                                    session.SaveOrUpdate(existingTest);
                                }

                                // Keeps the Test in the test case's order; right after the block
                                // above the positions already match.
                                if (existingTest.ElementPosition.Position != testCase.Position)
                                {
                                    existingTest.ElementPosition.Position = testCase.Position;
                                }

                                //update test steps
                                foreach (var existingTestCaseStep in testCase.TestCaseSteps.Where(cur => !cur.IsDeleted))
                                {
                                    // A step counts as present when a child relationship has the
                                    // cached TestStep stereotype, compared by reference, and
                                    // points at this test case step. Steps already present are
                                    // left unchanged, and steps deleted from the test case stay on
                                    // the Test.
                                    var existingTestStep = existingTest.ArtifactRelationships
                                        .Where(ar => ar.StereoType == TestStepStereoType &&
                                            ar.ServerElement != null &&
                                            ar.ServerElement.Id == existingTestCaseStep.Id)
                                        .FirstOrDefault();
                                    if (existingTestStep == null)
                                    {
                                        // only missing test steps are added
                                        CreateTestStepForTest(session, existingTestCaseStep, existingTest, testCase);
                                    }
                                }
                            }
                        }
					}

					else
					{
						// Without UpdateTestSteps only the position is synchronised. This path
						// neither looks at the current state nor checks the lookup result, so it
						// expects a Test child with a client element for every existing test case.
						var existingTest = testSetExecution.ArtifactRelationships.Where(ar => ar.StereoTypeId == TestStereoType.Id.ToString() && ar.ClientElement != null && ar.ServerElement.Id == testCase.Id).FirstOrDefault();
						if (existingTest.ElementPosition == null)
						{
							existingTest.ElementPosition = new ElementPosition() { Position = testCase.Position };
							session.SaveOrUpdate(existingTest);
						}

						if (existingTest.ElementPosition.Position != testCase.Position)
						{
							existingTest.ElementPosition.Position = testCase.Position;
						}
					}
				}
			}

			// The changes stay in the session; no view data is returned.
			return null;
		}

		/// <summary>
		/// Builds the add-sources dialog for the context element and refills it from the saved
		/// settings: each stored Uuid that parses and still resolves to an element becomes a source
		/// row, and the saved state names are restored.
		/// </summary>
		public ViewData QueryTestSetExecutionSourcesDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var contextElement = contextEntity as IElement;
			if (contextElement == null)
				throw new ArgumentException("contextEntity must be of type IElement", "contextEntity");

			var data = ViewDataServiceFactory.QueryViewData<AddTestSetExecutionSourcesDialogData>(session, contextEntity, 0, filter);

			// The sources view is queried separately and attached, so the saved rows can be
			// appended to its collection.
			data.SourcesView = ViewDataServiceFactory.QueryViewData<CreateTestSetExecutionDialogSourcesViewData>(session, contextElement, 0, filter);

			var project = session.GetProjectOrDefault();
			if (project != null)
			{
				// Settings are matched by the element's Uuid as a string, the same key
				// UpdateTestSetExecutionSettings writes.
				var settings = project.GetTestSetExecutionSettings(session).FirstOrDefault(s => s.TestSetExecutionUuid == contextElement.Uuid.ToString());
				if (settings != null)
				{
					// Entries that are not valid Guids, or that no longer match an element, are
					// skipped without error. An empty stored list splits into one empty entry,
					// which fails to parse.
					foreach (var uuid in settings.SourceElementsUuids.Split(','))
					{
						Guid uuidGuid = Guid.Empty;
						if (Guid.TryParse(uuid, out uuidGuid))
						{
							// Criteria query on IElement by Uuid; the first match is used.
							var src = session.GetNHibernateSession().CreateCriteria(typeof(IElement)).Add(Restrictions.Eq("Uuid", uuidGuid)).List<IElement>().FirstOrDefault();
							if (src != null)
							{
								var srcViewData = ViewDataServiceFactory.QueryViewData<TestSetExecutionSourceViewData>(session, src, 0);
								data.SourcesView.TestSetExecutionSources.Items.Add(srcViewData);
							}
						}					
					}
					// Restored unfiltered, so an empty stored value becomes a list holding one
					// empty name.
					data.SourcesView.SourceStateNames = settings.SourceStateNames.Split(',').ToList();
				}
			}
			return data;
		}

		/// <summary>
		/// Stores the current sources and state names of the execution in the project settings,
		/// creating the record the first time. Without a project nothing is stored.
		/// </summary>
		private void UpdateTestSetExecutionSettings(RiaSession session, Artifact testSetExecution, IEnumerable<string> sourceStateNames, IEnumerable<TestSetExecutionSourceViewData> testSetExecutionSources)
		{
			var project = session.GetProjectOrDefault();
			if (project == null) return;

			var settings = project.GetTestSetExecutionSettings(session).FirstOrDefault(s => s.TestSetExecutionUuid == testSetExecution.Uuid.ToString());

			if (settings == null)
			{
				settings = new TestSetExecutionSettings(session)
				{
					Name = string.Empty,
					StereoType = session.GetGlobalStereoTypeByType(typeof(TestSetExecutionSettings)),
					TestSetExecutionUuid = testSetExecution.Uuid.ToString(),
					Project = project
				};
			}

			// Each source is loaded as an IElement to read its Uuid and the Uuids are joined with
			// commas: two sources give "uuid1,uuid2", no sources give an empty string.
			settings.SourceElementsUuids = string.Join(",", testSetExecutionSources.Select(src => EntityService.QueryEntity<IElement>(session, src.EntityId).Uuid.ToString()));
			// Null state names are saved as an empty string, which reads back as one empty name.
			settings.SourceStateNames = (sourceStateNames != null) ? string.Join(",", sourceStateNames) : string.Empty;

			// SaveOrUpdate covers both a newly built and a loaded record.
			session.SaveOrUpdate(settings);
		}

		/// <summary>
		/// Overload for view data: takes each configuration's VariationId.Id; a null filter stays
		/// null, which disables variation filtering.
		/// </summary>
		private IEnumerable<TestCase> FindTestCases(RiaSession session,
			CreateTestSetExecutionDialogSourcesViewData testSetExecutionSourcesView,
			IEnumerable<TestSetExecutionSourceViewData> testSetExecutionSources,
			IEnumerable<VariationConfigurationViewData> variationConfigurationFilter = null)
		{
			return FindTestCases(session, testSetExecutionSourcesView, testSetExecutionSources,
				variationConfigurationFilter != null ? variationConfigurationFilter.Select(va => va.VariationId.Id) : null);
		}

		/// <summary>
		/// Overload for entity configurations: maps each Variation.Id to a string. Select is called
		/// on the argument directly, so it must be non-null.
		/// </summary>
		private IEnumerable<TestCase> FindTestCases(RiaSession session,
			CreateTestSetExecutionDialogSourcesViewData testSetExecutionSourcesView,
			IEnumerable<TestSetExecutionSourceViewData> testSetExecutionSources,
			IEnumerable<VariationConfiguration> variationConfigurationFilter = null)
		{
			return FindTestCases(session, testSetExecutionSourcesView, testSetExecutionSources, variationConfigurationFilter.Select(va => va.Variation.Id.ToString()));
		}

		/// <summary>
		/// Resolves dialog sources to distinct test cases. Activity and package sources expand into
		/// requirement and use case hierarchies; the test cases verifying those, plus test cases
		/// stored under the selected packages, form a first set that is filtered by variation ids
		/// when given. Test cases of source executions are added afterwards, filtered by their
		/// direct verify relationships, and the whole result is deduplicated by Id.
		/// </summary>
		private IEnumerable<TestCase> FindTestCases(RiaSession session,
			CreateTestSetExecutionDialogSourcesViewData testSetExecutionSourcesView,
			IEnumerable<TestSetExecutionSourceViewData> testSetExecutionSources,
			IEnumerable<string> variationConfigurationIdsToFilter = null)
		{
			// stereotypes init
			if (TestSetExecutionStereoType == null)
			{
				TestSetExecutionStereoType = session.GetGlobalStereoTypeByName("TestSetExecution");
			}
			
			// Materialised once because it is enumerated three times below.
			var testSetExecutionsSources = testSetExecutionSources.ToList();

			// Sources are split by exact EntityTypeId, the full type name of Activity or IPackage;
			// sources of other types take part only when they carry the test set execution
			// stereotype.
			var activities = testSetExecutionsSources
				.Where(s => s.EntityId.EntityTypeId == typeof(Activity).FullName)
				.Select(s => EntityService.QueryEntity<Activity>(session, s.EntityId))
				.ToList();

			var packages = testSetExecutionsSources
				.Where(s => s.EntityId.EntityTypeId == typeof(IPackage).FullName)
				.Select(s => EntityService.QueryEntity<IPackage>(session, s.EntityId))
				.ToList();

			// Left lazy: the artifacts are loaded when the loop near the end enumerates this
			// sequence.
			var testSetExecutionArtifacts = testSetExecutionsSources
				.Where(s => s.StereoTypeId.Id == TestSetExecutionStereoType.Id.ToString())
				.Select(s => EntityService.QueryEntity<Artifact>(session, s.EntityId));

			// Holds roots of requirement hierarchies from activity and package sources, then the
			// slices of the collected use cases; duplicates are later removed by RequirementId,
			// keeping the first. The use case list is deduplicated with Distinct, which compares
			// UseCaseData by reference since the class defines no equality.
			var entityIdsToSearch = new List<HierarchicalRequirementData>();

			// 1. Requirements, that realize a activity, that is in the selected hierarchy
			entityIdsToSearch.AddRange(
				activities.SelectMany(activity => QueryHierarchicalRequirementData(session, activity, testSetExecutionSourcesView.SourceStateNames)));

			// 2. Requirements, that are contained by a backlog, which is realized by any activity that is in the selected hierarchy
			entityIdsToSearch.AddRange(
				packages.SelectMany(backlog => QueryHierarchicalRequirementData(session, backlog, testSetExecutionSourcesView.SourceStateNames)));

			// use cases
			var entityIdsForUseCaseDataToSearch = new List<UseCaseData>();

			// 5. Use cases, that are realized by each activity that is in the selected hierarchy
			entityIdsForUseCaseDataToSearch.AddRange(
				activities.SelectMany(activity => QueryHierarchicalUseCaseData(session, activity, testSetExecutionSourcesView.SourceStateNames)));

			// 6. Use cases, that are realized by any of the selected backlogs
			entityIdsForUseCaseDataToSearch.AddRange(
				packages.SelectMany(backlog => QueryHierarchicalUseCaseData(session, backlog, testSetExecutionSourcesView.SourceStateNames)));

			// Remove duplicate use cases
			entityIdsForUseCaseDataToSearch = entityIdsForUseCaseDataToSearch.Distinct().ToList();

            // Request Slices from Use Cases but not from Use Case Slices
			entityIdsToSearch.AddRange(
                entityIdsForUseCaseDataToSearch.Where(uc => uc.UseCaseSlices != null && uc.UseCaseSlices.Any())
                    .SelectMany(uc => uc.UseCaseSlices));

			// Remove duplicate requirements
            entityIdsToSearch = DistinctBy(entityIdsToSearch, req => req.RequirementId).ToList();

			// Get TestCases for collected requirements
			var testCases = QueryTestCaseIdsInRequirementHierarchy(session, entityIdsToSearch)
				.Concat(QueryTestCaseIdsForUseCaseData(session, entityIdsForUseCaseDataToSearch))
				.Select(id => EntityService.QueryEntity<TestCase>(session, id))
				.ToList();
			
			// 7. TestCases for the selected backlogs
			if (packages.Any())
			{
				// Test cases stored anywhere below a selected package are added directly, found by
				// HierarchicalOwnerId prefix and the TestCase subtype name; the result transformer
				// removes repeated root entities.
				var nhSession = session.GetNHibernateSession();
				var testCaseCriteria = nhSession.CreateCriteria<IDomainElement>();
				testCaseCriteria.SetResultTransformer(new DistinctRootEntityResultTransformer());
				testCaseCriteria.Add(Restrictions.Eq("SubtypeName",
											"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase"));

				// One LIKE per package joined with OR; each matches the package and everything
				// beneath it, and the subtype restriction keeps only test cases.
				var packageDisjuction = Restrictions.Disjunction();
				foreach (var package in packages)
				{
					packageDisjuction.Add(Restrictions.Like("HierarchicalOwnerId", package.HierarchicalOwnerId + "%"));
				}
				testCaseCriteria.Add(packageDisjuction);

				// Each domain element is wrapped in a new TestCase, so duplicates have to be
				// detected by Id.
				var additionalTestCases = testCaseCriteria.List<IDomainElement>().Select(de => new TestCase(session, de));
				testCases.AddRange(additionalTestCases);
			}
			
			// Duplicates by Id, from one test case verifying several requirements or from the
			// package query, are collapsed with the first kept.
			testCases = DistinctBy(testCases, tc => tc.Id)
				.ToList();

			// Filtering reads VerifyTestCaseIds, which the test case id queries above set on every
			// requirement node and use case, so it must stay after them. A test case survives if
			// it, or a requirement, use case or slice it verifies in the collected data, carries
			// one of the variations.
			if (variationConfigurationIdsToFilter != null && variationConfigurationIdsToFilter.Any())
			{
				testCases = FilterTestCasesByVariationAssets(session, testCases, entityIdsToSearch, 
					entityIdsForUseCaseDataToSearch, variationConfigurationIdsToFilter).ToList();
			}

			// 3/4. TestCases that are in a test class
			foreach (var testSetExecution in testSetExecutionArtifacts)
			{
				// Each source execution contributes the test cases of its Tests, narrowed by the
				// selected state names.
				var testCasesFromOtherTestSetExecution = GetTestCasesFromTestSetExecution(session, testSetExecution, testSetExecutionSourcesView.SourceStateNames);

				if (variationConfigurationIdsToFilter != null && variationConfigurationIdsToFilter.Any())
				{
					foreach (var testCase in testCasesFromOtherTestSetExecution)
					{
						// Taken from the test case's own verify relationships, since these test
						// cases need not lie in the collected hierarchies.
						var verifiedRequirements = testCase.TestCaseVerifyReqRshps.Select(tc => tc.TargetRequirement as Requirement);
						var verifiedUseCases = testCase.TestCaseVerifyUseCaseRshps.Select(tc => tc.TargetUseCase);

						if (IsTestCaseValidByVariationAssets(session, testCase, verifiedRequirements, verifiedUseCases, variationConfigurationIdsToFilter))
						{
							testCases.Add(testCase);
						}
					}
				}
				else
				{
					// Without a variation filter all are added unchecked; the duplicates are
					// removed just below.
					testCases.AddRange(testCasesFromOtherTestSetExecution);
				}
			}
			
			// Reduce to distinct test cases
			testCases = DistinctBy(testCases, tc => tc.Id).ToList();

			return testCases;
		}

		/// <summary>
		/// Queries the requirements realized within the activity hierarchy and the backlog requirements
		/// of the realized packages, along with their sub requirements.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="contextActivity"></param>
		/// <param name="sourceStateNames"></param>
		/// <returns></returns>
		private IEnumerable<HierarchicalRequirementData> QueryHierarchicalRequirementData(RiaSession session, Activity contextActivity, IEnumerable<string> sourceStateNames)
		{
			// The method adds backlog requirements of realized packages to the directly realized
			// ones, then expands both into sub requirement hierarchies.
			var nhibernateSession = session.GetNHibernateSession();
			var result = new List<HierarchicalRequirementData>();
			
			// Non-backlog requirements, realized by specified activity
			var sourceStateNamesQuery = (sourceStateNames != null && sourceStateNames.Any())
											? "AND curStateE.Name IN (:sourceStateNames) "
											: string.Empty;
			// Selects requirements that are the server end of a dependency owned anywhere below
			// the activity's HierarchicalOwnerId, with the relationship's owner as
			// ParentActivityId. The inner joins through the current state and its outgoing
			// transitions drop requirements without a current state or whose state has no outgoing
			// transition, and yield one row per transition; GetRequirementDataFromQueryResult
			// collapses those. The hierarchy id is placed in the SQL text, while state names are
			// bound as a parameter list.
			var query = string.Format("SELECT reqE.IElementId 'RequirementId', reqE.CurrentStateId, actRealizeReqE.OwnerId 'ParentActivityId' FROM IElement actRealizeReqE INNER JOIN IDependsRelationship actRealizeReqDR on actRealizeReqDR.IDependsRelationshipID = actRealizeReqE.IElementID INNER JOIN IElement reqE on reqE.IElementID = actRealizeReqDR.ServerElementID INNER JOIN IState s on s.IStateID = reqE.CurrentStateId INNER JOIN IElement curStateE on curStateE.IElementID = s.IStateID INNER JOIN IDependsRelationship outgoingTransitionDR on outgoingTransitionDR.ClientElementID = curStateE.IElementID INNER JOIN IElement targetStateE on targetStateE.IElementID = outgoingTransitionDR.ServerElementID INNER JOIN IStereoType targetStereotype on targetStereotype.IStereoTypeID = targetStateE.StereoTypeID WHERE actRealizeReqE.HierarchicalOwnerId like '{0}%' " + 
				sourceStateNamesQuery,
				contextActivity.HierarchicalOwnerId);

			var sqlQuery = nhibernateSession.CreateSQLQuery(query);
			// The parameter is bound only when the IN clause was appended, since only then does
			// the query name it.
			if (sourceStateNamesQuery.Length > 0)
			{
				sqlQuery.SetParameterList("sourceStateNames", sourceStateNames.ToList());
			}
			// Each row becomes a Hashtable keyed by column alias.
			var queryResult = sqlQuery.SetResultTransformer(new AliasToEntityMapResultTransformer());
			result.AddRange(GetRequirementDataFromQueryResult(queryResult.List().Cast<Hashtable>()));

			// Add backlog requirements, that reside on a realized package
			var flatActivityHierarchy = QueryFlatActivityHierarchy(session, contextActivity).ToList();
			// Packages realized by any activity in the hierarchy; their backlog requirements join
			// the result.
			var realizedPackages = flatActivityHierarchy.SelectMany(a => a.ActivityRealizePackageRships).Select(rship => rship.Package).ToList();
			if (realizedPackages.Any())
			{
				var reqBacklogRqueryResult = GetBacklogRequirementsQueryResult(nhibernateSession, realizedPackages, sourceStateNames).ToList();
				// Sets ParentActivityId in each row to the activity realizing the package that
				// holds the requirement; rows with no match get none and read as 0 later.
				UpdateParentActivityIdInQueryResult(reqBacklogRqueryResult, realizedPackages, flatActivityHierarchy);

				// Requirements already realized directly keep their direct entry and its
				// ParentActivityId.
				var backlogReqData = GetRequirementDataFromQueryResult(reqBacklogRqueryResult)
					.Where(cur => result.All(existing => existing.RequirementId != cur.RequirementId));
				result.AddRange(backlogReqData);
			}

			// Passing the activity turns on removal of mutually refining pairs by activity level.
			return QueryAndSetSubRequirements(nhibernateSession, contextActivity.Project, sourceStateNames, result, contextActivity);
		}

		/// <summary>
		/// Backlog requirements of the package and of the packages returned by WithChildren over
		/// Packages, expanded with their sub requirements. No activity is passed on, so
		/// ParentActivityId stays 0 and no pair is removed as recursive.
		/// </summary>
		private IEnumerable<HierarchicalRequirementData> QueryHierarchicalRequirementData(RiaSession session, IPackage contextPackage, IEnumerable<string> sourceStateNames)
		{
			var nhibernateSession = session.GetNHibernateSession();
			var result = new List<HierarchicalRequirementData>();

			// Requirements in backlog, which is passed in package. Packages containing the requirements must be added as well
			var packages = contextPackage.WithChildren(p => p.Packages).ToList();

			var resultQuery = GetBacklogRequirementsQueryResult(nhibernateSession, packages, sourceStateNames);
			var reqData = GetRequirementDataFromQueryResult(resultQuery).Where(cur => result.All(existing => existing.RequirementId != cur.RequirementId));
			result.AddRange(reqData);
			
			return QueryAndSetSubRequirements(nhibernateSession, contextPackage.GetProject(), sourceStateNames, result);
		}

		/// <summary>
		/// Use cases on the backlogs of packages realized within the activity hierarchy, each with
		/// its slices: requirements linked through UseCaseDerivedReqRshp, expanded into their own
		/// sub requirement hierarchies. Use cases realized directly by an activity are not queried,
		/// and with no realized packages the result is empty.
		/// </summary>
		private IEnumerable<UseCaseData> QueryHierarchicalUseCaseData(RiaSession session, Activity contextActivity, IEnumerable<string> sourceStateNames)
		{
			var nhSession = session.GetNHibernateSession();
			var result = new List<UseCaseData>();

			var flatActivityHierarchy = QueryFlatActivityHierarchy(session, contextActivity).ToList();

			var realizedPackages = flatActivityHierarchy
				.SelectMany(a => a.ActivityRealizePackageRships).Select(rship => rship.Package).ToList();

			if (realizedPackages.Any())
			{
				var ucBacklogQueryResult = GetBacklogUseCasesQueryResult(nhSession, realizedPackages, sourceStateNames).ToList();
				UpdateParentActivityIdInQueryResult(ucBacklogQueryResult, realizedPackages, flatActivityHierarchy);
				var ucBacklogData = GetUseCasesFromQueryResult(ucBacklogQueryResult).Where(cur => result.All(existing => existing.UseCaseId != cur.UseCaseId));

				result.AddRange(ucBacklogData);

				// Add use case slices
				var useCaseRefinesUseCases = QueryAllRelevantUseCaseRefinesRships(nhSession, contextActivity.Project).ToList();
				var relationshipsInHierarchy = GetRelationshipsInHierarchy(useCaseRefinesUseCases, result.Select(uc => uc.UseCaseId)).ToList();
				// Distinct child ids of the reachable pairs; these are the slice candidates.
				var allUseCaseChildIds = relationshipsInHierarchy.Select(cur => cur.ChildElementId).Distinct().ToList();

				if (allUseCaseChildIds.Any())
				{
                    // WHERE rather than AND, because the slice query has no other WHERE clause.
                    var sourceStateNamesQuery = (sourceStateNames != null && sourceStateNames.Any())
                        ? "WHERE curStateE.Name IN (:sourceStateNames) "
                        : string.Empty;

					// The ids go into a temporary table created in the same batch; the batch drops
					// it at its end, so the next call on the same connection can create it again.
					string queryString = CreateTempTable(allUseCaseChildIds.Select(cur => cur.ToString()).ToList(), "requirementIdsTable");

					// For each candidate the query returns the owner of every element it depends
					// on as ParentUseCaseId, one row each. GetRequirementDataFromQueryResult keeps
					// only the first row per requirement, so a requirement with several
					// dependencies gets a single parent use case.
					var requirementsForUseCasesQueryString = string.Format("SELECT req.Id 'RequirementId', reqE.CurrentStateId, ucStoryE.OwnerID 'ParentUseCaseId' FROM #requirementIdsTable req INNER JOIN IElement reqE on reqE.IElementId = req.Id INNER JOIN IState s on s.IStateID = reqE.CurrentStateId INNER JOIN IElement curStateE on curStateE.IElementID = s.IStateID INNER JOIN IDependsRelationship outgoingTransitionDR on outgoingTransitionDR.ClientElementID = curStateE.IElementID INNER JOIN IElement targetStateE on targetStateE.IElementID = outgoingTransitionDR.ServerElementID INNER JOIN IStereoType targetStereotype on targetStereotype.IStereoTypeID = targetStateE.StereoTypeID INNER JOIN IDependsRelationship reqDR on reqDR.ClientElementID = reqE.IElementId INNER JOIN IElement ucStoryE on ucStoryE.IElementID = reqDR.ServerElementID {0}; If(OBJECT_ID('tempdb..#requirementIdsTable') Is Not Null) Drop Table #requirementIdsTable ", sourceStateNamesQuery);

					var sqlQuery = nhSession.CreateSQLQuery(queryString + requirementsForUseCasesQueryString);
					if (sourceStateNamesQuery.Length > 0)
					{
						sqlQuery.SetParameterList("sourceStateNames", sourceStateNames.ToList());
					}
					var query = sqlQuery.SetResultTransformer(new AliasToEntityMapResultTransformer());

					var allRequirementsForUseCases = GetRequirementDataFromQueryResult(query.List().Cast<Hashtable>());

					// Each use case receives the candidates whose ParentUseCaseId equals its id,
					// expanded with their sub requirements and reduced to roots.
					foreach (var useCaseData in result)
					{
						var useCaseSlices = allRequirementsForUseCases.Where(cur => cur.ParentUseCaseId == useCaseData.UseCaseId).ToList();
						useCaseData.UseCaseSlices = QueryAndSetSubRequirements(nhSession, contextActivity.Project, sourceStateNames, useCaseSlices);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Use cases on the backlogs of the package and its child packages, handed to the
		/// project-wide overload to attach their slices.
		/// </summary>
		private IEnumerable<UseCaseData> QueryHierarchicalUseCaseData(RiaSession session, IPackage contextPackage, IEnumerable<string> sourceStateNames)
		{
			var nhSession = session.GetNHibernateSession();
			var result = new List<UseCaseData>();

			var packages = contextPackage.WithChildren(p => p.Packages).ToList();
			var resultQuery = GetBacklogUseCasesQueryResult(nhSession, packages, sourceStateNames);
			var ucData = GetUseCasesFromQueryResult(resultQuery).Where(cur => result.All(existing => existing.UseCaseId != cur.UseCaseId));
			result.AddRange(QueryHierarchicalUseCaseData(session, contextPackage.GetProject(), sourceStateNames, ucData));
			return result;
		}

		/// <summary>
		/// Attaches slices to the given root use cases as the activity overload does, using the
		/// refinement pairs of the given project. The roots are copied into a list of the same
		/// objects, so the UseCaseSlices set here are visible through the input as well.
		/// </summary>
		internal IEnumerable<UseCaseData> QueryHierarchicalUseCaseData(RiaSession session, Project contextProject, IEnumerable<string> sourceStateNames, IEnumerable<UseCaseData> rootUseCases)
		{
			var nhSession = session.GetNHibernateSession();
			var result = rootUseCases.ToList();

			var useCaseRefinesUseCases = QueryAllRelevantUseCaseRefinesRships(nhSession, contextProject).ToList();
			var relationshipsInHierarchy = GetRelationshipsInHierarchy(useCaseRefinesUseCases, result.Select(uc => uc.UseCaseId)).ToList();
			var allUseCaseChildIds = relationshipsInHierarchy.Select(cur => cur.ChildElementId).Distinct().ToList();

			if (allUseCaseChildIds.Any())
			{
				var sourceStateNamesQuery = (sourceStateNames != null && sourceStateNames.Any())
										? "WHERE curStateE.Name IN (:sourceStateNames) "
										: string.Empty;

				// Same temporary table batch as above, dropped at its end so repeated calls do not
				// collide.
				string queryString = CreateTempTable(allUseCaseChildIds.Select(cur => cur.ToString()).ToList(), "requirementIdsTable");

				var requirementsForUseCasesQueryString = string.Format("SELECT req.Id 'RequirementId', reqE.CurrentStateId, ucStoryE.OwnerID 'ParentUseCaseId' FROM #requirementIdsTable req INNER JOIN IElement reqE on reqE.IElementId = req.Id INNER JOIN IState s on s.IStateID = reqE.CurrentStateId INNER JOIN IElement curStateE on curStateE.IElementID = s.IStateID INNER JOIN IDependsRelationship outgoingTransitionDR on outgoingTransitionDR.ClientElementID = curStateE.IElementID INNER JOIN IElement targetStateE on targetStateE.IElementID = outgoingTransitionDR.ServerElementID INNER JOIN IStereoType targetStereotype on targetStereotype.IStereoTypeID = targetStateE.StereoTypeID INNER JOIN IDependsRelationship reqDR on reqDR.ClientElementID = reqE.IElementId INNER JOIN IElement ucStoryE on ucStoryE.IElementID = reqDR.ServerElementID {0}; If(OBJECT_ID('tempdb..#requirementIdsTable') Is Not Null) Drop Table #requirementIdsTable ", sourceStateNamesQuery);

				var sqlQuery = nhSession.CreateSQLQuery(queryString + requirementsForUseCasesQueryString);
				if (sourceStateNamesQuery.Length > 0)
				{
					sqlQuery.SetParameterList("sourceStateNames", sourceStateNames.ToList());
				}
				var query = sqlQuery.SetResultTransformer(new AliasToEntityMapResultTransformer());

				var allRequirementsForUseCases = GetRequirementDataFromQueryResult(query.List().Cast<Hashtable>());

				foreach (var useCaseData in result)
				{
					var useCaseSlices = allRequirementsForUseCases.Where(cur => cur.ParentUseCaseId == useCaseData.UseCaseId).ToList();
					useCaseData.UseCaseSlices = QueryAndSetSubRequirements(nhSession, contextProject, sourceStateNames, useCaseSlices);
				}
			}
			return result;			
		}

		/// <summary>
		/// Requirements on the given packages' backlogs. The UNION's first part takes requirements
		/// owned below a package; the second takes RequirementReference dependencies owned below a
		/// package and returns the referenced requirement with the reference's HierarchicalOwnerId.
		/// Both parts apply the same state joins and optional state filter, and UNION removes
		/// identical rows.
		/// </summary>
		private IEnumerable<Hashtable> GetBacklogRequirementsQueryResult(NHibernate.ISession nhibernateSession, System.Collections.Generic.IList<IPackage> packages, IEnumerable<string> sourceStateNames)
		{
			var sourceStateNamesQuery = (sourceStateNames != null && sourceStateNames.Any()) 
				? "AND curStateE.Name IN (:sourceStateNames) " 
				: string.Empty;

			// Each package gives "HierarchicalOwnerId like '<id>_%'", joined with OR. In LIKE, _
			// matches exactly one character, so only ids longer than the package's own match;
			// packages p and q give "... like 'p_%' OR ... like 'q_%'". The package list must be
			// non-empty, or the parentheses are left empty.
			string query =
				string.Format(
					"SELECT reqE.IElementID 'RequirementId', reqE.CurrentStateId, reqE.HierarchicalOwnerId FROM IDomainElement " +
					"INNER JOIN IElement reqE ON IDomainElementID = IElementID " +
                    "INNER JOIN IState s on s.IStateID = reqE.CurrentStateId " +
                    "INNER JOIN IElement curStateE on curStateE.IElementID = s.IStateID " +
                    "INNER JOIN IDependsRelationship outgoingTransitionDR on outgoingTransitionDR.ClientElementID = curStateE.IElementID " +
                    "INNER JOIN IElement targetStateE on targetStateE.IElementID = outgoingTransitionDR.ServerElementID " +
                    "INNER JOIN IStereoType targetStereotype on targetStereotype.IStereoTypeID = targetStateE.StereoTypeID " +
					"WHERE SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement' AND ({0}) " +
                    sourceStateNamesQuery +
					"UNION " +
					"SELECT reqE.IElementID 'RequirementId', reqE.CurrentStateId, RefElement.HierarchicalOwnerId FROM IDomainDependency " +
					"INNER JOIN IDependsRelationship ON IDomainDependencyID = IDependsRelationshipID " +
					"INNER JOIN IElement RefElement ON IDependsRelationshipID = RefElement.IElementID " +
					"INNER JOIN IElement reqE ON IDependsRelationship.ServerElementID = reqE.IElementID " +
					"INNER JOIN IState s on s.IStateID = reqE.CurrentStateId " +
					"INNER JOIN IElement curStateE on curStateE.IElementID = s.IStateID " +
					"INNER JOIN IDependsRelationship outgoingTransitionDR on outgoingTransitionDR.ClientElementID = curStateE.IElementID " +
					"INNER JOIN IElement targetStateE on targetStateE.IElementID = outgoingTransitionDR.ServerElementID " +
					"INNER JOIN IStereoType targetStereotype on targetStereotype.IStereoTypeID = targetStateE.StereoTypeID " +
					"WHERE SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference' AND ({1})" +
                    sourceStateNamesQuery,
					string.Join(" OR ", packages.Select(package => string.Format("reqE.HierarchicalOwnerId like '{0}_%'", package.HierarchicalOwnerId))),
					string.Join(" OR ", packages.Select(package => string.Format("RefElement.HierarchicalOwnerId like '{0}_%'", package.HierarchicalOwnerId))));

			// Bound only when the IN clause was appended to both parts.
			var sqlQuery = nhibernateSession.CreateSQLQuery(query);
			if (sourceStateNamesQuery.Length > 0)
			{
				sqlQuery.SetParameterList("sourceStateNames", sourceStateNames.ToList());
			}
			return sqlQuery.SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();
		}

		/// <summary>
		/// Use case counterpart of the backlog requirement query: elements with EntityTypeName
		/// IUseCase owned below a package, plus UseCaseReference dependencies below a package
		/// returning the referenced use case with the reference's HierarchicalOwnerId.
		/// </summary>
		private IEnumerable<Hashtable> GetBacklogUseCasesQueryResult(NHibernate.ISession nhibernateSession, System.Collections.Generic.IList<IPackage> packages, IEnumerable<string> sourceStateNames)
		{
			var sourceStateNamesQuery = (sourceStateNames != null && sourceStateNames.Any()) 
				? "AND curStateE.Name IN (:sourceStateNames) " 
				: string.Empty;

			string query =
				string.Format(
					"SELECT ucE.IElementID 'UseCaseId', ucE.CurrentStateId, ucE.HierarchicalOwnerId FROM IElement ucE " +
                    "INNER JOIN IState s on s.IStateID = ucE.CurrentStateId " +
                    "INNER JOIN IElement curStateE on curStateE.IElementID = s.IStateID " +
                    "INNER JOIN IDependsRelationship outgoingTransitionDR on outgoingTransitionDR.ClientElementID = curStateE.IElementID " +
                    "INNER JOIN IElement targetStateE on targetStateE.IElementID = outgoingTransitionDR.ServerElementID " +
                    "INNER JOIN IStereoType targetStereotype on targetStereotype.IStereoTypeID = targetStateE.StereoTypeID " +
					"WHERE ucE.EntityTypeName = 'IUseCase' AND ({0}) " +
                    sourceStateNamesQuery +
					"UNION " +
					"SELECT ucE.IElementID 'UseCaseId', ucE.CurrentStateId, RefElement.HierarchicalOwnerId FROM IDomainDependency " +
					"INNER JOIN IDependsRelationship ON IDomainDependencyID = IDependsRelationshipID " +
					"INNER JOIN IElement RefElement ON IDependsRelationshipID = RefElement.IElementID " +
					"INNER JOIN IElement ucE ON IDependsRelationship.ServerElementID = ucE.IElementID " +
                    "INNER JOIN IState s on s.IStateID = ucE.CurrentStateId " +
                    "INNER JOIN IElement curStateE on curStateE.IElementID = s.IStateID " +
                    "INNER JOIN IDependsRelationship outgoingTransitionDR on outgoingTransitionDR.ClientElementID = curStateE.IElementID " +
                    "INNER JOIN IElement targetStateE on targetStateE.IElementID = outgoingTransitionDR.ServerElementID " +
                    "INNER JOIN IStereoType targetStereotype on targetStereotype.IStereoTypeID = targetStateE.StereoTypeID " +
					"WHERE SubtypeName = 'Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference' AND ({1}) " +
                    sourceStateNamesQuery,
					string.Join(" OR ", packages.Select(package => string.Format("ucE.HierarchicalOwnerId like '{0}_%'", package.HierarchicalOwnerId))),
					string.Join(" OR ", packages.Select(package => string.Format("RefElement.HierarchicalOwnerId like '{0}_%'", package.HierarchicalOwnerId))));

			var sqlQuery = nhibernateSession.CreateSQLQuery(query);
			if (sourceStateNamesQuery.Length > 0)
			{
				sqlQuery.SetParameterList("sourceStateNames", sourceStateNames.ToList());
			}
			return sqlQuery.SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();
		}

		/// <summary>
		/// Queries all activities of the hierarchy below the context activity, including the context activity
		/// </summary>
		/// <param name="session"></param>
		/// <param name="contextActivity"></param>
		/// <returns></returns>
		private IEnumerable<Activity> QueryFlatActivityHierarchy(RiaSession session, Activity contextActivity)
		{
			var criteria = session.GetNHibernateSession().CreateCriteria<Activity>();
			// OwnedElements is fetched with a join, which repeats each activity once per owned
			// element; the DistinctRootEntityResultTransformer below collapses the repeats.
			criteria.SetFetchMode("OwnedElements", FetchMode.Eager);
			// The trailing % without _ also matches the context activity's own id, so it is
			// included.
			criteria.Add(
				Restrictions.Like("HierarchicalOwnerId", contextActivity.HierarchicalOwnerId + "%")
			);

			criteria.SetResultTransformer(new DistinctRootEntityResultTransformer());
			
			var flatActivityHierarchy = criteria.List<Activity>();


			return flatActivityHierarchy;
		}

		/// <summary>
		/// Writes into each row, in place, the id of the first activity in the hierarchy that
		/// realizes the deepest package whose HierarchicalOwnerId prefixes the row's. Rows without
		/// HierarchicalOwnerId or without a matching package are left as they are.
		/// </summary>
		private void UpdateParentActivityIdInQueryResult(IEnumerable<Hashtable> queryResultAsHashtables, IEnumerable<IPackage> packages, IList<Activity> flatActivityHierarchy)
		{
			// Descending order puts a longer id before any prefix of it, so nested packages are
			// tried before their ancestors: for packages "A" and "AB" and a row owned under "ABC",
			// "AB" matches first.
			var packagesOrdered = packages.OrderByDescending(p => p.HierarchicalOwnerId);
			foreach (var resultHashtable in queryResultAsHashtables)
			{
				string hierarchicalOwnerId;
				if (resultHashtable["HierarchicalOwnerId"] != null)
				{
					hierarchicalOwnerId = resultHashtable["HierarchicalOwnerId"].ToString();
					//find matching owning package
					var owningPackage = packagesOrdered.FirstOrDefault(p => hierarchicalOwnerId.StartsWith(p.HierarchicalOwnerId));
					if (owningPackage != null)
					{
						// When several activities realize the same package, the first in the flat
						// hierarchy's order wins.
						var realizingActivity = flatActivityHierarchy.FirstOrDefault(a => a.ActivityRealizePackageRships.Any(realize => realize.Package.Id == owningPackage.Id));

						if (realizingActivity != null)
						{
							resultHashtable["ParentActivityId"] = realizingActivity.Id;
						}
					}
				}
			}
		}

		/// <summary>
		/// Extends the given requirements with all transitive children along refinement pairs,
		/// links ParentRequirements and ChildRequirements among the result and returns only nodes
		/// without a parent. Example: parents {A} with pairs A→B and B→C return [A], B under A and
		/// C under B. A child dropped by the state filter breaks the chain, so its own children
		/// become roots. The given objects are modified, not copied.
		/// </summary>
		internal IEnumerable<HierarchicalRequirementData> QueryAndSetSubRequirements(NHibernate.ISession nhibernateSession, Project contextProject, IEnumerable<string> sourceStateNames, IEnumerable<HierarchicalRequirementData> parentRequirements, Activity contextActivity = null)
		{
			// Add child requirements inside hierarchical requirement refines relationships

			List<HierarchicalRequirementData> resultRequirements = new List<HierarchicalRequirementData>(parentRequirements);
			// Refinement pairs of the whole project, reduced to those reachable from the given
			// requirements.
			var requirementRefinesRequirements = QueryAllRelevantReqRefinesRships(nhibernateSession, contextProject).ToList();
			var relationshipsInHierarchy = GetRelationshipsInHierarchy(requirementRefinesRequirements, resultRequirements.Select(req => req.RequirementId)).ToList();
			var allLevelsRequirementChildIds = relationshipsInHierarchy.Select(cur => cur.ChildElementId).Distinct().ToList();

			if (allLevelsRequirementChildIds.Any())
			{
                var sourceStateNamesQuery = (sourceStateNames != null && sourceStateNames.Any())
                    ? "WHERE curStateE.Name IN (:sourceStateNames) "
                    : string.Empty;

				// The child ids go into a temporary table that the same batch drops again.
				string queryString = CreateTempTable(allLevelsRequirementChildIds.Select(cur => cur.ToString()).ToList(), "requirementIdsTable");
                // Loads only children whose current state has an outgoing transition and, when
                // names are given, a selected name; they carry no ParentActivityId, so their
                // activity level counts as -1.
                var requirementsForIdsQueryString = string.Format("SELECT req.Id 'RequirementId', reqE.CurrentStateId FROM #requirementIdsTable req INNER JOIN IElement reqE on reqE.IElementId = req.Id INNER JOIN IState s on s.IStateID = reqE.CurrentStateId INNER JOIN IElement curStateE on curStateE.IElementID = s.IStateID INNER JOIN IDependsRelationship outgoingTransitionDR on outgoingTransitionDR.ClientElementID = curStateE.IElementID INNER JOIN IElement targetStateE on targetStateE.IElementID = outgoingTransitionDR.ServerElementID INNER JOIN IStereoType targetStereotype on targetStereotype.IStereoTypeID = targetStateE.StereoTypeID {0}; If(OBJECT_ID('tempdb..#requirementIdsTable') Is Not Null) Drop Table #requirementIdsTable ", sourceStateNamesQuery);

				var sqlQuery = nhibernateSession.CreateSQLQuery(queryString + requirementsForIdsQueryString);
				if (sourceStateNamesQuery.Length > 0)
				{
					sqlQuery.SetParameterList("sourceStateNames", sourceStateNames.ToList());
				}
				var query = sqlQuery
					.SetResultTransformer(new AliasToEntityMapResultTransformer());

				// Children already among the given requirements keep their existing object.
				resultRequirements.AddRange(
					GetRequirementDataFromQueryResult(query.List().Cast<Hashtable>()).Where(cur => resultRequirements.All(existing => existing.RequirementId != cur.RequirementId)));
			}

			if (contextActivity != null)
			{
				// Only with an activity is one direction of each mutually refining pair dropped by
				// activity level. Without that, both ends of such a pair have a parent and neither
				// is returned as a root.
				relationshipsInHierarchy = RemoveRecursiveRelationships(relationshipsInHierarchy, contextActivity, resultRequirements).ToList();
			}

			// Buld hierarchy nodes by querying their parents and children
			foreach (var requirementData in resultRequirements)
			{
				// Parents are linked for every node first, so the child lists below can be derived
				// from them.
				var parentRequirementIds = relationshipsInHierarchy.Where(cur => cur.ChildElementId == requirementData.RequirementId).Select(cur => cur.ParentElementId).ToList();
				requirementData.ParentRequirements = resultRequirements.Where(cur => parentRequirementIds.Contains(cur.RequirementId)).ToList();
			}
			foreach (var requirementData in resultRequirements)
			{
				// Children are found by reference in the parents' lists, which holds because every
				// link points into resultRequirements.
				requirementData.ChildRequirements = resultRequirements.Where(cur => cur.ParentRequirements.Contains(requirementData)).ToList();
			}

			// Nodes with a parent stay reachable through their parents' ChildRequirements.
			return resultRequirements.Where(cur => !cur.ParentRequirements.Any()).ToList();
		}

		/// <summary>
		/// Keeps at most one direction of each pair of requirements refining each other, judged by
		/// the activity level of each direction's parent; pairs without an inverse always stay.
		/// Example: A planned at level 1, B at level 2: for A→B the inverse's parent B has level 2,
		/// not below 1, so A→B is kept; for B→A the inverse's parent A has level 1, below 2, so B→A
		/// is dropped.
		/// </summary>
		private IEnumerable<RelationshipIdPair> RemoveRecursiveRelationships(List<RelationshipIdPair> relationships, Activity rootActivity, IEnumerable<HierarchicalRequirementData> requirementsData)
		{
			List<RelationshipIdPair> result = new List<RelationshipIdPair>();
			Dictionary<long, long> activityLevels = CalculateActivityLevels(rootActivity, 0);
			foreach (var curRship in relationships.ToList())
			{
				// for each relationship, look for invers equivalent 
				// if found, check which of the parent requirement is planned further down the activity hierarchy
				// only add the lower-planned relationship
				RelationshipIdPair otherRship = relationships.FirstOrDefault(target => target.ParentElementId == curRship.ChildElementId && target.ChildElementId == curRship.ParentElementId);
				if (otherRship != null)
				{
					long otherRshipParentActivityLevel = GetParentActivityLevel(otherRship.ParentElementId, activityLevels, requirementsData);
					long curRshipParentActivityLevel = GetParentActivityLevel(curRship.ParentElementId, activityLevels, requirementsData);
					// A direction whose parent has no activity level is dropped; when both parents
					// lack one, both directions go and nothing is thrown.
					if (curRshipParentActivityLevel == -1)
					{
						continue;
					}

					// Equal levels leave no way to choose, so an exception carrying a message key
					// aborts the search.
					if (otherRshipParentActivityLevel == curRshipParentActivityLevel)
					{
						throw new Exception("_MESSAGE_|AgileEarnedValueService_Exception_RecursionInScheduledRequirements");
					}
					// The inverse wins when its parent lies at a smaller level; an inverse with
					// level -1 never wins.
					if (otherRshipParentActivityLevel >= 0 && otherRshipParentActivityLevel < curRshipParentActivityLevel)
					{
						continue;
					}
				}
				result.Add(curRship);
			}
			return result;
		}

		/// <summary>
		/// Generates a Dictionary of [Activity.Id, level] for the activity and all of its child activities
		/// </summary>
		/// <param name="activity"></param>
		/// <param name="level"></param>
		/// <returns></returns>
		private Dictionary<long, long> CalculateActivityLevels(Activity activity, int level)
		{
			// Maps each activity id to its depth, the given activity at the given level. Example:
			// root R with children X and Y and Z under X give R:0, X:1, Y:1, Z:2. Dictionary.Add
			// throws on a repeated id, so the child links must form a tree.
			var result = new Dictionary<long, long>();
			result.Add(activity.Id, level);
			foreach (var child in activity.ChildActivities)
			{
				foreach (var childIdLevel in CalculateActivityLevels(child, level + 1))
				{
					result.Add(childIdLevel.Key, childIdLevel.Value);
				}
			}
			return result;
		}

		/// <summary>
		/// Level of the activity the requirement is planned under, or -1 when the requirement is
		/// not in the data or its ParentActivityId is 0. A non-zero ParentActivityId must be a key
		/// of the level map, or the indexer throws KeyNotFoundException.
		/// </summary>
		private long GetParentActivityLevel(long requirementId, Dictionary<long, long> activityLevels, IEnumerable<HierarchicalRequirementData> requirementsData)
		{
			var reqData = requirementsData.FirstOrDefault(cur => cur.RequirementId == requirementId);
			if (reqData == null || reqData.ParentActivityId == 0)
			{
				return -1;
			}
			return activityLevels[reqData.ParentActivityId];
		}

		/// <summary>
		/// Refinement pairs between requirements: every ContainsReqRship owned below the project,
		/// turned into parent and child ids and deduplicated by value.
		/// </summary>
		private IEnumerable<RelationshipIdPair> QueryAllRelevantReqRefinesRships(NHibernate.ISession nhibernateSession, Project project)
		{
			var query = string.Format(
				"select dr.ServerElementID 'ServerElement', dr.ClientElementID 'ClientElement', drE.OwnerId 'OwnerId', dd.SubtypeName 'SubtypeName' from IDomainDependency dd " +
				"join IDependsRelationship dr on dr.IDependsRelationshipID = dd.IDomainDependencyID " +
				"join IElement drE on drE.IElementID = dr.IDependsRelationshipID " +
				"where dd.SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship' AND drE.HierarchicalOwnerId like '{0}_%' ",
				project.HierarchicalOwnerId);
			
			var queryResult = nhibernateSession.CreateSQLQuery(query).SetResultTransformer(new AliasToEntityMapResultTransformer());
			var result = new List<RelationshipIdPair>();

			foreach (Hashtable cur in queryResult.List().Cast<Hashtable>())
			{
				var serverElement = (long)cur["ServerElement"];
				var clientElement = (long)cur["ClientElement"];
				var ownerId = (long)cur["OwnerId"];
				var subtypeName = (string)cur["SubtypeName"];

				// The owner is one end of the relationship; the other end becomes parentElementId
				// and the owner childElementId. Example: server 5, client 9, owner 5 give
				// parentElementId 9 and childElementId 5; for a subtype other than DerivedReqRship
				// the pair is then stored inverted as parent 5, child 9, so the owner is the
				// parent.
				var parentElementId = (ownerId == serverElement) ? clientElement : serverElement;
				var childElementId = ownerId;

				RelationshipIdPair curRelationshipPair = null;
				if (subtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship")
				{
					curRelationshipPair = new RelationshipIdPair{ParentElementId = parentElementId, ChildElementId = childElementId};
				}
				else
				{
					// invert relationships for normal refinement
					curRelationshipPair = new RelationshipIdPair{ParentElementId = childElementId, ChildElementId = parentElementId};
				}

				// Linear scan over earlier pairs; a repeated parent and child combination is
				// stored once.
				if (result.All(cur2 => !(cur2.ParentElementId == curRelationshipPair.ParentElementId && cur2.ChildElementId == curRelationshipPair.ChildElementId)))
				{
					result.Add(curRelationshipPair);
				}
			}
			return result;
		}

		/// <summary>
		/// Pairs from UseCaseDerivedReqRshp relationships owned below the project, not inverted:
		/// the non-owning end is the parent and the owner the child. Example: server 5, client 9,
		/// owner 9 give parent 5, child 9. Starting from use case ids, the reachable children are
		/// therefore the owning ends, used as slices.
		/// </summary>
		private IEnumerable<RelationshipIdPair> QueryAllRelevantUseCaseRefinesRships(NHibernate.ISession nhibernateSession, Project project)
		{
			var query = string.Format(
				"select dr.ServerElementID 'ServerElement', dr.ClientElementID 'ClientElement', drE.OwnerId 'OwnerId', dd.SubtypeName 'SubtypeName' from IDomainDependency dd " +
				"join IDependsRelationship dr on dr.IDependsRelationshipID = dd.IDomainDependencyID " +
				"join IElement drE on drE.IElementID = dr.IDependsRelationshipID " +
				"where dd.SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp' AND drE.HierarchicalOwnerId like '{0}_%' ",
				project.HierarchicalOwnerId);

			var queryResult = nhibernateSession.CreateSQLQuery(query).SetResultTransformer(new AliasToEntityMapResultTransformer());
			var result = new List<RelationshipIdPair>();

			foreach (Hashtable cur in queryResult.List().Cast<Hashtable>())
			{
				var serverElement = (long)cur["ServerElement"];
				var clientElement = (long)cur["ClientElement"];
				var ownerId = (long)cur["OwnerId"];

				var parentElementId = (ownerId == serverElement) ? clientElement : serverElement;
				var childElementId = ownerId;

				var curRelationshipPair = new RelationshipIdPair { ParentElementId = parentElementId, ChildElementId = childElementId };

				if (result.All(cur2 => !(cur2.ParentElementId == curRelationshipPair.ParentElementId && cur2.ChildElementId == curRelationshipPair.ChildElementId)))
				{
					result.Add(curRelationshipPair);
				}
			}
			return result;
		}

		/// <summary>
		/// Turns rows into one node per RequirementId, the first row for an id deciding its parent
		/// ids. A Hashtable returns null for a missing key, so queries without a ParentActivityId
		/// or ParentUseCaseId column yield 0 for them.
		/// </summary>
		private IEnumerable<HierarchicalRequirementData> GetRequirementDataFromQueryResult(IEnumerable<Hashtable> items)
		{
			var result = new List<HierarchicalRequirementData>();

			foreach (var cur in items)
			{
				var reqId = (long)cur["RequirementId"];
				var parent = cur["ParentActivityId"];
				var parentActivityId = (parent != null) ? (long)parent : 0;
				var parentUseCase = cur["ParentUseCaseId"];
				var parentUseCaseId = (parentUseCase != null) ? (long)parentUseCase : 0;

				// Linear lookup, so later rows for the same id, such as one per outgoing
				// transition, are ignored.
				var existingReqData = result.FirstOrDefault(cur2 => cur2.RequirementId == reqId);
				if (existingReqData == null)
				{
					existingReqData = new HierarchicalRequirementData { ParentActivityId = parentActivityId, ParentUseCaseId = parentUseCaseId, RequirementId = reqId };
					result.Add(existingReqData);
				}
			}
			return result; 
		}

		/// <summary>
		/// One UseCaseData per UseCaseId with the first row winning; the other columns are not
		/// read.
		/// </summary>
		private IEnumerable<UseCaseData> GetUseCasesFromQueryResult(IEnumerable<Hashtable> items)
		{
			var result = new List<UseCaseData>();

			foreach (var cur in items)
			{
				var useCaseId = (long)cur["UseCaseId"];

				var existingUcData = result.FirstOrDefault(cur2 => cur2.UseCaseId == useCaseId);
				if (existingUcData == null)
				{
					existingUcData = new UseCaseData { UseCaseId = useCaseId };
					result.Add(existingUcData);
				}
			}
			return result;
		}

		/// <summary>
		/// Builds a SQL Server batch that creates #tableName with one bigint Id column and inserts
		/// the ids through INSERT ... VALUES statements, each within the 1000-row limit of a VALUES
		/// list. Example: ids 7, 8, 9 and table t give "CREATE TABLE #t (Id bigint) INSERT INTO #t
		/// (Id) VALUES (7),(8),(9);". The ids are copied into the text as given, and the list must
		/// be non-empty because the last id is always appended.
		/// </summary>
		public static string CreateTempTable(IList<string> ids, string tableName)
		{
            var builder = new StringBuilder();

			builder.Append(string.Format("CREATE TABLE #{0} (Id bigint) ", tableName));

            builder.Append(string.Format("INSERT INTO #{0} (Id) ", tableName));
            builder.Append("VALUES ");
            // The loop writes every id but the last. The first statement closes after index 999
            // with 1000 rows; each later one closes at the next multiple of 999, e.g. indexes 1000
            // to 1998, with 999 rows.
            for (int i = 0; i < ids.Count - 1; i++)
            {
                if (i == 0 || i % 999 > 0)
                {
                    builder.Append("(" + ids[i] + "),");
                }
                else
                {
                    builder.Append("(" + ids[i] + ");");
                    if (i < ids.Count - 1)
                    {
                        builder.Append(string.Format(" INSERT INTO #{0} (Id) ", tableName));
                        builder.Append("VALUES ");
                    }
                }

            }
            // The last id closes the open statement; for a single id the loop is skipped and the
            // statement holds one row.
            builder.Append("(" + ids.LastOrDefault() + ");");

			return builder.ToString();
		}

		/// <summary>
		/// Collects the pairs reachable from the given ids: a pair qualifies when its parent is a
		/// start id or the child of a pair already collected. Passes repeat until one adds nothing,
		/// so pair order does not matter and cycles end because each pair is taken once. Example:
		/// start {1}, pairs 2→3, 1→2, 4→5: pass one takes 1→2, pass two takes 2→3, pass three adds
		/// nothing; 4→5 is never taken.
		/// </summary>
		private List<RelationshipIdPair> GetRelationshipsInHierarchy(IEnumerable<RelationshipIdPair> relationshipPairs, IEnumerable<long> existingElementIds)
		{
			var result = new List<RelationshipIdPair>();
			var existingIds = existingElementIds.ToList();
			var remainingPairs = relationshipPairs.ToList();
			bool additionalCheckNeccessary = false;
			do
			{
				additionalCheckNeccessary = false;

				//for the following code, we wan't a enumerator that can be mutated
				foreach (var pair in remainingPairs.ToList())
				{
					if(existingIds.Contains(pair.ParentElementId) || result.Any(cur => cur.ChildElementId == pair.ParentElementId))
					{
						result.Add(pair);
						remainingPairs.Remove(pair);
						additionalCheckNeccessary = true;
					}
				}
			}
			while (additionalCheckNeccessary && relationshipPairs.Any());
			return result;
		}

		/// <summary>
		/// Test case ids verifying one requirement; the stereotype is resolved by type on first
		/// use.
		/// </summary>
		private IEnumerable<EntityId> QueryTestCaseIdsVerifyingRequirement(RiaSession session, long requirementId)
		{
			if (TestCaseVerifyReqRshipStereoType == null)
			{
				TestCaseVerifyReqRshipStereoType = session.GetGlobalStereoTypeByType(typeof(TestCaseVerifyReqRshp));
			}
			return QueryVerifyTestCaseIds(session, requirementId, TestCaseVerifyReqRshipStereoType.Id);
		}

		private IEnumerable<EntityId> QueryTestCaseIdsVerifyingUseCase(RiaSession session, long useCaseId)
		{
			if (TestCaseVerifyUseCaseRshipStereoType == null)
			{
				TestCaseVerifyUseCaseRshipStereoType = session.GetGlobalStereoTypeByType(typeof(TestCaseVerifyUseCaseRshp));
			}
			return QueryVerifyTestCaseIds(session, useCaseId, TestCaseVerifyUseCaseRshipStereoType.Id);
		}

		/// <summary>
		/// Selects the client ends of depends relationships whose server is the verified element
		/// and whose own element has the given verify stereotype; both ids are longs written into
		/// the SQL text.
		/// </summary>
		private IEnumerable<EntityId> QueryVerifyTestCaseIds(RiaSession session, long verifiedElementId, long verifyRshipStereoTypeId)
		{
			var queryString = new StringBuilder();
			queryString.AppendLine("SELECT tcVerifyReqDR.ClientElementID 'TestCaseId'");
			queryString.AppendLine("FROM IDependsRelationship tcVerifyReqDR");
			queryString.AppendLine("JOIN IElement tcVerifyReqE ON tcVerifyReqE.IElementID = tcVerifyReqDR.IDependsRelationshipID");
			queryString.AppendLine(string.Format("WHERE tcVerifyReqDR.ServerElementID = {0} AND tcVerifyReqE.StereoTypeID = {1}", verifiedElementId, verifyRshipStereoTypeId));
			
			var result = new List<EntityId>();
			var query = queryString.ToString();

			var nhQuery = session.GetNHibernateSession().CreateSQLQuery(query).SetResultTransformer(new AliasToEntityMapResultTransformer());
			result.AddRange(GetTestCaseIdsFromQueryResult(nhQuery.List().Cast<Hashtable>()));

			return result;
		}

		/// <summary>
		/// Wraps each TestCaseId as an EntityId of type TestCase with the id as a string, dropping
		/// repeats.
		/// </summary>
		private IEnumerable<EntityId> GetTestCaseIdsFromQueryResult(IEnumerable<Hashtable> items)
		{
			var result = new List<EntityId>();

			foreach (var cur in items)
			{
				var testCaseId = (long)cur["TestCaseId"];

				var existingREqData = result.FirstOrDefault(cur2 => cur2.Id == testCaseId.ToString());
				if (existingREqData == null)
				{
					var entityId = new EntityId(typeof(TestCase), testCaseId.ToString(), 0);
					result.Add(entityId);
				}
			}
			return result;
		}

		#region TestCase methods

		/// <summary>
		/// Wraps the server end of each Test child as a new TestCase. Without state names the lazy
		/// sequence is returned and re-read from the relationships on every enumeration. With state
		/// names a test case is kept when a requirement it verifies, or else a use case from
		/// ChildTestCaseVerifyUseCaseRshps, has its current state named in the list.
		/// </summary>
		internal IEnumerable<TestCase> GetTestCasesFromTestSetExecution(RiaSession session, Artifact testSetExecution, IEnumerable<string> sourceStateNames)
		{
			if (TestStereoType == null)
			{
				TestStereoType = session.GetGlobalStereoTypeByName("Test");
			}

			// Only Test children whose server end is a domain element are kept.
			var result = testSetExecution.ArtifactRelationships
				.Where(ar => ar.StereoTypeId == TestStereoType.Id.ToString())
				.Select(server => server.ArtifactRshipServer)
				.OfType<IDomainElement>()
				.Select(domainElement => new TestCase(session, domainElement));


            if (sourceStateNames != null && sourceStateNames.Any())
            {
                var filteredResult = new List<TestCase>();

                foreach (var testCase in result)
                {
                    var verifiedRequirements = testCase.TestCaseVerifyReqRshps.Select(tc => tc.TargetRequirement.CastToIElement());
                    // The current state name is read without a check, so every verified
                    // requirement and use case must have a current state.
                    if (verifiedRequirements.Any(req => sourceStateNames.Contains(req.CurrentState.Name)))
                    {
                        filteredResult.Add(testCase);
                    }
                    else if (testCase.ChildTestCaseVerifyUseCaseRshps
                        .Select(rshp => rshp.TargetUseCase).Any(uc => sourceStateNames.Contains(uc.CurrentState.Name)))
                    {
                        filteredResult.Add(testCase);
                    }
                }

                return filteredResult;
            }

			return result;
		}

		/// <summary>
		/// Searches the Test children of the candidate executions for those whose server is a
		/// domain element with the test case's Id and returns the one with the greatest Identifier,
		/// or null when none exists.
		/// </summary>
		private ArtifactRelationship GetLatestAssociatedTest(RiaSession session, IEnumerable<Artifact> testSetExecutionCandidates, TestCase testCase)
		{
			// stereotypes init
			if (TestStereoType == null)
			{
				TestStereoType = session.GetGlobalStereoTypeByName("Test");
			}

			var result = testSetExecutionCandidates
				.SelectMany(tse => tse.ArtifactRelationships.Where(ar => ar.StereoTypeId == TestStereoType.Id.ToString()))
				.Where(t => t.ArtifactRshipServer is IDomainElement && t.ArtifactRshipServer.Id == testCase.Id)
					.OrderByDescending(t => t.Identifier)//since the identifier is some sort of counter, taking the first after the ordering equals taking the latest
				.FirstOrDefault();

			return result;
		}

		/// <summary>
		/// Adds one Test under the execution for the test case, positioned like it, then assigns
		/// project users and copies every non-deleted step. Users come from the associated source
		/// Test when at least one of its users can log in, otherwise from the test case's
		/// associated project users; users that cannot log in are skipped either way.
		/// </summary>
		public void CreateTestInTestSetExecution(RiaSession session, Artifact testSetExecution, TestCase testCase, ArtifactRelationship associatedSourceTest = null)
		{
			// stereotypes init
			if (TestStereoType == null)
			{
				TestStereoType = session.GetGlobalStereoTypeByName("Test");
			}

			//create test
			var test = new ArtifactRelationship
			{
				StereoType = TestStereoType,
				ArtifactRshipServer = testCase.Instance,
				ArtifactRshipClient = testSetExecution,
				ArtifactRshipParent = testSetExecution,
				Name = testCase.Name,
				Identifier = IdentifierGeneration.GenerateIdentifier(session, TestStereoType, testSetExecution, true),
                ElementPosition = new ElementPosition() {Position = testCase.Position }
			};
			// Saved before its user links and steps, which refer to it as client and parent.
			session.Save(test);

			//link project users
			if (associatedSourceTest != null && GetProjectUsersForTest(session, associatedSourceTest).Any(pu => pu.User.DatabaseUser.CanLogin))
			{
				// The source Test's users are read again here, since GetProjectUsersForTest
				// returns a lazy sequence.
				AssignProjectUsersToTest(session, test, GetProjectUsersForTest(session, associatedSourceTest));
			}
			else
			{
				AssignProjectUsersToTest(session, test, testCase.AssociatedProjectUsers.Select(apu => apu.ProjectUser));
			}

			//Create new Test steps
			foreach (var testCaseStep in testCase.TestCaseSteps.Where(cur => !cur.IsDeleted))
			{
				CreateTestStepForTest(session, testCaseStep, test, testCase);
			}
		}

		/// <summary>
		/// Creates the Test's child for one test case step, copying the position from the step's
		/// Instance, which must have an ElementPosition. The name is taken from the test case, not
		/// the step.
		/// </summary>
		private void CreateTestStepForTest(RiaSession session, TestCaseStep testCaseStep, ArtifactRelationship newTest, TestCase testCase)
		{
			if (TestStepStereoType == null)
			{
				TestStepStereoType = session.GetGlobalStereoTypeByName("TestStep");
			}

			//create a Test Step for the TestCaseStep.
			var newTestStep = new ArtifactRelationship
			{
				StereoType = TestStepStereoType,
				ArtifactRshipServer = testCaseStep.Instance,
				ArtifactRshipClient = newTest,
				ArtifactRshipParent = newTest,
				ElementPosition = new ElementPosition { Position = testCaseStep.Instance.ElementPosition.Position },
				Name = testCase.Name,
				Identifier = IdentifierGeneration.GenerateIdentifier(session, TestStepStereoType, newTest, true)
			};
			session.Save(newTestStep);
		}

		/// <summary>
		/// Creates for each project user that may log in one relationship on the targetTest.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="targetTest"></param>
		/// <param name="projectUsers"></param>
		private void AssignProjectUsersToTest(RiaSession session, ArtifactRelationship targetTest, IEnumerable<ProjectUser> projectUsers)
		{
			// Loaded by name on first use; shared with GetProjectUsersForTest.
			if (TestProjectUserRshipStereoType == null)
			{
				TestProjectUserRshipStereoType = session.GetGlobalStereoTypeByName("AssociatedTestProjectUser");
			}

			// Each user that can log in gets one link whose identifier is generated under the
			// target test.
			foreach (var pu in projectUsers)
			{
				// Do not link users that may not log in
				if (pu.User.DatabaseUser.CanLogin) 
				{
					var testCaseProjectUserReference = new ArtifactRelationship
					{
						StereoType = TestProjectUserRshipStereoType,
						ArtifactRshipServer = pu,
						ArtifactRshipClient = targetTest,
						ArtifactRshipParent = targetTest,
						Name = string.Empty,
						Identifier = IdentifierGeneration.GenerateIdentifier(session, TestProjectUserRshipStereoType, targetTest, true),
					};
					session.Save(testCaseProjectUserReference);
				}
			}
		}

		/// <summary>
		/// Lazily lists the ProjectUsers linked to a Test through the AssociatedTestProjectUser
		/// stereotype.
		/// </summary>
		private IEnumerable<ProjectUser> GetProjectUsersForTest(RiaSession session, ArtifactRelationship test)
		{
			if (TestProjectUserRshipStereoType == null)
			{
				TestProjectUserRshipStereoType = session.GetGlobalStereoTypeByName("AssociatedTestProjectUser");
			}

			return test.ArtifactRelationships
				.Where(ar => ar.StereoTypeId == TestProjectUserRshipStereoType.Id.ToString())
				.Select(ar => ar.ArtifactRshipServer).OfType<ProjectUser>();
		}

		/// <summary>
		/// Gathers the test case ids verifying each requirement node and, recursively, its
		/// children, deduplicated by id string. Each node's VerifyTestCaseIds is set along the way,
		/// which FilterTestCasesByVariationAssets relies on. One SQL query runs per node, and a
		/// node reachable under several parents is queried each time.
		/// </summary>
		internal IEnumerable<EntityId> QueryTestCaseIdsInRequirementHierarchy(RiaSession session, IEnumerable<HierarchicalRequirementData> hierarchicalRequirements)
		{
			var result = new List<EntityId>();

			foreach (var hierarchicalReq in hierarchicalRequirements)
			{
				hierarchicalReq.VerifyTestCaseIds = QueryTestCaseIdsVerifyingRequirement(session, hierarchicalReq.RequirementId).ToList();

				foreach (var testCaseId in hierarchicalReq.VerifyTestCaseIds)
				{
					if (!result.Any(tc => tc.Id == testCaseId.Id))
					{
						result.Add(testCaseId);
					}
				}

				if (hierarchicalReq.ChildRequirements != null && hierarchicalReq.ChildRequirements.Any())
				{
					foreach (var additionalTestCaseId in QueryTestCaseIdsInRequirementHierarchy(session, hierarchicalReq.ChildRequirements))
					{
						if (!result.Any(tc => tc.Id == additionalTestCaseId.Id))
						{
							result.Add(additionalTestCaseId);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same for use cases, without recursion: slices are searched as requirements in the
		/// requirement list. VerifyTestCaseIds is set on every use case, which FindVerifiedUseCases
		/// requires.
		/// </summary>
		internal IEnumerable<EntityId> QueryTestCaseIdsForUseCaseData(RiaSession session, IEnumerable<UseCaseData> useCases)
		{
			var result = new List<EntityId>();
			foreach (var useCase in useCases)
			{
				useCase.VerifyTestCaseIds = QueryTestCaseIdsVerifyingUseCase(session, useCase.UseCaseId).ToList();

				foreach (var testCaseId in useCase.VerifyTestCaseIds)
				{
					if (!result.Any(tc => tc.Id == testCaseId.Id))
					{
						result.Add(testCaseId);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Lazy iterator keeping a test case when its own element, or a requirement, use case or
		/// slice it verifies within the collected data, carries one of the variation ids.
		/// Verification is read from the VerifyTestCaseIds already stored on the data, so no verify
		/// query runs; the matching elements are loaded by id to read their VariationAssets.
		/// </summary>
		internal IEnumerable<TestCase> FilterTestCasesByVariationAssets(RiaSession session, IEnumerable<TestCase> testCasesToFilter, IEnumerable<HierarchicalRequirementData> allRelevantRequirements, IEnumerable<UseCaseData> allRelevantUseCases, IEnumerable<string> variationAssetIds)
		{
			var variationAssetIdList = variationAssetIds.ToList();

			foreach (var testCase in testCasesToFilter.ToList())
			{

				var relevantReqIdsForTestCase = FindVerifiedRequirementIds(testCase.Id, allRelevantRequirements);
				var relevantUCIdsForTestCase = FindVerifiedUseCases(testCase.Id, allRelevantUseCases);
				var relevantUCSlicesIdsForTestCase = FindVerifiedRequirementIds(testCase.Id, allRelevantUseCases.SelectMany(uc => uc.UseCaseSlices ?? Enumerable.Empty<HierarchicalRequirementData>()));

				// Requirements and slices are loaded as IDomainElement under the Requirement type
				// name, use cases as IUseCase.
				var relevantRequirements = relevantReqIdsForTestCase.Select(id => EntityService.QueryEntity<IDomainElement>(session, new EntityId("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", id.ToString(), 0)));
				var relevantUCs = relevantUCIdsForTestCase.Select(id => EntityService.QueryEntity<IUseCase>(session, new EntityId(typeof(IUseCase), id.ToString(), 0)));
				var relevantUCSlicess = relevantUCSlicesIdsForTestCase.Select(id => EntityService.QueryEntity<IDomainElement>(session, new EntityId("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", id.ToString(), 0)));

				var hasTestCaseVA = HasAnyVariationAsset(testCase.Instance, variationAssetIdList);
				var hasReqVA = relevantRequirements.Any(req => HasAnyVariationAsset(req, variationAssetIdList));
				var hasUCVa = relevantUCs.Any(uc => HasAnyVariationAsset(uc, variationAssetIdList));
				var hasUCSlicersVa = relevantUCSlicess.Any(ucs => HasAnyVariationAsset(ucs, variationAssetIdList));
				// One match of any kind is enough; each Any loads entities only until its first
				// match.
				if (hasTestCaseVA || hasReqVA || hasUCVa || hasUCSlicersVa)
				{
					yield return testCase;
				}
			}
		}

		/// <summary>
		/// Variant for test cases from other executions: checks the test case and the requirements
		/// and use cases it verifies directly, not through the collected hierarchies.
		/// </summary>
		private bool IsTestCaseValidByVariationAssets(RiaSession session, TestCase testCase, IEnumerable<Requirement> verifiedRequirements, IEnumerable<IUseCase> verifiedUseCases, IEnumerable<string> variationAssetIds)
		{
			var variationAssetIdList = variationAssetIds.ToList();
			var hasTestCaseVA = HasAnyVariationAsset(testCase.Instance, variationAssetIdList);
			var hasReqVA = verifiedRequirements.Any(req => HasAnyVariationAsset(req.CastToIElement(), variationAssetIdList));
			var hasUCVa = verifiedUseCases.Any(uc => HasAnyVariationAsset(uc, variationAssetIdList));

			return hasTestCaseVA || hasReqVA || hasUCVa;
		}

		/// <summary>
		/// Ids of the candidate requirements and, recursively, their children whose
		/// VerifyTestCaseIds contain the test case id; nodes whose list is null are skipped. A
		/// requirement reachable under two parents is listed twice, which the Any checks downstream
		/// tolerate.
		/// </summary>
		private IEnumerable<long> FindVerifiedRequirementIds(long verifyingTestCaseId, IEnumerable<HierarchicalRequirementData> requirementCandidates )
		{
			var result = new List<long>();
			if (requirementCandidates == null)
			{
				return result;
			}

			foreach (var hierarchicalReq in requirementCandidates)
			{
				if (hierarchicalReq.VerifyTestCaseIds != null)
				{
					if (hierarchicalReq.VerifyTestCaseIds.Any(tcId => tcId.Id == verifyingTestCaseId.ToString()))
					{
						result.Add(hierarchicalReq.RequirementId);
					}
				}

				if (hierarchicalReq.ChildRequirements != null && hierarchicalReq.ChildRequirements.Any())
				{
					result.AddRange(FindVerifiedRequirementIds(verifyingTestCaseId, hierarchicalReq.ChildRequirements));
				}
			}
			return result;
		}

		/// <summary>
		/// Use case ids whose VerifyTestCaseIds contain the test case id; those lists must already
		/// be set.
		/// </summary>
		private IEnumerable<long> FindVerifiedUseCases(long verifyingTestCaseId, IEnumerable<UseCaseData> useCaseCandidates)
		{
			if (useCaseCandidates == null)
			{
				return Enumerable.Empty<long>();
			}

			return useCaseCandidates.Where(useCaseData => useCaseData.VerifyTestCaseIds.Any(tcId => tcId.Id == verifyingTestCaseId.ToString())).Select(uc => uc.UseCaseId).ToList();
		} 

		/// <summary>
		/// True when the element and the filter share a variation id compared as strings. Example:
		/// element variations 3 and 7 with filter "7" give true.
		/// </summary>
		private bool HasAnyVariationAsset(IElement contextElement, IEnumerable<string> variationAssetIdsToCheck)
		{
			return contextElement.VariationAssets
				.Select(va => va.Variation.Id.ToString())
				.Intersect(variationAssetIdsToCheck).Any();
		}

        /// <summary>
        /// Lazy, order-preserving distinct by key: the first element for each key is yielded and
        /// later ones skipped. Example: ids 2, 5, 2 yield the first 2 and then 5. Each enumeration
        /// starts with an empty key set.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var knownKeys = new HashSet<TKey>();
            foreach (var element in source)
            {
                // Add will always modify the contents of knownKeys,
                // returning true only if the key is not already present
                if(knownKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

		#endregion

        #region SelectElementStatesFromProject

        /// <summary>
        /// Lists the distinct state names of the project's requirement and use case state machines,
        /// including those of sub-stereotypes. These are the names the state filters above compare
        /// with each element's current state.
        /// </summary>
        public ViewData QuerySelectElementStatesFromProjectDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            //prepare result view data
            var viewData = new SelectElementStatesFromProjectDialogData();
            viewData.States = new ViewDataCollection<ElementStateFromProjectViewData>();

            var contextElement = contextEntity as IElement;
            var project = session.GetProject(contextElement);
            // The project is resolved from the context element; without one no states can be
            // listed.
            if (project == null)
                throw new ArgumentException("Context must be project");

            // Get Stereotypes: Requirement, Use Case
            var requirementStereoType = project.GetStereoTypeByName(session, "Requirement");
            var useCaseStereotype = project.GetStereoTypeByName(session, "UseCase");

            var stateMachines = new List<IStateMachine>();
            stateMachines.AddRange(GetStateMachinesFromsStereoTypeAndSubStereoTypes(session, project, requirementStereoType));
            stateMachines.AddRange(GetStateMachinesFromsStereoTypeAndSubStereoTypes(session, project, useCaseStereotype));

            //get state data
            if (stateMachines.Any())
            {
                // Members that are not IState are dropped, each name appears once with its first
                // occurrence kept, and the list is sorted by that occurrence's Position.
                var relevantStates = stateMachines.SelectMany(sm => sm.States)
                    .OfType<IState>()
                    .GroupBy(s => s.Name)
                    .Select(s => s.First())
                    .OrderBy(state => state.Position);

                foreach (var curState in relevantStates)
                {
                    viewData.States.Add(new ElementStateFromProjectViewData
                    {
                        Name = curState.Name,
                    });
                }
            }
            return viewData;
        }

        /// <summary>
        /// Collects the context state machine of the stereotype and of each sub-stereotype in the
        /// project, skipping those that have none.
        /// </summary>
        private List<IStateMachine> GetStateMachinesFromsStereoTypeAndSubStereoTypes(RiaSession session, Project currentProject, IStereoType contextStereoType)
        {
            var subStereotypes = contextStereoType.GetAllSubStereoTypes(session);

            var stateMachine = contextStereoType.GetContextStateMachine(session, currentProject);
            var result = new List<IStateMachine>();

            if (stateMachine != null)
            {
                result.Add(stateMachine);
            }
            foreach (var subStereotype in subStereotypes)
            {
                stateMachine = subStereotype.GetContextStateMachine(session, currentProject);

                if (stateMachine != null)
                {
                    result.Add(stateMachine);
                }
            }

            return result;
        }

        #endregion


        /// <summary>
        /// Directed edge between two element ids, from ParentElementId to ChildElementId.
        /// </summary>
        private class RelationshipIdPair
		{
			public long ChildElementId { get; set; }
			public long ParentElementId { get; set; }
		}

	    /// <summary>
	    /// Node of a requirement hierarchy. ParentActivityId and ParentUseCaseId are 0 when
	    /// unknown; VerifyTestCaseIds stays null until QueryTestCaseIdsInRequirementHierarchy
	    /// visits the node; ParentRequirements and ChildRequirements are set by
	    /// QueryAndSetSubRequirements.
	    /// </summary>
	    internal class HierarchicalRequirementData
	    {
	        public long RequirementId { get; set; }
	        public IEnumerable<HierarchicalRequirementData> ParentRequirements { get; set; }
	        public IEnumerable<HierarchicalRequirementData> ChildRequirements { get; set; }
	        public long ParentActivityId { get; set; }
			public long ParentUseCaseId { get; set; }
	        public IEnumerable<EntityId> VerifyTestCaseIds { get; set; }
	    }

		/// <summary>
		/// A use case with its slices, the requirement roots derived from it, and the test case ids
		/// verifying it once QueryTestCaseIdsForUseCaseData has run.
		/// </summary>
		internal class UseCaseData
		{
			public long UseCaseId { get; set; }
			public IEnumerable<HierarchicalRequirementData> UseCaseSlices { get; set; }
			public IEnumerable<EntityId> VerifyTestCaseIds { get; set; }
		}
    }
}
