/*
 * Tracks live objects through weak references and builds memory snapshots from them. Objects are
 * recorded only while measurement is enabled. A snapshot combines per-type counts of tracked
 * objects that are still alive with memory figures from the injected status service. Initialize
 * must run before any snapshot is taken. One lock guards the reference list and the marked
 * snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Framework.Extension.Instrumentation;

namespace Core.Framework.Extension.MemoryProfiling;

public static class MemoryMonitorService
{
    private static readonly object SyncObject = new object();

    /// <summary>
    /// Weak references, so tracking never keeps an object alive.
    /// </summary>
    private static readonly List<WeakReference> References = new List<WeakReference>();

    /// <summary>
    /// Stays null until MarkMemory is first called.
    /// </summary>
    private static MemorySnapshot _markedSnapshot;

    private static IMemoryStatusService _memoryStatusService;

    private static bool IsMeasurementEnabled
    {
        get
        {
            return MemoryMeasurementConfigurationProvider.Instance.IsEnabled;
        }
    }

    public static void Initialize(IMemoryStatusService memoryStatusService)
    {
        _memoryStatusService = memoryStatusService;
    }

    /// <summary>
    /// Add and Remove do nothing while measurement is off, so an object added while it was on stays
    /// listed if the switch is off when it is removed.
    /// </summary>
    public static void Add(object instance)
    {
        if (!IsMeasurementEnabled)
            return;

        lock (SyncObject)
        {
            // Resurrection tracking keeps Target set while the object's finalizer runs, so Remove
            // can still find it from a finalizer.
            var weakRef = new WeakReference(instance, trackResurrection: true);
            References.Add(weakRef);
        }
    }

    public static void Remove(object instance)
    {
        if (!IsMeasurementEnabled)
            return;

        lock (SyncObject)
        {
            TryToRemove(instance);
        }
    }
    
    /// <summary>
    /// Removes only the first entry whose target is the same reference; a caller must hold the
    /// lock.
    /// </summary>
    private static void TryToRemove(object instance)
    {
        foreach (var t in References)
        {
            if (t.Target != instance) continue;
            // The break right after removal stops the enumerator, which would throw once the list
            // has changed.
            References.Remove(t);
            break;
        }
    }

    public static void MarkMemory()
    {
        lock (SyncObject)
        {
            _markedSnapshot = GetCurrentSnapshot();
        }
    }

    public static MemorySnapshot GetCurrentSnapshot()
    {
        lock (SyncObject)
        {
            var managedMemory = _memoryStatusService.GetManagedUsedMemoryInMegabytes();
            var totalUsedPhoneMemory = _memoryStatusService.GetWorkingSetInMegabytes();
            var totalPhoneMemory = _memoryStatusService.GetTotalDeviceMemoryInMegabytes();

            return new MemorySnapshot(GetTypeSummaries(), managedMemory, totalUsedPhoneMemory, totalPhoneMemory);
        }
    }

    public static MemorySnapshot GetMarkedSnapshot()
    {
        lock (SyncObject)
        {
            return _markedSnapshot;
        }
    }

    /// <summary>
    /// Called under the lock. Entries whose target has already been collected are skipped; for
    /// example, two live objects of type A and one of type B give A with a count of 2 and B with a
    /// count of 1.
    /// </summary>
    private static TypeSummary[] GetTypeSummaries()
    {
        return
            References.Select(r => r.Target).Where(target => target != null)
                .GroupBy(target => target.GetType())
                .Select(g => new TypeSummary(g.Key, g.Count()))
                .ToArray();
    }
}
