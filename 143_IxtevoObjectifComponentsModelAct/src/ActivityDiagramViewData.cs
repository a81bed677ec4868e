using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using DiagramViewDatas = Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    /// <summary>
    ///  Diese ViewData dient zum Übergeben von division-spezifischen Daten an die Anzeigeschicht
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityDiagramWindowData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the activity action nodes.
        /// </summary>
        /// <value>The activity action nodes.</value>
        [DataMember]
        public ViewDataCollection<ActivityActionNodeViewData> ActivityActionNodes
        {
            // The DataContract serializer does not run constructors or property initializers when
            // it rebuilds this object. A collection the sender left null therefore arrives as
            // null, not empty, and an initializer added here would not change that for received
            // instances. An empty collection and a null one stay distinct on the wire, so readers
            // must check each collection before iterating it.
            get;
            // Both accessors are needed. A [DataMember] property without a setter cannot be filled
            // on deserialization, and the serializer rejects the contract. The same holds for
            // every property in this file.
            set;
        }
        /// <summary>
        /// Gets or sets the activity regions.
        /// </summary>
        /// <value>The activity regions.</value>
        [DataMember]
        public ViewDataCollection<ActivityRegionViewData> ActivityRegions
        {
            get;
            // Members without an explicit Order are written with base-class members first, then
            // alphabetically by name. Reordering these properties in source therefore does not
            // change the wire layout, but adding Order values does.
            set;
        }

        /// <summary>
        /// Gets or sets the activity object nodes.
        /// </summary>
        /// <value>The activity object nodes.</value>
        [DataMember]
        public ViewDataCollection<ActivityObjectNodeViewData> ActivityObjectNodes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the activity FJ nodes.
        /// </summary>
        /// <value>The activity FJ nodes.</value>
        [DataMember]
        public ViewDataCollection<ActivityForkJoinNodeViewData> ActivityForkJoinNodes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the activity dn nodes.
        /// </summary>
        /// <value>The activity dn nodes.</value>
        [DataMember]
        public ViewDataCollection<ActivityDecisionNodeViewData> ActivityDecisionNodes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the activity in nodes.
        /// </summary>
        /// <value>The activity in nodes.</value>
        [DataMember]
        public ViewDataCollection<ActivityInitialNodeViewData> ActivityInitialNodes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the activity fn nodes.
        /// </summary>
        /// <value>The activity fn nodes.</value>
        [DataMember]
        public ViewDataCollection<ActivityFinalNodeViewData> ActivityFinalNodes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the activity ff nodes.
        /// </summary>
        /// <value>The activity ff nodes.</value>
        [DataMember]
        public ViewDataCollection<ActivityFlowFinalNodeViewData> ActivityFlowFinalNodes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the activity control link
        /// </summary>
        /// <value>The activity control link</value>
        [DataMember]
        public ViewDataCollection<ActivityControlLinkViewData> ActivityControlLinks
        {
            // Control flows and object flows are kept in separate collections with separate item
            // types. An edge is found by looking in the collection matching its kind.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the activity object links
        /// </summary>
        /// <value>The activity object links</value>
        [DataMember]
        public ViewDataCollection<ActivityObjectLinkViewData> ActivityObjectLinks
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the additional nodes
        /// </summary>
        /// <value>The additional nodes</value>
        [DataMember]
        public ViewDataCollection<ViewData> AdditionalNodes
        {
            // AdditionalNodes is declared with the base type ViewData, so every concrete subclass
            // placed in it must be a known type to the DataContract serializer on both ends. An
            // item whose runtime type the serializer does not expect makes serialization throw; it
            // is not silently dropped.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the additional edges
        /// </summary>
        /// <value>The additional edges</value>
        [DataMember]
        public ViewDataCollection<ViewData> AdditionalEdges
        {
            // The known-type rule applies here as for AdditionalNodes: items are declared as
            // ViewData, so each subclass that is sent as an edge must be resolvable by the
            // serializer.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the child diagrams
        /// </summary>
        /// <value>The activity diagrams</value>
        [DataMember]
        public ViewDataCollection<ActivityDiagramNodeViewData> ChildActivityDiagramNodes
        {
            get;
            // Child diagram nodes are sent as a typed collection of ActivityDiagramNodeViewData.
            // Subclasses of that type placed here must be known to the serializer.
            set;
        }
        #endregion


        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string DiagramDescription
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId RefinedModelActivityElementId
        {
            get;
            set;
        }

        [DataMember]
        public EntityId DiagramContextId
        {
            get;
            set;
        }

        [DataMember]
        public string DiagramContextName
        {
            get;
            set;
        }

        [DataMember]
        public DateTime RevisionDateTime
        {
            get;
            set;
        }

        [DataMember]
        public double DiagramContextLabelPosition
        {
            get;
            set;
        }
    }

    #region Nodes

    /// <summary>
    ///  Diese ViewData wird bei Anlagen der Action-Node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityActionNodeViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets semantic element of  action node
        /// </summary>
        /// <value>The semantic data of action node.</value>
        [DataMember]
        public ActivityActionNodeSemanticViewData ActivityElement
        {
            // Every type in this file uses the same contract namespace, and each contract name
            // defaults to the class name. Renaming a class or changing the namespace string
            // changes the contract that both layers must agree on.
            get;
            set;
        }
        #endregion

        [DataMember]
        public long ZIndex
        {
            get;
            set;
        }

        [DataMember]
        public double Height
        {
            get;
            set;
        }

        [DataMember]
        public double Width
        {
            get;
            set;
        }

        [DataMember]
        public double X
        {
            get;
            set;
        }

        [DataMember]
        public double Y
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public string IntermediaryId
        {
            get;
            set;
        }
    }


    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen action node-Element an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityActionNodeDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets base node information
        /// </summary>
        /// <value>The node information.</value>
        [DataMember]
        public DiagramViewDatas.BaseNodeDialogData BaseNodeDialog
        {
            // Every node dialog in this file pairs BaseNodeDialog, the diagram-side part, with a
            // type-specific ActivityElement. The two are independent members, so either one can
            // arrive null without the other.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets action element information
        /// </summary>
        /// <value>The action element information.</value>
        [DataMember]
        public ActivityActionElementDialogData ActivityElement
        {
            // The element part of the action node dialog is an ActivityActionElementDialogData. It
            // is the only element dialog here that also carries AdditionalChildren.
            get;
            set;
        }


        #endregion
    }

    /// <summary>
    /// Diese ViewData wird bei Anlagen der Region-Node an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityRegionViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the child activity lanes
        /// </summary>
        /// <value>The activity lanes</value>
        [DataMember]
        public ViewDataCollection<ActivityLaneViewData> ActivityLanes
        {
            // These are the lanes held directly by the region. Deeper lanes sit in
            // ChildActivityLanes of their parent lane, not here.
            get;
            set;
        }
        #endregion

        [DataMember]
        public double X
        {
            get;
            set;
        }

        [DataMember]
        public double Y
        {
            get;
            set;
        }

        [DataMember]
        public double DX
        {
            get;
            set;
        }

        [DataMember]
        public double DY
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public string IntermediaryId
        {
            get;
            set;
        }
    }
    /// <summary>
    ///  Diese ViewData wird bei Anlagen der Lane-Node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityLaneViewData : ViewData
    {

        #region Properties

        /// <summary>
        /// Gets or sets the activity lanes
        /// </summary>
        /// <value>The activity lanes</value>
        [DataMember]
        public ViewDataCollection<ActivityLaneViewData> ChildActivityLanes
        {
            // This collection holds the same type as its owner, so lanes nest inside lanes. This
            // type sets no limit on depth, and each nested lane is written inside its parent. Code
            // that walks a region has to recurse through this member to reach every lane.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ActivityNodeReference
        /// </summary>
        /// <value>The ActivityNodeReferences</value>
        [DataMember]
        public ViewDataCollection<ActivityLaneNodeReferenceViewData> ActivityNodeReferences
        {
            // Each lane carries its own list of node references. Every entry wraps its semantic
            // data in ModelActivityGroupElementReference, which may itself be null if the sender
            // did not set it.
            get;
            set;
        }

        /// <summary>
        /// Gets semantic element of  partition
        /// </summary>
        /// <value>The semantic  partition</value>
        [DataMember]
        public ActivityLaneSemanticViewData ActivityPartition
        {
            // The lane's semantic partition data is a separate object from the lane's layout data
            // above it. It may be null when the sender transmits only the lane structure.
            get;
            set;
        }

        #endregion


        [DataMember]
        public OrientationKind Orientation
        {
            get;
            set;
        }

        [DataMember]
        public double Start
        {
            get;
            set;
        }

        [DataMember]
        public double Width
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei Anlagen der Lane-Node an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityLaneNodeReferenceViewData : ViewData
    {
        #region Properties
        /// <summary>
        /// Gets semantic element of  partition
        /// </summary>
        /// <value>The semantic  partition</value>
        [DataMember]
        public ActivityLaneNodeReferenceSemanticViewData ModelActivityGroupElementReference
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public EntityId NodeId
        {
            get;
            set;
        }

        [DataMember]
        public string NodeReferenceIntermediaryId
        {
            get;
            set;
        }
    }

    /// <summary>
    ///  Diese ViewData wird bei Anlagen der Object-Node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityObjectNodeViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets semantic element of object node
        /// </summary>
        /// <value>The semantic data of object node.</value>
        [DataMember]
        public ActivityObjectNodeSemanticViewData ActivityElement
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public long ZIndex
        {
            get;
            set;
        }

        [DataMember]
        public double Height
        {
            get;
            set;
        }

        [DataMember]
        public double Width
        {
            get;
            set;
        }

        [DataMember]
        public double X
        {
            get;
            set;
        }

        [DataMember]
        public double Y
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public string IntermediaryId
        {
            get;
            set;
        }
    }

    /// <summary>
    ///  Diese ViewData wird bei Anlagen der FJ-Node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityForkJoinNodeViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets semantic element of FJ node
        /// </summary>
        /// <value>The semantic data of FJ node.</value>
        [DataMember]
        public ActivityForkJoinNodeSemanticViewData ActivityElement
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public long ZIndex
        {
            get;
            set;
        }

        [DataMember]
        public double Width
        {
            get;
            set;
        }

        [DataMember]
        public double Height
        {
            get;
            set;
        }

        [DataMember]
        public double X
        {
            get;
            set;
        }

        [DataMember]
        public double Y
        {
            get;
            set;
        }

        [DataMember]
        public long Orientation
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public string IntermediaryId
        {
            get;
            set;
        }
    }

    /// <summary>
    ///  Diese ViewData wird bei Anlagen der DN-Node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityDecisionNodeViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets semantic element of DN node
        /// </summary>
        /// <value>The semantic data of DN node.</value>
        [DataMember]
        public ActivityDecisionNodeSemanticViewData ActivityElement
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the z-order of the node on the diagram.
        /// </summary>
        [DataMember]
        public long ZIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the height of the node.
        /// </summary>
        [DataMember]
        public double Height
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the width of the node.
        /// </summary>
        [DataMember]
        public double Width
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the x position of the node.
        /// </summary>
        [DataMember]
        public double X
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the y position of the node.
        /// </summary>
        [DataMember]
        public double Y
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public string IntermediaryId
        {
            get;
            set;
        }
    }

    /// <summary>
    ///  Diese ViewData wird bei Anlagen der IN-Node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityInitialNodeViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets semantic element of IN node
        /// </summary>
        /// <value>The semantic data of IN node.</value>
        [DataMember]
        public ActivityInitialNodeSemanticViewData ActivityElement
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the z-order of the node on the diagram.
        /// </summary>
        [DataMember]
        public long ZIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the height of the node.
        /// </summary>
        [DataMember]
        public double Height
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the width of the node.
        /// </summary>
        [DataMember]
        public double Width
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the x position of the node.
        /// </summary>
        [DataMember]
        public double X
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the y position of the node.
        /// </summary>
        [DataMember]
        public double Y
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public string IntermediaryId
        {
            get;
            set;
        }
    }

    /// <summary>
    ///  Diese ViewData wird bei Anlagen der FN-Node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityFinalNodeViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets semantic element of FN node
        /// </summary>
        /// <value>The semantic data of FN node.</value>
        [DataMember]
        public ActivityFinalNodeSemanticViewData ActivityElement
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the z-order of the node on the diagram.
        /// </summary>
        [DataMember]
        public long ZIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the height of the node.
        /// </summary>
        [DataMember]
        public double Height
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the width of the node.
        /// </summary>
        [DataMember]
        public double Width
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the x position of the node.
        /// </summary>
        [DataMember]
        public double X
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the y position of the node.
        /// </summary>
        [DataMember]
        public double Y
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public string IntermediaryId
        {
            get;
            set;
        }
    }

    /// <summary>
    ///  Diese ViewData wird bei Anlagen der FF-Node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityFlowFinalNodeViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets semantic element of FF node
        /// </summary>
        /// <value>The semantic data of FF node.</value>
        [DataMember]
        public ActivityFlowFinalNodeSemanticViewData ActivityElement
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the z-order of the node on the diagram.
        /// </summary>
        [DataMember]
        public long ZIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the height of the node.
        /// </summary>
        [DataMember]
        public double Height
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the width of the node.
        /// </summary>
        [DataMember]
        public double Width
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the x position of the node.
        /// </summary>
        [DataMember]
        public double X
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the y position of the node.
        /// </summary>
        [DataMember]
        public double Y
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public string IntermediaryId
        {
            get;
            set;
        }
    }

    #endregion

    #region ActivityDiagram and Actions



    /// <summary>
    /// Diese ViewData wird bei Anlagen der Activity an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityViewData : ViewData
    {
        #region Properties
        /// <summary>
        /// Gets or the child activity diagrams
        /// </summary>
        /// <value>The activity diagrams</value>
        [DataMember]
        public LazyViewDataCollection<ActivityDiagramViewData> ActivityDiagrams
        {
            // The declared collection type is part of the contract that both ends deserialize
            // into. Switching this member between LazyViewDataCollection and ViewDataCollection
            // has to happen on both sides together.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the child actions
        /// </summary>
        /// <value>The child actions</value>
        [DataMember]
        public LazyViewDataCollection<ActivityElementViewData> Actions
        {
            // Actions uses LazyViewDataCollection, like ActivityDiagrams. Items are declared as
            // ActivityElementViewData, so subclasses of it sent here must be known to the
            // serializer.
            get;
            set;
        }

        #endregion


        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei Anlagen der Activity diagram an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityDiagramViewData : ViewData
    {
        #region Properties

        /// <summary>
        ///the child element of the diagram
        /// </summary>
        /// <value>The activity node reference view data.</value>
        [DataMember]
        public LazyViewDataCollection<ViewData> AdditionalChildren
        {
            // Items are declared as ViewData, so every concrete subclass placed here must be known
            // to the serializer, just as for the diagram window's AdditionalNodes and
            // AdditionalEdges.
            get;
            set;
        }

        /// <summary>
        ///the current state of the diagram element
        /// </summary>
        /// <value>The current element state view data.</value>
        [DataMember]
        public CurrentElementStateViewData CurrentElementStateView
        {
            // This is a single object, not a collection. It is null whenever the sender omitted
            // it, because members are not marked as required.
            get;
            set;
        }
        #endregion


        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Diese ViewData wird bei der Dialoge des activity Diagrams an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Activity information
        /// </summary>
        /// <value>The Activity .</value>
        [DataMember]
        public ElementStateViewData Element
        {
            // This member is declared as ElementStateViewData, while the per-element dialog data
            // in this file use ElementViewData. A value can go here only if its type is
            // ElementStateViewData or a subclass known to the serializer.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the activity dialog settings
        /// </summary>
        /// <value>The dialog settings.</value>
        [DataMember]
        public DialogSettingsViewData DialogSettings
        {
            get;
            // IsRequired is left at false on every member. A message that lacks this element still
            // deserializes, and the property is left null. Adding a new member therefore does not
            // break older senders, but readers must treat the new member as possibly null.
            set;
        }

        #endregion

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public string TabPositionSettings
        {
            get;
            set;
        }
    }

    #endregion

    #region ActivityNode Dialogs

    /// <summary>
    /// Diese ViewData wird bei Modifikationen der Sicht an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityDiagramDialogData : ViewData
    {

        #region Properties
        /// <summary>
        /// Gets or sets the name of the activity diagram.
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the use cases refined by the activity diagram
        /// </summary>
        /// <value>The refining use case relationships</value>
        [DataMember]
        public ViewDataCollection<RefiningUseCaseViewData> ChildActDiagramRefinesUseCaseRshps
        {
            // Both refinement lists are plain ViewDataCollection members. They may be null, not
            // just empty, when nothing was sent.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the test cases refined by the activity diagram
        /// </summary>
        /// <value>The refining test case relationships</value>
        [DataMember]
        public ViewDataCollection<RefiningTestCaseViewData> ChildActDiagramRefinesTestCaseRshps
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the activity dialog settings
        /// </summary>
        /// <value>The dialog settings.</value>
        [DataMember]
        public DialogSettingsViewData DialogSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the activity diagram information
        /// </summary>
        /// <value>The activity diagram element.</value>
        [DataMember]
        public ElementStateViewData Element
        {
            // As on ActivityDialogData, Element is declared as ElementStateViewData, not
            // ElementViewData.
            get;
            set;
        }

        #endregion


        [DataMember]
        public string DiagramDescription
        {
            get;
            set;
        }

        [DataMember]
        public EntityId DiagramContextId
        {
            get;
            set;
        }

        [DataMember]
        public string DiagramContextName
        {
            get;
            set;
        }

        [DataMember]
        public string TabPositionSettings
        {
            get;
            set;
        }
    }
    #endregion

    #region overview node viewdatas



    #endregion

    #region basic classes

    #region Nodes


    /// <summary>
    /// Diese ViewData wird bei Anlagen der action-Node an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityActionNodeSemanticViewData : ViewData
    {

        [DataMember]
        public EntityId RefiningActivityDiagramId
        {
            get;
            set;
        }

        [DataMember]
        public bool HasDerivedBlocks
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public EntityId CalledModelActivityId
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsQueryOnly
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei Anlagen der object-Node an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityObjectNodeSemanticViewData : ViewData
    {

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public bool? ObjectIsMultiple
        {
            get;
            set;
        }

        [DataMember]
        public string ObjectState
        {
            get;
            set;
        }

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public EntityId ObjectClassId
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsQueryOnly
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei Anlagen der FJ-Node an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityForkJoinNodeSemanticViewData : ViewData
    {

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public ActivityForkJoinKind ForkJoinKind
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsQueryOnly
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei Anlagen der DN-Node an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityDecisionNodeSemanticViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the note of the element.
        /// </summary>
        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsQueryOnly
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei Anlagen der IN-Node an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityInitialNodeSemanticViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the note of the element.
        /// </summary>
        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsQueryOnly
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei Anlagen der FN-Node an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityFinalNodeSemanticViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the note of the element.
        /// </summary>
        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsQueryOnly
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei Anlagen der FF-Node an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityFlowFinalNodeSemanticViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the note of the element.
        /// </summary>
        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsQueryOnly
        {
            get;
            set;
        }
    }

    #endregion

    #endregion

    #region Semantic 

    /// <summary>
    /// Diese ViewData wird bei Anlagen der Lane an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityLaneSemanticViewData : ViewData
    {
        #region Properties
        /// <summary>
        /// Gets or sets the partition elements
        /// </summary>
        /// <value>The partition elements</value>
        [DataMember]
        public ViewDataCollection<ActivityPartitionElementViewData> PartitionElement
        {
            // The member name is the element name on the wire. Renaming this property without
            // pinning the old name through DataMember's Name breaks readers built against the
            // current contract. Although the name is singular, the member holds a collection of
            // ActivityPartitionElementViewData, the same item type as
            // ActivityPartitionDialogData.PartitionElements.
            get;
            set;
        }

        #endregion


        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public bool IsDimension
        {
            get;
            set;
        }

        [DataMember]
        public bool IsExternal
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsQueryOnly
        {
            get;
            set;
        }
    }
    #endregion

    #region Data control and object flow

    /// <summary>
    /// Diese ViewData wird bei Anlagen des Kontrollflusses an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityControlLinkViewData : ViewData
    {
        #region Properties
        /// <summary>
        /// Gets or sets semantic element of the control flow
        /// </summary>
        /// <value>The semantic control flow</value>
        [DataMember]
        public ActivityControlLinkSingleSemanticViewData ActivityFlow
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public bool IsEdgeLabelVisible
        {
            get;
            set;
        }

        [DataMember]
        public bool IsSourceLabelVisible
        {
            get;
            set;
        }

        [DataMember]
        public bool IsTargetLabelVisible
        {
            get;
            set;
        }

        [DataMember]
        public string WaypointsAsString
        {
            get;
            set;
        }

        [DataMember]
        public double EdgeLabelX
        {
            get;
            set;
        }

        [DataMember]
        public double EdgeLabelY
        {
            get;
            set;
        }

        [DataMember]
        public double SourceLabelX
        {
            get;
            set;
        }

        [DataMember]
        public double SourceLabelY
        {
            get;
            set;
        }

        [DataMember]
        public double TargetLabelX
        {
            get;
            set;
        }

        [DataMember]
        public double TargetLabelY
        {
            get;
            set;
        }

        [DataMember]
        public LabelAnchorKind SourceLabelAnchor
        {
            get;
            set;
        }

        [DataMember]
        public LabelAnchorKind TargetLabelAnchor
        {
            get;
            set;
        }

        [DataMember]
        public LabelAnchorKind EdgeLabelAnchor
        {
            get;
            set;
        }

        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind
        {
            get;
            set;
        }

        [DataMember]
        public EntityId TargetNodeId
        {
            get;
            set;
        }

        [DataMember]
        public EntityId SourceNodeId
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public string SourceNodeIntermediaryId
        {
            get;
            set;
        }

        [DataMember]
        public string TargetNodeIntermediaryId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei Anlagen des Kontrollflusses an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityControlLinkSingleSemanticViewData : ViewData
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string Guard
        {
            get;
            set;
        }

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public EntityId TargetActivityElementId
        {
            get;
            set;
        }

        [DataMember]
        public string TargetActivityElementName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId SourceActivityElementId
        {
            get;
            set;
        }

        [DataMember]
        public string SourceActivityElementName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsQueryOnly
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei Anlagen des Objektflusses an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityObjectLinkViewData : ViewData
    {
        #region Properties
        /// <summary>
        /// Gets or sets semantic element of the object flow
        /// </summary>
        /// <value>The semantic object flow</value>
        [DataMember]
        public ActivityObjectLinkSingleSemanticViewData ActivityFlow
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public bool IsEdgeLabelVisible
        {
            get;
            set;
        }

        [DataMember]
        public bool IsSourceLabelVisible
        {
            get;
            set;
        }

        [DataMember]
        public bool IsTargetLabelVisible
        {
            get;
            set;
        }

        [DataMember]
        public string WaypointsAsString
        {
            get;
            set;
        }

        [DataMember]
        public double EdgeLabelX
        {
            get;
            set;
        }

        [DataMember]
        public double EdgeLabelY
        {
            get;
            set;
        }

        [DataMember]
        public double SourceLabelX
        {
            get;
            set;
        }

        [DataMember]
        public double SourceLabelY
        {
            get;
            set;
        }

        [DataMember]
        public double TargetLabelX
        {
            get;
            set;
        }

        [DataMember]
        public double TargetLabelY
        {
            get;
            set;
        }

        [DataMember]
        public LabelAnchorKind SourceLabelAnchor
        {
            get;
            set;
        }

        [DataMember]
        public LabelAnchorKind TargetLabelAnchor
        {
            get;
            set;
        }

        [DataMember]
        public LabelAnchorKind EdgeLabelAnchor
        {
            get;
            set;
        }

        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind
        {
            get;
            set;
        }

        [DataMember]
        public EntityId TargetNodeId
        {
            get;
            set;
        }

        [DataMember]
        public EntityId SourceNodeId
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public string SourceNodeIntermediaryId
        {
            get;
            set;
        }

        [DataMember]
        public string TargetNodeIntermediaryId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei Anlagen des Objektflusses an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityObjectLinkSingleSemanticViewData : ViewData
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public EntityId TargetActivityElementId
        {
            get;
            set;
        }

        [DataMember]
        public string TargetActivityElementName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId SourceActivityElementId
        {
            get;
            set;
        }

        [DataMember]
        public string SourceActivityElementName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsQueryOnly
        {
            get;
            set;
        }
    }

    #endregion
    #region Local dialoge

    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen object element an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityObjectElementDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the element information
        /// </summary>
        /// <value>The element information.</value>
        [DataMember]
        public ElementViewData Element
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dialog settings
        /// </summary>
        /// <value>The dialog settings.</value>
        [DataMember]
        public DialogSettingsViewData DialogSettings
        {
            get;
            set;
        }



        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the note of the element.
        /// </summary>
        [DataMember]
        public string Note
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public string TabPositionSettings
        {
            get;
            set;
        }
    }


    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen der Object-node an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityObjectNodeDialogData : ViewData
    {

        #region Properties
        /// <summary>
        /// Gets or sets base node information
        /// </summary>
        /// <value>The node information.</value>
        [DataMember]
        public DiagramViewDatas.BaseNodeDialogData BaseNodeDialog
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets object element information
        /// </summary>
        /// <value>The object element information.</value>
        [DataMember]
        public ActivityObjectElementDialogData ActivityElement
        {
            get;
            set;
        }
        #endregion
    }



    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen der FJ-node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityForkJoinNodeDialogData : ViewData
    {

        #region Properties
        /// <summary>
        /// Gets or sets base node information
        /// </summary>
        /// <value>The node information.</value>
        [DataMember]
        public DiagramViewDatas.BaseNodeDialogData BaseNodeDialog
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets action element information
        /// </summary>
        /// <value>The action element information.</value>
        [DataMember]
        public ActivityForkJoinElementDialogData ActivityElement
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen der DN-node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityDecisionNodeDialogData : ViewData
    {

        #region Properties
        /// <summary>
        /// Gets or sets base node information
        /// </summary>
        /// <value>The node information.</value>
        [DataMember]
        public DiagramViewDatas.BaseNodeDialogData BaseNodeDialog
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets action element information
        /// </summary>
        /// <value>The action element information.</value>
        [DataMember]
        public ActivityDecisionElementDialogData ActivityElement
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen der IN-node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityInitialNodeDialogData : ViewData
    {

        #region Properties
        /// <summary>
        /// Gets or sets base node information
        /// </summary>
        /// <value>The node information.</value>
        [DataMember]
        public DiagramViewDatas.BaseNodeDialogData BaseNodeDialog
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets action element information
        /// </summary>
        /// <value>The action element information.</value>
        [DataMember]
        public ActivityInitialElementDialogData ActivityElement
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen der FN-node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityFinalNodeDialogData : ViewData
    {

        #region Properties
        /// <summary>
        /// Gets or sets base node information
        /// </summary>
        /// <value>The node information.</value>
        [DataMember]
        public DiagramViewDatas.BaseNodeDialogData BaseNodeDialog
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets action element information
        /// </summary>
        /// <value>The action element information.</value>
        [DataMember]
        public ActivityFinalElementDialogData ActivityElement
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen der FF-node an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityFlowFinalNodeDialogData : ViewData
    {

        #region Properties
        /// <summary>
        /// Gets or sets base node information
        /// </summary>
        /// <value>The node information.</value>
        [DataMember]
        public DiagramViewDatas.BaseNodeDialogData BaseNodeDialog
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets action element information
        /// </summary>
        /// <value>The action element information.</value>
        [DataMember]
        public ActivityFlowFinalElementDialogData ActivityElement
        {
            get;
            set;
        }

        #endregion
    }
    /// <summary>
    /// Diese ViewData wird bei create und edit-Operationen des Bereiches an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityRegionDialogData : ViewData
    {

        #region Properties
        /// <summary>
        /// Gets or sets owned partition dialogs
        /// </summary>
        /// <value>The owned partition dialogs.</value>
        [DataMember]
        public ViewDataCollection<ActivityLaneDialogData> ActivityLaneDialogs
        {
            // There is one lane dialog per entry. Each carries its own DialogSettings, so settings
            // are not shared across lanes of the region.
            get;
            set;
        }
        #endregion


        [DataMember]
        public double X
        {
            get;
            set;
        }

        [DataMember]
        public double Y
        {
            get;
            set;
        }

        [DataMember]
        public double DX
        {
            get;
            set;
        }

        [DataMember]
        public double DY
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei create und edit-Operationen des Bereiches an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityLaneDialogData : ViewData
    {


        #region Properties
        /// <summary>
        /// Gets or sets partition dialog
        /// </summary>
        /// <value>The partition dialog.</value>
        [DataMember]
        public ActivityPartitionDialogData ActivityPartitionDialog
        {
            // The partition dialog is nested inside the lane dialog rather than flattened into it.
            // Readers reach the partition's Element and PartitionElements through this member,
            // which may be null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dialog settings
        /// </summary>
        /// <value>The dialog settings.</value>
        [DataMember]
        public DialogSettingsViewData DialogSettings
        {
            // Lane and element dialogs carry their own DialogSettingsViewData. Each is a separate
            // object on the wire, not a shared reference.
            get;
            set;
        }
        #endregion


        [DataMember]
        public OrientationKind Orientation
        {
            get;
            set;
        }

        [DataMember]
        public double Start
        {
            get;
            set;
        }

        [DataMember]
        public double Width
        {
            get;
            set;
        }
    }

    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen partition an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityPartitionDialogData : ViewData
    {
        #region Properties
        /// <summary>
        /// Gets or sets element information
        /// </summary>
        /// <value>The element information.</value>
        [DataMember]
        public ElementViewData Element
        {
            get;
            set;
        }

        /// <summary>
        /// These are the partition elements carried by the partition dialog. Their item type
        /// matches the PartitionElement collection on ActivityLaneSemanticViewData, so items can
        /// move between the dialog and the lane's semantic data without conversion.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ActivityPartitionElementViewData> PartitionElements
        {
            get;
            set;
        }


        #endregion

        [DataMember]
        public string TabPositionSettings
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public bool IsDimension
        {
            get;
            set;
        }

        [DataMember]
        public bool IsExternal
        {
            get;
            set;
        }

        [DataMember]
        public string Note
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Diese ViewData wird bei der Anlage eines Partitionselements an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityPartitionElementViewData : ViewData
    {
        [DataMember]
        public EntityId ElementId
        {
            get;
            set;
        }

        [DataMember]
        public string ElementName
        {
            get;
            set;
        }
    }


    /// <summary>
    /// Diese ViewData wird bei der Anlage eines Aktivitätselements an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityElementViewData : ViewData
    {
        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }

        [DataMember]
        public EntityId RefiningActivityDiagramId
        {
            get;
            set;
        }

        [DataMember]
        public bool HasDerivedBlocks
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }
    }


    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen action element an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityActionElementDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets element information
        /// </summary>
        /// <value>The element information.</value>
        [DataMember]
        public ElementViewData Element
        {
            // Element, AdditionalChildren and DialogSettings are separate members. A sender may
            // fill any subset of them, and an absent one deserializes as null.
            get;

            set;
        }

        /// <summary>
        /// This collection is declared over the base type ViewData, so any subclass put in it must
        /// be a known type to the serializer. An unexpected runtime type fails the whole message,
        /// not just this member. Unlike the other members of this class, it has no documentation
        /// comment.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> AdditionalChildren
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dialog settings
        /// </summary>
        /// <value>The dialog settings.</value>
        [DataMember]
        public DialogSettingsViewData DialogSettings
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the note of the element.
        /// </summary>
        [DataMember]
        public string Note
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public string TabPositionSettings
        {
            get;
            set;
        }
    }
    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen FJ element an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityForkJoinElementDialogData : ViewData
    {
        #region Properties
        /// <summary>
        /// Gets or sets element information
        /// </summary>
        /// <value>The element information.</value>
        [DataMember]
        public ElementViewData Element
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dialog settings
        /// </summary>
        /// <value>The dialog settings.</value>
        [DataMember]
        public DialogSettingsViewData DialogSettings
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the note of the element.
        /// </summary>
        [DataMember]
        public string Note
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public ActivityForkJoinKind ForkJoinKind
        {
            get;
            set;
        }

        [DataMember]
        public string TabPositionSettings
        {
            get;
            set;
        }
    }


    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen DN element an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityDecisionElementDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets element information
        /// </summary>
        /// <value>The element information.</value>
        [DataMember]
        public ElementViewData Element
        {
            // The decision element dialog carries only Element; it has no DialogSettings or
            // AdditionalChildren member.
            get;
            set;
        }


        #endregion

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }
    }

    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen IN element an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityInitialElementDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets element information
        /// </summary>
        /// <value>The element information.</value>
        [DataMember]
        public ElementViewData Element
        {
            get;
            set;
        }
        #endregion

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }
    }

    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen FN element an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityFinalElementDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets element information
        /// </summary>
        /// <value>The element information.</value>
        [DataMember]
        public ElementViewData Element
        {
            get;
            set;
        }


        #endregion

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }
    }

    /// <summary>
    ///  Diese ViewData wird bei create und update-Operationen FF element an die Anzeigeschicht übergeben
    /// </summary>    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityFlowFinalElementDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets element information
        /// </summary>
        /// <value>The element information.</value>
        [DataMember]
        public ElementViewData Element
        {
            get;
            set;
        }

        #endregion

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Diese ViewData wird bei der Anlage einer Knotenreferenz der Lane an die Anzeigeschicht übergeben
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityLaneNodeReferenceSemanticViewData : ViewData
    {
        [DataMember]
        public EntityId ModelActivityGroupId
        {
            get;
            set;
        }

        [DataMember]
        public EntityId ModelActivityElementId
        {
            get;
            set;
        }

        [DataMember]
        public bool IsQueryOnly
        {
            get;
            set;
        }
    }
    #endregion
}
