/*
 * Returns from the credits screen: the button shows the main menu canvas, hides this object and
 * publishes OnButtonPressed; the listener is removed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using RibotFramework;

public class CreditsMenu : MonoBehaviour
{
    [SerializeField] Button mainMenuButton;
    [SerializeField] GameObject mainMenuCanvas;

    private void Start()
    {
        mainMenuButton.onClick.AddListener(OnMainMenuClicked);
    }

    private void OnMainMenuClicked()
    {
        mainMenuCanvas.SetActive(true);
        gameObject.SetActive(false);
        this.Publish(new OnButtonPressed());
    }

    private void OnDestroy()
    {
        mainMenuButton.onClick.RemoveListener(OnMainMenuClicked);
    }
}
