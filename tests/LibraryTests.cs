/*
 * Checks the MVVMHelpers base view model and its commands: that a change notification takes its
 * name from the member in a lambda, and that the typed and untyped delegate commands pass calls on
 * to the delegates they were built with.
 */
using System.Collections.Generic;
using MVVMHelpers;
using MVVMHelpers.Commands;
using Xunit;

public class LibraryTests
{
    private class ViewModel : BaseViewModel
    {
        public int Field;
        public int Property { get; set; }

        public void RaiseBoth()
        {
            RaisePropertyChanged(() => Property);
            RaisePropertyChanged(() => Field);
        }
    }

    [Fact]
    public void RaisePropertyChangedNamesTheLambdasPropertyAndNothingForAField()
    {
        var viewModel = new ViewModel();
        var raised = new List<string>();
        viewModel.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
        viewModel.RaiseBoth();
        // The field lambda still raises an event, but with an empty name rather than "Field", so
        // both the order and the count of names are checked.
        Assert.Equal(new[] { "Property", "" }, raised);
    }

    [Fact]
    public void TypedCommandHandsItsArgumentToBothDelegates()
    {
        var seen = new List<string>();
        var command = new DelegateCommand<string>(s => seen.Add("run " + s), s => { seen.Add("can " + s); return s == "a"; });
        Assert.True(command.CanExecute("a"));
        // The cast to ICommand checks that the interface's object-typed CanExecute also hands its
        // argument to the same predicate.
        Assert.False(((System.Windows.Input.ICommand)command).CanExecute("b"));
        command.Execute("c");
        Assert.Equal(new[] { "can a", "can b", "run c" }, seen);
    }

    [Fact]
    public void PlainCommandIgnoresItsArgumentAndRunsItsDelegates()
    {
        int runs = 0;
        var command = new DelegateCommand(() => runs++, () => runs < 2);
        command.Execute();
        command.Execute("ignored");
        Assert.False(command.CanExecute());
        Assert.False(command.CanExecute("ignored"));
        // After two runs the counter is 2, so the predicate runs < 2 reports false with or without
        // an argument.
        Assert.Equal(2, runs);
    }
}
