// Stand-in for Actipro's .NET language add-on as the script editor uses it: a project assembly
// that collects the assemblies whose types code completion would know, and the VB syntax language
// that such project assemblies are registered with (the stand-in has no code completion).
using System.Collections.Generic;
using System.Reflection;
using ActiproSoftware.Text.Languages.DotNet.Reflection;

namespace ActiproSoftware.Text.Languages.DotNet.Reflection
{
    public interface IProjectAssembly
    {
        ICollection<Assembly> AssemblyReferences { get; }
    }
}

namespace ActiproSoftware.Text.Languages.VB.Implementation
{
    public class VBProjectAssembly : IProjectAssembly
    {
        public VBProjectAssembly(string assemblyName)
        {
        }

        public ICollection<Assembly> AssemblyReferences { get; } = new List<Assembly>();
    }

    public class VBSyntaxLanguage : ISyntaxLanguage
    {
        /// <summary>
        /// The stand-in has no code completion, so nothing reads the registered assemblies.
        /// </summary>
        public void RegisterProjectAssembly(IProjectAssembly projectAssembly)
        {
        }
    }
}
