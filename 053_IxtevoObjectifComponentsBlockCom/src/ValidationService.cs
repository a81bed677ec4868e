/*
 * Checks connectors and generalisation sets in a block model and records the outcome in each
 * entity's IsInvalid flag. ExecuteCommand maps an operation id to one of four public handlers, and
 * every handler here returns null, so results reach callers only through the flags. The connector
 * side has two layers. Collector methods gather the connectors attached to a block's parts or to a
 * port, clear each flag and call ValidateConnector. ValidateConnector picks a rule from which
 * source and target fields are set, and each rule returns an error message, or null or empty when
 * the connector is valid. The generalisation side clears the flags, then flags sub-block
 * relationships that share a sub-block. The delete handlers clear the flags, remove the entity and
 * then revalidate the sets still related to the affected blocks.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using IElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
    /// <summary>
    /// Stateless service: it has no fields, and everything it reads or writes comes through the
    /// session and the entities passed to each call.
    /// </summary>
    public class ValidationService : IModelService
    {
        /// <summary>
        /// Dispatches on an exact, case-sensitive match of operationId. Each handler gets the same
        /// four arguments unchanged and may ignore some of them, as the generalisation handlers
        /// ignore filter.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;
            if (operationId == "ValidateConnectors")
            {
                viewData = ValidateConnectors(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ValidateGeneralisationSet")
            {
                viewData = ValidateGeneralisationSet(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteGeneralisationAndValidate")
            {
                viewData = DeleteGeneralisationAndValidate(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteGeneralisationSetAndValidate")
            {
                viewData = DeleteGeneralisationSetAndValidate(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any other id, including null, throws a plain System.Exception that names the id
                // instead of returning null, so a misspelt operation fails loudly.
                throw new System.Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return viewData;
        }

        /// <summary>
        /// Registered under "ValidateConnectors" but returns null without reading its arguments or
        /// touching any entity.
        /// </summary>
        public ViewData ValidateConnectors(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Revalidates every connector attached to the given block's containers, both incoming and
        /// outgoing. A connector between two parts of the same block is reached once from each end.
        /// If it is valid it is checked twice; if it is invalid, the Contains check stops the
        /// second pass from clearing it again.
        /// </summary>
        private void ValidatePartConnectorRelationships(RiaSession session, Block block)
        {
            // Collects the connectors found invalid. Flags are set to true only after the whole
            // traversal, so the list is the single record of failures until then.
            List<ConnectorRelationship> invalidConnectorRelationships = new List<ConnectorRelationship>();

            foreach (BlockAggregation blockAggregation in block.Containers)
            {
                foreach (ConnectorRelationship incomingConnectorRelationship in blockAggregation.IncomingConnectorRelationships)
                {
                    // Contains compares references in a List, so each lookup scans the whole list.
                    // The cost grows with the number of invalid connectors found so far.
                    if (!invalidConnectorRelationships.Contains(incomingConnectorRelationship))
                    {
                        // Clears the flag before checking, so a connector fixed since the last run
                        // loses its old mark. If it fails, it is re-marked at the end.
                        incomingConnectorRelationship.IsInvalid = false;
                        if (!string.IsNullOrEmpty(ValidateConnector(session, incomingConnectorRelationship)))
                        {
                            invalidConnectorRelationships.Add(incomingConnectorRelationship);
                        }
                    }
                }
                // Same handling for outgoing connectors. A connector may appear in both
                // collections, and the invalid list keeps it from being re-checked.
                foreach (ConnectorRelationship outgoingConnectorRelationship in blockAggregation.OutgoingConnectorRelationships)
                {
                    if (!invalidConnectorRelationships.Contains(outgoingConnectorRelationship))
                    {
                        outgoingConnectorRelationship.IsInvalid = false;
                        if (!string.IsNullOrEmpty(ValidateConnector(session, outgoingConnectorRelationship)))
                        {
                            invalidConnectorRelationships.Add(outgoingConnectorRelationship);
                        }
                    }
                }
            }

            // Marks every collected failure. The list holds no duplicates, so each connector is
            // written once.
            invalidConnectorRelationships.ForEach(cur => cur.IsInvalid = true);
        }

        /// <summary>
        /// Creates an empty list and flags its contents, so calling it changes no connector.
        /// </summary>
        private void ValidateReferenceConnectorRelationships(RiaSession session, Block block)
        {
            List<ConnectorRelationship> invalidConnectorRelationships = new List<ConnectorRelationship>();

            invalidConnectorRelationships.ForEach(cur => cur.IsInvalid = true);
        }

        /// <summary>
        /// Revalidates connectors for each flow port that the specification's Instance.GetFlowPorts
        /// returns for this session. Each port is handled on its own, so a connector shared by two
        /// ports is checked and flagged once per port.
        /// </summary>
        private void ValidateFlowSpecificationConnectorRelationships(RiaSession session, FlowSpecification flowSpecification)
        {
            foreach (FlowPort owningFlowPort in flowSpecification.Instance.GetFlowPorts(session))
            {
                ValidateFlowPortConnectorRelationships(session, owningFlowPort);
            }
        }

        /// <summary>
        /// Covers two kinds of connector: those on each part-level copy of the port (FlowPortParts)
        /// and those on the port itself. All four loops share one invalid list, so a failure found
        /// in an earlier loop is not cleared by a later one.
        /// </summary>
        private void ValidateFlowPortConnectorRelationships(RiaSession session, FlowPort flowPort)
        {
            List<ConnectorRelationship> invalidConnectorRelationships = new List<ConnectorRelationship>();

            // Part-level copies come first, then the port's own connectors. Because one invalid
            // list is shared, the order only affects which loop finds a failure first.
            foreach (FlowPortPart flowPortPart in flowPort.FlowPortParts)
            {
                foreach (ConnectorRelationship incomingConnectorRelationship in flowPortPart.IncomingConnectorRelationships)
                {
                    if (!invalidConnectorRelationships.Contains(incomingConnectorRelationship))
                    {
                        incomingConnectorRelationship.IsInvalid = false;
                        if (!string.IsNullOrEmpty(ValidateConnector(session, incomingConnectorRelationship)))
                        {
                            invalidConnectorRelationships.Add(incomingConnectorRelationship);
                        }
                    }
                }
                foreach (ConnectorRelationship outgoingConnectorRelationship in flowPortPart.OutgoingConnectorRelationships)
                {
                    if (!invalidConnectorRelationships.Contains(outgoingConnectorRelationship))
                    {
                        outgoingConnectorRelationship.IsInvalid = false;
                        if (!string.IsNullOrEmpty(ValidateConnector(session, outgoingConnectorRelationship)))
                        {
                            invalidConnectorRelationships.Add(outgoingConnectorRelationship);
                        }
                    }
                }
            }

            // Connectors attached directly to the port, for example the link from the owning
            // block's port to a part's port.
            foreach (ConnectorRelationship incomingConnectorRelationship in flowPort.IncomingConnectorRelationships)
            {
                if (!invalidConnectorRelationships.Contains(incomingConnectorRelationship))
                {
                    incomingConnectorRelationship.IsInvalid = false;
                    if (!string.IsNullOrEmpty(ValidateConnector(session, incomingConnectorRelationship)))
                    {
                        invalidConnectorRelationships.Add(incomingConnectorRelationship);
                    }
                }
            }
            foreach (ConnectorRelationship outgoingConnectorRelationship in flowPort.OutgoingConnectorRelationships)
            {
                if (!invalidConnectorRelationships.Contains(outgoingConnectorRelationship))
                {
                    outgoingConnectorRelationship.IsInvalid = false;
                    if (!string.IsNullOrEmpty(ValidateConnector(session, outgoingConnectorRelationship)))
                    {
                        invalidConnectorRelationships.Add(outgoingConnectorRelationship);
                    }
                }
            }

            // All four loops feed this single write of true flags.
            invalidConnectorRelationships.ForEach(cur => cur.IsInvalid = true);
        }

        /// <summary>
        /// Mirrors ValidateFlowPortConnectorRelationships for standard ports. It visits each
        /// StandardPortPart's connectors and then the port's own connectors, clearing, checking and
        /// collecting failures the same way.
        /// </summary>
        private void ValidateStandardPortConnectorRelationships(RiaSession session, StandardPort standardPort)
        {
            List<ConnectorRelationship> invalidConnectorRelationships = new List<ConnectorRelationship>();

            // Each StandardPortPart stands for this port as it appears on one part, and its
            // connectors are checked like the port's own.
            foreach (StandardPortPart standardPortPart in standardPort.StandardPortParts)
            {
                foreach (ConnectorRelationship incomingConnectorRelationship in standardPortPart.IncomingConnectorRelationships)
                {
                    if (!invalidConnectorRelationships.Contains(incomingConnectorRelationship))
                    {
                        incomingConnectorRelationship.IsInvalid = false;
                        if (!string.IsNullOrEmpty(ValidateConnector(session, incomingConnectorRelationship)))
                        {
                            invalidConnectorRelationships.Add(incomingConnectorRelationship);
                        }
                    }
                }
                foreach (ConnectorRelationship outgoingConnectorRelationship in standardPortPart.OutgoingConnectorRelationships)
                {
                    if (!invalidConnectorRelationships.Contains(outgoingConnectorRelationship))
                    {
                        outgoingConnectorRelationship.IsInvalid = false;
                        if (!string.IsNullOrEmpty(ValidateConnector(session, outgoingConnectorRelationship)))
                        {
                            invalidConnectorRelationships.Add(outgoingConnectorRelationship);
                        }
                    }
                }
            }

            // Connectors on the port itself. A connector already found invalid through a port part
            // is skipped here.
            foreach (ConnectorRelationship incomingConnectorRelationship in standardPort.IncomingConnectorRelationships)
            {
                if (!invalidConnectorRelationships.Contains(incomingConnectorRelationship))
                {
                    incomingConnectorRelationship.IsInvalid = false;
                    if (!string.IsNullOrEmpty(ValidateConnector(session, incomingConnectorRelationship)))
                    {
                        invalidConnectorRelationships.Add(incomingConnectorRelationship);
                    }
                }
            }
            foreach (ConnectorRelationship outgoingConnectorRelationship in standardPort.OutgoingConnectorRelationships)
            {
                if (!invalidConnectorRelationships.Contains(outgoingConnectorRelationship))
                {
                    outgoingConnectorRelationship.IsInvalid = false;
                    if (!string.IsNullOrEmpty(ValidateConnector(session, outgoingConnectorRelationship)))
                    {
                        invalidConnectorRelationships.Add(outgoingConnectorRelationship);
                    }
                }
            }

            invalidConnectorRelationships.ForEach(cur => cur.IsInvalid = true);
        }

        /// <summary>
        /// Direction of a flow port or flow property after conjugation. Inout means flow both ways,
        /// and the rules below treat it as compatible with either direction.
        /// </summary>
        private enum FlowDirectionKind
        {
            In,
            Out,
            Inout
        }

        /// <summary>
        /// Maps a property's In/Out flags to a direction; conjugation swaps In and Out but leaves
        /// Inout alone. Example: In=true, Out=false on a conjugated port gives Out. A property with
        /// neither flag set falls to the final branches and counts as Out, or as In when
        /// conjugated.
        /// </summary>
        private static FlowDirectionKind GetDirection(FlowProperty flowProperty, bool isConjugated)
        {
            // Both flags set gives Inout whatever the conjugation, because swapping both
            // directions changes nothing.
            if (flowProperty.In && flowProperty.Out)
            {
                return FlowDirectionKind.Inout;
            }

            if (flowProperty.In && !flowProperty.Out)
            {
                if (isConjugated)
                {
                    return FlowDirectionKind.Out;
                }

                return FlowDirectionKind.In;
            }

            // Reached for Out-only properties and for properties with neither flag. Conjugation
            // turns both into In.
            if (isConjugated)
            {
                return FlowDirectionKind.In;
            }

            return FlowDirectionKind.Out;
        }

        /// <summary>
        /// Same mapping for a port's own flags, with no conjugation applied. An atomic port's
        /// direction is read as declared.
        /// </summary>
        private static FlowDirectionKind GetDirection(FlowPort port)
        {
            if (port.In && port.Out)
            {
                return FlowDirectionKind.Inout;
            }

            if (port.In && !port.Out)
            {
                return FlowDirectionKind.In;
            }

            // Covers Out-only ports and ports with neither flag set.
            return FlowDirectionKind.Out;
        }

        /// <summary>
        /// Chooses the rule from the first source field that is set, in this order: StandardPort,
        /// FlowPort, StandardPortPart, FlowPortPart, BlockAggregation, ReferenceProperty. Within
        /// each source, the first target field that is set wins. A failing rule returns its message
        /// at once. A passing rule falls through to the next source check, so a connector with only
        /// one source set ends at string.Empty. A connector with no source set is also valid.
        /// </summary>
        private static string ValidateConnector(RiaSession session, ConnectorRelationship connector)
        {
            // Standard ports connect only to standard ports or standard port parts. Any other
            // target returns the fixed message below.
            if (connector.SourceStandardPort != null)
            {
                if (connector.TargetStandardPort != null)
                {
                    string result = ValidateStandardPortConnector(connector.SourceStandardPort, connector.TargetStandardPort);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetStandardPortPart != null)
                {
                    string result = ValidateStandardPortPartConnector(connector.SourceStandardPort, connector.TargetStandardPortPart);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }

                else
                {
                    // Reached when the source is a standard port and neither standard target field
                    // is set, even if a flow or part target is set.
                    return @"A StandardPort must be connected to a different StandardPort of the same Blockor a StandardPort of a Part.";
                }
            }
            // A flow port may end at a reference, a part, a part's flow port or another flow port.
            // Each target kind has its own rule: reference and part targets use the block-to-port
            // check, and port targets use type plus direction.
            if (connector.SourceFlowPort != null)
            {
                if (connector.TargetReferenceProperty != null)
                {
                    string result = ValidateReferenceToFlowPortConnector(session, connector.TargetReferenceProperty, connector.SourceFlowPort);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetBlockAggregation != null)
                {
                    string result = ValidatePartToFlowPortConnector(session, connector.TargetBlockAggregation, connector.SourceFlowPort);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetFlowPortPart != null)
                {
                    string result = ValidateFlowPortPartConnector(session, connector.SourceFlowPort, connector.TargetFlowPortPart);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetFlowPort != null)
                {
                    string result = ValidateFlowPortConnector(session, connector.SourceFlowPort, connector.TargetFlowPort);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else
                {
                    return @"A FlowPort must be connected to a Part, a different FlowPort of the same Blockor a FlowPort of the owner Block.";
                }
            }
            // Standard port part as source. Against the owning block's port it uses the part-port
            // rule; against another part's port it compares the two underlying StandardPorts.
            if (connector.SourceStandardPortPart != null)
            {
                if (connector.TargetStandardPort != null)
                {
                    // Arguments are swapped so the owner block's port comes first, which is the
                    // order ValidateStandardPortPartConnector expects.
                    string result = ValidateStandardPortPartConnector(connector.TargetStandardPort, connector.SourceStandardPortPart);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetStandardPortPart != null)
                {
                    // Both ends are port parts, so the ports behind them are compared with the
                    // uses/realizes rule for two standard ports.
                    string result = ValidateStandardPortConnector(connector.SourceStandardPortPart.StandardPort, connector.TargetStandardPortPart.StandardPort);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else
                {
                    return @"A StandardPort of a Part must be connected to a different StandardPort of the same Partor a StandardPort of the owner Block.";
                }
            }
            // Flow port part as source. Against the owner's flow port the internal direction rule
            // applies; against another part's port the external rule applies.
            if (connector.SourceFlowPortPart != null)
            {
                if (connector.TargetFlowPort != null)
                {
                    string result = ValidateFlowPortPartConnector(session, connector.TargetFlowPort, connector.SourceFlowPortPart);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }

                else if (connector.TargetReferenceProperty != null)
                {
                    string result = ValidateReferenceToFlowPortPartConnector(session, connector.TargetReferenceProperty, connector.SourceFlowPortPart);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetBlockAggregation != null && connector.SourceFlowPortPart.BlockAggregation.Id != connector.TargetBlockAggregation.Id)
                {
                    // Reached only when the target part is a different part from the one owning
                    // the source port. A connector from a part's port back to its own part skips
                    // this branch. If no TargetFlowPortPart is set either, it ends at the error
                    // message below.
                    string result = ValidatePartToFlowPortPartConnector(session, connector.TargetBlockAggregation, connector.SourceFlowPortPart);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetFlowPortPart != null)
                {
                    string result = ValidateFlowPortPartConnector(session, connector.SourceFlowPortPart, connector.TargetFlowPortPart);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else
                {
                    return @"A FlowPort of a Part must be connected to a Part, a different FlowPort of the same Partor a FlowPort of the owner Block.";
                }
            }
            // Part as source. Reference and part targets use the block-to-block flow property
            // rule, and port targets use the block-to-port rules. A TargetFlowPortPart on the same
            // part is excluded in the same way as the FlowPortPart source case.
            if (connector.SourceBlockAggregation != null)
            {
                if (connector.TargetReferenceProperty != null)
                {
                    string result = ValidatePartToReferenceConnector(session, connector.SourceBlockAggregation, connector.TargetReferenceProperty);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetBlockAggregation != null)
                {
                    // Compares the blocks typing the two parts through ValidateBlockConnector.
                    string result = ValidatePartConnector(session, connector.SourceBlockAggregation, connector.TargetBlockAggregation);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetFlowPortPart != null && connector.SourceBlockAggregation.Id != connector.TargetFlowPortPart.BlockAggregation.Id)
                {
                    string result = ValidatePartToFlowPortPartConnector(session, connector.SourceBlockAggregation, connector.TargetFlowPortPart);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetFlowPort != null)
                {
                    string result = ValidatePartToFlowPortConnector(session, connector.SourceBlockAggregation, connector.TargetFlowPort);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else
                {
                    return @"A Part must be connected to a different Part, a Reference or a FlowPort.";
                }
            }
            // Reference as source. Every rule applied here works on the reference's Type, so a
            // reference behaves like a part of that block type.
            if (connector.SourceReferenceProperty != null)
            {
                if (connector.TargetReferenceProperty != null)
                {
                    string result = ValidateReferenceConnector(session, connector.SourceReferenceProperty, connector.TargetReferenceProperty);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetBlockAggregation != null)
                {
                    string result = ValidatePartToReferenceConnector(session, connector.TargetBlockAggregation, connector.SourceReferenceProperty);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetFlowPortPart != null)
                {
                    string result = ValidateReferenceToFlowPortPartConnector(session, connector.SourceReferenceProperty, connector.TargetFlowPortPart);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else if (connector.TargetFlowPort != null)
                {
                    string result = ValidateReferenceToFlowPortConnector(session, connector.SourceReferenceProperty, connector.TargetFlowPort);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                else
                {
                    return @"A Reference must be connected to a different Reference, a Part or a FlowPort.";
                }
            }
            // Empty, not null, marks a valid connector. Callers test with string.IsNullOrEmpty, so
            // both forms mean valid.
            return string.Empty;
        }

        /// <summary>
        /// Two flow ports of the same level, such as two ports of one block. The type check runs
        /// before the direction check, so a connector that fails both reports only the type
        /// message.
        /// </summary>
        private static string ValidateFlowPortConnector(RiaSession session, FlowPort portA, FlowPort portB)
        {
            string typeErrorMessage = ValidateFlowPortConnectorType(session, portA, portB);
            if (!string.IsNullOrEmpty(typeErrorMessage))
            {
                return typeErrorMessage;
            }

            // Uses the external rule, so the ports must flow in opposite directions.
            string directionErrorMessage = ValidateExternalFlowPortConnectorDirection(session, portA, portB);
            if (!string.IsNullOrEmpty(directionErrorMessage))
            {
                return directionErrorMessage;
            }

            // Null means valid here, which callers accept because they test with IsNullOrEmpty.
            return null;
        }

        /// <summary>
        /// Connects ports on two parts. Both part-level copies are reduced to their FlowPort and
        /// checked with the type rule and the external, opposite-direction rule.
        /// </summary>
        private static string ValidateFlowPortPartConnector(RiaSession session, FlowPortPart portPartA, FlowPortPart portPartB)
        {
            string typeErrorMessage = ValidateFlowPortConnectorType(session, portPartA.FlowPort, portPartB.FlowPort);
            if (!string.IsNullOrEmpty(typeErrorMessage))
            {
                return typeErrorMessage;
            }

            string directionErrorMessage = ValidateExternalFlowPortConnectorDirection(session, portPartA.FlowPort, portPartB.FlowPort);
            if (!string.IsNullOrEmpty(directionErrorMessage))
            {
                return directionErrorMessage;
            }

            return null;
        }

        /// <summary>
        /// Connects an owner block's port to a part's port. This is a delegation link, so it uses
        /// the internal direction rule, which wants matching directions rather than opposite ones.
        /// </summary>
        private static string ValidateFlowPortPartConnector(RiaSession session, FlowPort port, FlowPortPart portPart)
        {
            string typeErrorMessage = ValidateFlowPortConnectorType(session, port, portPart.FlowPort);
            if (!string.IsNullOrEmpty(typeErrorMessage))
            {
                return typeErrorMessage;
            }

            // Called with the owner port first. ValidateInternalFlowPortConnectorDirection reads
            // port as the owning port and portPart.FlowPort as the part's port.
            string directionErrorMessage = ValidateInternalFlowPortConnectorDirection(session, port, portPart);
            if (!string.IsNullOrEmpty(directionErrorMessage))
            {
                return directionErrorMessage;
            }

            return null;
        }

        /// <summary>
        /// Internal direction rule for owner-port-to-part-port links. Two atomic ports need equal
        /// directions or one Inout. Two non-atomic ports need equal conjugation. A mixed pair needs
        /// a flow property on the non-atomic side that fits the atomic port. Example: owner In and
        /// part Out fails; owner In and part Inout passes.
        /// </summary>
        private static string ValidateInternalFlowPortConnectorDirection(RiaSession session, FlowPort port, FlowPortPart portPart)
        {
            FlowPort owningFlowPort = port;
            FlowPort partFlowPort = portPart.FlowPort;

            // An atomic port carries one flow item typed by Type. A non-atomic port's Type
            // resolves to a FlowSpecification with several flow properties.
            if (owningFlowPort.IsAtomic && partFlowPort.IsAtomic)
            {
                FlowDirectionKind owningPortDirection = GetDirection(owningFlowPort);
                FlowDirectionKind partPortDirection = GetDirection(partFlowPort);

                // Example: In against In gives false, so the pair passes; In against Out gives
                // true and fails unless one side is Inout.
                bool isNotSameDirection = partPortDirection != owningPortDirection;
                bool isInout = owningPortDirection == FlowDirectionKind.Inout || partPortDirection == FlowDirectionKind.Inout;

                if (isNotSameDirection && !isInout)
                {
                    return @"The ports must have the same direction or at least one has to be inout.";
                }
            }
            else if (!owningFlowPort.IsAtomic && !partFlowPort.IsAtomic)
            {
                // Delegated non-atomic ports must share conjugation. If exactly one is conjugated,
                // the directions of every property would flip on one side.
                if (owningFlowPort.IsConjugated != partFlowPort.IsConjugated)
                {
                    return @"Either both ports have to be conjugate or neither.";
                }
            }
            else if (owningFlowPort.IsAtomic && !partFlowPort.IsAtomic)
            {
                // The helper returns true when the pair is invalid, so true here produces the
                // message.
                bool result = ValidateAtomicToNonAtomicPortDirection(session, owningFlowPort, partFlowPort, true);
                if (result)
                {
                    return string.Format("Port {0} has no flow property matching the direction of port {1}.", partFlowPort.Name, owningFlowPort.Name);
                }
            }
            else if (!owningFlowPort.IsAtomic && partFlowPort.IsAtomic)
            {
                // Arguments are swapped so the atomic port is always passed first, whichever end
                // of the connector it is on.
                bool result = ValidateAtomicToNonAtomicPortDirection(session, partFlowPort, owningFlowPort, true);
                if (result)
                {
                    return string.Format("Port {0} has no flow property matching the direction of port {1}.", owningFlowPort.Name, partFlowPort.Name);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true when the pair is invalid: the atomic port is not Inout and no property of
        /// the non-atomic port's specification, with the same type as the atomic port, fits its
        /// direction. portsAreInternal selects the fit rule. Example, external: atomic port In of
        /// type T, and the spec has T as In on an unconjugated port. The directions are equal,
        /// nothing fits, and the result is true. On a conjugated port the property reads Out, it
        /// fits, and the result is false.
        /// </summary>
        private static bool ValidateAtomicToNonAtomicPortDirection(RiaSession session, FlowPort atomicPort, FlowPort nonAtomicPort, bool portsAreInternal)
        {
            FlowDirectionKind directionAtomicPort = GetDirection(atomicPort);

            // Loads the non-atomic port's FlowSpecification through the session and keeps only the
            // properties whose type Id equals the atomic port's. An empty selection leaves nothing
            // that can fit.
            IEnumerable<FlowProperty> flowProperties = session.QueryEntity<FlowSpecification>(session.GetEntityId(nonAtomicPort.Type)).FlowProperties.Where(cur => cur.Type.Id == atomicPort.Type.Id);

            // An Inout atomic port makes the result false whatever properties exist, so the first
            // clause below only repeats that case.
            bool isInout = atomicPort.In && atomicPort.Out;
            // The flag is true when a fitting property exists, not when one is missing. For internal
            // connections a property fits if its direction equals the atomic port's direction or it
            // is Inout. For external connections it fits if its direction differs from the atomic
            // port's direction, which includes Inout.
            bool isInvalidSpecification = flowProperties.Count() > 0 && directionAtomicPort == FlowDirectionKind.Inout ||
                                          flowProperties.Any(fpInner =>
                                          {
                                              // Conjugation of the non-atomic port flips each
                                              // property before it is compared with the atomic
                                              // port.
                                              FlowDirectionKind directionNonAtomicPortInner = GetDirection(fpInner, nonAtomicPort.IsConjugated);
                                              // Internal fit: same direction as the atomic port.
                                              if (portsAreInternal && directionAtomicPort == directionNonAtomicPortInner)
                                              {
                                                  return true;
                                              }
                                              if (portsAreInternal)
                                              {
                                                  if (directionNonAtomicPortInner == FlowDirectionKind.Inout)
                                                  {
                                                      return true;
                                                  }
                                              }
                                              else
                                              {
                                                  // External fit: any direction different from the
                                                  // atomic port's, including Inout.
                                                  if (directionNonAtomicPortInner != directionAtomicPort)
                                                  {
                                                      return true;
                                                  }
                                              }
                                              return false;
                                          });
            // Invalid only when the atomic port is not Inout and no property fits.
            bool result = !isInout && !isInvalidSpecification;

            return result;
        }

        /// <summary>
        /// External rule, for ports that meet head to head. Two atomic ports need opposite
        /// directions or one Inout. Two non-atomic ports need exactly one conjugated. A mixed pair
        /// needs a property with a direction different from the atomic port's. Example: Out with
        /// Out fails; Out with In passes.
        /// </summary>
        private static string ValidateExternalFlowPortConnectorDirection(RiaSession session, FlowPort portA, FlowPort portB)
        {
            if (portA.IsAtomic && portB.IsAtomic)
            {
                FlowDirectionKind directionOfPortA = GetDirection(portA);
                FlowDirectionKind directionOfPortB = GetDirection(portB);

                bool flowPortsHaveSameDirection = directionOfPortA == directionOfPortB;
                bool isInout = directionOfPortA == FlowDirectionKind.Inout || directionOfPortB == FlowDirectionKind.Inout;

                // Opposite directions pass, and so does any pair that includes Inout, even Inout
                // with Inout.
                if (flowPortsHaveSameDirection && !isInout)
                {
                    return @"The flow ports must have opposite directions or at least one has to be inout.";
                }
            }
            else if (!portA.IsAtomic && !portB.IsAtomic)
            {
                // True when both ports are conjugated or neither is. Either case is rejected,
                // which leaves only one conjugated end as valid.
                bool isOriginOrTargetPortConjugated = portA.IsConjugated == portB.IsConjugated;
                if (isOriginOrTargetPortConjugated)
                {
                    return @"Exactly one of the flow ports has to be conjugate.";
                }
            }
            else if (portA.IsAtomic && !portB.IsAtomic)
            {
                // false selects the external fit rule in the helper.
                bool result = ValidateAtomicToNonAtomicPortDirection(session, portA, portB, false);
                if (result)
                {
                    return string.Format("Port {0} has no flow property with an opposite direction of port {1}.", portB.Name, portA.Name);
                }
            }
            else if (!portA.IsAtomic && portB.IsAtomic)
            {
                bool result = ValidateAtomicToNonAtomicPortDirection(session, portB, portA, false);
                if (result)
                {
                    return string.Format("Port {0} has no flow property with an opposite direction of port {1}.", portA.Name, portB.Name);
                }
            }

            // Empty string for a valid pair. ValidateFlowPortConnector turns this into null.
            return string.Empty;
        }

        /// <summary>
        /// Reduces the part to the block that types it and checks the block's own flow properties
        /// against the port.
        /// </summary>
        private static string ValidatePartToFlowPortPartConnector(RiaSession session, BlockAggregation part, FlowPortPart flowPortPart)
        {
            return ValidateBlockToFlowPortPartConnector(session, part.Part, flowPortPart);
        }

        /// <summary>
        /// A reference is checked through the block that types it, exactly like a part.
        /// </summary>
        private static string ValidateReferenceToFlowPortPartConnector(RiaSession session, ReferenceProperty reference, FlowPortPart flowPortPart)
        {
            return ValidateBlockToFlowPortPartConnector(session, reference.Type, flowPortPart);
        }

        /// <summary>
        /// Block against a part's flow port. At least one of the block's flow properties must share
        /// a type Id with the port, or with a property of its spec, and have a different direction
        /// or involve Inout. Block properties are read unconjugated, and so are the spec's
        /// properties. An empty FlowProperties list fails.
        /// </summary>
        private static string ValidateBlockToFlowPortPartConnector(RiaSession session, Block block, FlowPortPart flowPortPart)
        {
            FlowDirectionKind portDirection;
            FlowPort flowPort = flowPortPart.FlowPort;
            // validation of atomic flow ptort and flow properties
            if (flowPort.IsAtomic)
            {
                // An atomic port's own direction is compared with each block property's direction.
                portDirection = GetDirection(flowPort);

                // Any stops at the first matching property. Example: port In of type T and a block
                // property T Out match; a block property T In does not.
                if (!block.FlowProperties.Any(fpPart =>
                {
                    FlowDirectionKind directionPart = GetDirection(fpPart, false);

                    bool isInout2 = portDirection == FlowDirectionKind.Inout || directionPart == FlowDirectionKind.Inout;
                    bool typesAreNotEqual2 = portDirection != directionPart;

                    // Both the direction test and the type Id equality must hold for a single
                    // property.
                    return (isInout2 || typesAreNotEqual2) && fpPart.Type.Id == flowPort.Type.Id;
                }))
                {
                    return string.Format("Block {0} does not contain a flow property that matches the type Port {1} and has an opposite direction.", block.Name, flowPortPart.FlowPort.Name);
                }
            }
            else
            {
                // A non-atomic port's type is looked up as a FlowSpecification, and each of its
                // properties is paired with each block property.
                FlowSpecification flowSpecification = session.QueryEntity<FlowSpecification>(session.GetEntityId(flowPort.Type));
                // Matches when any pair has equal type Ids and different directions, or when
                // either side of the pair is Inout.
                if (!block.FlowProperties.Any(fpPartA =>
                {
                    FlowDirectionKind directionFpPart = GetDirection(fpPartA, false);
                    foreach (FlowProperty flowPortFlowProperty in flowSpecification.FlowProperties)
                    {
                        FlowDirectionKind directionFlowPortFp = GetDirection(flowPortFlowProperty, false);
                        bool bIsInout = (directionFpPart == FlowDirectionKind.Inout || directionFlowPortFp == FlowDirectionKind.Inout);
                        bool bTypesAreNotEqual = directionFpPart != directionFlowPortFp;
                        bool bInOutOrTypesAreNotEqual = (bIsInout || bTypesAreNotEqual);
                        bool bTypesAreEqual = (fpPartA.Type.Id == flowPortFlowProperty.Type.Id);
                        if ((bInOutOrTypesAreNotEqual) && bTypesAreEqual)
                        {
                            return true;
                        }
                    }
                    return false;
                }))
                {
                    return string.Format("Port {0} and Part {1} do not contain flow properties with matching types and opposite directions.", flowPortPart.FlowPort.Name, block.Name);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Part against an owner's flow port. Delegation means the rule wants the same direction
        /// rather than the opposite one.
        /// </summary>
        private static string ValidatePartToFlowPortConnector(RiaSession session, BlockAggregation part, FlowPort flowPort)
        {
            return ValidateBlockToFlowPortConnector(session, part.Part, flowPort);
        }

        private static string ValidateReferenceToFlowPortConnector(RiaSession session, ReferenceProperty reference, FlowPort flowPort)
        {
            return ValidateBlockToFlowPortConnector(session, reference.Type, flowPort);
        }

        /// <summary>
        /// Like ValidateBlockToFlowPortPartConnector, except that a property fits when its
        /// direction equals the port's, or when either is Inout. Example: port In of type T fits a
        /// block property T In and fails against T Out alone.
        /// </summary>
        private static string ValidateBlockToFlowPortConnector(RiaSession session, Block block, FlowPort flowPort)
        {
            FlowDirectionKind portDirection;
            // validation of atomic flow ptort and flow properties
            if (flowPort.IsAtomic)
            {
                // Atomic case: the port's declared direction is compared with each block property,
                // read unconjugated.
                portDirection = GetDirection(flowPort);

                if (!block.FlowProperties.Any(fpPart =>
                {
                    FlowDirectionKind directionPart = GetDirection(fpPart, false);

                    bool isInout2 = portDirection == FlowDirectionKind.Inout || directionPart == FlowDirectionKind.Inout;
                    bool typesAreEqual2 = portDirection == directionPart;

                    // Type Id equality is required together with the same or Inout direction.
                    return (isInout2 || typesAreEqual2) && fpPart.Type.Id == flowPort.Type.Id;
                }))
                {
                    return string.Format("Block {0} does not contain a flow property that matches the type of Port {1} and has the same direction.", block.Name, flowPort.Name);
                }
            }
            else
            {
                FlowSpecification flowSpecification = session.QueryEntity<FlowSpecification>(session.GetEntityId(flowPort.Type));
                // Non-atomic case: each block property is paired with each property of the port's
                // FlowSpecification.
                if (!block.FlowProperties.Any(fpPartA =>
                {
                    FlowDirectionKind directionFpPart = GetDirection(fpPartA, false);
                    foreach (FlowProperty flowPortFlowProperty in flowSpecification.FlowProperties)
                    {
                        FlowDirectionKind directionFlowPortFp = GetDirection(flowPortFlowProperty, false);
                        bool bIsInout = (directionFpPart == FlowDirectionKind.Inout || directionFlowPortFp == FlowDirectionKind.Inout);
                        bool bDirectionsAreEqual = (directionFpPart == directionFlowPortFp);
                        // Equal directions or Inout on either side counts as a fit.
                        bool bInOutOrTypesAreEqual = (bIsInout || bDirectionsAreEqual);
                        bool bTypesAreEqual = (fpPartA.Type.Id == flowPortFlowProperty.Type.Id);
                        if ((bInOutOrTypesAreEqual) && bTypesAreEqual)
                        {
                            return true;
                        }
                    }
                    return false;
                }))
                {
                    return string.Format("Port {0} and Block {1} do not contain flow properties with matching types and same directions.", flowPort.Name, block.Name);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Parts connect through the blocks that type them, using the block-to-block flow property
        /// rule.
        /// </summary>
        private static string ValidatePartConnector(RiaSession session, BlockAggregation partA, BlockAggregation partB)
        {
            return ValidateBlockConnector(session, partA.Part, partB.Part);
        }

        private static string ValidatePartToReferenceConnector(RiaSession session, BlockAggregation part, ReferenceProperty referenceProperty)
        {
            return ValidateBlockConnector(session, part.Part, referenceProperty.Type);
        }

        private static string ValidateReferenceConnector(RiaSession session, ReferenceProperty referencePropertyA, ReferenceProperty referencePropertyB)
        {
            return ValidateBlockConnector(session, referencePropertyA.Type, referencePropertyB.Type);
        }

        /// <summary>
        /// Some flow property of blockA must share a type Id with a property of blockB and differ
        /// in direction, or involve Inout. Example: A has T Out and B has T In, so they pass; if
        /// both have only T Out, they fail. A block with no flow properties on either side fails.
        /// </summary>
        private static string ValidateBlockConnector(RiaSession session, Block blockA, Block blockB)
        {
            // Only blockA's properties drive Any, but each one is tested against all of blockB's
            // properties. Swapping the arguments gives the same answer, because the pair test is
            // symmetric.
            if (!blockA.FlowProperties.Any(fpPartA =>
            {
                FlowDirectionKind directionFpPart = GetDirection(fpPartA, false);
                foreach (FlowProperty flowPortFlowProperty in blockB.FlowProperties)
                {
                    FlowDirectionKind directionFlowPortFp = GetDirection(flowPortFlowProperty, false);
                    bool bIsInout = (directionFpPart == FlowDirectionKind.Inout || directionFlowPortFp == FlowDirectionKind.Inout);
                    bool bTypesAreNotEqual = directionFpPart != directionFlowPortFp;
                    bool bInOutOrTypesAreNotEqual = (bIsInout || bTypesAreNotEqual);
                    bool bTypesAreEqual = (fpPartA.Type.Id == flowPortFlowProperty.Type.Id);
                    if ((bInOutOrTypesAreNotEqual) && bTypesAreEqual)
                    {
                        return true;
                    }
                }
                return false;
            }))
            {
                return string.Format("The type of at least one flow property of Block {0} must match the type of any flow property of Block {1} and have the opposite direction.", blockA.Name, blockB.Name);
            }

            // Null signals success here. Callers accept it because they use IsNullOrEmpty.
            return null;
        }

        /// <summary>
        /// Type rule for two flow ports. Ports of the same kind need equal type Ids. A mixed pair
        /// needs the non-atomic port's FlowSpecification to contain a property of the atomic port's
        /// type. An empty specification fails, because All is true on an empty sequence.
        /// </summary>
        private static string ValidateFlowPortConnectorType(RiaSession session, FlowPort portA, FlowPort portB)
        {
            // For two atomic ports the type is the flow item; for two non-atomic ports it is the
            // FlowSpecification. Both are compared by Id.
            if (portA.IsAtomic && portB.IsAtomic)
            {
                if (portA.Type.Id != portB.Type.Id)
                {
                    return string.Format("The type of port {0} does not match the type of port {1}.", portA.Name, portB.Name);
                }
            }
            else if (!portA.IsAtomic && !portB.IsAtomic)
            {
                if (portA.Type.Id != portB.Type.Id)
                {
                    return string.Format("The type of port {0} does not match the type of port {1}.", portA.Name, portB.Name);
                }
            }
            else if (portA.IsAtomic && !portB.IsAtomic)
            {
                // Loads portB's FlowSpecification through the session for each call.
                if (session.QueryEntity<FlowSpecification>(session.GetEntityId(portB.Type)).FlowProperties.All(cur => cur.Type.Id != portA.Type.Id))
                {
                    return string.Format("The flow specification of port {0} does not contain a flow property that matches the type of port {1}.", portB.Name, portA.Name);
                }
            }
            else if (!portA.IsAtomic && portB.IsAtomic)
            {
                if (session.QueryEntity<FlowSpecification>(session.GetEntityId(portA.Type)).FlowProperties.All(cur => cur.Type.Id != portB.Type.Id))
                {
                    return string.Format("The flow specification of port {0} does not contain a flow property that matches the type of port {1}.", portA.Name, portB.Name);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The owner's port and the part's port must use the same interfaces, and each interface
        /// the owner's port realizes must also be realized by the part's port. Uses are compared by
        /// count and then by membership, so duplicates are not matched one to one. Example: uses
        /// {I1, I1} against {I1, I2} has equal counts and every I1 is found, so it passes. Realizes
        /// has no count check, so extra realized interfaces on the part's port pass.
        /// </summary>
        private static string ValidateStandardPortPartConnector(StandardPort port, StandardPortPart portPart)
        {
            // One message covers every failure in this rule.
            const string @short = @"The StandardPorts do not use and realize the same interfaces.";

            // Checking the counts first rejects the case where the part's port uses more
            // interfaces than the owner's.
            if (port.StandardPortUsesRelationships.Count != portPart.StandardPort.StandardPortUsesRelationships.Count)
            {
                return @short;
            }

            foreach (StandardPortUsesRelationship usedInterface in port.StandardPortUsesRelationships)
            {
                if (!portPart.StandardPort.StandardPortUsesRelationships.Any(cur => cur.BlockInterface.Id == usedInterface.BlockInterface.Id))
                {
                    return @short;
                }
            }

            // Realizations are checked in one direction only, from the owner's port to the part's
            // port.
            foreach (StandardPortRealizesRelationship realizedInterface in port.StandardPortRealizesRelationships)
            {
                if (!portPart.StandardPort.StandardPortRealizesRelationships.Any(cur => cur.BlockInterface.Id == realizedInterface.BlockInterface.Id))
                {
                    return @short;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Two peer standard ports must complement each other: every interface one uses, the other
        /// realizes. Example: A uses I1 and realizes I2, B uses I2 and realizes I1, so they pass.
        /// If A uses I1 and B realizes nothing, the first loop fails.
        /// </summary>
        private static string ValidateStandardPortConnector(StandardPort portA, StandardPort portB)
        {
            // Rejects a pair where neither port uses any interface, even if both realize some.
            if (portA.StandardPortUsesRelationships.Count == 0 && portB.StandardPortUsesRelationships.Count == 0)
            {
                return @"The StandardPorts are incompatible. There are no used BlockInterfaces.";
            }

            // Checks A's requirements against B's realizations. The first unmet interface returns
            // a message that names B as the port falling short.
            foreach (StandardPortUsesRelationship usesRelationship in portA.StandardPortUsesRelationships)
            {
                if (!portB.StandardPortRealizesRelationships.Any(cur => cur.BlockInterface.Id.Equals(usesRelationship.BlockInterface.Id)))
                {
                    return string.Format("The StandardPorts are incompatible. The StandardPort {0} is not realizing all BlockInterfaces required by StandardPort {1}.", portB.Name, portA.Name);
                }
            }
            // The same check in the other direction. Because A's failures return first, only one
            // message is ever produced.
            foreach (StandardPortUsesRelationship usesRelationship in portB.StandardPortUsesRelationships)
            {
                if (!portA.StandardPortRealizesRelationships.Any(cur => cur.BlockInterface.Id.Equals(usesRelationship.BlockInterface.Id)))
                {
                    return string.Format("The StandardPorts are incompatible. The StandardPort {0} is not realizing all BlockInterfaces required by StandardPort {1}.", portA.Name, portB.Name);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Accepts either a dialog data or a view data for a GeneralisationSet. Both casts read the
        /// first input element only. If it matches neither type, or the session finds no set for
        /// its EntityId, nothing changes. The result is always null, so the caller sees the outcome
        /// only in the IsInvalid flags.
        /// </summary>
        public ViewData ValidateGeneralisationSet(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // FirstOrDefault gives null on an empty input, and the as cast gives null on a
            // mismatch, so an empty input changes nothing.
            GeneralisationSetDialogData generalisationSetDialogData = inputViewDatas.FirstOrDefault() as GeneralisationSetDialogData;
            if (generalisationSetDialogData != null)
            {
                GeneralisationSet generalisationSet = session.QueryEntity<GeneralisationSet>(generalisationSetDialogData.EntityId);
                if (generalisationSet != null)
                {
                    ValidateGeneralisationRelationships(session, generalisationSet);
                }
            }

            // A separate check on the same first element. If both casts succeeded, the set would
            // be validated twice, which writes the same flags again.
            GeneralisationSetViewData generalisationSetViewData = inputViewDatas.FirstOrDefault() as GeneralisationSetViewData;
            if (generalisationSetViewData != null)
            {
                GeneralisationSet generalisationSet = session.QueryEntity<GeneralisationSet>(generalisationSetViewData.EntityId);
                if (generalisationSet != null)
                {
                    ValidateGeneralisationRelationships(session, generalisationSet);
                }
            }

            return null;
        }

        /// <summary>
        /// Works through the set's relationships: each relationship's SubBlock, and that block's
        /// own SubBlocks relationships. First it clears their flags. Then, if the set is not
        /// overlapping, it groups those relationships by their SubBlock's Id and marks every group
        /// of two or more. Example: set members A and B, where A has a relationship to C and B has
        /// one too. Both land under C's Id and both are marked.
        /// </summary>
        private void ValidateGeneralisationRelationships(RiaSession session, GeneralisationSet generalisationSet)
        {
            foreach (GeneralisationRelationship relevantGeneralisation in generalisationSet.SubBlocks)
            {
                foreach (GeneralisationRelationship relatedGeneralisation in relevantGeneralisation.SubBlock.SubBlocks)
                {
                    // Writes only flags that are currently true, so untouched relationships are
                    // not assigned again.
                    if (relatedGeneralisation.IsInvalid)
                    {
                        relatedGeneralisation.IsInvalid = false;
                    }
                }
            }

            // An overlapping set allows shared sub-blocks, so it is only cleared and nothing is
            // marked.
            if (!generalisationSet.IsOverlapping)
            {
                // SelectMany flattens the relationships of all members, so a block reached from
                // two different members forms a group of two. A block reached twice from one
                // member also groups. The key is a long Id, so comparison is by identity in the
                // store, not by object reference.
                foreach (IGrouping<long, GeneralisationRelationship> invalidGeneralisations in generalisationSet.SubBlocks.SelectMany(subBlockGeneralisation => subBlockGeneralisation.SubBlock.SubBlocks).GroupBy(cur => cur.SubBlock.Id).Where(cur => cur.Count() > 1))
                {
                    foreach (GeneralisationRelationship invalidGeneralisation in invalidGeneralisations)
                    {
                        invalidGeneralisation.IsInvalid = true;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes one generalisation relationship, then revalidates the sets it affected. It
        /// searches all inputs with OfType for the link data, unlike ValidateGeneralisationSet,
        /// which reads only the first. With no such input it returns null and deletes nothing.
        /// </summary>
        public ViewData DeleteGeneralisationAndValidate(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            GeneralisationRelationshipLinkSemanticViewData generalisationRelationshipLinkSemanticData = inputViewDatas.OfType<GeneralisationRelationshipLinkSemanticViewData>().FirstOrDefault();
            if (generalisationRelationshipLinkSemanticData == null)
            {
                return null;
            }

            // The entity is loaded by the view data's EntityId. The code goes on to read its
            // properties directly.
            GeneralisationRelationship generalisation = session.QueryEntity<GeneralisationRelationship>(generalisationRelationshipLinkSemanticData.EntityId);
            // A relationship is block-to-block when SuperBlock and SubBlock are both set, or
            // set-to-block when SuperGeneralisationSet and SubBlock are set. Both flags can be
            // true at once.
            bool isSuperGeneralisation = generalisation.SuperBlock != null && generalisation.SubBlock != null;
            bool isGeneralisationSetGeneralisation = generalisation.SuperGeneralisationSet != null && generalisation.SubBlock != null;

            // A relationship that fits neither shape is simply removed, with no flag reset and no
            // revalidation.
            if (!isSuperGeneralisation && !isGeneralisationSetGeneralisation)
            {
                generalisation.Instance.Remove();
            }
            else
            {
                // The block whose relationship flags are cleared: the super block for a
                // block-to-block link, otherwise the sub block. Each case requires that field to
                // be set, so superBlock is not null in this branch.
                Block superBlock = isSuperGeneralisation ? generalisation.SuperBlock : generalisation.SubBlock;
                // Read before Remove, so the steps after removal use these locals rather than the
                // removed relationship.
                GeneralisationSet superGeneralisationSet = generalisation.SuperGeneralisationSet;

                // Clears the flags of every relationship under superBlock before the removal, so
                // marks caused by the deleted link do not survive it.
                if (superBlock != null)
                {
                    foreach (GeneralisationRelationship generalisationRelationship in superBlock.SubBlocks)
                    {
                        generalisationRelationship.IsInvalid = false;
                    }
                }

                // The removal happens between the reset and the revalidation. Revalidating first
                // would count the deleted relationship when grouping.
                generalisation.Instance.Remove();

                // Revalidates the set the removed relationship belonged to, if it had one.
                if (superGeneralisationSet != null)
                {
                    ValidateGeneralisationRelationships(session, superGeneralisationSet);
                }

                // Also revalidates every set linked through superBlock's SuperBlocks
                // relationships. A set reached through several relationships is validated once for
                // each.
                foreach (GeneralisationSet superGeneralisationSetInner in superBlock.SuperBlocks.Where(curGeneralisation => curGeneralisation.SuperGeneralisationSet != null).Select(curGeneralisation => curGeneralisation.SuperGeneralisationSet))
                {
                    ValidateGeneralisationRelationships(session, superGeneralisationSetInner);
                }
            }

            return null;
        }

        /// <summary>
        /// Deletes the GeneralisationSet passed as the context entity and revalidates the other
        /// sets around its former members. A context entity that is not a GeneralisationSet leaves
        /// everything unchanged.
        /// </summary>
        public ViewData DeleteGeneralisationSetAndValidate(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            GeneralisationSet generalisationSet = contextEntity as GeneralisationSet;
            if (generalisationSet != null)
            {
                // ToList captures the member blocks before the set is removed. The later loop then
                // runs over this fixed list and does not enumerate the removed set.
                List<Block> affectedSubBlocks = generalisationSet.SubBlocks.Select(cur => cur.SubBlock).ToList();

                // Clears the flags on each member block's relationships, so marks that came from
                // the deleted set's grouping are dropped.
                foreach (Block subBlock in affectedSubBlocks)
                {
                    foreach (GeneralisationRelationship generalisationRelationship in subBlock.SubBlocks)
                    {
                        generalisationRelationship.IsInvalid = false;
                    }
                }

                // Removal happens after the reset and before revalidation, the same order
                // DeleteGeneralisationAndValidate uses.
                generalisationSet.Instance.Remove();

                // For each former member, revalidates every set reached through its SuperBlocks
                // relationships that have a SuperGeneralisationSet. A set shared by several
                // members is validated several times.
                foreach (Block subBlock in affectedSubBlocks)
                {
                    foreach (GeneralisationSet superGeneralisationSet in subBlock.SuperBlocks.Where(curGeneralisation => curGeneralisation.SuperGeneralisationSet != null).Select(curGeneralisation => curGeneralisation.SuperGeneralisationSet))
                    {
                        ValidateGeneralisationRelationships(session, superGeneralisationSet);
                    }
                }
            }
            // Null whether or not a set was deleted.
            return null;
        }
    }
}
