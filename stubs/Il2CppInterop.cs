// Stand-in for Il2CppInterop, which bridges BepInEx's .NET and the game's IL2CPP runtime; outside IL2CPP both
// sides are plain .NET, so there is nothing to register and a delegate converts to another of the same method.
using System;

namespace Il2CppInterop.Runtime.Injection
{
    public static class ClassInjector
    {
        /// <summary>
        /// Empty, while Il2CppInterop's injects the type.
        /// </summary>
        public static void RegisterTypeInIl2Cpp<T>()
        {
        }
    }
}

namespace Il2CppInterop.Runtime
{
    public static class DelegateSupport
    {
        public static T ConvertDelegate<T>(Delegate @delegate) where T : Delegate
        {
            return (T)Delegate.CreateDelegate(typeof(T), @delegate.Target, @delegate.Method);
        }
    }
}
