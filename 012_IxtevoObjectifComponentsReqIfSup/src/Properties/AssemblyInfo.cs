using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ComponentServices.Tests")]
