/*
 * Translates a stereotype name into the name of the model interface type for elements of that
 * stereotype, using a static dictionary that is filled on first access. Keys match exactly with
 * the default case-sensitive string comparer. For an unknown name the result is null, not the
 * empty string it starts as, because TryGetValue overwrites its out argument with the default
 * value when the key is absent.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert;
using Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.MetaTransformer;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils
{
    public class StereoTypeToComInterfaceMapper
    {
        #region Enum to string specific for this mapper

        /// <summary>
        /// Null until the first read of StringMap, which triggers InitStringMap.
        /// </summary>
        private static IDictionary<string, string> _stringMap;

        private static IDictionary<string, string> StringMap
        {
            get 
            {
                if (_stringMap == null)
                {
                    InitStringMap();
                }

                return StereoTypeToComInterfaceMapper._stringMap; 
            }
        }
        
        private static void InitStringMap()
        {
            // The field is assigned before the Add calls, so the StringMap getter used by each Add
            // sees a non-null field and does not call InitStringMap again.
            _stringMap = new Dictionary<string, string>();

            // Several stereotypes share one interface, so the map cannot be inverted:
            // DecisionState and StartState both give IActivityGraphState, MessageFlow and
            // SequenceFlow give IFlow, and Interface and Class give IClass. Add throws on a
            // repeated key, so each stereotype name may appear only once.
            StringMap.Add("Action", "IActivityGraphActivity");
            StringMap.Add("Activity", "IActivityGraph");
            StringMap.Add("Actor", "IActor");
            StringMap.Add("ActorGeneralisation", "IActorGeneralization");
            StringMap.Add("Aggregation", "IAggregation");
            StringMap.Add("Association", "IAssociation");
            StringMap.Add("BusinessProcess", "IBusinessProcess");
            StringMap.Add("DecisionState", "IActivityGraphState");
            StringMap.Add("DependsRelationship", "IDependsRelationship");
            StringMap.Add("ForkJoinState", "IActivityGraphForkJoin");
            StringMap.Add("Function", "IFunction");
            StringMap.Add("Gateway", "IGateway");
            StringMap.Add("Generalization", "IGeneralisation");
            StringMap.Add("MessageFlow", "IFlow");
            StringMap.Add("Object", "IBusinessProcessDataObject");
            StringMap.Add("ObjectFlow", "IActivityGraphObjectFlow");
            StringMap.Add("Package", "IPackage");
            StringMap.Add("ProcessEvent", "IEvent");
            StringMap.Add("Region", "IRegion");
            StringMap.Add("SequenceFlow", "IFlow");
            StringMap.Add("StartState", "IActivityGraphState");
            StringMap.Add("State", "IState");
            StringMap.Add("StateMachine", "IStateMachine");
            StringMap.Add("StateTransition", "ITransition");
            StringMap.Add("Task", "ITask");
            StringMap.Add("Transition", "IActivityGraphTransition");
            StringMap.Add("Trigger", "ITrigger");
            StringMap.Add("Type", "IType");
            StringMap.Add("UseCase", "IUseCase");
            StringMap.Add("UseCaseGeneralisation", "IUseCaseGeneralization");
            StringMap.Add("Variable", "IVariable");
            StringMap.Add("Attribute", "IAttribute");
            StringMap.Add("Interface", "IClass");
            StringMap.Add("Class","IClass");
            StringMap.Add("Method", "IMethod");
            StringMap.Add("Property", "IClassProperty");
            StringMap.Add("Enumeration","IEnumeration");
            StringMap.Add("EnumerationValue","IEnumerationValue");
            StringMap.Add("SourceFile", "SourceFile");
            StringMap.Add("ClassExtensionPoint", "ClassExtensionPoint");
        }

        #endregion

        /// <summary>
        /// Example: "Action" returns "IActivityGraphActivity", while "action" returns null because
        /// keys are case-sensitive. A null argument makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public static string GetComInterface(string StereoType) 
        {
            string value = string.Empty;
            StringMap.TryGetValue(StereoType, out value);
            return value;
        }
    }
}
