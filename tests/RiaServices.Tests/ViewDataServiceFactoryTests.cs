namespace RiaServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    public class ItemViewData : ViewData
    {
        public string Name { get; set; }
        public int Depth { get; set; }
        [ViewDataChildView]
        public ViewDataCollection<ItemViewData> Children { get; set; }
    }

    /// <summary>A view data type without a service of its own.</summary>
    public class SpecialItemViewData : ItemViewData
    {
    }

    public class ItemViewDataService : EntityViewDataServiceBase<ItemViewData, Item>
    {
        protected override void CopyFromEntity(RiaSession session, ItemViewData resultViewData, object parentEntity, Item sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            resultViewData.Depth = depth;
            if (sourceEntity == null)
            {
                return;
            }
            resultViewData.Name = sourceEntity.Name;
            if (depth > 0)
            {
                resultViewData.Children = ViewDataServiceFactory.QueryViewDataCollection<ItemViewData>(session, GetItems(session, sourceEntity.Children, "Children", filter), depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, Item targetEntity, ItemViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
        }
    }

    [Collection("persistence")]
    public class ViewDataServiceFactoryTests
    {
        private static Item NewItem(string name, params Item[] children)
        {
            var item = new Item { Name = name, Version = 1 };
            item.Children.AddRange(children);
            foreach (var i in new[] { item }.Concat(children))
            {
                new InMemorySession(null, false).SaveOrUpdate(i);
            }
            return item;
        }

        [Fact]
        public void TheServiceOfTheViewDataTypeReadsTheEntity_ChildrenOneLevelDeeper()
        {
            var root = NewItem("root", NewItem("a", NewItem("a1")), NewItem("b"));
            using (var session = new RiaSession(new SessionInfo()))
            {
                var viewData = ViewDataServiceFactory.QueryViewData<ItemViewData>(session, root, 1);

                Assert.Equal("root", viewData.Name);
                Assert.Equal(root.Id.ToString(), viewData.EntityId.Id);
                Assert.Equal(new[] { "a", "b" }, viewData.Children.Items.Select(c => c.Name));
                Assert.All(viewData.Children.Items, c => Assert.Equal(0, c.Depth));
                Assert.Null(viewData.Children.Items[0].Children);
                Assert.Equal(typeof(Item), ((IEntityViewDataService)ViewDataServiceFactory.GetViewDataService(session, typeof(ItemViewData).FullName)).EntityType);
            }
        }

        [Fact]
        public void AViewDataTypeWithoutAServiceIsReadByTheServiceOfItsBaseType()
        {
            var item = NewItem("special");
            using (var session = new RiaSession(new SessionInfo()))
            {
                var viewData = ViewDataServiceFactory.QueryViewData<SpecialItemViewData>(session, item, 0);

                Assert.IsType<SpecialItemViewData>(viewData);
                Assert.Equal("special", viewData.Name);
            }
        }

        [Fact]
        public void AnUpdateOfAnEntityChangedSinceItWasReadIsRefused()
        {
            var item = NewItem("old");
            using (var session = new RiaSession(new SessionInfo()))
            {
                var viewData = ViewDataServiceFactory.QueryViewData<ItemViewData>(session, item, 0);
                item.Version = 2;
                viewData.Name = "new";

                var conflict = Assert.Throws<MultiUserException>(() => ViewDataServiceFactory.UpdateViewData(session, viewData));
                Assert.Equal(MultiUserExceptionKind.EntityVersionConflict, conflict.Kind);
                Assert.Equal("old", item.Name);

                ViewDataServiceFactory.UpdateViewData(session, ViewDataServiceFactory.QueryViewData<ItemViewData>(session, item, 0).Also(v => v.Name = "new"));
                Assert.Equal("new", item.Name);
            }
        }

        [Fact]
        public void SavingAnOwnedListUpdatesKnownEntities_CreatesNewOnes_AndDeletesTheMissing()
        {
            var a = NewItem("a");
            var b = NewItem("b");
            var owner = NewItem("owner", a, b);
            using (var session = new RiaSession(new SessionInfo()))
            {
                var sent = new ViewDataCollection<ItemViewData>(new List<ItemViewData>
                {
                    ViewDataServiceFactory.QueryViewData<ItemViewData>(session, a, 0).Also(v => v.Name = "a2"),
                    new ItemViewData { Name = "c" },
                });

                ViewDataServiceFactory.SaveOwnedEntityList(session, owner, owner.Children, sent);

                Assert.Equal("a2", a.Name);
                Assert.Contains(InMemorySession.Store, i => i.Name == "c" && i.Id > 0);
                Assert.DoesNotContain(b, InMemorySession.Store);
            }
        }
    }

    internal static class TestExtensions
    {
        public static T Also<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }
    }
}
