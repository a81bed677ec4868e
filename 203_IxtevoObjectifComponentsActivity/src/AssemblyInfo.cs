using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTrademark("")]
[assembly: Guid("B105E0DD-31FC-47C6-9054-F574D4CA3D30")]
[assembly: AssemblyVersion("2.20.2.0")]
