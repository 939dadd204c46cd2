/*
 * Precondition on an earlier quest: QuestManager splits one code string into package, group and
 * quest kinds, and the quest found with them must report itself complete.
 */
using ValtaNix;

namespace Quest
{
	/// <summary>
	/// 조건 - 선행 퀘스트
	/// </summary>
	public class PreCondition_PreQuest : PreCondition
	{
		public PreCondition_PreQuest( string textkey ) : 
			base( textkey )
		{

		}

		public override bool Verify( params object[] param )
		{
			byte packageKind = QuestManager.ParseQuestPackageKind((string)param[0]);
			byte groupKind = QuestManager.ParseQuestGroupKind((string)param[0]);
			short questKind = QuestManager.ParseQuestKind((string)param[0]);

			Quest pret = NrTSingleton<QuestManager>.Instance.GetQuest( packageKind, groupKind, questKind );
			// An unknown quest code fails the check rather than throwing.
			if ( pret == null )
				return false;

			return pret.IsComplete();
		}

		public override string Comment( params object[] param )
		{
			byte packageKind = QuestManager.ParseQuestPackageKind((string)param[0]);
			byte groupKind = QuestManager.ParseQuestGroupKind((string)param[0]);
			short questKind = QuestManager.ParseQuestKind((string)param[0]);

			Quest pret = NrTSingleton<QuestManager>.Instance.GetQuest( packageKind, groupKind, questKind );
			// Empty text for an unknown quest, matching Verify's false; otherwise the quest title
			// fills the preQuestName slot of the Notify text.
			if ( pret == null )
				return string.Empty;

			string output = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref output, new object[]{
				NTextManager.Instance.GetText( "Notify", TextKey, string.Empty ),
				"preQuestName", pret.GetTitle()
			} );
			return output;
		}
	}
}
