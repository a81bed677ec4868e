namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon
{
    /// <summary>
    /// Defines all model activity component stereotype
    /// </summary>
    public class STEREOTYPE
    {
        /// <summary>
        /// The private constructor means the class is never instantiated; its members are all
        /// static and are read as STEREOTYPE.NAME. Because the fields are static readonly rather
        /// than const, their values are not copied into other assemblies at compile time, so
        /// changing a string here takes effect in callers without rebuilding them. A changed value
        /// will no longer match elements or diagram parts already labelled with the old text, so
        /// treat each string as fixed once models exist. Element stereotypes name model elements,
        /// while diagram stereotypes name their drawn counterparts: for example,
        /// MODEL_ACTIVITY_ACTION pairs with ACTIVITY_ACTION_NODE and MODEL_ACTIVITY_CONTROL_FLOW
        /// with ACTIVITY_CONTROL_LINK. Every value must stay distinct, since two names sharing one
        /// string could not be told apart. The values are plain ordinal-style text, so whether
        /// "ActivityLane" matches "activitylane" depends on the comparison each caller makes.
        /// </summary>
        private STEREOTYPE()
        {
        }

        #region Valid Stereotype Values

        // Element stereotypes
        /// <summary>
        /// Activity action stereotype
        /// </summary>
        public static readonly string MODEL_ACTIVITY_ACTION = "ModelActivityAction";
        /// <summary>
        /// Activity control flow stereotype
        /// </summary>
        public static readonly string MODEL_ACTIVITY_CONTROL_FLOW = "ModelActivityControlFlow";
        /// <summary>
        /// Activity decision stereotype
        /// </summary>
        public static readonly string MODEL_ACTIVITY_DECISION = "ModelActivityDecision";
        /// <summary>
        /// Activity final stereotype
        /// </summary>
        public static readonly string MODEL_ACTIVITY_FINAL = "ModelActivityFinal";
        /// <summary>
        /// Activity flow final stereotype
        /// </summary>
        public static readonly string MODEL_ACTIVITY_FLOW_FINAL = "ModelActivityFlowFinal";
        /// <summary>
        /// Activity fork/join stereotype
        /// </summary>
        public static readonly string MODEL_ACTIVITY_FORK_JOIN = "ModelActivityForkJoin";
        /// <summary>
        /// Activity initial stereotype
        /// </summary>
        public static readonly string MODEL_ACTIVITY_INITIAL = "ModelActivityInitial";
        /// <summary>
        /// Activity partition stereotype
        /// </summary>
        public static readonly string MODEL_ACTIVITY_PARTITION = "ModelActivityPartition";
        /// <summary>
        /// Activity object flow stereotype
        /// </summary>
        public static readonly string MODEL_ACTIVITY_OBJECT_FLOW = "ModelActivityObjectFlow";
        /// <summary>
        /// Activity object stereotype
        /// </summary>
        public static readonly string MODEL_ACTIVITY_OBJECT = "ModelActivityObject";
        /// <summary>
        /// Activity partition element stereotype
        /// </summary>
        public static readonly string MODEL_ACTIVITY_PARTITION_ELEMENT = "ModelActivityPartitionElement";
        /// <summary>
        /// Activity group element reference stereotype
        /// </summary>
        public static readonly string MODEL_ACTIVITY_GROUP_ELEMENT_REFERENCE = "ModelActivityGroupElementReference";


        // Diagram stereotypes
        /// <summary>
        /// Activity diagram stereotype
        /// </summary>
        public static readonly string ACTIVITY_DIAGRAM = "ActivityDiagram";
        /// <summary>
        /// Activity region stereotype
        /// </summary>
        public static readonly string ACTIVITY_REGION = "ActivityRegion";
        /// <summary>
        /// Activity lane stereotype
        /// </summary>
        public static readonly string ACTIVITY_LANE = "ActivityLane";
        /// <summary>
        /// Activity lane node reference stereotype
        /// </summary>
        public static readonly string ACTIVITY_LANE_NODE_REFERENCE = "ActivityLaneNodeReference";
        /// <summary>
        /// Activity action node stereotype
        /// </summary>
        public static readonly string ACTIVITY_ACTION_NODE = "ActivityActionNode";
        /// <summary>
        /// Activity object node stereotype
        /// </summary>
        public static readonly string ACTIVITY_OBJECT_NODE = "ActivityObjectNode";
        /// <summary>
        /// Activity decision node stereotype
        /// </summary>
        public static readonly string ACTIVITY_DECISION_NODE = "ActivityDecisionNode";
        /// <summary>
        /// Activity initial node stereotype
        /// </summary>
        public static readonly string ACTIVITY_INITIAL_NODE = "ActivityInitialNode";
        /// <summary>
        /// Activity fork/join node stereotype
        /// </summary>
        public static readonly string ACTIVITY_FORK_JOIN_NODE = "ActivityForkJoinNode";
        /// <summary>
        /// Activity final node stereotype
        /// </summary>
        public static readonly string ACTIVITY_FINAL_NODE = "ActivityFinalNode";
        /// <summary>
        /// Activity flow final node stereotype
        /// </summary>
        public static readonly string ACTIVITY_FLOW_FINAL_NODE = "ActivityFlowFinalNode";
        /// <summary>
        /// Activity control link stereotype
        /// </summary>
        public static readonly string ACTIVITY_CONTROL_LINK = "ActivityControlLink";
        /// <summary>
        /// Activity object link stereotype
        /// </summary>
        public static readonly string ACTIVITY_OBJECT_LINK = "ActivityObjectLink";

        #endregion

    }
}
