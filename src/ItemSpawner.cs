/*
 * Spawns random item prefabs on a circle of radius spawnRadius around the world origin, on a
 * jittered timer, while bIsActive is set. Each spawned item gets a random spin. There is no
 * progress or game-speed gate here.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSpawner : MonoBehaviour
{
    public List<GameObject> items;
    public bool bIsActive = false;
    public float spawnRadius = 10.0f;

    private float nextSpawn;
    public float baseSpawnTimer = 5.0f;
    public float rotationRandom = 1.0f;
    public float spawnTimeRandomize = 1.0f;

    private void SetNextSpawnTime()
    {
        float nextTime = baseSpawnTimer + Random.Range(-spawnTimeRandomize, spawnTimeRandomize);
        nextSpawn = Time.time + nextTime;
    }

    private void Update()
    {
        if (bIsActive && nextSpawn <= Time.time)
        {
            Spawn();
        }
    }

    private GameObject GetRandomItem()
    {
        if (items.Count > 0)
        {
            return items[Random.Range(0, items.Count)];
        }
        else return null;
    }

    private void Spawn()
    {
        // Normalizing a random point in the square gives a unit direction, but the directions are
        // not evenly spread over angles. If both components come out zero, the direction stays
        // zero and the item appears at the origin.
        Vector2 Direction = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized;

        GameObject item = GetRandomItem();

        if (item != null)
        {
            GameObject spawnedItem = Instantiate(item, new Vector3(Direction.x, Direction.y, 0) * spawnRadius, Quaternion.identity);
            // The prefab must have a Rigidbody2D at its root. The torque lies between
            // -rotationRandom and rotationRandom.
            spawnedItem.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-rotationRandom, rotationRandom));
        }
        SetNextSpawnTime();
    }
}
