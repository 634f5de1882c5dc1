using System.Reflection;
using CalvoVia;
using CalvoVia.Functions;
using CalvoVia.Project;
using CalvoVia.Server;
using Xunit;
using Kind = CalvoVia.Functions.CompressAndSerializer.ESerializerType;

namespace Program.Tests.PrinoVia
{
    /// <summary>
    /// The designer's jobs through the connector: scripts, ultimate rows and columns, maps and serial print subsets.
    /// </summary>
    public partial class WcfConnectorTests
    {
        [Fact(Timeout = 60000)]
        public async Task ProjectScriptCompilesToAnAssemblyAndAFaultyOneToItsErrors()
        {
            var connector = await OpenProjectAsync("demo");
            // As EditGlobalScriptCommand writes the project's script and StarMainPage.CompileAssembly reads the answer.
            var script = ScriptsPlus.FinalizeAndInsertImports(ScriptsPlus.CleanImports("") + "\r\nPublic Class CodePresentation2\r\nInherits CodePresentation\r\n"
                + "Public Sub InitCodePresentation2(ByVal project As StarMainPage)\r\nStarMainPage = project\r\nEnd Sub\r\nEnd Class\r\n", false);

            var compiled = await connector.CompileAssembly(true, script, "global");
            var faulty = await connector.CompileAssembly(false, script.Replace("End Sub", "End Function"), "global");

            Assert.DoesNotContain(Errors(compiled), e => e.isError);
            Assert.NotNull(Assembly.Load(compiled.Data).GetType("CodePresentation2"));
            Assert.Null(faulty.Data);
            Assert.Contains(Errors(faulty), e => e.isError && e.Line == script.Split("\r\n").ToList().FindIndex(l => l == "End Sub") + 1);
        }

        private static List<StarCompileError> Errors(ServerData answer)
        {
            return (List<StarCompileError>)CompressAndSerializer.Deserialize<List<StarCompileError>>(answer.Data2, out _, Kind.CompressedBinary);
        }
    }
}
