/*
 * Pairs a CLR Type with an IStereoType, both fixed at construction. No equality override is
 * defined, so instances compare by reference.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.DataObjects
{
    public class AiAssistantTypeInfo
    {
        public AiAssistantTypeInfo(Type type, IStereoType stereoType)
        {
            Type = type;
            StereoType = stereoType;
        }

        public Type Type { get; }
        public IStereoType StereoType { get; }
    }
}
