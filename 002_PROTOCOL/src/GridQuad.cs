/*
 * Builds and drives a flat Unity quad that draws a grid of width × height cells, each tileSize
 * units across, and can hide single cells through an alpha mask texture. No quad exists until a
 * member needs one: ShowGrid, SetGridTable, SetGridTexture, the Position setter and the tile-count
 * and size setters all call CreateGrid when mGrid is null, and several of them leave the new quad
 * inactive. Showing and hiding go through the attached GridQuadFadeEffect as a 0.25-second alpha
 * fade. SetGridTable writes a bool table into an Alpha8 mask with one pixel per cell, and the
 * table must match the current tile counts.
 */
#pragma warning disable 618

using System;
using UnityEngine;

public class GridQuad
{
    const string mShaderName = "TT/FX/NMEFF_GridQuad";
    const string mLayerName = "D02_PASS_PreFOW";

    GameObject mGrid;
    int mWidthTileNum;
    int mHeightTileNum;
    float mTileSize;

    Transform mGridTransform;

    /// <summary>
    /// Sent to the shader's _Color in CreateGrid; GridQuadFadeEffect later overwrites only its
    /// alpha.
    /// </summary>
    Color mDefaultColor = new Color(0.427f, 1.0f, 0.929f);

    Texture2D mTransparentTexture;
    /// <summary>
    /// Indexed [column][row]; SetGridTable checks the outer length against the width count and
    /// table[0].Length against the height count.
    /// </summary>
    bool[][] mGridTable;

    public GridQuad(int sideTileNum, float tileSize) : this(sideTileNum, sideTileNum, tileSize)
    {
    }

    /// <summary>
    /// Only stores the sizes; no GameObject is created here. GridAlpha starts at 1, so cells marked
    /// true in the mask are fully opaque.
    /// </summary>
    public GridQuad(int widthTileNum, int heightTileNum, float tileSize)
    {
        mWidthTileNum = widthTileNum;
        mHeightTileNum = heightTileNum;
        mTileSize = tileSize;

        GridAlpha = 1.0f;
    }

    /// <summary>
    /// Unlike the property setters, this writes the fields without checking them and without
    /// calling ResetTileSize, so an existing quad keeps its old scale and tiling until a setter
    /// resizes it.
    /// </summary>
    public void SetTileInfo(int sideTileNum, float tileSize)
    {
        mWidthTileNum = sideTileNum;
        mHeightTileNum = sideTileNum;
        mTileSize = tileSize;
    }

    public void ShowGrid(bool show)
    {
        if (null == mGrid)
        {
            mGrid = CreateGrid();
        }

        GridQuadFadeEffect effect = mGrid.GetComponent<GridQuadFadeEffect>();

        // The effect's IsShow flag starts as true, so this test follows the effect's last
        // requested state, not the GameObject's active state. Returning here keeps a running fade
        // from being restarted.
        if (null != effect && effect.IsShow == show)
        {    
            return;
        }

        // tween action
        if (null != effect)
        {
            if (show)
            {
                // Fades the alpha from 0 to 1; Show itself activates the object.
                effect.Show(0.0f, 1.0f, 0.25f, true);
            }
            else
            {
                // Fades the alpha from 1 to 0; the effect deactivates the object once the fade
                // ends.
                effect.Show(1.0f, 0.0f, 0.25f, false);
            }
        }
        else
        {
            // Without the effect, which removes itself in Start when the shader does not match,
            // visibility changes at once.
            mGrid.SetActive(show);
        }
    }

    public void SetGridTable(bool[][] table)
    {
        // For a 3 × 2 grid the table must be bool[3][] with table[0].Length == 2. An empty outer
        // array throws when table[0] is read.
        if (table.Length != mWidthTileNum || table[0].Length != mHeightTileNum)
        {
            Debug.LogError("GridQuad: Table's length is not correct with TileNums. [Table Height Length: " + table.Length + "] [TileNums: " + mWidthTileNum + "] " +
                            "[Table Width Length: " + table[0].Length + "] [TileNums: " + mHeightTileNum + "]");
            
            return;
        }
        if (null == mGrid)
        {
            mGrid = CreateGrid();
            mGrid.SetActive(false);
        }
        
        mGridTable = table;
        // The mask is rebuilt only when its size differs from the tile counts; RemoveCells then
        // paints the table into it.
        bool isValid = SetTransparentTexture();

        if (isValid)
        {
            RemoveCells();
        }
    }

