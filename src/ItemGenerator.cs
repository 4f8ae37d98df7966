/*
 * Spawns game items on independent timers, each taking a random prefab from its category and
 * placing it at a random x across the screen under one shared parent object. Awake records each
 * category's starting interval, Start begins every timer from the current time and may hand this
 * generator to a saved-game loader, and Update fires whichever timers are due unless pause, score
 * mode or the generate flag blocks it. A periodic ramp raises or lowers the speed added to new
 * items and shortens the intervals, each of which snaps back to its starting value past its own
 * threshold. StopGenerate ends spawning and removes everything spawned.
 */
using System;
using Localizations;
using UnityEngine;
using SyteTix;
using SyteTix.GARLALOR;
public class ItemGenerator : MonoBehaviour
{
    public GameObject[] diamondPrefabs;
    public GameObject[] killEnemyPrefabs;
    public GameObject[] killSkullPrefabs;
    public GameObject[] killAsteroidPrefabs;
    public GameObject[] killPrefabs;
    public GameObject[] healthPrefabs;
    public GameObject[] bonusPrefabs;

    public float killAsteroidSpawnTime;

    /// <summary>
    /// Starting spawn intervals copied in Awake; the ramp in Update restores an interval from these
    /// once it passes its lower threshold.
    /// </summary>
    private float _tempTimeDiamond;
    private float _tempTimekillEnemy;
    private float _tempTimekill;
    private float _tempTimekillSkull;
    private float _tempTimekillAsteroid;
    private float _tempTimeHealth;
    private float _tempTimeBonus;

    /// <summary>
    /// Extra speed added to each newly spawned Item; it rises and falls between about zero and just
    /// over 20 in steps of addSpeed.
    /// </summary>
    public float currentAddedSpeed;

    /// <summary>
    /// Set in Awake, so the most recently awakened generator is the one reached through this field.
    /// </summary>
    public static ItemGenerator mainItemGenerator;

    public bool generate = true;

    public GameObject spawnerParent;

    public float diamondSpawnTime = 1f;


    public float killEnemySpawnTime = 2f;
    public float killSpawnTime = 5;
    public float killSkullSpawnTime = 3f;



    public float healthSpawnTime = 10f;

    public float bonusSpawnTime = 6;

    public bool usingAddSpeed = true;
    public float timeForSpeedAnyObject = 5f;
    public float addSpeed = 0.1f;


    /// <summary>
    /// Last spawn time per category; lastTime belongs to diamonds and lastTimeTacking to the
    /// killPrefabs group.
    /// </summary>
    private float lastTime;
    private float lastTimeTacking;
    private float lastTimeKillEnemy;

    private float lastTimeKillSkull;
    private float lastTimeKillAsteroid;

    private float lastTimeHealth;
    private float lastTimeSpeed;
    private float lastTimeBonus;


    private bool inverse;

    void Awake()
    {
        mainItemGenerator = this;

        _tempTimeDiamond = diamondSpawnTime;
        _tempTimekillEnemy = killEnemySpawnTime;
        _tempTimeHealth = healthSpawnTime;
        _tempTimekill = killSpawnTime;
        _tempTimeBonus = bonusSpawnTime;
        _tempTimekillSkull = killSkullSpawnTime;
        _tempTimekillAsteroid = killAsteroidSpawnTime;
        // Every spawned item is parented here, so destroying this one object in StopGenerate
        // removes them all together.
        spawnerParent = new GameObject("ItemSpawnParent");
        spawnerParent.transform.SetParent(transform);


    }

    void Start()
    {
        // Starting every timer at the current time makes each category wait one full interval
        // before its first spawn.
        lastTime = Time.time;
        lastTimeTacking = Time.time;
        lastTimeHealth = Time.time;
        lastTimeBonus = Time.time;

        lastTimeKillEnemy = Time.time;
        lastTimeKillSkull = Time.time;
        lastTimeKillAsteroid = Time.time;
        lastTimeSpeed = Time.time;

        LoadGameObects();
    }

    private void LoadGameObects()
    {
        // The flag is cleared here, so one request loads the saved game once rather than on every
        // later scene start.
        if (!Variable.sceneLoadGame)
            return;

        Variable.sceneLoadGame = false;

        GameSave.LoadGameInFile(FindObjectOfType<Player>(), this, FindObjectOfType<PlayerScores>());

    }

