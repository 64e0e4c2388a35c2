/*
 * Carries the arguments for opening a bonus upgrade window: a numeric id, an optional category
 * string that defaults to empty, and an optional list of IdLevel entries that defaults to null.
 * All three can be changed after construction, and ToString shows only the id, for example
 * "[BonusUpgradeWindowData] 7".
 */
using Common.Data;
using Pirates.Managers;
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.WindowsData
{
    public class BonusUpgradeWindowData : WindowData
    {
        private int _id;
        private string _cathegory;
		private List<IdLevel> _path;

		public BonusUpgradeWindowData(int id, string cathegory = "", List<IdLevel> path = null)
        {
            _id = id;            
            _cathegory = cathegory;
			_path = path;
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Cathegory
        {
            get { return _cathegory; }
            set { _cathegory = value; }
        }

		public List<IdLevel> Path
		{
			get { return _path; }
			set { _path = value; }
		}

		public override string ToString()
        {
            return string.Format("[BonusUpgradeWindowData] {0}", _id);
        }

    }
}
