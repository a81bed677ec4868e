using System;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class BlockTests
    {
        public BlockTests() => Component.Start();

        [Fact]
        public void EachAddHandler_AddsIntoACollectionItsDiagramHas()
        {
            var assembly = typeof(AddUnitNodeStateMachine).Assembly;
            Type[] handlers;
            try { handlers = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { handlers = e.Types.Where(t => t != null).ToArray(); }
            var contexts = handlers.SelectMany(h => AddNodeHandlerDiagramContextAttribute.GetFromType(h).Select(a => (h, a.DiagramViewModelTypeFullName, a.OwnerCollectionName)))
                .Concat(handlers.SelectMany(h => h.GetCustomAttributes(typeof(AddSubNodeHandlerDiagramContextAttribute), false).Cast<AddSubNodeHandlerDiagramContextAttribute>().Select(a => (h, a.ParentNodeViewModelTypeFullName, a.OwnerCollectionName))))
                .Concat(handlers.SelectMany(h => h.GetCustomAttributes(typeof(AddEdgeHandlerDiagramContextAttribute), false).Cast<AddEdgeHandlerDiagramContextAttribute>().Select(a => (h, a.DiagramViewModelTypeFullName, a.OwnerCollectionName))))
                .ToList();

            Assert.Contains(contexts, c => c.h == typeof(AddQuantityKindNodeStateMachine));
            // Handlers for other components' diagrams (requirement diagrams) are checked there.
            foreach (var (handler, owner, collection) in contexts.Where(c => c.Item2.StartsWith("Ixtevo.Objectif.Components.BlockComponent.")))
            {
                var ownerType = assembly.GetType(owner);
                Assert.True(ownerType != null, handler.Name + " names the missing view model " + owner);
                Assert.True(ownerType.GetProperty(collection) != null, handler.Name + " adds into " + owner + "." + collection + ", which is not there");
            }
        }
    }
}
