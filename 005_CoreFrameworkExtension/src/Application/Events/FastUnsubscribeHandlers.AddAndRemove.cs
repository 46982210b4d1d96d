namespace Core.Framework.Extension.Application.Events
{
    /// <summary>
    /// Slots keep their positions: Remove leaves a null tombstone and Compact closes the gaps.
    /// </summary>
    public sealed partial class FastUnsubscribeHandlers<TDelegate>
    {
        public void Add(TDelegate handler)
        {
            if (handler == null)
            {
                return;
            }

            // The current count is the slot the handler takes on the next line.
            GetOrCreateSlotIndexes(GetTargetIdentityHashCode(handler)).Add(_handlerSlots.Count);
            _handlerSlots.Add(handler);
        }

        /// <summary>
        /// Removes the last added equal handler, as removing from a multicast delegate does.
        /// </summary>
        public bool Remove(TDelegate handler)
        {
            if (handler == null)
            {
                return false;
            }

            var targetHashCode = GetTargetIdentityHashCode(handler);

            if (!_slotIndexesByTargetHashCode.TryGetValue(targetHashCode, out var slotIndexes))
            {
                return false;
            }

            for (var i = slotIndexes.Count - 1; i >= 0; i--)
            {
                var slotIndex = slotIndexes[i];

                if (!Equals(_handlerSlots[slotIndex], handler))
                {
                    continue;
                }

                _handlerSlots[slotIndex] = null;
                _tombstonesCount++;
                slotIndexes.RemoveAt(i);

                if (slotIndexes.Count == 0)
                {
                    _slotIndexesByTargetHashCode.Remove(targetHashCode);
                }

                CompactIfNeeded();
                return true;
            }

            return false;
        }

        private void Compact()
        {
            _handlerSlots.RemoveAll(handler => handler == null);
            _tombstonesCount = 0;

            // Every surviving slot may have moved, so the index lists are rebuilt.
            _slotIndexesByTargetHashCode.Clear();

            for (var slotIndex = 0; slotIndex < _handlerSlots.Count; slotIndex++)
            {
                GetOrCreateSlotIndexes(GetTargetIdentityHashCode(_handlerSlots[slotIndex])).Add(slotIndex);
            }
        }

        public partial struct Enumerator
        {
            /// <summary>
            /// Skips tombstones; handlers added during the enumeration are visited too.
            /// </summary>
            public bool MoveNext()
            {
                var handlerSlots = _handlers._handlerSlots;

                while (++_slotIndex < handlerSlots.Count)
                {
                    var handler = handlerSlots[_slotIndex];

                    if (handler == null)
                    {
                        continue;
                    }

                    Current = handler;
                    return true;
                }

                Current = default;
                return false;
            }
        }
    }
}
