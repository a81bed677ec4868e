/*
 * Marks classes or methods with the semantic events they handle. The constructor copies the given
 * events into a list exposed as Events; with no arguments the list is empty.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class SemanticEventHandlerAttribute : Attribute
    {
        private readonly List<SemanticEvents> _events;

        public List<SemanticEvents> Events
        {
            get { return _events; }
        }

        public SemanticEventHandlerAttribute(params SemanticEvents[] semanticEvents)
        {
            _events = new List<SemanticEvents>(semanticEvents);
        }
    }
}
