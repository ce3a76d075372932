/*
 * Damages an enemy it touches and plays its sound when the saved settings enable effects. Units
 * take 572 and buildings take 201. The component checks run in order and only the first match is
 * hit.
 */
using UnityEngine;
using UnityEngine.AI;

public class Fireball : MonoBehaviour {

    public int team;
    public AudioSource audio;
    private DataController dataController;
    private PlayerProgress playerProgress;

    // Use this for initialization
    void Start () {
        dataController = FindObjectOfType<DataController>();
        playerProgress = dataController.GetPlayerProgress();
        // Accepts either casing of the stored text, matching what bool.ToString produces.
        if (playerProgress.isSfxEnabled == "true" || playerProgress.isSfxEnabled == "True"){
            this.audio.Play();
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnCollisionEnter(Collision collision)
    {
        // Unlike the cannon projectile, this method does not destroy the fireball on a hit.
        if (collision.gameObject.GetComponent<Unit>())
        {
            if (this.team != collision.gameObject.GetComponent<Unit>().team)
                collision.gameObject.GetComponent<Unit>().getHit(572);
        }

        else if (collision.gameObject.GetComponent<Skeleton>())
        {
            if (this.team != collision.gameObject.GetComponent<Skeleton>().team)
                collision.gameObject.GetComponent<Skeleton>().getHit(572);
        }

        else if (collision.gameObject.GetComponent<Shooter>())
        {
            if (this.team != collision.gameObject.GetComponent<Shooter>().team)
                collision.gameObject.GetComponent<Shooter>().getHit(572);
        }

        else if (collision.gameObject.GetComponent<Wolf>())
        {
            if(this.team!= collision.gameObject.GetComponent<Wolf>().team)
                collision.gameObject.GetComponent<Wolf>().getHit(572);
        }

        else if(collision.gameObject.GetComponent<Building>() && this.team != collision.gameObject.GetComponent<Building>().team)
        {
            collision.gameObject.GetComponent<Building>().getHit(201);
        }
    }
}
