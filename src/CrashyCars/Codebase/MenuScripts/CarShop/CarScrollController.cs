/*
 * Builds the car shop scroll list from the skin config and relays a selection event between cards.
 * Its static instance is set in Awake so cards can reach it while they are created in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarScrollController : MonoBehaviour
{
    public delegate void OnCarSelected();

    public event OnCarSelected carSelected;

    static CarScrollController instance;

    public CarPageUIController carPrefab;

    public Transform scrollContent;

    public List<CarPageUIController> carsList;

    public static CarScrollController Instance{ get{ return instance;} }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        InitScroll();
    }

    void InitScroll()
    {
        // Creates one card per configured skin, parented under scrollContent, in config order.
        // carsList must already exist, since it is only appended to.
        foreach(var skin in ConfigData.Current.CarSkinsConfig.CarSkinsList)
        {
            CarPageUIController tmp;
            tmp = Instantiate(carPrefab , scrollContent);
            tmp.SetCarViewData(skin);
            carsList.Add(tmp);
        }
    }

    public void EmitCarSelected()
    {
        // The null check covers the case where no card is subscribed. Handlers may unsubscribe
        // during the call, because the delegate being invoked is the one read at the call.
        if(carSelected != null)
        {
            carSelected();
        }
    }

}
