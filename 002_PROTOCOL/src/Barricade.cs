/*
 * Keeps a barricade's cell in the shared BarricadeManager grid in step with its parent's position,
 * and picks which of four wing objects to show so that neighbouring barricades look joined. Each
 * frame, Update rounds the parent's X/Z to a cell. When the cell changes, it vacates the old cell
 * and claims the new one, either with plain add/remove or, while a barricade line is being placed,
 * with line variants that can take over a cell held by a neighbour. It then asks every barricade
 * in the 3x3 block around both cells to rebuild its wings through ChangeGameObj, which reads the
 * grid and enables one wing per occupied side. Awake must run before SetSize or ChangeGameObj,
 * because it creates the collider and finds the wings.
 */
using System;
using UnityEngine;

// single barricade
public class Barricade : MonoBehaviour
{
    #region Enum
    /// <summary>
    /// Wing directions double as indexes into wings, and GetSide relies on N/S and E/W being two
    /// apart. N points to grid z+1, S to z-1, E to x+1 and W to x-1.
    /// </summary>
    enum Dir
    {
        N = 0,
        E,
        S,
        W
    }
    #endregion Enum
    #region Member
    BoxCollider col;

    public BattleUnit _unit;
    public TBuildingObj buildingobj;

    /// <summary>
    /// Last cell this barricade was registered at. Because it starts at (0,0), the first Update at
    /// any other cell tries to vacate (0,0), which only clears that cell if it holds this
    /// barricade.
    /// </summary>
    int prev_pos_x = 0;
    int prev_pos_z = 0;

    /// <summary>
    /// Wing children found under the parent, indexed by Dir; ChangeGameObj does nothing while any
    /// of them is missing.
    /// </summary>
    Transform[] wings = new Transform[4];
    #endregion

    void Awake()
    {
        // Skips setup when the collider is already set, so a repeated Awake neither adds a second
        // collider nor looks the wings up again.
        if (col != null)
            return;

        col = this.gameObject.GetComponent<BoxCollider>();
        if (col == null)
            col = this.gameObject.AddComponent<BoxCollider>();

        col.gameObject.layer = LayerMask.NameToLayer("D01_BARRICADE");
        col.center = new Vector3(0f, 1f, 0f);
        // The footprint is one cell plus a small margin and three units tall, with its centre
        // lifted to y=1 so it spans y 0 to 3; SetSize later replaces only the X/Z extent.
        col.size = new Vector3(1.01f, 3f, 1.01f);


        // Wings are looked up under the parent rather than this object, so this component and the
        // wings share that parent.
        wings[(int)Dir.N] = NkUtil.GetChild(transform.parent, "wing_N");
        wings[(int)Dir.E] = NkUtil.GetChild(transform.parent, "wing_E");
        wings[(int)Dir.S] = NkUtil.GetChild(transform.parent, "wing_S");
        wings[(int)Dir.W] = NkUtil.GetChild(transform.parent, "wing_W");
    }

    public void Start()
    {

    }

    public void SetSize(int sizeX, int sizeY)
    {
        // Needs Awake to have run first, since col is only assigned there; the height stays 3.
        col.size = new Vector3(sizeX, 3f, sizeY);
    }

    public void Update()
    {
        // X, Z grid inside coordinates
        int pos_x = (int)(transform.parent.position.x + 0.5f);
        // Adding 0.5 before the int cast rounds to the nearest cell for non-negative positions,
        // e.g. 3.6 becomes 4 and 3.4 becomes 3; the cast itself truncates toward zero.
        int pos_z = (int)(transform.parent.position.z + 0.5f);

        // if a movement is made
        if (prev_pos_x != pos_x || prev_pos_z != pos_z)
        {

            // Outside line placement the move is a plain swap: removing only clears the old cell
            // if it still holds this barricade, and adding only fills the new cell if it is empty.
            if (!NrTSingleton<TSelectBuildingManager>.Instance.isBarricadeLineSelect())
            {
                NrTSingleton<BarricadeManager>.Instance.ChangeBarricade(prev_pos_x, prev_pos_z, false, this);
                NrTSingleton<BarricadeManager>.Instance.ChangeBarricade(pos_x, pos_z, true, this);
            }
            else
            {
                Barricade obj = null;
                Barricade next_obj = null;

                // In line mode both axes are checked, the line's own axis first: Z then X for a Z
                // line, X then Z for an X line.
                bool islineX = NrTSingleton<TSelectBuildingManager>.Instance.isXline();
                if (islineX == false)
                {
                    if (prev_pos_z > pos_z)
                    {
                        // Moving toward lower z, obj is the old cell's neighbour on the side it
                        // moved toward and next_obj is the one left behind; the other branches
                        // mirror this for each axis and direction.
                        obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x, prev_pos_z - 1);
                        next_obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x, prev_pos_z + 1);

                        ChangeBarricadeLineZ(prev_pos_x, prev_pos_z, pos_x, pos_z, islineX, obj, next_obj, this);
                    }
                    else if (prev_pos_z < pos_z)
                    {
                        obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x, prev_pos_z + 1);
                        next_obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x, prev_pos_z - 1);

                        ChangeBarricadeLineZ(prev_pos_x, prev_pos_z, pos_x, pos_z, islineX, obj, next_obj, this);
                    }
            
