/*
 * Abstracts how an Action is handed off for execution, so the strategy can be swapped.
 */
using System;

namespace Core.Framework.Extension.Implementation.Tasks
{
    public interface IQueueUserWorkItemStrategy
    {
        void Execute(Action action);
    }
}
