/*
 * Adds tests to a test set execution artifact when test cases, use cases or requirements are
 * dropped on it, choosing the handler by operation id. Each handler turns the dropped view datas
 * into test cases, either directly or by expanding use case and requirement hierarchies through
 * TestSetExecutionService. It then creates a test only for test cases not yet linked to the
 * execution and counts added and existing ones in a TestSetExecutionDropResultData. The use case
 * and requirement handlers need a Project as session context, and when the execution consumes
 * variations they filter the test cases by them and count the ones dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Newtonsoft.Json;
using NHibernate.Type;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
	public class TestSetExecutionDragDropService : IModelService
	{
		/// <summary>
		/// Looked up by name on first use in DropTestCasesOnTestSetExecution and then reused by
		/// later calls on the same service instance.
		/// </summary>
		private IStereoType TestStereoType { get; set; }
		private IStereoType TestProjectUserRshipStereoType { get; set; }

		/// <summary>
		/// Operation ids are matched by exact, case-sensitive string comparison, and any other id
		/// throws.
		/// </summary>
		public ViewData ExecuteCommand(string operationId, RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData result = null;
			if (operationId == "DropTestCasesOnTestSetExecution")
			{
				result = DropTestCasesOnTestSetExecution(session, contextEntity, inputViewDatas, filter);
			}
			else if(operationId == "DropUseCasesOnTestSetExecution")
			{
				result = DropUseCasesOnTestSetExecution(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "DropRequirementsOnTestSetExecution")
			{
				result = DropRequirementsOnTestSetExecution(session, contextEntity, inputViewDatas, filter);
			} 
			else
			{
				throw new Exception(string.Format("Unknown operation id: {0}", operationId));
			}
			return result;
		}

		public ViewData DropTestCasesOnTestSetExecution(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// contextEntity must be an Artifact, or the cast throws InvalidCastException.
			var testSetExecution = (Artifact)contextEntity;
			if (TestStereoType == null)
			{
				TestStereoType = session.GetGlobalStereoTypeByName("Test");
			}

			var dropResult = new TestSetExecutionDropResultData();

			var service = new TestSetExecutionService();
			
			foreach (var inputViewData in inputViewDatas)
			{
				var testCase=(TestCase)EntityService.QueryEntity(session, inputViewData.EntityId);
				// A test case counts as already present when it has a client relationship of the
				// Test stereotype whose client is this execution, compared by stereotype Id and
				// artifact Id.
				if (testCase.Instance.ClientArtifactRelationships.Any(rship =>
				    rship.StereoType.Id == TestStereoType.Id &&
				    rship.ArtifactRshipClient.Id == testSetExecution.Id))
				{
					dropResult.TestsExistingCount++;
				}
				else
				{
					service.CreateTestInTestSetExecution(session, testSetExecution, testCase, null);
					dropResult.TestsAddedCount++;
				}
			}

			return dropResult;
		}

		public ViewData DropUseCasesOnTestSetExecution(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var testSetExecution = (Artifact) contextEntity;
			var project = session.GetContextOrDefault() as Project;
			if (project == null)
			{
				throw new NotSupportedException($"session context must be of type {nameof(Project)}");
			}

			var result = new TestSetExecutionDropResultData();

			var allUseCaseIds = new List<TestSetExecutionService.UseCaseData>();
			foreach (var inputViewData in inputViewDatas)
			{
				// long.Parse throws FormatException if a dropped entity id is not numeric.
				var data = new TestSetExecutionService.UseCaseData
				{
					UseCaseId = long.Parse(inputViewData.EntityId.Id)
				};
				allUseCaseIds.Add(data);
			}

			var service = new TestSetExecutionService();
			var useCaseStructureData = service.QueryHierarchicalUseCaseData(session, project, null, allUseCaseIds).ToList();

			// Flattens the slices of every use case into one list, skipping use cases whose
			// UseCaseSlices is null or empty.
			var allRequirementIds = useCaseStructureData.Where(uc => uc.UseCaseSlices != null && uc.UseCaseSlices.Any()).SelectMany(uc =>
				uc.UseCaseSlices).ToList();

			// Keeps only the first slice for each RequirementId, so a requirement shared by
			// several use cases is expanded once.
			allRequirementIds = DistinctBy(allRequirementIds, req => req.RequirementId).ToList();
						
			// Test cases found through the requirement hierarchy and through the use case data are
			// concatenated, and each id is loaded on its own, so the same test case can come from
			// both sources.
			var testCases = service.QueryTestCaseIdsInRequirementHierarchy(session, allRequirementIds).Concat(service.QueryTestCaseIdsForUseCaseData(session, useCaseStructureData)).Select(id =>
			{
				var testCase = EntityService.QueryEntity<TestCase>(session, id);
				return testCase;

			}).ToList();

			// Removes those duplicates by Id, keeping the first occurrence.
			testCases = DistinctBy(testCases, tc => tc.Id).ToList();

			// Taken before filtering so the filtered-out count can be derived: if 10 test cases
			// are found and 7 pass the filter, TestsFailedVariationConfigurationCount is 3.
			var allTestCaseCount = testCases.Count;
			
			// Deferred query over the consumed variation ids as strings. It is evaluated by Any
			// and again inside the filter.
			var variations = testSetExecution.ConsumedVariations.Select(va => va.Variation.Id.ToString());

			if (variations.Any())
			{
				testCases = service.FilterTestCasesByVariationAssets(session, testCases, allRequirementIds,useCaseStructureData, variations).ToList();
				result.TestsFailedVariationConfigurationCount = allTestCaseCount - testCases.Count;
			}

			foreach (var testCase in testCases)
			{
				// The tests already in the execution are queried again for each test case, so a
				// test created earlier in this loop also counts.
				if (service.GetTestCasesFromTestSetExecution(session, testSetExecution, null).All(tc => tc.Id != testCase.Id))
				{
					service.CreateTestInTestSetExecution(session, testSetExecution, testCase, null);
					result.TestsAddedCount++;
				}
				else
				{
					result.TestsExistingCount++;
				}
			}

			return result;
		}

		public ViewData DropRequirementsOnTestSetExecution(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var testSetExecution = (Artifact)contextEntity;
			var project = session.GetContextOrDefault() as Project;
			if (project == null)
			{
				throw new NotSupportedException($"session context must be of type {nameof(Project)}");
			}

			var result = new TestSetExecutionDropResultData();

			var allRequirementIds = new List<TestSetExecutionService.HierarchicalRequirementData>();
			foreach (var inputViewData in inputViewDatas)
			{
				var data = new TestSetExecutionService.HierarchicalRequirementData
				{
					RequirementId = long.Parse(inputViewData.EntityId.Id)
				};
				allRequirementIds.Add(data);
			}

			var service = new TestSetExecutionService();
			// Expands the dropped requirements into their sub requirements through the raw
			// NHibernate session.
			var requirementStructureData = service.QueryAndSetSubRequirements(session.GetNHibernateSession(), project, null, allRequirementIds, null).ToList();

			// Keeps one entry per RequirementId, so a requirement that is both dropped and a sub
			// requirement of another dropped one is expanded once.
			requirementStructureData = DistinctBy(requirementStructureData, req => req.RequirementId).ToList();
		
			var testCases = service.QueryTestCaseIdsInRequirementHierarchy(session, requirementStructureData).Select(id =>
			{
				var testCase = EntityService.QueryEntity<TestCase>(session, id);
				return testCase;

			}).ToList();

			testCases = DistinctBy(testCases, tc => tc.Id).ToList();

			var allTestCaseCount = testCases.Count;

			var variations = testSetExecution.ConsumedVariations.Select(va => va.Variation.Id.ToString());

			if (variations.Any())
			{
				// No use case data exists for a requirement drop, so an empty sequence is passed.
				testCases = service.FilterTestCasesByVariationAssets(session, testCases, requirementStructureData, Enumerable.Empty<TestSetExecutionService.UseCaseData>(), variations).ToList();
				result.TestsFailedVariationConfigurationCount = allTestCaseCount - testCases.Count;
			}

			foreach (var testCase in testCases)
			{
				if (service.GetTestCasesFromTestSetExecution(session, testSetExecution, null).All(tc => tc.Id != testCase.Id))
				{
					service.CreateTestInTestSetExecution(session, testSetExecution, testCase, null);
					result.TestsAddedCount++;
				}
				else
				{
					result.TestsExistingCount++;
				}
			}

			return result;
		}


		/// <summary>
		/// Lazily yields the elements of source in order, skipping any whose key was seen before,
		/// compared with the default equality comparer for TKey.
		/// </summary>
		public static IEnumerable<TSource> DistinctBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			var knownKeys = new HashSet<TKey>();
			foreach (var element in source)
			{
				// HashSet.Add returns false for a key already in the set, so only the first
				// element for each key is yielded.
				if (knownKeys.Add(keySelector(element)))
				{
					yield return element;
				}
			}
		}
	}
}
