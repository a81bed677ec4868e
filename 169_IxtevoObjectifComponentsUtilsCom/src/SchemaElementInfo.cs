/*
 * Holds one element's merge rules and decides whether a master element and a variant element are
 * the same by comparing the nodes that its Identifier XPath selects on each. Subclasses supply the
 * rules through the constructor and may override both BelongsTogether overloads.
 * Utils.BelongsTogether falls back to this test when the global ID does not settle the match.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace Ixtevo.Objectif.Components.UtilsComponent.XMLMerger
{
    public abstract class SchemaElementInfo : ISchemaElementInfo
    {
        private readonly string _name;

        /// <summary>
        /// Identifier and fromPim must be non-empty and are fixed afterwards. FromPsm and
        /// NotFromPsm stay null until they are set, and the merge code treats null as no rule.
        /// </summary>
        public SchemaElementInfo(string name, string identifier, string fromPim)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                throw new ArgumentException("identifier");
            }

            if (string.IsNullOrEmpty(fromPim))
            {
                throw new ArgumentException("fromPim");
            }

            this._name = name;

            this.Identifier = identifier;

            this.FromPim = fromPim;
        }

        public string Name => this._name;

        public virtual Utils.BelongsTogetherResult BelongsTogether(XPathNavigator mnav, XPathNavigator nav, XmlNamespaceManager nm)
        {
            // Defaults to requiring equal local names.
            return this.BelongsTogether(mnav, nav, nm, true);
        }

        public virtual Utils.BelongsTogetherResult BelongsTogether(XPathNavigator mnav, XPathNavigator nav, XmlNamespaceManager nm, bool rejectDifferentElementNames)
        {
            if (rejectDifferentElementNames)
            {
                if (mnav.LocalName != nav.LocalName)
                {
                    return Utils.BelongsTogetherResult.False;
                }
            }

            // Identifier is evaluated relative to each element; for example, "@key" selects its
            // key attribute.
            var miter = mnav.Select(this.Identifier, nm);

            var niter = nav.Select(this.Identifier, nm);

            // If neither side has an identifier, the result is Probably, which ProcessNodeChildren
            // accepts and FindCorrespondingNode does not. Unequal counts mean the elements cannot
            // match.
            if (miter.Count == 0 && niter.Count == 0)
            {
                return Utils.BelongsTogetherResult.Probably;
            }
            else if (miter.Count != niter.Count)
            {
                return Utils.BelongsTogetherResult.False;
            }
            else
            {
                // ResultTrue if same value (attribute or value) was found

                var result = false;

                var hit = false;

                // Each selected master node needs a variant node with the same name and the same
                // value, and the reverse loop below checks the variant side. Only the first node
                // with that name is compared. With Identifier "@key", key="A" on both sides gives
                // True, and key="A" against key="B" gives False.
                foreach (XPathNavigator mn in miter)
                {
                    hit = false;

                    foreach (XPathNavigator nn in niter)
                    {
                        if (mn.Name == nn.Name)
                        {
                            if (mn.Value == nn.Value)
                            {
                                result = true;
                            }
                            else
                            {
                                return Utils.BelongsTogetherResult.False;
                            }

                            hit = true;

                            break;
                        }
                    }

                    if (false == hit)
                    {
                        return Utils.BelongsTogetherResult.False;
                    }
                }

                foreach (XPathNavigator nn in niter)
                {
                    hit = false;

                    foreach (XPathNavigator mn in miter)
                    {
                        if (mn.Name == nn.Name)
                        {
                            if (mn.Value == nn.Value)
                            {
                                result = true;
                            }
                            else
                            {
                                return Utils.BelongsTogetherResult.False;
                            }

                            hit = true;

                            break;
                        }
                    }

                    if (false == hit)
                    {
                        return Utils.BelongsTogetherResult.False;
                    }
                }

                if (false == result)
                {
                    return Utils.BelongsTogetherResult.False;
                }
            }

            return Utils.BelongsTogetherResult.True;
        }

        public string Identifier { get; private set; }

        public string FromPim { get; private set; }

        /// <summary>
        /// Can be set after construction and may stay null.
        /// </summary>
        public string FromPsm { get; set; }

        public string NotFromPsm { get; set; }
    }
}
