using System;
using Android.Content.PM;
using DalriBex.Droid;
using DalriBex.Interface;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppVersionAndBuild))]
namespace DalriBex.Droid
{
    /// <summary>
    /// Nome del pacchetto installato e numero di versione (il versionCode del manifest).
    /// </summary>
    public class AppVersionAndBuild : IAppVersionAndBuild
    {
        public string GetPackageName()
        {
            return Android.App.Application.Context.PackageName;
        }

        public string GetVersionNumber()
        {
            PackageInfo info = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0);
            return info.VersionCode.ToString();
        }
    }
}
