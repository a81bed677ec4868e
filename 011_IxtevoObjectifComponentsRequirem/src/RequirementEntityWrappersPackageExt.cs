using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

#region RIA wrapper class (do not edit below this line)
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers {
	/// <summary>
	///  Extension class for the Package class, which provides access to the attributes, methods and roles
	///  defined in the scope of the associated Requirement Component.
	/// </summary>
	[EntityWrapperExtension(typeof(IPackage))]
	public static class RequirementEntityWrappersPackageExt {
	#region Role extension methods
		
		#region Role extensions for the Requirement role of the Package entity type.
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the Requirement role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(Requirement))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<Requirement> GetRequirements(this IPackage iPackage, RiaSession session) {
			var requirements = new List<Requirement>();
			
			var domainElements = iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement");
			
			foreach (var iDomainElement in domainElements) {
				requirements.Add(new Requirement(session, iDomainElement));
			}
			
			return requirements;
		}
		
		#endregion
		#region Role extensions for the RequirementDiagram role of the Package entity type.
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the RequirementDiagram role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(RequirementsDiagram))]
		[Subsets(typeof(IElement), "ChildDiagramElements")]
		public static IList<RequirementsDiagram> GetRequirementDiagrams(this IPackage iPackage, RiaSession session) {
			var requirementDiagrams = new List<RequirementsDiagram>();
			
			var iAbstractDiagrams = iPackage.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram");
			
			foreach (var iAbstractDiagram in iAbstractDiagrams) {
				requirementDiagrams.Add(new RequirementsDiagram(session, iAbstractDiagram));
			}
			
			return requirementDiagrams;
		}
		
		#endregion
		#region Role extensions for the RequirementsDiagramReference role of the Package entity type.
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the RequirementsDiagramReference role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(RequirementsDiagramReference))]
		[Subsets(typeof(IElement), "Dependencies")]
		public static IList<RequirementsDiagramReference> GetChildRequirementsDiagramReferences(this IPackage iPackage, RiaSession session) {
			var requirementsDiagramReferences = new List<RequirementsDiagramReference>();
			
			var iDomainDependencies = iPackage.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference");
			
			foreach (var iDomainDependency in iDomainDependencies) {
				requirementsDiagramReferences.Add(new RequirementsDiagramReference(session, iDomainDependency));
			}
			
			return requirementsDiagramReferences;
		}
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the RequirementsDiagramReference role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(RequirementsDiagramReference))]
		[Subsets(typeof(IElement), "Servers")]
		public static IList<RequirementsDiagramReference> GetRequirementsDiagramReferences(this IPackage iPackage, RiaSession session) {
			var requirementsDiagramReferences = new List<RequirementsDiagramReference>();
			
			var iDomainDependencies = iPackage.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference");
			
			foreach (var iDomainDependency in iDomainDependencies) {
				requirementsDiagramReferences.Add(new RequirementsDiagramReference(session, iDomainDependency));
			}
			
			return requirementsDiagramReferences;
		}
		
		#endregion
		#region Role extensions for the RequirementReference role of the Package entity type.
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the RequirementReference role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(RequirementReference))]
		[Subsets(typeof(IElement), "Servers")]
		public static IList<RequirementReference> GetRequirementReferences(this IPackage iPackage, RiaSession session) {
			var requirementReferences = new List<RequirementReference>();
			
			var iDomainDependencies = iPackage.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference");
			
			foreach (var iDomainDependency in iDomainDependencies) {
				requirementReferences.Add(new RequirementReference(session, iDomainDependency));
			}
			
			return requirementReferences;
		}
		
		#endregion
		#region Role extensions for the OrganizationPerformanceChartInstance role of the Package entity type.
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the OrganizationPerformanceChartInstance role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(OrganizationPerformanceChartInstance))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<OrganizationPerformanceChartInstance> GetOrganizationPerformanceChartInstances(this IPackage iPackage, RiaSession session) {
			var organizationPerformanceChartInstances = new List<OrganizationPerformanceChartInstance>();
			
			var domainElements = iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance");
			
			foreach (var iDomainElement in domainElements) {
				organizationPerformanceChartInstances.Add(new OrganizationPerformanceChartInstance(session, iDomainElement));
			}
			
			return organizationPerformanceChartInstances;
		}
		
		#endregion
		#region Role extensions for the RequirementsDiagramLane role of the Package entity type.
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the RequirementsDiagramLane role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(RequirementsDiagramLane))]
		[Subsets(typeof(IElement), "DiagramElements")]
		public static IList<RequirementsDiagramLane> GetRequirementsDiagramLane(this IPackage iPackage, RiaSession session) {
			var requirementsDiagramLanes = new List<RequirementsDiagramLane>();
			
			var iAbstractDiagramLanes = iPackage.DiagramElements.OfType<IAbstractDiagramLane>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane");
			
			foreach (var iAbstractDiagramLane in iAbstractDiagramLanes) {
				requirementsDiagramLanes.Add(new RequirementsDiagramLane(session, iAbstractDiagramLane));
			}
			
			return requirementsDiagramLanes;
		}
		
		#endregion
		#region Role extensions for the DeriveRequirementFromProjectSettings role of the Package entity type.
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the DeriveRequirementFromProjectSettings role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(DeriveRequirementFromProjectSettings))]
		[InverseDomainElementProperty(typeof(IDomainElementProperty), "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DeriveRequirementFromProjectSettings", "TargetPackage")]
		public static IList<DeriveRequirementFromProjectSettings> GetDeriveRequirementFromProjectSettings(this IPackage iPackage, RiaSession session) {
			var deriveRequirementFromProjectSettings = new List<DeriveRequirementFromProjectSettings>();
			
			var _iDomainElements = iPackage.GetReferencingDomainElementsForInverseReverence("TargetPackage", session);
			
			var iDomainElements = 
				from _iDomainElement in _iDomainElements
				where _iDomainElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DeriveRequirementFromProjectSettings"
				select _iDomainElement;
			
			foreach (var iDomainElement in iDomainElements) {
				deriveRequirementFromProjectSettings.Add(new DeriveRequirementFromProjectSettings(session, iDomainElement));
			}
			
			return deriveRequirementFromProjectSettings;
		}
		
		#endregion
		
	#endregion
	}
}
#endregion
