/*
 * Builds one merged drag-and-drop XML document under a DragDropConfiguration root from all
 * configurations the resource loader returns, and hands it out through GetConfiguration. The
 * merged document lives in static fields shared by every instance. It is rebuilt only when the
 * hash of the concatenated configuration keys changes, and each rebuild also sets the
 * configuration manager's change flag. Merging copies the children of every EntityDropTarget and
 * ViewModelDropTarget element into target nodes obtained from
 * XmlConfigurationHelpers.EnsureNodeExists.
 */
using System.Collections.Generic;
using System.Xml;
using Ixtevo.RiaFramework.RiaResources;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
    /// <summary>
    /// The DragDrop configuration provider provides the dragDrop configuration for a RIA application
    /// using the configurations from the resource stream of the RIA application
    /// </summary>
    public class DragDropConfigurationProvider : IXmlConfigurationProvider
    {
        #region static variables

        private static XmlDocument _defaulConfiguration;
        /// <summary>
        /// Hash of the joined key names at the last rebuild. The null check on the document, not
        /// this 0, is what forces the first build.
        /// </summary>
        private static int _lastDragDropConfigurationsHashCode = 0;
        private static readonly object DefaulConfigurationLockObject = new object();

        #endregion static variables

        #region private methods

        private static XmlDocument GetDefaultConfiguration()
        {
            Dictionary<string, XmlDocument> dragDropConfigurations = ResourceService.ResourceLoader.GetDragDropConfigurations();
            // Keys are concatenated without a separator, so keys "A" and "B" give "AB". Only the
            // key names feed the hash, so changed content under unchanged keys reuses the cached
            // document.
            int currentHashCode = string.Join("", dragDropConfigurations.Keys).GetHashCode();

            if (_defaulConfiguration != null && currentHashCode == _lastDragDropConfigurationsHashCode)
            {
                return _defaulConfiguration;
            }

            lock (DefaulConfigurationLockObject)
            {
                // Checked again inside the lock because another thread may have rebuilt the
                // document while this one waited.
                if (_defaulConfiguration != null && currentHashCode == _lastDragDropConfigurationsHashCode)
                {
                    return _defaulConfiguration;
                }

                XmlDocument defaultConfiguration = new XmlDocument();

                XmlElement rootElement = defaultConfiguration.CreateElement("DragDropConfiguration");
                defaultConfiguration.AppendChild(rootElement);


                JoinXmlConfigurations(dragDropConfigurations.Values, defaultConfiguration, rootElement);

                // Interlocked.Exchange makes the new document and hash visible to threads that
                // read them on the unlocked fast path.
                System.Threading.Interlocked.Exchange(ref _defaulConfiguration, defaultConfiguration);
                System.Threading.Interlocked.Exchange(ref _lastDragDropConfigurationsHashCode, currentHashCode);

                // Raised on every rebuild, including the first, and never cleared here.
                XmlConfigurationManager.Instance.CofigurationHasChanged = true;

                return defaultConfiguration;
            }
        }

        private static void JoinXmlConfigurations(IEnumerable<XmlDocument> sourceDocuments, XmlDocument targetDocument, XmlNode rootNode)
        {
            foreach (XmlDocument sourceDocument in sourceDocuments)
            {
                ParseNodes(rootNode, sourceDocument, "EntityDropTarget", targetDocument);
                ParseNodes(rootNode, sourceDocument, "ViewModelDropTarget", targetDocument);
            }
        }

        private static void ParseNodes(XmlNode rootNode, XmlDocument sourceDocument, string groupName, XmlDocument targetDocument)
        {
            XmlNode _rootChild = rootNode;
            // The // prefix in XPath matches elements of that name at any depth in the source
            // document, not only under its root.
            XmlNodeList nodes = sourceDocument.SelectNodes("//" + groupName);

            if (nodes == null)
            {
                return;// if there are no drop target sections in this configuration then nothing to do
            }

            foreach (XmlNode node in nodes)
            {
                XmlNode targetNode;
                // Each matched element is identified by its Name attribute. targetNode receives
                // the node under the root into which its children are copied.
                XmlConfigurationHelpers.EnsureNodeExists(targetDocument, _rootChild, node, groupName, "Name", out targetNode);

                foreach (XmlNode configurationItem in node.ChildNodes)
                {
                    // This is a deep import, so the child element is copied together with its
                    // attributes and descendants.
                    XmlNode targetCommandNode = targetDocument.ImportNode(configurationItem, true);
                    targetNode.AppendChild(targetCommandNode);
                }
            }

        }

        #endregion private methods

        #region IXmlConfigurationProvider

        public XmlDocument GetConfiguration()
        {
            return GetDefaultConfiguration();
        }

        #endregion IXmlConfigurationProvider
    }
}
