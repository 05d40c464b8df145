// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaClass): plain replacement so the game's
// code runs without Unity. There is no Android Java VM here, so every use throws, and callers take
// their failure path (the ad and exit calls catch it and log a warning).
using System;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        const string NoVm = "AndroidJavaClass: no Android Java VM here";

        public AndroidJavaClass(string className)
        {
            throw new Exception(NoVm + " (" + className + ")");
        }

        public void CallStatic(string methodName, params object[] args)
        {
            throw new Exception(NoVm);
        }
    }
}
