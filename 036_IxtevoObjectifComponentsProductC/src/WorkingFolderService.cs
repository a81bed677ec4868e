/*
 * Handles the SetWorkingFolderPath operation for directory products. ExecuteCommand routes the
 * operation id to SetWorkingFolderPath. That method may record the given path as the current
 * database user's working folder for the directory. It then deletes that user's working folders on
 * elements whose hierarchical owner id extends the directory's. The deletion finds those rows with
 * an HQL query on the NHibernate session from the RiaSession.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
  /// <summary>
  /// Exposes its work through ExecuteCommand, which dispatches on an operation id string.
  /// </summary>
  public class WorkingFolderService : IModelService
  {
    public ViewData SetWorkingFolderPath(RiaSession session, object contextEntity, QuerySetWorkingFolderPathViewData inputViewData, IEnumerable<Filter> filter)
    {
      var directoryProduct = contextEntity as DirectoryProduct;
      // The `as` cast gives null for any other entity type, including a FileProduct, so such calls
      // stop here before anything is written.
      if (directoryProduct == null)
      {
        throw new Exception("SetWorkingFolderPath is used for DirecotryProducts only.");
      }
      var databaseUser = session.GetDatabaseUser();
      // When IncludeParentDirectory is false, no path is stored, and the call only clears the
      // user's descendant working folders.
      if (inputViewData.IncludeParentDirectory)
      {
        DirectoryProductExtension.SetUserWorkingFolder(directoryProduct, session, databaseUser, inputViewData.FilePath);
      }
      // Runs in both branches, so afterwards the only working folder this call can have set in the
      // subtree is the directory's own.
      ResetWorkingFoldersInProductHierarchyForUser(session, databaseUser, directoryProduct);
      return null;
    }

    /// <summary>
    /// Scoped to one user: working folders of other users on the same elements are left in place.
    /// </summary>
    private void ResetWorkingFoldersInProductHierarchyForUser(RiaSession session, DatabaseUser databaseUser, DirectoryProduct contextDirectoryProduct)
    {
      var nhibernateSession = session.GetNHibernateSession();
      var queryBuilder = new StringBuilder();
      queryBuilder.AppendLine("SELECT wf FROM WorkingFolder AS wf");
      queryBuilder.AppendLine("INNER JOIN wf.ServerElement AS dbUser");
      queryBuilder.AppendLine("INNER JOIN wf.ClientElement AS fileOrDir");
      queryBuilder.AppendLine("WHERE dbUser.Id = :userId");
      // Note: HierarchicalOwnerId is the Id Path starting from a root element. F.ex. "D1_F2_F3_"
      queryBuilder.AppendLine("  AND fileOrDir.HierarchicalOwnerId LIKE :hierarchicalOwnerPattern");
      var workingFolderQuery = queryBuilder.ToString();
      IList<WorkingFolder> workingFoldersToRemove;
      try
      {
        // In LIKE, `_` matches any one character and `%` any run. For id "D1_", the pattern
        // "D1__%" matches "D1_F2_" but not "D1_" itself, so the directory's own working folder
        // survives.
        workingFoldersToRemove = nhibernateSession.CreateQuery(workingFolderQuery)
          .SetParameter("userId", databaseUser.Id)
          .SetParameter("hierarchicalOwnerPattern", String.Format("{0}_%", contextDirectoryProduct.HierarchicalOwnerId))
          .List<WorkingFolder>();
      }
      catch (Exception)
      {
        throw;
      }
      foreach (var workingFolderToRemove in workingFoldersToRemove)
      {
        // Runs after the whole list is loaded, so removals don't disturb the query's result set.
        workingFolderToRemove.Remove();
      }
    }

    private static void SetWorkingFolderPathRecursive(RiaSession session, DatabaseUser databaseUser, DirectoryProduct rootDirectoryProduct, string filePath)
    {
      foreach (var subFileProducts in rootDirectoryProduct.FileProducts)
      {
        FileProductExtension.SetUserWorkingFolder(subFileProducts, session, databaseUser, filePath);
      }
      foreach (var subDirectoryProduct in rootDirectoryProduct.SubDirectoryProducts)
      {
        var subDirectoryProductWorkingFolderPath = Path.Combine(filePath, subDirectoryProduct.Name);
        DirectoryProductExtension.SetUserWorkingFolder(subDirectoryProduct, session, databaseUser, subDirectoryProductWorkingFolderPath);
        SetWorkingFolderPathRecursive(session, databaseUser, subDirectoryProduct, subDirectoryProductWorkingFolderPath);
      }
    }

    public ViewData ExecuteCommand(string operationId, RiaSession session,
      object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData returnValue = null;
      // The operation id must equal the method name exactly, since nameof yields
      // "SetWorkingFolderPath".
      if (operationId == nameof(SetWorkingFolderPath))
      {
        // Only the first input view data is used. If it is not a
        // QuerySetWorkingFolderPathViewData, the explicit cast throws InvalidCastException.
        returnValue = SetWorkingFolderPath(session, contextEntity, (QuerySetWorkingFolderPathViewData)inputViewDatas.FirstOrDefault(), filter);
      }
      else
      {
        throw new Exception(String.Format("Unknown operation id: {0}", operationId));
      }

      return returnValue;
    }
  }
}
