/*
 * Describes a command view: the parent component entity, two Guids for the extended view and the
 * command view itself, and the list of commands it holds.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionInfos
{
    class CommandViewTypeInfo
    {
        #region ctor

        /// <summary>
        /// Commands starts as an empty list so callers can add to it straight away; the public
        /// setter can still replace it, including with null.
        /// </summary>
        public CommandViewTypeInfo()
        {
            Commands = new List<CommandTypeInfo>();
        }

        #endregion

        #region Properties

        public EntityComponent.Entities.Component ParentComponent { get; set; }

        public Guid ExtendedViewUuid { get; set; }

        public Guid CommandViewUuid { get; set; }

        public List<CommandTypeInfo> Commands { get; set; }

        #endregion
    }
}
