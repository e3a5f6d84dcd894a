// Stand-in for SRDebugger (Stompy Robot): plain; SRDebug.Init and the SROptions property-changed delegate.
using UnityEngine;

public delegate void SROptionsPropertyChanged(object sender, string propertyName);

public static class SRDebug
{
    public static void Init()
    {
        Debug.Log("SRDebug.Init");
    }
}
