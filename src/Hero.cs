/*
 * Runs one hero unit: it builds the hero's stats, shows or hides its HUD and effects, and plays
 * its turns on the dungeon grid through GameplayManager. On each turn, NextTurn either walks the
 * hero toward the exit once every monster is dead, or casts before-attack passives and then
 * attacks a target in range or steps one cell toward the nearest monster. Paths come from the
 * Gamelogic.Grids AStar search over the dungeon grid, and each caller passes its own passability
 * test. Moves are DOTween tweens whose completion callbacks update which cell holds the hero and
 * then pass control back through GameplayManager.NextTurn or NextDungeon. Castle movement is
 * separate and picks a random free neighbouring cell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Linq;
using Gamelogic.Grids;
using UnityEngine.SceneManagement;

public class Hero : Unit {
	/// <summary>
	/// Read only by UpdateSwipe, which turns the detected swipe direction into a neighbouring grid
	/// point.
	/// </summary>
	public SwipeDetector swipeDetector;
	[SerializeField]
	private GameObject freeBuffEffect;
	[HideInInspector]
	public HeroHUD hud;
	[HideInInspector]
	public bool atExitPoint = false;
	[HideInInspector]
	public string heroClass;
	[HideInInspector]
	public int castleIndex = 0;
	/// <summary>
	/// Set in Init from GetSkillLevel, so it reflects the level the hero was initialised with.
	/// </summary>
	protected int skillLevel = 0;
	/// <summary>
	/// Turns left before the priest heal is ready again. ResetPriestHealCooldown sets it to 3, and
	/// NextTurn lowers it by one on each turn while monsters remain, stopping at 0. For example,
	/// after a reset it reads 3, 2, 1, 0 over three turns.
	/// </summary>
	private int priestHealCooldown;
	private string heroName;
	private bool hasFreeBuff;

	/// <summary>
	/// A negative x means no touch is in progress; UpdateTouch sets x back to -1 after handling a
	/// touch end, so one swipe is read only once.
	/// </summary>
	private Vector2 touchOrigin = -Vector2.one; //Used to store location of screen touch origin for mobile controls
	[HideInInspector]
	public bool canTouch = true;
	/// <summary>
	/// Controls whether OnMouseOver reacts to clicks, and is set through SetEnableTouch.
	/// </summary>
	private bool enableTouch = true;

	public void SetEnableTouch(bool enable) {
		enableTouch = enable;
	}

	public void SetHeroName(string heroName) {
		this.heroName = heroName;
	}

	public string GetHeroName() {
		return heroName;
	}

	public void SetEnableFreeBuff(bool enable) {
		freeBuffEffect.SetActive(enable);
	}

	/// <summary>
	/// The aura is forced off in universe 1 whatever the caller asks for, so OnArrivedToNewDungeon
	/// can pass true without checking the universe. The null check covers heroes that have no aura
	/// object.
	/// </summary>
	public void SetEnableUniverseAura(bool enable) {
		var universeLevel = GameDataManager.Instance.GetNewSavedGame().currentUniverse;
		if (universeLevel == 1) {
			enable = false;
		}
		if (universeAura != null) {
			universeAura.gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// Stores the HUD and refreshes it right away, so UpdateHpHUD and SetEnableHud can rely on it
	/// afterwards.
	/// </summary>
	public void SetHUD(HeroHUD hud) {
		this.hud = hud;
		UpdateHUD();
	}

	/// <summary>
	/// Reads availability again from the saved game and stores the flag, so a later
	/// OnArrivedToNewDungeon shows the same state.
	/// </summary>
	public void RefreshFreeBuff() {
    	hasFreeBuff = GameDataManager.Instance.GetNewSavedGame().IsFreeBuffAvailable();
		SetEnableFreeBuff(hasFreeBuff);
	}

	public override void Init(int level, Stats additionalStats) {
		
		// Don't forget!
		base.Init(level, additionalStats);
		
		// heroClass must be set before Init, because the class and level lookup is keyed by it.
		// These stats and the artifact stats are added on top of whatever base.Init left in
		// currentStats.
		Stats stats = UnitStatsGenerator.GetStatsForUnit(heroClass, level);

		currentStats.Add(stats);
		// Generate stats from artifact.
		Stats generatedStatsFromArtifact = ArtifactStatsGenerator.GenerateStats();
		currentStats.Add(generatedStatsFromArtifact);

		skillLevel = GetSkillLevel();
		
		priestHealCooldown = 0;
		// Health is filled only after all stat additions, so the current value matches a maximum
		// that already includes the artifact bonus.
		float max = currentStats.health.Max;
		currentStats.health.SetCurrent(max);

		hasFreeBuff = GameDataManager.Instance.GetNewSavedGame().IsFreeBuffAvailable();
		freeBuffEffect.SetActive(hasFreeBuff);
	}

	public void ResetPriestHealCooldown() {
		priestHealCooldown = 3;
	}

	public int GetCurrentPriestHealCooldown() {
		return priestHealCooldown;
	}

	/// <summary>
	/// The HUD is hidden while moving between dungeons and comes back here along with the buff
	/// effect and the aura. The aura still follows the universe rule in SetEnableUniverseAura.
	/// </summary>
	public virtual void OnArrivedToNewDungeon() {
		SetEnableHud(true);
		SetEnableFreeBuff(hasFreeBuff);
		SetEnableUniverseAura(true);
	}

	public virtual void OnMovedToNewDungeon() {
		SetEnableHud(false);
	}

	/// <summary>
	/// Adds to the stats rather than replacing them, so applying the same equipment twice counts it
	/// twice. AddRuneStats works the same way.
	/// </summary>
	public void ApplyStatsFromEquipment(Stats stats) {
		currentStats.Add(stats);
	}

	// public for overridden
	public virtual Stats GetStatsFromPassiveSkill() {
		return new Stats();
	}

	public virtual void ApplyBonusStatsToPartyMember(List<Hero> heroes) {
	}

	public virtual void OnReceivedGotAttacked() {
	}

	/// <summary>
	/// Only a negative health change tells GameplayManager the hero was attacked; healing with a
	/// positive value sends no notice.
	/// </summary>
	public override int ModifyHealth(float damage)
	{
		var change = base.ModifyHealth(damage);
		if (damage < 0) {
			GameplayManager.Instance.OnNotifiedHeroGotAttack();
		}
		return change;
	}

	/// <summary>
	/// Unlike ModifyHealth, this notifies GameplayManager on every call, whatever the amount.
	/// </summary>
	public override int ApplyDamage(float damage) {
		var change = base.ApplyDamage(damage);
		GameplayManager.Instance.OnNotifiedHeroGotAttack();
		return change;
	}

	/// <summary>
	/// Integer division gives one skill level per ten levels, capped at 9. Level 37 gives 3, level
	/// 5 gives 0, and level 120 gives 12, which is clamped to 9.
	/// </summary>
	public int GetSkillLevel() {
		return Mathf.Clamp(level / 10, 0, 9);
	}

	public void Enable() {		
	}

	/// <summary>
	/// Unity calls this every frame while the pointer is over the hero's collider. A click counts
	/// only when the pointer is not over a UI element, so clicks on panels above the hero do not
	/// open its hire panel.
	/// </summary>
	void OnMouseOver()
	{
		if (!enableTouch) {
			return;
		}
		//If left mouse button is clicked.
		if (!EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButtonDown(0) ) {			
			Debug.Log("touch: " + gameObject.name);
			GameManager.Instance.GetCurrentScreen<PartyScreen>().ShowHirePanel(this);
		}
	}

	public void AddRuneStats(Stats runeStats) {
		currentStats.Add(runeStats);
	}

	public virtual void LevelUp() {		
	}

    /// <summary>
    /// Maps the swipe to the cell next to the hero's current cell. Up adds 1 to Y and Right adds 1
    /// to X, so a hero at (3,4) swiping Left gets (2,4). No swipe returns the current cell
    /// unchanged.
    /// </summary>
    private RectPoint UpdateSwipe()
    {
        SwipeDetector.SwipeDirection swipeDirection = swipeDetector.GetSwipeDirection();
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        switch (swipeDirection)
        {
            case SwipeDetector.SwipeDirection.Up:
                return new RectPoint(cellPosition.X, cellPosition.Y + 1);
            case SwipeDetector.SwipeDirection.Down:
                return new RectPoint(cellPosition.X, cellPosition.Y - 1);
            case SwipeDetector.SwipeDirection.Left:
                return new RectPoint(cellPosition.X - 1, cellPosition.Y);
            case SwipeDetector.SwipeDirection.Right:
                return new RectPoint(cellPosition.X + 1, cellPosition.Y);
            case SwipeDetector.SwipeDirection.None:
                return cellPosition;
            default:
                return cellPosition;
        }
    }

    /// <summary>
    /// On mouse release, the screen position is turned into world space and looked up in the
    /// dungeon map to get a grid point. On any other frame it returns false with (0,0), so callers
    /// must check the return value and not the point.
    /// </summary>
    private bool UpdateClick(out RectPoint selectedPoint)
    {
        if (Input.GetMouseButtonUp(0))
        {
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
            selectedPoint = dungeon.map[worldPoint];
            return true;
        }

        selectedPoint = new RectPoint(0, 0);
        return false;
    }

    public void ShowExitPoint()
    {
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        RectPoint exitPoint = dungeon.exitPoint;
        List<RectPoint> points = new List<RectPoint>();
        points.Add(new RectPoint(exitPoint.X, exitPoint.Y));
    }

    /// <summary>
    /// Reacts only to the first touch, and only in the frame that touch ends.
    /// </summary>
    private void UpdateTouchInCastle() {
        if (Input.touchCount > 0) {
            //Store the first touch detected.
            Touch myTouch = Input.touches[0];
            if (myTouch.phase == TouchPhase.Ended) {
                Debug.Log("touch: " + gameObject.name);
            }
        }
    }

    /// <summary>
    /// Reads at most one arrow key per frame, checking Up, Down, Left, then Right, and calls
    /// MoveHero even when no key was pressed, with (0,0).
    /// </summary>
    void UpdateKeyBoard() {
        int hValue = 0;
        int vValue = 0;
        if (Input.GetKeyDown(KeyCode.UpArrow)) {
            vValue = 1;          
        } else if (Input.GetKeyDown(KeyCode.DownArrow)) {
            vValue = -1;
        } else if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            hValue = -1;
        } else if (Input.GetKeyDown(KeyCode.RightArrow)) {
            hValue = 1;
        }
        MoveHero(hValue,vValue);
    }

    /// <summary>
    /// Tracks a single-finger swipe from its Began phase to its Ended phase, and ignores all
    /// touches while canTouch is false.
    /// </summary>
    void UpdateTouch() {
        if (!canTouch) {
            return;
        }
        //Check if Input has registered more than zero touches
        if (Input.touchCount > 0) {

			//Store the first touch detected.
			Touch myTouch = Input.touches[0];

			//Check if the phase of that touch equals Began
			if (myTouch.phase == TouchPhase.Began) {
				//If so, set touchOrigin to the position of that touch
				touchOrigin = myTouch.position;
			//If the touch phase is not Began, and instead is equal to Ended and the x of touchOrigin is greater or equal to zero:
			}
			else if (myTouch.phase == TouchPhase.Ended && touchOrigin.x >= 0) {
				//Set touchEnd to equal the position of this touch
				Vector2 touchEnd = myTouch.position;

				//Calculate the difference between the beginning and end of the touch on the x axis.
				float x = touchEnd.x - touchOrigin.x;

				//Calculate the difference between the beginning and end of the touch on the y axis.
				float y = touchEnd.y - touchOrigin.y;

				//Set touchOrigin.x to -1 so that our else if statement will evaluate false and not repeat immediately.
				touchOrigin.x = -1;

				//Check if the difference along the x axis is greater than the difference along the y axis.
				int hValue = 0;
                int vValue = 0;
                // The longer axis decides the direction, and the move along it must be at least 50
                // pixels. A touch from (100,100) to (180,130) gives x=80 and y=30, so hValue
                // becomes 1. A touch ending at (130,100) gives x=30, so both values stay 0.
                if (Mathf.Abs(x) > Mathf.Abs(y)) {
					//If x is greater than zero, set horizontal to 1, otherwise set it to -1
					if (x >= 50) hValue = 1;
						else if (x <= -50) hValue = -1;
				}
					//If the difference along the y axis is greater than the difference along the x axis, set the value of vertical to either 1 or -1 depending on if y is greater than zero (up swipe) or less than zero (down swipe).
						else if (y >= 50) vValue = 1;
							else if (y <= -50) vValue = -1;
			}
		}
	}

    /// <summary>
    /// Clears the grid colouring first. When the new state is Idle, the state is decided again from
    /// the surroundings: Attack if any point can be attacked, otherwise Move. Idle therefore never
    /// remains after this call.
    /// </summary>
    public void ChangeState(UnitState state)
    {
        this.state = state;
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        dungeon.ResetColoredGrids();
        if (this.state == UnitState.Idle)
        {
            movablePoints = GetMovablePoints();
            if (GameplayManager.Instance.monsters.Count == 0)
            {
                RectPoint exitPoint = dungeon.exitPoint;
                // With no monsters left, the cell one row below the exit is added to the movable
                // points, not the exit cell itself.
                movablePoints.Add(new RectPoint(exitPoint.X, exitPoint.Y - 1));
            }
            attackablePoints = attack.GetAttackablePoints();
            if (attackablePoints.Count == 0)
            {
                this.state = UnitState.Move;
            }
            else
            {
                this.state = UnitState.Attack;
            }
        }
        if (this.state == UnitState.Move)
        {
        }
        else if (this.state == UnitState.Attack)
        {
        }
    }

    /// <summary>
    /// Builds the path first, so an unreachable target changes neither the state nor the grid
    /// colouring. The callback moves the hero's grid occupancy to the last path point, then calls
    /// NextDungeon if that point is the exit, or NextTurn otherwise.
    /// </summary>
    public void MoveToPoint(RectPoint selectedPoint)
    {
        PointList<RectPoint> paths = GetPaths(selectedPoint);
        // An unreachable point gives no path, and the hero stays where it is.
        if (paths.Count == 0)
        {
            return;
        }
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;

        state = UnitState.Idle;
        dungeon.ResetColoredGrids();
        Sequence moveSequence = DOTween.Sequence();
        moveSequence.AppendCallback(() =>
        {
            dungeon.grid[cellPosition].unit = null;
            cellPosition = paths[paths.Count - 1];
            dungeon.grid[cellPosition].unit = this;
            if (cellPosition.X == dungeon.exitPoint.X && cellPosition.Y == dungeon.exitPoint.Y)
            {
                GameplayManager.Instance.NextDungeon();
            }
            else
            {
                GameplayManager.Instance.NextTurn();
            }
        });
        MoveToPoints(paths, moveSequence);
    }

    /// <summary>
    /// Runs AStar over walkable cells, using Euclidean distance for both the step cost and the
    /// estimate. It returns an empty list rather than null when there is no path, so callers only
    /// need to check Count.
    /// </summary>
    public PointList<RectPoint> GetPathToExitPoint()
    {
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        RectPoint exitPoint = dungeon.exitPoint;
        IEnumerable<RectPoint> pathsEnumerator = Gamelogic.Grids.Algorithms.AStar<DungeonCell, RectPoint>
             (dungeon.grid, cellPosition, new RectPoint(exitPoint.X, exitPoint.Y), EuclideanDistance, c => c.walkable, EuclideanDistance);
        PointList<RectPoint> paths = new PointList<RectPoint>();
        if (pathsEnumerator != null)
        {
            paths = pathsEnumerator.ToPointList();
			Debug.Log("paths != null: " + paths.Count);
        }
        else
        {
			Debug.Log("paths == null");
        }

        return paths;
    }

    /// <summary>
    /// Uses the same walkable-only search as GetPathToExitPoint, and returns an empty list when no
    /// path exists.
    /// </summary>
    public PointList<RectPoint> GetPaths(RectPoint selectedPoint)
    {
		Debug.Log("move to: " + selectedPoint);
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;

        IEnumerable<RectPoint> paths = Gamelogic.Grids.Algorithms.AStar<DungeonCell, RectPoint>
            (dungeon.grid, cellPosition, selectedPoint, EuclideanDistance, c => c.walkable, EuclideanDistance);
        if (paths == null)
        {
            return new PointList<RectPoint>();
        }

        return paths.ToPointList();
    }

    /// <summary>
    /// After the delay, attacks the first attackable point if there is one; otherwise takes a
    /// single step along the exit path. BeginTurn treats paths[0] as the hero's own cell, so a
    /// longer path steps to paths[1], and a one-point path moves to that point.
    /// </summary>
    public void BeginTurn(float delay)
    {
        Sequence enableMoveSequence = DOTween.Sequence();
        enableMoveSequence.AppendCallback(() =>
        {
            attackablePoints = attack.GetAttackablePoints();
            Debug.Log("attack: " + attackablePoints.Count);
            if (attackablePoints.Count > 0)
            {
                PerformAttack(attack, attackablePoints[0]);
            }
            else if (attackablePoints.Count == 0)
            {
                PointList<RectPoint> paths = GetPathToExitPoint();
                if (paths.Count > 1)
                {
					RectPoint nextPoint = paths[1];
                    Move(nextPoint);
                }
                else if (paths.Count == 1) {
					RectPoint nextPoint = paths[0];
					Move(nextPoint);
                }
            }
        });
        enableMoveSequence.SetDelay(delay);
        enableMoveSequence.Play();
    }

    /// <summary>
    /// Only a walkable cell is entered; for any other cell nothing happens and no turn is passed
    /// on. Occupancy is switched before the 0.12 second tween starts, so other units see the hero
    /// in its new cell at once. On completion, the exit cell leads to NextDungeon and any other
    /// cell to NextTurn.
    /// </summary>
    public void Move(RectPoint nextPoint)
    {
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        DungeonCell cell = dungeon.grid[nextPoint];
        if (cell != null) {
            bool walkable = cell.walkable;
            if (cell.walkable) {
                state = UnitState.Idle;
				RotateToMoveDirection(nextPoint);
                dungeon.grid[cellPosition].unit = null;
                dungeon.grid[nextPoint].unit = this;
                cellPosition = nextPoint;
                canTouch = false;
                dungeon.ResetColoredGrids();
                transform.DOMove(cell.transform.position, 0.12f).OnComplete(() => {
                    if (cellPosition.X == dungeon.exitPoint.X && cellPosition.Y == dungeon.exitPoint.Y) {
                        GameplayManager.Instance.NextDungeon();
                    } else {
                        GameplayManager.Instance.NextTurn();
                    }
                });;
            }
            else if (cell.HasUnit()) {
            }
        }
    }

    private void PerformAttack(Attack selectedAttack, RectPoint selectedPoint)
    {
    }

    public void MoveHero(int x, int y)
    {
    }

    protected override void UpdateFindTarget()
    {
    }

    protected override void UpdateAttack()
    {
    }

    /// <summary>
    /// After the base update, the hero heads for the exit once every monster is dead; otherwise it
    /// switches to FindTarget.
    /// </summary>
    protected override void UpdateIdle()
    {
        base.UpdateIdle();
        if (GameplayManager.Instance.AllMonsterDie())
        {
            MoveToExitPoint();
        }
        else
        {
            state = UnitState.FindTarget;
        }
    }

    /// <summary>
    /// Setting state to None keeps the state machine from acting while the walk plays. This search
    /// only avoids obstacles, ignoring walkability and units. Each point gets its own tween delayed
    /// by i times the move time, so the tweens chain: with a move time of 0.2 and four points, they
    /// start at 0, 0.2, 0.4 and 0.6. Only the transform moves here.
    /// </summary>
    public void MoveToExitPoint() {
        state = UnitState.None;
        
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        RectPoint exitPoint = dungeon.exitPoint;
        Debug.Log("move to exit: " + gameObject.name);
        IEnumerable<RectPoint> pathsEnumerator = Gamelogic.Grids.Algorithms.AStar<DungeonCell, RectPoint>
            (dungeon.grid, cellPosition, new RectPoint(exitPoint.X, exitPoint.Y), EuclideanDistance, c => !c.obstacle, EuclideanDistance);

        PointList<RectPoint> paths = pathsEnumerator.ToPointList();
        float timeToMove = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);
        for (int i = 0; i != paths.Count; i++) {
            var point = paths[i];
            DungeonCell nextCell = dungeon.grid[point];
            transform.DOMove(nextCell.transform.position, timeToMove).SetDelay(i * timeToMove).OnComplete(() => {
                if (point.X == dungeon.exitPoint.X && point.Y == dungeon.exitPoint.Y) {
                }
            });
        }
    }

    /// <summary>
    /// Advances one cell toward the exit per turn along a path that avoids obstacles and occupied
    /// cells. Every branch ends in GameplayManager.NextTurn, so the turn is always passed on,
    /// whether or not the hero moves.
    /// </summary>
    public void MoveToExit()
    {
        List<PointList<RectPoint>> listOfPath = new List<PointList<RectPoint>>();
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        RectPoint exitPoint = dungeon.exitPoint;

        IEnumerable<RectPoint> paths = Gamelogic.Grids.Algorithms.AStar<DungeonCell, RectPoint>
            (dungeon.grid, cellPosition, exitPoint, EuclideanDistance, c => !c.obstacle && !c.HasUnit(), EuclideanDistance);

        if (paths != null) {
            listOfPath.Add(paths.ToPointList());
            // The list holds exactly one path, so the shortest path is simply that path.
            PointList<RectPoint> shortestPath = listOfPath[0];
            foreach (PointList<RectPoint> aPath in listOfPath) {
                if (shortestPath.Count > aPath.Count) {
                    shortestPath = aPath;
                }
            }
            if (shortestPath != null) {
                // The start cell is dropped, and the last point is dropped too if more than two
                // remain. For example, [start,a,b,c,exit] becomes [a,b,c] and the hero steps to a.
                // [start,a,exit] becomes [a,exit], and [start,exit] becomes [exit], so the hero
                // steps onto the exit.
                if (shortestPath.Count > 1) {
                    shortestPath.RemoveAt(0);
                    if (shortestPath.Count > 2) {
                        shortestPath.RemoveAt(shortestPath.Count - 1);
                    }
                }
                if (shortestPath.Count > 0) {
                    state = UnitState.Move;
                    RectPoint point = shortestPath[0];
                    DungeonCell nextCell = dungeon.grid[point];
                    float timeToMove = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TO_EXIT_TIME);
                    transform.DOMove(nextCell.transform.position, timeToMove).OnComplete(() => {
                        dungeon.grid[cellPosition].unit = null;
                        cellPosition = point;
                        dungeon.grid[cellPosition].unit = this;
                        // Reaching the exit hides the hero and its effects, marks atExitPoint, and
                        // frees the exit cell so another hero can enter it before GameplayManager
                        // checks the heroes at the exit.
                        if (cellPosition == exitPoint) {
                            FadeOut();
                            SetEnableFreeBuff(false);
                            SetEnableUniverseAura(false);
                            atExitPoint = true;
                            dungeon.grid[cellPosition].unit = null;
                            GameplayManager.Instance.CheckHeroAtExitPoint();
                        }
                        GameplayManager.Instance.NextTurn();
                    });
                } else {
                    GameplayManager.Instance.NextTurn();
                }
            } else {
                GameplayManager.Instance.NextTurn();
            }
        } else {
            GameplayManager.Instance.NextTurn();
        }
    }

    /// <summary>
    /// For each living unit, searches a path that avoids obstacles and cells held by heroes, so a
    /// monster's cell stays reachable. The path with the fewest points wins, and on a tie the
    /// earlier one is kept. Returns null when no living unit can be reached.
    /// </summary>
    protected override PointList<RectPoint> GetClosetTargetPaths(List<Unit> units)
    {
        List<PointList<RectPoint>> listOfPath = new List<PointList<RectPoint>>();
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        foreach (Unit unit in units) {
            if (!unit.IsDead()) {
                IEnumerable<RectPoint> paths = Gamelogic.Grids.Algorithms.AStar<DungeonCell, RectPoint>
                (dungeon.grid, cellPosition, unit.cellPosition, EuclideanDistance, c => !c.obstacle && !(c.GetUnit() as Hero), EuclideanDistance);
                if (paths != null) {
                    listOfPath.Add(paths.ToPointList());
                }
            }
        }

        if (listOfPath.Count == 0) {
            return null;
        }
        PointList<RectPoint> shortestPath = listOfPath[0];
        foreach (PointList<RectPoint> aPath in listOfPath) {
            if (shortestPath.Count > aPath.Count) {
                shortestPath = aPath;
            }
        }
        if (shortestPath != null) {
            // hero can't go on atually position
            shortestPath.RemoveAt(0);
            if (shortestPath.Count > 1) {
                // leave last term for attacking
                shortestPath.RemoveAt(shortestPath.Count - 1);
            }
        } else {
            return null;
        }
        return shortestPath;
    }

    protected void FindTarget()
    {
        // Falls back to MoveToAnyPath when no monster can be reached or the trimmed path is empty;
        // otherwise it moves exactly one cell this turn.
        List<Unit> units = GameplayManager.Instance.monsters.Cast<Unit>().ToList();
        PointList<RectPoint> shortestPath = GetClosetTargetPaths(units);
        if (shortestPath == null) {
            MoveToAnyPath();
        } else if (shortestPath.Count > 0) {
            state = UnitState.Move;
            DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
            RectPoint point = shortestPath[0];
            DungeonCell nextCell = dungeon.grid[point];
            float timeToMove = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);
            transform.DOMove(nextCell.transform.position, timeToMove).OnComplete(() => {
                dungeon.grid[cellPosition].unit = null;
                // Here the walkable flags follow occupancy: the old cell is freed and the new one
                // blocked, so walkable-only searches such as GetPaths and Move treat the hero's
                // cell as taken.
                dungeon.grid[cellPosition].walkable = true;
                cellPosition = point;
                dungeon.grid[cellPosition].unit = this;
                dungeon.grid[cellPosition].walkable = false;
                GameplayManager.Instance.NextTurn();
            });
        } else {
            MoveToAnyPath();
        }
    }

    /// <summary>
    /// Once every monster is dead, the Stopable entries are reset and the hero either walks toward
    /// the exit or just passes the turn if it is already there. Otherwise the heal cooldown ticks
    /// down, and a hero that cannot act only ticks its Stopable entries before passing the turn.
    /// </summary>
    public override void NextTurn() {
        if (GameplayManager.Instance.IsAllMonsterDied()) {
            foreach (Stopable stopable in stopableList) {
                stopable.Reset();
            }
            if (!atExitPoint) {
                MoveToExit();
            } else {
                GameplayManager.Instance.NextTurn();
            }
        } else {
            priestHealCooldown -= 1;
            if (priestHealCooldown <= 0) {
                priestHealCooldown = 0;
            }
            if (!CanPerform()) {
                foreach (Stopable stopable in stopableList) {
                    stopable.Tick();
                }
                GameplayManager.Instance.NextTurn();
            } else {
                // The time returned for the before-attack passives becomes the sequence delay, so
                // the attack or move starts only after they have played.
                float timeForPassiveBeforeAttack = CastBeforeAttackPassive();
                Sequence seq = DOTween.Sequence();
                seq.AppendCallback(() => {
                    DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
                    List<Unit> units = attack.HasTargetInsideRange();
                    if (units.Count > 0) {
                        attack.AttackTarget(units);
                    } else {
                        FindTarget();
                    }
                });
                seq.SetDelay(timeForPassiveBeforeAttack);
                seq.Play();
            }
        }
    }

    public void UpdateHUD()
    {
    }

    /// <summary>
    /// Unlike SetEnableHud, this uses hud without a null check, so SetHUD must have been called
    /// before it.
    /// </summary>
    public override void UpdateHpHUD()
    {
        hud.UpdateHp(GetCurrentStats());
    }

    public void SetEnableHud(bool enable) {
        if (hud != null) {
            hud.SetEnable(enable);
        }
    }

    public void UpdateExpHUD()
    {
    }

	public override void FadeIn() {
		base.FadeIn();
	}

	public override void FadeOut() {
		base.FadeOut();
	}


	// *** EVENT METHOD ***

	public override void OnDie() {
		// Frees the cell by making it walkable and clearing its unit, so other units can path
		// through it. The fade uses SetUpdate(true), so it runs on unscaled time and still plays
		// while the game's time scale is changed.
		SetEnableFreeBuff(false);
		SetEnableUniverseAura(false);
        DungeonBuilder dungeon = GameplayManager.Instance.dungeon;
        dungeon.grid[cellPosition].walkable = true;
        dungeon.grid[cellPosition].unit = null;
        // Do fade out if hero died
        GetComponent<SpriteRenderer>().material.DOFade(0f, 0.15f).SetUpdate(true);
        if (GetComponent<_2dxFX_StoneFX>() != null) {
            GetComponent<_2dxFX_StoneFX>().enabled = false;
        }
        GetComponent<SpriteRenderer>().material.DOFade(0f, 0.15f).SetUpdate(true);
    }

    /// <summary>
    /// Calls RestoreStats on every passive in all four passive lists, whichever trigger each one
    /// belongs to.
    /// </summary>
    public void RestoreStatsFromPassive() {
        foreach (Passive passive in nextTurnPassives) {
            passive.RestoreStats();
        }
        foreach (Passive passive in beforeAttackPassives) {
            passive.RestoreStats();
        }
        foreach (PassiveAfterGotAttacked passive in afterGotAttackedPassives) {
            passive.RestoreStats();
        }
        foreach (Passive passive in avoidPassives) {
            passive.RestoreStats();
        }
    }

    /// <summary>
    /// Looks at the four orthogonal neighbours in the castle grid and picks a random one that is
    /// walkable and empty. If none qualifies, the hero stays where it is.
    /// </summary>
    public void MoveInCastle(CastleBuilder castle, float moveTime) {
        List<RectPoint> points = new List<RectPoint>();
        points.Add(new RectPoint(cellPosition.X - 1, cellPosition.Y));
        points.Add(new RectPoint(cellPosition.X + 1, cellPosition.Y));
        points.Add(new RectPoint(cellPosition.X, cellPosition.Y - 1));
        points.Add(new RectPoint(cellPosition.X, cellPosition.Y + 1));
        List<DungeonCell> aroundCell = new List<DungeonCell>();
        foreach (RectPoint point in points) {
            DungeonCell cell = castle.grid[point];
            if (cell.walkable && !cell.HasUnit()) {
                aroundCell.Add(cell);
            }
        }
        if (aroundCell.Count > 0) {
            DungeonCell nextCell = aroundCell[Random.Range(0, aroundCell.Count)];
            // The new cell is claimed at once, so another hero moving in the same frame does not
            // pick it; the old cell is released only after the move ends.
            nextCell.unit = this;
            nextCell.walkable = false;
            transform.DOMove(nextCell.transform.position, moveTime).OnComplete(() => {
                castle.grid[cellPosition].unit = null;
                castle.grid[cellPosition].walkable = true;
                // The new grid point is found by looking up the target cell's world position in
                // the castle map, so it matches the cell the hero has just reached.
                cellPosition = castle.map[nextCell.transform.position];
                castle.grid[cellPosition].unit = this;
                castle.grid[cellPosition].walkable = false;
            });
        }
    }
}
