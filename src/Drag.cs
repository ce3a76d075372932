/*
 * Makes a hand card draggable onto the battlefield for one team. While the card is dragged, its
 * face is hidden and a marker follows a raycast from the pointer, or sits at a fixed point when
 * the red side is AI-controlled. Spell cards, types 4 and 5, also show a radius indicator. On
 * release, if the drop point is clear of obstacles and the team's mana bar covers the cost, it
 * spawns the matching unit or spell, deducts the mana and asks the parent CycleController to bring
 * in the next card. The card face and marker are restored after every release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class Drag : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// myx, myy and myz hold the last drop position computed in OnDrag. OnEndDrag spawns at these
    /// values.
    /// </summary>
    float myx, myy, myz, orix, oriy, oriz;
    public Camera myCamera;
    public GameObject dragCard, content, pre1, pre2, pre3, pre4, LightningPrefab, WolfPrefab;
     
    public LayerMask unwalkableMask;
    private GameObject p1;
    /// <summary>
    /// Holds the four skeletons that a type 2 card spawns together.
    /// </summary>
    private GameObject[] p2;
    public int type;
    public int team;
    public int manaCost;

    public IARedTeam IARedTeam;

    private GameObject fireBallRadius, lightningRadius;
    private Image redManaImage;
    private Image blueManaImage;
    /// <summary>
    /// Found by the tag A and used to reach the ControlCenter.
    /// </summary>
    public GameObject a;

    void Start()
    {
        p2 = new GameObject[4];
        a = GameObject.FindGameObjectWithTag("A");
        redManaImage = GameObject.Find("RedManaBar").GetComponent<Image>();
        blueManaImage = GameObject.Find("BlueManaBar").GetComponent<Image>();
        fireBallRadius = GameObject.Find("FireballRadius");
        lightningRadius = GameObject.Find("LightningRadius");
    }

    void Update()
    {
    }

    public void OnDrag(PointerEventData eventdata)
    {
        // Team 1 and a human-controlled team 2 follow the pointer, while an AI-controlled team 2
        // places at a fixed spot.
        if (team == 1 || (team == 2 && IARedTeam.isIAEnabled == false))
        {
            content.SetActive(false);
            dragCard.SetActive(true);

            Ray ray = myCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {

            }
            // hit.point is read whether or not the ray hits anything. On a miss the default struct
            // gives (0, 0, 0), which puts the marker at the origin.
            myx = hit.point.x;
            // The height is fixed at 10, so the marker floats above the ground whatever the hit
            // height.
            myy = 10f;
            myz = hit.point.z;
            dragCard.transform.position = new Vector3(myx, myy, myz);

            // The radius indicators are shared scene objects moved under the marker at height 5,
            // so each shows where the spell will land.
            if (type == 4)
            {
                fireBallRadius.GetComponent<MeshRenderer>().enabled = true;
                fireBallRadius.transform.position = new Vector3(myx, 5, myz);
            }
            else if (type == 5)
            {
                lightningRadius.GetComponent<MeshRenderer>().enabled = true;
                lightningRadius.transform.position = new Vector3(myx, 5, myz);
            }
        }
        else if (team == 2 && IARedTeam.isIAEnabled == true)
        {
            content.SetActive(false);
            dragCard.SetActive(true);
            // The AI drop point is x 0, z 40, which falls inside red's z >= 10 deployment half.
            myx = 0f;
            myy = 10f;
            myz = 40f;
            dragCard.transform.position = new Vector3(myx, myy, myz);

            if (type == 4)
            {
                fireBallRadius.GetComponent<MeshRenderer>().enabled = true;
                fireBallRadius.transform.position = new Vector3(myx, 5, myz);
            }
            else if (type == 5)
            {
                lightningRadius.GetComponent<MeshRenderer>().enabled = true;
                lightningRadius.transform.position = new Vector3(myx, 5, myz);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventdata)
    {
        // newUnit is raised on every release, even one that spawns nothing.
        a.GetComponent<ControlCenter>().newUnit = true;

        // Drops within 3 units of anything on unwalkableMask are rejected with no mana spent, and
        // the card stays in hand.
        if (!Physics.CheckSphere(dragCard.transform.position, 3f, unwalkableMask))
        {
            if (team == 1)
            {
                // The bar fill runs from 0 to 1 for 0 to 10 mana, and the check is strict: at fill
                // 0.5 (5 mana) a 5-cost card is refused and a 4-cost card is allowed.
                if (blueManaImage.fillAmount * 10 > manaCost)
                {               
                    // Blue units may only be placed at z <= -10, on blue's half. Spells skip this
                    // check and can land anywhere.
                    if (dragCard.transform.position.z <= -10f && type != 4 && type != 5)
                    {
                        if (type == 1)
                        {
                            p1 = Instantiate(pre1, new Vector3(myx, 15f, myz), Quaternion.identity);
                            p1.GetComponent<Unit>().team = team;
                            // Buildings search for objects with this tag and aim at their parent,
                            // so this tag makes the unit a target for red towers.
                            p1.GetComponent<Unit>().myTag.tag = "Blue";
                            p1.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.blue;
                        }
                        else if(type == 2)
                        {
                            // Type 2 spawns four skeletons at the corners of a 4 by 4 square
                            // centred on the drop point.
                            p2[0] = Instantiate(pre2, new Vector3(myx + 2, 15f, myz + 2), Quaternion.identity);
                            p2[1] = Instantiate(pre2, new Vector3(myx + 2, 15f, myz - 2), Quaternion.identity);
                            p2[2] = Instantiate(pre2, new Vector3(myx - 2, 15f, myz + 2), Quaternion.identity);
                            p2[3] = Instantiate(pre2, new Vector3(myx - 2, 15f, myz - 2), Quaternion.identity);

                            for(int i=0; i < 4; i++)
                            {
                                p2[i].GetComponent<Skeleton>().team = team;
                                p2[i].GetComponent<Skeleton>().myTag.tag = "Blue";
                                p2[i].GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.blue;
                            }
                        }
                        else if(type == 3)
                        {
                            p1 = Instantiate(pre3, new Vector3(myx, 15f, myz), Quaternion.identity);
                            p1.GetComponent<Shooter>().team = team;
                            p1.GetComponent<Shooter>().myTag.tag = "Blue";
                            p1.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.blue;
                        }
                        else if(type == 6)
                        {
                            p1 = Instantiate(WolfPrefab, new Vector3(myx, 15f, myz), Quaternion.identity);
                            p1.GetComponent<Wolf>().team = team;
                            p1.GetComponent<Wolf>().myTag.tag = "Blue";
                            p1.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.blue;
                        }

                        // Cost is removed as a fraction of the bar: a 4-cost card takes 0.4 off
                        // the fill.
                        blueManaImage.fillAmount -= manaCost / 10f;
                        // The hand rotates only after a successful spawn, so refused drops leave
                        // the deck order unchanged.
                        transform.parent.GetComponent<CycleController>().CycleNextCard(type);
                    }
                    else if(type == 4 || type == 5)
                    {
                        if(type == 4)
                        {
                            p1 = Instantiate(pre4, new Vector3(myx, 5f, myz), Quaternion.identity);
                            p1.GetComponent<Fireball>().team = team;
                            // After 0.06 seconds the coroutine turns off the spell's collider, so
                            // the blast only makes contact briefly. The fireball object itself is
                            // removed after 2 seconds and the lightning after 1.5.
                            StartCoroutine(WaitBeforeContinue());
                            Destroy(p1, 2);
                        }
                        else if(type == 5)
                        {
                            p1 = Instantiate(LightningPrefab, new Vector3(myx, 30f, myz), Quaternion.identity);
                            p1.GetComponent<Lightning>().team = team;
                            StartCoroutine(WaitBeforeContinue());
                            Destroy(p1, 1.5f);
                        }

                        blueManaImage.fillAmount -= manaCost / 10f;
                        transform.parent.GetComponent<CycleController>().CycleNextCard(type);
                    }
                }               
            }
            else if(team == 2)
            {
                if(redManaImage.fillAmount * 10 > manaCost)
                {
                    // Red follows the same rules on the other half: deployment needs z >= 10, and
                    // red units are turned 180 degrees to face blue.
                    if (dragCard.transform.position.z >= 10f && type != 4 && type != 5)
                    {
                        if (type == 1)
                        {
                            p1 = Instantiate(pre1, new Vector3(myx, 15f, myz), Quaternion.identity);
                            p1.GetComponent<Unit>().team = team;
                            p1.transform.rotation = Quaternion.Euler(0,180,0);
                            p1.GetComponent<Unit>().myTag.tag = "Red";
                            p1.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.red;
                        }
                        else if (type == 2)
                        {
                            p2[0] = Instantiate(pre2, new Vector3(myx + 2, 15f, myz + 2), Quaternion.identity);
                            p2[1] = Instantiate(pre2, new Vector3(myx + 2, 15f, myz - 2), Quaternion.identity);
                            p2[2] = Instantiate(pre2, new Vector3(myx - 2, 15f, myz + 2), Quaternion.identity);
                            p2[3] = Instantiate(pre2, new Vector3(myx - 2, 15f, myz - 2), Quaternion.identity);

                            for (int i = 0; i < 4; i++)
                            {
                                p2[i].GetComponent<Skeleton>().team = team;
                                p2[i].transform.rotation = Quaternion.Euler(0, 180, 0);
                                p2[i].GetComponent<Skeleton>().myTag.tag = "Red";
                                p2[i].GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.red;
                            }
                        }
                        else if (type == 3)
                        {
                            p1 = Instantiate(pre3, new Vector3(myx, 15f, myz), Quaternion.identity);
                            p1.GetComponent<Shooter>().team = team;
                            p1.transform.rotation = Quaternion.Euler(0, 180, 0);
                            p1.GetComponent<Shooter>().myTag.tag = "Red";
                            p1.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.red;
                        }
                        else if (type == 6)
                        {
                            p1 = Instantiate(WolfPrefab, new Vector3(myx, 15f, myz), Quaternion.identity);
                            p1.GetComponent<Wolf>().team = team;
                            p1.transform.rotation = Quaternion.Euler(0, 180, 0);
                            p1.GetComponent<Wolf>().myTag.tag = "Red";
                            p1.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.red;
                        }

                        redManaImage.fillAmount -= manaCost / 10f;
                        transform.parent.GetComponent<CycleController>().CycleNextCard(type);
                    }
                    else if (type == 4 || type == 5)
                    {
                        if (type == 4)
                        {
                            p1 = Instantiate(pre4, new Vector3(myx, 5f, myz), Quaternion.identity);
                            p1.GetComponent<Fireball>().team = team;
                            StartCoroutine(WaitBeforeContinue());
                            Destroy(p1, 2);
                        }
                        else if (type == 5)
                        {
                            p1 = Instantiate(LightningPrefab, new Vector3(myx, 30f, myz), Quaternion.identity);
                            p1.GetComponent<Lightning>().team = team;
                            StartCoroutine(WaitBeforeContinue());
                            Destroy(p1, 1.5f);
                        }

                        redManaImage.fillAmount -= manaCost / 10f;
                        transform.parent.GetComponent<CycleController>().CycleNextCard(type);
                    }
                }
            }
        }
        // This restore runs after every release, whether or not anything was spawned.
        content.SetActive(true);
        dragCard.SetActive(false);
        // Only the indicator that matches this card's type is hidden again.
        if (type == 4)
        {
            fireBallRadius.GetComponent<MeshRenderer>().enabled = false;
        }
        else if (type == 5)
        {
            lightningRadius.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    public void OnBeginDrag(PointerEventData eventdata)
    {

    }

    /// <summary>
    /// The coroutine reads p1 when it resumes, so it acts on whichever object p1 refers to at that
    /// moment.
    /// </summary>
    IEnumerator WaitBeforeContinue()
    {
        yield return new WaitForSeconds(0.06f);
        p1.GetComponent<CapsuleCollider>().enabled = false;
    }
}
