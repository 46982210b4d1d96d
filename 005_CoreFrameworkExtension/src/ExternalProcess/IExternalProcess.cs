/*
 * Extends INativeProcess with Start, WaitForExit and access to the process output and input
 * streams.
 */
using System.IO;

namespace Core.Framework.Extension.ExternalProcess
{
    public interface IExternalProcess : INativeProcess
    {
        void Start();

        void WaitForExit();

        Stream GetOutputStream();

        Stream GetInputStream();
    }
}
