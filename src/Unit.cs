/*
 * Runs one hero or monster on the dungeon grid: it holds template stats and runtime currentStats,
 * keeps passives in lists by trigger, finds and tweens moves, and applies damage. Awake creates
 * the passive lists. Start caches the sprite, animation and Attack components and sets state to
 * None. Init, called from outside, replaces the lists and rebuilds currentStats, so passives added
 * before Init are lost. Cell occupancy is shared through GameplayManager.Instance.dungeon, whose
 * cells have their unit and walkable flags updated when a unit moves. Subclasses fill the empty
 * virtual hooks for turns, targeting and combat events.
 */
using UnityEngine;
using System.Collections.Generic;
using Gamelogic.Grids;
using DG.Tweening;
using System.Linq;
using System;

[RequireComponent(typeof(PassiveHealthRegen))]
public class Unit : MonoBehaviour
{
    public enum UnitState
    {
        None,
        Idle,
        FindTarget,
        Move,
        Attack
    }

    public enum UnitType
    {
        Hero,
        Monster
    }

    [HideInInspector]
    public RectPoint cellPosition;
    public UnitType unitType;
    protected HpBar hpBar;
    /// <summary>
    /// stats is the template and is read for moveRange. currentStats is the runtime set built by
    /// Init and changed by damage, heals and added stats.
    /// </summary>
    public Stats stats;
    public Stats currentStats;

    public int level;
    public string unitName;
    /// <summary>
    /// Stays false until Init or SetCanPerform sets it.
    /// </summary>
    bool canPerform = false;

    protected List<RectPoint> movablePoints;
    protected List<RectPoint> attackablePoints;

    [HideInInspector]
    public SpriteRenderer spriteRenderer;
    [HideInInspector]
    public SpriteAnimation spriteAnimation;
    [HideInInspector]
    public Attack attack;

    protected UniverseAura universeAura;

    protected List<Stopable> stopableList;
    protected List<OvertimeDebuff> overtimeDebuffList;

    /// <summary>
    /// Passives grouped by trigger: OnNextTurns runs the next-turn list, CastBeforeAttackPassive
    /// the before-attack list, and OnAvoid the avoid list.
    /// </summary>
    protected List<Passive> nextTurnPassives;
    protected List<Passive> beforeAttackPassives;
    protected List<Passive> afterAttackPassives;

    /// <summary>
    /// OnGetAttacked runs these after damage has been taken.
    /// </summary>
    protected List<PassiveAfterGotAttacked> afterGotAttackedPassives;

    protected List<Passive> avoidPassives;

    private PassiveHealthRegen passiveHealthRegen;
    [HideInInspector]
    public bool idle = true;
    protected string footStepSound = "StepStone03";

    [HideInInspector]
    public UnitState state = UnitState.Idle;

    public bool CanPerform() { return canPerform; }

    public void SetUniverseAura(UniverseAura universeAura)
    {
        this.universeAura = universeAura;
    }

    /// <summary>
    /// Also switches the SpriteAnimation component, so it relies on Start having cached
    /// spriteAnimation.
    /// </summary>
    public void SetCanPerform(bool canPerform)
    {
        this.canPerform = canPerform;
        spriteAnimation.enabled = canPerform;
    }

    /// <summary>
    /// For example, (0,0) to (3,4) is sqrt(9 + 16) = 5.
    /// </summary>
    protected static float EuclideanDistance(RectPoint p, RectPoint q)
    {
        int dx = p.X - q.X;
        int dy = p.Y - q.Y;
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// Gives the lists a value before anything else uses them. Init replaces them again.
    /// </summary>
    void Awake()
    {
        nextTurnPassives = new List<Passive>();
        beforeAttackPassives = new List<Passive>();
        afterAttackPassives = new List<Passive>();

        afterGotAttackedPassives = new List<PassiveAfterGotAttacked>();

        avoidPassives = new List<Passive>();
    }

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteAnimation = GetComponent<SpriteAnimation>();

        state = UnitState.None;

        attack = GetComponent<Attack>();
        attack.caster = this;
    }

