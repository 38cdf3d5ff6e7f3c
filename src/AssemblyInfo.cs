using System.Reflection;

[assembly: AssemblyFileVersion(GlobalConstants.OfficeVersionMajorString + ".0.0.0")]
