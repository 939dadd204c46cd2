/*
 * Fills one row of a mailbox grid, showing either an unclaimed mail or a history entry depending
 * on the type carried in the row data. SetGridData unpacks a tMailBoxInfo and calls SetMailBoxList
 * or SetMailBoxHistoryList. Each of those turns its own row button on and the other off, sets the
 * sender caption and date, and lays out up to three reward slots in a fixed order. BindControls
 * must run before them, because every later method reads the widgets and slot arrays it fills. The
 * MailID is stored on the buttons; the click handlers read it back and pass it to the mailbox or
 * contents form, along with the build-time reduction kept from the last fill.
 */
using UnityEngine;
using PROTOCOL.COMMON;


public class CGF_MailBoxDlg : CustomGridFunction
{
    /// <summary>
    /// Selects which payload of tMailBoxInfo is read. MT_MAX matches no case in SetGridData, so a
    /// row of that type is left exactly as it was.
    /// </summary>
    public enum eMailType
    {
        MT_HISTORY,
        MT_RECEIVE,
        MT_MAX,
    };

    /// <summary>
    /// Widgets of one reward slot under an Item1 to Item3 child. The root transform is toggled to
    /// show or hide the slot, and the level and count labels are set per reward kind.
    /// </summary>
    public class RewardInfo
    {
        public Transform            trans;
        public UILabel              lb_level;
        public UILabel              lb_num;
        public UISprite             spr_icon;
        public RewardInfo() { }
    }

    /// <summary>
    /// Number of reward slots per row. Both slot arrays and the hiding loops are sized by it, and
    /// the layout code checks it before the unit, build-time reduction and exploit rewards, which
    /// come fourth to sixth in order.
    /// </summary>
    private const int REWARD_MAX = 3;

    /// <summary>
    /// Widget references for both row layouts. The History fields sit under btnHistoryMail and the
    /// others under btnReceiveMail, and each fill leaves only one of those two buttons active.
    /// </summary>
    public struct tContentInfo
    {
        public UIButtonEx _buttonHistoryMail;
        public UILabel _labelHitoryMailTitle;
        public UILabel _labelHistorMailReceiveTime;
        public GameObject _goHistoryMailFromGM;
        public UIButtonEx _buttonHistoryMailReceiveItem;
        public UISprite _spriteHistoryMailReceiveItem;
        public UILabel _labelHistoryMailReceiveNum;
        public UILabel _labelHistoryMailReceiveItemLevel;
        public UILabel _labelHistoryReceiveItem;
        public UILabel _labelHistoryNoItem;

        public UIButtonEx _buttonReceiveMail;

        public UIButtonEx _buttonReceiveItem;
        public UISprite _spriteReceiveItem;
        public UILabel _labelReceiveMailNum;
        public UILabel _labelReceiveMailItemLevel;
        public UILabel _labelMailItemTitle;
        public UILabel _labelMailItemRestTime;
        public UILabel _labelMailItemSentTime;
        public GameObject _goMailItemFromGM;
        public UILabel _labelReceiveItem;
        public UILabel _labelNoItem;
    };

    /// <summary>
    /// Row payload read from the second element of the grid data; only the field that matches eType
    /// is used.
    /// </summary>
    public struct tMailBoxInfo
    {
        public eMailType eType;
        public MAILBOX_INFO tMailBoxReceiveInfo;
        public MAILBOX_HISTORY_INFO tMailBoxHistroyInfo;
    };

    //ContentInfo
    private tContentInfo m_ContentInfo;
    /// <summary>
    /// Build-time reduction of the mail most recently drawn in this row, from either list.
    /// OnClickConfirmMail forwards it only when it is above zero.
    /// </summary>
    private int m_buildSubtractTime = 0;    // 건설시간단축
    /// <summary>
    /// Reduction type paired with m_buildSubtractTime and forwarded together with it.
    /// </summary>
    private GameDef.eMAIL_TIMESUBTRACT_TYPE m_timeSubtractType;
    //Reward
    private RewardInfo[] m_rewardInfo = new RewardInfo[REWARD_MAX];
    /// <summary>
    /// Slots under the history row's item button, laid out in parallel with m_rewardInfo.
    /// </summary>
    private RewardInfo[] m_rewardInfo_history = new RewardInfo[REWARD_MAX];

