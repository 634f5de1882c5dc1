/*
 * Drives SetupSerialPrintPdfViewModel through its save, save-as, delete and OK commands against
 * fakes for the main page, the server connector, the dialog service and the resources service.
 * Open wires these fakes so that the main page's definition list lives in a local variable the
 * view model can replace, and so that the connector records every list it is asked to store in
 * sent. Each test then checks what was sent, what the dialog holds and what the main page holds
 * afterwards.
 */
using System.Reflection;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.ViewModels;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.SerialPdf;
using Unity;
using VelnoNia;
using Xunit;

namespace Program.Tests.BelveRio
{
    public class SetupSerialPrintPdfViewModelTests
    {
        /// <summary>Answers the calls named in On and refuses any other.</summary>
        public class Fake : DispatchProxy
        {
            /// <summary>
            /// Maps a method name to its answer; property accessors arrive as get_ and set_ names
            /// because DispatchProxy routes them as ordinary method calls.
            /// </summary>
            public readonly Dictionary<string, Func<object[], object>> On = new Dictionary<string, Func<object[], object>>();

            /// <summary>
            /// A call with no entry throws NotSupportedException naming the method, so any member
            /// the test did not plan for surfaces at once.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                On.TryGetValue(targetMethod.Name, out var answer) ? answer(args) : throw new NotSupportedException(targetMethod.Name);

            public static T Make<T>(params (string Name, Func<object[], object> Answer)[] answers)
            {
                // DispatchProxy.Create returns an object that derives from Fake and implements T,
                // which is why the cast through object reaches its On table.
                var proxy = DispatchProxy.Create<T, Fake>();
                foreach (var (name, answer) in answers)
                {
                    ((Fake)(object)proxy).On[name] = answer;
                }
                return proxy;
            }
        }

        /// <summary>A saved definition with one page; its subset has an element only when asked.</summary>
        private static StarPresentationPagePrintDefs Definition(string name, bool element)
        {
            // The subset is always present; only its element list varies, and the tests below rely
            // on an empty list failing the save check.
            var subset = new StarSubset { SubsetElements = new List<StarSubsetElement>() };
            if (element)
            {
                subset.SubsetElements.Add(new StarSubsetElement { DimId = new DimId { MasterId = "d" } });
            }
            // The caption has the form PdfPrintDef.<name>.xml; the tests compare it directly and
            // read the name back by splitting on dots.
            return new StarPresentationPagePrintDefs
            {
                Caption = "PdfPrintDef." + name + ".xml",
                PrintDefs = { new StarPresentationPagePrintDef { PresPageName = "P", Subsets = new List<StarSubset> { subset } } }
            };
        }

        /// <summary>The dialog opened on the definitions; sent collects each list the save sends.</summary>
        private static SetupSerialPrintPdfViewModel Open(List<List<StarPresentationPagePrintDefs>> sent, params StarPresentationPagePrintDefs[] definitions) =>
            Open(sent, null, definitions);

        /// <summary>As above; a given storeFault makes the server's store fail with it.</summary>
        private static SetupSerialPrintPdfViewModel Open(List<List<StarPresentationPagePrintDefs>> sent, Exception storeFault, params StarPresentationPagePrintDefs[] definitions)
        {
            // CoreStaticInstances holds static state, so every Open replaces the container; only a
            // resources fake is registered in it.
            var container = new UnityContainer();
            container.RegisterInstance(Fake.Make<IResourcesService>());
            CoreStaticInstances.SetContainer(container);
            // defs is captured by both accessors below, so once the view model assigns a new list,
            // the getter returns that list; the assertions read StarMainPage to see it.
            var defs = definitions.ToList();
            var mainPage = Fake.Make<IStarMainPage>(
                ("get_PresProject", a => new PresProject { PageContents = new List<PageContent>() }),
                ("get_StarPresentationPagePrintDefinitions", a => defs),
                ("set_StarPresentationPagePrintDefinitions", a => defs = (List<StarPresentationPagePrintDefs>)a[0]),
                ("GetDimByMasterId", a => null));
            // The store records the list before answering, so sent also holds attempts that then
            // fail. The load answers fresh definitions rebuilt from the opening captions, each
            // with an element: for PdfPrintDef.A.xml, Split('.')[1] gives A, so it returns
            // Definition("A", true).
            var connector = Fake.Make<IWcfConnector>(
                ("SetPdfSerialDefinitionsAsync", a => { sent.Add((List<StarPresentationPagePrintDefs>)a[0]); return storeFault == null ? Task.CompletedTask : Task.FromException(storeFault); }),
                ("GetPdfSerialDefinitionsAsync", a => Task.FromResult(definitions.Select(d => Definition(d.Caption.Split('.')[1], true)).ToList())));
            var vm = new SetupSerialPrintPdfViewModel();
            // Every content dialog answers Ok and info dialogs complete at once, so confirmations
            // never hold up a command.
            vm.SetDialogService(Fake.Make<IDialogService>(
                ("ShowContentDialogWithResultAsync", a => Task.FromResult(DialogResult.Ok)),
                ("ShowInfoDialogAsync", a => Task.CompletedTask)));
            // The tests read SelectedSerialPrintDefinition right after this and find the first
            // definition, A, in it.
            vm.GetInformationFromStarMainProject(mainPage, connector);
            return vm;
        }

