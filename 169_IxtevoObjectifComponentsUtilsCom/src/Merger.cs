/*
 * Merges a master and a variant XML tree into one indented XML string, following per-element rules
 * from ISchemaInfo. MergeXML starts at the first child of each document node and checks that the
 * two belong together. ProcessNode and ProcessNodeChildren then walk both trees in step, pairing
 * siblings through Utils.BelongsTogether and using CopyNode for nodes found on one side only.
 * Every method writes to one shared XmlWriter, so the output order is the walk order. The
 * direction chooses which side wins unmatched nodes and which From marker, PIM or PSM, copied
 * elements get. Results and faults are read from the properties afterwards.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.XPath;

namespace Ixtevo.Objectif.Components.UtilsComponent.XMLMerger
{
    public class Merger
    {
        public enum XMLMergerDirection
        {
            PimToInternal,
            PsmToInternal
        }

        public enum MergerFault
        {
            None,
            XMLFaultInMaster,
            XMLFaultInVariant,
            XMLFaultInMasterAndVariant,
            MergeFaulted
        }


        private readonly ISchemaInfo _schemaInfo;

        private readonly StringBuilder _outputBuilder;

        /// <summary>
        /// Every write method appends here; _outputBuilder only holds the full text once the writer
        /// is flushed at the end of MergeInternal.
        /// </summary>
        private readonly XmlWriter _output;

        /// <summary>
        /// Set only when MergeInternal runs to its end, so an exception leaves it as it was.
        /// </summary>
        private string _mergedXML = string.Empty;

        private string _faultString = string.Empty;

        /// <summary>
        /// Set by MergeInternal when a side is missing, or by MergeXML on an exception; Success is
        /// true only while it stays None.
        /// </summary>
        private MergerFault _fault = MergerFault.None;

        private readonly XMLMergerDirection _xmlMergerDirection;

        /// <summary>
        /// Master navigator. MergeInternal moves this shared instance to the top of its document,
        /// while the recursive walk below works on clones.
        /// </summary>
        private readonly XPathNavigator _mnav;

        private readonly XPathNavigator _nav;

        private string _pairs = string.Empty;
        
        public Merger(ISchemaInfo schemaInfo, XPathNavigator mnav, XPathNavigator nav, XMLMergerDirection xmlMergerDirection)
        {
            this._schemaInfo = schemaInfo;

            this._mnav = mnav;

            this._nav = nav;

            this._xmlMergerDirection = xmlMergerDirection;

            this._outputBuilder = new StringBuilder();

            // Puts each attribute on its own line, and the writer targets _outputBuilder rather
            // than a stream.
            var settings = new XmlWriterSettings
            {
                Indent = true,
                NewLineOnAttributes = true
            };

            this._output = XmlWriter.Create(this._outputBuilder, settings);
        }

        public void MergeXML()
        {
            this.MergeXML(true);
        }
        
        /// <summary>
        /// Runs the whole merge. Any exception becomes MergeFaulted, with its message in
        /// FaultString, instead of propagating, and then MergedXML is not set. Passing false lets
        /// elements with different local names pair when their identifiers or the global ID match,
        /// although the topmost pair is still checked with names required.
        /// </summary>
        public void MergeXML(bool rejectDifferentElementNames)
        {
            try
            {
                this.MergeInternal(this._mnav, this._nav, rejectDifferentElementNames);
            }
            catch (Exception ex)
            {
                this._fault = MergerFault.MergeFaulted;

                this._faultString = ex.Message;
            }
        }

        private void MergeInternal(XPathNavigator mnav, XPathNavigator nav, bool rejectDifferentElementNames)
        {
            // A null navigator, such as Utils.UString.GetXPathNavigator returns for empty or
            // unparsable text, counts as a missing side. With both sides missing, no nodes are
            // merged.
            if (mnav == null && nav == null)
            {
                this._fault = MergerFault.XMLFaultInMasterAndVariant;
            }
            else if (mnav != null && nav == null)
            {
                mnav.MoveToRoot();

                if (false == mnav.MoveToFirstChild())
                {
                    throw new Exception("Cannot select Topmost Element in Master XML File.");
                }

                this.CopyNode(mnav, null, true, true, rejectDifferentElementNames);

                this._fault = MergerFault.XMLFaultInVariant;
            }
            else if (mnav == null && nav != null)
            {
                nav.MoveToRoot();

                if (false == nav.MoveToFirstChild())
                {
                    throw new Exception("Cannot select Topmost Element in Variant XML File.");
                }

                this.CopyNode(nav, null, false, true, rejectDifferentElementNames);

                this._fault = MergerFault.XMLFaultInMaster;
            }
            else
            {
                mnav.MoveToRoot();

                nav.MoveToRoot();

                if (false == mnav.MoveToFirstChild())
                {
                    throw new Exception("Cannot select Topmost Element in Master XML File.");
                }

                if (false == nav.MoveToFirstChild())
                {
                    throw new Exception("Cannot select Topmost Element in Variant XML File.");
                }

                // The two first children must pair up. Probably is accepted and only False aborts.
                // This check always requires equal local names, whatever
                // rejectDifferentElementNames says.
                if (Utils.BelongsTogetherResult.False == Utils.BelongsTogether(mnav, nav, this._schemaInfo))
                {
                    throw new Exception("Topmost Elements do not belong together");
                }

                this.ProcessNode(mnav, nav, rejectDifferentElementNames);
            }

            // Flushing pushes the writer's buffered output into the StringBuilder before it is
            // read.
            this._output.Flush();

            var result = this._outputBuilder.ToString();

            // SetUTF8 relabels a leading UTF-16 declaration as UTF-8; any other text passes
            // through unchanged.
            result = Utils.UString.SetUTF8(result);

            this._mergedXML = result;
        }

        /// <summary>
        /// Used for a matched pair: both sides walk their children.
        /// </summary>
        private void ProcessNodeChildren(XPathNavigator mnav, XPathNavigator nav, bool rejectDifferentElementNames)
        {
            this.ProcessNodeChildren(mnav, nav, false, false, rejectDifferentElementNames);
        }

        /// <summary>
        /// Walks the children of mnav and nav side by side on clones, so the callers' positions
        /// stay put. With callFromCopy, only the side named by master starts on its children, and
        /// the other clone stays at the node it was given. Every child then goes through the
        /// unmatched branches; in PimToInternal a child can still be paired through
        /// FindCorrespondingNode. Each pass of the loop advances at least one side, so the loop
        /// ends when both run out.
        /// </summary>
        private void ProcessNodeChildren(XPathNavigator mnav, XPathNavigator nav, bool callFromCopy, bool master, bool rejectDifferentElementNames)
        {
            bool mOk;
            bool nOk;

            var mnavclone = mnav.Clone();
            var navclone = nav.Clone();

            if (callFromCopy)
            {
                if (master)
                {
                    mOk = mnavclone.MoveToFirstChild();
                    nOk = false;
                }
                else
                {
                    mOk = false;
                    nOk = navclone.MoveToFirstChild();
                }
            }
            else
            {
                mOk = mnavclone.MoveToFirstChild();
                nOk = navclone.MoveToFirstChild();
            }

            while (mOk || nOk)
            {
                // A pair counts as matched unless BelongsTogether says False, so Probably
                // (comments, text, elements without rules) pairs them by position.
                if (mOk && nOk && Utils.BelongsTogetherResult.False != Utils.BelongsTogether(mnavclone, navclone, this._schemaInfo, rejectDifferentElementNames))
                {
                    // In PimToInternal, the PSM-marked nodes that the element's FromPsm selects,
                    // relative to the variant node, are written just before the merged pair.
                    if (XMLMergerDirection.PimToInternal == this._xmlMergerDirection)
                    {
                        // Copy all untouched precedings from PSM
                        this.CopyPrecedingSiblings(mnavclone, navclone, Utils.GetSchemaElementInfo(this._schemaInfo, mnavclone), rejectDifferentElementNames);

                        this.ProcessNode(mnavclone, navclone, rejectDifferentElementNames);
                    }
                    else if (XMLMergerDirection.PsmToInternal == this._xmlMergerDirection)
                    {
                        this.ProcessNode(mnavclone, navclone, rejectDifferentElementNames);
                    }

                    // After a matched pair, both sides advance together.
                    mOk = mnavclone.MoveToNext();
                    nOk = navclone.MoveToNext();
                }
                else if (XMLMergerDirection.PimToInternal == this._xmlMergerDirection)
                {
                    // Unmatched master comments are dropped, not written.
                    if (mOk && mnavclone.NodeType == XPathNodeType.Comment)
                    {
                        mOk = mnavclone.MoveToNext();
                    }
                    else
                    {
                        var copied = false;
                        if (nOk)
                        {
                            // IsPimElement throws when a variant element lacks the From attribute,
                            // so variant elements must carry it here. Variant non-elements count
                            // as not PIM but as PSM, so they are copied as well.
                            if (false == Utils.IsPimElement(navclone, this._schemaInfo))
                            {
                                if (Utils.IsPsmElement(navclone, this._schemaInfo))
                                {
                                    // A PSM node excluded by NotFromPsm still counts as handled,
                                    // so it is passed over without being written.
                                    if (false == Utils.DoNotTakeFromPsm(this._schemaInfo, navclone))
                                    {
                                        this.CopyNode(navclone, mnavclone.Clone(), false, false, rejectDifferentElementNames);
                                    }

                                    // Setting copied keeps the master node waiting during this
                                    // pass, so variant PSM nodes are written ahead of it.
                                    copied = true;
                                }
                            }

                            // The variant always advances here, whether its node was PSM and
                            // written or PIM and skipped.
                            nOk = navclone.MoveToNext();
                        }

                        if (mOk && !copied)
                        {
                            // Only a True result counts. Without a global ID the search covers the
                            // variant node's siblings; with one, it covers the whole variant
                            // document.
                            var nnav = Utils.FindCorrespondingNode(mnavclone, navclone, this._schemaInfo);
                            if (null != nnav)
                            {
                                // Copy all untouched precedings from PSM
                                this.CopyPrecedingSiblings(mnavclone, nnav, Utils.GetSchemaElementInfo(this._schemaInfo, mnavclone), rejectDifferentElementNames);

                                this.ProcessNode(mnavclone, nnav, rejectDifferentElementNames);
                            }
                            else
                            {
                                // If no counterpart is found, the master node is written as new
                                // and marked PIM, and its children are still walked against the
                                // current variant position.
                                this.CopyNode(mnavclone, navclone.Clone(), true, false, rejectDifferentElementNames);
                            }

                            mOk = mnavclone.MoveToNext();
                        }
                    }
                }
                else if (XMLMergerDirection.PsmToInternal == this._xmlMergerDirection)
                {
                    // Master comments are dropped in this direction too.
                    if (mOk && mnavclone.NodeType == XPathNodeType.Comment)
                    {
                        mOk = mnavclone.MoveToNext();
                    }
                    else
                    {
                        var copy = false;

                        if (nOk)
                        {
                            // Every unmatched variant node is written and marked PSM. Its children
                            // are copied the same way, because the master side does not walk
                            // inside it.
                            this.CopyNode(navclone, mnavclone.Clone(), false, false, rejectDifferentElementNames);

                            copy = true;

                            nOk = navclone.MoveToNext();
                        }
                        else
                        {
                            // Once the variant is used up, remaining master nodes marked PIM are
                            // appended; other master nodes are not written.
                            if (mOk)
                            {
                                if (Utils.IsPimElement(mnavclone, this._schemaInfo))
                                {
                                    this.CopyNode(mnavclone, navclone.Clone(), true, false, rejectDifferentElementNames);
                                }
                                else if (Utils.IsPsmElement(mnavclone, this._schemaInfo))
                                {
                                }

                                mOk = mnavclone.MoveToNext();
                            }
                        }

                        // After a variant copy, one master comment at the current position is
                        // skipped.
                        if (mOk && copy)
                        {
                            if (mnavclone.NodeType == XPathNodeType.Comment)
                            {
                                mOk = mnavclone.MoveToNext();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one matched pair. Comments and text come from the variant side. For an element,
        /// the rules either copy one whole side, or the element is rebuilt with the master's name
        /// and merged attributes while its children are merged recursively.
        /// </summary>
        private void ProcessNode(XPathNavigator mnav, XPathNavigator nav, bool rejectDifferentElementNames)
        {
            if (nav.NodeType == XPathNodeType.Comment)
            {
                this._output.WriteComment(nav.Value);
            }

            if (nav.NodeType == XPathNodeType.Text)
            {
                this._output.WriteString(nav.Value);
            }

            if (nav.NodeType != XPathNodeType.Element)
            {
                return;
            }

            var schemaElementInfo = Utils.GetSchemaElementInfo(this._schemaInfo, mnav);
            // Rules are looked up by the master element's prefixed name; with no rule, the element
            // is rebuilt from both sides below.
            if (null != schemaElementInfo)
            {
                // always use element from master
                if ("self" == schemaElementInfo.FromPim || "." == schemaElementInfo.FromPim)
                {
                    // A FromPim of "self" or "." makes the master element replace the pair
                    // wholesale in PimToInternal, marked PIM throughout.
                    if (XMLMergerDirection.PimToInternal == this._xmlMergerDirection)
                    {
                        this.CopyNode(mnav, null, true, true, rejectDifferentElementNames);

                        return;
                    }
                }
            }

            // always use element from PSM
            if (null != schemaElementInfo)
            {
                if (XMLMergerDirection.PsmToInternal == this._xmlMergerDirection)
                {
                    // In PsmToInternal, a FromPsm of "self" or "." copies the variant subtree
                    // wholesale, but only when the master element is marked PSM.
                    if ("self" == schemaElementInfo.FromPsm || "." == schemaElementInfo.FromPsm)
                    {
                        if (Utils.IsPsmElement(mnav, this._schemaInfo))
                        {
                            this.CopyNode(nav, null, false, true, rejectDifferentElementNames);

                            return;
                        }
                    }
                }
            }

            // The element keeps the master's prefix, name and namespace, even when the variant's
            // local name differs because names were not required to match.
            this._output.WriteStartElement(mnav.Prefix, mnav.LocalName, mnav.NamespaceURI);

            // In PsmToInternal, a PSM-marked master element takes the variant's attributes and is
            // marked PSM again; otherwise AttributeUnion combines both sides.
            if (XMLMergerDirection.PsmToInternal == this._xmlMergerDirection && Utils.IsPsmElement(mnav, this._schemaInfo))
            {
                Utils.CopyAttributes(this._output, nav);

                // From is an attribute XPath such as "@p:src": p resolves to a namespace through
                // the schema's manager, and PSM is written as the attribute's value.
                var prefix = Utils.UXPath.GetPrefix(this._schemaInfo.From);

                var name = Utils.UXPath.GetAttributeName(this._schemaInfo.From);

                var ns = this._schemaInfo.getXmlNamespaceManager().LookupNamespace(prefix);

                this._output.WriteAttributeString(prefix, name, ns, "PSM");
            }
            else
            {
                Utils.AttributeUnion(this._output, schemaElementInfo, mnav, nav, this._schemaInfo, this._xmlMergerDirection);
            }

            this.ProcessNodeChildren(mnav, nav, rejectDifferentElementNames);

            // Writing an empty string keeps an element whose source had separate start and end
            // tags from being written as a self-closing tag; the test uses the master's content.
            if (false == mnav.IsEmptyElement && string.Empty == mnav.InnerXml)
            {
                this._output.WriteString(string.Empty);
            }

            this._output.WriteEndElement();
        }

        /// <summary>
        /// Writes a node from one side only. Comments and text go out verbatim. An element gets its
        /// own attributes, its local namespace declarations and a From marker: PIM for master
        /// copies in PimToInternal, PSM for variant copies in PsmToInternal. With copyChildren the
        /// whole subtree is copied the same way. Otherwise ProcessNodeChildren walks the children
        /// against snav, and every such call in this class passes a non-null snav.
        /// </summary>
        private void CopyNode(XPathNavigator nav, XPathNavigator snav, bool master, bool copyChildren, bool rejectDifferentElementNames)
        {
            if (nav.NodeType == XPathNodeType.Comment)
            {
                this._output.WriteComment(nav.Value);
            }

            if (nav.NodeType == XPathNodeType.Text)
            {
                this._output.WriteString(nav.Value);
            }

            if (nav.NodeType != XPathNodeType.Element)
            {
                return;
            }

            this._output.WriteStartElement(nav.Prefix, nav.LocalName, nav.NamespaceURI);

            Utils.CopyAttributes(this._output, nav);

            if (master)
            {
                if (XMLMergerDirection.PimToInternal == this._xmlMergerDirection)
                {
                    var prefix = Utils.UXPath.GetPrefix(this._schemaInfo.From);

                    var name = Utils.UXPath.GetAttributeName(this._schemaInfo.From);

                    var ns = this._schemaInfo.getXmlNamespaceManager().LookupNamespace(prefix);

                    this._output.WriteAttributeString(prefix, name, ns, "PIM");
                }
            }

            if (false == master)
            {
                if (XMLMergerDirection.PsmToInternal == this._xmlMergerDirection)
                {
                    var prefix = Utils.UXPath.GetPrefix(this._schemaInfo.From);

                    var name = Utils.UXPath.GetAttributeName(this._schemaInfo.From);

                    var ns = this._schemaInfo.getXmlNamespaceManager().LookupNamespace(prefix);

                    this._output.WriteAttributeString(prefix, name, ns, "PSM");
                }
            }

            Utils.NamespaceUnion(this._output, nav, null);

            // Placed before the children, so an element with separate start and end tags in its
            // source keeps them even when it has no children.
            if (false == nav.IsEmptyElement && string.Empty == nav.InnerXml)
            {
                this._output.WriteString(string.Empty);
            }

            if (copyChildren)
            {
                // nav itself is moved into the children and then brought back with MoveToParent,
                // so callers find it on the same node afterwards.
                if (nav.MoveToFirstChild())
                {
                    do
                    {
                        this.CopyNode(nav, null, master, copyChildren, rejectDifferentElementNames);

                    } while (nav.MoveToNext());

                    // Back
                    nav.MoveToParent();
                }
            }
            else
            {
                if (master)
                {
                    this.ProcessNodeChildren(nav, snav, true, true, rejectDifferentElementNames);
                }
                else
                {
                    this.ProcessNodeChildren(snav, nav, true, false, rejectDifferentElementNames);
                }
            }

            this._output.WriteEndElement();
        }
        
        /// <summary>
        /// Evaluates the element's FromPsm XPath relative to the variant node and writes each
        /// PSM-marked result, or non-element result, with its whole subtree. These copies get no
        /// From marker, since this only runs in PimToInternal. A missing rule or an empty FromPsm
        /// writes nothing.
        /// </summary>
        private void CopyPrecedingSiblings(XPathNavigator mnav, XPathNavigator nav, ISchemaElementInfo schemaElementInfo, bool rejectDifferentElementNames)
        {
            if (null == mnav)
            {
                throw new ArgumentNullException("mnav", "XPathNavigator from Master must not be null.");
            }

            if (null == nav)
            {
                throw new ArgumentNullException("nav", "XPathNavigator from Variant must not be null.");
            }

            if (null == schemaElementInfo || string.IsNullOrEmpty(schemaElementInfo.FromPsm))
            {
                return;
            }

            // Copy all untouched precedings from PSM
            var iterator = nav.Select(schemaElementInfo.FromPsm, this._schemaInfo.getXmlNamespaceManager());
            foreach (XPathNavigator psmSibling in iterator)
            {
                if (Utils.IsPsmElement(psmSibling, this._schemaInfo))
                {
                    this.CopyNode(psmSibling, null, false, true, rejectDifferentElementNames);
                }
            }
        }
        #region Properties

        public string MergedXML => this._mergedXML;

        /// <summary>
        /// False after any fault, including when one side was missing but MergedXML was still
        /// produced.
        /// </summary>
        public bool Success => MergerFault.None == this._fault;

        public string FaultString => this._faultString;

        public MergerFault Fault => this._fault;

        public string Pairs => this._pairs;

        #endregion
    }
}
