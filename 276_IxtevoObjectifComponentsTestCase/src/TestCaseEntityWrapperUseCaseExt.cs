using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
	/// <summary>
	/// Wrapper extension methods on interface "IUseCase"
	/// </summary>
	[EntityWrapperExtension(typeof(IUseCase))]
	public static class TestCaseEntityWrapperUseCaseExt
	{
		/// <summary>
		/// [MODEL: Domain - Extension Connector Method - TestCaseEntityWrapper.IElement.Clients.TestCaseVerifyUseCaseRshp]
		/// Invoked when using UseCaseWrapper element backwards-connector method "TestCaseVerifyUseCaseRshps"
		/// </summary>
		/// <returns>IDomainDependency list which holds the TestCaseEntityWrapper TestCaseVerifyUseCaseRshp elements</returns>
		[ExtensionMethodWrapperType(typeof(TestCaseVerifyUseCaseRshp), true)]
		[Subsets(typeof(IElement), "Clients")]
		public static IList<TestCaseVerifyUseCaseRshp> GetTestCaseVerifyUseCaseRshps(this IUseCase iUseCase, RiaSession session)
		{
			IList<TestCaseVerifyUseCaseRshp> result = new List<TestCaseVerifyUseCaseRshp>();

			// Keeps only clients that are dependencies tagged with the relationship subtype; other
			// clients of the use case are skipped.
			foreach (var item in iUseCase.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp"))
			{
				// Wraps each match in a new wrapper. The result is a new list, so changing it does
				// not touch the use case's clients.
				result.Add(new TestCaseVerifyUseCaseRshp (session, item));
			}

			return result;
		}

	}
}
