/*
 * Stand-in for the AsyncAwaitBestPractices.MVVM package, which no registry here serves. An
 * AsyncCommand runs its Func<Task> from ICommand.Execute; an exception it throws resumes on the
 * caller's context, the UI thread's dispatcher for a button, and so reaches
 * Application.DispatcherUnhandledException.
 */
using System.Windows.Input;

namespace AsyncAwaitBestPractices.MVVM
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync();
    }

    public class AsyncCommand : IAsyncCommand
    {
        private readonly Func<Task> _execute;

        public AsyncCommand(Func<Task> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => true;

        public Task ExecuteAsync() => _execute();

        public async void Execute(object parameter) => await ExecuteAsync();
    }
}
