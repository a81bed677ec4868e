/*
 * Defines a serializable data contract for one element handled by the AI assistant. It carries the
 * element's name, an id string, the stereotype name and id, the super stereotype name, a selection
 * flag, the element as a JSON string, a description, and a nested list of
 * AiAssistantItemElementPropertyViewData entries. The class only carries data: every member is an
 * auto-property marked DataMember, and the Properties collection links each element to its keyed
 * property entries. Reference-typed members start as null and IsSelected starts as false until a
 * caller sets them.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;

/// <summary>
/// This class shares its contract Namespace with the other view data classes here. Both serializing
/// sides need the same value, or the element no longer matches the expected contract.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
public class AiAssistantItemElementViewData : ViewData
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
    // Name GeneratedAiAssistantId
    /////////////////////////////////////////////////////////////////////////////////
    #region GeneratedAiAssistantId Property

    [DataMember]
    public string GeneratedAiAssistantId
    {
        get;
        set;
    }

    #endregion GeneratedAiAssistantId Property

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
    // Name SuperStereoTypeName
    /////////////////////////////////////////////////////////////////////////////////
    #region SuperStereoTypeName Property

    [DataMember]
    public string SuperStereoTypeName
    {  
        get;
        set;
    }

    #endregion SuperStereoTypeName Property

    /////////////////////////////////////////////////////////////////////////////////
    // Name IsSelected
    /////////////////////////////////////////////////////////////////////////////////
    #region IsSelected Property

    [DataMember]
    public bool IsSelected
    {
        // A bool defaults to false, so an element whose sender never sets this flag arrives
        // unselected.
        get;
        set;
    }

    #endregion IsSelected Property

    /////////////////////////////////////////////////////////////////////////////////
    // Name GeneratedElementAsJSON
    /////////////////////////////////////////////////////////////////////////////////
    #region GeneratedElementAsJSON Property

    [DataMember]
    public string GeneratedElementAsJSON
    { 
        // Carries the whole element as a single JSON string. Nothing in the class parses or
        // validates it, so its shape is fixed only by the code that writes and reads it.
        get;
        set;
    }

    #endregion GeneratedElementAsJSON Property

    /////////////////////////////////////////////////////////////////////////////////
    // Name Description
    /////////////////////////////////////////////////////////////////////////////////
    #region Description Property

    [DataMember]
    public string Description
    { 
        get;
        set;
    }

    #endregion Description Property

    /////////////////////////////////////////////////////////////////////////////////
    // Name Properties
    /////////////////////////////////////////////////////////////////////////////////
    #region Properties Property

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<AiAssistantItemElementPropertyViewData> Properties
    { 
        // There is no initializer, so the collection is null until assigned, and code that walks
        // an element's properties must check for null first.
        get;
        set;
    }

    #endregion Properties Property
    #endregion Properties
}
