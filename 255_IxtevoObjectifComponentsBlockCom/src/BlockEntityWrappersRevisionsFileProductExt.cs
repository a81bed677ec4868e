using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  /// <summary>
  /// This is a placeholder for extension methods for the FileProductRevision class.
  /// </summary>
  [EntityWrapperExtension(typeof(FileProductRevision))]
  public static class BlockEntityWrappersRevisionsFileProductExt
  {
     /// <summary>
     /// This is an extension method for FileProductRevision objects
     /// </summary>
     /// <param name="fileProductRevision">An instance of a FileProductRevision object</param>
     /// <param name="session">The instance of the RIA session to use.</param>
     /// <returns>An IList of BlockOperationRevision object</returns>
    [ExtensionMethodWrapperType(typeof(BlockOperationRevision))]
    [InverseDomainElementProperty(typeof(IDomainElementPropertyRevision), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation", "Request")]
     public static IList<BlockOperationRevision> GetBlockOperationsForRequest(this FileProductRevision fileProductRevision, RiaSession session)
    {
      IList<BlockOperationRevision> result = new List<BlockOperationRevision>();
      // This keeps only elements whose SubtypeName is BlockOperation. Other element types that
      // reference the file product through a "Request" property are dropped. A file product with
      // no references gives an empty list, not null.
      foreach (var element in fileProductRevision.GetReferencingDomainElementsForInverseReverence("Request", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation"))
      {
        result.Add(new BlockOperationRevision(session, element));
      }

      return result;
    }

     /// <summary>
     /// This is an extension method for FileProductRevision objects
     /// </summary>
     /// <param name="fileProductRevision">An instance of a FileProductRevision object</param>
     /// <param name="session">The instance of the RIA session to use.</param>
     /// <returns>An IList of BlockOperationRevision object</returns>
    [ExtensionMethodWrapperType(typeof(BlockOperationRevision))]
    [InverseDomainElementProperty(typeof(IDomainElementPropertyRevision), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation", "Response")]
     public static IList<BlockOperationRevision> GetBlockOperationsForResponse(this FileProductRevision fileProductRevision, RiaSession session)
    {
      IList<BlockOperationRevision> result = new List<BlockOperationRevision>();
      // This filters the same way as the Request lookup, but walks the inverse of the "Response"
      // property instead.
      foreach (var element in fileProductRevision.GetReferencingDomainElementsForInverseReverence("Response", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation"))
      {
        result.Add(new BlockOperationRevision(session, element));
      }

      return result;
    }

     /// <summary>
     /// This is an extension method for FileProductRevision objects
     /// </summary>
     /// <param name="fileProductRevision">An instance of a FileProductRevision object</param>
     /// <param name="session">The instance of the RIA session to use.</param>
     /// <returns>An IList of CustomElementRevision object</returns>
    [ExtensionMethodWrapperType(typeof(CustomElementRevision))]
    [InverseDomainElementProperty(typeof(IDomainElementPropertyRevision), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement", "SourceCode")]
     public static IList<CustomElementRevision> GetCustomElements(this FileProductRevision fileProductRevision, RiaSession session)
    {
      IList<CustomElementRevision> result = new List<CustomElementRevision>();
      // "SourceCode" is shared with GetBlockOperationsForSourceCode. The subtype filter alone
      // decides which wrapper type each referencing element ends up in.
      foreach (var element in fileProductRevision.GetReferencingDomainElementsForInverseReverence("SourceCode", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement"))
      {
        result.Add(new CustomElementRevision(session, element));
      }

      return result;
    }

     /// <summary>
     /// This is an extension method for FileProductRevision objects
     /// </summary>
     /// <param name="fileProductRevision">An instance of a FileProductRevision object</param>
     /// <param name="session">The instance of the RIA session to use.</param>
     /// <returns>An IList of BlockOperationRevision object</returns>
    [ExtensionMethodWrapperType(typeof(BlockOperationRevision))]
    [InverseDomainElementProperty(typeof(IDomainElementPropertyRevision), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation", "SourceCode")]
     public static IList<BlockOperationRevision> GetBlockOperationsForSourceCode(this FileProductRevision fileProductRevision, RiaSession session)
    {
      IList<BlockOperationRevision> result = new List<BlockOperationRevision>();
      // This is the same "SourceCode" inverse lookup as GetCustomElements. Here only
      // BlockOperation elements are kept, so the two lists never share an element.
      foreach (var element in fileProductRevision.GetReferencingDomainElementsForInverseReverence("SourceCode", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation"))
      {
        result.Add(new BlockOperationRevision(session, element));
      }

      return result;
    }


  }
}
