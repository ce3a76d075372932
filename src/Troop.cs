using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What every troop shares. Drag sets team and tags the myTag child "Blue" or "Red"; life, speed,
/// range and damage come from the troop's card in the catalogue. A troop walks a Grid path to its
/// nearest enemy and, once in range, attacks it every hitSpeed seconds.
/// </summary>
public abstract class Troop : MonoBehaviour
{
    public int team;
    public GameObject myTag;
    public float life, speed, range, damage, hitSpeed = 1f;
    public Transform target;
    private List<Vector3> path;
    private int pathIndex;
    private float myTimer;
    private ControlCenter controlCenter;
    private Pathfinding pathfinding;

    /// <summary>
    /// The card type that Drag spawns this troop for.
    /// </summary>
    protected abstract int cardType { get; }

    /// <summary>
    /// Troops other than the giant take enemy troops as well as towers.
    /// </summary>
    protected virtual bool attacksTroops
    {
        get
        {
            return true;
        }
    }

    void Start()
    {
        foreach (Card card in FindObjectOfType<DataController>().GetCurrentCollectionData().collection)
        {
            if (card.type == cardType)
            {
                life = card.hitPoints;
                speed = card.speed;
                range = card.range;
                damage = card.damage;
            }
        }
        GameObject a = GameObject.FindGameObjectWithTag("A");
        controlCenter = a.GetComponent<ControlCenter>();
        pathfinding = a.GetComponent<Pathfinding>();
    }

    /// <summary>
    /// A target is picked when there is none or it is gone, and again while a new unit was just
    /// dropped. A path is searched only when the target changes.
    /// </summary>
    void Update()
    {
        myTimer += Time.deltaTime;
        if (target == null || controlCenter.newUnit)
        {
            Transform nearest = FindNearestEnemy();
            if (nearest != target)
            {
                target = nearest;
                path = target == null ? null : pathfinding.FindPath(transform.position, target.position);
                pathIndex = 0;
            }
        }
        if (target == null)
        {
            return;
        }

        // Range is measured on the ground from this troop to the edge of the target's collider.
        if (FlatDistance(target.position) - target.GetComponent<CapsuleCollider>().radius <= range)
        {
            if (myTimer >= hitSpeed)
            {
                myTimer = 0;
                Attack(target);
            }
            return;
        }

        // With no path found the troop walks straight at the target.
        Vector3 goal = path != null && pathIndex < path.Count ? path[pathIndex] : target.position;
        float step = speed * Time.deltaTime;
        if (FlatDistance(goal) <= step)
        {
            transform.position = new Vector3(goal.x, transform.position.y, goal.z);
            pathIndex++;
        }
        else
        {
            Vector3 direction = new Vector3(goal.x - transform.position.x, 0, goal.z - transform.position.z).normalized;
            transform.position = transform.position + direction * step;
        }
    }

    /// <summary>
    /// Enemy troops are found by tag, as Building does, and enemy towers are the Buildings of the
    /// other team.
    /// </summary>
    Transform FindNearestEnemy()
    {
        List<Transform> enemies = new List<Transform>();
        if (attacksTroops)
        {
            foreach (GameObject enemyTag in GameObject.FindGameObjectsWithTag(team == 1 ? "Red" : "Blue"))
            {
                enemies.Add(enemyTag.transform.parent);
            }
        }
        foreach (Building building in FindObjectsOfType<Building>())
        {
            if (building.team != team)
            {
                enemies.Add(building.transform);
            }
        }

        Transform nearest = null;
        foreach (Transform enemy in enemies)
        {
            if (nearest == null || FlatDistance(enemy.position) < FlatDistance(nearest.position))
            {
                nearest = enemy;
            }
        }
        return nearest;
    }

    float FlatDistance(Vector3 point)
    {
        return Vector3.Distance(new Vector3(point.x, 0, point.z), new Vector3(transform.position.x, 0, transform.position.z));
    }

    protected virtual void Attack(Transform enemy)
    {
        if (enemy.GetComponent<Building>())
        {
            enemy.GetComponent<Building>().getHit(damage);
        }
        else
        {
            enemy.GetComponent<Troop>().getHit(damage);
        }
    }

    /// <summary>
    /// As with towers, a troop whose life reaches zero is destroyed.
    /// </summary>
    public void getHit(float getDamage)
    {
        life -= getDamage;
        if (life <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
