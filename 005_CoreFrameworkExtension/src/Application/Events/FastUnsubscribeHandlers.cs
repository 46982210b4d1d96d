/*
 * Stores delegate handlers in a slot list and indexes the slot positions by the identity hash of
 * each handler's target. A count of tombstoned slots decides when Compact runs. Compaction is
 * deferred while any enumerator is live: each Enumerator raises the depth when it is created and
 * lowers it on Dispose, then checks whether compaction is due.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Core.Framework.Extension.Application.Instrumentation.Log;

namespace Core.Framework.Extension.Application.Events
{
    public sealed partial class FastUnsubscribeHandlers<TDelegate> where TDelegate : Delegate
    {
        /// <summary>
        /// Compaction needs at least this many tombstones.
        /// </summary>
        private const int CompactionThreshold = 16;

        private readonly List<TDelegate> _handlerSlots = new List<TDelegate>();
        /// <summary>
        /// Keyed by identity hash, so distinct targets can share a key. Each list holds indexes
        /// into _handlerSlots, which must stay valid until compaction.
        /// </summary>
        private readonly Dictionary<int, List<int>> _slotIndexesByTargetHashCode = new Dictionary<int, List<int>>();
        private int _tombstonesCount;
        private int _enumerationDepth;

        public void Clear()
        {
            _handlerSlots.Clear();
            _slotIndexesByTargetHashCode.Clear();
            // _enumerationDepth is left unchanged, so live enumerators keep blocking compaction
            // after Clear.
            _tombstonesCount = 0;
        }

        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        private static int GetTargetIdentityHashCode(TDelegate handler)
        {
            // Static delegates have no target and all map to key 0. The identity hash ignores any
            // GetHashCode override on the target.
            return handler.Target == null
                ? 0
                : RuntimeHelpers.GetHashCode(handler.Target);
        }

        private List<int> GetOrCreateSlotIndexes(int targetHashCode)
        {
            if (_slotIndexesByTargetHashCode.TryGetValue(targetHashCode, out var slotIndexes))
            {
                return slotIndexes;
            }

            // Capacity 1, since a target usually registers a single handler.
            slotIndexes = new List<int>(1);
            _slotIndexesByTargetHashCode.Add(targetHashCode, slotIndexes);
            return slotIndexes;
        }

        private void CompactIfNeeded()
        {
            // Slot indexes must stay stable while an enumerator walks them, so compaction waits
            // until the last enumerator is disposed.
            if (_enumerationDepth > 0)
            {
                return;
            }

            // Compacts only when there are at least 16 tombstones and they make up at least half
            // the slots. For example, 20 tombstones in 40 slots compacts, but 20 in 41 does not,
            // because 40 < 41.
            if (_tombstonesCount < CompactionThreshold || (_tombstonesCount * 2) < _handlerSlots.Count)
            {
                return;
            }

            Compact();
        }

        public partial struct Enumerator : IDisposable
        {
            private readonly FastUnsubscribeHandlers<TDelegate> _handlers;
            private int _slotIndex;

            internal Enumerator(FastUnsubscribeHandlers<TDelegate> handlers)
            {
                _handlers = handlers;
                // Starts before the first slot.
                _slotIndex = -1;
                Current = default;

                handlers._enumerationDepth++;
            }

            public TDelegate Current { get; private set; }

            /// <summary>
            /// Must run exactly once per enumerator, as foreach does. If it is skipped, the depth
            /// stays raised and compaction never runs. If it runs twice, the depth drops too far.
            /// </summary>
            public void Dispose()
            {
                _handlers._enumerationDepth--;
                _handlers.CompactIfNeeded();
            }
        }
    }
}
