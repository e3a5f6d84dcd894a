/*
 * Fires OnStartTouching on the first frame that any downward ray hits something, and
 * OnFinishTouching on the first frame that none does. Each Update casts straight down from every
 * CastStatus origin for its length and stores the hit, its transform and its point for other code.
 * isTouching keeps the previous frame's combined result, so the events fire only on a change, and
 * an empty list never touches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class WorldMultiRayTriggers : MonoBehaviour
{
    [Serializable]
    public class CastStatus
    {
        public Transform origin;
        public float length = 1f;

        [NonSerialized]
        public bool IsTouching;
        [NonSerialized]
        public Transform touchObject;
        [NonSerialized]
        public Vector3 touchPosition;
    }

    public List<CastStatus> castStatus = new List<CastStatus>();

    public UnityEvent OnStartTouching = new UnityEvent();
    public UnityEvent OnFinishTouching = new UnityEvent();

    bool isTouching;

    void Update()
    {
        bool anyTouching = false;

        foreach(var i in castStatus)
        {
            RaycastHit hit;
            i.IsTouching = Physics.Raycast(i.origin.position, Vector3.down, out hit, i.length);
            i.touchObject = i.IsTouching ? hit.transform : null;
            // On a miss, hit keeps its default value, so touchPosition becomes the zero vector.
            i.touchPosition = hit.point;
            anyTouching |= i.IsTouching;
        }

        if(anyTouching && !isTouching)
        {
            OnStartTouching.Invoke();
        }
        else if(!anyTouching && isTouching)
        {
            OnFinishTouching.Invoke();
        }

        isTouching = anyTouching;
    }
}
