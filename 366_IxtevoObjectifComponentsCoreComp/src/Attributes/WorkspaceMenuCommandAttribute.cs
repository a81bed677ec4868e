/*
 * Tags a command class with a menu group name and a weight, and reads those tags back from a type
 * through reflection.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes
{
	[AttributeUsage( AttributeTargets.Class, AllowMultiple = false )]
	public class WorkspaceMenuCommandAttribute : Attribute
	{
        public WorkspaceMenuCommandAttribute( string commandGroupName, long commandWeight )
		{
            GroupName = commandGroupName;
            CommandWeight = commandWeight;
		}

		public string GroupName { get; private set; }
        public long CommandWeight { get; private set; }

		public static WorkspaceMenuCommandAttribute[] GetFromType( Type commandType )
		{
			if( commandType == null )
			{
				throw new ArgumentNullException( "commandType" );
			}

			// Inherited attributes are not searched, and a type without the attribute yields an
			// empty array.
			return (WorkspaceMenuCommandAttribute[])commandType.GetCustomAttributes( typeof( WorkspaceMenuCommandAttribute ), false );
		}
	}
}
