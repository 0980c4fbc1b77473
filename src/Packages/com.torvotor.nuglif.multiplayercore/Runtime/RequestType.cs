/*
 * Kind of request that GamePlatform.sendRequest passes on to GPGift.
 */
namespace Torvotor.Games
{
    public enum RequestType { GIFT, WISH }
}
