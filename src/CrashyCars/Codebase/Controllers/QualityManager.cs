/*
 * On start, reads a forced-quality string from game settings and, if an entry names this device's
 * model, switches Unity's quality level to the given index.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using static Constants;

public class QualityManager : MonoBehaviour
{
    GameController gameControl;

    void Start() {
        gameControl = GameController.Instance;
        SetForcedParams();
    }

    /// <summary>
    /// Expects entries like "ModelA=1:ModelB=3", split first on ':' and then on '='. Entries
    /// without exactly one '=' are skipped, the model must match SystemInfo.deviceModel exactly,
    /// and a non-integer level is ignored. If several entries match, the last valid one wins, since
    /// each calls SetQualityLevel.
    /// </summary>
    void SetForcedParams()
    {
        string val = GameSettings.Instance.ForceQ ;
        if (val == null || val.Length <= 0) 
            return;

        var forces = val.Split(':');
        foreach (var force in forces)
        {
            if ( force == null || force.Length <= 0)
                continue;

            var forceParam = force.Split('=');
            if ( forceParam == null || forceParam.Length != 2)
                continue;

            if (forceParam[0] == SystemInfo.deviceModel)
            {
                int qLevel = 2;
                if (Int32.TryParse(forceParam[1], out qLevel))
                {
                    Debug.Log("Froce model: " + forceParam[0] + " to quality: " + forceParam[1]);
                    QualitySettings.SetQualityLevel(qLevel);
                } 
            }
        }
    }

}
