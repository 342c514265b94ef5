/*
 * Builds a rectangular dungeon of DungeonCell objects, places the living heroes and the exit gate,
 * then scatters interior walls and assigns sprites from the current preset. BuildGrid runs in a
 * fixed order. Cells are created first, then heroes are placed. An A* path is then searched from
 * the first living hero to the tile below the exit, and that path exists before GenerateWall so
 * wall columns can avoid it. The wallPoints list is shared state that the wall steps fill and
 * IsWallPoint reads during sprite assignment; fixed outer coordinates also count as walls.
 */
using System.Collections.Generic;
using System.Linq;
using Gamelogic.Grids;
using Gamelogic.Grids.Examples;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DungeonBuilder : GridBehaviour<RectPoint>
{
	/// <summary>
	/// Markers moved onto cells by ShowColoredGrids, indexed in step with the points passed, so it
	/// needs at least as many entries as points shown.
	/// </summary>
	private List<GameObject> coloredGrids = new List<GameObject>();
	/// <summary>
	/// Cells tinted by ColorCells, remembered so ResetColorCells can restore them to white.
	/// </summary>
	private List<DungeonCell> coloredCells = new List<DungeonCell>();
	/// <summary>
	/// Interior wall coordinates; BuildGrid clears it before each build, BuildBossDungeonGrid does
	/// not.
	/// </summary>
	private List<RectPoint> wallPoints = new List<RectPoint>();

	/// <summary>
	/// Grid width and height in cells; the fractions are dropped by the int casts when the grid is
	/// built.
	/// </summary>
	public Vector2 size;
	/// <summary>
	/// Must be set through SetDungeonPreset before BuildGrid, because sprite assignment reads its
	/// sprite lists and door sprite.
	/// </summary>
	[HideInInspector] private DungeonPreset dungeonPreset;
	public DungeonCell floorCell;
	public DungeonCell wallCell;
	public List<Sprite> floorSprites;
	public List<Sprite> verticalWallSprites;
	public List<Sprite> horizontalWallSprites;
	public GameObject torchPrefab;
	[HideInInspector] public List<GameObject> props = new List<GameObject>();

	[HideInInspector] public List<Monster> monsterPrefabs;
	public RectPoint exitPoint;
	/// <summary>
	/// Cells of the A* route from the first living hero to the tile below the exit; IsExitPath
	/// scans it linearly.
	/// </summary>
	private PointList<RectPoint> exitPaths;
	public GameObject root;
	public RectGrid<DungeonCell> grid;
	/// <summary>
	/// Converts between grid points and world positions, with the grid centred in the screen
	/// rectangle.
	/// </summary>
	public IMap3D<RectPoint> map;
	public SmallWarpGate warpGate;
	
	public void Start()
    {

    }

	public void SetDungeonPreset(DungeonPreset dungeonPreset)
	{
		this.dungeonPreset = dungeonPreset;
	}

	public void SetEnableWarpGate(bool enable)
	{
		this.warpGate.SetEnableParticle(enable);
	}


	/// <summary>
	/// A hasBoss value of true keeps the floor open by skipping interior walls, but exit placement,
	/// path search and sprites still run.
	/// </summary>
	public void BuildGrid(bool hasBoss)
	{
		// Points run from (0,0) to (width-1, height-1).
		grid = RectGrid<DungeonCell>.Rectangle((int) size.x, (int) size.y);
		map = new RectMap(floorCell.Dimensions)
			.WithWindow(ExampleUtils.ScreenRect)
			.AlignMiddleCenter(grid)
			.To3DXY();

		foreach (var point in grid)
		{
			InstantiateCell(point);
		}

		// Clearing here drops walls from the previous floor before new ones are generated.
		wallPoints.Clear();
		// Heroes must be placed before the exit path search, which starts from the first living
		// hero's cell, and the path must exist before GenerateWall filters columns against it.
		GenerateHeroPosition();
		GenerateExitPosition();
		GenerateExitPaths();

		if (!hasBoss)
		{
			GenerateWall();
			FillHole();
		}
		GenerateDungeonSprites();
	}

	/// <summary>
	/// Only creates cells and places heroes; no exit, walls or sprites are produced, and wallPoints
	/// is left as it was.
	/// </summary>
	public void BuildBossDungeonGrid()
	{
		grid = RectGrid<DungeonCell>.Rectangle((int) size.x, (int) size.y);
		map = new RectMap(floorCell.Dimensions)
			.WithWindow(ExampleUtils.ScreenRect)
			.AlignMiddleCenter(grid)
			.To3DXY();

		foreach (var point in grid)
		{
			InstantiateCell(point);
		}

		GenerateHeroPosition();
	}

	/// <summary>
	/// Shakes the main camera for 0.3 seconds with randomness 90, fading out as it ends.
	/// </summary>
	public void Shake(float strength=0.15f, int vibrato=1)
	{
		Camera.main.DOShakePosition(0.3f, strength, vibrato, 90, true);
	}

	/// <summary>
	/// A null grid means no floor has been built yet; otherwise each cell object is destroyed while
	/// the grid reference stays set.
	/// </summary>
	public void ClearDungeon()
	{
		if (grid == null)
        {
			return;
        }
		foreach (var point in grid)
		{
			Destroy(grid[point].gameObject);
		}
	}

	/// <summary>
	/// Frees every hero's current cell, dead heroes included, so units can be moved or the floor
	/// rebuilt.
	/// </summary>
	public void ClearHeroPositions()
	{
		var heroes = GameplayManager.Instance.heroes;

		foreach (var hero in heroes)
		{
			grid[hero.cellPosition].unit = null;
			grid[hero.cellPosition].walkable = true;
			grid[hero.cellPosition].obstacle = false;
		}
	}

	/// <summary>
	/// Candidate slots are the six cells (2,3) to (7,3); each living hero takes a random slot that
	/// is then removed, so heroes never share a cell and at most six living heroes fit.
	/// </summary>
	private void GenerateHeroPosition()
	{
		List<RectPoint> heroPositions = new List<RectPoint>();
		int randRow = UnityEngine.Random.Range(2, 8);
		int randExitCol = UnityEngine.Random.Range(0, 2) == 0 ? 4 : 10;
		randExitCol = 2;

		for (int i = 2; i != 8; i++)
		{
			heroPositions.Add(new RectPoint(i, 3));
		}

		var heroes = GameplayManager.Instance.heroes;

		foreach (var h in heroes)
		{
			if (!h.IsDead())
			{
				var randPoint = heroPositions[UnityEngine.Random.Range(0, heroPositions.Count)];
				var position = grid[randPoint].transform.position;
				h.transform.position = position;
				// The cell position is read back from the world position through map so it matches
				// how world positions resolve elsewhere.
				h.cellPosition = map[position];
			
				grid[h.cellPosition].unit = h;
				grid[h.cellPosition].walkable = false;
			
				heroPositions.Remove(randPoint);
			}
		}
	}

	/// <summary>
	/// Places the exit at row Y=10 with a random X from 2 to 7 (Random.Range excludes its upper
	/// bound), e.g. a draw of 5 gives (5,10). The warp gate moves there with its particles off
	/// until SetEnableWarpGate turns them on.
	/// </summary>
	private void GenerateExitPosition()
	{
		var hero = GameplayManager.Instance.GetFirstAliveHero();
		List<DungeonCell> exitPositions = new List<DungeonCell>();
		int randRow = UnityEngine.Random.Range(2, 8);
		
		int row = 0;
		for (int i = 2; i != 8; i++)
		{
			if (hero.cellPosition.Y == 3)
            {
				continue;
            }
			if (hero.cellPosition.Y == 10)
            {
				row = 3;
            }
		}
		exitPoint = new RectPoint(randRow, 10);
		var position = grid[exitPoint].transform.position;
		exitPoint = map[position];
		warpGate.transform.position = position;
		warpGate.SetEnableParticle(false);
	}

	/// <summary>
	/// Replaces all current monsters with two or three new ones, drawn from the preset's monster
	/// list. They go on distinct walkable cells that are neither on nor orthogonally next to a
	/// living hero, and each taken cell is marked unwalkable and given the monster as its unit.
	/// </summary>
	private void GenerateMonsterPosition()
	{
		var monsters = GameplayManager.Instance.monsters;

		foreach (var monster in monsters)
		{
			Destroy(monster.gameObject);
		}
		monsters.Clear();

		List<DungeonCell> monsterPositions = new List<DungeonCell>();

		foreach (var p in grid)
		{
			var cell = grid[p];
			if (cell.walkable)
			{
				if (!IsNextToHero(p))
				{
					monsterPositions.Add(cell);
				}
			}
		}

		monsterPrefabs = dungeonPreset.monsters;
		
		int monsterCount = UnityEngine.Random.Range(2, 4);
		for (int i=0; i!=monsterCount; i++)
        {
			var randMonster = monsterPrefabs[UnityEngine.Random.Range(0, monsterPrefabs.Count)];
			var position = monsterPositions[UnityEngine.Random.Range(0, monsterPositions.Count)];
			position.walkable = false;
			monsterPositions.Remove(position);

			var monster = Instantiate(randMonster, position.transform.position, Quaternion.identity);
			monster.cellPosition = map[position.transform.position];

			position.unit = monster;
			monsters.Add(monster);
        }
		GameplayManager.Instance.monsters = monsters;
	}

	/// <summary>
	/// Serves as both the A* heuristic and the step cost; for (2,3) and (5,7), dx=-3 and dy=-4 give
	/// 5.
	/// </summary>
	static float EuclideanDistance(RectPoint p, RectPoint q)
	{
		int dx = p.X - q.X;
		int dy = p.Y - q.Y;
		float dist = Mathf.Sqrt(dx * dx + dy * dy);
		
		return dist;
	}

	/// <summary>
	/// Targets the tile one row below the exit, e.g. exit (5,10) gives (5,9), and only steps
	/// through walkable cells, so other heroes' cells are routed around.
	/// </summary>
	private void GenerateExitPaths()
    {
        Hero hero = GameplayManager.Instance.GetFirstAliveHero();

        // use dungeon grid
        var path = Algorithms.AStar(
            grid,
            hero.cellPosition,
            new RectPoint(exitPoint.X, exitPoint.Y - 1),
            EuclideanDistance,
            c => c.walkable,
            EuclideanDistance
        );

        exitPaths = path.ToPointList();
    }

	/// <summary>
	/// True when the point is a living hero's cell or one of its four orthogonal neighbours; for a
	/// hero at (4,3), (4,4) is true but the diagonal (5,4) is false.
	/// </summary>
	private bool IsNextToHero(RectPoint point)
	{
		var heroes = GameplayManager.Instance.heroes;
		
		bool result = false;
		foreach (var h in heroes)
		{
			if (!h.IsDead())
			{
				RectPoint heroPos = h.cellPosition;
				result = (point == new RectPoint(heroPos.X - 1, heroPos.Y) || point == new RectPoint(heroPos.X + 1, heroPos.Y)
					 || point == new RectPoint(heroPos.X, heroPos.Y - 1) || point == new RectPoint(heroPos.X, heroPos.Y + 1) || point == heroPos);
				if (result)
				{
					break;
				}
			}
		}
		return result;
	}

	private bool IsExitPath(RectPoint point)
    {
        foreach (var p in exitPaths)
        {
			if (p == point)
            {
				return true;
            }
        }
		return false;
    }

	private void TestHoleWall()
	{
		wallPoints.Add(new RectPoint(3, 5));
		wallPoints.Add(new RectPoint(4, 6));
		wallPoints.Add(new RectPoint(5, 5));
		wallPoints.Add(new RectPoint(4, 4));

		wallPoints.Add(new RectPoint(5, 6));
		wallPoints.Add(new RectPoint(6, 7));
		wallPoints.Add(new RectPoint(7, 6));
		wallPoints.Add(new RectPoint(6, 5));
	}

	/// <summary>
	/// Picks one or two distinct rows from 4 to 6 and one or two from 7 to 9. In each chosen row it
	/// adds one or two walls at columns 3 to 6 not on the exit path. Columns are drawn with
	/// replacement, so the same point can be added twice, which IsWallPoint tolerates since it only
	/// tests membership.
	/// </summary>
	private void GenerateWall()
	{
		List<int> wallRows = new List<int>();

		List<int> firstRowOptions = new List<int> { 4, 5, 6 };
		int firstWallCount = UnityEngine.Random.Range(1, 3);
		for (int i=0; i!=firstWallCount; i++)
        {
			int rand = UnityEngine.Random.Range(0, firstRowOptions.Count);
			wallRows.Add(firstRowOptions[rand]);
			firstRowOptions.RemoveAt(rand);
		}

		int secondWallCount = UnityEngine.Random.Range(1, 3);
		List<int> secondRowOptions = new List<int> { 7, 8, 9 };
		for (int i=0; i!=secondWallCount; i++)
        {
			int rand = UnityEngine.Random.Range(0, secondRowOptions.Count);
			wallRows.Add(secondRowOptions[rand]);
			secondRowOptions.RemoveAt(rand);
		}

		for (int wallIndex=0; wallIndex!=wallRows.Count; wallIndex++)
        {
			int wallPointCount = UnityEngine.Random.Range(1, 3);
			List<int> wallColOptions = new List<int> { };
			for (int col = 3; col != 7; col++)
			{
				if (!IsExitPath(new RectPoint(col, wallRows[wallIndex])))
                {
					wallColOptions.Add(col);
				}
			}
			
			for (int wallPointIndex=0; wallPointIndex!=wallPointCount; wallPointIndex++)
            {
				int wallColRand = wallColOptions[UnityEngine.Random.Range(0, wallColOptions.Count)];
				RectPoint wallPoint = new RectPoint(wallColRand, wallRows[wallIndex]);
				if (wallPoint != exitPoint)
				{
					wallPoints.Add(wallPoint);
				}
			}
		}
	}

	/// <summary>
	/// Scans X 2 to 7 and Y 3 to 8 once. Any cell whose four orthogonal neighbours are walls,
	/// interior or outer, becomes a wall, e.g. walls at (3,5), (5,5), (4,4) and (4,6) fill (4,5). A
	/// cell filled during the scan counts as a wall for cells checked after it.
	/// </summary>
	private void FillHole() // 벽이 4면이 있으면 빈칸에 벽 채우기
	{
		for (int row = 3; row != 9; row++)
		{
			for (int col = 2; col != 8; col++)
			{
				bool hasFourWall = 
					IsWallPoint(new RectPoint(col-1, row))
					&& IsWallPoint(new RectPoint(col + 1, row))
					&& IsWallPoint(new RectPoint(col, row-1))
					&& IsWallPoint(new RectPoint(col, row + 1));

				if (hasFourWall)
				{
					wallPoints.Add(new RectPoint(col, row));
				}
			}
		}
	}

	/// <summary>
	/// Over the same area, turns a cell into a wall when at least maxWallCount of its four
	/// neighbours are walls, skipping the exit and exit-path cells; with 3, a cell walled left,
	/// right and below is filled.
	/// </summary>
	private void FillHoleBetweenWall(int maxWallCount) // 벽이 특정한 개수 이상이 있으면
	{
		for (int row = 3; row != 9; row++)
		{
			for (int col = 2; col != 8; col++)
			{
				RectPoint point = new RectPoint(col, row);
				if (point == exitPoint)
                {
					continue;
                }
				int wallCount = 0;
				bool left = IsWallPoint(new RectPoint(col-1, row));
				bool right = IsWallPoint(new RectPoint(col + 1, row));
				bool down = IsWallPoint(new RectPoint(col, row - 1));
				bool up = IsWallPoint(new RectPoint(col, row + 1));
				if (left) wallCount++;
				if (right) wallCount++;
				if (down) wallCount++;
				if (up) wallCount++;
				
				bool hasFourWall =
					IsWallPoint(new RectPoint(col - 1, row))
					&& IsWallPoint(new RectPoint(col + 1, row))
					&& IsWallPoint(new RectPoint(col, row - 1))
					&& IsWallPoint(new RectPoint(col, row + 1));

				if (wallCount >= maxWallCount && !IsExitPath(point))
				{
					wallPoints.Add(point);
				}
			}
		}
	}

	/// <summary>
	/// A point is a wall if it is in wallPoints or on the fixed outer ring.
	/// </summary>
	private bool IsWallPoint(RectPoint point)
	{
        foreach (var wallPoint in wallPoints)
        {
            if (point == wallPoint)
            {
				return true;
            }
        }
		return IsOuterWallPoint(point);
	}

	/// <summary>
	/// The ring uses fixed coordinates X=1, X=8, Y=1 and Y=11 rather than values derived from size.
	/// </summary>
	private bool IsOuterWallPoint(RectPoint point)
    {
		if (point.X == 1 || point.X == 8 || point.Y == 1 || point.Y == 11)
        {
			return true;
        }
		return false;
    }

	/// <summary>
	/// Each new cell is parented under root, positioned from map, named after its point and starts
	/// walkable.
	/// </summary>
	private void InstantiateCell(RectPoint point)
	{
		Vector3 cellPos = map[point];
		var floor = GameObject.Instantiate(floorCell);
		floor.transform.parent = root.transform;
		floor.transform.localScale = Vector3.one;
		floor.transform.localPosition = cellPos;

		floor.walkable = true;
		floor.name = point.ToString();
		grid[point] = floor;
	}


	/// <summary>
	/// Sets the door sprite, then gives every cell a border, wall or floor sprite and its blocking
	/// flags.
	/// </summary>
	private void GenerateDungeonSprites()
	{
		var doorSpriteRenderer = GameplayManager.Instance.door.GetComponent<SpriteRenderer>();
		doorSpriteRenderer.sprite = dungeonPreset.doorSprite;

		foreach (var point in grid)
		{
			var cell = this.grid[point];

			cell.spriteRenderer.sortingOrder = wallCell.spriteRenderer.sortingOrder;
			cell.spriteRenderer.sortingLayerName = wallCell.spriteRenderer.sortingLayerName;
			
			// Border band: with size (10,12), X 0, 1, 8 and 9 and Y 0, 1, 2, 10 and 11 are border,
			// so the exit row Y=10 is drawn as wall and the exit path ends at Y=9.
			if (point.X <= 1 || point.X >= size.x-2 || point.Y < 3 || point.Y > size.y-3)
            {
				cell.SetSprite(GetRandomSprite(dungeonPreset.verticalWallSprites), false);
				cell.walkable = false;
				cell.obstacle = true;
				continue;
			}
			else if (IsWallPoint(point))
			{
				// A wall standing on another wall gets a vertical sprite; a wall with open floor
				// below gets a horizontal face with its shadow shown.
				if (point.Y == 0 || IsWallPoint(new RectPoint(point.X, point.Y - 1)))
				{
					cell.SetSprite(GetRandomSprite(dungeonPreset.verticalWallSprites), false);
				}
				else
				{
					cell.SetSprite(GetRandomSprite(dungeonPreset.horizontalWallSprites), true);
					GenerateTorch(cell);
				}
				cell.walkable = false;
				cell.obstacle = true;
			}
			else
			{
				cell.SetSprite(GetRandomSprite(dungeonPreset.floorSprites), false);
				// A hero placed on the floor keeps its cell blocked.
				cell.walkable = !cell.HasUnit();
			}
		}
	}

	
	private void GenerateTorch(DungeonCell cell)
	{
	}
	

	private void GenerateProp(GameObject prefab, DungeonCell cell, Vector3 pos)
	{
		GameObject torch = GameObject.Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity);

		torch.transform.SetParent(cell.transform);
		torch.transform.localPosition = new Vector3(0, 0, 0);
	}

	private int GetFloorCount()
	{
		int count = 0;
		foreach (var point in grid)
		{
			var cell = grid[point];
			if (cell.walkable)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Picks uniformly; the list must not be empty, since Random.Range(0,0) returns 0 and indexing
	/// an empty list throws.
	/// </summary>
	private Sprite GetRandomSprite(List<Sprite> sprites)
	{
		int rand = UnityEngine.Random.Range(0, sprites.Count);
		return sprites[rand];
	}

	public void ResetColorCells()
	{
		foreach (var cell in coloredCells)
		{
			cell.spriteRenderer.color = Color.white;
		}
		coloredCells.Clear();
	}

	/// <summary>
	/// Clears the previous tint first so only the latest set stays coloured; cells are looked up
	/// through GameplayManager's dungeon grid.
	/// </summary>
	public void ColorCells(List<RectPoint> points, Color color)
    {
        ResetColorCells();
        
        var dungeon = GameplayManager.Instance.dungeon;
        
        foreach (var point in points)
        {
            DungeonCell cellComponent = dungeon.grid.GetCell(point);
            cellComponent.spriteRenderer.color = color;
            coloredCells.Add(cellComponent);
        }
    }

    /// <summary>
    /// Hides every marker but keeps them in the list for reuse.
    /// </summary>
    public void ResetColoredGrids()
    {
        foreach (var grid in coloredGrids)
        {
            grid.SetActive(false);
        }
    }

    private void ShowColoredGrids(List<RectPoint> points, Sprite sprite)
    {
        ResetColoredGrids();
        
        var dungeon = GameplayManager.Instance.dungeon;
        
        int i = 0;
        foreach (var point in points)
        {
            DungeonCell cellComponent = dungeon.grid.GetCell(point);
            
            SpriteRenderer spriteRenderer = coloredGrids[i].GetComponent<SpriteRenderer>();
            spriteRenderer.transform.position = cellComponent.transform.position;
            spriteRenderer.sprite = sprite;
            spriteRenderer.gameObject.SetActive(true);
            
            i++;
        }
    }

    /// <summary>
    /// Chooses uniformly among walkable cells without a living unit; if none qualify, indexing the
    /// empty list throws.
    /// </summary>
    public RectPoint GetPointForSummonUnit()
    {
        List<RectPoint> points = new List<RectPoint>();
        foreach (var point in grid)
        {
            DungeonCell cellComponent = grid.GetCell(point);
            if (cellComponent.walkable && !cellComponent.HasUnit())
            {
                points.Add(point);
            }
        }

        var rand = UnityEngine.Random.Range(0, points.Count);
        return points[rand];
    }
}
