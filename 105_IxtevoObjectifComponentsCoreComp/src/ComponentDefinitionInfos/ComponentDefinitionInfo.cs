/*
 * Bundles a component definition XML document with the component's version and relative path, for
 * passing around as one value.
 */
using System;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionInfos
{
    class ComponentDefinitionInfo
    {
        #region ctor

        /// <summary>
        /// Stores the three arguments exactly as given, with no null or format checks; the internal
        /// setters still allow each value to be changed after construction.
        /// </summary>
        internal ComponentDefinitionInfo(XDocument componentDefinitionXmlDoc, Version componentVersion, string componentRelativePath)
        {
            ComponentDefinitionXmlDoc = componentDefinitionXmlDoc;

            ComponentVersion = componentVersion;

            ComponentRelativePath = componentRelativePath;
        }

        #endregion

        #region Properties

        internal XDocument ComponentDefinitionXmlDoc { get; set; }

        internal Version ComponentVersion { get; set; }

        internal string ComponentRelativePath { get; set; }

        #endregion
    }
}
