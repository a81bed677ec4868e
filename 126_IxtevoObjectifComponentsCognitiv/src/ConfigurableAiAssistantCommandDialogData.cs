/*
 * Defines a serializable description of an AI assistant command. It holds the command's name,
 * stereotype name and id, whether it sits at the top level of a context menu, the menu group name,
 * an icon as raw bytes, a localizations string, a weight, and a nested
 * ConfigurableAiAssistantContextTypeViewData. The class carries data only, and every member is an
 * auto-property marked DataMember. Defaults follow the language: null for references and the byte
 * array, false for the flag, and 0 for Weight.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;

[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
public class ConfigurableAiAssistantCommandDialogData : ViewData
{
  #region Properties

  /////////////////////////////////////////////////////////////////////////////////
  // Name Name
  /////////////////////////////////////////////////////////////////////////////////
  #region Name Property

  [DataMember]
  public string Name
  { 
    get;
    set;
  }

  #endregion Name Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name StereoTypeName
  /////////////////////////////////////////////////////////////////////////////////
  #region StereoTypeName Property

  [DataMember]
  public string StereoTypeName
  { 
    get;
    set;
  }

  #endregion StereoTypeName Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name StereoTypeId
  /////////////////////////////////////////////////////////////////////////////////
  #region StereoTypeId Property

  [DataMember]
  public EntityId StereoTypeId
  { 
    get;
    set;
  }

  #endregion StereoTypeId Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name IsTopLevelCommandInContextMenu
  /////////////////////////////////////////////////////////////////////////////////
  #region IsTopLevelCommandInContextMenu Property

  [DataMember]
  public bool IsTopLevelCommandInContextMenu
  { 
    // The flag is false by default, so a command sent without setting it is not flagged as top
    // level.
    get;
    set;
  }

  #endregion IsTopLevelCommandInContextMenu Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name ContextMenuGroupName
  /////////////////////////////////////////////////////////////////////////////////
  #region ContextMenuGroupName Property

  [DataMember]
  public string ContextMenuGroupName
  { 
    get;
    set;
  }

  #endregion ContextMenuGroupName Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name Icon
  /////////////////////////////////////////////////////////////////////////////////
  #region Icon Property

  [DataMember]
  public byte[] Icon
  { 
    // The icon is raw bytes with no format checks. Null means no icon was supplied, and readers
    // must treat an empty array as a separate case.
    get;
    set;
  }

  #endregion Icon Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name Localizations
  /////////////////////////////////////////////////////////////////////////////////
  #region Localizations Property

  [DataMember]
  public string Localizations
  { 
    get;
    set;
  }

  #endregion Localizations Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name Weight
  /////////////////////////////////////////////////////////////////////////////////
  #region Weight Property

  [DataMember]
  public long Weight
  { 
    // A long that defaults to 0. Nothing here orders or limits it, so any ranking by weight is
    // done by the code that reads it.
    get;
    set;
  }

  #endregion Weight Property

  /////////////////////////////////////////////////////////////////////////////////
  // Name ConfigurableAiAssistant
  /////////////////////////////////////////////////////////////////////////////////
  #region ConfigurableAiAssistant Property

  [DataMember]
  [ViewDataChildView]
  public ConfigurableAiAssistantContextTypeViewData ConfigurableAiAssistant
  { 
    // A single nested object rather than a collection, null until assigned.
    get;
    set;
  }

  #endregion ConfigurableAiAssistant Property
  #endregion Properties
}