    // UIAtlas image
    private UIAtlas m_newImageAtlas;
    /// <summary>
    /// Atlas used for item and unit icons. The fixed icons (Jade, Rice, time reduction, PVP score)
    /// use m_newImageAtlas instead.
    /// </summary>
    private UIAtlas m_newImageAtlasAttack; //이미지들이 저장된 새로운 아틀라스 추가.
    /// <summary>
    /// Looks up the widgets of both row layouts by child name, then loads two atlases and builds
    /// the two slot arrays. Each named child is expected to exist in the prefab. The inner
    /// Btn_ReceiveItem buttons must be bound before their own children and before the slot loops,
    /// because those searches start from their transforms.
    /// </summary>
    protected override void BindControls()
    {
        base.BindControls();

        m_ContentInfo = new tContentInfo();

        BindControl(transform, ref m_ContentInfo._buttonHistoryMail, "btnHistoryMail");
        BindControl(m_ContentInfo._buttonHistoryMail.transform, ref m_ContentInfo._labelHitoryMailTitle, "Label_MailTitle");
        BindControl(m_ContentInfo._buttonHistoryMail.transform, ref m_ContentInfo._labelHistorMailReceiveTime, "Label_receiveTime");
        BindControl(m_ContentInfo._buttonHistoryMail.transform, ref m_ContentInfo._labelHistoryNoItem, "Label_Confirm");

        // GetChildNoRecursive searches only the direct children of the history row button. Only
        // this object's active state is used later, in SetMailBoxHistoryList.
        Transform trans = NkUtil.GetChildNoRecursive(m_ContentInfo._buttonHistoryMail.transform, "TextBox_FromGM");
        m_ContentInfo._goHistoryMailFromGM = trans.gameObject;

        BindControl(m_ContentInfo._buttonHistoryMail.transform, ref m_ContentInfo._buttonHistoryMailReceiveItem, "Btn_ReceiveItem");
        BindControl(m_ContentInfo._buttonHistoryMail.transform, ref m_ContentInfo._labelHistoryMailReceiveNum, "Label_Num");
        BindControl(m_ContentInfo._buttonHistoryMail.transform, ref m_ContentInfo._labelHistoryMailReceiveItemLevel, "Label_Level");
        // The sprite and caption label sit under the inner item button rather than under the row
        // button, so that button has to be bound first.
        BindControl(m_ContentInfo._buttonHistoryMailReceiveItem.transform, ref m_ContentInfo._spriteHistoryMailReceiveItem, "Sprite_Present");
        BindControl(m_ContentInfo._buttonHistoryMailReceiveItem.transform, ref m_ContentInfo._labelHistoryReceiveItem, "Label");

        BindControl(transform, ref m_ContentInfo._buttonReceiveMail, "btnReceiveMail");
        BindControl(m_ContentInfo._buttonReceiveMail.transform, ref m_ContentInfo._buttonReceiveItem, "Btn_ReceiveItem");
        BindControl(m_ContentInfo._buttonReceiveItem.transform, ref m_ContentInfo._spriteReceiveItem, "Sprite_Present");
        BindControl(m_ContentInfo._buttonReceiveItem.transform, ref m_ContentInfo._labelReceiveItem, "Label");
        BindControl(m_ContentInfo._buttonReceiveItem.transform, ref m_ContentInfo._labelReceiveMailNum, "Label_Num");
        BindControl(m_ContentInfo._buttonReceiveItem.transform, ref m_ContentInfo._labelReceiveMailItemLevel, "Label_Level");
        BindControl(m_ContentInfo._buttonReceiveMail.transform, ref m_ContentInfo._labelMailItemTitle, "Label_MailTitle");
        BindControl(m_ContentInfo._buttonReceiveMail.transform, ref m_ContentInfo._labelMailItemRestTime, "Label_restTime");
        BindControl(m_ContentInfo._buttonReceiveMail.transform, ref m_ContentInfo._labelMailItemSentTime, "Label_sentTime");
        BindControl(m_ContentInfo._buttonReceiveMail.transform, ref m_ContentInfo._labelNoItem, "Label_Confirm");

        trans = NkUtil.GetChildNoRecursive(m_ContentInfo._buttonReceiveMail.transform, "TextBox_FromGM");
        m_ContentInfo._goMailItemFromGM = trans.gameObject;



        #region 이미지가 변경된 아틀라스 추가
        // load UIAtlas
        GameObject goNewImageAtlas = TsLoaderManager.Instance.Load_Object
        (
            "ArtResources/UI/Atlas/NewImageAtlas",
            TsLoadRequest.LoadType.None
        );
        // If the load fails, the field stays null, and that null is still assigned as the atlas of
        // reward sprites later.
        if (null != goNewImageAtlas)
        {
            m_newImageAtlas = goNewImageAtlas.GetComponent<UIAtlas>();
        }

        GameObject newImageAtlasAttack = TsLoaderManager.Instance.Load_Object
        (
            "ArtResources/UI/Atlas/NewImageAtlas_Attack",
            TsLoadRequest.LoadType.None
        );
        if (null != newImageAtlasAttack)
        {
            m_newImageAtlasAttack = newImageAtlasAttack.GetComponent<UIAtlas>();
        }
        #endregion

        // Slots are children named Item1, Item2 and Item3 of the receive item button. Index i maps
        // to Item{i+1}, so slot 0 is Item1.
        for (int i = 0; i < REWARD_MAX; ++i)
        {
            m_rewardInfo[i] = new RewardInfo();
            string strBind = string.Format("Item{0}", i + 1);

            m_rewardInfo[i].trans = NkUtil.GetChildNoRecursive(m_ContentInfo._buttonReceiveItem.transform, strBind);

            BindControl(m_rewardInfo[i].trans, ref m_rewardInfo[i].lb_level, "Label_Level");
            BindControl(m_rewardInfo[i].trans, ref m_rewardInfo[i].lb_num, "Label_Num");
            BindControl(m_rewardInfo[i].trans, ref m_rewardInfo[i].spr_icon, "Sprite_Present");
        }

        // Same slot layout as the loop above, searched under the history row's item button.
        for (int i = 0; i < REWARD_MAX; ++i)
        {
            m_rewardInfo_history[i] = new RewardInfo();
            string strBind = string.Format("Item{0}", i + 1);

            m_rewardInfo_history[i].trans = NkUtil.GetChildNoRecursive(m_ContentInfo._buttonHistoryMailReceiveItem.transform, strBind);

            BindControl(m_rewardInfo_history[i].trans, ref m_rewardInfo_history[i].lb_level, "Label_Level");
            BindControl(m_rewardInfo_history[i].trans, ref m_rewardInfo_history[i].lb_num, "Label_Num");
            BindControl(m_rewardInfo_history[i].trans, ref m_rewardInfo_history[i].spr_icon, "Sprite_Present");
        }
    }

