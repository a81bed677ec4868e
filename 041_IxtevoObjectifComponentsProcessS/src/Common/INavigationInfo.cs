/*
 * Describes a navigable member: its name, declaring type, target type and stereotype name, its
 * localization key and display name, and how to read its value from an object within a session.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common
{
    #region interface

    internal interface INavigationInfo
    {
        string Name { get; }

        Type DeclaringType { get; }

        Type TargetType { get; }

        string StereoTypeName { get; }

        LocalizationKeyInfo GetLocalizationKeyInfo();

        object GetValue(RiaSession session, object obj);

        string GetDisplayName();
    }

    #endregion
}
