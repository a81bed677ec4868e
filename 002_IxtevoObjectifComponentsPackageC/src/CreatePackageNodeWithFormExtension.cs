/*
 * Builds and saves the PackageNode that represents a package on a diagram. CreateNode runs a
 * validation step, then InitNode builds the node, then the node is saved and its entity id is
 * returned. InitNode needs the global "PackageNode" stereotype and copies the position and size
 * from the form data. IsDiagramTypeValid accepts only the package diagram type, so this extension
 * never creates nodes on other diagram kinds.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageServices
{
    public class CreatePackageNodeWithFormExtension : CreateNodeExtensionBase<IPackage>, ICreateNodeExtension
    {
        /// <summary>
        /// Contains a single full type name. Matching is exact, so any other diagram type, or null,
        /// is rejected.
        /// </summary>
        private static HashSet<String> ValidDiagramTypes = new HashSet<string> { "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram" };

        protected override EntityId CreateNode(RiaSession session, IPackage semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
            ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);

			var node = InitNode(session, diagramInstance, semanticEntity, nodeData);

		    // The node is saved through the session before its entity id is read and returned to
		    // the caller.
		    session.SaveOrUpdate(node);

		    return node.GetEntityId(session);
		}

        private void ExecuteCustomValidation(RiaSession session, IPackage iPackage, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {
        }

        private PackageNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, IPackage semanticEntity, IFormNodeView nodeData)
		{
            // If the stereotype is missing, an info message is recorded and creation stops with a
            // message-key exception. No node object is constructed in that case.
            var stereoType = session.GetGlobalStereoTypeByName("PackageNode");
		    if (stereoType == null)
		    {
		        session.AddServerMessage(MessageType.Info, "CreatePackageNodeWithFormExtension.InitNode(): PackageNode stereotype could not be found", null);
                throw new Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
		    }

            // The name starts empty. The nested Instance initializer has no new, so it sets X, Y,
            // ZIndex, Width and Height on the existing Instance object rather than replacing it.
            var node = new PackageNode(session)
			{
				Name = String.Empty,
				Package = semanticEntity,
				StereoType = stereoType,
			    Instance =
			    {
			        X = nodeData.X,
			        Y = nodeData.Y,
			        ZIndex = nodeData.ZIndex,
			        Width = nodeData.Width,
			        Height = nodeData.Height
			    }
			};
            // This links the node's instance to the diagram it is being placed on. It is set after
            // the initializer, on the same Instance object.
            node.Instance.Parent = diagramInstance;
			return node;
		}

        protected override bool IsDiagramTypeValid(string diagramTypeFullName)
        {
            return ValidDiagramTypes.Contains(diagramTypeFullName);
        }
	}
}
