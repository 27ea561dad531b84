/*
 * Adapts two delegates to WPF's ICommand: Execute calls the action, and CanExecute calls the
 * predicate, with a null predicate meaning always executable. CanExecuteChanged subscribes
 * straight to CommandManager.RequerySuggested. WPF therefore re-asks CanExecute when it sees input
 * or focus changes, not when view model state changes.
 */
using System;
using System.Windows.Input;

namespace WTwitter.ViewModel
{
	/// <summary>
	/// 処理をデリゲートで受け取るコマンド
	/// </summary>
	public class RelayCommand : ICommand
	{
		public RelayCommand(Action<object> execute)
			: this(execute, null)
		{
		}

		/// <param name="canExecute">nullなら常に実行可能</param>
		public RelayCommand(Action<object> execute, Predicate<object> canExecute)
		{
			_execute = execute;
			_canExecute = canExecute;
		}

		public bool CanExecute(object parameter)
		{
			return _canExecute == null || _canExecute(parameter);
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public void Execute(object parameter)
		{
			_execute(parameter);
		}

		#region Private Fields

		private readonly Action<object> _execute;
		private readonly Predicate<object> _canExecute;

		#endregion
	}
}
