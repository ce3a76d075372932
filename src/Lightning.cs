/*
 * Deals fixed damage to an enemy it touches and plays its sound when the saved settings enable
 * effects: 159 to units and 56 to buildings. The checks run in order, and the first matching
 * component decides the target.
 */
using UnityEngine;
using UnityEngine.AI;

public class Lightning : MonoBehaviour {
    public int team;
    public AudioSource audio;
    private DataController dataController;
    private PlayerProgress playerProgress;


    // Use this for initialization
    void Start () {
        dataController = FindObjectOfType<DataController>();
        playerProgress = dataController.GetPlayerProgress();
        // Both casings are accepted because the setting is stored as text.
        if (playerProgress.isSfxEnabled == "true" || playerProgress.isSfxEnabled == "True"){
            this.audio.Play();
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnCollisionEnter(Collision collision)
    {
        // A same-team unit is matched here but ignored, so later checks on the same object are
        // skipped.
        if (collision.gameObject.GetComponent<Unit>()) {
			if (this.team != collision.gameObject.GetComponent<Unit>().team)
				collision.gameObject.GetComponent<Unit>().getHit(159);
		}

		else if(collision.gameObject.GetComponent<Skeleton>()) {
			if (this.team != collision.gameObject.GetComponent<Skeleton>().team)
				collision.gameObject.GetComponent<Skeleton>().getHit(159);
		}

		else if(collision.gameObject.GetComponent<Shooter>()) {
			if (this.team != collision.gameObject.GetComponent<Shooter>().team)
				collision.gameObject.GetComponent<Shooter>().getHit(159);
		}

		else if(collision.gameObject.GetComponent<Wolf>()) {
			if (this.team != collision.gameObject.GetComponent<Wolf>().team)
				collision.gameObject.GetComponent<Wolf>().getHit(159);
        }

		else if(collision.gameObject.GetComponent<Building>() && this.team != collision.gameObject.GetComponent<Building>().team) {
			collision.gameObject.GetComponent<Building>().getHit(56);
        }
    }
}
