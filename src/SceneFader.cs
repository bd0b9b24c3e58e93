using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On Pnl_SceneFader under the canvas: fades its image in with unscaled time (it is also called
/// while the game is paused), with a loading hint, then loads the scene.
/// </summary>
public class SceneFader : MonoBehaviour
{
    #region Variables
    public float FadeSpeed = 2f;

    private Image imgFader;
    private string sceneToLoad;
    #endregion

    private void Awake()
    {
        imgFader = GetComponent<Image>();
    }

    private void Start()
    {
        imgFader.color = new Color(imgFader.color.r, imgFader.color.g, imgFader.color.b, 0);
    }

    private void Update()
    {
        if (sceneToLoad == null)
        {
            return;
        }

        float alpha = Mathf.MoveTowards(imgFader.color.a, 1, FadeSpeed * Time.unscaledDeltaTime);
        imgFader.color = new Color(imgFader.color.r, imgFader.color.g, imgFader.color.b, alpha);
        if (alpha >= 1)
        {
            string scene = sceneToLoad;
            sceneToLoad = null;
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        }
    }

    public void FncLoadScene(string sceneName)
    {
        gameObject.SetActive(true);
        UiManager.Instance.FncLoadingHints();
        sceneToLoad = sceneName;
    }
}
