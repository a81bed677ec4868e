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
	///  Extension class for the Element class, which provides access to the attributes, methods and roles
	///  defined in the scope of the associated Requirement Component.
	/// </summary>
	[EntityWrapperExtension(typeof(IElement))]
	public static class RequirementEntityWrappersElementExt {
	#region Role extension methods
		
		#region Role extensions for the OutgoingRefinesReqRship role of the Element entity type.
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the OutgoingRefinesReqRship role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(RefinesReqRship), true)]
		[Subsets(typeof(IElement), "Servers")]
		public static IList<RefinesReqRship> GetOutgoingRefinesReqRships(this IElement iElement, RiaSession session) {
			var outgoingRefinesReqRships = new List<RefinesReqRship>();
			
			var iDomainDependencies = iElement.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship");
			
			foreach (var iDomainDependency in iDomainDependencies) {
				outgoingRefinesReqRships.Add(new RefinesReqRship(session, iDomainDependency));
			}
			
			return outgoingRefinesReqRships;
		}
		
		#endregion
		#region Role extensions for the SatisfiesReqRship role of the Element entity type.
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the SatisfiesReqRship role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(SatisfiesReqRship), true)]
		[Subsets(typeof(IElement), "Servers")]
		public static IList<SatisfiesReqRship> GetSatisfiesReqRship(this IElement iElement, RiaSession session) {
			var satisfiesReqRships = new List<SatisfiesReqRship>();
			
			var iDomainDependencies = iElement.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship");
			
			foreach (var iDomainDependency in iDomainDependencies) {
				satisfiesReqRships.Add(new SatisfiesReqRship(session, iDomainDependency));
			}
			
			return satisfiesReqRships;
		}
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the SatisfiesReqRship role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(SatisfiesReqRship), true)]
		[Subsets(typeof(IElement), "Dependencies")]
		public static IList<SatisfiesReqRship> GetChildSatisfiesReqRships(this IElement iElement, RiaSession session) {
			var satisfiesReqRships = new List<SatisfiesReqRship>();
			
			var iDomainDependencies = iElement.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship");
			
			foreach (var iDomainDependency in iDomainDependencies) {
				satisfiesReqRships.Add(new SatisfiesReqRship(session, iDomainDependency));
			}
			
			return satisfiesReqRships;
		}
		
		#endregion
		#region Role extensions for the RefinesReqRship role of the Element entity type.
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the RefinesReqRship role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(RefinesReqRship), true)]
		[Subsets(typeof(IElement), "Dependencies")]
		public static IList<RefinesReqRship> GetChildRefinesReqRships(this IElement iElement, RiaSession session) {
			var refinesReqRships = new List<RefinesReqRship>();
			
			var iDomainDependencies = iElement.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship");
			
			foreach (var iDomainDependency in iDomainDependencies) {
				refinesReqRships.Add(new RefinesReqRship(session, iDomainDependency));
			}
			
			return refinesReqRships;
		}
		
		#endregion
		#region Role extensions for the RequirementsDiagramsWhereElementIsDiagramContext role of the Element entity type.
		
		/// <summary>
		/// This extension method provides access to the related entity instances for the RequirementsDiagramsWhereElementIsDiagramContext role.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(RequirementsDiagram))]
		[Subsets(typeof(IElement), "DiagramElements")]
		public static IList<RequirementsDiagram> GetRequirementsDiagramsWhereElementIsDiagramContext(this IElement iElement, RiaSession session) {
			var requirementsDiagrams = new List<RequirementsDiagram>();
			
			var iAbstractDiagrams = iElement.DiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram");
			
			foreach (var iAbstractDiagram in iAbstractDiagrams) {
				requirementsDiagrams.Add(new RequirementsDiagram(session, iAbstractDiagram));
			}
			
			return requirementsDiagrams;
		}
		
		#endregion
		
	#endregion
	}
}
#endregion
