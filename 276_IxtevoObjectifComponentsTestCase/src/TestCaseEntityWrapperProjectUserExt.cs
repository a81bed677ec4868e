/*
 * Extends ProjectUser with a lookup that returns, as TestCaseAssociatedProjectUser wrappers, the
 * dependencies pointing at it that were created as test case associations.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;

using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using Ixtevo.Objectif;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
	[EntityWrapperExtension(typeof(ProjectUser))]
	public static class TestCaseEntityWrapperProjectUserExt
	{
		[ExtensionMethodWrapperType(typeof(TestCaseAssociatedProjectUser))]
		[Subsets(typeof(IElement), "Clients")]
		public static IList<TestCaseAssociatedProjectUser> GetAssociatedTestCases(this ProjectUser projectUser, RiaSession session)
		{
			IList<TestCaseAssociatedProjectUser> wrappers = new List<TestCaseAssociatedProjectUser>();
			// Only IDomainDependency clients whose SubtypeName equals the tag set by the wrapper's
			// session-only constructor are kept. Every other client is skipped, and the result is
			// an empty list when none match.
			foreach (IDomainDependency instanceElem in projectUser.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAssociatedProjectUser"))
			{
				wrappers.Add(new TestCaseAssociatedProjectUser(session, instanceElem));
			}

			return wrappers;
		}
	}
}
