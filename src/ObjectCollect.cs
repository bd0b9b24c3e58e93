using UnityEngine;

/// <summary>
/// A pickup. Money shows its amount when the player touches it, hides and goes back under the
/// pedestrian it dropped from; the mission-1 package is received and hides.
/// </summary>
public class ObjectCollect : MonoBehaviour
{
    #region Variables
    public enum CollectTypes
    {
        Money,
        Package
    }
    public CollectTypes CollectType;
    public int MoneyAmount = 50;

    private Transform parentTrfm;
    #endregion

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player")
        {
            return;
        }

        switch (CollectType)
        {
            case CollectTypes.Money:
                UiManager.Instance.FncPickedMoney(MoneyAmount);
                gameObject.SetActive(false);
                transform.parent = parentTrfm;
                break;
            case CollectTypes.Package:
                MissionManager.Instance.FncReceivePackage();
                gameObject.SetActive(false);
                break;
        }
    }

    public void FncParent(Transform parent)
    {
        parentTrfm = parent;
    }
}
