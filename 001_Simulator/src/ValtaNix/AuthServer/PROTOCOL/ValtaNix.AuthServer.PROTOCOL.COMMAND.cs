/*
 * Lists auth server packet command IDs as ushort values. Only BEGIN_AU_PACKET is fixed, at 7000;
 * each later member counts up by one, so SU_Member_Insert_REQ is 7001 and SU_Member_Insert_ACK
 * 7002. Inserting or reordering a member shifts every ID after it, so anything that matches these
 * numbers must change with them.
 */
namespace ValtaNix.AuthServer.PROTOCOL
{
	public enum COMMAND : ushort
	{
		BEGIN_AU_PACKET = 7000,
		SU_Member_Insert_REQ,
		SU_Member_Insert_ACK,
		SU_Member_Auth_REQ,
		SU_Member_Auth_ACK,
		SU_AuthKey_Type1_Get_REQ,
		SU_AuthKey_Type1_Get_ACK,
		SU_AuthkeyCheck_REQ,
		SU_AuthkeyCheck_ACK,
		SU_PasswordSearchSet_REQ,
		SU_PasswordSearchSet_ACK,
		SU_Board_PGList_REQ,
		SU_Board_PGList_ACK,
		SU_Login_Bypass_Sel_List_REQ,
		SU_Login_Bypass_Sel_List_ACK,
		SU_WorldList_Get_REQ,
		SU_WorldList_Get_ACK,
		SU_ServerList_Get_REQ,
		SU_ServerList_Get_ACK,
		SU_OTP_Auth_Set_REQ,
		SU_OTP_Auth_Set_ACK,
		SU_Auth_End_NFY,
		SU_PushToken_Set_REQ,
		SU_PushToken_Set_ACK,
		SU_OTP_Region_School_Set_REQ,
		SU_OTP_Region_School_Set_ACK,
		SU_Member_Check_Get_REQ,
		SU_Member_Check_Get_ACK,
		SU_Member_Login_info_Change_REQ,
		SU_Member_Login_info_Change_ACK,
		SU_Check_APK_Patch_REQ,
		SU_Check_APK_Patch_ACK,
		SU_EXTRA_DATA_REQ,
		SU_EXTRA_DATA_ACK,
		SU_MANUAL_LOGIN_REQ,
		SU_AUTO_LOGIN_REQ,
		SU_LOGIN_ACK,
		SU_SERVERINFO_REQ,
		SU_SERVERINFO_ACK,
		SU_Nation_Set_NFY,
		SU_Push_Terms_NFY,
		/// <summary>
		/// Equals 7041, one past SU_Push_Terms_NFY.
		/// </summary>
		END_AU_PACKET
	}
}
