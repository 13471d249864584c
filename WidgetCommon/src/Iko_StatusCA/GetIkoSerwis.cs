/*
 * Returns PicServiceON when the status buffer has statSerwis set, otherwise PicServiceOff, which
 * is also returned for a null buffer.
 */
using Common;

namespace Iko_StatusCA
{
    class GetIkoSerwis
    {
        internal IImage PicServiceON = null;
        internal IImage PicServiceOff = null;

        internal IImage Get(BufStatus bufStatus)
        {
            if (bufStatus == null) return PicServiceOff;
            if (bufStatus.statSerwis) return PicServiceON;
            return PicServiceOff;
        }
    }
}
