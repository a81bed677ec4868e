using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ProductTests
    {
        private static readonly EntityId FileId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct", "3", 1);

        public ProductTests() => Component.Start();

        [Fact]
        public void FileProduct_CanBeCheckedOutOnlyWhileNoUserHoldsIt()
        {
            var free = Component.Loaded<FileProductViewModel>(new FileProductViewData { EntityId = FileId, Name = "spec.docx" });
            var checkOut = Assert.Single(free.GenericCommands, command => command is FileProductCommandsCheckOutCommand);

            Assert.True(checkOut.CanExecute(free));

            var user = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser", "8", 1);
            var locked = Component.Loaded<FileProductViewModel>(new FileProductViewData { EntityId = FileId, Name = "spec.docx", CheckOutUserId = user });

            Assert.False(checkOut.CanExecute(locked));
        }

        [Fact]
        public void DirectoryDialog_SavesANewDirectoryAndHandsItOnAsADirectoryProduct()
        {
            var owner = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", "5", 1);
            var dialog = Component.Loaded<DirectoryProductDialogViewModel>(new DirectoryProductDialogViewData { OwnerEntityId = owner, Name = "src" });
            ViewModel saved = null;
            dialog.ProcessResultAction = result => saved = result;
            Component.Server.InsertAnswer = request => new DirectoryProductViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", "6", 1),
                Name = ((DirectoryProductDialogViewData)request.ViewDataToInsert).Name,
            };

            Component.Command(dialog, typeof(DirectoryProductDialogViewSaveCommand)).Execute(dialog, "view");

            Assert.Equal("src", Assert.IsType<DirectoryProductViewModel>(saved).Name);
            Assert.Equal(new object[] { "view" }, Component.View.Closed);
        }

        [Fact]
        public void DirectoryProduct_DownloadAsksForTheDirectoryInTheGetDirectoryDialog()
        {
            var directoryId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", "5", 1);
            var directory = Component.Loaded<DirectoryProductViewModel>(new DirectoryProductViewData { EntityId = directoryId, Name = "src" });
            Component.Server.QueryAnswer = request => new GetDirectoryProductDialogViewData { EntityId = request.ViewDataId.EntityId };
            // Cancelled, so the download is asked for and nothing is fetched.
            Component.View.DialogAnswer = false;

            Component.Command(directory, typeof(DirectoryProductViewDownloadDirectoryCommand)).Execute(directory, "view");

            Assert.Equal(directoryId, Component.Server.Queries.Single().ViewDataId.EntityId);
            Assert.IsType<GetDirectoryProductDialogViewModel>(Component.View.ShownDialogs.Single());
        }
    }
}
