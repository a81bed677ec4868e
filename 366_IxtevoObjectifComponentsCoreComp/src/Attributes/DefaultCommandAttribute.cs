/*
 * Marks a command class as a default command, carrying a client kind, a priority and the
 * RestrictedForStrgOrShiftExecution flag; every shorter constructor passes its values on to the
 * three-argument one.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes
{
	/// <summary>
	/// Defaults are ClientKind.Client, priority 0 and no restriction; each shorter constructor fixes
	/// the unnamed values to these.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, AllowMultiple = false )]
	public class DefaultCommandAttribute : Attribute
	{
		public ClientKind ClientKind { get; set; }
        public int Priority { get; set; }
        /// <summary>
        /// Get-only, so unlike ClientKind and Priority it cannot be set as a named attribute
        /// argument; only a constructor can set it.
        /// </summary>
        public bool RestrictedForStrgOrShiftExecution { get; }


        public DefaultCommandAttribute( ) :
            this( ClientKind.Client, 0, false )
		{
		}

        public DefaultCommandAttribute(bool restrictedForStrgOrShiftExecution) :
            this(ClientKind.Client, 0, restrictedForStrgOrShiftExecution)
        {
        }


        public DefaultCommandAttribute( ClientKind clientKind ) :
            this( clientKind, 0, false )
        {
		}

		public DefaultCommandAttribute( int priority ) :
            this( ClientKind.Client, priority, false)
		{
		}

		/// <summary>
		/// Priority is stored as given, with no range check.
		/// </summary>
		public DefaultCommandAttribute( ClientKind clientKind, int priority, bool restrictedForStrgOrShiftExecution )
		{
            ClientKind = clientKind;
            Priority = priority;
            RestrictedForStrgOrShiftExecution = restrictedForStrgOrShiftExecution;
        }
	}
}
