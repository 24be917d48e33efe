/*
 * Names the device kinds: BELMEVAN_R1 and UNKNOWN.
 */
namespace PelviVio
{
    public enum DEVICE_TYPE
    {
        BELMEVAN_R1,
        UNKNOWN,
    }
}
