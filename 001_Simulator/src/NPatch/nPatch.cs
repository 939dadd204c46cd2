namespace NPatch {
    public interface IHWChecker
    {
        bool IsWifiConnection { get;}
        bool IsConnectedInternet { get;}
        uint FreeMemoryAsMegaByte { get;}
        uint FreeSpaceAsMegaByte { get;}
    }

    public interface IUpdateCustomCacheInfo
    {
        bool CheckCustomCacheInfo(string resourcePath);
    }

    public enum NPATCHSTAGE{
        /// <summary>
        /// Values ascend in the order the stages run; do not renumber them.
        /// </summary>
        DEFAULT               = 0x00,   // 초기 상태 
        READYTASK             = 0x01,   // 패치 대상 파일 리스트를 통해 필요한 파일을 다운로드 하는 단계
        CHECKTASK             = 0x02,   // 다운로드 및 기타 실행중인 태스크의 진행상태를 확인 하는 단계
        RUNNINGTASK           = 0x03,   // nPatch의 실행 단계
        STARTPRETASK          = 0x04,   // 패치 이후 테스크에서 사용할 pre-script 호출 단계
        ENDALLTASK            = 0x05,   // nPatch의 모든 단계가 성공적으로 종료
        ENDNPATCH             = 0x06,   // nPatch의 최종 단계 
    }
    public enum PACKTYPE
    {
        RESOURCE = 0,
        LANG,
        PREPATCH
    }
    public enum ERRORLEVEL
    {
        /// <summary>
        /// SUCCESS and ALREADYFINALVERSION share 0, so a switch cannot tell them apart, and
        /// converting 0 back to a name may give either.
        /// </summary>
        SUCCESS                 = 0,
        ALREADYFINALVERSION     = 0,
        ERR_INPUTERROR          = 1,
        ERR_LOADSYSTEMINFO      = 2,
        ERR_CHECKLOCALINFO      = 3,
        ERR_LOADPATCHLIST       = 4,
        ERR_LOCALFILEMISSING    = 5,
        ERR_LOCALFILEINFO       = 6,
        ERR_URLFILE             = 7,
        ERR_PACKLIST            = 8,
        ERR_NEEDRETRY           = 9,
        ERR_CHECK_CHECKSUM      = 10,
        ERR_FILEBROKEN          = 11,
        ERR_IOEXCEPTION         = 12,
        ERR_NETWORKEXCEPTION    = 13,
        ERR_INSTALLFAILED       = 14,
        ERR_FILEVERIFY          = 15,
        ERR_TIMEOUT             = 16,
        ERR_ETCERROR            = 17,
    }
    public enum TASKTYPE
    {
		NONE                    = 0x00,
        CHECKFILE               = 0x01, // DB 메타정보와 로컬 파일 비교
        DOWNLOAD                = 0x02, // 파일 다운로드
        INSTALL                 = 0x03, // 전체 다운로드 완료 후 파일 이동
        RETRY                   = 0x04, // 단순 재시도  
        REDOWNLOAD              = 0x05  // 파일 삭제후 다시 다운로드                
    }
    public enum PLATFORMTYPE
    {
        none                  = 0x00,
        and                   = 0x01,
        ios                   = 0x02,
    }
}
