/*
 * Reacts to the first trigger contact from an object tagged Explosion by showing flames and adding
 * 500 to the score. Later hits are ignored until Reset hides the flames and clears the flag.
 */
using UnityEngine;

public class VehicleHealth : ALRORIOList<VehicleHealth>
{
    public GameObject flames;

    /// <summary>
    /// Set after the first counted hit so that later explosions add no more score.
    /// </summary>
    bool hitBefore = false;

    private void OnTriggerEnter(Collider col)
    {
        if ((col.collider.tag == "Explosion") && (!hitBefore))
        {
            Debug.Log("We got hit!");
            EnableFlames();
            AddScore();
            HasBeenHit();
        }
    }

    private void HasBeenHit()
    {
        hitBefore = true;
    }

    private void ResetHitBool()
    {
        hitBefore = false;
    }

    private void EnableFlames()
    {
        flames.SetActive(true);
    }

    private void DisableFlames()
    {
        flames.SetActive(false);
    }
    private void AddScore()
    {
        ReferenceManager.I.scoreSystem.AddScore(500);
    }

    public void Reset()
    {
        DisableFlames();
        ResetHitBool();
    }
}
