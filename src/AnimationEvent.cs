/*
 * Called from an animation event. On the object named Txt_PickedMoney, it clears the text, stops
 * the picked-money animation and adds the money in UiManager.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour {

    public void EventStopAnim()
    {
        switch (gameObject.name)
        {
            case "Txt_PickedMoney":
                GetComponent<UnityEngine.UI.Text>().text = string.Empty;
                GetComponent<Animator>().SetBool(HashIds.Instance.BoolAnimatePickedMoney, false);
                UiManager.Instance.FncAddPickedMoney();
                break;
        }
    }
}
