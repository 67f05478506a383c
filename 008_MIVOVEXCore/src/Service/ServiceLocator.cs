using GalaSoft.MvvmLight.Ioc;

namespace MIVOVEX.Core.Service
{
    /// <summary>
    /// The front end's services and shared view models, as registered in MVVM Light's default
    /// container; a service nobody registered is null, which callers test for.
    /// </summary>
    public static class ServiceLocator
    {
        public static T GetService<T>() where T : class
        {
            return SimpleIoc.Default.IsRegistered<T>() ? SimpleIoc.Default.GetInstance<T>() : null;
        }
    }
}
