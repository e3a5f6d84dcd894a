/*
 * Tab control. SelectPage shows the chosen tab's view, hides its shadow, gives its button canvas
 * sorting order 0 and tints the background with its colour. Every other tab's view is hidden, its
 * shadow shown and its sorting order set to 2. Start opens page 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TabbedControlUI : MonoBehaviour
{
    [Serializable]
    public class TabData
    {
        public Color tabColor;
        public GameObject rootView;
        public Canvas button;
        public GameObject shadow;
    }
    
    [SerializeField] private List<TabData> tabs;
    [SerializeField] private Image bgImage;

    public event Action<int> OnPageSelected;
    
    private void Awake()
    {
        // A no-op handler lets the event be raised without a subscriber check.
        OnPageSelected = a => { };
    }

    void Start()
    {
        SelectPage(0);
    }

    /// <summary>
    /// Tabs are matched by their position in the list. If pageNum is out of range, every view is
    /// hidden and the background keeps its colour.
    /// </summary>
    public void SelectPage(int pageNum)
    {
        int count = 0;
        foreach (TabData tab in tabs)
        {
            if (count == pageNum)
            {
                bgImage.color = tab.tabColor;
                tab.rootView.SetActive(true);
                tab.button.sortingOrder = 0;
                tab.shadow.SetActive(false);
            }
            else
            {
                tab.rootView.SetActive(false);
                tab.button.sortingOrder = 2;
                tab.shadow.SetActive(true);
            }
            
            count++;
        }
    }
}
