/*
 * Singleton MonoBehaviour that raises OnTap on the frame the primary mouse button or Space goes
 * down, with multi-touch disabled. Handlers added before this object's Awake are dropped when
 * Awake resets the event.
 */
using System;
using UniRx;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    private static InputManager _instance;

    public static InputManager Instance
    {
        get { return _instance; }
    }

    public event Action OnTap;

    void Awake()
    {
        OnTap = () => {};
    }

    private void OnEnable()
    {
        if (_instance != null && _instance != this)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        _instance = this;
    }
    
    void Start()
    {
        Input.multiTouchEnabled = false;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
        {
            if (OnTap!=null)
                OnTap();
        }
    }
}
