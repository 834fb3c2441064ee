/*
 * Spawns a random debris prefab at a random point inside a rectangle, on a jittered timer. It only
 * spawns while bIsActive is set and while the shared background gameProgress is at or below
 * stopSpawningDebrisAt. Update checks these conditions every frame, and Spawn places the object
 * and schedules the next attempt.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebrisSpawner : MonoBehaviour
{
    public List<GameObject> debris;
    public bool bIsActive = false;

    public float baseSpawnTimer = 5.0f;
    public float spawnTimeRandomize = 1.0f;

    public Vector2 minSpawn = new Vector2(-22.0f, 9.0f);
    public Vector2 maxSpawn = new Vector2(22.0f, -9.0f);
    public float stopSpawningDebrisAt = 0.7f;

    private float nextSpawn;

    private void SetNextSpawnTime()
    {
        // With the defaults the gap is 5 ± 1, so 4 to 6 seconds. nextSpawn starts at 0, so the
        // first spawn comes on the first frame where the conditions hold.
        float nextTime = baseSpawnTimer + Random.Range(-spawnTimeRandomize, spawnTimeRandomize);
        nextSpawn = Time.time + nextTime;
    }

    private void Update()
    {
        
        if (bIsActive && BackgroundController.inst.gameProgress <= stopSpawningDebrisAt && nextSpawn <= Time.time)
        {
            Spawn();
        }
    }

    private GameObject GetRandomDebris()
    {
        if (debris.Count > 0)
        {
            return debris[Random.Range(0, debris.Count)];
        }
        else return null;
    }

    private void Spawn()
    {
        float xPos = Random.Range(minSpawn.x, maxSpawn.x);
        float yPos = Random.Range(minSpawn.y, maxSpawn.y);

        GameObject debris = GetRandomDebris();

        // A spawn is skipped, not retried, when gameSpeed is not exactly 1. The timer is still
        // reset below, so the next try waits a full interval.
        if (debris != null && BackgroundController.inst.gameSpeed == 1.0f)
        {
            Instantiate(debris, new Vector3(xPos, yPos, 0), Quaternion.identity);
        }
        SetNextSpawnTime();
    }
}
