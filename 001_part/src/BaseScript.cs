/*
 * Tracks a base's health and enemy flag; damage subtracts directly from health.
 */
using UnityEngine;

public class BaseScript : MonoBehaviour {
    public bool enemyBase;
    public float health;
    public float maxHealth;

    public void ReceiveDamage(float damage) {
        health -= damage;

    }
}
