using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

/*  EntityWrapperExtension for the type (EntityWrapperExtensionAttribute) FileProduct
 *  From the conceptual model wrapper methods are generated for the association InverseDomainElementPropertyAttribute.
 */

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	/// <summary>
	/// Wrapper extension for the FileProduct type as an wrapper extension method.
	/// </summary>
	///
	[EntityWrapperExtension( typeof( FileProduct ) )]
	public static class BlockEntityWrappersFileProductExt
	{
		/// <summary>
		/// Gets the associated BlockOperation wrappers (like InverseDomainElementPropertyAttribute of associationFrom iddi.<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty" />)
		/// </summary>
		///
		/// <returns>A list of associated BlockOperation wrappers.</returns>
		///
		/// <exception cref="DomainException">
		///		Thrown if access to this property is not allowed. Check the the domain's 
		///		access control concept to unterstand the access condition.
		/// </exception>
		///
		/// <remarks>
		///		This method follows the InverseDomainElementProperty assocation from the side associationTo BlockOperation
		///		from the side to the side role name "Request".
		///	</remarks>
		///
		[ExtensionMethodWrapperType( typeof(BlockOperation) )]
		[InverseDomainElementProperty( typeof( IDomainElementProperty ), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation", "Request" )]
		public static IList<BlockOperation> GetBlockOperationsForRequest( this FileProduct fileProduct, RiaSession session )
		{
			// A new list is returned on every call; when nothing references the product, the list
			// is empty, not null.
			IList<BlockOperation> navigationTarget = new List<BlockOperation>();
			// Several element kinds can reference the file product through the "Request" role.
			// Only those whose subtype is exactly BlockOperation are kept, so a renamed subtype
			// drops out without any error.
			IEnumerable<IDomainElement> referencingDomainElements = fileProduct.GetReferencingDomainElementsForInverseReverence("Request", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation");
			foreach (var element in referencingDomainElements)
			{
				var reference = new BlockOperation(session, element);
				navigationTarget.Add(reference);
			}
	
			return navigationTarget;
		}
	
		/// <summary>
		/// Gets the associated BlockOperation wrappers (like InverseDomainElementPropertyAttribute of associationFrom iddi.<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty" />)
		/// </summary>
		///
		/// <returns>A list of associated BlockOperation wrappers.</returns>
		///
		/// <exception cref="DomainException">
		///		Thrown if access to this property is not allowed. Check the the domain's 
		///		access control concept to unterstand the access condition.
		/// </exception>
		///
		/// <remarks>
		///		This method follows the InverseDomainElementProperty assocation from the side associationTo BlockOperation
		///		from the side to the side role name "Response".
		///	</remarks>
		///
		[ExtensionMethodWrapperType( typeof(BlockOperation) )]
		[InverseDomainElementProperty( typeof( IDomainElementProperty ), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation", "Response" )]
		public static IList<BlockOperation> GetBlockOperationsForResponse( this FileProduct fileProduct, RiaSession session )
		{
			IList<BlockOperation> navigationTarget = new List<BlockOperation>();
			// Same as the request lookup, but through the "Response" role. Elements of other
			// subtypes holding this role are filtered out.
			IEnumerable<IDomainElement> referencingDomainElements = fileProduct.GetReferencingDomainElementsForInverseReverence("Response", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation");
			foreach (var element in referencingDomainElements)
			{
				var reference = new BlockOperation(session, element);
				navigationTarget.Add(reference);
			}
	
			return navigationTarget;
		}
	
		/// <summary>
		/// Gets the associated CustomElement wrappers (like InverseDomainElementPropertyAttribute of associationFrom iddi.<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty" />)
		/// </summary>
		///
		/// <returns>A list of associated CustomElement wrappers.</returns>
		///
		/// <exception cref="DomainException">
		///		Thrown if access to this property is not allowed. Check the the domain's 
		///		access control concept to unterstand the access condition.
		/// </exception>
		///
		/// <remarks>
		///		This method follows the InverseDomainElementProperty assocation from the side associationTo CustomElement
		///		from the side to the side role name "SourceCode".
		///	</remarks>
		///
		[ExtensionMethodWrapperType( typeof(CustomElement) )]
		[InverseDomainElementProperty( typeof( IDomainElementProperty ), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement", "SourceCode" )]
		public static IList<CustomElement> GetCustomElements( this FileProduct fileProduct, RiaSession session )
		{
			IList<CustomElement> navigationTarget = new List<CustomElement>();
			// "SourceCode" is shared with GetBlockOperationsForSourceCode. Here only CustomElement
			// subtypes are kept, so each referencing element turns up in at most one of the two
			// methods.
			IEnumerable<IDomainElement> referencingDomainElements = fileProduct.GetReferencingDomainElementsForInverseReverence("SourceCode", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement");
			foreach (var element in referencingDomainElements)
			{
				var reference = new CustomElement(session, element);
				navigationTarget.Add(reference);
			}
	
			return navigationTarget;
		}
	
		/// <summary>
		/// Gets the associated BlockOperation wrappers (like InverseDomainElementPropertyAttribute of associationFrom iddi.<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty" />)
		/// </summary>
		///
		/// <returns>A list of associated BlockOperation wrappers.</returns>
		///
		/// <exception cref="DomainException">
		///		Thrown if access to this property is not allowed. Check the the domain's 
		///		access control concept to unterstand the access condition.
		/// </exception>
		///
		/// <remarks>
		///		This method follows the InverseDomainElementProperty assocation from the side associationTo BlockOperation
		///		from the side to the side role name "SourceCode".
		///	</remarks>
		///
		[ExtensionMethodWrapperType( typeof(BlockOperation) )]
		[InverseDomainElementProperty( typeof( IDomainElementProperty ), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation", "SourceCode" )]
		public static IList<BlockOperation> GetBlockOperationsForSourceCode( this FileProduct fileProduct, RiaSession session )
		{
			IList<BlockOperation> navigationTarget = new List<BlockOperation>();
			// Keeps only BlockOperation elements from the "SourceCode" references; CustomElement
			// references in the same role are left to GetCustomElements.
			IEnumerable<IDomainElement> referencingDomainElements = fileProduct.GetReferencingDomainElementsForInverseReverence("SourceCode", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation");
			foreach (var element in referencingDomainElements)
			{
				// A new wrapper is built for each matching element; changes go to the underlying
				// entity, not to a copy kept in the list.
				var reference = new BlockOperation(session, element);
				navigationTarget.Add(reference);
			}
	
			return navigationTarget;
		}
	}
}
