using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// Wrapper for the refines link dialog. The link itself carries no fields of its own;
    /// everything editable lives in the child view SemanticElement, so adding data here instead of
    /// in RefinesReqRshipDialogData would split the dialog state across two objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementRefinesLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the view data of the semantic element of the semantic link.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RefinesReqRshipDialogData SemanticElement { get; set; }
    }

    /// <summary>
    /// Wrapper for the contains link dialog, following the same pattern as the refines wrapper. Its
    /// only member is the semantic element, a ContainsReqRshipDialogData, marked as a child view so
    /// that it is carried together with this view data.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementContainsLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the view data of the semantic element of the semantic link.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ContainsReqRshipDialogData SemanticElement { get; set; }
    }

    /// <summary>
    /// Wrapper for the dialog of a link from a goal to a derived requirement. The semantic element
    /// is a GoalDerivedReqRshpDialogData; the "Rshp" spelling is part of the type name and must
    /// match wherever that name is referenced.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class GoalDerivedReqLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the view data of the semantic element of the semantic link.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public GoalDerivedReqRshpDialogData SemanticElement { get; set; }
    }

    /// <summary>
    /// Wrapper for the derived requirement link dialog. Its child SemanticElement is a
    /// DerivedReqRshipDialogData, which holds the name, the note, the element, the tab positions
    /// and the dialog settings.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDerivedLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the view data of the semantic element of the semantic link.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DerivedReqRshipDialogData SemanticElement { get; set; }
    }

    /// <summary>
    /// Wrapper for the dialog of a link from a use case to a derived requirement. Its semantic
    /// element type UseCaseDerivedReqRshpDialogData has the same fields as the goal variant but is
    /// a distinct contract type.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class UseCaseDerivedReqLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the view data of the semantic element of the semantic link.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public UseCaseDerivedReqRshpDialogData SemanticElement { get; set; }
    }

    /// <summary>
    /// Satisfies link dialog as opened from a block diagram. This wrapper, the class diagram
    /// wrapper and the internal block diagram wrapper all share SatisfiesReqRshipDialogData as
    /// their semantic element and differ only in their own type name.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class BlockDiagramSatisfiesReqLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the view data of the semantic element of the semantic link.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public SatisfiesReqRshipDialogData SemanticElement { get; set; }
    }

    /// <summary>
    /// Satisfies link dialog for class diagrams. It shares its semantic element type with the block
    /// diagram and internal block diagram variants, so changing SatisfiesReqRshipDialogData affects
    /// all three dialogs at once.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class ClassDiagramSatisfiesLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the view data of the semantic element of the semantic link.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public SatisfiesReqRshipDialogData SemanticElement { get; set; }
    }

    /// <summary>
    /// Satisfies link dialog for internal block diagrams. Its only member is the shared
    /// SatisfiesReqRshipDialogData child view.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class InternalBlockDiagramSatisfiesReqLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the view data of the semantic element of the semantic link.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public SatisfiesReqRshipDialogData SemanticElement { get; set; }
    }

    /// <summary>
    /// Wrapper for the depends link dialog. Its semantic element is RequirementDependsDialogData,
    /// not the RequirementDependsLinkSemanticViewData used by the diagram edge, so the edge and the
    /// dialog carry separate contracts.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDependsLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the view data of the semantic element of the semantic link.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RequirementDependsDialogData SemanticElement { get; set; }
    }

    /// <summary>
    /// View data of GoalDerivedReq dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class GoalDerivedReqRshpDialogData : ViewData
    {
        /// <summary>
        ///  Gets or sets the name property.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the note of the user.
        /// </summary>
        [DataMember]
        public string Note { get; set; }

        /// <summary>
        ///  Gets or sets the Element property.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        /// <summary>
        ///  Gets or sets the TabPositionSettings.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Gets or sets the dialog settings view data.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }
    }

    /// <summary>
    /// View data of RequirementDerived dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class DerivedReqRshipDialogData : ViewData
    {
        /// <summary>
        ///  Gets or sets the name property.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the note of the user.
        /// </summary>
        [DataMember]
        public string Note { get; set; }

        /// <summary>
        ///  Gets or sets the Element property.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        /// <summary>
        ///  Gets or sets the TabPositionSettings.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Gets or sets the dialog settings view data.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }
    }

    /// <summary>
    ///  View data of ContainsReqShip dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class ContainsReqRshipDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the note of the user.
        /// </summary>
        [DataMember]
        public string Note { get; set; }

        /// <summary>
        ///  Gets or sets the name property.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///  Gets or sets the Element property.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        /// <summary>
        ///  Gets or sets the TabPositionSettings.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Gets or sets the dialog settings view data.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }
    }

    /// <summary>
    ///  View data of UseCaseDerivedReq dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class UseCaseDerivedReqRshpDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the note of the user.
        /// </summary>
        [DataMember]
        public string Note { get; set; }

        /// <summary>
        ///  Gets or sets the name property.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///  Gets or sets the Element property.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        /// <summary>
        ///  Gets or sets the TabPositionSettings.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Gets or sets the dialog settings view data.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }
    }

    /// <summary>
    /// Dialog data for a requirement reference. Besides the usual name, note, element, tab and
    /// settings fields, it holds the referenced requirement's id and name, and the flag
    /// UpdateRequirementName.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementReferenceDialogData : ViewData
    {
        /// <summary>
        ///  Gets or sets the name property.
        /// </summary>
        /// 
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///  Gets or sets the Element property.
        /// </summary>
        /// 
        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        /// <summary>
        ///  Gets or sets the RequirementName property.
        /// </summary>
        /// 
        [DataMember]
        public string RequirementName { get; set; }

        /// <summary>
        ///  Gets or sets the RequirementId property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId RequirementId { get; set; }

        /// <summary>
        ///  Gets or sets the UpdateRequirementName property.
        /// </summary>
        /// 
        [DataMember]
        public bool UpdateRequirementName { get; set; }

        /// <summary>
        /// Gets or sets the note of the user.
        /// </summary>
        [DataMember]
        public string Note { get; set; }

        /// <summary>
        ///  Gets or sets the TabPositionSettings.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Gets or sets the dialog settings view data.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }

    }

    /// <summary>
    /// Dialog data behind the depends link dialog, with the same set of members as the other
    /// relationship dialogs. The member order in the source does not affect serialization here,
    /// because no Order is given on the DataMember attributes.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDependsDialogData : ViewData
    {
        /// <summary>
        ///  Gets or sets the name property.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///  Gets or sets the Element property.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        /// <summary>
        /// Gets or sets the note of the user.
        /// </summary>
        [DataMember]
        public string Note { get; set; }

        /// <summary>
        ///  Gets or sets the TabPositionSettings.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Gets or sets the dialog settings view data.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }
    }

    /// <summary>
    /// View data of RefinesReq dialog.
    /// </summary>
    /// 
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RefinesReqRshipDialogData : ViewData
    {
        /// <summary>
        ///  Gets or sets the name property.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the note of the user.
        /// </summary>
        [DataMember]
        public string Note { get; set; }
        /// <summary>
        ///  Gets or sets the Element property.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        /// <summary>
        ///  Gets or sets the TabPositionSettings.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Gets or sets the dialog settings view data.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }
    }

    /// <summary>
    /// Semantic element data shared by the three satisfies link dialogs. Adding, removing or
    /// renaming a member changes the serialized form seen by every one of them.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class SatisfiesReqRshipDialogData : ViewData
    {
        /// <summary>
        ///  Gets or sets the name property.
        /// </summary>
        /// 
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the note of the user.
        /// </summary>
        [DataMember]
        public string Note { get; set; }

        /// <summary>
        ///  Gets or sets the Element property.
        /// </summary>
        /// 
        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        /// <summary>
        ///  Gets or sets TabPositionSettings.
        /// </summary>
        /// 
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Gets or sets the dialog settings view data.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }
    }
}
