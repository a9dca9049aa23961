namespace _pelmeRio.Tune
{
    /// <summary>
    /// The two kinds of curve of an ignition timing. The files name each kind in more than one
    /// way; the names of one kind share its value.
    /// </summary>
    public enum CurveType
    {
        ADVANCE = 0,
        Advance = ADVANCE,
        RPM = ADVANCE,
        CentrifugalSpeed = ADVANCE,
        VACUUM = 1,
        Vacuum = VACUUM
    }
}
