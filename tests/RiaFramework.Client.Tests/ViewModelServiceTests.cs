using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Xunit;

namespace RiaFramework.Client.Tests
{
    public class NamedViewData : ViewData
    {
        public string Name { get; set; }
    }

    [ViewModel(typeof(NamedViewData))]
    public class NamedViewModel : ViewModel
    {
        public string Name;
        protected override void CopyFromViewData(ViewData viewData) => Name = ((NamedViewData)viewData).Name;
        protected override void CopyToViewData(ViewData viewData) => ((NamedViewData)viewData).Name = Name;
    }

    [ViewModel(typeof(ViewData))]
    public class OtherViewModel : ViewModel
    {
    }

    [ViewModel(typeof(ViewData))]
    public class FolderViewModel : ViewModel
    {
        private readonly ViewModelCollection<NamedViewModel> _items = new ViewModelCollection<NamedViewModel>();
        public ViewModelCollection<NamedViewModel> Items => _items;

        // As the generated view models do: a named child goes into its collection.
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Items))
                _items.Add((NamedViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }
    }

    public class RenameCommand : ViewModelCommand<NamedViewModel>
    {
        public bool Allowed = true;
        public bool EntityDeleted;
        public int Runs;

        public override bool CanExecute(NamedViewModel contextViewModel) => Allowed;

        public override void Execute(NamedViewModel contextViewModel, object contextView)
        {
            Runs++;
            if (EntityDeleted)
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
        }
    }

    public class RenameWithDialogCommand : ExecuteWithDialogCmd<NamedViewModel, NamedViewModel>
    {
        public NamedViewModel Dialog;
        protected override string ModelServiceId => "Names";
        protected override string OperationId => "Rename";
        public override NamedViewModel QueryDialog(NamedViewModel contextViewModel) => Dialog;
    }

    public class ViewModelServiceTests
    {
        private static readonly EntityId Id = new EntityId("Element", "1", 1);

        private static NamedViewModel Loaded(string name)
        {
            var viewModel = new NamedViewModel { Name = name };
            viewModel.Init(Id, null);
            return viewModel;
        }

        [Fact]
        public void Command_RunsOnlyForItsContextTypeAndWhenEnabled()
        {
            Client.Start();
            var command = new RenameCommand();
            IViewModelCommand viewModelCommand = command;
            var other = new OtherViewModel();
            other.InitNew(null);

            Assert.False(viewModelCommand.CanExecute(other));
            viewModelCommand.Execute(other, null);
            Assert.Equal(0, command.Runs);

            command.Allowed = false;
            viewModelCommand.Execute(Loaded("a"), null);
            Assert.Equal(0, command.Runs);

            command.Allowed = true;
            viewModelCommand.Execute(Loaded("a"), null);
            Assert.Equal(1, command.Runs);
        }

        [Fact]
        public void Command_FindingItsEntityDeletedRefreshesTheContextThroughTheServiceAndRethrows()
        {
            Client.Start();
            Client.Server.QueryAnswer = request => new NamedViewData { EntityId = Id, Name = "fresh" };
            var context = Loaded("stale");
            IViewModelCommand command = new RenameCommand { EntityDeleted = true };

            Assert.Throws<MultiUserException>(() => command.Execute(context, null));

            Assert.Equal(context.ViewDataId, Client.Server.Queries.Single().ViewDataId);
            Assert.Equal("fresh", context.Name);
            Assert.Equal(ViewModelState.Synchronized, context.ViewModelState);
        }

        [Fact]
        public void Refresh_WithoutQueryRenewsTheViewModelFromItsOwnDataOffTheServer()
        {
            Client.Start();
            var viewModel = Loaded("shown");
            viewModel.IsDirty = true;

            ViewModelService.RefreshViewModel(viewModel, query: false);

            Assert.Empty(Client.Server.Queries);
            Assert.Equal("shown", viewModel.Name);
            Assert.False(viewModel.IsDirty);
        }

        [Fact]
        public void Refresh_WithoutCacheHasTheServerReadTheViewsAgain()
        {
            Client.Start();
            Client.Server.QueryAnswer = request => new NamedViewData { EntityId = Id, Name = "stored" };
            var viewModel = Loaded("stale");

            ViewModelService.RefreshViewModel(viewModel, useCache: false, executeAsync: false);

            Assert.Equal(new[] { true }, Client.Server.RefreshViews);
            Assert.Equal("stored", viewModel.Name);
        }

        [Fact]
        public void DialogCommand_ExecutesTheOperationOnlyWhenTheDialogIsConfirmed()
        {
            Client.Start();
            var context = Loaded("old");
            var dialog = new NamedViewModel { Name = "typed" };
            dialog.InitNew(Id);
            IViewModelCommand command = new RenameWithDialogCommand { Dialog = dialog };

            Client.View.DialogAnswer = false;
            command.Execute(context, null);
            Assert.Empty(Client.Server.Operations);

            Client.View.DialogAnswer = true;
            Client.Server.OperationSubTrees = new List<ViewData> { new NamedViewData { EntityId = Id, InstanceId = context.InstanceId, Name = "typed" } };
            command.Execute(context, null);
            Assert.Equal(new[] { "Names/Rename" }, Client.Server.Operations);
            Assert.Equal("typed", ((NamedViewData)Client.Server.OperationInputs.Single()).Name);
            Assert.Equal("typed", context.Name);
        }

        [Fact]
        public void Operation_ModifyingAnEntityRefreshesTheViewModelsObservingIt()
        {
            Client.Start();
            var observer = Loaded("before");
            ViewModelFactory.AddViewModelInstanceToFactory(observer, false);
            Client.Server.OperationModifiedEntities = new List<EntityId> { new EntityId("Element", "1", 2) };
            Client.Server.QueryAnswer = request => new NamedViewData { EntityId = new EntityId("Element", "1", 2), Name = "after" };

            ViewModelService.ExecuteOperation("Names", "Touch", null, Enumerable.Empty<ViewModel>());

            Assert.Equal(observer.ViewDataId, Client.Server.Queries.Single().ViewDataId);
            Assert.Equal("after", observer.Name);
        }
    

        [Fact]
        public void InsertedElementJoinsItsOwnerAndLeavesItWhenDeleted()
        {
            Client.Start();
            var folder = new FolderViewModel();
            folder.Init(new EntityId("Folder", "f", 1), null);
            var created = new NamedViewModel { Name = "new one" };
            created.InitNew(folder.EntityId);

            var inserted = ViewModelService.InsertViewModelAndQueryResult<NamedViewModel>(folder, created, "Items");

            Assert.Equal("new one", ((NamedViewData)Client.Server.Inserted.Single()).Name);
            Assert.Same(inserted, folder.Items.Single());
            Assert.Equal("new", inserted.EntityId.Id);

            ViewModelService.DeleteViewModel(inserted, false);

            Assert.Equal(inserted.ViewDataId, Client.Server.Deleted.Single());
            Assert.Empty(folder.Items);
            Assert.Equal(ViewModelState.Deleted, inserted.ViewModelState);
        }
    }
}
