/*
 * A projectile spawned by Building that homes in on its assigned target and deals 90 damage when
 * it touches an opposing unit or building. Start plays its sound only when the stored sfx setting
 * reads "true" or "True". Each frame it moves part of the way toward the target, and it destroys
 * itself as soon as that target no longer exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Cannon : MonoBehaviour
{

    public Transform target;
    public int team;
    public AudioSource audio;
    private DataController dataController;
    private PlayerProgress playerProgress;

    void Start()
    {
        dataController = FindObjectOfType<DataController>();
        playerProgress = dataController.GetPlayerProgress();
        if (playerProgress.isSfxEnabled == "true" || playerProgress.isSfxEnabled == "True")
        {
            audio.Play();
        }
    }

    void Update()
    {
        if (target == null)
        {
            Destroy(this.gameObject);
            return;
        }
        // A fixed Lerp factor of 0.1 per frame closes a tenth of the remaining gap each frame:
        // from 100 units away it moves 10, then 9, then 8.1, so speed depends on frame rate.
        transform.position = Vector3.Lerp(transform.position, target.position, 0.1f);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Component types are checked in this order, and only the first match is considered.
        // Hitting a friendly object of these types still destroys the projectile. Objects with
        // none of these components leave it flying.
        if (collision.gameObject.GetComponent<Unit>())
        {
            if (team != collision.gameObject.GetComponent<Unit>().team)
            {
                collision.gameObject.GetComponent<Unit>().getHit(90);
            }
            Destroy(this.gameObject);
        }
        else if (collision.gameObject.GetComponent<Skeleton>())
        {
            if (team != collision.gameObject.GetComponent<Skeleton>().team)
            {
                collision.gameObject.GetComponent<Skeleton>().getHit(90);
            }
            Destroy(this.gameObject);
        }
        else if (collision.gameObject.GetComponent<Shooter>())
        {
            if (team != collision.gameObject.GetComponent<Shooter>().team)
            {
                collision.gameObject.GetComponent<Shooter>().getHit(90);
            }
            Destroy(this.gameObject);
        }
        else if (collision.gameObject.GetComponent<Wolf>())
        {
            if (team != collision.gameObject.GetComponent<Wolf>().team)
            {
                collision.gameObject.GetComponent<Wolf>().getHit(90);
            }
            Destroy(this.gameObject);
        }
        else if (collision.gameObject.GetComponent<Building>())
        {
            if (team != collision.gameObject.GetComponent<Building>().team)
            {
                collision.gameObject.GetComponent<Building>().getHit(90);
            }
            Destroy(this.gameObject);
        }
    }
}