    public void SetGridTexture(Texture newTexture)
    {
        if (null == mGrid)
        {
            // The quad is created, and left active, even when newTexture turns out to be null.
            mGrid = CreateGrid();
        }

        if (newTexture == null)
            return;

        // set grid base texture
        MeshRenderer mr = mGrid.GetComponent<MeshRenderer>();
        if (mr == null)
        {
            return;
        }

        // Renderer.material gives this renderer its own material instance, so other objects are
        // not changed.
        mr.material.SetTexture("_MainTex", newTexture);
    }

    public int SquareSideTileNum
    {
        set 
        {
            // Values of zero or below are ignored. The mask texture is not resized here; that
            // happens on the next SetGridTable.
            if (value <= 0)
            {
                return;
            }

            mWidthTileNum = value;
            mHeightTileNum = value;
            ResetTileSize();
        }
    }

    public int WidthTileNum
    {
        get { return mWidthTileNum; } 
        set 
        {
            if (value <= 0)
            {
                return;
            }

            mWidthTileNum = value;
            ResetTileSize();
        }
    }

    public int HeightTileNum
    {
        get { return mHeightTileNum; }
        set 
        {
            if (value <= 0)
            {
                return;
            }

            mHeightTileNum = value; 
            ResetTileSize();
        }
    }

    public float TileSize
    {
        get { return mTileSize; }
        set
        {
            // Rejects zero and negative sizes as well as values no larger than float.Epsilon.
            if (value <= float.Epsilon)
            {
                return;
            }

            mTileSize = value;
            ResetTileSize();
        }
    }

    public Vector3 Position
    {
        get
        {
            if (null == mGrid)
            {
                return Vector3.zero;
            }

            return mGridTransform.localPosition;
        }
        set 
        {
            if (null == mGrid)
            {
                mGrid = CreateGrid();
                mGrid.SetActive(false);
            }

            // Adds 0.03 to y so the grid is drawn just above the given height.
            mGridTransform.localPosition = new Vector3(value.x, value.y + 0.03f, value.z);
        }
    }

    public bool HasObject
    {
        // True from the first call that created the quad.
        get { return (null != mGrid) ? true : false; }
    }

    /// <summary>
    /// Read only inside RemoveCells, so a new value shows only after the next SetGridTable.
    /// </summary>
    public float GridAlpha {get; set;}

    /// <summary>
    /// 
    /// Privates
    /// 
    /// </summary>

    private GameObject CreateGrid()
    {
        // A Unity quad lies in the XY plane facing -Z; rotating it 90° about X lays it flat in the
        // XZ plane facing +Y.
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Quad);
        go.name = "GridQuad";
        // Must be assigned before SetTransformScale, which does nothing while mGridTransform is
        // null.
        mGridTransform = go.transform;
        mGridTransform.Rotate(Vector3.right, 90.0f);
        
        SetTransformScale();

        go.layer = LayerMask.NameToLayer(mLayerName);

        // Added before the renderer checks and given the shader name, so that its Start can check
        // the material.
        GridQuadFadeEffect gridEffect = go.AddComponent<GridQuadFadeEffect>();
        gridEffect.mGridShaderName = mShaderName;

        // setting renderer
        MeshRenderer mr = go.GetComponent<MeshRenderer>();
        if (mr == null)
        {
            Debug.LogError("GridQuad: meshRenderer is null");
            return null;
        }

        Shader gridShader = Shader.Find(mShaderName);
        if (gridShader == null)
        {
            Debug.LogError("GridQuad: gridShader is null ShadeName = " + mShaderName);
            return null;
        }

        mr.material = new Material(gridShader);
        // Tiles _MainTex once per cell, so one repeat of the texture draws one cell; a 10 × 8 grid
        // repeats it 10 times across and 8 times along.
        mr.material.SetTextureScale("_MainTex", new Vector2(mWidthTileNum, mHeightTileNum));
        mr.material.SetColor("_Color", mDefaultColor);