    /// <summary>
    /// Replaces every passive list and rebuilds currentStats as CreateBasedStats plus
    /// additionalStats; the template stats are not added here. Health regen is registered as a
    /// before-attack passive, so CastBeforeAttackPassive runs it. Every Stopable and OvertimeDebuff
    /// component on this GameObject is then collected and given this unit.
    /// </summary>
    public virtual void Init(int level, Stats additionalStats)
    {
        this.level = level;

        int multiplyValue = 1;

        canPerform = true;

        nextTurnPassives = new List<Passive>();
        beforeAttackPassives = new List<Passive>();
        afterAttackPassives = new List<Passive>();
        afterGotAttackedPassives = new List<PassiveAfterGotAttacked>();
        avoidPassives = new List<Passive>();

        currentStats = Stats.CreateBasedStats();
        currentStats.Add(additionalStats);

        passiveHealthRegen = GetComponent<PassiveHealthRegen>();
        passiveHealthRegen.Init(this);
        beforeAttackPassives.Add(passiveHealthRegen);

        stopableList = GetComponents<Stopable>().ToList();
        foreach(Stopable stopable in stopableList)
        {
            stopable.Init(this);
        }

        overtimeDebuffList = GetComponents<OvertimeDebuff>().ToList();
        foreach(OvertimeDebuff debuff in overtimeDebuffList)
        {
            debuff.Init(this);
        }
    }

    /// <summary>
    /// Inits the passives in four lists; afterAttackPassives is not among them.
    /// </summary>
    protected void InitPassiveSkills()
    {
        for (int i = 0; i != nextTurnPassives.Count; ++i)
        {
            nextTurnPassives[i].Init(this);
        }

        for (int i = 0; i != beforeAttackPassives.Count; ++i)
        {
            beforeAttackPassives[i].Init(this);
        }

        for(int i = 0; i != afterGotAttackedPassives.Count; ++i)
        {
            afterGotAttackedPassives[i].Init(this);
        }

        for (int i = 0; i != avoidPassives.Count; ++i)
        {
            avoidPassives[i].Init(this);
        }
    }

    /// <summary>
    /// SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale is
    /// 0.
    /// </summary>
    public virtual void FadeOut()
    {
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        sprite.DOFade(0f, 0.2f).SetUpdate(true);
    }

    /// <summary>
    /// Works like FadeOut, but goes back to full alpha over 0.3s.
    /// </summary>
    public virtual void FadeIn()
    {
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        sprite.DOFade(1f, 0.3f).SetUpdate(true);
    }

    protected void AddAdditionalStats(Stats stats)
    {
        currentStats.Add(stats);
    }

    public Stats GetCurrentStats()
    {
        return currentStats;
    }

    /// <summary>
    /// Matches the exact runtime type, so a subclass of type does not count.
    /// </summary>
    public bool CheckAfterGotAttackedPassiveExist(Type type)
    {
        return afterGotAttackedPassives.Any(i => i.GetType() == type);
    }

    /// <summary>
    /// Single throws InvalidOperationException when no passive, or more than one, has this exact
    /// type, so check with CheckAfterGotAttackedPassiveExist first.
    /// </summary>
    public PassiveAfterGotAttacked GetPassiveAfterGotAttack(Type type)
    {
        return afterGotAttackedPassives.Where(i => i.GetType().Equals(type)).Single();
    }

    /// <summary>
    /// Must be called after Init, because Init replaces this list.
    /// </summary>
    public void AddAfterGotAttackedPassive(PassiveAfterGotAttacked passive)
    {
        passive.Init(this);
        afterGotAttackedPassives.Add(passive);
    }

    public virtual void OnNextTurns(List<Unit> enemy)
    {
        foreach(Passive passive in nextTurnPassives)
        {
            passive.Cast(enemy);
        }
    }

