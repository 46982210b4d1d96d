/*
 * Bundles one piece of state with begin, rollback and commit actions; when Transaction calls the
 * matching method, that action receives the same state.
 */
using System;

namespace miriNex.Setup.FileSystem
{
	internal class TransactionStep<T>
	{
		/// <summary>
		/// Rollback comes before commit in the argument order, unlike the order of the methods
		/// below.
		/// </summary>
		public static TransactionStep<T> Create(T sharedState, Action<T> beginAction, Action<T> rollbackAction, Action<T> commitAction)
		{
			return new TransactionStep<T>(sharedState, beginAction, rollbackAction, commitAction);
		}

		private TransactionStep(T sharedState, Action<T> beginAction, Action<T> rollbackAction, Action<T> commitAction)
		{
			_sharedState = sharedState;
			_beginAction = beginAction;
			_rollbackAction = rollbackAction;
			_commitAction = commitAction;
		}

		public void Begin()
		{
			_beginAction.Invoke(_sharedState);
		}

		public void Rollback()
		{
			_rollbackAction.Invoke(_sharedState);
		}

		public void Commit()
		{
			_commitAction.Invoke(_sharedState);
		}

		private readonly T _sharedState;
		private readonly Action<T> _beginAction;
		private readonly Action<T> _rollbackAction;
		private readonly Action<T> _commitAction;
	}
}
