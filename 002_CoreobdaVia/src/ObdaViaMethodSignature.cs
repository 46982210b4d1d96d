/*
 * Holds a method signature's name and parameter list as read-only properties and formats them for
 * display; the constructor stores the given list reference without validating either value.
 */
using System.Collections.Generic;
using Core.obdaVia.Contracts.Internal;

namespace Core.obdaVia
{
    public class ObdaViaMethodSignature : IObdaViaMethodSignature
    {
        public ObdaViaMethodSignature(string name, IList<string> parameters)
        {
            Name = name;
            Parameters = parameters;
        }

        public string Name { get; }
        public IList<string> Parameters { get; }

        public override string ToString()
        {
            // Example: name "Run" with parameters "a" and "b" gives "Run, Parameters: (a, b)".
            return $"{Name}, Parameters: ({string.Join(", ", Parameters)})";
        }
    }
}
