/*
 * Copies file products from a source project into a target directory, matching them by name
 * against files already in that directory. If a same-named file exists, only the source-to-target
 * id mapping is written to the shared import cache; otherwise a new file product is built, saved,
 * logged and mapped. Content is not copied during Synchronize: UpdateFileStreams is a later pass
 * that streams content only for files this same instance created. That pass depends on both the
 * cache mapping and the per-instance set filled during creation, so it must run on the same object
 * after Synchronize.
 */
using System.Collections.Generic;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject {
  internal class DeriveRequirementsFileProductSynchronizer : DeriveRequirementsElementSynchronizer {
    private const string CreateLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_FileCreated";
    /// <summary>
    /// Source ids whose target file was created by this instance. It gates UpdateFileStreams, so
    /// content is never streamed into a file that already existed in the target.
    /// </summary>
    private HashSet<long> _idsOfSourceFilesForWhichTargetFilesWereCreated = new HashSet<long>();
    public DeriveRequirementsFileProductSynchronizer(RiaSession session, Project sourceProject, Project targetProject, DeriveRequirementsImportCache cache, DeriveRequirementsStereoTypeSynchronizer stereotypeSynchronizer) : base(session, sourceProject, targetProject, cache, stereotypeSynchronizer) { }

    /// <summary>
    /// The match is by Name only, using whatever comparer the caller's dictionary has. For example,
    /// if source "spec.pdf" is found, the cache maps its id to the existing file's id and returns.
    /// No file is created, nothing is logged, and no content is copied later.
    /// </summary>
    public void Synchronize(FileProduct sourceFileProduct, DirectoryProduct targetDirectoryProduct, IDictionary<string, FileProduct> existingFileProducts) {
      if (existingFileProducts.TryGetValue(sourceFileProduct.Name, out FileProduct existingFileProduct)) {
        _cache.AddTargetFileProductId(sourceFileProduct.Id, existingFileProduct.Id);
        return;
      }

      CreateFileProduct(sourceFileProduct, targetDirectoryProduct);
    }

    private void CreateFileProduct(FileProduct sourceFileProduct, DirectoryProduct targetDirectoryProduct) {
      IStereoType targetStereoType = _stereotypeSynchronizer.GetTargetStereoType(sourceFileProduct.StereoType);
      // The rights check runs before the entity is built, so a failure here leaves nothing saved
      // or cached.
      AssertRightsToCreateElement(targetDirectoryProduct, targetStereoType);
      FileProduct targetFileProduct = new FileProduct {
        Name = sourceFileProduct.Name,
        StereoType = targetStereoType,
        FileDescription = sourceFileProduct.FileDescription,
        FileCreationDate = System.DateTime.UtcNow,
        ParentDirectoryProduct = targetDirectoryProduct
      };
      // Size and checksum come from the source, so they describe the content that
      // UpdateFileStreams copies later.
      UpdateCommonProperties(sourceFileProduct, targetFileProduct);
      _session.SaveOrUpdate(targetFileProduct);
      DeriveImportLogEntry logEntry = new DeriveImportLogEntry(DeriveImportResult.Created).AddLocalizableMessage(CreateLocalizationKey, targetFileProduct.Name);
      // User-defined property copying may add messages to the log entry, which is why the entry is
      // built first and added only at the end.
      UpdateUserDefinedProperties(sourceFileProduct, targetFileProduct, logEntry);
      _cache.AddTargetFileProductId(sourceFileProduct.Id, targetFileProduct.Id);
      // Recording the source id here is what lets UpdateFileStreams copy this file's content
      // later.
      _idsOfSourceFilesForWhichTargetFilesWereCreated.Add(sourceFileProduct.Id);

      AddLogEntry(logEntry);
    }

    private void UpdateCommonProperties(FileProduct sourceFileProduct, FileProduct targetFileProduct) {
      targetFileProduct.FileDescription = sourceFileProduct.FileDescription;
      targetFileProduct.FileSizeInBytes = sourceFileProduct.FileSizeInBytes;
      targetFileProduct.Checksum = sourceFileProduct.Checksum;
      // Access and modification dates are set to the current UTC time rather than copied from the
      // source.
      targetFileProduct.FileAccessDate = System.DateTime.UtcNow;
      targetFileProduct.FileModificationDate = System.DateTime.UtcNow;
    }

    /// <summary>
    /// Does nothing for source files that were matched to existing targets or never synchronized by
    /// this instance.
    /// </summary>
    public void UpdateFileStreams(FileProduct sourceFileProduct) {
      if (!_idsOfSourceFilesForWhichTargetFilesWereCreated.Contains(sourceFileProduct.Id)) {
        return;
      }

      // A created file must already have a cache mapping; a missing mapping or entity is treated
      // as an error.
      if (!_cache.TryGetTargetFileProductId(sourceFileProduct.Id, out long targetFileProductId)) {
        throw new System.Exception("Target file product for source file product could not be resolved");
      }

      FileProduct targetFileProduct = _session.QueryEntity<FileProduct>(targetFileProductId);
      if (targetFileProduct == null) {
        throw new System.Exception("Target file product for source file product could not be resolved");
      }

      // Copies the whole "Content" stream from source to target; both streams are disposed even if
      // the copy throws.
      using (Stream sourceStream = sourceFileProduct.GetFileStream("Content", false, FileAccess.Read))
      using (Stream targetStream = targetFileProduct.GetFileStream("Content", false, FileAccess.Write)) {
        sourceStream.CopyTo(targetStream);
      }
    }
  }
}
