/*
 * Validates a new connector relationship and returns an empty string when it is acceptable, or a
 * "_MESSAGE_|" key or a plain-text message describing the first rule it breaks. OnValidate skips
 * deleted and already persistent connectors. It then rejects duplicate links between the same two
 * elements and links from an element to itself, sorts each end into standard port, flow port or
 * block (part or reference), and rejects source/target pairs of the wrong kind. The remaining
 * private helpers hold finer checks on flow port types and directions, on block flow properties
 * and on standard-port interfaces. They use GetDirection to turn In/Out flags and conjugation into
 * a three-way direction and return null or an empty string on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    /// Extension hooked onto ConnectorRelationship entities; its only public members are the
    /// extension-type query and OnValidate.
    /// </summary>
    public class ConnectorRelationshipValidationExtension : EntityWrapperExtensionBase<ConnectorRelationship>
    {
        /// <summary>
        /// Three-way direction derived from a pair of In/Out flags; a flag pair with both set maps
        /// to Inout, which the checks below treat as compatible with any direction.
        /// </summary>
        private enum FlowDirectionKind
        {
            In,
            Out,
            Inout
        }

        /// <summary>
        /// Example: a property with only In set yields In, or Out when isConjugated is true. A
        /// property with both flags yields Inout whatever isConjugated is, because conjugation
        /// cannot flip a two-way flow.
        /// </summary>
        private static FlowDirectionKind GetDirection(FlowProperty flowProperty, bool isConjugated)
        {
            // The direction of the resulting flow property for an atomic port is equal to the direction of its own flow
            // property, but when it is conjugated OR if one is conjugated and the other not, the complement is the result.
            //
            // IN = 0
            // OUT = 1
            // INOUT = 2

            if (flowProperty.In && flowProperty.Out)
            {
                return FlowDirectionKind.Inout;
            }

            if (flowProperty.In && !flowProperty.Out)
            {
                return isConjugated ? FlowDirectionKind.Out : FlowDirectionKind.In;
            }

            // Reached for Out-only properties and also for properties with neither flag set, so a
            // flagless property counts as Out (In when conjugated).
            return isConjugated ? FlowDirectionKind.In : FlowDirectionKind.Out;
        }

        /// <summary>
        /// Same mapping as the property overload but with no conjugation input; a port with neither
        /// flag set also falls through to Out.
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

            return FlowDirectionKind.Out;
        }

        /// <summary>
        /// Marks this extension as a validation step, which is why its result is an error string
        /// rather than a modified entity.
        /// </summary>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        /// <summary>
        /// Returns string.Empty when the connector passes; otherwise returns the first failing
        /// rule's message key, so the order of the checks decides which error the caller sees.
        /// </summary>
        public override string OnValidate(RiaSession session, ConnectorRelationship connectorRelationship)
        {
            // Connectors already marked deleted are not validated, so removing an invalid
            // connector is never blocked.
            if (connectorRelationship.IsEntityDeleted) {
                return string.Empty;
            }

            // Only connectors not yet persisted are checked; stored connectors are accepted as
            // they are, even if their ends have changed since.
            if (connectorRelationship.IsEntityPersistent) {
                return string.Empty;
            }

            // Runs before the self-link check, so a self-link that is also a duplicate reports
            // LinkAlreadyExists.
            if (CheckLinkAlreadyExists(connectorRelationship)) {
                return "_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_LinkAlreadyExists";
            }

            // A connector whose client and server element ids are equal would link an element to
            // itself.
            if (connectorRelationship.Instance.ClientElement.Id == connectorRelationship.Instance.ServerElement.Id) {
                return "_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_RecursiveConnectorNotAllowed";
            }

            // Each end is classified by which navigation property is set. A part
            // (BlockAggregation) or a reference property both count as a block. An end with none
            // of these set matches no kind, and then none of the rules below fires.
            bool isSourceStandardPort = (connectorRelationship.SourceStandardPort != null ||
                                         connectorRelationship.SourceStandardPortPart != null);
            bool isSourceFlowPort = (connectorRelationship.SourceFlowPort != null ||
                                     connectorRelationship.SourceFlowPortPart != null);
            bool isSourceBlock = (connectorRelationship.SourceBlockAggregation != null ||
                                  connectorRelationship.SourceReferenceProperty != null);

            bool isTargetStandardPort = (connectorRelationship.TargetStandardPort != null ||
                                         connectorRelationship.TargetStandardPortPart != null);
            bool isTargetFlowPort = (connectorRelationship.TargetFlowPort != null ||
                                     connectorRelationship.TargetFlowPortPart != null);
            bool isTargetBlock = (connectorRelationship.TargetBlockAggregation != null ||
                                  connectorRelationship.TargetReferenceProperty != null);

            // Disallow a standard port to be connected with anything other than a standard port or a component
            if (isSourceStandardPort && (!isTargetStandardPort && !isTargetBlock)) {
                return "_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_StandardPortMustBeConnectedDifferently";
            }

            // Disallow a flow port to be connected with anything other than a flow port or a component
            if (isSourceFlowPort && (!isTargetBlock && !isTargetFlowPort)) {
                return "_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_FlowPortMustBeConnectedDifferently";
            }

            // Disallow a component to be connected with anything other than a port or another component
            if (isSourceBlock && (!isTargetBlock && !isTargetFlowPort && !isTargetStandardPort)) {
                return "_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_BlockMustBeConnectedDifferently";
            }

            // Reached when every applicable kind rule passed or when the source end matched no
            // kind.
            return string.Empty;
        }

        /// <summary>
        /// Checks two flow ports as an external connection: type compatibility first, then external
        /// direction rules. It returns the first non-empty message, or null when both pass.
        /// IsNullOrEmpty is needed because the direction check reports success as string.Empty.
        /// </summary>
        private static string ValidateFlowPortConnector(RiaSession session, FlowPort portA, FlowPort portB)
        {
            string message = ValidateFlowPortConnectorType(session, portA, portB);
            if (!string.IsNullOrEmpty(message)) {
                return message;
            }

            message = ValidateExternalFlowPortConnectorDirection(session, portA, portB);
            if (!string.IsNullOrEmpty(message)) {
                return message;
            }

            return null;
        }

        /// <summary>
        /// Same as the port-to-port check but applied to the flow ports typed by two flow port
        /// parts, still with the external direction rules.
        /// </summary>
        private static string ValidateFlowPortPartConnector(RiaSession session, FlowPortPart portPartA, FlowPortPart portPartB)
        {
            string message = ValidateFlowPortConnectorType(session, portPartA.FlowPort, portPartB.FlowPort);
            if (!string.IsNullOrEmpty(message)) {
                return message;
            }

            message = ValidateExternalFlowPortConnectorDirection(session, portPartA.FlowPort, portPartB.FlowPort);
            if (!string.IsNullOrEmpty(message)) {
                return message;
            }

            return null;
        }

        /// <summary>
        /// A port on one side and a part's port on the other form an internal connection, so after
        /// the type check the internal direction rules are used instead of the external ones.
        /// </summary>
        private static string ValidateFlowPortPartConnector(RiaSession session, FlowPort port, FlowPortPart portPart)
        {
            string message = ValidateFlowPortConnectorType(session, port, portPart.FlowPort);
            if (!string.IsNullOrEmpty(message)) {
                return message;
            }

            message = ValidateInternalFlowPortConnectorDirection(session, port, portPart);
            if (!string.IsNullOrEmpty(message)) {
                return message;
            }

            return null;
        }

        /// <summary>
        /// Internal rules: two atomic ports need the same direction or one Inout (In/In passes,
        /// In/Out fails). Two non-atomic ports need equal conjugation. A mixed pair is passed to
        /// ValidateAtomicToNonAtomicPortDirection with the atomic port first and portsAreInternal
        /// set to true. Returns null when no rule fails.
        /// </summary>
        private static string ValidateInternalFlowPortConnectorDirection(RiaSession session, FlowPort port, FlowPortPart portPart)
        {
            FlowPort portA = port;
            FlowPort portB = portPart.FlowPort;

            if (portA.IsAtomic && portB.IsAtomic) {
                FlowDirectionKind flowDirectionKindA = GetDirection(portA);
                FlowDirectionKind flowDirectionKindB = GetDirection(portB);

                bool comp = flowDirectionKindB == flowDirectionKindA;
                bool comp2 = flowDirectionKindA == FlowDirectionKind.Inout || flowDirectionKindB == FlowDirectionKind.Inout;

                if (!comp && !comp2) {
                    return "_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_InternalFlowPortConnectorDirection";
                }
            }
            else if (!portA.IsAtomic && !portB.IsAtomic) {
                if (portA.IsConjugated != portB.IsConjugated) {
                    return "_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_InternalFlowPortBothPortConjugated";
                }
            }
            else if (portA.IsAtomic && !portB.IsAtomic) {
                bool message = ValidateAtomicToNonAtomicPortDirection(session, portA, portB, true);
                if (message) {
                    return string.Format("_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_InternalFlowPortDirection", portB.Name, portA.Name);
                }
            }
            else // (!portA.IsAtomic && portB.IsAtomic)
            {
                bool message = ValidateAtomicToNonAtomicPortDirection(session, portB, portA, true);
                if (message) {
                    return string.Format("_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_InternalFlowPortDirection", portA.Name, portB.Name);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true when the pairing is invalid, false when it is acceptable. It loads the
        /// FlowSpecification behind the non-atomic port's type and keeps only the properties whose
        /// type id equals the atomic port's type id. An atomic port with both In and Out set is
        /// accepted whatever the internal flag is. If no property has a matching type, the result
        /// is true unless the atomic port is Inout.
        /// </summary>
        private static bool ValidateAtomicToNonAtomicPortDirection(RiaSession session, 
            FlowPort atomicPort, 
            FlowPort nonAtomicPort,
            bool portsAreInternal)
        {
            FlowDirectionKind directionAtomicPort = GetDirection(atomicPort);

            IEnumerable<FlowProperty> flowProperties = session.QueryEntity<FlowSpecification>(session.GetEntityId(nonAtomicPort.Type)).FlowProperties.Where(cur => cur.Type.Id == atomicPort.Type.Id);

            var isExternalAtomicInout = atomicPort.In && atomicPort.Out;

            // Each matching property's direction is computed with the non-atomic port's
            // conjugation. Example, external: atomic port In and an unconjugated Out property give
            // Out, which differs, so the pairing is accepted. The same port conjugated turns the
            // property into In, which equals the atomic direction and is rejected unless another
            // property matches.
            var foundOppositeFlowPort = ((flowProperties.Count() > 0 && directionAtomicPort == FlowDirectionKind.Inout) || flowProperties.Any(fpInner =>
            {
                FlowDirectionKind nonAtomicFlowDirectionKind = GetDirection(fpInner, nonAtomicPort.IsConjugated);

                // Internal connections pass through a matching property of the same direction as
                // the atomic port.
                if (portsAreInternal && directionAtomicPort == nonAtomicFlowDirectionKind)
                {
                    return true;
                }

                // Internal connectors also accept an inout property on the specification side.
                // External connectors accept any property whose direction differs from the atomic
                // port's, which includes an inout property.
                if(portsAreInternal)
                {
                    if(nonAtomicFlowDirectionKind == FlowDirectionKind.Inout)
                    {
                        return true;
                    }
                }
                else
                {
                    if (nonAtomicFlowDirectionKind != directionAtomicPort)
                    {
                        return true;
                    }
                }

                return false;
            }));

            // Invalid only when the atomic port is not two-way and no property of matching type
            // has a compatible direction.
            return !isExternalAtomicInout && !foundOppositeFlowPort;
        }

        /// <summary>
        /// External rules are the reverse of the internal ones. Two atomic ports need different
        /// directions or one Inout (In/Out passes, In/In fails). Two non-atomic ports need exactly
        /// one of them conjugated. A mixed pair is delegated with portsAreInternal false. Returns
        /// string.Empty rather than null on success.
        /// </summary>
        private static string ValidateExternalFlowPortConnectorDirection(RiaSession session, FlowPort portA, FlowPort portB)
        {
            if (portA.IsAtomic && portB.IsAtomic) {
                FlowDirectionKind flowDirectionKindA = GetDirection(portA);
                FlowDirectionKind flowDirectionKindB = GetDirection(portB);

                bool comp = flowDirectionKindB != flowDirectionKindA;
                bool comp2 = flowDirectionKindA == FlowDirectionKind.Inout || flowDirectionKindB == FlowDirectionKind.Inout;

                if (!comp && !comp2) {
                    return "_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_ExternalFlowPortConnectorDirection";
                }
            }
            else if (!portA.IsAtomic && !portB.IsAtomic) {
                if (portA.IsConjugated == portB.IsConjugated) {
                    return "_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_ExternalFlowPortExactlyOne";
                }
            }
            else if (portA.IsAtomic && !portB.IsAtomic) {
                bool message = ValidateAtomicToNonAtomicPortDirection(session, portA, portB, false);
                if (message) {
                    return string.Format("_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_ExternalFlowPortFlowPropertyMissing", portB.Name, portA.Name);
                }
            }
            else // (!portA.IsAtomic && portB.IsAtomic)
            {
                bool message = ValidateAtomicToNonAtomicPortDirection(session, portB, portA, false);
                if (message) {
                    return string.Format("_MESSAGE_|ConnectorRelationshipValidationExtension_Exceptions_ExternalFlowPortFlowPropertyMissing", portA.Name, portB.Name);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Unwraps the part to its Block and applies the block-to-flow-port-part rules.
        /// </summary>
        private static string ValidatePartToFlowPortPartConnector(RiaSession session, BlockAggregation part, FlowPortPart flowPortPart)
        {
            return ValidateBlockToFlowPortPartConnector(session, part.Part, flowPortPart);
        }

        /// <summary>
        /// Unwraps the reference property to its Block type and applies the same rules as for a
        /// part.
        /// </summary>
        private static string ValidateReferenceToFlowPortPartConnector(RiaSession session, ReferenceProperty reference, FlowPortPart flowPortPart)
        {
            return ValidateBlockToFlowPortPartConnector(session, reference.Type, flowPortPart);
        }

        /// <summary>
        /// Block properties are read without conjugation. For an atomic port, the block needs a
        /// property with the port's type id and an opposite or Inout direction. For a non-atomic
        /// port, some block property and some property of the port's specification must share a
        /// type id and have opposite or Inout directions. A block with no flow properties always
        /// fails.
        /// </summary>
        private static string ValidateBlockToFlowPortPartConnector(RiaSession session, Block block, FlowPortPart flowPortPart)
        {
            FlowPort flowPort = flowPortPart.FlowPort;
            if (flowPort.IsAtomic) {
                FlowDirectionKind portDirection = GetDirection(flowPort);

                if (!block.FlowProperties.Any(fpPart =>
                {
                    FlowDirectionKind partDirection = GetDirection(fpPart, false);

                    bool inout = portDirection == FlowDirectionKind.Inout || partDirection == FlowDirectionKind.Inout;
                    bool compare = portDirection != partDirection;

                    bool directionCompatible = inout || compare;
                    bool typeCompatible = fpPart.Type.Id == flowPort.Type.Id;

                    return directionCompatible && typeCompatible;
                })) {
                    return
                        $"Block {block.Name} does not contain a flow property that matches the type Port {flowPortPart.FlowPort.Name} and has an opposite direction.";
                }
            }
            else {
                // The non-atomic port's type is looked up as a FlowSpecification through the
                // session, so its flow properties can be compared pairwise with the block's.
                FlowSpecification flowSpecification = session.QueryEntity<FlowSpecification>(session.GetEntityId(flowPort.Type));

                if (!block.FlowProperties.Any(fpPartA =>
                {
                    FlowDirectionKind partADirection = GetDirection(fpPartA, false);

                    foreach (FlowProperty fpPartB in flowSpecification.FlowProperties) {
                        FlowDirectionKind portBDirection = GetDirection(fpPartB, false);

                        bool inout = partADirection == FlowDirectionKind.Inout ||
                                     portBDirection == FlowDirectionKind.Inout;
                        bool compare = partADirection != portBDirection;

                        bool directionCompatible = inout || compare;
                        bool typeCompatible = fpPartA.Type.Id == fpPartB.Type.Id;

                        if (directionCompatible && typeCompatible)
                            return true;
                    }

                    return false;
                })) {
                    return
                        $"Port {flowPortPart.FlowPort.Name} and Part {block.Name} do not contain flow properties with matching types and opposite directions.";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Unwraps the part to its Block and applies the block-to-flow-port rules.
        /// </summary>
        private static string ValidatePartToFlowPortConnector(RiaSession session, BlockAggregation part, FlowPort flowPort)
        {
            return ValidateBlockToFlowPortConnector(session, part.Part, flowPort);
        }

        /// <summary>
        /// Unwraps the reference property to its Block type and applies the block-to-flow-port
        /// rules.
        /// </summary>
        private static string ValidateReferenceToFlowPortConnector(RiaSession session, ReferenceProperty reference, FlowPort flowPort)
        {
            return ValidateBlockToFlowPortConnector(session, reference.Type, flowPort);
        }

        /// <summary>
        /// Mirrors the flow-port-part check but requires the same direction (or Inout) instead of
        /// an opposite one. Example: an atomic In port against a block property In of the same type
        /// passes here, while the flow-port-part variant rejects it.
        /// </summary>
        private static string ValidateBlockToFlowPortConnector(RiaSession session, Block block, FlowPort flowPort)
        {
            if (flowPort.IsAtomic) {
                FlowDirectionKind portDirection = GetDirection(flowPort);

                if (!block.FlowProperties.Any(fpPart =>
                {
                    FlowDirectionKind partDirection = GetDirection(fpPart, false);

                    bool inout = portDirection == FlowDirectionKind.Inout || partDirection == FlowDirectionKind.Inout;
                    bool compare = portDirection == partDirection;

                    bool directionCompatible = inout || compare;
                    bool typeCompatible = fpPart.Type.Id == flowPort.Type.Id;

                    return directionCompatible && typeCompatible;
                })) {
                    return
                        $"Block {block.Name} does not contain a flow property that matches the type of FlowPort {flowPort.Name} and has not the same direction.";
                }
            }
            else {
                // The pairwise search stops at the first block property that has any compatible
                // specification property, so the cost is at most the product of the two property
                // counts.
                FlowSpecification flowSpecification = session.QueryEntity<FlowSpecification>(session.GetEntityId(flowPort.Type));

                if (!block.FlowProperties.Any(fpPartA =>
                {
                    FlowDirectionKind partADirection = GetDirection(fpPartA, false);

                    foreach (FlowProperty fpPartB in flowSpecification.FlowProperties) {
                        FlowDirectionKind portBDirection = GetDirection(fpPartB, false);

                        bool inout = partADirection == FlowDirectionKind.Inout ||
                                     portBDirection == FlowDirectionKind.Inout;
                        bool compare = partADirection == portBDirection;

                        bool directionCompatible = inout || compare;
                        bool typeCompatible = fpPartA.Type.Id == fpPartB.Type.Id;

                        if (directionCompatible && typeCompatible)
                            return true;
                    }

                    return false;
                })) {
                    return
                        $"Port {flowPort.Name} and Block {block.Name} do not contain flow properties with matching types and have not same directions.";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Both parts are unwrapped to their Block types before the block-to-block rule is applied.
        /// </summary>
        private static string ValidatePartConnector(RiaSession session, BlockAggregation partA, BlockAggregation partB)
        {
            return ValidateBlockConnector(session, partA.Part, partB.Part);
        }

        /// <summary>
        /// Mixed part/reference ends compare the part's Block with the reference's Block type.
        /// </summary>
        private static string ValidatePartToReferenceConnector(RiaSession session, BlockAggregation part, ReferenceProperty referenceProperty)
        {
            return ValidateBlockConnector(session, part.Part, referenceProperty.Type);
        }

        /// <summary>
        /// Two reference ends compare their Block types.
        /// </summary>
        private static string ValidateReferenceConnector(RiaSession session, ReferenceProperty referencePropertyA, ReferenceProperty referencePropertyB)
        {
            return ValidateBlockConnector(session, referencePropertyA.Type, referencePropertyB.Type);
        }

        /// <summary>
        /// Passes when at least one property of blockA has a property of blockB with the same type
        /// id and opposite or Inout direction; neither side is conjugated. Returns null on success,
        /// and if blockA has no flow properties the Any call is false, so it fails.
        /// </summary>
        private static string ValidateBlockConnector(RiaSession session, Block blockA, Block blockB)
        {
            if (!blockA.FlowProperties.Any(fpPartA =>
            {
                FlowDirectionKind partADirection = GetDirection(fpPartA, false);

                foreach (FlowProperty fpPartB in blockB.FlowProperties) {
                    FlowDirectionKind partBDirection = GetDirection(fpPartB, false);

                    bool inout = partADirection == FlowDirectionKind.Inout || partBDirection == FlowDirectionKind.Inout;
                    bool compare = partADirection != partBDirection;

                    bool directionCompatible = inout || compare;
                    bool typeCompatible = fpPartA.Type.Id == fpPartB.Type.Id;

                    if (directionCompatible && typeCompatible) {
                        return true;
                    }
                }

                return false;
            })) {
                return $"The type of at least one flow property of Block {blockA.Name} must match the type of any flow property of Block {blockB.Name} and have the opposite direction.";
            }

            return null;
        }

        /// <summary>
        /// Compares type ids directly when both ports are atomic or both are non-atomic. For a
        /// mixed pair, the non-atomic port's FlowSpecification must contain a property of the
        /// atomic port's type. All returns true on an empty property list, so an empty
        /// specification fails. Returns string.Empty on success.
        /// </summary>
        private static string ValidateFlowPortConnectorType(RiaSession session, FlowPort portA, FlowPort portB)
        {
            if (portA.IsAtomic && portB.IsAtomic) {
                if (portA.Type.Id != portB.Type.Id) {
                    return $"The type of port {portA.Name} does not match the type of port {portB.Name}.";
                }
            }
            else if (!portA.IsAtomic && !portB.IsAtomic) {
                if (portA.Type.Id != portB.Type.Id) {
                    return $"The type of port {portA.Name} does not match the type of port {portB.Name}.";
                }
            }
            else if (portA.IsAtomic && !portB.IsAtomic) {
                if (session.QueryEntity<FlowSpecification>(session.GetEntityId(portB.Type)).FlowProperties.All(cur => cur.Type.Id != portA.Type.Id)) {
                    return $"The flow specification of port {portB.Name} does not contain a flow property that matches the type of port {portA.Name}.";
                }
            }
            else if (!portA.IsAtomic && portB.IsAtomic) {
                if (session.QueryEntity<FlowSpecification>(session.GetEntityId(portA.Type)).FlowProperties.All(cur => cur.Type.Id != portB.Type.Id)) {
                    return
                        $"The flow specification of port {portA.Name} does not contain a flow property that matches the type of port {portB.Name}.";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Requires equal counts of used interfaces, every interface used by the port to also be
        /// used by the part's port, and every interface realized by the port to also be realized
        /// there. Realized interfaces are checked in one direction only, so extra realizations on
        /// the part's port pass.
        /// </summary>
        private static string ValidateStandardPortPartConnector(StandardPort port, StandardPortPart portPart)
        {
            const string error = "The StandardPorts do not use and realize the same interfaces.";

            if (port.StandardPortUsesRelationships.Count != portPart.StandardPort.StandardPortUsesRelationships.Count) {
                return error;
            }

            foreach (StandardPortUsesRelationship usedInterface in port.StandardPortUsesRelationships) {
                if (!portPart.StandardPort.StandardPortUsesRelationships.Any(cur => cur.BlockInterface.Id == usedInterface.BlockInterface.Id)) {
                    return error;
                }
            }

            foreach (StandardPortRealizesRelationship realizedInterface in port.StandardPortRealizesRelationships) {
                if (!portPart.StandardPort.StandardPortRealizesRelationships.Any(cur => cur.BlockInterface.Id == realizedInterface.BlockInterface.Id)) {
                    return error;
                }
            }

            return string.Empty;
        }

        private static string ValidateStandardPortConnector(StandardPort portA, StandardPort portB)
        {
            if (portA.StandardPortUsesRelationships.Count == 0 &&
                portB.StandardPortUsesRelationships.Count == 0) {
                return "The StandardPorts are incompatible. There are no used BlockInterfaces.";
            }

            foreach (StandardPortUsesRelationship usesRelationship in portA.StandardPortUsesRelationships) {
                if (!portB.StandardPortRealizesRelationships.Any(cur => cur.BlockInterface.Id.Equals(usesRelationship.BlockInterface.Id))) {
                    return $"The StandardPorts are incompatible. The StandardPort {portB.Name} is not realizing all BlockInterfaces required by StandardPort {portA.Name}.";
                }
            }

            foreach (StandardPortUsesRelationship usesRelationship in portB.StandardPortUsesRelationships) {
                if (!portA.StandardPortRealizesRelationships.Any(cur => cur.BlockInterface.Id.Equals(usesRelationship.BlockInterface.Id))) {
                    return $"The StandardPorts are incompatible. The StandardPort {portA.Name} is not realizing all BlockInterfaces required by StandardPort {portB.Name}.";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Counts connectors joining the two element ids in either orientation; &amp;&amp; binds
        /// tighter than ||, so each line of the lambda is one complete orientation test.
        /// </summary>
        private static int GetConnectorCount(IEnumerable<ConnectorRelationship> connectors, long clientElementId,
            long serverelementId)
        {
            return connectors.Count(cur =>
                cur.Instance.ClientElement.Id == clientElementId && cur.Instance.ServerElement.Id == serverelementId ||
                cur.Instance.ClientElement.Id == serverelementId && cur.Instance.ServerElement.Id == clientElementId);
        }

        /// <summary>
        /// Counts over the incoming and outgoing lists together; a connector listed in both would
        /// be counted twice.
        /// </summary>
        private static int GetConnectorCount(IEnumerable<ConnectorRelationship> incomingConnectors, IEnumerable<ConnectorRelationship> outgoingConnectors,
            long clientElementId, long serverelementId)
        {
            return GetConnectorCount(incomingConnectors.Concat(outgoingConnectors), clientElementId, serverelementId);
        }

        /// <summary>
        /// Picks the source end by the first non-null of BlockAggregation, StandardPort,
        /// StandardPortPart, FlowPort and FlowPortPart. A source given only as a reference property
        /// leaves resultCount at zero, so it is never reported as a duplicate. For a self-link only
        /// the incoming list is counted; otherwise incoming and outgoing are both counted.
        /// </summary>
        private static bool CheckLinkAlreadyExists(ConnectorRelationship connector)
        {
            bool recursive = connector.Instance.ServerElement.Id == connector.Instance.ClientElement.Id;
            bool sourceBlockAggregation = connector.SourceBlockAggregation != null;
            bool sourceStandardPort = connector.SourceStandardPort != null;
            bool sourceStandardPortPart = connector.SourceStandardPortPart != null;
            bool sourceFlowPort = connector.SourceFlowPort != null;
            bool sourceFlowPortPart = connector.SourceFlowPortPart != null;
            int resultCount = 0;
            if (sourceBlockAggregation) {
                resultCount = recursive ?
                    GetConnectorCount(connector.SourceBlockAggregation.IncomingConnectorRelationships, connector.Instance.ClientElement.Id, connector.Instance.ServerElement.Id) :
                    GetConnectorCount(connector.SourceBlockAggregation.IncomingConnectorRelationships, connector.SourceBlockAggregation.OutgoingConnectorRelationships, connector.Instance.ClientElement.Id, connector.Instance.ServerElement.Id);
            }
            else if (sourceStandardPort) {
                resultCount = recursive ?
                    GetConnectorCount(connector.SourceStandardPort.IncomingConnectorRelationships, connector.Instance.ClientElement.Id, connector.Instance.ServerElement.Id) :
                    GetConnectorCount(connector.SourceStandardPort.IncomingConnectorRelationships, connector.SourceStandardPort.OutgoingConnectorRelationships, connector.Instance.ClientElement.Id, connector.Instance.ServerElement.Id);
            }
            else if (sourceStandardPortPart) {
                resultCount = recursive ?
                    GetConnectorCount(connector.SourceStandardPortPart.IncomingConnectorRelationships, connector.Instance.ClientElement.Id, connector.Instance.ServerElement.Id) :
                    GetConnectorCount(connector.SourceStandardPortPart.IncomingConnectorRelationships, connector.SourceStandardPortPart.OutgoingConnectorRelationships, connector.Instance.ClientElement.Id, connector.Instance.ServerElement.Id);
            }
            else if (sourceFlowPort) {
                resultCount = recursive ?
                    GetConnectorCount(connector.SourceFlowPort.IncomingConnectorRelationships, connector.Instance.ClientElement.Id, connector.Instance.ServerElement.Id) :
                    GetConnectorCount(connector.SourceFlowPort.IncomingConnectorRelationships, connector.SourceFlowPort.OutgoingConnectorRelationships, connector.Instance.ClientElement.Id, connector.Instance.ServerElement.Id);
            }
            else if (sourceFlowPortPart) {
                resultCount = recursive ?
                    GetConnectorCount(connector.SourceFlowPortPart.IncomingConnectorRelationships, connector.Instance.ClientElement.Id, connector.Instance.ServerElement.Id) :
                    GetConnectorCount(connector.SourceFlowPortPart.IncomingConnectorRelationships, connector.SourceFlowPortPart.OutgoingConnectorRelationships, connector.Instance.ClientElement.Id, connector.Instance.ServerElement.Id);
            }

            // A count of exactly one is accepted; two or more connectors between the same client
            // and server ids are reported as an existing link.
            return resultCount > 1;
        }
    }
}
