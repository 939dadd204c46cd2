/*
 * Draws usemap locations as editor gizmos. When drawGizmo and drawLocation are both set and
 * SetUsemapData has supplied data, OnDrawGizmos outlines every location except "Anywhere" as a
 * blue rectangle. The static GetUseMapDataContext reads a file's text through NDataReader with
 * UseMD5 enabled and logs the path and the content.
 */
using UnityEngine;

public class UsemapObj : MonoBehaviour
{
    private Simulator.UsemapData usemapData = null;
    public bool drawLocation = false;
    public bool drawCursor = false;
    public bool drawGizmo = true;
    private Vector3 mousePos = Vector3.zero;

    public void SetUsemapData(Simulator.UsemapData _usemapData)
    {
        usemapData = _usemapData;
    }

    void OnDrawGizmos()
    {
        if(drawGizmo == true)
        {
            DrawLocation();
            DrawCursorPos();
        }
    }

    private void DrawLocation()
    {
        if(drawLocation == false)
        {
            return;
        }

        if(usemapData == null)
        {
            return;
        }

        for(int i = 0; i < usemapData.locationList.Count; ++i)
        {
            string name = usemapData.locationList[i].name;

            if(name == "Anywhere")
            {
                continue;
            }
            
            var data = usemapData.locationList[i];
            float height = 10.0f;
            Gizmos.color = Color.blue;
            // Location x and y map to world X and Z at a fixed height of 10. For example, x=2,
            // y=3, width 4 and height 5 give the corners (2,10,3), (2,10,8), (6,10,8) and
            // (6,10,3).
            Vector3 start = new Vector3(data.x, height, data.y);
            Vector3 end01 = new Vector3(data.x, height, data.y + data.height);
            Vector3 end02 = new Vector3(data.x + data.width, height, data.y + data.height);
            Vector3 end03 = new Vector3(data.x + data.width, height, data.y);
            Gizmos.DrawLine(start, end01);
            Gizmos.DrawLine(end01, end02);
            Gizmos.DrawLine(end02, end03);
            Gizmos.DrawLine(end03, start);
        }
    }

    private void DrawCursorPos()
    {
    }
    
    public void SetMousePos(Vector3 _mousePos)
    {
        mousePos = _mousePos;
    }

    /// <summary>
    /// The result is returned through the ref parameter, and the whole text is written to the log.
    /// </summary>
    static public void GetUseMapDataContext(string filePath, ref string usemapDataContext)
    {
        ValtaNix.NDataReader dataReader = new ValtaNix.NDataReader();
        dataReader.UseMD5 = true;
        usemapDataContext = dataReader.GetFileString(filePath);
        Debug.Log("GetUseMapDataContext");
        Debug.Log("filePath " + filePath);
        Debug.Log("Json Context : " + usemapDataContext);
    }
}
