using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace ComponentViewModels.Tests
{
    /// <summary>
    /// 136 WordViewModels. Opening, comparing and generating documents need Word and the server and
    /// wait for them.
    /// </summary>
    public class WordTests
    {
        public WordTests() => Component.Start();

        private static bool CanCompare(ImportType importType, string stereoTypeHierarchy)
        {
            var detail = Component.Loaded<ConflictEntityDetailViewModel>(new ConflictEntityDetailViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Document", "7", 1),
                ImportType = importType,
                Attributes = new ViewDataCollection<ConflictEntityAttributeViewData>(new List<ConflictEntityAttributeViewData>
                {
                    new ConflictEntityAttributeViewData { Name = "Checksum" },
                }),
            });
            detail.ConflictEntity = new ConflictEntityViewModel { StereoTypeHierarchy = stereoTypeHierarchy };
            return Component.Command(detail, typeof(ConflictEntityDetailViewModelWordCommandsCompareDocumentCommand)).CanExecute(detail);
        }

        [Fact]
        public void CompareDocument_IsOfferedForADocumentChangedOnBothSidesOfAMergeOrARevisionImport()
        {
            Assert.True(CanCompare(ImportType.ProjectFromTemplate, "Element|Document"));
            Assert.True(CanCompare(ImportType.VariantFromOriginal, "Document"));
            Assert.True(CanCompare(ImportType.ConflictOnRevisions, "Document"));
            // a conflict resolved interactively is no import of a version of the document
            Assert.False(CanCompare(ImportType.InteractiveResolve, "Document"));
            Assert.False(CanCompare(ImportType.ProjectFromTemplate, "Element|DocumentTemplate"));
        }
    }
}