    /// <summary>
    /// Wires the row buttons to their handlers. It reads the button fields, so BindControls must
    /// have run already. The history item button gets no handler here.
    /// </summary>
    protected override void BindEvents()
    {
        base.BindEvents();
        
        BindEvent(m_ContentInfo._buttonHistoryMail, OnClickSelectHistoryMail);
        BindEvent(m_ContentInfo._buttonReceiveMail, OnClickSelectMail);
        BindEvent(m_ContentInfo._buttonReceiveItem, OnClickConfirmMail);
    }

    /// <summary>
    /// Reads obj[1] as a tMailBoxInfo, so obj needs at least two elements, and the cast throws if
    /// that element holds any other type.
    /// </summary>
    public override void SetGridData(object[] obj)
    {
        base.SetGridData(obj);

        tMailBoxInfo tMailBoxInfo;
        tMailBoxInfo = (tMailBoxInfo)obj[1];
        switch (tMailBoxInfo.eType)
        {
            case eMailType.MT_RECEIVE:
                SetMailBoxList(tMailBoxInfo.tMailBoxReceiveInfo);
                break;
            case eMailType.MT_HISTORY:
                SetMailBoxHistoryList(tMailBoxInfo.tMailBoxHistroyInfo);
                break;
        }
    }

    /// <summary>
    /// Draws the row as an unclaimed mail. A mail counts as rewarded if any of seven amounts is
    /// positive. That flag chooses between the remaining-time label and the sent-time label, and
    /// between the receive button and the no-item label. Slots are then filled in the order Cash,
    /// Rice, item, unit, build-time reduction, exploit, each reward taking the next free slot until
    /// all three are used.
    /// </summary>
    public void SetMailBoxList(MAILBOX_INFO mailboxInfo)
    {
        bool bReward = false;
        // Stored before any drawing so OnClickConfirmMail can forward it later. It is stored even
        // when zero, which replaces the value from an earlier fill.
        m_buildSubtractTime = mailboxInfo.buildTimeSubtract;
        m_timeSubtractType = (GameDef.eMAIL_TIMESUBTRACT_TYPE)mailboxInfo.timeSubtractType;

        // Tree counts toward the flag but gets no reward slot below.
        if (0 < mailboxInfo.Cash || 0 < mailboxInfo.Rice || 0 < mailboxInfo.Tree || 0 < mailboxInfo.ItemKind || 0 < mailboxInfo.UnitKind || 0 < mailboxInfo.buildTimeSubtract || 0 < mailboxInfo.i32Exploit)
        {
            bReward = true;
        }

        // Part of this visibility is changed further down: the sent-time label is shown again only
        // when there is no reward, and the count label is hidden again.
        m_ContentInfo._labelReceiveMailNum.gameObject.SetActive(bReward);
        m_ContentInfo._labelMailItemTitle.gameObject.SetActive(true);
        m_ContentInfo._labelMailItemRestTime.gameObject.SetActive(bReward);
        m_ContentInfo._labelMailItemSentTime.gameObject.SetActive(true);
        m_ContentInfo._labelNoItem.gameObject.SetActive(!bReward);

        //// 보내온사람
        bool bFromGM = false;

        string strWriter = string.Empty;
        // Mail_user2user 외의 타이틀 처리
        if (mailboxInfo.MailType == (byte)GameDef.eMailBoxType.Mail_online_event)
        {
            // Online-event mail is the only type that sets bFromGM, so the FromGM badge appears
            // for it alone.
            strWriter = ValtaNix.NTextManager.Instance.GetText("System", 469);
            bFromGM = true;
        }
        else if (mailboxInfo.MailType == (byte)GameDef.eMailBoxType.Mail_clan_donation)
        {
            // CharName_Send is converted to a string. An empty result falls back to a fixed
            // caption from the System table.
            var strCaptionName = TKString.NEWString(mailboxInfo.CharName_Send);
            strWriter = string.IsNullOrEmpty(strCaptionName) ? ValtaNix.NTextManager.Instance.GetText("System", 317) : strCaptionName;
        }
        else if (mailboxInfo.MailType == (byte)GameDef.eMailBoxType.Mail_clan_toostrongmaster)
        {
            strWriter = ValtaNix.NTextManager.Instance.GetText("System", "450", string.Empty); //과도한 집사님 
        }
        else if (mailboxInfo.MailType == (byte)GameDef.eMailBoxType.Mail_police)
        {
            strWriter = ValtaNix.NTextManager.Instance.GetText("Interface", "2020", string.Empty); //자경단
        }
        else if (mailboxInfo.MailType == (byte)GameDef.eMailBoxType.trapBuildHarvest) // 자동건설 함정 수확 보상
        {
            strWriter = ValtaNix.NTextManager.Instance.GetText("Interface", "2055", string.Empty); // 건축가 길드
        }
        else if (mailboxInfo.MailType == (byte)GameDef.eMailBoxType.Mail_defenceRankingReward) // 수성 랭킹 보상
        {
            strWriter = ValtaNix.NTextManager.Instance.GetText("Interface", "2122", string.Empty);
        }
        else if (mailboxInfo.MailType == (byte)GameDef.eMailBoxType.Mail_clan_GM_Support) //클래스매니저 추가.
        {
            var capName = TKString.NEWString(mailboxInfo.CharName_Send);
            // An empty name or the literal "GM" shows the same System caption used for
            // online-event mail, but without the badge.
            var isGM = string.IsNullOrEmpty(capName) || capName == "GM";
            strWriter = isGM ? ValtaNix.NTextManager.Instance.GetText("System", 469) : capName;
        }
        else
        {
            // Every other type, user-to-user mail included, gets that same caption. Assigning
            // false here only repeats the initial value.
            strWriter = ValtaNix.NTextManager.Instance.GetText("System", 469);
            bFromGM = false;
        }
        m_ContentInfo._goMailItemFromGM.SetActive(bFromGM);
        m_ContentInfo._labelMailItemTitle.text = strWriter;

        // 보내온 날짜
        System.DateTime dtTime = PublicMethod.GetDueDate(mailboxInfo.DateVary_Send);
        string strDate = ValtaNix.NTextManager.Instance.GetText("System", "464", string.Empty);
        string strDateMsg = string.Empty;
        string strTime = string.Format("{0}:{1}", dtTime.Hour, dtTime.Minute);
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strDateMsg, strDate, "param1", dtTime.Year, "param2", dtTime.Month, "param3", dtTime.Day, "param4", dtTime.Hour, "param5", dtTime.Minute);
        m_ContentInfo._labelMailItemSentTime.text = strDateMsg;

