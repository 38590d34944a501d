/*
 * Drives the start menu: it fades the start panel in, pulses the tap-to-play text and shows the
 * current level number. Pressing start fades the panel out, then switches GameController to Play
 * and shows the refresh button. RestartButton ends the round and asks the player to restart.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameMenuScript : MonoBehaviour
{
#region Serialized Unity Inspector Fields

    [SerializeField] private Button m_StartButtonText;
    [SerializeField] private Text m_TapToPlayText;
    [SerializeField] private RectTransform m_StartContainer;
    [SerializeField] private Button RefreshLevelButton;
    [SerializeField] private Text m_TextLevel;
#endregion

#region Private Fields
    private CanvasGroup m_StartCanvasGroup;
#endregion

#region MonoBehaviour CallBacks

    void Start()
    {
        m_StartCanvasGroup = m_StartContainer.GetComponent<CanvasGroup>();
        m_StartButtonText.onClick.AddListener(StartButtonClick);
        // A loop count of -1 repeats forever, fading the text between full and 0.25 alpha each
        // second.
        m_TapToPlayText.DOFade(0.25f, 1.0f).SetLoops(-1, LoopType.Yoyo);
        m_StartCanvasGroup.DOFade(1.0f, 0.25f);
       
        // The saved level is zero-based, so a stored 0 shows as LEVEL 1.
        m_TextLevel.text = "LEVEL " + (PlayerPrefs.GetInt(Constants.PlayerPref_CurrentLevel) + 1);
    }
    void Update() {
        m_TextLevel.text = "LEVEL " + (PlayerPrefs.GetInt(Constants.PlayerPref_CurrentLevel) + 1);
    }
#endregion
#region Event Handlers

    void StartButtonClick() 
    {
        // The state changes only after the fade-out finishes and the menu is hidden.
        m_StartCanvasGroup.DOFade(0, 0.25f).OnComplete(() => {
            m_StartContainer.gameObject.SetActive(false);
            Singleton<GameController>.Instance.CurrentGameState = GameController.GameState.Play;
            RefreshLevelButton.gameObject.SetActive(true);         
        });

     
      
    }

    public void RestartButton() {
         
        // Skipping when the state is already GameEnd stops repeated presses from restarting twice.
        if (Singleton<PlayerController>.Instance != null && Singleton<GameController>.Instance.CurrentGameState != GameController.GameState.GameEnd)  {
           
            Singleton<GameController>.Instance.CurrentGameState = GameController.GameState.GameEnd;
            Singleton<PlayerController>.Instance.RestartPlayer();
        }
    }
#endregion
}
