/*
 * Disposable progress for one action, advanced in tick increments; the delegate builds a step
 * title from current and total ticks.
 */
using System;

namespace miriNex.Setup.Progress
{
    public interface IActionProgress : IDisposable
    {
        void StepWithIncrement(int incrementTicks);
        
        void CompleteIfNeeded();
    }
    
    public delegate string StepTitleFormatter(int currentTicks, int totalTicks);
}
