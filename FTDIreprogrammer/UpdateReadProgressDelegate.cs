/*
 * Callback for EEPROM reads reporting words read against the total.
 */
namespace FTDIreprogrammer
{
    public delegate int UpdateReadProgressDelegate(uint currentVal, uint maxVal);
}
