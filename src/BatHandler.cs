/*
 * Applies melee damage when this weapon's trigger touches an enemy or civilian during the punch
 * animation. The amount comes from WeaponHandler on the root object. A child named BaseballBat
 * uses Weapons[1], and any other uses Weapons[0]. Enemies that are not alert take double, while
 * civilians take the base amount.
 */
using UnityEngine;

public class BatHandler : MonoBehaviour
{
    private Animator animator;
    public float Damage = 10f;
    private WeaponHandler weaponHandlerScript;

    // Use this for initialization
    void Start ()
    {
        animator = GetComponentInParent<Animator>();
        weaponHandlerScript = transform.root.GetComponent<WeaponHandler>();
	}

    private void OnTriggerEnter(Collider other)
    {
        // Only layer index 1 of the parent Animator is checked, and only on entry. Touching in
        // another state deals nothing, and staying inside does not retry.
        if(GetComponentInParent<Animator>().GetCurrentAnimatorStateInfo(1).IsName("Bat.Punch")) //Applies the damage when the correct animation is playing
        {
            if(other.GetComponent<EnemyHandler>())
            {
                if(gameObject.name == "BaseballBat")
                {
                    // Example: with BulletDamage 25, an unaware enemy takes 50 and an alert one
                    // takes 25.
                    if(other.GetComponent<EnemyHandler>().IsAlert == false)
                    {
                        other.GetComponent<DamageHandler>().FncApplyDamage(weaponHandlerScript.Weapons[1].BulletDamage * 2);
                    }
                    else
                    {
                        other.GetComponent<DamageHandler>().FncApplyDamage(weaponHandlerScript.Weapons[1].BulletDamage);
                    }
                }
                else
                {
                    if (other.GetComponent<EnemyHandler>().IsAlert == false)
                    {
                        other.GetComponent<DamageHandler>().FncApplyDamage(weaponHandlerScript.Weapons[0].BulletDamage * 2); //Bum Bag turns off IsAlert so we are checking it here
                    }
                    else
                    {
                        other.GetComponent<DamageHandler>().FncApplyDamage(weaponHandlerScript.Weapons[0].BulletDamage);
                    }
                }
            }

            if(other.GetComponent<CivilianAI>())
            {
                if (gameObject.name == "BaseballBat")
                {
                    other.GetComponent<DamageHandler>().FncApplyDamage(weaponHandlerScript.Weapons[1].BulletDamage);
                }
                else
                {
                    other.GetComponent<DamageHandler>().FncApplyDamage(weaponHandlerScript.Weapons[0].BulletDamage);
                }
            }
        }
    }
}
