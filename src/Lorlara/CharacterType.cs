/*
 * Names six characters, with implicit values running from Granddad at 0 to Brother at 5.
 */
namespace Lorlara {
    public enum CharacterType {
        Granddad,
        Dad,
        Grandma,
        MC,
        Mum,
        Brother
    }
}
