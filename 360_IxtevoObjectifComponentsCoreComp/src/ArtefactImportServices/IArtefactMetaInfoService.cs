/*
 * Declares a service that is set up once through Init with a session, then reports an artefact
 * type, its owner type, whether it has an identifier, and its property infos.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices
{
    public interface IArtefactMetaInfoService
    {

        bool HasIdentifier { get; }

        Type ArtefactType { get; }

        Type OwnerType { get; }

        void Init(RiaSession session);

        IEnumerable<ArtefactPropertyInfo> GetArtefactPropertyInfos();

    }
}
