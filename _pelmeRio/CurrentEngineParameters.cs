namespace _pelmeRio
{
    /// <summary>
    /// Keys of the live readings; each is also the first hex digit of a value in the unit's
    /// stream. The coil current is sent under the battery voltage key, so both share one value.
    /// </summary>
    public static class CurrentEngineParameters
    {
        public const int RPM = 0;
        public const int ADVANCE = 1;
        public const int VACUUM = 2;
        public const int TEMP = 3;
        public const int COIL_CURRENT = 4;
        public const int BATTERY_VOLTAGE = 4;
    }
}
