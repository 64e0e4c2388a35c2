/*
 * Gives one viewer read-only views of the guide state held by GuideManager, each computed afresh
 * from the manager's records on every read, and relays the manager's events to its own listeners.
 * A guide is open while it is neither completed nor claimed. Current, Collection and CurrentTitle
 * follow the open guides, while Completed lists finished guides still awaiting their reward. The
 * constructor subscribes to the manager and Dispose unsubscribes, so the manager keeps each
 * proxy's handlers until that proxy is disposed.
 */
using System;
using System.Collections.Generic;
using Pirates.Records;

namespace Pirates.Managers
{
    /// <summary>
    /// One viewer's look at the guides: the recommended open guide, the completed ones waiting
    /// for their reward, and the open ones by kind. It follows the guide manager until disposed.
    /// </summary>
    public class GuideProxy : IGuideProxy
    {
        private readonly GuideManager _manager;
        private readonly OneListener _updateListener = new OneListener();
        private readonly OneListener<int> _completedListener = new OneListener<int>();
        private readonly OneListener<int> _claimedListener = new OneListener<int>();
        /// <summary>
        /// CHANGE fires right after UPDATE on every manager UPDATE, and the manager also raises
        /// UPDATE after each completion or claim.
        /// </summary>
        private readonly OneListener _changeListener = new OneListener();

        public GuideProxy(GuideManager manager)
        {
            _manager = manager;
            _manager.UPDATE += OnUpdate;
            _manager.COMPLETED += OnCompleted;
            _manager.CLAIMED += OnClaimed;
        }

        public event Action UPDATE
        {
            add { _updateListener.Add(value); }
            remove { _updateListener.Remove(value); }
        }

        public event Action<int> COMPLETED
        {
            add { _completedListener.Add(value); }
            remove { _completedListener.Remove(value); }
        }

        public event Action<int> CLAIMED
        {
            add { _claimedListener.Add(value); }
            remove { _claimedListener.Remove(value); }
        }

        public event Action CHANGE
        {
            add { _changeListener.Add(value); }
            remove { _changeListener.Remove(value); }
        }

        public string CurrentTitle
        {
            // Walks the records twice: once to test Current for null and once more to pass it on.
            get { return Current == null ? null : GetTitle(Current); }
        }

        /// <summary>
        /// The first open guide in the guides' order.
        /// </summary>
        public GuideRecord Current
        {
            get
            {
                foreach (var record in _manager.Records)
                {
                    if (IsOpen(record))
                    {
                        return record;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The completed guides whose reward is not claimed yet.
        /// </summary>
        public GuideRecord[] Completed
        {
            get
            {
                var result = new List<GuideRecord>();
                foreach (var record in _manager.Records)
                {
                    // Both tests are needed: a completed guide leaves this list as soon as it is
                    // claimed.
                    if (_manager.IsCompleted(record.id) && !_manager.IsClaimed(record.id))
                    {
                        result.Add(record);
                    }
                }
                return result.ToArray();
            }
        }

        public int CompletedCount
        {
            // Builds the whole Completed array just to count it.
            get { return Completed.Length; }
        }

        /// <summary>
        /// The open guides by object kind, the kinds in the order their first guide comes.
        /// </summary>
        public GuidCategory[] Collection
        {
            get
            {
                var categories = new List<GuidCategory>();
                var records = new List<List<GuideRecord>>();
                foreach (var record in _manager.Records)
                {
                    if (!IsOpen(record))
                    {
                        continue;
                    }

                    // A linear search over the kinds found so far. Records of the same object type
                    // are grouped even when other kinds come between them: Building, Unit,
                    // Building gives two categories, and the first holds both building guides.
                    var index = categories.FindIndex(category => category.Category == record.objectType);
                    if (index < 0)
                    {
                        categories.Add(new GuidCategory { Category = record.objectType });
                        // records runs parallel to categories, with the list at index i belonging
                        // to category i, which is why a new kind adds one entry to each.
                        records.Add(new List<GuideRecord>());
                        index = categories.Count - 1;
                    }
                    records[index].Add(record);
                }

                for (var i = 0; i < categories.Count; i++)
                {
                    // The arrays are filled in only after the loop, because the lists are still
                    // growing while records are read.
                    categories[i].Collection = records[i].ToArray();
                }
                return categories.ToArray();
            }
        }

        /// <summary>
        /// True when every guide is claimed: nothing is left to show.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                foreach (var record in _manager.Records)
                {
                    // A completed but unclaimed guide keeps this false; with no records at all the
                    // result is true.
                    if (!_manager.IsClaimed(record.id))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public string GetTitle(GuideRecord record)
        {
            return _manager.GetTitle(record);
        }

        public bool IsCompleted(int guideId)
        {
            return _manager.IsCompleted(guideId);
        }

        public bool IsClaimed(int guideId)
        {
            return _manager.IsClaimed(guideId);
        }

        public void Dispose()
        {
            _manager.UPDATE -= OnUpdate;
            _manager.COMPLETED -= OnCompleted;
            _manager.CLAIMED -= OnClaimed;
        }

        private bool IsOpen(GuideRecord record)
        {
            // Claimed is tested too because Update may mark a guide claimed without listing it as
            // completed.
            return !_manager.IsCompleted(record.id) && !_manager.IsClaimed(record.id);
        }

        private void OnUpdate()
        {
            _updateListener.Invoke();
            _changeListener.Invoke();
        }

        private void OnCompleted(int guideId)
        {
            _completedListener.Invoke(guideId);
        }

        private void OnClaimed(int guideId)
        {
            _claimedListener.Invoke(guideId);
        }
    }
}
