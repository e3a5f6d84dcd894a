/*
 * Shows an integer price in a Text and toggles its own GameObject, calling SetActive only when the
 * state changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PriceUI : MonoBehaviour
{
    [SerializeField] private Text priceText;

    public void SetPrice(int price)
    {
      priceText.text = price.ToString();
    }

    public void Show()
    {
      if (!gameObject.activeSelf)
      {
        gameObject.SetActive(true);
      }
    }

    public void Hide()
    {
      if (gameObject.activeSelf)
      {
        gameObject.SetActive(false);
      }
    }
}
