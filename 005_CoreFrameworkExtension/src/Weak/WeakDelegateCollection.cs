using System;
using System.Collections.Generic;

namespace Core.Framework.Extension.Weak;

/// <summary>
/// Removed or dead slots become null tombstones instead of shrinking the list, so stored positions
/// stay valid until Compact rebuilds them.
/// </summary>
public sealed class WeakDelegateCollection
{
    private const int MinimumCompactionSize = 16;

    private readonly List<WeakDelegate> _handlers = [];
    /// <summary>
    /// Keys can collide across targets, so Matches still confirms each candidate.
    /// </summary>
    private readonly Dictionary<int, List<int>> _indexesByTargetHashCode = [];

    private int _tombstonesCount;
    private int _enumerationDepth;

    /// <summary>
    /// Handlers whose target was collected but not yet visited are still counted.
    /// </summary>
    public int Count => _handlers.Count - _tombstonesCount;

    public void Add(Delegate source)
    {
        if (source is null)
        {
            return;
        }

        // Must run before the slot position is taken, because pruning compacts and shifts
        // positions.
        if (ShouldPruneDeadOnAdd())
        {
            PruneDead();
        }

        var handler = WeakDelegateFactory.Create(source);

        // The current Count is the position the handler takes on the next line.
        GetOrCreateIndexes(handler.TargetIdentityHashCode).Add(_handlers.Count);

        _handlers.Add(handler);
    }

    public bool Remove(Delegate source)
    {
        if (source is null)
        {
            return false;
        }

        var target = source.Target;
        var targetHashCode = WeakDelegate.GetTargetIdentityHashCode(target);

        if (!_indexesByTargetHashCode.TryGetValue(targetHashCode, out var indexes))
        {
            return false;
        }

        for (var i = 0; i < indexes.Count; i++)
        {
            var index = indexes[i];
            var handler = _handlers[index];

            // Enumeration nulls dead slots without touching these lists, so a listed slot can be a
            // tombstone.
            if (handler is null || !handler.Matches(source, target, targetHashCode))
            {
                continue;
            }

            // Only the first match goes; a delegate added twice needs two Remove calls.
            _handlers[index] = null!;
            _tombstonesCount++;
            indexes.RemoveAt(i);

            if (indexes.Count is 0)
            {
                _indexesByTargetHashCode.Remove(targetHashCode);
            }

            CompactIfNeeded();
            return true;
        }

        return false;
    }

    public void Clear()
    {
        _handlers.Clear();
        _indexesByTargetHashCode.Clear();
        _tombstonesCount = 0;
    }

    public Enumerator GetEnumerator()
    {
        return new Enumerator(this);
    }

    private List<int> GetOrCreateIndexes(int targetHashCode)
    {
        if (_indexesByTargetHashCode.TryGetValue(targetHashCode, out var indexes))
        {
            return indexes;
        }

        indexes = new List<int>(1);
        _indexesByTargetHashCode.Add(targetHashCode, indexes);
        return indexes;
    }

    // replaces the slot with a dead tombstone rather than freeing it, so the indices
    // stored in _indexesByTargetHashCode values still line up
    private void MarkDead(int index)
    {
        _handlers[index] = null!;
        _tombstonesCount++;
    }

    // cheap amortized check, only fires on power-of-two sizes (16, 32, 64, ...) and
    // skips entirely while enumerating, since compaction reorders the list in place
    // and would corrupt any in-flight enumeration
    private bool ShouldPruneDeadOnAdd()
    {
        var count = _handlers.Count;

        // Fires when the list holds exactly 16, 32, 64, ... entries before this add; 24 shares a
        // bit with 23, so it does not.
        return _enumerationDepth is 0 &&
               count >= MinimumCompactionSize &&
               (count & (count - 1)) is 0;
    }

    // O(n) over all handlers. Runs on the add path (every growth to a power of two),
    // so the cost is amortized and absent during enumeration.
    private void PruneDead()
    {
        for (var i = 0; i < _handlers.Count; i++)
        {
            var handler = _handlers[i];

            if (handler is null)
            {
                continue;
            }

            if (handler.IsAlive)
            {
                continue;
            }

            MarkDead(i);
        }

        if (_tombstonesCount > 0)
        {
            Compact();
        }
    }

    // below the ratio threshold, compaction isn't worth the O(n) index rebuild -
    // Compact() reorders _handlers in place, so it must never run while an
    // enumeration is in flight
    private void CompactIfNeeded()
    {
        if (_enumerationDepth is > 0)
        {
            return;
        }

        // Needs 16 tombstones and at least half the slots: 20 of 40 compacts, 19 of 40 waits.
        if (_tombstonesCount < MinimumCompactionSize ||
            checked(_tombstonesCount * 2) < _handlers.Count)
        {
            return;
        }

        Compact();
    }

    private void Compact()
    {
        var write = 0;

        for (var read = 0; read < _handlers.Count; read++)
        {
            var handler = _handlers[read];

            if (handler is null)
            {
                continue;
            }

            _handlers[write] = handler;
            write++;
        }

        _handlers.RemoveRange(write, checked(_handlers.Count - write));
        _tombstonesCount = 0;

        // rebuild rather than patch, compaction shifts every surviving index
        _indexesByTargetHashCode.Clear();

        for (var read = 0; read < _handlers.Count; read++)
        {
            // No null check needed here: the loop above left no tombstones.
            GetOrCreateIndexes(_handlers[read].TargetIdentityHashCode).Add(read);
        }
    }

    // hand-written enumerator so that the enumeration depth is bumped as soon as
    // the enumerator is created and released again on Dispose
    public struct Enumerator : IDisposable
    {
        private readonly WeakDelegateCollection _collection;

        private int _index;

        public WeakDelegate Current { get; private set; } = null!;

        internal Enumerator(WeakDelegateCollection collection)
        {
            _collection = collection;
            _index = -1;
            Current = null!;

            // depth is bumped here rather than in MoveNext so a partial enumeration
            // (break early) or a duplicate MoveNext call past the end still balances the counter
            collection._enumerationDepth++;
        }

        public bool MoveNext()
        {
            // Count is reread each pass, so handlers added mid-enumeration are visited; Add skips
            // pruning then.
            while (++_index < _collection._handlers.Count)
            {
                var handler = _collection._handlers[_index];

                if (handler is null)
                {
                    continue;
                }

                // Only marks the slot; compaction waits until Dispose drops the depth to zero.
                if (!handler.IsAlive)
                {
                    _collection.MarkDead(_index);
                    continue;
                }

                Current = handler;
                return true;
            }

            return false;
        }

        // balances the increment from the constructor — foreach calls this exactly once
        // when the enumerator is disposed on loop exit, which is when compaction is safe again
        public void Dispose()
        {
            _collection._enumerationDepth--;
            _collection.CompactIfNeeded();
        }
    }
}
