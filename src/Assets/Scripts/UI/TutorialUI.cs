/*
 * Closing the tutorial saves that it is no longer needed, hides the panel and puts the game into
 * the Playing state.
 */
using DoozyUI;
using UnityEngine;

public class TutorialUI : MonoBehaviour
{
    public GameController gameController;
    
    public void OnOkButtonClicked()
    {
        GameData.Instance.UpdateTutorialIsNeeded(false);
        UIManager.HideUiElement("Tutorial", "MainScreen");
        gameController.SetState(GameController.State.Playing);
    }
}
