/*
 * Stores actors in a sparse array indexed by their id and tracks the lowest and highest occupied
 * index and the count, so ids stay stable while actors are removed. Add without a key hands out
 * the next value of a push counter that never decreases, so automatically given ids are not
 * reused. Enumeration walks the occupied range and skips empty slots. The phase methods and
 * AddStepHash broadcast to each stored actor in index order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pirates.Types;

namespace Locations.Battle {
    public class TFightActorsList<T> : IEnumerable<T> where T : TFightActor {
        T[] FItems;
        /// <summary>
        /// Lowest and highest occupied index; an empty list has start above end, as with 0 and -1
        /// at creation.
        /// </summary>
        int FStartIndex;
        int FEndIndex;
        /// <summary>
        /// Last key handed out by Add without a key; it starts at -1, so the first such Add returns
        /// 0.
        /// </summary>
        int FPushIndex;
        int FCount;

        public TFightActorsList() {
            FStartIndex = 0;
            FEndIndex = -1;
            FPushIndex = -1;
            FCount = 0;
            FItems = new T[4];
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return CreateEnumerator();
        }

        public int StartIndex {
            get {
                return (FStartIndex);
            }
        }
        public int EndIndex {
            get {
                return (FEndIndex);
            }
        }
        public bool IsEmpty {
            get {
                return (GetIsEmpty());
            }
        }
        public int Count {
            get {
                return FCount;
            }
        }
        public T this[int key] {
            get {
                return (GetValue(key));
            }
            set {
                SetValue(key, value);
            }
        }
        bool GetIsEmpty() {
            return FCount == 0;
        }
        /// <summary>
        /// Keys outside the occupied range give null instead of an index error; inside the range, a
        /// removed slot also gives null.
        /// </summary>
        T GetValue(int AKey) {
            if (AKey < FStartIndex || AKey > FEndIndex) {
                return null;
            }
            return FItems[AKey];
        }
        /// <summary>
        /// Assigning null through the indexer removes the key, because Add treats a null value as
        /// Remove.
        /// </summary>
        void SetValue(int AKey, T Value) {
            Add(AKey, Value);
        }
        public int Add(T AValue) {
            return Add(-1, AValue);
        }
        /// <summary>
        /// Key -1 means take the next push index. The array grows to twice the key when the key
        /// does not fit; e.g. key 4 in a length-4 array resizes it to 8. Count grows only when the
        /// slot was empty, so overwriting a key keeps Count the same. An explicit key does not move
        /// the push counter.
        /// </summary>
        public int Add(int AKey, T AValue) {
            int LKey;
            if (AKey == -1) {
                FPushIndex++;
                LKey = FPushIndex;
            } else {
                LKey = AKey;
            }
            if (AValue != null) {
                if (FItems.Length <= LKey) {
                    Array.Resize(ref FItems, LKey << 1);
                }
                if (LKey < FStartIndex) {
                    FStartIndex = LKey;
                }
                if (LKey > FEndIndex) {
                    FEndIndex = LKey;
                }
                if (FItems[LKey] == null) {
                    FCount++;
                }
                FItems[LKey] = AValue;
            } else {
                Remove(LKey);
            }
            return LKey;
        }
        /// <summary>
        /// After the slot is cleared, both bounds move inward past empty slots. Example: with items
        /// at 2, 5 and 9, removing 2 moves start to 5, and removing 9 moves end to 5. A key outside
        /// the range, or one whose slot is already empty, changes nothing.
        /// </summary>
        public void Remove(int AKey) {
            if (AKey >= FStartIndex && AKey <= FEndIndex && FItems[AKey] != null) {
                FCount--;
                FItems[AKey] = null;
                while (FStartIndex <= FEndIndex && FItems[FStartIndex] == null) {
                    FStartIndex++;
                }
                while (FStartIndex <= FEndIndex && FItems[FEndIndex] == null) {
                    FEndIndex--;
                }
            }
        }
        /// <summary>
        /// Finds the value by reference. If it is not stored, the scan stops at EndIndex + 1 and
        /// Remove ignores that key.
        /// </summary>
        public void Delete(T AValue) {
            int LKey = FStartIndex;
            for (; LKey <= FEndIndex && FItems[LKey] != AValue; LKey++) {
                ;
            }
            Remove(LKey);
        }
        public bool ContainsKey(int AKey) {
            return AKey >= FStartIndex && AKey <= FEndIndex && FItems[AKey] != null;
        }
        public bool TryGetValue(int AKey, out T AValue) {
            bool LResult = AKey >= FStartIndex && AKey <= FEndIndex;
            if (LResult) {
                AValue = FItems[AKey];
                LResult = AValue != null;
            } else {
                AValue = null;
            }
            return LResult;
        }

        /// <summary>
        /// The enumerator copies the bounds and the array reference at creation. Slots nulled by
        /// Remove during a foreach are then skipped without disturbing the iteration, which
        /// RemoveDestroyed relies on.
        /// </summary>
        TFightActorsList<T>.TFightActorEnumerator CreateEnumerator() {
            return new TFightActorsList<T>.TFightActorEnumerator(FStartIndex, FEndIndex, FItems);
        }
        public void BeforeStepActions() {
            foreach (T LFightUnit in this) {
                LFightUnit.BeforeStepActions();
            }
        }
        public void ApplyImmediateBoosts() {
            foreach (T LFightUnit in this) {
                LFightUnit.ApplyImmediateBoosts();
            }
        }
        public void ApplyStepBoosts() {
            foreach (T LFightUnit in this) {
                LFightUnit.ApplyStepBoosts();
            }
        }
        public void AddDamages() {
            foreach (T LFightUnit in this) {
                LFightUnit.AddDamage();
            }
        }
        public void ActionsPerStep(int step, MissmatchInfo missmatchInfo) {
            foreach (T LFightUnit in this) {
                if (missmatchInfo != null) {
                    missmatchInfo.Check(LFightUnit, step);
                }
                LFightUnit.ActionsPerStep();
            }
        }
        /// <summary>
        /// When needNotify is set, the actor's OnRemove runs before the actor leaves the list.
        /// </summary>
        public void RemoveDestroyed(bool needNotify) {
            foreach (T LFightUnit in this) {
                if (LFightUnit.NeedRemove) {
                    if (needNotify) {
                        LFightUnit.OnRemove();
                    }
                    Remove(LFightUnit.FightObjectId);
                }
            }
        }
        /// <summary>
        /// Disposes each actor still in the array and then drops the array; a repeated Dispose call
        /// does nothing.
        /// </summary>
        public virtual void Dispose() {
            if (FItems != null) {
                foreach (var LFightUnit in FItems) {
                    if (LFightUnit != null) {
                        LFightUnit.Dispose();
                    }
                }
                FItems = null;
            }
        }
        public void AddStepHash(FightHash hash, int step) {
            foreach (T LFightUnit in this) {
                hash.AddHash(step, LFightUnit.ActorType, LFightUnit.FightObjectId, LFightUnit.Hash());
            }
        }

        public IEnumerator<T> GetEnumerator() {
            return CreateEnumerator();
        }
        public class TFightActorEnumerator : IEnumerator<T> {
            T[] FItems;
            int FCurrIndex;
            readonly int FStartIndex;
            readonly int FEndIndex;

            public TFightActorEnumerator(int startIndex, int endIndex, T[] items) {
                FStartIndex = startIndex;
                FEndIndex = endIndex;
                FItems = items;
                FCurrIndex = startIndex - 1;
            }

            T IEnumerator<T>.Current {
                get {
                    return (Current());
                }
            }
            object IEnumerator.Current {
                get {
                    return (Current());
                }
            }
            /// <summary>
            /// Advances to the next non-null slot and also stops at the array's end.
            /// </summary>
            public bool MoveNext() {
                bool LResult = false;
                while (FCurrIndex < FItems.Length - 1 && FCurrIndex <= FEndIndex) {
                    FCurrIndex++;
                    if (FItems[FCurrIndex] != null) {
                        LResult = true;
                        break;
                    }
                }
                return LResult;
            }
            public void Reset() {
                FCurrIndex = FStartIndex - 1;
            }
            public T Current() {
                T LResult = FItems[FCurrIndex];
                return LResult;
            }
            public void Dispose() {
                FItems = null;
            }
        }
    }
}