    void Update()
    {
        if (Pause.pause || Variable.scoreMode || !generate)
            return;

        if (Time.time > lastTime + diamondSpawnTime)
        {
            SpawnObject(diamondPrefabs[UnityEngine.Random.Range(0, diamondPrefabs.Length)]);
            lastTime = Time.time;
        }

        if (Time.time > lastTimeKillSkull + killSkullSpawnTime)
        {
            // The skull timer still resets while skulls are disabled, so turning them back on does
            // not cause an immediate spawn.
            if (!PlayerScores.mainPlayerScores.usingDisableSkull)
                SpawnObject(killSkullPrefabs[UnityEngine.Random.Range(0, killSkullPrefabs.Length)]);
            lastTimeKillSkull = Time.time;
        }

        if (Time.time > lastTimeKillAsteroid + killAsteroidSpawnTime)
        {
            SpawnObject(killAsteroidPrefabs[UnityEngine.Random.Range(0, killAsteroidPrefabs.Length)]);
            lastTimeKillAsteroid = Time.time;
        }

        if (Time.time > lastTimeKillEnemy + killEnemySpawnTime)
        {
            SpawnObject(killEnemyPrefabs[UnityEngine.Random.Range(0, killEnemyPrefabs.Length)]);
            lastTimeKillEnemy = Time.time;
        }

        if (Time.time > lastTimeTacking + killSpawnTime)
        {
            SpawnObject(killPrefabs[UnityEngine.Random.Range(0, killPrefabs.Length)]);
            lastTimeTacking = Time.time;
        }

        if (Time.time > lastTimeHealth + healthSpawnTime)
        {
            SpawnObject(healthPrefabs[UnityEngine.Random.Range(0, healthPrefabs.Length)]);
            lastTimeHealth = Time.time;
        }

        if (Time.time > lastTimeBonus + bonusSpawnTime)
        {
            SpawnObject(bonusPrefabs[UnityEngine.Random.Range(0, bonusPrefabs.Length)]);
            lastTimeBonus = Time.time;
        }

        // One ramp step every timeForSpeedAnyObject seconds; with addSpeed 0.1 starting from 0,
        // the added speed passes 20 after about 201 steps, then falls by 0.1 per step until it
        // drops below 0.1 and climbs again.
        if (usingAddSpeed)
        {
            if (Time.time > lastTimeSpeed + timeForSpeedAnyObject)
            {
                if (inverse)
                    currentAddedSpeed -= addSpeed;
                else
                    currentAddedSpeed += addSpeed;

                if (currentAddedSpeed > 20)
                    inverse = true;
                else if (currentAddedSpeed < addSpeed)
                    inverse = false;

                // Each interval shrinks by a fixed amount per step; while an interval is zero or
                // below, its check in Update passes on every frame until the reset below restores
                // it.
                healthSpawnTime -= 0.005f;
                diamondSpawnTime -= 0.005f;
                killSpawnTime -= 0.005f;
                bonusSpawnTime -= 0.006f;
                killSkullSpawnTime -= 0.005f;
                killAsteroidSpawnTime -= 0.005f;
                killEnemySpawnTime -= 0.003f;

                // Reset thresholds differ by category: a diamond interval of 1 s reaches 0 after
                // 200 steps and is restored only after falling below -10, about 2200 steps in,
                // while a bonus interval of 6 s drops below 1 on step 834 and resets.
                if (healthSpawnTime < -10)
                    healthSpawnTime = _tempTimeHealth;

                if (diamondSpawnTime < -10)
                    diamondSpawnTime = _tempTimeDiamond;

                if (killSpawnTime < -10)
                    killSpawnTime = _tempTimekill;

                if (killSkullSpawnTime < 0.1f)
                    killSkullSpawnTime = _tempTimekillSkull;

                if (killAsteroidSpawnTime < 0)
                    killAsteroidSpawnTime = _tempTimekillAsteroid;

                if (bonusSpawnTime < 1)
                    bonusSpawnTime = _tempTimeBonus;

                if (killEnemySpawnTime < 0)
                    killEnemySpawnTime = _tempTimekillEnemy;

                lastTimeSpeed = Time.time;
            }
        }
    }

    public void StopGenerate()
    {
        // With generate false, Update returns at once, so no spawn tries to use the destroyed
        // parent afterwards.
        generate = false;
        Destroy(spawnerParent);

    }

    void SpawnObject(GameObject original)
    {
        GameObject obj = Instantiate(original, GeneratePoint(), Quaternion.identity) as GameObject;
        obj.transform.SetParent(spawnerParent.transform);

        // Objects without an Item component are still placed but keep their prefab speed.
        if (obj.GetComponent<Item>())
            obj.GetComponent<Item>().speed += currentAddedSpeed;
    }

    static Vector3 GeneratePoint()
    {
        // x spans the world positions of the screen's left and right edges along its bottom row; y
        // comes from a point 100 pixels below the screen and is negated, and z is fixed at 0.5.
        float minX = Camera.main.ScreenToWorldPoint(InternalFunction.SetVector(0f, 0f, 0f)).x;
        float maxX = Camera.main.ScreenToWorldPoint(InternalFunction.SetVector(Screen.width, 0f, 0f)).x;
        float maxY = Camera.main.ScreenToWorldPoint(InternalFunction.SetVector(0f, -100f, 0f)).y;

        return InternalFunction.SetVector(UnityEngine.Random.Range(minX, maxX), -maxY, 0.5f);
    }
}
