using System.Reflection;

// The same company, product and version as the bootstrap, so both programs use one data folder
// (Application.CommonAppDataPath is taken from the program started).
[assembly: AssemblyTitle("Cli")]
[assembly: AssemblyCompany("ISUPOS")]
[assembly: AssemblyProduct("Kassa")]
[assembly: AssemblyVersion("3.0.0.0")]
