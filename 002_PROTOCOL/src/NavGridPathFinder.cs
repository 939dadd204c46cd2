using UnityEngine;
using System.Text;
using System.IO;

using NavMeshPlus.Plugin;

[AddComponentMenu("NavGridPathFinder/NavGridPathFinder")]
/// <summary>
/// NavGrid 시스템
/// NavGrid 맵의 표현 및 지원
/// </summary>
public class NavGridPathFinder : MonoBehaviour
{
    // ------------------------------------------------------------------------
    public bool drawGizmo;
    public bool dbgViewR;
    public bool dbgViewG;
    public bool dbgViewB;

    // ------------------------------------------------------------------------
    public bool drawTileInfo;
    /// <summary>
    /// Bitmask of which tile info flags to draw; 0xffff shows all of them.
    /// </summary>
    public ushort drawTileInfoFlag = 0xffff;

    // ------------------------------------------------------------------------
    public bool drawBrush;
    public int drawrBrushSize;
    public Vector3 drawrBrushVector = Vector3.zero;

    // ------------------------------------------------------------------------
    public GridCells gridCells = new GridCells();

    /// <summary>
    /// 현재 저장된 맵을 백업/또는 백업에서 읽음 (툴 전용)
    /// </summary>
    public void Bake(bool newData)
    {
        gridCells.Bake(newData);
    }

    /// <summary>
    /// 저장된 맵 모두 지움 (툴 전용)
    /// </summary>
    public void ClearSavedData()
    {
        gridCells.RemoveGridCell();
    }

    /// <summary>
    /// 로드 된 맵을 JSON으로 파일에 저장 (툴 전용)
    /// </summary>
    public void Export(string filePath)
    {
        string json = string.Empty;
        json = fastJSON.JSON.ToNiceJSON(gridCells);
        // Export and Import both use Encoding.Unicode (UTF-16), so a file written in another
        // encoding will not read back correctly.
        using (var writer = new StreamWriter(filePath, false, Encoding.Unicode))
        {
            writer.WriteLine(json);
            writer.Close();
        }
    }
    /// <summary>
    /// JSON 파일에서 메모리로 맵을 로드 (툴 전용)
    /// </summary>
    public void Import(string filePath)
    {
        string json = string.Empty;
        using (var reader = new StreamReader(filePath, Encoding.Unicode))
        {
            json = reader.ReadToEnd();
            reader.Close();
        }
        // The grid is replaced but not registered again; the context added in Awake still refers
        // to the earlier grid object.
        gridCells = fastJSON.JSON.ToObject<GridCells>(json);
        // Tile info is rebuilt after deserializing, so the grid is usable before drawing or path
        // finding.
        gridCells.InitializeTileInfo();
    }

    /// <summary>
    /// 프로그램 상에서 GridPathFinder 사용할 수 있도록 스타트 시 호출해야 함
    /// </summary>
    public void InitPathFind()
    {
        // Each map needs its own contextName; two maps sharing a name register under the same
        // context.
        NavGridMain.AddContext(contextName, gridCells, expectedSearchDepth);
    }
    /// <summary>
    /// GridPathFinder 컨텍스트 명. 복수 맵 사용할 경우 서로 별개의 명칭을 지정해야 함
    /// </summary>
    public string contextName = "default";
    /// <summary>
    /// 기대되는 최대 검색 깊이
    /// </summary>
    public int expectedSearchDepth = 16;

    void Awake()
    {
        // Registering in Awake makes the context available before any agent's Start.
        InitPathFind();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 툴 및 유니티 Scene상에서 그리드 맵 표시
    /// </summary>
    public void OnDrawGizmos()
    {
        if (drawGizmo)
            gridCells.OnDrawGizmosGridCell(dbgViewR, dbgViewG, dbgViewB);

        if (drawTileInfo)
            gridCells.OnDrawGizmosTileInfo(drawTileInfoFlag);

        if (drawBrush)
            gridCells.DrawGizmosBrush(drawrBrushSize, drawrBrushVector);
    }
}
