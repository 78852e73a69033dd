/*
 * Builds and tracks a vertical column of spinning platforms for two game modes. Platforms sit in
 * platformQueue in spawn order, with the head nearest the player and the tail the newest.
 * RemoveNearPlatform moves the head into destroyQueue and spawns a replacement through
 * CreateNextPlatform. That method advances progress via CalProgress and uses it to shrink
 * platforms, raise their spin speed and pick their types. Type 3 objects are kept apart in
 * itemQueue. DestroyAllPlatforms clears the objects and ResetData clears the counters; neither
 * does the other's work.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GameMode
{
    Mode1, Mode2
}
public class PlatformManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the most recently awoken instance wins.
    /// </summary>
    public static PlatformManager Instance = null;
    /// <summary>
    /// Indexed by type: 0 to 2 are queued platforms, 3 goes to itemQueue.
    /// </summary>
    public GameObject[] platformPerfab;
    /// <summary>
    /// x is the lower and y the upper bound of a random horizontal position.
    /// </summary>
    public Vector2 rangeRandom = new Vector2(-2f, 2f);
    /// <summary>
    /// Vertical gap between consecutive platforms; the first platform sits half a gap above the
    /// camera.
    /// </summary>
    public float offsetY = 5f;
    public GameMode gameMode;
    private Queue<GameObject> platformQueue = new Queue<GameObject>();
    private Queue<GameObject> destroyQueue = new Queue<GameObject>();
    private Queue<GameObject> itemQueue = new Queue<GameObject>();

    private int platformCount;
    private float platformRotateSpeed = 60f;
    /// <summary>
    /// Fraction by which new platforms shrink, grown with progress to just under 0.4.
    /// </summary>
    private float baseScale;
    /// <summary>
    /// Differs from progress only after progress has changed, so the per-level adjustments run once
    /// per level.
    /// </summary>
    private int lastprogress = -1;
    private int progress = 1;
    /// <summary>
    /// Platform count at the last progress step taken after progress reached 10.
    /// </summary>
    private int lastcount = 30;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
    }

    /// <summary>
    /// Sets the mode first, since the first platform's type and every GenNextPos call read it, then
    /// queues the first platform and three generated ones.
    /// </summary>
    public void InitDefaultMap(GameMode mode)
    {
        gameMode = mode;
        CreateFirstPlatform();
        CreateNextPlatform();
        CreateNextPlatform();
        CreateNextPlatform();
    }

    private Platform CreatePlatform(Vector3 position, Vector3 scale, float rotateSpeed, int type = 0)
    {
        GameObject item = Instantiate(platformPerfab[type]);
        // z is forced to 1 whatever position is given.
        item.transform.position = new Vector3(position.x, position.y, 1);

        // Type 3 objects skip platformQueue and get no scale, speed or OnCreate.
        if (type == 3)
        {
            itemQueue.Enqueue(item);
            return item.GetComponent<Platform>();
        }

        // The very first platform keeps its prefab scale, is not initialised and returns null.
        if (platformQueue.Count < 1)
        {
            platformQueue.Enqueue(item);
            return null;
        }

        platformQueue.Enqueue(item);
        item.transform.localScale = scale;
        item.GetComponent<Platform>().pointSpeed = rotateSpeed;
        item.GetComponent<Platform>().OnCreate();

        // Points the previous platform toward the new one: -1 when the new platform lies to its
        // right, 1 otherwise. ToList copies the queue because a Queue cannot be indexed.
        if (item.transform.position.x > platformQueue.ToList()[platformQueue.Count - 2].transform.position.x)
        {
            platformQueue.ToList()[platformQueue.Count - 2].GetComponent<Platform>().SetDefaultPointDirection(-1);
        }
        else
        {
            platformQueue.ToList()[platformQueue.Count - 2].GetComponent<Platform>().SetDefaultPointDirection(1);
        }
        item.name = "platfrom" + platformCount;
        return item.GetComponent<Platform>();
    }

    private void CreateFirstPlatform()
    {
        // Type 0 in Mode1, type 1 otherwise.
        CreatePlatform(Camera.main.transform.position + new Vector3(0f, offsetY / 2f, 0f), Vector3.one, 1, gameMode == GameMode.Mode1 ? 0 : 1);
        // Passes 0, then leaves platformCount at 1.
        CalProgress(platformCount++);
    }

    /// <summary>
    /// An x of 0 counts as unset and is replaced by a random one, so 0 itself cannot be requested.
    /// At least one platform must be queued, since y is taken from the head.
    /// </summary>
    private Vector3 GenNextPos(float x = 0)
    {
        Vector3 nearPlatformPos = GetNearPlatform().transform.position;
        Vector2 nextPlatformPos = Vector2.zero;

        switch (gameMode)
        {
            case GameMode.Mode1:
                // y is the head y plus offsetY times the queue length, one gap above the tail when
                // spacing is even. For example, head at 0, three queued and offsetY 5 give 15.
                nextPlatformPos = new Vector3(x == 0 ? Random.Range(rangeRandom.x, rangeRandom.y) : x, nearPlatformPos.y + offsetY * platformQueue.Count, 1);
                break;
            case GameMode.Mode2:
                float randomX = x == 0 ? Random.Range(rangeRandom.x, rangeRandom.y) : x;
                // Mode2 keeps |x| in [0.8, 2] and flips its sign when it would land within 0.6 of
                // the newest platform. For example, random -1.9 becomes 1.9, and with the newest
                // at x 1.5 it flips to -1.9.
                float clampedX = Mathf.Clamp(Mathf.Abs(randomX), 0.8f, 2f);
                float frontX = GetFrontPlatform().transform.position.x;
                float finalx = Mathf.Abs(clampedX - frontX) <= 0.6f ? -1f * clampedX : clampedX;
                nextPlatformPos = new Vector3(finalx, nearPlatformPos.y + offsetY * platformQueue.Count, 1);
                break;
        }
        // nextPlatformPos is a Vector2, so z is dropped here; CreatePlatform sets it back to 1.
        return nextPlatformPos;
    }

    /// <summary>
    /// 完全随机生成下一个平台
    /// </summary>
    public void CreateNextPlatform(int type = 0)
    {
        Platform item = null;
        Vector3 nextPlatformPos = GenNextPos();

        // These adjustments read the progress left by the previous spawn, because CalProgress runs
        // after them.
        if (progress != lastprogress)
        {
            lastprogress = progress;
            DataManager.Instance.SetLevel(progress);
            // After level 20, each level divisible by 3 adds 5 to the spin speed, stopping at 210.
            if (progress > 20 && progress % 3 == 0 && platformRotateSpeed < 210f)
            {
                platformRotateSpeed += 5f;
            }
            // For example, progress 10 gives 0.133 and a scale of 0.5 × 0.867 ≈ 0.43; the last
            // update, at 29, gives about 0.386.
            if (progress < 30 && baseScale < 0.4f)
            {
                baseScale = 0.0133f * progress;
            }
        }
        var platformScale = (Vector3.one * 0.5f) * (1f - baseScale);
        var rotateSpeed = platformRotateSpeed;
        CalProgress(platformCount++);

        if (gameMode == GameMode.Mode2)
        {
            if (progress <= 5)
            {
                item = CreatePlatform(nextPlatformPos, platformScale, rotateSpeed, 1);
            }
            else
            {
                int x = Random.Range(0, 100);
                // Past level 5, Mode2 makes a cluster when x is 0 to 4 (5%), otherwise type 1.
                int nextType = x < 5 ? 2 : 1;
                if (nextType == 2)
                {
                    // Integer Random.Range excludes its top, so a cluster has 2 to 5 smaller
                    // platforms, each stacked by its own GenNextPos; nextPlatformPos goes unused
                    // on this path.
                    int n = Random.Range(2, 6);
                    for (int i = 0; i < n; i++)
                    {
                        CreatePlatform(GenNextPos(), platformScale * 0.8f, rotateSpeed, nextType);
                    }
                    // A cluster counts as one extra platform toward progress.
                    CalProgress(platformCount++);
                    return;
                }
                item = CreatePlatform(nextPlatformPos, platformScale, rotateSpeed, nextType);
            }
            return;
        }

        if (progress <= 3)
        {
            item = CreatePlatform(nextPlatformPos, platformScale, rotateSpeed, 0);
        }
        else if (progress <= 5)
        {
            // Values 0 to 30 pass the test, so about 31% are type 1.
            item = CreatePlatform(nextPlatformPos, platformScale, rotateSpeed, Random.Range(0, 100) <= 30 ? 1 : 0);
        }
        else
        {
            int x = Random.Range(0, 100);
            // Both chances grow with progress and cap at 40. For example, progress 25 gives a = 15
            // and b = 25: x below 15 is type 1, 15 to 39 is type 2, the rest type 0.
            float a = Mathf.Clamp(10 + (progress - 5) * 0.25f, 0, 40);
            float b = Mathf.Clamp(15 + (progress - 5) * 0.5f, 0, 40);
            int nextType = x < a ? 1 : x < a + b ? 2 : 0;
            if (nextType == 2)
            {
                int n = Random.Range(2, 6);
                for (int i = 0; i < n; i++)
                {
                    CreatePlatform(GenNextPos(), platformScale * 0.8f, rotateSpeed, nextType);
                }
                CalProgress(platformCount++);
                return;
            }
            item = CreatePlatform(nextPlatformPos, platformScale, rotateSpeed, nextType);
        }


        // Only single platforms reach here. When platformCount is a multiple of 3, a type 3 object
        // follows with a 41% chance (values 0 to 40 pass).
        if (gameMode == GameMode.Mode1 && progress >= 0 && platformCount % 3 == 0)
        {
            if (Random.Range(0, 100) > 40)
            {
                return;
            }
            Vector3 newpos = new Vector3(
                Random.Range(rangeRandom.x, rangeRandom.y),
                item.transform.position.y + offsetY / 2, 1);
            // Placed half a gap above the new platform and handed that platform through PutValues.
            CreatePlatform(newpos, Vector3.one * 0.2f, 0, 3).PutValues(item);
        }
    }

    /// <summary>
    /// Second platform in the queue, or null with fewer than two.
    /// </summary>
    public Platform GetNextPlatform()
    {
        Platform platform = null;
        if (platformQueue.Count > 1)
        {
            platform = platformQueue.ToList()[1].GetComponent<Platform>();
        }
        return platform;
    }

    /// <summary>
    /// The platform queued just before the given one; null for the head or for one not in the
    /// queue.
    /// </summary>
    public Platform GetFrontPlatform(Platform platform)
    {
        Platform result = null;
        int index = platformQueue.ToList().IndexOf(platform.gameObject);
        if (GetPlatformCount() > 1 && index - 1 >= 0)
        {
            result = platformQueue.ToList()[index - 1].GetComponent<Platform>();
        }
        return result;
    }

    /// <summary>
    /// Returns the tail, the most recently queued platform, or null when empty.
    /// </summary>
    public Platform GetFrontPlatform()
    {
        Platform result = null;
        int index = platformQueue.ToList().Count;
        if (GetPlatformCount() >= 1)
        {
            result = platformQueue.ToList()[index - 1].GetComponent<Platform>();
        }
        return result;
    }

    /// <summary>
    /// The platform queued right after the given one. One not in the queue gives index -1, so the
    /// head is returned.
    /// </summary>
    public Platform GetNextPlatform(Platform platform)
    {
        Platform result = null;
        int index = platformQueue.ToList().IndexOf(platform.gameObject);
        if (platformQueue.Count > index + 1)
        {
            result = platformQueue.ToList()[index + 1].GetComponent<Platform>();
        }
        return result;
    }

    /// <summary>
    /// The head of the queue, or null when empty.
    /// </summary>
    public Platform GetNearPlatform()
    {
        Platform platform = null;
        if (platformQueue.Count > 0)
        {
            platform = platformQueue.Peek().GetComponent<Platform>();
        }
        return platform;
    }

    /// <summary>
    /// The most recently passed platform, the tail of destroyQueue.
    /// </summary>
    public Platform GetNearDestroyPlatform()
    {
        Platform platform = null;
        if (destroyQueue.Count > 0)
        {
            platform = destroyQueue.ToList()[destroyQueue.Count - 1].GetComponent<Platform>();
        }
        return platform;
    }

    public void RemoveNearPlatform()
    {
        // The last three passed platforms are kept in destroyQueue, so GetNearDestroyPlatform has
        // the most recent one, and older ones are recycled.
        destroyQueue.Enqueue(platformQueue.Dequeue());
        if (destroyQueue.Count > 3)
        {
            destroyQueue.Peek().GetComponent<Platform>().OnRecycle();
            Destroy(destroyQueue.Dequeue());
        }
        // Each passed platform is replaced at once, keeping the queue length steady.
        CreateNextPlatform();
    }

    /// <summary>
    /// Below 10, progress rises by one every three platforms: counts 0 to 2 give 1, and 27 gives
    /// 10. After that it rises by one when count exceeds lastcount by (progress − 10) / 10 + 4,
    /// using integer division. Starting from lastcount 30, the steps come at 34, 38 and so on, and
    /// the step grows to 5 at progress 20.
    /// </summary>
    public int CalProgress(int count)
    {
        if (progress < 10)
        {
            progress = (count / 3) + 1;
        }
        else if (count - lastcount >= (progress - 10) / 10 + 4)
        {
            progress += 1;
            lastcount = count;
        }
        return progress;
    }

    public int GetPlatformCount()
    {
        return platformQueue.Count;
    }

    public int GetProgress()
    {
        return progress;
    }

    /// <summary>
    /// Calls OnRecycle on each object in all three queues before destroying it; counters are left
    /// to ResetData.
    /// </summary>
    public void DestroyAllPlatforms()
    {
        while (platformQueue.Count > 0)
        {
            platformQueue.Peek().GetComponent<Platform>().OnRecycle();
            Destroy(platformQueue.Dequeue());
        }
        while (destroyQueue.Count > 0)
        {
            destroyQueue.Peek().GetComponent<Platform>().OnRecycle();
            Destroy(destroyQueue.Dequeue());
        }
        while (itemQueue.Count > 0)
        {
            itemQueue.Peek().GetComponent<Platform>().OnRecycle();
            Destroy(itemQueue.Dequeue());
        }
    }

    /// <summary>
    /// Restores the fields' initial values and leaves the queues as they are.
    /// </summary>
    public void ResetData()
    {
        platformCount = 0;
        progress = 1;
        lastcount = 30;
        platformRotateSpeed = 60f;
        lastprogress = -1;
        baseScale = 0;
    }

    /// <summary>
    /// Builds a fixed opening: the first platform plus seven with set x, scale, speed and type.
    /// These skip CalProgress, so progress stays at 1 and platformCount at 1. In Mode2, GenNextPos
    /// still clamps and may flip these x values.
    /// </summary>
    public void GenFirstLevelData()
    {
        CreateFirstPlatform();
        CreatePlatform(GenNextPos(-1.7f), Vector3.one * 0.5f, 10, 0);
        CreatePlatform(GenNextPos(0.5f), Vector3.one * 0.5f, 10, 0);
        CreatePlatform(GenNextPos(-1.6f), Vector3.one * 0.5f, 10, 1);
        CreatePlatform(GenNextPos(1f), Vector3.one * 0.5f, 10, 1);
        CreatePlatform(GenNextPos(-1f), Vector3.one * 0.4f, 10, 2);
        CreatePlatform(GenNextPos(-0.9f), Vector3.one * 0.4f, 10, 2);
        CreatePlatform(GenNextPos(0.1f), Vector3.one * 0.5f, 40, 0);
    }
}
