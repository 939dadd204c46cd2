/*
 * Builds, tints, hides and tears down the world-space skill targeting indicators (range, line,
 * circle, straight and sector) for the PvP attack dialog, and declares holder classes for its UI
 * sections. InitMagicObject creates one "magicRoot" object under the UI root and instantiates each
 * indicator prefab beneath it only where its field is null, so calling it again fills in just the
 * missing pieces. DisableMagicUseEffect hides the indicators, but only when called with the object
 * that currently owns the effect, and it resets the skill flags. ReleaseMagicObject destroys the
 * root and clears cached fields so a later InitMagicObject rebuilds them. Sector variants are
 * picked by text through strUseMagicFov and magicSectorFov, which share indices.
 */
#define NET_DEBUG
using UnityEngine;
using System.Collections.Generic;


using PROTOCOL.GAME;



public partial class AttackMainPvPDlg : UIForm
{
    public class TopCtrl
    {
        public UILabel Label_CountDown;
        public UILabel Label_CountDownText;

    }

    public class TopLeftCtrl
    {
        public UILabel Label_ResourceQty;
        public UISlider Slider_Resource;
        public UILabel Label_DropLimitText;
        public UILabel Label_DropLimitTitleText;
        public UISlider Slider_DropLimit;
        public UILabel Label_GuideCondition;
        public UILabel Label_GuideConditionInfo;

        public GameObject Gameobj_GuideCondition_WIN;

        public  Transform Trans_RewardGet_Button2;

    }


    public class Guide
    {        
        public UILabel Label_GuideContents;
        public GameObject Gameobj_Guide_WIN;

    }

    public class TopRightCtrl
    {
        public GameObject Gameobj_Message;
        public UILabel Label_SelectedName;

        public UISprite Sprite_Img_Kangketo;        

        public UIScrollView scrollView_General;

        public UIGrid Gird_GeneralControl;
        public GameObject Gameobj_AllSelcetButton_Sliced;

        public Transform Trans_Palace      ;
        public GameObject Gameobj_SelctPalace;
        public UIFilledSprite FilledSprite_Palace;
        public UISprite Sprite_Palace;

        public GameObject Gameobj_SelectMechanic;
        public GameObject Gameobj_SelectMechanic_Sliced;
    }

    public class BottomLeftCtrl
    {
        public UIScrollView _scrollView;
        public Dictionary<eGridType, UIGrid> GirdList;

        public Dictionary<eGridType, UIGrid> CancelGirdList;



        public GameObject Gameobj_General;

        public GameObject Gameobj_General_All;
        public UIGrid Gird_GeneralAll_Info;
        public UIGrid Gird_GeneralAll_Skill;



        public UISprite Sprite_backImagebar;

        public UISprite Spriet_MinimapFrame;

        public GameObject Gameobj_ButtonBasicInfo;
        public UIProgressBar Progress_HPbar;
        public UISprite Sprite_Face;
        public UILabel Label_GeneralName;
        public UILabel Label_RemainTime;


        public GameObject Gameobj_GeneralSkill;
        public GameObject Gameobj_BtnSkill;
        public UISprite Sprite_Skill;
        public UIFilledSprite fillsprite_generalSkill;
        public UILabel Label_Skill;



        //------스마트핑-------
        public UIButtonEx Button_SmartPing;
        public Transform Trans_SmartPingOn;
        public Transform Trans_SelectSmartPing;
        public UIButtonEx Button_SelectSmartPingCancel;
        public Transform Trans_SelectSmartPingType;
        public UIButtonEx Button_SmartPingType_Omw;
        public UIToggle Toggle_SmartPingType_Omw;
        public UIButtonEx Button_SmartPingType_Warning;
        public UIToggle Toggle_SmartPingType_Warning;
        public UIButtonEx Button_SmartPingType_Attack;
        public UIToggle Toggle_SmartPingType_Attack;

        public Transform Trans_SmartPingSystemMessage;
        //------스마트핑-------


        //------분배소 조절-------
        public struct tDistribute
        {
            public Transform Trans_Distribute;
            public UIButtonEx Button_Plus;
            public UIButtonEx Button_Minus;

            public UIButtonEx Button_Save;
        }

        public tDistribute m_tDistribute;

        //-------------------------

        public GameObject Gameobj_SelectCancel;
        public UISprite Sprite_Cancel_Face;


        public GameObject Gameobj_Menu;
        public UIButtonEx Button_Menu;

        public UIButtonEx Button_AutoMake;
        public UISprite Sprite_AutoMake;

        public GameObject Gameobj_MakeUnit;
        public GameObject Gameobj_AdditionalBg_Unit;

     

        public GameObject Gameobj_BuildingCancel;

     
        public GameObject GameObj_BuildCancelButton;
        public UIButtonEx Button_BuildingCanel;
        public UISprite Sprite_BuildingCancel;
        public UILabel Label_BuildingCancel;


        public GameObject GameObj_Minimap;
        public UISprite Sprite_Minimap;
        public UIEventTrigger Trigger_Minimap;

