/*
 * Defines a serializable prompt entry that pairs a prompt string with a long Position. Both
 * members are auto-properties marked DataMember, and nothing here keeps positions unique or
 * ordered. Position defaults to 0, so entries left unset all share that value, and any sorting by
 * position falls to the readers.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;

[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
public class ConfigurableAiAssistantDialogPromptViewData : ViewData
{
  #region Properties

  /////////////////////////////////////////////////////////////////////////////////
  // Name Position
  /////////////////////////////////////////////////////////////////////////////////
  #region Position Property

  [DataMember]
  public long Position
  { 
    get;
    set;
  }

  #endregion Position Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name Prompt
  /////////////////////////////////////////////////////////////////////////////////
  #region Prompt Property

  [DataMember]
  public string Prompt
  { 
    get;
    set;
  }

  #endregion Prompt Property
  #endregion Properties
}
