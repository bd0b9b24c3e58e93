using UnityEngine;

public class Health : MonoBehaviour
{
    public float TotalHealth = 100;
    public float CurrentHealth = 100;
    public float Damage = 10;

    /// <summary>
    /// Only the private health is lowered; CurrentHealth mirrors it and changing TotalHealth has no
    /// effect here.
    /// </summary>
    private float health = 100;

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "BulletPlayer")
        {
            health -= Damage;
            CurrentHealth = health;

            // Further hits keep firing the Dead trigger, since nothing stops them once health
            // reaches zero.
            if(health <= 0)
            {
                GetComponent<Animator>().SetTrigger("Dead");
            }
        }
    }
}
