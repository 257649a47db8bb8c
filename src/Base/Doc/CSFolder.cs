namespace CS.Base.Doc
{
    /// <summary>The program's folders; CSF.Get gives each under the program's own folder.</summary>
    public enum CSFolder
    {
        RSC_Binary,
        S3D,
        Graphics,
        LogsFolder,
        Help,
        Temp,
        Rescue
    }
}
