namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseSchemaGenerator
{
    using System;
    using System.Linq;

    /// <summary>
    /// DatabaseSchemaGenerator &lt;base directory&gt; &lt;create script&gt; &lt;drop script&gt;
    /// &lt;delete script&gt; &lt;entity assembly&gt;...: writes the three scripts from the mappings of
    /// the entity assemblies, in the dialect the configuration file names. The server's build runs
    /// it on the server's entity assemblies.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 5)
            {
                Console.Error.WriteLine("DatabaseSchemaGenerator <base directory> <create script> <drop script> <delete script> <entity assembly>...");
                return 1;
            }

            new DatabaseSchemaGenerator(args[0], args.Skip(4).ToList(), args.Skip(1).Take(3).ToList());
            return 0;
        }
    }
}
