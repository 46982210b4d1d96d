/*
 * Wraps a shell link object to read and change a shortcut's target, working directory and
 * arguments. Load reads the link from a file and caches the three values. The properties can then
 * be changed, and Save writes all three back through the same link object. Each property throws
 * until it has been loaded or set, so Save on a fresh instance fails unless all three were
 * assigned.
 */
using System.Text;

namespace miriNex.Setup.Shell
{
	public class ShellShortcut : IShellShortcut
	{
        /// <summary>
        /// Buffer size, terminating null included, for the target and working directory read from
        /// the link; longer values come back cut to one less than this length.
        /// </summary>
        public const int MaxPathLength = 260;

        /// <summary>
        /// Buffer size for the arguments, the longest command line a process can be given.
        /// </summary>
        public const int MaxArgumentsLength = short.MaxValue;
        /// <summary>
        /// Load and Save both use this link object, so they act on the same loaded shortcut.
        /// </summary>
        private readonly IShellLinkW _shellLink;

        private string _target;
        private string _workingDirectory;
        private string _arguments;

        public ShellShortcut(IShellLinkW shellLink)
        {
			_shellLink = shellLink;
        }

        public string Target
        {
			// Only null throws, so a value read back from the link is returned even when it is
			// empty.
			get => _target ?? throw new System.InvalidOperationException();
			set => _target = value;
        }

		public string WorkingDirectory
		{
			get => _workingDirectory ?? throw new System.InvalidOperationException();
			set => _workingDirectory = value;
		}

		public string Arguments
		{
			get => _arguments ?? throw new System.InvalidOperationException();
			set => _arguments = value;
		}

		public void Save()
        {
            _shellLink.SetPath(Target);
            _shellLink.SetWorkingDirectory(WorkingDirectory);
            _shellLink.SetArguments(Arguments);

            // No file name is passed, so the save relies on the file the link was loaded from, and
            // Load must come first.
            _shellLink.Save(null, false);
        }

		public void Load(string path)
        {
            _shellLink.Load(path, (int)STGM.STGM_DIRECT);

            _target = GetTarget();
            _workingDirectory = GetWorkingDirectory();
            _arguments = GetArguments();
        }

        private string GetTarget()
        {
            var sb = new StringBuilder(MaxPathLength);
            WIN32_FIND_DATA data;

            // The find data output is discarded; only the path text is kept.
            _shellLink.GetPath(sb, MaxPathLength, out data, SLGP_FLAGS.SLGP_NONE);

            return sb.ToString();
        }

        private string GetWorkingDirectory()
        {
            var sb = new StringBuilder(MaxPathLength);

            _shellLink.GetWorkingDirectory(sb, MaxPathLength);

            return sb.ToString();
        }

        private string GetArguments()
        {
            // The full 32767-character buffer is allocated on every load.
            var sb = new StringBuilder(MaxArgumentsLength);

            _shellLink.GetArguments(sb, MaxArgumentsLength);

            return sb.ToString();
        }
    }
}