        public GameObject GameObj_SelectedInfo;

        public UILabel Label_SelectedInfoTitle;
        public UILabel Label_SelectedInfo;

        public UILabel Label_price;

        public UISlicedSprite Sprite_building;
        public Transform Trans_RemoveBuilding;
        public UIButtonEx Button_RemoveBuilding;
        public UISprite Sprite_RemoveBuilding;
        public UILabel Label_RemoveBuilding;
        public UIBlink Blink_RemoveBuilding;

         


        public float fClippingWidth;
    }

    /// <summary>
    /// NONE is 0 and the rest follow implicitly, so DEFAULT = 1, BUILDING = 2 and GENERAL = 3;
    /// these values are the keys of GirdList and CancelGirdList.
    /// </summary>
    public enum eGridType
    {
        NONE = 0,

        DEFAULT,
        BUILDING,

        GENERAL,

    }

    /// <summary>
    /// One value per UI holder class declared here (TopCtrl, TopLeftCtrl, TopRightCtrl,
    /// BottomLeftCtrl, Guide), counting from TOP = 0.
    /// </summary>
    public enum eSection
    {
        TOP = 0,
        TOP_LEFT,
        TOP_RIGHT,
        BOTTOM_LEFT,
        GUIDE,
    }

    void InitMagicObject()
    {
        // With no root, any leftover object named "magicRoot" is destroyed and every indicator
        // field is nulled, so the blocks below rebuild them under the new root instead of keeping
        // references into the destroyed hierarchy.
        if (magicRoot == null)
        {
            GameObject region = GameObject.Find("magicRoot");

            Object.DestroyImmediate(region);

            magicRoot = new GameObject("magicRoot");
            magicRoot.transform.parent = GlobalFunc.GetUIRoot().transform;

            
            magicRange = null;
            magicLine = null; ;
            magicCircle = null;
            magicStraight = null;
            magicSector = null;
        }



        // magicRange
        if (magicRange == null)
        {
            string cPrefabRange = "Prefabs/UI/Interface/attack_fov";
            Object objRange = TsLoaderManager.Instance.Load_Object(cPrefabRange);
            magicRangeRoot = Instantiate(objRange) as GameObject;
            magicRangeRoot.transform.parent = magicRoot.transform;

            // The prefab instance is kept as magicRangeRoot, while the visible range is its
            // "attack_range_large" child.
            magicRange = NkUtil.GetChild(magicRangeRoot, "attack_range_large");
            magicRange.transform.localScale = new Vector3(1f, 1f, 1f);
            magicRange.transform.position = new Vector3(0f, 0f, 0f);
            // The child is switched on only long enough for GetComponentInChildren to find the
            // Renderer, because that call skips inactive objects by default; it is then hidden
            // until a skill needs it.
            magicRange.SetActive(true);
            magicRangeRenderer = magicRange.GetComponentInChildren<Renderer>();
            magicRange.SetActive(false);
        }

        // line
        if (magicLine == null)
        {
            string cPrefabLine = "ArtResources/Effects/eff_trail/Trail_general";
            Object objLine = TsLoaderManager.Instance.Load_Object(cPrefabLine);
            magicLine = Instantiate(objLine) as GameObject;
            magicLine.transform.parent = magicRoot.transform;

            magicLine.transform.localScale = new Vector3(1f, 1f, 1f);
            magicLine.transform.position = new Vector3(0f, 0f, 0f);

            // The line indicator draws through the LineRenderer on "dm_trail", and the "Trail"
            // child is switched off. Unlike the other indicators, this object is not deactivated
            // here.
            Transform trLine = NkUtil.GetChildNoRecursive(magicLine.transform, "dm_trail");
            magicLine_Render = trLine.GetComponent<LineRenderer>();

            Transform trTrail = NkUtil.GetChildNoRecursive(magicLine.transform, "Trail");
            trTrail.gameObject.SetActive(false);

        }


        // circle
        if (magicCircle == null)
        {
            string cPrefabCircle = "Prefabs/Effects/eff_grid_skillrange";
            Object objCircle = TsLoaderManager.Instance.Load_Object(cPrefabCircle);
            magicCircle = Instantiate(objCircle) as GameObject;
            magicCircle.transform.parent = magicRoot.transform;

            // Scaled by 5 on x and z and by 1 on y.
            magicCircle.transform.localScale = new Vector3(5, 1, 5);
            magicCircle.SetActive(false);
        }

        // straight
        if (magicStraight == null)
        {
            string cPrefab = "Prefabs/Effects/eff_grid_skillrange_line";
            Object obj = TsLoaderManager.Instance.Load_Object(cPrefab);
            magicStraight = Instantiate(obj) as GameObject;
            magicStraight.transform.parent = magicRoot.transform;

            magicStraight.transform.localScale = new Vector3(1f, 1f, 1f);
            magicStraight.transform.position = new Vector3(0f, 0f, 0f);
            magicStraight.SetActive(false);
        }

        // sector
        if (magicSector == null)
        {
            string cPrefab = "Prefabs/Effects/eff_grid_skillrange_sector";
            Object obj = TsLoaderManager.Instance.Load_Object(cPrefab);
            magicSector = Instantiate(obj) as GameObject;
            magicSector.transform.parent = magicRoot.transform;

            magicSector.transform.localScale = new Vector3(1f, 1f, 1f);
            magicSector.transform.position = new Vector3(0f, 0f, 0f);
            magicSector.SetActive(false);

            // The array has the same length as strUseMagicFov, so index i holds the child found
            // for name i. An entry stays null when no child matches its name.
            magicSectorFov = new GameObject[strUseMagicFov.Length];
            for (int i = 0; i < strUseMagicFov.Length; ++i)
            {
                string strName = strUseMagicFov[i];
                Transform tr = NkUtil.GetChildContains(magicSector.transform, strName);
                if (tr != null)
                {
                    magicSectorFov[i] = tr.gameObject;

                    magicSectorFov[i].SetActive(false);
                }
            }
        }
    }

