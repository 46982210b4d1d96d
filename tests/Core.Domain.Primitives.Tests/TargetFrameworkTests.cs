/*
 * Checks that target frameworks resolve from a family plus a version string or from a moniker. It
 * also checks what resolution gives for names it does not know, and that the well-known list holds
 * no unknown entry and no repeated moniker.
 */
using Core.Domain.Primitives;

namespace Core.Domain.Primitives.Tests;

public class TargetFrameworkTests
{
    [Fact]
    public void ResolvesByFamilyVersionAndByMonikerWithSuffix()
    {
        // The version is passed as "V8.0" while the formatted text reads "v8.0", so the lookup is
        // expected to ignore case.
        Assert.True(TargetFramework.TryResolve(TargetFrameworkFamily.NetCore, "V8.0", out var byVersion));
        Assert.Equal(TargetFramework.Net8_0, byVersion);
        Assert.Equal(".NETCoreApp,Version=v8.0", byVersion.Format());

        // The "-windows" suffix is expected to be ignored for the match but kept in the Moniker of
        // the result, which still equals Net8_0.
        Assert.True(TargetFramework.TryResolveByMoniker("net8.0-windows", out var byMoniker));
        Assert.Equal(TargetFramework.Net8_0, byMoniker);
        Assert.Equal("net8.0-windows", byMoniker.Moniker);
        Assert.Equal(TargetFrameworkFamily.NetCore, byMoniker.Family);
    }

    [Theory]
    [InlineData("net7.0")]
    [InlineData("")]
    [InlineData("-net8.0")]
    public void UnknownMonikerResolvesToUnknown(string moniker)
    {
        // On failure the out value is expected to be the unknown framework. The cases are an
        // unlisted version, an empty string and a suffix with nothing before it.
        Assert.False(TargetFramework.TryResolveByMoniker(moniker, out var framework));
        Assert.True(framework.IsUnknown);
        // A version that exists under one family fails under the other, so the family takes part
        // in the lookup.
        Assert.False(TargetFramework.TryResolve(TargetFrameworkFamily.NetFramework, "v8.0", out _));
    }

    [Fact]
    public void WellKnownListHoldsEveryNamedFrameworkOnce()
    {
        Assert.DoesNotContain(TargetFramework.WellKnownTargetFrameworks, f => f.IsUnknown);
        Assert.Contains(TargetFramework.Net10_0, TargetFramework.WellKnownTargetFrameworks);
        Assert.Contains(TargetFramework.NetFramework4_0, TargetFramework.WellKnownTargetFrameworks);
        // Comparing the number of distinct monikers with the list size catches any framework
        // listed twice.
        Assert.Equal(TargetFramework.WellKnownTargetFrameworks.Count,
            TargetFramework.WellKnownTargetFrameworks.Select(f => f.Moniker).Distinct().Count());
    }
}