        Collider col = go.GetComponent<Collider>();
        // Removes the primitive's built-in collider so the grid is not hit by physics or raycasts.
        UnityEngine.Object.Destroy(col);

        return go;
    }

    private bool SetTransparentTexture()
    {
        if (null == mGrid)
        {
            Debug.LogError("GridQuad: mGrid is null");
            return false;
        }

        bool isValid = CreateTransparentTexture();

        if (isValid)
        {
            MeshRenderer mr = mGrid.GetComponent<MeshRenderer>();
            // Binds the mask as _MaskTex on the grid material.
            mr.material.SetTexture("_MaskTex", mTransparentTexture);

            return true;
        }
        
        return false;
    }

    private bool CreateTransparentTexture()
    {
        // Reuses the existing mask when it is already width × height pixels.
        if (null != mTransparentTexture && mWidthTileNum == mTransparentTexture.width && mHeightTileNum == mTransparentTexture.height)
        {
            return true;
        }

        try
        {
            if (null != mTransparentTexture)
            {
                UnityEngine.Object.Destroy(mTransparentTexture);
            }

            // One pixel per cell, no mipmaps; point filtering keeps each cell's alpha hard-edged
            // instead of blending it into its neighbours.
            mTransparentTexture = new Texture2D(mWidthTileNum, mHeightTileNum, TextureFormat.Alpha8, false);
            mTransparentTexture.filterMode = FilterMode.Point;

            for (int i = 0; i < mWidthTileNum; ++i)
            {
                for (int j = 0; j < mHeightTileNum; ++j)
                {
                    // Starts every cell fully opaque; RemoveCells then overwrites the pixels the
                    // table covers, and Apply sends the pixels to the GPU.
                    mTransparentTexture.SetPixel(i, j, new Color(0.0f,0.0f,0.0f,1.0f));
                }
            }

            mTransparentTexture.Apply();
            return true;
        }
        catch (UnityException e)
        {
            Debug.LogError("GridQuad: can't create alpha texture, " + e);
            return false;
        }
    }

    private void RemoveCells()
    {
        if (null == mGridTable)
        {
            Debug.LogError("GridQuad: mTransparentTable is null");
            return;
        }
        
        for (int widthCount = 0; widthCount < mGridTable.Length; ++widthCount)
        {
            // The outer table index is used directly as the texture column.
            int i = widthCount;

            for (int heightCount = 0; heightCount < mGridTable[widthCount].Length; ++heightCount)
            {
                // Flips rows because texture y = 0 is the bottom row; with 8 rows, table row 0
                // goes to pixel row 7 and row 7 goes to pixel row 0.
                int j = mHeightTileNum - heightCount - 1;

                // A false cell gets alpha 0 and is hidden; a true cell gets GridAlpha.
                if (!mGridTable[widthCount][heightCount])
                {
                    mTransparentTexture.SetPixel(i, j, new Color(0.0f, 0.0f, 0.0f, 0.0f));
                }
                else
                {
                    mTransparentTexture.SetPixel(i, j, new Color(0.0f, 0.0f, 0.0f, GridAlpha));
                }
            }
        }
        
        mTransparentTexture.Apply();
    }

    private void ResetTileSize()
    {
        // Creates a hidden quad if none exists, then reapplies the texture tiling and the scale
        // for the current sizes.
        if (null == mGrid)
        {
            mGrid = CreateGrid();
            mGrid.SetActive(false);
        }

        MeshRenderer mr = mGrid.GetComponent<MeshRenderer>();
        if (mr != null && mr.material != null)
        {
            mr.material.SetTextureScale("_MainTex", new Vector2(mWidthTileNum, mHeightTileNum));
        }

        SetTransformScale();
    }

    private void SetTransformScale()
    {
        if (null == mGridTransform)
        {
            return;
        }

        // For example, 10 × 8 tiles at 0.5 give a localScale of (5, 4, 1); the quad's local Y
        // becomes world depth after the rotation.
        float w = mWidthTileNum * mTileSize;
        float h = mHeightTileNum * mTileSize;

        mGridTransform.localScale = new Vector3(w, h, 1.0f);
    }
}
