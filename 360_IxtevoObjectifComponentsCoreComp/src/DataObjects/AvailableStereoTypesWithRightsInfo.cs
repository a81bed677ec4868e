/*
 * Groups three stereotype lists: context stereotypes, those with create right and those with edit
 * right. The parameterless constructor gives each its own empty list. The lists are set only
 * through the constructors, but their contents can still be changed.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects
{
    public class AvailableStereoTypesWithRightsInfo
    {
        public AvailableStereoTypesWithRightsInfo() : this(new List<IStereoType>(), new List<IStereoType>(), new List<IStereoType>())
        {
        }

        public AvailableStereoTypesWithRightsInfo(IList<IStereoType> contextStereoTypes, IList<IStereoType> stereoTypesWithCreateRight, IList<IStereoType> stereoTypesWithEditRight)
        {
            ContextStereoTypes = contextStereoTypes;
            StereoTypesWithCreateRight = stereoTypesWithCreateRight;
            StereoTypesWithEditRight = stereoTypesWithEditRight;
        }

        public IList<IStereoType> ContextStereoTypes { get; }

        public IList<IStereoType> StereoTypesWithCreateRight { get; }

        public IList<IStereoType> StereoTypesWithEditRight { get; }
    }
}
