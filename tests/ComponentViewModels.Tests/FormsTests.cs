using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class FormsTests
    {
        public FormsTests() => Component.Start();

        [Fact]
        public void FormHistoryEntry_IsExportedOnlyWithTheSxmiExportRight()
        {
            var entry = Component.Loaded<FormHistoryEntryViewModel>(new FormHistoryEntryViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FormRevision", "7", 1),
                ElementHistoryEntryView = new ElementHistoryEntryViewData { EntityId = new EntityId("Revision", "7", 1) },
            });
            var export = Component.Command(entry, typeof(FormHistoryEntryViewExportCommand));

            Component.Workspace.On("GetActiveDatabaseUserExportImportRights", a => (ExportImportRights?)ExportImportRights.XmiExport);
            Assert.False(export.CanExecute(entry));

            Component.Workspace.On("GetActiveDatabaseUserExportImportRights", a => (ExportImportRights?)ExportImportRights.SxmiExport);
            Assert.True(export.CanExecute(entry));
        }

        [Fact]
        public void Toolbox_OfAQueryFilterFormOffersInputControlsButNoReferencesList()
        {
            var filterControls = FormControlAttribute.GetAvailableFormControls(true, FormControlContextAvailabilityKind.All, FormUsageKind.EditQueryFilter).ToList();
            var elementControls = FormControlAttribute.GetAvailableFormControls(true, FormControlContextAvailabilityKind.All, FormUsageKind.EditElementProperties).ToList();

            Assert.Contains(typeof(FormControlComboBoxViewModel), filterControls);
            Assert.DoesNotContain(typeof(FormControlReferencesViewModel), filterControls);
            Assert.Contains(typeof(FormControlComboBoxViewModel), elementControls);
            Assert.Contains(typeof(FormControlReferencesViewModel), elementControls);
        }
    }
}