                    if (prev_pos_x > pos_x)
                    {
                        obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x - 1, prev_pos_z);
                        next_obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x + 1, prev_pos_z);

                       ChangeBarricadeLineX(prev_pos_x, prev_pos_z, pos_x, pos_z, islineX, obj, next_obj, this);
                    }
                    else if (prev_pos_x < pos_x)
                    {
                        obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x + 1, prev_pos_z);
                        next_obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x - 1, prev_pos_z);

                        ChangeBarricadeLineX(prev_pos_x, prev_pos_z, pos_x, pos_z, islineX, obj, next_obj, this);
                    }
                }
                else
                {
                    if (prev_pos_x > pos_x)
                    {
                        obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x - 1, prev_pos_z);
                        next_obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x + 1, prev_pos_z);

                        ChangeBarricadeLineX(prev_pos_x, prev_pos_z, pos_x, pos_z, islineX, obj, next_obj, this);
                    }
                    else if (prev_pos_x < pos_x)
                    {
                        obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x + 1, prev_pos_z);
                        next_obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x - 1, prev_pos_z);

                        ChangeBarricadeLineX(prev_pos_x, prev_pos_z, pos_x, pos_z, islineX, obj, next_obj, this);
                    }

                    if (prev_pos_z > pos_z)
                    {
                        obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x, prev_pos_z - 1);
                        next_obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x, prev_pos_z + 1);

                        ChangeBarricadeLineZ(prev_pos_x, prev_pos_z, pos_x, pos_z, islineX, obj, next_obj, this);
                    }
                    else if (prev_pos_z < pos_z)
                    {
                        obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x, prev_pos_z + 1);
                        next_obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(prev_pos_x, prev_pos_z - 1);

                        ChangeBarricadeLineZ(prev_pos_x, prev_pos_z, pos_x, pos_z, islineX, obj, next_obj, this);
                    }
                }            
            }


            // Both the vacated cell and the newly claimed cell get their 3x3 neighbourhood
            // refreshed, so wings on either side update.
            OnChanged(prev_pos_x, prev_pos_z);
            OnChanged(pos_x, pos_z);

            prev_pos_x = pos_x;
            prev_pos_z = pos_z;
        }

        // This runs every frame after the move logic and assigns the cell directly, replacing
        // whatever the add/remove rules left there.
        NrTSingleton<BarricadeManager>.Instance.DICBARRICADE[pos_x, pos_z] = this;

        // While the release flag is set, each barricade's Update adds one per frame to the release
        // counter.
        if (NrTSingleton<TSelectBuildingManager>.Instance.isBarricaderelineReleasecancle)
            NrTSingleton<TSelectBuildingManager>.Instance.BarricadelineReleaseCount++;
    }


    /// <summary>
    /// For moves along X in X-line mode, the old cell is vacated when nothing sits behind it;
    /// otherwise it goes to this barricade if it is empty or held by forwardbar. The new cell is
    /// claimed on the same terms. Off the line axis, it falls back to a plain remove and add.
    /// </summary>
    void ChangeBarricadeLineX(int _x, int _z, int x, int z, bool islineX, Barricade forwardbar, Barricade nextbar, Barricade obj)
    {
        if (islineX)
        {
            if (nextbar == null)
            {
                NrTSingleton<BarricadeManager>.Instance.ChangeBarricadeLine(_x, _z, false, null, obj);
            }
            else
            {
                NrTSingleton<BarricadeManager>.Instance.ChangeBarricadeLine(_x, _z, true, forwardbar, obj);
            }

            NrTSingleton<BarricadeManager>.Instance.ChangeBarricadeLine(x, z, true, forwardbar, obj);
        }
        else
        {
            NrTSingleton<BarricadeManager>.Instance.ChangeBarricade(_x, _z, false,  obj);
            NrTSingleton<BarricadeManager>.Instance.ChangeBarricade(x, z, true,obj);
        }
    }


    /// <summary>
    /// Mirror of ChangeBarricadeLineX for moves along Z; it takes the line path when the line is
    /// not along X.
    /// </summary>
    void ChangeBarricadeLineZ(int _x, int _z, int x, int z, bool islineX , Barricade forwardbar, Barricade nextbar, Barricade obj)
    {
        if (!islineX)
        {
            if (nextbar == null)
            {
                NrTSingleton<BarricadeManager>.Instance.ChangeBarricadeLine(_x, _z, false, null, obj);
            }
            else
            {
                NrTSingleton<BarricadeManager>.Instance.ChangeBarricadeLine(_x, _z, true, forwardbar, obj);
            }
            NrTSingleton<BarricadeManager>.Instance.ChangeBarricadeLine(x, z, true, forwardbar, obj);
        }
        else
        {
            NrTSingleton<BarricadeManager>.Instance.ChangeBarricade(_x, _z, false, obj);
            NrTSingleton<BarricadeManager>.Instance.ChangeBarricade(x, z, true,  obj);
        }
    }

    // barricade changed notify
    public void OnChanged(int x, int y)
    {
        // Visits the 3x3 block centred on (x, y), including the cell itself; GetBarricade returns
        // null off-grid, so edge cells need no extra check.
        for (int i = x - 1; i <= x + 1; i++)
        {
            for (int j = y - 1; j <= y + 1; j++)
            {
                Barricade on_change = NrTSingleton<BarricadeManager>.Instance.GetBarricade(i, j);

                if (on_change != null)
                    on_change.ChangeGameObj(i, j);
            }
        }
    }

    public void Reset()
    {
        // Hides all four wings and assumes every wing was found, which ChangeGameObj checks before
        // calling it.
        for (int i = 0; i < 4; i++)
            wings[i].gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds this barricade's look for cell (x, y) from its four grid neighbours; y is the grid
    /// z index.
    /// </summary>
    public void ChangeGameObj(int x, int y)
    {
        for (int i = 0; i < 4; i++)
            if (wings[i] == null)
            {
                NDebug.Log("return");
                return;
            }

        Reset();

        // cnt counts occupied sides, and lastDir keeps the last one found in the checking order W,
        // E, S, N.
        int cnt = 0;
        Dir lastDir = Dir.N;

        Barricade obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(x - 1, y);
        if (obj != null)
        {
            EnableWing(Dir.W, true, obj);
            cnt++;
            lastDir = Dir.W;
        }

        obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(x + 1, y);
        if (obj != null)
        {
            EnableWing(Dir.E, true, obj);
            cnt++;
            lastDir = Dir.E;
        }

        obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(x, y - 1);
        if (obj != null)
        {
            EnableWing(Dir.S, true, obj);
            cnt++;
            lastDir = Dir.S;
        }

        obj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(x, y + 1);
        if (obj != null)
        {
            EnableWing(Dir.N, true, obj);
            cnt++;
            lastDir = Dir.N;
        }

        // A lone barricade shows all four wings. With exactly one neighbour, the opposite wing is
        // also shown; e.g. an east neighbour alone gives E and W, a straight piece. Two or more
        // neighbours show only the wings toward them.
        if (cnt == 0)
        {
            EnableWing(Dir.N, true, null);
            EnableWing(Dir.E, true, null);
            EnableWing(Dir.S, true, null);
            EnableWing(Dir.W, true, null);
        }
        else if (cnt == 1)
        {
            EnableWing(GetSide(lastDir), true, null);
        }
    }

    /// <summary>
    /// Only dir and enabled are used; the wing is picked by the Dir index.
    /// </summary>
    void EnableWing(Dir dir, bool enabled , Barricade bar)
    {
        wings[(int)dir].gameObject.SetActive(enabled);
    }

    /// <summary>
    /// Turns a direction to its opposite by adding or subtracting 2: N(0) to S(2), E(1) to W(3),
    /// and back.
    /// </summary>
    Dir GetSide(Dir dir)
    {
        if ((int)dir < 2)
            return (Dir)((int)dir + 2);
        else
            return (Dir)((int)dir - 2);
    }

}
