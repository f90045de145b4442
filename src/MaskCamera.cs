/*
 * Tracks paint coverage on a gridSize × gridSize boolean grid laid over the mask camera's
 * orthographic view, and reports it as a percentage to the game GUI. Awake clears brushRT, builds
 * the grid and derives the cell size from the camera, so UpdateGrid and InitMPGrid rely on it
 * having run. UpdateGrid sets a rectangle of cells around a world position, and InitMPGrid fills
 * one half of the grid for a team. Both go through SetCellState, which keeps cellsActiveCount
 * equal to the number of set cells, so the percentage is that count over all cells.
 */
using UnityEngine;

public class MaskCamera : Singleton<MaskCamera> {

	public Camera maskCamera; 
	public RenderTexture brushRT;
	public Texture clearTex;

	private float percentCompleted =0;
	private int cellsActiveCount;
	public int gridSize=2048;
	private bool[][] grid;
	private float cellSize;

	private int gridHalfSize;
	private int gridSqrSize;
	private Vector2 gridCenterPos;

	public bool DEBUG_GRID;
	private static bool debug;
	private static Vector3 lastPos;

	private static int m_gridSize;
	private static int m_gridHalfSize;
	private static float m_cellSize;
	private static bool[][] m_grid;

    private Texture bwTex;
    private Texture bwTexFlipped;

	void Awake()
	{
		this.gameObject.tag="Untagged";
		brushRT.DiscardContents ();
		Graphics.Blit (clearTex, brushRT);

		// initialize grid
		grid = new bool[gridSize][];
		for (int i=0; i<gridSize; i++)
			grid[i] = new bool[gridSize];

		// The grid spans the full view height (twice the orthographic size), e.g. size 10 with
		// 2048 cells gives about 0.0098 units per cell.
		cellSize = maskCamera.orthographicSize * 2.0f / gridSize;
		gridHalfSize = gridSize / 2;
		gridSqrSize = gridSize * gridSize;
		gridCenterPos = new Vector2 (gridHalfSize * cellSize, gridHalfSize * cellSize);

		maskCamera.useOcclusionCulling = false;
		maskCamera.clearFlags = CameraClearFlags.Depth;

        bwTex = Resources.Load("bw", typeof(Texture)) as Texture;
        bwTexFlipped = Resources.Load("bwFlipped", typeof(Texture)) as Texture;
    }

    void Start () 
	{
		Graphics.Blit (clearTex, brushRT);
	}

	void OnDestroy()
	{
	}


	public void UpdateGrid(Vector3 position, Vector2 size, bool state)
	{
		lastPos = position;

		Vector3 _position = position;
		// World x/z become cell indices: scale to cells, negate, then shift by half the grid so
		// world origin lands on the center cell, e.g. x=2 with cellSize 0.01 and half 1024 gives
		// -200+1024=824.
		_position /= cellSize;
		_position *= -1f; // cleaning hack
		_position.x += gridHalfSize;
		_position.z += gridHalfSize;

		// Half extents are rounded to whole cells, and the loops include both ends, so a rectangle
		// is 2·half+1 cells wide.
		Vector2 _sizeInCells = new Vector2(
			(int)Mathf.Round(size.x*0.5f / cellSize), 
			(int)Mathf.Round(size.y*0.5f / cellSize)
		);

		int minX = (int)Mathf.Round(_position.x - _sizeInCells.x);
		int minY = (int)Mathf.Round(_position.z - _sizeInCells.y);
		int maxX = (int)Mathf.Round(_position.x + _sizeInCells.x);
		int maxY = (int)Mathf.Round(_position.z + _sizeInCells.y);

		for (int x = minX; x <= maxX; x++)
		{
			// Cells outside the grid are skipped, so a brush at the edge only partly counts.
			if (x >= 0 && x < gridSize)
			for (int y = minY; y <= maxY; y++)
			{
				if (y >=0 && y < gridSize)
				{
					SetCellState (x, y, state);
				}
			}
		}

		percentCompleted = ((float)cellsActiveCount/gridSqrSize ) * 100.0f;
		if(GuiManager.instance != null) {
			Singleton<GuiManager>.Instance.GameGui.UpdatePaint(percentCompleted);
		}
	}

	void SetCellState(int x, int y, bool state)
	{
		// switching
		if (!grid[x][y] && state)
			cellsActiveCount++;
		else if (grid[x][y] && !state)
			cellsActiveCount--;
		grid [x][y] = state;
	}

	public void InitMPGrid(int myTeam)
	{
		bool teamIsLeft = true;

		if (myTeam == 1)
		{
            Graphics.Blit (bwTex, brushRT);
			teamIsLeft = true;
		}
		else
		{
            Graphics.Blit (bwTexFlipped, brushRT);
			teamIsLeft = false;
		}

		// Rows with first index below half get teamIsLeft and the rest the opposite: team 1 fills
		// the first half and any other team the second, which is 50% for an even gridSize.
		int gridHalf = Mathf.CeilToInt (gridSize / 2f);

		for (int i = 0; i < gridSize; i++)
		{
			for (int j = 0; j < gridSize; j++)
			{
				SetCellState(i, j, i<gridHalf ? teamIsLeft : !teamIsLeft);
			}
		}
		percentCompleted = (float)cellsActiveCount / gridSqrSize * 100.0f;

		if(GuiManager.instance != null) {
			Singleton<GuiManager>.Instance.GameGui.UpdatePaint(percentCompleted);
		}
	}

	public float PercentCompleted {
		get {
			return percentCompleted;
		}
	}
}
