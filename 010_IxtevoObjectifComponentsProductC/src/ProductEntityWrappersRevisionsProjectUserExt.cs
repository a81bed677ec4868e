using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappersRevisions
{
  /// <summary>
  /// Extension methods for ProjectUserRevision.
  /// </summary>
  [EntityWrapperExtension(typeof(ProjectUserRevision))]
  public static class ProductEntityWrappersRevisionsProjectUserExt
  {

    /// <summary>
    /// Gets a collection of all FileProductDownloadSettingsRevision which are owned by current ProjectUser.
    /// </summary>
    /// <param name="projectUserRevision">The ProjectUserRevision root object on which this method can be applied.</param>
    /// <param name="session">Current RiaSession object in which work is being done.</param>
    /// <returns>Collection of FileProductDownloadSettingsRevision.</returns>
    [ExtensionMethodWrapperType(typeof(FileProductDownloadSettingsRevision))]
    [Subsets(typeof(IElementRevision), "DomainElements")]
    public static IList<FileProductDownloadSettingsRevision> GetFileProductDownloadSettings(
      this ProjectUserRevision projectUserRevision,
      RiaSession session)
    {
      // Each call builds a new list, so callers may change it without touching the ProjectUser's
      // elements; with no matching elements it is empty, never null.
      IList<FileProductDownloadSettingsRevision> wrapperRevisionCollection = new List<FileProductDownloadSettingsRevision>();

      // Child elements are picked by exact full subtype name, so a renamed or moved wrapper type
      // would match nothing here and return an empty list.
      foreach (var domainElement in projectUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.FileProductDownloadSettings"))
      {
        // The session passed in is stored in each wrapper and later used to fetch its owner, so it
        // should be the one the ProjectUser revision belongs to.
        wrapperRevisionCollection.Add(new FileProductDownloadSettingsRevision(session, domainElement));
      }

      return wrapperRevisionCollection;
    }

    /// <summary>
    /// Gets a collection of all DirectoryProductDownloadSettingsRevision which are owned by current ProjectUser.
    /// </summary>
    /// <param name="projectUserRevision">The ProjectUserRevision root object on which this method can be applied.</param>
    /// <param name="session">Current RiaSession object in which work is being done.</param>
    /// <returns>Collection of DirectoryProductDownloadSettingsRevision.</returns>
    [ExtensionMethodWrapperType(typeof(DirectoryProductDownloadSettingsRevision))]
    [Subsets(typeof(IElementRevision), "DomainElements")]
    public static IList<DirectoryProductDownloadSettingsRevision> GetDirectoryProductDownloadSettings(
      this ProjectUserRevision projectUserRevision,
      RiaSession session)
    {
      IList<DirectoryProductDownloadSettingsRevision> wrapperRevisionCollection = new List<DirectoryProductDownloadSettingsRevision>();

      // Same filter as above, on the directory download subtype name; elements of any other
      // subtype are skipped.
      foreach (var domainElement in projectUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.DirectoryProductDownloadSettings"))
      {
        wrapperRevisionCollection.Add(new DirectoryProductDownloadSettingsRevision(session, domainElement));
      }

      return wrapperRevisionCollection;
    }

    /// <summary>
    /// Gets a collection of all DirectoryProductCheckInSettingsRevision which are owned by current ProjectUser.
    /// </summary>
    /// <param name="projectUserRevision">The ProjectUserRevision root object on which this method can be applied.</param>
    /// <param name="session">Current RiaSession object in which work is being done.</param>
    /// <returns>Collection of DirectoryProductCheckInSettingsRevision.</returns>
    [ExtensionMethodWrapperType(typeof(DirectoryProductCheckInSettingsRevision))]
    [Subsets(typeof(IElementRevision), "DomainElements")]
    public static IList<DirectoryProductCheckInSettingsRevision> GetDirectoryProductCheckInSettings(
      this ProjectUserRevision projectUserRevision,
      RiaSession session)
    {
      IList<DirectoryProductCheckInSettingsRevision> wrapperRevisionCollection = new List<DirectoryProductCheckInSettingsRevision>();

      // Only elements whose subtype name is exactly the check-in settings wrapper's full name are
      // wrapped.
      foreach (var domainElement in projectUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.DirectoryProductCheckInSettings"))
      {
        wrapperRevisionCollection.Add(new DirectoryProductCheckInSettingsRevision(session, domainElement));
      }

      return wrapperRevisionCollection;
    }

    /// <summary>
    /// Gets a collection of all RecentlyUsedPathSettingRevision which are owned by current ProjectUser.
    /// </summary>
    /// <param name="projectUserRevision">The ProjectUserRevision root object on which this method can be applied.</param>
    /// <param name="session">Current RiaSession object in which work is being done.</param>
    /// <returns>Collection of RecentlyUsedPathSettingRevision.</returns>
    [ExtensionMethodWrapperType(typeof(RecentlyUsedPathSettingRevision))]
    [Subsets(typeof(IElementRevision), "DomainElements")]
    public static IList<RecentlyUsedPathSettingRevision> GetRecentlyUsedPathSettings(
      this ProjectUserRevision projectUserRevision,
      RiaSession session)
    {
      IList<RecentlyUsedPathSettingRevision> wrapperRevisionCollection = new List<RecentlyUsedPathSettingRevision>();

      // Wraps every matching child, so a user with several recently used path settings gets one
      // entry for each, in DomainElements order.
      foreach (var domainElement in projectUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.RecentlyUsedPathSetting"))
      {
        wrapperRevisionCollection.Add(new RecentlyUsedPathSettingRevision(session, domainElement));
      }

      return wrapperRevisionCollection;
    }

    /// <summary>
    /// Gets a collection of all CompareDirectorySettingsRevision which are owned by current ProjectUser.
    /// </summary>
    /// <param name="projectUserRevision">The ProjectUserRevision root object on which this method can be applied.</param>
    /// <param name="session">Current RiaSession object in which work is being done.</param>
    /// <returns>Collection of CompareDirectorySettingsRevision.</returns>
    [ExtensionMethodWrapperType(typeof(CompareDirectorySettingsRevision))]
    [Subsets(typeof(IElementRevision), "DomainElements")]
    public static IList<CompareDirectorySettingsRevision> GetCompareDirectorySetting(
      this ProjectUserRevision projectUserRevision,
      RiaSession session)
    {
      IList<CompareDirectorySettingsRevision> wrapperRevisionCollection = new List<CompareDirectorySettingsRevision>();

      // The subtype name here is CompareDirectorySettings, plural, while the method name is
      // singular; the filter goes by the string.
      foreach (var domainElement in projectUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.CompareDirectorySettings"))
      {
        wrapperRevisionCollection.Add(new CompareDirectorySettingsRevision(session, domainElement));
      }

      return wrapperRevisionCollection;
    }
  }

}
