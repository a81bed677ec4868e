/*
 * Abstract base for configuration placeholders and properties. It holds the order position, the
 * replacement prompt text and the context organization or project Guids.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import
{
    public abstract class ConfigurationItem
    {
        public ConfigurationItem()
        {
            ContextOrganizationOrProjectsUuids = new List<Guid>();
        }

        public long Position { get; set; }

        public bool RequestReplacement { get; set; }

        public string Question { get; set; }

        public string ToolTip { get; set; }

        /// <summary>
        /// Created empty in the constructor and not reassignable from outside, so callers add to it
        /// rather than replace it.
        /// </summary>
        public IList<Guid> ContextOrganizationOrProjectsUuids { get; private set; }
    }
}
