/*
 * Fills the reports tab of the mailbox from PostManager.Reports and keeps the ticked rows in the
 * base class's SelectedIds. Mediate hooks the row click and check events of the PostTabView.
 * OnShow subscribes to PostManager's report events and rebuilds the rows through Entity; OnHide
 * undoes both and clears the selection. View rows are addressed by their position in
 * PostManager.Reports, so GetRows turns selected ids into row indexes for partial updates. A click
 * opens the report and sets Reload, so the next OnShow rebuilds the list in full.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pirates.Records;
using MVC;
using Injection;
using Pirates.Types;
using Records;
using Managers;
using Pirates.UI.Entity;
using Utilities;
using Pirates.Utilities;
using Pirates.UI.Views;
using Pirates.Managers;
using Pirates.UI.Components;
using Pirates.Net.Summary;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
	/// <summary>
	/// Mediator for the reports tab of the mailbox; binds a PostTabView to the march and battle
	/// reports held by PostManager and opens each report in the window ReportConfigurator names.
	/// </summary>
	public class ReportsMediator : PostTabMediator
	{
		[Inject]
		protected IWindowsManager _windowsManager;
		[Inject]
		ActionManager _actionManager;
		[Inject]
		private ItemsMap _itemsMap;
		[Inject]
		private ISpriteManager _spriteManager;
		[Inject]
		private RequirementRecordMap _requirementRecordMap;
		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private ITimer _timer;
		[Inject]
		private ServerTimeManager _serverTimeManager;
		[Inject]
		private TimeFormat _timeFormat;
		[Inject]
		private Injector _injector;
		[Inject]
		private ReportConfigurator _reportConfigurator;
		[Inject]
		private PostManager _postManager;

		public PostTabView View { get; set; }

		public ReportsMediator ()
		{
		}

		/// <summary>
		/// A null view is logged and nothing is subscribed. Every later method checks View for this
		/// case.
		/// </summary>
		public override void Mediate(PostTabView view)
		{
			View = view;
			if (View == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			View.ItemClick += ItemClick;
			View.ItemCheck += ItemCheck;
		}

		public override void UnMediate()
		{
			if (View == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			View.ItemClick -= ItemClick;
			View.ItemCheck -= ItemCheck;
		}

		public override void OnShow()
		{
			base.OnShow();
			_postManager.ADD_REPORT += OnAdd;
			_postManager.CHANGE_REPORTS += OnChange;
			_postManager.CHANGE_UNREAD_REPORTS += OnChangeUnread;
			// Both flags must be read before Localization and Reload are updated below; otherwise
			// a language change or a clicked report would not force a full reload.
			UpdateView(Reload || ReloadByLanguage);
			Localization = _localizationManager.Language;
			Reload = false;
		}

		public override void OnHide()
		{
			base.OnHide();
			_postManager.ADD_REPORT -= OnAdd;
			_postManager.CHANGE_REPORTS -= OnChange;
			_postManager.CHANGE_UNREAD_REPORTS -= OnChangeUnread;
			// Clearing the selection on hide keeps ticks from carrying over to the next time the
			// tab is shown.
			RemoveAllSelectedIds();
		}

		public bool ReloadByLanguage
		{
			get
			{
				// False on the first show, while Localization is still null or empty. Example:
				// stored "en" and current "ru" give true, so the rows are rebuilt with texts in
				// the new language.
				return !string.IsNullOrEmpty(Localization) && Localization != _localizationManager.Language;
			}
		}

		public override int TotalCount
		{
			get
			{
				return _postManager.Reports.Count;
			}
		}

		public override int UnreadCount
		{
			get
			{
				return _postManager.UnreadReports;
			}
		}

		public override string EmptyText
		{
			get
			{
				return UIText.MailNoReport;
			}
		}

		public override int UnreadSelectedCount
		{
			get
			{
				// Counts reports that are both ticked and unread. Example: ids 1 and 2 ticked,
				// with only id 2 unread, gives 1.
				var result = 0;
				foreach (var item in _postManager.Reports)
				{
					if (SelectedIds.Contains(item.id) && !item.isRead)
					{
						++result;
					}
				}
				return result;
			}
		}

		public override void UpdateView(bool reload = false)
		{
			if (View == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			// Builds a fresh Entity list on every call, then asks the view to raise its
			// checked-changed notification. PostWindowMediator listens for that to refresh its
			// counters.
			View.UpdateContent(Entity, reload);
			View.InvokeChekedChanged();
		}

		public override void AddAllSelectedIds()
		{
			foreach (var report in _postManager.Reports)
			{
				AddSelected(report.id);
			}
			// Only the rows of the now-selected ids are redrawn as ticked; the list is not
			// rebuilt.
			var rows = GetRows(SelectedIds);
			View.UpdateSelected(rows, true);
		}

		public override void RemoveAllSelectedIds()
		{
			// The ids are copied before RemoveAllSelected empties the set, so GetRows still knows
			// which rows to untick.
			var tempIds = new List<long>(SelectedIds);
			RemoveAllSelected();
			var rows = GetRows(tempIds);
			View.UpdateSelected(rows, false);
		}

		public override void DeleteMessages()
		{
			if (SelectedIds != null)
			{
				// The rows are rebuilt in full rather than patched, because removing reports
				// shifts the positions that row indexes are taken from.
				_postManager.RemoveReports(SelectedIds, true);
				RemoveAllSelected();
				UpdateView(true);
			}
		}

		public override void ReadMessages()
		{
			// The copy keeps the ids after the selection is cleared. The rows are then marked read
			// in place instead of being rebuilt.
			var tempIds = new List<long>(SelectedIds);
			RemoveAllSelected();
			_postManager.ReadReports(tempIds, false);
			var rows = GetRows(tempIds);
			View.Read(rows);
		}

		List<PostItemEntity> Entity
		{
			get
			{
				var result = new List<PostItemEntity>();
				foreach (var message in _postManager.Reports)
				{
					// A report whose type and state ReportConfigurator does not know is logged and
					// left out of the list.
					var info = _reportConfigurator.GetInfo(message.type, message.state);
					if (info == null)
					{
						Log.Exception(new NullReferenceException("Unregistered report type for report id: " + message.id + " type: " + message.type));
					}
					else
					{
						result.Add(new PostItemEntity{
							Id = message.id,
							Type = (int)message.type,
							IconSprite = _spriteManager.GetSprite(_reportConfigurator.GetIcon(message.type, message.state)),
							Title = _reportConfigurator.GetTitle(message),
							Description = _reportConfigurator.GetObjectName(message.type, message.state, message.objectName),
							Date = _timeFormat.DateFormat2(message.time),
							Time = _timeFormat.DateFormat(message.time, "HH:mm"),
							TitleReadColor = ColorConstants.LIGHT_YELLOW_TEXT,
							TitleUnreadColor = ColorConstants.DARK_BROWN_TEXT,
							DescriptionReadColor = ColorConstants.LIGHT_YELLOW_TEXT,
							DescriptionUnreadColor = ColorConstants.DARK_BROWN_TEXT,
							TimeDateReadColor = ColorConstants.LIGHT_YELLOW_TEXT,
							TimeDateUnreadColor = ColorConstants.DARK_BROWN_TEXT,
							UnreadEnable = !message.isRead,
							Selected = IsSelected(message.id)
						});
					}
				}
				return result;
			}
		}

		void OnAdd(MapActionReportSummary item)
		{
			// Returns silently when there is no view, unlike Add, which logs.
			if(View == null)
			{
				return;
			}
			Add(item);
		}

		void Add(MapActionReportSummary item)
		{
			if (View == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			var info = _reportConfigurator.GetInfo(item.type, item.state);
			if (info == null)
			{
				Log.Exception(new NullReferenceException("Unregistered report type for report id: " + item.id + " type: " + item.type));
				return;
			}
			// Appends a single row for a newly arrived report with the same fields as Entity,
			// leaving out Selected.
			View.AddItem(new PostItemEntity{
				Id = item.id,
				Type = (int)item.type,
				IconSprite = _spriteManager.GetSprite(_reportConfigurator.GetIcon(item.type, item.state)),
				Title = _reportConfigurator.GetTitle(item),
				Description = _reportConfigurator.GetObjectName(item.type, item.state, item.objectName),
				Date = _timeFormat.DateFormat2(item.time),
				Time = _timeFormat.DateFormat(item.time, "HH:mm"),
				TitleReadColor = ColorConstants.LIGHT_YELLOW_TEXT,
				TitleUnreadColor = ColorConstants.DARK_BROWN_TEXT,
				DescriptionReadColor = ColorConstants.LIGHT_YELLOW_TEXT,
				DescriptionUnreadColor = ColorConstants.DARK_BROWN_TEXT,
				TimeDateReadColor = ColorConstants.LIGHT_YELLOW_TEXT,
				TimeDateUnreadColor = ColorConstants.DARK_BROWN_TEXT,
				UnreadEnable = !item.isRead
			});
		}

		/// <summary>
		/// Returns the positions in PostManager.Reports whose ids are in the given list. A null
		/// entry is skipped but still takes up an index. Example: report ids [10, 11, 12] and ids
		/// {12, 10} give [0, 2].
		/// </summary>
		List<int> GetRows(List<long> ids)
		{
			var result = new List<int>();
			var list = _postManager.Reports;
			for (int i = 0, count = list.Count; i < count; ++i)
			{
				var item = list[i];
				if (item == null)
				{
					continue;
				}
				if (!ids.Contains(item.id))
				{
					continue;
				}
				result.Add(i);
			}
			return result;
		}

		private void OnChangeUnread()
		{
		}

		private void OnChange()
		{
			// Any change to the reports rebuilds every row.
			UpdateView(true);
		}

		private void ItemClick(PostItemEntity data)
		{
			if (View == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			// The report is looked up again by id, because the row entity carries no type or
			// state.
			var report = _postManager.GetReport(data.Id);
			if (report == null)
			{
				Log.Exception(new NullReferenceException("report with id " + data.Id + " was not found"));
				return;
			}
			// OpenReport asks the server for the full report and marks it read; the list is
			// rebuilt on the next OnShow via Reload.
			var info = _reportConfigurator.GetInfo(report.type, report.state);
			// The path back to the mailbox carries TabIndex 0, which PostWindowMediator.ShowStart
			// uses to reopen on this tab.
			_postManager.OpenReport(data.Id, info.windowId, new PathWindow(WindowId.POST, new PostWindowWindowData() { TabIndex = 0 }));
			Reload = true;
		}

		private void ItemCheck(PostItemEntity data)
		{
			if (View == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			if (data == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			// Copies the row's new tick state into SelectedIds, then notifies, so the window's
			// counters follow.
			if (data.Selected)
			{
				AddSelected(data.Id);
			}
			else
			{
				RemoveSelected(data.Id);
			}
			View.InvokeChekedChanged();
		}
	}
}
