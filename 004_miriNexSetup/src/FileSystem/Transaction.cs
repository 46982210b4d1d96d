/*
 * Runs a sequence of steps as one unit. Steps are collected before the start; Begin then runs them
 * in order until one throws, and Commit or Rollback acts on the steps that began successfully.
 * Commit goes forward and Rollback in reverse, and both clear the list, so a second call does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace miriNex.Setup.FileSystem
{
	internal class Transaction<T> : ITransaction
	{
		private readonly List<TransactionStep<T>> _allSteps = new List<TransactionStep<T>>();
		private readonly List<TransactionStep<T>> _inProgressSteps = new List<TransactionStep<T>>();
		private bool _isStarted;
		private Exception _lastException;

		public static Transaction<T> CreateTransaction(TransactionStep<T> initialStep)
		{
			return new Transaction<T>(initialStep);
		}

		private Transaction(TransactionStep<T> initialStep)
		{
			_allSteps.Add(initialStep);
		}

		public Transaction<T> CombineStep(TransactionStep<T> nextStep)
		{
			if (_isStarted)
				throw new InvalidOperationException();

			_allSteps.Add(nextStep);
			return this;
		}

		public Transaction<T> Begin([NotNullWhen(false)] out Exception exception)
		{
			if (_isStarted)
				throw new InvalidOperationException("Is already started.");
			_isStarted = true;
			exception = null;

			// The loop stops on the first failure, and the failing step is not added, so a later
			// Rollback undoes only the steps before it.
			foreach (var transactionStep in _allSteps)
			{
				try
				{
					transactionStep.Begin();
				}
				catch (Exception ex)
				{
					_lastException = ex;
					exception = ex;

					break;
				}

				_inProgressSteps.Add(transactionStep);
			}

			return this;
		}

		public void Commit()
		{
			if (!_isStarted)
				throw new InvalidOperationException("Is not started.");

			// After a failed Begin, Commit rethrows that failure instead of committing anything.
			if (_lastException != null)
				throw _lastException;

			foreach (var transactionStep in _inProgressSteps)
				transactionStep.Commit();
			_inProgressSteps.Clear();
		}

		public void Rollback()
		{
			if (!_isStarted)
				throw new InvalidOperationException("Is not started.");

			_inProgressSteps.Reverse();

			foreach (var transactionStep in _inProgressSteps)
				transactionStep.Rollback();
			_inProgressSteps.Clear();
		}
	}
}
