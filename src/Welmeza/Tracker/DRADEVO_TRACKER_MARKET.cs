/*
 * Market codes are explicit and not contiguous: values such as 3, 7 through 10, and 16 match no
 * member, so an arbitrary int cast may name nothing.
 */
namespace Welmeza.Tracker {
    public enum DRADEVO_TRACKER_MARKET
    {
        GOOGLE = 1,
        APPLE = 2,
        N_STORE = 4,
        ONE_STORE = 5,
        LG_UPLUS = 6,
        CHINA360 = 11,
        BAIDU = 12,
        XIAOMI = 13,
        UC = 14,
        WANDOUJIA = 15,
        HUAWEI = 17,
        MYCARD = 21,
        FACEBOOK_GAME_ROOM = 23,
        OCULUS = 24,
        ALIPAY = 25,
        AMAZON = 27
    }
}
