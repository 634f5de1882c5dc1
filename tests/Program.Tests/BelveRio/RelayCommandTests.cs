/*
 * Checks the untyped and typed relay commands: Execute runs the given action, CanExecute asks the
 * given predicate, and RaiseCanExecuteChanged fires CanExecuteChanged.
 */
using System.Windows.Input;
using BelveRio.Commanding;
using Xunit;

namespace Program.Tests.BelveRio
{
    public class RelayCommandTests
    {
        [Fact]
        public void RunsItsActionAndAsksItsPredicate()
        {
            var runs = 0;
            var enabled = false;
            var command = new RelayCommand(() => runs++, () => enabled);
            var raised = 0;
            // Setting enabled alone raises nothing. Only the explicit RaiseCanExecuteChanged call
            // does, so raised ends at 1.
            command.CanExecuteChanged += (s, e) => raised++;

            Assert.False(command.CanExecute(null));
            enabled = true;
            command.RaiseCanExecuteChanged();
            Assert.True(command.CanExecute(null));
            command.Execute(null);

            Assert.Equal(1, runs);
            Assert.Equal(1, raised);
            // Without a predicate the command is always enabled, while a null action is refused at
            // construction.
            Assert.True(new RelayCommand(() => { }).CanExecute(null));
            Assert.Throws<ArgumentNullException>(() => new RelayCommand(null));
        }

        [Fact]
        public void TypedCommandDisablesOnAParameterOfTheWrongTypeButThrowsWhenRunWithIt()
        {
            int? got = null;
            // The command is used through ICommand, so the parameter arrives as object, as it does
            // from a binding.
            ICommand command = new RelayCommand<int>(x => got = x, x => x > 0);

            Assert.True(command.CanExecute(5));
            Assert.False(command.CanExecute(-1));
            // A string or null parameter is not an int, so CanExecute answers false instead of
            // throwing; Execute does cast, and throws.
            Assert.False(command.CanExecute("5"));
            Assert.False(command.CanExecute(null));
            command.Execute(7);
            Assert.Equal(7, got);
            Assert.Throws<InvalidCastException>(() => command.Execute("7"));

            // Without an action the command does nothing.
            new RelayCommand<string>(null).Execute("x");
        }
    }
}
