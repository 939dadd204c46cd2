/*
 * Declares the per-slot widget holders the dialog binds, and TrainingUnitEditData, the dialog's
 * editable copy of a building's training queue. The dialog fills each holder once when it binds
 * its prefab children, then rewrites the holder's labels, sprites and visibility on every refresh.
 * TrainingUnitEditData keeps one entry per unit kind and a running total of training time, and Add
 * and Remove update both together. Its capacity and cost queries are recomputed from the entries
 * on every call, through the unit table and territory singletons.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;

public partial class MakeUnitDlg : UIForm
{
    /// <summary>
    /// One queued-unit slot in the cancel row. Its timegauge slider and time label are hidden when
    /// the slot is bound, and it is matched to a queue entry through the unit kind held in its
    /// button data.
    /// </summary>
    public class CancelButtonCtrl
    {
        public GameObject       _go;
        public UIButtonEx       _buttonCancel;
        public UILabel          _labelCount;
        public UISprite         _spriteFace;
        public UISlider			_sliderTimeGauge;
        public UILabel          _labelTime;
        public UILabel          Label_UsePopulationNum;
    }

    /// <summary>
    /// One trainable-unit slot. Whether the unit uses horses decides which of the horse, coin and
    /// coin-only groups is shown. The Sprite_New child may be absent, and then _goSpriteNew stays
    /// null.
    /// </summary>
    public class MakeUnitCtrl
    {
        public GameObject       _go;
        public UIButtonEx       _buttonMakeUnit;
        public UIButtonEx       _buttonHelp;
        public UILabel          _labelName;
        public UISprite         _spriteFace;
        public GameObject       _goResourceHorse;
        public UILabel          _labelHorseCost;
        public GameObject       _goResourceCoin;
        public UILabel          _labelCoinCost;
        public GameObject       _goResourceOnlyCoin;
        public UILabel          _labelOnlyCoinCost;
        public UILabel          _labelRequireName;
        public UILabel          _labelRequireLevel;
        public UILabel          Label_UsePopulationNum;
        public GameObject       _goSpriteNew;
    }

    /// <summary>
    /// One slot in the owned-units strip. Its reuse button data holds the unit kind that was parsed
    /// from the child's name.
    /// </summary>
    public class UnitConditionCtrl
    {
        public GameObject       _go;
        public UISprite         _spriteFace;
        public UIFilledSprite   _spriteGauge;
        public UILabel          _labelCount;
        public UIButtonEx       _buttonReused;
        public UILabel          _labelLevel;
        public UILabel          _labelReuseTime;
        public UILabel          Label_UsePopulationNum;
    }

    /// <summary>
    /// NONE hides the timers and both action buttons. UNIT_TRAINING shows the server-side queue
    /// with the instant-finish button. UNIT_TRAINING_EDIT shows the local edit copy with the Start
    /// button.
    /// </summary>
    private enum UnitTrainingMode
    {
        MODE_NONE = 0,
        MODE_UNIT_TRAINING = 1,
        MODE_UNIT_TRAINING_EDIT = 2
    }


    /// <summary>
    /// Selects which make grid and cancel grid pair is active, and serves as the key of the
    /// per-type grid and slot dictionaries.
    /// </summary>
    public enum eMakeUnitType
    {
        BARRACK						= 0,
        TEMPLE						= 1,
        FORGE						= 2,
        HORSE_HOUSE                 = 3
    }

    public class TrainingUnitEditData
    {
        List<TerritoryUnitTrainingData> trainingUnitData = new List<TerritoryUnitTrainingData>();

        /// <summary>
        /// Kept as trainingTime × unitNum, added on each Add and subtracted on each Remove. It is
        /// never recomputed from the entries.
        /// </summary>
        public int totalTrainingTime;
        public TrainingUnitEditData()
        {

        }

        public List<TerritoryUnitTrainingData> getTrainingUnitData()
        {
            return trainingUnitData;
        }

        /// <summary>
        /// Linear search by kind. Returns null when the kind has no entry.
        /// </summary>
        public TerritoryUnitTrainingData getTrainingUnitData(int unitKind)
        {
            for(int i=0; i < trainingUnitData.Count; i++)
            {
                if(trainingUnitData[i].unitKind == unitKind)
                {
                    return trainingUnitData[i];
                }
            }

            return null;
        }
        public void Clear()
        {
            trainingUnitData.Clear();
            totalTrainingTime = 0;
        }

        /// <summary>
        /// Merges into the existing entry for the kind, so the list never holds two entries of one
        /// kind. Example: Add(7, 3, 20) then Add(7, 2, 20) leaves one entry with 5 units and
        /// totalTrainingTime 100.
        /// </summary>
        public void Add(int unitKind, int unitNum, int trainingTime)
        {
            for (int i = 0; i < trainingUnitData.Count; i++)
            {
                if (trainingUnitData[i].unitKind == unitKind)
                {
                    trainingUnitData[i].unitNum += unitNum;
                    totalTrainingTime += trainingTime * unitNum;

                    return;
                }
            }

            trainingUnitData.Add(new TerritoryUnitTrainingData(unitKind, unitNum, trainingTime));
            totalTrainingTime += trainingTime * unitNum;
        }

        /// <summary>
        /// Subtracts from the matching entry and drops the entry once its count reaches zero or
        /// below. Asking for more than is held logs an error and still subtracts. A kind with no
        /// entry is ignored.
        /// </summary>
        public void Remove(int unitKind, int unitNum, int trainingTime)
        {
            for (int i=0; i < trainingUnitData.Count; i++)
            {
                if(trainingUnitData[i].unitKind == unitKind)
                {
                    if (trainingUnitData[i].unitNum < unitNum)
                    {
                        NDebug.LogError("## ERROR, UnitNum1:{0}, UnitNum2:{1}", trainingUnitData[i].unitNum, unitNum);
                     
                    }

                    trainingUnitData[i].unitNum -= unitNum;              
                    totalTrainingTime -= trainingTime * unitNum;

                    if (trainingUnitData[i].unitNum <= 0)
                    {
                        trainingUnitData.Remove(trainingUnitData[i]);
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Population the list uses: Space × unitNum, summed over entries and read from the
        /// level-independent SIEGE row. Example: 4 units of Space 2 plus 3 units of Space 1 give
        /// 11.
        /// </summary>
        public int GetTrainingUnitCapcity()
        {
            int totalCapacity = 0;
            NrUnitInfo tinfo;

            for (int i = 0; i < trainingUnitData.Count; i++)
            {
                tinfo = NrTSingleton<TableUnitInfo>.Instance.Get(trainingUnitData[i].unitKind, NrUnitInfoType.SIEGE);
                totalCapacity += (tinfo.Space * trainingUnitData[i].unitNum);
            }

            return totalCapacity;
        }

        public int GetTrainingUnitNum(int unitKind)
        {
            for(int i=0; i < trainingUnitData.Count; i++)
            {
                if(trainingUnitData[i].unitKind == unitKind)
                {
                    return trainingUnitData[i].unitNum;
                }
            }

            return 0;
        }

        /// <summary>
        /// Zeroes both outputs first, then sums rice (MakeCostRice truncated to int) and horses
        /// over the entries. Each kind uses its row for the unit's current level.
        /// </summary>
        public void GetTrainingCost(ref int gold, ref int horse)
        {
            gold = 0;
            horse = 0;
            for (int i = 0; i < trainingUnitData.Count; i++)
            {
                int trainingUnitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(trainingUnitData[i].unitKind);
                NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(trainingUnitData[i].unitKind, trainingUnitLevel, NrUnitInfoType.SIEGE);

                gold += (int)unitInfo.MakeCostRice * trainingUnitData[i].unitNum;
                horse += unitInfo.useHorse * trainingUnitData[i].unitNum;
            }
        }

        /// <summary>
        /// Checked together with the worker's kind count to decide when the dialog leaves edit
        /// mode.
        /// </summary>
        public bool isEmtpy()
        {
            return trainingUnitData.Count == 0;
        }
    }
}
