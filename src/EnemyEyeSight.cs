using UnityEngine;

/// <summary>
/// Vision trigger that reports detection to the parent EnemyHandler when the player is in the
/// trigger with a clear line of sight.
/// </summary>
public class EnemyEyeSight : MonoBehaviour
{
    private EnemyHandler enemyHandlerScript;

    void Awake()
    {
        enemyHandlerScript = GetComponentInParent<EnemyHandler>();
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            Vector3 relPlayerPos = other.transform.position - transform.position;
            RaycastHit hit;

            // The ray has no length limit; anything hit first other than the player counts as
            // blocking.
            if (Physics.Raycast(transform.position, relPlayerPos, out hit))
            {
                //No obstacles between eye and player
                if (hit.transform.tag == "Player")
                {
                    //Player is detected, send state
                    enemyHandlerScript.FncEnemyWarnState(Values.EnemySeePlayer);
                }
                else
                {
                    //Player is not detected, obstacles
                    enemyHandlerScript.FncEnemyWarnState(Values.EnemyCannotSeePlayer);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        //Player left the sight
        if (other.GetComponent<TPSCharacter>())
        {
            //Player is not detected
            enemyHandlerScript.FncEnemyWarnState(Values.EnemyCannotSeePlayer);
        }
    }
}
