/*
 * Subtracts damage from a hit-point count and logs a lost game as an error whenever the count is
 * at or below zero after a hit.
 */
using UnityEngine;

public class Health : ALRORIOSingleton<Health>
{
    public int health = 100;
    public int damage;

    public void _Health(int amount)
    {
        health -= amount;
        if (health <= 0)
        {
            LoseGame();
        }
    }

    public void Damage(int amount)
    {
        _Health(amount);
    }
    
    public void LoseGame()
    {
        Debug.LogError("Lost Game");
    }

}
