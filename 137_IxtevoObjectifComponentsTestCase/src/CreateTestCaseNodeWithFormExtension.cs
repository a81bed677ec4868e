/*
 * Creates and saves a diagram node that puts an existing TestCase on a diagram, taking its
 * position, stacking order and size from a form node view. CreateNode first calls the validation
 * hook, then InitNode. InitNode looks up the global "TestCaseNode" stereotype, fills a new
 * TestCaseNode with the test case, stereotype and geometry, and links it to the diagram instance.
 * Only after that does CreateNode save the node through the session and return its entity id.
 * IsDiagramTypeValid accepts only the diagram types named in ValidDiagramTypes.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
    public class CreateTestCaseNodeWithFormExtension : CreateNodeExtensionBase<TestCase>, ICreateNodeExtension
    {
        /// <summary>
        /// Matching uses the exact full type name with the default case-sensitive string comparer,
        /// so a name that differs in case or namespace is rejected.
        /// </summary>
        private static HashSet<string> ValidDiagramTypes = new HashSet<string>
        {
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram",
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"
        };

        protected override EntityId CreateNode(RiaSession session, TestCase semanticEntity,
            EntityComponent.Entities.IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {
            ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
            var testCaseNode = InitNode(session, diagramInstance, semanticEntity, nodeData);

            // The node is saved only after InitNode has set its stereotype and parent diagram, so
            // it is stored already linked to the diagram.
            session.SaveOrUpdate(testCaseNode);

            return testCaseNode.GetEntityId(session);
        }

        private void ExecuteCustomValidation(RiaSession session, TestCase testCase,
            EntityComponent.Entities.IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {
        }

        private TestCaseNode InitNode(RiaSession session,
            EntityComponent.Entities.IAbstractDiagram diagramInstance, TestCase semanticEntity, IFormNodeView nodeData)
        {
            var stereoType = session.GetGlobalStereoTypeByName("TestCaseNode");
            // When the stereotype is missing, an error message is added to the session and an
            // exception is thrown before any node is built or saved.
            if (stereoType == null)
            {
                session.AddServerMessage(MessageType.Error,
                    "CreateTestCaseNodeWithFormExtension.InitNode(): TestCaseNode stereotype could not be found");
                throw new Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
            }

            var testCaseNode = new TestCaseNode(session)
            {
                Name = string.Empty,
                TestCase = semanticEntity,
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
            // This links the node's instance to the target diagram. The link is set after the
            // object initializer, on the same Instance object that received the coordinates.
            testCaseNode.Instance.Parent = diagramInstance;


            return testCaseNode;
        }

        protected override bool IsDiagramTypeValid(string diagramTypeFullName)
        {
            // A null name returns false here, because HashSet allows null lookups.
            return ValidDiagramTypes.Contains(diagramTypeFullName);
        }
    }
}
