namespace miriNex.Setup.Core.Tests;

/// <summary>
/// Points the user's folders (HOME, without XDG overrides) at a temporary folder, so that
/// SetupFileSystem places the product under it; Dispose restores them and removes the folder.
/// </summary>
internal sealed class TempHome : IDisposable
{
    private static readonly string[] Variables = ["HOME", "XDG_DATA_HOME", "XDG_CONFIG_HOME"];
    private readonly string[] _saved = Variables.Select(Environment.GetEnvironmentVariable).ToArray();

    public TempHome()
    {
        Path = Directory.CreateTempSubdirectory().FullName;
        foreach (var variable in Variables)
            Environment.SetEnvironmentVariable(variable, variable == "HOME" ? Path : null);
    }

    public string Path { get; }

    public void Dispose()
    {
        for (var i = 0; i < Variables.Length; i++)
            Environment.SetEnvironmentVariable(Variables[i], _saved[i]);
        Directory.Delete(Path, true);
    }
}
