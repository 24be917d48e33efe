namespace PelviVio
{
    /// <summary>
    /// What a view reads of a polled device.
    /// </summary>
    public interface IDeviceData
    {
        string GetStr(DEV_VARS.VAR_ID var, int varIndex);
        bool IsVarWritable(DEV_VARS.VAR_ID var);
        string GetName(txt.Language lang);
    }
}