    public virtual void OnDie() 
    {

    }

    //trigger after damage
    public virtual void OnGetAttacked(Unit fromUnit, float damage)
    {
        // A dead unit runs none of its passives.
        if (IsDead())
            return;

        // The attacker becomes the only target passed to Cast.
        List<Unit> unitList = new List<Unit>();
        unitList.Add(fromUnit);

        foreach(PassiveAfterGotAttacked passive in afterGotAttackedPassives)
        {
            // caster and incomingDamage are set before CanCast is asked, so the check can depend
            // on this hit.
            passive.caster = this;
            passive.incomingDamage = damage;
            if(passive.CanCast())
            {
                passive.Cast(unitList);
            }
        }
    }

    public virtual void OnReceivedNotifyAttack()
    {
        
    }

    public virtual void OnAttack()
    {

    }

    public virtual void OnKillOpponent()
    {

    }

    public virtual void OnAvoid()
    {
        foreach (Passive passive in avoidPassives)
        {
            // Avoid passives get an empty target list.
            passive.Cast(new List<Unit>());
        }
    }

    public virtual void OnEnemyDied(Unit deadEnemy)
    {

    }

    //modify HP from this Unit
    public virtual int ModifyHealth(float damage) 
    {
        // Only a hit, a negative change, is reduced; a heal is not.
        float damageReductionPercentage = damage < 0 ? currentStats.damageReduction.Current : 0;
        // Damage arrives negative here. For example, -100 with damageReduction.Current 20 gives a
        // reduction of -20 and a final -80 added to health, while a heal of 50 passes unchanged.
        // The int casts truncate toward zero.
        int damageReduction = (int)(damage * (damageReductionPercentage / 100));
        int finalDamage = (int)(damage - damageReduction);
        Debug.Log(string.Format("damage:{0}, damge red:{1}, final: {2}", damage, damageReduction, finalDamage));
        currentStats.health.Modify(finalDamage);

        if (currentStats.health.Current <= 0f)
        {
            OnDie();
        }

        return finalDamage;
    }

    /// <summary>
    /// Adds health with no reduction and shows a green "+" number at the unit.
    /// </summary>
    public void Heal(float healValue)
    {
        currentStats.health.Modify(healValue);
        GameplayManager.Instance.CreateTextNumber(transform, "+"+healValue.ToString(), false, transform.position, new Color(0, 255, 0));
    }

    //modify HP from other Unit
    public virtual int ApplyDamage(float damage)
    {
        // Here damage is positive and damageReduction.Max is used. For example, 100 damage with
        // Max 20 gives 20 reduced, and 80 is subtracted and returned.
        float damageReductionPercentage = currentStats.damageReduction.Max;
        int damageReduction = (int)(damage * (damageReductionPercentage / 100));
        int finalDamage = (int)(damage - damageReduction);

        currentStats.health.Modify(-finalDamage);

        if (currentStats.health.Current <= 0f)
        {
            OnDie();
        }

        return finalDamage;
    }

    public bool IsDead()
    {
        // Uses ReachedMin, while the damage methods test Current <= 0.
        return currentStats.health.ReachedMin();
    }

