/*
 * Drives an enemy unit on the dungeon grid. Init replaces its stats with ones generated for its
 * type string and level. On each turn, NextTurn attacks any target in range, or else runs A*
 * toward the nearest living hero and tweens one cell along that path. Four boss type strings can
 * show a live HP label. The grid cells' unit and walkable fields are shared state, updated on
 * moving and on death. Every non-attacking branch ends by calling GameplayManager.NextTurn, either
 * directly or after the move tween completes.
 */
using Gamelogic.Grids;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using System;
using UnityEngine.UI;

public class Monster : Unit {

    public enum MonsterType
    {
        Weak = 0,
        Normal,
        MiniBoss,
        Boss,

    }

    /// <summary>
    /// This type key is compared with the GameContants.MonsterType values and passed to the stats
    /// generator and the gold drop.
    /// </summary>
    public string monsterType;
	private Text hpText;

	public override void Init(int level, Stats additionalStats)
    {
        base.Init(level, additionalStats);

        Stats stats = UnitStatsGenerator.GetStatsForUnit(monsterType, level);
        // Whatever base.Init put in currentStats is discarded. The monster keeps only the
        // generated values for this type and level.
        currentStats = new Stats();
        currentStats.Add(stats);
    }

    void Update () {
        if (monsterType.Equals(GameContants.MonsterType.MeleeBoss.Value) || monsterType.Equals(GameContants.MonsterType.RangeBoss.Value) 
            || monsterType.Equals(GameContants.MonsterType.MiniMeleeBoss.Value) || monsterType.Equals(GameContants.MonsterType.MiniRangeBoss.Value))
        {
			// The label is only ever stored for boss types (see SetHpText), so ordinary monsters
			// skip this write.
			if (hpText != null)
			{
				hpText.text = string.Format("{0}/{1}", currentStats.health.Current, currentStats.health.Max);
			}
        }
    }

	/// <summary>
	/// For non-boss types the label is ignored, so Update never shows HP for them.
	/// </summary>
	public void SetHpText(Text hpText)
	{
		if (monsterType.Equals(GameContants.MonsterType.MeleeBoss.Value) || monsterType.Equals(GameContants.MonsterType.RangeBoss.Value)
            || monsterType.Equals(GameContants.MonsterType.MiniMeleeBoss.Value) || monsterType.Equals(GameContants.MonsterType.MiniRangeBoss.Value))
		{
			this.hpText = hpText;
		}
	}

	public bool IsBoss()
	{
		return monsterType.Equals(GameContants.MonsterType.MeleeBoss.Value)
				|| monsterType.Equals(GameContants.MonsterType.RangeBoss.Value)
				|| monsterType.Equals(GameContants.MonsterType.MiniMeleeBoss.Value)
				|| monsterType.Equals(GameContants.MonsterType.MiniRangeBoss.Value);
	}

	public override  void OnDie()
	{
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        // The cell is freed before the fade so other units can path through it at once.
        dungeon.grid[cellPosition].walkable = true;
        dungeon.grid[cellPosition].unit = null;

        // SetUpdate(true) runs the fade on unscaled time, so it still plays while timeScale is 0.
        GetComponent<SpriteRenderer>().material.DOFade(0, 0.15f).SetUpdate(true);
        GameplayManager.Instance.DropGold(monsterType);
		GameplayManager.Instance.OnNotifiedMonsterDie(this);
	}

    public void MoveToHero()
    {
    }

	protected override void UpdateFindTarget()
	{
	}

	protected override PointList<RectPoint> GetClosetTargetPaths(List<Unit> units)
	{
		List<PointList<RectPoint>> paths = new List<PointList<RectPoint>>();
		DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
		foreach (var hero in units)
		{
            if (hero.IsDead()) {
                continue;
            }
			

			// Euclidean distance serves as both the heuristic and the step cost, and only walkable
			// cells are entered. Unreachable heroes yield null and are skipped.
			IEnumerable<RectPoint> path = Algorithms.AStar(dungeon.grid, cellPosition, hero.cellPosition,
				 Unit.EuclideanDistance,
				 c => c.walkable,
				 Unit.EuclideanDistance);
            if (path != null) {
                paths.Add(path.ToPointList());
            }
		}

		PointList<RectPoint> selectedPath;
		// When no hero is reachable, the method falls back to a single point from GetAnyPath. If
		// GetAnyPath finds none, it returns null, and FindTarget treats that as passing the turn.
		if (paths.Count == 0)
		{
			selectedPath = new PointList<RectPoint>();
			RectPoint anyPoint = new RectPoint();
			bool pathExist = GetAnyPath(out anyPoint);
			if (pathExist)
			{
				selectedPath.Add(anyPoint);
			}
			else
			{
				return null;
			}
		}
		else
		{
			selectedPath = paths[0];
			foreach (var path in paths)
			{
				// The strict comparison keeps the earliest path on ties, so equal distances go to
				// the first hero in list order.
				if (selectedPath.Count > path.Count)
				{
					selectedPath = path;
				}
			}

			if (selectedPath != null)
			{
				// Drops the first point and, when more than one remains, the last. Example: a
				// four-point path [start, a, b, hero] becomes [a, b].
				selectedPath.RemoveAt(0);
				if (selectedPath.Count > 1)
				{
					selectedPath.RemoveAt(selectedPath.Count - 1);
				}
			}
			else
			{
				RectPoint anyPoint = new RectPoint();
				bool pathExist = GetAnyPath(out anyPoint);
				if (pathExist)
				{
					selectedPath.Add(anyPoint);
				}
			}
		}
        return selectedPath;
	}

    protected void FindTarget() {
        List<Hero> heroes = GameplayManager.Instance.heroes;
        
        // Heroes are upcast to Unit because GetClosetTargetPaths takes a List<Unit>.
        var pathList = GetClosetTargetPaths(heroes.Cast<Unit>().ToList());
        if (pathList == null)
		{
		    GameplayManager.Instance.NextTurn();
		}
		else if (pathList.Count > 0)
        {
			// The state stays Move while the tween runs.
			state = UnitState.Move;

			DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
			// Only the first step is taken, so the monster advances one cell per turn.
			RectPoint path = pathList[0];
			DungeonCell cell = dungeon.grid[path];
			float time = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);
			gameObject.transform.DOMove(cell.transform.position, time).OnComplete(() =>
			{
				// Grid bookkeeping waits for the tween to finish. The old cell is released, and
				// the new cell (found from its world position through dungeon.map) is marked
				// occupied before the turn passes on.
				dungeon.grid[cellPosition].unit = null;
				dungeon.grid[cellPosition].walkable = true;
				cellPosition = dungeon.map[cell.transform.position];
				dungeon.grid[cellPosition].unit = this;
				dungeon.grid[cellPosition].walkable = false;

				GameplayManager.Instance.NextTurn();
			});
        }
        else
        {
            GameplayManager.Instance.NextTurn();
        }
    }

    public override void NextTurn() {
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;

        // Attacking takes priority; the monster moves only when no target is in range.
        var target = attack.HasTargetInsideRange();
        if (target.Count > 0)
        {
            attack.AttackTarget(target);
        }
        else
        {
            FindTarget();
        }
	}
}
