/*
 * Provides the shared attack behavior for grid units: finding targets in straight lines from the
 * caster, resolving a hit or a miss on one target, and the visual follow-up of each hit.
 * GetAttackablePoints scans the grid outward from the caster. HasTargetInsideRange turns those
 * points into living enemies of the caster's side, and subclasses then choose among such lists
 * with PickTarget or PickTargets. AttackTarget is the entry point that subclasses call first
 * through base, because it advances attackCount and fills previousTarget before their own logic
 * reads them. ApplyDamageToTarget chains impact effects, knockback, damage numbers, passives, a
 * crit shake, sound and a delayed life steal for each hit that lands.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using Gamelogic.Grids;
using DG.Tweening;

public class Attack : MonoBehaviour
{
    [SerializeField]
    public GameObject fxImpact;

    [SerializeField]
    public string soundFXImpact;

    public enum AttackState { Idle, SelectTarget, Perform }
    public enum TargetDirection { Up, Down, Left, Right }

    [HideInInspector]
    public AttackState attackState;

    /// <summary>
    /// Reach in cells: x is used for the left and right scans, y for the down and up scans; both
    /// are truncated to int, so 2.9 reaches 2 cells.
    /// </summary>
    public Vector2 range;
    [HideInInspector]
    public Unit caster;
    [HideInInspector]
    public Unit previousTarget;
    [HideInInspector]
    public List<Unit> previousTargets;
    public bool attacking;
    public float attackDelay;
    public float attackSpeed;
    public float moveTime;
    public int totalTarget;
    /// <summary>
    /// Counts calls to AttackTarget; subclasses compare it with their own threshold to choose a
    /// special attack, and set it back to 0 when they do.
    /// </summary>
    protected int attackCount;
    /// <summary>
    /// When false, AttackTarget leaves attackCount unchanged.
    /// </summary>
    protected bool enableAttackCount;

    void Start()
    {
        attacking = false;
        enableAttackCount = true;
        // Starts at 1, so the first AttackTarget call already reads 2.
        attackCount = 1;
        moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);
        previousTargets = new List<Unit>();
    }

    void Update()
    {
    }

    /// <summary>
    /// Horizontal difference wins over vertical: caster (2,3) and target (1,5) give Left, not Up.
    /// Units on the same cell fall through every branch and give Up.
    /// </summary>
    public TargetDirection GetTargetDirection(Unit caster, Unit target)
    {
        RectPoint casterPoint = caster.cellPosition;
        RectPoint targetPoint = target.cellPosition;
        TargetDirection direction = TargetDirection.Up;
        if(targetPoint.X < casterPoint.X)
        {
            direction = TargetDirection.Left;
        }
        else if(targetPoint.X > casterPoint.X)
        {
            direction = TargetDirection.Right;
        }
        else if(targetPoint.Y < casterPoint.Y)
        {
            direction = TargetDirection.Down;
        }
        else if(targetPoint.Y > casterPoint.Y)
        {
            direction = TargetDirection.Up;
        }
        return direction;
    }

    public void PrepareTargetSelection()
    {
        this.attackState = AttackState.SelectTarget;
    }

    /// <summary>
    /// Only Left and Right change flipX; Up and Down keep whatever facing the sprite already had.
    /// </summary>
    public void RotateCasterToTarget(Unit caster, Unit target)
    {
        TargetDirection direction = GetTargetDirection(caster,target);
        if(direction == TargetDirection.Left)
        {
            caster.spriteRenderer.flipX = true;
        }
        else if(direction == TargetDirection.Right)
        {
            caster.spriteRenderer.flipX = false;
        }
    }

    /// <summary>
    /// Must run before subclass logic, which reads the updated attackCount and previousTarget. The
    /// list needs at least one unit whenever previousTarget is null or dead, because index 0 is
    /// then read.
    /// </summary>
    public virtual void AttackTarget(List<Unit> targets)
    {
        if(enableAttackCount)
        {
            attackCount++;
        }
        previousTargets = targets;
        // A previous target that is still alive is kept even if it is not in the new list.
        if(previousTarget == null || previousTarget.IsDead())
        {
            previousTarget = previousTargets[0];
        }
        GameplayManager.Instance.OnNotifiedAttack();
    }

    protected virtual void CreateFXImpact(Unit target)
    {
        Instantiate(this.fxImpact, target.transform.position, Quaternion.identity);
    }

    protected virtual void CreateFXImpact(Unit target,GameObject fx)
    {
        Instantiate(fx,target.transform.position,Quaternion.identity);
    }

    /// <summary>
    /// Jolts the target 0.2 world units away from the caster and back, each leg taking 0.03 s; the
    /// moves are relative, so the target ends where it started. The local moveTime shadows the
    /// field.
    /// </summary>
    protected void ApplyImpactForceToTarget(Unit caster, Unit target)
    {
        RectPoint casterPoint = caster.cellPosition;
        RectPoint targetPoint = target.cellPosition;
        float moveDistance = 0.2f;
        float moveTime = 0.03f;
        var sequence = DOTween.Sequence();
        
        // Axis priority matches GetTargetDirection: a caster at X 4 and a target at X 2 push the
        // target further left. If both share a cell, no tween is added and the sequence plays
        // empty.
        if(casterPoint.X > targetPoint.X)
        {
            sequence.Append(target.transform.DOMoveX(-moveDistance, moveTime).SetRelative(true));
            sequence.Append(target.transform.DOMoveX(moveDistance, moveTime).SetRelative(true));
        }
        else if(casterPoint.X < targetPoint.X)
        {
            sequence.Append(target.transform.DOMoveX(moveDistance, moveTime).SetRelative(true));
            sequence.Append(target.transform.DOMoveX(-moveDistance, moveTime).SetRelative(true));
        }
        else if(casterPoint.Y > targetPoint.Y)
        {
            sequence.Append(target.transform.DOMoveY(-moveDistance, moveTime).SetRelative(true));
            sequence.Append(target.transform.DOMoveY(moveDistance, moveTime).SetRelative(true));
        }
        else if(casterPoint.Y < targetPoint.Y)
        {
            sequence.Append(target.transform.DOMoveY(moveDistance, moveTime).SetRelative(true));
            sequence.Append(target.transform.DOMoveY(-moveDistance, moveTime).SetRelative(true));
        }
        sequence.Play();
    }

    private void UpdateClick()
    {
        Debug.Log("update click");
        if (Input.GetMouseButtonUp(0))
        {
            Vector3 mouseScreenPosition = Input.mousePosition;

            DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
            RectPoint point = dungeon.map[mouseScreenPosition];
            Debug.Log("select: " + point);
        }
    }

    private void UpdateTouch()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Ended)
            {
                DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
                RectPoint point = dungeon.map[touch.position];
                Debug.Log("select: " + point);
            }
        }
    }
    
    /// <summary>
    /// Walks up to range.x cells left and right and up to range.y cells down and up from the
    /// caster. Each walk ends at the first cell holding any unit, which is added whether friend or
    /// foe, or at the first unwalkable cell, which is not added, so the result has at most four
    /// points. Example: caster at (5,2), range.x 3, a unit at (3,2): the left walk passes the empty
    /// (4,2) and returns (3,2).
    /// </summary>
    public virtual List<RectPoint> GetAttackablePoints()
    {
        RectPoint startPoint = caster.cellPosition;
        List<RectPoint> list = new List<RectPoint>();
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;

        for (int x = startPoint.X - 1; x >= startPoint.X - (int)range.x; x--)
        {
            RectPoint point = new RectPoint(x, startPoint.Y);
            // Off-grid points are skipped with continue rather than ending the walk; going outward
            // they stay off the grid, so the loop simply runs out.
            if (x < 0 || x >= dungeon.grid.Width)
            {
                continue;
            }
            DungeonCell cell = dungeon.grid.GetCell(point);
            // A unit blocks the line behind it, and so does any unwalkable cell.
            if (cell.HasUnit() || !cell.walkable)
            {
                if (cell.HasUnit())
                {
                    list.Add(point);
                }
                break;
            }
        }
        for (int x = startPoint.X + 1; x <= startPoint.X + (int)range.x; x++)
        {
            RectPoint point = new RectPoint(x, startPoint.Y);
            if (x < 0 || x >= dungeon.grid.Width)
            {
                continue;
            }
            DungeonCell cell = dungeon.grid.GetCell(point);
            if (cell.HasUnit() || !cell.walkable)
            {
                if (cell.HasUnit())
                {
                    list.Add(point);
                }
                break;
            }
        }
        for (int y = startPoint.Y - 1; y >= startPoint.Y - (int)range.y; y--)
        {
            RectPoint point = new RectPoint(startPoint.X, y);
            if (y < 0 || y >= dungeon.grid.Height)
            {
                continue;
            }
            DungeonCell cell = dungeon.grid.GetCell(point);
            if (cell.HasUnit() || !cell.walkable)
            {
                if (cell.HasUnit())
                {
                    list.Add(point);
                }
                break;
            }
        }
        for (int y = startPoint.Y + 1; y <= startPoint.Y + (int)range.y; y++)
        {
            RectPoint point = new RectPoint(startPoint.X, y);
            if (y < 0 || y >= dungeon.grid.Height)
            {
                continue;
            }
            DungeonCell cell = dungeon.grid.GetCell(point);
            if (cell.HasUnit() || !cell.walkable)
            {
                if (cell.HasUnit())
                {
                    list.Add(point);
                }
                break;
            }
        }
        return list;
    }

    /// <summary>
    /// Returns only the four cells at exactly the full range, not the cells in between; points off
    /// the grid have no cell and are left out.
    /// </summary>
    public List<DungeonCell> GetCellsInRange(Unit caster)
    {
        RectPoint casterPoint = caster.cellPosition;
        List<DungeonCell> list = new List<DungeonCell>();
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;

        List<RectPoint> points = new List<RectPoint>();
        points.Add(new RectPoint(casterPoint.X - (int)range.x, casterPoint.Y));
        points.Add(new RectPoint(casterPoint.X + (int)range.x, casterPoint.Y));
        points.Add(new RectPoint(casterPoint.X, casterPoint.Y - (int)range.y));
        points.Add(new RectPoint(casterPoint.X, casterPoint.Y + (int)range.y));
        foreach (RectPoint point in points)
        {
            if (dungeon.grid.Contains(point))
            {
                list.Add(dungeon.grid[point]);
            }
        }

        return list;
    }

    /// <summary>
    /// Only the four end cells from GetCellsInRange turn green; nothing here restores their color.
    /// </summary>
    public void MarkRangeColor(Unit caster)
    {
        List<DungeonCell> list = this.GetCellsInRange(caster);
        foreach (DungeonCell cell in list)
        {
            cell.spriteRenderer.color = Color.green;
        }
    }

    /// <summary>
    /// Keeps only attackable points whose unit is a living member of the opposing list in
    /// GameplayManager: monsters for a Hero caster, heroes for a Monster caster. Any other caster
    /// type gets an empty list, and so does a caster with no enemy in line.
    /// </summary>
    public virtual List<Unit> HasTargetInsideRange()
    {
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        List<RectPoint> attackablePoints = GetAttackablePoints();
        List<Unit> units = new List<Unit>();
        if(this.caster.unitType == Unit.UnitType.Hero)
        {
            List<Monster> monsters = GameplayManager.Instance.monsters;
            for (int i = 0; i != attackablePoints.Count; i++)
            {
                RectPoint point = attackablePoints[i];
                if (!dungeon.grid.Contains(point))
                {
                    continue;
                }
                DungeonCell cell = dungeon.grid[point];
                foreach (Monster monster in monsters)
                {
                    if (cell.unit == monster && !cell.unit.IsDead())
                    {
                        units.Add(cell.unit);
                    }
                }
            }
        }
        else if(this.caster.unitType == Unit.UnitType.Monster)
        {
            List<Hero> heroes = GameplayManager.Instance.heroes;
            for (int i = 0; i != attackablePoints.Count; i++)
            {
                RectPoint point = attackablePoints[i];
                if (!dungeon.grid.Contains(point))
                {
                    continue;
                }
                DungeonCell cell = dungeon.grid[point];
                foreach (Hero hero in heroes)
                {
                    if (cell.unit == hero && !cell.unit.IsDead())
                    {
                        units.Add(cell.unit);
                    }
                }
            }
        }
        return units;
    }

    /// <summary>
    /// Draws at random until it lands on a living unit, so the list must hold at least one living
    /// unit for the loop to end.
    /// </summary>
    protected Unit PickTarget(List<Unit> units)
    {
        Unit u = null;
        do
        {
            u = units[UnityEngine.Random.Range(0, units.Count)];
        } while (u.IsDead());

        return u;
    }

    /// <summary>
    /// Drops null and dead units, shuffles them by ordering on fresh Guids, and takes up to
    /// totalTarget; with fewer survivors it returns all of them, and with none it returns an empty
    /// list.
    /// </summary>
    protected List<Unit> PickTargets(List<Unit> units, int totalTarget)
    {
        return units.FindAll(x => x != null && !x.IsDead()).OrderBy(a => Guid.NewGuid()).Take(totalTarget).ToList();
    }

    /// <summary>
    /// Same as the overload above, but also leaves out exceptUnit.
    /// </summary>
    protected List<Unit> PickTargets(List<Unit> units, Unit exceptUnit, int totalTarget)
    {
        return units.FindAll(x => x != null && x != exceptUnit && !x.IsDead()).OrderBy(a => Guid.NewGuid()).Take(totalTarget).ToList();
    }

    protected virtual DamageValue GetDamageFromCaster()
    {
        return caster.GetCurrentStats().GetBasicDamage();
    }

    /// <summary>
    /// Returns true when the target evaded and false when the hit landed. A landed hit runs in
    /// order: impact effect, knockback, damage through target.ApplyDamage (whose result is the
    /// amount shown and passed on), the on-hit reaction, the caster's after-attack passive, a shake
    /// on crits, life steal, and the impact sound if it is registered. A miss only shows MISS and
    /// calls OnAvoid.
    /// </summary>
    protected virtual bool ApplyDamageToTarget(Unit target, DamageValue damage)
    {
        if (!target.CanEvade())
        {
            this.CreateFXImpact(target);
            this.ApplyImpactForceToTarget(caster, target);
            int finalDamage = target.ApplyDamage(damage.GetDamage());
            GameplayManager.CreateNumber(target, finalDamage, damage.IsCrit(), new Color(255f, 0f, 0f));
            target.OnGetAttacked(caster, finalDamage);

            caster.CastAfterAttackPassive();
            if (damage.IsCrit())
            {
                GameplayManager.Instance.dungeon.Shake(0.15f, 1);
            }

            this.ApplyLifeSteal(finalDamage);

            if(SoundManager.Instance.SoundExists(soundFXImpact))
            {
                SoundManager.Instance.Play(this.soundFXImpact);
            }
            return false;
        }
        else
        {
            GameplayManager.Instance.CreateTextNumber(target.transform,"MISS",false,target.transform.position, new Color(255f, 0f, 0f));
            target.OnAvoid();
            return true;
        }
    }

    /// <summary>
    /// Heals the caster by lifeSteal percent of the dealt damage, rounded up, 0.1 s later: 37
    /// damage at a lifeSteal of 10 gives 3.7, healed as 4.
    /// </summary>
    protected virtual void ApplyLifeSteal(int damage)
    {
        var sequence = DOTween.Sequence();
        sequence.AppendCallback(() =>
        {
            // Read when the callback fires, not when the hit lands, so a change to lifeSteal
            // during the delay still counts.
            float lifeStealValue = caster.currentStats.lifeSteal.Current;
            if (lifeStealValue > 0)
            {
                int finalValue = Mathf.CeilToInt(damage * (lifeStealValue / 100));
                caster.Heal(finalValue);
            }
        });
        sequence.SetDelay(0.1f);
        sequence.Play();
    }

    protected virtual void CreateNumber(Unit target, int number, bool isCrit, Color color)
    {
        GameplayManager.Instance.CreateTextNumber(target.transform, number.ToString(), isCrit,target.transform.position, color);
    }
}
