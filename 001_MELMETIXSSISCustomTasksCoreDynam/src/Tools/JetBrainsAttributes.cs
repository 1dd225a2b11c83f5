using System;

// ReSharper disable CheckNamespace
// ReSharper disable InconsistentNaming 
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Combines 1, 2 and 4 into 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        /// <summary>
        /// Combines Itself and Members into 3.
        /// </summary>
        WithMembers = Itself | Members,
        Members = 2,
    }
}
