/*
 * Names music clips; Bedroom is the only member, with value 0.
 */
namespace Lorlara {
    public enum MusicClips {
        Bedroom
    }
}
