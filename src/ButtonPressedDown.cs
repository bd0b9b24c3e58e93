using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Buttons are told apart by GameObject name ("Btn_Fire", "Btn_Sprint", "Btn_Nitro"), so renaming
/// one in the scene silently drops its action.
/// </summary>
public class ButtonPressedDown : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    private bool isPointerOver;
    private bool isPointerDown;
    private static bool isPointerOverFire;
    private static bool isPointerDownFire;
    private static bool isPointerOverSprint = true;
    private static bool isPointerDownSprint;

    private float timeSincePointerOverSprint;

    //Player Variables========================
    private GameObject player;
    private TPSUserControl tpsUserControlScript;
    private WeaponHandler weaponHandlerScript;

    //Custom Mouse Double Click========================
    private float timerDoubleClick; //Reduce cpu usage instead of using coroutine
    public float DoubleClickTimeSpan = 0.5f; //Try to keep it short, so that it will feel more responsive
    private int tapCount;

    /// <summary>
    /// The fire and sprint references are set only when an object tagged Player exists at Start.
    /// ApplyButtonState and the double tap call them without a check.
    /// </summary>
    private void Start()
    {
        if (GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player");

            tpsUserControlScript = player.GetComponent<TPSUserControl>();

            weaponHandlerScript = player.GetComponent<WeaponHandler>();
        }
    }

    private void Update()
    {
        CustomTimer();
    }

    public void OnPointerEnter(PointerEventData data)
    {
        isPointerOver = true;

        ApplyButtonState();
    }

    public void OnPointerExit(PointerEventData data)
    {
        isPointerOver = false;

        ApplyButtonState();
    }

    public void OnPointerDown(PointerEventData data)
    {
        isPointerDown = true;

        ApplyButtonState();
    }

    public void OnPointerUp(PointerEventData data)
    {
        isPointerDown = false;

        ApplyButtonState();
    }

    /// <summary>
    /// Double tap on sprint: the first tap opens a window of DoubleClickTimeSpan, and a second tap
    /// inside it jumps. With 0.5, taps at 0.0 s and 0.3 s jump, while taps at 0.0 s and 0.6 s count
    /// as two single taps. data.clickCount == 2 also accepts the EventSystem's own double click.
    /// </summary>
    public void OnPointerClick(PointerEventData data)
    {
        if (gameObject.name == "Btn_Sprint")
        {
            //Custom Mouse Double Click
            if (timerDoubleClick > 0) //If the timer has started, count the number of taps you had
                tapCount += 1;
            else
            {
                tapCount = 1; //Otherwise, clear the count and start again
                timerDoubleClick = DoubleClickTimeSpan; //and start the timer
            }
            if (data.clickCount == 2 || tapCount == 2) //If the count is equal to 2, it means it's a double click
            {
                tpsUserControlScript.FncJump();

                //Clearing ALL double click related variables
                data.clickCount = 0;
                // After a jump the window is closed, so a third quick tap opens a new window
                // instead of jumping again.
                tapCount = 0;
                timerDoubleClick = 0.0f;
            }
        }
    }

    /// <summary>
    /// Called on every enter, exit, down and up. An action is on only while the pointer is both
    /// over the button and held, so sliding off or lifting turns it off. While paused, every action
    /// is forced off.
    /// </summary>
    private void ApplyButtonState()
    {
        if (!UiManager.Instance.IsGamePaused)
        {
            if (isPointerOver && isPointerDown)
            {
                if (gameObject.name == "Btn_Fire")
                {
                    weaponHandlerScript.FncShootRifle(true);
                }

                if (gameObject.name == "Btn_Sprint")
                {
                    tpsUserControlScript.FncSprint(true);
                }

                if (gameObject.name == "Btn_Nitro")
                {
                    SceneManager.Instance.IsNitroOn = true;
                }
            }
            else
            {
                if (gameObject.name == "Btn_Fire")
                {
                    weaponHandlerScript.FncShootRifle(false);
                }

                if (gameObject.name == "Btn_Sprint")
                {
                    tpsUserControlScript.FncSprint(false);
                }

                if (gameObject.name == "Btn_Nitro")
                {
                    SceneManager.Instance.IsNitroOn = false;
                }
            }
        }
        //If game is paused
        else
        {
            if (gameObject.name == "Btn_Fire")
            {
                weaponHandlerScript.FncShootRifle(false);
            }

            if (gameObject.name == "Btn_Sprint")
            {
                tpsUserControlScript.FncSprint(false);
            }

            if (gameObject.name == "Btn_Nitro")
            {
                SceneManager.Instance.IsNitroOn = false;
            }
        }
    }

    //Custom Mouse Double Click
    private void CustomTimer()
    {
        if (timerDoubleClick > 0)
        {
            // Unscaled time keeps the window running when Time.timeScale is slowed or zero.
            timerDoubleClick -= Time.unscaledDeltaTime;

            if (timerDoubleClick <= 0)
            {
                // Clamped to zero so the "> 0" test in OnPointerClick reads the window as expired.
                timerDoubleClick = 0;
            }
        }
    }
}
