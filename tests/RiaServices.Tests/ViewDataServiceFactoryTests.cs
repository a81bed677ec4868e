namespace RiaServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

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

    /// <summary>Reads an element with the elements it owns; a new one is created under the owner it is saved for.</summary>
    public class ItemViewDataService : EntityViewDataServiceBase<ItemViewData, IElement>
    {
        protected override void CopyFromEntity(RiaSession session, ItemViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            resultViewData.Depth = depth;
            if (sourceEntity == null)
            {
                return;
            }
            resultViewData.Name = sourceEntity.Name;
            if (depth > 0)
            {
                resultViewData.Children = ViewDataServiceFactory.QueryViewDataCollection<ItemViewData>(session, GetItems(session, sourceEntity.OwnedElements, "Children", filter), depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, IElement targetEntity, ItemViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
        }

        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            return new IElement { Owner = (IElement)parentEntity };
        }
    }

    [Collection("persistence")]
    public class ViewDataServiceFactoryTests
    {
        [DatabaseFact]
        public void TheServiceOfTheViewDataTypeReadsTheEntity_ChildrenOneLevelDeeper()
        {
            long root = Stored.Element("root");
            Stored.Element("a1", Stored.Element("a", root));
            Stored.Element("b", root);
            using (var session = new RiaSession(new SessionInfo()))
            {
                var viewData = ViewDataServiceFactory.QueryViewData<ItemViewData>(session, session.Get<IElement>(root), 1);

                Assert.Equal("root", viewData.Name);
                Assert.Equal(root.ToString(), viewData.EntityId.Id);
                Assert.Equal(new[] { "a", "b" }, viewData.Children.Items.Select(c => c.Name).OrderBy(n => n));
                Assert.All(viewData.Children.Items, c => Assert.Equal(0, c.Depth));
                Assert.All(viewData.Children.Items, c => Assert.Null(c.Children));
                Assert.Equal(typeof(IElement), ((IEntityViewDataService)ViewDataServiceFactory.GetViewDataService(session, typeof(ItemViewData).FullName)).EntityType);
            }
        }

        [DatabaseFact]
        public void AViewDataTypeWithoutAServiceIsReadByTheServiceOfItsBaseType()
        {
            long item = Stored.Element("special");
            using (var session = new RiaSession(new SessionInfo()))
            {
                var viewData = ViewDataServiceFactory.QueryViewData<SpecialItemViewData>(session, session.Get<IElement>(item), 0);

                Assert.IsType<SpecialItemViewData>(viewData);
                Assert.Equal("special", viewData.Name);
            }
        }

        [DatabaseFact]
        public void AnUpdateOfAnEntityChangedSinceItWasReadIsRefused()
        {
            long item = Stored.Element("old");
            ItemViewData read;
            using (var session = new RiaSession(new SessionInfo()))
            {
                read = ViewDataServiceFactory.QueryViewData<ItemViewData>(session, session.Get<IElement>(item), 0);
            }
            Stored.Rename(item, "changed meanwhile");
            read.Name = "new";

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var conflict = Assert.Throws<MultiUserException>(() => ViewDataServiceFactory.UpdateViewData(session, read));
                Assert.Equal(MultiUserExceptionKind.EntityVersionConflict, conflict.Kind);
                Assert.Equal("changed meanwhile", session.Get<IElement>(item).Name);

                ViewDataServiceFactory.UpdateViewData(session, ViewDataServiceFactory.QueryViewData<ItemViewData>(session, session.Get<IElement>(item), 0).Also(v => v.Name = "new"));
                session.Commit();
            }
            Assert.Equal("new", Stored.Name(item));
        }

        [DatabaseFact]
        public void SavingAnOwnedListUpdatesKnownEntities_CreatesNewOnes_AndDeletesTheMissing()
        {
            long owner = Stored.Element("owner");
            long a = Stored.Element("a", owner);
            long b = Stored.Element("b", owner);
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var sent = new ViewDataCollection<ItemViewData>(new List<ItemViewData>
                {
                    ViewDataServiceFactory.QueryViewData<ItemViewData>(session, session.Get<IElement>(a), 0).Also(v => v.Name = "a2"),
                    new ItemViewData { Name = "c" },
                });
                var ownerEntity = session.Get<IElement>(owner);

                ViewDataServiceFactory.SaveOwnedEntityList(session, ownerEntity, ownerEntity.OwnedElements, sent);
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                Assert.Equal(new[] { "a2", "c" }, session.Get<IElement>(owner).OwnedElements.Select(e => e.Name).OrderBy(n => n));
                Assert.Equal("a2", session.Get<IElement>(a).Name);
                Assert.Null(session.Get<IElement>(b));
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
