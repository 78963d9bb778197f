/*
 * Serializable record of one asteroid's position, size, speed, direction and hit count.
 */
using UnityEngine;

[System.Serializable]
public class AsteroidInfo
{
    public Vector2 position;
    public float radius, speed;
    public Asteroid.AsteroidMoveDirection direction;
    public int hitsToDestroy;
}
