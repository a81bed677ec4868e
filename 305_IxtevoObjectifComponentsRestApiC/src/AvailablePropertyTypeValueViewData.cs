/*
 * Carries one selectable property type value as a data contract, with Name as its one declared
 * member.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    /// <summary>
    /// The contract namespace is part of the serialized form, so both ends must agree on it.
    /// </summary>
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class AvailablePropertyTypeValueViewData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember] public string Name { get; set; }

        #endregion Properties
    }
}
