/*
 * Maps between an integer cell grid centred on the world origin in the XZ plane and world
 * positions. It also keeps the list of reserved cells and finds where a building shape can go.
 * Start reserves the locked areas first and then sets up the camera and the y = 0 raycast plane,
 * and the mouse lookups need that setup. Update only counts frames, and that count controls how
 * often the cached reserved-cell array is rebuilt. The RedrawGrid methods create marker prefabs
 * per cell and clear the old markers through DestroyGridParts. WhereShouldThisBePlaced tests every
 * cell as an origin and picks the fitting one nearest the camera target.
 */
using UnityEngine;
using System.Collections.Generic;

public class MicroTestGrid : MonoBehaviour {

    public int gridWidth = 0;
    public int gridHeight = 0;
    public Vector3 oddOffsetVector = new Vector3();
    public Vector3 evenOffsetVector = new Vector3();
    float centerOffsetX;
    float centerOffsetY;
    float gridRealWorldWidth;
    float gridRealWorldHeight;
    float halvedWidth;
    float halvedHeight;
    public GameObject gridPartValid;
    public GameObject gridPartInvalid;
    private Camera mainCamera;
    private Plane raycastPlane;
    private Ray mouseRay;
    Vector3 hitPoint;

    public int lastGridPointX;
    public int lastGridPointY;

    public bool DeleteBuildings = false;
    public float cellSize = 1f;

    public List<Vector2> reservedSquares = new List<Vector2>();


	void Start () {
        ReserveLockedAreas();
		InitializeGrid();
	}
    void ReserveLockedAreas()
    {
        // Each locked-area entry stands for a 12x12 block of cells, so entry (1,2) covers x 12..23
        // and y 24..35.
        int squareSize = 12;
        for(int i=0;i<Account.LockedAreas.Count;i++)
        {
            for(int x=(int)(Account.LockedAreas[i].x*squareSize); x<(int)(Account.LockedAreas[i].x*squareSize)+squareSize;x++)
            {
                for(int y=(int)(Account.LockedAreas[i].y*squareSize); y<(int)(Account.LockedAreas[i].y*squareSize)+squareSize;y++)
                {
                    // Cells with both x and y in 10..25 are never reserved here, even when a
                    // locked block covers them.
                    if(x>9&&x<26&&y>9&&y<26)
                        continue;
                    reservedSquares.Add(new Vector2(x,y));
                }
            }
        }
    }
    /// <summary>
    /// Frame counter; 0 means Update has not run yet, and the reserved-cell cache treats that as a
    /// special case.
    /// </summary>
    uint updateNumber = 0;
    void Update ()
    {
        updateNumber++;
    }
    void OnGUI()
    {
    }
    public Vector3 GridToWorld(int x, int y)
    {
        CalculateOffsets();
        // Returns the cell centre. With gridWidth 4 and cellSize 1, centerOffsetX is 1.5, so x=0
        // maps to -1.5 and x=3 maps to 1.5.
        return new Vector3(x * cellSize - centerOffsetX, 0, y * cellSize - centerOffsetY);
    }
     public Vector3 GridToWorld(Vector2 pos)
    {
        CalculateOffsets();
        return new Vector3(pos.x * cellSize - centerOffsetX, 0, pos.y * cellSize - centerOffsetY);
    }

    public bool GetWorldPosition(Vector3 mousePosition, out Vector3 worldPosition)
    {
        bool triggerGridPointChange = true; ;
        mouseRay = mainCamera.ScreenPointToRay(mousePosition);
        float hitDist = 0.0f;

        // If the ray misses the plane, hitPoint keeps the previous hit.
        if (raycastPlane.Raycast(mouseRay, out hitDist))
        {
            hitPoint = mouseRay.GetPoint(hitDist);
            
        }
        // The indices are stored even when they fall outside the grid, and worldPosition is still
        // computed from them. Only the return value reports false in that case.
        lastGridPointX = (int)WorldToGrid(hitPoint).x;
        lastGridPointY = (int)WorldToGrid(hitPoint).y;

        if (lastGridPointX < 0 || lastGridPointX >= gridWidth) triggerGridPointChange = false;
        if (lastGridPointY < 0 || lastGridPointY >= gridHeight) triggerGridPointChange = false;

        worldPosition = GridToWorld(lastGridPointX, lastGridPointY);

        return triggerGridPointChange;
    }
    public bool GetWorldPosition(Vector3 mousePosition, HouseScript hs)
    {
        bool triggerGridPointChange = true;
        mouseRay = mainCamera.ScreenPointToRay(mousePosition);
        float hitDist = 0.0f;

        if (raycastPlane.Raycast(mouseRay, out hitDist))
        {
            hitPoint = mouseRay.GetPoint(hitDist);

        }
        // Shifts the hit by the house's center offset before converting. This variant sets only
        // the lastGridPoint fields and gives no world position.
        Vector3 centerHitPoint = hitPoint + hs.worldCenterOffset;
        lastGridPointX = (int)WorldToGrid(centerHitPoint).x;
        lastGridPointY = (int)WorldToGrid(centerHitPoint).y;

        if (lastGridPointX < 0 || lastGridPointX >= gridWidth) triggerGridPointChange = false;
        if (lastGridPointY < 0 || lastGridPointY >= gridHeight) triggerGridPointChange = false;
        return triggerGridPointChange;
    }
    
