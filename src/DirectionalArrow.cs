using UnityEngine;

/// <summary>
/// Stays above the player (above the vehicle while riding a bike) and turns toward the mission
/// target; with no target its arrow (child 0) is hidden.
/// </summary>
public class DirectionalArrow : MonoBehaviour
{
    #region Variables
    public float Height = 3f;

    private GameObject target;
    private Transform player;
    private bool isRidingBike;
    #endregion

    private void Start()
    {
        player = FindObjectOfType<TPSCharacter>().transform;
        FncFindTarget(target);
    }

    private void LateUpdate()
    {
        Transform follow = isRidingBike ? PlayerManager.Instance.CurrentVehicle.transform : player;
        transform.position = follow.position + Vector3.up * Height;

        if (target)
        {
            Vector3 direction = target.transform.position - transform.position;
            direction.y = 0;
            if (direction.sqrMagnitude > 0.0001f)
            {
                transform.rotation = Quaternion.LookRotation(direction);
            }
        }
    }

    public GameObject Target
    {
        get { return target; }
    }

    public void FncFindTarget(GameObject newTarget)
    {
        target = newTarget;
        transform.GetChild(0).gameObject.SetActive(newTarget != null);
    }

    public void FncRidingBike(bool isRiding)
    {
        isRidingBike = isRiding;
    }
}
