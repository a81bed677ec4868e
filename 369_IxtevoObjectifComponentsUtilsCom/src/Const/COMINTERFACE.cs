/*
 * Holds the names of model element interfaces as string constants, covering activity graphs,
 * actors, use cases, business processes, state machines, packages, types, classes and class
 * members. The values are plain text, so any code comparing against them has to match the spelling
 * exactly as written here. The spelling is not uniform across the set, and a few values drop the
 * leading I, so each value must be used exactly as written.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Const {
  public abstract class COMINTERFACE {

    public const string IACTIVITYGRAPH = "IActivityGraph";
    public const string IACTIVITYGRAPHACTION = "IActivityGraphAction";
    public const string IACTIVITYGRAPHACTIVITY = "IActivityGraphActivity";
    public const string IACTIVITYGRAPHSTATE = "IActivityGraphState";
    public const string IACTIVITYGRAPHFORKJOIN = "IActivityGraphForkJoin";
    public const string IACTIVITYGRAPHOBJECTFLOW = "IActivityGraphObjectFlow";
    public const string IACTIVITYGRAPHTRANSITION = "IActivityGraphTransition";
    public const string IACTOR = "IActor";
    public const string IACTORGENERALIZATION = "IActorGeneralization";
    public const string IAGGREGATION = "IAggregation";
    public const string IASSOCIATION = "IAssociation";
    public const string IBUSINESSPROCESS = "IBusinessProcess";
    public const string IBUSINESSPROCESSDATAOBJECT = "IBusinessProcessDataObject";
    public const string ISTATE = "IState";
    public const string IDEPENDSRELATIONSHIP = "IDependsRelationship";
    public const string ICOMMUNICATESRELATIONSHIP = "ICommunicatesRelationship";
    public const string IUSESRELATIONSHIP = "IUsesRelationship";
    public const string IEXTENDSRELATIONSHIP = "IExtendsRelationship";
    public const string IFUNCTION = "IFunction";
    public const string IGATEWAY = "IGateway";
    /// <summary>
    /// Spelled with an s, while IActorGeneralization and IUseCaseGeneralization above use a z.
    /// </summary>
    public const string IGENERALISATION = "IGeneralisation";
    public const string IFLOW = "IFlow";
    public const string IPACKAGE = "IPackage";
    public const string IEVENT = "IEvent";
    public const string IREGION = "IRegion";
    public const string ISTATEMACHINE = "IStateMachine";
    public const string ITRANSITION = "ITransition";
    public const string ITASK = "ITask";
    public const string ITRIGGER = "ITrigger";
    public const string ITYPE = "IType";
    public const string IUSECASE = "IUseCase";
    public const string IUSECASEGENERALIZATION = "IUseCaseGeneralization";
    public const string IVARIABLE = "IVariable";
    public const string IATTRIBUTE = "IAttribute";
    public const string ICLASS = "IClass";
    public const string IMETHOD = "IMethod";
    public const string ICLASSPROPERTY = "IClassProperty";
    /// <summary>
    /// Unlike most values here, this one has no leading I, so it matches only the bare SourceFile
    /// name.
    /// </summary>
    public const string ISOURCEFILE = "SourceFile";
    public const string IENUMERATION = "IEnumeration";
    public const string IENUMERATIONVALUE = "IEnumerationValue";
    /// <summary>
    /// Also carries no leading I, and its text equals STEREOTYPE.CLASS_EXTENSION_POINT.
    /// </summary>
    public const string CLASSEXTENSIONPOINT = "ClassExtensionPoint";
  }

}
