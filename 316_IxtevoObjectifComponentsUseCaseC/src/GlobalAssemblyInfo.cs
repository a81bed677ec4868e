using System.Reflection;

[assembly: AssemblyVersion("2.20.2.0")]
