/*
 * Extension methods on IUseCase that pick related elements out of one of the entity's collections
 * and return them as typed wrapper objects. Each method reads one collection (DiagramElements,
 * DomainElements, Dependencies, Servers or Clients). It keeps only the elements whose SubtypeName
 * exactly equals a fixed, fully qualified wrapper class name. Each match is wrapped with the
 * caller's RiaSession. Every call builds a new list in the source collection's order, and the
 * methods share no state.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Diag = System.Diagnostics;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
	/// <summary>
	/// Registers this class as a wrapper extension of IUseCase; on each method, the attributes name
	/// the wrapper type it yields and the IElement collection it subsets.
	/// </summary>
	[EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase))]
	public static class UseCaseEntityWrappersUseCaseExt
	{
		// <summary>
		// サブタイプUseCaseNodeのオブジェクト一覧の取得
		// </summary>
		// <param name="iUseCase">IUseCaseエンティティ</param>
		// <parma name="session">RIAセッション</parma>
		// <returns><c>IList&lt;UseCaseNode&gt;</c>型のオブジェクト</returns>
		[ExtensionMethodWrapperType(typeof (UseCaseNode))]
		[Subsets(typeof(IElement),"DiagramElements")]
		public static IList<UseCaseNode> GetUseCaseNodes(this IUseCase iUseCase,RiaSession session)
		{
			// Starts empty, so a use case with no matching elements yields an empty list rather
			// than null.
			var results = new List<UseCaseNode>();
			// OfType first drops anything that is not an IAbstractDiagramNode. The SubtypeName
			// test is then an exact, case-sensitive match, so renaming or moving the UseCaseNode
			// class without updating this string makes the method return nothing.
			foreach (var each in iUseCase.DiagramElements.OfType<IAbstractDiagramNode>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode"))
			{
			// Every wrapper built in this call gets the same session the caller passed in.
			results.Add(new UseCaseNode(session , each));
			}
			return results;
		}
		// <summary>
		// サブタイプUseCaseExtensionPointのオブジェクト一覧の取得
		// </summary>
		// <param name="iUseCase">IUseCaseエンティティ</param>
		// <parma name="session">RIAセッション</parma>
		// <returns><c>IList&lt;UseCaseExtensionPoint&gt;</c>型のオブジェクト</returns>
		[ExtensionMethodWrapperType(typeof (UseCaseExtensionPoint))]
		[Subsets(typeof(IElement),"DomainElements")]
		public static IList<UseCaseExtensionPoint> GetExtensionPoints(this IUseCase iUseCase,RiaSession session)
		{
			var results = new List<UseCaseExtensionPoint>();
			// Unlike the other methods, there is no OfType step here, so SubtypeName is tested
			// directly on each DomainElements item.
			foreach (var each in iUseCase.DomainElements.Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPoint"))
			{
			results.Add(new UseCaseExtensionPoint(session , each));
			}
			return results;
		}
		// <summary>
		// 自身から依存されるサブタイプGoalDerivedUseCaseRshpのオブジェクト一覧の取得
		// </summary>
		// <param name="iUseCase">IUseCaseエンティティ</param>
		// <parma name="session">RIAセッション</parma>
		// <returns><c>IList&lt;GoalDerivedUseCaseRshp&gt;</c>型のオブジェクト</returns>
		[ExtensionMethodWrapperType(typeof (GoalDerivedUseCaseRshp), true)]
		[Subsets(typeof(IElement),"Dependencies")]
		public static IList<GoalDerivedUseCaseRshp> GetChildGoalDerivedUseCaseRshps(this IUseCase iUseCase,RiaSession session)
		{
			var results = new List<GoalDerivedUseCaseRshp>();
			// Reads Dependencies, whereas GetGoalDerivedUseCaseRshps reads Servers with the same
			// subtype string, so the two methods differ only in which collection they search.
			foreach (var each in iUseCase.Dependencies.OfType<IDomainDependency>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.GoalDerivedUseCaseRshp"))
			{
			results.Add(new GoalDerivedUseCaseRshp(session , each));
			}
			return results;
		}
		// <summary>
		// 自身を依存するサブタイプGoalDerivedUseCaseRshpのオブジェクト一覧の取得
		// </summary>
		// <param name="iUseCase">IUseCaseエンティティ</param>
		// <parma name="session">RIAセッション</parma>
		// <returns><c>IList&lt;GoalDerivedUseCaseRshp&gt;</c>型のオブジェクト</returns>
		[ExtensionMethodWrapperType(typeof (GoalDerivedUseCaseRshp), true)]
		[Subsets(typeof(IElement),"Servers")]
		public static IList<GoalDerivedUseCaseRshp> GetGoalDerivedUseCaseRshps(this IUseCase iUseCase,RiaSession session)
		{
			var results = new List<GoalDerivedUseCaseRshp>();
			// Dependencies that are not IDomainDependency are skipped even if their SubtypeName
			// would match.
			foreach (var each in iUseCase.Servers.OfType<IDomainDependency>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.GoalDerivedUseCaseRshp"))
			{
			results.Add(new GoalDerivedUseCaseRshp(session , each));
			}
			return results;
		}
		// <summary>
		// 自身を依存するサブタイプPersonaScenSpecializeUseCaseRshpのオブジェクト一覧の取得
		// </summary>
		// <param name="iUseCase">IUseCaseエンティティ</param>
		// <parma name="session">RIAセッション</parma>
		// <returns><c>IList&lt;PersonaScenSpecializeUseCaseRshp&gt;</c>型のオブジェクト</returns>
		[ExtensionMethodWrapperType(typeof (PersonaScenSpecializeUseCaseRshp), true)]
		[Subsets(typeof(IElement),"Clients")]
		public static IList<PersonaScenSpecializeUseCaseRshp> GetPersonaScenSpecializeUseCaseRshps(this IUseCase iUseCase,RiaSession session)
		{
			var results = new List<PersonaScenSpecializeUseCaseRshp>();
			// Clients is also scanned by GetUseCaseReferences, which uses a different subtype
			// string, so any one client dependency appears in at most one of the two lists.
			foreach (var each in iUseCase.Clients.OfType<IDomainDependency>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp"))
			{
			results.Add(new PersonaScenSpecializeUseCaseRshp(session , each));
			}
			return results;
		}
		// <summary>
		// 自身を依存するサブタイプUseCaseReferenceのオブジェクト一覧の取得
		// </summary>
		// <param name="iUseCase">IUseCaseエンティティ</param>
		// <parma name="session">RIAセッション</parma>
		// <returns><c>IList&lt;UseCaseReference&gt;</c>型のオブジェクト</returns>
		[ExtensionMethodWrapperType(typeof (UseCaseReference))]
		[Subsets(typeof(IElement),"Clients")]
		public static IList<UseCaseReference> GetUseCaseReferences(this IUseCase iUseCase,RiaSession session)
		{
			var results = new List<UseCaseReference>();
			// Same Clients filter as GetPersonaScenSpecializeUseCaseRshps, but matching the
			// UseCaseReference subtype name instead.
			foreach (var each in iUseCase.Clients.OfType<IDomainDependency>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference"))
			{
			results.Add(new UseCaseReference(session , each));
			}
			// The list is new on each call, so adding to it or removing from it does not alter
			// iUseCase.Clients.
			return results;
		}
	}
}