    protected bool IsPointInThisArea(List<RectPoint> points, RectPoint checkingPoint)
    {
        foreach (RectPoint point in points)
        {
            if (checkingPoint == point)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Collects cells in a plus shape up to stats.moveRange away: first a row sweep, then a column
    /// sweep through the unit's cell. Null (off-grid) cells, unwalkable cells and the unit's own
    /// cell are skipped. Cells in between are not checked, so a free cell beyond a blocked one
    /// still counts. With moveRange 1 at (2,3), the candidates are (1,3), (3,3), (2,2) and (2,4).
    /// </summary>
    public List<RectPoint> GetMovablePoints()
    {
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;

        List<RectPoint> result = new List<RectPoint>();

        int movableLength = stats.moveRange;

        for (int i = cellPosition.X - movableLength; i <= cellPosition.X + movableLength; ++i)
        {
            RectPoint checkingPoint = new RectPoint(i, cellPosition.Y);
            DungeonCell cell = dungeon.grid.GetCell(checkingPoint);

            if (cell != null && cell.walkable && checkingPoint != cellPosition)
            {
                result.Add(new RectPoint(i, cellPosition.Y));
            }
        }
        

        for (int i = cellPosition.Y - movableLength; i <= cellPosition.Y + movableLength; ++i)
        {
            RectPoint checkingPoint = new RectPoint(cellPosition.X, i);
            DungeonCell cell = dungeon.grid.GetCell(checkingPoint);

            if (cell != null && cell.walkable && checkingPoint != cellPosition)
            {
                result.Add(new RectPoint(cellPosition.X, i));
            }
        }

        return result;
    }

    /// <summary>
    /// Each tween waits for the previous move plus UNIT_MOVE_DELAY. With three points, moveTime
    /// 0.12 and delay d, moves start at 0, 0.12+d and 0.24+2d, and the callback plays at 0.36+3d.
    /// cellPosition and the grid cells are not changed here.
    /// </summary>
    protected virtual void MoveToPoints(PointList<RectPoint> points, Sequence callback)
    {
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;

        float delayCounter = 0f;    //for move time

        float moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);
        for (int i = 0; i != points.Count; ++i)
        {
            DungeonCell cell = dungeon.grid[points[i]];
            transform.DOMove(cell.transform.position, moveTime).SetDelay(delayCounter);
            delayCounter += moveTime + GameContants.Values.UNIT_MOVE_DELAY;
        }

        callback.SetDelay(delayCounter);

        callback.Play();
    }

    /// <summary>
    /// Compares against cellPosition, so call it before cellPosition is updated. A purely vertical
    /// move keeps the current facing.
    /// </summary>
    public void RotateToMoveDirection(RectPoint newPoint)
    {
        //rotate unit to face movement
        if (newPoint.X > cellPosition.X)
        {
            spriteRenderer.flipX = false;
        }
        else if(newPoint.X < cellPosition.X)
        {
            spriteRenderer.flipX = true;
        }
    }

    /// <summary>
    /// Picks a random walkable neighbour among the four orthogonal ones, without checking HasUnit.
    /// When none is walkable it returns false, and newPoint is set to (0,0) only because out
    /// parameters must be assigned.
    /// </summary>
    protected bool GetAnyPath(out RectPoint newPoint)
    {
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        List<DungeonCell> movableCells = new List<DungeonCell>();
        List<RectPoint> pointList = new List<RectPoint>();
        
        RectPoint point = new RectPoint(cellPosition.X - 1, cellPosition.Y);
        if (dungeon.grid[point].walkable)
            pointList.Add(point);

        point = new RectPoint(cellPosition.X + 1, cellPosition.Y);
        if (dungeon.grid[point].walkable)
            pointList.Add(point);

        point = new RectPoint(cellPosition.X, cellPosition.Y - 1);
        if (dungeon.grid[point].walkable)
            pointList.Add(point);

        point = new RectPoint(cellPosition.X, cellPosition.Y + 1);
        if (dungeon.grid[point].walkable)
            pointList.Add(point);

        if (pointList.Count != 0)
        {
            newPoint = pointList[UnityEngine.Random.Range(0, pointList.Count)];
            return true;
        }

        newPoint = new RectPoint(0, 0);
        return false;
    }

    /// <summary>
    /// A neighbour must be both walkable and free of units.
    /// </summary>
    protected void MoveToAnyPath()
    {
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        
        List<RectPoint> pointList = new List<RectPoint>();
        pointList.Add(new RectPoint(cellPosition.X - 1, cellPosition.Y));
        pointList.Add(new RectPoint(cellPosition.X + 1, cellPosition.Y));
        pointList.Add(new RectPoint(cellPosition.X, cellPosition.Y - 1));
        pointList.Add(new RectPoint(cellPosition.X, cellPosition.Y + 1));

        List<DungeonCell> movableCellLists = new List<DungeonCell>();
        foreach (RectPoint point in pointList)
        {
            DungeonCell cell = dungeon.grid[point];

            if (cell.walkable && !cell.HasUnit())
            {
                movableCellLists.Add(cell);
            }
        }

        // With nowhere to go, the turn passes at once.
        if (movableCellLists.Count == 0)
        {
            GameplayManager.Instance.NextTurn(0f);
            return;
        }

        DungeonCell newCell = movableCellLists[UnityEngine.Random.Range(0, movableCellLists.Count)];
        // The turn only advances once this tween completes.
        transform.DOMove(newCell.transform.position,
            GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME))
            .OnComplete(() =>
        {
            // The old cell is freed while cellPosition still names it. The new position is then
            // looked up from the cell's world position in dungeon.map.
            dungeon.grid[cellPosition].unit = null;
            dungeon.grid[cellPosition].walkable = true;

            cellPosition = dungeon.map[newCell.transform.position];

            dungeon.grid[cellPosition].unit = this;
            dungeon.grid[cellPosition].walkable = false;

            idle = true;

            GameplayManager.Instance.NextTurn(0f);
        });     // delay next turn with UNIT_MOVE_TIME (delay by move)
    }