    public Vector2 WorldToGrid(Vector3 worldPosition)
    {
        Vector2 p = new Vector2();
        // Adding half a cell undoes the centre offset. With offset 1.5 and cellSize 1, x=-0.4
        // gives (−0.4+1.5+0.5) = 1.6, so the cell is 1. The offsets come from the last
        // CalculateOffsets call.
        p.x = (int)((worldPosition.x + centerOffsetX + cellSize * 0.5f) / cellSize);
        p.y = (int)((worldPosition.z + centerOffsetY + cellSize * 0.5f) / cellSize);
        // The int cast truncates toward zero, so slightly negative values would read as cell 0.
        // The retry subtracts half a cell instead: x=-2.2 becomes -1.2 and gives -1 (outside),
        // while x=-1.9 gives -0.9 and still gives 0.
        if (p.x == 0)
            p.x = (int)((worldPosition.x + centerOffsetX - cellSize * 0.5f) / cellSize);
        if (p.y == 0)
            p.y = (int)((worldPosition.z + centerOffsetY - cellSize * 0.5f) / cellSize);
        return p;
    }
    /// <summary>
    /// Draws markers only on in-bounds cells listed in squares, using the invalid prefab where the
    /// cell is reserved. Listed squares outside the grid are skipped.
    /// </summary>
    public void RedrawGrid(List<Vector2> squares) {
        DestroyGridParts();
        for (int x = 0; x < gridWidth; x++)
        {
            for (int y = 0; y < gridHeight; y++)
            {
                bool inSquares = false;
                for (int i = 0; i < squares.Count; i++)
                {
                    if(squares[i].x==x)
                    if(squares[i].y==y)
                    {
                        inSquares=true;
                    }
                }
                if (inSquares)
                {
                    if (!reservedSquares.Contains(new Vector2(x, y)))
                    {
                        Instantiate(gridPartValid, GridToWorld(x, y), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(gridPartInvalid, GridToWorld(x, y), Quaternion.identity);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Puts a valid marker on every cell and ignores reservations.
    /// </summary>
    public void RedrawGrid() {
        DestroyGridParts();
        for (int x = 0; x < gridWidth; x++)
        {
            for (int y = 0; y < gridHeight; y++)
            {
                Instantiate(gridPartValid, GridToWorld(x, y), Quaternion.identity);
            }
        }
    }
    public void InitializeGrid()
    {
        SetReferences();
        CalculateOffsets();
        raycastPlane = new Plane(Vector3.up, Vector3.zero);
    }

    public void SetReferences()
    {
        mainCamera = Camera.mainCamera;
    }

    void CalculateOffsets()
    {

         gridRealWorldWidth = gridWidth * cellSize;
         gridRealWorldHeight = gridHeight * cellSize;

         halvedWidth = gridRealWorldWidth * 0.5f;
         halvedHeight = gridRealWorldHeight * 0.5f;
         // Half the grid minus half a cell puts cell centres symmetric around the origin.
         centerOffsetX = halvedWidth - cellSize*0.5f;
         centerOffsetY = halvedHeight - cellSize*0.5f;
    }

    public void DestroyGridParts()
    {
        // Removes every object in the scene with this tag, not just ones this instance created.
        GameObject[] gridParts = GameObject.FindGameObjectsWithTag("GridPart2");
        for (int i = 0; i < gridParts.Length; i++)
        {
                Destroy(gridParts[i]);
        }
    }

    public void HighlightGridParts()
    {
    }
    /// <summary>
    /// Returns false if any square lies outside 0..gridWidth-1 or 0..gridHeight-1; an empty list
    /// returns true.
    /// </summary>
    public bool CheckIfBuildingSquaresOutOfBoundaries(List<Vector2> vectors)
    {
        bool buildable = true;
        foreach (Vector2 v in vectors)
        {
            if (v.x < 0)
                buildable = false;
            else if (v.x >= gridWidth)
                buildable = false;

            if (v.y < 0)
                buildable = false;
            else if (v.y >= gridHeight)
                buildable = false;
        }
        return buildable;
    }
    public void ReserveSquares(List<Vector2> squaresToReserve)
    {
        foreach (Vector2 v in squaresToReserve)
        {
            reservedSquares.Add(v);
        }
        // Setting lastCheckUpdate to 0 makes the next read of reservedSquaresArray rebuild the
        // array, once the frame counter is past 0.
        lastCheckUpdate = 0;
    }

    Vector2[] reservedSquaresArrayTemp = new Vector2[0];
    /// <summary>
    /// Cached copy rebuilt at most once per frame, and again after squares are reserved or
    /// unreserved. Before the first Update it returns the empty array, so nothing counts as reserved.
    /// </summary>
    public Vector2[] reservedSquaresArray
    {
        get
        {
            if (lastCheckUpdate == updateNumber || updateNumber == 0)
                return reservedSquaresArrayTemp;
            lastCheckUpdate = updateNumber;
            reservedSquaresArrayTemp = reservedSquares.ToArray();
            return reservedSquaresArrayTemp;
        }
    }

    /// <summary>
    /// Frame on which the cached array was last rebuilt.
    /// </summary>
    uint lastCheckUpdate = 0;

    /// <summary>
    /// Exact float comparison of x and y; returns on the first match.
    /// </summary>
    public bool IsAnyOfTheseSquaresReserved(Vector2[] vectorsArray)
    {
        var count = vectorsArray.Length;
        var reservedCount = reservedSquaresArray.Length;
        for (var i = 0; i < count; i++)
        {
            var square = vectorsArray[i];
            for (var j = 0; j < reservedCount; j++)
            {
                var reservedSquare = reservedSquaresArray[j];
                if(reservedSquare.x == square.x)
                    if(reservedSquare.y == square.y)
                        return true;
            }
        }
        return false;
    }
    
    public bool IsAnyOfTheseSquaresReservedIncludingRoads(Vector2[] vectorsArray)
    {

        if (IsAnyOfTheseSquaresReserved(vectorsArray))
            return true;
        foreach (Vector2 v in vectorsArray)
        {
            // Cells are truncated to int and also count as taken when a road is there.
            if (RoadHandler.IsThereRoad((int)v.x, (int)v.y))
                return true;
        }
        return false;
    }
    
    public void UnReserve(List<Vector2> vectors)
    {
        foreach (Vector2 v in vectors)
        {
            // List.Remove drops only the first equal entry, so a cell added twice stays reserved
            // after one removal.
            reservedSquares.Remove(v);
        }
        lastCheckUpdate = 0;
    }
    /// <summary>
    /// Returns the world position of the fitting origin with the smallest squared distance to the
    /// camera's desiredTarget. If no cell fits, it returns Vector3.zero.
    /// </summary>
    public Vector3 WhereShouldThisBePlaced(List<Vector2> buildingForm)
    {
        Debug.LogWarning("Checking where to place this");
        List<Vector3> canBePlaced = new List<Vector3>();
        for (int x = 0; x < gridWidth; x++)
        {
            for (int y = 0; y < gridHeight; y++)
            {
                if (ThisFitsHere(new Vector2(x, y), buildingForm))
                {
                    canBePlaced.Add(GridToWorld(new Vector2(x,y)));
                }
            }
        }
        // Starting value larger than any squared distance on the grid, so the first fitting cell
        // always replaces it.
        float distance = 100000000000.0f;
        int index = -1;

        Vector3 currentTarget = mainCamera.GetComponent<NewCombatCamera>().desiredTarget;

        for (int i=0;i<canBePlaced.Count;i++)
        {
            float dist = Vector3.SqrMagnitude(currentTarget - canBePlaced[i]);
            if (dist < distance)
            {
                distance = dist;
                index = i;
            }
        }
        if (index == -1)
            return Vector3.zero;
        return canBePlaced[index];
    }
    public bool ThisFitsHere(Vector2 square, List<Vector2> buildingForm)
    { 
        List<Vector2> finalBuildingForm = new List<Vector2>();
        foreach (Vector2 v in buildingForm)
        {
            // Shifts the shape to the cell, so shape (0,0),(1,0) placed at (3,5) tests (3,5) and
            // (4,5).
            finalBuildingForm.Add(new Vector2(square.x + v.x, square.y + v.y));                
        }
        
        
        return !IsAnyOfTheseSquaresReservedIncludingRoads(finalBuildingForm.ToArray());
    }
}
