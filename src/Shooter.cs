using UnityEngine;

/// <summary>
/// The shooter, card type 3. Instead of hitting directly it fires its CannonShooter projectile.
/// </summary>
public class Shooter : Troop
{
    public GameObject projectile;

    protected override int cardType
    {
        get
        {
            return 3;
        }
    }

    /// <summary>
    /// The shot starts just outside this troop's collider, toward the enemy, because touching any
    /// troop of its own team destroys it.
    /// </summary>
    protected override void Attack(Transform enemy)
    {
        Vector3 direction = new Vector3(enemy.position.x - transform.position.x, 0, enemy.position.z - transform.position.z).normalized;
        float gap = GetComponent<CapsuleCollider>().radius + projectile.GetComponent<CapsuleCollider>().radius + 0.1f;
        GameObject shot = Instantiate(projectile, transform.position + direction * gap, Quaternion.identity);
        shot.GetComponent<CannonShooter>().team = team;
        shot.GetComponent<CannonShooter>().target = enemy;
    }
}
