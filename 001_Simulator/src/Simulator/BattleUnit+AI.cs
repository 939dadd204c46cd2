/*
 * Gives a unit its AI by matching the unit table's Ai_Name string against known names and calling
 * the matching Create…AI builder on the room's AIbehavior with this unit. Decoration and road
 * units get no AI, nor do quest description units in a SIEGE_QUEST room. The names "0" and "none"
 * deliberately create nothing, and any other unmatched name only logs an error, so the unit is
 * left without AI.
 */
using System;

namespace Simulator
{
    public partial class BattleUnit
    {
        /// <summary> 유닛의 AI를 생성 </summary>
        public void CreateAI()
        {
            // Decoration and road units are static scenery and return before Ai_Name is read, so
            // their table value is never checked or logged.
            if ((this.unitType == GameDef.eUnitType.Decoration) || (this.unitType == GameDef.eUnitType.Road))
                return;

            // In a siege quest room, a unit flagged as a quest description unit stays AI-less even
            // when its Ai_Name matches a builder below.
            if (this.IsQuestDescriptionUnit && battleRoom.Type == SimBattleRoom.eType.SIEGE_QUEST)
                return;

            // Matching is an exact, case-sensitive string compare, so a name such as "Normal"
            // falls through to the error log instead of getting the basic AI.
            if (this.unitInfo.Ai_Name == "normal")
                this.battleRoom.AIbehavior.CreateBasicAI(this);
            else if (this.unitInfo.Ai_Name == "caltrop")
                this.battleRoom.AIbehavior.CreateCaltropAI(this);
            else if (this.unitInfo.Ai_Name == "camp")
                this.battleRoom.AIbehavior.CreateCampAI(this);
            else if (this.unitInfo.Ai_Name == "trap")
                this.battleRoom.AIbehavior.CreateTrapAI(this);
            else if (this.unitInfo.Ai_Name == "siegetower")
                this.battleRoom.AIbehavior.CreateSiegeTowerAI(this);
            else if (this.unitInfo.Ai_Name == "doghouse")
                this.battleRoom.AIbehavior.CreateDogHouseAI(this);
            else if (this.unitInfo.Ai_Name == "poongsan")
                this.battleRoom.AIbehavior.CreatePoongSanAI(this);
            else if (this.unitInfo.Ai_Name == "lift")
                this.battleRoom.AIbehavior.CreateLiftAI(this);
            else if (this.unitInfo.Ai_Name == "worker")
                this.battleRoom.AIbehavior.CreateWorkerAI(this);
            else if (this.unitInfo.Ai_Name == "fourdevas")
                this.battleRoom.AIbehavior.CreateFourDevasAI(this);
            else if (this.unitInfo.Ai_Name == "flagman")
                this.battleRoom.AIbehavior.CreateFlagManAI(this);
            else if (this.unitInfo.Ai_Name == "beacon")
                this.battleRoom.AIbehavior.CreateBeaconAI(this);
            else if (this.unitInfo.Ai_Name == "castlegate")
                this.battleRoom.AIbehavior.CreateCastleGateAI(this);
            else if (this.unitInfo.Ai_Name == "balloon")
                this.battleRoom.AIbehavior.CreateBalloonAI(this);
            else if (this.unitInfo.Ai_Name == "scout")
                this.battleRoom.AIbehavior.CreateScoutAI(this);
            else if (this.unitInfo.Ai_Name == "gatedestroyer")
                this.battleRoom.AIbehavior.CreateGateDestoryerAI(this);
            else if (this.unitInfo.Ai_Name == "firebat")
                this.battleRoom.AIbehavior.CreateFirebatAI(this);
            else if (this.unitInfo.Ai_Name == "0" || this.unitInfo.Ai_Name == "none")
            {
            }
            else
                MPLOG.LogError(string.Format("[CreateAI] {0} 는 AI 항목에 없습니다.", this.unitInfo.Ai_Name));
        }
    }
}