    delegate void USEMAGIC();

    /// <summary>
    /// The int is turned into its decimal text before the lookup, so 60 only matches an entry
    /// stored as "60".
    /// </summary>
    GameObject GetUseMagicSector(int fov)
    {
        return GetUseMagicSector(fov.ToString());
    }

    /// <summary>
    /// Linear search over the names. It returns null when no name matches, and also when the name
    /// matches but InitMagicObject found no child for it.
    /// </summary>
    GameObject GetUseMagicSector(string fov)
    {
        for (int i = 0; i < strUseMagicFov.Length; ++i)
        {
            if (strUseMagicFov[i] == fov)
            {
                return magicSectorFov[i];
            }
        }
        return null;
    }

    void MagicRangeDye(Color color)
    {

        // Skips the material write when the tint has not changed; lastColor is updated before the
        // renderer is checked.
        if (color == lastColor) { return; }
        lastColor = color;


        if (magicRangeRenderer == null)
        {
            Debug.LogError("magicRangeRenderer is null");
            return;
        }
        else
        {
            // The Renderer.material property gives this renderer its own material instance, so
            // only this indicator is tinted through the shader's "_TintColor" property.
            magicRangeRenderer.material.SetColor("_TintColor", color);            
        }
    }

    void ReleaseMagicObject()
    {
        // The root is found by name rather than through the magicRoot field, so whatever object
        // currently carries that name is destroyed.
        GameObject region = GameObject.Find("magicRoot");

        Object.DestroyImmediate(region);

        magicRangeRoot = null; ;
        magicRange = null;
        magicRangeRenderer = null;

        magicLine = null;
        magicStraight = null;
        magicSector = null;        
        magicSectorFov = null;

        magicRoot = null;
    }

    public void DisableMagicUseEffect(TBaseObj useObj)
    {
        // Only the object that started the current effect can hide it; calls for any other object
        // return without changing anything.
        if (useObj != magicUseObj) { return; }
        magicUseObj = null;

        if (magicRange != null)
        {
            magicRange.SetActive(false);
        }

        if (magicLine != null)
        {
            magicLine.SetActive(false);
        }

        if (magicCircle != null)
        {
            magicCircle.SetActive(false);
        }

        if (magicStraight != null)
        {
            magicStraight.SetActive(false);
        }

        if (magicSector != null)
        {
            magicSector.SetActive(false);

            // Entries can be null when InitMagicObject found no child for a name, so each one is
            // checked.
            for (int i = 0; i < magicSectorFov.Length; ++i)
            {
                if (magicSectorFov[i] != null)
                {
                    magicSectorFov[i].SetActive(false);
                }
            }
        }

        // Both skill flags are cleared so the next skill selection starts from an unused state.
        IsSkillButtonClick = false;
        isSkillUse = false;
    }

    //어택씬 하단 UI 영역의 가로 정보를 얻어오는 함수.
    public Vector2 Get_BottomUI_WH()
    {
        // Scale factors against a 1280x720 reference. For example, on a 1920x1080 screen both
        // factors are 1.5, so a bar 1000 wide and 100 high gives a height of 150 and a width of
        // (1000 - 362) * 1.5 = 957.
        float fRateWidth = Screen.width / 1280.0f;
        float fRateHeight = Screen.height / 720.0f;

        float fSourceHeight = _bottomLeftCtrl.Sprite_backImagebar.height * fRateHeight;

        float fSourceWidth = _bottomLeftCtrl.Sprite_backImagebar.width;

        // A fixed 362 units of the bar's unscaled width are left out before scaling.
        float fRestWidth = 322 + 40;

        // Despite its name, this value is the scaled width, and it is returned as x while the
        // scaled height is returned as y.
        float fSourceHeight2 = (fSourceWidth - fRestWidth) * fRateWidth;


        Vector2 rect = new Vector2(fSourceHeight2, fSourceHeight);

        return rect;
    }




}
