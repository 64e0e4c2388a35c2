/*
 * Drives a two-pane browser over the connection's recorded logs. The left pane lists the log
 * entries, the right pane lists the keys or elements of the node being inspected, and a breadcrumb
 * trail records how that node was reached. A left click resets the trail to that log's value, a
 * right click on a dictionary or object-list child goes one level deeper, and a crumb click goes
 * back to that level. Crumb i shows Path[i] and carries Id i. Panels are rebuilt from scratch, and
 * old items are unsubscribed before they are destroyed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Common.Utilities;
using Common.Utilities.Console;
using Injection;
using JsonFx;
using Net;
using Net.Logs;
using Pirates.LogWindow;
using Pirates.Managers;
using Pirates.UI;
using Pirates.UI.Entity;
using Pirates.UI.Mediators;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using UnityEngine;

namespace Pirates.UI.Mediators
{
	public class LogWindowMediator : BaseWindowMediator<LogWindowView>
	{
		[Inject]
		protected NetConnection _netConnection;

		private bool _invalidUpdate;

		protected ILogWindowView ITarget
		{
			get
			{
				return Target;
			}
		}

		protected ILogWindowMediatorData IData
		{
			get
			{
				var data = this.Data as ILogWindowMediatorData;
				return data;
			}
		}

		protected IList<ILogWindowLeftItemView> LeftItemViews { get; private set; }

		protected IList<ILogWindowRightItemView> RightItemViews { get; private set; }

		protected IList<ILogWindowPartPathView> PartsPath { get; private set; }

		protected IConsoleSelector ConsoleSelector { get; private set; }

		/// <summary>
		/// A stack of visited nodes, each paired with its crumb data. The last entry is the node
		/// whose children the right pane shows. An entry's Id equals its index because it is set to
		/// Path.Count just before Add.
		/// </summary>
		protected IList<KeyValuePair<object, LogWindowPartPathData>> Path { get; private set; }

		public LogWindowMediator()
		{
			LeftItemViews = new List<ILogWindowLeftItemView>();
			RightItemViews = new List<ILogWindowRightItemView>();
			PartsPath = new List<ILogWindowPartPathView>();
			Path = new List<KeyValuePair<object, LogWindowPartPathData>>();
		}

		/// <summary>
		/// Unsubscribes each crumb before destroying it so a destroyed view cannot call back into
		/// this mediator. The two panel-clearing methods below follow the same pattern.
		/// </summary>
		private void ClearPartPath()
		{
			foreach(var part in PartsPath)
			{
				part.OnClick -= OnPartPathClickHandler;
				part.Destroy();
			}
			PartsPath.Clear();
		}

		private void ClearLeftPanel()
		{
			foreach(var item in LeftItemViews)
			{
				item.OnClick -= OnLeftItemClickHandler;
				item.Destroy(); 
			}
			LeftItemViews.Clear();
		}
		private void ClearRightPanel()
		{
			foreach(var item in RightItemViews)
			{
				item.OnClick -= OnRightItemClickHandler;
				item.Destroy(); 
			}
			RightItemViews.Clear();
		}
		/// <summary>
		/// Runs once: it keeps the first selector reported and removes itself from the static
		/// OnReady event.
		/// </summary>
		private void OnConsoleSelectorReadyHandler(IConsoleSelector selector)
		{
			ConsoleSelector = selector;
			Common.Utilities.Console.ConsoleSelector.OnReady -= OnConsoleSelectorReadyHandler;
		}

		/// <summary>
		/// id is the left row's Id, which GetRootItemData numbers in collection order, so it
		/// indexes Logs.Collection directly. The trail restarts with a single crumb, Id 0. The
		/// right pane is filled only when the log's value is a dictionary.
		/// </summary>
		private void OnLeftItemClickHandler(int id)
		{
			Path.Clear();

			var log = _netConnection.Logs.Collection[id];

			var data = new LogWindowPartPathData();
			data.Id = Path.Count;
			data.NodeLabel = log.key;

			Path.Add(new KeyValuePair<object, LogWindowPartPathData>(log.value, data));
			ClearPartPath();
			AddPartPathItem(data);

			ClearRightPanel();

			if(log.value is IDictionary<string, object>)
			{
				FillRightPanel(GetRightItemData(log.value));
			}
		}

		/// <summary>
		/// key is the clicked row's position, so ElementAt(key) finds the same child only if the
		/// node still enumerates in the order used to build the rows. Only dictionary and
		/// object-list children open a level; other values do nothing. Children of an object array
		/// are labelled by index, so clicking row 2 pushes the crumb "[2]".
		/// </summary>
		private void OnRightItemClickHandler(int key)
		{
			var obj = Path.Last().Key;

			if(obj is IDictionary<string, object> && obj is IDictionary<string, object>)
			{
				var element = (obj as IDictionary<string, object>).ElementAt(key);
				if(element.Value is IDictionary<string, object>)
				{
					UpdateRight(element);
				}
				else if(element.Value is IEnumerable<object>)
				{
					UpdateRight(element.Value as IEnumerable<object>, element.Key);
				}
			}
			else if(obj is object[] && obj is IEnumerable<object>)
			{
				var element = (obj as IEnumerable<object>).ElementAt(key);
				if(element is IDictionary<string, object>)
				{
					UpdateRight(new KeyValuePair<string, object>("[" + key + "]", element as IDictionary<string, object>));
				}
				else if(element is IEnumerable<object>)
				{
					UpdateRight(element as IEnumerable<object>, "[" + key.ToString() + "]");
				}
			}
		}

		/// <summary>
		/// Goes down into a dictionary child. It replaces the right pane with the child's entries,
		/// pushes the child onto Path with its key as the label, and redraws every crumb from Path.
		/// </summary>
		private void UpdateRight(KeyValuePair<string, object> obj)
		{
			var log = (IDictionary<string, object>)obj.Value;
			if(log != null)
			{
				ClearRightPanel();
				FillRightPanel(GetRightItemData(obj.Value));
				var data = new LogWindowPartPathData();
				data.Id = Path.Count;
				data.NodeLabel = obj.Key;
				Path.Add(new KeyValuePair<object, LogWindowPartPathData>(obj.Value, data));
				ClearPartPath();
				foreach(var element in Path)
				{
					AddPartPathItem(element.Value);
				}
			}
		}

		private void UpdateRight(IEnumerable<object> obj, string name)
		{
			if(obj != null)
			{
				ClearRightPanel();
				FillRightPanel(GetRightItemData(obj));
				var data = new LogWindowPartPathData();
				data.Id = Path.Count;
				data.NodeLabel = name;
				Path.Add(new KeyValuePair<object, LogWindowPartPathData>(obj, data));
				ClearPartPath();
				foreach(var element in Path)
				{
					AddPartPathItem(element.Value);
				}
			}
		}

		/// <summary>
		/// key is the crumb's Id, which is its index in Path. With Path [log, a, b], clicking crumb
		/// 1 shows the children of a and cuts Path back to [log, a].
		/// </summary>
		private void OnPartPathClickHandler(int key)
		{
			var obj = Path[key].Key;
			ClearRightPanel();
			FillRightPanel(GetRightItemData(obj));
			Path = Path.Take(key + 1).ToList();
			ClearPartPath();

			foreach(var element in Path)
			{
				AddPartPathItem(element.Value);
			}
		}

		private void FillLeftPanel(IEnumerable<LogWindowLeftItemData> data)
		{
			if(data != null)
			{
				foreach(var item in data)
				{
					AddLeftItem(item);
				}
			}
		}

		private void AddLeftItem(LogWindowLeftItemData data)
		{
			var item = ITarget.LeftView.CreateItem();
			item.Set(data);
			item.OnClick += OnLeftItemClickHandler;
			item.Show();
			LeftItemViews.Add(item);
		}

		private void FillRightPanel(IEnumerable<LogWindowRightItemData> data)
		{
			if(data != null)
			{
				foreach(var item in data)
				{
					AddRightItem(item);
				}
			}
		}

		private void AddRightItem(LogWindowRightItemData data)
		{
			var item = ITarget.RightView.CreateItem();
			item.Set(data);
			item.OnClick += OnRightItemClickHandler;
			item.Show();
			RightItemViews.Add(item);
		}

		private void FillPartPathPanel(IEnumerable<LogWindowPartPathData> data)
		{
			foreach(var item in data)
			{
				AddPartPathItem(item);
			}
		}

		private void AddPartPathItem(LogWindowPartPathData data)
		{
			var item = ITarget.CreatePartPath();
			item.Set(data);
			item.OnClick += OnPartPathClickHandler;
			item.Show();
			PartsPath.Add(item);
		}

		/// <summary>
		/// Returns to the opening state: no trail, an empty right pane, and a left list rebuilt
		/// from the current log collection.
		/// </summary>
		private void OnRefreshCkickHandler()
		{
			ClearPartPath();
			ClearLeftPanel();
			ClearRightPanel();
			Path.Clear();

			FillLeftPanel(GetRootItemData());
			FillRightPanel(null);
		}

		/// <summary>
		/// Rows get Ids 0, 1, 2 in collection order. The counter is captured by the lazy query, so
		/// Ids are given out as FillLeftPanel enumerates it.
		/// </summary>
		private IEnumerable<LogWindowLeftItemData> GetRootItemData()
		{
			var id = 0;
			return _netConnection.Logs.Collection.Select(x=>
			{
				var data = new LogWindowLeftItemData()
				{
					Id = id++,
					TimeLabel = x.time.ToShortTimeString(),
					PackageLabel = x.key,
					TypeLabel = x.io.ToString()
				};

				return data;
			});
		}

		/// <summary>
		/// Picks the overload by runtime type. Any other value yields null, which FillRightPanel
		/// treats as nothing to show.
		/// </summary>
		private IEnumerable<LogWindowRightItemData> GetRightItemData(object obj)
		{
			if(obj is IDictionary<string, object> && obj is IDictionary<string, object>)
			{
				return GetRightItemData(obj as IDictionary<string, object>);
			}
			else if(obj is IEnumerable<object> && obj is IEnumerable<object>)
			{
				return GetRightItemData(obj as IEnumerable<object>);
			}
			return null;
		}

		/// <summary>
		/// Ids follow the dictionary's enumeration order, the same order OnRightItemClickHandler
		/// walks with ElementAt. Each value must be non-null because its type name is read. Each
		/// value is shown in its JSON form.
		/// </summary>
		private IEnumerable<LogWindowRightItemData> GetRightItemData(IDictionary<string, object> log)
		{
			var id = 0;
			return log.Select(x => new LogWindowRightItemData()
			{
				Id = id++,
				KeyLabel = x.Key,
				TypeLabel = x.Value.GetType().Name,
				ValueLabel = JsonWriter.Serialize(x.Value)
			});
		}

		/// <summary>
		/// Id is read before the counter is incremented inside the key label, so both use one
		/// index: the third element gets Id 2 and the key "[2]".
		/// </summary>
		private IEnumerable<LogWindowRightItemData> GetRightItemData(IEnumerable<object> log)
		{
			var id = 0;
			return log.Select(x => new LogWindowRightItemData()
			{
				Id = id,
				KeyLabel = "[" + (id++) + "]",
				TypeLabel = x.GetType().Name,
				ValueLabel = JsonWriter.Serialize(x)
			});
		}

		/// <summary>
		/// Listens for the console selector so that HideView can reopen it later.
		/// </summary>
		public override void Mediate(object value)
		{
			base.Mediate(value);
			Common.Utilities.Console.ConsoleSelector.OnReady += OnConsoleSelectorReadyHandler;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Common.Utilities.Console.ConsoleSelector.OnReady -= OnConsoleSelectorReadyHandler;
		}

	    /// <summary>
	    /// The panels are rebuilt on every show. OnRefresh is added here and removed in HideView,
	    /// which keeps one subscription for each show.
	    /// </summary>
	    public override void ShowView()
		{
			base.ShowView();
			ClearPartPath();
			ClearLeftPanel();
			ClearRightPanel();

			FillLeftPanel(GetRootItemData());
			FillRightPanel(null);

			ITarget.OnRefresh += OnRefreshCkickHandler;
		}

		/// <summary>
		/// When the window data asks for it and a selector has arrived, the debug console is
		/// reopened. IData is null when Data does not implement the interface.
		/// </summary>
		public override void HideView()
		{
			base.HideView();

			ClearPartPath();
			ClearLeftPanel();
			ClearRightPanel();

			if(IData != null && IData.IsOpenWithDebugConsole && this.ConsoleSelector != null)
			{
				this.ConsoleSelector.Open();
			}

			ITarget.OnRefresh -= OnRefreshCkickHandler;
		}
	}
}
