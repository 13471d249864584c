using OBNOTO_lib.UDP_Cli;





namespace OBNOTO_lib.VT_Mngr.cmd2VTO
{
    enum UNLOCK_STATE
    {
        Wait,
        SndHandShake,
        RcvHandShake,

        SndLoginToVTO,
        RcvLogin,

        SndInfoAccesControl,
        RcvInfoAccesControl,

        Snd_OpenDoor_ID_4,
        Rcv_OpenDoor_Result_ID_4,

        Snd_OpenDoor_Destroy,
        Rcv_OpenDoor_Destroy,

        SndLogOutToVTO,
        RcvLogOutResult
    }
}
