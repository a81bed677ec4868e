/*
 * Tests the client-side tree query and product view models. It covers grid column filters, date
 * display of columns, sorting a product tree, toggling a sort order, opening a customized view,
 * and the filters of the dialog that adds target contexts to a view type. View models are built
 * through ViewModelFactory from view data. Server calls go to the test client, whose recorded
 * operations show what was asked. Dialog filters are applied with FilterService, and the predicate
 * classes at the end judge elements by type and by an owner path written into their names.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Enums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace TreeQueryViewModels.Tests
{
    public class TreeQueryViewModelTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one: it starts the
        /// test client, then installs a dummy view model cache and WPF localization.
        /// </summary>
        public TreeQueryViewModelTests()
        {
            Client.Start();
            ViewModelCache.SetViewModelCacheInstance(new ViewModelCacheDummy());
            LocalizationManager.Instance = new LocalizationManager();
            LocalizationService.SetLocalizationServiceInstance(new WpfLocalizationService());
        }

        /// <summary>
        /// Makes a grid column view model from view data; the defaults let most tests give only the
        /// key and the property kind.
        /// </summary>
        private static GridColumnViewModel Column(string key, TreeQueryPropertyTypeKind kind, int? sortIndex = null,
            SortOrderKind sortOrder = SortOrderKind.ASCENDING, DateTimeFormat format = DateTimeFormat.DateTime) =>
            ViewModelFactory.GetOrCreate<GridColumnViewModel>(null, new GridColumnViewData
            {
                Key = key, TreeQueryPropertyTypeKind = kind, SortIndex = sortIndex, SortOrder = sortOrder, DateTimeFormat = format
            });

        /// <summary>
        /// Asks a fresh filter bar for a filter on the column and fails the test if none is
        /// offered.
        /// </summary>
        private static GridColumnFilterViewModel FilterFor(GridColumnViewModel column)
        {
            var filterBar = ViewModelFactory.GetOrCreate<GridFilterViewModel>(null, new GridFilterViewData());
            Assert.True(filterBar.TryCreateFilterForColumn(column, out var filter));
            return filter;
        }

        [Fact]
        public void NumberColumnFilter_KeepsOnlyRowsAboveTheValue()
        {
            // An integer column starts on Equal but also offers Greater.
            var filter = FilterFor(Column("Effort", TreeQueryPropertyTypeKind.Integer));
            Assert.Equal(GridColumnFilterConditionKind.Equal, filter.FilterConditionKind);
            Assert.Contains(GridColumnFilterConditionKind.Greater, filter.AvailableFilterConditionKinds);

            filter.FilterConditionKind = GridColumnFilterConditionKind.Greater;
            // The value is set as text, while the cells checked below are longs.
            filter.FilterValue = "5";

            // With Greater and 5, the value 7 passes while 5 and 3 fail, so the bound itself is
            // excluded.
            Assert.True(filter.CheckFilter(7L));
            Assert.False(filter.CheckFilter(5L));
            Assert.False(filter.CheckFilter(3L));
        }

        [Fact]
        public void YesNoColumnFilter_OffersYesAndNoAndKeepsTheChosenOne()
        {
            var filter = FilterFor(Column("IsDone", TreeQueryPropertyTypeKind.Boolean));

            // A Boolean column offers only Equal. The keys are sorted before comparing because
            // their order is not what is tested.
            Assert.Equal(GridColumnFilterConditionKind.Equal, Assert.Single(filter.AvailableFilterConditionKinds));
            Assert.Equal(new List<string> { "false", "true" }, filter.AvailableValues.Keys.OrderBy(k => k).ToList());

            filter.FilterValue = "true";
            Assert.True(filter.CheckFilter(true));
            Assert.False(filter.CheckFilter(false));
            // A null cell does not match the chosen value true.
            Assert.False(filter.CheckFilter(null));
        }

        [Fact]
        public void TextColumnFilter_FindsThePhraseInAnyCase()
        {
            var filter = FilterFor(Column("Name", TreeQueryPropertyTypeKind.Text));
            // A text column starts on Contains.
            Assert.Equal(GridColumnFilterConditionKind.Contains, filter.FilterConditionKind);

            filter.FilterValue = "SIG";

            // SIG is found inside Design despite the different case, and Test plan holds no such
            // letters.
            Assert.True(filter.CheckFilter("Design review"));
            Assert.False(filter.CheckFilter("Test plan"));
        }

        [Fact]
        public void FilterBar_OffersNoFilterForALinkColumn()
        {
            var filterBar = ViewModelFactory.GetOrCreate<GridFilterViewModel>(null, new GridFilterViewData());

            // A hyperlink column gets no filter, and the bar's column filters stay empty.
            Assert.False(filterBar.TryCreateFilterForColumn(Column("Url", TreeQueryPropertyTypeKind.Hyperlink), out _));
            Assert.Empty(filterBar.ColumnFilters);
        }

        [Fact]
        public void DateColumns_ShowAsDate_DateTimeColumnsOnlyWhenSetToDate()
        {
            // A Date column shows as a date, a DateTime column only with the Date format, and an
            // Integer column not at all.
            Assert.True(Column("Due", TreeQueryPropertyTypeKind.Date).ShowAsDate());
            Assert.False(Column("Changed", TreeQueryPropertyTypeKind.DateTime).ShowAsDate());
            Assert.True(Column("Changed", TreeQueryPropertyTypeKind.DateTime, format: DateTimeFormat.Date).ShowAsDate());
            Assert.False(Column("Effort", TreeQueryPropertyTypeKind.Integer).ShowAsDate());
        }

        [Fact]
        public void SortingByAColumn_OrdersTheRows()
        {
            // Builds a directory row whose entity id uses the name as its id.
            DirectoryProductTreeViewData Folder(string name) => new DirectoryProductTreeViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", name, 1), Name = name };

            // A product tree as the server sends it, its name column sorted downwards.
            var products = ViewModelFactory.GetOrCreate<ProductHierarchyViewModel>(null, new ProductHierarchyViewData
            {
                EntityId = new EntityId("Project", "3", 1),
                DirectoryProducts = new ViewDataCollection<DirectoryProductTreeViewData>(new List<DirectoryProductTreeViewData> { Folder("Beta"), Folder("Alpha"), Folder("Gamma") }),
                GridColumns = new ViewDataCollection<GridColumnViewData>(new List<GridColumnViewData>
                {
                    new GridColumnViewData { Key = "Name", TreeQueryPropertyTypeKind = TreeQueryPropertyTypeKind.Text, SortIndex = 0, SortOrder = SortOrderKind.DESCENDING }
                }),
            });

            // The rows arrive as Beta, Alpha, Gamma. The descending Name column at sort index 0
            // orders the sub elements Gamma, Beta, Alpha.
            Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, products.SubElements.Cast<DirectoryProductTreeViewModel>().Select(r => r.Name));
        }

        [Fact]
        public void TogglingTheSortOrderOfASortedColumn_ReversesIt()
        {
            var property = ViewModelFactory.GetOrCreate<CustomizedViewTypePropertyViewModel>(null,
                new CustomizedViewTypePropertyViewData { Name = "Name", SortIndex = 0, SortOrder = SortOrderKind.ASCENDING });
            // Each execution flips the property's sort order: ascending becomes descending, then
            // ascending again.
            var toggle = new CustomizedViewTypePropertyViewToggleSortOrderCommand();

            toggle.Execute(property, null);
            Assert.Equal(SortOrderKind.DESCENDING, property.SortOrder);

            toggle.Execute(property, null);
            Assert.Equal(SortOrderKind.ASCENDING, property.SortOrder);
        }

        /// <summary>
        /// One view type id is shared by the open tests, as the view type's entity id and as the
        /// query id of an already open view.
        /// </summary>
        private static readonly EntityId ViewTypeId = new EntityId("CustomizedViewType", "9", 1);

        [Fact]
        public void OpeningACustomizedView_AsksTheTreeQueryServiceForIt()
        {
            var viewType = ViewModelFactory.GetOrCreate<CustomizedViewTypeViewModel>(null, new CustomizedViewTypeViewData { EntityId = ViewTypeId });

            // With no open view for this id, the command has to ask the server.
            new CustomizedViewTypeCommandsOpenCommand { DevianceContextEntityId = ViewTypeId }.Execute(viewType, false);

            // Exactly one operation is recorded on the test server: the tree query service's
            // QueryCustomizedViewType.
            Assert.Equal(new List<string> { "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices.TreeQueryService/QueryCustomizedViewType" },
                Client.Server.Operations);
        }

        [Fact]
        public void OpeningAViewThatIsOpenAlready_ReturnsThatViewWithoutAskingAgain()
        {
            var viewType = ViewModelFactory.GetOrCreate<CustomizedViewTypeViewModel>(null, new CustomizedViewTypeViewData { EntityId = ViewTypeId });
            // This product hierarchy carries the view type id as its QueryId, which the open
            // command matches.
            var openView = ViewModelFactory.GetOrCreate<ProductHierarchyViewModel>(null, new ProductHierarchyViewData { EntityId = new EntityId("Project", "3", 1), QueryId = ViewTypeId });

            var shown = new CustomizedViewTypeCommandsOpenCommand { DevianceContextEntityId = ViewTypeId }.Execute(viewType, false);

            Assert.Same(openView, shown);
            // The same instance comes back and no operation is recorded, so the open view is
            // reused rather than queried again.
            Assert.Empty(Client.Server.Operations);
        }

        /// <summary>
        /// Makes the command's GetFilters callable from the test so that its filters can be applied
        /// directly.
        /// </summary>
        private class TargetContextElementsCommand : CustomizedViewTypeDialogAddTargetContextElementsCommand
        {
            public IEnumerable<Filter> FiltersFor(CustomizedViewTypeDialogModel dialog, ChildCustomizedViewTypeViewModel viewType) => GetFilters(dialog, viewType);
        }

        /// <summary>The elements the server shows in the dialog that adds target contexts to an activity view type.</summary>
        private static IEnumerable<IElement> ShownInTheTargetContextDialog(EntityId owningPatternId, string owningPatternHierarchicalId, params IElement[] elements)
        {
            // Starts a new dialog and records the pattern it belongs to; both values are null when
            // there is none.
            var dialog = new CustomizedViewTypeDialogModel();
            dialog.InitNew();
            dialog.OwningPatternId = owningPatternId;
            dialog.OwningPatternHierarchicalId = owningPatternHierarchicalId;
            // FullyQualifiedName is set by reflection on a new item among the dialog's available
            // view types, naming the organization plan view data.
            typeof(ViewTypeViewModel).GetProperty("FullyQualifiedName").SetValue(dialog.CreateItemInAvailableViewTypes(true), "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationPlanViewData");
            // The child view type's source entity type is Activity, the type the dialog is
            // expected to show.
            var viewType = new ChildCustomizedViewTypeViewModel { SourceEntityTypeFullName = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity" };

            // Applies the command's filters to the elements as children of a Packages property and
            // returns the ones kept.
            return FilterService.GetItems(null, elements, "Packages", new TargetContextElementsCommand().FiltersFor(dialog, viewType).ToList());
        }

        [Fact]
        public void TheTargetContextDialog_ShowsTheSourceTypeAndTheProjectsAndOrganizationsHoldingIt()
        {
            var organization = new Organization { Name = "Plant" };
            var project = new Project { Name = "Road" };
            var activity = new Activity { Name = "Build" };
            // The session info has no context entity.
            ViewModelService.SetSessionInfo(new ObjectifSessionInfo());

            // With neither a context organization nor a pattern, the organization, the project and
            // the activity are all shown.
            Assert.Equal(new IElement[] { organization, project, activity }, ShownInTheTargetContextDialog(null, null, organization, project, activity));
        }

        [Fact]
        public void TheTargetContextDialog_ShowsOnlyTheSourceTypeWithinTheContextOrganization()
        {
            // Each element's name is its owner path, read by the predicates below.
            var activity = new Activity { Name = "7/3/9" };
            var package = new IPackage { Name = "7/3/5" };
            var otherActivity = new Activity { Name = "8/2" };
            // The context is organization 7. Activity 7/3/9 has 7 on its path and is kept, package
            // 7/3/5 is not the source type, and activity 8/2 lies outside 7.
            ViewModelService.SetSessionInfo(new ObjectifSessionInfo { ContextEntityId = new EntityId("Organization", "7", 1) });

            Assert.Equal(new IElement[] { activity }, ShownInTheTargetContextDialog(null, null, activity, package, otherActivity));
        }

        [Fact]
        public void TheTargetContextDialogOfAPatternsViewType_ShowsTheSourceTypeBelowThePatternAndThePackagesAboveIt()
        {
            var package = new IPackage { Name = "1" };
            var activity = new Activity { Name = "1/5/6" };
            var otherActivity = new Activity { Name = "2/6" };
            ViewModelService.SetSessionInfo(new ObjectifSessionInfo());

            // With pattern 5 and hierarchical id 1,5, package 1 is in that list and so lies above
            // the pattern. Activity 1/5/6 has 5 on its path and lies below it, while 2/6 is
            // neither.
            Assert.Equal(new IElement[] { package, activity }, ShownInTheTargetContextDialog(new EntityId("Pattern", "5", 1), "1,5", package, activity, otherActivity));
        }
    }

    /// <summary>The predicates the element filter names, judged as the server's: by type, and by the owner path in the element's name.</summary>
    public class IsOfType : PredicateBase<object>
    {
        /// <summary>
        /// Walks the element's type and each of its base types, comparing their full names with
        /// param, so a subtype also matches its base type's name.
        /// </summary>
        public override bool Invoke(RiaSession session, object element, string propertyName, string param)
        {
            for (var type = element.GetType(); type != null; type = type.BaseType)
                if (type.FullName == param) return true;
            return false;
        }
    }

    public class IsParentOrInHierarchyOf : PredicateBase<IElement>
    {
        /// <summary>
        /// True when param is one of the slash-separated parts of the element's name, that is, when
        /// it lies on the element's owner path.
        /// </summary>
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
            => element.Name.Split('/').Contains(param);
    }

    public class IsInParentHierarchyOf : PredicateBase<IElement>
    {
        /// <summary>
        /// Takes the last part of the name, the element's own id, and looks it up among the
        /// comma-separated ids in param; for example, 1 is found in 1,5.
        /// </summary>
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
            => param.Split(',').Contains(element.Name.Split('/').Last());
    }

    public class IsInChildHierarchyOf : PredicateBase<IElement>
    {
        /// <summary>
        /// Uses the same path test as IsParentOrInHierarchyOf: for example, a name of 1/5/6 matches
        /// a param of 5.
        /// </summary>
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
            => element.Name.Split('/').Contains(param);
    }
}