        // After this, a rewarded mail shows its remaining time and hides its sent time, while a
        // mail without a reward shows only its sent time.
        m_ContentInfo._labelMailItemSentTime.gameObject.SetActive(!bReward);
        // 쪽지기한표시
        long lRemainSec = System.Math.Max(mailboxInfo.DateVary_End - PublicMethod.time(), 0);
        m_ContentInfo._labelMailItemRestTime.text = string.Format("{0} 남음", PublicMethod.ConvertTimeShortString((int)lRemainSec,true));
        
        m_ContentInfo._labelMailItemRestTime.gameObject.SetActive(bReward);

        // The count label is hidden here whatever bReward decided above, so it never shows in the
        // receive row.
        m_ContentInfo._labelReceiveMailNum.gameObject.SetActive(false);

        // 아이템보상
        int nCount = 0;

        // Cash, Rice and the item come first, so together they can take at most the three slots
        // and need no bound check. From the unit onward, nCount is compared with REWARD_MAX.
        if (0 < mailboxInfo.Cash)
        {
            m_rewardInfo[nCount].trans.gameObject.SetActive(true);
            m_rewardInfo[nCount].spr_icon.atlas = m_newImageAtlas;
            m_rewardInfo[nCount].spr_icon.spriteName = "Icon_Jade";
            // {0:N0} adds group separators, so 12345 shows as 12,345 under an English culture. The
            // trailing [-] is the NGUI tag that closes a colour.
            m_rewardInfo[nCount].lb_num.text = string.Format("{0:N0}[-]", mailboxInfo.Cash);
            m_rewardInfo[nCount].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nCount].lb_level.gameObject.SetActive(false);
            ++nCount;
        }
        if (0 < mailboxInfo.Rice)
        {
            m_rewardInfo[nCount].trans.gameObject.SetActive(true);
            m_rewardInfo[nCount].spr_icon.atlas = m_newImageAtlas;
            m_rewardInfo[nCount].spr_icon.spriteName = "Icon_Rice";
            m_rewardInfo[nCount].lb_num.text = string.Format("{0:N0}[-]", mailboxInfo.Rice);
            m_rewardInfo[nCount].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nCount].lb_level.gameObject.SetActive(false);
            ++nCount;
        }
        if (0 < mailboxInfo.ItemKind)
        {
            m_rewardInfo[nCount].trans.gameObject.SetActive(true);
            
            // If the item table has no entry, the icon keeps whatever atlas and sprite the slot
            // had before, while the count and level labels are still written.
            BaseTable.NrItemInfo tItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(mailboxInfo.ItemKind);
            if (null != tItemInfo)
            {
                m_rewardInfo[nCount].spr_icon.atlas = m_newImageAtlasAttack;
                m_rewardInfo[nCount].spr_icon.spriteName = tItemInfo.ITEM_IMAGE;
            }
            
            m_rewardInfo[nCount].lb_num.text = string.Format("{0:N0}[-]", mailboxInfo.ItemNum);  // 아이템이 널이여도 값이 있으면
            m_rewardInfo[nCount].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nCount].lb_level.text = string.Format("Lv.{0:N0}", mailboxInfo.ItemLevel);
            m_rewardInfo[nCount].lb_level.gameObject.SetActive(true);
            ++nCount;
        }
        // Example: Rice 500, an item and a unit fill slots 0, 1 and 2, leaving nCount at 3. A
        // build-time reduction or exploit on the same mail then gets no slot.
        if (0 < mailboxInfo.UnitKind && nCount < REWARD_MAX)
        {
            m_rewardInfo[nCount].trans.gameObject.SetActive(true);

            BaseTable.NrUnitInfo tUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(mailboxInfo.UnitKind);
            if (null != tUnitInfo)
            {
                m_rewardInfo[nCount].spr_icon.atlas = m_newImageAtlasAttack;
                // The unit icon name comes from the lowercased unit code, so a code ABC gives
                // Pot_abc_attackMain.
                m_rewardInfo[nCount].spr_icon.spriteName = string.Format("Pot_{0}_attackMain", tUnitInfo.Code.ToLower());
            }

            m_rewardInfo[nCount].lb_num.text = string.Format("{0}[-]", mailboxInfo.UnitNum);    // 유닛이 널이여도 값이 있으면
            m_rewardInfo[nCount].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nCount].lb_level.gameObject.SetActive(false);
            ++nCount;
        }
        if (0 < mailboxInfo.buildTimeSubtract && nCount < REWARD_MAX) // 건설시간단축
        {
            m_rewardInfo[nCount].trans.gameObject.SetActive(true);
            m_rewardInfo[nCount].spr_icon.atlas = m_newImageAtlas;
            m_rewardInfo[nCount].spr_icon.spriteName = "Icon_TimeSubtract";
            // The reduction is shown as a time string from ConvertTimeShortString rather than as a
            // plain number.
            m_rewardInfo[nCount].lb_num.text = PublicMethod.ConvertTimeShortString(mailboxInfo.buildTimeSubtract); 
            m_rewardInfo[nCount].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nCount].lb_level.gameObject.SetActive(false);
            ++nCount;
        }
        if (mailboxInfo.i32Exploit > 0 && nCount < REWARD_MAX)
        {
            m_rewardInfo[nCount].trans.gameObject.SetActive(true);
            m_rewardInfo[nCount].spr_icon.atlas = m_newImageAtlas;
            m_rewardInfo[nCount].spr_icon.spriteName = "Icon_Score_PVP";
            // "n0" gives the same grouping as N0 above, but the [-] suffix is not added here.
            m_rewardInfo[nCount].lb_num.text = mailboxInfo.i32Exploit.ToString( "n0" ) ;
            m_rewardInfo[nCount].lb_num.gameObject.SetActive(true);
            m_rewardInfo[nCount].lb_level.gameObject.SetActive(false);
            ++nCount;
        }

        // The button caption depends only on whether a build-time reduction exists, not on which
        // slots were drawn.
        if (0 < mailboxInfo.buildTimeSubtract)
        {
            m_ContentInfo._labelReceiveItem.text = ValtaNix.NTextManager.Instance.GetText("Interface", 1609); // "시간단축받기";
        }
        else
        {
            m_ContentInfo._labelReceiveItem.text = ValtaNix.NTextManager.Instance.GetText("Interface", 463); // "아이템받기";
        }

        // Hides slots left over from an earlier call. For example, with nCount 1, slots 1 and 2
        // are hidden.
        for (int i = nCount; i < REWARD_MAX; ++i)
        {
            m_rewardInfo[i].trans.gameObject.SetActive(false);
        }

        
        // Both buttons carry the MailID. The click handlers unbox it with a long cast, which
        // succeeds only if MailID is boxed as a long.
        m_ContentInfo._buttonReceiveMail.data = mailboxInfo.MailID;
        m_ContentInfo._buttonReceiveItem.data = mailboxInfo.MailID;
        
        m_ContentInfo._buttonReceiveMail.gameObject.SetActive(true);
        m_ContentInfo._buttonHistoryMail.gameObject.SetActive(false);

        // The claim button appears only for a rewarded mail; otherwise the no-item label set above
        // stands in its place.
        m_ContentInfo._buttonReceiveItem.gameObject.SetActive(bReward);
    }
    /// <summary>
    /// Draws the row as a history entry, using the same sender and reward-slot logic as
    /// SetMailBoxList. Here the item button is disabled and only shown when there is a reward,
    /// there is no remaining-time label, and the date is the read time when IsRead is 1 and the
    /// sent time otherwise.
    /// </summary>
    public void SetMailBoxHistoryList(MAILBOX_HISTORY_INFO mailboxHistoryInfo)
    {
        // Overwrites the value kept for OnClickConfirmMail, so after a history fill the row holds
        // the history entry's reduction.
        m_buildSubtractTime = mailboxHistoryInfo.buildTimeSubtract;
        m_timeSubtractType = (GameDef.eMAIL_TIMESUBTRACT_TYPE)mailboxHistoryInfo.timeSubtractType;
        // 보상아이템 보유
        bool bReward = false;
        if (0 < mailboxHistoryInfo.Cash || 0 < mailboxHistoryInfo.Rice || 0 < mailboxHistoryInfo.Tree || 0 < mailboxHistoryInfo.ItemKind || 0 < mailboxHistoryInfo.UnitKind || 0 < mailboxHistoryInfo.buildTimeSubtract || 0 < mailboxHistoryInfo.i32Exploit)
        {
            bReward = true;
        }

        // 첨부아이품 버튼 설정
        m_ContentInfo._buttonHistoryMailReceiveItem.isEnabled = false;
        // The disabled button still displays the reward slots; when there is no reward, the
        // no-item label replaces it.
        m_ContentInfo._buttonHistoryMailReceiveItem.gameObject.SetActive(bReward);
        m_ContentInfo._labelHistoryNoItem.gameObject.SetActive(!bReward);
        
        // 보내온사람
        bool bFromGM = false;

        string strWriter = string.Empty;

        // 생성자명
        // Mail_user2user 외의 타이틀 처리
        if (mailboxHistoryInfo.MailType == (byte)GameDef.eMailBoxType.Mail_online_event)
        {
            strWriter = ValtaNix.NTextManager.Instance.GetText("System", 469);
            bFromGM = true;
        }
        else if (mailboxHistoryInfo.MailType == (byte)GameDef.eMailBoxType.Mail_clan_donation)
        {
            var strCaptionName = TKString.NEWString(mailboxHistoryInfo.CharName_Send);
            strWriter = string.IsNullOrEmpty(strCaptionName) ? ValtaNix.NTextManager.Instance.GetText("System", 317) : strCaptionName;
        }
        else if (mailboxHistoryInfo.MailType == (byte)GameDef.eMailBoxType.Mail_clan_toostrongmaster)
        {
            strWriter = ValtaNix.NTextManager.Instance.GetText("System", "450", string.Empty); //과도한 집사님 
        }
        else if (mailboxHistoryInfo.MailType == (byte)GameDef.eMailBoxType.Mail_police)
        {
            strWriter = ValtaNix.NTextManager.Instance.GetText("Interface", "2020", string.Empty); //자경단
        }
        else if (mailboxHistoryInfo.MailType == (byte)GameDef.eMailBoxType.trapBuildHarvest) // 자동건설 함정 수확 보상
        {
            strWriter = ValtaNix.NTextManager.Instance.GetText("Interface", "2055", string.Empty); // 건축가 길드
        }
        else if (mailboxHistoryInfo.MailType == (byte)GameDef.eMailBoxType.Mail_defenceRankingReward) // 수성 랭킹 보상
        {
            strWriter = ValtaNix.NTextManager.Instance.GetText("Interface", "2122", string.Empty);
        }
        else if (mailboxHistoryInfo.MailType == (byte)GameDef.eMailBoxType.Mail_clan_GM_Support) //클래스매니저 추가.
        {
            var capName = TKString.NEWString(mailboxHistoryInfo.CharName_Send);
            var isGM = string.IsNullOrEmpty(capName) || capName == "GM";
            strWriter = isGM ? ValtaNix.NTextManager.Instance.GetText("System", 469) : capName;
        }
        else
        {
            strWriter = ValtaNix.NTextManager.Instance.GetText("System", 469);
            bFromGM = false;
        }
        // Same badge rule as the receive list: it is shown only for online-event mail.
        m_ContentInfo._goHistoryMailFromGM.SetActive(bFromGM);
        m_ContentInfo._labelHitoryMailTitle.text = strWriter;


        // 숫자라벨 없앰
        m_ContentInfo._labelHistoryMailReceiveNum.gameObject.SetActive(false);

        //보상여부와 상관없이 기본적으로 받는사람 정보
        if (1 == mailboxHistoryInfo.IsRead) // 읽은시간
        {
            // Only an IsRead value of exactly 1 selects DateVary_Read. Any other value, not just
            // 0, falls back to DateVary_Send.
            System.DateTime dtTime = PublicMethod.GetDueDate(mailboxHistoryInfo.DateVary_Read);

            string strDate = ValtaNix.NTextManager.Instance.GetText("System", "464", string.Empty);
            string strDateMsg = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strDateMsg, strDate, "param1", dtTime.Year, "param2", dtTime.Month, "param3", dtTime.Day, "param4", dtTime.Hour, "param5", dtTime.Minute);

            m_ContentInfo._labelHistorMailReceiveTime.text = strDateMsg;
        }
        else
        {
            System.DateTime dtTime = PublicMethod.GetDueDate(mailboxHistoryInfo.DateVary_Send);

            string strDate = ValtaNix.NTextManager.Instance.GetText("System", "464", string.Empty);
            string strDateMsg = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strDateMsg, strDate, "param1", dtTime.Year, "param2", dtTime.Month, "param3", dtTime.Day, "param4", dtTime.Hour, "param5", dtTime.Minute);

            m_ContentInfo._labelHistorMailReceiveTime.text = strDateMsg;
        }
        

        // 아이템보상
        int rewardcount = 0;

        // This uses the same slot order and the same index limit as the receive list.
        if (0 < mailboxHistoryInfo.Cash)
        {
            m_rewardInfo_history[rewardcount].trans.gameObject.SetActive(true);
            m_rewardInfo_history[rewardcount].spr_icon.atlas = m_newImageAtlas;
            m_rewardInfo_history[rewardcount].spr_icon.spriteName = "Icon_Jade";
            m_rewardInfo_history[rewardcount].lb_num.text = string.Format("{0:N0}[-]", mailboxHistoryInfo.Cash);
            m_rewardInfo_history[rewardcount].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[rewardcount].lb_level.gameObject.SetActive(false);
            ++rewardcount;
        }
        if (0 < mailboxHistoryInfo.Rice)
        {
            m_rewardInfo_history[rewardcount].trans.gameObject.SetActive(true);
            m_rewardInfo_history[rewardcount].spr_icon.atlas = m_newImageAtlas;
            m_rewardInfo_history[rewardcount].spr_icon.spriteName = "Icon_Rice";
            m_rewardInfo_history[rewardcount].lb_num.text = string.Format("{0:N0}[-]", mailboxHistoryInfo.Rice);
            m_rewardInfo_history[rewardcount].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[rewardcount].lb_level.gameObject.SetActive(false);
            ++rewardcount;
        }
        // A missing table entry leaves the previous icon in place, but the count and level are
        // still written.
        if (0 < mailboxHistoryInfo.ItemKind)
        {
            m_rewardInfo_history[rewardcount].trans.gameObject.SetActive(true);
            BaseTable.NrItemInfo tItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(mailboxHistoryInfo.ItemKind);
            if (null != tItemInfo)
            {
                m_rewardInfo_history[rewardcount].spr_icon.atlas = m_newImageAtlasAttack;
                m_rewardInfo_history[rewardcount].spr_icon.spriteName = tItemInfo.ITEM_IMAGE;
            }

            m_rewardInfo_history[rewardcount].lb_num.text = string.Format("{0:N0}[-]", mailboxHistoryInfo.ItemNum); 
            m_rewardInfo_history[rewardcount].lb_num.gameObject.SetActive(true);

            m_rewardInfo_history[rewardcount].lb_level.text = string.Format("Lv.{0:N0}", mailboxHistoryInfo.ItemLevel);
            m_rewardInfo_history[rewardcount].lb_level.gameObject.SetActive(true);
            ++rewardcount;
        }
        // Same example as the receive list: three earlier rewards fill every slot, and the unit
        // and later kinds are skipped.
        if (0 < mailboxHistoryInfo.UnitKind && rewardcount < REWARD_MAX)
        {
            m_rewardInfo_history[rewardcount].trans.gameObject.SetActive(true);

            BaseTable.NrUnitInfo tUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(mailboxHistoryInfo.UnitKind);
            if (null != tUnitInfo)
            {
                m_rewardInfo_history[rewardcount].spr_icon.atlas = m_newImageAtlasAttack;
                m_rewardInfo_history[rewardcount].spr_icon.spriteName = string.Format("Pot_{0}_attackMain", tUnitInfo.Code.ToLower());
            }

            m_rewardInfo_history[rewardcount].lb_num.text = string.Format("{0}[-]", mailboxHistoryInfo.UnitNum); 
            m_rewardInfo_history[rewardcount].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[rewardcount].lb_level.gameObject.SetActive(false);
            ++rewardcount;
        }
        if (0 < mailboxHistoryInfo.buildTimeSubtract && rewardcount < REWARD_MAX) // 건설시간단축
        {
            m_rewardInfo_history[rewardcount].trans.gameObject.SetActive(true);
            m_rewardInfo_history[rewardcount].spr_icon.atlas = m_newImageAtlas;
            m_rewardInfo_history[rewardcount].spr_icon.spriteName = "Icon_TimeSubtract";
            m_rewardInfo_history[rewardcount].lb_num.text = PublicMethod.ConvertTimeShortString(mailboxHistoryInfo.buildTimeSubtract); 
            m_rewardInfo_history[rewardcount].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[rewardcount].lb_level.gameObject.SetActive(false);
            ++rewardcount;
        }
        if (mailboxHistoryInfo.i32Exploit > 0 && rewardcount < REWARD_MAX)
        {
            m_rewardInfo_history[rewardcount].trans.gameObject.SetActive(true);
            m_rewardInfo_history[rewardcount].spr_icon.atlas = m_newImageAtlas;
            m_rewardInfo_history[rewardcount].spr_icon.spriteName = "Icon_Score_PVP";
            m_rewardInfo_history[rewardcount].lb_num.text = mailboxHistoryInfo.i32Exploit.ToString( "n0" ) ;
            m_rewardInfo_history[rewardcount].lb_num.gameObject.SetActive(true);
            m_rewardInfo_history[rewardcount].lb_level.gameObject.SetActive(false);
            ++rewardcount;
        }

        // The caption is set even though the history item button is disabled and has no handler.
        if (0 < mailboxHistoryInfo.buildTimeSubtract)
        {
            m_ContentInfo._labelHistoryReceiveItem.text = ValtaNix.NTextManager.Instance.GetText("Interface", 1609); // "시간단축받기";
        }
        else
        {
            m_ContentInfo._labelHistoryReceiveItem.text = ValtaNix.NTextManager.Instance.GetText("Interface", 463); // "아이템받기";
        }

        // Hides slots not used by this entry, including ones shown by an earlier call.
        for (int i = rewardcount; i < REWARD_MAX; ++i)
        {
            m_rewardInfo_history[i].trans.gameObject.SetActive(false);
        }
        // Only the row button gets the MailID here. The history item button has no click handler,
        // so it needs none.
        m_ContentInfo._buttonHistoryMail.data = mailboxHistoryInfo.MailID;

        // Only the history layout stays visible; the receive button and all its widgets are
        // hidden.
        m_ContentInfo._buttonReceiveMail.gameObject.SetActive(false);
        m_ContentInfo._buttonHistoryMail.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Reads the MailID stored on UIButtonEx.current and asks the Mail_New form to select that
    /// mail. If the form is not found, nothing happens.
    /// </summary>
    public void OnClickSelectMail()
    {
        long mailID = (long)UIButtonEx.current.data;
        MailBoxDlg kMailBoxDlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New");

		if( null != kMailBoxDlg )
		{
			kMailBoxDlg.SelectMail(mailID);
		}
    }

    /// <summary>
    /// Same lookup as OnClickSelectMail, but it calls SelectHistoryMail for a history row.
    /// </summary>
    public void OnClickSelectHistoryMail()
    {
        //선택한 Mail의 번호
        long mailID = (long)UIButtonEx.current.data;

        MailBoxDlg kMailBoxDlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New");
        if (null != kMailBoxDlg)
        {
            kMailBoxDlg.SelectHistoryMail(mailID);
        }
    }

    /// <summary>
    /// Starts the claim for the stored MailID in the MailContents_New form. IsReceiveMail is set
    /// only when that form is not yet shown, so an open form keeps its current mode. The build-time
    /// reduction from the last fill of this row is passed only when positive, and always before
    /// ConfirmMail is called.
    /// </summary>
    public void OnClickConfirmMail()
    {
        long mailID = (long)UIButtonEx.current.data;

        MailBoxContentsDlg kMailBoxContentsDlg = UIFormManager.Inst.GetUIForm<MailBoxContentsDlg>("MailContents_New");
        if (null != kMailBoxContentsDlg)
        {
            if (false == kMailBoxContentsDlg.IsShow())
            {
                kMailBoxContentsDlg.IsReceiveMail = true;
            }

            if (m_buildSubtractTime > 0)
            {
                kMailBoxContentsDlg.SetBuildSubtractTime(m_buildSubtractTime, m_timeSubtractType);
            }
            kMailBoxContentsDlg.ConfirmMail(mailID);
        }
    }
}
