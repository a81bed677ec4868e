/*
 * Presents one revision of a dependency as a read-only wrapper that forwards to the
 * IDomainDependencyRevision it is built with, together with the RiaSession used for lookups.
 * Scalar members read straight from that instance. Each navigation member casts the instance to
 * IDependsRelationshipRevision, takes its Parent, ClientElement or ServerElement, and returns it
 * if it already has the wanted type; otherwise it loads it through EntityService.QueryEntity by Id
 * and ContextRevisionPointId. Many ServerElement members also compare the element's SubtypeName
 * with a fixed full type name and wrap it only on an exact match. Nothing is cached, so every read
 * repeats the cast and may repeat the query.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
	/// <summary>
	/// Ties this wrapper to the IDomainDependencyRevision interface and names
	/// ViewGroupReferenceItem as the entity it is a revision of.
	/// </summary>
	[DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ViewGroupReferenceItem))]
	public class ViewGroupReferenceItemRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// The session passed to every QueryEntity and GetWrapperInstance call below. Only the
		/// constructor assigns it, after rejecting null.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// The wrapped dependency revision that every member reads from. The setter is private and
		/// only the constructor assigns it, after rejecting null, so it cannot be swapped later.
		/// </summary>
		public IDomainDependencyRevision Instance { get; private set; }
		#region ParentRelations
		#endregion


		#region ChildRelations
		#endregion


		#region Attributes
		#endregion


		#region Properties
		/// <summary>
		/// Returns 0 instead of throwing when Instance is null. Warning 114 is silenced because
		/// this property hides an inherited member with the same name without new or override.
		/// </summary>
		[DomainElementInstanceProperty]
		#pragma warning disable 114
		public Int64 Id
		#pragma warning restore 114
		{
			get { return Instance != null ? Instance.Id : 0; }
		}
		#region Version

		/// <summary>
		/// Same null-to-0 fallback as Id. Warnings 108 and 114 both cover hiding an inherited
		/// Version without new or override.
		/// </summary>
		[DomainElementInstanceProperty]
		#pragma warning disable 114
#pragma warning disable 108
		public Int64 Version
#pragma warning restore 108,114
		{
			get { return Instance != null ? Instance.Version : 0; }
		}
		#endregion
		/// <summary>
		/// Hands out the wrapped IDomainDependencyRevision as a plain object, so base-class code
		/// can reach it without knowing the concrete interface.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}
		#endregion


		#region Methods
		#region Name

		/// <summary>
		/// Unlike Id and Version, this has no null guard and reads Instance directly.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
		}
		#endregion

		#region StereoType

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Forwards the stereotype reference unchanged. The Subsets attribute ties it to the
		/// StereoType member of IElementRevision.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "StereoType")]
		#pragma warning restore 1591
		public IStereoTypeRevision StereoType
		{
			get
			{
				return Instance.StereoType;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region AllProperties

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Returns the instance's read-only collection itself rather than a copy built here, so
		/// callers see exactly what the instance exposes.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "AllProperties")]
		#pragma warning restore 1591
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}
		#pragma warning restore 1998
		#endregion
		/// <summary>
		/// Both arguments are required. A null throws ArgumentNullException with the parameter's
		/// name before anything is stored.
		/// </summary>
		public ViewGroupReferenceItemRevision(RiaSession session, IDomainDependencyRevision instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (instance == null)
				throw new ArgumentNullException("instance");
			// Runs only after both checks pass, so a failed call leaves no object behind. These
			// are the only assignments of the two properties.
			RiaSession = session;
			Instance = instance;
		}
		#region ParentViewGroup

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Resolves the owning view group from the dependency's Parent. The Subsets attribute maps
		/// it to IElementRevision's Owner.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		#pragma warning restore 1591
		public virtual ViewGroupRevision ParentViewGroup
		{
			get
			{
				// The null-conditional yields null when Instance is not an
				// IDependsRelationshipRevision, and also when Parent is null. Both cases return
				// null next.
				var element = (Instance as IDependsRelationshipRevision)?.Parent;
				if (element == null)
					return null;

				var result = element as ViewGroupRevision;
				// Avoids a query when Parent already is a ViewGroupRevision. For example, a parent
				// with Id 42 of some other type leads to QueryEntity<ViewGroupRevision>(session,
				// 42, its ContextRevisionPointId), and whatever comes back, null included, is
				// returned.
				return result ?? EntityService.QueryEntity<ViewGroupRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}
		#pragma warning restore 1998
		#endregion

		#region ViewGroup

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Same resolution as ParentViewGroup, but from the dependency's ClientElement instead of
		/// its Parent.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
		#pragma warning restore 1591
		public virtual ViewGroupRevision ViewGroup
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ClientElement;
				if (element == null)
					return null;

				var result = element as ViewGroupRevision;
				return result ?? EntityService.QueryEntity<ViewGroupRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}
		#pragma warning restore 1998
		#endregion

		#region EarnedValueChartInstance

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// The third attribute argument names, as a string, the wrapper type this member can
		/// return. The result is typed only as IDomainEntityWrapper because that type is created by
		/// name at run time.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.EarnedValueChartInstanceRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper EarnedValueChartInstance
		{
			get
			{
				// Every member from here on starts from the same ServerElement, and each one
				// decides whether that element is the kind it represents.
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				// The cast is tried first so a loaded element costs no query. Only otherwise is it
				// fetched as the general IDomainElementRevision, which is enough to read
				// SubtypeName.
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				// The comparison is exact and case-sensitive. For example, an element whose
				// SubtypeName ends in ".BurnupChartInstance" fails here and yields null. A null
				// result also fails through ?. and yields null.
				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.EarnedValueChartInstanceRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region ClassDiagram

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Same as EarnedValueChartInstance, but the element is resolved as
		/// IDiagramElementRevision, and it matches only the ClassDiagram subtype name.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper ClassDiagram
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDiagramElementRevision result = null;
				if (element is IDiagramElementRevision)
					result = element as IDiagramElementRevision;
				else
					result = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				// The SubtypeName here carries no "Revisions" suffix, while the wrapper name in
				// the next line does. Both strings must stay in step with their types.
				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region CustomizedViewType

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Typed resolution with no name check: a ServerElement that is not a
		/// CustomizedViewTypeRevision is looked up by Id and revision point as that type.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		#pragma warning restore 1591
		public virtual CustomizedViewTypeRevision CustomizedViewType
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				var result = element as CustomizedViewTypeRevision;
				return result ?? EntityService.QueryEntity<CustomizedViewTypeRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}
		#pragma warning restore 1998
		#endregion

		#region OrganizationResourceChartInstance

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Uses the IDomainElementRevision subtype-name pattern and matches only the
		/// OrganizationResourceChartInstance name.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.OrganizationResourceChartInstanceRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper OrganizationResourceChartInstance
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.OrganizationResourceChartInstanceRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region StateMachine

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Resolves to the IStateMachineRevision interface. The cast succeeds for any implementing
		/// type, and only a failed cast triggers a query.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		#pragma warning restore 1591
		public virtual IStateMachineRevision StateMachine
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				var result = element as IStateMachineRevision;
				return result ?? EntityService.QueryEntity<IStateMachineRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}
		#pragma warning restore 1998
		#endregion

		#region QueryInstance

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Direct typed resolution of ServerElement as QueryInstanceRevision, falling back to
		/// QueryEntity on the same Id and revision point.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		#pragma warning restore 1591
		public virtual QueryInstanceRevision QueryInstance
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				var result = element as QueryInstanceRevision;
				return result ?? EntityService.QueryEntity<QueryInstanceRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}
		#pragma warning restore 1998
		#endregion

		#region OrganizationPerformanceChartInstance

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// The wrapper name and the SubtypeName use the RequirementComponent namespaces, while the
		/// other chart members use ActivityComponent.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.OrganizationPerformanceChartInstanceRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper OrganizationPerformanceChartInstance
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.OrganizationPerformanceChartInstanceRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region RequirementsDiagram

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Diagram-style resolution through IDiagramElementRevision. A match needs the
		/// RequirementsDiagram subtype name exactly.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper RequirementsDiagram
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDiagramElementRevision result = null;
				if (element is IDiagramElementRevision)
					result = element as IDiagramElementRevision;
				else
					result = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region GoalDiagram

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Diagram-style resolution for the GoalDiagram subtype.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper GoalDiagram
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDiagramElementRevision result = null;
				if (element is IDiagramElementRevision)
					result = element as IDiagramElementRevision;
				else
					result = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				// The compared name uses the namespace segment GoalEntityWrapper, while the
				// wrapper name uses GoalEntityWrapperRevisions. SubtypeName must equal this
				// literal for a wrapper to be returned.
				if (result?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region SystemContextDiagram

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Same GoalComponent naming pair as GoalDiagram, matched against the SystemContextDiagram
		/// subtype name.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper SystemContextDiagram
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDiagramElementRevision result = null;
				if (element is IDiagramElementRevision)
					result = element as IDiagramElementRevision;
				else
					result = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region PackageDiagram

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Diagram-style resolution. A wrapper is returned only when SubtypeName equals the
		/// PackageDiagram name.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper PackageDiagram
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDiagramElementRevision result = null;
				if (element is IDiagramElementRevision)
					result = element as IDiagramElementRevision;
				else
					result = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region BlockDiagram

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Diagram-style resolution for BlockDiagram. InternalBlockDiagram further down checks a
		/// different full name, so the two do not overlap.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper BlockDiagram
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDiagramElementRevision result = null;
				if (element is IDiagramElementRevision)
					result = element as IDiagramElementRevision;
				else
					result = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region UseCaseDiagram

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Diagram-style resolution for the UseCaseDiagram subtype.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper UseCaseDiagram
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDiagramElementRevision result = null;
				if (element is IDiagramElementRevision)
					result = element as IDiagramElementRevision;
				else
					result = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region ProjectResourceWorkloadChartInstance

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Domain-element resolution, the same as the other chart instances, checked against the
		/// ProjectResourceWorkloadChartInstance name.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.ProjectResourceWorkloadChartInstanceRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper ProjectResourceWorkloadChartInstance
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.ProjectResourceWorkloadChartInstanceRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region OrganizationRoadMapChartInstance

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Domain-element resolution checked against the OrganizationRoadMapChartInstance name.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.OrganizationRoadMapChartInstanceRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper OrganizationRoadMapChartInstance
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.OrganizationRoadMapChartInstanceRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region ActivityDiagram

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Resolved as a diagram element. The names use the ModelActivityComponent namespaces, not
		/// ActivityComponent.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper ActivityDiagram
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDiagramElementRevision result = null;
				if (element is IDiagramElementRevision)
					result = element as IDiagramElementRevision;
				else
					result = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region EarnedValueAnalysis

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Domain-element resolution. A wrapper is returned only for the EarnedValueAnalysis
		/// subtype.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.EarnedValueAnalysisRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper EarnedValueAnalysis
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.EarnedValueAnalysisRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region UserStoryBoard

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Domain-element resolution for the UserStoryBoard subtype.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.UserStoryBoardRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper UserStoryBoard
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.UserStoryBoardRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region BurnupChartInstance

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Domain-element resolution for the BurnupChartInstance subtype.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.BurnupChartInstanceRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper BurnupChartInstance
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.BurnupChartInstanceRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region DashBoard

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// The compared name uses ReportingEntityWrapper, while the wrapper name uses
		/// ReportingEntityWrapperRevisions. Only the exact SubtypeName yields a wrapper.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.DashBoardRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper DashBoard
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.DashBoardRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region CumulativeFlowDiagram

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Domain-element resolution, despite the diagram in the name, because the element is
		/// fetched as IDomainElementRevision.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.CumulativeFlowDiagramRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper CumulativeFlowDiagram
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.CumulativeFlowDiagramRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region FileProduct

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Direct typed resolution as FileProductRevision. No subtype-name check applies.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		#pragma warning restore 1591
		public virtual FileProductRevision FileProduct
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				var result = element as FileProductRevision;
				return result ?? EntityService.QueryEntity<FileProductRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}
		#pragma warning restore 1998
		#endregion

		#region InternalBlockDiagram

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Diagram-style resolution. Its name differs from BlockDiagram's, so a block diagram
		/// element returns null here.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper InternalBlockDiagram
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDiagramElementRevision result = null;
				if (element is IDiagramElementRevision)
					result = element as IDiagramElementRevision;
				else
					result = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region KanbanBoard

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Domain-element resolution for the KanbanBoard subtype in ActivityComponent.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper KanbanBoard
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region ElementKanbanBoard

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Same shape as KanbanBoard, but it checks the CoreComponent ElementKanbanBoard name and
		/// builds the CoreComponent wrapper.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions.ElementKanbanBoardRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper ElementKanbanBoard
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions.ElementKanbanBoardRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region QueryInstanceReference

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Direct typed resolution as QueryInstanceReferenceRevision.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		#pragma warning restore 1591
		public virtual QueryInstanceReferenceRevision QueryInstanceReference
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				var result = element as QueryInstanceReferenceRevision;
				return result ?? EntityService.QueryEntity<QueryInstanceReferenceRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}
		#pragma warning restore 1998
		#endregion

		#region HierarchicalQuery

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Direct typed resolution as HierarchicalQueryRevision, with the same cast-then-query
		/// fallback.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		#pragma warning restore 1591
		public virtual HierarchicalQueryRevision HierarchicalQuery
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				var result = element as HierarchicalQueryRevision;
				return result ?? EntityService.QueryEntity<HierarchicalQueryRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}
		#pragma warning restore 1998
		#endregion

		#region Document

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Direct typed resolution as DocumentRevision.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		#pragma warning restore 1591
		public virtual DocumentRevision Document
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				var result = element as DocumentRevision;
				return result ?? EntityService.QueryEntity<DocumentRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
			}
		}
		#pragma warning restore 1998
		#endregion

		#region ProjectRoadMapChartInstance

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Domain-element resolution for the ProjectRoadMapChartInstance subtype.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.ProjectRoadMapChartInstanceRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper ProjectRoadMapChartInstance
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.ProjectRoadMapChartInstanceRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion

		#region EarnedValueTreeMapChartInstance

		#pragma warning disable 1998
		#pragma warning disable 1591
		/// <summary>
		/// Domain-element resolution for the EarnedValueTreeMapChartInstance subtype. Its name
		/// differs from EarnedValueChartInstance, so each matches only its own.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.EarnedValueTreeMapChartInstanceRevision")]
		#pragma warning restore 1591
		public virtual IDomainEntityWrapper EarnedValueTreeMapChartInstance
		{
			get
			{
				var element = (Instance as IDependsRelationshipRevision)?.ServerElement;
				if (element == null)
					return null;

				IDomainElementRevision result = null;
				if (element is IDomainElementRevision)
					result = element as IDomainElementRevision;
				else
					result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);

				if (result?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.EarnedValueTreeMapChartInstanceRevision", result);

				return null;
			}
		}
		#pragma warning restore 1998
		#endregion
		#endregion
	}
}
