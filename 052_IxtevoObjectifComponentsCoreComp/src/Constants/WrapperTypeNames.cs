/*
 * String constants naming entity wrapper types by full namespace, spread over many component
 * namespaces such as BlockComponent, RequirementComponent, GoalComponent and ActivityComponent,
 * unlike EntityTypeNames, whose values share one namespace. Each value is the common prefix, then
 * the component, then its wrapper namespace, then the type name. The wrapper namespace segment
 * varies: most end in EntityWrappers, but Reporting, Goal and TestCase use the singular
 * EntityWrapper. As const values they are compiled into callers, and nothing checks that the named
 * types exist, so renaming or moving a wrapper type needs the string edited here and callers
 * rebuilt. Member order has no effect.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    public static class WrapperTypeNames
    {
        /// <summary>
        /// First of the ReqRship names; ContainsReqRship, DependsReqRship and DerivedReqRship also
        /// live in RequirementComponent.RequirementEntityWrappers.
        /// </summary>
        public const String ActivityRealizeReqRship 		= "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";
        /// <summary>
        /// ActivityLane, ActivityLaneNodeReference and ActivityRegion form a lane, lane node
        /// reference and region trio in ModelActivityComponent; the BlockDiagram and
        /// RequirementsDiagram names repeat the same trio.
        /// </summary>
        public const String ActivityLane 		            = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane";
        public const String ActivityLaneNodeReference       = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference";
        public const String ActivityRegion                  = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityRegion";    
        /// <summary>
        /// Block and every other Block-prefixed name here resolve to
        /// BlockComponent.BlockEntityWrappers, as do FlowPort, FlowSpecification,
        /// InternalBlockDiagram, Port, StandardPort, Signal, QuantityKind and Unit.
        /// </summary>
        public const String Block 		                    = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block";
        public const String BlockAggregation                = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation"; 
        public const String BlockAssociation                = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation";
        /// <summary>
        /// BlockDiagram pairs with BlockDiagramReference, a pattern shared by the Class, Goal,
        /// InternalBlock, ModelActivity, Package, Requirements, SystemContext and UseCase diagram
        /// names.
        /// </summary>
        public const String BlockDiagram 		            = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram";
        /// <summary>
        /// The Block lane trio: lane, lane node reference and region, all in the Block wrapper
        /// namespace.
        /// </summary>
        public const String BlockDiagramLane                = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane";
        public const String BlockDiagramLaneNodeReference   = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference";
        public const String BlockDiagramRegion              = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramRegion";
        public const String BlockDiagramReference           = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramReference";
        public const String BlockInterface 		            = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface";
        public const String BlockInterfaceOperation         = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceOperation";
        public const String BlockOperation 		            = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation";
        public const String BlockValueType                  = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType";
        /// <summary>
        /// BurnupChartInstance opens the ActivityComponent group, together with
        /// CumulativeFlowDiagram, EarnedValueAnalysis, KanbanBoard, the two Project chart instances
        /// and UserStoryBoard.
        /// </summary>
        public const String BurnupChartInstance 		    = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance";
        /// <summary>
        /// ClassComponent contributes only ClassDiagram and ClassDiagramReference here.
        /// </summary>
        public const String ClassDiagram 		            = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram";
        public const String ClassDiagramReference           = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference";
        public const String ContainsReqRship 		        = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship";
        /// <summary>
        /// Despite its Diagram suffix, CumulativeFlowDiagram sits in ActivityComponent and has no
        /// Reference partner here.
        /// </summary>
        public const String CumulativeFlowDiagram 		    = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram";
        /// <summary>
        /// DashBoard and its Chart, KPI and View names sit in
        /// ReportingComponent.ReportingEntityWrapper, singular, together with the two PowerPoint
        /// names.
        /// </summary>
        public const String DashBoard 		                = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard";
        public const String DashBoardChart 		            = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart";
        public const String DashBoardKPI 		            = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI";
        public const String DashBoardView 		            = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView";
        public const String DependsReqRship 		        = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship";
        public const String DerivedReqRship 		        = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship";
        /// <summary>
        /// A Settings-suffixed name in RequirementComponent; FormDesignerSettings, FormSettings and
        /// SelectTargetAndStereoTypeSettings are the other Settings names, in Forms and Core.
        /// </summary>
        public const String DeriveRequirementFromProjectSettings = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DeriveRequirementFromProjectSettings";
        public const String EarnedValueAnalysis 		    = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis";
        /// <summary>
        /// ElementKanbanBoard is in CoreComponent.CoreEntityWrappers, while KanbanBoard is in
        /// ActivityComponent, so the two names point to different types.
        /// </summary>
        public const String ElementKanbanBoard 		        = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard";
        /// <summary>
        /// FlowPort and FlowSpecification are Block wrappers even though they lack the Block
        /// prefix.
        /// </summary>
        public const String FlowPort 		                = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort";
        public const String FlowSpecification 		        = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification";
        /// <summary>
        /// FormsComponent supplies only the two form settings names.
        /// </summary>
        public const String FormDesignerSettings            = "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormDesignerSettings";
        public const String FormSettings                    = "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormSettings";
        /// <summary>
        /// Goal starts the GoalComponent.GoalEntityWrapper group, which also holds GoalDiagram,
        /// PlannedSystem, Stakeholder and the SystemContext names.
        /// </summary>
        public const String Goal 		                    = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal";
        public const String GoalDiagram 		            = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram";
        public const String GoalDiagramReference            = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramReference";
        /// <summary>
        /// InternalBlockDiagram is a Block wrapper distinct from BlockDiagram, and each has its own
        /// Reference name.
        /// </summary>
        public const String InternalBlockDiagram 		    = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram";
        public const String InternalBlockDiagramReference   = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagramReference";
        public const String KanbanBoard 		            = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard";
        /// <summary>
        /// The member is ModelActivityDiagram, but the value's type name is ActivityDiagram, so the
        /// member name cannot be used to build the value; copy the value as written.
        /// </summary>
        public const String ModelActivityDiagram 		    = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram";
        /// <summary>
        /// Same mismatch: the value ends in ActivityDiagramReference, without the Model prefix.
        /// </summary>
        public const String ModelActivityDiagramReference  = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramReference";
        /// <summary>
        /// PackageDiagram and PackageDiagramReference are the only PackageComponent names; Persona
        /// and PersonaScenario sit between them but belong to UseCaseComponent.
        /// </summary>
        public const String PackageDiagram 		            = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram";
        public const String Persona 		                = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona";
        public const String PersonaScenario                 = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario";
        public const String PackageDiagramReference        = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagramReference";
        public const String PlannedSystem 		            = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem";
        /// <summary>
        /// Port, FlowPort and StandardPort are three distinct Block wrapper names.
        /// </summary>
        public const String Port 		                    = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port";
        /// <summary>
        /// Both PowerPoint names belong to ReportingComponent, in its singular wrapper namespace.
        /// </summary>
        public const String PowerPointBookmarkMapping       = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping";
        public const String PowerPointFileReference        = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointFileReference";
        /// <summary>
        /// The only ProcessStateMachineComponent name, and unlike most diagram names here it has no
        /// Reference partner.
        /// </summary>
        public const String ProcessStateMachineDiagram  	= "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram";
        public const String ProjectResourceWorkloadChartInstance = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance";
        public const String ProjectRoadMapChartInstance 		    = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance";
        public const String QuantityKind 		            = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind";
        /// <summary>
        /// Requirement, RequirementAttachRship and RequirementReference are RequirementComponent
        /// wrappers; TestCaseAttachRship is the matching attach name in TestCaseComponent.
        /// </summary>
        public const String Requirement 		            = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        public const String RequirementAttachRship          = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship";
        public const String RequirementReference            = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference";
        /// <summary>
        /// The Requirements diagram lane trio, written with the plural RequirementsDiagram prefix
        /// rather than the singular Requirement.
        /// </summary>
        public const String RequirementsDiagramLane 		= "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane";
        public const String RequirementsDiagramLaneNodeReference = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference";
        public const String RequirementsDiagramRegion       = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion";
        public const String RequirementsDiagram              = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram";
        public const String RequirementsDiagramReference    = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference";
        /// <summary>
        /// The second CoreComponent name, alongside ElementKanbanBoard.
        /// </summary>
        public const String SelectTargetAndStereoTypeSettings = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetAndStereoTypeSettings";
        public const String Signal 		                    = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal";
        public const String Stakeholder 		            = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";
        public const String StandardPort 		            = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort";
        /// <summary>
        /// SystemContextDiagram, SystemContextElement, SystemContextRule and
        /// SystemContextDiagramReference all resolve to GoalComponent, not to a component of their
        /// own.
        /// </summary>
        public const String SystemContextDiagram 		    = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram";
        public const String SystemContextElement 		    = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement";
        public const String SystemContextRule 		        = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule";
        public const String SystemContextDiagramReference   = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference";
        /// <summary>
        /// TestCase names use the singular TestCaseEntityWrapper segment.
        /// </summary>
        public const String TestCase 		                = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
        public const String TestCaseAttachRship              = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship";
        /// <summary>
        /// Both the member and the value spell Rshp, so lookups must use that exact spelling rather
        /// than the Rship of the other relationship names.
        /// </summary>
        public const String TestCaseVerifyReqRshp           = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp";
        public const String TestCaseControlFlow 		    = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow";
        public const String TestCaseStep 		            = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseStep";
        /// <summary>
        /// Unit is a Block wrapper, like QuantityKind.
        /// </summary>
        public const String Unit 		                    = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit";
        /// <summary>
        /// UseCaseDiagram, UseCaseDiagramReference, UseCaseExtensionPoint, UseCaseReference,
        /// Persona and PersonaScenario make up the UseCaseComponent group.
        /// </summary>
        public const String UseCaseDiagram 		            = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram";
        public const String UseCaseDiagramReference         = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagramReference";
        public const String UseCaseExtensionPoint 		    = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPoint";
        public const String UseCaseReference 		        = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";
        /// <summary>
        /// UserStoryBoard belongs to ActivityComponent, not UseCaseComponent.
        /// </summary>
        public const String UserStoryBoard 		            = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard";
        /// <summary>
        /// The five ViewGroup item names all resolve to WorkspaceComponent.WorkspaceEntityWrappers
        /// and differ only in the word before Item.
        /// </summary>
        public const String ViewGroupCommandItem            = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem";
        public const String ViewGroupLinkItem               = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem";
        public const String ViewGroupPatternItem            = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem";
        public const String ViewGroupReferenceItem          = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem";
        public const String ViewGroupSeparatorItem          = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupSeparatorItem";
    }
}
