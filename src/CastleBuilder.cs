/*
 * Builds a rectangular castle grid of DungeonCell instances, paints border and wall sprites onto
 * it, places heroes on free floor cells and moves one randomly chosen hero per tick on a repeating
 * DOTween timer. BuildCastle fixes the order: grid and map first, then one cell per point, then
 * sprites, then hero placement and movement, since each step reads what the one before it wrote.
 * The cells' walkable, obstacle and unit flags are the shared state that placement, monster
 * spawning and path finding all read and update. The map converts grid points to positions and
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using Gamelogic.Grids;
using Gamelogic.Grids.Examples;

using System.IO;
using DG.Tweening;
using System;
using Gamelogic;

public class CastleBuilder : GridBehaviour<RectPoint>
{	
	public Vector2 size;
	private HeroNameGenerator heroNameGenerator;
	
	/// <summary>
	/// Interior wall points; IsWallPoint checks this list first and then falls back to the fixed
	/// outer ring.
	/// </summary>
	private List<RectPoint> wallPoints = new List<RectPoint>();

	[HideInInspector]
	private DungeonPreset dungeonPreset;
	public DungeonPreset castlePreset;
	
	public WarpGate warpGate;
	public Merchant merchant;

	public DungeonCell floorCell;
	public DungeonCell wallCell;

	public GameObject torchPrefab;
	
	[HideInInspector]
	public List<GameObject> props = new List<GameObject>();
	[HideInInspector]
	public List<Monster> monsterPrefabs;

	public RectPoint exitPoint;
	/// <summary>
	/// The last A* path to the exit. IsExitPath reads it, so GenerateExitPaths must run before
	/// FillHoleBetweenWall.
	/// </summary>
	private PointList<RectPoint> exitPaths;
	
	public GameObject root;
	public RectGrid<DungeonCell> grid;
	public IMap3D<RectPoint> map;
	/// <summary>
	/// MoveHero checks this on each tick, so the movement chain ends at the next tick, not at once.
	/// </summary>
	private bool stop;
	private List<Hero> heroes = new List<Hero>();

	private List<Sequence> sequences = new List<Sequence>();

	private void Awake()
	{
		heroNameGenerator = HeroNameGenerator.Create();
	}

	public void Start()
	{
	}
	
	public void SetDungeonPreset(DungeonPreset dungeonPreset)
	{
		this.dungeonPreset = dungeonPreset;
	}
	
	public void RefreshWarpGate()
	{
		warpGate.RefreshWarp();
	}
	
	public void SetEnableTouchWarp(bool enable)
	{
		warpGate.SetEnableTouch(enable);
	}
	
	public void BuildCastle(bool inTutorial) {
		RefreshWarpGate();
		
		dungeonPreset = GameDataManager.Instance.GetDungeonCurrentDungeonPreset();
		grid = RectGrid<DungeonCell>.Rectangle((int) size.x, (int) size.y);	
      
		// The map must exist before the cells are created, because InstantiateCell asks it for
		// each point's position.
		map = new RectMap(floorCell.Dimensions)
			.WithWindow(ExampleUtils.ScreenRect)
			.AlignMiddleCenter(grid)
			.To3DXY();
			
		foreach (var point in grid)
		{
			InstantiateCell(point);
		}
			
		// With the list empty, IsWallPoint during sprite generation only reports the outer-ring
		// coordinates.
		wallPoints.Clear();
		
		GenerateDungeonSprites();

		// Placement has to follow sprite generation, which resets the walkable flags that
		// placement then clears for occupied cells.
		if (!inTutorial)
			GenerateHeroPosition(false);

		if (!inTutorial)
			MoveHero(GetRandomMoveTime());
	}

	float GetRandomMoveTime()
	{
		float time = UnityEngine.Random.Range(GameContants.Values.UNIT_MOVE_IN_CASTLE_MIN, GameContants.Values.UNIT_MOVE_IN_CASTLE_MAX);
		return time;
	}

	float GetRandomMoveTimeDelay()
	{
		float delay = UnityEngine.Random.Range(GameContants.Values.UNIT_MOVE_DELAY_IN_CASTLE_MIN, GameContants.Values.UNIT_MOVE_DELAY_IN_CASTLE_MAX);
		return delay;
	}
	
	public void SetEnableTouchHero(bool enable)
	{
		Debug.Log ("set touch hero: "+ enable);	
		foreach (Hero hero in heroes)
		{
			hero.GetComponent<BoxCollider2D>().enabled = enable;
		}
	}
	
	public void UpdateFreeBuff()
	{
		bool haveFreeBuff = GameDataManager.Instance.GetNewSavedGame().IsFreeBuffAvailable();
		foreach (Hero hero in heroes)
		{
			hero.SetEnableFreeBuff(haveFreeBuff);
		}
	}
	
	/// <summary>
	/// Each tick picks movingHeroCount heroes at random and tells them to move. It then calls
	/// itself with a new random move time plus pause, which forms a chain that runs until stop is
	/// set. heroes must not be empty, because heroes[random] is read even when Range(0, 0) returns
	/// 0.
	/// </summary>
	private void MoveHero(float delay)
	{
		if (stop)
			return;
		
		int movingHeroCount = 1;
		List<int> validIndex = new List<int>();
		
		for (int i = 0; i != heroes.Count; i++)
		{
			validIndex.Add(i);
		}
		
		List<Hero> movingHeroes = new List<Hero>();
		for (int i = 0; i != movingHeroCount; i++)
		{
			int random = UnityEngine.Random.Range(0, validIndex.Count);
			validIndex.Remove(random);
			movingHeroes.Add(heroes[random]);
		}
		
		// The sequence holds only a callback, so SetDelay alone decides when it fires.
		Sequence s = DOTween.Sequence();
		s.AppendCallback(() => { 
			foreach (Hero h in movingHeroes)
			{
				h.MoveInCastle(this, delay);
			}
			
			MoveHero(GetRandomMoveTime() + GetRandomMoveTimeDelay());
		});
		s.SetDelay(delay);
		s.Play();
	}
	
	public void Stop()
	{
		stop = true;
	}
	
	/// <summary>
	/// The hero's level is read from the save with heroClass as key, so that class must be present
	/// in heroLevels.
	/// </summary>
	private Hero GenerateHero(string heroClass)
	{		
		NewSavedGame saveGame = GameDataManager.Instance.GetNewSavedGame();
		int level = saveGame.heroLevels[heroClass];

		Hero heroPrefab = GameDataManager.Instance.GetHeroPrefab(heroClass);
		Hero hero = Instantiate(heroPrefab);
		hero.transform.SetParent(transform);
		hero.Init(level, new Stats());
		hero.SetHeroName(heroNameGenerator.GetRandomHeroName());

		AuraManager.Instance.CreateAura(hero, heroClass);
		
		return hero;
	}
	
	/// <summary>
	/// Only deactivates the hero. It stays in heroes, and its cell keeps its unit and walkable
	/// flags.
	/// </summary>
	public void RemoveHeroFromCastle(Hero hero)
	{
		foreach (Hero h in heroes)
		{
			if (hero == h)
			{
				h.gameObject.SetActive(false);
			}
		}	
	}
	
	public void ShowGate()
	{
	}
	
	public void Shake()
	{
		// Shakes the main camera for 0.3 s at strength 0.15 with a single vibration.
		Camera.main.DOShakePosition(0.3f, 0.15f, 1, 90, true);
	}
	
	/// <summary>
	/// Destroys the cell objects, but grid still refers to them, so BuildCastle must run before the
	/// grid is used again.
	/// </summary>
	public void ClearDungeon()
	{
		if (grid == null)
			return;
			
		foreach (var point in grid)
		{
			Destroy(grid[point].gameObject);
		}
		
	}
	
	public void ClearHeroPositions()
	{
		// Uses the gameplay heroes, not this class's list.
		List<Hero> allHeroes = GameplayManager.Instance.heroes;
		foreach (Hero hero in allHeroes)
		{
			grid[hero.cellPosition].unit = null;
			grid[hero.cellPosition].walkable = true;
			grid[hero.cellPosition].obstacle = false;
		}
	}
	
	public void FadeKnightIn()
	{
		// heroes[0] is the knight, because both placement paths add the knight first.
		heroes[0].FadeIn();
	}
	
	public Hero GetKnight()
	{
		return heroes[0];
	}
	
	public WarpGate GetWarpGate()
	{
		return warpGate;
	}
	
	public Merchant GetMerchant()
	{
		return merchant;
	}
	
	/// <summary>
	/// Tutorial mode runs once. It adds only a knight at the fixed cell (4,5) and fades it in.
	/// Otherwise the list is rebuilt from GetRandomUnlockHeroes, and each hero gets a distinct
	/// random cell.
	/// </summary>
	public void GenerateHeroPosition(bool inTutorial)
	{
		if (inTutorial)
		{
			if (heroes.Count > 0)
				return;
				
			heroes.Add(GenerateHero(GameContants.HeroClass.Knight.Value));
	
			List<RectPoint> validPoints = new List<RectPoint>();
			validPoints.Add(new RectPoint(4, 5));
					
			RectPoint heroPoint = validPoints[UnityEngine.Random.Range(0, validPoints.Count)];
			Vector3 point = grid[heroPoint].transform.position;
			
			Hero hero = heroes[0];
			
			hero.transform.position = point;
			// The cell's position goes back through the map to give the hero's grid point.
			hero.cellPosition = map[point];
			grid[hero.cellPosition].unit = hero;
			grid[hero.cellPosition].walkable = false;
			validPoints.Remove(heroPoint);
			
			// A near-instant fade to 0 followed by a 0.25 s fade to 1 makes the knight appear
			// gradually.
			hero.GetComponent<SpriteRenderer>().material.DOFade(0, 0.001f).OnComplete(() => {
				hero.GetComponent<SpriteRenderer>().material.DOFade(1, 0.25f);
			});		

		}
		else
		{
			List<RectPoint> validPoints = new List<RectPoint>();
			// x runs 2..6 and y runs 2..5, which gives 20 candidate cells. Each placed hero
			// removes its cell, so at most 20 heroes can be placed.
			for (int y = 2; y != 6; y++)
			{
				for (int x = 2; x != 7; x++)
				{
					validPoints.Add(new RectPoint(x, y));
				}
			}
						
			// The old Hero objects are not destroyed here; RefreshHero destroys them before
			// calling this.
			heroes.Clear();
			
			List<string> allUnlockedHeroes = GetRandomUnlockHeroes();
			
			foreach (string heroClass in allUnlockedHeroes)
			{
				heroes.Add(GenerateHero(heroClass));
			}
	
			foreach (Hero hero in heroes)
			{		
				RectPoint heroPoint = validPoints[UnityEngine.Random.Range(0, validPoints.Count)];
				Vector3 point = grid[heroPoint].transform.position;
				hero.transform.position = point;
				hero.cellPosition = map[point];
				grid[hero.cellPosition].unit = hero;
				grid[hero.cellPosition].walkable = false;
				validPoints.Remove(heroPoint);
			}
		}
	}
	
	/// <summary>
	/// Returns the knight plus totalUnits - 1 classes drawn from the unlocked list with
	/// replacement, so a class can repeat. For example, a pool value of 4 gives the knight and
	/// three draws. The loop stops at once if nothing is unlocked. totalUnits must be at least 1,
	/// because the != test never reaches -1.
	/// </summary>
	public List<string> GetRandomUnlockHeroes()
	{
		NewSavedGame newSavedGame = GameDataManager.Instance.GetNewSavedGame();
		int totalHeroPoolLevel = (int)newSavedGame.GetUpgradeLevel(GameContants.PartyUpgrade.HeroPool.Value);
		int totalUnits = GameContants.GetHeroPoolValue(totalHeroPoolLevel);

		// Knights always show up
		List<string> newList = new List<string>{GameContants.HeroClass.Knight.Value};
		
		List<string> allUnlockHero = newSavedGame.GetAllUnlockHero();
		for (int i = 0; i != totalUnits - 1 && allUnlockHero.Count > 0; i++)
		{
			int random = UnityEngine.Random.Range(0, allUnlockHero.Count);
			newList.Add(allUnlockHero[random]);
		}
		
		return newList;
	}
	
	public void RefreshFreeBuff()
	{
		warpGate.RefreshWarp();
		
		foreach (Hero hero in heroes)
		{
			hero.RefreshFreeBuff();
		}
	}
	
	/// <summary>
	/// Frees each hero's cell and destroys the hero, then rebuilds the heroes and restarts movement
	/// after 0.5 s.
	/// </summary>
	public void RefreshHero()
	{
		foreach (Hero hero in heroes)
		{
			grid[hero.cellPosition].unit = null;
			grid[hero.cellPosition].walkable = true;
			// KillAll stops every tween, including the pending MoveHero sequence, which is why
			// MoveHero is started again below.
			DOTween.KillAll(false);
			Destroy(hero.gameObject);
		}
		
		GenerateHeroPosition(false);
		MoveHero(0.5f);
	}
	
	
	/**    Handle Exit and Exit Paths **/
	private void GenerateExitPosition()
	{
		Hero firstAliveHero = GameplayManager.Instance.GetFirstAliveHero();
		List<DungeonCell> validPointOnWallWalkable = new List<DungeonCell>();

		int xPos = UnityEngine.Random.Range(2, 8);
		int yPos = 0;

		for (int x = 2; x != 8; x++) 
		{
			if (firstAliveHero.cellPosition.Y == 3)
			{
				continue;
			}
			
			if (firstAliveHero.cellPosition.Y == 10)
			{
				yPos = 3;
			
			}
			
		}
		
		exitPoint = new RectPoint(xPos, 10);		
		Vector3 newExitPosition = grid[exitPoint].transform.position;
		exitPoint = map[newExitPosition];
		
		newExitPosition.y -= 0.15f;
		
		GameObject door = GameplayManager.Instance.door;
		door.transform.position = newExitPosition;
	}
	
	/// <summary>
	/// Destroys the current monsters, then spawns 2 or 3 from the preset on random walkable cells
	/// that are not on or next to a living hero. Each used cell leaves the candidate list and
	/// becomes unwalkable, so monsters never share a cell.
	/// </summary>
	private void GenerateMonsterPosition()
	{
		List<Monster> allMonster = GameplayManager.Instance.monsters;
		foreach (var m in allMonster)
		{
			Destroy(m.gameObject);
		}
		allMonster.Clear();
		
		List<DungeonCell> validPointWalkable = new List<DungeonCell>();
		
		foreach (var point in grid)
		{
			DungeonCell cell = grid[point];
			if (cell.walkable && !IsNextToHero(point))
			{
				validPointWalkable.Add(cell);
			}
		}
	
		monsterPrefabs = dungeonPreset.monsters;
		
		int monsterCount = UnityEngine.Random.Range(2, 4);
		for (int i = 0; i != monsterCount; i++)
		{
			Monster prefab = monsterPrefabs[UnityEngine.Random.Range(0, monsterPrefabs.Count)];
			DungeonCell cell = validPointWalkable[UnityEngine.Random.Range(0, validPointWalkable.Count)];
			cell.walkable = false;
			validPointWalkable.Remove(cell);
			
			Monster monsterInstant = Instantiate(prefab, cell.transform.position, Quaternion.identity);
			monsterInstant.cellPosition = map[cell.transform.position];
			cell.unit = monsterInstant;
			allMonster.Add(monsterInstant);
		}
		
		GameplayManager.Instance.monsters = allMonster;
	}

	/// <summary>
	/// Serves as both step cost and heuristic for A*. Example: (2,3) to (5,7) gives dx -3 and dy
	/// -4, so sqrt(25) = 5.
	/// </summary>
	private static float EuclideanDistance(RectPoint p, RectPoint q)
	{
		int dx = p.X - q.X;
		int dy = p.Y - q.Y;

		float distance = Mathf.Sqrt(dx * dx + dy * dy);
		return distance;
	}
	
	private void GenerateExitPaths()
	{
		Hero firstAliveHero = GameplayManager.Instance.GetFirstAliveHero();
		// Targets the cell just below the exit point and only crosses walkable cells.
		var path = grid.AStar(firstAliveHero.cellPosition, new RectPoint(exitPoint.X, exitPoint.Y - 1), 
			EuclideanDistance, c => {
				return c.walkable;
			}, EuclideanDistance);
		exitPaths = path.ToPointList();
	}
	
	/// <summary>
	/// True when point is a living hero's cell or one of its four orthogonal neighbours. Example: a
	/// hero at (4,5) covers (3,5), (5,5), (4,4), (4,6) and (4,5).
	/// </summary>
	private bool IsNextToHero(RectPoint point)
	{
		List<Hero> allHeroes = GameplayManager.Instance.heroes;
		
		bool isNigh = false;
		
		foreach (Hero hero in allHeroes)
		{
			if (!hero.IsDead())
			{
				var heroPoint = hero.cellPosition;
				isNigh = (point == new RectPoint(heroPoint.X - 1, heroPoint.Y) ||
					point == new RectPoint(heroPoint.X + 1, heroPoint.Y) ||
					point == new RectPoint(heroPoint.X, heroPoint.Y - 1) ||
					point == new RectPoint(heroPoint.X, heroPoint.Y + 1) ||
					point == heroPoint);
				if (isNigh)
					break;
			}
		}
		
		return isNigh;
	}
	
	private bool IsExitPath(RectPoint point)
	{
		foreach (RectPoint testPoint in exitPaths)
		{
			if (testPoint == point)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// For each row 2..6, adds one random column 2..7. Integer Random.Range(1, 2) excludes 2, so
	/// wallCount is 1.
	/// </summary>
	private void GenerateWall()
	{
		for (int y = 2; y != 7; y++)
		{
			int wallCount = UnityEngine.Random.Range(1, 2);
			
			if (wallCount == 0)
				continue;
				
			List<int> validPoint = new List<int>();
			for (int x = 2; x != 8; x++)
			{
				validPoint.Add(x);
			}
				
			for (int i = 0; i != wallCount; i++)
			{
				int validX = validPoint[UnityEngine.Random.Range(0, validPoint.Count)];
				RectPoint pointToFill = new RectPoint(validX, y);
				wallPoints.Add(pointToFill);
			}
		}
		
	}
	
	/// <summary>
	/// Scans rows 1..8 and columns 2..7, skipping the exit point. A cell becomes wall when at least
	/// maxWallCount of its four neighbours are walls and it is not on the exit path. Points added
	/// earlier in the scan count as walls for later ones, so the result depends on scan order.
	/// Outer-ring neighbours count too: (2, y) always has its left neighbour walled.
	/// </summary>
	private void FillHoleBetweenWall(int maxWallCount)
	{
		for (int y = 1; y != 9; y++)
		{
			for (int x = 2; x != 8; x++)
			{
				RectPoint pointToCheck = new RectPoint(x, y);
				
				if (pointToCheck == exitPoint)
					continue;
				
				int wallCount = 0;
					
				if (IsWallPoint(new RectPoint(x - 1, y)))
					wallCount++;
				if (IsWallPoint(new RectPoint(x + 1, y)))
					wallCount++;
				if (IsWallPoint(new RectPoint(x , y - 1)))
					wallCount++;
				if (IsWallPoint(new RectPoint(x, y + 1)))
					wallCount++;
					
				bool isNowSurround = (IsWallPoint(new RectPoint(x - 1, y)) && IsWallPoint(new RectPoint(x + 1, y)) && IsWallPoint(new RectPoint(x , y - 1)) && IsWallPoint(new RectPoint(x, y + 1)));

				if (wallCount >= maxWallCount && !IsExitPath(pointToCheck))
				{
					wallPoints.Add(pointToCheck);
				}
			}
		}
	}
	
	private bool IsWallPoint(RectPoint point)
	{
		foreach (RectPoint testPoint in wallPoints)
		{
			if (point == testPoint)
				return true;
		}
		
		return IsOuterWallPoint(point);
	}
	
	private bool IsOuterWallPoint(RectPoint point)
	{
		// These are fixed coordinates, not derived from size: columns 1 and 8, rows 1 and 11.
		if (point.X == 1 || point.X == 8 || point.Y == 1 || point.Y == 11)
		{
			return true;
		}
		return false;
	}
	
	private void InstantiateCell(RectPoint point)
	{		
		Vector3 localPosition = map[point];
		
		DungeonCell cell = Instantiate(floorCell);
		cell.transform.parent = root.transform;
		cell.transform.localScale = Vector3.one;		
		cell.transform.localPosition = localPosition;
		cell.walkable = true;
		
		cell.name = point.ToString();
		grid[point] = cell;
	}
	
	/// <summary>
	/// Cells outside the inner area get vertical wall sprites and become obstacles; with size
	/// (10,13) these are columns 0, 1, 8, 9 and rows 0, 1, 11, 12. Inside, a wall point gets a
	/// vertical sprite when the cell below it is also wall, and a horizontal sprite plus a torch
	/// otherwise.
	/// </summary>
	private void GenerateDungeonSprites()
	{
		foreach (var point in grid)
		{
			DungeonCell floor = grid[point];
			// Every cell, floor or wall, takes the wall prefab's sorting order and layer.
			floor.spriteRenderer.sortingOrder = wallCell.spriteRenderer.sortingOrder;
			floor.spriteRenderer.sortingLayerName = wallCell.spriteRenderer.sortingLayerName;
			if (point.X <= 1 || point.X >= size.x - 2 || point.Y < 2 || point.Y > size.y - 3)
			{
				floor.SetSprite(GetRandomSprite(dungeonPreset.verticalWallSprites), false);
				floor.walkable = false;
				floor.obstacle = true;
				continue;
			}
			
			if (IsWallPoint(point))
			{				
				if (point.Y == 0 || IsWallPoint(new RectPoint(point.X, point.Y - 1)))
				{
					floor.SetSprite(GetRandomSprite(dungeonPreset.verticalWallSprites), false);
				}
				else
				{
					floor.SetSprite(GetRandomSprite(dungeonPreset.horizontalWallSprites), true);
					GenerateTorch(floor);					
				}
				
				floor.walkable = false;
				floor.obstacle = true;
			}
			else
			{
				floor.SetSprite(GetRandomSprite(dungeonPreset.floorSprites), false);
				floor.walkable = true;
			}
		}
		
		// Runs after the loop so that it overrides those flags: rows 7..10, columns 2..7 are
		// blocked whatever their sprite.
		for (int y = 7; y != 11; y++)
		{
			for (int x = 2; x != 8; x++)
			{
				var cell = grid[new RectPoint(x, y)];
				cell.obstacle = true;
				cell.walkable = false;
			}
		}
	}
	
	private void GenerateTorch(DungeonCell cell)
	{
	}

	private void GenerateProp(GameObject prefab, DungeonCell cell, Vector3 pos)
	{
		GameObject newProp = Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity);
		newProp.transform.SetParent(cell.transform);
		newProp.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
	}
	
	/// <summary>
	/// Cells holding a hero or monster have walkable cleared, so they are not counted.
	/// </summary>
	private int GetFloorCount()
	{
		int count = 0;
		foreach (var point in grid)
		{
			if (grid[point].walkable)
				count++;
		}
		
		return count;
	}
	
	/// <summary>
	/// sprites must not be empty; Range(0, Count) never returns Count.
	/// </summary>
	private Sprite GetRandomSprite(List<Sprite> sprites)
	{
		int index = UnityEngine.Random.Range(0, sprites.Count);
		return sprites[index];
	}
}
