/*
 * Relays this object's 2D trigger entries to the linked obstacle, which checks for the player tag
 * and runs its collision action.
 */
using UnityEngine;

public class LevelObstacleCollisionNotifier : MonoBehaviour {

    public LevelObstacle obstacle;

    void OnTriggerEnter2D(Collider2D collider)
    {
        obstacle.OnTriggerEnter2D(collider);
    }
}
