/*
 * A shop card built on car skin data like CarPageUIController, with the same selected, owned and
 * not-bought views. It uses the same CarScrollController selection event, so only the selected
 * card is subscribed. It differs in loading its image asynchronously through a coroutine and in
 * not setting a price text or tracking coins for a buy button. Its state is set at once in
 * SetCarViewData, while the image appears a frame or more later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MapPageUIController : MonoBehaviour
{
    public Color bgUnselected;

    public Color bgSelected;
    public Image bg;
    public GameObject priceBlock;
    public GameObject btnSelect;

    public Text priceText;
    public int mapIndex;
    public int mapPrice;
    public Image mapImage;
    public ConfigData.CarSkin carSkin;
    public void SetCarViewData(ConfigData.CarSkin skin)
    {
            carSkin = skin;
            mapIndex = carSkin.SkinId;
            mapPrice = carSkin.SkinPrice;

            // StartCoroutine needs this component's GameObject to be active.
            StartCoroutine(LoadCarImage());

            if (GameData.Instance.CarSkinId == carSkin.SkinId)
            {
                SetSelected();
                CarScrollController.Instance.carSelected += OtherCarSelected;
            }
            else
            {
                if (GameData.Instance.AvailableCarSkins.Contains(carSkin.SkinId))
                    SetUnselected();
                else
                    SetNotBought();
            }
    }



    IEnumerator LoadCarImage()
    {
        ResourceRequest req = Resources.LoadAsync<Sprite>("CarScrollImages/" + carSkin.SkinId);
        // Waits for the async load; a missing path leaves the sprite null.
        yield return req;
        mapImage.sprite = req.asset as Sprite;
        mapImage.color = Color.white;
        mapImage.preserveAspect = true;
    }

    public void OnBtnSelectClick()
    {
        // Raised before subscribing, so the previously selected card reverts and this one does
        // not.
        CarScrollController.Instance.EmitCarSelected();
        SetSelected();
        GameData.Instance.SetSkinId(carSkin.SkinId);
        CarScrollController.Instance.carSelected += OtherCarSelected;
    }

    void SetSelected()
    {
        bg.color = bgSelected;
        btnSelect.SetActive(false);
        priceBlock.SetActive(false);
    }

    void SetUnselected()
    {
        bg.color = bgUnselected;
        btnSelect.SetActive(true);
        priceBlock.SetActive(false);
    }

    void SetNotBought()
    {
        bg.color = bgUnselected;
        btnSelect.SetActive(false);
        priceBlock.SetActive(true);
    }

    public void OnBtnBuyClick()
    {
        // Unlocks and selects only when DeductCoins succeeds.
        if (GameData.Instance.DeductCoins(carSkin.SkinPrice))
        {
            CarScrollController.Instance.EmitCarSelected();
            SetSelected();
            GameData.Instance.UnlockSkinId(carSkin.SkinId);
            GameData.Instance.SetSkinId(carSkin.SkinId);
            CarScrollController.Instance.carSelected += OtherCarSelected;
        }
        else
        {

        }
    }
        
    /// <summary>
    /// Reverts, then unsubscribes itself from the selection event.
    /// </summary>
    public void OtherCarSelected()
    {
        SetUnselected();
        CarScrollController.Instance.carSelected -= OtherCarSelected;
    }
}
