/*
 * Adds an extension method to FileProduct that lists the TestCaseAttachRship relationships
 * pointing at it. Only clients that are IDomainDependency and carry this wrapper's subtype string
 * are kept, and each is wrapped in a new TestCaseAttachRship bound to the given session. A new
 * list is returned on every call, and it is empty when nothing matches.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.TestCaseComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
	[EntityWrapperExtension(typeof(FileProduct))]
	public static class TestCaseEntityWrapperFileProductExt
	{
		[ExtensionMethodWrapperType(typeof(TestCaseAttachRship))] [Subsets(typeof(IElement), "Clients")]
		public static IList<TestCaseAttachRship> GetTestCaseAttachRships(this FileProduct fileProduct, RiaSession session)
		{
			IList<TestCaseAttachRship> wrapCollection= new List<TestCaseAttachRship>();
			foreach (IDomainDependency value in fileProduct.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship"))
			{
				wrapCollection.Add(new TestCaseAttachRship(session, value));
			}
			return wrapCollection;
		}
	}
}
