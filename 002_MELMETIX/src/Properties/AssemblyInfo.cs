using System.Runtime.CompilerServices;

// The FO core reaches the internal AX7 readers it casts to; the tests reach the internal rules.
[assembly: InternalsVisibleTo("MELMETIX.SSIS.CustomTasks.CoreDynamics365FO")]
[assembly: InternalsVisibleTo("MELMETIX.Tests")]
