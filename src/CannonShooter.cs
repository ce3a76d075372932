/*
 * Moves a projectile toward its target every frame and plays its sound when the saved settings
 * enable effects. When it hits an enemy it deals a fixed 176 damage. Start reads the settings
 * once. Update steers the projectile and removes it once the target is gone. OnCollisionEnter
 * applies the damage and destroys the projectile.
 */
using UnityEngine;
using UnityEngine.AI;

public class CannonShooter : MonoBehaviour {

    public Transform target;
    public int team;
    public AudioSource audio;
    private DataController dataController;
    private PlayerProgress playerProgress;

    // Use this for initialization
    void Start () {
        dataController = FindObjectOfType<DataController>();
        playerProgress = dataController.GetPlayerProgress();
        // The setting is stored as text, so both casings are accepted, which covers the "True"
        // that bool.ToString produces.
        if (playerProgress.isSfxEnabled == "true" || playerProgress.isSfxEnabled == "True"){
            this.audio.Play();
        }
    }

	// Update is called once per frame
	void Update () {
        if (this.target == null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            // Covers 10% of the remaining gap each frame: from 10 units away it is 9 after one
            // frame and 8.1 after two, slowing as it closes in.
            this.transform.position = Vector3.Lerp(this.transform.position, target.position, 0.1f);
        }
	}

    private void OnCollisionEnter(Collision collision)
    {
        // The checks run in order and only the first matching component counts. The projectile is
        // destroyed on touching any of these kinds, even a same-team one, while other colliders
        // leave it intact.
        if (collision.gameObject.GetComponent<Unit>())
        {
            if (this.team != collision.gameObject.GetComponent<Unit>().team)
                collision.gameObject.GetComponent<Unit>().getHit(176);
            Destroy(this.gameObject);
        }

        else if (collision.gameObject.GetComponent<Skeleton>())
        {
            if (this.team != collision.gameObject.GetComponent<Skeleton>().team)
                collision.gameObject.GetComponent<Skeleton>().getHit(176);
            Destroy(this.gameObject);
        }

        else if (collision.gameObject.GetComponent<Shooter>())
        {
            if (this.team != collision.gameObject.GetComponent<Shooter>().team)
                collision.gameObject.GetComponent<Shooter>().getHit(176);
            Destroy(this.gameObject);
        }

        else if (collision.gameObject.GetComponent<Wolf>())
        {
            if (this.team != collision.gameObject.GetComponent<Wolf>().team)
                collision.gameObject.GetComponent<Wolf>().getHit(176);
            Destroy(this.gameObject);
        }

        else if (collision.gameObject.GetComponent<Building>())
        {
            if (this.team != collision.gameObject.GetComponent<Building>().team)
                collision.gameObject.GetComponent<Building>().getHit(176);
            Destroy(this.gameObject);
        }
    }
}
