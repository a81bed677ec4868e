using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
