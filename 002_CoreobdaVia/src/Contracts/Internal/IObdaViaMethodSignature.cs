/*
 * Describes a method by its name and its list of parameter strings.
 */
using System.Collections.Generic;

namespace Core.obdaVia.Contracts.Internal
{
    public interface IObdaViaMethodSignature
    {
        string Name { get; }
        IList<string> Parameters { get; }
    }
}
