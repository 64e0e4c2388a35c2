/*
 * Tracks the researchers of a location: one main researcher created at initialization, plus timed
 * bonus researchers. A research job is attached to the first free researcher, main first. On each
 * timer tick the bonus researcher counts down; when its time runs out, its job is paused through
 * the research card logic and the researcher is removed. After researchers are added or freed,
 * CheckPaused looks for a paused job and reattaches it, which resumes it. ADD, REMOVE and CHANGE
 * tell listeners how the list moves.
 */
using Common.Utilities;
using Injection;
using Locations.Managers;
using Locations.Supports;
using Pirates.Managers;
using Pirates.Records;
using Records.Initialization;
using Pirates.Types;
using Pirates.Utilities;
using Records;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Locations.Logics
{
  public class LocationResearcherLogic : LocationLogic
  {
    private readonly OneListener _onChange = new OneListener();
    private readonly OneListener<ResearcherComponent> _onAdd = new OneListener<ResearcherComponent>();
    private readonly OneListener<ResearcherComponent> _onRemove = new OneListener<ResearcherComponent>();
    private readonly List<ResearcherComponent> _researchers = new List<ResearcherComponent>();
    [Inject]
    private DesignData _designData;
    [Inject]
    private LocationBuildingManager _buildings;
    [Inject]
    private BuildingRecordMap _buildingMap;
    [Inject]
    private global::Managers.TimerManager _timerManager;
    [Inject]
    private RequirementRecordMap _requirementRecordMap;
    [Inject]
    private ItemsMap _itemsMap;
    [Inject]
    private ResearchCardLogic _researchCardLogic;
    /// <summary>
    /// Bonus researcher currently being timed. When null, BonusResearcher falls back to the first
    /// non-main entry in the list.
    /// </summary>
    private ResearcherComponent _bonusResearcher;

    public event Action CHANGE
    {
      add
      {
        this._onChange.Add(value);
      }
      remove
      {
        this._onChange.Remove(value);
      }
    }

    public event Action<ResearcherComponent> ADD
    {
      add
      {
        this._onAdd.Add(value);
      }
      remove
      {
        this._onAdd.Remove(value);
      }
    }

    public event Action<ResearcherComponent> REMOVE
    {
      add
      {
        this._onRemove.Add(value);
      }
      remove
      {
        this._onRemove.Remove(value);
      }
    }

    /// <summary>
    /// Time left on the bonus researcher as last computed by TickHandler, or 0 when there is none.
    /// </summary>
    public float LifeTime
    {
      get
      {
        return this.BonusResearcher == null ? 0.0f : this.BonusResearcher.RemainingTime;
      }
    }

    public ResearcherComponent BonusResearcher
    {
      get
      {
        if (this._bonusResearcher != null)
          return this._bonusResearcher;
        return this._researchers.FirstOrDefault<ResearcherComponent>(x => !x.IsMain);
      }
    }

    protected override void Initialize()
    {
      // Creates the main researcher, which has no time limit and is never counted down by
      // TickHandler.
      this.AddMainResearcher();
    }

    private void AddMainResearcher()
    {
      ResearcherComponent researcherComponent = new ResearcherComponent() { IsMain = true };
      this._researchers.Add(researcherComponent);
      this._onAdd.Invoke(researcherComponent);
      this._onChange.Invoke();
      // A job paused earlier can be taken up at once by the new main researcher.
      this.CheckPaused();
      this._timerManager.TICK += new Action(this.TickHandler);
    }

    /// <summary>
    /// Restores bonus researchers from server action summaries. Each entry becomes a non-main
    /// researcher whose finish time is the current unscaled time plus the reported remaining time.
    /// _bonusResearcher ends up as the last entry, and ticking starts once a bonus researcher is
    /// set.
    /// </summary>
    public void AddSecondResearcher(Net.Summary.ActionSummary[] actions)
    {
      if (actions != null)
      {
        foreach (Net.Summary.ActionSummary action in actions)
        {
          ResearcherComponent researcherComponent = new ResearcherComponent();
          researcherComponent.IsMain = false;
          researcherComponent.RemainingTime = action.remainingTime;
          researcherComponent.FinishTime = TimeManager.unscaledTime + action.remainingTime;
          this._researchers.Add(researcherComponent);
          this._onAdd.Invoke(researcherComponent);
          this._onChange.Invoke();
          this._bonusResearcher = researcherComponent;
        }
      }
      if (this._bonusResearcher != null)
        this._timerManager.TICK += new Action(this.TickHandler);
    }

    /// <summary>
    /// Adds time from an item, using the lifeTime of the item record for its id and level. With no
    /// bonus researcher yet, a new one is created that lasts lifeTime. Otherwise lifeTime is added
    /// to the existing FinishTime, so a researcher due at 100 with a lifeTime of 50 becomes due at
    /// 150.
    /// </summary>
    public void AddSecondResearcher(Pirates.Managers.Item item)
    {
      ItemRecord itemByIdAndLevel = this._itemsMap.GetItemByIdAndLevel(item.ID, item.Level);
      if (this._bonusResearcher == null)
      {
        this._bonusResearcher = new ResearcherComponent();
        this._bonusResearcher.IsMain = false;
        this._bonusResearcher.RemainingTime = itemByIdAndLevel.lifeTime;
        this._bonusResearcher.FinishTime = TimeManager.unscaledTime + itemByIdAndLevel.lifeTime;
        this._researchers.Add(this._bonusResearcher);
        this._onAdd.Invoke(this._bonusResearcher);
      }
      else
        this._bonusResearcher.FinishTime += itemByIdAndLevel.lifeTime;
      this._onChange.Invoke();
      if (this._bonusResearcher != null)
        this._timerManager.TICK += new Action(this.TickHandler);
      // A newly created bonus researcher is free, so a paused job can be resumed on it.
      this.CheckPaused();
    }

    /// <summary>
    /// Puts the job on the first free researcher; afterPause makes the research card logic continue
    /// the job first. If no researcher is free, nothing is attached, but the tick subscription is
    /// still added.
    /// </summary>
    public void Attach(IActionTimeComponent component, bool afterPause = false)
    {
      ResearcherComponent availableResearcher = this.AvailableResearcher;
      if (availableResearcher != null)
      {
        if (afterPause)
          this._researchCardLogic.Continue(component.ObjectId);
        availableResearcher.Research = component;
        availableResearcher.ObjectId = component.ObjectId;
      }
      this._timerManager.TICK += new Action(this.TickHandler);
    }

    public void Detach(int objectId)
    {
      // Finds the researcher working on the object. That researcher is disposed but stays in the
      // list.
      ResearcherComponent researcherComponent = this._researchers.FirstOrDefault<ResearcherComponent>(x => x.ObjectId == objectId);
      if (researcherComponent != null)
      {
        researcherComponent.Dispose();
        this._onChange.Invoke();
      }
      // The researcher freed here can take up a paused job.
      this.CheckPaused();
    }

    public override void Dispose()
    {
      // Tick handling stops before the researchers are disposed, so no tick runs against the
      // emptied list.
      this._timerManager.TICK -= new Action(this.TickHandler);
      this._bonusResearcher = null;
      this.RemoveAll();
      this._onAdd.RemoveAll();
      this._onRemove.RemoveAll();
      this._onChange.RemoveAll();
      base.Dispose();
    }

    private void RemoveAll()
    {
      foreach (ResearcherComponent researcher in this._researchers)
        researcher.Dispose();
      this._researchers.Clear();
    }

    private void RemoveResearcher(ResearcherComponent researcher)
    {
      this._onRemove.Invoke(researcher);
      this._researchers.Remove(researcher);
      this._onChange.Invoke();
      this.CheckPaused();
    }

    private void RemoveBonusResearcher()
    {
      // A nonzero ObjectId is looked up as a job. The job is marked paused only while it still has
      // time left, so CheckPaused below can hand it to a free researcher.
      if (this._bonusResearcher.ObjectId != 0)
      {
        IActionTimeComponent actionTimeComponent = this._researchCardLogic.GetById(this._bonusResearcher.ObjectId);
        if (actionTimeComponent != null && actionTimeComponent.RemainingTime > 0.0)
          actionTimeComponent.Paused = true;
      }
      if (this._researchers.Contains(this._bonusResearcher))
        this._researchers.Remove(this._bonusResearcher);
      Common.Utilities.Logger.Log("RemoveBonusResearcher");
      // REMOVE is raised after the researcher has left the list, and CHANGE after the field is
      // cleared, so listeners see the final state.
      this._onRemove.Invoke(this._bonusResearcher);
      this._bonusResearcher = null;
      this._onChange.Invoke();
      this.CheckPaused();
    }

    private void TickHandler()
    {
      // Reads the property, so a non-main researcher in the list is counted down even when the
      // field is null.
      ResearcherComponent bonusResearcher = this.BonusResearcher;
      if (bonusResearcher != null)
      {
        // Remaining time is recomputed from the timer's clock on each tick. With FinishTime 100
        // and Time 96 it is 4 and the handler returns; at Time 100 or later it is 0 or less and
        // the bonus researcher expires.
        bonusResearcher.RemainingTime = bonusResearcher.FinishTime - this._timerManager.Time;
        if (bonusResearcher.RemainingTime > 0.0)
          return;
        // Unsubscribes before removal. The field is set from the property so that
        // RemoveBonusResearcher works on the same researcher, even one found only in the list.
        this._timerManager.TICK -= new Action(this.TickHandler);
        this._researchCardLogic.Pause(bonusResearcher.ObjectId);
        this._bonusResearcher = bonusResearcher;
        this.RemoveBonusResearcher();
      }
      else
        this._timerManager.TICK -= new Action(this.TickHandler);
    }

    /// <summary>
    /// Asks the research card logic for a paused job and attaches it with afterPause set, which
    /// resumes it. Attach assigns it only if a researcher is free.
    /// </summary>
    private void CheckPaused()
    {
      IActionTimeComponent paused = this._researchCardLogic.GetPaused();
      if (paused == null)
        return;
      this.Attach(paused, true);
    }

    public List<ResearcherComponent> Collection
    {
      get
      {
        return this._researchers;
      }
    }

    /// <summary>
    /// Counts researchers that are not Busy, main and bonus alike.
    /// </summary>
    public int Available
    {
      get
      {
        int freeCount = 0;
        using (List<ResearcherComponent>.Enumerator enumerator = this._researchers.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            if (!enumerator.Current.Busy)
              ++freeCount;
          }
        }
        return freeCount;
      }
    }

    private ResearcherComponent AvailableResearcher
    {
      get
      {
        // The main researcher is preferred; a free bonus researcher is used only when the main one
        // is busy.
        ResearcherComponent researcherComponent = this._researchers.FirstOrDefault<ResearcherComponent>(x => x.IsMain && !x.Busy);
        if (researcherComponent == null)
          researcherComponent = this._researchers.FirstOrDefault<ResearcherComponent>(x => !x.IsMain && !x.Busy);
        return researcherComponent;
      }
    }
  }
}
