// Stand-in for DoozyUI (Doozy Entertainment): UIElement shown and hidden by (name, category) through UIManager,
// notifications shown for their lifetime, UIButton with Interactable and OnClick. As in DoozyUI, a hidden element's
// GameObject stays active (its scripts and coroutines go on): only its visibility changes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        public string elementName = "";
        public string elementCategory = "";
        public UnityEvent OnInAnimationsStart = new UnityEvent();
        public UnityEvent OnInAnimationsFinish = new UnityEvent();
        public UnityEvent OnOutAnimationsStart = new UnityEvent();
        public bool startHidden;
        [System.NonSerialized] public bool visible = true;

        public bool isVisible
        {
            get { return visible && gameObject.activeInHierarchy; }
        }

        void Awake()
        {
            visible = !startHidden;
        }
    }

    public class UIButton : MonoBehaviour
    {
        [SerializeField] private bool interactable = true;
        public UnityEvent OnClick = new UnityEvent();
        public List<string> showElements = new List<string>();
        public List<string> hideElements = new List<string>();

        public bool Interactable
        {
            get { return interactable; }
            set { interactable = value; }
        }

        public void Click()
        {
            if (interactable && isActiveAndEnabled)
            {
                OnClick.Invoke();
                hideElements.ForEach(e => UIManager.HideUiElement(e, "MainScreen"));
                showElements.ForEach(e => UIManager.ShowUiElement(e, "MainScreen"));
            }
        }
    }

    public static class UIManager
    {
        private static List<UIElement> Elements(string name, string category)
        {
            var list = new List<UIElement>();
            foreach (var e in Resources.FindObjectsOfTypeAll<UIElement>())
            {
                if (e != null && e.elementName == name && e.elementCategory == category)
                {
                    list.Add(e);
                }
            }
            return list;
        }

        public static void ShowUiElement(string elementName, string elementCategory)
        {
            Debug.Log("UIManager.ShowUiElement " + elementName + " / " + elementCategory);
            foreach (var e in Elements(elementName, elementCategory))
            {
                e.gameObject.SetActive(true);
                e.visible = true;
                // Both in-animation events fire at once here, with no animation between them; in
                // DoozyUI the finish event comes only after the in-animations have played.
                e.OnInAnimationsStart.Invoke();
                e.OnInAnimationsFinish.Invoke();
            }
        }

        public static void HideUiElement(string elementName, string elementCategory)
        {
            Debug.Log("UIManager.HideUiElement " + elementName + " / " + elementCategory);
            foreach (var e in Elements(elementName, elementCategory))
            {
                e.OnOutAnimationsStart.Invoke();
                e.visible = false;
            }
        }

        public static void ShowNotification(GameObject notificationPrefab, float lifetime, bool addToNotificationQueue)
        {
            Debug.Log("UIManager.ShowNotification " + notificationPrefab.name + " for " + lifetime + " s");
            // addToNotificationQueue is ignored here, so every call shows its notification at once
            // and destroys it after lifetime seconds; DoozyUI queues notifications when that flag
            // is true.
            var go = Object.Instantiate(notificationPrefab);
            go.SetActive(true);
            Object.Destroy(go, lifetime);
        }
    }
}
