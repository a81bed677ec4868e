/*
 * Holds stereotype names as string constants. The groups are transformation markers, semantic
 * types, XSD schema elements, UML model elements, entity model elements and application-pattern
 * entities such as view models and domain entities. Matching is by the stored text, not by the
 * constant's name, and several names differ from their values. Some values also appear with the
 * same text in other constant classes, such as SemanticTypes in PACKAGE and ClassExtensionPoint in
 * COMINTERFACE.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Const {
  public abstract class STEREOTYPE {

    public const string TRANSFORMED = "Transformed";

    public const string SEMANTICTYPE = "SemanticType";
    /// <summary>
    /// Differs from SEMANTICTYPE only by the trailing s, and has the same text as
    /// PACKAGE.SEMANTICTYPES.
    /// </summary>
    public const string SEMANTICTYPES = "SemanticTypes";

    // Stereotypen im XSD-Metamodell
    public const string SCHEMA = "Schema";
    public const string XSDSCHEMA = "XSDSchema";
    public const string XSDCOMPLEXTYPE = "XSDComplexType";

    // Im UML-Metamodell verankert
    public const string ACTION = "Action";
    public const string ACTIVITY = "Activity";
    public const string ACTOR = "Actor";
    public const string ACTORGENERALISATION = "ActorGeneralisation";
    public const string AGGREGATION = "Aggregation";
    public const string ASSOCIATION = "Association";
    public const string BUSINESSPROCESS = "BusinessProcess";
    public const string DECISIONSTATE = "DecisionState";
    /// <summary>
    /// The constant name and its value differ: the stored text is DependsRelationship, the same
    /// word COMINTERFACE uses in IDependsRelationship.
    /// </summary>
    public const string DEPENDENCY = "DependsRelationship";
    /// <summary>
    /// The value is ForkJoinState, without the T that appears in the constant name.
    /// </summary>
    public const string FORKJOINTSTATE = "ForkJoinState";
    public const string FUNCTION = "Function";
    public const string GATEWAY = "Gateway";
    /// <summary>
    /// Spelled with a z, while ActorGeneralisation and UseCaseGeneralisation here use an s;
    /// COMINTERFACE spells those two with a z.
    /// </summary>
    public const string GENERALIZATION = "Generalization";
    public const string GUARD = "Guard";
    public const string MEMBER = "Member";
    public const string MESSAGEFLOW = "MessageFlow";
    public const string OBJECT = "Object";
    public const string OBJECTFLOW = "ObjectFlow";
    public const string PACKAGE = "Package";
    public const string PROCESSEVENT = "ProcessEvent";
    public const string REGION = "Region";
    public const string SEQUENCEFLOW = "SequenceFlow";
    public const string STARTSTATE = "StartState";
    public const string STATE = "State";
    public const string STATEMACHINE = "StateMachine";
    public const string STATETRANSITION = "StateTransition";
    public const string TASK = "Task";
    public const string TRANSITION = "Transition";
    public const string TRIGGER = "Trigger";
    public const string TYPE = "Type";
    public const string USECASE = "UseCase";
    public const string USECASEGENERALISATION = "UseCaseGeneralisation";
    public const string VARIABLE = "Variable";

    // Im Entitaetsmetamodell definiert
    public const string ATTRIBUTE = "Attribute";
    public const string FILE_STREAM_ATTRIBUTE = "FileStreamAttribute";
    public const string VIEWATTRIBUTE = "ViewAttribute";
    public const string INTERFACE = "Interface";
    public const string CLASS = "Class";
    public const string METHOD = "Method";
    public const string PROPERTY = "Property";
    public const string SOURCE_FILE = "SourceFile";
    public const string ENUMERATION = "Enumeration";
    public const string BUSINESS_ENUMERATION = "BusinessEnumeration";
    public const string MODEL_ENUMERATION = "ModelEnumeration";
    public const string ENUMERATIONVALUE = "EnumerationValue";
    public const string BINDING = "Binding";

    public const string QUERY = "Query";
    public const string CMD_DEPENDENCY = "CmdDependency";
    public const string BUSINESS_ENTITY = "BusinessEntity";
    /// <summary>
    /// The value is the bare word Stereotype, despite the doubled constant name.
    /// </summary>
    public const string STEREOTYPE_STEREOTYPE = "Stereotype";
    public const string STEREOTYPE_COMPOSITION = "StereotypeComposition";

    // Im Entitaetsmetamodell für Anwendungsmuster definiert
    public const string DOMAIN_ENTITY = "DomainEntity";
    public const string DOMAIN_ENTITY_WRAPPER = "DomainEntityWrapper";

    public const string VIEW_DATA = "ViewData";
    public const string VIEW_DATA_SERVICE = "ViewDataService";
    public const string VIEW_MODEL = "ViewModel";
    public const string VIEW_MODEL_COMMAND = "ViewModelCommand";
    public const string BUSINESS_VIEW = "BusinessView";

    public const string CLASS_EXTENSION_POINT = "ClassExtensionPoint";

    /// <summary>
    /// These two values contain spaces, unlike every other name in this class.
    /// </summary>
    public const string PLATFORM_SPECIFIC_COMPONENT = "Platform Specific Component";
    public const string PLATFORM_SPECIFIC_TRANSFORMATION = "Platform Specific Transformation";

    public const string NHIBERNATE_CLASS = "NHibernateClass";
    public const string ENTITY_REVISION = "EntityRevision";

  }
}
