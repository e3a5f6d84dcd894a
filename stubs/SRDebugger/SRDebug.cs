// Stand-in for SRDebugger (Stompy Robot): plain; SRDebug.Init and the SROptions property-changed delegate.
using UnityEngine;

public delegate void SROptionsPropertyChanged(object sender, string propertyName);

public static class SRDebug
{
    public static bool IsInitialized { get; private set; }

    public static void Init()
    {
        IsInitialized = true;
        Debug.Log("SRDebug.Init");
    }
}
