/*
 * Names login timing states; FirstTime is last, so the default value is Early.
 */
namespace Lorlara {
    public enum LoginState {
        Early,
        OnTime,
        Late,
        FirstTime
    }
}