        [Fact]
        public void ASaveThatFailsTheCheckKeepsTheEditsInTheDialog()
        {
            var sent = new List<List<StarPresentationPagePrintDefs>>();
            var vm = Open(sent, Definition("A", false));
            var row = vm.SelectedSerialPrintDefinition;

            // Passing true sets IterationSubsetFirst on the selected definition, which gives the
            // save an edit to store.
            vm.CommandIterationChanger.Execute(true);
            vm.CommandSaveDefinition.Execute(row);

            // The subset without elements fails the check: nothing is sent, and the edited row stays.
            Assert.Empty(sent);
            // The same instance, not a reloaded copy, shows that the edited row was kept rather
            // than replaced.
            Assert.Same(row, Assert.Single(vm.SerialPrintingDefinitions));
            Assert.True(row.IterationSubsetFirst);
            Assert.Equal("PdfPrintDef.A.xml", row.Caption);
        }

        [Fact]
        public void OkWithASaveThatFailsTheCheckKeepsTheDialogOpen()
        {
            var vm = Open(new List<List<StarPresentationPagePrintDefs>>(), Definition("A", false));
            var closed = false;
            vm.SetClosingDelegate(w => closed = true);

            vm.CommandIterationChanger.Execute(true);
            // Ok saves first; because that save fails the check, the closing delegate is not
            // called and Dirty stays set.
            vm.CommandOk.Execute(null);

            Assert.False(closed);
            Assert.True(vm.Dirty);
        }

        [Fact]
        public void SaveAsKeepsTheOriginalBesideTheCopy()
        {
            var vm = Open(new List<List<StarPresentationPagePrintDefs>>(), Definition("A", false));

            // The copy's caption becomes PdfPrintDefNew.B, with no .xml suffix, and the original A
            // stays in the list beside it.
            vm.NewDefinitionName = "B";
            vm.CommandSaveAsDefinition.Execute(vm.SelectedSerialPrintDefinition);

            // The copy fails the check, so the main page's list is not reloaded.
            Assert.Equal(new[] { "PdfPrintDef.A.xml", "PdfPrintDefNew.B" }, vm.StarMainPage.StarPresentationPagePrintDefinitions.Select(d => d.Caption));
        }

        [Fact]
        public void DeletingADefinitionPageNeedsNoProjectPageSelected()
        {
            var vm = Open(new List<List<StarPresentationPagePrintDefs>>(), Definition("A", true));

            // The page is named P, the page of the definition's single print def; no project page
            // is selected, yet the page is still removed from the main page's list.
            vm.SelectedPageOfCurrentDefinition = new PageNameExtension("P", "P", null, null);
            vm.CommandDeletePage.Execute(vm.SelectedPageOfCurrentDefinition);

            Assert.Empty(vm.StarMainPage.StarPresentationPagePrintDefinitions[0].PrintDefs);
        }

        [Fact]
        public void DeletingASavedDefinitionSendsItsDeleteMarker()
        {
            var sent = new List<List<StarPresentationPagePrintDefs>>();
            var vm = Open(sent, Definition("A", true), Definition("B", true));

            // One store sends the whole list: A carries the PdfPrintDefDelete marker in its
            // caption and B is unchanged.
            vm.CommandDeteleDefinition.Execute(vm.SelectedSerialPrintDefinition);

            Assert.Equal(new[] { "PdfPrintDefDelete.A.xml", "PdfPrintDef.B.xml" }, Assert.Single(sent).Select(d => d.Caption));
        }

        [Fact]
        public void ADeleteTheServerFailsToStoreIsUndone()
        {
            var sent = new List<List<StarPresentationPagePrintDefs>>();
            // The store records the list and then fails with the TimeoutException, so exactly one
            // list is sent and A keeps its original caption in the dialog.
            var vm = Open(sent, new TimeoutException("connection lost"), Definition("A", true), Definition("B", true));

            vm.CommandDeteleDefinition.Execute(vm.SelectedSerialPrintDefinition);

            Assert.Single(sent);
            Assert.Equal("PdfPrintDef.A.xml", vm.SerialPrintingDefinitions[0].Caption);
        }

        [Fact]
        public void DeletingAllPagesOfADefinitionMarksTheDataChanged()
        {
            var vm = Open(new List<List<StarPresentationPagePrintDefs>>(), Definition("A", true));

            // The command takes no parameter; it empties the selected definition's pages and sets
            // Dirty.
            vm.CommandDeleteAllPages.Execute(null);

            Assert.Empty(vm.SelectedSerialPrintDefinition.PrintDefs);
            Assert.True(vm.Dirty);
        }

        [Fact]
        public void AfterASaveTheMainPageHoldsTheReloadedDefinitions()
        {
            var sent = new List<List<StarPresentationPagePrintDefs>>();
            var vm = Open(sent, Definition("A", true));

            vm.CommandIterationChanger.Execute(true);
            // A save that passes the check is followed by a reload from
            // GetPdfSerialDefinitionsAsync.
            vm.CommandSaveDefinition.Execute(vm.SelectedSerialPrintDefinition);

            // Deleting a subset edits the main page's list by index; it must be the one now shown.
            Assert.Same(vm.SelectedSerialPrintDefinition.PrintDefs, vm.StarMainPage.StarPresentationPagePrintDefinitions[0].PrintDefs);
        }
    }
}
