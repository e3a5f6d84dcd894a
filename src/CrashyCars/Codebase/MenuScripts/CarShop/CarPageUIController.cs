/*
 * Drives one card in the car skin shop: it shows the skin's image and price and puts itself in one
 * of three views: selected, owned but unselected, or not bought. Selection between cards runs
 * through CarScrollController's carSelected event, and only the selected card is subscribed.
 * Selecting or buying another card first raises the event, so the old card reverts and
 * unsubscribes, and then the new card subscribes itself. The buy button's interactable state
 * follows the coin balance.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class CarPageUIController : MonoBehaviour
{
    public Color bgUnselected;

    public Color bgSelected;
    public Image bg;
    public GameObject priceBlock;
    public GameObject btnSelect;

    public GameObject btnBuy;
    public Text priceText;
    public int carIndex;
    public int carPrice;
    public Image carImage;
    public ConfigData.CarSkin carSkin;
    /// <summary>
    /// Must run after CarScrollController has set its instance, since a card holding the current
    /// skin subscribes to its event here.
    /// </summary>
    public void SetCarViewData(ConfigData.CarSkin skin)
    {
        carSkin = skin;
        carIndex = carSkin.SkinId;
        carPrice = carSkin.SkinPrice;
        priceText.text = carSkin.SkinPrice.ToString();

        LoadCarImage();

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

        OnCoinsChanged();
        // This subscription is disposed with this card's GameObject.
        GameData.Instance.ObserveEveryValueChanged(a => a.Coins).Subscribe(OnCoinsChanged).AddTo(gameObject);

    }

    /// <summary>
    /// The argument is ignored. The button is enabled when coins are at least the price, so 300
    /// coins against a price of 300 enable it.
    /// </summary>
    public void OnCoinsChanged(int value = 0)
    {
        if(GameData.Instance.Coins >= carSkin.SkinPrice)
        {
            btnBuy.GetComponent<Button>().interactable = true;
        }
        else
        {
            btnBuy.GetComponent<Button>().interactable = false;
        }
    }

    void LoadCarImage()
    {
        Debug.Log("Car " + carSkin.SkinId + "load start") ;
        // Loads synchronously from Resources at CarScrollImages/<SkinId>; a missing asset gives a
        // null sprite.
        carImage.sprite = Resources.Load("CarScrollImages/" + carSkin.SkinId, typeof(Sprite)) as Sprite;
        carImage.color = Color.white;
        carImage.preserveAspect = true;

        Debug.Log("Car load done and coroutine is finished");
    }

    public void OnBtnSelectClick()
    {
        // Raised before this card subscribes, so only the previously selected card receives it.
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
        // Nothing changes when DeductCoins returns false.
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
    /// Removes itself after reverting, which keeps only the currently selected card subscribed.
    /// </summary>
    public void OtherCarSelected()
    {
        SetUnselected();
        CarScrollController.Instance.carSelected -= OtherCarSelected;
    }
}
