using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers {
	/// <summary>
	///  Extension class for the UseCase class (the live counterpart of RequirementEntityWrapperRevisionsUseCaseExt).
	/// </summary>
	[EntityWrapperExtension(typeof(IUseCase))]
	public static class RequirementEntityWrappersUseCaseExt {
		/// <summary>
		/// The derive relationships in which the use case is the server element.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(UseCaseDerivedReqRshp))]
		[Subsets(typeof(IElement), "Clients")]
		public static IList<UseCaseDerivedReqRshp> GetUseCaseDerivedReqRshp(this IUseCase iUseCase, RiaSession session) {
			var useCaseDerivedReqRshps = new List<UseCaseDerivedReqRshp>();
			foreach (var iDomainDependency in iUseCase.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp")) {
				useCaseDerivedReqRshps.Add(new UseCaseDerivedReqRshp(session, iDomainDependency));
			}
			return useCaseDerivedReqRshps;
		}
	}
}
