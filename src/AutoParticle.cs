/*
 * Spawns an explosion burst of particle prefabs. ItemFree hands this object's position to
 * NewParticles, which creates a temporary container carrying ExecuteEnumerator, plays a random
 * explosion clip there and instantiates the particles as its children. Each particle is moved by
 * its own coroutine, except while the magnet power-up is active. The container, with every
 * particle under it, is destroyed after timeDestroy seconds.
 */
using System.Collections;
using UnityEngine;


public class AutoParticle : MonoBehaviour
{
    public GameObject[] particles;
    public float distance = 2;

    private static Transform particleParent;
    private float timeDestroy = 5;
    private static float speed = 0.7f;
    private static int maxCount = 25;


    public class ExecuteEnumerator : MonoBehaviour
    {
        public GameObject[] particles;
        public float distance;


        public void OnShowParticle()
        {
            AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audio/SoundClips/Explode_" + Random.Range(0, 3)), transform.position, Variable.settingsSoundVolume);
            // Random.Range on ints excludes the upper bound, so a burst has 3 to 24 particles, and
            // the clip suffix above is 0, 1 or 2.
            var index = Random.Range(3, maxCount);
            for (var i = 0; i < index; i++)
            {
                var newParticle = Instantiate(particles[Random.Range(0, particles.Length)], gameObject.transform, false);
                newParticle.transform.rotation = Random.rotation;
                newParticle.transform.position = gameObject.transform.position;
                var currentScale = Random.Range(0.5f, 1);
                newParticle.transform.localScale = Vector3.one * currentScale;
                var range = Random.Range(-distance, distance);
                // The same random value feeds x and y of the direction, e.g. range 1.5 gives (1.5,
                // 1.5, -5). MoveParticle applies it through Translate in the particle's own
                // randomly rotated space.
                StartCoroutine(MoveParticle(newParticle.transform, newParticle.GetComponent<Item>(),  InternalFunction.SetVector(range, range, -5)));
            }
        }

        IEnumerator MoveParticle(Transform particle, Item item, Vector3 point)
        {
            while (particle && particle.position != point)
            {
                // While the magnet is active, this coroutine stops translating and sets move so
                // the Item component drives the particle. Once the magnet ends, move is cleared so
                // Item.LateUpdate does not move the particle a second time.
                if (PlayerScores.mainPlayerScores.usingMagnet)
               {
                    if (item)
                    {
                        if (!item.move)
                            item.move = true;
                    }
                }
                else 
               {
                    if (item && item.move)
                        item.move = false;
                    if (!Pause.pause)
                        particle.Translate(point * Time.deltaTime * speed);
                }
                yield return 0;
            }
            if (particle)
                Destroy(particle.gameObject);
        }

        public static void NewParticles(float timeDestroy, Vector3 startPoint, GameObject[] particles, float distance)
        {
            var newGameObj1 = new GameObject("ASTEROID_PARTICLE");
            newGameObj1.transform.rotation = Quaternion.identity;
            newGameObj1.transform.position = startPoint;
            var component = newGameObj1.AddComponent<ExecuteEnumerator>();
            component.particles = particles;
            component.distance = distance;
            Destroy(newGameObj1, timeDestroy);
            component.OnShowParticle();
        }
    }


    //METHODS:
    private void Start()
    {
        if (!particleParent)
            particleParent = ItemGenerator.mainItemGenerator.spawnerParent.transform;
    }

    void ItemFree()
    {
        ExecuteEnumerator.NewParticles(timeDestroy, transform.position, particles, distance);
    }

    private void Update()
    {
    }

}