    /// <summary>
    /// The base class returns an empty path.
    /// </summary>
    protected virtual PointList<RectPoint> GetClosetTargetPaths(List<Unit> units)
    {
        return new PointList<RectPoint>();
    }

    protected virtual void UpdateFindTarget()
    {
    }

    protected virtual void UpdateAttack()
    {
    }

    protected virtual void UpdateIdle()
    {

    }

    public virtual void NextTurn() 
    {
    }

    /// <summary>
    /// Schedules each passive that can cast now on its own sequence, staggered by castTime, and
    /// returns the total delay. With castTimes 0.5 and 0.3, both castable, they fire at 0.01 and
    /// 0.51, and 0.81 is returned. CanCast is checked when scheduling, not when the passive fires.
    /// </summary>
    protected virtual float CastBeforeAttackPassive()
    {
        float counter = 0.01f;
        for (int i = 0; i != beforeAttackPassives.Count; ++i)
        {
            Passive passive = beforeAttackPassives[i];
            if (passive.CanCast())
            {
                Sequence seq = DOTween.Sequence();
                seq.AppendCallback(() =>
                {
                    passive.Cast(null);
                });
                seq.SetDelay(counter);
                seq.Play();

                counter += passive.castTime;
            }
        }

        return counter;
    }

    /// <summary>
    /// Advances each overtime debuff and returns a delay of 0.
    /// </summary>
    public virtual float CastAfterAttackPassive()
    {
        foreach (OvertimeDebuff debuff in overtimeDebuffList)
            debuff.UpdateNextTurn();

        return 0;
    }

    protected virtual float CastBeforeGotAttackedPassive()
    {
        return 0f;
    }

    public virtual void UpdateHpHUD()
    {

    }

    /// <summary>
    /// The int Range excludes 101, so the roll is 1 to 100. Evasion 0 never evades, 100 always
    /// does, and 35 succeeds on 35 of the 100 values.
    /// </summary>
    public bool CanEvade()
    {
        return UnityEngine.Random.Range(1, 101) <= currentStats.evasionChance.Current;
    }

    /// <summary>
    /// Next-turn and after-attack passives are not reset.
    /// </summary>
    public virtual void ResetPassive()
    {
        foreach (Passive passive in beforeAttackPassives)
        {
            passive.Reset();
        }

        foreach (PassiveAfterGotAttacked passive in afterGotAttackedPassives)
        {
            passive.Reset();
        }

        foreach (Passive passive in avoidPassives)
        {
            passive.Reset();
        }
    }

}
