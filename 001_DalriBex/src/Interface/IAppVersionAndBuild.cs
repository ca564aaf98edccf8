namespace DalriBex.Interface
{
    /// <summary>
    /// Package name and version of the installed app; the platform head implements it.
    /// GetVersionNumber returns the build number as an integer string (Update converts it with Convert.ToInt16).
    /// </summary>
    public interface IAppVersionAndBuild
    {
        string GetPackageName();
        string GetVersionNumber();
    }
}
