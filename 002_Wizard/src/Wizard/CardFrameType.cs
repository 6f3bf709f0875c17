/*
 * Lists the card frame kinds: normal, special and event.
 */
namespace Wizard
{
    public enum CardFrameType
    {
        NORMAL,
        SPECIAL,
        EVENT,
    }
}
