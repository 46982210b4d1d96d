/*
 * Checks small machine and identity services. These cover machine configuration values and the
 * debug machine id, which switches between an environment string and the wrapped provider. They
 * also cover increasing runtime ids, the local time-zone name, a statistic hash that can be
 * continued piece by piece, the unique name generator, and a numeric exception hash. That hash
 * groups exceptions by their innermost type and top stack frames.
 */
using Core.Framework.Extension.Application.Instrumentation;
using Core.Framework.Extension.Implementation.Application.Exceptions;
using Core.Framework.Extension.Implementation.Configuration;
using Core.Framework.Extension.Implementation.Instrumentation;
using Core.Framework.Extension.Instrumentation;
using Core.Framework.Extension.Utils;

namespace Core.Framework.Extension.Tests;

public sealed class F29MachineFactsTests
{
    private sealed class UserMachineId : IUserMachineIdProvider
    {
        public string Id => "user-machine-7";
    }

    [Fact]
    public void MachineFactsIdsAndHashesComeFromTheirServices()
    {
        var machine = new MachineConfigurationService();
        // This host is expected to run a 64-bit process and to report an empty Windows directory.
        Assert.Equal((Environment.ProcessorCount, true, ""), (machine.ProcessorCount, machine.Is64BitProcess, machine.WindowsDirectory));

        // Enabled mode ignores the wrapped provider and builds the id from the machine, domain and
        // user names.
        Assert.Equal($"Machine Name: {Environment.MachineName}; User Name: {Environment.UserDomainName}\\{Environment.UserName}",
                     new DebugUserMachineIdProvider(DebugUserMachineIdMode.Enabled, new UserMachineId()).Id);
        Assert.Equal("user-machine-7", new DebugUserMachineIdProvider(DebugUserMachineIdMode.Disabled, new UserMachineId()).Id);

        // Two calls in a row give increasing ids.
        Assert.True(RuntimeIdProvider.GenerateId() < RuntimeIdProvider.GenerateId());
        Assert.Equal(TimeZoneInfo.Local.StandardName, new TimeZoneInfoProvider().LocalComputerTimeZone);

        // Hashing cd on top of the hash of ab equals hashing abcd, so a hash can be continued with
        // more text.
        Assert.Equal(StatisticCustomHashService.GenerateHash("abcd"), StatisticCustomHashService.GenerateHash(StatisticCustomHashService.GenerateHash("ab"), "cd"));
        // Numbering continues after the highest existing suffix, here 5 to 6, while a name not yet
        // taken comes back unchanged.
        Assert.Equal(new[] { "Report (6)", "Other" },
                     new[] { UniqueNameGenerator.Generate(["Report", "Report (2)", "Report (5)"], "Report"), UniqueNameGenerator.Generate(["Report"], "Other") });
    }

    [Fact]
    public void ExceptionHashCodesGroupByInnermostTypeAndTopFrames()
    {
        var hashes = NumericHashService.Create();
        // Throwing and catching gives the outer exception a stack trace, and every call throws
        // from this same place, so only the inner exception differs.
        Exception Thrown(Exception inner)
        {
            try
            {
                throw new InvalidOperationException("outer", inner);
            }
            catch (Exception e)
            {
                return e;
            }
        }

        var first = hashes.CalculateHashCode(Thrown(new TimeoutException("one")));
        // Only the inner message differs, so the hash is equal; an ArgumentException inner changes
        // it.
        Assert.Equal(first, hashes.CalculateHashCode(Thrown(new TimeoutException("two"))));
        Assert.NotEqual(first, hashes.CalculateHashCode(Thrown(new ArgumentException())));
        // The hash is a decimal string with at most eight digits.
        Assert.True(uint.Parse(first) <= 99999999);
        Assert.Equal((460u, 34568765u), (NumbericHashCalculator.CalculateHash("A"), NumbericHashCalculator.CompositeHash(123456, 98765)));
    }

    /// <summary>
    /// Matching ignores case, so report blocks Report and the first free name is Report (2). In the
    /// second row the taken Name () becomes the base to which (2) is added.
    /// </summary>
    [Theory]
    [InlineData(new[] { "report" }, "Report", "Report (2)")]
    [InlineData(new[] { "Name", "Name ()" }, "Name", "Name () (2)")]
    public void UniqueNamesCountFromTwoAndRetryAnEmptySuffixAsTheBaseName(string[] existing, string desired, string expected)
    {
        Assert.Equal(expected, UniqueNameGenerator.Generate(existing, desired));
    }
}
