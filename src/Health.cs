using UnityEngine;

public class Health : MonoBehaviour
{
    public float TotalHealth = 100;
    public float CurrentHealth = 100;
    public float Damage = 10;

    /// <summary>
    /// Hits lower CurrentHealth and the private health mirrors it; changing TotalHealth has no
    /// effect here.
    /// </summary>
    private float health = 100;

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "BulletPlayer" && CurrentHealth > 0)
        {
            CurrentHealth -= Damage;
            health = CurrentHealth;

            // Hits after health reaches zero are ignored, so the Dead trigger fires once.
            if(health <= 0)
            {
                GetComponent<Animator>().SetTrigger("Dead");
            }
        }
    }
}
