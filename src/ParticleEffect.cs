/*
 * Animates background UI decorations: fading particles and stars that drift down to the left, each
 * taken from its own pool. Start creates the two pools, starts 30 particles and two stars, and
 * then each effect's coroutine chain hides its object, recycles it and starts a replacement.
 * Because of this, the number of running effects stays as it was at startup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParticleEffect : MonoBehaviour
{
    /// <summary>
    /// Both prefabs need a RectTransform, and the particle prefab also needs an Image, whose alpha
    /// PlayEffect changes.
    /// </summary>
    public GameObject particlePerfab;
    public GameObject starPerfab;
    HObjectPool<GameObject> objectPool;
    HObjectPool<GameObject> objectPoolStar;
    // Use this for initialization
    void Start()
    {
        objectPool = BerryObjectPool.CreateObjectPool<GameObject>("ParticleEffect");
        objectPoolStar = BerryObjectPool.CreateObjectPool<GameObject>("ParticleStar");
        InitParticles();
        InitStarEffect();
        InitStarEffect();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void InitParticles()
    {
        // Each pass both calls CreateParticlesEffect directly and starts one effect through
        // InitEffect.
        for (int i = 0; i < 30; i++)
        {
            CreateParticlesEffect();
            InitEffect();
        }
    }

    void InitStarParticles()
    {
    }
    #region Stars
    GameObject CreateStarEffect()
    {
        GameObject particle = null;
        // A pooled star is reused when there is one; otherwise a new star is made from starPerfab.
        if (objectPoolStar.HasNext())
        {
            particle = objectPoolStar.GetObject();
        }
        else
        {
            particle = Instantiate(starPerfab);
        }
        return particle;
    }

    void InitStarEffect()
    {
        GameObject particle = CreateStarEffect();
        particle.SetActive(true);
        particle.transform.SetParent(this.transform);
        particle.GetComponent<RectTransform>().localScale = Vector3.one*Random.Range(0.3f,1f);
        // A star starts at x = half the screen width, with a y drawn from the integers 0 to
        // Screen.height/2 − 1.
        particle.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(Screen.width/2, Random.Range(0,Screen.height/2),0);
        PlayStarEffect(particle);
    }

    void PlayStarEffect(GameObject star)
    {
        // The star moves along (-2, -1) normalized, down and left, at 4 to 10 units a second for 3
        // seconds. It is then hidden, and 2 to 4 seconds later it is recycled and a new star is
        // started.
        float moveSpeed = Random.Range(4f,10f);
        float nextTime = Random.Range(2, 4f);
        StartCoroutine(HTimer.InTiming(3f,delegate () {
            star.transform.Translate(new Vector3(-2,-1).normalized*moveSpeed*Time.deltaTime, Space.World);
        },delegate() {
            star.SetActive(false);
            StartCoroutine(HTimer.Timing(nextTime,delegate () {
                objectPoolStar.RecycleObject(star);
                InitStarEffect();
            }));
        }));
    }
    #endregion

    #region Particles
    GameObject CreateParticlesEffect()
    {
        GameObject particle = null;
        if (objectPool.HasNext())
        {
            particle = objectPool.GetObject();
        }
        else
        {
            particle = Instantiate(particlePerfab);
            // A newly made particle is also put into the pool at once.
            objectPool.PutObject(particle);
        }
        return particle;
    }

    void InitEffect()
    {
        GameObject particle = CreateParticlesEffect();
        particle.SetActive(true);
        particle.transform.SetParent(this.transform);
        particle.GetComponent<RectTransform>().localScale = Vector3.one;

        PlayEffect(particle);
    }

    void PlayEffect(GameObject particle)
    {
         
        Vector2 initPos = new Vector2(Random.Range(0,1),Random.Range(0,1));
        float initScale = Random.Range(0.1f, 0.5f);
        // The particle gets a random anchored position within half a screen of the anchor on each
        // axis, and a starting scale between 0.1 and 0.5.
        Vector3 newPos = new Vector3(Random.Range(-Screen.width / 2, (Screen.width / 2)), Random.Range(-Screen.height / 2, Screen.height / 2), 0);
        float newScale = Random.Range(0.5f, 3.5f);

        float randomTime = Random.Range(2, 4f);
        particle.GetComponent<RectTransform>().anchoredPosition3D = newPos;
        particle.GetComponent<RectTransform>().localScale = initScale*Vector3.one;
        
        // Both phases share t, which is reset between them. Alpha rises from 0 to 1 over
        // randomTime (2 to 4 seconds), then falls back to 0 over the same time, and then the
        // particle is recycled and a replacement is started.
        float t = 0;
        Image particleImage = particle.GetComponent<Image>();
        StartCoroutine(HTimer.InTiming(randomTime,delegate () {
            t += Time.deltaTime;
            particleImage.color = new Color(1,1,1,t/randomTime);
        },delegate () {
            t = 0;
            StartCoroutine(HTimer.InTiming(randomTime, delegate ()
            {
                t += Time.deltaTime;
                particleImage.color = new Color(1, 1, 1, 1-t / randomTime);
            }, delegate () {
                particle.SetActive(false);
                objectPool.RecycleObject(particle);
                InitEffect();
            }));
        }));
    }
    #endregion

}
