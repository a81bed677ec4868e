using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RiaServices.Tests")]
