/*
 * A tower that fires Cannon projectiles at the nearest opposing unit and tracks its own health.
 * Update only acts once the hitSpeed timer has elapsed. It shoots if the current target is in
 * range, and otherwise rebuilds the enemy list from tagged objects and picks the closest. getHit
 * lowers life and updates the health text and bar. On death it removes the building, flags the
 * ControlCenter to refresh its grid and adds a point to the score of the side opposite this
 * building's team.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Building : MonoBehaviour
{
    public float life, maxLife = 2534, range = 45f, hitSpeed = 1.2f;
    public int team;
    public GameObject myBuilding;
    public List<Transform> enemy;
    public Transform target;
    public GameObject projectile;
    public Transform spawnPoint;
    private float myTimer;
    private GameObject c1;
    public GameObject a;
    public Text lifeText;
    public Image lifeImage;
    
    void Start()
    {
        life = maxLife;
        enemy = new List<Transform>();
    }

    void Update()
    {
        myTimer += Time.deltaTime;
        // The timer resets only when a shot is fired, so once the interval has passed the building
        // retries targeting every frame until it can shoot.
        if (myTimer >= hitSpeed)
        {
            if (target != null)
            {
                // The range test is an axis-aligned square on x and z, not a circle: with range 45
                // at x=0 and z=0, a target at (44, _, 44) is accepted although it is about 62
                // units away.
                if (transform.position.x - range < target.position.x && transform.position.x + range > target.position.x 
                    && transform.position.z - range < target.position.z && transform.position.z + range > target.position.z)
                {
                    // Resetting here keeps the firing rate at one shot per hitSpeed seconds, 1.2
                    // by default.
                    myTimer = 0;
                    c1 = Instantiate(projectile, spawnPoint.position, Quaternion.identity);
                    c1.GetComponent<Cannon>().team = team;
                    c1.GetComponent<Cannon>().target = target;
                }
                else
                {
                    AddAllEnemy();
                    targetEnemy();
                }
            }
            else
            {
                AddAllEnemy();
                targetEnemy();
            }
        }
    }

    public void getHit(float getDamage)
    {
        if (life > 0)
        {
            life -= getDamage;

            if (life <= 0)
            {
                Destroy(myBuilding);
                a.GetComponent<ControlCenter>().refreshGrid = true;
                if (team == 1)
                    a.GetComponent<ControlCenter>().redScore += 1;
                else if (team == 2)
                    a.GetComponent<ControlCenter>().blueScore += 1;
                Destroy(this.gameObject);
            }
        }
        lifeText.text = life.ToString();
        lifeImage.fillAmount = life / maxLife;
    }

    void AddAllEnemy()
    {
        enemy.Clear();
        GameObject[] go;
        if (team == 1)
        {
            // Team 1 hunts objects tagged Red and any other team value hunts Blue. The tagged
            // objects are markers, and their parent transforms are stored as the enemies.
            go = GameObject.FindGameObjectsWithTag("Red");
        }
        else
        {
            go = GameObject.FindGameObjectsWithTag("Blue");
        }
        foreach (GameObject target in go)
        {
            AddEnemy(target.transform.parent);
        }
    }
    void AddEnemy(Transform myEnemy)
    {
        enemy.Add(myEnemy);
    }

    void sortTargetByDistance()
    {
        enemy.Sort(delegate (Transform t1, Transform t2)
        {
            return Vector3.Distance(t1.position, this.transform.position)
            .CompareTo(Vector3.Distance(t2.position, this.transform.position));
        });
    }

    void targetEnemy()
    {
        // If no enemies are found, the previous target is kept, even if it is null, and the search
        // runs again on the next frame.
        if (enemy.Count > 0)
        {
            sortTargetByDistance();
            target = enemy[0];
        }
    }
}
